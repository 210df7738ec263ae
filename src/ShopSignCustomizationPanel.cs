/*
 * Lets the player pick shop sign frame and icon sprites, showing each pick on the preview images
 * and saving its index at once. Continue copies the saved frame and icon onto the shop's sign,
 * applies the saved familiar skin to the familiar skeleton, and then fades out and deactivates the
 * customization panel. Instance is set in Awake, so buttons can call ChangeSign only after this
 * panel has woken.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class ShopSignCustomizationPanel : MonoBehaviour
{
    public static ShopSignCustomizationPanel Instance;

    [Header("Objects")]
    public Image shopSignFrame;
    public Image shopSignIcon;

    void Awake()
    {
        // The last panel to wake replaces any earlier one.
        Instance = this;
    }

    public void ChangeSign(string spriteType, int signId)
    {
        if (spriteType == "Frame")
        {
            // signId indexes the sprite list directly and is saved unchanged, so the order of the
            // buttons must match the order of the sprites.
            shopSignFrame.sprite = GameManager.Instance.shopSignFrameSprites[signId];
            Save.instance.Game.SetShopSignFrameId(signId);
        }
        else if (spriteType == "Icon")
        {
            shopSignIcon.sprite = GameManager.Instance.shopSignIconSprites[signId];
            Save.instance.Game.SetShopSignIconId(signId);
        }
    }

    public void Continue()
    {
        // The sign is read back from Save rather than from the preview images.
        GameObject.Find("Shop").GetComponent<ShopTimer>().shopSign.transform.Find("ShopSignFrame").GetComponent<Image>().sprite =
        GameManager.Instance.shopSignFrameSprites[Save.instance.Game.GetShopSignFrameId()];
        GameObject.Find("Shop").GetComponent<ShopTimer>().shopSign.transform.Find("ShopSignIcon").GetComponent<Image>().sprite =
        GameManager.Instance.shopSignIconSprites[Save.instance.Game.GetShopSignIconId()];

        var familiarId = Save.instance.Game.GetFamiliarSpriteId();
        var familiar = GameObject.Find("Familiar").transform.Find("SkeletonGraphic (Familiar)").GetComponent<SkeletonGraphic>().Skeleton;

        // Ids 0 to 4 select a skin; any other value leaves the current skin in place.
        if (familiarId == 0) familiar.SetSkin("black");
        else if (familiarId == 1) familiar.SetSkin("calico");
        else if (familiarId == 2) familiar.SetSkin("orange");
        else if (familiarId == 3) familiar.SetSkin("tekir");
        else if (familiarId == 4) familiar.SetSkin("white");

        // Resetting the slots and reapplying the animation state makes the new skin's attachments
        // appear immediately.
        familiar.SetSlotsToSetupPose();
        GameObject.Find("Familiar").transform.Find("SkeletonGraphic (Familiar)").GetComponent<SkeletonGraphic>().AnimationState.Apply(familiar);

        // The panel is deactivated rather than destroyed, so it can be shown again.
        LeanTween.alphaCanvas(GameObject.Find("CustomizationPanel").GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
        {
            GameObject.Find("CustomizationPanel").SetActive(false);
        });
    }
}
