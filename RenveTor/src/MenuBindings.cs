using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Axon navigation's buttons: the dashboard's, and all of them as a group.
/// </summary>
public class MenuBindings : SingletonComponent<MenuBindings> {
	public Button buttonDashboard;
	public Button[] allNavButtons;
}
