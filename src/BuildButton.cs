/*
 * Toggles a build mode: each click flips GameManager's shared isBuildModeOn flag, swaps the button
 * between its close and build sprites, and adds or removes an indicator child on every listed
 * buildable spot. Enabling and disabling also handle scene cases detected by name lookups. Where a
 * crafting station or sanctuary exists in a demo, a locked panel fades in or out while the button
 * is briefly unclickable. In the shop during the tutorial, guide arrows and the wand highlight are
 * managed. DisplayBuildableSpots and HideBuildableSpots work as a pair, because hiding locates
 * each indicator by the name its clone receives.
 */
using System.Collections.Generic;
using Coffee.UIEffects;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BuildButton : MonoBehaviour
{
    public Sprite closeButtonSprite;
    public Sprite buildButtonSprite;

    public List<GameObject> buildableSpots = new List<GameObject>();
    public GameObject buildableSpotIndicator;

    public GameObject lockedInDemoPanel;

    /// <summary>
    /// Goes from 0 to 1 the first time the shop tutorial follow-up runs and is never reset, so that
    /// follow-up happens at most once for each instance of this component.
    /// </summary>
    private int tutorialCounter;

    public void EnableBuildMode()
    {
        // GameObject.Find returns only active objects, so the demo lock applies only while one of
        // these objects is active in the scene.
        if (GameObject.Find("CraftingStation") != null || GameObject.Find("Sanctuary") != null)
        {
            if (DemoManager.instance.IsDemo())
            {
                // The button stays unclickable until the 0.25 s fade completes, so the panel
                // cannot be toggled again partway through its fade.
                GetComponent<Button>().interactable = false;
                lockedInDemoPanel.SetActive(true);
                LeanTween.alphaCanvas(lockedInDemoPanel.GetComponent<CanvasGroup>(), 1f, 0.25f)
                    .setOnComplete(() => { GetComponent<Button>().interactable = true; });
            }
        }

        if (GameObject.Find("Shop") != null)
        {
            // During the tutorial, if the wand's upgrade id is not yet 5027 and a guide arrow is
            // showing, that arrow fades out and a new one spawns at the wand's arrow spawn point.
            if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled
                && GameObject.Find("Wand").GetComponent<ShopUpgradeInfo>().shopUpgrade.Id != 5027
                && GameObject.Find("Arrow(Clone)") != null)
            {
                GameObject.Find("Arrow(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                Instantiate(GameManager.Instance.arrowPrefab, GameObject.Find("ArrowSpawnPointWand").transform);
            }
        }

        // OnBuildButtonClick reads this flag to choose whether the next click enables or disables
        // build mode.
        GameManager.Instance.isBuildModeOn = true;

        GetComponent<Image>().sprite = closeButtonSprite;
        DisplayBuildableSpots();
    }

    public void DisableBuildMode()
    {
        if (GameObject.Find("CraftingStation") != null || GameObject.Find("Sanctuary") != null)
        {
            if (DemoManager.instance.IsDemo())
            {
                GetComponent<Button>().interactable = false;
                LeanTween.alphaCanvas(lockedInDemoPanel.GetComponent<CanvasGroup>(), 0f, 0.25f)
                    .setOnComplete(() =>
                    {
                        lockedInDemoPanel.SetActive(false);
                        GetComponent<Button>().interactable = true;
                    });
            }
        }

        if (GameObject.Find("Shop") != null)
        {
            if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
            {
                // Closing build mode in the shop tutorial turns off the wand's highlight effect
                // and its tweener together.
                GameObject.Find("Wand").GetComponent<UIEffect>().enabled = false;
                GameObject.Find("Wand").GetComponent<UIEffectTweener>().enabled = false;

                if (GameObject.Find("Arrow(Clone)") != null)
                {
                    GameObject.Find("Arrow(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                }

                // The follow-up tutorial 9015 and the unlocking of the map button happen only when
                // the wand holds id 5027 and this is the first time, as tracked by
                // tutorialCounter.
                if (GameObject.Find("Wand").GetComponent<ShopUpgradeInfo>().shopUpgrade.Id == 5027
                    && tutorialCounter == 0)
                {
                    TutorialManager.Instance.ShowTutorial(9015);
                    // Both steps are needed to restore the map button: it becomes clickable and
                    // fully opaque again.
                    GameManager.Instance.shopSceneMapButton.GetComponent<Button>().interactable = true;
                    GameManager.Instance.shopSceneMapButton.GetComponent<CanvasGroup>().alpha = 1f;
                    tutorialCounter++;
                }
            }
        }

        GameManager.Instance.isBuildModeOn = false;

        GetComponent<Image>().sprite = buildButtonSprite;
        HideBuildableSpots();
    }

    public void OnBuildButtonClick()
    {
        // Any tween still running on the button is cancelled before it scales back to 1 over 0.5
        // s, so two tweens never drive its scale at once.
        LeanTween.cancel(gameObject);
        LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.5f);

        // The return makes each click take exactly one direction, so enabling never follows a
        // disable in the same call.
        if (GameManager.Instance.isBuildModeOn)
        {
            GameAudioManager.instance.Play("UIBackExit");
            DisableBuildMode();
            return;
        }

        GameAudioManager.instance.Play("UIGeneralClickPositive");
        EnableBuildMode();
    }

    private void DisplayBuildableSpots()
    {
        foreach (var spot in buildableSpots)
        {
            // During the tutorial the spot named ACTIVE4 is skipped by both display and hide, so
            // its indicator and effects stay as they were.
            if (spot.name == "ACTIVE4" && GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
            {
                // Reject Display
            }
            else
            {
                // The indicator is created as a direct child of the spot, which is where
                // HideBuildableSpots searches for it by name.
                var indicator = Instantiate(buildableSpotIndicator, spot.transform);

                if (spot.name == "TREE1")
                {
                    // Only TREE1 gets this offset: its indicator is raised 70 units in local
                    // space, so a local y of 0 becomes 70.
                    indicator.transform.localPosition =
                        new Vector2(indicator.transform.localPosition.x, indicator.transform.localPosition.y + 70f);
                }

                // A spot that has a UIEffect is expected to also have a UIEffectTweener, because
                // both are switched together.
                if (spot.GetComponent<UIEffect>() != null)
                {
                    spot.GetComponent<UIEffect>().enabled = true;
                    spot.GetComponent<UIEffectTweener>().enabled = true;
                }
            }
        }
    }

    private void HideBuildableSpots()
    {
        foreach (var spot in buildableSpots)
        {
            if (spot.name == "ACTIVE4" && GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
            {
                // Reject Hide
            }
            else
            {
                // Transform.Find looks only at direct children with this exact name, and the name
                // comes from instantiating the prefab in DisplayBuildableSpots.
                var indicator = spot.transform.Find("BuildableSpotIndicator(Clone)");
                if (indicator != null)
                {
                    // Destroy takes effect at the end of the frame, not immediately.
                    Destroy(indicator.gameObject);
                }

                if (spot.GetComponent<UIEffect>() != null)
                {
                    spot.GetComponent<UIEffect>().enabled = false;
                    spot.GetComponent<UIEffectTweener>().enabled = false;
                }
            }
        }
    }
}
