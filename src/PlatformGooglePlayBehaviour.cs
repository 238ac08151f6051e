/// <summary>
/// Declares no members; all its behaviour is inherited from NorvitiaPlatformMonobehaviour.
/// </summary>
public class PlatformGooglePlayBehaviour : NorvitiaPlatformMonobehaviour
{
}
