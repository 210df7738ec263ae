/*
 * The button moves the game through a fixed cycle of areas, choosing the next one by which
 * GameManager parent it sits under: shop to sanctuary, sanctuary to bazaar, bazaar to crafting
 * station, coven to crafting station, and crafting station to shop. Each branch stops that area's
 * tagged ambient sounds and passes the leaving and entering parents to
 * GameManager.SceneTransition. The button disables itself after a click, and OnEnable turns it
 * back on, so it fires once each time it is shown. Leaving the bazaar without a purchase plays the
 * merchant's sad animation first and transitions two seconds later.
 */
using System.Collections;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class SceneTransitionButton : MonoBehaviour
{
    void Start()
    {
        // The listener is added in Start rather than OnEnable, so it is registered once for the
        // component's lifetime.
        GetComponent<Button>().onClick.AddListener(SceneTransition);
    }

    void OnEnable()
    {
        // This restores the interactability that SceneTransition switches off, so clicks are
        // accepted again only after the button's object is re-enabled.
        GetComponent<Button>().interactable = true;
    }

    void SceneTransition()
    {
        GameManager.Instance.displayLastTutorialButton.SetActive(false);

        // The branches are tested in order, and IsChildOf is also true for the parent itself, so
        // only the first matching parent is used. A button under none of the parents still hides
        // the tutorial button, ends build mode and disables itself.
        if (transform.IsChildOf(GameManager.Instance.shopParent.transform))
        {
            GameManager.Instance.SceneTransition(GameManager.Instance.shopParent, GameManager.Instance.sanctuaryParent);

            foreach (GameObject g in GameObject.FindGameObjectsWithTag("BazaarSound"))
            {
                g.GetComponent<AudioSource>().Stop();
            }
        }
        else if (transform.IsChildOf(GameManager.Instance.sanctuaryParent.transform))
        {
            foreach (GameObject g in GameObject.FindGameObjectsWithTag("SanctuarySound"))
            {
                g.GetComponent<AudioSource>().Stop();
            }

            // Only the sanctuary leg stops the shared Music source; the other branches leave it
            // playing.
            Music.instance.source.Stop();
            GameManager.Instance.SceneTransition(GameManager.Instance.sanctuaryParent, GameManager.Instance.bazaarParent);

            // A leftover confirmation panel clone is destroyed so that it does not stay on screen
            // after the player leaves the sanctuary.
            if (GameObject.Find("FarmingPatchConfirmationPanel(Clone)") != null)
            {
                Destroy(GameObject.Find("FarmingPatchConfirmationPanel(Clone)"));
            }
        }
        else if (transform.IsChildOf(GameManager.Instance.bazaarParent.transform))
        {
            if (GameManager.Instance.didBuySomethingFromBazaar)
            {
                foreach (GameObject g in GameObject.FindGameObjectsWithTag("BazaarSound"))
                {
                    g.GetComponent<AudioSource>().Stop();
                }

                GameManager.Instance.SceneTransition(GameManager.Instance.bazaarParent, GameManager.Instance.craftingStationParent);
            }
            else
            {
                // The coroutine is started by name, so this string must match the method name
                // exactly.
                StartCoroutine("MerchantSadAnimationCoroutine");
            }
        }
        else if (transform.IsChildOf(GameManager.Instance.covenParent.transform))
        {
            GameManager.Instance.SceneTransition(GameManager.Instance.covenParent, GameManager.Instance.craftingStationParent);
        }
        else if (transform.IsChildOf(GameManager.Instance.craftingStationParent.transform))
        {
            if (GameObject.Find("RecipeProgressPanel") != null)
            {
                GameObject.Find("RecipeProgressPanel").GetComponent<RecipeProgressPanel>().CloseRecipeProgressPanel();
            }

            foreach (GameObject g in GameObject.FindGameObjectsWithTag("StationSound"))
            {
                g.GetComponent<AudioSource>().Stop();
            }

            // The list is cleared and then refilled from the active orders each time the crafting
            // station is left. An order with daysLeft 0 and a normal name is queued, while one
            // with daysLeft 1, the "Dangerous Experiment" tag or the name "?????" is not.
            GameManager.Instance.ordersToDestroy.Clear();
            foreach (GameObject order in GameManager.Instance.activeOrders.Where(order => order.GetComponent<RecipeInfo>().daysLeft == 0 && !order.CompareTag("Dangerous Experiment") && order.GetComponent<RecipeInfo>().recipeName != "?????"))
            {
                GameManager.Instance.ordersToDestroy.Add(order);
            }

            GameManager.Instance.SceneTransition(GameManager.Instance.craftingStationParent, GameManager.Instance.shopParent);
            GameManager.Instance.isProceedingToNextDay = true;
        }

        if (GameManager.Instance.isBuildModeOn)
        {
            GameObject.Find("BuildButton").GetComponent<BuildButton>().DisableBuildMode();
        }

        // The button is disabled here so that further clicks during the transition do nothing.
        GetComponent<Button>().interactable = false;
    }

    IEnumerator MerchantSadAnimationCoroutine()
    {
        // The "sad" animation plays once, without looping, on track 0 of the first child of the
        // Merchant object.
        GameObject.Find("Merchant").transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "sad", false);

        // A realtime wait keeps the two-second delay running even when timeScale is 0.
        yield return new WaitForSecondsRealtime(2f);

        foreach (GameObject g in GameObject.FindGameObjectsWithTag("BazaarSound"))
        {
            g.GetComponent<AudioSource>().Stop();
        }

        GameManager.Instance.SceneTransition(GameManager.Instance.bazaarParent, GameManager.Instance.craftingStationParent);
    }
}
