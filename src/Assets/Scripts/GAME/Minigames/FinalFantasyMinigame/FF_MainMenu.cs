/*
 * Runs the party-setup menu of the minigame. It plays a short text intro, then lets the player
 * pick a job and edit a name for each of three character slots, toggle a CRT screen effect, load
 * the memo save, start a new game or leave the scene. A single `MainMenu_State` value drives
 * everything. `Update` hands input to `UI_Movement` unless the state is NONE. The animation
 * coroutines set NONE while they run, then restore a state and call `RefreshSettings`, which
 * places the cursor and redraws the slots. Starting a game copies job or save data onto
 * `FF_Game.main.actors`, and `BattleStart` then hands control to `FF_BattleSystem` and destroys
 * this menu.
 */
using Assets.Pixelation.Scripts;
using JetFistGames.RetroTVFX;
using SaveNamespace;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace FinalFantasyMinigame
{
    public class FF_MainMenu : MonoBehaviour
    {
        /// <summary>
        /// Hides `UnityEngine.Input` inside this class, so every `Input.` read below goes through
        /// `InputOperator.Input` instead.
        /// </summary>
        static InputOperator.GameInputData Input { get { return InputOperator.Input; } }
        /// <summary>
        /// One selectable job for one character. When a game starts, its fields are copied one for
        /// one onto an actor. The job's index in its character's list is the `classID` kept on the
        /// actor and in the memo save.
        /// </summary>
        [System.Serializable]
        public struct Job
        {
            public string jobName;
            public Sprite jobSprite;
            public AnimationCurve HP;
            public AnimationCurve defense;
            public AnimationCurve totalEXPNeeded;
            public Vector2 damage;
            public FF_Game.Actor.AbilityLearn[] abilitiesToLearn;
        }

        /// <summary>
        /// Loaded once in `Start`. Its `isLoaded` flag decides whether the memo option greys out
        /// and whether choosing it loads anything.
        /// </summary>
        private SaveSystem.Minigame_FFMemoInfo memoSaveData;
        /// <summary>
        /// Static, so it outlives this object's `Destroy` and a reload of the scene. Once the intro
        /// has ended once, later `Start` calls go straight to `Intro_Skip`.
        /// </summary>
        private static bool skipIntro = false;

        /// <summary>
        /// Per slot, the index of the chosen job in that slot's list. It starts at 0 and is written
        /// only when a job is confirmed in JOB_SELECT.
        /// </summary>
        int[] actorJob = new int[3];
        [SerializeField]
        string[] actorNames = new string[3] { "Dimitri", "Ivan", "Rodion" };

        [SerializeField]
        List<Job> char0Jobs = new List<Job>();
        [SerializeField]
        List<Job> char1Jobs = new List<Job>();
        [SerializeField]
        List<Job> char2Jobs = new List<Job>();

        [SerializeField]
        CanvasGroup[] menuGroups;
        [SerializeField]
        Text[] introText;
        [SerializeField]
        Image cursor;
        [SerializeField]
        AudioClip[] windowAudio = new AudioClip[2];
        [SerializeField]
        AudioClip battleStart;

        /// <summary>
        /// Working copy of the name being edited, at most 10 characters. It reaches `actorNames`
        /// only through NAME_CONFIRM.
        /// </summary>
        string nameChanger;

        private MainMenu_State currentState;
        private int currentJob;
        /// <summary>
        /// `currentMenu` is the selected slot (0 to 2) and `currentOption` the bottom-row option (0
        /// to 3). `currentNameX`/`currentNameY` are the column (0 to 12) and row (0 to 5) in the
        /// letter grid.
        /// </summary>
        private int currentMenu;
        private int currentOption;
        private int currentNameX = 0;
        private int currentNameY = 0;

        FF_BattleSystem battleReference;

        /// <summary>
        /// JOB, NAME and OPTIONS are the three main rows that up and down cycle through. JOB_SELECT
        /// is an open job list, NAME_SELECT the letter grid, and NAME_CANCEL/NAME_CONFIRM the two
        /// buttons below it. NONE blocks all input during animations and scene changes, and INTRO
        /// blocks it during the intro.
        /// </summary>
        private enum MainMenu_State
        {
            JOB, JOB_SELECT,
            NAME, NAME_SELECT, NAME_CANCEL, NAME_CONFIRM,
            OPTIONS, NONE, INTRO
        }

        private void Start()
        {
            // Both groups start hidden, so neither shows before the intro or the skip path decides
            // which one appears.
            menuGroups[0].alpha = 0;
            menuGroups[1].alpha = 0;
            // The stored volume is an integer step scaled to the 0 to 1 listener range; a stored 7
            // gives 0.7.
            AudioListener.volume = PlayerPrefs.GetInt("_volume") / 10f;
            memoSaveData = SaveSystem.Load_FFMemoData();
            transform.Find("_MainWindow/JobSelection/memo_window/text").GetComponent<Text>().color = memoSaveData.isLoaded ? Color.white : Color.gray;
            battleReference = FF_Game.main.GetComponent<FF_BattleSystem>();
            // Music coroutines are started on `AudioManager.main` rather than here, so the
            // `StopAllCoroutines` calls in this class cannot cut them off.
            AudioManager.main.StartCoroutine(AudioManager.BGM_Play(FF_Game.main.mainMenuMusic));
            if (!skipIntro)
                StartCoroutine(IntroShow());
            else
                Intro_Skip();
        }

        /// <summary>
        /// Fades each intro line in with `NESColorFade`. Before moving to the next line it waits
        /// for a timeout or a confirm press, then waits for one more press before hiding the panel
        /// and calling `Intro_Skip`.
        /// </summary>
        private IEnumerator IntroShow()
        {
            float textShownAt = 0; 
            menuGroups[1].alpha = 1; 
            currentState = MainMenu_State.INTRO;
            foreach (Text intro in introText)
                intro.color = Color.clear;
            yield return new WaitForSeconds(0.5f);
            for (int i = 0; i < introText.Length; i++)
            {
                textShownAt = Time.time; StartCoroutine(NESColorFade(introText[i], true));
                yield return new WaitUntil(() => Time.time > textShownAt + (3 + i) || Input.buttonDOWN.WasPressed);
            }
            // Even after every line has shown, the intro only ends on an explicit confirm press.
            yield return new WaitUntil(() => Input.buttonDOWN.WasPressed);
            foreach (Text intro in introText)
                intro.enabled = false;
            yield return new WaitForSeconds(0.25f);
            menuGroups[1].alpha = 0;
            yield return new WaitForSeconds(0.25f);
            Intro_Skip();
        }

        /// <summary>
        /// Steps the colour through greys in quarters, 0.25 s per step, then lands on the end
        /// colour. Fading in shows 0, 0.25, 0.5 and 0.75 grey and then white, about 1 s in all.
        /// Fading out shows 1.0, 0.75, 0.5 and 0.25 and then clear. Being static, it runs on
        /// whichever component starts it.
        /// </summary>
        public static IEnumerator NESColorFade(Text textToChangeColor, bool fadeIn)
        {
            for (int i = fadeIn ? 0 : 4; !fadeIn ? i > 0 : i < 4; i += fadeIn ? 1 : -1)
            {
                textToChangeColor.color = new Color(0.25f * i, 0.25f * i, 0.25f * i, 1);
                yield return new WaitForSeconds(0.25f);
            }
            textToChangeColor.color = fadeIn ? Color.white : Color.clear;
        }

        /// <summary>
        /// Serves both as the end of `IntroShow` and as the direct path from `Start`, so it must
        /// work whether or not the intro ran.
        /// </summary>
        private void Intro_Skip()
        {
            // Stops `IntroShow` and any running fades first, so none of them touch the intro texts
            // after their parent is destroyed.
            StopAllCoroutines();
            // Deactivating first hides the panel at once, because Unity only carries out `Destroy`
            // at the end of the frame.
            introText[0].transform.parent.gameObject.SetActive(false);
            Destroy(introText[0].transform.parent.gameObject);
            skipIntro = true;
            currentState = MainMenu_State.JOB;
            // Fills in every slot and places the cursor for JOB before the menu group becomes
            // visible.
            RefreshSettings();
            menuGroups[0].alpha = 1;
        }

        /// <summary>
        /// Plays the battle transition. It flashes the `Chunky` effect ten times, for 10 × (0.02 +
        /// 0.025) = 0.45 s, then hides this canvas, swaps the music and starts the battle.
        /// </summary>
        private IEnumerator BattleStart()
        {
            Chunky chunkyEffect = FindObjectOfType<Chunky>();

            AudioManager.SFX.PlayOneShot(battleStart);
            chunkyEffect.enabled = true;
            yield return new WaitForSeconds(0.025f);
            for (int i = 0; i < 10; i++)
            {
                chunkyEffect.Color = new Color(0.9f, 0.9f, 0.9f);
                yield return new WaitForSeconds(0.02f);
                chunkyEffect.Color = Color.white;
                yield return new WaitForSeconds(0.025f);
            }
            GetComponent<Canvas>().enabled = false;
            chunkyEffect.enabled = false;
            yield return new WaitForSeconds(0.5f);
            AudioManager.BGM.Stop();
            yield return new WaitForSeconds(0.5f);
            AudioManager.main.StartCoroutine(AudioManager.BGM_Play(FF_Game.main.battleMusic));
            yield return new WaitForSeconds(1);
            // The battle coroutine runs on `battleReference`, and the music on
            // `AudioManager.main`, because the `Destroy` on the next line stops every coroutine
            // owned by this object.
            battleReference.StartCoroutine(battleReference.BattleStart());
            Destroy(gameObject); 
        }

        /// <summary>
        /// Any index other than 0 or 1, negative values included, returns the third list.
        /// </summary>
        private List<Job> GetCharacterJobs(int character)
        {
            switch (character)
            {
                case 0:
                    return char0Jobs;
                case 1:
                    return char1Jobs;
                default:
                    return char2Jobs;
            }
        }

        /// <summary>
        /// Blinks a caret in the name field every 0.5 s while the grid is active. It pads the name
        /// with underscores to 10 characters, and on alternate frames puts a space in place of the
        /// first underscore. "Ivan" shows as "Ivan______" and then "Ivan _____". Leaving
        /// NAME_SELECT, including moving onto the cancel or confirm button, ends the loop at its
        /// next check.
        /// </summary>
        private IEnumerator NameChangerDisplay()
        {
            Text textObjAnimation = transform.Find("_MainWindow/NameSelection/text1").GetComponent<Text>();
            while (currentState == MainMenu_State.NAME_SELECT)
            {
                textObjAnimation.text = nameChanger;
                for (int i = nameChanger.Length; i < 10; i++)
                    textObjAnimation.text += "_";
                yield return new WaitForSeconds(0.5f);
                textObjAnimation.text = nameChanger + " ";
                for (int i = nameChanger.Length + 1; i < 10; i++)
                    textObjAnimation.text += "_";
                yield return new WaitForSeconds(0.5f);
            }
        }

        /// <summary>
        /// Moves the cursor to the position for the current state. Outside the name-entry states
        /// and NONE, it also redraws every slot's name, job title and sprite from `actorNames` and
        /// `actorJob`.
        /// </summary>
        private void RefreshSettings()
        {
            int[] cursorX;
            int[] cursorY;
            switch (currentState)
            {
                case MainMenu_State.JOB:
                    // Slots 0, 1 and 2 give x = -275, -75 and 125, which are 200 units apart.
                    cursor.rectTransform.anchoredPosition = new Vector2(200 * (currentMenu - 1) - 75, 25);
                    break;
                case MainMenu_State.JOB_SELECT:
                    // Job rows step 85 units down, so job 2 sits at y = -145.
                    cursor.rectTransform.anchoredPosition = new Vector2(200 * (currentMenu - 1) - 75, (85 * (-1 * currentJob)) + 25);
                    break;
                case MainMenu_State.NAME:
                    cursor.rectTransform.anchoredPosition = new Vector2(200 * (currentMenu - 1) - 100, -50);
                    break;
                case MainMenu_State.NAME_SELECT:
                    // A grid of 13 columns by 6 rows, with a wider gap between the sixth and
                    // seventh columns. The movement code limits row 5 to columns 0 to 2, giving 13
                    // × 5 + 3 = 68 cells, one per letter in `possibleLetters`.
                    cursorX = new int[13] { -305, -265, -225, -185, -145, -105, -15, 35, 75, 115, 155, 195, 235 };
                    cursorY = new int[6] { 80, 45, 10, -25, -60, -95 };
                    cursor.rectTransform.anchoredPosition = new Vector2(cursorX[currentNameX], cursorY[currentNameY]);
                    break;
                case MainMenu_State.NAME_CANCEL:
                    cursor.rectTransform.anchoredPosition = new Vector2(-30, -130);
                    break;
                case MainMenu_State.NAME_CONFIRM:
                    cursor.rectTransform.anchoredPosition = new Vector2(170, -130);
                    break;
                case MainMenu_State.OPTIONS:
                    cursorX = new int[4] { -145, -45, 130, 250 };
                    cursor.rectTransform.anchoredPosition = new Vector2(cursorX[currentOption], -130);
                    break;
            }
            // `ToggleNameSelection` blanks the names and job titles during name entry, so they are
            // only rewritten once the state is back outside these states.
            if (currentState != MainMenu_State.NAME_SELECT && currentState != MainMenu_State.NAME_CONFIRM && currentState != MainMenu_State.NAME_CANCEL && currentState != MainMenu_State.NONE)
            {
                for (int i = 0; i < actorJob.Length; i++)
                {
                    transform.Find("_Character" + i + "/name").GetComponent<Text>().text = actorNames[i];
                    // This local shadows the `currentJob` field. It is the job stored for slot i,
                    // not the one under the cursor.
                    var currentJob = (GetCharacterJobs(i))[actorJob[i]];
                    transform.Find("_Character" + i + "/class").GetComponent<Text>().text = currentJob.jobName;
                    transform.Find("_Character" + i + "/CharacterWithAnimations/sprite").GetComponent<RawImage>().texture = currentJob.jobSprite.texture;
                }
            }
        }

        /// <summary>
        /// Opens (true) or closes (false) the selected slot's job list by stretching its window
        /// height between 40 and 110. While it runs, the state is NONE and the cursor is hidden.
        /// Closing runs 1.5 times faster, about 0.67 s against 1 s.
        /// </summary>
        private IEnumerator ToggleJobSelection(bool toggle)
        {
            float multiply = toggle ? 1 : 1.5f;
            float currentTime = 0;
            float normalizedValue = 0;
            Image imgToStretch = transform.Find("_Character" + currentMenu + "/window_skin").GetComponent<Image>();
            RawImage charImg = transform.Find("_Character" + currentMenu + "/CharacterWithAnimations/sprite").GetComponent<RawImage>();
            CanvasGroup canvasGroup = transform.Find("_Character" + currentMenu + "/AvailableJobs").GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0;
            charImg.enabled = true;
            AudioManager.SFX.PlayOneShot(windowAudio[toggle ? 0 : 1]);
            currentState = MainMenu_State.NONE;
            cursor.enabled = false;
            // Loads each job sprite into the matching child of AvailableJobs, so that group needs
            // at least as many children as the slot has jobs.
            for (int i = 0; i < GetCharacterJobs(currentMenu).Count; i++)
            {
                var currentJob = (GetCharacterJobs(currentMenu))[i];
                canvasGroup.transform.GetChild(i).GetComponent<RawImage>().texture = currentJob.jobSprite.texture;
            }
            // The loop ends once time passes 1, and `Mathf.Lerp` clamps its factor, so the last
            // frame lands exactly on the target height.
            while (currentTime <= 1)
            {
                currentTime += Time.deltaTime * multiply;
                normalizedValue = currentTime;
                imgToStretch.rectTransform.sizeDelta = new Vector2(imgToStretch.rectTransform.sizeDelta.x, Mathf.Lerp(toggle ? 40 : 110, toggle ? 110 : 40, normalizedValue));
                yield return null;
            }
            // While the list is open, the slot's own sprite is hidden.
            charImg.enabled = !toggle;
            canvasGroup.alpha = toggle ? 1 : 0;
            currentState = toggle ? MainMenu_State.JOB_SELECT : MainMenu_State.JOB;
            RefreshSettings();
            cursor.enabled = true;
        }

        /// <summary>
        /// Switches the main window between the job panel and the name panel. It hides the other
        /// slots and slides the selected slot from its row position (x = 200 × (slot − 1), y = 0)
        /// to (-200, 150) over about 1 s, or back. Slot 2 moves from (200, 0) to (-200, 150).
        /// </summary>
        private IEnumerator ToggleNameSelection(bool toggle)
        {
            float normalizedValue = 0;
            float currentTime = 0;
            RectTransform displayRect = transform.Find("_Character" + currentMenu).GetComponent<RectTransform>();
            currentState = MainMenu_State.NONE;
            cursor.enabled = false;

            transform.Find("_MainWindow/JobSelection").GetComponent<CanvasGroup>().alpha = toggle ? 0 : 1;
            transform.Find("_MainWindow/NameSelection").GetComponent<CanvasGroup>().alpha = toggle ? 1 : 0;
            for (int i = 0; i < 3; i++)
            {
                if (i != currentMenu)
                {
                    // Hides the first CanvasGroup found under each other slot.
                    transform.Find("_Character" + i).GetComponentInChildren<CanvasGroup>().alpha = 0;
                    transform.Find("_Character" + i + "/CharacterWithAnimations/sprite").GetComponent<RawImage>().enabled = !toggle;
                    transform.Find("_Character" + i + "/window_skin").GetComponent<Image>().enabled = !toggle;
                }
                // Names and titles are cleared for all three slots, including the moving one.
                // `RefreshSettings` restores them only once the state is back to NAME.
                transform.Find("_Character" + i + "/class").GetComponent<Text>().text = string.Empty;
                transform.Find("_Character" + i + "/name").GetComponent<Text>().text = string.Empty;
            }
            while (currentTime <= 1)
            {
                currentTime += Time.deltaTime;
                normalizedValue = currentTime;
                displayRect.anchoredPosition = Vector2.Lerp(toggle ? new Vector2(200 * (currentMenu - 1), 0) : new Vector2(-200, 150), toggle ? new Vector2(-200, 150) : new Vector2(200 * (currentMenu - 1), 0), normalizedValue);
                yield return null;
            }
            currentState = toggle ? MainMenu_State.NAME_SELECT : MainMenu_State.NAME;
            RefreshSettings();
            cursor.enabled = true;
            // When closing, the state is already NAME, so the started blink loop exits without
            // changing the text.
            StartCoroutine(NameChangerDisplay());
        }

        /// <summary>
        /// Handles at most one input per frame, in the order up, down, left, right, back
        /// (`buttonRIGHT`), confirm (`buttonDOWN`) and select. Each branch updates the state or
        /// indices, then calls `RefreshSettings` so the cursor follows.
        /// </summary>
        private void UI_Movement()
        {
            if (currentState == MainMenu_State.INTRO)
                return;
            if (Input.dUp.WasPressed)
            {
                // Up cycles the main rows JOB → OPTIONS → NAME → JOB, and down goes the other way.
                if (currentState == MainMenu_State.JOB)
                    currentState = MainMenu_State.OPTIONS;
                else if (currentState == MainMenu_State.OPTIONS)
                    currentState = MainMenu_State.NAME;
                else if (currentState == MainMenu_State.NAME)
                    currentState = MainMenu_State.JOB;
                else if (currentState == MainMenu_State.JOB_SELECT)
                {
                    // The job cursor wraps within 0 to 2.
                    currentJob--;
                    if (currentJob < 0)
                    {
                        currentJob = 2;
                    }
                }
                else if (currentState == MainMenu_State.NAME_CANCEL || currentState == MainMenu_State.NAME_CONFIRM)
                {
                    // Returning from the buttons keeps the last grid cell, since X and Y are left
                    // as they were.
                    currentState = MainMenu_State.NAME_SELECT;
                }
                else if (currentState == MainMenu_State.NAME_SELECT)
                {
                    // Wrapping from the top row lands on row 5, pulling the column back to 2
                    // because that row has only three cells.
                    currentNameY--;
                    if (currentNameY < 0)
                    {
                        currentNameY = 5;
                        if (currentNameX > 2)
                            currentNameX = 2;
                    }
                }
                RefreshSettings();
                AudioManager.SFX.PlayOneShot(AudioManager.FF_Move);
            }
            else if (Input.dDown.WasPressed)
            {
                if (currentState == MainMenu_State.JOB)
                    currentState = MainMenu_State.NAME;
                else if (currentState == MainMenu_State.NAME)
                    currentState = MainMenu_State.OPTIONS;
                else if (currentState == MainMenu_State.OPTIONS)
                    currentState = MainMenu_State.JOB;
                else if (currentState == MainMenu_State.JOB_SELECT)
                {
                    currentJob++;
                    if (currentJob >= 3)
                    {
                        currentJob = 0;
                    }
                }
                else if (currentState == MainMenu_State.NAME_SELECT)
                {
                    currentNameY++;
                    // Stepping into row 5 from column 3 or more clamps to (2, 5). Going down from
                    // row 5 moves to the confirm button and resets the row to 0, keeping the
                    // column.
                    if (currentNameY > 4 && currentNameX > 2)
                    {
                        currentNameX = 2;
                        currentNameY = 5;
                    }
                    else if (currentNameY > 5)
                    {
                        currentNameY = 0;
                        currentState = MainMenu_State.NAME_CONFIRM;
                    }
                }
                RefreshSettings();
                AudioManager.SFX.PlayOneShot(AudioManager.FF_Move);
            }
            else if (Input.dLeft.WasPressed)
            {
                // Left and right do nothing while a job list is open; only up and down move inside
                // it.
                if (currentState != MainMenu_State.JOB_SELECT)
                {
                    if (currentState == MainMenu_State.NAME_SELECT)
                    {
                        currentNameX--;
                        // From the first cell, (0, 0), left wraps to the last cell, (2, 5). From
                        // any other row's first column it moves to column 12 of the row above.
                        if (currentNameX < 0 && currentNameY <= 0)
                        {
                            currentNameX = 2;
                            currentNameY = 5;
                        }
                        else if (currentNameX < 0)
                        {
                            currentNameX = 12;
                            currentNameY--;
                        }
                    }
                    else if (currentState == MainMenu_State.NAME_CANCEL)
                    {
                        currentState = MainMenu_State.NAME_CONFIRM;
                    }
                    else if (currentState == MainMenu_State.NAME_CONFIRM)
                    {
                        currentState = MainMenu_State.NAME_CANCEL;
                    }
                    else if (currentState == MainMenu_State.OPTIONS)
                    {
                        currentOption--;
                        if (currentOption < 0)
                        {
                            currentOption = 3;
                        }
                    }
                    else
                    {
                        // In JOB or NAME, left and right move between the three slots, wrapping.
                        currentMenu--;
                        if (currentMenu < 0)
                        {
                            currentMenu = 2;
                        }
                    }
                    RefreshSettings();
                    AudioManager.SFX.PlayOneShot(AudioManager.FF_Move);
                }
            }
            else if (Input.dRight.WasPressed)
            {
                if (currentState != MainMenu_State.JOB_SELECT)
                {
                    if (currentState == MainMenu_State.NAME_SELECT)
                    {
                        currentNameX++;
                        // From the last cell, (2, 5), right wraps to (0, 0). Past column 12 it
                        // moves to column 0 of the next row.
                        if (currentNameX >= 3 && currentNameY >= 5)
                        {
                            currentNameX = 0;
                            currentNameY = 0;
                        }
                        else if (currentNameX >= 13)
                        {
                            currentNameX = 0;
                            currentNameY++;
                        }
                    }
                    else if (currentState == MainMenu_State.NAME_CANCEL)
                    {
                        currentState = MainMenu_State.NAME_CONFIRM;
                    }
                    else if (currentState == MainMenu_State.NAME_CONFIRM)
                    {
                        currentState = MainMenu_State.NAME_CANCEL;
                    }
                    else if (currentState == MainMenu_State.OPTIONS)
                    {
                        currentOption++;
                        if (currentOption >= 4)
                        {
                            currentOption = 0;
                        }
                    }
                    else
                    {
                        currentMenu++;
                        if (currentMenu >= 3)
                        {
                            currentMenu = 0;
                        }
                    }
                    RefreshSettings();
                    AudioManager.SFX.PlayOneShot(AudioManager.FF_Move);
                }
            }
            else if (Input.buttonRIGHT.WasPressed)
            {
                // Back closes an open job list without storing the highlighted job.
                if (currentState == MainMenu_State.JOB_SELECT)
                    StartCoroutine(ToggleJobSelection(false));
                else
                {
                    if (currentState == MainMenu_State.NAME_SELECT)
                    {
                        // Back deletes one character, and on an empty name it moves to the cancel
                        // button instead.
                        if (nameChanger.Length > 0)
                        {
                            nameChanger = nameChanger.Remove(nameChanger.Length - 1);
                            // Restarting the blink shows the shortened name at once. The toggle
                            // coroutines hold the state at NONE until they finish, so in this
                            // state the blink is the only coroutine this can stop.
                            StopAllCoroutines();
                            StartCoroutine(NameChangerDisplay());
                        }
                        else
                            currentState = MainMenu_State.NAME_CANCEL;
                    }
                    else if (currentState == MainMenu_State.OPTIONS)
                    {
                        // Back from the options row jumps the cursor to option 3.
                        currentState = MainMenu_State.OPTIONS;
                        currentOption = 3;
                    }
                    AudioManager.SFX.PlayOneShot(AudioManager.FF_Move);
                }
                RefreshSettings();
            }
            else if (Input.buttonDOWN.WasPressed)
            {
                if (currentState == MainMenu_State.JOB)
                {
                    currentJob = 0;
                    StartCoroutine(ToggleJobSelection(true));
                }
                else if (currentState == MainMenu_State.JOB_SELECT)
                {
                    // `StartCoroutine` runs the close animation up to its first yield immediately,
                    // so the state is already NONE. The `RefreshSettings` below therefore skips
                    // the redraw, and the slot shows the new job when the animation finishes.
                    StartCoroutine(ToggleJobSelection(false));
                    actorJob[currentMenu] = currentJob;
                }
                else if (currentState == MainMenu_State.NAME)
                {
                    // Editing starts from the current name, so confirming without changes keeps
                    // it.
                    nameChanger = actorNames[currentMenu];
                    StartCoroutine(ToggleNameSelection(true));
                }
                else if (currentState == MainMenu_State.NAME_SELECT)
                {
                    // The cell index is X + Y × 13, so (2, 5) gives 67, the last entry. Once the
                    // name holds 10 characters, a new letter replaces the last one instead of
                    // being appended.
                    string[] possibleLetters = new string[68] { "A", "B", "C", "D", "E", "F", "a", "b", "c", "d", "e", "f", "g", "G", "H", "I", "J", "K", "L", "h", "i", "j", "k", "l", "m", "n", "M", "N", "O", "P", "Q", "R", "o", "p", "q", "r", "s", "t", "u", "S", "T", "U", "V", "W", "X", "v", "w", "x", "y", "z", "č", "ć", "Y", "Z", "Č", "Ć", "Š", "Đ", "š", "đ", "ž", "ł", "!", "?", "@", "Ž", "Ł", " " };
                    if (nameChanger.Length < 10)
                        nameChanger += possibleLetters[currentNameX + currentNameY * 13];
                    else
                        nameChanger = nameChanger.Remove(nameChanger.Length - 1) + possibleLetters[currentNameX + currentNameY * 13];
                    StopAllCoroutines();
                    StartCoroutine(NameChangerDisplay());
                    AudioManager.SFX.PlayOneShot(AudioManager.FF_Select);
                }
                else if (currentState == MainMenu_State.NAME_CANCEL)
                {
                    // Cancel closes the grid and leaves `actorNames` unchanged, discarding the
                    // edit.
                    StartCoroutine(ToggleNameSelection(false));
                    AudioManager.SFX.PlayOneShot(AudioManager.FF_Select);
                }
                else if (currentState == MainMenu_State.NAME_CONFIRM)
                {
                    actorNames[currentMenu] = nameChanger;
                    StartCoroutine(ToggleNameSelection(false));
                    AudioManager.SFX.PlayOneShot(AudioManager.FF_Select);
                }
                else if (currentState == MainMenu_State.OPTIONS)
                {
                    // Option 3 loads build scene 1 asynchronously, and state NONE blocks input
                    // while the load runs.
                    if (currentOption == 3)
                    {
                        currentState = MainMenu_State.NONE;
                        AudioManager.SFX.PlayOneShot(AudioManager.FF_Select);
                        SceneManager.LoadSceneAsync(1);
                    }
                    else if (currentOption == 2)
                    {
                        // Option 2 starts a new game from the chosen names and jobs. The loop runs
                        // to `actors.Count` while `actorNames` and `actorJob` hold three entries,
                        // so the actor list must not be longer than three.
                        currentState = MainMenu_State.NONE;
                        for (int i = 0; i < FF_Game.main.actors.Count; i++)
                        {
                            FF_Game.main.actors[i].Name = actorNames[i];
                            FF_Game.main.actors[i].classID = actorJob[i];
                            FF_Game.main.actors[i].BattlerSprite = GetCharacterJobs(i)[actorJob[i]].jobSprite;
                            FF_Game.main.actors[i].defense = GetCharacterJobs(i)[actorJob[i]].defense;
                            FF_Game.main.actors[i].damage = GetCharacterJobs(i)[actorJob[i]].damage;
                            FF_Game.main.actors[i].hPMax = GetCharacterJobs(i)[actorJob[i]].HP;
                            FF_Game.main.actors[i].EXPNeeded = GetCharacterJobs(i)[actorJob[i]].totalEXPNeeded;
                            FF_Game.main.actors[i].abilitiesToLearn = GetCharacterJobs(i)[actorJob[i]].abilitiesToLearn;
                            FF_Game.main.actors[i].HP = 9999;
                            FF_Game.main.actors[i].MP = 9999;
                        }
                        StartCoroutine(BattleStart());
                    }
                    else if (currentOption == 1)
                    {
                        // Option 1 steps the CRT effect through Off (Cable, disabled), Effect #1
                        // (Cable, enabled) and Effect #2 (Composite, enabled), then back to Off.
                        // Composite while disabled matches no branch, so only the sound plays.
                        AudioManager.SFX.PlayOneShot(AudioManager.FF_Select);
                        Text text = transform.Find("_MainWindow/JobSelection/effectConfig_window/text").GetComponent<Text>();
                        CRTEffect crt = FindObjectOfType<CRTEffect>();
                        if (crt.VideoMode == VideoType.Cable && crt.enabled == false)
                        {
                            crt.enabled = true;
                            text.text = "Effect #1";
                        }
                        else if (crt.VideoMode == VideoType.Cable && crt.enabled == true)
                        {
                            crt.VideoMode = VideoType.Composite;
                            text.text = "Effect #2";
                        }
                        else if (crt.VideoMode == VideoType.Composite && crt.enabled == true)
                        {
                            crt.enabled = false;
                            crt.VideoMode = VideoType.Cable;
                            text.text = "Effect Off";
                        }
                    }
                    else if (currentOption == 0)
                    {
                        // Option 0 restores the party from the memo save. Without a save it plays
                        // the error sound and returns early, skipping the `RefreshSettings` below
                        // and staying in OPTIONS.
                        List<string> spells = new List<string>();

                        if (!memoSaveData.isLoaded)
                        {
                            AudioManager.SFX.PlayOneShot(AudioManager.FF_Error);
                            return;
                        }
                        currentState = MainMenu_State.NONE;
                        for (int i = 0; i < FF_Game.main.actors.Count; i++)
                        {
                            FF_Game.main.actors[i].Name = memoSaveData.saved_charData[i].nameToSave;
                            FF_Game.main.actors[i].classID = memoSaveData.saved_charData[i].classID;
                            // The saved `classID` picks the job in the same slot's list, so saves
                            // need the job lists in the same order they were saved with.
                            FF_Game.main.actors[i].BattlerSprite = GetCharacterJobs(i)[memoSaveData.saved_charData[i].classID].jobSprite;
                            FF_Game.main.actors[i].defense = GetCharacterJobs(i)[memoSaveData.saved_charData[i].classID].defense;
                            FF_Game.main.actors[i].damage = GetCharacterJobs(i)[memoSaveData.saved_charData[i].classID].damage;
                            FF_Game.main.actors[i].hPMax = GetCharacterJobs(i)[memoSaveData.saved_charData[i].classID].HP;
                            FF_Game.main.actors[i].EXPNeeded = GetCharacterJobs(i)[memoSaveData.saved_charData[i].classID].totalEXPNeeded;
                            FF_Game.main.actors[i].abilitiesToLearn = GetCharacterJobs(i)[memoSaveData.saved_charData[i].classID].abilitiesToLearn;
                            FF_Game.main.actors[i].level = memoSaveData.saved_charData[i].level;
                            FF_Game.main.actors[i].HP = memoSaveData.saved_charData[i].HP;
                            FF_Game.main.actors[i].MP = memoSaveData.saved_charData[i].MP;
                            // Saved statuses are appended to the actor's existing status list.
                            FF_Game.main.actors[i].currentStatus.AddRange(memoSaveData.saved_charData[i].currentStatus);
                            FF_Game.main.actors[i].currentEXP = memoSaveData.saved_charData[i].additionalEXP;
                            // One `spells` list is passed by reference to every actor's
                            // `LearnMagic` and is not read again here.
                            FF_Game.main.actors[i].LearnMagic(ref spells);
                            // Chapter and stage do not depend on i, so each pass writes the same
                            // values.
                            battleReference.chapter = memoSaveData.chapter;
                            battleReference.battleStage = memoSaveData.stage;
                        }
                        FF_Game.main.ach_mix = memoSaveData.ach_mix;
                        FF_Game.main.ach_supply = memoSaveData.ach_supply;
                        FF_Game.main.ach_enemiesDefeated = memoSaveData.ach_enemiesDefeated;
                        // The battle inventory is rebuilt from the saved names. `itemNames` and
                        // `itemAmounts` are parallel arrays: each game item whose name matches a
                        // saved name takes the amount at that saved index. Items with no saved
                        // entry keep their amount.
                        battleReference.inventoryReference.Clear();
                        battleReference.inventoryReference.AddRange(memoSaveData.itemNames);
                        for(int customInv = 0; customInv < battleReference.inventoryReference.Count; customInv++)
                        {
                            for(int mainInv = 0; mainInv < FF_Game.main.items.Count; mainInv++)
                            {
                                if (memoSaveData.itemNames[customInv] == FF_Game.main.items[mainInv].Name)
                                    FF_Game.main.items[mainInv].amount = memoSaveData.itemAmounts[customInv];
                            }
                        }
                        StartCoroutine(BattleStart());
                    }
                }
                RefreshSettings();
            }
            else if (Input.select.WasPressed)
            {
                // Select is a shortcut. In the grid or on cancel it jumps to the confirm button,
                // and on confirm it commits the name just as confirm does.
                if (currentState == MainMenu_State.NAME_SELECT || currentState == MainMenu_State.NAME_CANCEL)
                {
                    currentState = MainMenu_State.NAME_CONFIRM;
                    AudioManager.SFX.PlayOneShot(AudioManager.FF_Move);
                }
                else if (currentState == MainMenu_State.NAME_CONFIRM)
                {
                    actorNames[currentMenu] = nameChanger;
                    StartCoroutine(ToggleNameSelection(false));
                    AudioManager.SFX.PlayOneShot(AudioManager.FF_Select);
                }
                else if (currentState != MainMenu_State.JOB_SELECT && (currentState != MainMenu_State.OPTIONS || currentOption != 2))
                {
                    currentState = MainMenu_State.OPTIONS;
                    currentOption = 2;
                    AudioManager.SFX.PlayOneShot(AudioManager.FF_Move);
                }
                RefreshSettings();
            }
        }

        /// <summary>
        /// Input is ignored while the state is NONE, which the animation coroutines, scene loading
        /// and game-start branches set.
        /// </summary>
        private void Update()
        {
            if (currentState != MainMenu_State.NONE)
                UI_Movement();
        }
    }
}
