/*
 * A singleton panel that applies a chosen familiar look. It shows the sprite, saves the choice,
 * and sets the matching display name and Spine skin from the saved id.
 */
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FamiliarCustomizationPanel : MonoBehaviour
{
    public static FamiliarCustomizationPanel Instance;

    public Image familiarImage;
    public TMP_Text nameText;
    public GameObject familiar;

    void Awake()
    {
        // Instance is set in Awake with no check, so the most recently awakened panel is the one
        // the buttons reach.
        Instance = this;
    }

    public void ChangeSprite(int spriteId)
    {
        // spriteId indexes GameManager's familiarSprites directly and is saved before the name or
        // skin change.
        familiarImage.sprite = GameManager.Instance.familiarSprites[spriteId];
        Save.instance.Game.SetFamiliarSpriteId(spriteId);

        // The name and skin follow the value read back from the save. Ids 0 to 4 each have a name
        // and a skin; any other id leaves the previous name and skin in place.
        var spriteIdGetter = Save.instance.Game.GetFamiliarSpriteId();

        if (spriteIdGetter == 0)
        {
            nameText.text = "Nekomancer";
        }
        else if (spriteIdGetter == 1)
        {
            nameText.text = "Sage";
        }
        else if (spriteIdGetter == 2)
        {
            nameText.text = "Lucipurr";
        }
        else if (spriteIdGetter == 3)
        {
            nameText.text = "Pix";
        }
        else if (spriteIdGetter == 4)
        {
            nameText.text = "Angie";
        }

        var skeleton = familiar.transform.Find("SkeletonGraphic (Familiar)").GetComponent<SkeletonGraphic>().Skeleton;

        if (spriteIdGetter == 0)
        {
            skeleton.SetSkin("black");
        }
        else if (spriteIdGetter == 1)
        {
            skeleton.SetSkin("calico");
        }
        else if (spriteIdGetter == 2)
        {
            skeleton.SetSkin("orange");
        }
        else if (spriteIdGetter == 3)
        {
            skeleton.SetSkin("tekir");
        }
        else if (spriteIdGetter == 4)
        {
            skeleton.SetSkin("white");
        }

        // After the skin change, the slots are reset to the setup pose so the new skin's
        // attachments show, and then the current animation state is applied on top again.
        skeleton.SetSlotsToSetupPose();
        familiar.transform.Find("SkeletonGraphic (Familiar)").GetComponent<SkeletonGraphic>().AnimationState.Apply(skeleton);
    }
}
