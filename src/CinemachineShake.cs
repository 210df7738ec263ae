/*
 * Shakes the virtual camera on the same object by setting its Perlin noise amplitude and easing it
 * back to zero. Awake stores the instance and caches the noise component, and Shake is a
 * coroutine, so callers must start it with StartCoroutine.
 */
using System.Collections;
using UnityEngine;
using Cinemachine;

public class CinemachineShake : MonoBehaviour
{
    CinemachineVirtualCamera cinemachineVirtualCamera;
    private CinemachineBasicMultiChannelPerlin cinemachineBasicMultiChannelPerlin;
    public static CinemachineShake instance { get; private set; }
    // Start is called before the first frame update
    void Awake()
    {
        instance = this;
        cinemachineVirtualCamera = GetComponent<CinemachineVirtualCamera>();
        cinemachineBasicMultiChannelPerlin = cinemachineVirtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>() as CinemachineBasicMultiChannelPerlin;

    }

    public IEnumerator Shake(float intensity, float duration)
    {
        float counter = 0;

        cinemachineBasicMultiChannelPerlin.m_AmplitudeGain = intensity;

        while(counter < duration)
        {
            counter += Time.deltaTime;
            // Example: with intensity 2 and duration 0.5, the gain at 0.25 s is 1; Lerp clamps, so
            // overshooting the duration gives 0.
            cinemachineBasicMultiChannelPerlin.m_AmplitudeGain = Mathf.Lerp(intensity, 0, counter / duration);
            yield return null;
        }
    }
}
