using UnityEngine;
using UnityEngine.EventSystems;


/// <summary>
/// Fades in a video preview while hovered and fades it out and destroys it on exit.
/// </summary>
public class InfoButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    public GameObject videoPlayer;
    public GameObject videoPlayerInstance;

    // Start is called before the first frame update
    void Start()
    {
       
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Drawn last among its siblings so the preview isn't covered.
        transform.SetAsLastSibling();
        videoPlayerInstance = Instantiate(videoPlayer, transform);
        LeanTween.cancel(videoPlayerInstance);
        LeanTween.alphaCanvas(videoPlayerInstance.GetComponent<CanvasGroup>(), 1f, 0.25f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        GameObject instance = videoPlayerInstance;
        LeanTween.cancel(instance);
        // Fades and destroys this button's own instance, even if a newer one is created meanwhile.
        LeanTween.alphaCanvas(instance.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete( ()=> { Destroy(instance); });
    }

}
