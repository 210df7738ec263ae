/*
 * Opens an external web page when the logo's ReactToPointer reports that the pointer selected it.
 */
using UnityEngine;
using TwoPm.TooltipDemo;

public class LanleLorLogoViewController : MonoBehaviour
{
    public ReactToPointer ReactToPointer;

    private void Start()
    {
        ReactToPointer.OnPointerSelected += () =>
            Application.OpenURL("https://studio.example");
    }

    private void Update()
    {
    }
}
