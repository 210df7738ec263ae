/*
 * Handles a click on a grimoire tab bookmark. It plays the page-turn sound, takes the tab from the
 * prefix of this button's GameObject name, and stores that tab in GameManager.currentGrimoireTab.
 * It then hides both detail views and has the lister rebuild its list for the new tab.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GrimoirePanelBookmarkButton : MonoBehaviour
{
    public GameObject grimoirePanelRecipeLister;

    public void GrimoirePanelBookmarkButtonOnClick()
    {
        // Finds the sound by the path Audio/BookPageTurn on every click.
        GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("BookPageTurn").GetComponent<AudioSource>());

        // The tab comes from the object name. A name such as "SpecialCustomersButton" does not
        // start with "Customers", so it reaches its own branch. A name matching no prefix leaves
        // the tab unchanged and only refreshes the list.
        if (gameObject.name.StartsWith("Potion"))
        {
            GameManager.Instance.currentGrimoireTab = "Potion";
        }
        else if (gameObject.name.StartsWith("Wand"))
        {
            GameManager.Instance.currentGrimoireTab = "Wand";
        }
        else if (gameObject.name.StartsWith("Charm"))
        {
            GameManager.Instance.currentGrimoireTab = "Charm";
        }
        else if (gameObject.name.StartsWith("Curse"))
        {
            GameManager.Instance.currentGrimoireTab = "Curse";
        }
        else if (gameObject.name.StartsWith("Customers"))
        {
            GameManager.Instance.currentGrimoireTab = "Customers";
        }
        else if (gameObject.name.StartsWith("SpecialCustomers"))
        {
            GameManager.Instance.currentGrimoireTab = "SpecialCustomers";
        }

        // Both details are hidden first. In non-demo builds, the lister's delayed OnPointerClick
        // on its new first entry is what selects an entry again.
        grimoirePanelRecipeLister.GetComponent<GrimoirePanelRecipeLister>().grimoireRecipeDetails.SetActive(false);
        grimoirePanelRecipeLister.GetComponent<GrimoirePanelRecipeLister>().grimoireCustomerDetails.SetActive(false);
        grimoirePanelRecipeLister.GetComponent<GrimoirePanelRecipeLister>().DisplayRecipes();
    }
}
