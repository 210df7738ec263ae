/*
 * Dragging from the jar outside build mode spawns a pet food object and hands the ongoing drag to
 * it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Jar : MonoBehaviour, IDragHandler, IBeginDragHandler
{
    [SerializeField] private GameObject petFoodPrefab;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!GameManager.Instance.isBuildModeOn)
        {
            if (GameObject.Find("Arrow(Clone)") != null)
            {
                GameObject.Find("Arrow(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            }

            GameManager.Instance.hasItemInHand = true;
            GameObject instantiatedOddity = Instantiate(petFoodPrefab, transform);
            // Pointing pointerPress and pointerDrag at the new object routes the rest of this
            // drag's events to it instead of the jar.
            eventData.pointerPress = instantiatedOddity;
            eventData.pointerDrag = instantiatedOddity;
            GameAudioManager.instance.Play("PickCatFood");
            instantiatedOddity.transform.SetParent(GameObject.Find("Shop").transform);
            instantiatedOddity.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Empty, but implementing IDragHandler lets the EventSystem pick this object as a drag target.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        
    }
}
