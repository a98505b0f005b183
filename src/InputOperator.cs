/*
 * Builds an InControl action set that binds keyboard, mouse and gamepad controls to the game's
 * actions, and exposes it through Input. GameInputData creates the named actions and combines the
 * direction, weapon and strafe actions into axis actions. Init then adds default bindings to them,
 * so the set must exist before any binding is added. Input calls Init whenever the set or the
 * manager is missing, so losing the manager rebuilds both.
 */
using InControl;
using UnityEngine;


public static class InputOperator {
	static InControlManager _inControlManager;
	static GameInputData _actions;
	public static void Init()
	{
		// Create the InControl Manager
		_inControlManager = Object.FindObjectOfType<InControlManager>();
		if (_inControlManager == null)
		{
			_inControlManager = new GameObject("InControl").AddComponent<InControlManager>();
		}

		// Populate the InputAction data with control bindings
		_actions = new GameInputData();

		// Assigning the input axes for keyboard input.
		_actions.dLeft.AddDefaultBinding(Key.A);
		_actions.dLeft.AddDefaultBinding(Key.LeftArrow);

		_actions.dRight.AddDefaultBinding(Key.D);
		_actions.dRight.AddDefaultBinding(Key.RightArrow);

		_actions.dUp.AddDefaultBinding(Key.W);
		_actions.dUp.AddDefaultBinding(Key.UpArrow);

		_actions.dDown.AddDefaultBinding(Key.S);
		_actions.dDown.AddDefaultBinding(Key.DownArrow);

		// Assigning buttons for keyboard input
		_actions.buttonDOWN.AddDefaultBinding(Key.Space);
		// Space is also bound to pause below, so one press triggers both actions.
		_actions.buttonDOWN.AddDefaultBinding(Key.Return);
		_actions.buttonLEFT.AddDefaultBinding(Key.LeftControl);
		_actions.escape.AddDefaultBinding(Key.Escape);
			
		_actions.strife_L.AddDefaultBinding(Key.Q);
		_actions.strife_R.AddDefaultBinding(Key.E);
		// Control also feeds backout, and LeftControl already feeds buttonLEFT, so one Control
		// press can trigger several actions.
		_actions.fire.AddDefaultBinding(Key.Control);
		_actions.lToggle.AddDefaultBinding(Key.LeftShift);
		_actions.rToggle.AddDefaultBinding(Key.RightShift);
		_actions.backout.AddDefaultBinding(Key.Alt);
		_actions.backout.AddDefaultBinding(Key.Control);
		// The right mouse button also backs out.
		_actions.backout.AddDefaultBinding(Mouse.RightButton);
		_actions.flipTheBird.AddDefaultBinding(Key.F);


		// Bindings to switch weapons
		_actions.changeWeapon[0].AddDefaultBinding(Key.Key1);
		// changeWeapon slots 0 to 3 map to number keys 1 to 4.
		_actions.changeWeapon[1].AddDefaultBinding(Key.Key2);
		_actions.changeWeapon[2].AddDefaultBinding(Key.Key3);
		_actions.changeWeapon[3].AddDefaultBinding(Key.Key4);

			
		// Assigning input axes for the PS4 controller.

		_actions.dLeft.AddDefaultBinding(InputControlType.DPadLeft);
		// The D-pad and left stick feed the same four direction actions that move combines.
		_actions.dLeft.AddDefaultBinding(InputControlType.LeftStickLeft);

		_actions.dRight.AddDefaultBinding(InputControlType.DPadRight);
		_actions.dRight.AddDefaultBinding(InputControlType.LeftStickRight);

		_actions.dUp.AddDefaultBinding(InputControlType.DPadUp);
		_actions.dUp.AddDefaultBinding(InputControlType.LeftStickUp);

		_actions.dDown.AddDefaultBinding(InputControlType.DPadDown);
		_actions.dDown.AddDefaultBinding(InputControlType.LeftStickDown);

		// Triangle and X Buttons
		_actions.buttonDOWN.AddDefaultBinding(InputControlType.Action1);
		_actions.buttonUP.AddDefaultBinding(InputControlType.Action4);

		// Circle and Square Buttons
		_actions.buttonRIGHT.AddDefaultBinding(InputControlType.Action2);
		// Escape feeds both escape and buttonRIGHT.
		_actions.buttonRIGHT.AddDefaultBinding(Key.Escape);
		_actions.buttonLEFT.AddDefaultBinding(InputControlType.Action3);
			
		// Menu Buttons
		_actions.pause.AddDefaultBinding(Key.Space);
		_actions.pause.AddDefaultBinding(InputControlType.Start);
		_actions.pause.AddDefaultBinding(InputControlType.Pause);
		_actions.pause.AddDefaultBinding(InputControlType.Options);
		_actions.select.AddDefaultBinding(InputControlType.Select);
		_actions.select.AddDefaultBinding(InputControlType.Back);

		_actions.strife_L.AddDefaultBinding(InputControlType.LeftBumper);
		_actions.strife_R.AddDefaultBinding(InputControlType.RightBumper);
		// RightTrigger drives both fire and rToggle, and LeftTrigger drives both lToggle and
		// flipTheBird.
		_actions.fire.AddDefaultBinding(InputControlType.RightTrigger);
		_actions.lToggle.AddDefaultBinding(InputControlType.LeftTrigger);
		_actions.rToggle.AddDefaultBinding(InputControlType.RightTrigger);
		_actions.flipTheBird.AddDefaultBinding(InputControlType.LeftTrigger);

		_actions.lToggle.AddDefaultBinding(InputControlType.LeftBumper);
		_actions.rToggle.AddDefaultBinding(InputControlType.RightBumper);
		// Action4 feeds both buttonUP and backout.
		_actions.backout.AddDefaultBinding(InputControlType.Action4);

		_actions.sprint.AddDefaultBinding(Key.LeftShift);
		_actions.sprint.AddDefaultBinding(Key.RightShift);
		// Action3 is shared by buttonLEFT and sprint.
		_actions.sprint.AddDefaultBinding(InputControlType.Action3);

		// Bindings to switch weapons
		_actions.cw_bindings[0].AddDefaultBinding(InputControlType.RightStickLeft);
		_actions.cw_bindings[1].AddDefaultBinding(InputControlType.RightStickRight);
		_actions.cw_bindings[2].AddDefaultBinding(InputControlType.RightStickDown);
		_actions.cw_bindings[3].AddDefaultBinding(InputControlType.RightStickUp);

	}

	public static GameInputData Input {
		get {
			// Checking the manager as well rebuilds everything after the manager object is
			// destroyed, since Unity's null check treats a destroyed object as null.
			if(_actions == null || _inControlManager == null) {
				Init();
			}
			return _actions;
		}
	}

	// This is a structure that holds all of the input axes.
	public class GameInputData : PlayerActionSet {
		public PlayerAction buttonLEFT,buttonRIGHT,buttonUP,buttonDOWN;
		public PlayerTwoAxisAction move;

		public PlayerAction dDown,dUp,dLeft,dRight;
		public PlayerAction pause,select,escape,lToggle, rToggle,backout,flipTheBird;
		public PlayerAction sprint;

		/// <summary>
		/// Both arrays hold four actions, the constructor fills every slot, and Init binds indexes
		/// 0 to 3.
		/// </summary>
		public PlayerAction[] changeWeapon = new PlayerAction[4];
		public PlayerAction[] cw_bindings = new PlayerAction[4];

		public PlayerAction fire;
		public PlayerTwoAxisAction changeWeaponController;
		public PlayerAction strife_L,strife_R;
		public PlayerOneAxisAction strife;

		public GameInputData () {
			dLeft = CreatePlayerAction ("DPad Left");
			dRight = CreatePlayerAction ("DPad Right");
			dUp = CreatePlayerAction ("DPad Up");
			dDown = CreatePlayerAction ("DPad Down");
			// Arguments are negative X, positive X, negative Y, positive Y, so dLeft alone gives x
			// = -1 and dUp alone gives y = +1.
			move = CreateTwoAxisPlayerAction (dLeft, dRight, dDown, dUp);
			buttonLEFT = CreatePlayerAction ("Square/X");
			buttonRIGHT = CreatePlayerAction ("Circle/B");
			buttonUP = CreatePlayerAction ("Triangle/Y");
			buttonDOWN = CreatePlayerAction ("X/A");

			rToggle = CreatePlayerAction ("Left Button");
			lToggle = CreatePlayerAction ("Right Button");

			pause = CreatePlayerAction ("Pause");
			select = CreatePlayerAction ("Select");
			escape = CreatePlayerAction ("Escape");

			backout = CreatePlayerAction ("Back Out");
			flipTheBird = CreatePlayerAction ("Bird");
			sprint = CreatePlayerAction ("Sprint");

			fire = CreatePlayerAction ("Fire");

			changeWeapon [0] = CreatePlayerAction ("Weapon 0");
			changeWeapon [1] = CreatePlayerAction ("Weapon 1");
			changeWeapon [2] = CreatePlayerAction ("Weapon 2");
			changeWeapon [3] = CreatePlayerAction ("Weapon 3");

			cw_bindings [0] = CreatePlayerAction ("WeaponC 0");
			cw_bindings [1] = CreatePlayerAction ("WeaponC 1");
			cw_bindings [2] = CreatePlayerAction ("WeaponC 2");
			cw_bindings [3] = CreatePlayerAction ("WeaponC 3");

			changeWeaponController = CreateTwoAxisPlayerAction(cw_bindings [0], cw_bindings [1], cw_bindings [2], cw_bindings [3]);

			strife_L = CreatePlayerAction ("Strife Left");
			strife_R = CreatePlayerAction ("Strife Right");

			// strife reads strife_L as negative and strife_R as positive, so Q alone gives -1 and
			// E alone gives +1.
			strife = CreateOneAxisPlayerAction(strife_L, strife_R);
		}
	}
}
