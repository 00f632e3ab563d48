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
		public Camera worldCamera;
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
			// cam is ignored here and the result is always true. Unity projects through a given
			// camera and returns false when the ray misses the rectangle's plane.
			localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
			return true;
		}

		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
			return true;
		}
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public virtual Material material { get; set; }
		public virtual Texture mainTexture { get { return null; } }
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		string str = "";
		public virtual string text { get { return str; } set { str = value ?? ""; } }
		public int fontSize = 14;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public Sprite sprite;
		public Type type;
		public float fillAmount = 1f;
		public override Texture mainTexture { get { return sprite == null ? null : sprite.texture; } }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
		public override Texture mainTexture { get { return texture; } }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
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
		public class ToggleEvent : UnityEvent<bool> { }

		bool on;
		ToggleGroup grp;
		public Graphic graphic;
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
			// The graphic's color alpha is set here. Unity cross-fades the graphic's rendered
			// alpha and leaves its color alone.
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
			// A toggle from outside the group is taken without a check here. Unity throws for it.
			foreach (Toggle t in toggles.ToArray()) if (t != toggle) t.isOn = false;
		}
	}

	public class InputField : Selectable, IPointerClickHandler
	{
		public enum ContentType { Standard = 0, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8 }
		public class OnChangeEvent : UnityEvent<string> { }
		public class SubmitEvent : UnityEvent<string> { }

		string str = "";
		public Text textComponent;
		public Graphic placeholder;
		public int characterLimit;
		public ContentType contentType;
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

	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal = true;
		public bool vertical = true;
		public MovementType movementType = MovementType.Elastic;
		public bool inertia = true;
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
			// Only Clamped limits the content, and Elastic moves freely here. Unity springs
			// elastic content back, and inertia and velocity play no part in this stub.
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
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding = new RectOffset();
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }
		/// <summary>
		/// There is no layout code, so children stay where they are. Unity arranges them in cells.
		/// </summary>
		public Vector2 cellSize = new Vector2(100, 100);
		public Vector2 spacing;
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
			// Only x positions change here, plus the group's width when a fitter is present. Unity
			// also places children vertically by padding and alignment.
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

	/// <summary>
	/// Empty here, and only HorizontalLayoutGroup reads it. In Unity the fitter sizes its own rect
	/// from preferred sizes.
	/// </summary>
	public class ContentSizeFitter : UIBehaviour { }

	public class CanvasScaler : UIBehaviour
	{
		/// <summary>
		/// No scaling happens; the fields are only held.
		/// </summary>
		public Vector2 referenceResolution = new Vector2(1024, 768);
		public float matchWidthOrHeight;
	}
}
