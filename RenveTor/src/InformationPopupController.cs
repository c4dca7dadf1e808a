using RenveTor;
using uGUIPanelManager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The information popup: it shows the message that AppController.InfoPopupTranslationId names.
/// </summary>
public class InformationPopupController : MonoBehaviour
{
	public Text text;

	public void Init ()
	{
		text.text = Loca.Translate (SingletonComponent<AppController>.instance.InfoPopupTranslationId);
	}

	/// <summary>
	/// The controller sits on the popup's panel, so the panel bears its object's name.
	/// </summary>
	public void OnOkClick ()
	{
		uGUIManager.HidePanel (gameObject.name);
	}
}
