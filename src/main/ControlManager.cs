/*
 * Tracks whether the player uses a gamepad or mouse and keyboard, and announces switches through
 * onModeChanged. Update polls both kinds of input each frame and calls a Set method only when the
 * mode actually changes, so listeners get one event per switch. One instance is kept in a static
 * field, created on demand by main or Init and kept across scene loads.
 */
using UnityEngine;
using InControl;

public class ControlManager : MonoBehaviour
{
    private ControlMode _controlMode = ControlMode.PC;

    private static ControlManager _main;

    private bool usedController
    {
        get
        {
            if (InputManager.ActiveDevice == null)
            {
                return false;
            }
            else
            {
                // True only on frames where no key or left click went down and some gamepad
                // button, D-pad, stick or bumper is active. Mixed input within one frame therefore
                // never counts as controller use.
                return !Input.anyKeyDown && !Input.GetMouseButtonDown(0) && (InputManager.ActiveDevice.AnyButton.State || InputManager.ActiveDevice.DPad.State || InputManager.ActiveDevice.LeftStick.State || InputManager.ActiveDevice.RightStick.State || InputManager.ActiveDevice.RightBumper.State || InputManager.ActiveDevice.LeftBumper.State);
            }
        }
    }
    private bool usedMouseKeyboard
    {
        get
        {
            return !InputManager.ActiveDevice.AnyButton.State && (Input.anyKeyDown || Input.GetMouseButtonDown(0));
        }
    }

    // a delegate to allow other scpirts to listen to mode changes
    public delegate void ControlDelegate(ControlMode newMode);
    public event ControlDelegate onModeChanged;

    // controller modes
    public enum ControlMode
    {
        PC,
        XBOX,
        PS
    }

    public static void Init()
    {
        if (_main == null)
        {
            _main = new GameObject("ControlManager").AddComponent<ControlManager>();
            DontDestroyOnLoad(_main);
        }
    }

    /// <summary>
    /// A device whose name contains "xbox" in any letter case counts as XBOX; every other device
    /// counts as PS. For example, "XBox One Pad" becomes XBOX.
    /// </summary>
    public void SetControllerMode()
    {
        _controlMode = ControlMode.PS;
        if (InputManager.ActiveDevice.Name.ToLower().Contains("xbox"))
        {
            _controlMode = ControlMode.XBOX;
        }

        if (onModeChanged != null)
        {
            onModeChanged(_controlMode);
        }
    }

    public void SetMouseKeyboardMode()
    {
        _controlMode = ControlMode.PC;
        if (onModeChanged != null)
        {
            onModeChanged(_controlMode);
        }
    }
    void Start()
    {
        // A ControlManager that starts later takes over the static instance.
        if (_main != this)
        {
            _main = this;
        }
    }

    void Update()
    {
        if (usedController)
        {
            if (_controlMode != ControlMode.XBOX && _controlMode != ControlMode.PS)
            {
                SetControllerMode();
            }
        }
        else if (usedMouseKeyboard)
        {
            if (_controlMode != ControlMode.PC)
            {
                SetMouseKeyboardMode();
            }
        }
    }

    // "getters"
    public ControlMode controlMode
    {
        get
        {
            return _controlMode;
        }
    }

    public static ControlManager main
    {
        get
        {
            if (_main == null)
            {
                _main = FindObjectOfType<ControlManager>();

                if (!_main)
                {
                    Init();
                }
            }
            return _main;
        }
    }

    /// <summary>
    /// Unlike main, this only reports; it never finds or creates an instance.
    /// </summary>
    public static bool HasInstance
    {
        get
        {
            if (_main != null)
            {
                return true;
            }
            return false;
        }
    }
}
