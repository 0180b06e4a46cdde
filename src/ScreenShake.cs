/*
 * Shakes a Cinemachine FreeLook camera by setting the Perlin noise gains on its middle rig.
 * Holding T keeps the timer filled to ShakeDuration. Each frame with time left applies the
 * amplitude and frequency and counts the timer down. Once the timer runs out, the amplitude drops
 * to zero.
 */
using UnityEngine;
using Cinemachine;

public class ScreenShake : MonoBehaviour {

    private float ShakeElapsedTime;
    public float ShakeDuration = 0.3f;
    public float ShakeAmplitude = 1.2f;
    public float ShakeFrequency = 2f;

    private CinemachineBasicMultiChannelPerlin virtualCameraNoise;

    public CinemachineFreeLook VirtualCamera;

    void Start()
    {

        if (VirtualCamera != null)
        {
            // The noise component is looked up on the FreeLook's middle rig. If it is absent, no
            // shake occurs.
            virtualCameraNoise = VirtualCamera.GetRig(1).GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        }

    }

    void Update()
    {
        if (Input.GetKey(KeyCode.T))
        {
            ShakeElapsedTime = ShakeDuration;
        }

        if (VirtualCamera != null && virtualCameraNoise != null)
        {
            if (ShakeElapsedTime > 0)
            {
                virtualCameraNoise.m_AmplitudeGain = ShakeAmplitude;
                virtualCameraNoise.m_FrequencyGain = ShakeFrequency;

                ShakeElapsedTime -= Time.deltaTime;
            }
            else
            {
                // Only the amplitude is cleared, since zero amplitude alone stops the noise.
                // Frequency keeps its last value.
                virtualCameraNoise.m_AmplitudeGain = 0f;
                ShakeElapsedTime = 0f;
            }
        }
    }

}
