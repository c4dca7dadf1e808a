/*
 * Sets a Text component to the translation of its id, substituting its options and optionally
 * uppercasing the result.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class uGUITranslateLabel : AbstractTranslator
{
	private Text label;
	[SerializeField] private string translationId = "";
	[SerializeField]
	private bool uppercase;

	[SerializeField] private TranslateOption[] translationOptions;

	/// <summary>
	/// Fetched lazily, so Translate works even when Loca calls it before Start.
	/// </summary>
	private Text Label {
		get {
			if (label == null) {
				label = GetComponent<Text>();
			}

			return label;
		}
	}

	public void Start ()
	{
		Translate();
	}
	
	[ContextMenu ("Translate")]
	public override void Translate ()
	{
		if (Label != null) {
			string result = Loca.Translate(translationId, translationOptions);
			if (uppercase) result = result.ToUpper();

			Label.text = result;
		}
	}

	/// <summary>
	/// Replaces the id and options, then re-translates at once.
	/// </summary>
	public void SetTranslation (string translateItem, params TranslateOption[] options)
	{
		translationId = translateItem;
		translationOptions = options;
		Translate();
	}
}
