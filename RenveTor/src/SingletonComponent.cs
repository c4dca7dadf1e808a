using UnityEngine;

/// <summary>
/// Gives access to the scene's T. It is found on first use and kept; derived classes declare their
/// own Awake, so nothing here relies on one.
/// </summary>
public class SingletonComponent<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<T>();
			}
			return _instance;
		}
	}
}
