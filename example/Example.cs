// The host's part, as Unity would do it: builds in code the scene that a Unity scene file holds
// (its objects, their components and field values, and the buttons' persistent listeners) and hands
// it to the player of the Unity engine stand-in (stubs/). No behaviour of the app lives here.
using System;
using System.Reflection;
using RenveTor;
using uGUIPanelManager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Example
{
	/// <summary>
	/// With no argument the mobile StartM scene is built. An unknown name writes the three accepted
	/// names to standard error and returns 2 without running the player. Otherwise the player runs
	/// and 0 is returned once Player.Run comes back. For example, args ["Start"] builds only the
	/// desktop scene.
	/// </summary>
	public static int Main (string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "StartM";
		if (scene == "StartM") {
			// The object that BuildStartM returns is not needed here. Its device list is named
			// DeviceSelectControllerM, after the component it carries.
			BuildStartM ("DeviceSelectControllerM");
		} else if (scene == "Start") {
			BuildStart ();
		} else if (scene == "BluetoothTest") {
			// This is the same mobile scene, but its device list object is named BluetoothTest.
			// That object is returned and receives the BluetoothTest component as well, so both
			// share one object.
			BuildBluetoothTest (BuildStartM ("BluetoothTest"));
		} else {
			Console.Error.WriteLine ("unknown scene '" + scene + "': StartM, Start or BluetoothTest");
			return 2;
		}
		// The player receives the console input only after every object, field and listener of the
		// chosen scene exists.
		Player.Run (Console.In);
		return 0;
	}

	/// <summary>
	/// The mobile app; returns its device list's object, which the plugin calls back.
	/// </summary>
	private static GameObject BuildStartM (string deviceListName)
	{
		// The Loca, AppController and PanelManager objects have no parent, so they sit outside
		// every panel. Only the mobile scene adds the language switcher next to Loca.
		GameObject loca = Obj ("Loca", null);
		loca.AddComponent<Loca> ();
		loca.AddComponent<RuntimeLanguageSwitcherGUIToolForQA> ();
		Obj ("AppController", null).AddComponent<AppController> ();
		Obj ("PanelManager", null).AddComponent<uGUIManager> ();

		GameObject start = Panel ("StartM");
		// BuildStartPanel adds StartBindings to the StartM panel and returns it. The controller
		// goes onto that same object, and its startBindings property later finds the bindings
		// through SingletonComponent.
		StartControllerM startController = BuildStartPanel (start).gameObject.AddComponent<StartControllerM> ();
		// GetComponent yields the bindings that BuildStartPanel has just added, since no other
		// StartBindings exists on this object.
		StartBindings startBindings = start.GetComponent<StartBindings> ();
		startBindings.buttonScan = Btn ("buttonScan", start, "BD__start.scan", startController.OnClickScan);
		// Shown by StartControllerM once an address is known.
		startBindings.buttonReconnect = Btn ("buttonReconnect", start, "BD__start.reconnect", startController.OnClickReconnect);
		startBindings.buttonReconnect.gameObject.SetActive (false);
		// BuildStartPanel creates buttonExpert and buttonSetupWizard with no listener. Each scene
		// attaches its own controller's handlers here, once that controller exists.
		startBindings.buttonExpert.onClick.AddListener (startController.OnClickExpert);
		startBindings.buttonSetupWizard.onClick.AddListener (startController.OnClickSetupWizard);
		// The switch button is stored in no binding field, so it is reached only through its
		// listener.
		Btn ("buttonSwitch", start, "BD__start.switch", startController.OnClickSwitch);

		// The device list is a child object of the DeviceSelectM panel, not the panel itself. Its
		// name comes from the caller, so the BluetoothTest scene can rename it.
		GameObject deviceSelect = Obj (deviceListName, Panel ("DeviceSelectM"));
		DeviceSelectControllerM deviceSelectController = BuildDeviceList (deviceSelect);
		Btn ("deviceSelectButtonHome", deviceSelect, "BD__menu.home", deviceSelectController.OnHomeButtonClick);

		GameObject cortexNavi = Panel ("CortexNaviM");
		CortexMenuBindings cortexMenu = cortexNavi.AddComponent<CortexMenuBindings> ();
		CortexNaviControllerM cortexNaviController = cortexNavi.AddComponent<CortexNaviControllerM> ();
		// The prefix "cortex" turns every part name into a form such as cortexHeadline. This keeps
		// the names apart from the Axon navigation's, which uses an empty prefix.
		GameObject cortexEntries = BuildNavi (cortexNaviController, "cortex");
		cortexMenu.backgroundPanel = Obj ("cortexBackground", cortexNavi);
		// Each assignment inside the initializer stores a button in its named field and also in
		// allNavButtons, in the order listed.
		cortexMenu.allNavButtons = new Button[] {
			cortexMenu.buttonDashboard = NavBtn ("cortexButtonDashboard", cortexEntries, "Cortex__menu.dashboard", cortexNaviController.OnDashboardButtonClick),
			cortexMenu.buttonChannelAssignment = NavBtn ("cortexButtonChannelAssignment", cortexEntries, "Cortex__menu.channelAssignment", cortexNaviController.OnTxRxButtonClick),
			cortexMenu.buttonDiagnosis = NavBtn ("cortexButtonDiagnosis", cortexEntries, "Cortex__menu.diagnosis", cortexNaviController.OnDiagnosisButtonClick),
			cortexMenu.buttonAileronElevatorPitch = NavBtn ("cortexButtonAileronElevatorPitch", cortexEntries, "Cortex__menu.mobile.aileronElevatorPitch", cortexNaviController.OnAileronElevatorPitchButtonClick),
			cortexMenu.buttonChannelSelection = NavBtn ("cortexButtonChannelSelection", cortexEntries, "Cortex__menu.mobile.channelDeactivation", cortexNaviController.OnChannelDeactivationButtonClick)
		};

		GameObject navi = Panel ("NaviM");
		MenuBindings menu = navi.AddComponent<MenuBindings> ();
		AxonNaviControllerM naviController = navi.AddComponent<AxonNaviControllerM> ();
		GameObject entries = BuildNavi (naviController, "");
		// In the Axon menu only the dashboard button has a named field; the other seven exist only
		// as entries of allNavButtons.
		menu.allNavButtons = new Button[] {
			menu.buttonDashboard = NavBtn ("buttonDashboard", entries, "BD__menu.dashboard", naviController.OnDashboardButtonClick),
			NavBtn ("buttonTxRx", entries, "BD__menu.txRx", naviController.OnTxRxButtonClick),
			NavBtn ("buttonDiagnosis", entries, "BD__menu.diagnosis", naviController.OnDiagnosisButtonClick),
			NavBtn ("buttonSwash", entries, "BD__menu.swash", naviController.OnSwashButtonClick),
			NavBtn ("buttonHeadTail", entries, "BD__menu.headTail", naviController.OnHeadTailButtonClick),
			NavBtn ("buttonHorizon", entries, "BD__menu.horizon", naviController.OnHorizonButtonClick),
			NavBtn ("buttonGovernor", entries, "BD__menu.governor", naviController.OnGovernorButtonClick),
			NavBtn ("buttonVibration", entries, "BD__menu.vibration", naviController.OnVibrationButtonClick)
		};
		// The setup assistant entry sits beside the navigation buttons but is not part of
		// allNavButtons.
		Btn ("buttonSetupAssi", entries, "BD__menu.setupAssi", naviController.OnSetupAssiButtonClick);

		GameObject load = Panel ("LoadSettingsPopupM");
		LoadSettingsBindings loadBindings = load.AddComponent<LoadSettingsBindings> ();
		LoadSettingsControllerM loadController = load.AddComponent<LoadSettingsControllerM> ();
		loadBindings.panelLoadSettings = Add<Image> ("panelLoadSettings", load);
		loadBindings.panelNoSettings = Add<Image> ("panelNoSettings", load);
		Label ("textNoSettings", loadBindings.panelNoSettings.gameObject, "BD__load.noSettings");
		// The load slots' ToggleGroup is on panelLoadSettings, which holds all three toggles, so a
		// single group governs them.
		ToggleGroup loadSlots = loadBindings.panelLoadSettings.gameObject.AddComponent<ToggleGroup> ();
		loadBindings.slot1Toggle = Tog ("loadSlot1Toggle", loadBindings.panelLoadSettings.gameObject, loadSlots);
		loadBindings.slot2Toggle = Tog ("loadSlot2Toggle", loadBindings.panelLoadSettings.gameObject, loadSlots);
		loadBindings.slot3Toggle = Tog ("loadSlot3Toggle", loadBindings.panelLoadSettings.gameObject, loadSlots);
		// Each slot text is a child of its toggle, not a sibling.
		loadBindings.slot1Text = Add<Text> ("loadSlot1Text", loadBindings.slot1Toggle.gameObject);
		loadBindings.slot2Text = Add<Text> ("loadSlot2Text", loadBindings.slot2Toggle.gameObject);
		loadBindings.slot3Text = Add<Text> ("loadSlot3Text", loadBindings.slot3Toggle.gameObject);
		Btn ("buttonLoadSlot", loadBindings.panelLoadSettings.gameObject, "BD__load.load", loadController.OnLoadButtonClick);
		Btn ("buttonLoadCancel", load, "BD__popup.cancel", loadController.OnCancelClick);

		GameObject save = Panel ("SaveSettingsPopupM");
		SaveSettingsBindings saveBindings = save.AddComponent<SaveSettingsBindings> ();
		SaveSettingsControllerM saveController = save.AddComponent<SaveSettingsControllerM> ();
		// The save popup's group sits on the panel itself, and the name fields are siblings of the
		// toggles rather than their children.
		ToggleGroup saveSlots = save.AddComponent<ToggleGroup> ();
		saveBindings.slot1Toggle = Tog ("saveSlot1Toggle", save, saveSlots);
		saveBindings.slot2Toggle = Tog ("saveSlot2Toggle", save, saveSlots);
		saveBindings.slot3Toggle = Tog ("saveSlot3Toggle", save, saveSlots);
		saveBindings.slot1InputField = Add<InputField> ("saveSlot1InputField", save);
		saveBindings.slot2InputField = Add<InputField> ("saveSlot2InputField", save);
		saveBindings.slot3InputField = Add<InputField> ("saveSlot3InputField", save);
		Btn ("buttonSaveSlot", save, "BD__save.save", saveController.Save);
		Btn ("buttonSaveCancel", save, "BD__popup.cancel", saveController.OnCancelClick);

		// BuildResetConfirmation names its question label after the panel, so this one becomes
		// ResetConfirmationMQuestion.
		BuildResetConfirmation (Panel ("ResetConfirmationM"));

		GameObject preset = Panel ("PresetConfirmationM");
		PresetConfirmationController presetController = preset.AddComponent<PresetConfirmationController> ();
		Label ("textPresetQuestion", preset, "BD__preset.question");
		Btn ("buttonPresetApply", preset, "BD__preset.apply", presetController.OnApplyClick);
		Btn ("buttonPresetCancel", preset, "BD__popup.cancel", presetController.OnCancelClick);

		// This is the name that StartController.ShowPopup opens when isMobile is true.
		BuildInformationPopup (Panel ("InformationPopupM"));

		GameObject dashboard = Panel ("DashboardM");
		DashboardController dashboardController = dashboard.AddComponent<DashboardController> ();
		Label ("textModelSize", dashboard, "BD__dashboard.modelSize");
		// The option texts are translation ids. Drop shows the first of them, "small", as the
		// caption until a value is chosen.
		dashboardController.dropdownModelSize = Drop ("dropdownModelSize", dashboard, dashboardController.OnModelSizeChanged,
			"BD__dashboard.modelSize.small", "BD__dashboard.modelSize.medium", "BD__dashboard.modelSize.large");
		Label ("textFlightStyle", dashboard, "BD__dashboard.flightStyle");
		dashboardController.dropdownFlightStyle = Drop ("dropdownFlightStyle", dashboard, dashboardController.OnFlightStyleChanged,
			"BD__dashboard.flightStyle.beginner", "BD__dashboard.flightStyle.normal", "BD__dashboard.flightStyle.sport");

		BuildAileronElevatorPitch (Panel ("CortexAileronElevatorPitchM"));

		// These panels stay empty. They exist so that each name in the loop below is found.
		foreach (string placeholder in new string[] { "TxRxM", "DiagnosisM", "SwashM", "HeadTailM", "HorizonM", "GovernorM", "VibrationAnalysisM",
			"SetupAssiM", "CortexDashboardM", "CortexChannelAssignmentM", "CortexDiagnosisM", "CortexChannelSelectionM" }) {
			Panel (placeholder);
		}
		// The expert screens and both navigation bars are panel scenes.
		foreach (string expert in new string[] { "NaviM", "CortexNaviM", "DashboardM", "CortexAileronElevatorPitchM", "TxRxM", "DiagnosisM", "SwashM",
			"HeadTailM", "HorizonM", "GovernorM", "VibrationAnalysisM", "CortexDashboardM", "CortexChannelAssignmentM", "CortexDiagnosisM", "CortexChannelSelectionM" }) {
			// GameObject.Find looks up by name, so every name in this list must have been created
			// earlier in this method. If a name were missing, Find would return null and the
			// GetComponent call would fail.
			GameObject.Find (expert).GetComponent<uGUIManagedPanel> ().groupTag = "Expert";
		}
		// The returned object is the device list, the one named deviceListName, not the
		// DeviceSelectM panel.
		return deviceSelect;
	}

	/// <summary>
	/// The desktop app. The platform is the host's choice, made before the first frame.
	/// </summary>
	private static void BuildStart ()
	{
		// IsMobile is set in the same statement that adds the AppController, before any other
		// object of the desktop scene exists.
		Obj ("AppController", null).AddComponent<AppController> ().IsMobile = false;
		Obj ("Loca", null).AddComponent<Loca> ();
		Obj ("PanelManager", null).AddComponent<uGUIManager> ();

		// The name Start matches StartController.startSceneName, which ShowStart shows again after
		// hiding all panels.
		GameObject start = Panel ("Start");
		StartController startController = BuildStartPanel (start).gameObject.AddComponent<StartController> ();
		StartBindings startBindings = start.GetComponent<StartBindings> ();
		startBindings.buttonExpert.onClick.AddListener (startController.OnClickExpert);
		startBindings.buttonSetupWizard.onClick.AddListener (startController.OnClickSetupWizard);

		// Navi and Dashboard are the panels that StartController.OnClickExpert opens. Only
		// Dashboard is given the Expert group tag.
		GameObject navi = Panel ("Navi");
		NavController navController = navi.AddComponent<NavController> ();
		Btn ("buttonStart", navi, "BD__menu.home", navController.OnStartButtonClick);
		Btn ("buttonSave", navi, "BD__menu.save", navController.OnSaveButtonClick);
		Btn ("buttonLoad", navi, "BD__menu.load", navController.OnLoadButtonClick);
		Btn ("buttonReset", navi, "BD__menu.reset", navController.OnResetClick);
		Btn ("buttonSetupAssi", navi, "BD__menu.setupAssi", navController.OnSetupAssiButtonClick);

		BuildInformationPopup (Panel ("InformationPopup"));
		BuildResetConfirmation (Panel ("ResetConfirmation"));
		Panel ("Dashboard").GetComponent<uGUIManagedPanel> ().groupTag = "Expert";
		// SetupAssi is the panel that OnClickSetupWizard opens; nothing is added to it here.
		Panel ("SetupAssi");
	}

	/// <summary>
	/// The Bluetooth plugin's test scene: the StartM scene, whose device list shares its object with
	/// BluetoothTest, and the test's buttons on an object that no panel hides.
	/// </summary>
	private static void BuildBluetoothTest (GameObject deviceList)
	{
		// BluetoothTest shares the device list's object with DeviceSelectControllerM, so both are
		// on the object the plugin calls back.
		BluetoothTest bluetoothTest = deviceList.AddComponent<BluetoothTest> ();
		// The test buttons get a null translation id, so Btn adds no label to any of them.
		GameObject test = Obj ("BluetoothTestButtons", null);
		Btn ("buttonStartScan", test, null, bluetoothTest.StartScan);
		Btn ("buttonStopScan", test, null, bluetoothTest.StopScan);
		Btn ("buttonGetDevices", test, null, bluetoothTest.GetDevices);
		Btn ("buttonConnect", test, null, bluetoothTest.Connect);
		Btn ("buttonWrite", test, null, bluetoothTest.Write);
		Btn ("buttonDisconnect", test, null, bluetoothTest.Disconnect);
	}

	private static StartBindings BuildStartPanel (GameObject start)
	{
		StartBindings bindings = start.AddComponent<StartBindings> ();
		// All the start widgets are children of the start panel. The logo texts are children of
		// their logos, so deactivating a logo hides its word too.
		bindings.textDeviceName = Add<Text> ("textDeviceName", start);
		// The logos' word marks, as the art would show them.
		bindings.AxonLogo = Add<Image> ("AxonLogo", start).gameObject;
		Add<Text> ("AxonLogoText", bindings.AxonLogo).text = "Axon";
		bindings.CortexLogo = Add<Image> ("CortexLogo", start).gameObject;
		Add<Text> ("CortexLogoText", bindings.CortexLogo).text = "Cortex";
		// Both buttons get a null listener here; BuildStartM and BuildStart attach the handlers of
		// their own controllers.
		bindings.buttonExpert = Btn ("buttonExpert", start, "BD__start.expert", null);
		bindings.buttonSetupWizard = Btn ("buttonSetupWizard", start, "BD__start.setupWizard", null);
		return bindings;
	}

	private static DeviceSelectControllerM BuildDeviceList (GameObject parent)
	{
		DeviceSelectBindings bindings = parent.AddComponent<DeviceSelectBindings> ();
		DeviceSelectControllerM controller = parent.AddComponent<DeviceSelectControllerM> ();
		bindings.scanButton = Btn ("scanButton", parent, "BD__deviceSelect.scan", controller.StartScan);
		Btn ("stopScanButton", parent, "BD__deviceSelect.stopScan", controller.StopScan);
		bindings.scanningImage = Add<Image> ("scanningImage", parent);
		// The table is a child of the device list, and the bindings reach it through
		// tableController.
		TableControllerDeviceSelect table = Add<TableControllerDeviceSelect> ("deviceTable", parent);
		bindings.tableController = table;
		table.toggleGroup = table.gameObject.AddComponent<ToggleGroup> ();
		table.connectButton = Btn ("connectButton", parent, "BD__deviceSelect.connect", controller.OnClickConnect);
		// The connect button starts disabled.
		table.connectButton.interactable = false;
		// The row template: its clones are named Device1, Device2, ...
		LineBinding row = Add<LineBinding> ("Device", table.gameObject);
		row.checkbox = row.gameObject.AddComponent<Toggle> ();
		row.label = row.gameObject.AddComponent<Text> ();
		// The template is deactivated, so the row it defines is itself never shown.
		row.gameObject.SetActive (false);
		table.rowTemplate = row.gameObject;
		return controller;
	}

	/// <summary>
	/// The parts that AxonNaviControllerM and CortexNaviControllerM share; returns the object that
	/// holds the menu entries, which stays active while the navigation opens and closes.
	/// </summary>
	private static GameObject BuildNavi (NaviControllerM controller, string prefix)
	{
		GameObject navi = controller.gameObject;
		// Name("cortex", "headline") gives "cortexHeadline", and Name("", "headline") gives
		// "headline".
		controller.headlineLabel = Add<Text> (Name (prefix, "headline"), navi);
		controller.syncingImage = Add<Image> (Name (prefix, "syncingImage"), navi).gameObject;
		Label (Name (prefix, "syncingText"), controller.syncingImage, "BD__menu.syncing");
		controller.naviContainer = Add<Image> (Name (prefix, "naviContainer"), navi);
		// The closed and open navigation panels are both children of naviContainer. The close
		// button is kept as backButton.
		controller.closedNaviPanel = Obj (Name (prefix, "closedNaviPanel"), controller.naviContainer.gameObject);
		Btn (Name (prefix, "buttonOpenNavi"), controller.closedNaviPanel, "BD__menu.open", controller.OnButtonOpenNaviClicked);
		controller.openNaviPanel = Obj (Name (prefix, "openNaviPanel"), controller.naviContainer.gameObject);
		controller.backButton = Btn (Name (prefix, "backButton"), controller.openNaviPanel, "BD__menu.close", controller.OnButtonCloseNaviClicked);
		Btn (Name (prefix, "buttonHome"), controller.openNaviPanel, "BD__menu.home", controller.OnHomeButtonClick);
		Btn (Name (prefix, "buttonLoad"), controller.openNaviPanel, "BD__menu.load", controller.OnLoadButtonClick);
		Btn (Name (prefix, "buttonSave"), controller.openNaviPanel, "BD__menu.save", controller.OnSaveButtonClick);
		Btn (Name (prefix, "buttonReset"), controller.openNaviPanel, "BD__menu.reset", controller.OnResetClick);
		// naviEntries is created under naviContainer, but naviContainer itself is returned, so the
		// callers place their entries there.
		controller.naviEntries = Add<Image> (Name (prefix, "naviEntries"), controller.naviContainer.gameObject);
		return controller.naviContainer.gameObject;
	}

	private static void BuildResetConfirmation (GameObject panel)
	{
		ResetConfirmationController controller = panel.AddComponent<ResetConfirmationController> ();
		// The label name is derived from the panel name, so the mobile and desktop confirmations
		// get distinct label objects.
		Label (panel.name + "Question", panel, "BD__reset.question");
		Btn ("buttonResetYes", panel, "BD__reset.yes", controller.OnYesClick);
		Btn ("buttonResetNo", panel, "BD__reset.no", controller.OnNoClick);
	}

	private static void BuildInformationPopup (GameObject panel)
	{
		InformationPopupController controller = panel.AddComponent<InformationPopupController> ();
		// The popup's message Text is stored in the controller's text field. The OK button only
		// calls OnOkClick.
		controller.text = Add<Text> ("textInformation", panel);
		Btn ("buttonInformationOk", panel, "BD__popup.ok", controller.OnOkClick);
	}

	private static void BuildAileronElevatorPitch (GameObject panel)
	{
		CortexAileronElevatorPitchBindings bindings = panel.AddComponent<CortexAileronElevatorPitchBindings> ();
		CortexAileronElevatorPitchController controller = panel.AddComponent<CortexAileronElevatorPitchController> ();
		// The buttons are named bank1 and bank2 but are stored in the Yellow and Blue fields
		// respectively.
		bindings.buttonBankYellow = NavBtn ("buttonBank1", panel, "Cortex__bank.bank1", controller.OnClickButtonBank1);
		bindings.buttonBankBlue = NavBtn ("buttonBank2", panel, "Cortex__bank.bank2", controller.OnClickButtonBank2);
		bindings.textCopyToBank2 = Label ("textCopyToBank2", panel, "Cortex__bank.copyToBank2");
		bindings.textCopyToBank1 = Label ("textCopyToBank1", panel, "Cortex__bank.copyToBank1");
		Btn ("buttonCopyBank", panel, "Cortex__bank.copy", controller.OnClickButtonCopyBank);
		// Missing art: blank sprites.
		bindings.imageBankButton = new Sprite ();
		bindings.imageActiveBankButton = new Sprite ();
		// The field names are built from an axis and a suffix, for example "aileronGyroMode" or
		// "pitchLockInCharacteristics". For three axes this gives 3 × (1 dropdown + 3 sliders) =
		// 12 fields set by reflection.
		string[] axes = { "aileron", "elevator", "pitch" };
		foreach (string axis in axes) {
			Label (axis + "Label", panel, "Cortex__aileronElevatorPitch." + axis);
			// A null callback means Drop attaches no listener to these gyro mode dropdowns.
			Set (bindings, axis + "GyroMode", Drop (axis + "GyroMode", panel, null, "Cortex__gyroMode.off", "Cortex__gyroMode.norm", "Cortex__gyroMode.hold"));
			foreach (string value in new string[] { "GyroGain", "StickPriority", "LockInCharacteristics" }) {
				RadialSlider slider = Add<RadialSlider> (axis + value, panel);
				// Each slider's value label is a child of the slider object.
				slider.valueLabel = Add<Text> (axis + value + "Value", slider.gameObject);
				Set (bindings, axis + value, slider);
			}
		}
	}

	private static string Name (string prefix, string name)
	{
		// An empty prefix returns the name unchanged. Otherwise the name's first character is
		// upper-cased and appended, which requires a non-empty name.
		return prefix == "" ? name : prefix + char.ToUpper (name[0]) + name.Substring (1);
	}

	private static GameObject Obj (string name, GameObject parent)
	{
		GameObject gameObject = new GameObject (name);
		if (parent != null) {
			// Objects created without a parent are root objects, as every panel is.
			gameObject.transform.SetParent (parent.transform);
		}
		return gameObject;
	}

	private static T Add<T> (string name, GameObject parent) where T : Component
	{
		return Obj (name, parent).AddComponent<T> ();
	}

	private static GameObject Panel (string name)
	{
		GameObject panel = Obj (name, null);
		// Every object made by Panel carries a uGUIManagedPanel, which the group tag loops read.
		panel.AddComponent<uGUIManagedPanel> ();
		return panel;
	}

	private static Text Label (string name, GameObject parent, string translationId)
	{
		Text text = Add<Text> (name, parent);
		// translationId is set through reflection because Set does not need the field to be
		// public.
		Set (text.gameObject.AddComponent<uGUITranslateLabel> (), "translationId", translationId);
		return text;
	}

	private static Button Btn (string name, GameObject parent, string translationId, UnityAction onClick)
	{
		Button button = Add<Button> (name, parent);
		// A null id adds no label. A null onClick adds no listener, because the caller attaches
		// its own.
		if (translationId != null) {
			Label (name + "Label", button.gameObject, translationId);
		}
		if (onClick != null) {
			button.onClick.AddListener (onClick);
		}
		return button;
	}

	/// <summary>
	/// A navigation or bank button: its own Image, an icon Image and a label, which the
	/// controllers colour.
	/// </summary>
	private static Button NavBtn (string name, GameObject parent, string translationId, UnityAction onClick)
	{
		// The Image and the Button sit on the same object, and the icon and label are its
		// children.
		Image image = Add<Image> (name, parent);
		Button button = image.gameObject.AddComponent<Button> ();
		Add<Image> (name + "Icon", image.gameObject);
		Label (name + "Label", image.gameObject, translationId);
		// Unlike Btn, this makes no null check, so every NavBtn call must pass a listener.
		button.onClick.AddListener (onClick);
		return button;
	}

	private static Toggle Tog (string name, GameObject parent, ToggleGroup group)
	{
		Toggle toggle = Add<Toggle> (name, parent);
		toggle.group = group;
		return toggle;
	}

	private static Dropdown Drop (string name, GameObject parent, UnityAction<int> onValueChanged, params string[] optionKeys)
	{
		Dropdown dropdown = Add<Dropdown> (name, parent);
		dropdown.captionText = Add<Text> (name + "Caption", dropdown.gameObject);
		foreach (string key in optionKeys) {
			dropdown.options.Add (new Dropdown.OptionData (key));
		}
		// At least one option key is required, since optionKeys[0] is read. The caption receives
		// the raw key before uGUITranslateDropdown is added.
		dropdown.captionText.text = optionKeys[0];
		dropdown.gameObject.AddComponent<uGUITranslateDropdown> ();
		if (onValueChanged != null) {
			dropdown.onValueChanged.AddListener (onValueChanged);
		}
		return dropdown;
	}

	/// <summary>
	/// Sets a serialized field by name, as Unity does when it loads a scene.
	/// </summary>
	private static void Set (object target, string field, object value)
	{
		// Instance, Public and NonPublic together find both public and private instance fields
		// declared on the runtime type. An unknown name makes GetField return null, and the
		// SetValue call then throws.
		target.GetType ().GetField (field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue (target, value);
	}
}
