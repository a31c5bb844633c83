/*
 * Plays a cutscene video and reports its end once, through the callback set by SetOnFinish. Awake
 * finds the skip button and the child VideoPlayer, hides the button, wires its click and then,
 * through Start, the player's error, prepare and seek events. Once preparation completes, the
 * video plays at the music volume. Update, which GameSceneLoading calls each frame, shows the skip
 * button only while enough frames remain and ends playback near the last frame. Skip, error, seek
 * and the last-frames check all end through OnFinishOP.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;

public class CGPlayer : JDBehaviour
{
	[CanBeNull]
	private Button _btnSkip;

	[NotNull]
	private VideoPlayer _videoPlayer;

	[CanBeNull]
	private Action _onFinish;

	private bool _canSkip;

	private bool _hasFinished;

	private bool _hasPreparted;

	public override void Awake()
	{
		this._btnSkip = UguiExtension.Find<Button>(this.transform, "Canvas/Button", true);
		this._videoPlayer = base.transform.GetComponentInChildren<VideoPlayer>();
		this._btnSkip.gameObject.SetActive(false);
		this.InitEvent();
		this.Start();
	}

	private void InitEvent()
	{
		this._btnSkip.onClick.AddListener(new UnityAction(this.OnFinishOP));
	}

	public void SetOnFinish(Action callback)
	{
		this._onFinish = callback;
	}

	/// <summary>
	/// _hasFinished guards this, so the callback runs at most once even when several end paths
	/// fire, and the callback is cleared after it runs.
	/// </summary>
	private void OnFinishOP()
	{
		if (this._hasFinished)
		{
			return;
		}
		this._hasFinished = true;
		this.SetEnableSkip(false);
		if (this._onFinish != null)
		{
			this._onFinish();
			this._onFinish = null;
		}
	}

	private void Start()
	{
		this._videoPlayer.errorReceived += new VideoPlayer.ErrorEventHandler(this.ErrorReceived);
		this._videoPlayer.prepareCompleted += new VideoPlayer.EventHandler(this.PrepareCompleted);
		this._videoPlayer.seekCompleted += new VideoPlayer.EventHandler(this.OnFinishPlay);
	}

	private void ErrorReceived(VideoPlayer source, string message)
	{
		this.OnFinishOP();
	}

	private void PrepareCompleted(VideoPlayer source)
	{
		this._hasPreparted = true;
		this._videoPlayer.SetDirectAudioVolume(1, AudioManager.Instace.BgmVolume);
		this._videoPlayer.Play();
	}

	private void OnFinishPlay(VideoPlayer source)
	{
		this.OnFinishOP();
	}

	public new void Update()
	{
		if (this._hasFinished)
		{
			return;
		}
		if (!this._hasPreparted)
		{
			return;
		}
		if (this._videoPlayer == null)
		{
			return;
		}
		// Example with 1000 frames: at frame 940, 60 remain and the skip button shows; at frame
		// 960, 40 remain and it hides; from frame 990 on, playback counts as finished.
		long frameCount = (long)this._videoPlayer.frameCount;
		long frame = this._videoPlayer.frame;
		long num = frameCount - frame;
		if (!this._canSkip && num >= 50L)
		{
			this.SetEnableSkip(true);
		}
		if (this._canSkip && num < 50L)
		{
			this.SetEnableSkip(false);
		}
		if (frame >= frameCount - 10L)
		{
			this.OnFinishOP();
		}
	}

	private void SetEnableSkip(bool canSkip)
	{
		this._canSkip = canSkip;
		this._btnSkip.gameObject.SetActive(canSkip);
	}
}
