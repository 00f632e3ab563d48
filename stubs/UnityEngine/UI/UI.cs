// Stand-in for the Unity engine: UnityEngine.UI (graphics that hold their values, and controls that fire
// their events when the player clicks, toggles, types or drags).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		public int sortingOrder;
		public bool overrideSorting;
		public Camera worldCamera;
		public float scaleFactor = 1f;
	}

	public sealed class CanvasGroup : Component
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
		public bool ignoreParentGroups;
	}

	public static class RectTransformUtility
	{
		// UI 世界坐标即屏幕像素 (画布根物体位于屏幕中心)
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
			return true;
		}

		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
			return true;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Vector2 local;
			ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local);
			return rect.rect.Contains(local);
		}
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public virtual Material material { get; set; }
		public virtual Texture mainTexture { get { return null; } }
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		public virtual void SetNativeSize() { }
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color = new Color(color.r, color.g, color.b, alpha); }
		public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { color = targetColor; }
		public void SetAllDirty() { }
		public void SetVerticesDirty() { }
	}

	public abstract class MaskableGraphic : Graphic { }

	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

	public class Text : MaskableGraphic
	{
		string str = "";
		public virtual string text { get { return str; } set { str = value ?? ""; } }
		public int fontSize = 14;
		public TextAnchor alignment;
		public bool supportRichText = true;
		public float preferredWidth { get { return str.Length * fontSize * 0.6f; } }
		public float preferredHeight { get { return fontSize * 1.2f; } }
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
		public Sprite sprite;
		public Sprite overrideSprite { get { return sprite; } set { sprite = value; } }
		public Type type;
		public FillMethod fillMethod;
		public float fillAmount = 1f;
		public bool preserveAspect;
		public override Texture mainTexture { get { return sprite == null ? null : sprite.texture; } }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
		public Rect uvRect = new Rect(0, 0, 1, 1);
		public override Texture mainTexture { get { return texture; } }
	}

	public class Mask : UIBehaviour
	{
		public bool showMaskGraphic = true;
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		bool inter = true;
		public Graphic targetGraphic;
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
		public bool interactable { get { return inter; } set { inter = value; } }

		/// <summary>Interactable here and not blocked by a CanvasGroup above.</summary>
		public virtual bool IsInteractable()
		{
			if (!inter) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup g = (CanvasGroup)t.gameObject.FindComponent(typeof(CanvasGroup));
				if (g != null && !g.interactable) return false;
				if (g != null && g.ignoreParentGroups) break;
			}
			return true;
		}

		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
		public virtual void Select() { }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public enum ToggleTransition { None = 0, Fade = 1 }
		public class ToggleEvent : UnityEvent<bool> { }

		bool on;
		ToggleGroup grp;
		public Graphic graphic;
		public ToggleTransition toggleTransition;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public ToggleGroup group
		{
			get { return grp; }
			set
			{
				if (grp != null) grp.toggles.Remove(this);
				grp = value;
				if (grp != null)
				{
					if (!grp.toggles.Contains(this)) grp.toggles.Add(this);
					if (on) grp.NotifyToggleOn(this);
				}
			}
		}

		public bool isOn { get { return on; } set { Set(value, true); } }

		void Set(bool value, bool send)
		{
			if (on == value) return;
			on = value;
			if (grp != null && on && IsActive()) grp.NotifyToggleOn(this);
			if (graphic != null) graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, on ? 1 : 0);
			if (send) onValueChanged.Invoke(on);
		}

		protected virtual void OnEnable() { if (grp != null && !grp.toggles.Contains(this)) grp.toggles.Add(this); }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable()) return;
			if (on && grp != null && !grp.allowSwitchOff && grp.toggles.Contains(this)) return;
			isOn = !on;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		internal readonly List<Toggle> toggles = new List<Toggle>();
		public bool allowSwitchOff;

		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle t in toggles.ToArray()) if (t != toggle) t.isOn = false;
		}

		public void RegisterToggle(Toggle toggle) { if (!toggles.Contains(toggle)) toggles.Add(toggle); }
		public void UnregisterToggle(Toggle toggle) { toggles.Remove(toggle); }
		public bool AnyTogglesOn() { return toggles.Any(t => t.isOn); }
		public IEnumerable<Toggle> ActiveToggles() { return toggles.Where(t => t.isOn); }
		public void SetAllTogglesOff() { bool s = allowSwitchOff; allowSwitchOff = true; foreach (Toggle t in toggles.ToArray()) t.isOn = false; allowSwitchOff = s; }
	}

	public class InputField : Selectable, IPointerClickHandler
	{
		public enum ContentType { Standard = 0, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8 }
		public enum InputType { Standard = 0, AutoCorrect = 1, Password = 2 }
		public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }
		public class OnChangeEvent : UnityEvent<string> { }
		public class SubmitEvent : UnityEvent<string> { }

		string str = "";
		public Text textComponent;
		public Graphic placeholder;
		public int characterLimit;
		public ContentType contentType;
		public InputType inputType;
		public LineType lineType;
		public bool readOnly;
		public SubmitEvent onEndEdit = new SubmitEvent();
		OnChangeEvent change = new OnChangeEvent();
		public OnChangeEvent onValueChange { get { return change; } set { change = value; } }
		public OnChangeEvent onValueChanged { get { return change; } set { change = value; } }
		public bool isFocused { get; private set; }

		public string text
		{
			get { return str; }
			set
			{
				string v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				if (v == str) return;
				str = v;
				if (textComponent != null) textComponent.text = contentType == ContentType.Password ? new string('*', v.Length) : v;
				change.Invoke(v);
			}
		}

		/// <summary>The player's `type` command: the text typed, then editing ends.</summary>
		public void TypeText(string value)
		{
			isFocused = true;
			text = value;
			isFocused = false;
			onEndEdit.Invoke(str);
		}

		public virtual void OnPointerClick(PointerEventData eventData) { isFocused = true; }
		public void ActivateInputField() { isFocused = true; }
		public void DeactivateInputField() { isFocused = false; }
		public void MoveTextEnd(bool shift) { }
	}

	public class Slider : Selectable, IDragHandler
	{
		public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }
		public class SliderEvent : UnityEvent<float> { }

		float val;
		public float minValue;
		public float maxValue = 1f;
		public bool wholeNumbers;
		public Direction direction;
		public RectTransform fillRect, handleRect;
		public SliderEvent onValueChanged = new SliderEvent();

		public float value
		{
			get { return wholeNumbers ? Mathf.Round(val) : val; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) v = Mathf.Round(v);
				if (v == val) return;
				val = v;
				onValueChanged.Invoke(v);
			}
		}

		public float normalizedValue
		{
			get { return Mathf.Approximately(minValue, maxValue) ? 0 : (value - minValue) / (maxValue - minValue); }
			set { this.value = minValue + (maxValue - minValue) * value; }
		}

		/// <summary>A drag moves the value by the drag's share of the slider's width.</summary>
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!IsInteractable()) return;
			RectTransform r = (RectTransform)transform;
			float w = direction == Direction.LeftToRight || direction == Direction.RightToLeft ? r.sizeDelta.x : r.sizeDelta.y;
			float d = direction == Direction.LeftToRight || direction == Direction.RightToLeft ? eventData.delta.x : eventData.delta.y;
			if (direction == Direction.RightToLeft || direction == Direction.TopToBottom) d = -d;
			if (w > 0) normalizedValue += d / w;
		}
	}

	public class Scrollbar : Selectable
	{
		public class ScrollEvent : UnityEvent<float> { }
		float val;
		public float size = 0.2f;
		public int numberOfSteps;
		public RectTransform handleRect;
		public ScrollEvent onValueChanged = new ScrollEvent();

		public float value
		{
			get { return val; }
			set
			{
				float v = Mathf.Clamp01(value);
				if (v == val) return;
				val = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
	{
		public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal = true;
		public bool vertical = true;
		public MovementType movementType = MovementType.Elastic;
		public bool inertia = true;
		public float elasticity = 0.1f;
		public float decelerationRate = 0.135f;
		public float scrollSensitivity = 1f;
		public Scrollbar horizontalScrollbar, verticalScrollbar;
		public Vector2 velocity;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();

		RectTransform View { get { return viewport != null ? viewport : (RectTransform)transform; } }

		// 内容左上对齐视口时为 (0, 1)
		float Range(int axis)
		{
			float c = axis == 0 ? content.sizeDelta.x : content.sizeDelta.y;
			float v = axis == 0 ? View.sizeDelta.x : View.sizeDelta.y;
			return Math.Max(0, c - v);
		}

		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
		}

		public float horizontalNormalizedPosition
		{
			get { float r = Range(0); return content == null || r <= 0 ? 0 : Mathf.Clamp01(-content.anchoredPosition.x / r); }
			set { SetNormalized(0, value); }
		}

		public float verticalNormalizedPosition
		{
			get { float r = Range(1); return content == null || r <= 0 ? 0 : Mathf.Clamp01(1 - content.anchoredPosition.y / r); }
			set { SetNormalized(1, value); }
		}

		void SetNormalized(int axis, float v)
		{
			if (content == null) return;
			Vector2 p = content.anchoredPosition;
			float r = Range(axis);
			if (axis == 0) p.x = -v * r; else p.y = (1 - v) * r;
			SetContent(p);
		}

		void SetContent(Vector2 p)
		{
			if (movementType == MovementType.Clamped)
			{
				p.x = Mathf.Clamp(p.x, -Range(0), 0);
				p.y = Mathf.Clamp(p.y, 0, Range(1));
			}
			if (p == content.anchoredPosition) return;
			content.anchoredPosition = p;
			if (horizontalScrollbar != null) horizontalScrollbar.value = horizontalNormalizedPosition;
			if (verticalScrollbar != null) verticalScrollbar.value = verticalNormalizedPosition;
			onValueChanged.Invoke(normalizedPosition);
		}

		public void StopMovement() { velocity = Vector2.zero; }

		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { velocity = Vector2.zero; }
		public virtual void OnBeginDrag(PointerEventData eventData) { }

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (content == null || !IsActive()) return;
			Vector2 d = eventData.delta;
			if (!horizontal) d.x = 0;
			if (!vertical) d.y = 0;
			SetContent(content.anchoredPosition + d);
		}

		public virtual void OnEndDrag(PointerEventData eventData) { }

		public virtual void OnScroll(PointerEventData eventData)
		{
			if (content == null) return;
			SetContent(content.anchoredPosition + new Vector2(0, -eventData.scrollDelta.y * scrollSensitivity));
		}
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding = new RectOffset();
		public TextAnchor childAlignment;
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
		public enum Axis { Horizontal = 0, Vertical = 1 }
		public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }
		public Vector2 cellSize = new Vector2(100, 100);
		public Vector2 spacing;
		public Corner startCorner;
		public Axis startAxis;
		public Constraint constraint;
		public int constraintCount = 2;
	}

	public class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing;
	}

	/// <summary>Lays its active children out from the left edge, one after another; with a ContentSizeFitter its
	/// width follows them.</summary>
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		void LateUpdate()
		{
			RectTransform rt = (RectTransform)transform;
			List<RectTransform> items = rt.Cast<Transform>().Where(t => t.gameObject.activeSelf).Cast<RectTransform>().ToList();
			if (GetComponent<ContentSizeFitter>() != null)
				rt.sizeDelta = new Vector2(padding.left + padding.right + items.Sum(c => c.sizeDelta.x) + spacing * Math.Max(0, items.Count - 1), rt.sizeDelta.y);
			float x = -rt.pivot.x * rt.sizeDelta.x + padding.left;
			foreach (RectTransform c in items)
			{
				c.anchoredPosition = new Vector2(x + c.pivot.x * c.sizeDelta.x, c.anchoredPosition.y);
				x += c.sizeDelta.x + spacing;
			}
		}
	}

	public class ContentSizeFitter : UIBehaviour { }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1 }
		public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
		public ScaleMode uiScaleMode;
		public ScreenMatchMode screenMatchMode;
		public Vector2 referenceResolution = new Vector2(1024, 768);
		public float matchWidthOrHeight;
	}
}
