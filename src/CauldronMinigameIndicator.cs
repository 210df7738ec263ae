/*
 * Moves an indicator that creeps left in small tweened steps and jumps right when pushed. Trigger
 * contacts with colored bar zones record which zone it is in and switch the cauldron's Spine
 * animation to match. ResetPosition returns it to the position captured in Start, cancels its
 * tweens and restarts the leftward loop. PushRight acts only when the parent's BarColorInfoParser
 * allows stirring. DetectFinalZone turns the last recorded zone into a star-rating change and
 * shuts the minigame down.
 */
using UnityEngine;

public class CauldronMinigameIndicator : MonoBehaviour
{
    [Header("Movement Settings")]
    public float moveSpeed = 2f;
    public float pushDistance = 1f;
    public float pushDuration = 0.2f;
    /// <summary>
    /// With the defaults, each left step covers 0.05 units in 0.02 s, which is about 2.5 units per
    /// second of steady drift.
    /// </summary>
    public float leftStepDuration = 0.02f;
    public float leftStepDistance = 0.05f;
    public float minX = -5f;
    public float maxX = 5f;

    /// <summary>
    /// Captured once in Start; ResetPosition snaps back to it.
    /// </summary>
    private Vector3 startPos;
    private bool isPushing = false;
    /// <summary>
    /// Set while the step chain runs. It blocks a second chain and ends the current chain when
    /// cleared.
    /// </summary>
    private bool isMovingLeft = false;
    /// <summary>
    /// Written by OnTriggerEnter2D and read by DetectFinalZone. Any value other than "Green" or
    /// "Yellow" is scored as Red.
    /// </summary>
    public string zone;

    private void Start()
    {
        startPos = transform.position;
    }

    public void StartLeftMovement()
    {
        // Returning early stops a second call from starting a parallel chain of step tweens.
        if (isMovingLeft) return;

        isMovingLeft = true;

        // Start the stepping movement loop
        StepLeft();
    }

    private void StepLeft()
    {
        // The self-scheduling chain ends here once isMovingLeft is false.
        if (!isMovingLeft) return;

        float leftStep = leftStepDistance;
        Vector3 newPos = transform.position + Vector3.left * leftStep;
        // At the left edge every step targets minX, so the loop keeps running in place instead of
        // ending. For example, from x = -4.97 the next target is -5.02, which clamps to -5.
        newPos.x = Mathf.Clamp(newPos.x, minX, maxX);

        // Use LeanTween to move indicator left with a linear animation
        LeanTween.moveX(gameObject, newPos.x, leftStepDuration)
            .setEaseLinear()
            .setOnComplete(() => StepLeft());  // Call StepLeft() again after this movement is complete
    }

    public void PushRight()
    {
        // The parent is expected to carry a BarColorInfoParser, and pushes are ignored while its
        // canStir is false.
        if (transform.parent.GetComponent<BarColorInfoParser>().canStir)
        {
            isPushing = true;

            // For example, from x = 4.5 with pushDistance 1 the target 5.5 clamps to maxX 5. This
            // tween runs alongside the left-step tweens on the same object.
            Vector3 targetPos = transform.position + Vector3.right * pushDistance;
            targetPos.x = Mathf.Clamp(targetPos.x, minX, maxX);

            LeanTween.moveX(gameObject, targetPos.x, pushDuration)
                .setEaseOutQuad()
                .setOnComplete(() => isPushing = false);
        }
    }

    public void ResetPosition()
    {
        // isMovingLeft must be cleared before StartLeftMovement below, or that call would return
        // early and the loop would not restart.
        isPushing = false;
        isMovingLeft = false;

        LeanTween.cancel(gameObject); // Stop any ongoing animations
        transform.position = startPos; // Reset the position

        // Start moving left automatically
        StartLeftMovement();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("BarZone"))
        {
            // The zone's sprite is compared with the parent's colorSprites. Index 0 means Green
            // and level-2, index 1 means Yellow and level-1, and any other sprite means Red and
            // level-3.
            if (other.GetComponent<UnityEngine.UI.Image>().sprite == transform.parent.GetComponent<BarColorInfoParser>().colorSprites[0])
            {
                zone = "Green";

                // The animation is set only when track 0 is not already playing it, so re-entering
                // the same zone does not restart the loop.
                if (GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.GetCurrent(0).Animation.Name != "level-2")
                {
                    GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "level-2", true);
                }
            }
            
            else if (other.GetComponent<UnityEngine.UI.Image>().sprite == transform.parent.GetComponent<BarColorInfoParser>().colorSprites[1])
            {
                zone = "Yellow";

                if (GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.GetCurrent(0).Animation.Name != "level-1")
                {
                    GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "level-1", true);
                }
            }
            
            else
            {
                if (GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.GetCurrent(0).Animation.Name != "level-3")
                {
                    GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "level-3", true);
                }
                
                zone = "Red";
            }
        }
    }

    public void DetectFinalZone()
    {

        // Green adds 1.5 to the star rating, Yellow adds 0.5, and anything else subtracts 0.5.
        if (zone == "Green")
        {
            GameObject.Find("StarRating").GetComponent<StarRating>().UpdateStarRating(1.5f);
        }
        else if (zone == "Yellow")
        {
            GameObject.Find("StarRating").GetComponent<StarRating>().UpdateStarRating(0.5f);
        }
        else
        {
            GameObject.Find("StarRating").GetComponent<StarRating>().UpdateStarRating(-0.5f);
        }

        // The steps below end the minigame: they restore cauldron hover and idle, stop the loop
        // audio, lock and return the spoon, fade out the minigame clone and check the recipe.
        GameObject.Find("Cauldron").GetComponent<HoverAnimation>().enabled = true;
        GameObject.Find("Audio").transform.Find("CauldronWorking(Loop)").GetComponent<AudioSource>().Stop();
        GameObject.Find("Spoon").GetComponent<SpoonAlt>().isDraggable = false;
        GameObject.Find("Spoon").GetComponent<SpoonAlt>().ReturnToOriginalPosition();
        GameObject.Find("CauldronStirringMinigame(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
        GameObject.Find("RecipeProgressPanel").GetComponent<RecipeProgressPanel>().CheckRecipeAccuracy();
        GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "idle", true);
        GameManager.Instance.boilingAnimation.SetActive(false);
    }
}
