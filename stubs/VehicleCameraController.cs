// Stand-in for the EVP vehicle camera plug-in: a plain MonoBehaviour that holds its targets;
// there is no renderer to move a camera for.
using UnityEngine;

namespace EVP
{
    public class VehicleCameraController : MonoBehaviour
    {
        public Transform target;
        public Transform targetFixedPosition;
    }
}
