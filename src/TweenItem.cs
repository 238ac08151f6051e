/*
 * One step for TweenSequence; tweenConfig is read only by NORMAL items, where it must not be null,
 * and positionTarget only by the two position types.
 */
using UnityEngine;

public class TweenItem
{
	public enum TWEENITEM_TYPE
	{
		NORMAL = 1,
		POSITION = 2,
		LOCALPOSITION = 3,
		WAIT = 4
	}

	public TWEENITEM_TYPE tweenItemType = TWEENITEM_TYPE.NORMAL;

	public Vector3 positionTarget = Vector3.zero;

	public float duration;
	public GoTweenConfig tweenConfig;

	public TweenItem(float theDuration, GoTweenConfig theTweenConfig = null)
	{
		duration = theDuration;
		tweenConfig = theTweenConfig;
	}
}
