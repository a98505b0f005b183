/*
 * When anything enters its trigger, applies a pickup's effect to the player, plays its sound with
 * a non-damage flash, then destroys the pickup.
 */
using UnityEngine;

namespace Yugoslavia3D
{
    [RequireComponent(typeof(BillboardLook))]
    public class Pickup : MonoBehaviour
    {
        enum pickupType { Ammo, Health, Score, Lives, Weapon, Key}
        [SerializeField] int amount;
        [SerializeField] AudioClip sound;
        [SerializeField] pickupType type;
        [SerializeField] Player.WeaponType weaponType;

        void OnTriggerEnter()
        {
            AudioManager.SFX.PlayOneShot(sound);
            Player.main.FlashEffect(false);
            switch (type)
            {
                case pickupType.Ammo:
                    // Ammo for a weapon the player does not own is dropped by WeaponAddAmmo.
                    Player.main.WeaponAddAmmo(weaponType, amount);
                    break;
                case pickupType.Health:
                    Player.main.Health += amount;
                    break;
                case pickupType.Score:
                    Player.main.Score += amount;
                    break;
                case pickupType.Lives:
                    Player.main.Lives += amount;
                    break;
                case pickupType.Weapon:
                    // WeaponAdd must run first, because WeaponAddAmmo only fills slots that are
                    // already owned.
                    Player.main.WeaponAdd(weaponType);
                    Player.main.WeaponAddAmmo(weaponType, amount);
                    break;
                case pickupType.Key:
                    // A positive amount gives the gold key, and zero or less gives the silver key.
                    Player.main.AddKey(amount > 0);
                    break;
                default:
                    break;
            }
            Destroy(this.gameObject);
        }
    }
}
