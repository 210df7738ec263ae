/*
 * On a Return keypress, picks an action from this GameObject's name: fade it out, reset the save,
 * or run the wishlist button's handler.
 */
using UnityEngine;

public class DialogueBoxControls : MonoBehaviour
{
    void Update ()
    {
        if(Input.GetKeyDown(KeyCode.Return))
        {
            if(name == "Jack" || name == "Sorceress" || name == "NemesisKing")
            {
                GetComponent<FadeAndDestroy>().FadeAndDestroyObject();
            }
            if(name == "WannaReset")
            {
                // Walks child indices 2, 2, 0, 0; GetChild throws if any level has too few
                // children.
                transform.GetChild(2).GetChild(2).GetChild(0).GetChild(0).GetComponent<ResetSave>().Reset();
            }
            if(name == "QuitReview")
            {
                GameObject.Find("WishlistButton").GetComponent<Wishlist>().WishlistButton();
            }
        }
    }
}
