/*
 * Shows the customization panel and fades its CanvasGroup to full opacity over a quarter second.
 */
using UnityEngine;

public class AccessCustomizationPanel : MonoBehaviour
{
    public GameObject customizationPanel;
    public void OpenCustomizationPanel()
    {
        customizationPanel.SetActive(true);
        LeanTween.alphaCanvas(customizationPanel.GetComponent<CanvasGroup>(), 1f, 0.25f);
    }
}
