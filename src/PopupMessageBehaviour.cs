/*
 * Queues popup messages and shows them one at a time by sliding the popup panel in from the top,
 * holding it, and sliding it back out. Show only appends to the queue; Update builds a tween
 * sequence for the head item whenever none is running, and OnCompleteTweenSequence removes that
 * item and clears the sequence so the next one can start. An item flagged to wait stays visible
 * until another message is queued or the app pauses, when CheckWaitNextMessage ends the wait half
 * a second later. Once the queue empties the panel is deactivated and leaderboards are checked.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class PopupMessageBehaviour : NorvitiaMonoBehaviour
{
	public List<PopupMessageItem> ListQueuedMessages = new List<PopupMessageItem>();

	public tk2dTextMesh LabelMessage;
	public tk2dBaseSprite SpriteIcon;
	public Transform TransformIcon;
	public bool rotateIcon;
	public TweenSequence tweenSequence;

	/// <summary>
	/// Ensures only one completion coroutine starts per sequence; cleared again in
	/// OnCompleteTweenSequence.
	/// </summary>
	private bool didResetWaitNextMessage;

	private void OnApplicationPause(bool paused)
	{
		if(paused)
		{
			CheckWaitNextMessage();
		}
	}

	public void Show(string message, string spriteIcon, bool rotateIcon, bool waitUntilNextMessage, Goal goal = null)
	{
		SceneMain.Instance.TransformPanelPopupMessage.gameObject.SetActive(true);

		ListQueuedMessages.Add(new PopupMessageItem(message, spriteIcon, rotateIcon, waitUntilNextMessage, goal));
	}

	private IEnumerator ThreadCompleteTween()
	{
		yield return new WaitForSeconds(0.5f);

		tweenSequence.TweenComplete();
	}

	private void Update()
	{
		if(ListQueuedMessages.Count > 0)
		{
			// A null sequence means no message is currently on screen, so the head of the queue
			// can start.
			if(tweenSequence == null)
			{
				PopupMessageItem popupMessageItem = ListQueuedMessages[0];

				LabelMessage.text = popupMessageItem.Message;
				LabelMessage.maxChars = LabelMessage.text.Length;
                LabelMessage.Commit();

				SpriteIcon.SetSprite(popupMessageItem.Icon);
				TransformIcon.localRotation = Quaternion.identity;
				rotateIcon = popupMessageItem.RotateIcon;

				Vector3 positionVisible = new Vector3(0, 0, SceneMain.Instance.TransformPanelPopupMessage.localPosition.z);
				Vector3 positionHidden = SceneMain.POSITION_TOP_SMALL_PANEL_HIDE;
				positionHidden.z = SceneMain.Instance.TransformPanelPopupMessage.localPosition.z;

				trans.SetWithCurrentZ(SceneMain.POSITION_TOP_SMALL_PANEL_HIDE);

				tweenSequence = new TweenSequence(SceneMain.Instance.TransformPanelPopupMessage, OnCompleteTweenSequence);
				tweenSequence.Add(1f, new GoTweenConfig().localPosition(new Vector3(0, 0, SceneMain.Instance.TransformPanelPopupMessage.localPosition.z)).setEaseType(GoEaseType.BackOut));
                if(popupMessageItem.WaitUntilNextMessage)
                {
                    // A zero-length WAIT item holds the panel in place until ThreadCompleteTween
                    // completes it.
                    TweenItem tweenItemWait = new TweenItem(0);
                    tweenItemWait.tweenItemType = TweenItem.TWEENITEM_TYPE.WAIT;
                    tweenSequence.AddCustom(tweenItemWait);
                }
                else
                {
                    // Tweening to the position it already holds, with a 2.9 second delay plus 0.1
                    // seconds, keeps the message visible for about 3 seconds.
                    tweenSequence.Add(0.1f, new GoTweenConfig().localPosition(positionVisible).setDelay(2.9f));
                }
				tweenSequence.Add(1f, new GoTweenConfig().localPosition(positionHidden).setEaseType(GoEaseType.BackOut));
				tweenSequence.Play();

				if(popupMessageItem.TheGoal != null)
				{
					// The goal's stars are granted as its message starts showing, not when it
					// finishes.
					SceneMain.Instance.TheStarsBehaviour.AddStars(popupMessageItem.TheGoal.StarReward);
				}
			}
            else if(ListQueuedMessages.Count > 1)
            {
                // A waiting message is only cut short when something else is queued behind it.
                CheckWaitNextMessage();
            }

			if(rotateIcon && TransformIcon != null)
			{
				TransformIcon.Rotate(-Vector3.forward * 360f * Time.deltaTime);
			}
		}
	}

    private void CheckWaitNextMessage()
    {
        if(!didResetWaitNextMessage && tweenSequence != null && tweenSequence.currentTweenItem != null && tweenSequence.currentTweenItem.tweenItemType == TweenItem.TWEENITEM_TYPE.WAIT)
        {
            didResetWaitNextMessage = true;
            StartCoroutine(ThreadCompleteTween());
        }
    }

	private void OnCompleteTweenSequence()
	{
		// Index 0 is the item whose sequence just finished.
		ListQueuedMessages.RemoveAt(0);
		tweenSequence = null;
        didResetWaitNextMessage = false;

		if(ListQueuedMessages.Count == 0)
		{
			SceneMain.Instance.TransformPanelPopupMessage.gameObject.SetActive(false);
			SceneMain.Instance.TheStarsBehaviour.CheckLeaderboards();
		}
	}
}

public class PopupMessageItem
{
	public string Message;
	public string Icon;
	public bool RotateIcon;
    public bool WaitUntilNextMessage;
	public Goal TheGoal;
	
    public PopupMessageItem(string theMessage, string theIcon, bool theRotateIcon, bool theWaitUntilNextMessage, Goal theGoal)
	{
		Message = theMessage;
		Icon = theIcon;
		RotateIcon = theRotateIcon;
        WaitUntilNextMessage = theWaitUntilNextMessage;
		TheGoal = theGoal;
	}
}
