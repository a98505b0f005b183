/*
 * Runs the minigame's first-person player: movement and turning, weapon slots with ammo, raycast
 * attacks, key-gated doors, and the HUD for health, ammo, floor, lives and score. Each frame,
 * Update calls MoveDetect for motion and weapon selection. It then starts an attack with
 * DealDamage and the Invoke-timed Animate loop. The static main reference is how pickups, enemies
 * and billboards reach the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using InControl;

namespace Yugoslavia3D
{
    public class Player : MonoBehaviour
    {
        public static Player main;

        public enum WeaponType { KNIFE, PISTOL, RIFLE, CHAINGUN, RING }

        [System.Serializable]
        public class Weapon
        {
            public int ammo;

            public AudioClip weaponHit;
            public Sprite weaponSprite;
            public Sprite[] fireAnimations = new Sprite[5];

            public WeaponType weaponType;
        }
        [SerializeField] AudioClip[] backgroundMusic;

        [Header("Weapon Manager")]
        [SerializeField] Weapon[] weapons;

        [Header("Animations")]
        [SerializeField] Sprite[] healthSprite;

        Text hud_ammo;
        Image hud_bj;

        [SerializeField] Sprite[] MidFigAnim;
        [SerializeField] Sprite[] MidFigAnim_Ring;

        SpriteRenderer renderModel;

        int floor;
        int lives = 3;
        /// <summary>
        /// fireFrame is the next fire-animation frame to show; 0 means idle.
        /// </summary>
        int score, fireFrame;
        int currentWeaponEquiped;

        /// <summary>
        /// firing stays true while the Animate loop runs, and it blocks both new shots and the
        /// gesture.
        /// </summary>
        bool firing, hasGKey = false, hasRing = false, hasSKey = false;
        bool midfigfiring;

        bool[] hasWeaponOfIndex;

        CharacterController controller;

        float health;

        public void AddKey(bool isGold)
        {
            if (isGold)
            {
                GameObject.Find("hud_gkey").GetComponent<Image>().enabled = true;
                hasGKey = true;
            }
            else
            {
                GameObject.Find("hud_skey").GetComponent<Image>().enabled = true;
                hasSKey = true;
            }

        }

        /// <summary>
        /// Shows one fire frame and reschedules itself every 0.1 s until the last frame, then
        /// resets to frame 0. After the increment, fireFrame 2 plays the hit sound and spends a
        /// round, and fireFrame 3 spends a second round for the chaingun. While fire is held, the
        /// rifle and chaingun reach fireFrame 4, hit again and jump back to 2, which spends ammo
        /// once more.
        /// </summary>
        void Animate()
        {
            if (weapons[currentWeaponEquiped].ammo > 0 || weapons[currentWeaponEquiped].weaponType == WeaponType.KNIFE)
            {
                if (fireFrame < weapons[currentWeaponEquiped].fireAnimations.Length)
                {
                    renderModel.sprite = weapons[currentWeaponEquiped].fireAnimations[fireFrame];
                    fireFrame++;
                    Invoke("Animate", 0.1f);
                    firing = true;
                    if (weapons[currentWeaponEquiped].weaponType == WeaponType.RIFLE || weapons[currentWeaponEquiped].weaponType == WeaponType.CHAINGUN)
                    {
                        if (fireFrame > 3 && InputOperator.Input.fire)
                        {
                            DealDamage();
                            fireFrame = 2;
                        }
                    }
                }
                else
                {
                    fireFrame = 0;
                    renderModel.sprite = weapons[currentWeaponEquiped].fireAnimations[0];
                    firing = false;
                }
                switch (fireFrame)
                {
                    case 2:
                        AudioManager.SFX.PlayOneShot(weapons[currentWeaponEquiped].weaponHit);

                        if (weapons[currentWeaponEquiped].weaponType != WeaponType.KNIFE && weapons[currentWeaponEquiped].ammo > 0)
                            weapons[currentWeaponEquiped].ammo--;
                        break;
                    case 3:
                        if (weapons[currentWeaponEquiped].weaponType == WeaponType.CHAINGUN)
                            weapons[currentWeaponEquiped].ammo--;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                firing = false;
            }
        }

        void Awake()
        {
            // Must be allocated before WeaponAdd, which indexes into it.
            hasWeaponOfIndex = new bool[weapons.Length];
            WeaponAdd(WeaponType.KNIFE);
            // Switching to the pistol here succeeds only if its serialized ammo is already above
            // zero, because the 15 rounds are added afterwards.
            WeaponAdd(WeaponType.PISTOL);
            WeaponAddAmmo(WeaponType.PISTOL, 15);

            main = this;
            controller = this.GetComponent<CharacterController>();
            renderModel = GameObject.Find("weapon").GetComponent<SpriteRenderer>();
            hud_ammo = GameObject.Find("hud_ammo").GetComponent<Text>();

            // The setters push these starting values to the HUD. Health must be set before
            // HealthUpdate starts, because that loop ends as soon as health is 0.
            Health = 60;
            Floor = floor;
            Score = score;
            Lives = lives;

            StartCoroutine(HealthUpdate());
            StartCoroutine(AudioManager.BGM_Play(backgroundMusic));
        }
        /// <summary>
        /// Casts a ray straight ahead, 25 units for firearms and 1 for the knife. It deals a random
        /// 10 to 25 damage to an Enemy on the first object hit, so a 100 HP enemy takes four to ten
        /// hits.
        /// </summary>
        void DealDamage()
        {
            //visual indicator

            Vector3 fwd = transform.TransformDirection(Vector3.forward * (weapons[currentWeaponEquiped].weaponType != WeaponType.KNIFE ? 25 : 1));
            Enemy enemyHit = null;

            Debug.DrawRay(transform.position, fwd, Color.green);

            if (Physics.Raycast(transform.position, fwd , out RaycastHit hitinfo, (weapons[currentWeaponEquiped].weaponType != WeaponType.KNIFE ? 25f : 1f)))
            {
                Debug.Log("hit: " + hitinfo.transform.name);

                enemyHit = hitinfo.transform.GetComponent<Enemy>();
                if (enemyHit != null)
                {
                    enemyHit.ApplyDamage(Random.Range(10f, 25f));
                }
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the first test is a door that needs neither key.
        /// The coroutine runs on the door, so the door's own StopAllCoroutines can cancel it.
        /// </summary>
        void DoorInteract()
        {
            if (!Door.currentDoor.needSilverKey && !Door.currentDoor.needGoldKey || (Door.currentDoor.needSilverKey && hasSKey) || (Door.currentDoor.needGoldKey && hasGKey))
                Door.currentDoor.StartCoroutine(Door.currentDoor.DoorAnimation(true));
        }

        public void FlashEffect(bool isDamage)
        {
            Image flash = GameObject.Find("flash").GetComponent<Image>();
            
            flash.color = isDamage ? Color.red : new Color(1f, 0.98f, 0.66f, 1f);
            // Snaps the overlay to full alpha and then fades it out over one second; red marks
            // damage and pale yellow a pickup.
            flash.CrossFadeAlpha(1, 0, false);
            flash.CrossFadeAlpha(0, 1, false);
        }

        public bool HasKey(bool gold)
        {
            return gold ? hasGKey : hasSKey;
        }

        void HealthRefresh()
        {
            int index = 0;
            int healthMapped = 0;
            if (hud_bj == null)
            {
                hud_bj = GameObject.Find("hud_bj").GetComponent<Image>();
            }

            if (Health > 0)
            {
                // Maps health to a block of three face sprites. At 60 health, (1 - 61/100) * 100 /
                // 7 = 5.57, which rounds to 6, giving a random index from 6 to 8. At 100 health
                // the index is 0 to 2, and at 1 it is 14 to 16. healthSprite needs at least 24
                // entries for the death face.
                healthMapped = Mathf.RoundToInt(((1f - (Health + 1) / 100) * 100)/7);
                index = Random.Range(healthMapped, healthMapped + 3);
            }
            else
            {
                index = 23; //DEATH
            }

            hud_bj.sprite = healthSprite[index];
        }

        IEnumerator HealthUpdate()
        {
            while (Health > 0)
            {
                HealthRefresh();
                // Re-rolls the face every 0.2 to 2 s, with a 5% chance of a 3 s pause; the loop
                // stops for good once health is 0.
                yield return new WaitForSeconds(Random.value < 0.95f ? Random.Range(0.2f, 2) : 3);
            }
        }

        /// <summary>
        /// Plays the gesture frames forward at 0.15 s each, holds for 0.35 s, then plays them back.
        /// With n frames this takes 0.3n + 0.35 s, and the ring variant is picked once at the
        /// start.
        /// </summary>
        IEnumerator MiddleFinger_Animate()
        {
            Sprite[] middleFingerSprites = (!hasRing ? MidFigAnim : MidFigAnim_Ring);
            midfigfiring = true;
            for (int i = 0; i < middleFingerSprites.Length; i++)
            {
                renderModel.sprite = middleFingerSprites[i];
                yield return new WaitForSeconds(0.15f);
            }
            yield return new WaitForSeconds(0.35f);
            for (int i = middleFingerSprites.Length - 1; i >= 0; i--)
            {
                renderModel.sprite = middleFingerSprites[i];
                yield return new WaitForSeconds(0.15f);
            }
            midfigfiring = false;
        }

        void MoveDetect(float x_axis, float y_axis)
        {
            // The x_axis argument only turns the player; sideways motion comes from the strafe
            // input and forward motion from y_axis.
            Vector3 motion = new Vector3(InputOperator.Input.strife.Value, 0f, y_axis);
            // Speed is 3 units/s walking and 7 sprinting; turning is 100 or 255 degrees/s.
            motion = transform.TransformDirection(motion) * (InputOperator.Input.sprint ? 7.0f : 3.0f);

            transform.Rotate(0, x_axis * Time.deltaTime * (InputOperator.Input.sprint ? 255.0f : 100.0f), 0);

            controller.Move(motion * Time.deltaTime);


            // Keys and the stick select slots 0 to 3 by array position, not by WeaponType, and the
            // first match in this order wins.
            if (InputOperator.Input.changeWeapon[0].WasPressed || gamepadWeaponChange(InputOperator.Input.changeWeaponController) == 0)
            {
                WeaponChange(0);
            }
            else if (InputOperator.Input.changeWeapon[1].WasPressed || gamepadWeaponChange(InputOperator.Input.changeWeaponController) == 1)
            {
                WeaponChange(1);
            }
            else if (InputOperator.Input.changeWeapon[2].WasPressed || gamepadWeaponChange(InputOperator.Input.changeWeaponController) == 2)
            {
                WeaponChange(2);
            }
            else if (InputOperator.Input.changeWeapon[3].WasPressed || gamepadWeaponChange(InputOperator.Input.changeWeaponController) == 3)
            {
                WeaponChange(3);
            }

            // An empty weapon falls back to slot 0 once its animation ends. WeaponChange accepts
            // that slot with no ammo only if it is the knife.
            if (weapons[currentWeaponEquiped].ammo <= 0 && !firing)
            {
                WeaponChange(0);
            }
        }

        void Update()
        {

            MoveDetect(InputOperator.Input.move.X, InputOperator.Input.move.Y);
            hud_ammo.text = weapons[currentWeaponEquiped].weaponType != WeaponType.KNIFE ? weapons[currentWeaponEquiped].ammo.ToString() : string.Empty;

            if (InputOperator.Input.buttonDOWN.WasPressed && Door.currentDoor != null)
                DoorInteract();

            if (!firing && !midfigfiring)
            {
                if (InputOperator.Input.fire)
                {
                    if (weapons[currentWeaponEquiped].ammo > 0 || weapons[currentWeaponEquiped].weaponType == WeaponType.KNIFE)
                    {
                        DealDamage();
                        Animate();
                    }
                }
                renderModel.sprite = weapons[currentWeaponEquiped].fireAnimations[0];
            }

            if (InputOperator.Input.flipTheBird && !midfigfiring && !firing)
                StartCoroutine(MiddleFinger_Animate());
        }

        /// <summary>
        /// The ring only sets a flag that swaps the gesture sprites. Any other type takes the first
        /// unowned slot of that type and switches to it; if every such slot is already owned,
        /// nothing changes.
        /// </summary>
        public void WeaponAdd(WeaponType typeOfWeapon)
        {
            if(typeOfWeapon == WeaponType.RING)
            {
                hasRing = true;
                return;
            }
            for (int i = 0; i < weapons.Length; i++)
            {
                if (weapons[i].weaponType == typeOfWeapon && !hasWeaponOfIndex[i])
                {
                    hasWeaponOfIndex[i] = true;
                    WeaponChange(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Adds to the first owned slot of the type, with no cap.
        /// </summary>
        public void WeaponAddAmmo(WeaponType typeOfWeapon, int ammoAdd)
        {
            for (int i = 0; i < weapons.Length; i++)
            {
                if (weapons[i].weaponType == typeOfWeapon && hasWeaponOfIndex[i])
                {
                    weapons[i].ammo += ammoAdd;
                    break;
                }
            }

        }
        /// <summary>
        /// Ignores unowned slots and empty non-knife weapons; a successful switch also updates the
        /// HUD weapon icon.
        /// </summary>
        void WeaponChange(int index)
        {
            if (index < weapons.Length && hasWeaponOfIndex[index])
            {
                if (weapons[index].ammo > 0 || weapons[index].weaponType == WeaponType.KNIFE)
                {
                    currentWeaponEquiped = index;
                    GameObject.Find("Canvas/hud/hud_weapon").GetComponent<Image>().sprite = weapons[index].weaponSprite;
                }
            }

        }

        public int Floor
        {
            get { return floor; }
            // Clamped to 0-9 and mirrored to the HUD text. The other setters do the same with
            // 0-100 health, 0-99 lives and 0-99999 score, and Health also refreshes the face.
            set { floor = Mathf.Clamp(value, 0, 9); GameObject.Find("Canvas/hud/hud_floor").GetComponent<Text>().text = floor.ToString(); }
        }

        public float Health
        {
            get { return health; }
            set { health = Mathf.Clamp(value, 0, 100); GameObject.Find("Canvas/hud/hud_health").GetComponent<Text>().text = health.ToString(); HealthRefresh(); }
        }

        public int Lives
        {
            get { return lives; }
            set { lives = Mathf.Clamp(value, 0, 99); GameObject.Find("Canvas/hud/hud_lives").GetComponent<Text>().text = lives.ToString(); }
        }

        public int Score
        {
            get { return score; }
            set { score = Mathf.Clamp(value, 0, 99999); GameObject.Find("Canvas/hud/hud_score").GetComponent<Text>().text = score.ToString(); }
        }

        /// <summary>
        /// A stick direction maps to slot 0 for x &lt; -0.5, 1 for y &lt; -0.5, 2 for x &gt; 0.5
        /// and 3 for y &gt; 0.5, as long as the other axis stays within ±0.5. For example, (-0.8,
        /// 0.2) gives 0, while diagonals and the dead zone give -1, which matches no slot.
        /// </summary>
        int gamepadWeaponChange(Vector2 direction)
        {
            if (direction.x < -0.5f && direction.y < 0.5f && direction.y > -0.5f) return 0;
            if (direction.y < -0.5f && direction.x < 0.5f && direction.x > -0.5f) return 1;
            if (direction.x > 0.5f && direction.y < 0.5f && direction.y > -0.5f) return 2;
            if (direction.y > 0.5f && direction.x < 0.5f && direction.x > -0.5f) return 3;
            return -1;
        }
    }
}
