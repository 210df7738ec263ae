/*
 * Sets this object's Image to a doodle for the recipe chosen in GameManager, or to a fixed
 * custom-recipe doodle when no recipe is selected (id 0).
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GrimoireDoodle : MonoBehaviour
{
    public List<Sprite> grimoireDoodleSprites = new List<Sprite>();
    public Sprite customRecipeDoodleSprite;

    private void Start()
    {
        if (GameManager.Instance.selectedRecipeId != 0)
        {
            // The first sprite in list order whose name contains the id's digits is used, so order
            // matters when one id's digits appear inside another sprite's name; no match leaves
            // the sprite null.
            GetComponent<Image>().sprite = grimoireDoodleSprites.Where(doodle => doodle.name.Contains(GameManager.Instance.selectedRecipeId.ToString())).FirstOrDefault();
        }
        else
        { 
            GetComponent<Image>().sprite = customRecipeDoodleSprite;
        }
    }
}
