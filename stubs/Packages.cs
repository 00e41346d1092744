// Stand-ins for Cinemachine (the virtual camera's follow target), Kino (the AnalogGlitch effect,
// which is only switched on and off) and TextMeshPro (one empty type, so that `using TMPro;` resolves).
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow { get; set; }
    }
}

namespace Kino
{
    public class AnalogGlitch : MonoBehaviour
    {
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
    }
}
