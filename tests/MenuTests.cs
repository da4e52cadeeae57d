/*
 * Drives the game's own start and menus through queued mouse and key input, then checks what
 * TextScreen records as drawn, along with prefs, audio source volumes and the debug log. StartGame
 * registers a scene that builds the first scene plus a music and a voice source, loads it, and
 * runs frames until the start menu is up. Most tests begin there; StartNewGame goes on into the
 * level. The Click, Press and Hold helpers each run two frames after their input, so each
 * assertion sees the frame that reacted to it.
 */
using System.IO;
using System.Linq;
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Ui;
using Melnoro.Ui.Rue;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// <summary>
/// The main menu (start and pause), its settings, translations, achievements, the menu bar,
/// caption, screen fader and the bonus screens, driven through the game's own start.
/// </summary>
public class MenuTests : GameRun
{
	/// <summary>
	/// The name the test scene is registered and loaded under; FirstScene.Build fills it.
	/// </summary>
	const string SceneName = "MenuTests";

	/// <summary>
	/// The first scene as the start builds it, with the scene's music ("MainTrack") and a voice
	/// source; then the start chain runs and shows the start menu.
	/// </summary>
	static void StartGame()
	{
		// The builder runs when the scene loads. The music object must be named "MainTrack" and
		// the voice object "Voice", because Volume finds them by those names.
		Engine.RegisterScene(SceneName, () =>
		{
			FirstScene.Build();
			var music = new GameObject("MainTrack");
			music.AddComponent<AudioSource>();
			music.AddComponent<MusicVolumeSetter>();
			var voice = new GameObject("Voice");
			voice.AddComponent<AudioSource>();
			voice.AddComponent<VoicesVolumeSetter>();
		});
		// Thirty frames let the start chain run until the start menu is drawn, since the tests
		// click its items right after this returns.
		Engine.LoadFirstScene(SceneName);
		Frames(30);
	}

	static IRueInterfaceManager Manager
	{
		// Read again on each use, because NewStart can replace the interface manager. The cast
		// throws if the manager does not implement IRueInterfaceManager.
		get { return (IRueInterfaceManager)LogicManager.InterfaceManager; }
	}

	static float Volume(string name)
	{
		// GameObject.Find returns null when no active object has that name, so a missing object
		// shows up here as a NullReferenceException.
		return GameObject.Find(name).GetComponent<AudioSource>().volume;
	}

	static void Click(TextScreen.Item item)
	{
		// Beside and Find return null for text that is not drawn; this assert turns that into a
		// plain test failure.
		Assert.NotNull(item);
		EngineInput.Click(item.Center.x, item.Center.y);
		Frames(2);
	}

	/// <summary>
	/// The control drawn with that text on the row of the label (e.g. a setting's "Off").
	/// </summary>
	static TextScreen.Item Beside(string label, string text)
	{
		// The y values are compared exactly, so only controls laid out on the very same row match.
		// If the label itself is not drawn, row is null and the lambda throws.
		TextScreen.Item row = TextScreen.Find(label);
		return TextScreen.Items.FirstOrDefault(i => i.Text == text && i.Rect.y == row.Rect.y);
	}

	static TextScreen.Item[] Sliders()
	{
		// These are in the order TextScreen lists them; on the Audio page the tests take index 1
		// as the music slider.
		return TextScreen.Items.Where(i => i.Kind == "HorizontalSlider").ToArray();
	}

	static bool Drawn(string owner)
	{
		return TextScreen.Items.Any(i => i.Owner == owner);
	}

	/// <summary>Holds the mouse down on the menu bar's button at x: the flag is up while held and down once let go.</summary>
	static void Hold(float x, System.Func<bool> flag)
	{
		// At y 0.5 the pointer is on the menu bar's top row. The tests use x 0.5, 1.5, 2.5 and 3.5
		// for its first to fourth buttons.
		EngineInput.MoveMouse(x, 0.5f);
		EngineInput.MouseDown(0);
		Frames(2);
		Assert.True(flag());
		EngineInput.MouseUp(0);
		Frames(2);
		Assert.False(flag());
	}

	static string LogSince(int line)
	{
		// Skip drops the lines logged before the count a test took earlier, so messages from the
		// start don't match its checks.
		return string.Join("\n", UnityEngine.Debug.Lines.Skip(line));
	}

	/// <summary>
	/// New Game, then the level loaded behind the menu (empty here), the menu closed.
	/// </summary>
	static void StartNewGame()
	{
		StartGame();
		Click("New Game");
		// The first test needs 43 + 50 frames after New Game to fade out and load the start level
		// through Empty; 95 covers that.
		Frames(95);
	}

	private class LanguageProbe : PosClickableObject
	{
		/// <summary>
		/// The language test expects exactly one call per language pick.
		/// </summary>
		public int Changes;
		public override void OnLanguageChange() { Changes++; }
	}

	[Fact]
	public void NewGameFadesTheScreenAndMusicThenLoadsTheStartLevelThroughEmpty()
	{
		StartGame();
		int from = UnityEngine.Debug.Lines.Count;

		Click("New Game");
		// After 43 frames the fade is under way: the music is about halfway down and the screen is
		// not yet fully faded.
		Frames(43);
		Assert.InRange(Volume("MainTrack"), 0.4f, 0.6f);
		Assert.False(Manager.ScreenFader.IsFadedOut());
		Frames(50);

		string log = LogSince(from);
		// IndexOf returns -1 when a scene never loaded, so the two checks require Empty to load
		// first and then the start level.
		int empty = log.IndexOf("Loaded scene Empty");
		Assert.True(empty >= 0, log);
		Assert.True(log.IndexOf("Loaded scene FBIStation_MainStation") > empty, log);
		Assert.Equal("FBIStation_MainStation", Application.loadedLevelName);
		Assert.Equal("FBIStation_MainStation", PosScript.GlobalContext.Get<string>("CurrentScene"));
		Assert.True(Manager.ScreenFader.IsFadedOut());
		Assert.Null(TextScreen.Find("New Game"));
	}

	[Fact]
	public void EscapeOnTheStartMenuAsksFirstAndYesQuits()
	{
		StartGame();

		// Escape on the start menu only asks; No closes the prompt without setting QuitRequested.
		Press(KeyCode.Escape);
		Assert.NotNull(TextScreen.Find("Quit the game?"));
		Click("No");
		Assert.Null(TextScreen.Find("Quit the game?"));
		Assert.False(Engine.QuitRequested);

		Press(KeyCode.Escape);
		Click("Yes");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void InGameEscapeTheMenuBarButtonF5AndF7OpenThePauseMenuAndReturnKeepsTheGameAwake()
	{
		StartNewGame();
		Assert.Null(TextScreen.Find("Return to Game"));

		Press(KeyCode.Escape);
		Assert.NotNull(TextScreen.Find("Return to Game"));
		Click("Return to Game");
		Assert.Null(TextScreen.Find("Return to Game"));
		// Going back to the game sets the screen to never sleep.
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);

		// The menu bar's first button, at the top-left corner.
		EngineInput.Click(0.5f, 0.5f);
		Frames(2);
		Assert.NotNull(TextScreen.Find("Return to Game"));
		Click("Return to Game");

		// F5 and F7 open the pause menu on its save and load screens, not on its main page.
		Press(KeyCode.F5);
		Assert.NotNull(TextScreen.Find("Save Game"));
		Assert.Null(TextScreen.Find("Return to Game"));
		// The save screen is closed directly, so the F7 checks only see what F7 opened.
		Manager.MainMenu.Dismiss();
		Frames(1);
		Press(KeyCode.F7);
		Assert.NotNull(TextScreen.Find("Load Game"));
		Assert.Null(TextScreen.Find("Save Game"));
		Assert.Null(TextScreen.Find("Return to Game"));
	}

	[Fact]
	public void SettingsChangeSubtitlesMusicAndFrameRateAndANewStartKeepsAndAppliesThem()
	{
		StartGame();
		Click("Settings");
		Click(Beside("Subtitles", "Off"));
		Assert.False(PosPrefsManager.GetGameplaySubtitles());

		Click("Audio");
		// A click lands on the slider's centre, which gives about half, 0.5, hence the 0.45–0.55
		// range.
		TextScreen.Item music = Sliders()[1];
		Click(music);
		Assert.InRange(PosPrefsManager.GetAudioMusic(), 0.45f, 0.55f);
		// The volume setter applies the new pref in a later frame, so one frame runs before the
		// source is read.
		Frames(1);
		Assert.InRange(Volume("MainTrack"), 0.45f, 0.55f);
		Assert.Equal(1f, Volume("Voice"));

		Click("Display");
		Click(Beside("Unlock frame rate", "Yes"));
		Assert.Equal(60, Application.targetFrameRate);

		// The frame rate is set back to -1 before the new start, so the 60 read afterwards must
		// come from the stored setting. GAME_DATA_PATH is unchanged by NewStart, so the new start
		// reads the same data folder.
		Application.Quit();
		Application.targetFrameRate = -1;
		NewStart();
		StartGame();
		Assert.Equal(60, Application.targetFrameRate);
		Assert.InRange(Volume("MainTrack"), 0.45f, 0.55f);
		Click("Settings");
		// The chosen option is underlined.
		TextScreen.Item off = Beside("Subtitles", "Off");
		// The underline is a texture whose x span covers the option's centre and which lies below
		// the option's text.
		Assert.Contains(TextScreen.Items, i => i.Kind == "Texture" && i.Rect.x < off.Center.x && i.Rect.xMax > off.Center.x && i.Rect.y > off.Rect.yMax);
		Click("Audio");
		Assert.InRange(float.Parse(Sliders()[1].Text), 0.45f, 0.55f);
	}

	[Fact]
	public void PickingALanguageChangesTheMenuTextsAndReachesTheSceneObjects()
	{
		StartGame();
		// The probe is added after the start, so it is in the scene when the language changes.
		LanguageProbe probe = new GameObject("Probe").AddComponent<LanguageProbe>();
		Click("Settings");
		Click("Deutsch");
		Assert.Equal("deu", PosPrefsManager.GetGameplayLanguage());
		Assert.NotNull(TextScreen.Find("Einstellungen"));
		Assert.NotNull(TextScreen.Find("Untertitel"));
		Assert.Equal(1, probe.Changes);

		// "ExitButton" is the text TextScreen records for the settings page's back control; the
		// start menu it returns to is in German.
		Click("ExitButton");
		Assert.NotNull(TextScreen.Find("Neues Spiel"));
	}

	[Fact]
	public void TheTranslatorFallsBackToEnglishForAnUnknownLanguageAndForMissingKeys()
	{
		// An unknown language code reads back as "eng" once the translator refreshes.
		PlayerPrefs.SetString("Gameplay_Language", "xyz");
		PosTranslator.Refresh();
		Assert.Equal("eng", PosPrefsManager.GetGameplayLanguage());
		Assert.Equal("New Game", PosTranslator.GetValue("GUI_MainMenu_New_Game"));

		PosPrefsManager.SetGameplayLanguage("deu");
		Assert.Equal("Neues Spiel", PosTranslator.GetValue("GUI_MainMenu_New_Game"));
		// A key missing from the German texts gives the English one. A key missing from every
		// language gives the default passed in.
		Assert.Equal("Google Log-In", PosTranslator.GetValue("GUI_MainMenu_Google Log-In"));
		Assert.Equal("no such key", PosTranslator.GetValue("GUI_NoSuchKey", "no such key"));
		Assert.True(PosTranslator.HasTexture("ConceptArt_menu_header"));
		Assert.NotNull(PosTranslator.GetTexture2D("ConceptArt_menu_header"));
		Assert.Equal(new[] { "deu", "eng" }, PosTranslator.GetLanguageKeys());
	}

	[Fact]
	public void AnUnlockedAchievementIsFlaggedInThePrefsOnceAndNoStoreIsSignedInToGetIt()
	{
		StartGame();
		int from = UnityEngine.Debug.Lines.Count;

		// It is unlocked twice: the second call only logs "Already unlocked", and the pref stays
		// at 1.
		new EvdaZoSteam_UnlockAchievement().In("EP1.NotAWitch");
		new EvdaZoSteam_UnlockAchievement().In("EP1.NotAWitch");

		Assert.Equal(1, PlayerPrefs.GetInt("EP1.NotAWitch", 0));
		string log = LogSince(from);
		Assert.Contains("Unlocked achievement EP1.NotAWitch in registry.", log);
		Assert.Contains("Already unlocked achievement EP1.NotAWitch in registry.", log);
		bool achieved;
		// No store is signed in, so the store reports the achievement as not achieved.
		Steamworks.SteamUserStats.GetAchievement("EP1.NotAWitch", out achieved);
		Assert.False(achieved);
	}

	[Fact]
	public void TheMenuBarOpensThePhoneOrHintPadAndHoldsHotspotsAndTrustWhilePressed()
	{
		StartGame();
		// The start menu is dismissed so that clicks reach the menu bar.
		Manager.MainMenu.Dismiss();
		Frames(1);

		EngineInput.Click(1.5f, 0.5f);
		Frames(2);
		Assert.True(Drawn("MelsaRixCellphone"));
		Manager.Cellphone.Clear();

		// With this global set, the second button reads "Hintpad" and opens the hint pad instead
		// of the phone.
		PosScript.SetGlobalBool("Global_PlayerIsCordelia", true);
		Frames(1);
		Assert.NotNull(TextScreen.Find("Hintpad"));
		EngineInput.Click(1.5f, 0.5f);
		Frames(2);
		Assert.True(Drawn("MelsaRixHintPad"));
		PosScript.SetGlobalBool("Global_PlayerIsCordelia", false);

		// Third and fourth buttons, held and released.
		Hold(2.5f, () => PosGuiLayers.HotspotTriggerOverride);
		Hold(3.5f, () => MelsaRixCognitionBar.ShowTrust);
	}

	[Fact]
	public void BehindTheDirectorsCutGateCommaTogglesCommentaryWithItsGreyscaleCamera()
	{
		StartGame();
		Assert.False(MelsaRixMainMenu.directorsCutOn);
		Camera main = new GameObject("Main Camera").AddComponent<Camera>();
		main.tag = "MainCamera";
		GameObject blackBar = new GameObject("BlackBarCamera");
		blackBar.AddComponent<Camera>();
		// The main camera is expected to get its own GrayscaleEffect with this same ramp offset.
		blackBar.AddComponent<GrayscaleEffect>().rampOffset = 0.25f;
		Manager.MainMenu.Dismiss();
		PosPrefsManager.SetGameplayCommentary(true);
		// These static flags are not reset by NewStart, so finally clears them for the tests that
		// follow.
		try
		{
			MelsaRixMainMenu.directorsCutOn = true;
			Press(KeyCode.Comma);
			Assert.True(MelsaRixMainMenu.commentaryModeOn);
			Assert.True(PosGuiLayers.SpecialSelectionMode);
			GrayscaleEffect effect = main.GetComponent<GrayscaleEffect>();
			Assert.True(effect.enabled);
			Assert.Equal(0.25f, effect.rampOffset);

			Press(KeyCode.Comma);
			Assert.False(MelsaRixMainMenu.commentaryModeOn);
			Assert.False(PosGuiLayers.SpecialSelectionMode);
			Assert.False(effect.enabled);

			// Destroy takes effect at the end of the frame, and Press then runs two frames.
			// Commentary still toggles without a main camera, and the menu bar stays drawn.
			Object.Destroy(main.gameObject); // a scene without a main camera
			Press(KeyCode.Comma);
			Assert.True(MelsaRixMainMenu.commentaryModeOn);
			Assert.True(Drawn("MelsaRixMenuBar"));
			Press(KeyCode.Comma);
			Assert.False(MelsaRixMainMenu.commentaryModeOn);
		}
		finally
		{
			MelsaRixMainMenu.directorsCutOn = false;
			MelsaRixMainMenu.commentaryModeOn = false;
		}
	}

	[Fact]
	public void TheCaptionShowsSubtitleAndTutorialLinesAndHidesThemByLineId()
	{
		StartGame();
		Manager.MainMenu.Dismiss();
		var subtitle = new GameObject("Subtitle").AddComponent<SubtitleEvent>();
		// This key's English text is "Quit the game?", so the caption shows "Erica: Quit the
		// game?".
		subtitle.lineID = "GUI_MainMenu_Exit_Prompt";
		subtitle.speakerName = "Erica";
		subtitle.linkToSubtitleOption = true;

		subtitle.Play();
		// "Tutorial_Look" is the id that Hide uses later on.
		Manager.Caption.Display("Tutorial_Look", "Tutorial: look around", Color.yellow, false, TextAnchor.LowerCenter);
		Frames(10);
		Assert.NotNull(TextScreen.Find("Erica: Quit the game?"));
		Assert.NotNull(TextScreen.Find("Tutorial: look around"));

		// Stopping the subtitle hides only its own line; the tutorial line stays.
		subtitle.Stop();
		Frames(10);
		Assert.Null(TextScreen.Find("Erica: Quit the game?"));
		Assert.NotNull(TextScreen.Find("Tutorial: look around"));

		// With subtitles off, a subtitle linked to that option is not shown, even though it plays.
		PosPrefsManager.SetGameplaySubtitles(false);
		subtitle.Play();
		Frames(10);
		Assert.Null(TextScreen.Find("Erica: Quit the game?"));

		Manager.Caption.Hide("Tutorial_Look");
		Frames(10);
		Assert.Null(TextScreen.Find("Tutorial: look around"));
	}

	[Fact]
	public void TheScreenFaderFadesOutAndInAndAHalfFlashEndsClear()
	{
		StartGame();
		IScreenFader fader = Manager.ScreenFader;

		fader.FadeOut(Color.black, 1f);
		// Fifteen frames into a one-second fade, the overlay's alpha is between 0.3 and 0.7. By 32
		// frames in all, the fade has finished.
		Frames(15);
		Assert.False(fader.IsFadedOut());
		Assert.True(PosUiScreenFader.IsScreenFadingOut());
		Assert.Contains(TextScreen.Items, i => i.Owner == "PosUiScreenFader" && i.Color.a > 0.3f && i.Color.a < 0.7f);
		Frames(17);
		Assert.True(fader.IsFadedOut());

		fader.FadeIn(Color.black, 1f);
		Frames(32);
		Assert.True(fader.IsFadedIn());
		// Once faded in, the fader draws nothing at all.
		Assert.False(Drawn("PosUiScreenFader"));

		// The cognition bar's flash: half way to white and back.
		fader.FadeOut(Color.white, 0.5f, 0.5f);
		Frames(10);
		Assert.True(fader.IsFadedOut());
		fader.FadeIn(Color.white, 0.5f, 0.5f);
		Frames(10);
		Assert.True(fader.IsFadedIn());
		Assert.False(PosUiScreenFader.IsScreenFadingOut());
	}

	[Fact]
	public void AMutedMixerVolumeSetterIsSilent()
	{
		AudioMixer mixer = new AudioMixer();
		VolumeSetter setter = new GameObject("Ambience").AddComponent<VolumeSetter>();
		setter.audioMixer = mixer;
		setter.minDB = -80f;
		setter.maxDB = 0f;
		Frames(1);
		float level;
		mixer.GetFloat("Master", out level);
		// Unmuted, Master sits at maxDB (0). Muting drives it to minDB (-80).
		Assert.Equal(0f, level);

		setter.Mute = true;
		Frames(1);
		mixer.GetFloat("Master", out level);
		Assert.Equal(-80f, level);
	}

	[Fact]
	public void TheBonusVideoPlaysPausesEndsAndReplaysThroughThePlayerAndExitRestoresTheSound()
	{
		StartGame();
		var done = new CountingAction();
		Manager.BonusVideo.Show("Interview", done, false);
		Frames(3);
		MediaPlayerCtrl player = Object.FindObjectOfType<MediaPlayerCtrl>();
		Assert.Equal("Interview.ogv", player.m_strFileName);
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, player.GetCurrentState());
		// While the video plays, both multipliers are 0, and the music source is silent.
		Assert.Equal(0f, PosGuiLayers.MusicMultiplier2);
		Assert.Equal(0f, PosGuiLayers.SFXMultiplier2);
		Assert.Equal(0f, Volume("MainTrack"));
		Assert.NotNull(TextScreen.Find("MediaPlayerCtrl frame"));

		Click("Pause");
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, player.GetCurrentState());
		Click("Play");
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, player.GetCurrentState());

		// 160 frames run the clip to its end. Play then restarts it, and Pause is drawn again.
		Frames(160);
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.END, player.GetCurrentState());
		Click("Play");
		Frames(2);
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, player.GetCurrentState());
		Assert.NotNull(TextScreen.Find("Pause"));

		// Exit calls the done action once and puts the multipliers back to 1. The source volume
		// follows a frame later.
		Click("Exit");
		Assert.Equal(1, done.Calls);
		Assert.Equal(1f, PosGuiLayers.MusicMultiplier2);
		Assert.Equal(1f, PosGuiLayers.SFXMultiplier2);
		Frames(1);
		Assert.Equal(1f, Volume("MainTrack"));
		Assert.False(Drawn("MelsaRixBonusVideo"));
	}

	[Fact]
	public void TheBonusContentScreenShowsItsTitleAndTextUntilClosed()
	{
		StartGame();
		var done = new CountingAction();
		Manager.BonusContent.Show(done, "Concept_Erica", "Early sketches of Erica.");
		Frames(2);
		Assert.NotNull(TextScreen.Find("Concept_Erica"));
		Assert.NotNull(TextScreen.Find("Early sketches of Erica."));

		// Last picks the final Exit texture the bonus screen draws.
		Click(TextScreen.Items.Last(i => i.Owner == "MelsaRixBonusContent" && i.Texture == "Exit"));
		Assert.Equal(1, done.Calls);
		Assert.False(Drawn("MelsaRixBonusContent"));
	}

	[Fact]
	public void ReportABugWritesTheScreenshotAndLogAndClosesThePauseMenuFirst()
	{
		StartNewGame();
		Press(KeyCode.Escape);
		Click("Report A Bug");
		Frames(3);

		Assert.Null(TextScreen.Find("Return to Game"));
		// After three frames the report is written, and the pause menu has closed.
		Assert.False(PosBugReporter.isSendingBugReport);
		// Single fails unless exactly one report folder exists.
		string folder = Directory.GetDirectories(Path.Combine(Application.persistentDataPath, "BugReports")).Single();
		Assert.Contains("Scene: FBIStation_MainStation", File.ReadAllText(Path.Combine(folder, "Log.txt")));
		Assert.True(new FileInfo(Path.Combine(folder, "Screenshot.png")).Length > 0);
	}

	[Fact]
	public void RestartGameRightAfterTheMenuIsMadeFadesAndLoadsTheSplashLevel()
	{
		// The bare first scene, without the music and voice sources StartGame adds.
		Engine.RegisterScene(SceneName, FirstScene.Build);
		Engine.LoadFirstScene(SceneName);
		// Unity's bool test on a Unity object is false for null or destroyed objects. The loop
		// therefore stops in the first frame a live interface manager exists, at most 30 frames.
		for (int i = 0; i < 30 && !(LogicManager.InterfaceManager as MonoBehaviour); i++)
		{
			Frames(1);
		}
		Assert.True((bool)(LogicManager.InterfaceManager as MonoBehaviour));

		// The restart fades out first, then loads Splash as a new game.
		new PosScriptMainMenu_RestartGame().In();
		Frames(45);
		Assert.True(PosUiScreenFader.IsScreenFadingOut());
		Frames(50);

		Assert.Equal("Splash", Application.loadedLevelName);
		Assert.True(SaveGame.IsNewGame);
	}
}
