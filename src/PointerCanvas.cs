/*
 * Hides the system mouse cursor when this object starts, and nothing here shows it again.
 */
using UnityEngine;

public class PointerCanvas : MonoBehaviour
{
    void Start()
    {
        Cursor.visible = false;
    }

    void Update()
    {
        
    }
}
