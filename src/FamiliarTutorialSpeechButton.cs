/*
 * Reopens the current tutorial if no tutorial message is showing, and marks that message as being
 * shown again.
 */
using UnityEngine;

public class FamiliarTutorialSpeechButton : MonoBehaviour
{
    public void DisplayLastTutorial()
    {
        if (!GameObject.Find("TutorialMessage(Clone)"))
        {
            TutorialManager.Instance.ShowTutorial(TutorialManager.Instance.currentTutorialId);
            GameObject.Find("TutorialMessage(Clone)").GetComponent<TutorialInfo>().beingShownAgain = true;
        }
    }
}
