/*
 * Makes this Image receive clicks only on fully opaque pixels.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaycastHitThreshold : MonoBehaviour
{

    void Start()
    {
        GetComponent<Image>().alphaHitTestMinimumThreshold = 1f;
    }

}
