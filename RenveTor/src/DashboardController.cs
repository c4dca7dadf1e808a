using RenveTor;
using uGUIPanelManager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Axon dashboard: model size and flight style. Picking another value asks, on
/// PresetConfirmationM, whether the presets of the new values apply.
/// </summary>
public class DashboardController : SceneController
{
	public Dropdown dropdownModelSize;
	public Dropdown dropdownFlightStyle;

	public override void Init ()
	{
		UpdateModelSizeAndFlightStyleDropDown ();
		SetActiveMenuButton (SingletonComponent<MenuBindings>.instance.buttonDashboard);
	}

	/// <summary>
	/// Shows the model's values without starting a preset change; changes apply presets again once
	/// the dropdowns show the model.
	/// </summary>
	public void UpdateModelSizeAndFlightStyleDropDown ()
	{
		appController.ApplyPresetsOnChangeActive = false;
		dropdownModelSize.value = (int) axonModel.ModelSize;
		dropdownFlightStyle.value = (int) axonModel.FlightStyle;
		appController.ApplyPresetsOnChangeActive = true;
	}

	public void OnModelSizeChanged (int value)
	{
		ChangeModelSizeAndFlightStyle ((AxonModel.AxonModelSize) value, axonModel.FlightStyle);
	}

	public void OnFlightStyleChanged (int value)
	{
		ChangeModelSizeAndFlightStyle (axonModel.ModelSize, (AxonModel.AxonFlightStyle) value);
	}

	private void ChangeModelSizeAndFlightStyle (AxonModel.AxonModelSize modelSize, AxonModel.AxonFlightStyle flightStyle)
	{
		if (!appController.ApplyPresetsOnChangeActive) {
			return;
		}
		// The old values are kept for PresetConfirmationController's cancel.
		axonModel.OldModelSize = axonModel.ModelSize;
		axonModel.OldFlightStyle = axonModel.FlightStyle;
		axonModel.ModelSize = modelSize;
		axonModel.FlightStyle = flightStyle;
		uGUIManager.ShowPanel ("PresetConfirmationM", true, false, false);
	}
}
