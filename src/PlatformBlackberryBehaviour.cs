/*
 * Declares no members; all its behaviour is inherited from NorvitiaPlatformMonobehaviour.
 */
using UnityEngine;

public class PlatformBlackberryBehaviour : NorvitiaPlatformMonobehaviour
{
}
