// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.Events): the UI widgets and their events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction ();
	public delegate void UnityAction<T0> (T0 arg0);

	// Lets Instantiate give a copy fresh events.
	internal interface IUnityEvent {}

	// A listener's exception is logged and the next listener still runs.
	public class UnityEvent : IUnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();

		public void AddListener (UnityAction call) => calls.Add(call);

		public void Invoke () { foreach (UnityAction call in calls.ToArray()) Hierarchy.Guard(() => call()); }
	}

	public class UnityEvent<T0> : IUnityEvent
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener (UnityAction<T0> call) => calls.Add(call);

		public void Invoke (T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) Hierarchy.Guard(() => call(arg0)); }
	}
}

namespace UnityEngine
{
	// Unity's is a Behaviour too; the player takes an object under an enabled group of alpha 0 as hidden.
	public sealed class CanvasGroup : Behaviour
	{
		[field: SerializeField] public float alpha { get; set; } = 1;
		[field: SerializeField] public bool interactable { get; set; } = true;
		[field: SerializeField] public bool blocksRaycasts { get; set; } = true;
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		[field: SerializeField] public virtual Color color { get; set; } = new Color(1, 1, 1, 1);
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";

		public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
	}

	public class Image : Graphic
	{
		[field: SerializeField] public Sprite sprite { get; set; }
	}

	public class Selectable : MonoBehaviour
	{
		[field: SerializeField] public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent {}

		[field: SerializeField] public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> {}

		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleGroup m_Group;

		// As Unity's: in an active group, turning on first turns the others off; the last one on stays on.
		public bool isOn {
			get => m_IsOn;
			set {
				if (m_IsOn == value) return;
				m_IsOn = value;
				// This stub has no allowSwitchOff; it behaves as Unity's ToggleGroup does with
				// that flag at its default, false.
				if (m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled && (m_IsOn || !m_Group.Members().Any(t => t.m_IsOn))) {
					m_IsOn = true;
					m_Group.TurnOthersOff(this);
				}
				onValueChanged.Invoke(m_IsOn);
			}
		}

		public ToggleGroup group {
			get => m_Group;
			set {
				m_Group = value;
				if (value != null && m_IsOn && isActiveAndEnabled && value.isActiveAndEnabled) value.TurnOthersOff(this);
			}
		}
	}

	// Its toggles are the active, enabled ones whose group it is, as Unity registers them on enable.
	public class ToggleGroup : MonoBehaviour
	{
		internal IEnumerable<Toggle> Members () => FindObjectsOfType<Toggle>().Where(t => (object)t.group == this && t.isActiveAndEnabled);

		internal void TurnOthersOff (Toggle on)
		{
			foreach (Toggle t in Members().ToArray()) {
				if (t != on) t.isOn = false;
			}
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			[field: SerializeField] public string text { get; set; }

			public OptionData () {}
			public OptionData (string text) => this.text = text;
		}

		public class DropdownEvent : UnityEvent<int> {}

		[SerializeField] int m_Value;

		[field: SerializeField] public List<OptionData> options { get; set; } = new List<OptionData>();
		[field: SerializeField] public Text captionText { get; set; }
		[field: SerializeField] public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

		public int value {
			get => m_Value;
			set {
				if (value == m_Value || options.Count == 0) return;
				m_Value = Math.Max(0, Math.Min(value, options.Count - 1));
				RefreshShownValue();
				onValueChanged.Invoke(m_Value);
			}
		}

		public void RefreshShownValue ()
		{
			if (captionText != null) captionText.text = options.Count > 0 ? options[Math.Max(0, Math.Min(m_Value, options.Count - 1))].text : "";
		}
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> {}

		[SerializeField] string m_Text = "";

		[field: SerializeField] public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

		public string text {
			get => m_Text;
			set {
				value = value ?? "";
				if (m_Text == value) return;
				m_Text = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}
