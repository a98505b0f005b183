/*
 * Slides a door's child object sideways in a coroutine and records which door trigger the player
 * is standing in, so the player's interact button can open it. Entering the trigger cancels this
 * door's running coroutines and registers the door. Leaving it clears the registration and starts
 * a close that waits five seconds before moving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Yugoslavia3D
{

    public class Door : MonoBehaviour
    {
        public static Door currentDoor;

        bool _isOpen;
        [SerializeField] float doorOpenSpeed;
        /// <summary>
        /// 1 requires the silver key and 2 the gold key; any other value needs no key.
        /// </summary>
        [SerializeField] int needsKey;

        [SerializeField] GameObject door;

        [SerializeField] AudioClip openSound, closeSound;
        [SerializeField] AudioClip[] music;

        public bool isOpen { get { return _isOpen; } }
        public bool needGoldKey { get { return needsKey == 2; } }
        public bool needSilverKey { get { return needsKey == 1; } }

        public IEnumerator DoorAnimation(bool open)
        {
            float currentTime = 0;
            float normalizedValue = 0;

            Vector3 startingDoorPosition = door.transform.localPosition;
            // Open slides to local x -0.5 and closed to x 0.5, keeping y and z.
            Vector3 doorDestination = !open ? new Vector3(0.5f, startingDoorPosition.y, startingDoorPosition.z) : new Vector3(-0.5f, startingDoorPosition.y, startingDoorPosition.z);

            if (open && _isOpen) yield break;

                _isOpen = open;

            yield return new WaitForSeconds(!open ? 5 : 0);

            AudioManager.SFX.PlayOneShot(open ? openSound : closeSound);

            while (currentTime <= 1)
            {
                currentTime += Time.deltaTime;
                normalizedValue = currentTime;

                // Lerp clamps its factor at 1, so with doorOpenSpeed 2 the door arrives after
                // about 0.5 s and then holds there for the rest of the one-second loop.
                door.transform.localPosition = Vector3.Lerp(startingDoorPosition, doorDestination, normalizedValue * doorOpenSpeed);
                yield return null;
            }

            if (music.Length > 0)
                StartCoroutine(AudioManager.BGM_Play(music));

        }

        private void OnTriggerEnter()
        {
            StopAllCoroutines();
            currentDoor = this;
        }
        private void OnTriggerExit()
        {
            StopCoroutine("DoorAnimation");
            currentDoor = null;
            StartCoroutine("DoorAnimation", false);
        }
    }
}
