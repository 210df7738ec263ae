/*
 * Button handler that destroys the object two levels above this one.
 */
using UnityEngine;

public class CloseCodexDetails : MonoBehaviour
{
    public void CloseCodexDetailsOnClick()
    {
        Destroy(transform.parent.parent.gameObject);
    }
}
