/*
 * The leaving sequence of a potion-drinking customer, run as a coroutine. It turns off patience,
 * plays the drink animation with drink and burp sounds on tween timers, and waits 2.2 s of real
 * time. If the customer got an unidentified potion, it then drops a recipe note carrying recipeId
 * into the customer's target slot; in every case it finishes by fading the customer out.
 */
using System.Collections;
using UnityEngine;

using Spine.Unity;

public class PotionJunkie : MonoBehaviour
{
    public CustomerPatience patience;
    public int recipeId;
    public bool didReceiveUnidentifiedPotion;

    public IEnumerator LeaveRecipeCoroutine()
    {
        patience.enabled = false;

        transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "potion-drink", false);

        LeanTween.delayedCall(0.1f, () =>
        {
            GameObject.Find("Audio").transform.Find("PotionJunkieDrink").GetComponent<AudioSource>().Play();
        });

        LeanTween.delayedCall(1.8f, () =>
        {
            GameObject.Find("Audio").transform.Find("PotionJunkieBurp").GetComponent<AudioSource>().Play();
        });

        // WaitForSecondsRealtime ignores Time.timeScale, so the wait is the same when the game is
        // slowed or paused.
        yield return new WaitForSecondsRealtime(2.2f);

        if (didReceiveUnidentifiedPotion == true)
        {
            GameObject instantiatedRecipeNote = Instantiate(GameManager.Instance.potionJunkieRecipeNotePrefab, transform);
            instantiatedRecipeNote.GetComponent<PotionJunkieRecipeNote>().recipeId = recipeId;

            // The slot index is the last character of the parent's name minus one, so a parent
            // named "Slot3" gives index 2. Only one character is read, so the name must end in a
            // digit from 1 to 9.
            Transform targetSlot = GameManager.Instance.customerTargetSlots[int.Parse(transform.parent.name[^1..]) - 1];

            instantiatedRecipeNote.transform.SetParent(targetSlot);
            instantiatedRecipeNote.transform.localScale = Vector3.one;
            LeanTween.move(instantiatedRecipeNote, targetSlot, 0.5f).setEaseOutBounce().setOnComplete(() =>
            {
                instantiatedRecipeNote.transform.SetParent(targetSlot);
            });
        }

        GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
    }
}
