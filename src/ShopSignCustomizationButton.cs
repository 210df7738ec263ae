/*
 * Asks the shared customization panel to apply the sprite at this button's sibling index, as a
 * frame or an icon according to its parent's name.
 */
using UnityEngine;

public class ShopSignCustomizationButton : MonoBehaviour
{
    public void ChangeSign()
    {
        string spriteType = string.Empty;

        if (transform.parent.name == "ShopSignFrameButtons")
        {
            spriteType = "Frame";
        }
        else if (transform.parent.name == "ShopSignIconButtons")
        {
            spriteType = "Icon";
        }

        ShopSignCustomizationPanel.Instance.ChangeSign(spriteType, transform.GetSiblingIndex());
    }
}
