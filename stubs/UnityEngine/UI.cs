// Stand-in for UnityEngine.UI, UnityEngine.Events and UnityEngine.EventSystems: UI state without drawing (headless engine, not Unity's code).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	/// <summary>
	/// This stub's FontStyle has only Normal and Bold; Unity's also has Italic and BoldAndItalic.
	/// </summary>
	public enum FontStyle { Normal, Bold }

	// Nothing is drawn.
	public sealed class CanvasRenderer : Component
	{
		public void SetAlpha(float a) { }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>(); } }
		// Nothing is drawn.
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
	}

	public class Text : Graphic
	{
		internal static readonly Font Arial = new Font("Arial");
		public string text { get; set; } = "";
		public Font font { get; set; } = Arial;
		/// <summary>
		/// fontSize starts at 0 in this stub, where a new Unity Text starts at 14.
		/// </summary>
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public class Selectable : Behaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	// value stays within minValue..maxValue, as Unity's does.
	public class Slider : Selectable
	{
		float min, max = 1f, val;
		public float minValue { get { return min; } set { min = value; this.value = val; } }
		public float maxValue { get { return max; } set { max = value; this.value = val; } }
		public float value { get { return val; } set { val = Mathf.Clamp(value, min, max); } }
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = "";
	}

	public class Outline : Behaviour
	{
		/// <summary>
		/// effectColor starts as fully transparent black here; Unity's Outline starts at
		/// half-transparent black.
		/// </summary>
		public Color effectColor { get; set; }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}
}

namespace UnityEngine.EventSystems
{
	// Nothing is drawn, so a UI raycast never finds anything.
	public class EventSystem : Behaviour
	{
		public static EventSystem current { get; } = new EventSystem();
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public struct RaycastResult { }
}
