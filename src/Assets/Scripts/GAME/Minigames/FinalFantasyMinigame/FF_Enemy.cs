/*
 * Represents one enemy in the Final Fantasy style battle minigame as a UI Image that carries
 * stats, elemental affinities, status effects and steal items. Start reveals it with a radial
 * fill. DealDamage lowers the clamped HP and, once HP reaches zero, adds KO and yields on
 * DeathAnimation, so a caller yielding on it resumes only after the death sequence ends.
 * DeathAnimation plays an ordinary, special or final-boss sequence depending on the two serialized
 * flags. The static isSoundPlayed flag is shared by every enemy.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

namespace FinalFantasyMinigame {
	public class FF_Enemy : MonoBehaviour {
		/// <summary>
		/// Shared across all enemies, so when several ordinary deaths overlap, only the first one
		/// plays the defeat sound.
		/// </summary>
		static bool isSoundPlayed;

        private Image spriteReference;
        public string Name;
		int hP;
		public int maxHP;
		int mP;
		public int maxMP;
		public int defense;
		public int intelligence;
		public int EXP;
		[SerializeField]
		bool specialDeath;
		[SerializeField]
		bool finalDeath;

		[TextArea]
		public string description;
		public FF_Game.Ability[] magics;
		public FF_Game.Elements[] weakness;
		public FF_Game.Elements[] absorb;
		public FF_Game.Elements[] nullify;
		public List<FF_Game.Status_Effect> status = new List<FF_Game.Status_Effect>();

		[SerializeField, Range(0f, 1f)]
		float accuracy = 0.8f;
		public Vector2 attack = new Vector2(5, 50);
		public float poisonMultiplier = 1f;

		public List<string> stealItems = new List<string>();
		public string[] actions = new string[] { "Attack" };

		/// <summary>
		/// The setter clamps, so HP never goes below zero: with maxHP 30 and HP 10, a hit of 25
		/// leaves 0, not -15.
		/// </summary>
		public int HP { get => hP; set => hP = Mathf.Clamp(value, 0, maxHP); }
		public int MP { get => mP; set => mP = Mathf.Clamp(value, 0, maxMP); }
		public int Attack {
			get {
				// Float Random.Range then truncation, so (5, 50) almost always yields 5 to 49.
				return (int)Random.Range (attack.x, attack.y);
			}
		}
		public float Accuracy {
			get {
				// Blind cuts accuracy to a fifth, so the default 0.8 becomes 0.16.
				return status.Contains(FF_Game.Status_Effect.BLIND) ? accuracy * 0.2f : accuracy;
			}
		}
		public RectTransform ImageReference {
			get {
				return this.spriteReference.rectTransform;
			}
		}
		public Image image => this.spriteReference;
		public int waitForDeathToFinish {
			get {
				// finalDeath is checked before specialDeath, so it decides the value when both are
				// set.
				if (finalDeath) {
					return 20;
				} else if (specialDeath) {
					return 5;
				}
				return 1;
			}
		}
		void Start() {
			// This must run before AppearAnimation starts, because that coroutine uses
			// spriteReference before its first yield.
			this.spriteReference = this.GetComponent<Image> ();
			this.StartCoroutine (AppearAnimation ());
			HP = maxHP;
			MP = maxMP;
			//Makes enemies selectable
			this.gameObject.AddComponent<Selectable> ();
		}
		public IEnumerator DealDamage(int dmg) {
			HP -= dmg;
			// Because the setter clamps, this test is only true when HP is exactly zero.
			if (HP <= 0) {
				this.status.Add (FF_Game.Status_Effect.KO);
				yield return StartCoroutine (DeathAnimation ());
			}
			yield break;
		}
		public IEnumerator DamageAnimation() {
			int blinkCount = 0;
			// This blinks three times at 0.1 s each, and the sprite is left enabled at the end.
			do {
				blinkCount++;
				spriteReference.enabled = false;
				yield return new WaitForSeconds(0.05f);
				spriteReference.enabled = true;
				yield return new WaitForSeconds(0.05f);
			} while (blinkCount < 3);

			yield break;
		}
		IEnumerator AppearAnimation() {
			float currentTime = 0f;
			float normalizedValue = 0f;
			spriteReference.fillAmount = 0f;
			spriteReference.type = Image.Type.Filled;
			spriteReference.fillMethod = Image.FillMethod.Radial180;
			// The loop lasts about one second. Lerp clamps its t, so a last frame that overshoots
			// 1 still gives a full fill.
			while (currentTime <= 1) {
				currentTime += Time.deltaTime;
				normalizedValue = currentTime;
				spriteReference.fillAmount = Mathf.Lerp (0f, 1f, normalizedValue);
				yield return null;
			}
			spriteReference.type = Image.Type.Simple;
			yield break;
		}
		IEnumerator DeathAnimation() {
			float currentTime = 0f;
			float normalizedValue = 0f;
			// The counter rises on every death of any kind, and the unlock call repeats on each
			// death from the 100th onward.
			FF_Game.main.ach_enemiesDefeated++;
			if (FF_Game.main.ach_enemiesDefeated >= 100) {
				AchievementManager.AchievementUnlock (AchievementManager.Achievement.FF_ENEMYSLAIN0, false);
			}
			if (!specialDeath && !finalDeath) {
				if (FF_Game.main.enemyDefeatSFX [0] != null && !isSoundPlayed) {
					AudioManager.SFX.PlayOneShot(FF_Game.main.enemyDefeatSFX [0]);
				}
				isSoundPlayed = true;
				spriteReference.fillAmount = 1f;
				spriteReference.type = Image.Type.Filled;
				spriteReference.fillMethod = Image.FillMethod.Vertical;
				while (currentTime <= 1) {
					currentTime += Time.deltaTime;
					normalizedValue = currentTime;
					spriteReference.fillAmount = Mathf.Lerp (1f, 0f, normalizedValue);
					yield return null;
				}
				// The flag is reset only after the fade ends, so the next ordinary death can play
				// the sound again.
				isSoundPlayed = false;
				Destroy (spriteReference.gameObject);
				yield break;
			} else if (specialDeath) {
				Camera.main.backgroundColor = Color.white;
				AudioManager.SFX.PlayOneShot(FF_Game.main.enemyDefeatSFX [1]);
				yield return new WaitForSeconds (0.1f);
				Camera.main.backgroundColor = Color.black;
				yield return new WaitForSeconds (0.5f);
				Camera.main.backgroundColor = Color.white;
				AudioManager.SFX.PlayOneShot(FF_Game.main.enemyDefeatSFX [1]);
				yield return new WaitForSeconds (0.1f);
				Camera.main.backgroundColor = Color.black;
				yield return new WaitForSeconds (1f);
				AudioManager.SFX.PlayOneShot(FF_Game.main.enemyDefeatSFX [2]);
				spriteReference.fillAmount = 1f;
				spriteReference.type = Image.Type.Filled;
				spriteReference.fillMethod = Image.FillMethod.Vertical;
				while (currentTime <= 1) {
					currentTime += Time.deltaTime * 0.35f;
					normalizedValue = currentTime;
					spriteReference.fillAmount = Mathf.Lerp (1f, 0f, normalizedValue);
					yield return null;
				}
				yield return new WaitForSeconds (0.5f);
				Destroy (spriteReference.gameObject);
				yield break;
			}
            //Remember: This code is for the Final Boss "death" animation!
			SoftMaskScript softMask = this.GetComponent<SoftMaskScript> ();
			// The music fade runs on AudioManager.main, so it is not tied to this object's
			// lifetime.
			AudioManager.main.StartCoroutine(AudioManager.BGM.FadeVolume (0f, 1.5f));
			yield return new WaitForSeconds (1f);
			Camera.main.backgroundColor = Color.white;
			AudioManager.SFX.PlayOneShot(FF_Game.main.enemyDefeatSFX [1]);
			yield return new WaitForSeconds (0.1f);
			Camera.main.backgroundColor = Color.black;
			yield return new WaitForSeconds (1.5f);
			Camera.main.backgroundColor = Color.white;
			AudioManager.SFX.PlayOneShot(FF_Game.main.enemyDefeatSFX [1]);
			yield return new WaitForSeconds (0.1f);
			Camera.main.backgroundColor = Color.black;
			yield return new WaitForSeconds (0.5f);
			Camera.main.backgroundColor = Color.white;
			AudioManager.SFX.PlayOneShot(FF_Game.main.enemyDefeatSFX [1]);
			yield return new WaitForSeconds (0.1f);
			Camera.main.backgroundColor = Color.black;
			yield return new WaitForSeconds (1f);
			AudioManager.SFX.PlayOneShot(FF_Game.main.enemyDefeatSFX [3]);
			StartCoroutine (FadeInRays ());
			// The cutoff sweep takes about 8 s at a 0.125 rate. Between 10% and 90% of the sweep,
			// each frame has a 0.25% chance of an extra flash, which pauses the sweep for 0.15 s.
			while (currentTime <= 1) {
				currentTime += Time.deltaTime * 0.125f;
				normalizedValue = currentTime;
				if (Random.value >= 0.9975f && currentTime < 0.9f && currentTime > 0.1f) {
					AudioManager.SFX.PlayOneShot(FF_Game.main.enemyDefeatSFX [1]);
					Camera.main.backgroundColor = Color.white;
					yield return new WaitForSeconds (0.05f);
					Camera.main.backgroundColor = Color.black;
					yield return new WaitForSeconds (0.1f);
				}
				softMask.CutOff = Mathf.Lerp (0f, 1f, normalizedValue);
				yield return null;
			}
			yield return new WaitForSeconds (1.5f);
			AudioManager.SFX.PlayOneShot(FF_Game.main.enemyDefeatSFX [2]);
			// Random.Range with ints excludes its maximum and is drawn again at each loop check,
			// so the flash count is not one fixed draw from 5 to 14.
			for (int i = 0; i < Random.Range(5, 15); i++) {
				Camera.main.backgroundColor = Color.white;
				yield return new WaitForSeconds (0.1f);
				Camera.main.backgroundColor = Color.black;
				yield return new WaitForSeconds (0.15f);
			}
			yield return new WaitForSeconds (1f);
			for (int i = 0; i < 7; i++) {
				// This needs child objects named ray0 to ray6; they fade to transparent white.
				StartCoroutine (UIExtensions.FadeColor (transform.Find ("ray" + i).GetComponent<Image> (), new Color(1, 1, 1, 0), 1f));
			}
			yield return new WaitForSeconds (1.5f);
			Destroy (spriteReference.gameObject);
		}
		IEnumerator FadeInRays() {
			// Ray i fades in over 1 + 0.4i s and turns to a random angle over 30. The next ray
			// waits 0.25 + 0.35i s, so all seven waits add up to 9.1 s, slightly longer than the
			// cutoff sweep.
			int[] rayIndices = new int[] { 0, 1, 2, 3, 4, 5, 6 };
			foreach(int rayIndex in rayIndices) {
				StartCoroutine (UIExtensions.FadeColor (transform.Find ("ray" + rayIndex).GetComponent<Image> (), Color.white, 1f + (rayIndex * 0.4f)));
				StartCoroutine (UIExtensions.RotateTo (transform.Find ("ray" + rayIndex).GetComponent<RectTransform> (), new Vector3 (0, 0, Random.Range (0f, 360f)), 30f));
				yield return new WaitForSeconds (0.25f + (rayIndex * 0.35f));
			}
			yield break;
		}
	}
}
