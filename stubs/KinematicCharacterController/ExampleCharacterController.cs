// Plain stand-in for Kinematic Character Controller (its example controller, as this project
// changed it): a holder of the velocity the game sets on it; it moves nothing itself.
using UnityEngine;

namespace KinematicCharacterController.Examples
{
    public class ExampleCharacterController : MonoBehaviour
    {
        public Vector3 m_currentVelocity;
    }
}
