// Stand-in for the InControl input asset: player actions bound to keys, mouse buttons and gamepad controls,
// read from UnityEngine.Input and from one simulated pad (InputManager.ActiveDevice) that holds nothing
// unless a test holds its controls. Every reading is of a simulated frame: the current one, or the one
// before it for WasPressed/WasReleased, so an action read now and then is still exact.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace InControl
{
    public class InControlManager : MonoBehaviour
    {
    }

    public enum Key
    {
        None,
        A, D, E, F, Q, S, W,
        Key1, Key2, Key3, Key4,
        UpArrow, DownArrow, LeftArrow, RightArrow,
        Space, Return, Escape,
        LeftShift, RightShift,
        LeftControl, RightControl, Control,
        LeftAlt, RightAlt, Alt
    }

    public enum Mouse
    {
        None,
        LeftButton,
        RightButton
    }

    public enum InputControlType
    {
        None,
        LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight,
        RightStickUp, RightStickDown, RightStickLeft, RightStickRight,
        DPadUp, DPadDown, DPadLeft, DPadRight,
        LeftTrigger, RightTrigger,
        LeftBumper, RightBumper,
        Action1, Action2, Action3, Action4,
        Back, Start, Select, Options, Pause
    }

    // a control with one value: 0 when released; a button held is 1
    public class OneAxisInputControl
    {
        // the value in the current simulated frame, or in the frame before it
        internal virtual float ValueIn(bool previousFrame)
        {
            return 0;
        }

        public float Value
        {
            get { return ValueIn(false); }
        }

        internal float LastValue
        {
            get { return ValueIn(true); }
        }

        public bool State
        {
            get { return Value != 0; }
        }

        internal bool LastState
        {
            get { return LastValue != 0; }
        }

        public bool IsPressed
        {
            get { return State; }
        }

        public bool WasPressed
        {
            get { return State && !LastState; }
        }

        public bool WasReleased
        {
            get { return !State && LastState; }
        }

        public static implicit operator bool(OneAxisInputControl instance)
        {
            return instance != null && instance.IsPressed;
        }
    }

    // a control of a device: pressed while the device holds any of its control types
    public class InputControl : OneAxisInputControl
    {
        readonly InputDevice device;
        readonly InputControlType[] types;

        internal InputControl(InputDevice device, params InputControlType[] types)
        {
            this.device = device;
            this.types = types;
        }

        internal override float ValueIn(bool previousFrame)
        {
            return types.Any(t => device.Holds(t, previousFrame)) ? 1 : 0;
        }
    }

    // a control with two values, x (right positive) and y (up positive)
    public class TwoAxisInputControl
    {
        internal virtual Vector2 VectorIn(bool previousFrame)
        {
            return Vector2.zero;
        }

        public Vector2 Value
        {
            get { return VectorIn(false); }
        }

        public float X
        {
            get { return Value.x; }
        }

        public float Y
        {
            get { return Value.y; }
        }

        public bool State
        {
            get { return Value != Vector2.zero; }
        }

        public bool WasPressed
        {
            get { return State && VectorIn(true) == Vector2.zero; }
        }

        public static implicit operator Vector2(TwoAxisInputControl instance)
        {
            return instance == null ? Vector2.zero : instance.Value;
        }
    }

    // a device's direction pad or stick: four control types, one for each direction
    sealed class DeviceTwoAxisControl : TwoAxisInputControl
    {
        readonly InputDevice device;
        readonly InputControlType left, right, down, up;

        internal DeviceTwoAxisControl(InputDevice device, InputControlType left, InputControlType right, InputControlType down, InputControlType up)
        {
            this.device = device;
            this.left = left;
            this.right = right;
            this.down = down;
            this.up = up;
        }

        internal override Vector2 VectorIn(bool previousFrame)
        {
            float x = (device.Holds(right, previousFrame) ? 1 : 0) - (device.Holds(left, previousFrame) ? 1 : 0);
            float y = (device.Holds(up, previousFrame) ? 1 : 0) - (device.Holds(down, previousFrame) ? 1 : 0);
            return new Vector2(x, y);
        }
    }

    // a gamepad; a test holds its controls with Hold, as the host holds keys with Input.Hold
    public class InputDevice
    {
        static readonly InputControlType[] buttons =
        {
            InputControlType.Action1, InputControlType.Action2, InputControlType.Action3, InputControlType.Action4,
            InputControlType.LeftBumper, InputControlType.RightBumper,
            InputControlType.Back, InputControlType.Start, InputControlType.Select, InputControlType.Options, InputControlType.Pause
        };

        // which controls are held from which frame on, oldest first
        readonly List<KeyValuePair<int, HashSet<InputControlType>>> held = new List<KeyValuePair<int, HashSet<InputControlType>>>();
        readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();
        int seenFrame;

        public InputDevice(string name)
        {
            Name = name;
            AnyButton = new InputControl(this, buttons);
            DPad = new DeviceTwoAxisControl(this, InputControlType.DPadLeft, InputControlType.DPadRight, InputControlType.DPadDown, InputControlType.DPadUp);
            LeftStick = new DeviceTwoAxisControl(this, InputControlType.LeftStickLeft, InputControlType.LeftStickRight, InputControlType.LeftStickDown, InputControlType.LeftStickUp);
            RightStick = new DeviceTwoAxisControl(this, InputControlType.RightStickLeft, InputControlType.RightStickRight, InputControlType.RightStickDown, InputControlType.RightStickUp);
        }

        // the host or a test may name the pad (the game tells an "XBox" pad from others)
        public string Name { get; set; }
        public InputControl AnyButton { get; }
        public TwoAxisInputControl DPad { get; }
        public TwoAxisInputControl LeftStick { get; }
        public TwoAxisInputControl RightStick { get; }

        public InputControl LeftBumper
        {
            get { return GetControl(InputControlType.LeftBumper); }
        }

        public InputControl RightBumper
        {
            get { return GetControl(InputControlType.RightBumper); }
        }

        internal InputControl GetControl(InputControlType type)
        {
            if (!controls.TryGetValue(type, out InputControl control))
            {
                control = new InputControl(this, type);
                controls[type] = control;
            }
            return control;
        }

        // the host or a test: these controls are held, from the next frame on (none: all released)
        public void Hold(params InputControlType[] controls)
        {
            Sync();
            int from = Engine.Frame + 1;
            held.RemoveAll(h => h.Key >= from);
            held.Add(new KeyValuePair<int, HashSet<InputControlType>>(from, new HashSet<InputControlType>(controls)));
            // only the current frame and the one before it are ever read
            int reading = held.FindLastIndex(h => h.Key <= Engine.Frame - 1);
            if (reading > 0)
                held.RemoveRange(0, reading);
        }

        internal bool Holds(InputControlType type, bool previousFrame)
        {
            Sync();
            int frame = Engine.Frame - (previousFrame ? 1 : 0);
            HashSet<InputControlType> set = null;
            foreach (KeyValuePair<int, HashSet<InputControlType>> h in held)
                if (h.Key <= frame)
                    set = h.Value;
            return set != null && set.Contains(type);
        }

        // the engine was reset (its frames start again): nothing is held any more
        void Sync()
        {
            if (Engine.Frame < seenFrame)
                held.Clear();
            seenFrame = Engine.Frame;
        }
    }

    public static class InputManager
    {
        static readonly InputDevice pad = new InputDevice("None");

        public static InputDevice ActiveDevice
        {
            get { return pad; }
        }
    }

    // a named action, pressed while any of its bindings is
    public class PlayerAction : OneAxisInputControl
    {
        readonly List<Func<bool, bool>> bindings = new List<Func<bool, bool>>();
        readonly List<object> bound = new List<object>();

        internal PlayerAction(string name, PlayerActionSet owner)
        {
            Name = name;
            Owner = owner;
        }

        internal string Name { get; }
        internal PlayerActionSet Owner { get; }

        // a key, or keys held together
        public void AddDefaultBinding(params Key[] keys)
        {
            if (keys == null || keys.Length == 0 || keys.Contains(Key.None))
                return;
            string combo = "keys:" + string.Join("+", keys.OrderBy(k => k));
            Key[] copy = (Key[])keys.Clone();
            Bind(combo, previousFrame => copy.All(k => KeyHeld(k, previousFrame)));
        }

        public void AddDefaultBinding(Mouse control)
        {
            if (control == Mouse.None)
                return;
            int button = control == Mouse.LeftButton ? 0 : control == Mouse.RightButton ? 1 : 2;
            Bind(control, previousFrame => previousFrame ? KeyWasHeld(KeyCode.Mouse0 + button) : Input.GetMouseButton(button));
        }

        // a control of the active device, whichever it is when the action is read
        public void AddDefaultBinding(InputControlType control)
        {
            if (control == InputControlType.None)
                return;
            Bind(control, previousFrame => InputManager.ActiveDevice != null && InputManager.ActiveDevice.Holds(control, previousFrame));
        }

        void Bind(object binding, Func<bool, bool> held)
        {
            if (bound.Contains(binding))
                return;
            bound.Add(binding);
            bindings.Add(held);
        }

        internal override float ValueIn(bool previousFrame)
        {
            foreach (Func<bool, bool> held in bindings)
                if (held(previousFrame))
                    return 1;
            return 0;
        }

        static bool KeyHeld(Key key, bool previousFrame)
        {
            switch (key)
            {
                case Key.Control:
                    return KeyHeld(Key.LeftControl, previousFrame) || KeyHeld(Key.RightControl, previousFrame);
                case Key.Alt:
                    return KeyHeld(Key.LeftAlt, previousFrame) || KeyHeld(Key.RightAlt, previousFrame);
            }
            KeyCode code = ToKeyCode(key);
            return previousFrame ? KeyWasHeld(code) : Input.GetKey(code);
        }

        // held in the frame before this one: held now but not just pressed, or just released
        static bool KeyWasHeld(KeyCode code)
        {
            return Input.GetKey(code) ? !Input.GetKeyDown(code) : Input.GetKeyUp(code);
        }

        static KeyCode ToKeyCode(Key key)
        {
            switch (key)
            {
                case Key.Key1: return KeyCode.Alpha1;
                case Key.Key2: return KeyCode.Alpha2;
                case Key.Key3: return KeyCode.Alpha3;
                case Key.Key4: return KeyCode.Alpha4;
                default: return (KeyCode)Enum.Parse(typeof(KeyCode), key.ToString());
            }
        }
    }

    // pos - neg, from -1 to 1
    public class PlayerOneAxisAction : OneAxisInputControl
    {
        readonly PlayerAction negative, positive;

        internal PlayerOneAxisAction(PlayerAction negativeAction, PlayerAction positiveAction)
        {
            negative = negativeAction;
            positive = positiveAction;
        }

        internal override float ValueIn(bool previousFrame)
        {
            return positive.ValueIn(previousFrame) - negative.ValueIn(previousFrame);
        }
    }

    public class PlayerTwoAxisAction : TwoAxisInputControl
    {
        readonly PlayerAction negativeX, positiveX, negativeY, positiveY;

        internal PlayerTwoAxisAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction)
        {
            negativeX = negativeXAction;
            positiveX = positiveXAction;
            negativeY = negativeYAction;
            positiveY = positiveYAction;
        }

        internal override Vector2 VectorIn(bool previousFrame)
        {
            return new Vector2(positiveX.ValueIn(previousFrame) - negativeX.ValueIn(previousFrame),
                positiveY.ValueIn(previousFrame) - negativeY.ValueIn(previousFrame));
        }
    }

    public abstract class PlayerActionSet
    {
        readonly List<PlayerAction> actions = new List<PlayerAction>();

        internal IList<PlayerAction> Actions
        {
            get { return actions.AsReadOnly(); }
        }

        public PlayerAction CreatePlayerAction(string name)
        {
            var action = new PlayerAction(name, this);
            actions.Add(action);
            return action;
        }

        public PlayerOneAxisAction CreateOneAxisPlayerAction(PlayerAction negativeAction, PlayerAction positiveAction)
        {
            return new PlayerOneAxisAction(negativeAction, positiveAction);
        }

        public PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction)
        {
            return new PlayerTwoAxisAction(negativeXAction, positiveXAction, negativeYAction, positiveYAction);
        }
    }
}
