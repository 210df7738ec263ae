/*
 * Passes this button's index among its siblings to the panel as the sprite id.
 */
using CustomUtility;
using UnityEngine;

public class FamiliarCustomizationButton : MonoBehaviour
{
    public void ChangeSprite()
    {
        FamiliarCustomizationPanel.Instance.ChangeSprite(transform.GetSiblingIndex());
    }

}
