/*
 * A hold-to-fill variant of the ring. While isBeingHeld is set, time in the green zone fills a bar
 * and time elsewhere drains it. The first full bar fades the parent and triggers
 * RecipeProgressPanel's accuracy check.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RingIndicatorAlt : MonoBehaviour
{
    public string zone;

    public bool isBeingHeld;
    public GameObject bar;
    public float barTimer;
    public float barFillDuration;

    public bool isDone;

    private void Start()
    {
        StartMotion();
    }

    private void OnEnable()
    {
        StartMotion();
    }

    private void StartMotion()
    {
        LeanTween.scale(gameObject, Vector3.one * 3.5f, 3f).setLoopPingPong();
        LeanTween.rotateAround(gameObject, Vector3.back, 360f, 2f).setLoopClamp();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // MidZone counts as RED, and LargeZone or SmallZone as GREEN; any other collider keeps the
        // last zone.
        if(other.name == "MidZone")
        {
            zone = "RED";
        }
        if(other.name == "LargeZone" || other.name == "SmallZone")
        {
            zone = "GREEN";
        }
    }

    private void Update()
    {
        if(isBeingHeld)
        {
            if(zone == "GREEN")
            {
                barTimer += Time.deltaTime;
                
                // barTimer is capped at 5 and floored at 0, so the bar can fill only when
                // barFillDuration is 5 or less. With a duration of 4, two seconds held gives a
                // fill of 0.5.
                barTimer = barTimer >= 5f ? 5f : barTimer;
                
                bar.transform.GetChild(0).GetComponent<Image>().fillAmount = Mathf.Clamp01(barTimer / barFillDuration);
                
                CheckIfBarIsFilled();
            }
            else
            {
                barTimer -= Time.deltaTime;
                
                barTimer = barTimer <= 0f ? 0f : barTimer;
                
                bar.transform.GetChild(0).GetComponent<Image>().fillAmount = Mathf.Clamp01(barTimer / barFillDuration);
            }
        }
    }

    private void CheckIfBarIsFilled()
    {
        // isDone makes completion fire once, even though the bar stays full on later frames.
        if(bar.transform.GetChild(0).GetComponent<Image>().fillAmount == 1f && isDone == false)
        {
            isDone = true;
            
            transform.parent.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            
            GameObject.Find("RecipeProgressPanel").GetComponent<RecipeProgressPanel>().CheckRecipeAccuracy();
        }
    }
}
