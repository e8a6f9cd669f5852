// Stand-in for Unity's UI package (UnityEngine.UI) and event system: the widgets' state, no drawing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Widgets keep only fields; Selectable's image and ScrollRect's dragging behave otherwise than
	/// in Unity.
	/// </summary>
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
		public ColorBlock colors;

		// the button's picture: the Image beside it
		public Image image
		{
			// Unity returns the target graphic, or null when none is set; this finds an Image or
			// adds one.
			get { return GetComponent<Image>() ?? gameObject.AddComponent<Image>(); }
		}

		public bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	public class Button : Selectable
	{
	}

	public class Toggle : Selectable
	{
		public bool isOn;
	}

	public class Slider : Selectable
	{
		public float value;
	}

	public class InputField : Selectable
	{
		string sText = "";
		// the Text that shows what was typed
		public Text textComponent;

		public string text
		{
			get { return sText; }
			set
			{
				sText = value ?? "";
				if (null != textComponent)
				{
					textComponent.text = sText;
				}
			}
		}
	}

	public class HorizontalLayoutGroup : Behaviour
	{
		public float spacing;
	}

	public class ScrollRect : Behaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
	{
		const float SCROLL_STEP = 0.1f;

		public float horizontalNormalizedPosition;
		public float verticalNormalizedPosition = 1f;

		static float Clamp(float f)
		{
			return f < 0f ? 0f : (f > 1f ? 1f : f);
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
		}

		// a drag moves the content with the pointer: dragging up shows what is further down
		public void OnDrag(PointerEventData eventData)
		{
			// One pointer unit shifts the normalized position by 0.1, clamped to 0..1, where Unity
			// moves by pixels; a delta.y of 3 lowers it by 0.3.
			horizontalNormalizedPosition = Clamp(horizontalNormalizedPosition - eventData.delta.x * SCROLL_STEP);
			verticalNormalizedPosition = Clamp(verticalNormalizedPosition - eventData.delta.y * SCROLL_STEP);
		}

		public void OnEndDrag(PointerEventData eventData)
		{
		}

		public void OnScroll(PointerEventData data)
		{
			verticalNormalizedPosition = Clamp(verticalNormalizedPosition + data.scrollDelta.y * SCROLL_STEP);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 delta;
		public Vector2 scrollDelta;
	}

	public interface IBeginDragHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	public interface IScrollHandler
	{
		void OnScroll(PointerEventData eventData);
	}
}
