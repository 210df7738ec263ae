//this componnet rotates objects in several axises
using UnityEngine;


public class Demo_TurningAround : MonoBehaviour
{
    public float globalSpeed = 1f;
    public float rotSpeed_X;
    public float rotSpeed_Y;
    public float rotSpeed_Z;
    
    private void Update()
    {
        // Time.deltaTime turns each axis speed into degrees per second times globalSpeed:
        // rotSpeed_Y 90 with globalSpeed 2 turns 180 degrees a second.
        transform.Rotate(new Vector3(rotSpeed_X, rotSpeed_Y, rotSpeed_Z) * globalSpeed * Time.deltaTime);
    }
}
