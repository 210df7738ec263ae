/*
 * Moves the cloud to its end point over 120 seconds, snaps it back to the spawn point, and
 * restarts from the completion callback, so the loop never ends.
 */
using UnityEngine;

public class Clouds : MonoBehaviour
{
    public GameObject cloudSpawnPoint;
    public GameObject cloudEndPoint;

    private void Start() 
    {
        MoveCloud();
    }

    public void MoveCloud()
    {
        LeanTween.move(gameObject, cloudEndPoint.transform.position, 120).setOnComplete(() => 
        { 
            transform.position = cloudSpawnPoint.transform.position;
            
            MoveCloud();
        });
    }
}
