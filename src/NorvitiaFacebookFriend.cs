/// <summary>
/// One Facebook friend on the friends panel, with the stars the friend has earned and the list row
/// spawned for the friend.
/// </summary>
public class NorvitiaFacebookFriend
{
	public string name = string.Empty;
	public int stars = 0;
	public FriendItem friendItem;
}
