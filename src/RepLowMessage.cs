/*
 * Shows a dialogue box that can be dismissed only after a countdown image has emptied. Start marks
 * GameManager as displaying a dialogue box and sets up the familiar's skin and name. Update drains
 * the timer image until canClose is set, and FadeAndDestroyObject then fades the box out and
 * clears the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Spine.Unity;
using Spine;

public class RepLowMessage : MonoBehaviour
{
    public bool canClose;
    public Image timerImage;
    public float skipTimer;
    public float skipDuration = 2f;
    public GameObject familiar;
    public TMP_Text nameText;

    private void Start()
    {
        GameManager.Instance.isDisplayingDialogueBox = true;
        
        // Only a WelcomeToCoven box records the welcome as shown and turns on the three alerts.
        if(gameObject.name.StartsWith("WelcomeToCoven"))
        {
                GameManager.Instance.didShowWelcomeToCovenMessage = true;
                GameManager.Instance.alertQuestBoard.SetActive(true);
                GameManager.Instance.alertAltarofWishes.SetActive(true);
                GameManager.Instance.alertPhotobook.SetActive(true);
        }
        
        if(familiar!=null)
        {
            // Ids 0 to 4 each pick a skin and a name; any other id leaves both unchanged.
            int spriteIndex = Save.instance.Game.GetFamiliarSpriteId(0);
            Skeleton skeleton = familiar.transform.Find("SkeletonGraphic (Familiar)").GetComponent<SkeletonGraphic>().Skeleton;
            
            if (spriteIndex == 0)
            {
                skeleton.SetSkin("black");
            }
            else if (spriteIndex == 1)
            {
                skeleton.SetSkin("calico");
            }
            else if (spriteIndex == 2)
            {
                skeleton.SetSkin("orange");
            }
            else if (spriteIndex == 3)
            {
                skeleton.SetSkin("tekir");
            }
            else if (spriteIndex == 4)
            {
                skeleton.SetSkin("white");
            }
            
            // Returning the slots to the setup pose and reapplying the animation state makes the
            // new skin show at once.
            skeleton.SetSlotsToSetupPose();
            familiar.transform.Find("SkeletonGraphic (Familiar)").GetComponent<SkeletonGraphic>().AnimationState.Apply(skeleton);
            
            if (spriteIndex == 0)
            {
                nameText.text = "Nekomancer";
            }
            else if (spriteIndex == 1)
            {
                nameText.text = "Sage";
            }
            else if (spriteIndex == 2)
            {
                nameText.text = "Lucipurr";
            }
            else if (spriteIndex == 3)
            {
                nameText.text = "Pix";
            }
            else if (spriteIndex == 4)
            {
                nameText.text = "Angie";
            }
        }
    }

    private void Update()
    {
        if (skipTimer < skipDuration)
        {
            skipTimer += Time.deltaTime;

            // With skipDuration 2, after 0.5 s the fill is 1 - 0.25 = 0.75; at 2 s the clamp gives
            // exactly 0, which CheckIfCanSkip needs.
            timerImage.GetComponent<Image>().fillAmount = 1f - Mathf.Clamp01(skipTimer / skipDuration);
            
            CheckIfCanSkip();
        }
    }

    private void CheckIfCanSkip()
    {
        if(timerImage.GetComponent<Image>().fillAmount == 0f)
        {
            canClose = true;
        }
    }
    
    public void FadeAndDestroyObject()
    {
        // Calls made before the countdown ends are ignored; the flag is cleared only after the
        // fade, and the fade ignores Time.timeScale.
        if(canClose==true)
        {
            LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0f, 0.25f).setIgnoreTimeScale(true).setOnComplete(() => {
                Destroy(gameObject);
                GameManager.Instance.isDisplayingDialogueBox = false;
            });
        }
    }
}
