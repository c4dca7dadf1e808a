using UnityEngine;

namespace RenveTor
{
	/// <summary>
	/// Asks for a settings file to load: the chosen path, or null when cancelled.
	/// </summary>
	public class OpenFileDialog : MonoBehaviour
	{
		public string OpenDialog ()
		{
			using (var dialog = new System.Windows.Forms.OpenFileDialog { Filter = "XML (*.xml)|*.xml" }) {
				return dialog.ShowDialog () == System.Windows.Forms.DialogResult.OK ? dialog.FileName : null;
			}
		}
	}
}
