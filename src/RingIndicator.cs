/*
 * A pulsing, spinning ring for a timing check. It records the colored zone it last entered, and
 * StopMotion turns that zone into a star rating, fades its parent and has RecipeProgressPanel
 * check recipe accuracy.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RingIndicator : MonoBehaviour
{
    public string zone;

    private void Start()
    {
        StartMotion();
    }

    private void OnEnable()
    {
        StartMotion();
    }

    public void StopMotion()
    {
        LeanTween.cancel(gameObject);

        // RED, YELLOW and GREEN give 0.2, 0.5 and 1; an empty or any other zone sends no rating.
        if (zone == "RED")
        {
            GameObject.Find("StarRating").GetComponent<StarRating>().UpdateStarRating(0.2f);
        }
        if (zone == "YELLOW")
        {
            GameObject.Find("StarRating").GetComponent<StarRating>().UpdateStarRating(0.5f);
        }
        if (zone == "GREEN")
        {
            GameObject.Find("StarRating").GetComponent<StarRating>().UpdateStarRating(1f);
        }
        
        transform.parent.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
        
        GameObject.Find("RecipeProgressPanel").GetComponent<RecipeProgressPanel>().CheckRecipeAccuracy();
    }

    private void StartMotion()
    {
        // Every enable restarts a 2 s pulse up to 3.5 times scale and a full turn every 2 s.
        LeanTween.scale(gameObject, Vector3.one * 3.5f, 2f).setLoopPingPong();
        LeanTween.rotateAround(gameObject, Vector3.back, 360f, 2f).setLoopClamp();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The zone is set from the exact RGB hex of the touched Image; any other color keeps the
        // last zone.
        if(ColorUtility.ToHtmlStringRGB(other.GetComponent<Image>().color) == "FF145F")
        {
            zone = "RED";
        }
        if(ColorUtility.ToHtmlStringRGB(other.GetComponent<Image>().color) == "6FBA84")
        {
            zone = "GREEN";
        }
        if(ColorUtility.ToHtmlStringRGB(other.GetComponent<Image>().color) == "FFC773")
        {
            zone = "YELLOW";
        }
    }
}
