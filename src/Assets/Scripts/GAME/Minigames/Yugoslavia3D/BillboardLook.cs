/*
 * Each frame, turns this object to face the same way as the player.
 */
using UnityEngine;

namespace Yugoslavia3D
{
    public class BillboardLook : MonoBehaviour
    {
        void LateUpdate()
        {
            if(Player.main != null)
            transform.forward = Player.main.transform.forward;
        }
    }
}
