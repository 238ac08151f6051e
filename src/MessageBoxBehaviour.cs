/*
 * Shows modal message boxes one at a time from a FIFO queue of MessageBoxItem requests. Show
 * appends a request and starts display only when no box is current. ProcessNextItem takes the
 * front request and sets up the labels and button groups for its type. It then scales the window
 * in and activates the scene's message panel; an empty queue hides the panel instead. Button
 * handlers run the item's callback or update rating options, then move to the next request. Update
 * adds keyboard shortcuts for input and OK boxes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MessageBoxBehaviour : MonoBehaviour
{
	public void Show(MessageBoxBehaviour.MSGBOX_TYPE theType, string message, string buttonOKConfirm, string buttonCancel, string textInput, Action<MessageBoxBehaviour.MSGBOX_RESULT> doOnComplete = null)
	{
		this.IsActive = true;
		MessageBoxItem messageBoxItem = new MessageBoxItem();
		messageBoxItem.msgBoxType = theType;
		messageBoxItem.onComplete = doOnComplete;
		messageBoxItem.buttonCancel = buttonCancel;
		messageBoxItem.buttonOkConfirm = buttonOKConfirm;
		messageBoxItem.message = message;
		messageBoxItem.textInput = textInput;
		this.ListItems.Add(messageBoxItem);
		// If a box is already showing, the request waits in ListItems; this also covers Show
		// called from inside an onComplete callback, since CurrentItem is still set then and
		// ProcessNextItem picks it up right after the callback returns.
		if (this.CurrentItem == null)
			this.ProcessNextItem();
	}

	private void ProcessNextItem()
	{
		// Both an empty and a null list end the display; Hide clears CurrentItem so the next Show
		// starts processing again.
		if (this.ListItems == null || (this.ListItems != null && this.ListItems.Count <= 0))
		{
			this.Hide();
			return;
		}

		this.CurrentItem = this.ListItems[0];
		this.ListItems.RemoveAt(0);
		// A null entry leaves CurrentItem null without changing the panel, so the next Show
		// resumes the queue.
		if (this.CurrentItem == null)
			return;

		this.LabelMessage.text = this.CurrentItem.message;
		// maxChars is sized to the string so the text mesh has room for every character, e.g. a
		// 42-character message gets maxChars 42.
		this.LabelMessage.maxChars = this.CurrentItem.message.Length;
		this.LabelMessage.Commit();
		// OK boxes show only the OK button and the message; the confirm, cancel, rate and text
		// input groups are hidden.
		if (this.CurrentItem.msgBoxType == MessageBoxBehaviour.MSGBOX_TYPE.OK)
		{
			this.LabelButtonOK.text = this.CurrentItem.buttonOkConfirm;
			this.LabelButtonOK.maxChars = this.CurrentItem.buttonOkConfirm.Length;
			this.LabelButtonOK.Commit();
			this.LabelMessage.gameObject.SetActive(true);
			this.GoRate.SetActive(false);
			this.GoButtonConfirm.SetActive(false);
			this.GoButtonCancel.SetActive(false);
			this.GoButtonOK.SetActive(true);
			this.GoTextInput.SetActive(false);
		}
		else if (this.CurrentItem.msgBoxType == MessageBoxBehaviour.MSGBOX_TYPE.YES_NO)
		{
			this.LabelButtonConfirm.text = this.CurrentItem.buttonOkConfirm;
			this.LabelButtonConfirm.maxChars = this.CurrentItem.buttonOkConfirm.Length;
			this.LabelButtonConfirm.Commit();
			this.LabelButtonCancel.text = this.CurrentItem.buttonCancel;
			this.LabelButtonCancel.maxChars = this.CurrentItem.buttonCancel.Length;
			this.LabelButtonCancel.Commit();
			this.LabelMessage.gameObject.SetActive(true);
			this.GoRate.SetActive(false);
			this.GoButtonConfirm.SetActive(true);
			this.GoButtonCancel.SetActive(true);
			this.GoButtonOK.SetActive(false);
			this.GoTextInput.SetActive(false);
		}
		else if(CurrentItem.msgBoxType == MSGBOX_TYPE.RATE)
		{
			// "#" in the rate text is replaced with NUM_RATE (10), which matches the board range in
			// InvokeRated.
			LabelMessageRate.text = Globals.TextManager.GetText(OnlineOptions.showrating == 2 ? "rate message v2" : "rate message", string.Empty).Replace("#", BoardGroupList.NUM_RATE.ToString());
			// The rate layout uses its own label, so LabelMessage is hidden below and GoRate holds
			// the buttons.
			LabelMessageRate.maxChars = LabelMessageRate.text.Length;
			LabelMessageRate.Commit();
			LabelMessage.gameObject.SetActive(false);
			GoRate.SetActive(true);
			GoButtonConfirm.SetActive(false);
			GoButtonCancel.SetActive(false);
			GoButtonOK.SetActive(false);
			GoTextInput.SetActive(false);
		}
		else if(CurrentItem.msgBoxType == MSGBOX_TYPE.KEY)
		{
			LabelButtonConfirm.text = CurrentItem.buttonOkConfirm;
			LabelButtonConfirm.maxChars = CurrentItem.buttonOkConfirm.Length;
			LabelButtonConfirm.Commit();
			LabelButtonCancel.text = CurrentItem.buttonCancel;
			LabelButtonCancel.maxChars = CurrentItem.buttonCancel.Length;
			LabelButtonCancel.Commit();
			// KEY and TEXT boxes share this layout and differ only in the isKey and isName flags
			// given to the text input.
			TextInput.isKey = true;
			TextInput.isName = false;
			TextInput.Text = CurrentItem.textInput;
			LabelMessage.gameObject.SetActive(true);
			GoRate.SetActive(false);
			GoButtonConfirm.SetActive(true);
			GoButtonCancel.SetActive(true);
			GoButtonOK.SetActive(false);
			GoTextInput.SetActive(true);
			TextInput.isSelected = false;
			TextInput.SetFocus();
			// Focus is set at once and again after 0.5 s through InvokeSetTextFocus.
			Invoke("InvokeSetTextFocus", .5f);
			// The previous cursor sequence is destroyed first so only one blink loop drives
			// LabelTextCursor.
			if(TweenTextCursor != null)
				TweenTextCursor.Destroy();

			// Each step waits 0.5 s and then sets the cursor colour, first yellow and then
			// invisible. OnCompleteTweenCursor restarts the sequence, so the cursor blinks for as
			// long as the box is up.
			TweenTextCursor = new TweenSequence(LabelTextCursor, OnCompleteTweenCursor);
			TweenTextCursor.Add(0.01f, new GoTweenConfig().setDelay(.5f).colorProp("colorCommit", Color.yellow, false));
			TweenTextCursor.Add(0.01f, new GoTweenConfig().setDelay(.5f).colorProp("colorCommit", Globals.COLOR_INVISIBLE, false));
			TweenTextCursor.Play();
		}
		else if(CurrentItem.msgBoxType == MSGBOX_TYPE.TEXT)
		{
			LabelButtonConfirm.text = CurrentItem.buttonOkConfirm;
			LabelButtonConfirm.maxChars = CurrentItem.buttonOkConfirm.Length;
			LabelButtonConfirm.Commit();
			LabelButtonCancel.text = CurrentItem.buttonCancel;
			LabelButtonCancel.maxChars = CurrentItem.buttonCancel.Length;
			LabelButtonCancel.Commit();
			TextInput.isKey = false;
			TextInput.isName = true;
			TextInput.Text = CurrentItem.textInput;
			LabelMessage.gameObject.SetActive(true);
			GoRate.SetActive(false);
			GoButtonConfirm.SetActive(true);
			GoButtonCancel.SetActive(true);
			GoButtonOK.SetActive(false);
			GoTextInput.SetActive(true);
			TextInput.isSelected = false;
			TextInput.SetFocus();
			Invoke("InvokeSetTextFocus", .5f);
			if(TweenTextCursor != null)
				TweenTextCursor.Destroy();
			
			TweenTextCursor = new TweenSequence(LabelTextCursor, OnCompleteTweenCursor);
			TweenTextCursor.Add(0.01f, new GoTweenConfig().setDelay(.5f).colorProp("colorCommit", Color.yellow, false));
			TweenTextCursor.Add(0.01f, new GoTweenConfig().setDelay(.5f).colorProp("colorCommit", Globals.COLOR_INVISIBLE, false));
			TweenTextCursor.Play();
		}

		// Every item, including one shown right after another, restarts the pop-in: the window
		// scales from zero to full size in 0.3 s and the panel moves back to the origin.
		TransformWindow.SetY(0f);
		FadeInBlack();
		TransformWindow.localScale = Vector3.zero;
		TransformWindow.scaleTo(0.3f, Vector3.one, false);
		SceneMain.Instance.TransformPanelMessageBox.SetWithCurrentZ(Vector3.zero);
		SceneMain.Instance.TransformPanelMessageBox.gameObject.SetActive(true);
	}

	private void Hide()
	{
		CurrentItem = null;
		SceneMain.Instance.TransformPanelMessageBox.gameObject.SetActive(false);
		// The panel is deactivated and also moved to POSITION_COMPLETELY_HIDDEN; ProcessNextItem
		// moves it back to Vector3.zero.
		SceneMain.Instance.TransformPanelMessageBox.SetWithCurrentZ(SceneMain.POSITION_COMPLETELY_HIDDEN);
		IsActive = false;
	}

	public void InvokeSetTextFocus()
	{
		TextInput.isSelected = false;
		TextInput.SetFocus();
	}

	public void OnCompleteTweenCursor()
	{
		TweenTextCursor.Play();
	}

	public void FadeInBlack()
	{
		SpriteBlackBackground.color = new Color(0f, 0f, 0f, 0f);
		SpriteBlackBackground.gameObject.SetActive(true);
		Go.to(SpriteBlackBackground, 0.3f, new GoTweenConfig().colorProp("color", new Color(0f, 0f, 0f, 0.5f), false));
	}

	public void FadeOutBlack()
	{
		Go.to(SpriteBlackBackground, 0.3f, new GoTweenConfig().colorProp("color", new Color(0f, 0f, 0f, 0f), false).onComplete(TweenFadeOutBlackCompleted));
	}

	public void TweenFadeOutBlackCompleted(AbstractGoTween tween)
	{
		SpriteBlackBackground.gameObject.SetActive(false);
	}

	/// <summary>
	/// Back maps to the safe choice for each type: OK confirms, YES_NO cancels and RATE acts as
	/// "maybe"; KEY and TEXT boxes ignore it.
	/// </summary>
	public void ButtonBack()
	{
		if (this.CurrentItem == null)
			return;

		if (this.CurrentItem.msgBoxType == MessageBoxBehaviour.MSGBOX_TYPE.OK)
		{
			this.ButtonConfirm();
		}
		else if (this.CurrentItem.msgBoxType == MessageBoxBehaviour.MSGBOX_TYPE.YES_NO)
		{
			this.ButtonCancel();
		}
		else if (this.CurrentItem.msgBoxType == MessageBoxBehaviour.MSGBOX_TYPE.RATE)
		{
			this.ButtonRateMaybe();
		}
	}

	private void ButtonConfirm()
	{
		// The callback runs before the next item is taken, so it still sees this item as
		// CurrentItem.
		if (this.CurrentItem != null && this.CurrentItem.onComplete != null)
		{
			this.CurrentItem.onComplete(MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM);
		}

		this.ProcessNextItem();
	}

	private void ButtonCancel()
	{
		if (this.CurrentItem != null && this.CurrentItem.onComplete != null)
		{
			this.CurrentItem.onComplete(MessageBoxBehaviour.MSGBOX_RESULT.CANCEL);
		}

		this.ProcessNextItem();
	}

	private void ButtonRateNo()
	{
		// "No" turns the prompt off and resets the ask counter, then saves.
		Globals.TheOptions.RateShow = false;
		Globals.TheOptions.RateAskCount = 0;
		Globals.TheSavegame.Save(true, true);
		this.ProcessNextItem();
	}

	private void ButtonRateMaybe()
	{
		// "Maybe" only resets the counter and leaves RateShow as it was.
		Globals.TheOptions.RateAskCount = 0;
		Globals.TheSavegame.Save(true, true);
		this.ProcessNextItem();
	}

	private void ButtonRateYes()
	{
		Globals.TheOptions.RateShow = false;
		Globals.TheOptions.RateAskCount = 0;
		Globals.TheOptions.DidRate = true;
		SceneMain.Instance.TheBoardGroupList.ForceSetup();
		Globals.TheSavegame.Save(true, true);
		PlayerPrefs.Save();
		Application.OpenURL(NorvitiaNetwork.Instance.GetUrlRateReview());
		// Hide, not ProcessNextItem, is called here, so queued items stay in ListItems until the
		// next Show dequeues the oldest of them.
		this.Hide();

		// The follow-up message comes 1 s later, after the review page has been opened.
		Invoke("InvokeRated", 1f);
	}

	private void InvokeRated()
	{
		if (OnlineOptions.showrating == 1)
		{
			// "#" becomes a board range: rateBoardNum 40 with a NUM_RATE of 10 gives "40-49".
			string message = Globals.TextManager.GetText("rate successfull", string.Empty).Replace("#", string.Format("{0}-{1}", SceneMain.Instance.TheBoardGroupList.rateBoardNum, SceneMain.Instance.TheBoardGroupList.rateBoardNum + BoardGroupList.NUM_RATE - 1));
			Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, message, Globals.TextManager.GetText("ok", string.Empty), string.Empty, string.Empty, null);
		}
	}

	private void Update()
	{
		if(CurrentItem != null)
		{
			if(CurrentItem.msgBoxType == MSGBOX_TYPE.KEY || CurrentItem.msgBoxType == MSGBOX_TYPE.TEXT)
			{
				// Key checks use key-up, so a confirm or cancel fires once, on release.
				if(Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter))
					ButtonConfirm();
				else if(Input.GetKeyUp(KeyCode.Escape))
					ButtonCancel();
				else if(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand))
				{
					// Ctrl+V or Cmd+V appends the clipboard text to the end of the input rather
					// than at a cursor position.
					if(Input.GetKeyDown(KeyCode.V))
					{
						TextEditor clippy = new TextEditor();
					    clippy.Paste();
						TextInput.Text += clippy.content.text;
					}
				}
			}
			else if(CurrentItem.msgBoxType == MSGBOX_TYPE.OK)
			{
				// In an OK box Enter and Escape both confirm; YES_NO and RATE boxes have no key
				// handling here.
				if(Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter) || Input.GetKeyUp(KeyCode.Escape))
					ButtonConfirm();
			}
		}
	}

	public const float RATE_WAIT_TIME = 5f;

	public GameObject GoButtonConfirm;

	public GameObject GoButtonCancel;

	public GameObject GoButtonOK;

	public GameObject GoRate;

	public GameObject GoTextInput;

	public Keytk2dUITextInput TextInput;

	public tk2dTextMesh LabelButtonConfirm;

	public tk2dTextMesh LabelButtonCancel;

	public tk2dTextMesh LabelButtonOK;

	public tk2dTextMesh LabelMessage;

	public tk2dTextMesh LabelMessageRate;

	public tk2dTextMesh LabelTextCursor;

	public tk2dSlicedSprite SpriteBlackBackground;

	public Transform TransformWindow;

	/// <summary>
	/// True from the first Show until Hide runs, so it stays set while queued boxes follow each
	/// other.
	/// </summary>
	public bool IsActive;

	public TweenSequence TweenTextCursor;

	public MessageBoxItem CurrentItem;

	public List<MessageBoxItem> ListItems = new List<MessageBoxItem>();

	/// <summary>
	/// Values start at 1, so a zero value matches none of the branches in ProcessNextItem.
	/// </summary>
	public enum MSGBOX_TYPE
	{
		OK = 1,
		YES_NO,
		RATE,
		KEY,
		TEXT
	}

	public enum MSGBOX_RESULT
	{
		CONFIRM = 1,
		CANCEL
	}
}
