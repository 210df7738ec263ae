/*
 * When enabled, chooses between a static image and an animated child, following the
 * LessAnimationsToggle preference.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpineAnimCheck : MonoBehaviour
{
    private void OnEnable()
    {
        //TUTORIAL || BOSSES
        if (gameObject.name.StartsWith("Tutorial") || gameObject.name.StartsWith("Sorceress") || gameObject.name.StartsWith("Jack") || gameObject.name.StartsWith("NemesisKing") || gameObject.name.StartsWith("ExtremeMode"))
        {
            // At 0, the default, the child's Image is disabled and its own first child is shown.
            // Any other value swaps both, showing the Image and hiding that grandchild.
            if (Save.instance.PlayerPrefs.GetInt("LessAnimationsToggle", 0) == 0)
            {
                transform.GetChild(0).GetComponent<Image>().enabled = false;
                transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                transform.GetChild(0).GetComponent<Image>().enabled = true;
                transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            }

        }
        else //RNGESUS
        {

            if (Save.instance.PlayerPrefs.GetInt("LessAnimationsToggle", 0) == 0)
            {
                transform.GetChild(1).GetComponent<Image>().enabled = false;
                transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                transform.GetChild(1).GetComponent<Image>().enabled = true;
                transform.GetChild(1).GetChild(0).gameObject.SetActive(false);
            }
        }
    }
}
