/*
 * Plays the mortar station through StationTest's helpers. A mineral dropped on the mortar is
 * recorded on the manager, and pestle targets appear one at a time and are counted as they are
 * crushed. At the required count a pile of dust spawns, which is dragged into the cauldron's next
 * free slot and appended to the ingredients buffer. The mortar's numOfDismissedPestleTargets is
 * the counter these tests read, and one test sets it directly to probe its limit.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>J09: a mineral dropped on the mortar, crushed with the pestle into dust that goes into the cauldron.</summary>
public class MortarTests : StationTest
{
    [Fact]
    public void CrushedMineralDustFillsTheFirstEmptySlot()
    {
        OpenShop();
        GoToStation();
        Pick(0);
        // A rose goes into the cauldron first, so the slot order can show that the dust lands
        // after it.
        Drop("Plants Box", "ROSE", Find("Cauldron"));

        Drop("Minerals Box", "SILVER", Find("Mortar"));
        // 2012 is SILVER's id here: the buffer check below pairs ROSE with 2001 and SILVER with
        // 2012.
        Assert.Equal(2012, M.mineralInMortarId);
        Assert.Equal(1, Amount("SILVER"));
        Crush(3);
        // Waits until the dust is draggable, not merely present, before dragging it.
        Assert.True(Engine.RunUntil(() => Find("PileOfDust(Clone)") is GameObject d && d.GetComponent<PileOfDust>().isDraggable, 3f));
        Assert.Equal(3, Find("Mortar").GetComponent<Mortar>().numOfDismissedPestleTargets);
        Pointer.Drag(Find("PileOfDust(Clone)"), Find("Cauldron").transform.position);
        Engine.Run(0.6f);

        Assert.Null(Find("PileOfDust(Clone)"));
        // Each slot maps to its first child's ingredient name, or to null when empty. The trailing
        // null checks that nothing extra arrived.
        Assert.Equal(new[] { "ROSE", "SILVER", null }, GameObject.FindGameObjectsWithTag("IngredientSlot")
            .Select(s => s.transform.childCount > 0 ? s.transform.GetChild(0).GetComponent<IngredientInfo>().ingredientName : null));
        Assert.Equal(new[] { 2001, 2012 }, M.ingredientsBuffer);
    }

    [Fact]
    public void TargetsMoveOnCountOnceAndStopAtTheRequiredCount()
    {
        OpenShop();
        GoToStation();
        Pick(0);
        var mortar = Find("Mortar").GetComponent<Mortar>();
        Drop("Minerals Box", "SULFUR", Find("Mortar"));
        // Each target's parent is the spot it appeared on. The spots are collected to check that
        // consecutive targets move.
        var spots = new List<string> { Find("PestleTargetPrefab(Clone)").transform.parent.name };

        Crush(1);
        GameObject first = Find("PestleTargetPrefab(Clone)");
        Assert.True(first.GetComponent<PestleTarget>().isDismissed);
        // Dismissing an already dismissed target again must leave the count at 1, so each target
        // counts once.
        first.GetComponent<PestleTarget>().DismissPestleTarget();
        Assert.Equal(1, mortar.numOfDismissedPestleTargets);
        for (int i = 0; i < 2; i++)
        {
            // Waits for a new target object; comparing with the previous one avoids reading the
            // old target before it is gone.
            Assert.True(Engine.RunUntil(() => Find("PestleTargetPrefab(Clone)") is GameObject t && t != first, 1f));
            first = Find("PestleTargetPrefab(Clone)");
            spots.Add(first.transform.parent.name);
            Crush(1);
        }
        Engine.Run(1f);

        // Compares spots 0 with 1 and 1 with 2: each target appears on a different spot from the
        // one before it.
        Assert.All(new[] { 1, 2 }, i => Assert.NotEqual(spots[i - 1], spots[i]));
        Assert.Null(Find("PestleTargetPrefab(Clone)"));
        Assert.NotNull(Find("PileOfDust(Clone)"));
        Assert.Equal(3, mortar.numOfDismissedPestleTargets);

        // Past the required count a check grants nothing more.
        mortar.numOfDismissedPestleTargets = 4;
        // A count of 4 is past the required 3. The check must not spawn a second pile, so exactly
        // one PileOfDust object remains.
        mortar.CheckIfCrushingIsDone();
        Engine.Run(1.5f);
        Assert.Single(GameObject.FindGameObjectsWithTag("PileOfDust"));
    }

    [Fact]
    public void AMineralIsRefusedWhileATargetOrDustIsOnTheMortar()
    {
        OpenShop();
        GoToStation();
        Pick(0);
        Drop("Minerals Box", "SILVER", Find("Mortar"));

        Drop("Minerals Box", "SULFUR", Find("Mortar"));
        // A refused mineral keeps normal gravity and falls instead of settling on the mortar.
        Assert.Equal(1f, Find("DraggableIngredient(Clone)").GetComponent<Rigidbody2D>().gravityScale);
        Crush(3);
        Assert.True(Engine.RunUntil(() => Find("PileOfDust(Clone)") != null, 3f));
        Drop("Minerals Box", "SULFUR", Find("Mortar"));

        // The refused SULFUR drops leave its amount at 2 and the buffer holding only the SILVER
        // dust. No new target was spawned.
        Assert.Equal(2, Amount("SULFUR"));
        Assert.Equal(new[] { 2012 }, M.ingredientsBuffer);
        Assert.Equal(2012, M.mineralInMortarId);
        Assert.Null(Find("PestleTargetPrefab(Clone)"));
    }

    [Fact]
    public void WithTheStrongMortarOneStrokeIsEnough()
    {
        OpenShop();
        // Unlocking 100403 before reaching the station swaps the mortar sprite and makes one
        // stroke finish the crushing.
        UnlockablesManager.Instance.UnlockUnlockable(100403);
        GoToStation();
        Pick(0);
        Drop("Minerals Box", "SILVER", Find("Mortar"));
        Crush(1);

        Assert.True(Engine.RunUntil(() => Find("PileOfDust(Clone)") != null, 2f));
        Engine.Run(1f);
        Assert.Null(Find("PestleTargetPrefab(Clone)"));
        Assert.Equal("strong_mortar", Find("Mortar").GetComponent<UnityEngine.UI.Image>().sprite.name);
    }
}
