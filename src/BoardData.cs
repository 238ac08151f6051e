/*
 * Holds one board's progress (three star flags, a best time and a completed flag) and packs it
 * into one saved integer under a key built from the board file. Load reads that integer and
 * unpacks it with SetSaveInt, Save writes it back only for completed boards, and ClearBoard and
 * ClearSave reset the fields and the stored key separately.
 */
using UnityEngine;
using System;

public class BoardData {
	public BoardItem BoardItem;
	public BoardGroupItem BoardGroupItem;
	public bool Completed;
	public bool IsDailyExclusive;
	public bool IsNew;
	public string BoardFile = string.Empty;
	public int BoardNumber = -1;
	public bool[] CompletedStars = new bool[3];
	public int CompletedTime = -1;
	
	//--------------
	// Constructor
	//--------------
	
	public BoardData() {
	}
	
	//--------------
	// Hash Table Data
	//--------------
	
	public void Load(bool checkIcloud) {
		// Slashes become dashes, so "standard/001" is stored under "s.b.standard-001"; Save and
		// ClearSave build the same key.
		string boardFile = BoardFile.Replace("/", "-");
		int theInt = Globals.TheSavegame.save.GetInt("s.b." + boardFile, -1, checkIcloud, true, false);
		SetSaveInt(theInt);
	}
	
	public void Save() {
		if (Completed) {
			string boardFile = BoardFile.Replace("/", "-");
			Globals.TheSavegame.save.SetInt("s.b." + boardFile, GetSaveInt(), true);
		}
	}
	
	public void ClearSave() {
		string boardFile = BoardFile.Replace("/", "-");
		Globals.TheSavegame.save.DeleteKey("s.b." + boardFile);
	}
	
	public void ClearBoard() {
		CompletedTime = -1;
		CompletedStars[2] = false;
		CompletedStars[1] = false;
		CompletedStars[0] = false;
		Completed = false;
	}
	
	public int GetSaveInt() {
		return 
		(CompletedStars[2] ? 1 : 0) * 100000000 +
		(CompletedStars[1] ? 1 : 0) * 10000000 +
		(CompletedStars[0] ? 1 : 0) * 1000000 +
		CompletedTime * 1;
	}

	/// <summary>
	/// Unpacks the GetSaveInt layout. -1 is the Load default when no key exists, and it clears the
	/// board. Otherwise 101000345 pads to "101000345": the last five digits give the time (345),
	/// and the first three give stars 2, 1 and 0 (true, false, true).
	/// </summary>
	public void SetSaveInt(int theValue) {
		if (theValue == -1) {
			ClearBoard();
		} else {
			string str = theValue.ToString().PadLeft(9, '0');
			try {
				CompletedTime = int.Parse(str.Substring(4));
				CompletedStars[2] = int.Parse(str[0].ToString()) == 1;
				CompletedStars[1] = int.Parse(str[1].ToString()) == 1;
				CompletedStars[0] = int.Parse(str[2].ToString()) == 1;
				Completed = true;
			} catch (Exception) {
			}
		}
	}
	
	public int GetNumCompletedStars() {
		int numCompleted = 0;
		if (CompletedStars[0]) {
			numCompleted++;
		}
		if (CompletedStars[1]) {
			numCompleted++;
		}
		if (CompletedStars[2]) {
			numCompleted++;
		}
		
		return numCompleted;
	}
	
}
