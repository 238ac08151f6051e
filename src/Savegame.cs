/*
 * Coordinates saving and loading of the whole game state and stores a list of ID/value items as
 * encrypted JSON. On the Mac App Store that JSON goes to PlayerPrefs; elsewhere it goes to a
 * per-player file under a config folder. Save has options, board groups, the board if requested,
 * and goals save themselves, then writes the item list and the current player index. Load runs in
 * reverse: LoadMain must come first because LoadItems builds its file name from CurrentPlayer, and
 * then each component loads. Local and cloud items are kept in separate lists, chosen by the
 * checkCloud flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

using Prime31;

using UnityEngine;

public class Savegame 
{	
	/// <summary>
	/// Passed to both Encrypt and Decrypt on both storage paths, so every path must use the same
	/// value.
	/// </summary>
	public const Char ENCRYPT_KEY = '!';
	public const string SAVE_KEY = "save";
	public const string PLAYER_FILE = "player";
	public const string SAVEGAME_FILE = "game.dat";
	public const string MAIN_FILE = "main.dat";
	public const string NAME_FILE = "name";
	/// <summary>
	/// Only ListSaveItems is serialized by SaveItems. Cloud items are filled only by loads done
	/// with checkCloud true.
	/// </summary>
	public List<SavegameItem> ListSaveItems = new List<SavegameItem>();
	public List<SavegameItem> ListCloudSaveItems = new List<SavegameItem>();

	/// <summary>
	/// Chooses the per-player save file on portal builds. It is read from main.dat by LoadMain and
	/// written back by SaveMain.
	/// </summary>
	public int CurrentPlayer = 0;

	public NorvitiaSave save;
	
	/// <summary>
	/// Native plugin calls for locating folders and granting access. They are used only on OSX and
	/// Windows in the code below.
	/// </summary>
	[DllImport ("Fullaccess", EntryPoint="GetSharedUserDataFolder")]
	public static extern string GetSharedUserDataFolder();
	[DllImport ("Fullaccess", EntryPoint="GetApplicationSupportFolder")]
	public static extern string GetApplicationSupportFolder();
	[DllImport ("Fullaccess", EntryPoint="GetLogsFolder")]
	public static extern string GetLogsFolder();
	[DllImport ("Fullaccess", EntryPoint="GiveDirectoryFullAccessOSX")]
	public static extern bool GiveDirectoryFullAccessOSX(string folder);
	[DllImport ("fullaccess", EntryPoint="GiveDirectoryFullAccess")]
	public static extern bool GiveDirectoryFullAccess(string folder);

	public Savegame()
	{
		save = new NorvitiaSave();
	}

	/// <summary>
	/// Options.Save runs first and captures the demo timer's remaining time. Items are written
	/// after every component has saved, and SaveMain runs last.
	/// </summary>
	public void Save(bool saveCloud = true, bool saveBoard = true)
	{
		Globals.TheOptions.Save();
		SceneMain.Instance.TheBoardGroupList.Save();
		if(saveBoard)
			SceneMain.Instance.TheBoard.Save();
		Globals.TheGoalManager.Save();
		SaveItems(saveCloud);
		SaveMain();
	}

	/// <summary>
	/// LoadMain must precede LoadItems so the correct player's file is read.
	/// </summary>
	public void Load(bool checkIcloud, bool loadBoard = true)
	{
		LoadMain();
		LoadItems(checkIcloud);
		Globals.TheOptions.Load(checkIcloud);
		SceneMain.Instance.TheBoardGroupList.Load(checkIcloud);
		Globals.TheGoalManager.Load(checkIcloud);
		OnlineOptions.Load();
		if (loadBoard)
			SceneMain.Instance.TheBoard.Load(checkIcloud);
	}
	
	/// <summary>
	/// Used only on portal builds. If main.dat is missing, CurrentPlayer keeps its current value;
	/// unparsable text gives 0.
	/// </summary>
	public void LoadMain()
	{
		if(!Globals.IsPortalBuild ())
			return;
		
		string folder = GetConfigFolder ();
		string @file = folder + Savegame.MAIN_FILE;
		string result = string.Empty;
		CreateFolder();
		
		if(File.Exists(@file))
		{
			using (StreamReader sr = new StreamReader(@file, Encoding.Unicode)) 
			{
	    	    result = sr.ReadToEnd();
	        }
			CurrentPlayer = Globals.TryParseInt(result, 0);
		}
	}
	
	/// <summary>
	/// Overwrites main.dat as UTF-16 text, then adjusts its access rights.
	/// </summary>
	public void SaveMain()
	{
		if(!Globals.IsPortalBuild ())
			return;
		
		string folder = GetConfigFolder ();
		string @file = folder + Savegame.MAIN_FILE;
		using (StreamWriter sw = new StreamWriter(@file, false, Encoding.Unicode)) 
		{
			sw.Write(CurrentPlayer.ToString());
		}
		SetFileAccess(@file);
	}

	/// <summary>
	/// Returns "Player" on non-portal builds or when the player's name file does not exist.
	/// </summary>
	public string LoadPlayerName(int num)
	{
		if(!Globals.IsPortalBuild ())
			return "Player";
		
		string folder = GetConfigFolder ();
		string @file = folder + GetPlayerNameFileName(num);
		string result = string.Empty;
		
		if(File.Exists(@file))
		{
			using (StreamReader sr = new StreamReader(@file, Encoding.Unicode)) 
			{
	    	    result = sr.ReadToEnd();
	        }
			return result;
		}
		return "Player";
	}
	
	public void SavePlayerName(int num, string name)
	{
		if(!Globals.IsPortalBuild ())
			return;
		
		string folder = GetConfigFolder ();
		string @file = folder + GetPlayerNameFileName(num);
		using (StreamWriter sw = new StreamWriter(@file, false, Encoding.Unicode)) 
		{
			sw.Write(name);
		}
		SetFileAccess(@file);
	}
	
	/// <summary>
	/// On portal builds each player gets their own file, for example "player2.dat" for 2. Otherwise
	/// num is ignored and "game.dat" is shared.
	/// </summary>
	public string GetSaveGameFileName(int num)
	{
		if(Globals.IsPortalBuild ())
			return Savegame.PLAYER_FILE+ num.ToString() + ".dat";
		
		return Savegame.SAVEGAME_FILE;
	}
	
	/// <summary>
	/// For example, 3 gives "name3.dat".
	/// </summary>
	public string GetPlayerNameFileName(int num)
	{
		return Savegame.NAME_FILE + num.ToString() + ".dat";
	}

	/// <summary>
	/// On the Mac App Store, checkCloud selects the PlayerPrefs key "c.save" instead of "save".
	/// Elsewhere the same file is read either way, and checkCloud only picks the target list. A
	/// missing file or key leaves both lists untouched.
	/// </summary>
	public void LoadItems(bool checkCloud)
	{
		if(NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore)
		{
			string encryptedString = PlayerPrefs.GetString(checkCloud ? "c." + Savegame.SAVE_KEY : Savegame.SAVE_KEY, string.Empty);
			string theString = Norvitia.kEncryption.Decrypt(encryptedString, Savegame.ENCRYPT_KEY);
			ParseJson(theString, checkCloud);
		}
		else
		{
			string folder = GetConfigFolder ();
			string @file = folder + GetSaveGameFileName(CurrentPlayer);
			string result = string.Empty;
		
			CreateFolder();
		
			if(File.Exists(@file))
			{
				using (StreamReader sr = new StreamReader(@file, Encoding.Unicode)) 
				{
	        	    result = sr.ReadToEnd();
	            }
				string theString = Norvitia.kEncryption.Decrypt(result, Savegame.ENCRYPT_KEY);
				ParseJson(theString, checkCloud);
			}
		}
	}

	/// <summary>
	/// On the Mac App Store the encrypted JSON goes to "save". It is also written to "c.save"
	/// through P31Prefs unless HasBelowMountainLion is true.
	/// </summary>
	public void SaveItems(bool saveCloud)
	{
		if(NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore)
		{
			string encryptedString = Norvitia.kEncryption.Encrypt(Prime31.Json.encode(ListSaveItems), Savegame.ENCRYPT_KEY);
			PlayerPrefs.SetString(Savegame.SAVE_KEY, encryptedString);
			if(!Globals.HasBelowMountainLion())
				P31Prefs.setString ("c." + Savegame.SAVE_KEY, encryptedString);
		}
		else
		{
			string theString = Prime31.Json.encode(ListSaveItems);
			string folder = GetConfigFolder ();
			string @file = folder + GetSaveGameFileName(CurrentPlayer);
			using (StreamWriter sw = new StreamWriter(@file, false, Encoding.Unicode)) 
			{
		        sw.Write(Norvitia.kEncryption.Encrypt(theString, Savegame.ENCRYPT_KEY));
		    }
			SetFileAccess(@file);
		}
	}

	/// <summary>
	/// Expects a JSON array of objects with "ID" and "Value" keys. Any other top-level shape is
	/// ignored. A missing ID becomes an empty key, and a missing Value becomes null.
	/// </summary>
	public void ParseJson(string theString, bool checkCloud)
	{
		if(string.IsNullOrEmpty(theString)) return;
		
		System.Object jsonObject = Prime31.Json.decode(theString);

		List<object> jsonList = jsonObject as List<object>;
		if(jsonList != null)
		{
			foreach(var jsonItemAsObject in jsonList)
			{
				var jsonItem = jsonItemAsObject as Dictionary<string, object>;
				
				string key = string.Empty;
				object o = null;
				
				foreach(KeyValuePair<string, object> kvp in jsonItem)
				{
					if(kvp.Key == "ID")
						key = kvp.Value as string;
					if(kvp.Key == "Value")
						o = kvp.Value;
				}
				
				// Goes through AddSavegameItem, so a repeated ID overwrites the earlier value and
				// the last one wins.
				AddSavegameItem(new SavegameItem(key, o), checkCloud);
			}
		}
	}
	
	/// <summary>
	/// Inserts or updates by ID. An existing item object is kept and only its Value is replaced, so
	/// references to it stay valid.
	/// </summary>
	public void AddSavegameItem(SavegameItem newItem, bool checkCloud)
	{
		if(newItem == null) return;
		
		SavegameItem oldItem = GetSavegameItem(newItem.ID, checkCloud);
		
		if(oldItem != null)
			oldItem.Value = newItem.Value;
		else
		{
			if(checkCloud)
				ListCloudSaveItems.Add(newItem);
			else
				ListSaveItems.Add(newItem);
		}
	}
	
	/// <summary>
	/// Linear search in the list chosen by checkCloud. It returns the first item with a matching
	/// ID, or null.
	/// </summary>
	public SavegameItem GetSavegameItem(string key, bool checkCloud)
	{
		List<SavegameItem> tmpList = checkCloud ? ListCloudSaveItems : ListSaveItems;
		
		for(int i = 0; i < tmpList.Count; i++)
		{
			SavegameItem p = tmpList[i];
			if(p.ID == key)
				return p;
		}
		return null;
	}
	
	/// <summary>
	/// Removes only the first matching item. The break stops the loop right after the list is
	/// modified.
	/// </summary>
	public void DeleteSavegameItem(string key, bool checkCloud)
	{
		List<SavegameItem> tmpList = checkCloud ? ListCloudSaveItems : ListSaveItems;
		
		for(int i = 0; i < tmpList.Count; i++)
		{
			SavegameItem p = tmpList[i];
			if(p.ID == key)
			{
				tmpList.Remove(p);
				break;
			}
		}
	}

	public void ClearSavegameItems()
	{
		ListCloudSaveItems.Clear();
		ListSaveItems.Clear();
	}
	
	/// <summary>
	/// The trailing slash lets callers append file names directly.
	/// </summary>
	public string GetConfigFolder()
	{
		return GetRootFolder() + "/" + Globals.COMPANY + "/" + Globals.GAMENAME + "/" + Globals.PORTAL + "/";
	}
	
	/// <summary>
	/// OSX uses the native Application Support folder and Windows uses CommonApplicationData. Every
	/// other platform uses Unity's persistentDataPath.
	/// </summary>
	public string GetRootFolder()
	{
		if(Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
		{
			return GetApplicationSupportFolder();
		}
		else if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
		}
		return Application.persistentDataPath;
	}
	
	/// <summary>
	/// Creates the config folder, then grants access on each folder level from the config folder up
	/// to, but not including, the root. Each pass drops a trailing separator and then trims back
	/// through the previous one. For example, with root R, the path R/C/G/P/ is granted, then
	/// R/C/G, then R/C, and the loop stops at R.
	/// </summary>
	public void CreateFolder()
	{
		
		string path = GetConfigFolder();
		if(!Directory.Exists(path))
			Directory.CreateDirectory (path);
		
		string topFolder = GetRootFolder();
		while(topFolder != path)
		{
			SetAccessRights(path);
			
			if(path.EndsWith(@"\") || path.EndsWith(@"/"))
				path = path.Substring(0, path.Length - 1);
			while(!path.EndsWith(@"\") && !path.EndsWith(@"/"))
			{
				path = path.Remove(path.Length - 1);
			}
			path = path.Remove(path.Length - 1);
		}
	}
	
	/// <summary>
	/// Grants access only on OSX and does nothing on other platforms.
	/// </summary>
	public void SetFileAccess(string file)
	{
		if(Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
			GiveDirectoryFullAccessOSX(file);
	}
	
	/// <summary>
	/// Calls the OSX or Windows native helper depending on the platform. On any other platform
	/// nothing happens.
	/// </summary>
	public void SetAccessRights(string folder)
	{
		if(Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
			GiveDirectoryFullAccessOSX(folder);
		if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
			GiveDirectoryFullAccess(folder);
	}
}
