/*
 * Checks the items that witch familiarity levels unlock and how the photobook panel shows them.
 * EnterCoven takes an action that sets familiarity levels, and entering the coven is what grants
 * the unlocks. OpenPhotobook clicks the photobook, waits half a unit for the tracker panel and
 * returns its rows, and Row picks one of those rows by witch id. The tests compare unlocked ids,
 * the wands unlocked, the photobook alert, sprites, tooltips and fill amounts, and one boots the
 * demo build to check which witches appear.
 */
using System.Linq;
using StandIn;
using TwoPm.TooltipDemo;
using UnityEngine;
using Xunit;

/// <summary>J25: unlockables earned by familiarity, and the photobook that shows them.</summary>
public class UnlockableTests : GameTest
{
    static WitchFamiliarityListItemInfo[] OpenPhotobook()
    {
        Pointer.Click(GameObject.Find("WitchPhotobook"));
        Engine.Run(0.5f);
        // The panel is found by its clone name, so the click must have created it before this
        // lookup.
        return GameObject.Find("WitchFamiliarityTrackerPanel(Clone)").GetComponentsInChildren<WitchFamiliarityListItemInfo>();
    }

    /// <summary>
    /// Single throws when no row, or more than one, has that witch id.
    /// </summary>
    static WitchFamiliarityListItemInfo Row(WitchFamiliarityListItemInfo[] rows, int witch) => rows.Single(r => r.witch.Id == witch);

    [Fact]
    public void FamiliarityUnlocksItemsOnceAndThePhotobookListsTheWitches()
    {
        // Familiarity 8 for witch 1003 unlocks 100301 and then 100302, and adds the Void Wand
        // once.
        CovenTests.EnterCoven(() => M.witchFamiliarityLevels[1003] = 8);
        Assert.Equal(new[] { 100301, 100302 }, UnlockablesManager.Instance.unlockedUnlockables);
        Assert.Single(M.unlockedWands, w => w == "Void Wand");
        Assert.True(M.alertPhotobook.activeSelf);

        WitchFamiliarityListItemInfo[] rows = OpenPhotobook();
        // Range(1002, 11) yields 1002 through 1012 in order, so witch 1001 has no row and the rows
        // come sorted by id.
        Assert.Equal(Enumerable.Range(1002, 11), rows.Select(r => r.witch.Id));
        Assert.True(GameObject.Find("ClickDetectorPanel").activeSelf);
        Assert.False(M.alertPhotobook.activeSelf);

        // The first visit set the shopkeeper (1001) to 12, so the next one unlocks her three; after that, repeats add nothing and raise no alert.
        Host.Play.GoTo(M.bazaarParent);
        Host.Play.GoTo(M.covenParent);
        // The new unlocks are added after the earlier ones, in order.
        Assert.Equal(new[] { 100301, 100302, 100101, 100102, 100103 }, UnlockablesManager.Instance.unlockedUnlockables);
        OpenPhotobook();
        Host.Play.GoTo(M.bazaarParent);
        Host.Play.GoTo(M.covenParent);
        // The count stays at 5 and only one Void Wand is listed, so repeat visits grant nothing
        // twice.
        Assert.Equal(5, UnlockablesManager.Instance.unlockedUnlockables.Count);
        Assert.Single(M.unlockedWands, w => w == "Void Wand");
        Assert.False(M.alertPhotobook.activeSelf);
    }

    [Fact]
    public void IconsOfLockedItemsAreGreyAndOfWitchesNotYetMetHidden()
    {
        CovenTests.EnterCoven(() => M.witchFamiliarityLevels[1002] = M.witchFamiliarityLevels[1003] = 4);
        WitchFamiliarityListItemInfo[] rows = OpenPhotobook();

        // Met, 4/12: the first item shows, the others are grey but named.
        WitchFamiliarityListItemInfo met = Row(rows, 1002);
        UnlockableInfo[] items = met.unlockables.Select(u => u.GetComponent<UnlockableInfo>()).ToArray();
        Assert.Equal(new[] { 100201, 100202, 100203 }, items.Select(i => i.id));
        Assert.Same(items[0].unlockable.Image, items[0].unlockableImage.sprite);
        Assert.All(items.Skip(1), i => Assert.Same(i.unlockableImageDisabled, i.unlockableImage.sprite));
        Assert.StartsWith("<color=white>" + items[1].unlockable.Name, items[1].GetComponent<ReactToPointer>().TooltipMessage);
        Assert.Same(met.witch.PortraitImage, met.witchImage.sprite);
        Assert.EndsWith("4/12 <sprite name=Familiarity>", met.witchImage.GetComponent<ReactToPointer>().TooltipMessage);
        // The fill is 1/3, compared to three decimal places; 4 of 12 familiarity and one of three
        // items shown both give that value.
        Assert.Equal(1f / 3, met.completionProgress.fillAmount, 3);

        // Not met (1003 comes at 325 reputation): grey and "???" even for an unlocked item, locked portrait.
        WitchFamiliarityListItemInfo stranger = Row(rows, 1003);
        UnlockableInfo item = stranger.unlockables[0].GetComponent<UnlockableInfo>();
        // The unlock is confirmed first, so the grey sprite and ??? tooltip below come from the
        // witch being unmet, not from the item being locked.
        Assert.Contains(100301, UnlockablesManager.Instance.unlockedUnlockables);
        Assert.Same(item.unlockableImageDisabled, item.unlockableImage.sprite);
        Assert.Equal("<color=white>???</color><br>???", item.GetComponent<ReactToPointer>().TooltipMessage);
        Assert.Same(stranger.witch.PortraitImageLocked, stranger.witchImage.sprite);
        Assert.Equal("", stranger.witchImage.GetComponent<ReactToPointer>().TooltipMessage);
    }

    [Fact]
    public void TheDemoKeepsItsWitchesToThoseAvailableInIt()
    {
        // Booting with the demo version string limits the coven's witches to 1002 and 1004.
        Host.Boot.Setup(DataFolder, "1.0.0-demo");
        CovenTests.EnterCoven();
        Assert.Equal(new[] { 1002, 1004 }, M.unlockedWitchesAtCoven);
        // The ids are sorted before the comparison, so the order of the spawn points does not
        // matter.
        Assert.Equal(new[] { 1002, 1004 }, M.covenParent.GetComponent<CovenManager>().witchSpawnPoints
            .Select(p => p.transform.GetChild(0).GetComponent<WitchInfo>().id).OrderBy(id => id));

        // Witch 1008 still has a photobook row in the demo, shown with its locked portrait.
        WitchFamiliarityListItemInfo sol = Row(OpenPhotobook(), 1008);
        Assert.Same(sol.witch.PortraitImageLocked, sol.witchImage.sprite);
    }
}
