/*
 * Manages up to six player profiles, each kept as a save-game file and a player-name file in the
 * config folder. Show saves the current game, refreshes the list and pops the window up over a
 * fading black backdrop; the New, Delete and Rename buttons open message boxes whose reply
 * callbacks change the files and relist the players. ButtonOK makes the selected profile current,
 * loads its save and reapplies options before hiding. Slots are only found on disk in portal
 * builds; elsewhere every slot counts as missing.
 */
using UnityEngine;
using System;
using System.IO;

public class ProfilesBehaviour : MonoBehaviour
{
	/// <summary>
	/// The label and radio arrays are indexed from 0 up to this count, so each needs at least six
	/// entries.
	/// </summary>
	public const int NUM_PROFILES = 6;

	public tk2dTextMesh[] ListLabelPlayers;
	public tk2dUIToggleControl[] ListRadioPlayers;
	public tk2dSlicedSprite SpriteBlackBackground;
	public tk2dUIToggleButtonGroup RadioButtonGroup;
	public Transform TransformWindow;

	/// <summary>
	/// Set while the window is open so a second Show call returns without saving or re-animating.
	/// </summary>
	public bool IsActive;

	/// <summary>
	/// Slot picked in ButtonNew and read later in MessageBoxNewReply, since the reply callback only
	/// receives the result.
	/// </summary>
	private int nextPlayerID;

	public void Show()
	{
		if(IsActive)
		{
			return;
		}

		Globals.TheSavegame.Save(true, true);

		UpdatePlayerList();

		IsActive = true;

		FadeInBlack();
		
		// The window grows from zero to full scale over 0.3 seconds.
		TransformWindow.localScale = Vector3.zero;
		TransformWindow.scaleTo(0.3f, Vector3.one);
		
		SceneMain.Instance.TransformPanelProfiles.SetWithCurrentZ(Vector3.zero);
		
		SceneMain.Instance.TransformPanelProfiles.gameObject.SetActive(true);
	}

	private void Hide()
	{
		SceneMain.Instance.TransformPanelProfiles.gameObject.SetActive(false);
		SceneMain.Instance.TransformPanelProfiles.SetWithCurrentZ(SceneMain.POSITION_COMPLETELY_HIDDEN);
		IsActive = false;
	}

	public void FadeInBlack()
	{
		SpriteBlackBackground.color = new Color(0, 0, 0, 0);
		
		SpriteBlackBackground.gameObject.SetActive(true);
		
		Go.to(SpriteBlackBackground, 0.3f, new GoTweenConfig().colorProp("color", new Color(0, 0, 0, 0.5f)));
	}

	public void FadeOutBlack()
	{
		Go.to(SpriteBlackBackground, 0.3f, new GoTweenConfig().colorProp("color", new Color(0, 0, 0, 0)).onComplete(TweenFadeOutBlackCompleted));
	}

	public void TweenFadeOutBlackCompleted(AbstractGoTween tween)
	{
		SpriteBlackBackground.gameObject.SetActive(false);
	}

	public void ButtonNew()
	{
		nextPlayerID = GetNewPlayerID();
		
		if(nextPlayerID == -1)
		{
			SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.TextManager.GetText("TOO MANY PLAYERS"), Globals.TextManager.GetText("OK"), string.Empty, string.Empty, null);
		}
		else
		{
			SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.TEXT, Globals.TextManager.GetText("ENTER NAME"), Globals.TextManager.GetText("OK"), Globals.TextManager.GetText("Cancel"), string.Empty, MessageBoxNewReply);
		}
	}

	public void ButtonDelete()
	{
		nextPlayerID = GetNewPlayerID();
		
		// GetNewPlayerID gives the first free slot, so 1 means slot 0 has a file and slot 1 does
		// not, as when only one player exists; deletion is then refused.
		if(nextPlayerID == 1)
		{
			SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.TextManager.GetText("MUST HAVE ONE PLAYER"), Globals.TextManager.GetText("OK"), string.Empty, string.Empty, null);
		}
		else
		{
			SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.YES_NO, Globals.TextManager.GetText("DELETE PLAYER").Replace("%", ListLabelPlayers[RadioButtonGroup.SelectedIndex].text), Globals.TextManager.GetText("OK"), Globals.TextManager.GetText("Cancel"), string.Empty, MessageBoxDeleteReply);
		}
	}

	public void ButtonRename()
	{
		SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.TEXT, Globals.TextManager.GetText("ENTER NAME"), Globals.TextManager.GetText("OK"), Globals.TextManager.GetText("Cancel"), string.Empty, MessageBoxRenameReply);
	}

	public void ButtonOK()
	{
		// Captured before the new profile's save loads, so a language change brought in by that
		// profile can be detected.
		string currentLanguage = Globals.TheOptions.Language;

		// The chosen index is stored and saved before the old items are cleared and the chosen
		// player's save is loaded.
		Globals.TheSavegame.CurrentPlayer = RadioButtonGroup.SelectedIndex;
		Globals.TheSavegame.SaveMain();
		Globals.TheSavegame.ClearSavegameItems();
		Globals.TheSavegame.Load(false, false);

		Globals.TheOptions.FirstLaunch = false;

		if(currentLanguage != Globals.TheOptions.Language)
		{
			SceneMain.Instance.TheOptionsBehaviour.UpdateLanguage();
		}

		SceneMain.Instance.SetupOptions();
		SceneMain.Instance.TheMusicPlayer.UpdateVolume();
		Hide();
	}

	public void ButtonBack()
	{
		ButtonOK();
	}

	public void UpdatePlayerList()
	{
		for(int i = 0; i < NUM_PROFILES; ++i)
		{
			bool exists = this.DoesPlayerExist(i);
			
			string newPlayerName = Globals.TheSavegame.LoadPlayerName(i);
			ListLabelPlayers[i].text = newPlayerName;
			// maxChars is matched to the name length so the whole name can be shown.
			ListLabelPlayers[i].maxChars = newPlayerName.Length;
            ListLabelPlayers[i].Commit();
			ListRadioPlayers[i].gameObject.SetActive(exists);
		}
		
		int currentPlayer = Globals.TheSavegame.CurrentPlayer;
		if(currentPlayer >= 0 && currentPlayer <= NUM_PROFILES)
		{
			RadioButtonGroup.SelectedIndex = currentPlayer;
		}		
	}

	public bool DoesPlayerExist(int num)
	{
		bool exists = false;
		// Outside portal builds this returns false for every slot.
		if(Globals.IsPortalBuild())
		{
			string configFolder = Globals.TheSavegame.GetConfigFolder();
			string fullPath = configFolder + Globals.TheSavegame.GetSaveGameFileName(num);
			
			if(System.IO.File.Exists(fullPath))
			{
				exists = true;
			}
		}
		
		return exists;
	}

	public void CreateEmptyPlayer(int num)
	{
		if(Globals.IsPortalBuild())
		{
			string configFolder = Globals.TheSavegame.GetConfigFolder();
			string fullPath = configFolder + Globals.TheSavegame.GetSaveGameFileName(num);
			
			// An empty UTF-16 file is enough for DoesPlayerExist to treat the slot as taken.
			using(StreamWriter streamWriter = new StreamWriter(fullPath, false, System.Text.Encoding.Unicode))
			{
				streamWriter.Write(string.Empty);
			}
		}
	}

	public int GetNewPlayerID()
	{
		// Returns the lowest slot without a save file, or -1 when all six have one.
		for(int i = 0; i < NUM_PROFILES; ++i)
		{
			bool exists = this.DoesPlayerExist(i);
			
			if(!exists)
			{
				return i;
			}
		}
		
		return -1;
	}

	public void MessageBoxDeleteReply(MessageBoxBehaviour.MSGBOX_RESULT result)
	{
		if(result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM)
		{
			string configFolder = Globals.TheSavegame.GetConfigFolder();
			
			try
			{
				File.Delete(configFolder + Globals.TheSavegame.GetSaveGameFileName(RadioButtonGroup.SelectedIndex));
				File.Delete(configFolder + Globals.TheSavegame.GetPlayerNameFileName(RadioButtonGroup.SelectedIndex));
				
				// Later profiles move down one slot to close the gap; deleting slot 1 when slots 0
				// to 3 exist moves 2 to 1 and 3 to 2.
				for(int i = RadioButtonGroup.SelectedIndex + 1; i < NUM_PROFILES; ++i)
				{
					bool exists = this.DoesPlayerExist(i);
					
					if(exists)
					{
						string file = configFolder + Globals.TheSavegame.GetSaveGameFileName(i);
						string moveTo = configFolder + Globals.TheSavegame.GetSaveGameFileName(i - 1);
						
						if(File.Exists(file))
						{
							File.Move(file, moveTo);
						}
						
						file = configFolder + Globals.TheSavegame.GetPlayerNameFileName(i);
						moveTo = configFolder + Globals.TheSavegame.GetPlayerNameFileName(i - 1);
						
						if(File.Exists(file))
						{
							File.Move(file, moveTo);
						}
					}
				}
			}
			catch
			{}
			
			// Reached even if a file operation threw, since the catch swallows it; the selection
			// always falls back to slot 0.
			Globals.TheSavegame.CurrentPlayer = 0;
			UpdatePlayerList();
		}
	}

	public void MessageBoxNewReply(MessageBoxBehaviour.MSGBOX_RESULT result)
	{
		if(result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM)
		{
			// Whitespace-only input trims to empty and is rejected below with a NAME EMPTY box.
			string newName = SceneMain.Instance.TheMessageBoxBehaviour.TextInput.Text.Trim();
			
			if(!string.IsNullOrEmpty(newName))
			{
				Globals.TheSavegame.SavePlayerName(nextPlayerID, newName);
				Globals.TheSavegame.CurrentPlayer = nextPlayerID;
				// The name file is written first, then an empty save so the new slot shows as
				// existing in the list.
				CreateEmptyPlayer(nextPlayerID);
				
				UpdatePlayerList();
			}
			else
			{
				SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.TextManager.GetText("NAME EMPTY"), Globals.TextManager.GetText("OK"), string.Empty, string.Empty, null);
			}
		}
	}

	public void MessageBoxRenameReply(MessageBoxBehaviour.MSGBOX_RESULT result)
	{
		if(result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM)
		{
			string newName = SceneMain.Instance.TheMessageBoxBehaviour.TextInput.Text.Trim();
			
			if(!string.IsNullOrEmpty(newName))
			{
				Globals.TheSavegame.SavePlayerName(RadioButtonGroup.SelectedIndex, newName);
				ListLabelPlayers[RadioButtonGroup.SelectedIndex].text = newName;
				ListLabelPlayers[RadioButtonGroup.SelectedIndex].maxChars = newName.Length;
                ListLabelPlayers[RadioButtonGroup.SelectedIndex].Commit();
			}
			else
			{
				SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.TextManager.GetText("NAME EMPTY"), Globals.TextManager.GetText("OK"), string.Empty, string.Empty, null);
			}
		}
	}
}
