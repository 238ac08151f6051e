/*
 * Persistent singleton component that hooks Unity's log callback while enabled and posts exception
 * and assert messages as a form to a remote crash endpoint. Each report is keyed by error, stack
 * trace and the extra data string. Duplicates, anything past LIMIT_CRASHES distinct reports, and
 * one known connect-message error are dropped, and nothing is sent without network reachability.
 * CrashLog lets other code report a failure with extra data, which sits in the shared data field
 * only during that call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NorvitiaExceptionHandler : MonoBehaviour
{
	/// <summary>
	/// output, stack and result are reset for every log message, even ones that are not reported;
	/// result holds the server reply after a successful upload.
	/// </summary>
	public string output = string.Empty;
	public string stack = string.Empty;
	public string result = string.Empty;                 
	public string data = string.Empty;

	/// <summary>
	/// Keys of reports already handled this session; its size caps reporting at LIMIT_CRASHES.
	/// </summary>
	private List<string> LoggedExceptions = new List<string>();
	public const int LIMIT_CRASHES = 5;     

	private static NorvitiaExceptionHandler s_Instance = null;

	// This defines a static instance property that attempts to find the manager object in the scene and
	// returns it to the caller.
	public static NorvitiaExceptionHandler Instance
	{
		get
		{
			if (s_Instance == null)
			{
				// FindObjectOfType(...) returns the first NorvitiaExceptionHandler object in the scene.
				s_Instance = FindObjectOfType(typeof(NorvitiaExceptionHandler)) as NorvitiaExceptionHandler;

				if (s_Instance == null && Application.isEditor)
				{
					Debug.Log("Could not locate a NorvitiaExceptionHandler object. You have to have exactly one NorvitiaExceptionHandler in the scene.");
				}
			}

			return s_Instance;
		}
	}

	void Awake()
	{
		// objects don't get destroyed between levels!
		DontDestroyOnLoad(this.gameObject);
		LoggedExceptions.Clear();
	}

	// register console for log messages
	void OnEnable()
	{
		Application.RegisterLogCallback(HandleLog);
	}

	void OnDisable()
	{
		// Passing null unregisters the handler, so a disabled component gets no log callbacks.
		Application.RegisterLogCallback(null);
	}

	public void CrashLog(string error, string stackTrace, string extraData)
	{
		data = extraData;
		HandleLog(error, stackTrace, LogType.Exception);
		// Reset right after the call. HandleLog starts the upload coroutine synchronously, and the
		// coroutine reads data into the form before its first yield.
		data = string.Empty;
	}

	void HandleLog(string error, string stackTrace, LogType type)
	{
		output = type + ": " + error;
		stack = stackTrace;
		result = string.Empty;

		// Checked before the type filter, so after five distinct reports every later message
		// returns here.
		if (LoggedExceptions.Count >= LIMIT_CRASHES)
		{
			return;
		}

		if (type != LogType.Exception && type != LogType.Assert)
		{
			return;
		}

		if (error.Contains("Call connect() and wait for onConnected()"))
		{
			return;
		}

		// With error "E", trace "T" and empty data, the key is "E-T-".
		if (LoggedExceptions.Contains(error + '-' + stackTrace + '-' + data))
		{
			return;
		}

		// Added before the reachability check, so a report skipped while offline still counts and
		// is not retried.
		LoggedExceptions.Add(error + '-' + stackTrace + '-' + data);

		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			StartCoroutine(ThreadLogError(error, stackTrace));
		}   
	}

	private IEnumerator ThreadLogError(string error, string stackTrace)
	{
		WWWForm form = new WWWForm();                      
		form.AddField("Error", error);
		form.AddField("StackTrace", stackTrace);
		form.AddField("Key", "YOUR_LOG_KEY");
		form.AddField("Data", data);
		form.AddField("Product", Globals.GAMENAME + " - " + NorvitiaPlatform.platformType.ToString());
		form.AddField("Version", Globals.VERSION + " - " + Globals.VERSIONCODE);
		form.AddField("DeviceModel", SystemInfo.deviceModel);
		form.AddField("DeviceType", SystemInfo.deviceType.ToString());
		form.AddField("LoadedLevelName", Application.loadedLevelName);
		form.AddField("MaxTextureSize", SystemInfo.maxTextureSize);
		form.AddField("OperatingSystem", SystemInfo.operatingSystem);
		form.AddField("Platform", Application.platform.ToString());
		form.AddField("SystemMemorySize", SystemInfo.systemMemorySize);
		form.AddField("UnityVersion", Application.unityVersion);
		form.AddField("SystemLanguage", Application.systemLanguage.ToString());

		WWW www = new WWW("http://www.crashreports.example/logerror.php", form);
		yield return www;
		// result stays empty on failure; the reply is kept only when the error is empty.
		if (www != null && string.IsNullOrEmpty(www.error))
		{
			result = "Logged! " + www.text;
		}
		www.Dispose();
	}
}
