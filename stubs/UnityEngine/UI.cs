// Stand-in for Unity (not Unity's code): UI components, events and the event system.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1;
		public bool interactable = true, blocksRaycasts = true;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour { public Color color = Color.white; }
	public class Text : Graphic { public string text = ""; }
	public class Image : Graphic { public Sprite sprite; }

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		// Unity's rule: interactable itself and in every CanvasGroup above it.
		public bool IsInteractable()
		{
			if (!interactable) return false;
			// Every enabled CanvasGroup up to the root counts here, while Unity stops at a group
			// whose ignoreParentGroups is set.
			for (var t = transform; t != null; t = t.parent)
				foreach (var g in t.GetComponents<CanvasGroup>()) if (g.enabled && !g.interactable) return false;
			return true;
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		float val;
		public float value
		{
			get { return val; }
			set { float v = Mathf.Clamp01(value); if (v == val) return; val = v; onValueChanged.Invoke(v); }
		}
	}

	public class InputField : Selectable { public string text = ""; }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase { }

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void Invoke() { foreach (var c in calls.ToArray()) c(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		// Not Unity: the host says whether the pointer is over UI (it never is for a typed command).
		public static bool pointerOverGameObject;
		static EventSystem instance;
		/// <summary>
		/// Never null here because the first read creates one, while Unity's current is null until
		/// an EventSystem is enabled.
		/// </summary>
		public static EventSystem current { get { return instance ?? (instance = new EventSystem()); } }
		public bool IsPointerOverGameObject(int pointerId) { return pointerOverGameObject; }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
	}
}
