/*
 * Runs TweenItems on one target one after another. Play starts the item at index. A NORMAL item's
 * Go tween calls TweenComplete when it ends, while position items are applied at once and call
 * TweenComplete directly, so a run of them advances recursively inside one Play call.
 * TweenComplete moves index on and calls Play again. Past the last item, Complete destroys the
 * current tween, resets index to 0 and invokes onComplete.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TweenSequence
{
	public object target;
	public Action onComplete;
	public bool isComplete;

	public List<TweenItem> listTweenItems = new List<TweenItem>();
	public TweenItem currentTweenItem;
	public GoTween currentTween;

	public int index = 0;

	public TweenSequence(object theTarget, Action onCompleteHandler)
	{
		target = theTarget;
		onComplete = onCompleteHandler;
	}

	public void Add(float duration, GoTweenConfig tweenConfig)
	{
		listTweenItems.Add(new TweenItem(duration, tweenConfig));
	}

	public void AddCustom(TweenItem ti)
	{
		listTweenItems.Add(ti);
	}

	public void Destroy()
	{
		if (currentTween != null)
		{
			currentTween.destroy();
			currentTween = null;
		}

		isComplete = true;
	}

	public void Complete()
	{
		Destroy();

		index = 0;

		if (onComplete != null) onComplete();
	}

	public void Play()
	{
		if (index < listTweenItems.Count)
		{
			currentTweenItem = listTweenItems[index];

			switch (currentTweenItem.tweenItemType)
			{
				case TweenItem.TWEENITEM_TYPE.NORMAL:
					currentTween = Go.to(target, currentTweenItem.duration, currentTweenItem.tweenConfig.onComplete(TweenComplete));
					break;

				case TweenItem.TWEENITEM_TYPE.POSITION:
					Transform transformPosition = target as Transform;
					if (transformPosition != null) transformPosition.position = currentTweenItem.positionTarget;
					TweenComplete();
					break;

				case TweenItem.TWEENITEM_TYPE.LOCALPOSITION:
					Transform transformLocalPosition = target as Transform;
					if (transformLocalPosition != null) transformLocalPosition.localPosition = currentTweenItem.positionTarget;
					TweenComplete();
					break;

				case TweenItem.TWEENITEM_TYPE.WAIT:
					// A WAIT item starts nothing and never advances by itself; the sequence stays
					// here until something calls TweenComplete.
					break;
			}
		}
		else
		{
			Complete();
		}
	}

	public void TweenComplete(AbstractGoTween at = null)
	{
		GoTween gt = at as GoTween;
		if (gt != null)
		{
			if (gt.state != GoTweenState.Destroyed)
			{
				gt.destroy();
			}
		}

		index++;

		Play();
	}
}
