using UnityEngine;

/// <summary>
/// Like SingletonComponent, but when the scene holds no T it makes a GameObject with one, so that
/// for example Loca.Translate works in a scene without a Loca.
/// </summary>
public class SingletonComponentSelf<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<T>();
				if (_instance == null) {
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return _instance;
		}
	}
}
