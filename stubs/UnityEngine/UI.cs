// Part of the headless stand-in for the game engine: UI components keep their values and raise their events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        // a root overlay canvas covers the screen, as the engine drives it
        internal void Drive()
        {
            if (!(transform is RectTransform rt) || !isRootCanvas) return;
            rt.anchorMin = rt.anchorMax = Vector2.zero; rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width, Screen.height) / (scaleFactor > 0 ? scaleFactor : 1);
            rt.localScale = Vector3.one * (scaleFactor > 0 ? scaleFactor : 1);
            rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        }
        public float planeDistance { get; set; } = 100;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public float scaleFactor { get; set; } = 1;
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;
        [SerializeField] bool m_IgnoreParentGroups;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
        public bool ignoreParentGroups { get => m_IgnoreParentGroups; set => m_IgnoreParentGroups = value; }
    }

    public sealed class CanvasRenderer : Component
    {
        float alpha = 1;
        public Color color { get; set; } = Color.white;
        /// <summary>
        /// The alpha is stored but cannot be read back, as this stub has no GetAlpha, which Unity's
        /// CanvasRenderer offers.
        /// </summary>
        public void SetAlpha(float a) => alpha = a;
        public void SetColor(Color c) => color = c;
        public void SetTexture(Texture t) { }
        public void Clear() { }
    }

    public static class RectTransformUtility
    {
        static Vector3 ScreenToWorld(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if (cam == null) return new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            var w = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
            var plane = new Plane(rect.rotation * Vector3.back, rect.position);
            var ray = new Ray(w, cam.transform.forward);
            if (plane.Raycast(ray, out var d)) return ray.GetPoint(d);
            var back = new Ray(w, -cam.transform.forward);
            return plane.Raycast(back, out d) ? back.GetPoint(d) : new Vector3(w.x, w.y, rect.position.z);
        }
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = ScreenToWorld(rect, screenPoint, cam);
            // Always reports success, while Unity returns false when the screen ray runs parallel
            // to the rectangle's plane.
            return true;
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(ScreenToWorld(rect, screenPoint, cam));
            return true;
        }
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var p);
            return rect.rect.Contains(p);
        }
        public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
        {
            var corners = new Vector3[4];
            var rts = child.GetComponentsInChildren<RectTransform>();
            if (rts.Length == 0) return new Bounds();
            var inv = root.worldToLocalMatrix;
            var b = new Bounds(inv.MultiplyPoint3x4(rts[0].position), Vector3.zero);
            foreach (var rt in rts) { rt.GetWorldCorners(corners); foreach (var c in corners) b.Encapsulate(inv.MultiplyPoint3x4(c)); }
            return b;
        }
        public static Bounds CalculateRelativeRectTransformBounds(Transform trans) => CalculateRelativeRectTransformBounds(trans, trans);
    }
}

namespace UnityEngine.UI
{
    public interface ICanvasElement { Transform transform { get; } }
    public interface IMaterialModifier { }
    public interface IMeshModifier { }
    public interface ILayoutElement { float preferredWidth { get; } float preferredHeight { get; } }
    public interface ILayoutController { }
    public interface ILayoutGroup : ILayoutController { }
    public interface IClippable { }
    public interface IMaskable { }

    public struct UIVertex
    {
        public Vector3 position, normal;
        public Color32 color;
        public Vector2 uv0, uv1, uv2, uv3;
    }
    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();
        public VertexHelper() { }
        /// <summary>
        /// The mesh is ignored, while Unity's constructor fills the helper from the mesh's vertices
        /// and triangles.
        /// </summary>
        public VertexHelper(Mesh m) { }
        public void Clear() { verts.Clear(); indices.Clear(); }
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) => verts.Add(new UIVertex { position = position, color = color, uv0 = uv0 });
        public void AddVert(UIVertex v) => verts.Add(v);
        public void AddTriangle(int a, int b, int c) { indices.Add(a); indices.Add(b); indices.Add(c); }
        public void Dispose() { }
    }

    [RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour, ICanvasElement
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        CanvasRenderer cr;
        /// <summary>
        /// Builds a new material on each read, while Unity hands back one shared default material.
        /// </summary>
        public static Material defaultGraphicMaterial => new Material((Shader)null) { name = "Default UI Material" };
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public virtual Material material { get => m_Material ?? defaultMaterial; set => m_Material = value; }
        public virtual Material defaultMaterial => defaultGraphicMaterial;
        public virtual Texture mainTexture => null;
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public CanvasRenderer canvasRenderer => cr ??= GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
        /// <summary>
        /// Fixed at -1 here; Unity gives the graphic's draw depth on its canvas and -1 only when it
        /// is not drawn.
        /// </summary>
        public int depth => -1;
        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }
        protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
        /// <summary>
        /// Ignores the point and camera, so any active, enabled raycast target counts as hit; Unity
        /// passes them to raycast filters such as canvas groups and sprite alpha tests up the
        /// hierarchy.
        /// </summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) => isActiveAndEnabled && raycastTarget;
    }

    public abstract class MaskableGraphic : Graphic, IMaskable, IClippable, IMaterialModifier
    {
    }

    public class Image : MaskableGraphic, ILayoutElement
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type;
        [SerializeField] float m_FillAmount = 1;
        Sprite overrideSpriteValue;
        public Sprite sprite { get => m_Sprite; set { m_Sprite = value; SetAllDirty(); } }
        public Sprite overrideSprite { get => overrideSpriteValue ?? m_Sprite; set => overrideSpriteValue = value; }
        public Type type { get => m_Type; set => m_Type = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        /// <summary>
        /// Fixed at 1, while Unity derives it from the sprite's and canvas's pixels per unit, so
        /// preferred sizes here are the raw sprite rect.
        /// </summary>
        public float pixelsPerUnit => 1;
        public override Texture mainTexture => overrideSprite != null ? overrideSprite.texture : null;
        public override void SetNativeSize() { var s = overrideSprite; if (s != null && rectTransform != null) rectTransform.sizeDelta = s.rect.size; }
        public virtual float preferredWidth => overrideSprite != null ? overrideSprite.rect.width : 0;
        public virtual float preferredHeight => overrideSprite != null ? overrideSprite.rect.height : 0;
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0, 0, 1, 1);
        public Texture texture { get => m_Texture; set => m_Texture = value; }
        public override Texture mainTexture => m_Texture;
    }
    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] protected string m_Text = "";
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle;
        [SerializeField] TextAnchor m_Alignment;
        [SerializeField] float m_LineSpacing = 1;
        public virtual string text { get => m_Text; set { m_Text = value ?? ""; SetVerticesDirty(); } }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public FontStyle fontStyle { get => m_FontStyle; set => m_FontStyle = value; }
        public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }
        public float pixelsPerUnit => 1;
        /// <summary>
        /// Estimates size from character counts instead of measuring font glyphs as Unity does:
        /// "Hello" at size 14 gives 5 × 14 × 0.55 = 38.5 wide, and two lines at size 14 give 2 × 14
        /// × 1.15 = 32.2 tall.
        /// </summary>
        public virtual float preferredWidth => (m_Text ?? "").Split('\n').Max(l => l.Length) * m_FontSize * 0.55f;
        public virtual float preferredHeight => (m_Text ?? "").Split('\n').Length * m_FontSize * 1.15f * m_LineSpacing;
    }
    public class TextGenerator
    {
        readonly Text t;
        /// <summary>
        /// Holds no text measuring or layout, unlike Unity's TextGenerator.
        /// </summary>
        public TextGenerator() { }
        internal TextGenerator(Text t) { this.t = t; }
    }

    public class Outline : Shadow { }
    /// <summary>
    /// Stores its settings only and adds no shadow vertices, while Unity's Shadow and Outline copy
    /// the graphic's mesh offset by the effect distance.
    /// </summary>
    public class Shadow : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0, 0, 0, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1, -1);
        public Color effectColor { get => m_EffectColor; set => m_EffectColor = value; }
    }
    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        protected Graphic graphic => GetComponent<Graphic>();
    }

    // ---------- selectables ----------
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
        public float colorMultiplier, fadeDuration;
        public static ColorBlock defaultColorBlock => new ColorBlock { normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f), pressedColor = new Color(0.78f, 0.78f, 0.78f), selectedColor = new Color(0.96f, 0.96f, 0.96f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1, fadeDuration = 0.1f };
    }
    [Serializable] public struct SpriteState { public Sprite highlightedSprite, pressedSprite, selectedSprite, disabledSprite; }
    [Serializable] public class AnimationTriggers { public string normalTrigger = "Normal", highlightedTrigger = "Highlighted", pressedTrigger = "Pressed", selectedTrigger = "Selected", disabledTrigger = "Disabled"; }
    [Serializable]
    public struct Navigation
    {
        [Flags] public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode { get; set; }
        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        static readonly List<Selectable> all = new List<Selectable>();
        [SerializeField] bool m_Interactable = true;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] AnimationTriggers m_AnimationTriggers = new AnimationTriggers();
        [SerializeField] Graphic m_TargetGraphic;
        [SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
        public bool interactable { get => m_Interactable; set { m_Interactable = value; OnInteractableChanged(); } }
        public ColorBlock colors { get => m_Colors; set => m_Colors = value; }
        public Graphic targetGraphic { get => m_TargetGraphic; set => m_TargetGraphic = value; }
        public Image image { get => m_TargetGraphic as Image; set => m_TargetGraphic = value; }
        public Animator animator => GetComponent<Animator>();
        protected virtual void OnInteractableChanged() { }
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled) { if (!g.interactable) return false; if (g.ignoreParentGroups) break; }
            }
            return true;
        }
        protected override void Awake() { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); }
        protected override void OnEnable() { if (!all.Contains(this)) all.Add(this); }
        protected override void OnDisable() { all.Remove(this); }
        public virtual void Select() { EventSystem.current?.SetSelectedGameObject(gameObject); }
        /// <summary>
        /// Does nothing here, while Unity's Selectable selects the object on a left press and
        /// updates its pressed state and color transition.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        void Press() { if (IsActive() && IsInteractable()) m_OnClick.Invoke(); }
        /// <summary>
        /// A null event counts as a left click here, while Unity reads the button from the event
        /// and so needs a real one.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData == null || eventData.button == PointerEventData.InputButton.Left) Press(); }
        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler, ICanvasElement
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group
        {
            get => m_Group;
            set { m_Group?.UnregisterToggle(this); m_Group = value; if (value != null && isActiveAndEnabled) { value.RegisterToggle(this); if (m_IsOn) value.NotifyToggleOn(this); } }
        }
        public bool isOn { get => m_IsOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);
        void Set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && isActiveAndEnabled)
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)) { m_IsOn = true; m_Group.NotifyToggleOn(this, notify); }
            }
            if (graphic != null) graphic.canvasRenderer.SetAlpha(m_IsOn ? 1 : 0);
            if (notify) onValueChanged.Invoke(m_IsOn);
        }
        protected override void OnEnable() { base.OnEnable(); if (m_Group != null) { m_Group.RegisterToggle(this); if (m_IsOn) m_Group.NotifyToggleOn(this); } }
        protected override void OnDisable() { base.OnDisable(); m_Group?.UnregisterToggle(this); }
        void InternalToggle() { if (IsActive() && IsInteractable()) isOn = !isOn; }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData == null || eventData.button == PointerEventData.InputButton.Left) InternalToggle(); }
        public virtual void OnSubmit(BaseEventData eventData) => InternalToggle();
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        readonly List<Toggle> toggles = new List<Toggle>();
        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }
        public void RegisterToggle(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
        public void UnregisterToggle(Toggle t) => toggles.Remove(t);
        public void NotifyToggleOn(Toggle toggle) => NotifyToggleOn(toggle, true);
        public void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            // Accepts a toggle that is not in the group, where Unity throws an ArgumentException.
            foreach (var t in toggles.ToList()) if (t != toggle) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
        }
        public bool AnyTogglesOn() => toggles.Any(t => t.isOn);
        public void SetAllTogglesOff() => SetAllTogglesOff(true);
        public void SetAllTogglesOff(bool sendCallback) { var old = m_AllowSwitchOff; m_AllowSwitchOff = true; foreach (var t in toggles.ToList()) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); } m_AllowSwitchOff = old; }
    }

    public class Scrollbar : Selectable, IBeginDragHandler, IDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        [SerializeField] float m_Value;
        [SerializeField] float m_Size = 0.2f;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();
        public Direction direction { get; set; }
        public float value { get => m_Value; set { var v = Mathf.Clamp01(value); if (v == m_Value) return; m_Value = v; m_OnValueChanged.Invoke(v); } }
        public float size { get => m_Size; set => m_Size = Mathf.Clamp01(value); }
        public ScrollEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        /// <summary>
        /// Dragging leaves the value unchanged here, while Unity's Scrollbar moves its handle and
        /// value with the pointer.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData) { }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler, ICanvasElement, ILayoutGroup
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] float m_Elasticity = 0.1f;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 dragStartContent, dragStartPointer;
        public RectTransform content { get => m_Content; set => m_Content = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public float elasticity { get => m_Elasticity; set => m_Elasticity = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public Vector2 velocity { get; set; }
        RectTransform View => m_Viewport != null ? m_Viewport : transform as RectTransform;
        float Range(int axis) { if (m_Content == null || View == null) return 0; return m_Content.rect.size[axis] - View.rect.size[axis]; }
        float GetNormalized(int axis)
        {
            var r = Range(axis); if (r <= 0) return axis == 0 ? 0 : 1;
            var p = m_Content.anchoredPosition[axis];
            return axis == 0 ? Mathf.Clamp01(-p / r) : Mathf.Clamp01(1 - p / r);
        }
        void SetNormalized(float v, int axis)
        {
            if (m_Content == null) return;
            var r = Math.Max(0, Range(axis));
            var p = m_Content.anchoredPosition;
            p[axis] = axis == 0 ? -v * r : (1 - v) * r;
            if (p == m_Content.anchoredPosition) return;
            m_Content.anchoredPosition = p;
            m_OnValueChanged.Invoke(normalizedPosition);
        }
        public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalized(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalized(value, 1); }
        public Vector2 normalizedPosition { get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); } }
        public virtual void OnBeginDrag(PointerEventData eventData) { if (m_Content != null) { dragStartContent = m_Content.anchoredPosition; dragStartPointer = eventData.position; } }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (m_Content == null) return;
            var d = eventData.position - dragStartPointer;
            // Moves the content by the raw screen delta with no elasticity, clamping or velocity,
            // while Unity converts the pointer into viewport space and applies the movement type.
            var p = dragStartContent + new Vector2(m_Horizontal ? d.x : 0, m_Vertical ? d.y : 0);
            if (p != m_Content.anchoredPosition) { m_Content.anchoredPosition = p; m_OnValueChanged.Invoke(normalizedPosition); }
        }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler, ICanvasElement
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected string m_Text = "";
        [SerializeField] int m_CharacterLimit;
        [SerializeField] ContentType m_ContentType;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        public ContentType contentType { get => m_ContentType; set => m_ContentType = value; }
        public bool isFocused { get; private set; }
        public char asteriskChar { get; set; } = '*';
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public string text { get => m_Text; set => Set(value, true); }
        void Set(string value, bool notify)
        {
            value = value ?? "";
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
            if (m_Text == value) return;
            m_Text = value;
            if (m_TextComponent != null) m_TextComponent.text = m_ContentType == ContentType.Password ? new string(asteriskChar, value.Length) : value;
            if (notify) m_OnValueChanged.Invoke(m_Text);
        }
        /// <summary>
        /// Focus is set at once here, while Unity's input field becomes focused on a later update.
        /// </summary>
        public void ActivateInputField() { isFocused = true; }
        public void DeactivateInputField() { if (!isFocused) return; isFocused = false; m_OnEndEdit.Invoke(m_Text); }
        public virtual void OnPointerClick(PointerEventData eventData) => ActivateInputField();
        /// <summary>
        /// Submit ends editing here, while Unity's OnSubmit starts editing a field that is not
        /// focused.
        /// </summary>
        public virtual void OnSubmit(BaseEventData eventData) => DeactivateInputField();
    }
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        protected RectTransform rectTransform => transform as RectTransform;
        /// <summary>
        /// Always 0 and no children are arranged, while Unity's layout groups size and place their
        /// children.
        /// </summary>
        public virtual float preferredWidth => 0;
        public virtual float preferredHeight => 0;
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected bool m_ChildForceExpandWidth = true, m_ChildForceExpandHeight = true, m_ChildControlWidth = true, m_ChildControlHeight = true;
    }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        /// <summary>
        /// Never applied to the Canvas here, while Unity's scaler pushes its factor to the canvas
        /// each update.
        /// </summary>
        public float scaleFactor { get; set; } = 1;
    }
}

namespace UnityEngine
{
}
