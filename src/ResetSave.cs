/*
 * The public Reset method forwards to ResetAllAndGoMainMenu on the shared Save instance.
 */
using UnityEngine;

public class ResetSave : MonoBehaviour
{
    public void Reset()
    {
        Save.instance.ResetAllAndGoMainMenu();
    }
}
