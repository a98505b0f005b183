/*
 * Shows an enemy as an eight-direction sprite that is turned each frame to the player's facing. It
 * takes damage and plays a death flipbook once its HP reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Yugoslavia3D
{

    public class Enemy : MonoBehaviour
    {
        bool isDead;

        Vector3 offscreen;

        SpriteRenderer toManipulate;

        [SerializeField] float HP = 100;

        [SerializeField] Sprite[] deathSprites;
        [SerializeField] Sprite[] mySprites;

        public void ApplyDamage(float dmg)
        {
            HP -= dmg;
            // The isDead check starts the death animation only once, even as later hits push HP
            // further below zero.
            if (HP <= 0 && !isDead)
            {
                isDead = true;
                StartCoroutine(DeathAnimation());
            }
        }
        private void Awake()
        {
            toManipulate = GetComponentInChildren<SpriteRenderer>();
        }

        IEnumerator DeathAnimation()
        {
            for (int i = 0; i < deathSprites.Length; i++)
            {
                // LateUpdate stops swapping sprites once isDead is set, so the last death sprite
                // stays on screen.
                toManipulate.sprite = deathSprites[i];
                yield return new WaitForSeconds(0.1f);
            }
        }

        /// <summary>
        /// Picks one of eight 45-degree sectors from the yaw difference between the billboard and
        /// the enemy body, with sector 0 spanning 337.5 to 22.5. For example, body yaw 10 and
        /// billboard yaw 100 give 90, which is index 2. mySprites therefore needs eight entries.
        /// </summary>
        int GetAngleIndex()
        {
            //Prerequisite: 8-sides
            float Angle = (toManipulate.transform.rotation.eulerAngles.y - transform.eulerAngles.y + 360f) % 360f;
            if (Angle >= 292.5f && Angle < 337.5f) return 7;
            if (Angle >= 22.5f && Angle < 67.5f) return 1;
            if (Angle >= 67.5f && Angle < 112.5f) return 2;
            if (Angle >= 112.5f && Angle < 157.5f) return 3;
            if (Angle >= 157.5f && Angle < 202.5f) return 4;
            if (Angle >= 202.5f && Angle < 247.5f) return 5;
            if (Angle >= 247.5f && Angle < 292.5f) return 6;

            if (Angle < 337.5f && Angle >= 22.5f) return 0;

            return 0;
        }

        void LateUpdate()
        {
            if (Player.main != null)
            {
                if (!isDead)
                    toManipulate.sprite = mySprites[GetAngleIndex()];
                // The sprite is chosen before the facing is set, so the angle uses the previous
                // frame's facing.
                toManipulate.transform.forward = Player.main.transform.forward;
            }
        }
    }
}
