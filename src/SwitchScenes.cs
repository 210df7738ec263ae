/*
 * Sends the player from the map panel to a game area. Start wires the click handler and keeps the
 * Coven button locked until it is unlocked, then shows the coven alert and a one-time invitation.
 * During the tutorial's first four map openings, Start leaves only one button usable and places an
 * arrow on it. SceneTransition plays the button's click sound and sets the shared in-progress
 * flag. It then either asks GameManager to switch from the current scene to the area's parent or,
 * for the Shop button, builds the day-end order lists and opens a panel. Hovering an enabled
 * button plays a sound.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;
using TwoPm.TooltipDemo;

public class SwitchScenes : MonoBehaviour, IPointerEnterHandler
{
    public GameObject covenAlert;
    // Start is called before the first frame update
    void Start()
    {
        // Behaviour is chosen by the GameObject's name throughout, so renaming a button changes
        // what it does.
        GetComponent<Button>().onClick.AddListener(SceneTransition);

        if (transform.name == "CovenButton" && !GameManager.Instance.didUnlockCoven)
        {
            GetComponent<Button>().interactable = false;
            // A non-interactable Button does not raise onClick, so the Coven stays closed until
            // didUnlockCoven is set.
            GetComponent<ReactToPointer>().TooltipMessage = "Raise your Reputation to access The Coven!";
        }
        // This repeats on each Start until a Coven click sets didShowCovenUnlockedAlert; the
        // invitation flag is set before spawning, so the invitation appears once.
        if (transform.name == "CovenButton" && GameManager.Instance.didUnlockCoven && !GameManager.Instance.didShowCovenUnlockedAlert)
        {
            covenAlert.SetActive(true);
            if (!GameManager.Instance.didShowCovenInvitation)
            {
                GameManager.Instance.didShowCovenInvitation = true;
                LeanTween.alphaCanvas(Instantiate(GameManager.Instance.covenInvitationPrefab, GameObject.Find("MapPanel(Clone)").transform).GetComponent<CanvasGroup>(), 1, 0.25f);
            }
        }
        // numOfMapPanelsOpened drives the tutorial steps: at 1 only Sanctuary stays usable, then
        // Bazaar, Crafting Station and Shop at 2, 3 and 4. At any other count these blocks change
        // nothing.
        if (GameManager.Instance.numOfMapPanelsOpened == 1 && GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
        {
            if (transform.name != "SanctuaryButton")
            {
                GetComponent<Button>().interactable = false;
            }
            else
            {
                // The guide arrow spawns only on the button that stays usable.
                Instantiate(GameManager.Instance.arrowPrefab, GameObject.Find("SanctuaryMapPanelArrowSpawnPoint").transform);
            }
        }
        if (GameManager.Instance.numOfMapPanelsOpened == 2 && GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
        {
            if (transform.name != "BazaarButton")
            {
                GetComponent<Button>().interactable = false;
            }
            else
            {
                Instantiate(GameManager.Instance.arrowPrefab, GameObject.Find("BazaarMapPanelArrowSpawnPoint").transform);
            }
        }
        if (GameManager.Instance.numOfMapPanelsOpened == 3 && GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
        {
            if (transform.name != "CraftingStationButton")
            {
                GetComponent<Button>().interactable = false;
            }
            else
            {
                Instantiate(GameManager.Instance.arrowPrefab, GameObject.Find("CraftingStationMapPanelArrowSpawnPoint").transform);
            }
        }
        if (GameManager.Instance.numOfMapPanelsOpened == 4 && GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
        {
            if (transform.name != "ShopButton")
            {
                GetComponent<Button>().interactable = false;
            }
            else
            {
                Instantiate(GameManager.Instance.arrowPrefab, GameObject.Find("ShopMapPanelArrowSpawnPoint").transform);
            }
        }
    }

    private void SceneTransition()
    {
        // Ignores clicks while GameManager reports a transition in progress.
        if (!GameManager.Instance.isSceneTransitionInProgress)
        {
            if (GetComponent<Button>().interactable)
            {
                if(gameObject.name == "ShopButton")
                {
                    GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("ClickShop").GetComponent<AudioSource>());
                }
                else if (gameObject.name == "SanctuaryButton")
                {
                    GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("ClickSanctuary").GetComponent<AudioSource>());
                }
                else if (gameObject.name == "BazaarButton")
                {
                    GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("ClickBazaar").GetComponent<AudioSource>());
                }
                else if (gameObject.name == "CraftingStationButton")
                {
                    GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("ClickStation").GetComponent<AudioSource>());
                }
                else if (gameObject.name == "CovenButton")
                {
                    GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("ClickCoven").GetComponent<AudioSource>());
                }
            }
            // The flag is set before the switch, so a second click during the same transition is
            // dropped by the check above.
            GameManager.Instance.isSceneTransitionInProgress = true;
                switch (transform.name)
                {
                    case "SanctuaryButton":
                        // Each area case gives GameManager the scene being left and the parent
                        // object to show next.
                        GameManager.Instance.SceneTransition(GameManager.Instance.currentScene, GameManager.Instance.sanctuaryParent);
                        break;
                    case "BazaarButton":
                        GameManager.Instance.SceneTransition(GameManager.Instance.currentScene, GameManager.Instance.bazaarParent);
                        break;
                    case "CraftingStationButton":
                        GameManager.Instance.SceneTransition(GameManager.Instance.currentScene, GameManager.Instance.craftingStationParent);
                        break;
                    case "CovenButton":
                        GameManager.Instance.SceneTransition(GameManager.Instance.currentScene, GameManager.Instance.covenParent);
                        // Marks the unlocked alert as seen, so Start stops showing it on later map
                        // openings.
                        GameManager.Instance.didShowCovenUnlockedAlert = true;
                        break;
                    case "ShopButton":
                        // Unlike the other cases, the Shop case calls no SceneTransition; it
                        // prepares the day-end data and opens a panel instead.
                        if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
                        {
                            LeanTween.alphaCanvas(Instantiate(GameManager.Instance.newDayWarningMessagePrefab, GameObject.Find("MapPanel(Clone)").transform).GetComponent<CanvasGroup>(), 1, 0.25f);
                        }
                        // The lists are cleared first so repeated runs do not duplicate orders. An
                        // order with daysLeft 0 counts as expired even if it is ready. Orders
                        // tagged Dangerous Experiment and recipes named ????? are skipped in both
                        // lists.
                        GameManager.Instance.ordersExpiredToday.Clear();
                        foreach (GameObject order in GameManager.Instance.activeOrders.Where(order => order.GetComponent<RecipeInfo>().daysLeft == 0 && !order.CompareTag("Dangerous Experiment") && order.GetComponent<RecipeInfo>().recipeName != "?????"))
                        {
                            GameManager.Instance.ordersExpiredToday.Add(order);
                        }
                        GameManager.Instance.ordersLeft.Clear();
                        // For example, daysLeft 2 and not ready goes here, daysLeft 2 and ready
                        // goes in neither list, and daysLeft 0 went to the expired list.
                        foreach (GameObject order in GameManager.Instance.activeOrders.Where(order => !order.GetComponent<RecipeInfo>().isReady && order.GetComponent<RecipeInfo>().daysLeft != 0 && !order.CompareTag("Dangerous Experiment") && order.GetComponent<RecipeInfo>().recipeName != "?????"))
                        {
                            GameManager.Instance.ordersLeft.Add(order);
                        }
                        // The report panel appears only outside the tutorial, where the warning
                        // above is not shown.
                        if (!GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
                        {
                            LeanTween.alphaCanvas(Instantiate(GameManager.Instance.craftsReportPanel, GameObject.Find("MapPanel(Clone)").transform).GetComponent<CanvasGroup>(), 1, 0.25f);
                        }
                        break;
                }
            
        }
        // This runs on every click, even one ignored above, and fades only the first arrow that
        // Find returns.
        if (GameObject.Find("Arrow(Clone)") != null)
        {
            GameObject.Find("Arrow(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // The hover sound is skipped for locked buttons, which matches the rule for the click
        // sound.
        if(GetComponent<Button>().interactable)
        {
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("MapUIHover").GetComponent<AudioSource>());
        }
    }

}
