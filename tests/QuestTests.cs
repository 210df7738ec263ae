/*
 * Checks the coven's quest board. Each test opens a run, sets game counters such as
 * numOfOrdersDelivered directly on GameManager, walks to the coven and clicks the board. Each
 * QuestInfo on the spawned list panel is read for its bar fill, description and claim button.
 * Claiming adds the reward to goldAmount and records the quest id in completedQuests, which then
 * hides the claim.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>J24: the coven's quest board, each quest's progress from the game's counters, claiming a reward once.</summary>
public class QuestTests : GameTest
{
    /// <summary>
    /// Opens a run, walks to the coven and clicks the board. The half second lets the list panel
    /// spawn before its QuestInfo children are read.
    /// </summary>
    static QuestInfo[] OpenQuestBoard()
    {
        Host.Play.OpenShop();
        Host.Play.GoTo(GameManager.Instance.covenParent);
        Pointer.Click(GameObject.Find("QuestBoard"));
        Engine.Run(0.5f);
        return GameObject.Find("QuestListPanel(Clone)").GetComponentsInChildren<QuestInfo>();
    }

    [Fact]
    public void AFinishedQuestPaysItsRewardOnce()
    {
        Host.Play.OpenShop();
        GameManager m = GameManager.Instance;
        // Sixty deliveries against quest 1101's goal of 50 give a full bar. The text shows the raw
        // 60/50, not a capped count.
        m.numOfOrdersDelivered = 60;
        int gold = m.goldAmount;
        Host.Play.GoTo(m.covenParent);
        Pointer.Click(GameObject.Find("QuestBoard"));
        Engine.Run(0.5f);
        QuestInfo delivered = GameObject.Find("QuestListPanel(Clone)").GetComponentsInChildren<QuestInfo>().Single(q => q.id == 1101);

        Assert.Equal(1f, delivered.completionProgress.fillAmount);
        Assert.EndsWith("(60/50)", delivered.questDescriptionText.text);
        Pointer.Click(delivered.claimButton);
        Engine.Run(0.5f);

        Assert.Equal(gold + delivered.questRewardAmount, m.goldAmount);
        Assert.Contains(1101, m.completedQuests);
        // After claiming, the button is hidden so the reward cannot be taken twice.
        Assert.False(delivered.claimButton.activeSelf);
    }

    [Fact]
    public void TheBoardListsEveryQuestAndHidesClaimsThatAreNotDue()
    {
        QuestInfo[] quests = OpenQuestBoard();
        Assert.Equal(GameManager.Instance.quests.quests.Count, quests.Length);
        // Only quests with a bar below full are checked, and none of them may show a claim button.
        Assert.All(quests.Where(q => q.completionProgress.fillAmount < 1f), q => Assert.False(q.claimButton.activeSelf));
    }

    [Fact]
    public void ACompletedQuestOffersNoClaim()
    {
        Host.Play.OpenShop();
        GameManager.Instance.numOfOrdersDelivered = 60;
        // Marking 1101 completed before the board opens hides its claim even though the counter is
        // past the goal, and shows the completed overlay.
        GameManager.Instance.completedQuests.Add(1101);
        Host.Play.GoTo(GameManager.Instance.covenParent);
        Pointer.Click(GameObject.Find("QuestBoard"));
        Engine.Run(0.5f);
        QuestInfo delivered = GameObject.Find("QuestListPanel(Clone)").GetComponentsInChildren<QuestInfo>().Single(q => q.id == 1101);
        Assert.False(delivered.claimButton.activeSelf);
        Assert.True(delivered.questCompletedOverlay.activeSelf);
    }
}
