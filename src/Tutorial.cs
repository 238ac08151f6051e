/*
 * Runs an on-screen tutorial as a chain of text messages: StartTutorialMatchMessage shows the
 * match prompt and hides both menu buttons, and later calls fade the current text out so that a
 * tween completion handler can swap in the next text and fade it back in. The message label and
 * its shadow always fade together over half a second, and only the shadow tween carries the
 * completion callback. The Tutorial*Message flags record which step is showing and are read
 * elsewhere, for example by UpgradeBehaviour.ButtonContinue. MatchesLeft counts the matches still
 * needed and is reset only by StartTutorialMatchMessage. A separate undo prompt has its own
 * objects and its own fade.
 */
using UnityEngine;
using System;

public class Tutorial : MonoBehaviour 
{
	// Exposed properties
	public bool IsActive;
	
	public bool TutorialTouchMessage;
	public bool TutorialMatchMessage;
	public bool TutorialMenuMessage;
	public bool TutorialCloseMessage;
	public bool TutorialUndoMessage;
	public bool TutorialLastMessage;
	
	public tk2dBaseSprite SpriteTutorialBackground;
	public tk2dBaseSprite SpriteTutorialUndoBackground;
	
	public GameObject GoTutorialMessage;
	public tk2dTextMesh LabelTutorialMessage;
	public tk2dTextMesh LabelTutorialMessageShadow;
	
	public GameObject GoTutorialUndoMessage;
	public tk2dTextMesh LabelTutorialUndoMessage;
	public tk2dTextMesh LabelTutorialUndoMessageShadow;
	
	/// <summary>
	/// Bounce tween on the menu buttons, never assigned in this class; CleanupTweenMenuBounce
	/// destroys it and sets it to null, so null means no bounce is running.
	/// </summary>
	public GoTween TweenButtonMenuBounce;
	
	// Unexposed properties
	private int MatchesLeft = 2;
	
	// Pre: None
	// Post: None
	public void CloseTutorial()
	{
		// Does nothing when no tutorial is running, so repeated calls have no further effect.
		if (IsActive)
		{
			IsActive = false;
			
			TutorialTouchMessage = false;
			TutorialMatchMessage = false;
			TutorialMenuMessage = false;
			TutorialCloseMessage = false;
			TutorialUndoMessage = false;
			TutorialLastMessage = false;
			
			GoTutorialMessage.SetActive(false);
			// Also stops the menu-button bounce and puts both buttons back at unit scale.
			CleanupTweenMenuBounce();
		}
	}
	
	// Pre: None
	// Post: None
	public void CleanupTweenMenuBounce()
	{
		if (TweenButtonMenuBounce != null) 
		{
			TweenButtonMenuBounce.destroy();
			TweenButtonMenuBounce = null;
			
			// Resetting the scale means the buttons don't keep whatever size the bounce had
			// reached when it was destroyed part-way.
			SceneMain.Instance.GoButtonMenu.transform.localScale = Vector3.one;
			SceneMain.Instance.GoButtonPuzzleMenu.transform.localScale = Vector3.one;
        }
	}

	// Pre: None
	// Post: None
	public void StartTutorialMatchMessage()
	{
		IsActive = true;
		MatchesLeft = 2;
		
		GoTutorialMessage.SetActive(true);
		
		LabelTutorialMessage.text = Globals.TextManager.GetText("tutorial match");
		// maxChars is raised to the text length so the mesh can hold every character of the
		// localized string.
		LabelTutorialMessage.maxChars = LabelTutorialMessage.text.Length;
		
		LabelTutorialMessageShadow.text = LabelTutorialMessage.text;
		LabelTutorialMessageShadow.maxChars = LabelTutorialMessageShadow.text.Length;
		
		// Alpha starts at zero so the tweens below fade text and shadow in from invisible over 0.5
		// seconds, while the background goes to half-transparent black.
		LabelTutorialMessage.colorCommit = new Color(1f, 1f, 1f, 0f);
		LabelTutorialMessageShadow.colorCommit = new Color(0f, 0f, 0f, 0f);
		
		Go.to(LabelTutorialMessage, .5f, new GoTweenConfig().colorProp("colorCommit", new Color(1f, 1f, 1f, 1f), false));
		Go.to(LabelTutorialMessageShadow, .5f, new GoTweenConfig().colorProp("colorCommit", new Color(0f, 0f, 0f, 1f), false));
		Go.to(SpriteTutorialBackground, .5f, new GoTweenConfig().colorProp("color", new Color(0f, 0f, 0f, .5f), false));
		
		// The menu buttons stay hidden until StartTutorialMenuMessage shows them again.
		SceneMain.Instance.GoButtonMenu.SetActive(false);
		SceneMain.Instance.GoButtonPuzzleMenu.SetActive(false);
	}
	
	// Pre: None
	// Post: None
	public void Match()
	{
		// Trace: after StartTutorialMatchMessage the first call leaves 1 and the second leaves 0,
		// which starts the fade to the last message; later calls keep lowering it below zero.
		MatchesLeft--;
		if (MatchesLeft <= 0)
		{
			StartTutorialLastMessage();	
		}
	}
	
	// Pre: None
	// Post: None
	public void LastMatch()
	{
		// MatchesLeft is not reset when Match reaches zero, so after two Match calls the first
		// LastMatch call takes it from 0 to -1 and fades the whole tutorial out at once.
		MatchesLeft--;
		if (MatchesLeft <= 0)
		{
			TutorialLastMessage = false;
			
			Go.to(LabelTutorialMessage, .5f, new GoTweenConfig().colorProp("colorCommit", new Color(1f, 1f, 1f, 0f), false));
			// TweenCompleteLastFadeOut hides the message object and clears IsActive only when this
			// shadow fade ends, so IsActive stays true during the 0.5-second fade.
			Go.to(LabelTutorialMessageShadow, .5f, new GoTweenConfig().colorProp("colorCommit", new Color(0f, 0f, 0f, 0f), false).onComplete(TweenCompleteLastFadeOut));
			Go.to(SpriteTutorialBackground, .5f, new GoTweenConfig().colorProp("color", new Color(0f, 0f, 0f, 0f), false));
		}
	}
	
	// Pre: None
	// Post: None
	public void ShowingMenu()
	{
		// The bounce is stopped first so the menu buttons are back at unit scale while the menu is
		// open.
		CleanupTweenMenuBounce();
		
		Go.to(LabelTutorialMessage, .5f, new GoTweenConfig().colorProp("colorCommit", new Color(1f, 1f, 1f, 0f), false));
		// When this fade ends, TweenCompleteMenuFadeOut switches to the close prompt and fades it
		// back in.
		Go.to(LabelTutorialMessageShadow, .5f, new GoTweenConfig().colorProp("colorCommit", new Color(0f, 0f, 0f, 0f), false).onComplete(TweenCompleteMenuFadeOut));
		
		// The flags change at once, before the text fade has finished.
		TutorialMenuMessage = false;
		TutorialCloseMessage = true;
	}
	
	// Pre: None
	// Post: None
	public void ClosingMenu()
	{
		Go.to(LabelTutorialMessage, .5f, new GoTweenConfig().colorProp("colorCommit", new Color(1f, 1f, 1f, 0f), false));
		// TweenCompleteCloseFadeOut swaps in the last-step text, but the flags below already move
		// from close to last immediately.
		Go.to(LabelTutorialMessageShadow, .5f, new GoTweenConfig().colorProp("colorCommit", new Color(0f, 0f, 0f, 0f), false).onComplete(TweenCompleteCloseFadeOut));
		
		TutorialCloseMessage = false;
		TutorialLastMessage = true;
	}
	
	// Pre: None
	// Post: None
	public void ShowUndoMessage()
	{
		// No prompt is shown while the board's undo list is empty, and TutorialUndoMessage is then
		// left unchanged.
		if (SceneMain.Instance.TheBoard.UndoList.Count <= 0)
		{
			return;
		}
		
		TutorialUndoMessage = true;
		
		LabelTutorialUndoMessage.text = Globals.TextManager.GetText("tutorial undo");
		LabelTutorialUndoMessage.maxChars = LabelTutorialUndoMessage.text.Length;
		LabelTutorialUndoMessage.Commit();
		
		LabelTutorialUndoMessageShadow.text = LabelTutorialUndoMessage.text;
		LabelTutorialUndoMessageShadow.maxChars = LabelTutorialUndoMessageShadow.text.Length;
		LabelTutorialUndoMessageShadow.Commit();
		
		// Text and flag are set on every platform, but the undo panel is made visible only when
		// the platform type is not WindowsStore.
		if (NorvitiaPlatform.platformType != NorvitiaPlatform.PlatformType.WindowsStore)
		{
			GoTutorialUndoMessage.SetActive(true);
		}
	}
	
	// Pre: None
	// Post: None
	public void HideUndoMessage()
	{
		// Hides the panel at once, without the fade used by Undoed and without touching the
		// TutorialUndoMessage flag.
		GoTutorialUndoMessage.SetActive(false);
	}
	
	// Pre: None
	// Post: None
	public void Undoed()
	{
		// Records in the shared options that undo has been used, then fades text, shadow and
		// background out; TweenCompleteUndoFadeOut deactivates the panel when the shadow fade
		// ends.
		Globals.TheOptions.TutorialUndoShown = true;
		TutorialUndoMessage = false;
		
		Go.to(LabelTutorialUndoMessage, .5f, new GoTweenConfig().colorProp("colorCommit", new Color(1f, 1f, 1f, 0f), false));
		Go.to(LabelTutorialUndoMessageShadow, .5f, new GoTweenConfig().colorProp("colorCommit", new Color(0f, 0f, 0f, 0f), false).onComplete(TweenCompleteUndoFadeOut));
		
		Go.to(SpriteTutorialUndoBackground, .5f, new GoTweenConfig().colorProp("color", new Color(0f, 0f, 0f, 0f), false));
	}
	
	// Pre: None
	// Post: None
	public void StartTutorialLastMessage()
	{
		// Called by Match when the count reaches zero; the fade-out ends in
		// TweenCompleteMatchFadeOut, which shows the last-step text.
		Go.to(LabelTutorialMessage, .5f, new GoTweenConfig().colorProp("colorCommit", new Color(1f, 1f, 1f, 0f), false));
		Go.to(LabelTutorialMessageShadow, .5f, new GoTweenConfig().colorProp("colorCommit", new Color(0f, 0f, 0f, 0f), false).onComplete(TweenCompleteMatchFadeOut));
	}
	
	// Pre: None
	// Post: None
	public void StartTutorialMenuMessage()
	{
		// Uses the same completion handler as StartTutorialLastMessage, so it also ends on the
		// last-step text, but first makes both menu buttons visible again.
		Go.to(LabelTutorialMessage, .5f, new GoTweenConfig().colorProp("colorCommit", new Color(1f, 1f, 1f, 0f), false));
		Go.to(LabelTutorialMessageShadow, .5f, new GoTweenConfig().colorProp("colorCommit", new Color(0f, 0f, 0f, 0f), false).onComplete(TweenCompleteMatchFadeOut));
		
		SceneMain.Instance.GoButtonMenu.SetActive(true);
		SceneMain.Instance.GoButtonPuzzleMenu.SetActive(true);
	}

	// Pre: None
	// Post: None
	public void TweenCompleteUndoFadeOut(AbstractGoTween at)
	{
		GoTutorialUndoMessage.SetActive(false);
	}
	
	// Pre: None
	// Post: None
	public void TweenCompleteLastFadeOut(AbstractGoTween at)
	{
		// IsActive is cleared only here, so CloseTutorial called during the final fade still runs
		// its cleanup.
		GoTutorialMessage.SetActive(false);
		IsActive = false;
	}
	
	// Pre: None
	// Post: None
	public void TweenCompleteMenuFadeOut(AbstractGoTween at)
	{
		// Same text-swap pattern as the other handlers: set new text, size maxChars, zero both
		// alphas, then fade both back to full over 0.5 seconds.
		LabelTutorialMessage.text = Globals.TextManager.GetText("tutorial close");
		LabelTutorialMessage.maxChars = LabelTutorialMessage.text.Length;
		
		LabelTutorialMessageShadow.text = LabelTutorialMessage.text;
		LabelTutorialMessageShadow.maxChars = LabelTutorialMessageShadow.text.Length;
		
		LabelTutorialMessage.colorCommit = new Color(1f, 1f, 1f, 0f);
		LabelTutorialMessageShadow.colorCommit = new Color(0f, 0f, 0f, 0f);
		
		Go.to(LabelTutorialMessage, .5f, new GoTweenConfig().colorProp("colorCommit", new Color(1f, 1f, 1f, 1f), false));
		Go.to(LabelTutorialMessageShadow, .5f, new GoTweenConfig().colorProp("colorCommit", new Color(0f, 0f, 0f, 1f), false));
	}
	
	// Pre: None
	// Post: None
	public void TweenCompleteCloseFadeOut(AbstractGoTween at)
	{
		// Shows the last-step text after the close prompt fades out; ClosingMenu has already set
		// the flags.
		LabelTutorialMessage.text = Globals.TextManager.GetText("tutorial last");
		LabelTutorialMessage.maxChars = LabelTutorialMessage.text.Length;
		
		LabelTutorialMessageShadow.text = LabelTutorialMessage.text;
		LabelTutorialMessageShadow.maxChars = LabelTutorialMessageShadow.text.Length;
		
		LabelTutorialMessage.colorCommit = new Color(1f, 1f, 1f, 0f);
		LabelTutorialMessageShadow.colorCommit = new Color(0f, 0f, 0f, 0f);
		
		Go.to(LabelTutorialMessage, .5f, new GoTweenConfig().colorProp("colorCommit", new Color(1f, 1f, 1f, 1f), false));
		Go.to(LabelTutorialMessageShadow, .5f, new GoTweenConfig().colorProp("colorCommit", new Color(0f, 0f, 0f, 1f), false));
	}
	
	// Pre: None
	// Post: None
	public void TweenCompleteMatchFadeOut(AbstractGoTween at)
	{
		// Unlike the menu and close handlers, this handler sets the step flags itself.
		TutorialMatchMessage = false;
		TutorialLastMessage = true;
		
		LabelTutorialMessage.text = Globals.TextManager.GetText("tutorial last");
		LabelTutorialMessage.maxChars = LabelTutorialMessage.text.Length;
		
		LabelTutorialMessageShadow.text = LabelTutorialMessage.text;
		LabelTutorialMessageShadow.maxChars = LabelTutorialMessageShadow.text.Length;
		
		LabelTutorialMessage.colorCommit = new Color(1f, 1f, 1f, 0f);
		LabelTutorialMessageShadow.colorCommit = new Color(0f, 0f, 0f, 0f);
		
		Go.to(LabelTutorialMessage, .5f, new GoTweenConfig().colorProp("colorCommit", new Color(1f, 1f, 1f, 1f), false));
		Go.to(LabelTutorialMessageShadow, .5f, new GoTweenConfig().colorProp("colorCommit", new Color(0f, 0f, 0f, 1f), false));
	}
}
