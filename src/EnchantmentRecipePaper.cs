/*
 * Sets this image at start to the first paper sprite whose name contains the selected recipe id as
 * text; with no match the sprite becomes null.
 */
using CustomUtility;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EnchantmentRecipePaper : MonoBehaviour
{
   
    public List<Sprite> enchantmentRecipePaperSprites = new List<Sprite>();

    private void Start()
    {
        GetComponent<Image>().sprite = enchantmentRecipePaperSprites
            .Where(paper => paper.name.Contains(GameManager.Instance.selectedRecipeId.ToString()))
            .FirstOrDefault();
        
    }
}
