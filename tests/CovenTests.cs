/*
 * Tests the coven scene. EnterCoven starts a run at 100 reputation, which the tests expect to
 * unlock witches 1002, 1004 and 1008, applies an optional state change, then walks to the coven.
 * Witches are read from the coven's spawn points, their buttons from an Interactions child, and
 * the chat popup as the scene's WitchChatMessageInfo. The tests click talk, gift and order
 * buttons, then check the familiarity levels, chat progress, gift counts and achievements kept on
 * the game manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>J21: the coven's witches, chats, gifts and familiarity.</summary>
public class CovenTests : GameTest
{
    /// <summary>
    /// Looks up the CovenManager on covenParent on every access.
    /// </summary>
    static CovenManager Coven => M.covenParent.GetComponent<CovenManager>();

    /// <summary>A new run whose reputation has reached 100 (the coven and its first witches unlocked), the run's state, then the walk to the coven.</summary>
    internal static void EnterCoven(Action state = null)
    {
        Host.Play.OpenShop(difficulty: null);
        // Reputation and its text are set before state runs, so state can override them, as the
        // thousand-reputation test does; both happen before the walk, so the coven is laid out
        // from them.
        M.reputationAmount = 100;
        M.UpdateReputationAmountText();
        state?.Invoke();
        Host.Play.GoTo(M.covenParent);
        // One step lets the witches be placed before the test reads the spawn points.
        Engine.Step();
    }

    /// <summary>
    /// A spawn point's witch is its first child; throws if the point is empty.
    /// </summary>
    static WitchInfo Witch(int spawnPoint) => Coven.witchSpawnPoints[spawnPoint].transform.GetChild(0).GetComponent<WitchInfo>();

    static GameObject Button(WitchInfo witch, string name) => witch.transform.Find("Interactions/" + name).gameObject;

    /// <summary>
    /// Returns null once the popup has been destroyed.
    /// </summary>
    static WitchChatMessageInfo Popup => UnityEngine.Object.FindObjectOfType<WitchChatMessageInfo>();

    [Fact]
    public void ChattingWithAWitchAndAnsweringWellRaisesHerFamiliarity()
    {
        EnterCoven();
        Assert.Equal(new[] { 1002, 1004, 1008 }, M.unlockedWitchesAtCoven);
        WitchInfo witch = Witch(0);
        int id = witch.id;
        Assert.Equal(witch.name.ToLower(), witch.witchSkeletonGraphic.skeletonDataAsset.name);

        Pointer.Click(Button(witch, "TalkButton"));
        Engine.Run(0.5f);
        WitchChatMessageInfo popup = Popup;
        Assert.Equal(witch.localizedName, popup.witchNameText.text);
        Assert.Same(witch.witchSkeletonGraphic.skeletonDataAsset, popup.witchSkeletonGraphic.skeletonDataAsset);
        // A first chat is expected to show this witch's Chat2 line and leave her chat progress at
        // 3.
        Assert.Equal(M.witchLines.witchLines.Single(l => l.WitchId == id && l.MessageType == "Chat2").Message, popup.witchMessageText.text);
        Assert.Equal(3, M.witchChatProgresses[id]);

        // The responses are clicked only after 2 s.
        Engine.Run(2f);
        Pointer.Click(popup.chatResponses.transform.Find("GoodResponse").gameObject);
        Engine.Run(1f);
        Assert.Equal(1, M.witchFamiliarityLevels[id]);
        Assert.Equal(1, M.totalFamiliarityLevel);
        // Uses Unity's == null, which is true for a destroyed object.
        Assert.True(popup == null);
        Assert.Contains(Music.instance.source.clip.name, new[] { "Coven 1", "Coven 2" });
    }

    [Fact]
    public void ChatsPastTheScriptGoRandomCompletedWitchesKeepTheirLevelAndLevelsStayInRange()
    {
        EnterCoven();
        WitchInfo completed = Witch(0), other = Witch(1);
        foreach (int id in M.unlockedWitchesAtCoven)
            M.witchChatProgresses[id] = 11;
        M.witchCompletionInfoList[completed.id] = true;

        Pointer.Click(Button(completed, "TalkButton"));
        Engine.Run(2.5f);
        var lines = M.witchLines.witchLines.Where(l => l.WitchId == completed.id && l.MessageType.StartsWith("Chat")).ToDictionary(l => l.Message, l => l.MessageType);
        // The shown message is mapped back to its type, which must be Chat2 to Chat10, since
        // Range(2, 9) yields 2 through 10.
        Assert.Contains(lines[Popup.witchMessageText.text], Enumerable.Range(2, 9).Select(i => "Chat" + i));
        Assert.Equal(11, M.witchChatProgresses[completed.id]);
        // The interactions are gone for the day: one chat per witch.
        Assert.False(Button(completed, "TalkButton").activeInHierarchy);
        Pointer.Click(Popup.chatResponses.transform.Find("GoodResponse").gameObject);
        Engine.Run(1f);
        // The completed witch stays at 0 even after a good answer.
        Assert.Equal(0, M.witchFamiliarityLevels[completed.id]);

        // A bad answer at 0 leaves 0.
        Pointer.Click(Button(other, "TalkButton"));
        Engine.Run(2.5f);
        Pointer.Click(Popup.chatResponses.transform.Find("BadResponse").gameObject);
        Engine.Run(1f);
        Assert.Equal(0, M.witchFamiliarityLevels[other.id]);

        // The next day's witches talk again; a gift at 11 stops at 12.
        Host.Play.GoTo(M.bazaarParent);
        M.day++;
        // One gift in hand for the gift below.
        M.giftAmount = 1;
        Host.Play.GoTo(M.covenParent);
        Engine.Step();
        WitchInfo next = Witch(0);
        Assert.Contains("TalkButton", Interactions(next));
        M.witchFamiliarityLevels[next.id] = 11;
        Pointer.Click(Button(next, "GiftButton"));
        Assert.Equal(12, M.witchFamiliarityLevels[next.id]);
    }

    [Fact]
    public void AMaxedWitchGivesAGiftWhichAnotherWitchIsGivenOnce()
    {
        // 1008 grows (first spawn point); 1002 or 1004, both at 12, stands at the second.
        EnterCoven(() => M.witchFamiliarityLevels[1002] = M.witchFamiliarityLevels[1004] = 12);
        WitchInfo growing = Witch(0), maxed = Witch(1);
        Assert.Equal(1008, growing.id);
        // A witch at 12 shows only the button for taking her gift.
        Assert.Equal(new[] { "TakeGiftButton" }, Interactions(maxed));

        // No gift yet: the gift button does nothing.
        Pointer.Click(Button(growing, "GiftButton"));
        Engine.Step();
        // With no gift held, the click does not count as an interaction.
        Assert.False(growing.alreadyInteracted);

        Pointer.Click(Button(maxed, "TakeGiftButton"));
        // Taking the gift leaves one in hand, marks her completed and unlocks Achievement33.
        Assert.Equal(1, M.giftAmount);
        Assert.True(M.witchCompletionInfoList[maxed.id]);
        Assert.True(M.didGetGiftFromWitch);
        Assert.True(Steamworks.SteamUserStats.Achievements["Achievement33"]);
        CloseAfterSkipTime();

        Pointer.Click(Button(growing, "GiftButton"));
        // Giving the gift raises 1008 by 3, which the indicator below shows as "+ 3", uses up the
        // gift, and leaves no active buttons.
        Assert.Equal(3, M.witchFamiliarityLevels[1008]);
        Assert.Equal(0, M.giftAmount);
        Assert.True(M.didGiveGiftToWitch);
        Assert.True(Steamworks.SteamUserStats.Achievements["Achievement4"]);
        Assert.Empty(Interactions(growing));
        CloseAfterSkipTime();
        Assert.Equal("+ 3", growing.transform.parent.Find("FamiliarityLevelChangeIndicatorInPlace(Clone)").GetComponentInChildren<TMP_Text>().text);
    }

    static IEnumerable<string> Interactions(WitchInfo witch) =>
        witch.transform.Find("Interactions").Cast<Transform>().Where(t => t.gameObject.activeInHierarchy).Select(t => t.name);

    /// <summary>The popup's skip button does nothing before the skip time, then closes it.</summary>
    static void CloseAfterSkipTime()
    {
        WitchChatMessageInfo popup = Popup;
        // A click 0.5 s in leaves the popup open; after 2 s more, the same click destroys it.
        Pointer.Click(popup.skipperImage);
        Engine.Run(0.5f);
        Assert.False(popup == null);
        Engine.Run(2f);
        Pointer.Click(popup.skipperImage);
        Engine.Run(0.5f);
        Assert.True(popup == null);
    }

    [Fact]
    public void AWandOrderAcceptedInTheChatJoinsTheOrders()
    {
        // All three witches start at familiarity 4, and the first is expected to show a
        // WandOrderButton.
        EnterCoven(() => M.witchFamiliarityLevels[1002] = M.witchFamiliarityLevels[1004] = M.witchFamiliarityLevels[1008] = 4);
        WitchInfo witch = Witch(0);
        Pointer.Click(Button(witch, "WandOrderButton"));
        Engine.Run(0.5f);
        GameObject accept = Popup.orderResponses.transform.Find("AcceptResponse").gameObject;
        Assert.True(accept.activeInHierarchy);

        Pointer.Click(accept);
        Engine.Run(0.5f);
        // Accept clicked too early adds no order; the same click after 2 s more adds one.
        Assert.Empty(M.activeOrders);

        Engine.Run(2f);
        Pointer.Click(accept);
        Engine.Run(1f);
        RecipeInfo order = Assert.Single(M.activeOrders).GetComponent<RecipeInfo>();
        Assert.True(order.isCovenOrder);
        Assert.Equal("Wand", order.recipe.Type);
        Assert.Equal(1, M.numOfWandOrdersTakenFromCoven);
    }

    [Fact]
    public void AThousandReputationUnlocksEveryWitchAndShowsTheSupremeEndingOnce()
    {
        EnterCoven(() =>
        {
            M.reputationAmount = 1000;
            M.UpdateReputationAmountText();
        });
        // At 1000 reputation, ids 1002 through 1012 are all unlocked (Range(1002, 11)), compared
        // after sorting.
        Assert.Equal(Enumerable.Range(1002, 11), M.unlockedWitchesAtCoven.OrderBy(id => id));
        Assert.True(M.didShowSupremeWitchEnding);
        Engine.Run(0.3f);
        // By 0.3 s the ending panel is fully opaque.
        Assert.Equal(1f, M.covenParent.transform.Find("SupremeWitchEndingPanel(Clone)").GetComponent<CanvasGroup>().alpha);
        Assert.True(Steamworks.SteamUserStats.Achievements["Achievement49"]);

        // The next day's visit places new witches but shows no second ending.
        Host.Play.GoTo(M.bazaarParent);
        M.day++;
        Host.Play.GoTo(M.covenParent);
        // Exactly one ending panel sits under covenParent after the second visit, so none was
        // added.
        Assert.Single(M.covenParent.transform.Cast<Transform>(), t => t.name == "SupremeWitchEndingPanel(Clone)");
        Assert.Equal(M.day, M.covenLastInteractedDay);
    }
}
