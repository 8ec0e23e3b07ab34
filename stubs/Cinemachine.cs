// Stand-in for Cinemachine: the free-look camera holds its targets and its vertical axis value.
using UnityEngine;

namespace Cinemachine
{
    public struct AxisState
    {
        public float Value;
    }

    public class CinemachineFreeLook : Behaviour
    {
        public Transform Follow { get; set; }
        public Transform LookAt { get; set; }
        public AxisState m_YAxis;
    }
}
