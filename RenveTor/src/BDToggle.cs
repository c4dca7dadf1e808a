using UnityEngine;

/// <summary>
/// Widget type that the Cortex bindings name; no caller uses a member of it yet.
/// </summary>
public class BDToggle : MonoBehaviour
{
}
