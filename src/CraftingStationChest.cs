/*
 * Opens the chest's Spine animation with a sound when the pointer enters and closes it when the
 * pointer leaves. Both handlers do nothing while GameManager reports a potion is brewing.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;

public class CraftingStationChest : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (GameManager.Instance.isBrewingPotion == false)
        {
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("OpenChest").GetComponent<AudioSource>());
            // AddAnimation with delay 0 queues the looping Open state to start when the transition
            // on track 0 ends, so the chest then stays open.
            transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "Close-to-open", true);
            transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, "Open", true, 0f);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (GameManager.Instance.isBrewingPotion == false)
        {
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("CloseChest").GetComponent<AudioSource>());
            transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "open-to-close", true);
            transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, "Close", true, 0f);
        }
    }
}
