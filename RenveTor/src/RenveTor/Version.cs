using UnityEngine;

namespace RenveTor
{
	/// <summary>
	/// The app's version, as Application.version ("major.minor.build") gives it.
	/// </summary>
	public class Version
	{
		public static Version instance = new Version ();

		public int GetVersionInt ()
		{
			return int.Parse (Application.version.Split ('.') [0]);
		}
	}
}
