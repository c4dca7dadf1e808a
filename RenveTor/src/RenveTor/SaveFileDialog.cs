using UnityEngine;

namespace RenveTor
{
	/// <summary>
	/// Asks where to save the settings: the chosen path, or null when cancelled.
	/// </summary>
	public class SaveFileDialog : MonoBehaviour
	{
		public string SafeFileDialog ()
		{
			using (var dialog = new System.Windows.Forms.SaveFileDialog { Filter = "XML (*.xml)|*.xml", DefaultExt = "xml" }) {
				return dialog.ShowDialog () == System.Windows.Forms.DialogResult.OK ? dialog.FileName : null;
			}
		}
	}
}
