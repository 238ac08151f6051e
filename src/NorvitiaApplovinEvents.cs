/*
 * Component with a six-second check constant and three static interstitial flags, all false at
 * start.
 */
using UnityEngine;

public class NorvitiaApplovinEvents : MonoBehaviour
{
	public const float TIME_CHECK = 6.0f;
	public static bool ShowingInterstitial = false;
	public static bool CanShowInterstitial = false;
	public static bool CachedInterstitial = false;
}
