/*
 * Lets the player leave the current location through the map. On click it plays a sound, fades any
 * arrow hint, hides the last-tutorial button and queues finished orders for removal. It then finds
 * which location parent holds this button, stops that location's ambient sounds and opens the map
 * panel. In the bazaar, leaving without a purchase first plays the merchant's sad animation in a
 * coroutine, which opens the map two realtime seconds later. OpenMapPanel does nothing if an
 * active MapPanel(Clone) is already found, and CloseMapPanel fades the panel out and destroys it.
 * Build mode is switched off after whichever branch ran.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;

public class MapButton : MonoBehaviour
{
    private void Start()
    {
        // The listener is added in Start, which runs once per component, so re-enabling the button
        // does not add a second listener.
        GetComponent<Button>().onClick.AddListener(SceneTransition);
    }


    private void OnEnable()
    {
        // Interactability is restored each time the object becomes active again; nothing in this
        // class turns it off.
        GetComponent<Button>().interactable = true;
    }

    public void SceneTransition()
    {
        GameAudioManager.instance.Play("UIGeneralClickPositive");

        if (GameObject.Find("Arrow(Clone)") != null)
        {
            GameObject.Find("Arrow(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
        }

        GameManager.Instance.displayLastTutorialButton.SetActive(false);

        // The list is cleared first, so it holds only the orders that qualify on this press and
        // repeated presses add no duplicates.
        GameManager.Instance.ordersToDestroy.Clear();
        // An order qualifies only when daysLeft is exactly 0, it is not tagged Dangerous
        // Experiment, and its recipeName is not "?????"; negative daysLeft values are not picked
        // up.
        foreach (var order in GameManager.Instance.activeOrders.Where(order => order.GetComponent<RecipeInfo>().daysLeft == 0 && !order.CompareTag("Dangerous Experiment") && order.GetComponent<RecipeInfo>().recipeName != "?????"))
        {
            GameManager.Instance.ordersToDestroy.Add(order);
        }

        // The parents are tested in this order and only the first match runs; if none match, no
        // map panel opens here, but the build mode check below still runs.
        if (transform.IsChildOf(GameManager.Instance.shopParent.transform))
        {
            var sounds = GameObject.FindGameObjectsWithTag("BazaarSound");
            foreach (var sound in sounds)
            {
                sound.GetComponent<AudioSource>().Stop();
            }

            OpenMapPanel();
        }
        else if (transform.IsChildOf(GameManager.Instance.sanctuaryParent.transform))
        {
            var sounds = GameObject.FindGameObjectsWithTag("SanctuarySound");
            foreach (var sound in sounds)
            {
                sound.GetComponent<AudioSource>().Stop();
            }

            if (GameObject.Find("FarmingPatchConfirmationPanel(Clone)") != null)
            {
                Destroy(GameObject.Find("FarmingPatchConfirmationPanel(Clone)"));
            }

            OpenMapPanel();
        }
        else if (transform.IsChildOf(GameManager.Instance.bazaarParent.transform))
        {
            // The bazaar lets the player leave at once only after a purchase; otherwise the
            // merchant reacts first and the map opens from the coroutine.
            if (GameManager.Instance.didBuySomethingFromBazaar)
            {
                var sounds = GameObject.FindGameObjectsWithTag("BazaarSound");
                foreach (var sound in sounds)
                {
                    sound.GetComponent<AudioSource>().Stop();
                }

                OpenMapPanel();
            }
            else
            {
                // The coroutine is started by its name string, so this string must match the
                // method name exactly.
                StartCoroutine("MerchantSadAnimationCoroutine");
            }
        }
        else if (transform.IsChildOf(GameManager.Instance.craftingStationParent.transform))
        {
            // An open recipe progress panel is closed through its own method before the station
            // sounds stop and the map opens.
            if (GameObject.Find("RecipeProgressPanel") != null)
            {
                GameObject.Find("RecipeProgressPanel").GetComponent<RecipeProgressPanel>().CloseRecipeProgressPanel();
            }

            var sounds = GameObject.FindGameObjectsWithTag("StationSound");
            foreach (var sound in sounds)
            {
                sound.GetComponent<AudioSource>().Stop();
            }
            OpenMapPanel();
        }
        else if (transform.IsChildOf(GameManager.Instance.covenParent.transform))
        {
            var sounds = GameObject.FindGameObjectsWithTag("CovenSound");
            foreach (var sound in sounds)
            {
                sound.GetComponent<AudioSource>().Stop();
            }
            OpenMapPanel();
        }

        // This runs after every branch, including the bazaar path where the map has not opened
        // yet.
        if (GameManager.Instance.isBuildModeOn)
        {
            GameObject.Find("BuildButton").GetComponent<BuildButton>().DisableBuildMode();
        }
    }

    private IEnumerator MerchantSadAnimationCoroutine()
    {
        // The branch runs only when track 0 is not already playing "sad", so a press during the
        // sad animation neither restarts it nor schedules a second map opening.
        if (GameObject.Find("Merchant").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.GetCurrent(0).Animation.Name != "sad")
        {
            GameObject.Find("Merchant").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "sad", false);
            // The wait uses realtime, so it finishes even when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(2);

            var sounds = GameObject.FindGameObjectsWithTag("BazaarSound");
            foreach (var sound in sounds)
            {
                sound.GetComponent<AudioSource>().Stop();
            }

            OpenMapPanel();
        }
    }

    public void OpenMapPanel()
    {
        // GameObject.Find returns only active objects, so an inactive map panel does not stop a
        // new one from being created.
        if (GameObject.Find("MapPanel(Clone)") == null)
        {
            if (GameObject.Find("Fireflies") != null)
            {
                GameObject.Find("Fireflies").SetActive(false);
            }

            // The music is muffled with a 3000 Hz low-pass cutoff while the map is shown; nothing
            // in this class turns the filter off again.
            GameObject.Find("Music").GetComponent<AudioLowPassFilter>().cutoffFrequency = 3000;
            GameObject.Find("Music").GetComponent<AudioLowPassFilter>().enabled = true;

            // Ingredients still lying in the Sanctuary or the Coven are added to the inventory
            // before the player leaves. Destroy takes effect at the end of the frame, so iterating
            // the transform's children while destroying them is allowed.
            if (GameObject.Find("Sanctuary") != null)
            {
                foreach (Transform ingredient in GameObject.Find("Sanctuary").transform)
                {
                    if (ingredient.name == "Ingredient(Clone)" && !ingredient.GetComponent<IngredientInfo>().isCollected)
                    {
                        ingredient.GetComponent<IngredientInfo>().AddIngredientToInventory();
                        Destroy(ingredient.gameObject);
                    }
                }
            }

            if (GameObject.Find("Coven") != null)
            {
                foreach (Transform ingredient in GameObject.Find("Coven").transform)
                {
                    if (ingredient.name == "Ingredient(Clone)" && !ingredient.GetComponent<IngredientInfo>().isCollected)
                    {
                        ingredient.GetComponent<IngredientInfo>().AddIngredientToInventory();
                        Destroy(ingredient.gameObject);
                    }
                }
            }

            // The counter goes up before the check below, so the value 1 means this is the first
            // map panel opened.
            GameManager.Instance.numOfMapPanelsOpened++;

            // The panel is created under this button's parent, starts fully transparent, fades in
            // over 0.25 s and is moved to last sibling so it draws on top.
            GameObject mapPanelInstance = Instantiate(GameManager.Instance.mapPanelPrefab, transform.parent);
            mapPanelInstance.GetComponent<CanvasGroup>().alpha = 0;
            LeanTween.alphaCanvas(mapPanelInstance.GetComponent<CanvasGroup>(), 1, 0.25f);
            mapPanelInstance.transform.SetAsLastSibling();

            if (GameManager.Instance.numOfMapPanelsOpened == 1)
            {
                if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
                {
                    // The tutorial step is shown only when the GameCanvas TutorialManager
                    // component is enabled.
                    TutorialManager.Instance.ShowTutorial(9034);
                }
            }
        }
    }

    public void CloseMapPanel()
    {
        // An active MapPanel(Clone) must exist when this is called; the panel is looked up again
        // when the 0.25 s fade ends and is destroyed at that point.
        LeanTween.alphaCanvas(GameObject.Find("MapPanel(Clone)").GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
        {
            Destroy(GameObject.Find("MapPanel(Clone)"));
        });
    }
}
