// Stand-in for the Unity engine: the UI components and the event system. They hold their values and
// raise their events when the game sets them; selection and submit events go out as in Unity; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// The event system passed in is not stored; Unity's BaseEventData keeps it and exposes
        /// currentInputModule and selectedObject through it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    /// <summary>
    /// Carries no pointer state, unlike Unity's PointerEventData, which holds the position, the
    /// pressed button, the click count and the hovered and pressed objects.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        /// <summary>The first enabled EventSystem, as in Unity.</summary>
        public static EventSystem current
        {
            get { systems.RemoveAll(s => !s); return systems.Count > 0 ? systems[0] : null; }
            set { if (systems.Remove(value)) systems.Insert(0, value); }
        }

        readonly List<BaseInputModule> modules = new List<BaseInputModule>();
        GameObject selectedValue;
        public GameObject firstSelectedGameObject;
        public bool sendNavigationEvents = true;
        public GameObject currentSelectedGameObject => selectedValue;
        public BaseInputModule currentInputModule { get; private set; }
        public bool alreadySelecting { get; private set; }

        void OnEnable() { systems.Add(this); UpdateModules(); }
        void OnDisable()
        {
            if (currentInputModule != null) { currentInputModule.DeactivateModule(); currentInputModule = null; }
            systems.Remove(this);
        }

        /// <summary>Lists the active input modules on this object.</summary>
        public void UpdateModules()
        {
            modules.Clear();
            modules.AddRange(GetComponents<BaseInputModule>().Where(m => m.IsActive()));
        }

        /// <summary>The current system activates its first module (which selects firstSelectedGameObject
        /// when nothing is selected) and afterwards lets it process input.</summary>
        void Update()
        {
            if (current != this) return;
            BaseInputModule module = modules.FirstOrDefault(m => m && m.IsActive());
            if (module == currentInputModule) { if (module != null) module.Process(); return; }
            currentInputModule?.DeactivateModule();
            currentInputModule = module;
            module?.ActivateModule();
        }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));
        /// <summary>Sends OnDeselect to the old selection and OnSelect to the new one.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (alreadySelecting) { Debug.LogError("Attempting to select " + selected + "while already selecting an object."); return; }
            alreadySelecting = true;
            try
            {
                if (selected == selectedValue) return;
                Execute<IDeselectHandler>(selectedValue, h => h.OnDeselect(pointer));
                selectedValue = selected;
                Execute<ISelectHandler>(selectedValue, h => h.OnSelect(pointer));
            }
            finally { alreadySelecting = false; }
        }

        /// <summary>Calls the handlers of an object's active and enabled components, as ExecuteEvents does.</summary>
        internal static bool Execute<T>(GameObject target, Action<T> call) where T : IEventSystemHandler
        {
            if (!target) return false;
            var handlers = target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
            foreach (T h in handlers) if (!(h is Object o) || o) call(h);
            return handlers.Count > 0;
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem => GetComponent<EventSystem>();
        void OnEnable() { if (eventSystem) eventSystem.UpdateModules(); }
        void OnDisable() { if (eventSystem) eventSystem.UpdateModules(); }
        protected BaseEventData GetBaseEventData() => new BaseEventData(eventSystem);
        public virtual void ActivateModule() { }
        public virtual void DeactivateModule() { }
        public abstract void Process();
    }

    /// <summary>Selects firstSelectedGameObject when it becomes active, clears the selection when it stops,
    /// and sends OnSubmit to the selected object when submitButton goes down.</summary>
    public class StandaloneInputModule : BaseInputModule
    {
        /// <summary>
        /// horizontalAxis and verticalAxis are never read: unlike Unity's module, this one sends no
        /// move or cancel events and handles no mouse or touch input, so it never moves the
        /// selection between controls.
        /// </summary>
        public string horizontalAxis = "Horizontal", verticalAxis = "Vertical", submitButton = "Submit";

        public override void ActivateModule()
        {
            GameObject toSelect = eventSystem.currentSelectedGameObject;
            if (toSelect == null) toSelect = eventSystem.firstSelectedGameObject;
            eventSystem.SetSelectedGameObject(toSelect, GetBaseEventData());
        }
        public override void DeactivateModule() { if (eventSystem) eventSystem.SetSelectedGameObject(null, GetBaseEventData()); }

        public override void Process()
        {
            GameObject selected = eventSystem.currentSelectedGameObject;
            if (selected == null || !eventSystem.sendNavigationEvents) return;
            if (Input.GetButtonDown(submitButton)) EventSystem.Execute<ISubmitHandler>(selected, h => h.OnSubmit(GetBaseEventData()));
        }
    }
}

namespace UnityEngine
{
    /// <summary>Keeps the alpha a Graphic is drawn with; CrossFadeAlpha tweens it over time.</summary>
    public sealed class CanvasRenderer : Component
    {
        float from = 1, to = 1, start, duration;
        bool realtime;
        float Now => realtime ? Time.unscaledTime : Time.time;
        public float GetAlpha() => duration <= 0 ? to : Mathf.Lerp(from, to, (Now - start) / duration);
        internal void Fade(float target, float seconds, bool ignoreTimeScale)
        {
            from = GetAlpha(); to = target; realtime = ignoreTimeScale; start = Now; duration = seconds;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (canvasRenderer.GetAlpha() == alpha) return;
            canvasRenderer.Fade(alpha, duration, ignoreTimeScale);
        }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        /// <summary>
        /// A plain field, so null stays null here; Unity's Text.text property stores null as an
        /// empty string.
        /// </summary>
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public bool preserveAspect;
        float fill = 1;
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class Shadow : UIBehaviour { }
    public class Outline : Shadow { }

    public class Selectable : UIBehaviour
    {
        bool interactableValue = true;
        /// <summary>Making the selected control non-interactable clears the selection, as in Unity.</summary>
        public bool interactable
        {
            get { return interactableValue; }
            set
            {
                if (interactableValue == value) return;
                interactableValue = value;
                EventSystem es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
            }
        }
        /// <summary>
        /// Reads only the flag; Unity's IsInteractable also returns false when an enclosing
        /// CanvasGroup disallows interaction.
        /// </summary>
        public bool IsInteractable() => interactableValue;
        public virtual void Select()
        {
            EventSystem es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }
    }

    /// <summary>Submitting or clicking an active, interactable button raises onClick.</summary>
    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        void Press() { if (IsActive() && IsInteractable()) onClick.Invoke(); }
        /// <summary>
        /// Any click presses the button, since the event data has no button; Unity's Button ignores
        /// clicks other than the left one.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => Press();
        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    /// <summary>Setting isOn to a new value raises onValueChanged; submitting or clicking flips it.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;
        public bool isOn
        {
            get { return on; }
            set { if (on == value) return; on = value; onValueChanged.Invoke(on); }
        }
        void InternalToggle() { if (IsActive() && IsInteractable()) isOn = !isOn; }
        /// <summary>
        /// Every click counts here, where Unity's Toggle answers only the left button; there is
        /// also no ToggleGroup to keep one toggle of a group on.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => InternalToggle();
        public virtual void OnSubmit(BaseEventData eventData) => InternalToggle();
    }

    /// <summary>The value stays within minValue..maxValue; each change raises onValueChanged.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        /// <summary>
        /// The value is only clamped, never rounded as Unity's Slider does when its wholeNumbers
        /// option is set.
        /// </summary>
        float min = 0, max = 1, sliderValue;
        public float minValue { get { return min; } set { if (min == value) return; min = value; Set(sliderValue); } }
        public float maxValue { get { return max; } set { if (max == value) return; max = value; Set(sliderValue); } }
        public float value { get { return sliderValue; } set { Set(value); } }
        void Set(float input)
        {
            float v = Mathf.Clamp(input, min, max);
            if (v == sliderValue) return;
            sliderValue = v;
            onValueChanged.Invoke(v);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Scrollbar : Selectable { }

    /// <summary>Holds its options and the chosen one. Show opens the list as a child "Dropdown List" with a
    /// Toggle per option (choosing one sets value); Hide closes it 0.15 s later and selects the dropdown.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class OptionData { public string text; public OptionData(string text) { this.text = text; } }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged = new DropdownEvent();
        public Text captionText;
        public List<OptionData> options = new List<OptionData>();
        int selectedIndex;
        GameObject list;
        bool hiding;

        /// <summary>Setting a new index (clamped to the options) shows it and raises onValueChanged; ignored with no options.</summary>
        public int value
        {
            get { return selectedIndex; }
            set
            {
                if (value == selectedIndex || options.Count == 0) return;
                selectedIndex = Mathf.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(selectedIndex);
            }
        }

        public void RefreshShownValue()
        {
            if (captionText) captionText.text = options.Count > 0 ? options[Mathf.Clamp(selectedIndex, 0, options.Count - 1)].text ?? "" : "";
        }
        public void AddOptions(List<string> texts) { options.AddRange(texts.Select(t => new OptionData(t))); RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); RefreshShownValue(); }

        public void Show()
        {
            if (!IsActive() || !IsInteractable() || list) return;
            // The list is built directly, without cloning a template and with no blocker behind
            // it, both of which Unity's Dropdown uses; each item gets only a Toggle, with no
            // label.
            list = new GameObject("Dropdown List", typeof(RectTransform));
            list.transform.SetParent(transform, false);
            Toggle current = null;
            for (int i = 0; i < options.Count; i++)
            {
                int index = i;
                GameObject item = new GameObject("Item " + i + ": " + options[i].text, typeof(RectTransform));
                item.transform.SetParent(list.transform, false);
                Toggle toggle = item.AddComponent<Toggle>();
                toggle.isOn = i == selectedIndex;
                toggle.onValueChanged.AddListener(on => { value = index; Hide(); });
                if (i == selectedIndex) current = toggle;
            }
            if (current) current.Select();
        }

        public void Hide()
        {
            // Destruction waits a fixed 0.15 s of real time with no fade; Unity waits
            // alphaFadeSpeed, 0.15 by default, while fading the list out.
            if (list && !hiding && IsActive()) { hiding = true; StartCoroutine(DestroyList()); }
            Select();
        }
        IEnumerator DestroyList()
        {
            yield return new WaitForSecondsRealtime(0.15f);
            if (list) Destroy(list);
            list = null;
            hiding = false;
        }

        public virtual void OnPointerClick(PointerEventData eventData) => Show();
        public virtual void OnSubmit(BaseEventData eventData) => Show();
    }

    /// <summary>The normalized positions come from where content lies within the viewport; setting them
    /// moves the content.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content, viewport;
        RectTransform ViewRect => viewport ? viewport : (RectTransform)transform;

        void ContentBounds(out Rect view, out Vector2 min, out Vector2 max)
        {
            RectTransform v = ViewRect;
            view = v.rect;
            Rect r = content.rect;
            min = new Vector2(float.MaxValue, float.MaxValue); max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2 corner in new[] { r.min, r.max, new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMin) })
            {
                Vector3 p = v.InverseTransformPoint(content.TransformPoint(corner));
                min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
            }
        }

        float GetNormalized(int axis)
        {
            if (!content) return 0;
            ContentBounds(out Rect view, out Vector2 min, out Vector2 max);
            float contentSize = max[axis] - min[axis], viewSize = view.size[axis];
            if (contentSize <= viewSize) return view.min[axis] > min[axis] ? 1 : 0;
            return (view.min[axis] - min[axis]) / (contentSize - viewSize);
        }

        void SetNormalized(float value, int axis)
        {
            if (!content) return;
            ContentBounds(out Rect view, out Vector2 min, out Vector2 max);
            // Unity first grows content bounds smaller than the viewport to the viewport's size,
            // so its hidden length is never negative; here it can be, and the value then still
            // moves the content.
            float hidden = max[axis] - min[axis] - view.size[axis];
            float wantedMin = view.min[axis] - value * hidden;
            Vector3 local = content.localPosition;
            float moved = local[axis] + wantedMin - min[axis];
            if (Mathf.Abs(local[axis] - moved) <= 0.01f) return;
            local[axis] = moved;
            content.localPosition = local;
        }

        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }
    }
}
