/*
 * Drives one difficulty button on the selection panel, with the mode chosen by the button's
 * GameObject name: Normal, Chill or Tough. Hovering shows that mode's description and enlarges the
 * button, and exiting brings back the default description. A click sets the panel's shared
 * isTransitioning flag, which freezes hover handling on every button. It then stores the mode and
 * spawn rate and fades everything out. About 1.26 seconds later it hides the panel and starts
 * either the tutorial timer or the customer, encounter and hunger timers.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.UI;
using Coffee.UIEffects;
using System;

public class DifficultyModeSelectionButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public TMP_Text difficultyNameText;
    public TMP_Text difficultyDescriptionText;
    public GameObject difficultyModeSelectionPanel;

    /// <summary>
    /// Wired as the button's click handler. Setting isTransitioning first matters: without it,
    /// pointer enter or exit tweens fired while the pointer moves during the transition would undo
    /// the fade-outs below.
    /// </summary>
    public void DifficultyModeSelectionButtonOnClick()
    {
        GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("UIGeneralClickPositive").GetComponent<AudioSource>());

        difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().isTransitioning = true;

        // The GameObject name doubles as the stored mode string, so renaming a button in the scene
        // changes the stored value and also decides whether any spawn-rate branch below matches.
        GameManager.Instance.currentDifficultyMode = gameObject.name;

        // customerSpawnRate later becomes the InvokeRepeating interval, so a larger number means
        // fewer customers: Chill spawns every 13 seconds and Tough every 5.5. A name matching none
        // of the three leaves the rate unchanged.
        if (gameObject.name == "Normal")
        {
            CustomerSpawner.Instance.customerSpawnRate = 10.5f;
        }
        else if (gameObject.name == "Chill")
        {
            CustomerSpawner.Instance.customerSpawnRate = 13f;
        }
        else if (gameObject.name == "Tough")
        {
            CustomerSpawner.Instance.customerSpawnRate = 5.5f;
        }

        // Turning off interaction on every button stops a second click from restarting the
        // sequence while the 0.25 second fades run.
        foreach (GameObject difficultyModeSelectionButton in difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyModeSelectionButtons)
        {
            difficultyModeSelectionButton.GetComponent<Button>().interactable = false;
            LeanTween.alphaCanvas(difficultyModeSelectionButton.GetComponent<CanvasGroup>(), 0f, 0.25f);
        }
        LeanTween.alphaCanvas(difficultyNameText.GetComponent<CanvasGroup>(), 0f, 0.25f);
        LeanTween.alphaCanvas(difficultyDescriptionText.GetComponent<CanvasGroup>(), 0f, 0.25f);

        // Each description is deactivated only after its own fade completes. All four fade
        // together, whichever one was visible.
        LeanTween.alphaCanvas(difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionNormal.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() => 
        {
            difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionNormal.SetActive(false);
        });

        LeanTween.alphaCanvas(difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionChill.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() => 
        {
            difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionChill.SetActive(false);
        });

        LeanTween.alphaCanvas(difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionTough.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
        {
            difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionTough.SetActive(false);
        });

        LeanTween.alphaCanvas(difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionDefault.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() => 
        {
            difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionDefault.SetActive(false);
        });

        // The 0.25 second wait lets the fades finish before the UIEffectTweener is enabled on the
        // panel. The panel is then deactivated 1.01 seconds later, about 1.26 seconds after the
        // click.
        LeanTween.delayedCall(0.25f, () =>
        {
            difficultyModeSelectionPanel.GetComponent<UIEffectTweener>().enabled = true;
            LeanTween.delayedCall(1.01f, () =>
            {
                difficultyModeSelectionPanel.SetActive(false);
                // With the tutorial manager enabled, only the familiar's hunger is scheduled here,
                // 2 seconds out; customer spawning and random encounters are not started.
                if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
                {
                    GameObject.Find("Familiar").GetComponent<FamiliarHunger>().Invoke("GetHungry", 2.0f);
                }
                else
                {
                    // InvokeRepeating takes customerSpawnRate by value now, so changing the field
                    // later does not alter this schedule. For Normal, the first customer comes
                    // after initialDelay and then one every 10.5 seconds.
                    GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().InvokeRepeating("SpawnCustomer", GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().initialDelay, GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().customerSpawnRate);

                    // Random.Range with int arguments excludes the upper bound, so the first
                    // encounter comes after 15 to 105 whole seconds.
                    GameObject.Find("CustomerSlots").GetComponent<RandomEncounterManager>().Invoke("InstantiateRandomEncounter", UnityEngine.Random.Range(15, 106));

                    GameObject.Find("Familiar").GetComponent<FamiliarHunger>().Invoke("GetHungry", UnityEngine.Random.Range(GameObject.Find("Familiar").GetComponent<FamiliarHunger>().hungerRangeMin, GameObject.Find("Familiar").GetComponent<FamiliarHunger>().hungerRangeMax));
                }
            });
        });
    }

    /// <summary>
    /// The hover sound plays even during a transition; isTransitioning gates only the description
    /// swap and the scaling.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("MapUIHover").GetComponent<AudioSource>());

        if (!difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().isTransitioning)
        {
            if (gameObject.name == "Normal")
            {
                difficultyNameText.text = "NORMAL MODE";
                // Cancelling tweens on the default description stops a fade-in started by an
                // earlier pointer exit from bringing it back over this mode's text. Its alpha is
                // then forced to 0.
                LeanTween.cancel(difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionDefault);
                LeanTween.alphaCanvas(difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionNormal.GetComponent<CanvasGroup>(), 1f, 0.5f);
                difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionDefault.GetComponent<CanvasGroup>().alpha = 0f;
            }
            else if (gameObject.name == "Chill")
            {
                difficultyNameText.text = "CHILL MODE";
                LeanTween.cancel(difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionDefault);
                LeanTween.alphaCanvas(difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionChill.GetComponent<CanvasGroup>(), 1f, 0.5f);
                difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionDefault.GetComponent<CanvasGroup>().alpha = 0f;
            }
            else if (gameObject.name == "Tough")
            {
                difficultyNameText.text = "TOUGH MODE";
                LeanTween.cancel(difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionDefault);
                LeanTween.alphaCanvas(difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionTough.GetComponent<CanvasGroup>(), 1f, 0.5f);
                difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionDefault.GetComponent<CanvasGroup>().alpha = 0f;
            }

            // Grows to 1.05 times over 0.125 seconds; OnPointerExit tweens it back to 1.
            LeanTween.scale(gameObject, Vector3.one * 1.05f, 0.125f);
        }
    }

    /// <summary>
    /// Mirrors OnPointerEnter: the mode's description drops to 0 at once while the default
    /// description fades back in over 0.5 seconds.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (!difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().isTransitioning)
        {
            if (gameObject.name == "Normal")
            {
                // Cancelling first stops a still-running 0.5 second fade-in from raising the alpha
                // again after it is set to 0.
                LeanTween.cancel(difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionNormal);
                difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionNormal.GetComponent<CanvasGroup>().alpha = 0f;
                LeanTween.alphaCanvas(difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionDefault.GetComponent<CanvasGroup>(), 1f, 0.5f);
            }
            else if (gameObject.name == "Chill")
            {
                LeanTween.cancel(difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionChill);
                difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionChill.GetComponent<CanvasGroup>().alpha = 0f;
                LeanTween.alphaCanvas(difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionDefault.GetComponent<CanvasGroup>(), 1f, 0.5f);
            }
            else if (gameObject.name == "Tough")
            {
                LeanTween.cancel(difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionTough);
                difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionTough.GetComponent<CanvasGroup>().alpha = 0f;
                LeanTween.alphaCanvas(difficultyModeSelectionPanel.GetComponent<DifficultyModeSelectionPanel>().difficultyDescriptionDefault.GetComponent<CanvasGroup>(), 1f, 0.5f);
            }

            LeanTween.scale(gameObject, Vector3.one, 0.125f);
        }
    }
}
