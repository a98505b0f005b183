/*
 * Runs a turn-based battle minigame on a Unity UI canvas. BattleStart prepares the party rows, the
 * slot reels and the background, then starts FunctionTurns, which plays one round per run and
 * starts itself again for the next round. During a round, Update passes input to UI_Movement, a
 * menu state machine over UI_State. UI_Movement adds actor-turn coroutines from FF_Game.main to
 * queuedTurns and releases the waiting round through SetUIState(NONE), which clears waitForTurn.
 * When the enemy list empties, Victory_Window gives out EXP and spoils and runs the VictorySlots
 * roulette, whose outcome changes the next battle. VictorySlots also saves progress, and
 * Victory_Window then spawns the next enemy group.
 */
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using SaveNamespace;

namespace FinalFantasyMinigame
{
    public class FF_BattleSystem : MonoBehaviour
    {
        /// <summary>
        /// Assigned in BattleStart after the party rows, slot reels and background are set up, but
        /// before the opening wipe plays.
        /// </summary>
        public static FF_BattleSystem main;

        #region Variables
        /// <summary>
        /// Indexes backgrounds, stages and bossStages. VictorySlots increments it after a boss
        /// stage. A boss win while it is at backgrounds.Length - 1 plays the ending instead of the
        /// victory flow.
        /// </summary>
        public int chapter;
        /// <summary>
        /// Values 0 to 4 spawn a normal group from stages and 5 or more a boss group. VictorySlots
        /// adds one after every won battle and sets it back to 0 after a boss.
        /// </summary>
        public int battleStage;

        /// <summary>
        /// Command cursor index, read by UI_Movement as 0 Attack, 1 Magic, 2 Defend, 3 Item.
        /// RefreshCommands wraps it into 0..3.
        /// </summary>
        private int currentCommand;
        /// <summary>
        /// Grid slot 0..5 while a list window is browsed. On confirm it is overwritten with a
        /// database index (items, magics or mixRecipes), or -1 for a failed mix, and that value is
        /// what Turn_Actor receives.
        /// </summary>
        private int currentItem;
        /// <summary>
        /// Index into FF_Game.main.actors of the actor choosing a command. FunctionTurns moves it
        /// forward and the back button in UI_Movement moves it back.
        /// </summary>
        private int currentlyActiveActor;
        /// <summary>
        /// Index into enemies, or into actors when allies are targeted. It is set to -25 whenever a
        /// whole group is targeted, and that value is passed on to Turn_Actor unchanged.
        /// </summary>
        private int currentTarget;
        /// <summary>
        /// Scroll offset of the six-slot list, always changed in steps of two so that a whole row
        /// scrolls. List entry = currentItem + itemSkip.
        /// </summary>
        private int itemSkip;
        /// <summary>
        /// Summed by EnemyWindow_Refresh only while it is zero, so it holds the EXP of the group
        /// present at the first refresh. Victory_Window resets it after paying out.
        /// </summary>
        private int totalEXP;
        /// <summary>
        /// True when the chosen item or spell has group type SINGLE or ALL. This lets left and
        /// right switch between one target and the whole side.
        /// </summary>
        private bool canSwitchTargets;
        /// <summary>
        /// The three disable flags are set by slot outcomes 5, 9 and 13. Victory_Window clears them
        /// before the next roulette, so each one lasts for a single battle.
        /// </summary>
        private bool disableDefend;
        private bool disableItem;
        private bool disableMagic;
        /// <summary>
        /// Set by every SetUIState call and cleared only by SetUIState(NONE). FunctionTurns waits
        /// on it while the current actor picks a command.
        /// </summary>
        private bool waitForTurn;
        /// <summary>
        /// Once set, Update returns before any input is handled, so both fast-forward and menu
        /// navigation stop. It is set on game over and during the ending.
        /// </summary>
        private bool disableFastForward;

        [SerializeField]
        private RectTransform ENEMYGROUP_I_WANT_TO_TEST;
        [SerializeField]
        private BattleBackgrounds[] backgrounds;
        [SerializeField]
        private EnemyGroup_Level[] bossStages;
        [SerializeField]
        private EnemyGroup_Level[] stages;
        [SerializeField]
        private EnemyGroup_Level[] superbosses;
        [SerializeField]
        private Slot_State[] slots;

        /// <summary>
        /// Group type of the pending action. SINGLE and SINGLE_ONLY show one cursor and the other
        /// types show one cursor per target.
        /// </summary>
        private FF_Game.Group_Type TargetSelectionType;
        /// <summary>
        /// The cursor of whichever window is active. SetUIState swaps it to that window's own
        /// Cursor child.
        /// </summary>
        private Image cursor;
        [SerializeField]
        private List<string> inventory = new List<string>();

        #region UI Elements
        private UI_State UIState;
        [SerializeField]
        private Text[] selectableCommands = new Text[4];
        [SerializeField]
        private Text[] selectableItems = new Text[6];
        #endregion

        #region Temporary stuff
        /// <summary>
        /// Turn coroutines built while commands are chosen. Enemy turns are appended after the
        /// party's, and all of them run in order and are cleared once the round ends.
        /// </summary>
        private List<IEnumerator> queuedTurns = new List<IEnumerator>();
        /// <summary>
        /// Steal items rolled when a group spawns. Victory_Window adds them to the inventory and
        /// then empties the list.
        /// </summary>
        private List<string> victorySpoils = new List<string>();
        /// <summary>
        /// Cache of live enemies under ENEMY_GROUP, rebuilt by every EnemyWindow_Refresh. Target
        /// indexes refer to this list's order.
        /// </summary>
        private List<FF_Enemy> enemies = new List<FF_Enemy>();
        /// <summary>
        /// Command name handed to Turn_Actor. It is "Mix" while a mix is pending, which
        /// ReturnMixItems relies on.
        /// </summary>
        private string currentFunctionCommand = string.Empty;
        /// <summary>
        /// The two item names taken out of stock for a mix, kept so they can be given back if the
        /// mix is cancelled.
        /// </summary>
        private string[] mixItems = new string[2];
        #endregion

        /// <summary>
        /// Which menu UI_Movement is driving. NONE means no input is expected and the round may
        /// proceed.
        /// </summary>
        private enum UI_State
        {
            NONE,
            COMMANDS,
            ITEM,
            ABILITY,
            MIX1,
            MIX2,
            SELECT_ALLY,
            SELECT_ENEMY
        }

        [Serializable]
        private struct BattleBackgrounds
        {
            public Sprite spriteDay;
            public Sprite spriteNight;

            public string backgroundName;
        }

        [Serializable]
        private struct EnemyGroup_Level
        {
            public RectTransform[] enemyGroups;
            public string[] randomItems;
            public Resupply_Data[] supplyItems; 
        }

        [Serializable]
        private struct Slot_State
        {
            public Sprite spriteToReference;
            public string description;
        }

        [Serializable]
        private struct Resupply_Data
        {
            public string supplyItem;
            public int supplyAmount;
        }

        #region Sounds
        public AudioClip[] damageSFX = new AudioClip[2];
        #endregion
        #region Misc.
        /// <summary>
        /// Cursor clones made for group targeting. CleanUpCursors destroys them and empties the
        /// array.
        /// </summary>
        private Image[] cursor_extra = new Image[0];
        #endregion
        #endregion

        /// <summary>
        /// Coroutine that opens the battle. It fills the party rows, makes a black two-panel wipe,
        /// rolls the reels, picks the background, uncovers the screen over about one second of
        /// scaled time, spawns enemies and starts the first round.
        /// </summary>
        public IEnumerator BattleStart()
        {
            Transform partyRow = null;
            Image[] transitionsToBeMade = new Image[2];
            List<string> spellsThatHaveBeenLearned = new List<string>();
            float normalizedValue = 0;
            float currentTime = 0;

            #region Commence Actor grabbing
            // Always three rows. A row with no actor keeps its labels blank and its battler sprite
            // hidden.
            for (int i = 0; i < 3; i++)
            {
                partyRow = transform.Find("_Windows/_PARTYWindow/Char" + i);

                foreach (Text label in partyRow.GetComponentsInChildren<Text>())
                {
                    label.text = string.Empty;
                }

                if (FF_Game.main.actors.Count > i)
                {
                    // The spell list is collected here only so LearnMagic can be called with its
                    // ref parameter; BattleStart never shows it.
                    FF_Game.main.actors[i].LearnMagic(ref spellsThatHaveBeenLearned);
                    // Child order matters: labels 0, 1, 3 and 4 go to the actor, and child 2 is
                    // the fixed "/" separator between two values.
                    FF_Game.main.actors[i].AssingObjects(new Text[] { partyRow.GetChild(0).GetComponent<Text>(), partyRow.GetChild(1).GetComponent<Text>(), partyRow.GetChild(3).GetComponent<Text>(), partyRow.GetChild(4).GetComponent<Text>() }, transform.Find("char" + i + "/sprite").GetComponent<RawImage>());
                    partyRow.GetChild(2).GetComponent<Text>().text = "/";
                }
                else
                {
                    transform.Find("char" + i + "/sprite").GetComponent<RawImage>().enabled = false;
                }
            }
            #endregion

            #region Reset the Transitions
            // Two full-screen black panels with horizontal fill, anchored left (fillOrigin 0) and
            // right (fillOrigin 1). Emptying both fills opens the screen from both sides.
            for (int i = 0; i < 2; i++)
            {
                transitionsToBeMade[i] = new GameObject("Transition" + i, typeof(Image)).GetComponent<Image>();
                transitionsToBeMade[i].enabled = false;
                transitionsToBeMade[i].sprite = Sprite.Create(Texture2D.whiteTexture, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
                transitionsToBeMade[i].color = Color.black;
                transitionsToBeMade[i].type = Image.Type.Filled;
                transitionsToBeMade[i].fillMethod = Image.FillMethod.Horizontal;
                transitionsToBeMade[i].fillAmount = 1;
                transitionsToBeMade[i].fillOrigin = i;
                transitionsToBeMade[i].rectTransform.SetParent(transform);
                transitionsToBeMade[i].rectTransform.anchorMin = Vector2.zero;
                transitionsToBeMade[i].rectTransform.anchorMax = Vector2.one;
                transitionsToBeMade[i].rectTransform.sizeDelta = Vector2.zero;
                transitionsToBeMade[i].rectTransform.anchoredPosition3D = Vector3.zero;
                transitionsToBeMade[i].rectTransform.localScale = Vector3.one;
                transitionsToBeMade[i].enabled = true;
            }
            #endregion
            #region Setup the Slots
            Slots_Randomize();
            #endregion
            // Hours 7 through 18 use the day sprite; 19 through 6 use the night sprite.
            transform.Find("background").GetComponent<Image>().sprite = System.DateTime.Now.Hour < 19 && System.DateTime.Now.Hour > 6 ? backgrounds[chapter].spriteDay : backgrounds[chapter].spriteNight;
            GetComponent<CanvasGroup>().alpha = 1;
            main = this;

            // fillAmount runs from 1 down to 0 as currentTime passes 1. Time.deltaTime is scaled,
            // so holding fast-forward at timeScale 3 makes the wipe three times quicker.
            while (currentTime <= 1)
            {
                currentTime += Time.deltaTime;
                normalizedValue = currentTime;

                transitionsToBeMade[0].fillAmount = Mathf.Lerp(1, 0, normalizedValue);
                transitionsToBeMade[1].fillAmount = Mathf.Lerp(1, 0, normalizedValue);
                yield return null;
            }
            Destroy(transitionsToBeMade[0].gameObject);
            Destroy(transitionsToBeMade[1].gameObject);

            // The override group is normally null here, which makes CreateEnemies use the stage
            // tables.
            CreateEnemies(ENEMYGROUP_I_WANT_TO_TEST);
            StartCoroutine(FunctionTurns());
        }

        /// <summary>
        /// Destroys the group-target cursor clones. Every menu change goes through it so that stale
        /// clones do not stay on screen.
        /// </summary>
        private void CleanUpCursors()
        {
            if (cursor_extra.Length > 0)
            {
                foreach(Image image in cursor_extra)
                {
                    Destroy(image.gameObject);
                }
                cursor_extra = new Image[0];
            }
        }

        /// <summary>
        /// Lets other code place and show or hide the current cursor directly, in anchored
        /// coordinates.
        /// </summary>
        public void CursorForce(Vector2 pos, bool show)
        {
            cursor.rectTransform.anchoredPosition = pos;
            cursor.enabled = show;
        }

        /// <summary>
        /// Chooses the group (override first, then boss if battleStage &gt;= 5, else normal),
        /// starts matching music, swaps it into ENEMY_GROUP, and gives each enemy a 5% chance to
        /// add a steal item to victorySpoils.
        /// </summary>
        private void CreateEnemies(RectTransform specialEnemyGroup)
        {
            RectTransform enemyGroup = null;

            if (specialEnemyGroup != null)
            {
                enemyGroup = Instantiate(specialEnemyGroup);
                AudioManager.main.StartCoroutine(AudioManager.BGM_Play(FF_Game.main.finalBoss));
            }
            else if (battleStage >= 5)
            {
                enemyGroup = Instantiate(bossStages[chapter].enemyGroups[UnityEngine.Random.Range(0, bossStages[chapter].enemyGroups.Length)]);
                // Boss music becomes the final-boss track once chapter is at or past stages.Length
                // - 1.
                AudioManager.main.StartCoroutine(AudioManager.BGM_Play((chapter >= stages.Length - 1 ? FF_Game.main.finalBoss : FF_Game.main.bossMusic)));
            }
            else
            {
                enemyGroup = Instantiate(stages[chapter].enemyGroups[UnityEngine.Random.Range(0, stages[chapter].enemyGroups.Length)]);
                AudioManager.main.StartCoroutine(AudioManager.BGM_Play(FF_Game.main.battleMusic));
            }


            // Destroy only takes effect at the end of the frame, so childCount does not change
            // while this index loop runs.
            for (int i = 0; i < transform.Find("ENEMY_GROUP").childCount; i++)
            {
                Destroy(transform.Find("ENEMY_GROUP").GetChild(i).gameObject);
            }
            enemyGroup.SetParent(transform.Find("ENEMY_GROUP"));
            enemyGroup.anchoredPosition3D = Vector3.zero;
            enemyGroup.localScale = Vector3.one;

            foreach(FF_Enemy enemy in enemyGroup.GetComponentsInChildren<FF_Enemy>())
            {
                // Random.value >= 0.95 gives roughly a one-in-twenty chance per enemy, and only
                // enemies with at least one steal item roll.
                if (UnityEngine.Random.value >= 0.95f && enemy.stealItems.Count > 0)
                {
                    victorySpoils.Add(enemy.stealItems[UnityEngine.Random.Range(0, enemy.stealItems.Count)]);
                }
            }
        }

        /// <summary>
        /// Rebuilds the enemies cache from ENEMY_GROUP, lists each distinct name once with a count,
        /// adds EXP while totalEXP is zero, and refreshes every actor's display.
        /// </summary>
        public void EnemyWindow_Refresh()
        {
            Text enemyList = transform.Find("_Windows/_ENEMYWindow/EnemyList").GetComponent<Text>();
            int enemyAmount = 0;
            // Read once before the loop, so a zero total gets every enemy's EXP in this call, and
            // any later call leaves the total as it is.
            bool EXPSet = totalEXP > 0 ? true : false;
            enemyList.text = string.Empty;
            enemies.Clear();
            enemies.AddRange(transform.Find("ENEMY_GROUP").GetComponentsInChildren<FF_Enemy>());

            for (int i = 0; i < enemies.Count; i++)
            {
                if(!EXPSet)
                {
                    totalEXP += enemies[i].EXP;
                }
                enemyAmount = 0;

                // Counts every enemy sharing this name. The FindIndex check below prints the name
                // only at its first occurrence, so Imp, Imp, Bat lists as "Imp x2" and "Bat".
                for (int j = 0; j < enemies.Count; j++)
                {
                    if (enemies[i].Name == enemies[j].Name)
                    {
                        enemyAmount++;
                    }
                }

                if (enemies.FindIndex(e => e.Name == enemies[i].Name) == i)
                {
                    enemyList.text += enemies[i].Name + (enemyAmount > 1 ? " x" + enemyAmount : string.Empty) + "\n";
                }
            }

            foreach(FF_Game.Actor actor in FF_Game.main.actors)
            {
                actor.RefreshData();
            }
        }

        /// <summary>
        /// One battle round. It checks for a party wipe, collects commands actor by actor, queues
        /// enemy turns, runs every queued turn and then poison, handles victory, and starts a fresh
        /// copy of itself for the next round.
        /// </summary>
        private IEnumerator FunctionTurns()
        {
            FF_Game.Actor currentActor = null;
            int deadActors = 0;
            int referenceForBackwards = 0;

            currentlyActiveActor = 0;
            EnemyWindow_Refresh();
            foreach (FF_Game.Actor actor in FF_Game.main.actors)
            {
                if (actor.HP <= 0)
                {
                    deadActors++;
                }
            }

            // A party with every HP at or below zero ends the battle. Fast-forward is locked off
            // and speed and pitch are reset before the music pitch fades and the game-over window
            // opens.
            if (deadActors >= FF_Game.main.actors.Count)
            {
                disableFastForward = true;
                Time.timeScale = 1;
                AudioManager.BGM.pitch = 1;
                AudioManager.main.StartCoroutine(AudioManager.BGM.FadePitch(0, 25));
                yield return new WaitForSeconds(1);
                yield return StartCoroutine(GameOver_Window());
                yield break;
            }

            // The index can move backward during the loop when the player presses back, so the
            // loop checks both bounds on every pass.
            while (currentlyActiveActor < FF_Game.main.actors.Count && currentlyActiveActor >= 0)
            {
                currentActor = FF_Game.main.actors[currentlyActiveActor];

                // A confused actor queues an ATTACK on a random target from 0 to 2 without opening
                // a menu. Once the index passes 2, a one-second pause follows.
                if (currentActor.currentStatus.Contains(FF_Game.Status_Effect.CONFUSION))
                {
                    queuedTurns.Add(FF_Game.main.Turn_Actor(currentlyActiveActor, "ATTACK", UnityEngine.Random.Range(0, 3), 0));
                    currentlyActiveActor++;
                    if (currentlyActiveActor > 2)
                    {
                        yield return new WaitForSeconds(1);
                    }
                }
                else if (!currentActor.skipTurn)
                {
                    // Only a living actor opens the command window. For a dead actor waitForTurn
                    // is still false from the last SetUIState(NONE), so the wait below passes at
                    // once.
                    if (currentActor.HP > 0)
                    {
                        SetUIState(UI_State.COMMANDS);
                        currentActor.defending = false;
                        currentActor.PlayAnimation("Walk_Forward");
                        // The index can change while the menu is open, so the actor who stepped
                        // forward is remembered for the walk back.
                        referenceForBackwards = currentlyActiveActor;
                        yield return new WaitForSeconds(0.2f);
                        currentActor.DealDamage(0);
                    }
                    // Released when UI_Movement queues a command or goes back a step; both call
                    // SetUIState(NONE).
                    yield return new WaitWhile(() => waitForTurn);
                    yield return new WaitForSeconds(0.1f);
                    if (FF_Game.main.actors[referenceForBackwards].HP > 0)
                    {
                        FF_Game.main.actors[referenceForBackwards].PlayAnimation("Walk_Backwards");
                    }
                    // After a back press UI_Movement has already subtracted two, so this increment
                    // leaves the index one actor lower than before.
                    currentlyActiveActor++;
                }
                else
                {
                    currentlyActiveActor++;
                }
            }
            yield return new WaitForSeconds(0.5f);

            for (int i = 0; i < enemies.Count; i++)
            {
                // Each enemy queues one action, chosen at random when it has more than one. The
                // target is an integer Random.Range from 0 to actors.Count inclusive.
                queuedTurns.Add(FF_Game.main.Turn_Enemy(enemies[i], (enemies[i].actions.Length <= 1 ? enemies[i].actions[0] : enemies[i].actions[UnityEngine.Random.Range(0, enemies[i].actions.Length)]), UnityEngine.Random.Range(0, FF_Game.main.actors.Count + 1)));
            }

            // Turns run strictly one after another, each finishing before the next starts.
            foreach (IEnumerator turn in queuedTurns)
            {
                yield return StartCoroutine(turn);
            }
            yield return StartCoroutine(Status_Poison());
            queuedTurns.Clear();

            EnemyWindow_Refresh();
            if (enemies.Count == 0)
            {
                // A boss win in the last chapter, as counted by backgrounds.Length, fades the
                // background out in five steps (1, 0.75, 0.5, 0.25, 0) and plays the ending
                // instead of the victory window.
                if (battleStage >= 5 && chapter >= backgrounds.Length - 1)
                {
                    for (int i = 4; i >= 0; i--)
                    {
                        yield return new WaitForSeconds(0.25f);
                        transform.Find("background").GetComponent<Image>().color = Color.white * (i * 0.25f);
                    }
                    AudioManager.main.StartCoroutine(AudioManager.BGM_Play(FF_Game.main.mainMenuMusic));
                    yield return StartCoroutine(FinalEndGameText());
                    yield break;
                }
                else
                {
                    foreach (FF_Game.Actor actor in FF_Game.main.actors)
                    {
                        if (actor.HP > 0)
                        {
                            actor.PlayAnimation("Victory");
                        }
                    }
                    AudioManager.main.StartCoroutine(AudioManager.BGM_Play(FF_Game.main.victoryMusic));
                    yield return new WaitForSeconds(3);
                    yield return StartCoroutine(Victory_Window());
                }
            }

            // Living actors update their status effects at the end of every round, including a
            // round that ended in victory.
            foreach (FF_Game.Actor actor in FF_Game.main.actors)
            {
                if (actor.HP > 0)
                {
                    actor.Check_Status();
                }
            }
            // Starts a new coroutine rather than looping, so this run ends and the next round
            // begins from its own top.
            StartCoroutine(FunctionTurns());
        }

        /// <summary>
        /// Shows the game-over window, waits for either confirm button, closes the screen with the
        /// two-panel wipe run backwards (fill 0 to 1), then reloads the active scene.
        /// </summary>
        private IEnumerator GameOver_Window()
        {
            float normalizedValue = 0;
            float currentTime = 0;
            Image[] transitionsToBeMade = new Image[2];
            CanvasGroup groupCanvas = transform.Find("_Windows/_GAMEOVERWindow").GetComponent<CanvasGroup>();

            groupCanvas.alpha = 1;

            yield return new WaitUntil(() => InputOperator.Input.buttonDOWN.WasPressed || InputOperator.Input.buttonRIGHT.WasPressed);

            for (int i = 0; i < 2; i++)
            {
                transitionsToBeMade[i] = new GameObject("Transition" + i, typeof(Image)).GetComponent<Image>();
                transitionsToBeMade[i].enabled = false;
                transitionsToBeMade[i].sprite = Sprite.Create(Texture2D.whiteTexture, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
                transitionsToBeMade[i].color = Color.black;
                transitionsToBeMade[i].type = Image.Type.Filled;
                transitionsToBeMade[i].fillMethod = Image.FillMethod.Horizontal;
                transitionsToBeMade[i].fillAmount = 1;
                transitionsToBeMade[i].fillOrigin = i;
                transitionsToBeMade[i].rectTransform.SetParent(transform);
                transitionsToBeMade[i].rectTransform.anchorMin = Vector2.zero;
                transitionsToBeMade[i].rectTransform.anchorMax = Vector2.one;
                transitionsToBeMade[i].rectTransform.sizeDelta = Vector2.zero;
                transitionsToBeMade[i].rectTransform.anchoredPosition3D = Vector3.zero;
                transitionsToBeMade[i].rectTransform.localScale = Vector3.one;
                transitionsToBeMade[i].enabled = true;
            }

            while (currentTime <= 1)
            {
                currentTime += Time.deltaTime;
                normalizedValue = currentTime;

                transitionsToBeMade[0].fillAmount = Mathf.Lerp(0, 1, normalizedValue);
                transitionsToBeMade[1].fillAmount = Mathf.Lerp(0, 1, normalizedValue);
                yield return null;
            }

            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }

        /// <summary>
        /// Wraps the command index at both ends (-1 becomes 3, 4 becomes 0) and places the cursor
        /// 25 units lower per command: index 0 at y 90, index 3 at y 15.
        /// </summary>
        private void RefreshCommands()
        {
            if (currentCommand<0)
            {
                currentCommand = selectableCommands.Length - 1;
            }
            else if(currentCommand >= selectableCommands.Length)
            {
                currentCommand = 0;
            }
            cursor.rectTransform.anchoredPosition = new Vector2(-180, 90 - (25 * currentCommand));
            AudioManager.SFX.PlayOneShot(AudioManager.FF_Move);
        }

        /// <summary>
        /// Redraws the six slots from inventory starting at itemSkip, then clamps currentItem and
        /// moves the cursor.
        /// </summary>
        private void RefreshItems()
        {
            FF_Game.Item item = new FF_Game.Item();

            for (int i = 0; i < 6; i++)
            {
                // Slots past the end of the inventory show empty name and count labels. The lookup
                // is still made with an empty string.
                item = FF_Game.main.items[FF_Game.main.GetItemID(inventory.Count <= i + itemSkip ? string.Empty : inventory[i + itemSkip])];
                selectableItems[i].text = inventory.Count <= i + itemSkip ? string.Empty : item.Name;
                // Counts under 10 get a leading zero, so 7 shows as "07".
                selectableItems[i].rectTransform.GetChild(0).GetComponent<Text>().text = inventory.Count <= i + itemSkip ? string.Empty : (item.amount >= 10 ? item.amount.ToString() : "0" + item.amount.ToString());
            }

            // Clamping keeps the column. In C#, -2 % 2 is 0 and -1 % 2 is -1, so moving up from
            // slot 0 (giving -2) returns to 0 and moving left from 0 (giving -1) lands on 1. Above
            // the range, 6 goes to 4 and 7 goes to 5.
            if (currentItem < 0)
            {
                currentItem = currentItem % 2 == 0 ? 0 : 1;
            }
            else if (currentItem >= selectableItems.Length)
            {
                currentItem = currentItem % 2 == 0 ? selectableItems.Length - 2 : selectableItems.Length - 1;
            }
            // The cursor sits 100 units left of and 30 above the chosen slot's label.
            cursor.rectTransform.anchoredPosition = new Vector2(selectableItems[currentItem].rectTransform.anchoredPosition.x - 100, selectableItems[currentItem].rectTransform.anchoredPosition.y + 30);
            AudioManager.SFX.PlayOneShot(AudioManager.FF_Move);
        }

        /// <summary>
        /// Same layout and clamping as RefreshItems, but it lists the active actor's MagicList and
        /// shows each spell's amount in the MP column.
        /// </summary>
        private void RefreshMagic()
        {
            FF_Game.Ability magic = new FF_Game.Ability();

            for (int i = 0; i < 6; i++)
            {
                magic = FF_Game.main.magics[FF_Game.main.GetMagicID(FF_Game.main.actors[currentlyActiveActor].MagicList.Count <= i + itemSkip ? string.Empty : FF_Game.main.actors[currentlyActiveActor].MagicList[i + itemSkip])];
                selectableItems[i].text = FF_Game.main.actors[currentlyActiveActor].MagicList.Count <= i + itemSkip ? string.Empty : magic.Name;
                selectableItems[i].rectTransform.GetChild(0).GetComponent<Text>().text = FF_Game.main.actors[currentlyActiveActor].MagicList.Count <= i + itemSkip ? string.Empty : (magic.amount >= 10 ? magic.amount.ToString() : "0" + magic.amount.ToString());
            }

            if (currentItem < 0)
            {
                currentItem = currentItem % 2 == 0 ? 0 : 1;
            }
            else if (currentItem >= selectableItems.Length)
            {
                currentItem = currentItem % 2 == 0 ? selectableItems.Length - 2 : selectableItems.Length - 1;
            }
            cursor.rectTransform.anchoredPosition = new Vector2(selectableItems[currentItem].rectTransform.anchoredPosition.x - 100, selectableItems[currentItem].rectTransform.anchoredPosition.y + 30);
            AudioManager.SFX.PlayOneShot(AudioManager.FF_Move);
        }

        /// <summary>
        /// Draws target cursors for the current mode. In single modes it wraps currentTarget over
        /// enemies or actors and moves the one cursor; in group modes it clones the cursor onto
        /// every target and sets currentTarget to -25.
        /// </summary>
        private void RefreshTargetSelect()
        {
            Image extraCursor = null;
            Vector2 position = Vector2.zero;

            cursor.enabled = false;
            CleanUpCursors();
            if (TargetSelectionType == FF_Game.Group_Type.SINGLE || TargetSelectionType == FF_Game.Group_Type.SINGLE_ONLY)
            {
                if (currentTarget < 0)
                {
                    // The list to wrap over depends on which side is selected, so wrapping is
                    // always measured against that side's length.
                    currentTarget = (UIState != UI_State.SELECT_ALLY ? enemies.Count : FF_Game.main.actors.Count) - 1;
                }
                else if (currentTarget >= (UIState != UI_State.SELECT_ALLY ? enemies.Count : FF_Game.main.actors.Count))
                {
                    currentTarget = 0;
                }

                // Enemy cursors sit 100 units left of the enemy image, and ally cursors 50 left of
                // the battler's animated position.
                position = UIState != UI_State.SELECT_ALLY ? new Vector2(enemies[currentTarget].ImageReference.anchoredPosition.x - 100, enemies[currentTarget].ImageReference.anchoredPosition.y) : new Vector2(FF_Game.main.actors[currentTarget].Position_wAnim.x - 50, FF_Game.main.actors[currentTarget].Position_wAnim.y);
                cursor.rectTransform.anchoredPosition = position;
                cursor.enabled = true;
            }
            else
            {
                int cursor_extra_count = 0;

                cursor.enabled = false;
                // -25 marks a group selection, and it is the value Turn_Actor receives as the
                // target.
                currentTarget = -25;
                if (UIState == UI_State.SELECT_ALLY)
                {
                    // One clone per actor or enemy, each kept in cursor_extra so that the next
                    // CleanUpCursors call destroys it.
                    cursor_extra = new Image[FF_Game.main.actors.Count];
                    foreach (FF_Game.Actor actor in FF_Game.main.actors)
                    {
                        extraCursor = Instantiate(cursor);
                        extraCursor.rectTransform.SetParent(transform);
                        extraCursor.rectTransform.localScale = Vector3.one;
                        extraCursor.rectTransform.anchoredPosition3D = new Vector3(actor.Position_wAnim.x - 50, actor.Position_wAnim.y, 0);
                        extraCursor.enabled = true;

                        cursor_extra[cursor_extra_count] = extraCursor;
                        cursor_extra_count++;
                    }
                }
                else
                {
                    cursor_extra = new Image[enemies.Count];
                    foreach (FF_Enemy enemy in enemies)
                    {
                        extraCursor = Instantiate(cursor);
                        extraCursor.rectTransform.SetParent(transform);
                        extraCursor.rectTransform.localScale = Vector3.one;
                        extraCursor.rectTransform.anchoredPosition3D = new Vector3(enemy.ImageReference.anchoredPosition.x - 100, enemy.ImageReference.anchoredPosition.y, 0);
                        extraCursor.enabled = true;

                        cursor_extra[cursor_extra_count] = extraCursor;
                        cursor_extra_count++;
                    }
                }
            }
            AudioManager.SFX.PlayOneShot(AudioManager.FF_Move);
        }

        /// <summary>
        /// Switches menus. It records the state, sets waitForTurn, hides both windows and all
        /// cursors, then shows and resets the window for the new state and refreshes it.
        /// </summary>
        private void SetUIState(UI_State new_state)
        {
            CanvasGroup commandUI = transform.Find("_Windows/_COMMANDWindow").GetComponent<CanvasGroup>();
            CanvasGroup itemUI = transform.Find("_Windows/_ITEMWindow").GetComponent<CanvasGroup>();

            UIState = new_state;
            // Every state except NONE leaves this true. NONE clears it at its case below, and that
            // is what lets FunctionTurns continue.
            waitForTurn = true;

            if(cursor != null)
            {
                cursor.enabled = false;
            }
            CleanUpCursors();
            commandUI.alpha = 0;
            itemUI.alpha = 0;

            switch (new_state)
            {
                case UI_State.COMMANDS:
                    currentFunctionCommand = string.Empty;
                    commandUI.alpha = 1;
                    cursor = commandUI.transform.Find("Cursor").GetComponent<Image>();
                    // Magic is greyed out when disabled or when the active actor is silenced,
                    // which are the same checks UI_Movement uses to refuse it.
                    commandUI.transform.Find("command1").GetComponent<Text>().color = !disableMagic && !FF_Game.main.actors[currentlyActiveActor].currentStatus.Contains(FF_Game.Status_Effect.SILENCE) ? Color.white : Color.gray;
                    commandUI.transform.Find("command2").GetComponent<Text>().color = !disableDefend ? Color.white : Color.gray;
                    commandUI.transform.Find("command3").GetComponent<Text>().color = !disableItem ? Color.white : Color.gray;
                    RefreshCommands();
                    break;
                case UI_State.ITEM:
                    itemUI.transform.Find("NameNum").GetComponent<Text>().text = "NAME     Num      NAME    Num";
                    currentFunctionCommand = "Item";
                    itemUI.alpha = 1;
                    cursor = itemUI.transform.Find("Cursor").GetComponent<Image>();
                    currentItem = 0;
                    currentTarget = 0;
                    itemSkip = 0;
                    RefreshItems();
                    break;
                case UI_State.ABILITY:
                    itemUI.transform.Find("NameNum").GetComponent<Text>().text = "SPELL    MP      SPELL    MP";
                    currentFunctionCommand = "Magic";
                    itemUI.alpha = 1;
                    cursor = itemUI.transform.Find("Cursor").GetComponent<Image>();
                    currentItem = 0;
                    currentTarget = 0;
                    itemSkip = 0;
                    RefreshMagic();
                    break;
                case UI_State.SELECT_ALLY:
                    cursor = transform.Find("Cursor").GetComponent<Image>();
                    RefreshTargetSelect();
                    // Target states return early because RefreshTargetSelect already decides which
                    // cursors to show.
                    return;
                case UI_State.SELECT_ENEMY:
                    cursor = transform.Find("Cursor").GetComponent<Image>();
                    // Enemy selection starts on the last enemy in the list.
                    currentTarget = enemies.Count - 1;
                    RefreshTargetSelect();
                    return;
                case UI_State.MIX1:
                    itemUI.transform.Find("NameNum").GetComponent<Text>().text = "MIX#1    Num      MIX#1   Num";
                    itemUI.alpha = 1;
                    cursor = itemUI.transform.Find("Cursor").GetComponent<Image>();
                    currentItem = 0;
                    currentTarget = 0;
                    // Starting the first mix pick clears any earlier selection. This is also how
                    // MIX2's back button leaves a clean state after it returns the first item.
                    mixItems[0] = string.Empty;
                    mixItems[1] = string.Empty;
                    itemSkip = 0;
                    RefreshItems();
                    break;
                case UI_State.MIX2:
                    itemUI.transform.Find("NameNum").GetComponent<Text>().text = "MIX#2    Num      MIX#2   Num";
                    itemUI.alpha = 1;
                    cursor = itemUI.transform.Find("Cursor").GetComponent<Image>();
                    currentItem = 0;
                    currentTarget = 0;
                    itemSkip = 0;
                    RefreshItems();
                    break;
                // The only state that clears waitForTurn. It also resets every index so the next
                // actor starts at the first command.
                case UI_State.NONE:
                    currentItem = 0;
                    currentCommand = 0;
                    currentTarget = 0;
                    waitForTurn = false;
                    return;
            }
            cursor.enabled = true;
        }

        /// <summary>
        /// Fills the five reels with random outcome sprites. Each reel has five real images plus
        /// three repeat images copied from them, so the sprites at the wrap points match.
        /// </summary>
        private void Slots_Randomize()
        {
            int slotResult = 0;
            Image[] slotImage = new Image[8];

            for (int i = 0; i < 5; i++)
            {
                slotImage[0] = transform.Find("_Windows/_SLOTS/Slot" + i + "/Slot/SlotParent/Image_Repeat").GetComponent<Image>();
                slotImage[1] = transform.Find("_Windows/_SLOTS/Slot" + i + "/Slot/SlotParent/Image0").GetComponent<Image>();
                slotImage[2] = transform.Find("_Windows/_SLOTS/Slot" + i + "/Slot/SlotParent/Image1").GetComponent<Image>();
                slotImage[3] = transform.Find("_Windows/_SLOTS/Slot" + i + "/Slot/SlotParent/Image2").GetComponent<Image>();
                slotImage[4] = transform.Find("_Windows/_SLOTS/Slot" + i + "/Slot/SlotParent/Image3").GetComponent<Image>();
                slotImage[5] = transform.Find("_Windows/_SLOTS/Slot" + i + "/Slot/SlotParent/Image4").GetComponent<Image>();
                slotImage[6] = transform.Find("_Windows/_SLOTS/Slot" + i + "/Slot/SlotParent/Image5_Repeat").GetComponent<Image>();
                slotImage[7] = transform.Find("_Windows/_SLOTS/Slot" + i + "/Slot/SlotParent/Image6_Repeat").GetComponent<Image>();

                foreach (Image img in slotImage)
                {
                    slotResult = UnityEngine.Random.Range(0, slots.Length);
                    // Outcome 11 is never allowed on the fifth reel (i is 4). On the others it is
                    // replaced by outcome 0 when Random.value is above 0.8, about one draw in
                    // five.
                    if ((i >= 4 && slotResult == 11) || (slotResult == 11 && UnityEngine.Random.value > 0.8f))
                    {
                        slotResult = 0;
                    }
                    img.sprite = slots[slotResult].spriteToReference;
                }
                // Image_Repeat copies Image4, and Image5_Repeat and Image6_Repeat copy Image0 and
                // Image1.
                slotImage[0].sprite = slotImage[5].sprite;
                slotImage[6].sprite = slotImage[1].sprite;
                slotImage[7].sprite = slotImage[2].sprite;
            }
        }

        /// <summary>
        /// Works out all poison damage first, then plays it in timed steps: refresh, actor hurt
        /// animations, damage numbers, enemy damage, then a wait long enough for enemy deaths
        /// before actor HP actually drops.
        /// </summary>
        private IEnumerator Status_Poison()
        {
            int[] damageForActors = new int[FF_Game.main.actors.Count];
            int[] damageForEnemies = new int[enemies.Count];
            bool isPoisoned = false;
            int waitMoreSeconds = 0;

            for (int i = 0; i < FF_Game.main.actors.Count; i++)
            {
                if (FF_Game.main.actors[i].currentStatus.Contains(FF_Game.Status_Effect.POISON))
                {
                    // Actors lose a tenth of their hPMax curve evaluated at level / 100, truncated
                    // twice. If that curve gives 320 at level 50, the damage is 32.
                    damageForActors[i] = (int)((int)FF_Game.main.actors[i].hPMax.Evaluate(FF_Game.main.actors[i].level / 100f) * 0.1f);
                }

                if (damageForActors[i] > 0)
                {
                    isPoisoned = true;
                }
            }

            for (int i = 0; i < enemies.Count; i++)
            {
                if (enemies[i].status.Contains(FF_Game.Status_Effect.POISON))
                {
                    // Enemies lose a quarter of maxHP scaled by poisonMultiplier, so maxHP 400
                    // with multiplier 1 loses 100.
                    damageForEnemies[i] = (int)(enemies[i].maxHP * 0.25f * enemies[i].poisonMultiplier);
                }

                if (damageForEnemies[i] > 0)
                {
                    isPoisoned = true;
                    if (enemies[i].HP - damageForEnemies[i] <= 0)
                    {
                        // Keeps the longest death wait among enemies this poison will kill, so the
                        // final delay covers their death animations.
                        waitMoreSeconds = enemies[i].waitForDeathToFinish > waitMoreSeconds ? enemies[i].waitForDeathToFinish : waitMoreSeconds;
                    }
                }
            }

            // Nothing is shown or waited for unless at least one actor or enemy takes poison
            // damage.
            if (isPoisoned)
            {
                EnemyWindow_Refresh();

                yield return new WaitForSeconds(0.5f);

                for (int i = 0; i < FF_Game.main.actors.Count; i++)
                {
                    if (damageForActors[i] > 0 && !FF_Game.main.actors[i].currentStatus.Contains(FF_Game.Status_Effect.KO))
                    {
                        FF_Game.main.actors[i].PlayAnimation("Damage");
                    }
                }

                yield return new WaitForSeconds(0.5f);

                for (int i = 0; i < FF_Game.main.actors.Count; i++)
                {
                    if (damageForActors[i] > 0 && !FF_Game.main.actors[i].currentStatus.Contains(FF_Game.Status_Effect.KO))
                    {
                        FF_Game.main.DamageDisplay(damageForActors[i].ToString(), 0, FF_Game.main.actors[i].BattlerReference.anchoredPosition);
                    }
                }

                for (int i = 0; i < enemies.Count; i++)
                {
                    if (damageForEnemies[i] > 0 && !enemies[i].status.Contains(FF_Game.Status_Effect.KO))
                    {
                        FF_Game.main.DamageDisplay(damageForEnemies[i].ToString(), 0, enemies[i].ImageReference.anchoredPosition);
                        // Enemy damage runs as its own coroutine and is not awaited here; the
                        // extra wait below gives it time to finish.
                        StartCoroutine(enemies[i].DealDamage(damageForEnemies[i]));
                    }
                }

                yield return new WaitForSeconds(0.5f + waitMoreSeconds);
                for (int i = 0; i < FF_Game.main.actors.Count; i++)
                {
                    // Actors hit by poison earlier are skipped here too if they are KO by now.
                    if (damageForActors[i] > 0 && !FF_Game.main.actors[i].currentStatus.Contains(FF_Game.Status_Effect.KO))
                    {
                        FF_Game.main.actors[i].DealDamage(damageForActors[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Called every frame from Update. Inside each state an else-if chain handles one button
        /// per frame, and confirming moves to the next state or queues a turn and returns to NONE.
        /// </summary>
        private void UI_Movement()
        {
            switch (UIState)
            {
                //COMMAND WINDOW
                case UI_State.COMMANDS:
                    if (InputOperator.Input.dUp.WasPressed)
                    {
                        currentCommand--;
                        RefreshCommands();
                    }
                    else if (InputOperator.Input.dDown.WasPressed)
                    {
                        currentCommand++;
                        RefreshCommands();
                    }
                    else if (InputOperator.Input.buttonRIGHT.WasPressed && currentlyActiveActor > 0)
                    {
                        // Back in the command menu. Subtracting two, plus FunctionTurns adding
                        // one, returns to the previous actor. From actor 2 with actor 1 skipping
                        // its turn: 2 - 2 = 0, minus one is -1, and then +1 gives actor 0.
                        currentlyActiveActor -= 2;
                        if (FF_Game.main.actors[currentlyActiveActor + 1].skipTurn)
                        {
                            currentlyActiveActor--;
                        }
                        // The lowest allowed value is -1, so after FunctionTurns adds one the
                        // first actor is chosen again.
                        if (currentlyActiveActor < -1)
                        {
                            currentlyActiveActor = -1;
                        }

                        SetUIState(UI_State.NONE);
                        AudioManager.SFX.PlayOneShot(AudioManager.FF_Move);
                        // Drops the previous actor's queued turn so that it can be chosen again.
                        if (queuedTurns.Count > 0)
                        {
                            Debug.Log("max count: " + queuedTurns.Count + "      removing:" + (queuedTurns.Count - 1));
                            queuedTurns.RemoveAt(queuedTurns.Count - 1);
                        }
                    }
                    else if (InputOperator.Input.buttonDOWN.WasPressed)
                    {
                        // Attack always targets one enemy and cannot switch to the whole group.
                        if (currentCommand == 0)
                        {
                            canSwitchTargets = false;
                            currentFunctionCommand = "Attack";
                            TargetSelectionType = FF_Game.Group_Type.SINGLE;
                            SetUIState(UI_State.SELECT_ENEMY);
                            AudioManager.SFX.PlayOneShot(AudioManager.FF_Select);
                        }
                        else if (currentCommand == 1)
                        {
                            if (disableMagic || FF_Game.main.actors[currentlyActiveActor].currentStatus.Contains(FF_Game.Status_Effect.SILENCE))
                            {
                                AudioManager.SFX.PlayOneShot(AudioManager.FF_Error);
                            }
                            else
                            {
                                SetUIState(UI_State.ABILITY);
                                // SetUIState has already set the command to "Magic"; this later
                                // value is the one Turn_Actor receives.
                                currentFunctionCommand = "MAGIC";
                                AudioManager.SFX.PlayOneShot(AudioManager.FF_Select);
                            }
                        }
                        else if (currentCommand == 2)
                        {
                            if (disableDefend)
                            {
                                AudioManager.SFX.PlayOneShot(AudioManager.FF_Error);
                            }
                            else
                            {
                                currentFunctionCommand = "Defend";
                                // Defend queues at once without a target menu. currentTarget and
                                // currentItem carry whatever values they hold at this point.
                                queuedTurns.Add(FF_Game.main.Turn_Actor(currentlyActiveActor, currentFunctionCommand, currentTarget, currentItem));
                                SetUIState(UI_State.NONE);
                                AudioManager.SFX.PlayOneShot(AudioManager.FF_Select);
                            }
                        }
                        else if (currentCommand == 3)
                        {
                            if (disableItem)
                            {
                                AudioManager.SFX.PlayOneShot(AudioManager.FF_Error);
                            }
                            else
                            {
                                SetUIState(UI_State.ITEM);
                                currentFunctionCommand = "Item";
                                AudioManager.SFX.PlayOneShot(AudioManager.FF_Select);
                            }
                        }
                    } 
                    else if (InputOperator.Input.buttonLEFT.WasPressed)
                    {
                        if (disableDefend)
                        {
                            AudioManager.SFX.PlayOneShot(AudioManager.FF_Error);
                        }
                        else
                        {
                            currentFunctionCommand = "Defend";
                            queuedTurns.Add(FF_Game.main.Turn_Actor(currentlyActiveActor, currentFunctionCommand, currentTarget, currentItem));
                            SetUIState(UI_State.NONE);
                            AudioManager.SFX.PlayOneShot(AudioManager.FF_Select);
                        }
                    } 
                    break;
                //ITEMS WINDOW
                case UI_State.ITEM:
                    // The four direction handlers form a two-column grid with scrolling. Up moves
                    // a row unless the cursor is on the top row of a scrolled list, in which case
                    // the list scrolls instead. Leftover out-of-range indexes are clamped by
                    // RefreshItems.
                    if (InputOperator.Input.dUp.WasPressed)
                    {
                        if (currentItem > 1 || itemSkip <= 1)
                        {
                            currentItem -= 2;
                        }
                        else
                        {
                            itemSkip -= 2;
                        }
                        RefreshItems();
                    }
                    else if (InputOperator.Input.dDown.WasPressed)
                    {
                        // On the bottom row, down scrolls while entries remain past 4 + itemSkip.
                        // With 9 items, itemSkip 0 and slot 4, itemSkip becomes 2 and slot 4 then
                        // shows inventory[6].
                        if (currentItem >= 4 && 4 + itemSkip < inventory.Count)
                        {
                            itemSkip += 2;
                        }
                        else
                        {
                            currentItem += 2;
                        }
                        RefreshItems();
                    }
                    else if (InputOperator.Input.dLeft.WasPressed)
                    {
                        // Left from slot 0 scrolls back a row when the list is scrolled, and
                        // otherwise moves to the previous slot. Right does the mirror from slot 5.
                        if (currentItem <= 0 && itemSkip > 1)
                        {
                            itemSkip -= 2;
                        }
                        else
                        {
                            currentItem--;
                        }
                        RefreshItems();
                    }
                    else if (InputOperator.Input.dRight.WasPressed)
                    {
                        if (currentItem >= 5 && 4 + itemSkip < inventory.Count)
                        {
                            itemSkip += 2;
                        }
                        else
                        {
                            currentItem++;
                        }
                        RefreshItems();
                    }
                    else if (InputOperator.Input.buttonRIGHT.WasPressed)
                    {
                        SetUIState(UI_State.COMMANDS);
                    }
                    else if (InputOperator.Input.buttonDOWN.WasPressed)
                    {
                        // Searches the item database for the highlighted name, ignoring case. A
                        // selection past the end of the inventory, or a name with no match, ends
                        // in the error sound.
                        for (int i = 0; i < FF_Game.main.items.Count; i++)
                        {
                            if (currentItem + itemSkip >= inventory.Count)
                            {
                                break;
                            }
                            if (FF_Game.main.items[i].Name.ToUpper() == inventory[currentItem + itemSkip].ToUpper())
                            {
                                // From here on currentItem holds the database index and no longer
                                // the grid slot, because Turn_Actor receives it.
                                currentItem = i;
                                TargetSelectionType = FF_Game.main.items[i].groups;
                                // Only SINGLE and ALL items may switch between one target and all.
                                // The _ONLY types stay fixed.
                                canSwitchTargets = FF_Game.main.items[i].groups == FF_Game.Group_Type.SINGLE || FF_Game.main.items[i].groups == FF_Game.Group_Type.ALL;
                                SetUIState(FF_Game.main.items[i].ally ? UI_State.SELECT_ALLY : UI_State.SELECT_ENEMY);
                                AudioManager.SFX.PlayOneShot(AudioManager.FF_Select);
                                return;
                            }
                        }
                        AudioManager.SFX.PlayOneShot(AudioManager.FF_Error);
                    }
                    break;
                //ABILITY(AKA MAGIC) WINDOW
                case UI_State.ABILITY:
                        if (InputOperator.Input.dUp.WasPressed)
                        {
                            if (currentItem > 1 || itemSkip <= 1)
                            {
                                currentItem -= 2;
                            }
                            else
                            {
                                itemSkip -= 2;
                            }
                            RefreshMagic();
                        }
                        else if (InputOperator.Input.dDown.WasPressed)
                        {
                            if (currentItem >= 4 && 4 + itemSkip < FF_Game.main.actors[currentlyActiveActor].MagicList.Count)
                            {
                                itemSkip += 2;
                            }
                            else
                            {
                                currentItem += 2;
                            }
                            RefreshMagic();
                        }
                        else if (InputOperator.Input.dLeft.WasPressed)
                        {
                            if (currentItem <= 0 && itemSkip > 1)
                            {
                                itemSkip -= 2;
                            }
                            else
                            {
                                currentItem--;
                            }
                            RefreshMagic();
                        }
                        else if (InputOperator.Input.dRight.WasPressed)
                        {
                            if (currentItem >= 5 && 4 + itemSkip < FF_Game.main.actors[currentlyActiveActor].MagicList.Count)
                            {
                                itemSkip += 2;
                            }
                            else
                            {
                                currentItem++;
                            }
                            RefreshMagic();
                        }
                        else if (InputOperator.Input.buttonRIGHT.WasPressed)
                        {
                            SetUIState(UI_State.COMMANDS);
                        }
                        else if (InputOperator.Input.buttonDOWN.WasPressed)
                        {
                            for (int i = 0; i < FF_Game.main.magics.Count; i++)
                            {
                                if (currentItem + itemSkip >= FF_Game.main.actors[currentlyActiveActor].MagicList.Count)
                                {
                                    break;
                                }
                                // A spell is accepted only when its name matches, ignoring case,
                                // and the actor's mP minus the spell's amount is not negative.
                                if (FF_Game.main.magics[i].Name.ToUpper() == FF_Game.main.actors[currentlyActiveActor].MagicList[currentItem + itemSkip].ToUpper() && FF_Game.main.actors[currentlyActiveActor].mP - FF_Game.main.magics[i].amount >= 0)
                                {
                                    // The spell named "!mix" opens the two-step item mix instead
                                    // of a target menu.
                                    if (FF_Game.main.magics[i].Name.ToLower() == "!mix")
                                    {
                                        currentFunctionCommand = "Mix";
                                        SetUIState(UI_State.MIX1);
                                        AudioManager.SFX.PlayOneShot(AudioManager.FF_Select);
                                        return;
                                    }
                                    currentItem = i;
                                    TargetSelectionType = FF_Game.main.magics[i].groups;
                                    canSwitchTargets = FF_Game.main.magics[i].groups == FF_Game.Group_Type.SINGLE || FF_Game.main.magics[i].groups == FF_Game.Group_Type.ALL;
                                    SetUIState(FF_Game.main.magics[i].ally ? UI_State.SELECT_ALLY : UI_State.SELECT_ENEMY);
                                    AudioManager.SFX.PlayOneShot(AudioManager.FF_Select);
                                    return;
                                }
                            }
                            AudioManager.SFX.PlayOneShot(AudioManager.FF_Error);
                        }
                        break;
                //ALLY WINDOW
                    case UI_State.SELECT_ALLY:
                        if (InputOperator.Input.dUp.WasPressed)
                        {
                            // Up and down move between allies only in single modes; in group modes
                            // they do nothing.
                            if (TargetSelectionType == FF_Game.Group_Type.SINGLE || TargetSelectionType == FF_Game.Group_Type.SINGLE_ONLY)
                            {
                                currentTarget--;
                                RefreshTargetSelect();
                                return;
                            }
                        }
                        if (InputOperator.Input.dDown.WasPressed)
                        {
                            if (TargetSelectionType == FF_Game.Group_Type.SINGLE || TargetSelectionType == FF_Game.Group_Type.SINGLE_ONLY)
                            {
                                currentTarget++;
                                RefreshTargetSelect();
                                return;
                            }
                        }
                        if (canSwitchTargets)
                        {
                            if (InputOperator.Input.dLeft.WasPressed || InputOperator.Input.dRight.WasPressed)
                            {
                                // Left or right toggles SINGLE and ALL. Other types map to
                                // themselves. Group modes use target -25 and single mode starts at
                                // ally 0.
                                TargetSelectionType = TargetSelectionType == FF_Game.Group_Type.SINGLE ? FF_Game.Group_Type.ALL : (TargetSelectionType == FF_Game.Group_Type.ALL ? FF_Game.Group_Type.SINGLE : TargetSelectionType);
                                currentTarget = TargetSelectionType == FF_Game.Group_Type.ALL || TargetSelectionType == FF_Game.Group_Type.ALL_ONLY ? -25 : 0;
                                RefreshTargetSelect();
                                return;
                            }
                        }
                        if (InputOperator.Input.buttonRIGHT.WasPressed)
                        {
                            // Cancelling target choice gives back any items reserved for a mix
                            // before the command menu returns.
                            ReturnMixItems();
                            SetUIState(UI_State.COMMANDS);
                        }
                        else if (InputOperator.Input.buttonDOWN.WasPressed)
                        {
                            // Queues the chosen action with the current command name, target and
                            // database index, then releases the waiting round.
                            queuedTurns.Add(FF_Game.main.Turn_Actor(currentlyActiveActor, currentFunctionCommand, currentTarget, currentItem));
                            SetUIState(UI_State.NONE);
                            AudioManager.SFX.PlayOneShot(AudioManager.FF_Select);
                        }
                        break;
                //ENEMY WINDOW
                    case UI_State.SELECT_ENEMY:
                        if (InputOperator.Input.dUp.WasPressed && (TargetSelectionType == FF_Game.Group_Type.SINGLE || TargetSelectionType == FF_Game.Group_Type.SINGLE_ONLY))
                        {
                            // Movement between enemies follows the Selectable navigation set on
                            // the enemy objects. The neighbour found is matched back to its index
                            // in enemies.
                            if (enemies[currentTarget].GetComponent<Selectable>().FindSelectableOnUp() != null)
                            {
                                for (int i = 0; i < enemies.Count; i++)
                                {
                                    if (enemies[currentTarget].GetComponent<Selectable>().FindSelectableOnUp() == enemies[i].GetComponent<Selectable>())
                                    {
                                        currentTarget = i;
                                        RefreshTargetSelect();
                                        break;
                                    }
                                }
                            }
                        }
                        else if (InputOperator.Input.dDown.WasPressed && (TargetSelectionType == FF_Game.Group_Type.SINGLE || TargetSelectionType == FF_Game.Group_Type.SINGLE_ONLY))
                        {
                            if (enemies[currentTarget].GetComponent<Selectable>().FindSelectableOnDown() != null)
                            { 
                                for (int i = 0; i < enemies.Count; i++)
                                {
                                    if (enemies[currentTarget].GetComponent<Selectable>().FindSelectableOnDown() == enemies[i].GetComponent<Selectable>())
                                    {
                                        currentTarget = i;
                                        RefreshTargetSelect();
                                        break;
                                    }
                                }
                            }
                        }
                        else if (InputOperator.Input.dLeft.WasPressed || InputOperator.Input.dRight.WasPressed)
                        {
                            // ALL_ONLY actions ignore left and right completely.
                            if (TargetSelectionType != FF_Game.Group_Type.ALL_ONLY)
                            {
                                if (canSwitchTargets)
                                {
                                    // dLeft and dRight are read here as held controls. The mode
                                    // toggles when the cursor is already in group mode or no enemy
                                    // lies in the pressed direction, so pushing past the edge
                                    // selects the whole group.
                                    if (currentTarget < 0 || (InputOperator.Input.dLeft && enemies[currentTarget].GetComponent<Selectable>().FindSelectableOnLeft() == null || InputOperator.Input.dRight && enemies[currentTarget].GetComponent<Selectable>().FindSelectableOnRight() == null))
                                    {
                                        TargetSelectionType = TargetSelectionType == FF_Game.Group_Type.SINGLE ? FF_Game.Group_Type.ALL : (TargetSelectionType == FF_Game.Group_Type.ALL ? FF_Game.Group_Type.SINGLE : TargetSelectionType);
                                        currentTarget = TargetSelectionType == FF_Game.Group_Type.ALL || TargetSelectionType == FF_Game.Group_Type.ALL_ONLY ? -25 : 0;
                                        RefreshTargetSelect();
                                        return;
                                    }
                                }
                                // Otherwise the cursor moves to the enemy the navigation points to
                                // in the held direction.
                                for (int i = 0; i < enemies.Count; i++)
                                {
                                    if (InputOperator.Input.dLeft && enemies[currentTarget].GetComponent<Selectable>().FindSelectableOnLeft() == enemies[i].GetComponent<Selectable>() ||
                                        InputOperator.Input.dRight && enemies[currentTarget].GetComponent<Selectable>().FindSelectableOnRight() == enemies[i].GetComponent<Selectable>())
                                    {
                                        currentTarget = i;
                                        RefreshTargetSelect();
                                        break;
                                    }
                                }
                            }
                        }
                        if (InputOperator.Input.buttonRIGHT.WasPressed)
                        {
                            ReturnMixItems();
                            SetUIState(UI_State.COMMANDS);
                        }
                        else if (InputOperator.Input.buttonDOWN.WasPressed)
                        {
                            queuedTurns.Add(FF_Game.main.Turn_Actor(currentlyActiveActor, currentFunctionCommand, currentTarget, currentItem));
                            SetUIState(UI_State.NONE);
                            AudioManager.SFX.PlayOneShot(AudioManager.FF_Select);
                        }
                        break;
                        #region Mix Code
                //MIX WINDOW #1
                    case UI_State.MIX1:
                        // The MIX1 and MIX2 grid movement repeats the ITEM window's rules over the
                        // same inventory.
                        if (InputOperator.Input.dUp.WasPressed)
                        {
                            if (currentItem > 1 || itemSkip <= 1)
                            {
                                currentItem -= 2;
                            }
                            else
                            {
                                itemSkip -= 2;
                            }
                            RefreshItems();
                        }
                        else if (InputOperator.Input.dDown.WasPressed)
                        {
                            if (currentItem >= 4 && 4 + itemSkip < inventory.Count)
                            {
                                itemSkip += 2;
                            }
                            else
                            {
                                currentItem += 2;
                            }
                            RefreshItems();
                        }
                        else if (InputOperator.Input.dLeft.WasPressed)
                        {
                            if (currentItem <= 0 && itemSkip > 1)
                            {
                                itemSkip -= 2;
                            }
                            else
                            {
                                currentItem--;
                            }
                            RefreshItems();
                        }
                        else if (InputOperator.Input.dRight.WasPressed)
                        {
                            if (currentItem >= 5 && 4 + itemSkip < inventory.Count)
                            {
                                itemSkip += 2;
                            }
                            else
                            {
                                currentItem++;
                            }
                            RefreshItems();
                        }
                        else if (InputOperator.Input.buttonRIGHT.WasPressed)
                        {
                            // Backing out of the first mix pick reserves nothing, so clearing the
                            // names is enough.
                            SetUIState(UI_State.COMMANDS);
                            mixItems[0] = string.Empty;
                            mixItems[1] = string.Empty;
                        }
                        else if (InputOperator.Input.buttonDOWN.WasPressed)
                        {
                            for (int i = 0; i < FF_Game.main.items.Count; i++)
                            {
                                if (currentItem + itemSkip >= inventory.Count)
                                {
                                    break;
                                }
                                // Only items with amount above zero can be mixed. Choosing one
                                // takes one out of stock at once and keeps its name, so a cancel
                                // can give it back.
                                if (FF_Game.main.items[i].Name.ToUpper() == inventory[currentItem + itemSkip].ToUpper() && FF_Game.main.items[i].amount > 0)
                                {
                                    currentItem = i;
                                    mixItems[0] = FF_Game.main.items[i].Name;
                                    FF_Game.main.items[i].amount--;
                                    SetUIState(UI_State.MIX2);
                                    AudioManager.SFX.PlayOneShot(AudioManager.FF_Select);
                                    return;
                                }
                            }
                            AudioManager.SFX.PlayOneShot(AudioManager.FF_Error);
                        }
                        break;
                //MIX WINDOW #2
                    case UI_State.MIX2:
                        if (InputOperator.Input.dUp.WasPressed)
                        {
                            if (currentItem > 1 || itemSkip <= 1)
                            {
                                currentItem -= 2;
                            }
                            else
                            {
                                itemSkip -= 2;
                            }
                            RefreshItems();
                        }
                        else if (InputOperator.Input.dDown.WasPressed)
                        {
                            if (currentItem >= 4 && 4 + itemSkip < inventory.Count)
                            {
                                itemSkip += 2;
                            }
                            else
                            {
                                currentItem += 2;
                            }
                            RefreshItems();
                        }
                        else if (InputOperator.Input.dLeft.WasPressed)
                        {
                            if (currentItem <= 0 && itemSkip > 1)
                            {
                                itemSkip -= 2;
                            }
                            else
                            {
                                currentItem--;
                            }
                            RefreshItems();
                        }
                        else if (InputOperator.Input.dRight.WasPressed)
                        {
                            if (currentItem >= 5 && 4 + itemSkip < inventory.Count)
                            {
                                itemSkip += 2;
                            }
                            else
                            {
                                currentItem++;
                            }
                            RefreshItems();
                        }
                        else if (InputOperator.Input.buttonRIGHT.WasPressed)
                        {
                            // Backing out of the second pick gives the first item back before MIX1
                            // clears the names.
                            FF_Game.main.AddItem(mixItems[0]);
                            SetUIState(UI_State.MIX1);
                        }
                        else if (InputOperator.Input.buttonDOWN.WasPressed)
                        {
                            for (int i = 0; i < FF_Game.main.items.Count; i++)
                            {
                                if (currentItem + itemSkip >= inventory.Count)
                                {
                                    break;
                                }
                                if (FF_Game.main.items[i].Name.ToUpper() == inventory[currentItem + itemSkip].ToUpper() && FF_Game.main.items[i].amount > 0)
                                {
                                    currentItem = i;
                                    mixItems[1] = FF_Game.main.items[i].Name;
                                    FF_Game.main.items[i].amount--;

                                    for (int j = 0; j < FF_Game.main.mixRecipes.Length; j++)
                                    {
                                        // Recipes match in either order, ignoring case, so A+B and
                                        // B+A find the same recipe. currentItem becomes the recipe
                                        // index, and targeting follows the recipe's result.
                                        if(FF_Game.main.mixRecipes[j].item1.ToLower() == mixItems[0].ToLower() && FF_Game.main.mixRecipes[j].item2.ToLower() == mixItems[1].ToLower() ||
                                           FF_Game.main.mixRecipes[j].item1.ToLower() == mixItems[1].ToLower() && FF_Game.main.mixRecipes[j].item2.ToLower() == mixItems[0].ToLower())
                                        {
                                            currentItem = j;
                                            TargetSelectionType = FF_Game.main.mixRecipes[j].result.groups;
                                            canSwitchTargets = FF_Game.main.mixRecipes[j].result.groups == FF_Game.Group_Type.SINGLE || FF_Game.main.mixRecipes[j].result.groups == FF_Game.Group_Type.ALL;
                                            SetUIState(FF_Game.main.mixRecipes[j].result.ally ? UI_State.SELECT_ALLY : UI_State.SELECT_ENEMY);
                                            Debug.Log("found: " + FF_Game.main.mixRecipes[j].result.Name + "       ID: " + j);
                                            return;
                                        }
                                    }
                                    // With no matching recipe the mix still goes ahead, with item
                                    // index -1, aimed at all allies with no switching.
                                    currentItem = -1;
                                    TargetSelectionType = FF_Game.Group_Type.ALL_ONLY;
                                    canSwitchTargets = false;
                                    SetUIState(UI_State.SELECT_ALLY);
                                    AudioManager.SFX.PlayOneShot(AudioManager.FF_Select);
                                    return;
                                }
                            }
                            AudioManager.SFX.PlayOneShot(AudioManager.FF_Error);
                        }
                        break;
                        #endregion
            }
        }

        /// <summary>
        /// Gives back both reserved mix items through AddItem and clears the command, but only
        /// while a mix is pending. Otherwise it does nothing.
        /// </summary>
        private void ReturnMixItems()
        {
            if (currentFunctionCommand.ToLower() == "mix")
            {
                if (!string.IsNullOrEmpty(mixItems[0]))
                {
                    FF_Game.main.AddItem(mixItems[0]);
                }

                if (!string.IsNullOrEmpty(mixItems[1]))
                {
                    FF_Game.main.AddItem(mixItems[1]);
                }
                currentFunctionCommand = string.Empty;
            }
        }

        /// <summary>
        /// Runs fast-forward and the menus every frame until disableFastForward is set.
        /// </summary>
        private void Update()
        {
            if(disableFastForward)
            {
                return;
            }

            // Holding the toggle runs the game and the music at triple speed; releasing it
            // restores normal speed. Every timed wait here uses scaled time, so waits get shorter
            // too.
            if (InputOperator.Input.rToggle.WasPressed)
            {
                Time.timeScale = 3;
                AudioManager.BGM.pitch = 3;
            }
            else if (InputOperator.Input.rToggle.WasReleased)
            {
                Time.timeScale = 1;
                AudioManager.BGM.pitch = 1;
            }
            UI_Movement();
        }

        /// <summary>
        /// Shows a one-line message whose box is 7 units wide per character and 20 tall, so a
        /// 10-character message gets a 70-unit box. A null or empty message hides the window.
        /// </summary>
        public void Action_Window(string messageToDisplay)
        {
            CanvasGroup canvasGroup = transform.Find("_Windows/_ACTIONWindow").GetComponent<CanvasGroup>();
            if (string.IsNullOrEmpty(messageToDisplay))
            {
                canvasGroup.alpha = 0;
            }
            else
            {
                canvasGroup.transform.Find("window_skin").GetComponent<RectTransform>().sizeDelta = new Vector2(messageToDisplay.Length * 7, 20);
                canvasGroup.transform.Find("TEXT").GetComponent<Text>().text = messageToDisplay;
                canvasGroup.alpha = 1;
            }
        }

        /// <summary>
        /// Victory sequence. It shows EXP and spoils, waits for a button, levels up survivors,
        /// shows level-up and new spells, clears the slot penalties, runs the roulette, then resets
        /// EXP and spawns the next group.
        /// </summary>
        private IEnumerator Victory_Window()
        {
            string actorsWhoLevelUp = string.Empty;
            bool didSomeoneLevelUp = false;
            List<string> spellsThatHaveBeenLearned = new List<string>();
            CanvasGroup groupCanvas = transform.Find("_Windows/_VICTORYWindow").GetComponent<CanvasGroup>();
            CanvasGroup groupCanvasLevel = transform.Find("_Windows/_LEVELUPWindow").GetComponent<CanvasGroup>();
            CanvasGroup groupCanvasMagic = groupCanvasLevel.transform.Find("_MAGICWindow").GetComponent<CanvasGroup>();
            Image window = groupCanvas.transform.Find("window_skin").GetComponent<Image>();
            Image window_level = groupCanvasLevel.transform.Find("window_skin").GetComponent<Image>();
            Text abilityText = groupCanvasMagic.transform.Find("TEXT").GetComponent<Text>();

            groupCanvas.alpha = 0;
            groupCanvasLevel.alpha = 0;
            // Window heights reset each time: 30 for victory, raised to 50 when there are spoils,
            // and 20 for the level-up list plus 10 per actor who levelled.
            window.rectTransform.sizeDelta = new Vector2(window.rectTransform.sizeDelta.x, 30);
            window_level.rectTransform.sizeDelta = new Vector2(window_level.rectTransform.sizeDelta.x, 20);
            groupCanvas.transform.Find("EXP_Value").GetComponent<Text>().text = totalEXP.ToString();
            if (victorySpoils.Count > 0)
            {
                window.rectTransform.sizeDelta = new Vector2(window.rectTransform.sizeDelta.x, 50);
                foreach(string spoil in victorySpoils)
                {
                    groupCanvas.transform.Find("ITEMS").GetComponent<Text>().text += "+" + spoil + "\n";
                    FF_Game.main.AddItem(spoil);
                }
            }
            victorySpoils.Clear();

            groupCanvas.alpha = 1;
            yield return new WaitForSeconds(0.5f);

            yield return new WaitUntil(() => InputOperator.Input.buttonDOWN.WasPressed || InputOperator.Input.buttonRIGHT.WasPressed);

            foreach(FF_Game.Actor actor in FF_Game.main.actors)
            {
                if(actor.HP > 0)
                {
                    // Every living actor receives the full total, not a share of it.
                    actor.currentEXP += totalEXP;
                    // Levels repeat while EXP covers the requirement at the current level. For
                    // example, 130 EXP against a requirement of 80 leaves 50 and one level; the
                    // next requirement is then checked the same way.
                    while (actor.currentEXP >= (int)actor.EXPNeeded.Evaluate(actor.level / 100f))
                    {
                        actor.currentEXP -= (int)actor.EXPNeeded.Evaluate(actor.level / 100f);
                        actor.level++;
                        // A level-up also restores HP and MP by setting 9999 and removes poison,
                        // paralysis, blind and silence.
                        actor.HP = 9999;
                        actor.MP = 9999;
                        actor.LearnMagic(ref spellsThatHaveBeenLearned);
                        didSomeoneLevelUp = true;

                        actor.currentStatus.Remove(FF_Game.Status_Effect.POISON);
                        actor.currentStatus.Remove(FF_Game.Status_Effect.PARALYSIS);
                        actor.currentStatus.Remove(FF_Game.Status_Effect.BLIND);
                        actor.currentStatus.Remove(FF_Game.Status_Effect.SILENCE);
                    }
                    // The flag is cleared for each actor, so the level-up list names only actors
                    // who gained a level.
                    if(didSomeoneLevelUp)
                    {
                        actorsWhoLevelUp += actor.Name + " is LEVEL " + actor.level + "!\n";
                        window_level.rectTransform.sizeDelta = new Vector2(window_level.rectTransform.sizeDelta.x, window_level.rectTransform.sizeDelta.y + 10);
                        didSomeoneLevelUp = false;
                    }
                    actor.RefreshData();
                }
            }

            if(!string.IsNullOrEmpty(actorsWhoLevelUp))
            {
                groupCanvasLevel.transform.Find("TEXT").GetComponent<Text>().text = string.Empty;
                groupCanvasLevel.transform.Find("TEXT").GetComponent<Text>().text = actorsWhoLevelUp;
                groupCanvasLevel.alpha = 1;
                yield return new WaitForSeconds(0.2f);

                yield return new WaitUntil(() => InputOperator.Input.buttonDOWN.WasPressed || InputOperator.Input.buttonRIGHT.WasPressed);

                // Spell names from every actor's level-ups are joined with commas and shown in one
                // window after the level list.
                if (spellsThatHaveBeenLearned.Count > 0)
                {
                    abilityText.text = string.Empty;
                    for (int i = 0; i < spellsThatHaveBeenLearned.Count; i++)
                    {
                        abilityText.text += spellsThatHaveBeenLearned[i];

                        if(i < spellsThatHaveBeenLearned.Count -1)
                        {
                            abilityText.text += ", ";
                        }
                    }
                    groupCanvasMagic.alpha = 1;
                    yield return new WaitForSeconds(0.2f);
                    yield return new WaitUntil(() => InputOperator.Input.buttonDOWN.WasPressed || InputOperator.Input.buttonRIGHT.WasPressed);
                    groupCanvasMagic.alpha = 0;
                    yield return new WaitForSeconds(0.1f);
                }
            }
            yield return new WaitForSeconds(0.1f);
            groupCanvas.alpha = 0;
            groupCanvasLevel.alpha = 0;
            groupCanvas.transform.Find("ITEMS").GetComponent<Text>().text = string.Empty;
            // The penalties were rolled before this battle. Clearing them before the roulette
            // limits each one to a single battle.
            disableMagic = false;
            disableDefend = false;
            disableItem = false;

            // The roulette may raise chapter and changes battleStage, and CreateEnemies below
            // reads both.
            yield return StartCoroutine(VictorySlots());

            foreach (FF_Game.Actor actor in FF_Game.main.actors)
            {
                actor.DealDamage(0);
            }

            // Zeroing the total makes the next EnemyWindow_Refresh add up the new group's EXP.
            totalEXP = 0;
            CreateEnemies(ENEMYGROUP_I_WANT_TO_TEST);
            EnemyWindow_Refresh();
            // The override is used once. Without this reset, a superboss rolled by outcome 11
            // would come back after every later victory.
            ENEMYGROUP_I_WANT_TO_TEST = null;
        }

        /// <summary>
        /// Between-battle roulette. After a boss it moves to the next chapter. It spins the current
        /// stage's reel until a button is held, snaps it to a 64-unit band, applies that outcome,
        /// asks whether to continue after stage 4, advances battleStage and saves.
        /// </summary>
        private IEnumerator VictorySlots()
        {
            #region Unpredictable variables
            // Cursor x position above each of the five reels, indexed by battleStage.
            int[] cursorSlot = new int[] { -235, -155, -80, -5, 120 };
            int slotReferenceToCheck = 0;
            bool isYes = false;
            float normalizedValue = 0;
            float startForEnd = 0;
            float currentTime = 0;
            float finalY = 0;
            #endregion
            #region Predictable variables
            CanvasGroup groupCanvas = null;
            CanvasGroup groupCanvasChoice = null;
            RectTransform slot = null;
            Image cursorImage = null;
            Image backgroundChange = transform.Find("background").GetComponent<Image>();
            #endregion

            #region Setup the Slots
            // Only after a boss: the background fades out, the chapter advances with new art,
            // fades back in, the reels are rerolled and the stage count restarts at 0.
            if (battleStage > 4)
            {
                for (int i = 4; i >= 0; i--)
                {
                    yield return new WaitForSeconds(0.25f);
                    backgroundChange.color = Color.white * (i * 0.25f);
                }
                if(chapter >= 0 && chapter < 7)
                {
                    // Chapters 0 to 6 each unlock the achievement at FF_STAGE0 plus the chapter
                    // number.
                    AchievementManager.AchievementUnlock(AchievementManager.Achievement.FF_STAGE0 + chapter);
                }
                chapter++;
                transform.Find("background").GetComponent<Image>().sprite = System.DateTime.Now.Hour < 19 && System.DateTime.Now.Hour > 6 ? backgrounds[chapter].spriteDay : backgrounds[chapter].spriteNight;
                yield return new WaitForSeconds(0.25f);
                for (int i = 0; i <= 4; i++)
                {
                    backgroundChange.color = Color.white * (i * 0.25f);
                    yield return new WaitForSeconds(0.25f);
                }
                Slots_Randomize();
                battleStage = 0;
                yield return new WaitForSeconds(0.25f);
            }
            #endregion


            groupCanvas = transform.Find("_Windows/_SLOTS").GetComponent<CanvasGroup>();
            groupCanvasChoice = groupCanvas.transform.Find("SLOT_Boss").GetComponent<CanvasGroup>();
            slot = groupCanvas.transform.Find("Slot" + battleStage + "/Slot/SlotParent").GetComponent<RectTransform>();
            cursorImage = groupCanvas.transform.Find("Cursor").GetComponent<Image>();

            cursorImage.rectTransform.anchoredPosition = new Vector2(cursorSlot[battleStage], 235);
            // Every reel is greyed and then the current stage's reel is shown in white.
            for (int i = 0; i < 5; i++)
            {
                foreach (Image img in groupCanvas.transform.Find("Slot" + i + "/Slot").GetComponentsInChildren<Image>())
                {
                    img.color = Color.gray;
                }
            }
            foreach (Image img in slot.GetComponentsInChildren<Image>())
            {
                img.color = Color.white;
            }

            groupCanvas.alpha = 1;
            groupCanvasChoice.alpha = 0;
            yield return new WaitForSeconds(0.2f);

            // The buttons are read as held controls. Because currentTime returns to 0 after
            // passing 1, the reel keeps cycling from y 0 to -320 until DOWN or RIGHT is held.
            while (currentTime <= 1 && (!InputOperator.Input.buttonDOWN && !InputOperator.Input.buttonRIGHT))
            {
                currentTime += Time.deltaTime;
                normalizedValue = currentTime;

                slot.anchoredPosition = Vector2.Lerp(new Vector2(slot.anchoredPosition.x, 0), new Vector2(slot.anchoredPosition.x, -320), normalizedValue);
                if(currentTime > 1)
                {
                    currentTime = 0;
                }
                if (InputOperator.Input.buttonDOWN || InputOperator.Input.buttonRIGHT)
                {
                    break;
                }
                yield return null;
            }
            AudioManager.SFX.PlayOneShot(AudioManager.FF_Select);
            currentTime = 0;

            yield return new WaitForSeconds(0.1f);
            // Each band of 64 units maps to one image: y -150 lies between -128 and -192, so the
            // reel settles at -128 and reads Image2. Any value outside 0..-320 settles at -320 and
            // reads Image0.
            if ((slot.anchoredPosition.y <= -0f && slot.anchoredPosition.y > -64f))
            {
                finalY = -0;
                slotReferenceToCheck = 0;
            }
            else if ((slot.anchoredPosition.y <= -64f && slot.anchoredPosition.y > -128f))
            {
                finalY = -64;
                slotReferenceToCheck = 1;
            }
            else if ((slot.anchoredPosition.y <= -128f && slot.anchoredPosition.y > -192f))
            {
                finalY = -128;
                slotReferenceToCheck = 2;
            }
            else if ((slot.anchoredPosition.y <= -192f && slot.anchoredPosition.y > -256f))
            {
                finalY = -192;
                slotReferenceToCheck = 3;
            }
            else if ((slot.anchoredPosition.y <= -256f && slot.anchoredPosition.y > -320f))
            {
                finalY = -256;
                slotReferenceToCheck = 4;
            }
            else
            {
                finalY = -320;
                slotReferenceToCheck = 0;
            }
            startForEnd = slot.anchoredPosition.y;
            currentTime = 0;


            // The reel slides to its settling point over one second of scaled time. A button press
            // stops the slide, and the line after the loop still snaps it exactly.
            while (currentTime <= 1)
            {
                currentTime += Time.deltaTime;
                normalizedValue = currentTime;
                slot.anchoredPosition = Vector2.Lerp(new Vector2(slot.anchoredPosition.x, startForEnd), new Vector2(slot.anchoredPosition.x, finalY), normalizedValue);
                if (InputOperator.Input.buttonDOWN.WasPressed || InputOperator.Input.buttonRIGHT.WasPressed)
                {
                    AudioManager.SFX.PlayOneShot(AudioManager.FF_Select);
                    break;
                }
                yield return null;
            }
            slot.anchoredPosition = new Vector2(slot.anchoredPosition.x, finalY);





            //Figure out reference ID
            for (int i = 0; i < slots.Length; i++)
            {
                // slotReferenceToCheck first holds an image index and is replaced here by the
                // outcome index whose sprite matches. With no match it keeps the image index.
                if (slots[i].spriteToReference == slot.Find("Image" + slotReferenceToCheck).GetComponent<Image>().sprite)
                {
                    slotReferenceToCheck = i;
                    break;
                }
            }

            //Set text
            groupCanvas.transform.Find("SLOT_Description/Description").GetComponent<Text>().text = slots[slotReferenceToCheck].description;
            groupCanvas.transform.Find("SLOT_Description").GetComponent<CanvasGroup>().alpha = 1;

            #region Actually do the slot stuff
            yield return new WaitForSeconds(0.1f);
            yield return new WaitUntil(() => InputOperator.Input.buttonDOWN.WasPressed || InputOperator.Input.buttonRIGHT.WasPressed);
            // Waits for a press on the description, then applies the outcome. The comments on each
            // case describe its effect.
            switch (slotReferenceToCheck)
            {
                //KO party members whose level is a multiple of 3
                case 0:
                    foreach (FF_Game.Actor actor in FF_Game.main.actors)
                    {
                        if (actor.level % 3 == 0)
                        {
                            actor.DealDamage(99999);
                        }
                    }
                    break;
                //cure status effects and fully heal HP and MP
                case 1:
                    foreach (FF_Game.Actor actor in FF_Game.main.actors)
                    {
                        actor.currentStatus.Remove(FF_Game.Status_Effect.POISON);
                        actor.currentStatus.Remove(FF_Game.Status_Effect.PARALYSIS);
                        actor.currentStatus.Remove(FF_Game.Status_Effect.BLIND);
                        actor.currentStatus.Remove(FF_Game.Status_Effect.SILENCE);
                        actor.currentStatus.Remove(FF_Game.Status_Effect.KO);
                        actor.MP += 99999;
                        actor.DealDamage(-99999);
                    }
                    break;
                //cause POISON to all party members
                case 2:
                    foreach (FF_Game.Actor actor in FF_Game.main.actors)
                    {
                        actor.currentStatus.Add(FF_Game.Status_Effect.POISON);
                        actor.PlayStatusAnimation();
                    }
                    break;
                //energy drain party members
                case 3:
                    foreach (FF_Game.Actor actor in FF_Game.main.actors)
                    {
                        if (actor.level > 1)
                        {
                            // Levels drop by 20% rounded down: 10 becomes 8 and 2 becomes 1. Level
                            // 1 is left as it is.
                            actor.level = (int)(actor.level * 0.80f);
                            actor.HP = actor.HP;
                            actor.DealDamage(0);
                        }
                    }
                    break;
                //KO party members whose level is a multiple of 4
                case 4:
                    foreach (FF_Game.Actor actor in FF_Game.main.actors)
                    {
                        if (actor.level % 4 == 0)
                        {
                            actor.DealDamage(99999);
                        }
                    }
                    break;
                //disable defend
                case 5:
                    disableDefend = true;
                    break;
                //give SILENCE to all party members
                case 6:
                    foreach (FF_Game.Actor actor in FF_Game.main.actors)
                    {
                        actor.currentStatus.Add(FF_Game.Status_Effect.SILENCE);
                        actor.PlayStatusAnimation();
                    }
                    break;
                //give CONFUSION to all party members
                case 7:
                    foreach (FF_Game.Actor actor in FF_Game.main.actors)
                    {
                        if (actor.HP > 0 && !actor.currentStatus.Contains(FF_Game.Status_Effect.CONFUSION))
                        {
                            actor.currentStatus.Add(FF_Game.Status_Effect.CONFUSION);
                        }
                    }
                    break;
                //fully heal living party members
                case 8:
                    foreach (FF_Game.Actor actor in FF_Game.main.actors)
                    {
                        if (actor.HP > 0)
                        {
                            actor.DealDamage(-99999);
                        }
                    }
                    break;
                //disable magic for party
                case 9:
                    disableMagic = true;
                    break;
                //add PROTECT and SHELL to everybody
                case 10:
                    foreach (FF_Game.Actor actor in FF_Game.main.actors)
                    {
                        actor.currentStatus.Add(FF_Game.Status_Effect.PROTECT);
                        actor.currentStatus.Add(FF_Game.Status_Effect.SHELL);
                        actor.PlayStatusAnimation();
                    }
                    break;
                //next battle is against the superboss
                case 11:
                    // Read in Victory_Window when the next group is created, and cleared there
                    // afterwards.
                    ENEMYGROUP_I_WANT_TO_TEST = superbosses[0].enemyGroups[0];
                    break;
                //refill MP
                case 12:
                    foreach (FF_Game.Actor actor in FF_Game.main.actors)
                    {
                        if (actor.HP > 0)
                        {
                            actor.MP += 99999;
                            actor.DealDamage(0);
                        }
                    }
                    break;
                //disable items
                case 13:
                    disableItem = true;
                    break;
                //give a random item
                case 14:
                    string item = string.Empty;
                    // Gives nothing when this chapter's pool is empty.
                    if(stages[chapter].randomItems.Length > 0)
                    {
                        item = stages[chapter].randomItems[UnityEngine.Random.Range(0, stages[chapter].randomItems.Length)];
                        FF_Game.main.AddItem(item);
                        Debug.Log(item);
                    }
                    break;
            }

            // After the fourth stage the player chooses whether to go on. Yes lets battleStage
            // become 5, a boss fight. No sets it to -1 so the increment below restarts the chapter
            // at stage 0.
            if (battleStage == 4)
            {
                isYes = true;
                cursorImage.rectTransform.anchoredPosition = new Vector2(0, isYes ? 275 : 255);
                groupCanvasChoice.alpha = 1;
                yield return new WaitForSeconds(0.1f);

                // Up or down flips the choice, and the cursor sits at y 275 for yes and 255 for
                // no. Only the DOWN button confirms.
                while (!InputOperator.Input.buttonDOWN.WasPressed)
                {
                    if (InputOperator.Input.dUp.WasPressed || InputOperator.Input.dDown.WasPressed)
                    {
                        isYes = isYes ? false : true;
                        AudioManager.SFX.PlayOneShot(AudioManager.FF_Move);
                    }
                    cursorImage.rectTransform.anchoredPosition = new Vector2(0, isYes ? 275 : 255);
                    yield return null;
                }
                AudioManager.SFX.PlayOneShot(AudioManager.FF_Select);

                if (!isYes)
                {
                    battleStage = -1;
                }
            }
            #endregion

            groupCanvas.transform.Find("SLOT_Description").GetComponent<CanvasGroup>().alpha = 0;
            groupCanvas.alpha = 0;
            #region Reset the screen

            groupCanvas.alpha = 0;
            battleStage++;
            #endregion

            #region Memo
            // Saves progress after every roulette: chapter and the already advanced stage,
            // inventory, every actor's state, and the achievement counters.
            SaveSystem.Minigame_FFMemoInfo memoData = new SaveSystem.Minigame_FFMemoInfo();

            memoData.chapter = chapter;
            memoData.stage = battleStage;
            memoData.saved_charData = new SaveSystem.Minigame_FFMemoInfo.characterData[FF_Game.main.actors.Count];

            memoData.itemAmounts = new int[inventory.Count];
            memoData.itemNames = inventory.ToArray();

            // Amounts are matched by exact, case-sensitive name, and a later duplicate name in
            // items overwrites an earlier one. A name with no match stays at 0.
            for (int i = 0; i < memoData.itemAmounts.Length; i++)
            {
                for (int j = 0; j < FF_Game.main.items.Count; j++)
                {
                    if (memoData.itemNames[i] == FF_Game.main.items[j].Name)
                    {
                        memoData.itemAmounts[i] = FF_Game.main.items[j].amount;
                    }
                }
            }

            for (int i = 0; i < FF_Game.main.actors.Count; i++)
            {
                memoData.saved_charData[i].nameToSave = FF_Game.main.actors[i].Name;
                memoData.saved_charData[i].classID = FF_Game.main.actors[i].classID;
                memoData.saved_charData[i].level = FF_Game.main.actors[i].level;
                memoData.saved_charData[i].HP = FF_Game.main.actors[i].HP;
                memoData.saved_charData[i].MP = FF_Game.main.actors[i].MP;
                memoData.saved_charData[i].currentStatus = FF_Game.main.actors[i].currentStatus.ToArray();
		        memoData.saved_charData[i].additionalEXP = FF_Game.main.actors[i].currentEXP;
            }

            memoData.ach_enemiesDefeated = FF_Game.main.ach_enemiesDefeated;
            memoData.ach_mix = FF_Game.main.ach_mix;
            memoData.ach_supply = FF_Game.main.ach_supply;

            SaveSystem.Save_FFMemoData(memoData);
            Debug.Log("saved achievement data [mix] --> " + memoData.ach_mix);
            #endregion
        }

        /// <summary>
        /// Ending sequence. It calls SaveSystem.Delete_FFMemoData, shows a series of texts with
        /// NES-style fades, unlocks achievements by each party slot's classID, KOs the party, locks
        /// fast-forward and opens the game-over window with new texts.
        /// </summary>
        private IEnumerator FinalEndGameText()
        {            
            SaveSystem.Delete_FFMemoData();
            #region Dumb Variables to get this to work
            Text finalText = transform.Find("text1").GetComponent<Text>();

            finalText.enabled = true;
            #endregion
            finalText.text = "As three gender-ambiguous heroes:\n" + FF_Game.main.actors[0].Name + ", " + FF_Game.main.actors[1].Name + " and " + FF_Game.main.actors[2].Name + "\nwent through their journey...";
            yield return StartCoroutine(FF_MainMenu.NESColorFade(finalText, true));
            yield return new WaitForSeconds(4f);
            yield return StartCoroutine(FF_MainMenu.NESColorFade(finalText, false));
            finalText.text = "They fought the greatest villain\nwith zero development and\nestablished plot device.";
            yield return StartCoroutine(FF_MainMenu.NESColorFade(finalText, true));
            yield return new WaitForSeconds(5f);
            yield return StartCoroutine(FF_MainMenu.NESColorFade(finalText, false));
            finalText.text = "With the [final_boss_name]\ndefeated, their quest on\nsaving the world\nis successful.";
            yield return StartCoroutine(FF_MainMenu.NESColorFade(finalText, true));
            yield return new WaitForSeconds(5f);
            yield return StartCoroutine(FF_MainMenu.NESColorFade(finalText, false));
            finalText.text = "And by \"saving the world\", I mean\n\"viciously slain all the creatures\nthat protect their homeland in cold\nblood because the game demands it\nfor progression\".";
            yield return StartCoroutine(FF_MainMenu.NESColorFade(finalText, true));
            yield return new WaitForSeconds(6f);
            yield return StartCoroutine(FF_MainMenu.NESColorFade(finalText, false));
            finalText.text = "And they lived\nhappily ever after...";
	        #region Story Completion Achievements
	        // Each of the three party slots has its own achievement for classID 0, 1 or 2. Other
	        // class IDs unlock nothing.
	        if (FF_Game.main.actors[0].classID == 0)
            	AchievementManager.AchievementUnlock(AchievementManager.Achievement.FF_WIN_DIMITRI_PHOTOGRAPHER);
	        else if (FF_Game.main.actors[0].classID == 1)
            	AchievementManager.AchievementUnlock(AchievementManager.Achievement.FF_WIN_DIMITRI_ASSASSIN);
	        else if (FF_Game.main.actors[0].classID == 2)
            	AchievementManager.AchievementUnlock(AchievementManager.Achievement.FF_WIN_DIMITRI_SOLDIER);

	        if (FF_Game.main.actors[1].classID == 0)
            	AchievementManager.AchievementUnlock(AchievementManager.Achievement.FF_WIN_IVAN_SOLDIER);
	        else if (FF_Game.main.actors[1].classID == 1)
            	AchievementManager.AchievementUnlock(AchievementManager.Achievement.FF_WIN_IVAN_SNIPER);
	        else if (FF_Game.main.actors[1].classID == 2)
            	AchievementManager.AchievementUnlock(AchievementManager.Achievement.FF_WIN_IVAN_MEDIC);

	        if (FF_Game.main.actors[2].classID == 0)
            	AchievementManager.AchievementUnlock(AchievementManager.Achievement.FF_WIN_RODION_THIEF);
	        else if (FF_Game.main.actors[2].classID == 1)
            	AchievementManager.AchievementUnlock(AchievementManager.Achievement.FF_WIN_RODION_CAPTAIN);
	        else if (FF_Game.main.actors[2].classID == 2)
            	AchievementManager.AchievementUnlock(AchievementManager.Achievement.FF_WIN_RODION_MAGE);
	        #endregion
            yield return StartCoroutine(FF_MainMenu.NESColorFade(finalText, true));
            yield return new WaitForSeconds(3f);
            finalText.text = "sike!";
            yield return new WaitForSeconds(1f);
            finalText.text = "they drank rakija and died\nfrom alcohol poisoning";
            yield return new WaitForSeconds(2f);

            // Every actor takes lethal damage and is refreshed so the display shows the whole
            // party KO.
            foreach (FF_Game.Actor actor in FF_Game.main.actors)
            {
                actor.DealDamage(99999);
                actor.RefreshData();
            }

            finalText.text = "see?";
            // Speed and pitch are reset before the pitch fade, as in the party-wipe path of
            // FunctionTurns.
            disableFastForward = true;
            Time.timeScale = 1;
            AudioManager.BGM.pitch = 1;
            AudioManager.main.StartCoroutine(AudioManager.BGM.FadePitch(0, 25));
            yield return new WaitForSeconds(1);
            finalText.enabled = false;
            transform.Find("_Windows/_GAMEOVERWindow/NameNum").GetComponent<Text>().text = "WASTED";
            transform.Find("_Windows/_GAMEOVERWindow/Message").GetComponent<Text>().text = "literally. lol";
            // Started without waiting; the game-over window then reloads the scene after its own
            // wipe.
            StartCoroutine(GameOver_Window());
        }

        /// <summary>
        /// Adds one random supply entry's items to the inventory and returns a message. At stage 5
        /// it draws from bossStages, otherwise from stages. {Potion, 3} gives three AddItem calls
        /// and "Found 3 Potion(s)!!!".
        /// </summary>
        public string Resupply()
        {
            int randID = 0;

            if(battleStage == 5)
            {
                // With an empty list, Random.Range(0, 0) returns 0, and the length check below
                // stops that index from being used.
                randID = UnityEngine.Random.Range(0, bossStages[chapter].supplyItems.Length);

                if (bossStages[chapter].supplyItems.Length > 0)
                {

                    for (int i = 0; i < bossStages[chapter].supplyItems[randID].supplyAmount; i++)
                    {
                        FF_Game.main.AddItem(bossStages[chapter].supplyItems[randID].supplyItem);
                    }
                    FF_Game.main.ach_supply++;
                    // Each successful resupply counts toward the gatherer achievement. At 30 it
                    // unlocks and the counter restarts at 0.
                    if(FF_Game.main.ach_supply >= 30)
                    {
                        AchievementManager.AchievementUnlock(AchievementManager.Achievement.FF_GATHERER);
                        FF_Game.main.ach_supply = 0;
                    }
                    return "Found " + bossStages[chapter].supplyItems[randID].supplyAmount + " " + bossStages[chapter].supplyItems[randID].supplyItem + "(s)!!!";
                }

            }
            else
            {
                randID = UnityEngine.Random.Range(0, stages[chapter].supplyItems.Length);

                if (stages[chapter].supplyItems.Length > 0)
                {

                    for (int i = 0; i < stages[chapter].supplyItems[randID].supplyAmount; i++)
                    {
                        FF_Game.main.AddItem(stages[chapter].supplyItems[randID].supplyItem);
                    }
                    FF_Game.main.ach_supply++;
                    if (FF_Game.main.ach_supply >= 30)
                    {
                        AchievementManager.AchievementUnlock(AchievementManager.Achievement.FF_GATHERER);
                        FF_Game.main.ach_supply = 0;
                    }
                    return "Found " + stages[chapter].supplyItems[randID].supplyAmount + " " + stages[chapter].supplyItems[randID].supplyItem + "(s)!!!";
                }
            }
            // Reached only when the chosen stage's supply list is empty.
            return "No items were gathered!"; 
        }

        #region Misc.
        /// <summary>
        /// Returns the live cache itself, so callers see every later Clear and AddRange from
        /// EnemyWindow_Refresh.
        /// </summary>
        public List<FF_Enemy> enemyListReference
        {
            get
            {
                return enemies;
            }
        }

        /// <summary>
        /// Returns the live inventory list itself, not a copy.
        /// </summary>
        public List<string> inventoryReference
        {
            get
            {
                return inventory;
            }
        }
        #endregion
    }
}
