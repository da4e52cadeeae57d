// Stand-in for MediaPlayerCtrl, the Easy Movie Texture video player component (global namespace).
// It decodes nothing: a loaded file goes through the player's states as a clip of
// m_fStandInLength seconds (NOT_READY, READY, first frame ready, PLAYING, END), showing a blank
// texture, and raises the same callbacks.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_STATE
	{
		NOT_READY = 0,
		READY = 1,
		END = 2,
		PLAYING = 3,
		PAUSED = 4,
		STOPPED = 5,
	}

	public enum MEDIAPLAYER_ERROR
	{
	}

	public delegate void VideoEnd();
	public delegate void VideoError(MEDIAPLAYER_ERROR errorCode, MEDIAPLAYER_ERROR errorCodeExtra);
	public delegate void VideoFirstFrameReady();

	public VideoEnd OnEnd;
	public VideoError OnVideoError;
	public VideoFirstFrameReady OnVideoFirstFrameReady;

	/// <summary>
	/// The file last loaded.
	/// </summary>
	public string m_strFileName;

	/// <summary>
	/// Start playing as soon as the file is ready.
	/// </summary>
	public bool m_bAutoPlay = true;

	/// <summary>
	/// How long every clip lasts here, in seconds.
	/// </summary>
	private const float m_fStandInLength = 5f;

	private MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
	private bool opening;
	private bool firstFrameShown;
	private float position;
	private Texture2D videoTexture;

	/// <summary>
	/// Opens a file; it is ready on the next frame.
	/// </summary>
	public void Load(string strFileName)
	{
		m_strFileName = strFileName;
		opening = true;
		state = MEDIAPLAYER_STATE.NOT_READY;
		firstFrameShown = false;
		position = 0f;
	}

	public void Play()
	{
		state = MEDIAPLAYER_STATE.PLAYING;
	}

	public void Pause()
	{
		if (state == MEDIAPLAYER_STATE.PLAYING)
		{
			state = MEDIAPLAYER_STATE.PAUSED;
		}
	}

	public void Stop()
	{
		state = MEDIAPLAYER_STATE.STOPPED;
		position = 0f;
	}

	/// <summary>
	/// There is no sound here.
	/// </summary>
	public void SetVolume(float fVolume)
	{
	}

	/// <summary>
	/// The play position in milliseconds.
	/// </summary>
	public int GetSeekPosition()
	{
		return (int)(position * 1000f);
	}

	public MEDIAPLAYER_STATE GetCurrentState()
	{
		return state;
	}

	/// <summary>
	/// The frame texture: null until the first frame is ready.
	/// </summary>
	public Texture2D GetVideoTexture()
	{
		return firstFrameShown ? videoTexture : null;
	}

	/// <summary>
	/// NOT_READY turns READY (and PLAYING with m_bAutoPlay). While playing, the first frame is
	/// announced once, and at the end of the clip the state turns END.
	/// </summary>
	private void Update()
	{
		if (opening)
		{
			opening = false;
			state = MEDIAPLAYER_STATE.READY;
			if (m_bAutoPlay)
			{
				Play();
			}
		}

		if (state != MEDIAPLAYER_STATE.PLAYING)
		{
			return;
		}

		if (!firstFrameShown)
		{
			if (videoTexture == null)
			{
				videoTexture = new Texture2D(16, 9);
				videoTexture.name = "MediaPlayerCtrl frame";
			}
			firstFrameShown = true;
			if (OnVideoFirstFrameReady != null)
			{
				OnVideoFirstFrameReady();
			}
			return;
		}

		position += Time.unscaledDeltaTime;
		if (position >= m_fStandInLength)
		{
			position = m_fStandInLength;
			state = MEDIAPLAYER_STATE.END;
			if (OnEnd != null)
			{
				OnEnd();
			}
		}
	}
}
