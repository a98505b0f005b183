/*
 * Runs the turn-based battle for a party of actors against the enemies that a scene
 * FF_BattleSystem holds, and owns the item, spell and mix-recipe tables the battle reads. Awake
 * publishes the instance as FF_Game.main and caches the battle system, so AddItem, Turn_Actor and
 * Turn_Enemy rely on Awake having run first. Each turn is a coroutine: it reads a command string,
 * settles on a target index (SortOutTarget for items, spells and mixes, inline index walks for
 * attacks), plays effects by instantiating Animator prefabs under this transform, then changes HP
 * and MP through Actor.DealDamage, the Actor MP setter, or the enemy's DealDamage coroutine. The
 * nested Actor class clamps HP and MP, counts down timed status effects and redraws its own
 * labels. Negative damage heals throughout, and a target index of -10 or lower means "every
 * battler on that side".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FinalFantasyMinigame 
{
    public class FF_Game : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake to the most recently woken instance; the MIX branch of Turn_Actor updates
        /// the mix achievement counter through this reference rather than through its own fields.
        /// </summary>
        public static FF_Game  main;

        // FF Battle System object reference
                               FF_BattleSystem battleMain;

        // list of actors, pretty self explanatory
        public List<Actor>     actors               = new List<Actor>();

        // music related arrays
        public AudioClip[]     mainMenuMusic        = new AudioClip[2],
                               battleMusic          = new AudioClip[2],
                               bossMusic            = new AudioClip[2],         
                               enemyDefeatSFX       = new AudioClip[3],
                               victoryMusic         = new AudioClip[2];

        public AudioClip[]     finalBoss;

        // the animation objects that are instantiated during the battle
        public Animator        castHandlerAsset,
                               damageCounterAsset,
                               spellHandlerAsset;

        // list of item mixes
        public Mix_Recipe[]    mixRecipes;

        // list of items in the game
        public List<Item>      items                = new List<Item>();

        // list of magic spells in the game
        public List<Ability>   magics               = new List<Ability>();

        // achievement keeping variables
        public int             ach_mix,
                               ach_supply,
                               ach_enemiesDefeated;

        /// <summary>
        /// Unity calls this before any Start, so the static reference and the cached battle system
        /// exist before the first turn coroutine reads them.
        /// </summary>
        void Awake()
        {
            // Publishing here lets other scripts reach the battle data without a scene search.
            main = this;
            // Finds the first active FF_BattleSystem in the scene; every turn, pop-up and
            // inventory change below goes through this reference.
            battleMain = FindObjectOfType<FF_BattleSystem>();
        }

        // adds an item to the list and if the player doesn't
        // already have that item of this type, it adds it to the inventory.
        public void AddItem(string nameReference)
        {
            // Names are compared after ToUpper on both sides, so "potion" and "POTION" match; only
            // the first matching entry is changed.
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].Name.ToUpper() == nameReference.ToUpper())
                {
                    // The stock count lives on the Item itself, while the battle system's
                    // inventory list only records which names are held.
                    items[i].amount++;

                    // The name goes into the inventory once, so repeated gains of the same item
                    // raise amount without adding duplicate menu entries.
                    if (!battleMain.inventoryReference.Contains(items[i].Name))
                    {
                        battleMain.inventoryReference.Add(items[i].Name);
                    }
                    return;
                }
            }

            // A name missing from the item table changes nothing; the only trace is this console
            // line.
            Debug.Log($"didn't find item    [{nameReference}]");
        }

        // shows a damage pop-up at the given position.
        // type: 0 damage, 1 heal, 2 MP heal, 3 MP damage, 4 miss
        public void DamageDisplay(string textToDisplay, int type, Vector2 position)
        {
            // Indexed by the type argument, so type must lie in 0 to 4: for example type 3 picks
            // magenta, and any other value throws.
            Color[] typeColors = new Color[] { Color.red, Color.green, Color.blue, Color.magenta, Color.white };

            // Each pop-up is a fresh instance of the counter prefab, so several numbers can be on
            // screen at once.
            Animator damageCounter = Instantiate(damageCounterAsset);

            // Parenting under the battle system puts anchoredPosition in that canvas's space,
            // which is the space the callers' battler positions come from.
            damageCounter.transform.SetParent(battleMain.transform);
            // SetParent keeps the world transform by default, so the local position and scale are
            // reset here before the anchored position is applied.
            damageCounter.transform.localPosition = Vector3.zero;
            damageCounter.transform.localScale = Vector3.one;
            // The pop-up sits 100 units left of the given point; a battler at (300, 40) gets its
            // number at (200, 40).
            damageCounter.transform.GetComponent<RectTransform>().anchoredPosition = 
                position - new Vector2(100, 0);

            // Minus signs are stripped, so a heal of -35 shows as "35" and only the colour tells
            // heal from damage.
            damageCounter.GetComponentInChildren<Text>().text = textToDisplay.Replace("-", string.Empty);
            damageCounter.GetComponentInChildren<Text>().color = typeColors[type];
            // The outline uses the same colour at 40% intensity, so red text gets a dark red edge.
            damageCounter.GetComponentInChildren<Outline>().effectColor = typeColors[type] * 0.4f;

            // The pop-up lives exactly one second regardless of how long its animation runs.
            Destroy(damageCounter.gameObject, 1);
        }

        // returns the index of the item with that name (0 if not found).
        public int GetItemID(string nameReference)
        {
            // Same case-insensitive match as AddItem, returning the position in the items list.
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].Name.ToUpper() == nameReference.ToUpper())
                {
                    return i;
                }
            }

            // A name not in the list yields 0, the same value a match on the first entry yields.
            return 0;
        }

        // returns the index of the magic spell with that name (0 if not found).
        public int GetMagicID(string nameReference)
        {
            // Case-insensitive linear search over the spell table, matching on the Name field.
            for (int i = 0; i < magics.Count; i++)
            {
                if (magics[i].Name.ToUpper() == nameReference.ToUpper())
                {
                    return i;
                }
            }

            // A missing spell name yields 0, which is also the index of the first spell.
            return 0;
        }

        // mainEnums

        // element types for magic spells
        public enum Elements
        {
            FIRE,
            ICE,
            THUNDER,
            HOLY
        }

        // group types the magic spells and items can target
        public enum Group_Type
        {
            /// <summary>
            /// Turn_Actor, Turn_Enemy and SortOutTarget test SINGLE and SINGLE_ONLY together, and
            /// ALL and ALL_ONLY together, so each pair behaves the same in this class.
            /// </summary>
            SINGLE,
            SINGLE_ONLY,
            ALL,
            ALL_ONLY
        }

        // status effects for actors and enemies
        public enum Status_Effect
        {
            NORMAL,
            KO,         // the battler is knocked out
            POISON,     // poison effect
            PARALYSIS,  // the battler can't do anything
            SILENCE,    // can't use items nor magic
            BLIND,      // accuracy based attacks are lower in chance to succeed.
            PROTECT,    // quarters damage taken for 5 turns
            SHELL,      // quarters magic damage taken for 5 turns
            CONFUSION,  // hurts everyone randomly, until the battler is hurt once
            BRAVE,      // doubles damage
            FOCUS,      // doubles magic damage
            BAIT        // the battler will be targeted for some turns if its alive
        }

        #region classes

        /// <summary>
        /// One party member: its stats are inspector-edited curves sampled by level, its HP and MP
        /// go through clamping properties, and it draws itself into the four Text labels and
        /// RawImage given by AssingObjects.
        /// </summary>
        [System.Serializable] public class Actor 
        {
            /// <summary>
            /// Every curve below is sampled at level / 100, so level 50 reads each curve at 0.5 and
            /// level 99 at 0.99.
            /// </summary>
            [RangeAttribute(1, 99)] public  int               level       = 1; // battler level to calculate experience.
                                    /// <summary>
                                    /// Private and filled only by LearnMagic; MagicList hands out
                                    /// this same list object.
                                    /// </summary>
                                    private List<string>      magics      = new List<string>(); // magics already learned thru levelups!

            public string                                     Name;       // battler name in battle
            /// <summary>
            /// Plain inspector data; the damage, defense and HP logic here never reads it.
            /// </summary>
            public int                                        classID,    // battler class from the list in battleSystem object
                                                              hP,         // current HP
                                                              mP,         // current MP
                                                              currentEXP; // current EXP in points
            /// <summary>
            /// Read by LearnMagic, which compares each entry's levelNeeded against level.
            /// </summary>
            public AbilityLearn[]                             abilitiesToLearn;

            /// <summary>
            /// Sampled with Evaluate(level / 100f) and truncated to int wherever a number is
            /// needed.
            /// </summary>
            public AnimationCurve                             EXPNeeded,  // EXP needed to reach the next levelup   | calculated by level
                                                              mPMax,      // MP maximum value from that battler     | calculated by level
                                                              hPMax,      // HP maximum value from that battler     | calculated by level 
                                                              defense;    // defense points from that battler       | calculated by level

            /// <summary>
            /// x is the low end and y the high end of the float roll in the Damage property.
            /// </summary>
            public Vector2                                    damage;     // range of damage points from normal att.
            /// <summary>
            /// Set by the DEFEND command; the enemy ATTACK formula triples DefenseValue while it is
            /// true.
            /// </summary>
            public bool                                       defending;  // defending off (false) ~ defending on (true)
            public Sprite                                     BattlerSprite;

            /// <summary>
            /// Code in this class checks Contains before Add, so each status appears at most once
            /// when added through these paths.
            /// </summary>
            public List<Status_Effect>                        currentStatus;
            
            // status that takes effect for some turns.
            int   st_brave  = 5, st_focus = 8, st_paralysis = 6, 
                  st_protect= 5, st_shell = 5, st_silence   = 8, 
                  st_poison = 11, st_confused = 5, st_bait = 5;

            /// <summary>
            /// Serialized so learnable spells can be listed per actor in the inspector.
            /// </summary>
            [System.Serializable] public struct AbilityLearn
            {
                public string spellName;
                public int levelNeeded;
            }

            /// <summary>
            /// The array must hold at least four Texts in the order name, HP, max HP, MP;
            /// battlerobj is stored before DealDamage because the animator lookup goes through
            /// battlerObj.
            /// </summary>
            public void AssingObjects(Text[] text_objs, RawImage battlerobj) 
            {
                NameText = text_objs[0];
                HPCounter = text_objs[1];
                HPMaxCounter = text_objs[2];
                MPCounter = text_objs[3];
                battlerObj = battlerobj;

                // DealDamage(0) re-runs the HP setter so the value is clamped to the current
                // maximum, and puts the battler in its idle, hurt or KO pose.
                DealDamage(0);
                // A second refresh is needed because the HP setter redraws before it stores, so
                // only this call shows the final values.
                RefreshData();
            }
            
            #region calculate_status
            // prefer not to change this.
            public void Check_Status()
            {
                // Each timed status either ticks its counter down or, once the counter is already
                // 0, is removed; PROTECT starting at 5 ticks on five calls and is removed on the
                // sixth.
                if (currentStatus.Contains(Status_Effect.PROTECT))
                {
                    // Testing the counter before decrementing is what gives that extra call before
                    // removal.
                    if (st_protect <= 0) {
                        currentStatus.Remove(Status_Effect.PROTECT);
                    }
                    else {
                        st_protect--;
                    }
                }

                if (currentStatus.Contains(Status_Effect.SHELL))
                {
                    if (st_shell <= 0) {
                        currentStatus.Remove(Status_Effect.SHELL);
                    }
                    else {
                        st_shell--;
                    }
                }

                if (currentStatus.Contains(Status_Effect.PARALYSIS))
                {
                    if (st_paralysis <= 0) {
                        currentStatus.Remove(Status_Effect.PARALYSIS);
                    }
                    else {
                        st_paralysis--;
                    }
                }

                if (currentStatus.Contains(Status_Effect.SILENCE))
                {
                    if (st_silence <= 0) {
                        currentStatus.Remove(Status_Effect.SILENCE);
                    }
                    else {
                        st_silence--;
                    }
                }

                if (currentStatus.Contains(Status_Effect.POISON))
                {
                    if (st_poison <= 0) {
                        currentStatus.Remove(Status_Effect.POISON);
                    }
                    else {
                        st_poison--;
                    }
                }

                if (currentStatus.Contains(Status_Effect.BRAVE))
                {
                    if (st_brave <= 0) {
                        currentStatus.Remove(Status_Effect.BRAVE);
                    }
                    else {
                        st_brave--;
                    }
                }

                if (currentStatus.Contains(Status_Effect.FOCUS))
                {
                    if (st_focus <= 0) {
                        currentStatus.Remove(Status_Effect.FOCUS);
                    }
                    else {
                        st_focus--;
                    }
                }

                // CONFUSION also ends early when the battler is hit, since the attack code removes
                // it directly.
                if (currentStatus.Contains(Status_Effect.CONFUSION)) {
                    if (st_confused <= 0) {
                        currentStatus.Remove(Status_Effect.CONFUSION);
                    }
                    else {
                        st_confused--;
                    }
                }

                // BAIT keeps its own five-step counter; while present, enemy ATTACK and MAGIC are
                // drawn to this actor.
                if (currentStatus.Contains(Status_Effect.BAIT))
                {
                    if (st_bait <= 0)
                    {
                        currentStatus.Remove(Status_Effect.BAIT);
                    }
                    else
                    {
                        st_bait--;
                    }
                }

                // The second pass resets the counter of every status that is now absent, so a
                // status added later always starts with its full count.
                if (!currentStatus.Contains(Status_Effect.PROTECT)) {
                    // The reset values repeat the field initialisers above; changing one without
                    // the other makes the first and later applications last differently.
                    st_protect = 5;

                }
                if (!currentStatus.Contains(Status_Effect.SHELL)) {
                    st_shell = 5;

                }
                if (!currentStatus.Contains(Status_Effect.PARALYSIS)) {
                    st_paralysis = 6;

                }
                if (!currentStatus.Contains(Status_Effect.SILENCE)) {
                    st_silence = 8;

                }
                if (!currentStatus.Contains(Status_Effect.POISON)) {
                    st_poison = 11;

                }
                if (!currentStatus.Contains(Status_Effect.BRAVE)) {
                    st_brave = 5;

                }
                if (!currentStatus.Contains(Status_Effect.FOCUS)) {
                    st_focus = 8;

                }
                if (!currentStatus.Contains(Status_Effect.CONFUSION)) {
                    st_confused = 5;

                }
                if (!currentStatus.Contains(Status_Effect.BAIT))
                {
                    st_bait = 5;
                }
            }
            #endregion

            /// <summary>
            /// Cached after the first lookup so the component search runs once per actor.
            /// </summary>
            private Animator _animReference;

            /// <summary>
            /// Fetched lazily from the parent object, which needs battlerObj assigned first.
            /// </summary>
            public Animator animator
            {
                get
                {
                    if (_animReference == null) {
                        // The Animator is taken from the parent of the battler image, not from the
                        // image itself.
                        _animReference = BattlerReference.
                                        GetComponent<Animator>();
                    }

                    return _animReference;
                }
            }
            /// <summary>
            /// The battler image is expected to be a child of the object holding the Animator; this
            /// is that parent, and the MoveTo calls move it.
            /// </summary>
            public RectTransform BattlerReference
            {
                get
                {
                    return battlerObj.rectTransform.parent.
                           GetComponent<RectTransform>();
                }
            }

            // internal damage calculation.
            public int Damage
            {
                // Float roll between damage.x and damage.y scaled by 1 + level / 4 and truncated:
                // damage (10, 20) at level 8 gives 30 to 60.
                get
                {
                    return (int)(UnityEngine.Random.Range(damage.x, damage.y) * 
                                 (1 + level / 4f));
                }
            }
            /// <summary>
            /// Defense curve sampled at level / 100 and truncated; it is subtracted from enemy
            /// attacks.
            /// </summary>
            public int DefenseValue
            {
                get
                {
                    // With defense evaluating to 12.9 at the current level, the value used is 12.
                    return (int)defense.Evaluate(level / 100f);
                }
            }

            /// <summary>
            /// Reads skip the redraw; only assignments refresh the labels.
            /// </summary>
            public int HP
            {
                get
                {
                    return hP;
                }

                // The labels are redrawn with the old value, so a later assignment such as
                // DealDamage(0) is what shows the new HP; that is why many turns call
                // DealDamage(0) after a change.
                set
                {
                    // make sure the screen is refreshed before the HP changes.
                    RefreshData();

                    // Clamped to 0 through the level's maximum: with a maximum of 350, assigning
                    // 400 stores 350 and assigning -20 stores 0.
                    hP = Mathf.Clamp(value, 0, (int)hPMax.Evaluate(level / 100f));
                }
            }
            
            // is the battler in a critical health status?
            bool isWeak
            {
                // Drives the yellow label colour, the hurt idle pose and the looping weak
                // animation.
                get
                {
                    // Float division: with a maximum of 350 the threshold is 116.67, so HP 116
                    // counts as weak and 117 does not.
                    return HP <= (int)hPMax.Evaluate(level / 100f) / 3f;
                }
            }

            /// <summary>
            /// True while paralysed, confused or at 0 HP.
            /// </summary>
            public bool skipTurn
            {
                get
                {
                    // Confusion counts as skipping here even though Turn_Actor gives a confused
                    // actor a random attack.
                    return currentStatus.Contains(Status_Effect.PARALYSIS) ||
                    currentStatus.Contains(Status_Effect.CONFUSION) || HP <= 0;
                                                                           
                }
            }

            // get-only variable that returns the magic skills that the battler
            // has already learned.
            public List<string> MagicList
            {
                // Returns the private list object itself, so a caller that changes it changes what
                // this actor knows.
                get
                {
                    return magics;
                }
            }

            /// <summary>
            /// Mirrors HP: reads are plain, writes redraw and then clamp.
            /// </summary>
            public int  MP
            {
                get
                {
                    return mP;
                }
                // The same redraw-before-store order as HP applies.
                set
                {
                    // make sure the screen is refreshed before the MP changes.
                    RefreshData();

                    // Clamped to 0 through the level's MP maximum, so paying 8 MP with 3 left
                    // stores 0 rather than going negative.
                    mP = Mathf.Clamp(value, 0, (int)mPMax.Evaluate(level / 100f));
                }
            }

            // get-only variable that calculates the position of the animation.
            public Vector2 Position_wAnim
            {
                // Parent position plus the image's own offset, so a battler moved by MoveTo or
                // shifted by an animation is still tracked; pop-ups and the cursor use it.
                get
                {
                    return BattlerReference.anchoredPosition + 
                           battlerObj.rectTransform.anchoredPosition;
                }
            }

            // same as above except with Vector3.
            public Vector3 Position3D_wAnim
            {
                // The 3D variant keeps the z component for placing animation prefabs.
                get 
                {
                    return BattlerReference.anchoredPosition3D + 
                           battlerObj.rectTransform.anchoredPosition3D;
                }
            }

            #region audio_sfx                
            // play the animation in case there isn't something already playing.
            public void PlayAnimation(string animName) 
            {
                // Checks only base layer 0; if that state is already playing, neither the restart
                // nor the status loop restart happens.
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName(animName)) {
                    animator.Play(animName);
                    // The status overlay loop is restarted with every new base animation.
                    PlayStatusAnimation();
                }
            }

            /// <summary>
            /// The coroutine runs on the battler's RawImage component, so stopping and starting it
            /// there keeps at most one status loop started through here per battler.
            /// </summary>
            public void PlayStatusAnimation()
            {
                // Stopping first keeps an older StatusAnimation from running alongside the new
                // one.
                battlerObj.StopAllCoroutines();
                battlerObj.StartCoroutine(StatusAnimation());
            }
            #endregion

            /// <summary>
            /// Adds each spell whose level requirement is met and not already known, and also
            /// appends it to the given list when that list is not null: at level 5 with Fire at 3,
            /// Cure at 5 and Fira at 12, Fire and Cure are added once.
            /// </summary>
            public void LearnMagic(ref List<string> spellsThatHaveBeenLearned)
            {
                foreach (AbilityLearn t in abilitiesToLearn)
                {
                    if (level >= t.levelNeeded && !magics.Contains(t.spellName))
                    {
                        // The Contains test above stops a spell from being learned twice across
                        // repeated calls.
                        magics.Add(t.spellName);

                        // null values are just fine, however, if there is something
                        // instead of null, adds the spell to it.
                        spellsThatHaveBeenLearned?.Add(t.spellName);
                    }
                }
            }

                             /// <summary>
                             /// Assigned only by AssingObjects; while NameText is null, RefreshData
                             /// does nothing.
                             /// </summary>
                             Text       NameText,                 // battler name reference
                                        HPCounter,                // battler HP count reference
                                        HPMaxCounter,             // battler HP max count reference
                                        MPCounter;                // battler MP count reference

                             /// <summary>
                             /// The battler's drawn sprite; its rectTransform's parent is the
                             /// animated object.
                             /// </summary>
                             RawImage   battlerObj;               // battler animator reference

            #region player_battle_controller

            /// <summary>
            /// Writes name, HP, max HP and MP into the labels and picks the colour: white when
            /// healthy, yellow when weak but alive, red at 0.
            /// </summary>
            public void RefreshData()
            {
                // Lets HP and MP be set on actors that have no labels yet without touching UI.
                if (NameText == null) { return; } // if it doesn't have a name text, 
                                                  // then it's inactive!

                NameText.text = Name;                                          // returns battler name
                // Uses the stored HP, so a call from inside the HP setter still shows the previous
                // value.
                HPCounter.text = HP.ToString();                                // returns battler HP
                HPMaxCounter.text = 
                ((int)hPMax.Evaluate(level / 100f)).ToString();                // returns battler HP MAX
                // MP is read the same way, showing the value held before any assignment in
                // progress.
                MPCounter.text = MP.ToString();                                // returns battler MP

                // Sprite overrider, due to how the script does the conversion...
                battlerObj.texture = BattlerSprite.texture;

                // yellow if the battler is in critical health, red if KO'ed...
                HPCounter.color = isWeak ? (HP > 0) ? 
                    new Color(1,1,0) : Color.red : 
                                        Color.white;
                // The name takes the HP colour, so a KO'd battler's name also turns red.
                NameText.color = HPCounter.color;      // same as above    
            }

            // handles status animation effects
            IEnumerator StatusAnimation()
            {
                // weak -> red on critical health
                if (isWeak)
                {
                    // Status overlays run on animator layer 1 so they play on top of the base pose
                    // on layer 0.
                    animator.Play("Status_Weak", 1, 0f);
                    yield return new WaitForSeconds(0.5f);
                }

                // poison animation -> damage each round
                if (currentStatus.Contains(Status_Effect.POISON))
                {
                    // Each present status shows for half a second, in this fixed order, before the
                    // next one is checked.
                    animator.Play("Status_Poison", 1, 0f);
                    yield return new WaitForSeconds(0.5f);
                }

                // paralysis -> do nothing but a lightning effect appears each
                // once in a while.
                if (currentStatus.Contains(Status_Effect.PARALYSIS))
                {
                    // The overlay only shows; turn skipping comes from Turn_Actor's early return
                    // and skipTurn.
                    animator.Play("Status_Paralyzed", 1, 0f);
                    yield return new WaitForSeconds(0.5f);
                }

                // confused -> hurt everyone/themselves randomly.
                if (currentStatus.Contains(Status_Effect.CONFUSION))
                {
                    // Played in its slot in the cycle, after poison and paralysis.
                    animator.Play("Status_Confused", 1, 0f);
                    yield return new WaitForSeconds(0.5f);
                }

                // bait -> attracts the enemies like honey made my a bee.
                if (currentStatus.Contains(Status_Effect.BAIT))
                {
                    // Shown while BAIT is present, the same status the enemy targeting looks for.
                    animator.Play("Status_Bait", 1, 0f);
                    yield return new WaitForSeconds(0.5f);
                }

                // blind -> every hit based attacks have less chance to do damage.
                if (currentStatus.Contains(Status_Effect.BLIND))
                {
                    // BLIND's effect itself lives in Turn_Actor, where it drops the hit chance to
                    // 10%.
                    animator.Play("Status_Blind", 1, 0f);
                    yield return new WaitForSeconds(0.5f);
                }

                // silence -> so he/she/it cannot talk nor do items nor magic.
                if (currentStatus.Contains(Status_Effect.SILENCE))
                {
                    // SILENCE only shows here; no command in this class checks it.
                    animator.Play("Status_Silence", 1, 0f);
                    yield return new WaitForSeconds(0.5f);
                }

                // damage protect -> reduces the damage taken
                if (currentStatus.Contains(Status_Effect.PROTECT))
                {
                    // PROTECT's damage quartering is applied in Turn_Enemy's attack code.
                    animator.Play("Status_Protect", 1, 0f);
                    yield return new WaitForSeconds(0.5f);
                }

                // damage shell -> reduces the magic damage taken
                if (currentStatus.Contains(Status_Effect.SHELL))
                {
                    // SHELL's quartering applies to enemy spells aimed at the party.
                    animator.Play("Status_Shell", 1, 0f);
                    yield return new WaitForSeconds(0.5f);
                }

                // double damage
                if (currentStatus.Contains(Status_Effect.BRAVE))
                {
                    // BRAVE doubles physical damage in the attack formulas.
                    animator.Play("Status_Brave", 1, 0f);
                    yield return new WaitForSeconds(0.5f);
                }

                // double magic damage
                if (currentStatus.Contains(Status_Effect.FOCUS))
                {
                    // FOCUS doubles spell damage after the damage roll.
                    animator.Play("Status_Focus", 1, 0f);
                    yield return new WaitForSeconds(0.5f);
                }

                // if the array count is higher than 1, meaning that there is 
                // more than one status animation to do OR if the battler is
                // weak (in critical health), then play the animation of more 
                // than one status... this just calls the function over and over
                // until the battler's health is healed.
                if (currentStatus.Count > 1 ||
                    (currentStatus.Count == 1 && isWeak || isWeak))
                {
                    // The condition reduces to "more than one status, or weak"; in that case the
                    // whole cycle restarts, while a single status on a healthy battler plays once
                    // and is left on layer 1.
                    PlayStatusAnimation();
                }
                else if (currentStatus.Count == 0 || 
                    currentStatus.Contains(Status_Effect.KO))
                {
                    // otherwise just stops the battler from animating
                    // as an example it plays literally nothing and doesnt
                    // loop back.
                    animator.Play("Empty", 1, 0f);
                }
            }
            #endregion

            #region player_function_controller
            // deals an amount of damage and plays animation accordingly to it.
            public void DealDamage(int dmg)
            {
                // Goes through the HP setter, so the value is clamped and the labels redrawn; a
                // negative amount heals, and DealDamage(0) is used all over as a plain refresh.
                HP -= dmg;

                // if HP is higher than 0, start the status animations
                if (HP > 0)
                {
                    // Only living battlers get the status overlay loop.
                    PlayStatusAnimation();
                    // The hurt idle pose is used when weak or paralysed; otherwise the normal idle
                    // plays.
                    animator.Play((isWeak || currentStatus.Contains(Status_Effect.PARALYSIS)) ? "Idle_Hurt" : "Idle");
                }
                else
                {
                    // stops all the coroutines from the animation script
                    // so that it's not interrupted on the battle
                    battlerObj.StopAllCoroutines();

                    // plays the KO animation and removes any current active
                    // status effect it has because...
                    // the actor is dead.
                    animator.Play("KO");
                    // Clears the layer-1 overlay so no status effect stays drawn on a KO'd
                    // battler.
                    animator.Play("Empty", 1, 0f);
                    // A KO wipes every status, timed or not, before KO is added.
                    currentStatus.Clear();

                    // it needs a check in case the battler has the flag
                    // already.
                    if (!currentStatus.Contains(Status_Effect.KO))
                    {
                        // KO is the only status left after this, and Turn_Enemy's target walks use
                        // HP, not this flag.
                        currentStatus.Add(Status_Effect.KO);
                    }

                    // With every timed status gone, this resets all their counters to full.
                    Check_Status();
                }
            }
            #endregion
        }

        /// <summary>
        /// One spell, used by both actors and enemies: MP cost, base damage, animations, sounds,
        /// the statuses it adds and clears, and targeting flags.
        /// </summary>
        [System.Serializable] public class Ability 
        {
            public string              Name;                // magic spell name

            /// <summary>
            /// amount is subtracted from the caster's MP; damage is the base for a roll of damage
            /// plus a float between -40% and +25% of it, and a negative base heals.
            /// </summary>
            public int                 amount,              // magic spell MP cost    (if set to amount 0, no cost will be required!)
                                       damage;              // magic spell damage     (basically the calculation for the HP and MP. remember!)

            /// <summary>
            /// Turn_Actor and Turn_Enemy replace "@" with the caster's name and "€" with this
            /// spell's name before showing it.
            /// </summary>
            public string              usageText = "@ casts €";

            /// <summary>
            /// castAnimationName plays on the caster through castHandlerAsset before the effect;
            /// animationName plays on the targets through spellHandlerAsset.
            /// </summary>
            public string              castAnimationName,   // midway animation, usually related to black magic spells to show the enemies on the targeting.  
                                       animationName;      // if left blank, no animation will take place.

            /// <summary>
            /// Each clip is played only when set.
            /// </summary>
            public AudioClip           castSfx,             // mid-turn SFX, usually the one that takes more time because of the animation.
                                       sfx;                // if left blank, no sound will take place.

            /// <summary>
            /// SortOutTarget treats a spell whose first clearStatus entry is KO as one that may
            /// target KO'd actors; only that first entry is checked.
            /// </summary>
            public Status_Effect[]     addStatus,           // add status effect depending if its needed.
                                       clearStatus;         // removal status effect depending if its needed.

            /// <summary>
            /// In both turn methods, ally true means the actors list and false means the enemy
            /// list, so an enemy's spell aimed at the party has ally set.
            /// </summary>
            public bool                ally,                // targetable to enemies or allies? (true if its targeting allies)
                                       isMPDamage,          // target MP instead?
                                       absorb,              // absorbs part of the damage dealt back to the caster.
                                       hideDMG;             // hides the damage pop-up.

            /// <summary>
            /// Combined with a target of -10 or lower, an ALL group makes the effect hit every
            /// battler on the chosen side.
            /// </summary>
            public Group_Type          groups;              // target to a specific battler or all of the battlers targetable?
            /// <summary>
            /// Matched entry by entry against an enemy's weakness, absorb and nullify lists through
            /// HasElement.
            /// </summary>
            public Elements[]          element;             // element type.
        }

        /// <summary>
        /// An inventory entry; the battle system's inventory holds only names, and the stock count
        /// is amount here.
        /// </summary>
        [System.Serializable] public class Item
        {
            /// <summary>
            /// AddItem and GetItemID match this case-insensitively, while the inventory list uses
            /// exact-name Contains and Remove.
            /// </summary>
            public string              Name;                // item name

            /// <summary>
            /// amount is decreased once per use in Turn_Actor, and the name leaves the inventory
            /// when it reaches 0; a negative damage heals.
            /// </summary>
            public int                 amount,              // item quantity left
                                       damage;              // item damage/heal

            public string              usageText = "@ used €"; // when the player (or enemy) uses the item,
                                                               // the battle window plays this text, which is self-explanatory
                                                               // it changes the @ character for the battler's name and the
                                                               // € character for the item's name to support more than 1-player game

            public bool                ally,                // targetable to enemies or allies? (true if its targeting allies)
                                       isMPDamage;          // target MP instead?

            /// <summary>
            /// Played through spellHandlerAsset on one target or on every living battler of the
            /// side.
            /// </summary>
            public string              animationName;       // if left blank, no animation will take place.
            public Status_Effect[]     addStatus,           // add status effect depending if its needed.
                                       clearStatus;         // removal status effect depending if its needed.
            /// <summary>
            /// Read by SortOutTarget and the ITEM branch to choose between one target and the whole
            /// side.
            /// </summary>
            public Group_Type          groups;              // target to a specific battler or all of the battlers targetable?
            public AudioClip           sfx;                 // mid-turn SFX, usually the one that takes more time because of the animation.
        }

        /// <summary>
        /// Struct pairing a recipe with the Item it produces; the MIX command takes the recipe at
        /// the selected index and uses its result.
        /// </summary>
        [System.Serializable] public struct Mix_Recipe
        {
            // mixItemName, item1, and item2 serves as the items to be found in the array.
                                       public string           mixItemName, item1, item2;
                                       /// <summary>
                                       /// Holds a reference to an Item object, so struct copies of
                                       /// the recipe still share one result.
                                       /// </summary>
                                       public Item             result;
        }
        #endregion

        #region battle_data

        /// <summary>
        /// Plays one party member's turn as a coroutine: actor_index picks the actor, command is
        /// ATTACK, DEFEND, MAGIC, ITEM or MIX in any case, target indexes the enemy or actor list
        /// (-10 or lower meaning all), and selectable_index picks the spell, item or recipe.
        /// </summary>
        public IEnumerator Turn_Actor(int actor_index, string command, 
                                                       int target,
                                                       int selectable_index)
        {
            // this animator variable is used as both the status effect 
            // instantiater or player effect instantiater.
            Animator     animationEffect     = null;

            // Only local copies change during the turn; the caller's target value is not updated.
            int          target_reference    = target,        // target reference to be used on the script
                         DAMAGE_DEAL         = 0,             // damage to be dealt to an enemy or sometimes an ally
                         damageToTheReturn   = 0,             // damage taken after the "absorb" flag on selected spell
                         waitSeconds         = 0;             // for animations that relate to "death" on enemies to wait..

            // skip script boolean
            bool         skipSomeCode        = false;         // skips if the selected spell is !jump or !kick
            
            // custom strings
            string spellName                 = string.Empty;

            // refresh the enemy window to make sure the health is intact and
            // update the labels
            battleMain.EnemyWindow_Refresh();

            // check if the battler is not valid...
            if (actor_index >= actors.Count || 
                actors[actor_index].hP      <= 0 || 
                actors[actor_index].currentStatus.Contains(Status_Effect.PARALYSIS) || 
                battleMain.enemyListReference.Count <= 0)
            {
                // An invalid or KO'd actor, paralysis, or an empty enemy list ends the turn before
                // any animation; a confused actor continues into the block below regardless of the
                // command.
                yield break;
            }

            #region confused_action
            // make sure the battler is capable of attacking to anyone
            if (actors[actor_index].currentStatus.Contains(Status_Effect.CONFUSION))
            {
                // go to first true-shot so that actor attacks alongside itself...
                while (target_reference >= actors.Count || 
                    (target_reference >= 0 && 
                    (target_reference < actors.Count && 
                    (target_reference >= 0 && actors[target_reference].HP <= 0))))
                {
                    // Walks down past the end of the list and over KO'd actors; with actors
                    // [alive, dead, dead] and target 2 it stops at 0.
                    target_reference--;
                }

                // first priority flipping: actors
                while ((target_reference < 0 && target_reference < actors.Count) || 
                    target_reference < actors.Count && 
                    (target_reference >= 0 && actors[target_reference].HP <= 0))
                {
                    // Then walks up from -1 over KO'd actors: with [dead, alive, dead] and target
                    // 0, the first loop stops at -1 and this one ends at 1.
                    target_reference++;
                }

                // if it's out of bounds, end the turn...
                if (target_reference < 0 || target_reference >= actors.Count)
                {
                    // Reached when no living actor was found; the turn ends without an attack.
                    target_reference = 0;
                    Debug.Log("didn't work");
                    yield break;
                }

                // damage calculation...
                    DAMAGE_DEAL = actors[actor_index].Damage - 
                        actors[target_reference].DefenseValue;
                    // Defense larger than the roll floors the damage at 0 instead of healing.
                    DAMAGE_DEAL = DAMAGE_DEAL < 0 ? 0 : DAMAGE_DEAL;

                if (actors[actor_index].currentStatus.Contains(Status_Effect.BRAVE))
                {
                    // BRAVE doubles after the floor: a roll of 40 against defense 25 becomes 15,
                    // then 30.
                    DAMAGE_DEAL *= 2;
                }

                // battler movement and animation calling...
                actors[actor_index].PlayAnimation("Walk_Forward");
                yield return new WaitForSeconds(0.5f);

                // The hit test that follows lands when Random.value is at most 0.925 (92.5%), or
                // at most 0.1 when the attacker is blind.
                actors[actor_index].PlayAnimation("Attack_Stab");

                // if this condition is true, the battler misses...
                if (Random.value > (actors[actor_index].
                    currentStatus.Contains(Status_Effect.BLIND) ? 0.1f : 0.925f))
                {
                    // zero out damage to avoid carry-over...
                    DAMAGE_DEAL = 0;

                    // simple display of the text 'Miss'
                    DamageDisplay("Miss", 4, actors[target_reference].Position_wAnim);
                    // On a miss the damage was zeroed, so the DealDamage below only refreshes the
                    // target.
                    yield return new WaitForSeconds(0.5f);
                }
                else
                {
                    // removes the confusion status because the actor was hit...

                    if (actors[target_reference].currentStatus.Contains(Status_Effect.CONFUSION))
                    {
                        // Any hit snaps the target out of confusion, even if it was confused
                        // itself.
                        actors[target_reference].currentStatus.Remove(Status_Effect.CONFUSION);
                    }

                    // in case the battler didn't miss, the sfx and the damage pop-up
                    // happen here.
                    AudioManager.SFX.PlayOneShot(
                        battleMain.damageSFX[0]
                    );

                    // The hit reaction plays before the pop-up so the number appears after the
                    // flinch.
                    actors[target_reference].PlayAnimation("Damage");

                    yield return new WaitForSeconds(0.5f);

                    // another pop-out's
                    DamageDisplay(DAMAGE_DEAL.ToString(), DAMAGE_DEAL < 0 ? 1 : 0, 
                    actors[target_reference].Position_wAnim);
                    // Refreshes the target's labels and pose before the real damage lands after
                    // the attacker walks back.
                    actors[target_reference].DealDamage(0);
                }

                actors[actor_index].PlayAnimation("Walk_Backwards");
                yield return new WaitForSeconds(0.5f);

                // The damage is applied only after the walk back, for hits and misses alike.
                actors[target_reference].DealDamage(DAMAGE_DEAL);
                yield return new WaitForSeconds(0.1f);
                // A confused actor's turn ends here whatever command was chosen.
                yield break;
            }
            #endregion

            // Commands are matched in upper case; anything unrecognised ends the turn with nothing
            // shown.
            switch (command.ToUpper())
            {
                default:
                    {
                        yield break;
                    }

                #region actor_attack
                // Physical attack: damage is the actor's rolled Damage minus the enemy's flat
                // defense, doubled by BRAVE, floored at 0, and multiplied by 5 on a 5% critical.
                case ("ATTACK"):
                    {
                        // Pulls a target past the end of the enemy list back to the last enemy,
                        // such as target 4 with three enemies becoming 2.
                        while (target_reference >= battleMain.enemyListReference.Count &&
                            target_reference >= 0)
                        {
                            target_reference--;
                        }

                        // basically the game calculates the damage using the damage stat
                        // of the actors and tries to dodge the defense status of the monster
                        // to produce higher damage output... if that's what you can call it.
                        DAMAGE_DEAL = actors[actor_index].
                            Damage - battleMain.enemyListReference[target_reference].defense;

                        // boost damage if the actor overpowers itself in battle...
                        if (actors[actor_index].currentStatus.Contains(Status_Effect.BRAVE))
                        {
                            // Doubling before the floor gives the same result as after it, since a
                            // negative value floors to 0 either way.
                            DAMAGE_DEAL *= 2;
                        }

                        // if damage is below 0 
                        DAMAGE_DEAL = DAMAGE_DEAL < 0 ? 0 : DAMAGE_DEAL;

                        actors[actor_index].PlayAnimation("Walk_Forward");
                        yield return new WaitForSeconds(0.5f);

                        // The hit chance that follows matches the confused attack: 92.5%, or 10%
                        // when blind.
                        actors[actor_index].PlayAnimation("Attack_Stab");

                        if (Random.value > (
                            actors[actor_index].currentStatus.Contains(Status_Effect.BLIND) ?
                            0.1f : 0.925f))
                        {
                            DAMAGE_DEAL = 0;
                            // simple display of the text 'Miss'
                            DamageDisplay("Miss", 4, battleMain.enemyListReference[target_reference].
                                ImageReference.anchoredPosition);
                            yield return new WaitForSeconds(0.5f);

                            // Even a miss awaits the enemy's DealDamage with 0.
                            yield return StartCoroutine(
                                battleMain.enemyListReference[target_reference].DealDamage(DAMAGE_DEAL)
                            );

                            actors[actor_index].PlayAnimation("Walk_Backwards");

                            yield return new WaitForSeconds(0.5f);

                            // Puts the attacker back into its idle or hurt pose and redraws its
                            // labels.
                            actors[actor_index].DealDamage(0);
                            yield break;
                        }

                        // spell animation thing... can be removed, but looks cooler like that :3.
                            animationEffect = Instantiate(spellHandlerAsset);

                            animationEffect.transform.
                            SetParent(transform);

                            animationEffect.transform.localScale = Vector3.one;

                            animationEffect.GetComponent<RectTransform>().
                                anchoredPosition3D =
                                battleMain.enemyListReference[target_reference].
                                ImageReference.anchoredPosition3D;

                            // The slash effect plays at the enemy's image position on layer 0 from
                            // its start.
                            animationEffect.Play("Attack", 0, 0f);

                        // Waiting a frame lets the Animator enter the played state, so the length
                        // read next belongs to that clip.
                        yield return new WaitForEndOfFrame();

                        // The effect object destroys itself once its clip has played through.
                        Destroy(animationEffect.gameObject, 
                            animationEffect.GetCurrentAnimatorStateInfo(0).length);

                        // some basic SFX and screen flashing when critical hit...
                    AudioManager.SFX.
                    PlayOneShot(battleMain.damageSFX[1]);

                    // Random.value above 0.95 is a critical: the background flashes white for 0.1
                    // s and damage is multiplied by 5, so 25 becomes 125.
                    if (Random.value > 0.95f)
                    {
                        Camera.main.backgroundColor = Color.white;
                        yield return new WaitForSeconds(0.1f);
                        Camera.main.backgroundColor = Color.black;
                        DAMAGE_DEAL *= 5;
                    }

                    // A landed physical hit removes confusion from the enemy, as it does for
                    // actors.
                    if (battleMain.enemyListReference[target_reference].status.
                    Contains(Status_Effect.CONFUSION))
                    {
                        battleMain.enemyListReference[target_reference].status.
                        Remove(Status_Effect.CONFUSION);
                    }

                    // The enemy's own hit animation is awaited before the pop-up appears.
                    yield return StartCoroutine(
                        battleMain.enemyListReference[target_reference].
                        DamageAnimation()
                    );

                    yield return new WaitForSeconds(0.5f);
                    // another pop-out's
                    DamageDisplay(DAMAGE_DEAL.ToString(), DAMAGE_DEAL < 0 ? 1 : 0, 
                        battleMain.enemyListReference[target_reference].ImageReference.
                        anchoredPosition);

                        // making sure the enemy battler takes damage... 
                    yield return StartCoroutine(
                        battleMain.enemyListReference[target_reference].DealDamage(DAMAGE_DEAL)
                        );                                                                                   

                        // and oddly enough that's the end of things.
                    actors[actor_index].PlayAnimation("Walk_Backwards");

                    // Gives the walk-back time to finish before the final refresh.
                    yield return new WaitForSeconds(0.5f);

                        // player battler animation thing...
                    actors[actor_index].DealDamage(0);
                        // Leaves the switch; the coroutine ends after this.
                        break;
                    }
                #endregion

                #region actor_defend     
                // Sets the actor's defending flag, which triples its defense in enemy physical
                // attacks; no damage is dealt.
                case ("DEFEND"):
                    {
                        // The early check at the top already stops KO'd actors, so this only
                        // repeats it.
                        if (actors[actor_index].HP <= 0)
                        {
                            // doesnt make any sort of sense to go
                            // forward if the battler is KO
                            yield break;
                        }

                        actors[actor_index].PlayAnimation("Defend");
                        // This branch only sets the flag to true.
                        actors[actor_index].defending = true;

                        // additional wait time so that the turns go... slower.
                        // looks cooler with the additonal wait time...
                        yield return new WaitForSeconds(0.25f);
                        // Defending uses a shorter wait than the other commands.
                        break;
                    }
                #endregion

                #region battler_magic_code
                // Spells run in two stages: the first switch handles movement and animation for
                // "!" spells, the common block plays cast and effect animations, then the second
                // switch handles damage; the MP cost is taken up front without checking the
                // balance, so the MP setter clamps a shortfall to 0.
                case ("MAGIC"):
                    {
                    // get the spell name from the list of magics...
                    spellName = magics[selectable_index].Name.ToLower();

                    // skip some code if it's a battle-only spell...
                    skipSomeCode = (spellName == "!kick" || spellName == "!jump");

                    // and the battle window displays the usage text of the spell
                            battleMain.Action_Window(
                                magics[selectable_index].usageText.
                                Replace("@", actors[actor_index].Name).
                                Replace("€", magics[selectable_index].Name)
                            );

                    // reduce the battler MP with define number...
                        actors[actor_index].MP -= magics[selectable_index].amount;

                    // make sure we are targeting the enemy/ally correctly
                        SortOutTarget(ref target_reference, selectable_index, 1);

                        // !kick and !jump move the battler with MoveTo instead, so the walk
                        // forward here and the walk back at the end are both skipped for them.
                        if (!skipSomeCode) { actors[actor_index].PlayAnimation("Walk_Forward"); } 
                        yield return new WaitForSeconds(0.5f);

                    // secret spells are handled differently :3c
                    switch (spellName)
                    {
                        #region !aim 
                        // Only the stab and slash animation play here; the 2 to 4 times multiplier
                        // comes in the damage stage.
                        case("!aim"):
                        {
                            actors[actor_index].PlayAnimation("Attack_Stab");

                            // JUST animation code back here...
                            animationEffect = Instantiate(spellHandlerAsset);

                            animationEffect.transform.
                            SetParent(transform);

                            animationEffect.transform.localScale = Vector3.one;

                            animationEffect.GetComponent<RectTransform>().
                                anchoredPosition3D =
                                battleMain.enemyListReference[target_reference].
                                ImageReference.anchoredPosition3D;

                            animationEffect.Play("Attack", 0, 0f);

                            yield return new WaitForEndOfFrame();

                            Destroy(animationEffect.gameObject, 
                                animationEffect.GetCurrentAnimatorStateInfo(0).length);

                            break;
                        }
                        #endregion

                        #region !shoot
                        // One slash plays at every enemy in the list, living or not, each started
                        // a frame apart.
                        case("!shoot"):
                        {
                            actors[actor_index].PlayAnimation("Attack_Stab");

                            // JUST animation code back here...
                            // one hit animation on every enemy
                            foreach (var item in battleMain.enemyListReference)
                            {
                            // A new effect object per enemy; each destroys itself when its clip
                            // ends.
                            animationEffect = Instantiate(spellHandlerAsset);

                            animationEffect.transform.SetParent(transform);

                            animationEffect.transform.localScale = Vector3.one;

                            animationEffect.GetComponent<RectTransform>().
                                anchoredPosition3D =
                                item.ImageReference.anchoredPosition3D;

                            animationEffect.Play("Attack", 0, 0f);

                            yield return new WaitForEndOfFrame();

                            Destroy(animationEffect.gameObject, 
                                animationEffect.GetCurrentAnimatorStateInfo(0).length);
                            }
                            // Damage for !shoot is applied later through the usual single or all
                            // targeting.
                            break;
                        }
                        #endregion

                        #region !kick                        
                        // The dash runs as a separate coroutine that is not awaited, so the turn
                        // carries on while the battler moves to (-255, 50).
                        case("!kick"):
                        {
                            // The flinch pose stands in for a wind-up while the battler dashes.
                            actors[actor_index].PlayAnimation("Damage");
                            // Moves actor forward!
                            StartCoroutine(UIExtensions.MoveTo(actors[actor_index].BattlerReference,
                                new Vector2(-255, 50), 0.5f, false));                       

                            AudioManager.SFX.PlayOneShot(
                                magics[selectable_index].castSfx);

                            // The damage stage continues after this short pause, still during the
                            // dash.
                            yield return new WaitForSeconds(0.15f);
                            break; 
                        }
                        #endregion
                    
                        #region !jump                        
                        // The battler rises toward (300, 300) over half a second; the damage stage
                        // then drops it onto the target.
                        case("!jump"):
                        {
                            actors[actor_index].PlayAnimation("Idle_Hurt");

                            yield return new WaitForSeconds(0.15f);
                            // The pose change happens between the pause and the move.
                            actors[actor_index].PlayAnimation("Item");
                            // Moves actor up!
                            StartCoroutine(UIExtensions.MoveTo(actors[actor_index].BattlerReference,
                                new Vector2(300f, 300f), 0.5f, false)); 

                            AudioManager.SFX.PlayOneShot(
                                magics[selectable_index].castSfx);

                            yield return new WaitForSeconds(0.5f);
                            break; 
                        }
                        #endregion

                        #region !resupply                        
                        // Refills supplies through the battle system, shows the returned text,
                        // waits for a button, then ends the turn without the damage stage.
                        case("!resupply"):
                        {
                            AudioManager.SFX.PlayOneShot(
                                magics[selectable_index].castSfx);

                            actors[actor_index].PlayAnimation("Attack_Stab");

                        // The outer Action_Window text stays up for this half second before being
                        // cleared.
                        yield return new WaitForSeconds(0.5f);
                        battleMain.Action_Window(string.Empty);
                        actors[actor_index].PlayAnimation("Idle_Hurt");

                            yield return new WaitForSeconds(1);

                            actors[actor_index].PlayAnimation("Item");
                            // The string returned by Resupply becomes the window text.
                            battleMain.Action_Window(battleMain.Resupply());           

                            AudioManager.SFX.PlayOneShot(
                                magics[selectable_index].sfx);

                            // A small hop above the home slot: home is (300, 120 - 80 × index), so
                            // actor 1 hops from y 40 to y 55.
                            StartCoroutine(UIExtensions.MoveTo(actors[actor_index].BattlerReference,
                                new Vector2(300f, 120 - 80 * actor_index + 15), 
                                0.25f, false));

                            yield return new WaitForSeconds(0.35f);

                            // Returns to the home slot the hop started from.
                            StartCoroutine(UIExtensions.MoveTo(actors[actor_index].BattlerReference,
                                new Vector2(300f, 120 - 80 * actor_index), 
                                0.25f, false));

                        yield return new WaitForSeconds(0.25f);
                        // Refreshes the actor's labels and pose before the wait for input.
                        actors[actor_index].DealDamage(0);

                        // waits for the player to press any button to dismiss the window...
                        yield return new WaitUntil(
                            () => InputOperator.Input.buttonDOWN.WasPressed ||
                            InputOperator.Input.buttonRIGHT.WasPressed);

                    // Clears the resupply text once the player dismisses it.
                    battleMain.Action_Window(string.Empty);

                        actors[actor_index].PlayAnimation("Walk_Backwards");
                        yield return new WaitForSeconds(0.5f);

                        // damageToTheReturn is still 0 on this path, so this is only a refresh.
                        actors[actor_index].DealDamage(damageToTheReturn);
                        yield break;
                        }
                        #endregion

                        #region !roulette        
                        // Cycles a highlight across enemies and then actors for 20 to 34 steps,
                        // slowing near the end, then knocks out whichever battler it stops on; the
                        // target from SortOutTarget is ignored.
                        case("!roulette"):
                        {
                        // a-lil' bit of a dribblin' if you know what I mean.
                        bool isActorTarget = false;

                        // set it to 0 : D!
                        target_reference = 0;

                        // loop a bunch to simulate roulette hand movements...
                    for (int i = UnityEngine.Random.Range(20, 35); i > 0; i--)
                        {
                        // Each step moves one slot; the wait that ends each step is 0.075 s while
                        // i is 10 or more, then 1.0 - i × 0.1, so i = 9 waits 0.1 s and i = 1
                        // waits 0.9 s.
                        target_reference++;
                        // flips a boolean and something else in case there's no enemy/player
                        if ((target_reference >= actors.Count && isActorTarget == true) ||
                        (target_reference >= battleMain.enemyListReference.Count && 
                        isActorTarget == false))
                        {
                            // Running off the end of the side being scanned restarts at index 0 of
                            // the other side.
                            target_reference = 0;
                             isActorTarget = !isActorTarget;
                        }

                        // go to first true-shot so that actor does not highlight...
                    while (target_reference < actors.Count && 
                    (actors[target_reference].HP <= 0 && isActorTarget == true))
                        {
                            // KO'd actors are stepped over; enemies are not checked for HP.
                            target_reference++;
                        }
                    // When every remaining actor is KO'd, the scan moves on to the enemies.
                    if (target_reference >= actors.Count && isActorTarget == true)
                        {
                            target_reference = 0;
                            isActorTarget = false;
                        }

                    // set the cursor position to be at the enemy/ally
                    if (isActorTarget == true)
                        {
                            // The cursor sits 50 units left of an actor and 100 units left of an
                            // enemy.
                            battleMain.CursorForce(new Vector2(
                            actors[target_reference].Position_wAnim.x - 50, 
                            actors[target_reference].
                            Position_wAnim.y), true);
                        }
                        else
                        {
                            battleMain.CursorForce(new Vector2(
                            battleMain.enemyListReference[target_reference].ImageReference.
                            anchoredPosition.x - 100, 
                            battleMain.enemyListReference[target_reference].
                            ImageReference.anchoredPosition.y), true);
                        }

                        // epic_sound
                        AudioManager.SFX.PlayOneShot(AudioManager.FF_Move);

                        // wait seconds (slower near the end of the loop)
                            yield return new WaitForSeconds((i >= 10) ? 0.075f : (1.0f - i * 0.1f));
                        }

                        // The chosen target blinks three times, 0.4 s shown and 0.4 s hidden.
                        for (int i = 0; i < 3; i++)
                        {
                            // set the cursor position to be at the enemy/ally
                        if (isActorTarget == true)
                        {
                            battleMain.CursorForce(new Vector2(
                                actors[target_reference].Position_wAnim.x - 50, 
                                actors[target_reference].Position_wAnim.y), true);
                        }
                        else
                        {
                            battleMain.CursorForce(new Vector2(
                                battleMain.enemyListReference[target_reference].
                                ImageReference.anchoredPosition.x - 100, 
                                battleMain.enemyListReference[target_reference].
                                ImageReference.anchoredPosition.y), true);
                        }

                        // wait seconds       
                            yield return new WaitForSeconds(0.4f);
                            // Passing false hides the cursor between blinks.
                            battleMain.CursorForce(Vector2.zero, false);
                            yield return new WaitForSeconds(0.4f);
                        }

                        actors[actor_index].PlayAnimation("Walk_Backwards");
                        yield return new WaitForSeconds(0.5f);
                        // in case it targets the ally, then just knocks it out :)
                    if (isActorTarget)
                    {
                    // 9999 is clamped to 0 by the HP setter, so any actor landed on is KO'd.
                    actors[target_reference].DealDamage(9999);
                    }
                    else
                    {
                    // An enemy takes damage equal to its maximum HP, which empties it from any HP.
                    yield return StartCoroutine(battleMain.enemyListReference[
                    target_reference].DealDamage(
                    battleMain.enemyListReference[target_reference].maxHP)
                    );
                    }

                    battleMain.Action_Window(string.Empty);
                    battleMain.EnemyWindow_Refresh();
                    // The roulette ends the turn here, so its damage never passes through the
                    // common damage stage.
                    yield break;
                        }
                        #endregion

                        // Spells without their own entry cast from the item pose.
                        default:
                        {
                            // animation calling
                            actors[actor_index].PlayAnimation("Item");
                            break;
                        }
                    }

                            #region spell_usage_calculation
                            // The cast effect plays at the caster before the effect on the
                            // targets.
                            if (!string.IsNullOrEmpty(magics[selectable_index].castAnimationName))
                            {
                                animationEffect = Instantiate(castHandlerAsset);

                                animationEffect.transform.SetParent(transform);

                                animationEffect.transform.localScale = Vector3.one;

                                animationEffect.GetComponent<RectTransform>().anchoredPosition3D = actors[actor_index].Position3D_wAnim;

                                animationEffect.Play(magics[selectable_index].castAnimationName, 0, 0f);

                                // Waiting a frame lets the Animator report the cast clip's length.
                                yield return new WaitForEndOfFrame();

                                Destroy(animationEffect.gameObject, animationEffect.GetCurrentAnimatorStateInfo(0).length);

                                if (magics[selectable_index].castSfx != null) {
                                    AudioManager.SFX.PlayOneShot(magics[selectable_index].castSfx);
                                }

                            // Waits out the whole cast clip before the target effect begins.
                            yield return new WaitForSeconds(animationEffect.GetCurrentAnimatorStateInfo(0).length);
                            }

                            // This pause happens whether or not a cast animation played.
                            yield return new WaitForSeconds(0.5f);
                            #endregion

                            #region spell_handler
                            // With no animationName set, no target effect or sound plays and
                            // damage follows straight away.
                            if (!string.IsNullOrEmpty(magics[selectable_index].animationName))
                            {
                            // A single-target effect plays only when the target is above -10;
                            // otherwise every living battler of the chosen side gets one.
                            if (target_reference > -10 &&
                            (magics[selectable_index].groups == Group_Type.SINGLE
                             || magics[selectable_index].groups == Group_Type.SINGLE_ONLY))
                        {
                            animationEffect = Instantiate(spellHandlerAsset);

                                    animationEffect.transform.SetParent(transform);

                                    animationEffect.transform.localScale = Vector3.one;

                            // ally picks an actor's position; otherwise the enemy image at the
                            // same index.
                            animationEffect.GetComponent<RectTransform>().anchoredPosition3D = magics[selectable_index].ally ? actors[target_reference].Position3D_wAnim : battleMain.enemyListReference[target_reference].ImageReference.anchoredPosition3D;

                            animationEffect.Play(magics[selectable_index].animationName, 0, 0f);

                            yield return new WaitForEndOfFrame();

                            Destroy(animationEffect.gameObject, animationEffect.GetCurrentAnimatorStateInfo(0).length);

                            if (magics[selectable_index].sfx != null) {
                                AudioManager.SFX.PlayOneShot(magics[selectable_index].sfx);
                            }

                                yield return new WaitForSeconds(animationEffect.GetCurrentAnimatorStateInfo(0).length);

                            yield return new WaitForSeconds(0.5f);
                        }
                        else
                        {
                        // when targeting all the members in coherence to the group type.
                        if (magics[selectable_index].ally) { foreach (var item in actors)
                        {
                            // KO'd actors get no effect.
                            if (item.HP <= 0) { continue; }

                            animationEffect = Instantiate(spellHandlerAsset);

                            animationEffect.transform.SetParent(transform);

                            animationEffect.transform.localScale = Vector3.one;

                            animationEffect.GetComponent<RectTransform>().anchoredPosition3D = item.Position3D_wAnim;

                            animationEffect.Play(magics[selectable_index].animationName, 0, 0f);

                                yield return new WaitForEndOfFrame();

                            Destroy(animationEffect.gameObject, animationEffect.GetCurrentAnimatorStateInfo(0).length);
                        }
                        }
                        else { foreach (var item in battleMain.enemyListReference) {
                            // Enemies at 0 HP get no effect.
                            if (item.HP <= 0) { continue; }

                            animationEffect = Instantiate(spellHandlerAsset);

                            animationEffect.transform.SetParent(transform);

                            animationEffect.transform.localScale = Vector3.one;

                            animationEffect.GetComponent<RectTransform>().anchoredPosition3D = item.ImageReference.anchoredPosition3D;

                            animationEffect.Play(magics[selectable_index].animationName, 0, 0f);

                                yield return new WaitForEndOfFrame();

                            Destroy(animationEffect.gameObject, animationEffect.GetCurrentAnimatorStateInfo(0).length);
                        }
                            }

                            // The sound plays once after all the per-target effects have started.
                            if (magics[selectable_index].sfx != null) {
                                AudioManager.SFX.PlayOneShot(magics[selectable_index].sfx);
                            }
                            // Waits for the clip length of the last effect created.
                            yield return new WaitForSeconds(animationEffect.GetCurrentAnimatorStateInfo(0).length);
                        }
                            }
                            #endregion

                            // The roll is base damage plus a truncated float between -40% and +25%
                            // of it: base 100 gives 60 to 125, and a negative base gives a
                            // negative, healing, result.
                            DAMAGE_DEAL = magics[selectable_index].damage + ((int)UnityEngine.Random.Range(magics[selectable_index].damage * 0.4f * -1, magics[selectable_index].damage * 0.25f));

                            #region spell_calculation

                                // FOCUS doubles the rolled spell damage, so 90 becomes 180.
                                if (actors[actor_index].currentStatus.Contains(Status_Effect.FOCUS)) {
                                DAMAGE_DEAL *= 2;
                            }

                    // secret spells that change the damage or finish the turn on their own
                    switch (spellName)
                    {
                        #region !scan           
                        // Shows the enemy's stats window and ends the turn; no damage is dealt.
                        case("!scan"):
                        {
                            // displays a canvas that shows the enemy status...
                            battleMain.Action_Window(string.Empty);
                            // The turn waits here until the window is dismissed.
                            yield return StartCoroutine(Scan_Window(battleMain.enemyListReference[
                            target_reference]));

                            // refresh the enemy bar just in case there's no errors...
                            battleMain.EnemyWindow_Refresh();

                            // end the animation then stop.
                            actors[actor_index].PlayAnimation("Walk_Backwards");
                            yield return new WaitForSeconds(0.5f);

                            actors[actor_index].DealDamage(0);
                            // Skips the damage stage, the walk back and the return damage
                            // entirely.
                            yield break;
                        }
                        #endregion

                        #region !steal    
                        // Runs one steal attempt and ends the turn; no damage is dealt.
                        case("!steal"):
                        {
                            battleMain.Action_Window(string.Empty);

                            actors[actor_index].PlayAnimation("Attack_Stab");
                            yield return new WaitForSeconds(0.25f);
                            // steal window, stole nothing? or...?
                            yield return StartCoroutine(Steal_Window(
                            battleMain.enemyListReference[
                            target_reference]));

                            // refresh the enemy bar and then animate to end
                            battleMain.EnemyWindow_Refresh();
                            actors[actor_index].PlayAnimation("Walk_Backwards");
                            yield return new WaitForSeconds(0.5f);

                            actors[actor_index].DealDamage(0);
                            yield break;
                        }
                        #endregion

                        #region !mug            
                        // A physical hit plus a steal attempt: damage uses the actor's Damage and
                        // the enemy's defense, not the spell roll, and the turn ends without the
                        // common damage stage.
                        case("!mug"):
                        {
                            // calculate damage...
                            DAMAGE_DEAL = actors[actor_index].Damage - 
                            battleMain.enemyListReference[target_reference].defense;

                            // double effect...                    
                            if (actors[actor_index].
                            currentStatus.Contains(Status_Effect.BRAVE))
                            {
                                DAMAGE_DEAL *= 2;
                            }

                            // if damage is below 0 
                            DAMAGE_DEAL = DAMAGE_DEAL < 0 ? 0 : DAMAGE_DEAL;
                            
                            // animation calling
                            battleMain.Action_Window(string.Empty);
                            // The slash is placed on the target enemy and started before the frame
                            // wait.
                            actors[actor_index].PlayAnimation("Attack_Stab");

                            // slash attack animation.
                            animationEffect = Instantiate(spellHandlerAsset);

                            animationEffect.transform.SetParent(transform);

                            animationEffect.transform.localScale = Vector3.one;

                            animationEffect.GetComponent<RectTransform>().anchoredPosition3D = 
                                battleMain.enemyListReference[target_reference].
                                ImageReference.anchoredPosition3D;

                            animationEffect.Play("Attack", 0, 0f);

                            // sfx effect
                            AudioManager.SFX.PlayOneShot(
                                battleMain.damageSFX[1]);

                            // One frame lets the slash clip's length be read for the Destroy
                            // delay.
                            yield return new WaitForEndOfFrame();

                            Destroy(animationEffect.gameObject, 
                                animationEffect.GetCurrentAnimatorStateInfo(0).length);

                            // second stage of the damage thingy,

                            yield return new WaitForSeconds(0.5f);

                            // pop-up damage thing with custom colors
                            DamageDisplay(DAMAGE_DEAL.ToString(), DAMAGE_DEAL < 0 ? 
                            (magics[selectable_index].isMPDamage ? 2 : 1) : 
                            (magics[selectable_index].isMPDamage ? 3 : 0), 
                            battleMain.enemyListReference[target_reference].
                            ImageReference.anchoredPosition);

                        // same thing as the steal thing...
                        yield return StartCoroutine(Steal_Window(
                        battleMain.enemyListReference[target_reference]));

                            // damage thing...
                        yield return StartCoroutine(
                            battleMain.enemyListReference[target_reference].DealDamage(DAMAGE_DEAL)
                            );                                                       

                        // and the animation finish and the end
                        battleMain.EnemyWindow_Refresh();

                            // back animation...
                        actors[actor_index].PlayAnimation("Walk_Backwards");

                            yield return new WaitForSeconds(0.5f);

                            // and the actor set to be ready...
                        actors[actor_index].DealDamage(0);
                            yield break;
                        }
                        #endregion

                        #region !aim / !shoot
                        // !aim multiplies the spell roll by 2, 3 or 4 (integer Range excludes the
                        // upper bound); 80 becomes 160, 240 or 320.
                        case("!aim"):
                        {
                            // Applied after FOCUS, so a focused 80 can reach 640.
                            DAMAGE_DEAL *= UnityEngine.Random.Range(2, 5);
                            DAMAGE_DEAL = DAMAGE_DEAL < 0 ? 0 : DAMAGE_DEAL;
                            break;
                        }

                        // !shoot multiplies by 1, 2 or 3 and then goes through the normal
                        // targeting.
                        case("!shoot"):
                        {
                            // The integer upper bound 4 is excluded, giving at most triple damage.
                            DAMAGE_DEAL *= UnityEngine.Random.Range(1, 4);
                            DAMAGE_DEAL = DAMAGE_DEAL < 0 ? 0 : DAMAGE_DEAL;
                            break;
                        }
                        #endregion

                        #region !kick (second stage)
                        // Doubles the roll, and BRAVE multiplies again by 2 to 4, then the kicker
                        // returns home before the common damage stage.
                        case("!kick"):
                        {
                            // Stacks with FOCUS: a focused 50 becomes 100, then 200.
                            DAMAGE_DEAL *= 2;

                            // braver kicks hurt more
                            if (actors[actor_index].
                            currentStatus.Contains(Status_Effect.BRAVE))
                            {
                                // With BRAVE a kick totals 4 to 8 times the roll, before FOCUS.
                                DAMAGE_DEAL *= UnityEngine.Random.Range(2, 5);
                            }

                            DAMAGE_DEAL = DAMAGE_DEAL < 0 ? 0 : DAMAGE_DEAL;

                            actors[actor_index].PlayAnimation("Idle_Hurt");
                            yield return new WaitForSeconds(0.25f);

                            // and back to its spot
                            actors[actor_index].PlayAnimation("Defend");
                            // Home slot is (300, 120 - 80 × index): actor 0 returns to y 120 and
                            // actor 2 to y -40.
                            StartCoroutine(UIExtensions.MoveTo(actors[actor_index].BattlerReference,
                                new Vector2(300f, 120 - 80 * actor_index), 0.25f, false));

                            yield return new WaitForSeconds(0.3f);
                            actors[actor_index].DealDamage(0);
                            break;
                        }
                        #endregion

                        #region !jump (second stage)
                        // Places the battler directly above the target at y 300, drops it onto the
                        // enemy, slashes, and returns it home before the damage stage.
                        case("!jump"):
                        {
                            yield return new WaitForSeconds(0.15f);
                            actors[actor_index].PlayAnimation("Item");

                            // drops the actor from above onto the enemy
                            actors[actor_index].BattlerReference.anchoredPosition = new Vector2(
                                battleMain.enemyListReference[target_reference].
                                ImageReference.anchoredPosition.x, 300f);
                            // The drop runs unawaited; the 0.55 s wait below covers its 0.5 s.
                            StartCoroutine(UIExtensions.MoveTo(actors[actor_index].BattlerReference,
                                battleMain.enemyListReference[target_reference].
                                ImageReference.anchoredPosition, 0.5f, false));

                            AudioManager.SFX.PlayOneShot(
                                magics[selectable_index].sfx);

                            yield return new WaitForSeconds(0.55f);

                            actors[actor_index].PlayAnimation("Idle_Hurt");

                            // slash animation on the enemy
                            animationEffect = Instantiate(spellHandlerAsset);

                            animationEffect.transform.SetParent(transform);

                            animationEffect.transform.localScale = Vector3.one;

                            animationEffect.GetComponent<RectTransform>().anchoredPosition3D = 
                                battleMain.enemyListReference[target_reference].
                                ImageReference.anchoredPosition3D;

                            // The vertical slash plays at the enemy image just landed on.
                            animationEffect.Play("Misc_SlashVertical1", 0, 0f);

                            AudioManager.SFX.PlayOneShot(
                                battleMain.damageSFX[0]);

                            yield return new WaitForEndOfFrame();

                            Destroy(animationEffect.gameObject, 
                                animationEffect.GetCurrentAnimatorStateInfo(0).length);

                            yield return new WaitForSeconds(0.25f);

                            // and back to its spot
                            actors[actor_index].PlayAnimation("Item");
                            // Goes back to the same home slot the kick uses.
                            StartCoroutine(UIExtensions.MoveTo(actors[actor_index].BattlerReference,
                                new Vector2(300f, 120 - 80 * actor_index), 0.25f, false));

                            yield return new WaitForSeconds(0.3f);
                            actors[actor_index].DealDamage(0);
                            break;
                        }
                        #endregion

                        #region !sacrifice       
                        // The caster strikes for the physical roll, doubled by BRAVE and FOCUS and
                        // then ×5, and pays damageToTheReturn = 10 to 254 plus 32.5% of max HP,
                        // applied when the turn ends; with max HP 400 that is 140 to 384.
                        case("!sacrifice"):
                        {                       
                        // animation calling
                        actors[actor_index].PlayAnimation("Attack_Stab");

                            // wait seconds...
                        yield return new WaitForSeconds(0.25f);

                        // damage hurtin' the actor and calculation :D
                        damageToTheReturn = 
                        (UnityEngine.Random.Range(10, 255)) + 
                        (int)(actors[actor_index].hPMax.
                            Evaluate(actors[actor_index].level / 100f) * 0.325f);

                        // calculate damage...
                        DAMAGE_DEAL = actors[actor_index].Damage - 
                        battleMain.enemyListReference[target_reference].defense;

                        // double effect...                    
                        if (actors[actor_index].
                        currentStatus.Contains(Status_Effect.BRAVE))
                        {
                        DAMAGE_DEAL *= 2;
                        }

                            // focus effect which also doubles damage.
                        if (actors[actor_index].
                        currentStatus.Contains(Status_Effect.FOCUS))
                        {
                        DAMAGE_DEAL *= 2;
                        }

                            // multiply damage by 5 cuz cool reasons I guess
                        DAMAGE_DEAL *= 5;

                        // if damage is below 0 
                        DAMAGE_DEAL = DAMAGE_DEAL < 0 ? 0 : DAMAGE_DEAL;

                        // animation calling... second stage of the animate
                        animationEffect = Instantiate(spellHandlerAsset);

                        animationEffect.transform.SetParent(transform);

                        animationEffect.transform.localScale = Vector3.one;

                        animationEffect.GetComponent<RectTransform>().anchoredPosition3D = 
                        battleMain.enemyListReference[target_reference].
                        ImageReference.anchoredPosition3D;

                        // The horizontal slash marks the heavy blow on the target enemy.
                        animationEffect.Play("Misc_SlashHorizontal2", 0, 0f);

                            yield return new WaitForEndOfFrame();

                        Destroy(animationEffect.gameObject, 
                        animationEffect.GetCurrentAnimatorStateInfo(0).length);
                        AudioManager.SFX.PlayOneShot(
                        magics[selectable_index].sfx);

                        // Waits out the slash clip before the pop-up of the caster's cost.
                        yield return new WaitForSeconds(animationEffect.GetCurrentAnimatorStateInfo(0).length);

                        yield return new WaitForSeconds(0.5f);

                        // pop-up of the damage the actor takes back...
                        DamageDisplay(damageToTheReturn.ToString(), DAMAGE_DEAL < 0 ? 1 : 0, 
                        actors[actor_index].Position_wAnim);

                        // Falls through to the common damage stage, which applies DAMAGE_DEAL to
                        // the chosen target.
                        break; 
                        }

                        #endregion

                        #region !2-attack / !3-attack / !4-attack
                        // All three names share one loop; only the hit count differs.
                        case("!2-attack"):
                        case("!3-attack"):
                        case("!4-attack"):
                        {
                        // number of hits on random enemies
                        int hitCount = spellName == "!2-attack" ? 2 : spellName == "!3-attack" ? 3 : 4;

                        // Each hit picks a fresh random enemy, and the loop stops early if the
                        // enemy list becomes empty.
                        for (int i = 0; i < hitCount && battleMain.enemyListReference.Count > 0; i++)
                        {
                            // Integer Range excludes the upper bound, so this is a valid index
                            // into the current list.
                            target_reference = 
                            UnityEngine.Random.Range(0, battleMain.enemyListReference.Count);

                        // animation calling
                        actors[actor_index].PlayAnimation("Attack_Stab");
                            yield return new WaitForSeconds(0.25f);

                        // calculate damage...
                        DAMAGE_DEAL = actors[actor_index].Damage - 
                        battleMain.enemyListReference[target_reference].defense;

                        // double effect...                    
                        if (actors[actor_index].
                        currentStatus.Contains(Status_Effect.BRAVE))
                        {
                        DAMAGE_DEAL *= 2;
                        }

                        // focus effect which also doubles damage.
                        if (actors[actor_index].
                        currentStatus.Contains(Status_Effect.FOCUS))
                        {
                        DAMAGE_DEAL *= 2;
                        }

                        // if damage is below 0 
                        DAMAGE_DEAL = DAMAGE_DEAL < 0 ? 0 : DAMAGE_DEAL;

                        // animation calling
                        animationEffect = Instantiate(spellHandlerAsset);

                        animationEffect.transform.SetParent(transform);

                        animationEffect.transform.localScale = Vector3.one;

                        animationEffect.GetComponent<RectTransform>().anchoredPosition3D = battleMain.enemyListReference[target_reference].ImageReference.anchoredPosition3D;

                        animationEffect.Play("Attack", 0, 0f);

                            yield return new WaitForEndOfFrame();

                        Destroy(animationEffect.gameObject, animationEffect.GetCurrentAnimatorStateInfo(0).length);
                        AudioManager.SFX.PlayOneShot(battleMain.damageSFX[0]);

                        yield return new WaitForSeconds(animationEffect.GetCurrentAnimatorStateInfo(0).length);

                        yield return new WaitForSeconds(0.5f);

                        // pop-up...
                        DamageDisplay(DAMAGE_DEAL.ToString(), DAMAGE_DEAL < 0 ? 1 : 0, 
                        battleMain.enemyListReference[target_reference].
                        ImageReference.anchoredPosition);

                        // every hit lands right away
                        yield return StartCoroutine(
                            battleMain.enemyListReference[target_reference].DealDamage(DAMAGE_DEAL));
                        // Every hit's damage coroutine is awaited before the next hit rolls.
                        yield return new WaitForSeconds(0.1f);

                        battleMain.EnemyWindow_Refresh();
                        }

                        // animation calling...
                        actors[actor_index].PlayAnimation("Walk_Backwards");
                        yield return new WaitForSeconds(0.5f);

                        battleMain.Action_Window(string.Empty);
                        // Multi-hit spells finish here, so they skip the common damage stage and
                        // return damage.
                        yield break;
                        }
                        #endregion

                        #region !wild            
                        // Thirty rapid hits on random enemies, whose damage is collected per enemy
                        // and then dealt all at once.
                        case("!wild"):
                        {
                        // values for animating when the enemy battler explodes or is set to KO animation...
                        int[] DamagesToDeal = new int[battleMain.enemyListReference.Count];

                        // The totals array is sized once, from the enemy count before the first
                        // hit.
                        for (int i = 0; i < 30 && battleMain.enemyListReference.Count > 0; i++)
                        {
                            // The same enemy can be chosen any number of times across the thirty
                            // hits.
                            target_reference = 
                            UnityEngine.Random.Range(0, battleMain.enemyListReference.Count);

                        // animation calling
                        actors[actor_index].PlayAnimation("Attack_Stab");
                            yield return new WaitForSeconds(0.25f);

                        // calculate damage...
                        DAMAGE_DEAL = actors[actor_index].Damage - 
                        battleMain.enemyListReference[target_reference].defense;

                        // double effect...                    
                        if (actors[actor_index].
                        currentStatus.Contains(Status_Effect.BRAVE))
                        {
                        DAMAGE_DEAL *= 2;
                        }

                        // focus effect which also doubles damage.
                        if (actors[actor_index].
                        currentStatus.Contains(Status_Effect.FOCUS))
                        {
                        DAMAGE_DEAL *= 2;
                        }

                        // if damage is below 0 
                        DAMAGE_DEAL = DAMAGE_DEAL < 0 ? 0 : DAMAGE_DEAL;

                        // animation calling
                        animationEffect = Instantiate(spellHandlerAsset);

                        animationEffect.transform.SetParent(transform);

                        animationEffect.transform.localScale = Vector3.one;

                        animationEffect.GetComponent<RectTransform>().anchoredPosition3D = battleMain.enemyListReference[target_reference].ImageReference.anchoredPosition3D;

                        animationEffect.Play("Attack", 0, 0f);

                            yield return new WaitForEndOfFrame();

                        Destroy(animationEffect.gameObject, animationEffect.GetCurrentAnimatorStateInfo(0).length);
                        AudioManager.SFX.PlayOneShot(battleMain.damageSFX[0]);

                        yield return new WaitForSeconds(0.2f);

                        // pop-up...
                        DamageDisplay(DAMAGE_DEAL.ToString(), DAMAGE_DEAL < 0 ? 1 : 0, 
                        battleMain.enemyListReference[target_reference].
                        ImageReference.anchoredPosition);

                        // add damage to values for the explosion...
                        DamagesToDeal[target_reference] += DAMAGE_DEAL;

                        // The enemy window is redrawn after every hit even though no HP has
                        // changed yet.
                        battleMain.EnemyWindow_Refresh();
                        }

                        // The collected damage is applied only after this pause.
                        yield return new WaitForSeconds(0.5f);
                            
                        // sends the collected damage to every enemy battler at once
                        for (int i = 0; i < battleMain.enemyListReference.Count; i++)
                        {                                  
                            // All the damage coroutines are started together, not awaited one by
                            // one.
                            StartCoroutine(
                                battleMain.enemyListReference[i].DealDamage(DamagesToDeal[i]));

                            // stuff related to if the enemy was killed or not so that the script knows
                            if (battleMain.enemyListReference[i].HP <= 0 && 
                            waitSeconds < battleMain.enemyListReference[i].waitForDeathToFinish)
                            {
                                // waitSeconds becomes the longest death animation among enemies at
                                // 0 HP.
                                waitSeconds = battleMain.enemyListReference[i].waitForDeathToFinish;
                            }
                        }

                        // waits for the longest enemy death animation.
                        yield return new WaitForSeconds(waitSeconds);

                        // animation calling...
                        actors[actor_index].PlayAnimation("Walk_Backwards");
                        yield return new WaitForSeconds(0.5f);

                        // and just makes sure things end relatively safe...
                        battleMain.Action_Window(string.Empty);
                        // Like the other multi-hit spells, this ends the turn here.
                        yield break;
                        }
                        #endregion
                    }

                            // A target of -10 or lower is the "whole side" marker, which
                            // SortOutTarget passes through unchanged for spells.
                            if (target_reference <= -10) {

                                // Not ally: every enemy in the current list gets its own damage
                                // roll.
                                if (!magics[selectable_index].ally)
                                {
                                    // Gives the effect at least one second even when nothing dies.
                                    waitSeconds = 1;
                                // The array snapshot keeps the loop's indexes fixed even if the
                                // list changes while coroutines run.
                                FF_Enemy[] enemies = battleMain.enemyListReference.ToArray();
                                int[] DamagesToDeal = new int[enemies.Length];

                                for (int i = 0; i < enemies.Length; i++)
                                {
                                    // Each enemy rolls separately from the spell's base damage
                                    // with the same -40% to +25% spread.
                                    DamagesToDeal[i] = magics[selectable_index].damage + ((int)UnityEngine.Random.Range(magics[selectable_index].damage * 0.4f * -1, magics[selectable_index].damage * 0.25f));

                                    foreach (var weakness in enemies[i].weakness)
                                    {
                                        if (HasElement(magics[selectable_index].element, weakness))
                                        {
                                            // Every matching weakness multiplies by 1.5, so two
                                            // matches turn 100 into 225.
                                            DamagesToDeal[i] = (int)(DamagesToDeal[i] * 1.5f);
                                        }
                                    }
                                    foreach (var absorb in enemies[i].absorb)
                                    {
                                        if (HasElement(magics[selectable_index].element, absorb))
                                        {
                                            // Absorption flips the sign, so the enemy heals by
                                            // that amount.
                                            DamagesToDeal[i] = -DamagesToDeal[i];
                                            break;
                                        }
                                    }
                                    foreach (var nullify in enemies[i].nullify)
                                    {
                                        if (HasElement(magics[selectable_index].element, nullify))
                                        {
                                            // Nullify is checked last, so it overrides both
                                            // weakness and absorb.
                                            DamagesToDeal[i] = 0;
                                            break;
                                        }
                                    }
                                    foreach (var status in magics[selectable_index].addStatus)
                                    {
                                        if (!enemies[i].status.Contains(status))
                                        {
                                            // The spell's statuses are added to each enemy,
                                            // skipping ones it already has.
                                            enemies[i].status.Add(status);
                                        }
                                    }

                                    // the damage is spread between the enemies
                                    if (enemies.Length > 1)
                                    {
                                        // Divides by count / 2.5: with 2 enemies 100 becomes 125,
                                        // with 5 it becomes 50, and a single enemy keeps the full
                                        // roll.
                                        DamagesToDeal[i] = (int)(DamagesToDeal[i] / (enemies.Length / 2.5f));
                                    }

                                    // nothing to drain if the enemy has no MP left
                                    if (magics[selectable_index].isMPDamage && enemies[i].MP <= 0)
                                    {
                                        // An MP-draining spell does nothing to an enemy with no MP
                                        // left.
                                        DamagesToDeal[i] = 0;
                                    }

                                    if (!magics[selectable_index].hideDMG) {
                                        // Pop-up types: negative values show as heal (1) or MP
                                        // heal (2), positive ones as damage (0) or MP damage (3).
                                        DamageDisplay(DamagesToDeal[i].ToString(), DamagesToDeal[i] < 0 ? (magics[selectable_index].isMPDamage ? 2 : 1) : (magics[selectable_index].isMPDamage ? 3 : 0), enemies[i].ImageReference.anchoredPosition);
                                    }

                                    if (magics[selectable_index].absorb)
                                    {
                                        // Adds -10% to -50% of each enemy's damage to the return
                                        // value, so 200 damage adds -20 to -100 and heals the
                                        // caster when applied at the end.
                                        damageToTheReturn += (int)(DamagesToDeal[i] * UnityEngine.Random.Range(-0.1f, -0.5f));
                                    }
                                }

                                // One combined pop-up shows the caster's total gain.
                                if (magics[selectable_index].absorb)
                                {
                                    DamageDisplay(damageToTheReturn.ToString(), damageToTheReturn < 0 ? (magics[selectable_index].isMPDamage ? 2 : 1) : (magics[selectable_index].isMPDamage ? 3 : 0), actors[actor_index].Position_wAnim);

                                    if (magics[selectable_index].isMPDamage)
                                    {
                                        // Subtracting a negative total raises the caster's MP.
                                        actors[actor_index].MP -= damageToTheReturn;
                                    }
                                }

                                    yield return new WaitForSeconds(0.5f);

                                for (int i = 0; i < enemies.Length; i++)
                                {                                  
                                // Damage goes through the enemy's coroutine, while MP changes
                                // directly.
                                if (!magics[selectable_index].isMPDamage)
                                {
                                    StartCoroutine(enemies[i].DealDamage(DamagesToDeal[i]));
                                }
                                else
                                {
                                    enemies[i].MP -= DamagesToDeal[i];
                                }

                                // The wait below grows to the longest death animation.
                                if (enemies[i].HP <= 0 && waitSeconds < enemies[i].waitForDeathToFinish)
                                {
                                    waitSeconds = enemies[i].waitForDeathToFinish;
                                }
                                }  
                                // Holds the turn until the slowest KO'd enemy has finished its
                                // death animation.
                                yield return new WaitForSeconds(waitSeconds);

                                    battleMain.EnemyWindow_Refresh();
                                }
                                else
                            {
                                // Ally spell on the whole party: a positive damage makes every
                                // living actor flinch first.
                                foreach (var item in actors)
                                {
                                    if (item.HP > 0) { if (DAMAGE_DEAL > 0) { item.PlayAnimation("Damage"); } }
                                }

                                    yield return new WaitForSeconds(0.5f);
                                    #region item_controller_get_anims

                                    // One roll per actor, indexed like the actors list.
                                    int[] DamagesToDeal = new int[actors.Count];

                                for (int i = 0; i < actors.Count; i++)
                                {                                  
                                DamagesToDeal[i] = magics[selectable_index].damage + ((int)UnityEngine.Random.Range(magics[selectable_index].damage * 0.4f * -1, magics[selectable_index].damage * 0.25f));
                                // Party-wide spells keep 75% of the roll: 60 to 125 becomes 45 to
                                // 93.
                                DamagesToDeal[i] = (int)(DamagesToDeal[i] * 0.75f);

                                    // KO'd actors get no pop-up here, and the loops below skip
                                    // them too.
                                    if (actors[i].HP > 0)
                                {
                                    // Refreshes the actor's labels and pose before its number
                                    // appears.
                                    actors[i].DealDamage(0);

                                    if (!magics[selectable_index].hideDMG) {
                                        DamageDisplay(DamagesToDeal[i].ToString(), DamagesToDeal[i] < 0 ? (magics[selectable_index].isMPDamage ? 2 : 1) : (magics[selectable_index].isMPDamage ? 3 : 0), actors[i].Position_wAnim);
                                    }
                                }
                            }

                            yield return new WaitForSeconds(0.5f);

                            #endregion

                            #region item_controller_status_effects_and_damage

                            // Statuses are cleared first and then added, so a spell listing the
                            // same status in both ends with it present.
                            for (int i = 0; i < actors.Count; i++)
                                {
                                if (actors[i].HP > 0) {
                                            // Only living actors get status changes here.
                                            foreach (var status in magics[selectable_index].clearStatus)
                                    {
                                    if (actors[i].
                                        currentStatus.Contains(status))
                                    {
                                        actors[i].
                                        currentStatus.Remove(status);
                                    }
                                            }

                                            foreach (var status in magics[selectable_index].addStatus)
                                    {
                                        if (!actors[i].
                                        currentStatus.Contains(status))
                                        {
                                        actors[i].
                                        currentStatus.Add(status);
                                        }
                                    }

                                    // Either HP through DealDamage or MP directly, never both.
                                    if (!magics[selectable_index].isMPDamage)
                                    {
                                    actors[i].DealDamage(DamagesToDeal[i]);
                                    }
                                    else
                                    {
                                        actors[i].MP -= DamagesToDeal[i];
                                    }

                                            }
                                        }

                                // Redraws the enemy window once after all party changes.
                                battleMain.EnemyWindow_Refresh();
                                #endregion
                            }
                            }
                            else
                            {
                            // Single enemy: uses the already-rolled DAMAGE_DEAL, which includes
                            // FOCUS and any special multipliers.
                            if (!magics[selectable_index].ally)
                            {
                            // Each matching weakness multiplies by 1.5, as in the all-enemies
                            // branch.
                            foreach (var weakness in battleMain.enemyListReference[target_reference].weakness)
                                {
                                    if (HasElement(magics[selectable_index].element, weakness))
                                    {
                                        DAMAGE_DEAL = (int)(DAMAGE_DEAL * 1.5f);
                                    }
                                }
                                foreach (var absorb in battleMain.enemyListReference[target_reference].absorb)
                                {
                                    if (HasElement(magics[selectable_index].element, absorb))
                                    {
                                        // Absorption turns the hit into healing for the enemy.
                                        DAMAGE_DEAL = -DAMAGE_DEAL;
                                        break;
                                    }
                                }
                                foreach (var nullify in battleMain.enemyListReference[target_reference].nullify)
                                {
                                    if (HasElement(magics[selectable_index].element, nullify))
                                    {
                                        // Nullify wins over weakness and absorb because it is
                                        // applied last.
                                        DAMAGE_DEAL = 0;
                                        break;
                                    }
                                }
                                foreach (var status in magics[selectable_index].addStatus)
                                {
                                    if (!battleMain.enemyListReference[target_reference].
                                    status.Contains(status))
                                    {
                                        battleMain.enemyListReference[target_reference].
                                        status.Add(status);
                                    }
                                }

                                // hideDMG suppresses only the number; the damage is still dealt.
                                if (!magics[selectable_index].hideDMG) {
                                    DamageDisplay(DAMAGE_DEAL.ToString(), DAMAGE_DEAL < 0 ? (magics[selectable_index].isMPDamage ? 2 : 1) : (magics[selectable_index].isMPDamage ? 3 : 0), battleMain.enemyListReference[target_reference].ImageReference.anchoredPosition);
                                }

                            // Absorb computes the caster's gain from the final damage value.
                            if (magics[selectable_index].absorb)
                            {
                            // Between -20% and -80% of the damage, so 120 damage gives -24 to -96.
                            damageToTheReturn = (int)(DAMAGE_DEAL * UnityEngine.Random.Range(-0.2f, -0.8f));
                            DamageDisplay(damageToTheReturn.ToString(), damageToTheReturn < 0 ? (magics[selectable_index].isMPDamage ? 2 : 1) : (magics[selectable_index].isMPDamage ? 3 : 0), actors[actor_index].Position_wAnim);
                            }

                                // MP absorption is applied here and zeroed, so the end-of-turn
                                // DealDamage does not also heal HP.
                                if (magics[selectable_index].absorb) 
                                { if (magics[selectable_index].isMPDamage) 
                                {
                                    // Subtracting the negative value raises the caster's MP.
                                    actors[actor_index].MP -= damageToTheReturn;
                                    damageToTheReturn = 0;
                                } }                                

                                yield return new WaitForSeconds(0.5f);

                                    // The enemy's damage coroutine is awaited before the turn
                                    // ends.
                                    yield return StartCoroutine(battleMain.enemyListReference[target_reference].DealDamage(DAMAGE_DEAL));
                                }
                                else
                            {
                                // Ally spell on one actor: only a positive value makes the target
                                // flinch.
                                if (DAMAGE_DEAL > 0)
                                {
                                actors[target_reference].PlayAnimation("Damage");

                                yield return new WaitForSeconds(0.5f);
                                }

                                    // Clear first, add second, same as the party-wide branch.
                                    foreach (var status in magics[selectable_index].clearStatus)
                                    {
                                        if (actors[target_reference].currentStatus.Contains(status)) { actors[target_reference].currentStatus.Remove(status); }
                                    }
                                    foreach (var status in magics[selectable_index].addStatus)
                                    {
                                        if (!actors[target_reference].currentStatus.Contains(status)) { actors[target_reference].currentStatus.Add(status); }
                                    }

                                    // With hideDMG set, the refresh, pop-up and pause are all
                                    // skipped.
                                    if (!magics[selectable_index].hideDMG) {
                                        // Refresh first so the labels are current when the number
                                        // appears.
                                        actors[target_reference].DealDamage(0);

                                        DamageDisplay(DAMAGE_DEAL.ToString(), DAMAGE_DEAL < 0 ? (magics[selectable_index].isMPDamage ? 2 : 1) : (magics[selectable_index].isMPDamage ? 3 : 0), actors[target_reference].Position_wAnim);

                                    yield return new WaitForSeconds(0.5f);
                                    }

                                    // The HP or MP change lands after the pop-up.
                                    if (!magics[selectable_index].isMPDamage)
                                    {
                                        actors[target_reference].DealDamage(DAMAGE_DEAL);
                                    }
                                    else
                                    {
                                        actors[target_reference].MP -= DAMAGE_DEAL;
                                    }
                                }
                            }

                            #endregion

                            yield return new WaitForSeconds(0.5f);

                            battleMain.Action_Window(string.Empty);

                            // !kick and !jump already returned home, so they skip the walk back.
                            if (!skipSomeCode)
                            {
                                actors[actor_index].PlayAnimation("Walk_Backwards");
                                yield return new WaitForSeconds(0.5f);
                            }

                        // Applies the caster's own cost or gain: positive for !sacrifice, negative
                        // for HP absorb, 0 otherwise, which only refreshes.
                        actors[actor_index].DealDamage(damageToTheReturn);
                        yield break;
                    }
                #endregion
        
            #region battler_item_code
                        // Uses one item from stock, then applies it to one target or to a whole
                        // side; statuses are applied before damage for party targets.
                        case ("ITEM"):
                    {
                    #region value_calculation
                    // The item's damage is used flat, with no roll and no status multipliers.
                    DAMAGE_DEAL = items[selectable_index].damage;

                    // Nothing in stock ends the turn with nothing shown.
                    if (items[selectable_index].amount <= 0)
                    {
                        yield break;
                    }

                    // The stock drops before any animation, so the item is spent even if the turn
                    // ends early later.
                    items[selectable_index].amount--;

                    // fair warning: items are auto-removed from the inventory when their amount reaches 0.
                    if (items[selectable_index].amount <= 0)
                    {
                        // At 0 the name leaves the inventory list, but the Item entry stays in the
                        // item table.
                        battleMain.inventoryReference.Remove(
                            items[selectable_index].Name);
                    }
                    #endregion

                    #region animation_callbacks_and_more
                    // displays usage text
                    battleMain.Action_Window(
                        items[selectable_index].usageText.
                        Replace("@", actors[actor_index].Name).
                        Replace("€", items[selectable_index].Name)
                    );

                    // sends the target, the selectable index, and the type...
                    SortOutTarget(ref target_reference, selectable_index, 0);

                    // approaches front, animation item starts.
                    actors[actor_index].PlayAnimation("Walk_Forward");
                    // The walk forward and item pose each get half a second.
                    yield return new WaitForSeconds(0.5f);
                    actors[actor_index].PlayAnimation("Item");
                    yield return new WaitForSeconds(0.5f);

                    // playing the animation if the item has one...
                    if (!string.IsNullOrEmpty(items[selectable_index].animationName))
                    {
                        // Whole-side items play their effect on each living battler of that side.
                        if (items[selectable_index].groups == Group_Type.ALL || 
                            items[selectable_index].groups == Group_Type.ALL_ONLY)
                        {
                            // ALLIES AT ONCE?
                            if (items[selectable_index].ally)
                            {
                                // Party-wide: one effect per living actor.
                                foreach (var item in actors)
                                {
                                    if (item.HP <= 0) { continue; }

                                    animationEffect = Instantiate(spellHandlerAsset);

                                    animationEffect.transform.SetParent(transform);

                                    animationEffect.transform.localScale = Vector3.one;

                                    animationEffect.GetComponent<RectTransform>().
                                        anchoredPosition3D = item.Position3D_wAnim;

                                    animationEffect.Play(
                                        items[selectable_index].animationName, 0, 0f);

                                    // Each instance waits a frame so its clip length can be read.
                                    yield return new WaitForEndOfFrame();

                                    Destroy(animationEffect.gameObject, 
                                        animationEffect.GetCurrentAnimatorStateInfo(0).length);
                                }
                            }
                            else
                            {
                                foreach (var item in battleMain.enemyListReference)
                                {
                                    if (item.HP <= 0) { continue; }

                                    animationEffect = Instantiate(spellHandlerAsset);

                                    animationEffect.transform.SetParent(transform);

                                    animationEffect.transform.localScale = Vector3.one;

                                    animationEffect.GetComponent<RectTransform>().
                                        anchoredPosition3D = item.ImageReference.anchoredPosition3D;

                                    animationEffect.Play(
                                        items[selectable_index].animationName, 0, 0f);

                                    yield return new WaitForEndOfFrame();

                                    Destroy(animationEffect.gameObject, 
                                        animationEffect.GetCurrentAnimatorStateInfo(0).length);
                                }
                            }                        
                        }
                        else
                        {
                            // Single target: ally picks an actor position, otherwise the enemy at
                            // that index.
                            animationEffect = Instantiate(spellHandlerAsset);

                            animationEffect.transform.SetParent(transform);

                            animationEffect.transform.localScale = Vector3.one;

                            animationEffect.
                                GetComponent<RectTransform>().anchoredPosition3D = 
                                items[selectable_index].ally ? 
                                actors[target_reference].Position3D_wAnim : 
                                battleMain.enemyListReference[target_reference].
                                ImageReference.anchoredPosition3D;

                            animationEffect.Play(items[selectable_index].animationName, 0, 0f);

                            yield return new WaitForEndOfFrame();

                            Destroy(animationEffect.gameObject, 
                                animationEffect.GetCurrentAnimatorStateInfo(0).length);
                        }

                        // plays SFX of item usage...
                        if (items[selectable_index].sfx != null) {
                            // The sound plays once, after all the effects are placed.
                            AudioManager.SFX.PlayOneShot(items[selectable_index].sfx);
                        }
                        // wait length game object (animationEffect)
                        yield return new WaitForSeconds(
                            animationEffect.GetCurrentAnimatorStateInfo(0).length);
                    }

                    // additional wait time for proper animation.
                    yield return new WaitForSeconds(0.5f);

                    // status calculation first, then damage calculation... same as magic earlier.    

                    if(items[selectable_index].ally)
                    {
                        // Party-wide item: statuses change on every actor, KO'd ones included,
                        // while pop-ups and HP changes skip the KO'd.
                        if (items[selectable_index].groups == Group_Type.ALL || 
                            items[selectable_index].groups == Group_Type.ALL_ONLY)
                        {                        
                            // Status changes come before the pop-ups and damage.
                            foreach (var item in actors)
                            {
                                // Clearing happens before adding, as with spells.
                                foreach (var status in 
                                    items[selectable_index].clearStatus)
                                {
                                    if (item.currentStatus.Contains(status)) 
                                    { item.currentStatus.Remove(status); }
                                }
                                foreach (var status in 
                                    items[selectable_index].addStatus)
                                {
                                    if (!item.currentStatus.Contains(status)) 
                                    { item.currentStatus.Add(status); }
                                }

                                // A zero-damage item, such as a pure status cure, shows no number.
                                if (item.HP > 0 && DAMAGE_DEAL != 0)
                                {
                                        DamageDisplay(DAMAGE_DEAL.ToString(), 
                                            DAMAGE_DEAL < 0 ? 
                            (items[selectable_index].isMPDamage ? 2 : 1) : 
                            (items[selectable_index].isMPDamage ? 3 : 0), 
                            item.Position_wAnim);
                                }
                            }

                            yield return new WaitForSeconds(0.5f);

                            // HP or MP changes are applied after the pop-ups' pause.
                            foreach (var item in actors)
                            {
                                // KO'd actors are left untouched.
                                if (item.HP <= 0) { continue; }
                                    if (!items[selectable_index].isMPDamage) {
                                        item.DealDamage(DAMAGE_DEAL);
                                    } else {
                                        item.MP -= DAMAGE_DEAL;
                                    }
                            }

                            // Redraws the enemy window once the party has been updated.
                            battleMain.EnemyWindow_Refresh();
                        }
                        else
                        {
                            // Single actor: statuses first, then the flinch, pop-up and HP or MP
                            // change.
                            foreach (var status in 
                                items[selectable_index].clearStatus)
                            {
                                if (actors[target_reference].currentStatus.Contains(status)) 
                                { actors[target_reference].currentStatus.Remove(status); }
                            }
                            foreach (var status in 
                                items[selectable_index].addStatus)
                            { 
                                if (!actors[target_reference].currentStatus.Contains(status)) 
                                { actors[target_reference].currentStatus.Add(status); }
                            }

                            // Only a positive value plays the flinch; healing does not.
                            if (DAMAGE_DEAL > 0)
                            {
                                actors[target_reference].PlayAnimation("Damage");
                                yield return new WaitForSeconds(0.5f);
                            }

                            // No number is shown on a KO'd target or for a zero value.
                            if (!actors[target_reference].
                                currentStatus.Contains(Status_Effect.KO) && DAMAGE_DEAL != 0)
                            {
                                DamageDisplay(DAMAGE_DEAL.ToString(), DAMAGE_DEAL < 0 ? 
                            (items[selectable_index].isMPDamage ? 2 : 1) : 
                            (items[selectable_index].isMPDamage ? 3 : 0), 
                                    actors[target_reference].Position_wAnim);
                                yield return new WaitForSeconds(0.5f);
                            }

                            // A negative value heals through DealDamage, or raises MP directly.
                            if (!items[selectable_index].isMPDamage) {
                                actors[target_reference].DealDamage(DAMAGE_DEAL);
                            } else { actors[target_reference].MP -= DAMAGE_DEAL; }
                    }
                    }
                    // enemy animation handler
                    else
                    {
                        // At least one second of waiting for whole-side enemy items.
                        waitSeconds = 1;

                        // Whole enemy side: every enemy gets a pop-up, then damage starts on all
                        // together.
                        if (items[selectable_index].groups == Group_Type.ALL || 
                        items[selectable_index].groups == Group_Type.ALL_ONLY)
                        {
                            // The snapshot keeps the loops' iteration fixed while the damage
                            // coroutines run.
                            FF_Enemy[] enemies = battleMain.enemyListReference.ToArray();

                            // Pop-ups are shown for every enemy in the list, regardless of HP.
                            foreach (var item in enemies)
                            {
                                DamageDisplay(DAMAGE_DEAL.ToString(), DAMAGE_DEAL < 0 ? 
                                    (items[selectable_index].isMPDamage ? 2 : 1) : 
                                    (items[selectable_index].isMPDamage ? 3 : 0), 
                                    item.ImageReference.anchoredPosition);
                            }

                            yield return new WaitForSeconds(0.5f);

                            // The second pass applies the same flat value to each enemy.
                            foreach (var item in enemies)
                            {
                                if (!items[selectable_index].isMPDamage) 
                                {
                                    // Started without awaiting, so all enemies take damage at
                                    // once.
                                    StartCoroutine(item.DealDamage(DAMAGE_DEAL));
                                } else {
                                    item.MP -= DAMAGE_DEAL;
                                }

                                // The wait grows to the longest death animation among those at 0
                                // HP.
                                if (item.HP <= 0 && waitSeconds < item.waitForDeathToFinish)
                                {
                                    waitSeconds = item.waitForDeathToFinish;
                                }
                            }

                            // Holds the turn until the slowest death animation has played.
                            yield return new WaitForSeconds(waitSeconds);
                        }
                        else
                        {
                            // Single enemy: pop-up, then the awaited damage.
                            DamageDisplay(DAMAGE_DEAL.ToString(), DAMAGE_DEAL < 0 ? 
                                (items[selectable_index].isMPDamage ? 2 : 1) : 
                                (items[selectable_index].isMPDamage ? 3 : 0), 
                                battleMain.enemyListReference[target_reference].
                                ImageReference.anchoredPosition);

                            if (!items[selectable_index].isMPDamage) {
                                // Awaiting keeps the walk back from starting before the enemy's
                                // damage sequence ends.
                                yield return StartCoroutine(battleMain.enemyListReference[
                                target_reference].DealDamage(DAMAGE_DEAL));
                            } else { battleMain.enemyListReference[target_reference].
                            MP -= DAMAGE_DEAL; }
                        }

                        battleMain.EnemyWindow_Refresh();
                    }

                    // Clears the usage text before the walk back.
                    battleMain.Action_Window(string.Empty);
                    actors[actor_index].PlayAnimation("Walk_Backwards");
                    yield return new WaitForSeconds(0.5f);
                    // Final refresh of the user's labels and pose.
                    actors[actor_index].DealDamage(0);
                    // The ITEM branch ends the coroutine here.
                    yield break;
                    #endregion                  
                }
            #endregion
            #region battler_mix_code
                    // Applies the result Item of the recipe at selectable_index like an item use;
                    // a negative index means the mix produced nothing, and no item amounts change
                    // in this branch.
                    case ("MIX"):
                {
            #region update_values
                // regardless if it can mix items, still update the inventory to avoid
                // index out of bounds errors...
                    foreach (var item in items)
                    {
                        // Names whose stock is 0 or less are pruned from the inventory before
                        // anything else.
                        if (battleMain.inventoryReference.Contains(item.Name))
                        {
                            if (item.amount <= 0) { 
                                battleMain.inventoryReference.Remove(item.Name); 
                            }
                        }
                    }

                // A negative index plays the failure sequence and ends the turn without counting
                // toward the achievement.
                if (selectable_index < 0)
                {
                    actors[actor_index].PlayAnimation("Walk_Forward");

                    yield return new WaitForSeconds(0.5f);

                    // The failure message shows during the item pose and is cleared before the
                    // turn ends.
                    battleMain.Action_Window("Mixed item produced nothing!");
                    actors[actor_index].PlayAnimation("Item");

                    yield return new WaitForSeconds(0.5f);
                    actors[actor_index].PlayAnimation("Walk_Backwards");

                    yield return new WaitForSeconds(0.5f);
                    actors[actor_index].DealDamage(0);

                    battleMain.Action_Window(string.Empty);
                    yield break;
                }
            #endregion

                #region achievements
                // Counts successful mixes on the shared instance; every thirtieth unlocks the
                // achievement.
                main.ach_mix++;
                if (main.ach_mix >= 30)
                {
                    // The second argument is passed as false here; its meaning is up to
                    // AchievementManager.
                    AchievementManager.AchievementUnlock(AchievementManager.Achievement.FF_ALCHEMIST, false);
                    // The counter resets after unlocking, so the next thirty mixes reach the check
                    // again.
                    main.ach_mix = 0;
                }
                #endregion

                #region mix_display_usage
                    // grabs the recipe result and amount...
                    DAMAGE_DEAL = mixRecipes[selectable_index].result.damage;

                    // displays usage text
                    battleMain.Action_Window(
                        mixRecipes[selectable_index].result.usageText.
                        Replace("@", actors[actor_index].Name).
                        Replace("€", mixRecipes[selectable_index].result.Name)
                    );

                    // sends the target, the selectable index, and the type...
                SortOutTarget(ref target_reference, selectable_index, 2);

                    // approaches front, animation item starts.
                    actors[actor_index].PlayAnimation("Walk_Forward");
                    // The walk forward and item pose match the ITEM branch timing.
                    yield return new WaitForSeconds(0.5f);
                    actors[actor_index].PlayAnimation("Item");
                    yield return new WaitForSeconds(0.5f);

                    // playing the animation if the item has one...
                    if (!string.IsNullOrEmpty(mixRecipes[selectable_index].result.animationName))
                    {
                        // Whole-side results play an effect on each living battler of that side.
                        if (mixRecipes[selectable_index].result.groups == Group_Type.ALL || 
                        mixRecipes[selectable_index].result.groups == Group_Type.ALL_ONLY)
                        {
                            // ALLIES AT ONCE?
                            if (mixRecipes[selectable_index].result.ally)
                            {
                                foreach (var item in actors)
                                {
                                    if (item.HP <= 0) { continue; }

                                    animationEffect = Instantiate(spellHandlerAsset);

                                    animationEffect.transform.SetParent(transform);

                                    animationEffect.transform.localScale = Vector3.one;

                                    animationEffect.GetComponent<RectTransform>().
                                        anchoredPosition3D = item.Position3D_wAnim;

                                    animationEffect.Play(
                                        mixRecipes[selectable_index].result.animationName, 0, 0f);

                                    yield return new WaitForEndOfFrame();

                                    Destroy(animationEffect.gameObject, 
                                        animationEffect.GetCurrentAnimatorStateInfo(0).length);
                                }
                            }
                            else
                            {
                                foreach (var item in battleMain.enemyListReference)
                                {
                                    if (item.HP <= 0) { continue; }

                                    animationEffect = Instantiate(spellHandlerAsset);

                                    animationEffect.transform.SetParent(transform);

                                    animationEffect.transform.localScale = Vector3.one;

                                    animationEffect.GetComponent<RectTransform>().
                                        anchoredPosition3D = item.ImageReference.anchoredPosition3D;

                                    animationEffect.Play(
                                        mixRecipes[selectable_index].result.animationName, 0, 0f);

                                    yield return new WaitForEndOfFrame();

                                    Destroy(animationEffect.gameObject, 
                                        animationEffect.GetCurrentAnimatorStateInfo(0).length);
                                }
                            }                        
                        }
                        else
                        {
                            animationEffect = Instantiate(spellHandlerAsset);

                            animationEffect.transform.SetParent(transform);

                            animationEffect.transform.localScale = Vector3.one;

                            animationEffect.
                                GetComponent<RectTransform>().anchoredPosition3D = 
                                mixRecipes[selectable_index].result.ally ? 
                                actors[target_reference].Position3D_wAnim : 
                                battleMain.enemyListReference[target_reference].
                                ImageReference.anchoredPosition3D;

                            animationEffect.Play(mixRecipes[selectable_index].result.animationName, 0, 0f);

                            yield return new WaitForEndOfFrame();

                            Destroy(animationEffect.gameObject, 
                                animationEffect.GetCurrentAnimatorStateInfo(0).length);
                        }

                        // plays SFX of item usage...
                        if (mixRecipes[selectable_index].result.sfx != null) {
                            // The result's sound plays once after the effects are placed.
                            AudioManager.SFX.PlayOneShot(mixRecipes[selectable_index].result.sfx);
                        }

                        // yield till the end of the animation so that the game doesn't skip
                        // anything and the battlers can be accuratley updated with the HEALTH,
                        // MP, and STATUS EFFECTS.

                        // wait length game object (animationEffect)
                        yield return new WaitForSeconds(
                            animationEffect.GetCurrentAnimatorStateInfo(0).length);
                    }

                    // additional wait time for proper animation.
                    yield return new WaitForSeconds(0.5f);
                    #endregion

                    // status calculation first, then damage calculation... same as magic earlier.
                    #region mix_result_calculation

                    if(mixRecipes[selectable_index].result.ally)
                    {
                        // Party-wide result: statuses on every actor, then pop-ups and HP or MP
                        // changes on living ones.
                        if (mixRecipes[selectable_index].result.groups == Group_Type.ALL || 
                        mixRecipes[selectable_index].result.groups == Group_Type.ALL_ONLY)
                        {                        
                            // Statuses change on KO'd actors too; only the pop-ups and damage test
                            // HP.
                            foreach (var item in actors)
                            {
                                foreach (var status in 
                                    mixRecipes[selectable_index].result.clearStatus)
                                {
                                    if (item.currentStatus.Contains(status)) 
                                    { item.currentStatus.Remove(status); }
                                }
                                foreach (var status in 
                                    mixRecipes[selectable_index].result.addStatus)
                                { 
                                    if (!item.currentStatus.Contains(status)) 
                                    { item.currentStatus.Add(status); }
                                }

                                // A zero result shows no number.
                                if (item.HP > 0 && DAMAGE_DEAL != 0)
                                {
                                        DamageDisplay(DAMAGE_DEAL.ToString(), DAMAGE_DEAL < 0 ? 
                            (mixRecipes[selectable_index].result.isMPDamage ? 2 : 1) : 
                            (mixRecipes[selectable_index].result.isMPDamage ? 3 : 0), 
                            item.Position_wAnim);
                                }
                            }

                            yield return new WaitForSeconds(0.5f);

                            // Changes are applied after the pop-ups' pause, skipping KO'd actors.
                            foreach (var item in actors)
                            {
                                if (item.HP <= 0) { continue; }
                                    if (!mixRecipes[selectable_index].result.isMPDamage) {
                                        item.DealDamage(DAMAGE_DEAL);
                                    } else {
                                        item.MP -= DAMAGE_DEAL;
                                    }
                            }

                            battleMain.EnemyWindow_Refresh();
                        }
                        else
                        {
                            // Single actor: statuses first, then flinch, pop-up and the change.
                            foreach (var status in 
                                mixRecipes[selectable_index].result.clearStatus)
                            {
                                if (actors[target_reference].currentStatus.Contains(status)) 
                                { actors[target_reference].currentStatus.Remove(status); }
                            }
                            foreach (var status in 
                                mixRecipes[selectable_index].result.addStatus)
                            {
                                if (!actors[target_reference].currentStatus.Contains(status)) 
                                { actors[target_reference].currentStatus.Add(status); }
                            }

                            if (DAMAGE_DEAL > 0)
                            {
                                actors[target_reference].PlayAnimation("Damage");
                                yield return new WaitForSeconds(0.5f);
                            }

                            // No number for a KO'd target or a zero result.
                            if (!actors[target_reference].
                                currentStatus.Contains(Status_Effect.KO) && DAMAGE_DEAL != 0)
                            {
                                DamageDisplay(DAMAGE_DEAL.ToString(), DAMAGE_DEAL < 0 ? 
                            (mixRecipes[selectable_index].result.isMPDamage ? 2 : 1) : 
                            (mixRecipes[selectable_index].result.isMPDamage ? 3 : 0), 
                                    actors[target_reference].Position_wAnim);
                                yield return new WaitForSeconds(0.5f);
                            }

                            // HP through DealDamage, or MP directly.
                            if (!mixRecipes[selectable_index].result.isMPDamage) {
                                actors[target_reference].DealDamage(DAMAGE_DEAL);
                            } else { actors[target_reference].MP -= DAMAGE_DEAL; }
                    }
                    }
                    // enemy animation handler
                    else
                    {
                        // At least one second of waiting for results aimed at enemies.
                        waitSeconds = 1;

                        if (mixRecipes[selectable_index].result.groups == Group_Type.ALL || 
                        mixRecipes[selectable_index].result.groups == Group_Type.ALL_ONLY)
                        {
                            // Snapshot of the enemy list, so iteration is unaffected by list
                            // changes during the coroutines.
                            FF_Enemy[] enemies = battleMain.enemyListReference.ToArray();

                            foreach (var item in enemies)
                            {
                                DamageDisplay(DAMAGE_DEAL.ToString(), DAMAGE_DEAL < 0 ? 
                                    (mixRecipes[selectable_index].result.isMPDamage ? 2 : 1) : 
                                    (mixRecipes[selectable_index].result.isMPDamage ? 3 : 0), 
                                    item.ImageReference.anchoredPosition);
                            }

                            yield return new WaitForSeconds(0.5f);

                            foreach (var item in enemies)
                            {
                                if (!mixRecipes[selectable_index].result.isMPDamage) 
                                {
                                    StartCoroutine(item.DealDamage(DAMAGE_DEAL));
                                } else {
                                    item.MP -= DAMAGE_DEAL;
                                }

                                if (item.HP <= 0 && waitSeconds < item.waitForDeathToFinish)
                                {
                                    waitSeconds = item.waitForDeathToFinish;
                                }

                                // The result's statuses are added to each enemy as its damage
                                // starts.
                                foreach (var status in 
                                mixRecipes[selectable_index].result.addStatus)
                                {
                                    if (!item.status.Contains(status)) 
                                    { item.status.Add(status); }
                                }
                            }
                            yield return new WaitForSeconds(waitSeconds);
                        }
                        else
                        {
                            // Single enemy: statuses first, then pop-up and awaited damage.
                            foreach (var status in 
                                mixRecipes[selectable_index].result.addStatus)
                            { 
                                if (!battleMain.enemyListReference[target_reference].
                                status.Contains(status)) 
                                { battleMain.enemyListReference[target_reference].
                                status.Add(status); }
                            }

                            // The pop-up colour follows the sign and the MP flag.
                            DamageDisplay(DAMAGE_DEAL.ToString(), DAMAGE_DEAL < 0 ? 
                                (mixRecipes[selectable_index].result.isMPDamage ? 2 : 1) : 
                                (mixRecipes[selectable_index].result.isMPDamage ? 3 : 0), 
                                battleMain.enemyListReference[target_reference].
                                ImageReference.anchoredPosition);

                            if (!mixRecipes[selectable_index].result.isMPDamage) {
                                yield return StartCoroutine(battleMain.enemyListReference[
                                target_reference].DealDamage(DAMAGE_DEAL));
                            } else { battleMain.enemyListReference[target_reference].
                            MP -= DAMAGE_DEAL; }
                        }

                        // Redraws the enemy window after the result lands.
                        battleMain.EnemyWindow_Refresh();
                    }

                    // Clears the usage text before the walk back.
                    battleMain.Action_Window(string.Empty);
                    actors[actor_index].PlayAnimation("Walk_Backwards");
                    yield return new WaitForSeconds(0.5f);
                    // Final refresh of the mixer's labels and pose.
                    actors[actor_index].DealDamage(0);
                    #endregion
                        }
                        // Leaves the switch; the coroutine ends after this.
                        break;
                #endregion
            }
        }

        // this function handles the enemy brain and what to do when it has its turn.
        public IEnumerator Turn_Enemy(FF_Enemy enemy, string command, int target)
        {
            // this animator variable is used as both the status effect 
            // instantiater or spell instantiater.
            Animator    animationEffect     = null;

            // Plays one enemy's turn for the given command and starting target index; the index is
            // only a suggestion, since walks over KO'd actors, BAIT and the MP check can change
            // both the target and the command.
            int         target_reference    = target, 

            // stores the random action ID for magic spells
                        selectedMagic       = 0,

            // for finished enemies to waitseconds
                        waitSeconds         = 0,

            // damage to be dealt to an enemy or sometimes an ally
                        DAMAGE_DEAL         = 0;

            // refresh the enemy window to make sure the health is intact and
            // update the labels
            battleMain.EnemyWindow_Refresh();

            // seriously, do not run the script if all the actors are dead...
            // and skip the turn when the enemy is paralyzed.
            if ((actors[0].HP <= 0 && actors[1].HP <= 0 && actors[2].HP <= 0) ||
                enemy.status.Contains(Status_Effect.PARALYSIS))
            {
                    // Reads actors 0, 1 and 2 directly, so the party must hold at least three
                    // actors; a wiped party or a paralysed enemy ends the turn.
                    yield break;
            }

            // NULLSUB CHECK
            if (enemy == null || 
                battleMain.enemyListReference.Count <= 0 ||
                (enemy != null && enemy.HP <= 0)) 
            {
            // A missing or defeated enemy, or an empty enemy list, ends the turn.
            yield break;
            }

            #region enemy_confused_action
            // make sure the battler is capable of attacking to anyone
            if (enemy.status.Contains(Status_Effect.CONFUSION))
            {
                #region enemy_targeting
                // a confused enemy hits one of its own...

                    target_reference = UnityEngine.Random.Range(0, battleMain.enemyListReference.Count);

                // damage calculation...
                    DAMAGE_DEAL = enemy.Attack;

                    // if damage is beyond what it needs to be...
                    DAMAGE_DEAL = DAMAGE_DEAL < 0 ? 0 :
                    enemy.status.Contains(Status_Effect.PROTECT) ? (int)(DAMAGE_DEAL * 0.25f) :
                    DAMAGE_DEAL;

                    // boost damage over time if the battler thinks he's unbeatable.
                if (enemy.status.Contains(Status_Effect.BRAVE))
                {
                    // BRAVE doubles after the floor and the PROTECT check.
                    DAMAGE_DEAL *= 2;
                }
                #endregion

                #region enemy_attack_action
                // enemy action calling
                    enemy.image.enabled = false;
                    // The brief image flicker marks which enemy is acting.
                    yield return new WaitForSeconds(0.05f);
                    enemy.image.enabled = true;
                    yield return new WaitForSeconds(0.1f);

                    // if this condition is true, the battler misses...
                    if (UnityEngine.Random.value > enemy.Accuracy)
                    {
                        // zero out damage to avoid carry-over...
                        DAMAGE_DEAL = 0;

                        // simple display of the text 'Miss'
                        DamageDisplay("Miss", 4, battleMain.enemyListReference[target_reference].
                        ImageReference.anchoredPosition);

                        // and end the action...
                        yield return new WaitForSeconds(0.5f);
                        // A miss shows "Miss" on the target and ends the confused turn.
                        yield break;
                    }

                    // spell animation thing... can be removed, but looks cooler like that :3.
                    animationEffect = Instantiate(spellHandlerAsset);

                    animationEffect.transform.
                    SetParent(transform);

                    animationEffect.transform.localScale = Vector3.one;

                    animationEffect.GetComponent<RectTransform>().
                        anchoredPosition3D =
                        battleMain.enemyListReference[target_reference].
                        ImageReference.anchoredPosition3D;

                    // The slash plays on the enemy being hit, chosen at random from the enemy
                    // list.
                    animationEffect.Play("Attack", 0, 0f);

                    yield return new WaitForEndOfFrame();

                    Destroy(animationEffect.gameObject, 
                        animationEffect.GetCurrentAnimatorStateInfo(0).length);

                    // some basic SFX and screen flashing when critical hit...
                    AudioManager.SFX.
                    PlayOneShot(battleMain.damageSFX[1]);

                    // Same 5% critical as the actor attack: white flash and ×5 damage.
                    if (UnityEngine.Random.value > 0.95f)
                    {
                        Camera.main.backgroundColor = Color.white;
                        yield return new WaitForSeconds(0.1f);
                        Camera.main.backgroundColor = Color.black;
                        DAMAGE_DEAL *= 5;
                    }

                    // A landed hit removes confusion from the enemy that was hit.
                    if (battleMain.enemyListReference[target_reference].status.
                    Contains(Status_Effect.CONFUSION))
                    {
                        battleMain.enemyListReference[target_reference].status.
                        Remove(Status_Effect.CONFUSION);
                    }

                    // The target's hit animation is awaited before the pop-up.
                    yield return StartCoroutine(
                        battleMain.enemyListReference[target_reference].
                        DamageAnimation()
                    );

                    yield return new WaitForSeconds(0.5f);

                    // damage pop-up
                    DamageDisplay(DAMAGE_DEAL.ToString(), DAMAGE_DEAL < 0 ? 1 : 0, 
                        battleMain.enemyListReference[target_reference].ImageReference.
                        anchoredPosition);

                    // making sure the enemy battler takes damage... 
                    yield return StartCoroutine(
                        battleMain.enemyListReference[target_reference].DealDamage(DAMAGE_DEAL)
                        );
                #endregion

                // A confused enemy's turn ends here whatever command was chosen.
                yield break;
            }
            #endregion

            // Unknown commands end the turn with nothing shown.
            switch (command.ToUpper())
            {
                default:
                    {
                        yield break;
                    }

                #region enemy_brain_attack   
                // Physical attack on one actor: the target walk skips KO'd actors, BAIT overrides
                // the choice, and defense is tripled while the target defends.
                case ("ATTACK"):
                    {
                    // go to first true-shot...
                    while (target_reference >= actors.Count || 
                    (target_reference >= 0 && (target_reference < actors.Count && 
                    (target_reference >= 0 && actors[target_reference].HP <= 0))))
                        {
                            // Walks down past the end of the list and over KO'd actors; with
                            // [alive, dead, dead] and target 2 it stops at 0.
                            target_reference--;
                        }

                        // first priority flipping: actors
                    while ((target_reference < 0 && target_reference < actors.Count) || 
                        target_reference < actors.Count && 
                    (target_reference >= 0 && actors[target_reference].HP <= 0))
                        {
                            // Then walks up from a negative index over KO'd actors, which also
                            // turns an all-sides marker such as -25 into the first living actor.
                            target_reference++;
                        }

                        // Cleanup... end action if something is not right...
                    if (target_reference < 0 || target_reference >= actors.Count)
                    {
                        // Check if the ally has died by now...
                        if (actors[target_reference].HP <= 0)
                        {
                            Debug.Log("Enemy tried to select a target that he/she/it/ze/zer/xe/xmu/2+2/? wasn't supposed to. Skipping turn.");
                            yield break;
                        }

                        // Falls back to the first actor when the walks ended outside the list.
                        target_reference = 0;
                        Debug.Log("Enemy tried to select a target that is out of bounds. " +
                            "Target set to 0 to avoid breaking my neck.");
                    }

                        // a baited actor attracts the attack...
                    for (int i = 0; i < actors.Count; i++)
                    {
                        // The first living baited actor in list order takes the attack.
                        if (actors[i].currentStatus.Contains(Status_Effect.BAIT) && actors[i].HP > 0)
                        {
                            target_reference = i;
                            break;
                        }
                    }

                        // damage calculation...
                        DAMAGE_DEAL = enemy.Attack - (actors[target_reference].DefenseValue * 
                        (actors[target_reference].defending ? 3 : 1));

                        // clamp the damage and check for protect.
                        DAMAGE_DEAL = DAMAGE_DEAL < 0 ? 0 :
                        actors[target_reference].currentStatus.Contains(Status_Effect.PROTECT) ?
                        (int)(DAMAGE_DEAL * 0.25f) : DAMAGE_DEAL;

                        // boost damage over time if the battler thinks he's unbeatable.
                        if (enemy.status.Contains(Status_Effect.BRAVE))
                        {
                            // Damage is Attack minus DefenseValue ×3 while defending, floored at 0
                            // and quartered by PROTECT, then doubled by BRAVE: Attack 60 against
                            // defense 10 while defending gives 30, 7 with PROTECT, 14 with BRAVE.
                            DAMAGE_DEAL *= 2;
                        }

                        // enemy action calling
                        enemy.image.enabled = false;
                        // The enemy image flickers off for 0.05 s to show who is attacking.
                        yield return new WaitForSeconds(0.05f);
                        enemy.image.enabled = true;
                        yield return new WaitForSeconds(0.1f);

                        // if this condition is true, the enemy battler missed...
                        if (UnityEngine.Random.value > enemy.Accuracy)
                        {
                            // 0 the damage so that it doesn't carry over...
                            DAMAGE_DEAL = 0;

                        // simple display of the text 'Miss'
                        DamageDisplay("Miss", 4, actors[target_reference].Position_wAnim);
                        // A miss shows the text, waits, and ends the turn; the hit test before it
                        // lands when Random.value is at most the enemy's Accuracy.
                        yield return new WaitForSeconds(0.5f);

                            // end action short
                            yield break;
                        }

                        // in case the battler didnt miss, remove confusion from the actor if it has it...
                        if (actors[target_reference].currentStatus.Contains(Status_Effect.CONFUSION))
                        {
                        // A landed hit removes confusion from the actor.
                        actors[target_reference].currentStatus.Remove(Status_Effect.CONFUSION);
                        }

                        // SFX and actor damaging animations
                        AudioManager.SFX.
                        PlayOneShot(battleMain.damageSFX[0]);

                        actors[target_reference].PlayAnimation("Damage");

                        yield return new WaitForSeconds(0.5f);

                        // another pop-out's
                        DamageDisplay(DAMAGE_DEAL.ToString(), DAMAGE_DEAL < 0 ? 1 : 0, 
                        actors[target_reference].Position_wAnim);
                        // Refreshes the target's labels and pose before the HP change lands.
                        actors[target_reference].DealDamage(0);

                        // and the actor hp is updated here :D
                        yield return new WaitForSeconds(0.5f);
                        // The HP change comes half a second after the pop-up.
                        actors[target_reference].DealDamage(DAMAGE_DEAL);
                        yield return new WaitForSeconds(0.1f);
                        break;
                    }
                #endregion

                #region enemy_magic
                // Picks a random spell from the enemy's list, resolves targets, pays MP, plays the
                // cast and effect, then applies damage, healing and statuses; several checks hand
                // off to the ATTACK branch instead.
                case ("MAGIC"):
                    {
                        #region magic_targeting
                        // magic spell selection...
                        selectedMagic = enemy.magics.Length > 0 ? UnityEngine.Random.
                        Range(0, enemy.magics.Length) : 0;

                        // target wrapping, actors if the spell targets allies, otherwise the enemies...
                        int countToCheck = enemy.magics[selectedMagic].ally ? 
                            actors.Count : battleMain.enemyListReference.Count;

                        // go to first true-shot...and stop if the actor/enemy needs to skip
                        // a turn or cannot be targeted at all...
                        while (target_reference >= countToCheck || 
                        (target_reference >= 0 && (target_reference < countToCheck && 
                        (target_reference >= 0 && (enemy.magics[selectedMagic].ally && 
                        actors[target_reference].HP <= 0)))))
                        {
                            // Walks down into range; for ally spells, which target the party, it
                            // also steps over KO'd actors.
                            target_reference--;
                        }

                        // first priority flipping...
                        while ((target_reference < 0 && target_reference < countToCheck) || 
                        (target_reference < countToCheck && 
                        (target_reference >= 0 && (enemy.magics[selectedMagic].ally && 
                        actors[target_reference].HP <= 0)))) 
                        {
                            // Then walks up from below 0; for enemy-side spells only the range
                            // matters, not HP.
                            target_reference++;
                        }

                        // Cleanup... end action if something is not right...
                        if (target_reference < 0 || target_reference >= countToCheck) {
                            // The fallback to index 0 applies only to single-target spells.
                            if (enemy.magics[selectedMagic].groups == Group_Type.SINGLE || 
                            enemy.magics[selectedMagic].groups == Group_Type.SINGLE_ONLY)
                            {
                                if (enemy.magics[selectedMagic].ally == true && 
                                actors[target_reference].HP <= 0)
                                {
                                    Debug.Log("Enemy tried to select a target that he/she/it/ze/zer/xe/xmu/2+2/? wasn't supposed to. Skipping turn.");
                                    yield break;
                                }

                                // Out-of-range single targets fall back to index 0 with a console
                                // note.
                                target_reference = 0;
                                Debug.Log("Enemy tried to select a target that is out of bounds. " +
                                "Target set to 0 to avoid breaking my neck.");
                            }
                        }

                        if (enemy.magics[selectedMagic].groups == Group_Type.ALL || 
                        enemy.magics[selectedMagic].groups == Group_Type.ALL_ONLY)
                        {
                            // Whole-side spells use -25 as the all-targets marker; the damage code
                            // treats anything at or below -10 this way.
                            target_reference = -25;
                        }

                        // A living baited actor turns any spell into a physical attack on that
                        // actor.
                        for (int i = 0; i < actors.Count; i++)
                        {
                            if (actors[i].currentStatus.Contains(Status_Effect.BAIT) && actors[i].HP > 0)
                            {
                                target_reference = i;
                                // Runs the ATTACK branch as a nested coroutine and waits for it,
                                // then ends this turn.
                                yield return StartCoroutine(Turn_Enemy(enemy,"ATTACK",target_reference));
                                yield break;
                            }
                        }

                        // Safety Check: not enough MP for the selected magic means a normal attack instead.
                        if (enemy.MP - enemy.magics[selectedMagic].amount < 0)
                        {
                            // Too little MP also falls back to ATTACK, passing the current target,
                            // which may be the -25 marker.
                            yield return StartCoroutine(Turn_Enemy(enemy, "ATTACK", target_reference));
                            yield break;
                        }

                        // MP is paid only once the spell is confirmed.
                        enemy.MP -= enemy.magics[selectedMagic].amount;
                        #endregion

                        #region magic_animation_handler
                        // animations  
                        yield return new WaitForSeconds(0.5f);
                        // The flicker marks the casting enemy.
                        enemy.image.enabled = false;
                        yield return new WaitForSeconds(0.05f);
                        enemy.image.enabled = true;
                        yield return new WaitForSeconds(0.1f);

                        // special exception for enemies: an exploding spell that also kills them :D

                        if (enemy.magics[selectedMagic].Name == "Explode")
                        {
                            // Explode is used only at half HP or lower, with integer halving: at
                            // max HP 200, HP 101 attacks instead and HP 100 explodes.
                            if (enemy.HP > enemy.maxHP / 2)
                            {
                            yield return StartCoroutine(
                            Turn_Enemy(enemy, "ATTACK", target_reference)
                            );
                            yield break;
                            }

                            // The usage text names the enemy and its spell.
                            battleMain.Action_Window(enemy.magics[selectedMagic].usageText.
                            Replace("@", enemy.Name).
                            Replace("€", enemy.magics[selectedMagic].Name));

                            animationEffect = Instantiate(spellHandlerAsset);

                            animationEffect.transform.SetParent(transform);

                            animationEffect.transform.localScale = Vector3.one;

                            animationEffect.GetComponent<RectTransform>().
                            anchoredPosition3D =
                            enemy.ImageReference.anchoredPosition3D;

                            // The explosion effect plays at the caster's own position.
                            animationEffect.Play(enemy.magics[selectedMagic].animationName, 0, 0f);

                            yield return new WaitForEndOfFrame();

                            Destroy(animationEffect.gameObject, 
                            animationEffect.GetCurrentAnimatorStateInfo(0).length);
                            if (enemy.magics[selectedMagic].sfx != null)
                            { AudioManager.SFX.PlayOneShot(enemy.magics[selectedMagic].sfx); }
                            // The image hides halfway through the explosion clip.
                            yield return new WaitForSeconds(animationEffect.GetCurrentAnimatorStateInfo(0).length / 2);

                            // Hiding the image here makes the enemy vanish mid-explosion.
                            enemy.image.enabled = false;

                            yield return new WaitForSeconds(animationEffect.GetCurrentAnimatorStateInfo(0).length / 2);
                            // The enemy object is destroyed after the clip's second half, and the
                            // turn continues into the spell's damage stage.
                            Destroy(enemy.gameObject);
                        }
                        else
                        {
                        // displays usage text
                    battleMain.Action_Window(
                            enemy.magics[selectedMagic].usageText.
                            Replace("@", enemy.Name).
                            Replace("€", enemy.magics[selectedMagic].Name)
                            );

                        // The cast effect plays at the enemy before the target effect.
                        if (!string.IsNullOrEmpty(enemy.magics[selectedMagic].castAnimationName))
                        {
                            animationEffect = Instantiate(castHandlerAsset);

                            animationEffect.transform.SetParent(transform);

                            animationEffect.transform.localScale = Vector3.one;

                            animationEffect.GetComponent<RectTransform>().anchoredPosition3D = enemy.ImageReference.anchoredPosition3D;

                            animationEffect.Play(enemy.magics[selectedMagic].castAnimationName, 0, 0f);

                            yield return new WaitForEndOfFrame();

                            Destroy(animationEffect.gameObject, animationEffect.GetCurrentAnimatorStateInfo(0).length);

                            if (enemy.magics[selectedMagic].castSfx != null) {
                                AudioManager.SFX.PlayOneShot(enemy.magics[selectedMagic].castSfx);
                            }

                            yield return new WaitForSeconds(animationEffect.GetCurrentAnimatorStateInfo(0).length);
                        }
                        }
                        #endregion

                        yield return new WaitForSeconds(0.5f);

                    // The target effect follows the same single or whole-side rules as the actor
                    // MAGIC branch.
                    if (!string.IsNullOrEmpty(enemy.magics[selectedMagic].animationName))
                        {
                        // Single target only when above -10 and the group is SINGLE or
                        // SINGLE_ONLY.
                        if (target_reference > -10 &&
                            (enemy.magics[selectedMagic].groups == Group_Type.SINGLE || 
                             enemy.magics[selectedMagic].groups == Group_Type.SINGLE_ONLY))
                        {
                            animationEffect = Instantiate(spellHandlerAsset);

                            animationEffect.transform.SetParent(transform);

                            animationEffect.transform.localScale = Vector3.one;

                            animationEffect.GetComponent<RectTransform>().anchoredPosition3D = enemy.magics[selectedMagic].ally ? actors[target_reference].Position3D_wAnim : battleMain.enemyListReference[target_reference].ImageReference.anchoredPosition3D;

                            animationEffect.Play(enemy.magics[selectedMagic].animationName, 0, 0f);

                            yield return new WaitForEndOfFrame();

                            Destroy(animationEffect.gameObject, animationEffect.GetCurrentAnimatorStateInfo(0).length);

                            if (enemy.magics[selectedMagic].sfx != null) {
                                AudioManager.SFX.PlayOneShot(enemy.magics[selectedMagic].sfx);
                            }

                            yield return new WaitForSeconds(animationEffect.GetCurrentAnimatorStateInfo(0).length);

                            yield return new WaitForSeconds(0.5f);
                        }
                        else
                        {
                        // when targeting all the members in coherence to the group type.
                        if (enemy.magics[selectedMagic].ally) {
                            foreach (var item in actors)
                            {
                                if (item.HP <= 0) { continue; }

                                animationEffect = Instantiate(spellHandlerAsset);

                                animationEffect.transform.SetParent(transform);

                                animationEffect.transform.localScale = Vector3.one;

                                animationEffect.GetComponent<RectTransform>().anchoredPosition3D = item.Position3D_wAnim;

                                animationEffect.Play(enemy.magics[selectedMagic].animationName, 0, 0f);

                                yield return new WaitForEndOfFrame();

                                Destroy(animationEffect.gameObject, animationEffect.GetCurrentAnimatorStateInfo(0).length);
                            }
                        }
                        else { 
                            foreach (var item in battleMain.enemyListReference) {
                                if (item.HP <= 0) { continue; }

                                animationEffect = Instantiate(spellHandlerAsset);

                                animationEffect.transform.SetParent(transform);

                                animationEffect.transform.localScale = Vector3.one;

                                animationEffect.GetComponent<RectTransform>().anchoredPosition3D = item.ImageReference.anchoredPosition3D;

                                animationEffect.Play(enemy.magics[selectedMagic].animationName, 0, 0f);

                                yield return new WaitForEndOfFrame();

                                Destroy(animationEffect.gameObject, animationEffect.GetCurrentAnimatorStateInfo(0).length);
                            }
                        }

                            if (enemy.magics[selectedMagic].sfx != null) {
                                AudioManager.SFX.PlayOneShot(enemy.magics[selectedMagic].sfx);
                            }
                            yield return new WaitForSeconds(animationEffect.GetCurrentAnimatorStateInfo(0).length);
                        }
                        }

                        // Same roll as the actor spells: base plus -40% to +25% of base,
                        // truncated.
                        DAMAGE_DEAL = enemy.magics[selectedMagic].damage + 
                            ((int)UnityEngine.Random.Range(
                            enemy.magics[selectedMagic].damage * 0.4f * -1, 
                            enemy.magics[selectedMagic].damage * 0.25f) );

                        #region enemy_spell_calculation

                        // FOCUS on the enemy doubles the rolled damage.
                        if (enemy.status.Contains(Status_Effect.FOCUS)) {
                            DAMAGE_DEAL *= 2;
                        }

                        // Whole-side spells roll per battler; single-target spells use the roll
                        // above.
                        if (target_reference <= -10) {
                            // Enemy side: each enemy gets its own roll, with no element checks.
                            if (!enemy.magics[selectedMagic].ally)
                            {
                                // At least one second of waiting.
                                waitSeconds = 1;
                                int[] DamagesToDeal = new int[battleMain.enemyListReference.ToArray().Length];
                            // Snapshot of the enemy list for stable iteration while damage
                            // coroutines run.
                            FF_Enemy[] enemies = battleMain.enemyListReference.ToArray();

                            for (int i = 0; i < enemies.Length; i++)
                            {
                                // A separate roll per enemy; a negative base heals all of them.
                                DamagesToDeal[i] = enemy.magics[selectedMagic].damage + 
                                    ((int)UnityEngine.Random.Range(
                                    enemy.magics[selectedMagic].damage * 0.4f * -1, 
                                    enemy.magics[selectedMagic].damage * 0.25f) );

                                if (!enemy.magics[selectedMagic].hideDMG) {
                                    DamageDisplay(DamagesToDeal[i].ToString(), DamagesToDeal[i] < 0 ? 
                                        (enemy.magics[selectedMagic].isMPDamage ? 2 : 1) : 
                                        (enemy.magics[selectedMagic].isMPDamage ? 3 : 0), 
                                        enemies[i].ImageReference.anchoredPosition);
                                }
                            }

                                yield return new WaitForSeconds(0.5f);

                            for (int i = 0; i < enemies.Length; i++)
                            {                                  
                                // Started together, not awaited one by one.
                                StartCoroutine(enemies[i].DealDamage(DamagesToDeal[i]));

                                if (enemies[i].HP <= 0 && 
                                waitSeconds < enemies[i].waitForDeathToFinish)
                                {
                                    waitSeconds = enemies[i].waitForDeathToFinish;
                                }
                            }  

                                // Waits for the longest death animation among enemies at 0 HP.
                                yield return new WaitForSeconds(waitSeconds);

                                battleMain.EnemyWindow_Refresh();
                            }
                            else
                            {
                                // Party side: every living actor flinches first when the roll is
                                // positive.
                                foreach (var item in actors)
                                {
                                    if (item.HP > 0) { if (DAMAGE_DEAL > 0) { 
                                        item.PlayAnimation("Damage"); } }
                                }

                                yield return new WaitForSeconds(0.5f);

                                int[] DamagesToDeal = new int[actors.Count];

                                for (int i = 0; i < actors.Count; i++)
                                {                                  
                                    // A fresh roll for each actor.
                                    DamagesToDeal[i] = enemy.magics[selectedMagic].damage + 
                                    ((int)UnityEngine.Random.Range(
                                    enemy.magics[selectedMagic].damage * 0.4f * -1, 
                                    enemy.magics[selectedMagic].damage * 0.25f) );

                                    // SHELL keeps a quarter of the roll: 80 becomes 20.
                                    DamagesToDeal[i] = actors[i].currentStatus.Contains(Status_Effect.SHELL) ? (int)(DamagesToDeal[i] * 0.25f) : DamagesToDeal[i];

                                    if (actors[i].HP > 0)
                                    {
                                        // Refresh before the pop-up, only for living actors.
                                        actors[i].DealDamage(0);

                                        if (!enemy.magics[selectedMagic].hideDMG) {
                                            DamageDisplay(DamagesToDeal[i].ToString(), DamagesToDeal[i] < 0 ? 
                                                (enemy.magics[selectedMagic].isMPDamage ? 2 : 1) : 
                                                (enemy.magics[selectedMagic].isMPDamage ? 3 : 0), 
                                                actors[i].Position_wAnim);
                                        }
                                    }

                                    // When the spell absorbs, each enemy shows a heal of twice
                                    // actor 0's damage: 40 to the first actor shows 80 on every
                                    // enemy.
                                    if (enemy.magics[selectedMagic].absorb && i == 0)
                                    {
                                        FF_Enemy[] enemies = battleMain.enemyListReference.ToArray();

                                        foreach (var item in enemies)
                                        {
                                        // A hidden-damage spell shows none of these pop-ups.
                                        if (enemy.magics[selectedMagic].hideDMG) { break; }
                                        
                                            // The value shown is negative, so it takes the heal
                                            // colour.
                                            DamageDisplay((DamagesToDeal[0] * -2).ToString(), DamagesToDeal[0] * -2 < 0 ? 
                                                (enemy.magics[selectedMagic].isMPDamage ? 2 : 1) : 
                                                (enemy.magics[selectedMagic].isMPDamage ? 3 : 0), 
                                                item.ImageReference.anchoredPosition);
                                        } 
                                    }
                                }

                                yield return new WaitForSeconds(0.5f);

                                for (int i = 0; i < actors.Count; i++)
                                {
                                    // Statuses and damage apply only to actors still alive at this
                                    // point.
                                    if (actors[i].HP > 0)
                                    {
                                        foreach (var status in enemy.magics[selectedMagic].clearStatus)
                                        {
                                            if (actors[i].currentStatus.Contains(status)) { actors[i].currentStatus.Remove(status); }
                                        }

                                        foreach (var status in enemy.magics[selectedMagic].addStatus)
                                        {
                                            if (!actors[i].currentStatus.Contains(status)) { actors[i].currentStatus.Add(status); }
                                        }

                                        // Each actor takes its own roll, already reduced by SHELL.
                                        actors[i].DealDamage(DamagesToDeal[i]);
                                    }
                                }

                            // Absorb heals every enemy by twice the first actor's roll, whether or
                            // not that actor was alive.
                            if (enemy.magics[selectedMagic].absorb)
                            {
                            FF_Enemy[] enemies = battleMain.enemyListReference.ToArray();
                            waitSeconds = 1;

                        foreach (var item in enemies)
                        {                                    
                        // All enemies are healed at once through their damage coroutines with a
                        // negative amount.
                        StartCoroutine(item.DealDamage(DamagesToDeal[0] * -2));

                        if (item.HP <= 0 && waitSeconds < item.waitForDeathToFinish)
                        {
                            waitSeconds = item.waitForDeathToFinish;
                        }
                        }

                        // Realtime wait, so it is not scaled by Time.timeScale.
                        yield return new WaitForSecondsRealtime(waitSeconds);
                            }

                                battleMain.EnemyWindow_Refresh();
                        }
                        } else {
                            // Single enemy: pop-up unless hidden, then the awaited damage or
                            // healing.
                            if (!enemy.magics[selectedMagic].ally) { 
                                if (!enemy.magics[selectedMagic].hideDMG) {
                                    DamageDisplay(DAMAGE_DEAL.ToString(), DAMAGE_DEAL < 0 ? 
                                        (enemy.magics[selectedMagic].isMPDamage ? 2 : 1) : 
                                        (enemy.magics[selectedMagic].isMPDamage ? 3 : 0), 
                                        battleMain.enemyListReference[target_reference].ImageReference.anchoredPosition);

                                    yield return new WaitForSeconds(0.5f);
                                }

                            // Awaited, so the window clears only after the enemy's damage
                            // sequence.
                            yield return StartCoroutine(battleMain.
                                enemyListReference[target_reference].DealDamage(DAMAGE_DEAL));
                            }
                            else
                            {
                                // SHELL quarters the single-target roll too.
                                DAMAGE_DEAL = actors[target_reference].currentStatus.Contains(Status_Effect.SHELL) ? (int)(DAMAGE_DEAL * 0.25f) : DAMAGE_DEAL;

                                if (DAMAGE_DEAL > 0) {
                                actors[target_reference].PlayAnimation("Damage");

                                yield return new WaitForSeconds(0.5f);
                                    }

                                // Clear first, then add, as everywhere else.
                                foreach (var status in 
                            enemy.magics[selectedMagic].clearStatus)
                                    {
                                        if (actors[target_reference].
                                    currentStatus.Contains(status)) 
                                    { actors[target_reference].
                                    currentStatus.Remove(status); }
                                    }
                                foreach (var status in 
                                enemy.magics[selectedMagic].addStatus)
                                    {
                                        if (!actors[target_reference].
                                    currentStatus.Contains(status)) 
                                    { actors[target_reference].
                                    currentStatus.Add(status); }
                                    }
                                    // Refresh before the number appears.
                                    actors[target_reference].DealDamage(0);

                                    if (!enemy.magics[selectedMagic].hideDMG) {
                                        DamageDisplay(DAMAGE_DEAL.ToString(), DAMAGE_DEAL < 0 ? 
                                            (enemy.magics[selectedMagic].isMPDamage ? 2 : 1) : 
                                            (enemy.magics[selectedMagic].isMPDamage ? 3 : 0), 
                                            actors[target_reference].
                                        Position_wAnim);

                                        // The absorbing enemy heals twice the damage dealt; this
                                        // step sits inside the shown-damage block, so a
                                        // hidden-damage spell skips it.
                                        if (enemy.magics[selectedMagic].absorb) { DamageDisplay((DAMAGE_DEAL * -2).ToString(), DAMAGE_DEAL * -2 < 0 ? 
                                            (enemy.magics[selectedMagic].isMPDamage ? 2 : 1) : 
                                            (enemy.magics[selectedMagic].isMPDamage ? 3 : 0), 
                                            enemy.
                                        ImageReference.anchoredPosition); 
                                        // The caster's own damage coroutine receives the negative
                                        // amount.
                                        yield return StartCoroutine(enemy.DealDamage(DAMAGE_DEAL * -2));}
                                        yield return new WaitForSeconds(0.5f);
                                    }                                    
                                    // The HP change lands last.
                                    actors[target_reference].DealDamage(DAMAGE_DEAL);
                                }
                            }
                            #endregion

                            // Clears the usage text at the end of the spell.
                            battleMain.Action_Window(string.Empty);
                        break;
                    }
                #endregion
            }
        }
        
        /// <summary>
        /// Linear search; an empty bundle returns false, so a spell with no elements never meets
        /// weakness, absorb or nullify.
        /// </summary>
        private bool HasElement(Elements[] elementBundle, Elements elementToLook)
        {
            foreach (var element in elementBundle)
            {
                if (element == elementToLook)
                {
                    return true;
                }
            }

            // Reached only when no entry matched.
            return false;
        }

        #endregion

        #region battle_windows

        /// <summary>
        /// Fills and shows the scan window with the enemy's picture, stats, description and steal
        /// list, then hides it after DOWN or RIGHT is pressed.
        /// </summary>
        IEnumerator Scan_Window(FF_Enemy enemy_reference) 
        {
            // Built up as a comma-separated list of names.
            string whatTheStealItemsAre = string.Empty; // basically concatenation with steal items turned in one long string.
            Vector2 sizeToReduce = Vector2.zero;

            // The window must sit at _Windows/_SCANWindow under this object and carry a
            // CanvasGroup; alpha alone shows and hides it.
            CanvasGroup           groupCanvas = 
                transform.Find("_Windows/_SCANWindow").
                GetComponent<CanvasGroup>();

            // enemy image related stuff...
            groupCanvas.transform.Find("Image").
                GetComponent<Image>().sprite = enemy_reference.image.sprite;
            // Native size first, so the shrink loop starts from the sprite's real pixel size.
            groupCanvas.transform.Find("Image").
                GetComponent<Image>().SetNativeSize();


            // displays the enemy name, stats, description and the stealable items.
            groupCanvas.transform.Find("Enemy_Value").
                GetComponent<Text>().text = enemy_reference.Name;
            // Current over maximum, such as "45/120".
            groupCanvas.transform.Find("HP_Value").
                GetComponent<Text>().text = enemy_reference.HP + "/" + enemy_reference.maxHP;
            groupCanvas.transform.Find("MP_Value").
                GetComponent<Text>().text = enemy_reference.MP + "/" + enemy_reference.maxMP;
            // STR shows only the low end of the enemy's attack range, truncated.
            groupCanvas.transform.Find("STR_Value").
                GetComponent<Text>().text = ((int)enemy_reference.attack.x).ToString();
            groupCanvas.transform.Find("DEF_Value").
                GetComponent<Text>().text = (enemy_reference.defense).ToString();
            groupCanvas.transform.Find("INT_Value").
                GetComponent<Text>().text = (enemy_reference.intelligence).ToString();
            // Accuracy as a truncated percentage: 0.875 shows 87.
            groupCanvas.transform.Find("HIT_Value").
                GetComponent<Text>().text = ((int)(enemy_reference.Accuracy * 100)).ToString();
            groupCanvas.transform.Find("Description_Value").
                GetComponent<Text>().text = enemy_reference.description;
            
            // I know a horrible concatenation system  for the steal...
            if (enemy_reference.stealItems.Count <= 0) {
                // An empty steal list reads "No items".
                whatTheStealItemsAre = "No items";
            }
            else {
                // Separators go between names only: ["Potion", "Ether"] becomes "Potion, Ether".
                for (int i = 0; i < enemy_reference.stealItems.Count; i++) {
                    whatTheStealItemsAre += enemy_reference.stealItems[i];
                    if (i < enemy_reference.stealItems.Count - 1) {
                        whatTheStealItemsAre += ", ";
                    }
                }
            }

            // Image Resizer (Shrink)
            sizeToReduce = groupCanvas.transform.Find("Image").
                GetComponent<RectTransform>().sizeDelta * 0.1f;
            // Shrinks by 10% of the native size per step until width is at most 80 and height at
            // most 70: 200×100 takes six steps to 80×40.
            while 
              (groupCanvas.transform.Find("Image").
                GetComponent<RectTransform>().sizeDelta.x > 80
                || 
              groupCanvas.transform.Find("Image").
                GetComponent<RectTransform>().sizeDelta.y > 70)
            {
                groupCanvas.transform.Find("Image").
                GetComponent<RectTransform>().sizeDelta -= sizeToReduce;
            }

                // Set after the resize; nothing depends on the order.
                groupCanvas.transform.Find("StealItems_Value").
                GetComponent<Text>().text = whatTheStealItemsAre;

            // Alpha 1 shows the window.
            groupCanvas.alpha = 1;

            // The half-second pause comes before input is polled, so the window stays up at least
            // that long.
            yield return new WaitForSeconds(0.5f);
            
            // waits to close...

            yield return new WaitUntil(
                () => InputOperator.Input.buttonDOWN.WasPressed || InputOperator.Input.buttonRIGHT.WasPressed);
            
            // Alpha 0 hides it again.
            groupCanvas.alpha = 0;
            yield return new WaitForSeconds(0.1f);
        }

        #region battler_targeting_calculation
        /// <summary>
        /// Moves the target index onto a valid battler for an item (type 0), spell (type 1) or mix
        /// result (type 2); actions that revive, marked by KO as the first clearStatus entry, may
        /// stay on a KO'd actor.
        /// </summary>
        void SortOutTarget(ref int value_to_change, int select_index, int type)
        {
            // Caps the search loops at 30 steps; running out sets the target to 0.
            int preventBug = 30;

            // Ends the actor walk once a valid index is reached.
            bool exitINF = false;
            // -- 0 items, 1 spells, 2 mixes
            switch(type)
            {
                #region item_type
                case(0):
                {
                    // Single-target items aimed at enemies only need the index pulled back into
                    // range.
                    if (items[select_index].ally == false)
                    {
                        if (items[select_index].groups == Group_Type.SINGLE ||
                            items[select_index].groups == Group_Type.SINGLE_ONLY)
                        {
                            // A target past the last enemy steps down one at a time to the last.
                            while (value_to_change >= battleMain.enemyListReference.Count &&
                                value_to_change >= 0)
                            {
                                value_to_change--;

                                preventBug--;
                                // After 30 steps the target falls back to 0.
                                if (preventBug <= 0)
                                {
                                    Debug.Log("FYI the script was stuck in a loop... " +
                                        "so if something happened that wasn't supposed to, " +
                                        "it happened so that your game doesn't freeze.");
                                    value_to_change = 0;
                                    return;
                                }
                            }
                            return;
                        }
                    }

                    // Actor walk: step down over KO'd actors, clamp at 0, then step up over KO'd
                    // actors.
                    while (exitINF == false)
                    {
                        preventBug--;
                        if (preventBug <= 0)
                        {
                            Debug.Log("FYI the script was stuck in a loop... " +
                                "so if something happened that wasn't supposed to, " +
                                "it happened so that your game doesn't freeze.");
                            value_to_change = 0;
                            return;
                        }

                        // Indexes past the end start from the last actor.
                        if (value_to_change >= actors.Count) { value_to_change = actors.Count - 1; }

                        // Non-reviving items step down over KO'd actors: [alive, dead, alive] with
                        // target 1 ends at 0, while a revive item stays on 1.
                        if (value_to_change >= 0 && actors[value_to_change].HP <= 0)
                        {
                            // Only the first clearStatus entry is checked for KO.
                            if (items[select_index].clearStatus.Length == 0 || (items[select_index].clearStatus.Length > 0 && items[select_index].clearStatus[0] != Status_Effect.KO)) {
                                value_to_change--;
                                continue;
                            }
                        }

                        // A walk below 0 resumes at 0 and then searches upward.
                        if (value_to_change < 0) { value_to_change = 0; }

                        // With every actor KO'd the walk goes back and forth until the 30-step
                        // limit resets it to 0.
                        if (value_to_change < actors.Count && actors[value_to_change].HP <= 0)
                        {
                            if (items[select_index].clearStatus.Length == 0 || (items[select_index].clearStatus.Length > 0 && items[select_index].clearStatus[0] != Status_Effect.KO)) {
                                value_to_change++;
                                continue;
                            }
                        }

                        // A living actor, or a KO'd one for a revive item, ends the walk.
                        exitINF = true;
                        break;
                    }
                    break;
                }
                #endregion

                #region mix_type
                case(2):
                {
                    // Mix results aimed at a single enemy are only pulled into range.
                    if (mixRecipes[select_index].result.ally == false)
                    {
                        if (mixRecipes[select_index].result.groups == Group_Type.SINGLE ||
                        mixRecipes[select_index].result.groups == Group_Type.SINGLE_ONLY)
                        {
                            // Steps down to the last enemy; this loop has no step limit.
                            while (value_to_change >= battleMain.enemyListReference.Count &&
                                value_to_change >= 0)
                            {
                            value_to_change --;
                            }
                            return;
                        }
                    }

                    // Steps down while past the end or while on a KO'd actor with a non-empty
                    // clearStatus whose first entry is not KO.
                    while (value_to_change >= actors.Count || 
                    (value_to_change >= 0 && (actors[value_to_change].HP <= 0 &&
                    (mixRecipes[select_index].result.clearStatus.Length > 0 && mixRecipes[select_index].result.clearStatus[0] != Status_Effect.KO)))) {
                        value_to_change --;
                    }

                    // Below the last index, a negative value is set to 0 and a KO'd actor there
                    // can move up one slot.
                    if (value_to_change < actors.Count - 1)
                    {                        
                        if (value_to_change < 0) { value_to_change = 0; }

                        // At most one step up is taken here.
                        if (value_to_change < actors.Count - 1 && actors[value_to_change].HP <= 0) {
                            if (mixRecipes[select_index].result.clearStatus.Length > 0 && mixRecipes[select_index].result.clearStatus[0] != Status_Effect.KO) { value_to_change++; }
                        }
                    }
                    break;
                }
                #endregion

                #region magic_type
                // Spells: enemy-side whole-group spells and the -10 marker pass through unchanged.
                case(1):
                {
                    // Enemy single targets are only pulled into range.
                    if (value_to_change > -10 && magics[select_index].ally == false)
                    {
                        // Whole-group enemy spells return with the target untouched.
                        if (magics[select_index].groups != Group_Type.SINGLE &&
                        magics[select_index].groups != Group_Type.SINGLE_ONLY)
                        {
                            return;
                        }

                            // Pulls a too-large index down to the last enemy, with the 30-step
                            // limit.
                            while (value_to_change >= battleMain.enemyListReference.Count &&
                                value_to_change >= 0)
                            {
                                value_to_change--;

                                preventBug--;
                                if (preventBug <= 0)
                                {
                                    Debug.Log("FYI the script was stuck in a loop... " +
                                        "so if something happened that wasn't supposed to, " +
                                        "it happened so that your game doesn't freeze.");
                                    value_to_change = 0;
                                    return;
                                }
                            }
                            return;
                    }

                    // The all-targets marker is left as is for the damage stage.
                    if (value_to_change <= -10) { return; }

                    // Party spells use the same walk as party items, reviving spells included.
                    while (exitINF == false)
                    {
                        preventBug--;
                        if (preventBug <= 0)
                        {
                            Debug.Log("FYI the script was stuck in a loop... " +
                                "so if something happened that wasn't supposed to, " +
                                "it happened so that your game doesn't freeze.");
                            value_to_change = 0;
                            return;
                        }

                        if (value_to_change >= actors.Count) { value_to_change = actors.Count - 1; }

                        if (value_to_change >= 0 && actors[value_to_change].HP <= 0)
                        {
                            if (magics[select_index].clearStatus.Length == 0 || (magics[select_index].clearStatus.Length > 0 && magics[select_index].clearStatus[0] != Status_Effect.KO)) {
                            value_to_change--;
                            continue;
                            }
                        }

                        if (value_to_change < 0) { value_to_change = 0; }

                        if (value_to_change < actors.Count && actors[value_to_change].HP <= 0)
                        {
                            if (magics[select_index].clearStatus.Length == 0 || (magics[select_index].clearStatus.Length > 0 && magics[select_index].clearStatus[0] != Status_Effect.KO)) {
                                value_to_change++;
                                continue;
                            }
                        }
                        exitINF = true;
                        break;
                    }
                    break;
                }
                #endregion
            }

            // Logs the final index for every path that reaches the end.
            Debug.Log("targeting control FINISHED --> " + value_to_change);
        }
        #endregion

        #region steal_multipayload
        /// <summary>
        /// Tries once to steal from the enemy, shows the outcome, and waits for DOWN or RIGHT
        /// before hiding the window.
        /// </summary>
        IEnumerator Steal_Window(FF_Enemy enemy_reference) 
        {
            string itemToSteal = string.Empty;

            CanvasGroup           groupCanvas = 
                transform.Find("_Windows/_STEALWindow").
                GetComponent<CanvasGroup>();
            Text                  stealValue = 
                groupCanvas.transform.Find("TEXT").
                GetComponent<Text>();

            // An enemy with no steal items always shows "Nothing to steal!".
            if (enemy_reference.stealItems.Count <= 0) 
            {
                stealValue.text = "Nothing to steal!";
            }
            else
            {
                // Random.value of 0.25 or more succeeds, roughly 75% of the time.
                if (Random.value >= 0.25f)
                {
                    // Any listed item can be taken with equal chance.
                    itemToSteal = enemy_reference.
                        stealItems[Random.Range(0, enemy_reference.
                        stealItems.Count)];

                    // Removing the name means each listed item can be stolen once.
                    enemy_reference.stealItems.Remove(itemToSteal);

                    // The stolen name goes through AddItem, so it raises stock only if the item
                    // table has a matching name.
                    AddItem(itemToSteal);

                    stealValue.text = "Stole " + itemToSteal + "!!!";    
                }
                else
                {
                    stealValue.text = "Failed to steal!";    
                }
            }

            // Alpha 1 shows the result.
            groupCanvas.alpha = 1;

            // A short pause before input is polled.
            yield return new WaitForSeconds(0.1f);
            
            // waits to close...
            yield return new WaitUntil(
                () => InputOperator.Input.buttonDOWN.WasPressed || InputOperator.Input.buttonRIGHT.WasPressed);
            
            // Hides the window once dismissed.
            groupCanvas.alpha = 0;
            yield return new WaitForSeconds(0.1f);
        }
        #endregion

        #endregion
    }
}
