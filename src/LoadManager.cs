using UnityEngine;

/// <summary>
/// Has no behaviour; Awake and Start are empty.
/// </summary>
public class LoadManager : MonoBehaviour
{
    private void Awake()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

}
