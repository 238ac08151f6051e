using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Signs in to Facebook and loads the friends with their stars for the friends panel.
/// </summary>
public class FacebookBehaviour : MonoBehaviour
{
	public static FacebookBehaviour Instance = null;

	public Transform PrefabFriendItem;
	// Null until the friends have been loaded once.
	public NorvitiaFacebookFriend[] friends = null;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		// A session kept on the device loads the friends at once.
		if (IsFacebookEnabledOnDevice() && !string.IsNullOrEmpty(DoGetAccessToken()))
			Startup();
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	/// <summary>
	/// Facebook exists only on friends builds; the player's option is not read here, because the
	/// option's default is taken from this.
	/// </summary>
	public bool IsFacebookEnabledOnDevice()
	{
		return !Globals.IsNotFriendsBuild();
	}

	public string DoGetAccessToken()
	{
		return FB.AccessToken;
	}

	/// <summary>
	/// Signs in when needed, then spawns a row for each friend; the friends panel shows them and
	/// despawns the rows of the friends loaded before.
	/// </summary>
	public void Startup()
	{
		FriendsBehaviour panel = SceneMain.Instance.TheFriendsBehaviour;
		panel.StartWaiting();
		List<FB.Friend> list = FB.Login() ? FB.GetFriends() : null;
		if (list == null)
		{
			panel.ConnectionError();
			return;
		}
		Globals.TheOptions.EnabledFacebook = true;

		SpawnPool pool = PoolManager.Pools["PoolMain"];
		friends = new NorvitiaFacebookFriend[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			NorvitiaFacebookFriend friend = new NorvitiaFacebookFriend();
			friend.name = list[i].name == null ? string.Empty : list[i].name;
			friend.stars = list[i].stars;
			friend.friendItem = pool.Spawn(PrefabFriendItem).GetComponent<FriendItem>();
			panel.ListFriendItems.Add(friend.friendItem);
			if (!string.IsNullOrEmpty(list[i].pictureUrl))
			{
				friend.friendItem.DownloadTexture.url = list[i].pictureUrl;
				friend.friendItem.DownloadTexture.DownloadTexture();
			}
			friends[i] = friend;
		}

		panel.StopWaiting();
		panel.CreateScreen();
	}

	public void DoInviteFriends()
	{
		FB.AppRequest(Globals.TextManager.GetText("FACEBOOK INVITE"));
	}

	/// <summary>
	/// Signs out; the friends panel shows the login prompt again.
	/// </summary>
	public void ClearFacebookOnDevice()
	{
		FB.Logout();
		friends = null;
	}
}
