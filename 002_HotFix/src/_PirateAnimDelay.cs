/*
 * Starts a pirate ship's animator after a random delay between 0 and 0.5 seconds, chosen once per
 * Init. Init leaves the animator disabled. PlayAnimator restarts the timer, whose callback enables
 * the animator. StopAnimator stops the timer and disables the animator.
 */
using System;
using UnityEngine;

public class _PirateAnimDelay
{
	private Transform _transform;
	private GameObject _ship;

	private float delay;

	private Animator _animator;
	private ZensaDexObjectTimer _timer;

	public void Init(Transform transform)
	{
		this._transform = transform;
		// The ship is taken to be the first child of the given transform; the animator is searched
		// for below it, and the timer is created on it.
		this._ship = this._transform.GetChild(0).gameObject;
		this.delay = UnityEngine.Random.Range(0f, 0.5f);
		this._animator = this._ship.GetComponentInChildren<Animator>();
		this._timer = ZensaDexObjectTimer.Create(this._ship, this.delay);
		this._timer.Callback += this.OnTimer;
		this._timer.Count = 1;
		this.StopAnimator();
	}

	public void PlayAnimator()
	{
		this._timer.Restart();
	}

	private void OnTimer()
	{
		if (this._animator != null)
		{
			this._animator.enabled = true;
		}
	}

	public void StopAnimator()
	{
		this._timer.Stop();
		if (this._animator != null)
		{
			this._animator.enabled = false;
		}
	}
}
