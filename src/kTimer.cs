/*
 * Frame-driven timer that runs a list of phase lengths in order. Start stores the lengths, and
 * each Update, only while Active, adds Time.deltaTime and moves to the next phase once the current
 * length is reached, becoming Finished after the last one. Callers read progress with
 * GetPercentage and use IsFirstTimeInPhase to act once on entering a phase.
 */
using System;
using UnityEngine;

public class kTimer
{
	const int MAX_PHASES = 50;
	
	public enum State
    {
        Inactive=0,			
        Active=1,		
        Finished=2,
		Paused=3
    }

	private float[] phases;
	private bool[] firstTimeInPhases;
	
    private int totalPhases = 0;
    private float elapsedTime = 0f;

    public kTimer.State state
    {
        get;
        private set;
    }

    public int currentPhase
    {
        get;
        private set;
    }

    public void Start(params float[] seconds)
    {
		// A null or empty call changes nothing, so any earlier timer is left as it was.
		if (seconds != null && seconds.Length > 0)
		{
			// At most MAX_PHASES (50) phase lengths fit in these arrays.
			phases = new float[MAX_PHASES];
			firstTimeInPhases = new bool[MAX_PHASES];
			
            totalPhases = 0;
			for (int i = 0; i < seconds.Length; i++)
			{
				AddPhase(seconds[i]);
			}

            state = State.Active;
            currentPhase = 0;
            elapsedTime = 0f;
			
			ResetFirstTimeInPhases();
        }
    }

    public void Restart()
    {
        state = State.Active;
        currentPhase = 0;
        elapsedTime = 0f;
			
		ResetFirstTimeInPhases();
    }

    public void End()
    {
        // End sets Inactive rather than Finished, so IsFinished stays false and Update stops
        // advancing.
        currentPhase = totalPhases;
        state = State.Inactive;
    }

    public void Pause()
    {
        if (state == State.Active)
        {
			state = State.Paused;
        }
    }

    public void UnPause()
    {
		if (state == State.Paused)
		{
			state = State.Active;
		}
    }

    private void AddPhase(float theLength)
    {
		phases[totalPhases] = theLength;
		firstTimeInPhases[totalPhases] = false;
		
        totalPhases++;
    }
	
	private void ResetFirstTimeInPhases()
	{
		if (firstTimeInPhases != null)
		{
			firstTimeInPhases = new bool[MAX_PHASES];
		}
	}

	/// <summary>
	/// Returns true once per phase until Start or Restart resets the flags; any index past the last
	/// phase always returns false.
	/// </summary>
	public bool IsFirstTimeInPhase(int thePhase)
	{
		if (thePhase >= totalPhases)
		{
			return false;
		}

		if (!firstTimeInPhases[thePhase])
		{
			firstTimeInPhases[thePhase] = true;
			return true;
		}
		
		return false;
	}

    public float GetElapsedTime()
    {
        return elapsedTime;
    }
	
	public float GetCurrentPhaseLength()
	{
		return phases[currentPhase];
	}

    public float GetPercentage()
    {
        // After the last phase, currentPhase equals totalPhases and elapsedTime is 0; with fewer
        // than MAX_PHASES phases that slot holds 0, so 0/0 gives NaN and the result is 1. A
        // zero-length phase likewise yields 1.
        float p = elapsedTime / phases[currentPhase];
		
		if (Single.IsInfinity(p) || Single.IsNaN(p))
        {
            p = 1f;
        }

        return p;
    }

    public float GetPercentageInv()
    {
        float p = 1 - GetPercentage();
		
		if (Single.IsInfinity(p) || Single.IsNaN(p))
        {
            p = 0;
        }

        return p;
    }

    private void NextPhase()
    {
        currentPhase++;
        elapsedTime = 0f;

		if (totalPhases <= currentPhase)
		{
			state = State.Finished;
		}
    }

    public void Update()
    {
        if (state == State.Active)
        {				
			elapsedTime += Time.deltaTime;
			
            // At most one phase advances per frame and leftover time is dropped: with phases {1,
            // 2} and 0.4 s frames, elapsed goes 0.4, 0.8, 1.2, and phase 1 then starts from 0, not
            // 0.2.
            if (elapsedTime >= phases[currentPhase])
            {
                NextPhase();
            }			
		}
    }
	
	public bool IsFinished()
    {
        return (state == State.Finished);
    }
}
