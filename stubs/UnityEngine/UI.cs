// Stand-in for Unity's uGUI (UnityEngine.UI), EventSystems and Events: graphics holding their colour, sprite,
// texture and words (a shown Text writes its new words to the console "screen"), CrossFadeAlpha over frames,
// Selectable/Button with automatic navigation and onClick, EventTrigger entries, EventSystem.current, UnityEvent.
// Nothing is drawn and no pointer is raycast: the scripts and the host call the pointer handlers themselves.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    // the runtime listeners, called in the order they were added
    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Delegate> listeners = new List<Delegate>();

        internal void Add(Delegate call)
        {
            if (call != null)
                listeners.Add(call);
        }

        // a copy, so a listener that adds or removes listeners doesn't change this call
        internal List<Delegate> Calls()
        {
            return new List<Delegate>(listeners);
        }

        internal void CopyFrom(UnityEventBase other)
        {
            listeners.Clear();
            if (other != null)
                listeners.AddRange(other.listeners);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void Invoke()
        {
            foreach (Delegate call in Calls())
                ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Calls())
                ((UnityAction<T0>)call)(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
        internal readonly EventSystem eventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }

    // the scene's event system: the first one enabled is current, as in Unity
    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;

        public static EventSystem current
        {
            get { return s_Current; }
            set { s_Current = value; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (s_Current == null)
                s_Current = this;
        }

        protected override void OnDisable()
        {
            if (ReferenceEquals(s_Current, this))
                s_Current = null;
            base.OnDisable();
        }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1
    }

    // the inspector's list of (event, callbacks); the scene or a test wires the callbacks
    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerEnter;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers { get; set; } = new List<Entry>();

        internal override void CopyReset()
        {
            base.CopyReset();
            var copy = new List<Entry>();
            foreach (Entry e in triggers)
            {
                var c = new Entry { eventID = e.eventID };
                c.callback.CopyFrom(e.callback);
                copy.Add(c);
            }
            triggers = copy;
        }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry e in new List<Entry>(triggers))
                if (e != null && e.eventID == id && e.callback != null)
                    e.callback.Invoke(eventData);
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerEnter, eventData);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerExit, eventData);
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultMaterial;
        Color m_Color = Color.white;
        Material m_Material;
        Coroutine fade;

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                bool appears = m_Color.a <= 0 && value.a > 0;
                m_Color = value;
                if (appears)
                    Appeared();
            }
        }

        // faded in from nothing
        internal virtual void Appeared()
        {
        }

        // with none set, the shared default UI material, as in Unity
        public virtual Material material
        {
            get
            {
                if (m_Material != null)
                    return m_Material;
                if (s_DefaultMaterial == null)
                    s_DefaultMaterial = new Material { name = "Default UI Material" };
                return s_DefaultMaterial;
            }
            set { m_Material = value; }
        }

        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }

        internal override void CopyReset()
        {
            base.CopyReset();
            fade = null;
        }

        // fades the colour's alpha from where it is to alpha over duration seconds, a frame at a time;
        // a new fade replaces the running one
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (fade != null)
            {
                StopCoroutine(fade);
                fade = null;
            }
            if (duration <= 0 || !gameObject.activeInHierarchy)
            {
                SetAlpha(alpha);
                return;
            }
            fade = StartCoroutine(Fade(color.a, alpha, duration, ignoreTimeScale));
        }

        IEnumerator Fade(float from, float to, float duration, bool ignoreTimeScale)
        {
            float elapsed = 0;
            while (elapsed < duration)
            {
                yield return null;
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                float t = elapsed / duration;
                SetAlpha(t >= 0.9999f ? to : Mathf.Lerp(from, to, t));
            }
            SetAlpha(to);
            fade = null;
        }

        void SetAlpha(float alpha)
        {
            Color c = color;
            c.a = alpha;
            color = c;
        }

        public virtual void SetNativeSize()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        // an image the code turns on shows up, named as in the scene
        internal override void Switched(bool on)
        {
            if (on && !Engine.BuildingScene && gameObject.activeInHierarchy)
                Engine.Show("[image] " + gameObject.name);
        }

        public enum Type
        {
            Simple,
            Filled
        }

        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial180,
            Radial360
        }

        float m_FillAmount = 1;

        public Sprite sprite { get; set; }
        public Type type { get; set; } = Type.Simple;
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public int fillOrigin { get; set; }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        // the sprite's own size: its texture's
        public override void SetNativeSize()
        {
            if (sprite != null && sprite.texture != null)
                rectTransform.sizeDelta = new Vector2(sprite.texture.width, sprite.texture.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);

        // the texture's size times the part of it shown
        public override void SetNativeSize()
        {
            if (texture != null)
                rectTransform.sizeDelta = new Vector2(texture.width * uvRect.width, texture.height * uvRect.height);
        }
    }

    // the words on screen: new words of a shown Text go to the console "screen"
    public class Text : MaskableGraphic
    {
        string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                string words = value ?? "";
                if (words == m_Text)
                    return;
                m_Text = words;
                if (words.Length > 0 && Shown)
                    Print();
            }
        }

        // a Text that turns up shows its words
        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Text.Length > 0 && Shown)
                Print();
        }

        internal override void Appeared()
        {
            if (m_Text.Length > 0 && Shown)
                Print();
        }

        // enabled, active, and under no CanvasGroup faded out
        internal bool Shown
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy || color.a <= 0)
                    return false;
                for (Transform t = transform; t != null; t = t.parent)
                {
                    CanvasGroup g = t.gameObject.GetComponents<CanvasGroup>().FirstOrDefault();
                    if (g != null && g.alpha <= 0)
                        return false;
                }
                return true;
            }
        }

        internal void Print()
        {
            Engine.Show("[text] " + gameObject.name + ": " + m_Text.Replace("\n", " | "));
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
    }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
        public bool useGraphicAlpha { get; set; } = true;
    }

    public class Outline : Shadow
    {
    }

    public class Selectable : UIBehaviour
    {
        public enum Transition
        {
            None,
            ColorTint
        }

        internal bool isPointerInside;

        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public Transition transition { get; set; } = Transition.ColorTint;

        // Unity takes the object's own graphic when the inspector gave none
        protected override void Awake()
        {
            base.Awake();
            if (targetGraphic == null)
            {
                // a scene's button comes with its Image as the target graphic
                Graphic[] own = gameObject.GetComponents<Graphic>();
                targetGraphic = own.Length > 0 ? own[0] : gameObject.sceneObject ? gameObject.GetComponent<Image>() : null;
            }
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            isPointerInside = true;
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            isPointerInside = false;
        }

        public virtual Selectable FindSelectableOnUp()
        {
            return FindSelectable(transform.rotation * Vector3.up);
        }

        public virtual Selectable FindSelectableOnDown()
        {
            return FindSelectable(transform.rotation * -Vector3.up);
        }

        public virtual Selectable FindSelectableOnLeft()
        {
            return FindSelectable(transform.rotation * -Vector3.right);
        }

        public virtual Selectable FindSelectableOnRight()
        {
            return FindSelectable(transform.rotation * Vector3.right);
        }

        // Unity's automatic navigation: of the other selectables that can take the focus, the one ahead in
        // that direction that is nearest and most in line (the largest projection over squared distance)
        Selectable FindSelectable(Vector3 direction)
        {
            Vector3 dir = direction.normalized;
            Vector3 from = transform.position;
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (Object o in FindObjectsOfType(typeof(Selectable)))
            {
                var other = (Selectable)o;
                if (ReferenceEquals(other, this) || !other.CanTakeFocus())
                    continue;
                Vector3 to = other.transform.position - from;
                float ahead = Vector3.Dot(dir, to);
                if (ahead <= 0)
                    continue;
                float score = ahead / to.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = other;
                }
            }
            return best;
        }

        // enabled, active, interactable, and no enclosing CanvasGroup forbids it
        bool CanTakeFocus()
        {
            if (!isActiveAndEnabled || !interactable)
                return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.interactable)
                        return false;
            return true;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // a copied button keeps the clicks it was wired to, in an event of its own
        internal override void CopyReset()
        {
            base.CopyReset();
            var copy = new ButtonClickedEvent();
            copy.CopyFrom(onClick);
            onClick = copy;
        }
    }
}
