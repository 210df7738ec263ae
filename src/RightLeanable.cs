/*
 * Moves this object 70 local units right on wide screens; for example, 16:9 gives an aspect of
 * about 1.78.
 */
using UnityEngine;

public class RightLeanable : MonoBehaviour
{
    void Start()
    {
        if (Camera.main.aspect >= 1.7f)
            transform.localPosition = new Vector3(transform.localPosition.x + 70, transform.localPosition.y, transform.localPosition.z);
    }
}
