// Stand-in for the Facebook sign-in service that FacebookBehaviour uses: login gives a local token
// (kept in PlayerPrefs, as a session on the device), the friends list is empty unless a test fills it,
// invites are recorded.
using System.Collections.Generic;
using UnityEngine;

public static class FB
{
	const string TOKEN_KEY = "fb.token";

	public class Friend
	{
		public string name;
		public string pictureUrl;
		public int stars;
	}

	static List<Friend> friends = new List<Friend>();
	public static List<string> Invites = new List<string>();

	public static string AccessToken
	{
		get { return PlayerPrefs.GetString(TOKEN_KEY, string.Empty); }
	}

	public static bool Login()
	{
		if (string.IsNullOrEmpty(AccessToken))
			PlayerPrefs.SetString(TOKEN_KEY, "local-" + System.Guid.NewGuid().ToString("N"));
		return true;
	}

	public static void Logout()
	{
		PlayerPrefs.DeleteKey(TOKEN_KEY);
	}

	/// <summary>
	/// The signed-in player's friends with their stars; null when the request fails.
	/// </summary>
	public static List<Friend> GetFriends()
	{
		return friends == null || string.IsNullOrEmpty(AccessToken) ? null : new List<Friend>(friends);
	}

	public static void AppRequest(string message)
	{
		Debug.Log("Facebook invite: " + message);
		Invites.Add(message);
	}

	/// <summary>
	/// Test only: the friends that GetFriends gives; null makes the request fail.
	/// </summary>
	public static void SetFriendsForTest(List<Friend> list)
	{
		friends = list;
	}
}
