// Stand-in for the uGUIPanelManager library: a panel that uGUIManager shows and hides (its GameObject's name is the panel's name).
using UnityEngine;

namespace uGUIPanelManager
{
	/// <summary>
	/// Hidden is alpha 0 and out of reach. A panel with a group tag is a panel scene: hidden, it is unloaded
	/// (its objects inactive); shown, it is loaded again. Without one its objects stay active, so their
	/// per-frame work goes on.
	/// </summary>
	[RequireComponent(typeof(CanvasGroup))]
	public class uGUIManagedPanel : MonoBehaviour
	{
		public enum PanelStates { Hidden, Visible }

		public PanelStates panelState;
		public string groupTag;

		private void Awake()
		{
			uGUIManager manager = uGUIManager.instance;
			if (manager != null && !manager.managedPanels.Contains(this)) {
				manager.managedPanels.Add(this);
			}
			SetState(PanelStates.Hidden);
		}

		internal void SetState(PanelStates state)
		{
			CanvasGroup group = GetComponent<CanvasGroup>();
			panelState = state;
			group.alpha = state == PanelStates.Visible ? 1f : 0f;
			group.interactable = group.blocksRaycasts = state == PanelStates.Visible;
			if (!string.IsNullOrEmpty(groupTag)) {
				gameObject.SetActive(state == PanelStates.Visible);
			}
		}
	}

	/// <summary>
	/// A panel on its way to targetState. Moves are not animated here, so none is ever listed.
	/// </summary>
	public class uGUIMovingPanel
	{
		public uGUIManagedPanel panel;
		public uGUIManagedPanel.PanelStates targetState;
	}

	public static class PanelState
	{
		public const uGUIManagedPanel.PanelStates LOADED = uGUIManagedPanel.PanelStates.Visible;
	}
}
