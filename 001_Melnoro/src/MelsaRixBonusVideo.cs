/*
 * Runs a full-screen bonus video overlay as one shared GUI layer that draws everything in OnGUI: a
 * background, a video frame, play/pause and exit buttons, and previous/next arrows when it is
 * opened from the main menu gallery. Show loads a clip and subscribes Play to the player's
 * first-frame event. Play mutes the video track and the music and SFX multipliers, then plays a
 * separate speech AudioSource whose clip is named after the video. Stop clears playback state and
 * restores music and SFX only when asked to, as Dismiss does. Dismiss also re-enables cameras and
 * fires the pending action.
 */
using UnityEngine;
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Ui;
using Melnoro.Ui.Rue;

public class MelsaRixBonusVideo : MonoBehaviour, IBonusVideo {
	/// <summary>
	/// The first call builds the GUI layer, a 2D speech source (spatialBlend 0) and a movie plane
	/// that survives scene loads; its MediaPlayerCtrl is the player. Later calls return the same
	/// instance.
	/// </summary>
	public static MelsaRixBonusVideo Create() {
		if ( melsaRixBonusVideo == null ) {
			melsaRixBonusVideo = PosGuiLayers.CreateGUILayer<MelsaRixBonusVideo>(  "Rue Bonus Video" );
			melsaRixBonusVideo.speechSource = melsaRixBonusVideo.gameObject.AddComponent<AudioSource>();
			melsaRixBonusVideo.speechSource.minDistance = 400f;
			melsaRixBonusVideo.speechSource.spatialBlend = 0f;
			melsaRixBonusVideo.speechSource.playOnAwake = false;

			GameObject moviePlaneGO = Instantiate(Resources.Load("Prefabs/SceneElements/BonusMoviePlane")) as GameObject; 
			DontDestroyOnLoad(moviePlaneGO);
			
			melsaRixBonusVideo.movieTexture = moviePlaneGO.GetComponent<MediaPlayerCtrl>();
		}
		return( melsaRixBonusVideo );
	}

	/// <summary>
	/// Every layout size in OnGUI is one of these textures' pixel sizes times the scale factor.
	/// </summary>
	public void Start() {
		interfaceFont = new UniversalFont( "Fonts/SubtitleFont" );
		videoBox = Resources.Load( "Interfaces/BonusVideo/VideoBox", typeof(Texture2D) ) as Texture2D;
		pause = Resources.Load( "Interfaces/BonusVideo/Pause", typeof(Texture2D) ) as Texture2D;
		play = Resources.Load( "Interfaces/BonusVideo/Play", typeof(Texture2D) ) as Texture2D;
		exit = Resources.Load( "Interfaces/BonusVideo/Exit", typeof(Texture2D) ) as Texture2D;
		background = Resources.Load ( "Interfaces/BonusVideo/Background", typeof(Texture2D) ) as Texture2D;
		logo = Resources.Load ("Interfaces/BonusContent/GUI/cognition_directorsCut_header", typeof(Texture2D)) as Texture2D;
		leftArrow = Resources.Load( "Interfaces/BonusContent/GUI/button_arrow_back", typeof(Texture2D) ) as Texture2D;
		rightArrow = Resources.Load( "Interfaces/BonusContent/GUI/button_arrow_forward", typeof(Texture2D) ) as Texture2D;
	}
	
	public void OnGUI() {
		GUI.depth = -5;
		// Hover is released at the start of every GUI pass and claimed again further down only
		// while the overlay is visible and drawn.
		cursorManager = LogicManager.InterfaceManager.CursorManager;
		cursorManager.NotifyHoverGUIExited( gameObject );

		if (!visible)
		  return;

		// Dismissing here also triggers any pending action.
		if (PosGuiLayers.IsGUIOff) {
			Dismiss();
			return;
		}

		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background);
		GUI.DrawTexture(new Rect(Screen.width/6, logo.height/2, logo.width, logo.height), logo);
		
		//*** System setup
		cursorManager.NotifyHoverGUIEntered( gameObject );
		scaleFactor = PosUiFitter.GetScaleFactor();
		Rect uiRect = PosUiFitter.GetGUIRect();
		mousePos = Event.current.mousePosition;
		isMouseDown = PosGuiLayers.IsLeftMouseDown( true );
		isMouseUp = PosGuiLayers.IsLeftMouseUp( true );
		
		//*** Movie box
		float movieBoxWidth = videoBox.width*scaleFactor;
		float movieBoxHeight = videoBox.height*scaleFactor;
		Rect movieBoxRect = new Rect( uiRect.center.x-movieBoxWidth/2f, uiRect.center.y-movieBoxHeight/2f, movieBoxWidth, movieBoxHeight );
		GUI.DrawTexture( movieBoxRect, videoBox );
		
		// The video is inset 12 scaled units inside the box, and its height is fixed at 750 scaled
		// units rather than taken from the box; at scaleFactor 0.5 that gives an inset of 6 and a
		// height of 375.
		Rect videoRect = new Rect( movieBoxRect.x+12f*scaleFactor, movieBoxRect.y+12f*scaleFactor, movieBoxWidth-24f*scaleFactor, +750*scaleFactor);
		
		//Draw video texture only when event is repaint
		if ( Event.current.type.Equals(EventType.Repaint) )
		{
			// The texture is null until the first frame is ready, so nothing is drawn before then.
			Texture2D videoTexture = movieTexture.GetVideoTexture();
			if( videoTexture != null )
			{
				GUI.DrawTexture( videoRect, videoTexture);
			}
		}

		//*** Play/Pause button
		float buttonY = movieBoxRect.yMax-70f*scaleFactor;
		float playPauseWidth = pause.width*scaleFactor;
		float playPauseHeight = pause.height*scaleFactor;
		Rect playPauseRect = new Rect( movieBoxRect.x + 760f*scaleFactor, buttonY-playPauseHeight/2f, playPauseWidth, playPauseHeight );
		// The pause icon needs both the flag and the player state; after VideoDone clears the
		// flag, the play icon shows.
		if( playingVideo && movieTexture.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING )
		{
			GUI.DrawTexture( playPauseRect, pause );
		}
		else
		{
			GUI.DrawTexture( playPauseRect, play );
		}
		// While the flag is set, a click toggles pause and resume; after the video ends, it
		// reloads the current file, which auto-plays and calls Play again.
		if( InterpretButton( playPauseRect ) )
		{
			if( playingVideo )
			{
				Pause();
			}
			else
			{
				Reload ();
			}
		}

		// The arrows and the exit button are drawn at 1.5 times their art size, laid out right to
		// left: exit sits 10 scaled units in from the box's right edge, the right arrow 40 units
		// left of exit, and the left arrow 20 units left of that.
		float arrowWidth = rightArrow.width*scaleFactor*1.5f;
		float arrowHeight = rightArrow.height*scaleFactor*1.5f;
		
		//*** Exit button
		float closeWidth = exit.width*scaleFactor*1.5f;
		float closeHeight = exit.height*scaleFactor*1.5f;
		Rect exitRect = new Rect( movieBoxRect.xMax-10*scaleFactor-closeWidth, buttonY-closeHeight/2f, closeWidth, closeHeight );

		rightArrowRect = new Rect( exitRect.x-40f*scaleFactor-arrowWidth, buttonY-arrowHeight/2f, arrowWidth, arrowHeight );
		leftArrowRect = new Rect( rightArrowRect.x-20f*scaleFactor-arrowWidth, buttonY-arrowHeight/2f, arrowWidth, arrowHeight );
		// The arrows appear only on gallery tab 1 with slots present; the right arrow is hidden at
		// the last index and the left arrow at index 0.
		if (calledFromMainMenu && MelsaRixMainMenu.videoSlots.Count > 0 && MelsaRixMainMenu.currentScreen == MelsaRixMainMenu.MenuScreen.GALLERY && MelsaRixMainMenu.tab == 1){
			if(MelsaRixMainMenu.currentVideoNum < MelsaRixMainMenu.videoSlots.Count -1)
				GUI.DrawTexture(rightArrowRect, rightArrow);
			if(MelsaRixMainMenu.currentVideoNum > 0)
				GUI.DrawTexture(leftArrowRect, leftArrow);	
		}
		GUI.DrawTexture( exitRect, exit );

		//Right/left arrow click functionality
		Event e = Event.current;

		if (calledFromMainMenu) {
			if (MelsaRixMainMenu.videoSlots.Count > 0 && MelsaRixMainMenu.currentScreen == MelsaRixMainMenu.MenuScreen.GALLERY && MelsaRixMainMenu.tab == 1){
				if(MelsaRixMainMenu.currentVideoNum < MelsaRixMainMenu.videoSlots.Count -1)
				{
					// Multiplying by 1 leaves the rectangle unchanged.
					Rect arrowMouseRect = new Rect(rightArrowRect.x*1f, rightArrowRect.y*1f, rightArrowRect.width*1f, rightArrowRect.height*1f);
					if (arrowMouseRect.Contains(e.mousePosition))
					{
						cursorManager.EnableHoverGUIFlag( gameObject );
						if ( PosGuiLayers.IsLeftMouseUp( true ) )
						{
							// The index moves before the lookup, and stripping "Thumb_" from the
							// slot name gives the video name, so "Thumb_Intro" becomes "Intro".
							MelsaRixMainMenu.currentVideoNum++;
							string nextVideoName = MelsaRixMainMenu.videoSlots[MelsaRixMainMenu.currentVideoNum].name.Replace("Thumb_",string.Empty);
							Show(nextVideoName, null, true);
							e.Use();
						}		
					}
				}
				if(MelsaRixMainMenu.currentVideoNum > 0)
				{
					Rect leftArrowMouseRect = new Rect(leftArrowRect.x*1f, leftArrowRect.y*1f, leftArrowRect.width*1f, leftArrowRect.height*1f);
					if (leftArrowMouseRect.Contains(e.mousePosition))
					{
						cursorManager.EnableHoverGUIFlag( gameObject );
						if ( PosGuiLayers.IsLeftMouseUp( true ) )
						{
							MelsaRixMainMenu.currentVideoNum--;
							string prevVideoName = MelsaRixMainMenu.videoSlots[MelsaRixMainMenu.currentVideoNum].name.Replace("Thumb_",string.Empty);
							Show(prevVideoName, null, true);
							e.Use();
						}	
					}
				}
				// Any other release on the gallery tab is consumed, so it does not reach the menu
				// beneath.
				if( PosGuiLayers.IsLeftMouseUp( true ) )
				{
					e.Use();
				}
			}
			else
			{
				// Once the menu leaves the gallery video tab, the overlay closes itself.
				Dismiss();
				if ( PosGuiLayers.IsLeftMouseUp( true ) )
				{
					e.Use();
				}
			}
		}

		if( InterpretButton( exitRect ) )
		{
			Dismiss();
		}

		//*** Title
		DisplayLabel( movieBoxRect.x+25*scaleFactor, movieBoxRect.y+800*scaleFactor, videoName, Color.black, 14, true, 680*scaleFactor );

		//*** Absorb clicks
		isMouseDown = PosGuiLayers.IsLeftMouseDown( true );
		isMouseUp = PosGuiLayers.IsLeftMouseUp( true );
		// Both branches consume presses and releases, so while the overlay is visible, no click
		// passes through to layers underneath.
		if( movieBoxRect.Contains( mousePos ) )
		{
			if( isMouseUp || isMouseDown )
				Event.current.Use();
		}
		else
		{
			if( isMouseUp || isMouseDown )
				Event.current.Use();
		}
	}

	/// <summary>
	/// Uses the mouse position and release state captured at the start of the pass; it fires on
	/// release only and consumes that event.
	/// </summary>
	private bool InterpretButton( Rect buttonRect ) {
		bool triggered = false;
		if( buttonRect.Contains( mousePos ) )
		{
			cursorManager.EnableHoverGUIFlag( gameObject );
			if( isMouseUp )
			{
				triggered = true;
				Event.current.Use();
			}
		}
		return( triggered );
	}
	
	/// <summary>
	/// Cameras are disabled only on the hidden-to-visible change, so arrow navigation calling Show
	/// again does not repeat it. Stop(false) keeps music muted between videos, and the file
	/// extension follows MP4Ready.
	/// </summary>
	public void Show( string videoName, IAction action, bool calledFromMainMenu ) {
		if ( !visible ) {
			PosGuiLayers.DisableCameras();
			visible = true;
		}
		this.videoName = videoName;
		this.action = action;
		this.calledFromMainMenu = calledFromMainMenu;
		Stop( false );
		movieTexture.m_bAutoPlay = true;
		// Play removes this handler when it runs, so each load triggers it once.
		movieTexture.OnVideoFirstFrameReady += Play;
		movieTexture.Load( videoName + ( PosGuiLayers.MP4Ready ? ".mp4" : ".ogv" ) );
	}

	/// <summary>
	/// VideoError is also routed to Play, so a failed load still sets playback state and starts the
	/// speech.
	/// </summary>
	public void Reload() {
		movieTexture.m_bAutoPlay = true;
		movieTexture.OnVideoFirstFrameReady += Play;
		movieTexture.OnVideoError += VideoError;
		movieTexture.Load( movieTexture.m_strFileName );
	}

	public void Dismiss() {
		Stop( true );
		if ( visible ) {
			visible = false;
			PosGuiLayers.EnableCameras();
		}
		// The field is cleared before Trigger, so a nested Dismiss cannot run the same action
		// twice.
		if( action != null) {
			IAction tempAction = action;
			action = null;
			tempAction.Trigger();
		}
	}

	/// <summary>
	/// Looks up the key "GUI_BonusVideo_" plus the text, falling back to the text itself. The width
	/// is wordWrapWidth when wrapping, otherwise the content's natural maximum width; the height is
	/// computed from the style at that width.
	/// </summary>
	private Rect DisplayLabel( float x, float y, string text, Color color, float fontSize,
	                          bool wordWrap = false, float wordWrapWidth = 0f ) {
		translatedText = PosTranslator.GetValue("GUI_BonusVideo_" + text, text) ;
		GUIContent content = new GUIContent( translatedText );
		GUIStyle style = new GUIStyle();
		
		interfaceFont.ForSize( style, Mathf.CeilToInt( fontSize*scaleFactor ) );
		style.alignment = TextAnchor.UpperLeft;
		style.normal.textColor = color;
		style.wordWrap = wordWrap;
		
		float minWidth = 0f;
		float maxWidth = 0f;
		
		if (wordWrap)
			maxWidth = wordWrapWidth;
		else
			style.CalcMinMaxWidth(content, out minWidth, out maxWidth);
		
		float height = style.CalcHeight( content, maxWidth );
		
		Rect labelRect = new Rect( x, y, maxWidth, height );
		GUI.Label( labelRect, content, style );
		
		return( labelRect );
	}

	void VideoError( MediaPlayerCtrl.MEDIAPLAYER_ERROR errorCode, MediaPlayerCtrl.MEDIAPLAYER_ERROR errorCodeExtra ) {
		Play();
	}
	
	/// <summary>
	/// The video track stays silent and the audio comes from speechSource, loaded from
	/// "Audio/Speech/BonusVideo/" plus the video name. The playingVideo guard keeps a second call
	/// from subscribing OnEnd again or restarting speech.
	/// </summary>
	public void Play() {
		movieTexture.OnVideoFirstFrameReady -= Play;
		movieTexture.OnVideoError -= VideoError;
		movieTexture.m_bAutoPlay = false;
		movieTexture.SetVolume( 0f );
		if( !playingVideo ) {
			if( speechSource.clip == null ) {
				speechSource.clip = Resources.Load("Audio/Speech/BonusVideo/" + videoName, typeof(AudioClip)) as AudioClip;
			}
			PosGuiLayers.MusicMultiplier2 = 0f;
			PosGuiLayers.SFXMultiplier2 = 0f;
			PosPrefsManager.UpdateAudioVolumes();
			playingVideo = true;
			movieTexture.OnEnd += VideoDone;
			speechSource.volume = PosPrefsManager.GetAudioMaster();
			speechSource.Play();
		}
	}

	/// <summary>
	/// Only the flag is cleared here; the speech source is left playing.
	/// </summary>
	public void VideoDone() {
		movieTexture.OnEnd -= VideoDone;
		playingVideo = false;
	}
	
	/// <summary>
	/// Pauses or resumes the speech together with the video, based on the player's current state.
	/// </summary>
	public void Pause() {
		if( movieTexture.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING ) {
			movieTexture.Pause();
			if( speechSource != null ) {
				speechSource.Pause();
			}
		}
		else if( movieTexture.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED ) {
			movieTexture.Play();
			if( speechSource != null ) {
				speechSource.Play();
			}
		}
	}
	
	/// <summary>
	/// A paused player is first resumed through Pause. Clearing the clip makes the next Play load
	/// the clip for the current video name. The player is stopped only when its seek position is
	/// nonzero and it is playing or paused.
	/// </summary>
	public void Stop( bool restoreSound ) {
		if( movieTexture.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED ) {
			Pause();
		}

		playingVideo = false;
		speechSource.clip = null;
		if( movieTexture.GetSeekPosition() != 0 ) {
			if( movieTexture.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING || movieTexture.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED ) {
				movieTexture.Stop();
			}
		}
		if( restoreSound ) {
			PosGuiLayers.MusicMultiplier2 = 1f;
			PosGuiLayers.SFXMultiplier2 = 1f;
			PosPrefsManager.UpdateAudioVolumes();
		}
	}

	/// <summary>
	/// Holds the most recent label translation from DisplayLabel.
	/// </summary>
	public static string translatedText = string.Empty;
	/// <summary>
	/// The single instance returned by Create.
	/// </summary>
	private static MelsaRixBonusVideo melsaRixBonusVideo;
	private bool visible;
	private float scaleFactor;
	private ICursorManager cursorManager;
	private Vector3 mousePos;
	private bool isMouseDown;
	private bool isMouseUp;
	private UniversalFont interfaceFont;
	//Movie rect
	private Texture2D videoBox;
	//Buttons
	private Texture2D pause;
	private Texture2D play;
	private Texture2D exit;
	//Background
	private Texture2D background;
	//Logo
	private Texture2D logo;
	//Arrows
	private Texture2D leftArrow;
	private Texture2D rightArrow;
	private Rect rightArrowRect;
	private Rect leftArrowRect;
	//Data
	private string videoName;
	private IAction action;
	private bool calledFromMainMenu;
	private AudioSource speechSource;
	private MediaPlayerCtrl movieTexture;
	private bool playingVideo;
}
