using UnityEngine;

/// <summary>
/// This component has no members and does nothing on its own.
/// </summary>
public class NorvitiaEtceteraAndroidEvents : MonoBehaviour
{                 
}
