using System.Collections;
using UnityEngine;

public class AutoDestroyRandomlyAcquiredItem : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(AutoDestroyAfter10Seconds());
    }

    /// <summary>
    /// Uses scaled time, so the countdown stops while paused and runs faster at higher game speeds.
    /// </summary>
    IEnumerator AutoDestroyAfter10Seconds()
    {
        yield return new WaitForSeconds(10);
        // Requires a FadeAndDestroy component on the same object.
        GetComponent<FadeAndDestroy>().FadeAndDestroyObject();
    }
}
