/*
 * Base component that caches its Transform on first access and offers empty virtual pause and
 * unpause hooks for subclasses.
 */
using UnityEngine;

public class NorvitiaMonoBehaviour : MonoBehaviour
{
	private Transform _trans;

	public Transform trans
	{
		get
		{
			if (_trans == null)
			{
				_trans = transform;
				return _trans;
			}
			else
			{
				return _trans;
			}
		}
	}

	// These methods should be overridden
	public virtual void OnGamePaused()
	{
	}

	public virtual void OnGameUnpaused()
	{
	}
}
