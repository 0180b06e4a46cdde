// Stand-ins for TextMeshPro, Cinemachine and the car-driving asset, which no registry serves: only
// the members that src/ calls.
namespace TMPro
{
    /// <summary>
    /// A text on the screen.
    /// </summary>
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
        public float fontSize = 36f;
    }
}

namespace Cinemachine
{
    /// <summary>
    /// The orbiting camera; its rigs are top, middle and bottom.
    /// </summary>
    public class CinemachineFreeLook : UnityEngine.Component
    {
        public CinemachineVirtualCamera[] rigs = new CinemachineVirtualCamera[3];

        public CinemachineVirtualCamera GetRig(int i) => rigs[i];
    }

    /// <summary>
    /// A rig camera; its object holds its noise.
    /// </summary>
    public class CinemachineVirtualCamera : UnityEngine.Component
    {
        public T GetCinemachineComponent<T>() => GetComponent<T>();
    }

    /// <summary>
    /// The camera's noise: the shake's strength and speed.
    /// </summary>
    public class CinemachineBasicMultiChannelPerlin : UnityEngine.Component
    {
        public float m_AmplitudeGain;
        public float m_FrequencyGain;
    }
}

/// <summary>
/// The car's driving controller; the car drives only while it is enabled.
/// </summary>
public class RCC_CarControllerV3 : UnityEngine.MonoBehaviour
{
}
