using System;
using UnityEngine;

/// <summary>
/// Holds the Kongregate user info as statics, so SubmitStatsStars works without a reference to this
/// object.
/// </summary>
public class PlatformKongregateBehaviour : NorvitiaPlatformMonobehaviour
{
	public static int userId = -1;
	public static string username = String.Empty;
	public static string gameAuthToken = String.Empty;

	public static bool isKongregateReady = false;

	public void Start()
	{
		//Notify JavaScript that Unity is loaded so that it starts Kongregate API and returns user info
		Application.ExternalEval (
			"if(typeof(kongregateUnitySupport) != 'undefined'){" +
			" kongregateUnitySupport.initAPI('" + gameObject.name + "','OnKongregateAPILoaded');" +
			"};"
		);
	}

	public void OnKongregateAPILoaded(string userInfoString)
	{
		// The flag is set before parsing, so a malformed reply still enables stat submission.
		isKongregateReady = true;

		//Split the user info string (user_id|username|game_auth_token)
		string[] userInfoParams = userInfoString.Split("|"[0]);

		// Expects exactly three '|' separated fields; fewer fields or a non-numeric id throws
		// here.
		userId = int.Parse(userInfoParams[0]);
		username = userInfoParams[1];
		gameAuthToken = userInfoParams[2];
	}

	public static void SubmitStatsStars(int theStars)
	{
		// Calls made before the API reply arrives are dropped, not queued.
		if(isKongregateReady)
		{
			Application.ExternalCall("kongregate.stats.submit", "Stars", theStars);
		}
	}
}
