/*
 * Base class for scene components whose text Loca refreshes by calling Translate.
 */
using UnityEngine;

public abstract class AbstractTranslator : MonoBehaviour
{
	public abstract void Translate ();
}
