/*
 * Disables its own button, hides the path tracer's first child, fades the tracer out over 0.5 s,
 * and then moves it to the object tagged "PathEnd".
 */
using UnityEngine;
using UnityEngine.UI;

public class AutocompleteEnchantment : MonoBehaviour
{
    public void AutoCompleteEnchantment()
    {
        GetComponent<Button>().interactable = false;
        var pathTracer = GameObject.Find("PathTracer(Clone)");
        pathTracer.transform.GetChild(0).gameObject.SetActive(false);
        LeanTween.alphaCanvas(pathTracer.GetComponent<CanvasGroup>(), 0f, 0.5f).setOnComplete(() =>
        {
            pathTracer.transform.position = GameObject.FindGameObjectWithTag("PathEnd").transform.position;
        });
    }
}
