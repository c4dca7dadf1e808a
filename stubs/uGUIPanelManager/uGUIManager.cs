// Stand-in for the uGUIPanelManager library: the manager (on the object "PanelManager") that shows and hides the managed panels, instantly.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace uGUIPanelManager
{
	public class uGUIManager : MonoBehaviour
	{
		private static uGUIManager _instance;

		public List<uGUIManagedPanel> managedPanels = new List<uGUIManagedPanel>();
		public List<uGUIMovingPanel> movingPanels = new List<uGUIMovingPanel>();

		public static uGUIManager instance {
			get {
				if (_instance == null) {
					_instance = FindObjectOfType<uGUIManager>();
				}
				return _instance;
			}
		}

		private void Awake()
		{
			// Panels that woke before this manager existed could not register themselves.
			foreach (uGUIManagedPanel panel in FindObjectsOfType<uGUIManagedPanel>()) {
				if (!managedPanels.Contains(panel)) {
					managedPanels.Add(panel);
				}
			}
		}

		public static void ShowPanel(string name)
		{
			ShowPanel(name, false);
		}

		/// <summary>
		/// Not additional: every other panel is hidden first. The shown panel's controllers get Init().
		/// </summary>
		public static void ShowPanel(string name, bool additional)
		{
			if (!MainThread.IsCurrent) {
				MainThread.Post(() => ShowPanel(name, additional));
				return;
			}
			uGUIManagedPanel panel = FindPanel(name, true);
			if (panel == null) {
				return;
			}
			if (!additional) {
				instance.HideAllPanels(name, -1, false);
			}
			panel.SetState(uGUIManagedPanel.PanelStates.Visible);
			foreach (MonoBehaviour component in panel.GetComponentsInChildren<MonoBehaviour>()) {
				MethodInfo init = component.GetType().GetMethod("Init", Type.EmptyTypes);
				if (init == null || init.IsStatic) {
					continue;
				}
				try {
					init.Invoke(component, null);
				} catch (TargetInvocationException e) {
					Debug.LogError(e.InnerException.ToString());
				}
			}
		}

		// The last two flags of the library (how to move the panel) mean nothing without animations.
		public static void ShowPanel(string name, bool additional, bool flag1, bool flag2)
		{
			ShowPanel(name, additional);
		}

		public static void HidePanel(string name)
		{
			if (!MainThread.IsCurrent) {
				MainThread.Post(() => HidePanel(name));
				return;
			}
			uGUIManagedPanel panel = FindPanel(name, true);
			if (panel != null) {
				panel.SetState(uGUIManagedPanel.PanelStates.Hidden);
			}
		}

		public static void HidePanel(string name, bool flag1, bool flag2)
		{
			HidePanel(name);
		}

		/// <summary>
		/// Hides every panel but keepPanelName (an empty name keeps none).
		/// </summary>
		public void HideAllPanels(string keepPanelName, int flag1, bool flag2)
		{
			foreach (uGUIManagedPanel panel in managedPanels) {
				if (panel != null && panel.name != keepPanelName) {
					panel.SetState(uGUIManagedPanel.PanelStates.Hidden);
				}
			}
		}

		public void UnLoadPanelScenesWithGroupTag(string tag)
		{
			foreach (uGUIManagedPanel panel in managedPanels) {
				if (panel != null && panel.groupTag == tag) {
					panel.SetState(uGUIManagedPanel.PanelStates.Hidden);
				}
			}
		}

		public static uGUIManagedPanel FindPanel(string name, bool logError)
		{
			foreach (uGUIManagedPanel panel in instance.managedPanels) {
				if (panel != null && panel.name == name) {
					return panel;
				}
			}
			if (logError) {
				Debug.LogError("uGUIManager: no panel named " + name);
			}
			return null;
		}
	}
}
