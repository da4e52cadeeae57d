/*
 * Draws and runs an immediate-mode (OnGUI) menu that serves as both the game's start screen and
 * its in-game pause menu, with sub-screens for settings, saving, loading, a bonus gallery and
 * episode links. One instance is made through Create. Show opens it and Dismiss closes it, and
 * LateUpdate and OnGUI also poll input triggers so the menu can open itself. Each OnGUI pass loads
 * textures if needed, rebuilds font styles when the screen size has changed, takes a snapshot of
 * the mouse, draws the current screen and then any modal prompt; InterpretButton turns a mouse-up
 * inside a rectangle into at most one press per event. Layout is written against a 1920x1080
 * canvas and scaled by factors that DrawWideScreenImage recomputes from whichever background it is
 * given. Loading a save, starting a new game and restarting are staged: a screen fade starts
 * first, and Update or a delayed Invoke finishes the work once the fade is done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Melnoro;
using Melnoro.Ui;
using Melnoro.Ui.Rue;
using Melnoro.Utilities;
using Prime31;
using UnityEngine;
using LogicManager = Melnoro.LogicManager;

/// <summary>
/// A MonoBehaviour that lives on a GUI layer and implements IMainMenu. Most of its state is
/// instance fields that OnGUI reads and writes on every GUI event. The gallery lists, the gallery
/// tab and the current screen are static, so they are shared by every instance and are left
/// untouched by OnMemoryLow.
/// </summary>
public class MelsaRixMainMenu : MonoBehaviour, IMainMenu
{
    //Added for Director's Cut Gallery
    public static List<Texture2D> conceptSlots = new List<Texture2D>();
    /// <summary>
    /// Thumbnails and descriptions are kept in parallel lists: entry i of a slot list pairs with
    /// entry i of the matching Desc list (conceptSlots with conceptDesc, and so on). LoadTextures
    /// fills each pair only while the slot list is empty, so loading textures again after a
    /// memory-low unload does not add duplicate entries.
    /// </summary>
    public static List<Texture2D> behindSceneSlots = new List<Texture2D>();
    public static List<Texture2D> videoSlots = new List<Texture2D>();
    public static List<string> conceptDesc = new List<string>();
    public static List<string> behindSceneDesc = new List<string>();
    public static List<string> videoDesc = new List<string>();
    /// <summary>
    /// Index of the last slot the player clicked in each gallery tab. DrawGallery sets it just
    /// before it opens the bonus viewer for that slot.
    /// </summary>
    public static int currentConceptGalleryNum = 0;
    public static int currentBehindGalleryNum = 0;
    public static int currentVideoNum = 0;
    /// <summary>
    /// Selected gallery tab: 0 draws conceptSlots, 1 draws videoSlots and 2 draws behindSceneSlots.
    /// The same value picks the header texture from galleryTabs, so it must stay in the range 0 to
    /// 2.
    /// </summary>
    public static int tab = 0;
    /// <summary>
    /// Start overwrites this from the HasDirectorsCut resource. It gates the gallery button and
    /// screen, the commentary setting, the copying and reading of the gallery lists, and the higher
    /// placement of the main buttons.
    /// </summary>
    public static bool directorsCutOn = true;
    public static bool commentaryModeOn = false;
    /// <summary>
    /// Copied from PosPrefsManager each time the gameplay settings tab is drawn, so it only
    /// reflects the preference while that tab has been shown.
    /// </summary>
    public static bool commentaryOption = false;

    /// <summary>
    /// Backing field for the singleton that Create returns.
    /// </summary>
    private static MelsaRixMainMenu melsaRixMainMenu;

    /// <summary>
    /// Set by Show. When true, the start-screen layout is used (New Game starts at once, Continue
    /// and Episodes are offered, and cameras are not disabled). When false, the pause layout is
    /// used, and it asks before starting a new game.
    /// </summary>
    private bool isStartMenu = false;
    private string startLevelName = null;
    private string splashLevelName = "Splash";
    /// <summary>
    /// While false, OnGUI only checks the open triggers and returns without drawing anything.
    /// </summary>
    private bool isOpen = false;
    /// <summary>
    /// Snapshot taken at the top of every OnGUI call, in screen GUI coordinates. Buttons inside
    /// scroll views are offset to match it.
    /// </summary>
    private Vector2 mousePos = Vector2.zero;
    private bool isMouseDown = false;
    private bool isMouseUp = false;
    private bool isMouseHeldDown = false;
    /// <summary>
    /// Cleared at the start of each OnGUI call. The first InterpretButton that reports a press sets
    /// it, so only one button can react to a given mouse-up. The code checks buttons in drawing
    /// order, so the earlier call wins.
    /// </summary>
    private bool usedEvent = false;
    public static MenuScreen currentScreen = MenuScreen.MAIN;
    private SettingsScreen currentSettingsScreen = SettingsScreen.GAMEPLAY;
    /// <summary>
    /// Chosen by SelectRandomBackground each time a sub-screen is entered. It is drawn behind every
    /// screen except MAIN and LINKS.
    /// </summary>
    private Texture2D randomBackground = null;
    private Vector2 galleryScrollPosition = Vector2.zero;
    /// <summary>
    /// backgroundRect is the centred 16:9 area that DrawWideScreenImage computes. contentRect is
    /// the panel that sub-screens lay out inside, and OnGUI recomputes it for every screen other
    /// than MAIN and LINKS.
    /// </summary>
    private Rect backgroundRect;
    private Rect contentRect;
    private Rect galleryContentRect;
    /// <summary>
    /// Screen pixels per canvas unit. DrawWideScreenImage sets both factors to the same value,
    /// taken from the letterboxed rectangle.
    /// </summary>
    private float xScaleFactor;
    private float yScaleFactor;
    /// <summary>
    /// True while a fade towards a scene change or a load is running. InterpretButton ignores every
    /// click while it is set.
    /// </summary>
    private bool isFading = false;
    /// <summary>
    /// True while a modal prompt is showing. Buttons that are not marked isOverlay stop responding
    /// until it is cleared.
    /// </summary>
    private bool overlayVisible = false;
    /// <summary>
    /// Each of these flags chooses which prompt is drawn. The code always sets them together with
    /// overlayVisible, except in the overwrite-to-save hand-off, where overlayVisible simply stays
    /// on.
    /// </summary>
    private bool showNewGamePrompt = false;
	private bool showExitPrompt = false;
	private bool showResolutionPrompt = false;
	private bool showDeletePrompt = false;
	private bool showSavePrompt = false;
	private bool showOverwritePrompt = false;
    /// <summary>
    /// The reference canvas that every hard-coded position and size is measured against.
    /// </summary>
    private const float SCREEN_RATIO_WIDTH = 1920f;
    private const float SCREEN_RATIO_HEIGHT = 1080f;
    private const float MAIN_SCREEN_BG_WIDTH = 1920f;
    private const float MAIN_SCREEN_BG_HEIGHT = 1080f;
    /// <summary>
    /// Start sets this to true, which makes the display settings tab show the frame-rate unlock
    /// option.
    /// </summary>
    private bool isMobile = false;
    private UniversalFont interfaceFont = null;
    private Texture2D blackBackground = null;
    private Texture2D clearBackground = null;
    private Texture2D whiteLine = null;
    private Texture2D mainBackground = null;
    /// <summary>
    /// Resource names under Interfaces/MainMenu/RandomBGs, one per non-empty line of the BGs text
    /// asset.
    /// </summary>
    private string[] randomBackgrounds = null;
    private Texture2D logo = null;
    private Texture2D contentFill = null;
    private Texture2D selectionFill = null;
    /// <summary>
    /// One header texture per gallery tab, indexed by tab. The textures come from PosTranslator, so
    /// OnLanguageChange fetches them again.
    /// </summary>
    private Texture2D[] galleryTabs = new Texture2D[3];
    private Texture2D exitButton = null;
    private Texture2D horizontalScrollbar = null;
    private Texture2D horizontalScrollbarThumb = null;
    private Texture2D saveLoadButton = null;
	private Texture2D deleteButton = null;
    private Texture2D comingSoonButton = null;
    private Texture2D cloudOff = null;
    private Texture2D cloudOn = null;
    /// <summary>
    /// Read from text assets, but only when the comingSoonButton texture was found.
    /// </summary>
    private string comingSoonPosition = null;
    private string comingSoonLink = null;
    public static StreamWriter file;

    /// <summary>
    /// Height of the gallery's scrollable content. DrawGallery recomputes it while drawing and uses
    /// it on the next pass, raising it first to at least the visible height.
    /// </summary>
    private float galleryFullHeight = 0f;
    /// <summary>
    /// Fetched again from the interface manager at the top of every OnGUI call.
    /// </summary>
    private ICursorManager cursorManager = null;
    private IScreenFader screenFader = null;
    /// <summary>
    /// Cached list from SaveGame.SaveGames, newest first. It is fetched again only when
    /// reloadSavedGamesList is set.
    /// </summary>
    private List<SaveGameInfo> saveGames = null;
    private bool reloadSavedGamesList = false;
    /// <summary>
    /// Height of the save list's content. DrawSaveLoad sets it to the summed row heights, and on
    /// the next pass raises it to at least the visible height.
    /// </summary>
    private float saveLoadFullHeight = 0f;
    private Vector2 saveLoadScrollbarPosition = new Vector2(0f, 0f);
    /// <summary>
    /// Null means the Save button creates a new numbered slot. Non-null means it overwrites this
    /// save, and Delete and Load act on it.
    /// </summary>
    private SaveGameInfo selectedSaveGame = null;
    /// <summary>
    /// Preview image of the selected save. This class destroys the previous texture whenever it
    /// loads a new one.
    /// </summary>
    private Texture2D selectedSaveGameTexture = null;
    /// <summary>
    /// Scene thumbnail loaded after a save. TriggerScreenshot passes it to SaveGame.SaveScreenshot
    /// and then unloads it.
    /// </summary>
    private Texture2D saveGameThumb = null;
    private bool isLoading = false;
    /// <summary>
    /// A save name is composed as prefix + "_" + suffix. The prefix is a zero-padded number and the
    /// suffix is the text the player can edit.
    /// </summary>
    private string saveGameNamePrefix = null;
    private string saveGameNameSuffix = null;
    /// <summary>
    /// Non-null while a load waits for the screen fade. Update performs the load once the fader
    /// reports faded out.
    /// </summary>
    private string loadGameName = null;
    /// <summary>
    /// Name returned by SaveGame.Save. TriggerScreenshot reads it and then clears it.
    /// </summary>
    private string newSaveScreenshotName = null;
    /// <summary>
    /// Frame counter for TriggerScreenshot, which waits until it reaches 10.
    /// </summary>
    private int screenshotNextFrame = 0;
    /// <summary>
    /// Recomputed in Show. It decides whether Continue is clickable and whether it is drawn in
    /// grey.
    /// </summary>
    private bool hasAutoSave = false;
    private float musicFadeSpeed = 1f;
    private AudioSource sfxAudioSource = null;
    private AudioClip menuOpenSFX = null;
    private MusicVolumeSetter mainVolumeSetter = null;
    /// <summary>
    /// musicFadeTime counts down from totalMusicFadeTime, and the ratio between them is the music
    /// volume multiplier.
    /// </summary>
    private float musicFadeTime = 0f;
    private float totalMusicFadeTime = 0f;

    /// <summary>
    /// Holds every localized label and font style. OnMemoryLow sets it to null, and LoadTextures
    /// builds it again.
    /// </summary>
    private UI ui = null;

    /// <summary>
    /// Copies of the skin's slider styles taken by SetScrollbarStyle, so that UnsetScrollbarStyle
    /// can put them back.
    /// </summary>
    private GUIStyle oldHorizontalSliderStyle = null;
    private GUIStyle oldHorizontalSliderThumbStyle = null;

    /// <summary>
    /// Top-level screen the menu is showing. OnGUI draws MAIN and LINKS over the main background
    /// and every other value over a random background and content panel.
    /// </summary>
    public enum MenuScreen
    {
        MAIN,
        SETTINGS,
        SAVE,
        LOAD,
        GALLERY,
        LINKS
    }

    /// <summary>
    /// Holds the localized GUIContent labels and the font-sized GUIStyles. OnLanguageChange fills
    /// the labels and OnResolutionChange builds the styles; each style name encodes its alignment
    /// and base pixel size as set there.
    /// </summary>
    internal class UI
    {
        public GUIContent newGameText = null;
        public GUIContent loadGameText = null;
        public GUIContent settingsText = null;
        public GUIContent comingSoonText = null;
        public GUIContent galleryText = null;
		public GUIContent episodesText = null;
		public GUIContent visitWebsiteText = null;
		public GUIContent episode1Text = null;
		public GUIContent episode2Text = null;
		public GUIContent episode3Text = null;
		public GUIContent episode4Text = null;
        public GUIContent backText = null;
		public GUIContent newGamePromptText = null;
		public GUIContent returnToGameText = null;
		public GUIContent saveGameText = null;
		public GUIContent exitPromptText = null;
        public GUIContent yesText = null;
        public GUIContent noText = null;
        public GUIContent onText = null;
        public GUIContent offText = null;
        public GUIContent zeroText = null;
        public GUIContent twoText = null;
        public GUIContent fourText = null;
        public GUIContent eightText = null;
        public GUIContent continueFromAutoText = null;
        public GUIContent loadText = null;
        public GUIContent saveText = null;
        public GUIContent deleteText = null;
        public GUIContent deletePromptText = null;
        public GUIContent overwritePromptText = null;
        public GUIContent settingsGameplayText = null;
        public GUIContent settingsAudioText = null;
        public GUIContent settingsDisplayText = null;
        public GUIContent settingsGameplayHintsText = null;
        public GUIContent settingsGameplaySubtitlesText = null;
        public GUIContent settingsGameplayTutorialsText = null;
        public GUIContent settingsGameplayFontSizeText = null;
        public GUIContent settingsGameplayLanguageText = null;
        public GUIContent settingsGameplayCommentaryText = null;
        public GUIContent settingsAudioMasterText = null;
        public GUIContent settingsAudioMusicText = null;
        public GUIContent settingsAudioSFXText = null;
        public GUIContent settingsAudioVoicesText = null;
        public GUIContent settingsDisplayAntiAliasingText = null;
        public GUIContent settingsDisplayVSyncText = null;
        public GUIStyle centeredStyle26 = null;
        public GUIStyle centeredStyle30 = null;
		public GUIStyle centeredStyle32 = null;
        public GUIStyle greyCenteredStyle32 = null;
        public GUIStyle ulStyle26 = null;
        public GUIStyle ulStyle30 = null;
        public GUIStyle ucStyle30 = null;
        public GUIStyle ulStyle32 = null;
        public GUIStyle ulStyle36 = null;
        public GUIStyle lrStyle32 = null;
        public GUIStyle lrStyle48 = null;
        /// <summary>
        /// Screen size at the time the styles were built. OnGUI compares it with the current size
        /// to decide when to rebuild.
        /// </summary>
        public int screenWidth = 0;
        public int screenHeight = 0;
        /// <summary>
        /// Touch keyboard opened by the save-name prompt. Dismiss deactivates it and drops it.
        /// </summary>
        public TouchScreenKeyboard touchKeyboard;
    }

    /// <summary>
    /// Tab within the settings screen. Opening Settings or the Gallery resets it to GAMEPLAY.
    /// </summary>
    private enum SettingsScreen
    {
        DISPLAY,
        AUDIO,
        GAMEPLAY
    }

    /// <summary>
    /// Returns the single menu instance and builds it on the first call. The GUI layer comes from
    /// PosGuiLayers, and an AudioSource is added to that layer's GameObject for menu sound effects.
    /// </summary>
    public static MelsaRixMainMenu Create()
    {
        if (melsaRixMainMenu == null)
        {
            melsaRixMainMenu = PosGuiLayers.CreateGUILayer<MelsaRixMainMenu>("Rue Main Menu");
            melsaRixMainMenu.sfxAudioSource = melsaRixMainMenu.gameObject.AddComponent<AudioSource>();
            // Together with spatialBlend 0, which makes the source fully 2D, this plays the menu
            // sounds without attenuation by camera position.
            melsaRixMainMenu.sfxAudioSource.minDistance = 400f; //changed to place sfx close to camera
            melsaRixMainMenu.sfxAudioSource.spatialBlend = 0f;
        }

        return melsaRixMainMenu;
    }

    /// <summary>
    /// Builds the UI holder, the generated 1x1 textures, the Resources textures and, when the
    /// Director's Cut is on, the gallery lists. It ends by filling in the labels and styles. OnGUI,
    /// OpenSaveScreen and OpenLoadScreen call it whenever mainBackground is null, which makes it
    /// the reload path after OnMemoryLow.
    /// </summary>
    protected void LoadTextures()
    {
        // Must exist before OnLanguageChange and OnResolutionChange at the end of this method
        // write into it.
        ui = new UI();

        interfaceFont = new UniversalFont("Fonts/Komika_display_kaps");

        // Solid-colour textures made at runtime from a single pixel. Repeat wrap lets
        // GUI.DrawTexture stretch them over any rectangle. OnMemoryLow destroys them instead of
        // unloading them.
        blackBackground = new Texture2D(1, 1);
        blackBackground.wrapMode = TextureWrapMode.Repeat;
        blackBackground.SetPixel(0, 0, Color.black);
        blackBackground.Apply();

        clearBackground = new Texture2D(1, 1);
        clearBackground.wrapMode = TextureWrapMode.Repeat;
        clearBackground.SetPixel(0, 0, Color.clear);
        clearBackground.Apply();

        whiteLine = new Texture2D(1, 1);
        whiteLine.wrapMode = TextureWrapMode.Repeat;
        whiteLine.SetPixel(0, 0, Color.white);
        whiteLine.Apply();

		// Resources.Load gives null when an asset is missing, and the as cast keeps that null.
		// Later drawing code reads several of these textures without checking.
		mainBackground = Resources.Load("Interfaces/MainMenu/MainScreenBG", typeof(Texture2D)) as Texture2D;
        logo = Resources.Load("Interfaces/MainMenu/Logo", typeof(Texture2D)) as Texture2D;
        contentFill = Resources.Load("Interfaces/MainMenu/ContentFill", typeof(Texture2D)) as Texture2D;
        selectionFill = Resources.Load("Interfaces/MainMenu/SelectionFill", typeof(Texture2D)) as Texture2D;
        exitButton = Resources.Load("Interfaces/MainMenu/ExitButton", typeof(Texture2D)) as Texture2D;
        horizontalScrollbar = Resources.Load("Interfaces/MainMenu/HorizontalScrollbar", typeof(Texture2D)) as Texture2D;
        horizontalScrollbarThumb = Resources.Load("Interfaces/MainMenu/HorizontalScrollbarThumb", typeof(Texture2D)) as Texture2D;
        saveLoadButton = Resources.Load("Interfaces/MainMenu/SaveLoadButton", typeof(Texture2D)) as Texture2D;
		deleteButton = Resources.Load("Interfaces/MainMenu/DeleteButton", typeof(Texture2D)) as Texture2D;
        comingSoonButton = Resources.Load("Interfaces/MainMenu/EpisodeLink_Button", typeof(Texture2D)) as Texture2D;
        cloudOff = Resources.Load("Interfaces/MainMenu/CloudOff", typeof(Texture2D)) as Texture2D;
        cloudOn = Resources.Load("Interfaces/MainMenu/CloudOn", typeof(Texture2D)) as Texture2D;
        // The episode link position and URL text assets are only read when the button texture
        // exists.
        if (comingSoonButton != null)
        {
            comingSoonPosition = (Resources.Load("Interfaces/MainMenu/EpisodeLink_Position", typeof(TextAsset)) as TextAsset).text;
            comingSoonLink = (Resources.Load("Interfaces/MainMenu/EpisodeLink", typeof(TextAsset)) as TextAsset).text;
        }
        TextAsset randomBackgroundsTxt = (TextAsset)Resources.Load("Interfaces/MainMenu/RandomBGs/BGs", typeof(TextAsset));
        // Splits on both carriage return and line feed and drops the empty pieces, so CRLF and LF
        // files both give one name per line and blank lines are skipped.
        randomBackgrounds = randomBackgroundsTxt.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

        //Check to see if the Director's Cut content is enabled
        if (directorsCutOn)
        {
            //copy the gallery lists to the local directory if any episode flag is set
            if (PlayerPrefs.GetInt("EP1.NotAWitch", 0) == 1 || PlayerPrefs.GetInt("EP2.DoNoEvil", 0) == 1 ||
                PlayerPrefs.GetInt("EP3.DidntSeeThisComing", 0) == 1 || PlayerPrefs.GetInt("EP4.Cogged", 0) == 1)
            {
                // When any of the four PlayerPrefs flags checked above equals 1, the bundled
                // gallery CSVs are copied to Application.persistentDataPath, overwriting earlier
                // copies. The copies stay on disk, so the reads below still find them on later
                // runs even if the flag check fails then.
                TextAsset behindSceneCSV = (Resources.Load("BonusContent_Gallery_BehindScenes", typeof(TextAsset))) as TextAsset;
                if (behindSceneCSV != null)
                {
                    File.WriteAllText(Application.persistentDataPath + "/BonusContent_Gallery_BehindScenes.txt", behindSceneCSV.text);
                }
                TextAsset conceptCSV = (Resources.Load("BonusContent_Gallery_ConceptArt", typeof(TextAsset))) as TextAsset;
                if (conceptCSV != null)
                {
                    File.WriteAllText(Application.persistentDataPath + "/BonusContent_Gallery_ConceptArt.txt", conceptCSV.text);
                }
                TextAsset bonusVideoCSV = (Resources.Load("BonusVideo_Gallery", typeof(TextAsset))) as TextAsset;
                if (bonusVideoCSV != null)
                {
                    File.WriteAllText(Application.persistentDataPath + "/BonusVideo_Gallery.txt", bonusVideoCSV.text);
                }
            }

            //Load in Gallery Text from txt files
            if (conceptSlots.Count == 0 && System.IO.File.Exists(Application.persistentDataPath + "/BonusContent_Gallery_ConceptArt.txt"))
            {
                // Each line is read as comma-separated values: column 0 is the thumbnail name
                // suffix and column 1 is the description. Any further columns are ignored, so a
                // description that contains a comma is cut at the first comma.
                string[] table = System.IO.File.ReadAllLines(Application.persistentDataPath + "/BonusContent_Gallery_ConceptArt.txt");
                for (int i = 0; i < table.Length; ++i)
                {
                    string[] row = table[i].Split(',');
                    // Lines with fewer than two columns, including blank lines, are skipped, which
                    // keeps the slot and description lists the same length.
                    if (row.Length < 2)
                    {
                        continue;
                    }
                    // Goes through LoadTexture, so the full path is
                    // Interfaces/BonusContent/Thumbnails/Thumb_<column 0>. A missing texture adds
                    // a null entry.
                    Texture2D tempTex = LoadTexture("Thumbnails/Thumb_" + row[0]);
                    conceptSlots.Add(tempTex);
                    conceptDesc.Add(row[1]);
                }
            }

            // Same format and rules as the concept art list, read from the behind-the-scenes copy.
            if (behindSceneSlots.Count == 0 && System.IO.File.Exists(Application.persistentDataPath + "/BonusContent_Gallery_BehindScenes.txt"))
            {
                string[] table = System.IO.File.ReadAllLines(Application.persistentDataPath + "/BonusContent_Gallery_BehindScenes.txt");
                for (int i = 0; i < table.Length; ++i)
                {
                    string[] row = table[i].Split(',');
                    if (row.Length < 2)
                    {
                        continue;
                    }
                    Texture2D tempTex = LoadTexture("Thumbnails/Thumb_" + row[0]);
                    behindSceneSlots.Add(tempTex);
                    behindSceneDesc.Add(row[1]);
                }
            }
            // Same format as the other lists, but the thumbnails come from
            // Interfaces/BonusVideo/Thumbnails.
            if (videoSlots.Count == 0 && System.IO.File.Exists(Application.persistentDataPath + "/BonusVideo_Gallery.txt"))
            {
                string[] table = System.IO.File.ReadAllLines(Application.persistentDataPath + "/BonusVideo_Gallery.txt");
                for (int i = 0; i < table.Length; ++i)
                {
                    string[] row = table[i].Split(',');
                    if (row.Length < 2)
                    {
                        continue;
                    }
                    // DrawGallery later removes the Thumb_ prefix from this texture's name to get
                    // the title it passes to the video player.
                    Texture2D tempTex = Resources.Load("Interfaces/BonusVideo/Thumbnails/Thumb_" + row[0], typeof(Texture2D)) as Texture2D;
                    videoSlots.Add(tempTex);
                    videoDesc.Add(row[1]);
                }
            }
        }

        // Both calls need ui and interfaceFont, which were created above. OnResolutionChange also
        // records the screen size that OnGUI compares against.
        OnLanguageChange();
        OnResolutionChange();
    }

    /// <summary>
    /// Handler registered with MemoryManager in Start. It releases the menu's textures and font,
    /// but only while the menu is closed, and leaves the static gallery lists alone. The next
    /// OnGUI, OpenSaveScreen or OpenLoadScreen sees mainBackground as null and calls LoadTextures
    /// again.
    /// </summary>
    public void OnMemoryLow()
    {
        // mainBackground doubles as the marker that textures are loaded. If it is already null,
        // there is nothing to release.
        if (mainBackground == null)
        {
            return;
        }

        // Textures are only released while the menu is not being drawn, so an open menu keeps
        // everything it is using.
        if (!isOpen)
        {
            // Textures generated at runtime must be destroyed, while assets from Resources are
            // unloaded with Resources.UnloadAsset.
            interfaceFont.Unload();
            UnityEngine.Object.Destroy(blackBackground);
            UnityEngine.Object.Destroy(clearBackground);
            UnityEngine.Object.Destroy(whiteLine);
            Resources.UnloadAsset(mainBackground);
            Resources.UnloadAsset(logo);
            Resources.UnloadAsset(contentFill);
            Resources.UnloadAsset(selectionFill);
            Resources.UnloadAsset(exitButton);
            Resources.UnloadAsset(horizontalScrollbar);
            Resources.UnloadAsset(horizontalScrollbarThumb);
            Resources.UnloadAsset(cloudOff);
            Resources.UnloadAsset(cloudOn);
            if (randomBackground != null)
            {
                Resources.UnloadAsset(randomBackground);
            }
            // Clearing these fields is what sends the next open through LoadTextures. ui is
            // cleared too, which is why Dismiss checks it for null.
            interfaceFont = null;
            blackBackground = null;
            clearBackground = null;
            whiteLine = null;
            mainBackground = null;
            logo = null;
            contentFill = null;
            selectionFill = null;
            exitButton = null;
            horizontalScrollbar = null;
            horizontalScrollbarThumb = null;
            saveLoadButton = null;
            deleteButton = null;
            comingSoonButton = null;
            randomBackgrounds = null;
            randomBackground = null;
            cloudOff = null;
            cloudOn = null;
            ui = null;
            galleryTabs[0] = null;
            galleryTabs[1] = null;
            galleryTabs[2] = null;
        }
    }

    /// <summary>
    /// Looks up the key "GUI_MainMenu_" + text in the translator and uses text itself as the
    /// fallback. For example, LoadText("Back") looks up GUI_MainMenu_Back.
    /// </summary>
    private GUIContent LoadText(string text)
    {
        return new GUIContent(PosTranslator.GetValue("GUI_MainMenu_" + text, text));
    }

    /// <summary>
    /// Rebuilds every localized label and the three gallery header textures. LoadTextures calls it,
    /// and so does the language picker in DrawSettings, which then tells every PosClickableObject
    /// in the scene.
    /// </summary>
    private void OnLanguageChange()
    {
        ui.newGameText = LoadText("New_Game");
        ui.loadGameText = LoadText("Load_Game");
        ui.settingsText = LoadText("Settings");
        ui.comingSoonText = LoadText("Coming_Soon");
        ui.galleryText = LoadText("DirectorsCut_Gallery");
        ui.episodesText = LoadText("Episodes");
        ui.visitWebsiteText = LoadText("Visit_Website");
        ui.episode1Text = LoadText("Episode1");
        ui.episode2Text = LoadText("Episode2");
        ui.episode3Text = LoadText("Episode3");
        ui.episode4Text = LoadText("Episode4");
        ui.backText = LoadText("Back");
        ui.newGamePromptText = LoadText("New_Game_Prompt");
        ui.returnToGameText = LoadText("Return_To_Game");
        ui.saveGameText = LoadText("Save_Game");
        ui.exitPromptText = LoadText("Exit_Prompt");
        ui.yesText = LoadText("Yes");
        ui.noText = LoadText("No");
        ui.onText = LoadText("On");
        ui.offText = LoadText("Off");
        ui.zeroText = LoadText("0");
        ui.twoText = LoadText("2");
        ui.fourText = LoadText("4");
        ui.eightText = LoadText("8");
        ui.deleteText = LoadText("Delete");
        ui.continueFromAutoText = LoadText("Continue");
        ui.loadText = LoadText("Load");
        ui.saveText = LoadText("Save");
        ui.deletePromptText = LoadText("Delete_Prompt");
        ui.overwritePromptText = LoadText("Overwrite_Prompt");
        ui.settingsGameplayText = LoadText("Settings_Gameplay");
        ui.settingsAudioText = LoadText("Settings_Audio");
        ui.settingsDisplayText = LoadText("Settings_Display");
        ui.settingsGameplayHintsText = LoadText("Settings_Gameplay_Hints");
        ui.settingsGameplaySubtitlesText = LoadText("Settings_Gameplay_Subtitles");
        ui.settingsGameplayTutorialsText = LoadText("Settings_Gameplay_Tutorials");
        ui.settingsGameplayFontSizeText = LoadText("Settings_Gameplay_FontSize");
        ui.settingsGameplayLanguageText = LoadText("Settings_Gameplay_Language");
        ui.settingsGameplayCommentaryText = LoadText("DirectorsCut_Settings_Gameplay_Commentary");
        ui.settingsAudioMasterText = LoadText("Settings_Audio_Master");
        ui.settingsAudioMusicText = LoadText("Settings_Audio_Music");
        ui.settingsAudioSFXText = LoadText("Settings_Audio_SFX");
        ui.settingsAudioVoicesText = LoadText("Settings_Audio_Voices");
        ui.settingsDisplayAntiAliasingText = LoadText("Settings_Display_AntiAliasing");
        ui.settingsDisplayVSyncText = LoadText("Settings_Display_VSync");

        // Index order matches tab: 0 concept art, 1 cinematics, 2 behind the scenes.
        galleryTabs[0] = PosTranslator.GetTexture2D("ConceptArt_menu_header");
        galleryTabs[1] = PosTranslator.GetTexture2D("Cinematics_menu_header");
        galleryTabs[2] = PosTranslator.GetTexture2D("BehindtheScenes_menu_header");
    }

    /// <summary>
    /// Rebuilds every style with a font size equal to its base size times the vertical scale
    /// factor, rounded up. For example, on a 1280x720 screen the factor is 0.6667, so a 32 style
    /// gets size 22.
    /// </summary>
    private void OnResolutionChange()
    {
        Vector2 calculatedScaleFactors = CalculateScaleFactors();
        ui.centeredStyle26 = new GUIStyle();
        ui.centeredStyle26.alignment = TextAnchor.MiddleCenter;
        ui.centeredStyle26.normal.textColor = Color.white;
        // CalculateScaleFactors is used here instead of the yScaleFactor field because this can
        // run before DrawWideScreenImage has set the fields.
        interfaceFont.ForSize(ui.centeredStyle26, Mathf.CeilToInt(26f * calculatedScaleFactors.y));
        ui.centeredStyle30 = new GUIStyle();
        ui.centeredStyle30.alignment = TextAnchor.MiddleCenter;
        ui.centeredStyle30.normal.textColor = Color.white;
        interfaceFont.ForSize(ui.centeredStyle30, Mathf.CeilToInt(30f * calculatedScaleFactors.y));
        ui.centeredStyle32 = new GUIStyle();
        ui.centeredStyle32.alignment = TextAnchor.MiddleCenter;
        ui.centeredStyle32.normal.textColor = Color.white;
        interfaceFont.ForSize(ui.centeredStyle32, Mathf.CeilToInt(32f * calculatedScaleFactors.y));
        // Copies centeredStyle32, including its font size, and only changes the colour. It must be
        // built after centeredStyle32.
        ui.greyCenteredStyle32 = new GUIStyle(ui.centeredStyle32);
        ui.greyCenteredStyle32.normal.textColor = Color.grey;
        ui.ulStyle26 = new GUIStyle();
        ui.ulStyle26.alignment = TextAnchor.UpperLeft;
        ui.ulStyle26.normal.textColor = Color.white;
        interfaceFont.ForSize(ui.ulStyle26, Mathf.CeilToInt(26f * calculatedScaleFactors.y));
        ui.ulStyle30 = new GUIStyle();
        ui.ulStyle30.alignment = TextAnchor.UpperLeft;
        ui.ulStyle30.normal.textColor = Color.white;
        interfaceFont.ForSize(ui.ulStyle30, Mathf.CeilToInt(30f * calculatedScaleFactors.y));
        ui.ucStyle30 = new GUIStyle();
        ui.ucStyle30.alignment = TextAnchor.UpperCenter;
        ui.ucStyle30.normal.textColor = Color.white;
        interfaceFont.ForSize(ui.ucStyle30, Mathf.CeilToInt(30f * calculatedScaleFactors.y));
        ui.ulStyle32 = new GUIStyle();
        ui.ulStyle32.alignment = TextAnchor.UpperLeft;
        ui.ulStyle32.normal.textColor = Color.white;
        interfaceFont.ForSize(ui.ulStyle32, Mathf.CeilToInt(32f * calculatedScaleFactors.y));
        ui.ulStyle36 = new GUIStyle();
        ui.ulStyle36.alignment = TextAnchor.UpperLeft;
        ui.ulStyle36.normal.textColor = Color.white;
        interfaceFont.ForSize(ui.ulStyle36, Mathf.CeilToInt(36f * calculatedScaleFactors.y));
        ui.lrStyle32 = new GUIStyle();
        ui.lrStyle32.alignment = TextAnchor.LowerRight;
        ui.lrStyle32.normal.textColor = Color.white;
        interfaceFont.ForSize(ui.lrStyle32, Mathf.CeilToInt(32f * calculatedScaleFactors.y));
        ui.lrStyle48 = new GUIStyle();
        ui.lrStyle48.alignment = TextAnchor.LowerRight;
        ui.lrStyle48.normal.textColor = Color.white;
        interfaceFont.ForSize(ui.lrStyle48, Mathf.CeilToInt(48f * calculatedScaleFactors.y));
        // OnGUI calls this method again whenever Screen.width or Screen.height differ from these
        // stored values.
        ui.screenWidth = Screen.width;
        ui.screenHeight = Screen.height;
    }

    /// <summary>
    /// Runs once at startup. It reads the Director's Cut switch, loads the menu-open sound and
    /// subscribes to memory-low notifications.
    /// </summary>
    public void Start()
    {
        //Enable or Disable the Director's Cut from the HasDirectorsCut text file in Resources
        TextAsset hasDCTxt = Resources.Load("HasDirectorsCut") as TextAsset;
        if (hasDCTxt != null)
        {
            // bool.Parse accepts "true" or "false" in any letter case and throws a FormatException
            // for any other text. A missing asset turns the feature off.
            if (bool.Parse(hasDCTxt.text))
            {
                directorsCutOn = true;
            }
            else
            {
                directorsCutOn = false;
            }
        }
        else
        {
            directorsCutOn = false;
        }

        // With this set, the display settings tab offers the frame-rate unlock option instead of
        // anti-aliasing.
        isMobile = true;

        menuOpenSFX = Resources.Load("Audio/SFX/Common/interfaceclickopenmenu") as AudioClip;

        // Registers OnMemoryLow so the menu's textures can be released while it is closed.
        MemoryManager.OnMemoryLow += new MemoryLowDelegate(OnMemoryLow);
    }

    /// <summary>
    /// Sets the volume from the current SFX preference on each call, so changes made in the audio
    /// settings apply to the next sound.
    /// </summary>
    private void PlayAudioClip(AudioClip audioClip)
    {
        sfxAudioSource.volume = PosPrefsManager.GetFullSFXVolume();
        sfxAudioSource.clip = audioClip;
        sfxAudioSource.Play();
    }

    /// <summary>
    /// Handles the open/back trigger on the update side. While closed, it opens the pause menu if
    /// no other GUI, special mode or non-normal cognition mode is active. While open on MAIN with
    /// no prompt, the same trigger shows the exit prompt.
    /// </summary>
    public void LateUpdate()
    {
        if (!isOpen)
        {
            // The same conditions as the closed-menu check in OnGUI, but this uses
            // CheckMainMenuTriggerOnUpdate.
            if (((!PosGuiLayers.IsBusy) && !PosGuiLayers.SpecialSelectionMode && ((LogicManager.LogicManager.InterfaceManager as IRueInterfaceManager).CognitionBar.CurrentCognitionMode == CognitionMode.NORMAL) && !LogicManager.LogicManager.InterfaceManager.CursorManager.IsGUIOpen()) && PosGuiLayers.CheckMainMenuTriggerOnUpdate(isStartMenu))
            {
                Show(false);
            }
        }
        else if (currentScreen == MenuScreen.MAIN && !overlayVisible && PosGuiLayers.CheckMainMenuTriggerOnUpdate(isStartMenu))
        {
            // Raises the quit confirmation. It is only reached on the MAIN screen and only while
            // no other prompt is up.
            overlayVisible = true;
            showExitPrompt = true;
        }
    }

    /// <summary>
    /// Called by Unity for every GUI event. It either watches for open triggers while closed, or
    /// draws the whole menu and handles clicks. The order matters: loading resources, checking the
    /// resolution, taking the mouse snapshot, drawing the screen, drawing prompts, drawing the
    /// sub-screen, and finally consuming the event.
    /// </summary>
    public void OnGUI()
    {
        // A lower depth draws this GUI above GUI scripts with a higher depth.
        GUI.depth = -1;

        Event e = Event.current;
        // Fetched every call, because InterpretButton, the prompts and the save flow all use these
        // managers.
        cursorManager = LogicManager.LogicManager.InterfaceManager.CursorManager;
        screenFader = LogicManager.LogicManager.InterfaceManager.ScreenFader;

        if (!isOpen)
        {
            // Triggers are only honoured when no other GUI layer is busy or open and the cognition
            // bar is in normal mode.
            if ((!PosGuiLayers.IsBusy) && !PosGuiLayers.SpecialSelectionMode && ((LogicManager.LogicManager.InterfaceManager as IRueInterfaceManager).CognitionBar.CurrentCognitionMode == CognitionMode.NORMAL) && !cursorManager.IsGUIOpen())
            {
                if (PosGuiLayers.CheckMainMenuTrigger(isStartMenu))
                {
                    // Marks the event as used so other GUI code treats the trigger as consumed.
                    e.Use();
                    Show(false);
                }
                else if (PosGuiLayers.CheckSaveTrigger())
                {
                    e.Use();
                    Show(false);
                    // Opens straight onto the save screen. OpenSaveScreen loads textures itself if
                    // they were released.
                    OpenSaveScreen();
                }
                else if (PosGuiLayers.CheckLoadTrigger())
                {
                    e.Use();
                    Show(false);
                    OpenLoadScreen();
                }
            }

            // Called on every GUI event while closed, so the cursor manager knows the pointer is
            // not over this layer.
            cursorManager.NotifyHoverGUIExited(gameObject);

            return;
        }
        else
        {
            // The open menu counts as hovered GUI for its whole lifetime.
            cursorManager.NotifyHoverGUIEntered(gameObject);
        }

        // Hides any caption so it does not show through the menu.
        LogicManager.LogicManager.InterfaceManager.Caption.InstantHide();

        // Textures were never loaded, or OnMemoryLow released them.
        if (mainBackground == null)
        {
            LoadTextures();
        }

        // Rebuilds the font styles when the window size has changed since they were last built.
        if (Screen.width != ui.screenWidth || Screen.height != ui.screenHeight)
        {
            OnResolutionChange();
        }

        // Resets the one-press-per-event guard before any button is checked.
        usedEvent = false;

        mousePos = e.mousePosition;
        // Each of these PosGuiLayers queries is passed true. InterpretButton only acts on
        // mouse-up, while the down and held states are used to accept scroll-view drags.
        isMouseDown = PosGuiLayers.IsLeftMouseDown(true);
        isMouseUp = PosGuiLayers.IsLeftMouseUp(true);
        isMouseHeldDown = PosGuiLayers.IsLeftMouseHeldDown(true);

        // The MAIN screen stacks its buttons vertically. Each button's y is the previous y plus
        // that button's padded height plus a spacing of 20 canvas units.
        if (currentScreen == MenuScreen.MAIN)
        {
            if (!isStartMenu)
            {
                // In the pause menu, the game is blacked out behind the letterboxed background.
                // The start menu skips this.
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackBackground);
            }

            // For the start menu this call only computes backgroundRect and the scale factors
            // without drawing. The layout below depends on those values being current.
            DrawWideScreenImage(mainBackground, isStartMenu);

            // Every main button is centred horizontally on canvas x = 425.
            float mainButtonX = backgroundRect.x + 425f * xScaleFactor;
            float mainButtonY;
            float mainButtonSpacing = 20f * yScaleFactor;

            // With the Director's Cut on, the column starts 30 canvas units higher to make room
            // for the extra Gallery button.
            if (isStartMenu)
            {
                if (directorsCutOn) //adjust for director's cut - move buttons up a bit
                {
                    mainButtonY = backgroundRect.y + 340f * yScaleFactor; //up from 370
                }
                else
                {
                    mainButtonY = backgroundRect.y + 370f * yScaleFactor;
                }

                // DisplayLabel centres the label on the given point and returns a rectangle padded
                // on every side, which serves as both the hit area and the step height.
                Rect newGameRect = DisplayLabel(mainButtonX, mainButtonY, ui.newGameText, ui.centeredStyle32, true, true);

                // On the start menu, New Game starts at once with no prompt: it flags a new game,
                // records the scene change in the script context, fades music and screen over 3
                // seconds, and calls LoadNewLevel by name after the same 3 seconds.
                if (InterpretButton(newGameRect))
                {
                    if (startLevelName != null)
                    {
                        // Setting isFading stops every other button from responding during the
                        // 3-second fade.
                        isFading = true;
                        SaveGame.IsNewGame = true;

                        PosScript.GlobalContext.Set("PreviousScene", Application.loadedLevelName);
                        PosScript.GlobalContext.Set("CurrentScene", startLevelName);

                        StartMusicFade(3f);
                        screenFader.FadeOut(Color.black, 3f);
                        Invoke("LoadNewLevel", 3f);
                    }
                    else
                    {
                        Debug.LogError("No start level set!");
                    }
                }

                mainButtonY += newGameRect.height + mainButtonSpacing;

                // The label is always drawn but only clickable when Show found an autosave, and it
                // turns grey otherwise.
                Rect continueFromAutoRect = DisplayLabel(mainButtonX, mainButtonY, ui.continueFromAutoText, hasAutoSave ? ui.centeredStyle32 : ui.greyCenteredStyle32, true, true);

                if (hasAutoSave && InterpretButton(continueFromAutoRect))
                {
                    // Looks the autosave name up again at click time. Load starts a fade, and
                    // Update performs the load when the fade is done.
                    string autoSaveName = SaveGame.GetAutoSaveName(1);

                    if (autoSaveName != null)
                    {
                        Load(autoSaveName);
                    }
                }

                mainButtonY += continueFromAutoRect.height + mainButtonSpacing;

                Rect loadGameRect = DisplayLabel(mainButtonX, mainButtonY, ui.loadGameText, ui.centeredStyle32, true, true);

                if (InterpretButton(loadGameRect))
                {
                    OpenLoadScreen();
                }

                mainButtonY += loadGameRect.height + mainButtonSpacing;
            }
            else //Pause Menu
            {
                // Pause menu layout. It starts 20 canvas units higher than the start menu and goes
                // 30 higher again with the Director's Cut.
                if (directorsCutOn) //adjust for director's cut - move buttons up a bit
                {
                    mainButtonY = backgroundRect.y + 320f * yScaleFactor; //up from 350
                }
                else
                {
                    mainButtonY = backgroundRect.y + 350f * yScaleFactor;
                }

                // In the pause menu, New Game only raises a confirmation prompt. The prompt's Yes
                // button runs the same scene-change sequence as the start menu.
                Rect newGameRect = DisplayLabel(mainButtonX, mainButtonY, ui.newGameText, ui.centeredStyle32, true, true);

                if (InterpretButton(newGameRect))
                {
                    overlayVisible = true;
                    showNewGamePrompt = true;
                }

                mainButtonY += newGameRect.height + mainButtonSpacing;

                Rect returnRect = DisplayLabel(mainButtonX, mainButtonY, ui.returnToGameText, ui.centeredStyle32, true, true);

                // Return to Game closes the menu. Dismiss turns the cameras back on for a pause
                // menu.
                if (InterpretButton(returnRect))
                {
                    Dismiss();
                }
			    else if (PosGuiLayers.CheckMainMenuTrigger(isStartMenu))
			    {
                }

                mainButtonY += returnRect.height + mainButtonSpacing;

                // When saving is disabled, the Save label is still drawn in grey and advances the
                // column, so the buttons below keep their positions.
                if (!PosGuiLayers.IsSavingDisabled)
                {
                    Rect saveRect = DisplayLabel(mainButtonX, mainButtonY, ui.saveGameText, ui.centeredStyle32, true, true);

                    if (InterpretButton(saveRect))
                    {
                        OpenSaveScreen();
                    }

                    mainButtonY += saveRect.height + mainButtonSpacing;
                }
                else
                {
                    //Show grayed out save
                    Rect saveRect = DisplayLabel(mainButtonX, mainButtonY, ui.saveGameText, ui.greyCenteredStyle32, true, true);
                    // Advances the layout exactly as the enabled branch does.
                    mainButtonY += saveRect.height + mainButtonSpacing;
                }

                Rect loadRect = DisplayLabel(mainButtonX, mainButtonY, ui.loadGameText, ui.centeredStyle32, true, true);

                if (InterpretButton(loadRect))
                {
                    OpenLoadScreen();
                }

                mainButtonY += loadRect.height + mainButtonSpacing;
            }

            // Settings and Gallery both open on the gameplay tab and pick a new random background.
            Rect settingsRect = DisplayLabel(mainButtonX, mainButtonY, ui.settingsText, ui.centeredStyle32, true, true);

            if (InterpretButton(settingsRect))
            {
                currentScreen = MenuScreen.SETTINGS;
                currentSettingsScreen = SettingsScreen.GAMEPLAY;
                SelectRandomBackground();
            }

            mainButtonY += settingsRect.height + mainButtonSpacing;

            // The Gallery entry only exists with the Director's Cut on.
            if (directorsCutOn)
            {
                Rect galleryRect = DisplayLabel(mainButtonX, mainButtonY, ui.galleryText, ui.centeredStyle32, true, true);

                if (InterpretButton(galleryRect))
                {
                    currentScreen = MenuScreen.GALLERY;
                    currentSettingsScreen = SettingsScreen.GAMEPLAY;
                    SelectRandomBackground();
                }

                mainButtonY += settingsRect.height + mainButtonSpacing; //only increase if we have the extra item
            }

            //Google Play Achievements and Log-In Button
            if (PlayGameServices.isSignedIn())
            {
                // While signed in to PlayGameServices, the auto-login flag is switched on if it is
                // off, and an achievements entry is offered.
                if (!PosGooglePlay.GetAutoLogIn())
                {
                    PosGooglePlay.SetAutoLogIn(true);
                }
                Rect achievementsRect = DisplayLabel(mainButtonX, mainButtonY, LoadText("Google Achievements"), ui.centeredStyle32, true, true);
                if (InterpretButton(achievementsRect))
                {
                    PlayGameServices.showAchievements();
                }
                mainButtonY += achievementsRect.height + mainButtonSpacing;
            }
            else if (PosGooglePlay.ShowLoginButton())
            {
                // The login entry appears only when the player is not signed in and
                // PosGooglePlay.ShowLoginButton allows it.
                Rect loginRect = DisplayLabel(mainButtonX, mainButtonY, LoadText("Google Log-In"), ui.centeredStyle32, true, true);
                if (InterpretButton(loginRect))
                {
                    PosGooglePlay.LogIn();
                }
                mainButtonY += loginRect.height + mainButtonSpacing;
            }

            // The Episodes entry is only offered on the start menu and only when external links
            // are not hidden.
            if (isStartMenu && !PosGuiLayers.HideExternalLinks)
            {
                Rect commingSoonRect = DisplayLabel(mainButtonX, mainButtonY, ui.episodesText, ui.centeredStyle32, true, true);

                if (InterpretButton(commingSoonRect))
                {
                    currentScreen = MenuScreen.LINKS;
                }

                mainButtonY += commingSoonRect.height + mainButtonSpacing;
            }

		    float gameVersionHeight = 0f;
		    // The version text is anchored bottom-right, 10 canvas units in from the corner. Its
		    // height is used to stack the bug-report label directly above it.
		    gameVersionHeight = DisplayLabel(Screen.width - 10f * xScaleFactor, Screen.height - 10f * xScaleFactor, LoadText(PosGuiLayers.GameVersion), ui.lrStyle48).height;

            // With the lower-right style and no centring, DisplayLabel pulls the rectangle left by
            // its width and up by its height, so it ends at the given corner.
            Rect rBugRect = DisplayLabel(Screen.width - 10f * xScaleFactor, Screen.height - 10f * xScaleFactor - gameVersionHeight, LoadText("Report A Bug"), ui.lrStyle32); //changed to always create a bug report, even on start menu.
            // isOverlay is true, so this label stays clickable even while a prompt is showing.
            // Pressing it hides that prompt.
            if (InterpretButton(rBugRect, true))
            {
                overlayVisible = false;
                // PosBugReporter.isSendingBugReport is set below before the coroutine starts, so a
                // second press while a report is in progress only logs an error.
                if (PosBugReporter.isSendingBugReport)
                {
                    Debug.LogError("Currently sending a bug report; please wait.");
                }
                else
                {
                    // The pause menu is closed before the coroutine takes its screenshot. The
                    // start menu stays open.
                    if (!isStartMenu)
                    {
                        Dismiss();
                    }
                    PosBugReporter.isSendingBugReport = true;
                    StartCoroutine(ReportBug());
                }
            }
        }
        else if (currentScreen == MenuScreen.LINKS)
        {
            // The LINKS screen reuses the main background. DrawLinks draws its options from the
            // switch below.
            DrawWideScreenImage(mainBackground, isStartMenu);
        }
        else
        {
            // Sub-screens use a black fill plus a random background that is always drawn. That
            // call also refreshes backgroundRect and the scale factors.
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackBackground);

            DrawWideScreenImage(randomBackground, false);

            // The logo is inset by 40 canvas units. The exit button later uses the smaller 10-unit
            // inset from the panel corner.
            float logoPaddingX = 10f * yScaleFactor;
            float logoPaddingY = 40f * yScaleFactor;
            float logoWidth = logo.width * xScaleFactor;
            float logoHeight = logo.height * yScaleFactor;

            Rect logoRect;

            float contentWidth = 755f * xScaleFactor;
            float contentHeight = 846f * yScaleFactor;

            // Settings place the logo top-right and centre the panel between the background's left
            // edge and the logo. For example, at scale 1 with the logo at x = 1500, the panel x is
            // (0 + 1500 - 755) / 2 = 372.5.
            if (currentScreen == MenuScreen.SETTINGS)
            {
                logoRect = new Rect(backgroundRect.x + backgroundRect.width - logoWidth - logoPaddingY, backgroundRect.y + logoPaddingY, logoWidth, logoHeight);
                contentRect = new Rect((backgroundRect.x + logoRect.x - contentWidth) / 2f, backgroundRect.y + (backgroundRect.height - contentHeight) / 2f, contentWidth, contentHeight);
            }
            //Make Gallery twice as wide
            else if (currentScreen == MenuScreen.GALLERY && directorsCutOn)
            {
                logoRect = new Rect(backgroundRect.x + backgroundRect.width - logoWidth - logoPaddingY, backgroundRect.y + logoPaddingY, logoWidth, logoHeight);
                // The gallery panel is twice as wide. Its x is shifted 25 units left of the
                // settings formula, and its y is 25 units lower because the height term subtracts
                // 50 before halving.
                contentRect = new Rect((backgroundRect.x + logoRect.x - contentWidth - 50) / 2f, backgroundRect.y + (backgroundRect.height - (contentHeight - 50f)) / 2f, contentWidth * 2, contentHeight);
            }
            else
            {
                logoRect = new Rect(backgroundRect.x + logoPaddingY, backgroundRect.y + logoPaddingY, logoWidth, logoHeight);
                // Save and load place the logo top-left and centre the panel in the space between
                // the logo's right edge and the background's right edge.
                contentRect = new Rect((backgroundRect.x + backgroundRect.width + logoRect.x + logoRect.width - contentWidth) / 2f, backgroundRect.y + (backgroundRect.height - contentHeight) / 2f, contentWidth, contentHeight);
            }
            GUI.DrawTexture(logoRect, logo);
            GUI.DrawTexture(contentRect, contentFill);

            float exitButtonWidth = exitButton.width * xScaleFactor;
            float exitButtonHeight = exitButton.height * yScaleFactor;
            // The exit button sits inside the panel's top-right corner, inset by 10 canvas units.
            Rect exitButtonRect = new Rect(contentRect.x + contentRect.width - exitButtonWidth - logoPaddingX, contentRect.y + logoPaddingX, exitButtonWidth, exitButtonHeight);

            GUI.DrawTexture(exitButtonRect, exitButton);

            // The clickable area is 1.5 times the exit button's size on each axis, around the same
            // centre. For example, a 40x40 button gets a 60x60 area.
            Rect exitClickableRect = new Rect(exitButtonRect.center.x - exitButtonRect.width * 0.75f, exitButtonRect.center.y - exitButtonRect.height * 0.75f, exitButtonRect.width * 1.5f, exitButtonRect.height * 1.5f);
            if (InterpretButton(exitClickableRect))
            {
                // Returns to MAIN from any sub-screen. Prompt flags are not touched here.
                currentScreen = MenuScreen.MAIN;
            }
        }

        // Confirmation for New Game from the pause menu. Its Yes and No buttons pass isOverlay, so
        // they are the only buttons that respond while overlayVisible is set.
        if (showNewGamePrompt)
        {
			float promptWidth = 750f * xScaleFactor;
			float promptHeight = 175f * yScaleFactor;
            // Prompts are centred in backgroundRect, with Yes at 35% and No at 65% of the prompt
            // width.
            Rect promptRect = new Rect(backgroundRect.x + (backgroundRect.width - promptWidth) / 2f, backgroundRect.y + (backgroundRect.height - promptHeight) / 2f, promptWidth, promptHeight);

            GUI.DrawTexture(promptRect, contentFill);

            DisplayLabel(promptRect.x + promptWidth / 2f, promptRect.y + 50f * yScaleFactor, ui.newGamePromptText, ui.centeredStyle32, true, true);

            float buttonY = promptRect.y + promptHeight - 40f * yScaleFactor;
            Rect yesRect = DisplayLabel(promptRect.x + promptWidth * 0.35f, buttonY, ui.yesText, ui.centeredStyle30, true, true);
            Rect noRect = DisplayLabel(promptRect.x + promptWidth * 0.65f, buttonY, ui.noText, ui.centeredStyle30, true, true);

            // Yes closes the prompt, then runs the same 3-second fade and delayed LoadNewLevel as
            // the start menu's New Game.
            if (InterpretButton(yesRect, true))
            {
                if (startLevelName != null)
                {
                    showNewGamePrompt = false;
                    overlayVisible = false;
                    SaveGame.IsNewGame = true;
                    isFading = true;

                    PosScript.GlobalContext.Set("PreviousScene", Application.loadedLevelName);
                    PosScript.GlobalContext.Set("CurrentScene", startLevelName);

                    StartMusicFade(3f);
                    screenFader.FadeOut(Color.black, 3f);
                    Invoke("LoadNewLevel", 3f);
                }
                else
                {
                    Debug.LogError("No start level set!");
                }
            }
            else if (InterpretButton(noRect, true))
            {
                showNewGamePrompt = false;
                overlayVisible = false;
            }
        }

		// Quit confirmation raised from LateUpdate. Yes exits the application and No just closes
		// the prompt.
		if (showExitPrompt)
		{
			float promptWidth = 581f * xScaleFactor;
			float promptHeight = 175f * yScaleFactor;
			Rect promptRect = new Rect(backgroundRect.x + (backgroundRect.width - promptWidth) / 2f, backgroundRect.y + (backgroundRect.height - promptHeight) / 2f, promptWidth, promptHeight);

			GUI.DrawTexture(promptRect, contentFill);

			DisplayLabel(promptRect.x + promptWidth / 2f, promptRect.y + 50f * yScaleFactor, ui.exitPromptText, ui.centeredStyle32, true, true);

			float buttonY = promptRect.y + promptHeight - 50f * yScaleFactor;
			Rect yesRect = DisplayLabel(promptRect.x + promptWidth * 0.35f, buttonY, ui.yesText, ui.centeredStyle30, true, true);
			Rect noRect = DisplayLabel(promptRect.x + promptWidth * 0.65f, buttonY, ui.noText, ui.centeredStyle30, true, true);

			if (InterpretButton(yesRect, true))
			{
				Application.Quit();
			}
			else if (InterpretButton(noRect, true))
			{
				showExitPrompt = false;
				overlayVisible = false;
			}
		}

        // Sub-screen contents are drawn after the prompts above; those prompts only come from the
        // MAIN screen.
        switch(currentScreen)
        {
            case(MenuScreen.LOAD):
                DrawSaveLoad(false);
                break;

            case(MenuScreen.SAVE):
                DrawSaveLoad(true);
                break;

            case(MenuScreen.SETTINGS):
                DrawSettings();
                break;

            case(MenuScreen.GALLERY):
                // The gallery screen stays blank when the Director's Cut is off.
                if (directorsCutOn)
                {
                    DrawGallery();
                }
                break;

            case(MenuScreen.LINKS):
                DrawLinks();
                break;

            default:
                break;
        }

        // Any mouse down or up that reached the open menu is consumed, whether or not a button
        // took it.
        if (isMouseDown || isMouseUp)
        {
            e.Use();
        }
    }

    /// <summary>
    /// Coroutine for a bug report. It captures the console log at once, waits so the frame without
    /// the menu has finished rendering, takes a half-scale screenshot and hands both to
    /// PosBugReporter.
    /// </summary>
    IEnumerator ReportBug()
    {
        //Get console log
        string consoleLog = LogicManager.LogicManager.InterfaceManager.GetLog();

        //Wait for GUI and screen to properly render to Texture2Ds
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();//Wait another frame to hack around iOS issues

        // The 0.5 argument is passed to PosGuiLayers.TakeThumbnailedScreenshot.
        Texture2D texture = PosGuiLayers.TakeThumbnailedScreenshot(.5f);
        Debug.Log("Took screenshot for bug report.");

        PosBugReporter.ReportBug(texture, consoleLog);
    }

    /// <summary>
    /// Resets the list state and switches to the save screen. Setting reloadSavedGamesList makes
    /// the next DrawSaveLoad fetch the save list again.
    /// </summary>
    private void OpenSaveScreen()
    {
        if (mainBackground == null)
        {
            LoadTextures();
        }
        saveLoadScrollbarPosition = new Vector2(0f, 0f);
        selectedSaveGame = null;
        reloadSavedGamesList = true;
        currentScreen = MenuScreen.SAVE;
        SelectRandomBackground();
    }

    /// <summary>
    /// Same preparation as OpenSaveScreen, but it opens the load screen.
    /// </summary>
    private void OpenLoadScreen()
    {
        if (mainBackground == null)
        {
            LoadTextures();
        }
        saveLoadScrollbarPosition = new Vector2(0f, 0f);
        selectedSaveGame = null;
        reloadSavedGamesList = true;
        currentScreen = MenuScreen.LOAD;
        SelectRandomBackground();
    }

    /// <summary>
    /// Every texture passed here is loaded from under Interfaces/BonusContent/ and gives null when
    /// the asset is missing.
    /// </summary>
    private Texture2D LoadTexture(string textureName)
    {
        return Resources.Load("Interfaces/BonusContent/" + textureName, typeof(Texture2D)) as Texture2D;
    }

    /// <summary>
    /// Starts a load in two steps: this call only records the name and begins a fade-out. Update
    /// calls SaveGame.Load once ScreenFader.IsFadedOut reports true.
    /// </summary>
    public void Load(string saveName)
    {
        loadGameName = saveName;
        LogicManager.LogicManager.InterfaceManager.ScreenFader.FadeOut();
    }

    /// <summary>
    /// Drives three time-based tasks: lowering the music during a fade, starting a pending load
    /// once the screen is faded out, and calling SaveGame.LoadData once the scene load is finished.
    /// </summary>
    public void Update()
    {
        if (musicFadeTime > 0f)
        {
            // Counts down in seconds scaled by musicFadeSpeed. For example, with a 3-second fade,
            // after 1.5 seconds the multiplier is 1.5 / 3 = 0.5, and it reaches 0 and stays there.
            musicFadeTime = Mathf.Max(0f, musicFadeTime - Time.deltaTime * musicFadeSpeed);

            // mainVolumeSetter is only assigned when StartMusicFade finds the music object, and
            // musicFadeTime only becomes positive in that same case.
            mainVolumeSetter.FadeMultiplier = musicFadeTime / totalMusicFadeTime;
        }

        // SaveGame.Load's result is kept as isLoading, and the menu closes whether or not the load
        // succeeded.
        if (loadGameName != null && LogicManager.LogicManager.InterfaceManager.ScreenFader.IsFadedOut())
        {
            isLoading = SaveGame.Load(loadGameName);
            loadGameName = null;
            Dismiss();
        }

        // Waits until Unity is no longer loading a level before restoring the saved data, then
        // clears the flag so this runs only once.
        if (isLoading && !Application.isLoadingLevel)
        {
            SaveGame.LoadData();
            isLoading = false;
        }
    }

    /// <summary>
    /// Started after a save. It waits 10 counted frames plus one more, stores the scene thumbnail
    /// against the save name, unloads the thumbnail and uploads the save through PosGooglePlay. The
    /// menu was dismissed before this starts, so those frames render without it.
    /// </summary>
    public IEnumerator TriggerScreenshot()
    {
        while (screenshotNextFrame < 10)
        {
            screenshotNextFrame++;
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();

        // If the scene thumbnail failed to load, SaveScreenshot is skipped, but the upload below
        // still runs.
        if (saveGameThumb != null)
        {
            SaveGame.SaveScreenshot(newSaveScreenshotName, saveGameThumb);
            Resources.UnloadAsset(saveGameThumb);
            saveGameThumb = null;
        }


        PosGooglePlay.UploadSaveFile(newSaveScreenshotName);


        // Clearing both fields leaves the counter ready for the next save.
        newSaveScreenshotName = null;
        screenshotNextFrame = 0;
    }

    /// <summary>
    /// Called through Invoke from DrawSaveLoad. It destroys the previous preview texture before
    /// loading the new one, so only one preview texture exists at a time.
    /// </summary>
    private void UpdateSelectedSaveGameTexture()
    {
        if (selectedSaveGameTexture != null)
        {
            UnityEngine.Object.Destroy(selectedSaveGameTexture);
        }
        selectedSaveGameTexture = SaveGame.ScreenshotFor(selectedSaveGame.name);
    }

    /// <summary>
    /// Draws the save or load screen inside contentRect: a scrolling list of saves, Delete and
    /// Save/Load buttons, an optional cloud toggle, and the date and preview of the selection. It
    /// then draws the delete, save-name and overwrite prompts. isSave only changes the header and
    /// the main button's action.
    /// </summary>
    private void DrawSaveLoad(bool isSave)
    {
        float padding = 4f * yScaleFactor;
        float paddingY = 10f * yScaleFactor;
        float paddingX = 30f * yScaleFactor;
        float saveColumn = 120f * yScaleFactor;

        GUIContent screenHeaderContent = isSave ? ui.saveGameText : ui.loadGameText;
        Rect headerRect = DisplayLabel(contentRect.x + paddingY, contentRect.y + paddingY, screenHeaderContent, ui.ulStyle32);

        // The list fills the bottom 60% of the panel, inset 30 canvas units on each side. The
        // buttons are stacked above it.
        float scrollWidth = contentRect.width - paddingX * 2;
        float scrollHeight = contentRect.height * 0.6f;
        Rect scrollRect = new Rect(contentRect.x + paddingX, contentRect.y + contentRect.height - scrollHeight - paddingY, scrollWidth, scrollHeight);

        // Keeps the content at least as tall as the view, including on the first pass and when
        // there are no saves.
        if (saveLoadFullHeight < scrollRect.height)
        {
            saveLoadFullHeight = scrollRect.height;
        }

        // Room kept for the vertical scrollbar, so rows and hit areas do not run under it.
        float scrollbarSpacing = (GUI.skin.verticalScrollbarThumb.fixedWidth + 21f * xScaleFactor);
        // PosGuiLayers.ScrollFromInput applies the player's scrolling before the view is drawn.
        saveLoadScrollbarPosition = PosGuiLayers.ScrollFromInput(scrollRect, saveLoadScrollbarPosition, saveLoadFullHeight, true);
        // If ScrollFromInput consumed this event, the mouse-up is dropped, so it cannot also
        // select a row or clear the selection at the end of this method.
        if (isMouseUp && Event.current.type == EventType.used)
        {
            isMouseUp = false;
        }
        // The position the scroll view returns is only adopted when it changed while the mouse was
        // pressed, held or released, with no fade, prompt or button press in the way. Otherwise
        // the position from ScrollFromInput stands.
        Vector2 returnedSaveScrollbarPosition = GUI.BeginScrollView(scrollRect, saveLoadScrollbarPosition, new Rect(0f, 0f, scrollRect.width - scrollbarSpacing, saveLoadFullHeight));
        if (!saveLoadScrollbarPosition.Equals(returnedSaveScrollbarPosition) && !isFading && !overlayVisible && !usedEvent)
        {
            if (isMouseUp || isMouseDown || isMouseHeldDown)
            {
                cursorManager.EnableHoverGUIFlag(gameObject);
                saveLoadScrollbarPosition = returnedSaveScrollbarPosition;
            }
        }

        float saveY = 0f;
        float buttonOffset = scrollWidth - scrollbarSpacing;

        // SaveGame.SaveGames is reversed after fetching, so later entries come first.
        if (reloadSavedGamesList)
        {
            saveGames = SaveGame.SaveGames;
            saveGames.Reverse();
            reloadSavedGamesList = false;
        }

        // Converts row rectangles inside the scroll view into the screen coordinates of mousePos.
        // For example, with the list at (200, 400) scrolled down 90, a row at content y = 100 is
        // hit-tested at screen y = 410.
        Vector2 bgOffset = new Vector2(scrollRect.x, scrollRect.y) - saveLoadScrollbarPosition;

        GUIStyle saveGameStyle = ui.ulStyle36;

        foreach (SaveGameInfo saveGame in saveGames)
        {
            // Autosaves are kept in the list but given no row.
            if (saveGame.name.StartsWith("AutoSave")) //Don't show autosaves in menu
                continue;

            // Row text is taken from the save name. For example, "003_Kitchen" shows "#003" and
            // "Kitchen", and "003_My_Save" shows "#003" and "My_Save", because everything after
            // the first underscore is kept.
            string[] splitSaveName = saveGame.name.Split(new char[] { '_' });
            string drawSaveNumber = "#" + splitSaveName[0];
            string drawSaveName = string.Empty;

            // A name with no underscore, or nothing after it, shows the number only.
            if (saveGame.name.StartsWith(splitSaveName[0] + "_") && saveGame.name.Length > splitSaveName[0].Length + 1)
            {
                drawSaveName = saveGame.name.Substring(splitSaveName[0].Length + 1);
            }

            // Row hit area and highlight span the list width minus the scrollbar gap. Each row is
            // one padded header height tall, less 6 canvas units.
            Rect xRect = new Rect(0f, saveY, buttonOffset, headerRect.height - 6f * yScaleFactor);

            if (selectedSaveGame != null && selectedSaveGame.name == saveGame.name)
            {
                GUI.DrawTexture(xRect, selectionFill);
            }

            DisplayLabel(0f, saveY, new GUIContent(drawSaveNumber), saveGameStyle);
            DisplayLabel(saveColumn, saveY, new GUIContent(drawSaveName), saveGameStyle);

            // The scroll rectangle check stops rows that are scrolled out of view from being
            // clicked through the panel.
            if (scrollRect.Contains(mousePos) && InterpretButton(xRect, false, bgOffset))
            {
                selectedSaveGame = saveGame;
                // Invoke with zero delay runs the preview load outside this GUI event instead of
                // inside it.
                Invoke("UpdateSelectedSaveGameTexture", 0f);
            }

            // Rows advance by the padded header height plus 4 canvas units.
            saveY += headerRect.height + padding;
        }

        // Summed row height, which sizes the content on the next pass.
        saveLoadFullHeight = saveY;

        GUI.EndScrollView();

        float deleteWidth = deleteButton.width * yScaleFactor;
        float deleteHeight = deleteButton.height * yScaleFactor;
        // Delete sits above the list, 30 canvas units up, aligned with its left edge. It only
        // reacts once a save is selected.
        Rect deleteRect = new Rect(scrollRect.x, scrollRect.y - paddingX - deleteHeight, deleteWidth, deleteHeight);
        GUI.DrawTexture(deleteRect, deleteButton);
        DisplayLabel(deleteRect.x + deleteRect.width / 2f, deleteRect.y + deleteRect.height / 2f, ui.deleteText, ui.centeredStyle32, true, true);

        if (selectedSaveGame != null && InterpretButton(deleteRect))
        {
            overlayVisible = true;
            showDeletePrompt = true;
        }

        float longButtonWidth = saveLoadButton.width * yScaleFactor;
        float longButtonHeight = saveLoadButton.height * yScaleFactor;
        // The Save or Load button is stacked a further 30 canvas units above Delete.
        Rect longButtonRect = new Rect(scrollRect.x, deleteRect.y - paddingX - longButtonHeight, longButtonWidth, longButtonHeight);
        GUI.DrawTexture(longButtonRect, saveLoadButton);

        if (isSave)
        {
            DisplayLabel(longButtonRect.x + longButtonRect.width / 2f, longButtonRect.y + longButtonRect.height / 2f, ui.saveText, ui.centeredStyle32, true, true);

            if (InterpretButton(longButtonRect))
            {
                // No selection means a new slot: its number is one more than the highest numeric
                // prefix, zero-padded to three digits. For example, saves 001_A and 004_B give
                // 005, and a highest of 999 gives 1000 with no padding. Prefixes that fail to
                // parse, and autosaves, are skipped.
                if (selectedSaveGame == null)
                {
                    int maxSaveNum = 0;
                    foreach (SaveGameInfo saveGame in saveGames)
                    {
                        string[] splitSaveName = saveGame.name.Split(new char[] { '_' });
                        if (splitSaveName[0].StartsWith("AutoSave")) continue; //skip the Auto Save in this logic as it doesn't show up in menu
                        try
                        {
                            int saveNum = Int32.Parse(splitSaveName[0]);
                            if (saveNum > maxSaveNum)
                            {
                                maxSaveNum = saveNum;
                            }
                        }
                        catch
                        {
                        }
                    }
                    maxSaveNum++;
                    saveGameNamePrefix = "" + maxSaveNum;
                    while (saveGameNamePrefix.Length < 3)
                    {
                        saveGameNamePrefix = "0" + saveGameNamePrefix;
                    }
                }
                else
                {
                    // An existing selection keeps its number, and the suffix is everything after
                    // that number and its underscore.
                    string[] splitSaveName = selectedSaveGame.name.Split(new char[] { '_' });
                    saveGameNamePrefix = splitSaveName[0];
                }

                if (selectedSaveGame == null)
                {
                    // The suggested name for a new save is the translated scene name, falling back
                    // to SaveGame.GetFilesafeSceneName when no translation exists.
                    saveGameNameSuffix = PosTranslator.GetValue("GUI_SceneNames_" + Application.loadedLevelName, SaveGame.GetFilesafeSceneName());
                    showSavePrompt = true;
                    overlayVisible = true;
                }
                else
                {
                    saveGameNameSuffix = selectedSaveGame.name.Substring(saveGameNamePrefix.Length + 1);
                    // Overwriting goes through the overwrite prompt first, which deletes the old
                    // save and then opens the save-name prompt.
                    showOverwritePrompt = true;
                    overlayVisible = true;
                }
            }
        }
        else
        {
            DisplayLabel(longButtonRect.x + longButtonRect.width / 2f, longButtonRect.y + longButtonRect.height / 2f, ui.loadText, ui.centeredStyle32, true, true);

            // Load needs a selection. It starts a 1-second fade and records the name, and Update
            // performs the load when the fade is done. isFading blocks any further clicks in the
            // meantime.
            if (selectedSaveGame != null && InterpretButton(longButtonRect))
            {
                LogicManager.LogicManager.InterfaceManager.ScreenFader.FadeOut(1f);
                isFading = true;
                loadGameName = selectedSaveGame.name;
                reloadSavedGamesList = true;
            }
        }

        // The cloud toggle appears only in the Steam build and only when cloud storage is enabled
        // for the account.
        if (PosGuiLayers.IsSteamVersion && Steamworks.SteamRemoteStorage.IsCloudEnabledForAccount())
        {
            float cloudSaveWidth = cloudOn.width * xScaleFactor;
            float cloudSaveHeight = cloudOn.height * xScaleFactor;
            Rect cloudSave = new Rect(longButtonRect.center.x - cloudSaveWidth / 2f, longButtonRect.y - cloudSaveHeight - 20f * xScaleFactor, cloudSaveWidth, cloudSaveHeight);
            // The icon shows the current app-level cloud setting. Clicking it flips the setting,
            // switches SaveGame to the matching storage type and reloads the list from that
            // storage.
            if (Steamworks.SteamRemoteStorage.IsCloudEnabledForApp())
            {
                GUI.DrawTexture(cloudSave, cloudOn);
                if (InterpretButton(cloudSave))
                {
                    Steamworks.SteamRemoteStorage.SetCloudEnabledForApp(false);
                    SaveGame.SetSaveGameType(new PosSaveGameFile());
                    reloadSavedGamesList = true;
                }
            }
            else
            {
                GUI.DrawTexture(cloudSave, cloudOff);
                if (InterpretButton(cloudSave))
                {
                    Steamworks.SteamRemoteStorage.SetCloudEnabledForApp(true);
                    SaveGame.SetSaveGameType(new PosSaveGameSteam());
                    reloadSavedGamesList = true;	
                }
            }
        }

        // A mouse-up that no button consumed, with no prompt open, clears the selection. Clicking
        // an empty part of the panel therefore deselects.
        if (!overlayVisible && isMouseUp && !usedEvent)
        {
            selectedSaveGame = null;
        }

        if (selectedSaveGame != null)
        {
            // Two-digit month/day/year, then on a second line the 12-hour time followed by the
            // AM/PM designator.
            string dateString = selectedSaveGame.timestamp.ToString("MM/dd/yy\nhh:mmtt");
            // Anchored at its lower-right corner, 30 canvas units in from the panel's right edge.
            Rect dateRect = DisplayLabel(contentRect.x + contentRect.width - paddingX, deleteRect.y + headerRect.height, new GUIContent(dateString), ui.lrStyle32);

            if (selectedSaveGameTexture != null)
            {
                // The preview fits into the box between Delete and the date label, below the
                // header. It first fills the box width; if that makes it too tall, it fills the
                // height instead, keeping the aspect ratio in both cases.
                float imageMinX = deleteRect.x + deleteRect.width + paddingY;
                float imageMaxX = dateRect.x - paddingY;
                float imageMinY = headerRect.y + headerRect.height + paddingY;
                float imageMaxY = deleteRect.y + deleteRect.height;
                float imageMaxWidth = imageMaxX - imageMinX;
                float imageHeight = selectedSaveGameTexture.height * (imageMaxWidth / selectedSaveGameTexture.width);
                if (imageHeight > imageMaxY - imageMinY)
                {
                    imageHeight = imageMaxY - imageMinY;
                    // For example, a 256x144 image in a box 400 wide and 200 tall is 225 tall at
                    // full width, so it is reduced to 200 tall and about 355.6 wide.
                    imageMaxWidth = selectedSaveGameTexture.width * (imageHeight / selectedSaveGameTexture.height);
                }
                // Centred horizontally in the box and aligned to its bottom edge.
                float imageX = (imageMaxX + imageMinX - imageMaxWidth) / 2f;
                float imageY = imageMaxY - imageHeight;
                Rect imageRect = new Rect(imageX, imageY, imageMaxWidth, imageHeight);
                GUI.DrawTexture(imageRect, selectedSaveGameTexture);
            }
        }

        // Delete confirmation. Yes removes the save from SaveGame and from PosGooglePlay, then
        // reloads the list and clears the selection. Both answers close the prompt.
        if (showDeletePrompt)
        {
            float promptWidth = 581f * xScaleFactor;
            float promptHeight = 175f * yScaleFactor;
            Rect promptRect = new Rect(backgroundRect.x + (backgroundRect.width - promptWidth) / 2f, backgroundRect.y + (backgroundRect.height - promptHeight) / 2f, promptWidth, promptHeight);

            GUI.DrawTexture(promptRect, contentFill);

            DisplayLabel(promptRect.x + promptWidth / 2f, promptRect.y + 50f * yScaleFactor, ui.deletePromptText, ui.centeredStyle32, true, true);

            float buttonY = promptRect.y + promptHeight - 50f * yScaleFactor;
            Rect yesRect = DisplayLabel(promptRect.x + promptWidth * 0.35f, buttonY, ui.yesText, ui.centeredStyle30, true, true);
            Rect noRect = DisplayLabel(promptRect.x + promptWidth * 0.65f, buttonY, ui.noText, ui.centeredStyle30, true, true);

            if (InterpretButton(yesRect, true))
            {
                if (selectedSaveGame != null)
                {
                    SaveGame.Delete(selectedSaveGame.name);
                    PosGooglePlay.DeleteSaveFile(selectedSaveGame.name);
                    reloadSavedGamesList = true;
                    selectedSaveGame = null;
                }
                showDeletePrompt = false;
                overlayVisible = false;
            }
            else if (InterpretButton(noRect, true))
            {
                showDeletePrompt = false;
                overlayVisible = false;
            }
        }

        // Save-name prompt. The name field is a button styled like a text field that opens the
        // on-screen keyboard. The save button only works once the cleaned suffix is not empty.
        if (showSavePrompt)
        {
            float promptWidth = 581f * xScaleFactor;
            float promptHeight = 175f * yScaleFactor;
            Rect promptRect = new Rect(backgroundRect.x + (backgroundRect.width - promptWidth) / 2f, backgroundRect.y + (backgroundRect.height - promptHeight) / 2f, promptWidth, promptHeight);

            GUI.DrawTexture(promptRect, contentFill);

            Rect inputRect = new Rect(promptRect.x + paddingX, promptRect.y + paddingX, promptRect.width - paddingX * 2f, headerRect.height + paddingY - 6f * yScaleFactor);
            GUIStyle saveNameStyle = new GUIStyle(GUI.skin.textField);
            saveNameStyle.alignment = TextAnchor.MiddleLeft;
            saveNameStyle.normal.textColor = Color.white;
            // Built on every pass, sized like the other 26-point styles.
            interfaceFont.ForSize(saveNameStyle, Mathf.CeilToInt(26f * yScaleFactor));

            float returnButtonY = promptRect.y + promptHeight - 50f * yScaleFactor;
            Rect returnButtonRect = DisplayLabel(promptRect.x + promptWidth * 0.5f, returnButtonY, ui.saveGameText, ui.centeredStyle30, true, true);

            bool returnMet = false;

            // The first press opens a keyboard pre-filled with the current suffix, and later
            // presses re-activate the same keyboard.
            if (GUI.Button(inputRect, new GUIContent(saveGameNameSuffix), saveNameStyle))
            {
                if (ui.touchKeyboard == null)
                {
                    ui.touchKeyboard = TouchScreenKeyboard.Open(saveGameNameSuffix);
                }
                else
                {
                    ui.touchKeyboard.active = true;
                }
            }
            if (ui.touchKeyboard != null)
            {
                // The keyboard's text is copied once it closes, and copied again and treated as
                // confirmation when it reports done.
                if (!ui.touchKeyboard.active)
                {
                    saveGameNameSuffix = ui.touchKeyboard.text;
                }
                if (ui.touchKeyboard.done == true)
                {
                    saveGameNameSuffix = ui.touchKeyboard.text;
                    returnMet = true;
                }
            }
            // Cleaned on every pass, so typed characters that cannot appear in a file name never
            // reach SaveGame.Save.
            saveGameNameSuffix = PosGuiLayers.RemoveInvalidFilenameCharacters(saveGameNameSuffix);


            if (saveGameNameSuffix != string.Empty)
            {
                if (InterpretButton(returnButtonRect, true) || returnMet)
                {
                    screenshotNextFrame = 0;
                    // The save is written before the menu closes. The returned name drives the
                    // thumbnail step, and when it is null no thumbnail coroutine starts.
                    newSaveScreenshotName = SaveGame.Save(saveGameNamePrefix + "_" + saveGameNameSuffix);
                    reloadSavedGamesList = true;
                    showSavePrompt = false;
                    overlayVisible = false;
                    Dismiss();

                    if (newSaveScreenshotName != null)
                    {
                        // The thumbnail is a resource named after the current scene. A missing one
                        // is logged, and TriggerScreenshot then skips storing it.
                        saveGameThumb = Resources.Load("Interfaces/MainMenu/Thumbnails/" + Application.loadedLevelName, typeof(Texture2D)) as Texture2D;
                        if (saveGameThumb == null)
                        {
                            Debug.LogError("Couldn't load thumbnail for " + Application.loadedLevelName);
                        }
                        StartCoroutine(TriggerScreenshot());
                    }
                }
            }
        }

        // Overwrite confirmation. Yes deletes the old save and opens the save-name prompt with the
        // same number and suffix, leaving overlayVisible set. No closes the prompt without
        // changes.
        if (showOverwritePrompt)
        {
            float promptWidth = 581f * xScaleFactor;
            float promptHeight = 175f * yScaleFactor;
            Rect promptRect = new Rect(backgroundRect.x + (backgroundRect.width - promptWidth) / 2f, backgroundRect.y + (backgroundRect.height - promptHeight) / 2f, promptWidth, promptHeight);

            GUI.DrawTexture(promptRect, contentFill);

            DisplayLabel(promptRect.x + promptWidth / 2f, promptRect.y + 50f * yScaleFactor, ui.overwritePromptText, ui.centeredStyle32, true, true);

            float buttonY = promptRect.y + promptHeight - 50f * yScaleFactor;
            Rect yesRect = DisplayLabel(promptRect.x + promptWidth * 0.35f, buttonY, ui.yesText, ui.centeredStyle30, true, true);
            Rect noRect = DisplayLabel(promptRect.x + promptWidth * 0.65f, buttonY, ui.noText, ui.centeredStyle30, true, true);

            if (InterpretButton(yesRect, true))
            {
                if (selectedSaveGame != null)
                {
                    SaveGame.Delete(selectedSaveGame.name);
                    PosGooglePlay.DeleteSaveFile(selectedSaveGame.name);
                    selectedSaveGame = null;
                }
                showOverwritePrompt = false;
                showSavePrompt = true;
            }
            else if (InterpretButton(noRect, true))
            {
                showOverwritePrompt = false;
                overlayVisible = false;
            }
        }
    }

    /// <summary>
    /// Draws the settings panel: a title, three tab labels joined by lines into tab outlines, then
    /// the option rows of the active tab. Toggles write to PosPrefsManager at once and mark the
    /// current value with an underline.
    /// </summary>
    private void DrawSettings()
    {
        float paddingY = 10f * yScaleFactor;
        float paddingX = 40f * yScaleFactor;

        Rect settingsTextRect = DisplayLabel(contentRect.x + paddingY, contentRect.y + paddingY, ui.settingsText, ui.ulStyle32);

        // Tab labels sit 80 canvas units below the title, centred at one sixth, one half and five
        // sixths of the panel width. They use exact rectangles so the line positions can be
        // computed from them.
        float tabSpacingY = settingsTextRect.y + settingsTextRect.height + paddingX * 2f;
        Rect gameplayTextRect = DisplayLabel(contentRect.x + contentRect.width * (1f / 6f), tabSpacingY, ui.settingsGameplayText, ui.ucStyle30, true, false, true);
        Rect audioTextRect = DisplayLabel(contentRect.x + contentRect.width * (1f / 2f), tabSpacingY, ui.settingsAudioText, ui.ucStyle30, true, false, true);
        Rect displayTextRect = DisplayLabel(contentRect.x + contentRect.width * (5f / 6f), tabSpacingY, ui.settingsDisplayText, ui.ucStyle30, true, false, true);

        // Outline lines split halfway between neighbouring labels and are 3 canvas units thick,
        // but never thinner than 1 pixel.
        float separatorMinX = contentRect.x + paddingY;
        float separatorMidX1 = (gameplayTextRect.xMax + audioTextRect.x) / 2f;
        float separatorMidX2 = (audioTextRect.xMax + displayTextRect.x) / 2f;
        float separatorMaxX = contentRect.x + contentRect.width - paddingY;
        float width = Mathf.Max(3f * yScaleFactor, 1f);

        // The active tab's line sits at the top of its label, while inactive tabs get a line at
        // the bottom. Together they outline the selected tab.
        Rect separatorRect1 = new Rect(separatorMinX, gameplayTextRect.y, separatorMidX1 - separatorMinX, width);
        if (currentSettingsScreen != SettingsScreen.GAMEPLAY)
        {
            separatorRect1.y += gameplayTextRect.height;
        }
        GUI.DrawTexture(separatorRect1, whiteLine);

        Rect separatorRect2 = new Rect(separatorMidX1, audioTextRect.y, separatorMidX2 - separatorMidX1, width);
        if (currentSettingsScreen != SettingsScreen.AUDIO)
        {
            separatorRect2.y += audioTextRect.height;
        }
        GUI.DrawTexture(separatorRect2, whiteLine);

        Rect separatorRect3 = new Rect(separatorMidX2, displayTextRect.y, separatorMaxX - separatorMidX2, width);
        if (currentSettingsScreen != SettingsScreen.DISPLAY)
        {
            separatorRect3.y += displayTextRect.height;
        }
        GUI.DrawTexture(separatorRect3, whiteLine);

        // Vertical joins connect a raised line to a lowered one. Gameplay active needs only the
        // left join, Display active only the right join, and Audio active both.
        if (currentSettingsScreen != SettingsScreen.DISPLAY)
        {
            GUI.DrawTexture(new Rect(separatorMidX1 - width / 2f, tabSpacingY, width, gameplayTextRect.height + width), whiteLine);
        }
        if (currentSettingsScreen != SettingsScreen.GAMEPLAY)
        {
            GUI.DrawTexture(new Rect(separatorMidX2 - width / 2f, tabSpacingY, width, displayTextRect.height + width), whiteLine);
        }

        // Hit areas are widened to the full line span, so the whole tab strip is clickable, not
        // just the text.
        gameplayTextRect = new Rect(separatorMinX, gameplayTextRect.y, separatorMidX1 - separatorMinX, gameplayTextRect.height);
        audioTextRect = new Rect(separatorMidX1, audioTextRect.y, separatorMidX2 - separatorMidX1, audioTextRect.height);
        displayTextRect = new Rect(separatorMidX2, displayTextRect.y, separatorMaxX - separatorMidX2, displayTextRect.height);

        if (InterpretButton(gameplayTextRect))
        {
            currentSettingsScreen = SettingsScreen.GAMEPLAY;
        }

        if (InterpretButton(audioTextRect))
        {
            currentSettingsScreen = SettingsScreen.AUDIO;
        }

        if (InterpretButton(displayTextRect))
        {
            currentSettingsScreen = SettingsScreen.DISPLAY;
        }

        // Audio sliders start at this fixed x, and every slider ends 20 canvas units inside the
        // panel's right edge.
        float labelResetX = 420f * xScaleFactor;
        float maxX = contentRect.xMax - 20f * xScaleFactor;
        // Slider height is the thumb texture height scaled by 1.4. Sliders are centred vertically
        // on their label row.
        float resizedHorizontalScrollbarHeight = horizontalScrollbarThumb.height * 1.4f * xScaleFactor;
        float optionX = separatorMinX + 10f * xScaleFactor;
        float optionY = gameplayTextRect.yMax + paddingX * 2f;

        switch(currentSettingsScreen)
        {
            case(SettingsScreen.GAMEPLAY):
                Rect gameplayHintsText = DisplayLabel(optionX, optionY, ui.settingsGameplayHintsText, ui.ulStyle32);
                Rect gameplayHintsOn = DisplayLabel(gameplayHintsText.x + gameplayHintsText.width + paddingX, optionY, ui.onText, ui.ulStyle32);
                Rect gameplayHintsOff = DisplayLabel(gameplayHintsOn.x + gameplayHintsOn.width + paddingX, optionY, ui.offText, ui.ulStyle32);

                // Each toggle row reads the preference, underlines On or Off to match it, and
                // writes the preference when either label is clicked.
                bool gameplayHints = PosPrefsManager.GetGameplayHints();

                if (gameplayHints)
                {
                    DrawUnderline(gameplayHintsOn);
                }
                else
                {
                    DrawUnderline(gameplayHintsOff);
                }

                if (InterpretButton(gameplayHintsOn))
                {
                    PosPrefsManager.SetGameplayHints(true);
                }

                if (InterpretButton(gameplayHintsOff))
                {
                    PosPrefsManager.SetGameplayHints(false);
                }

                optionY += gameplayHintsText.height + paddingX;

                Rect gameplaySubtitlesText = DisplayLabel(optionX, optionY, ui.settingsGameplaySubtitlesText, ui.ulStyle32);
                Rect gameplaySubtitlesOn = DisplayLabel(gameplaySubtitlesText.x + gameplaySubtitlesText.width + paddingX, optionY, ui.onText, ui.ulStyle32);
                Rect gameplaySubtitlesOff = DisplayLabel(gameplaySubtitlesOn.x + gameplaySubtitlesOn.width + paddingX, optionY, ui.offText, ui.ulStyle32);

                bool gameplaySubtitles = PosPrefsManager.GetGameplaySubtitles();

                if (gameplaySubtitles)
                {
                    DrawUnderline(gameplaySubtitlesOn);
                }
                else
                {
                    DrawUnderline(gameplaySubtitlesOff);
                }

                if (InterpretButton(gameplaySubtitlesOn))
                {
                    PosPrefsManager.SetGameplaySubtitles(true);
                }

                if (InterpretButton(gameplaySubtitlesOff))
                {
                    PosPrefsManager.SetGameplaySubtitles(false);
                }

                optionY += gameplaySubtitlesText.height + paddingX;

                Rect gameplayTutorialsText = DisplayLabel(optionX, optionY, ui.settingsGameplayTutorialsText, ui.ulStyle32);
                Rect gameplayTutorialsOn = DisplayLabel(gameplayTutorialsText.x + gameplayTutorialsText.width + paddingX, optionY, ui.onText, ui.ulStyle32);
                Rect gameplayTutorialsOff = DisplayLabel(gameplayTutorialsOn.x + gameplayTutorialsOn.width + paddingX, optionY, ui.offText, ui.ulStyle32);

                bool gameplayTutorials = PosPrefsManager.GetGameplayTutorials();

                if (gameplayTutorials)
                {
                    DrawUnderline(gameplayTutorialsOn);
                }
                else
                {
                    DrawUnderline(gameplayTutorialsOff);
                }

                if (InterpretButton(gameplayTutorialsOn))
                {
                    PosPrefsManager.SetGameplayTutorials(true);
                }

                if (InterpretButton(gameplayTutorialsOff))
                {
                    PosPrefsManager.SetGameplayTutorials(false);
                }

                optionY += gameplayTutorialsText.height + paddingX;

                // Swaps in the custom slider textures. The matching UnsetScrollbarStyle call must
                // follow, or other GUI would keep these styles.
                SetScrollbarStyle();
                // Maps a font size between 0.25 and 2.0 onto a slider between 0 and 1, and back.
                // For example, size 1.0 shows as (1.0 - 0.25) / 1.75 = 0.4286.
                float fontPref = (PosPrefsManager.GetFontSize() - 0.25f) / 1.75f;
                Rect fontSizeText = DisplayLabel(optionX, optionY, ui.settingsGameplayFontSizeText, ui.ulStyle32);
                float fontSizeX = fontSizeText.xMax + 20f * xScaleFactor;
                float fontY = UnityEngine.GUI.HorizontalSlider(new Rect(fontSizeX, optionY + (fontSizeText.height - resizedHorizontalScrollbarHeight) / 2f, maxX - fontSizeX, resizedHorizontalScrollbarHeight), fontPref, 0f, 1f);
                // Written back on every pass, not only when the slider moves.
                PosPrefsManager.SetFontSize(fontY * 1.75f + 0.25f);
                optionY += fontSizeText.height + paddingX;
                UnsetScrollbarStyle();

                if (directorsCutOn)
                {
                    Rect gameplayCommentaryText = DisplayLabel(optionX, optionY, ui.settingsGameplayCommentaryText, ui.ulStyle32);
                    Rect gameplayCommentaryOn = DisplayLabel(gameplayCommentaryText.x + gameplayCommentaryText.width + paddingX, optionY, ui.onText, ui.ulStyle32);
                    Rect gameplayCommentaryOff = DisplayLabel(gameplayCommentaryOn.x + gameplayCommentaryOn.width + paddingX, optionY, ui.offText, ui.ulStyle32);

                    // Refreshes the static copy of the commentary preference while this row is
                    // drawn.
                    commentaryOption = PosPrefsManager.GetGameplayCommentary();

                    if (commentaryOption)
                    {
                        DrawUnderline(gameplayCommentaryOn);
                    }
                    else
                    {
                        DrawUnderline(gameplayCommentaryOff);
                    }

                    if (InterpretButton(gameplayCommentaryOn))
                    {
                        PosPrefsManager.SetGameplayCommentary(true);
                        //Added Commentary Tutorial
                        string tutorialKey = "GUI_DC_Tutorial";
                        // The tutorial shows once: the PlayerPrefs flag is set before it is shown,
                        // so later presses of On skip it.
                        if (PlayerPrefs.GetInt(tutorialKey, 0) == 0)
                        {
                            PlayerPrefs.SetInt(tutorialKey, 1);

                            IRueInterfaceManager irueMgr = LogicManager.LogicManager.InterfaceManager as IRueInterfaceManager;
                            irueMgr.BonusContent.Show(null, "DC_Tutorial", string.Empty);
                        }

                    }

                    if (InterpretButton(gameplayCommentaryOff))
                    {
                        PosPrefsManager.SetGameplayCommentary(false);
                    }

                    optionY += gameplayCommentaryText.height + paddingX;
                }

                Rect languageText = DisplayLabel(optionX, optionY, ui.settingsGameplayLanguageText, ui.ulStyle32);

                // numPerRow counts the language options placed so far. When it equals three, x
                // goes back to just after the label and y moves down one row.
                int numPerRow = 0;
                optionX = languageText.x + languageText.width + paddingX;

                List<string> languageKeys = PosTranslator.GetLanguageKeys();

                foreach (string languageKey in languageKeys)
                {
                    if (numPerRow == 3)
                    {
                        optionX = languageText.x + languageText.width + paddingX;
                        optionY += languageText.height + paddingX;
                    }

                    Rect languageOption = DisplayLabel(optionX, optionY, LoadText(PosTranslator.GetLanguage(languageKey)), ui.ulStyle32);
                    optionX += languageOption.width + paddingX;

                    // The active language is underlined and cannot be clicked. Any other language
                    // is a button.
                    if (languageKey == PosPrefsManager.GetGameplayLanguage())
                    {
                        DrawUnderline(languageOption);
                    }
                    else if (InterpretButton(languageOption))
                    {
                        PosPrefsManager.SetGameplayLanguage(languageKey);

                        // Rebuilds this menu's labels, then tells every PosClickableObject in the
                        // scene to refresh its text.
                        OnLanguageChange();

                        UnityEngine.Object[] objects = FindObjectsOfType(typeof(PosClickableObject));

                        foreach (UnityEngine.Object o in objects)
                        {
                            PosClickableObject pco = o as PosClickableObject;

                            if (pco != null)
                            {
                                pco.OnLanguageChange();
                            }
                        }
                    }

                    numPerRow++;
                }

                optionY += languageText.height + paddingX;
                break;

            case(SettingsScreen.AUDIO):
                SetScrollbarStyle();

                Rect audioMasterText = DisplayLabel(optionX, optionY, ui.settingsAudioMasterText, ui.ulStyle32);
                // Each audio slider runs from 0.001 to 1, so HorizontalSlider never returns
                // exactly zero. The value is written back on every pass.
                PosPrefsManager.SetAudioMaster(UnityEngine.GUI.HorizontalSlider(new Rect(labelResetX, optionY + (audioMasterText.height - resizedHorizontalScrollbarHeight) / 2f, maxX - labelResetX, resizedHorizontalScrollbarHeight), PosPrefsManager.GetAudioMaster(), 0.001f, 1f));
                optionY += audioMasterText.height + paddingX;

                Rect audioMusicText = DisplayLabel(optionX, optionY, ui.settingsAudioMusicText, ui.ulStyle32);
                PosPrefsManager.SetAudioMusic(UnityEngine.GUI.HorizontalSlider(new Rect(labelResetX, optionY + (audioMusicText.height - resizedHorizontalScrollbarHeight) / 2f, maxX - labelResetX, resizedHorizontalScrollbarHeight), PosPrefsManager.GetAudioMusic(), 0.001f, 1f));
                optionY += audioMusicText.height + paddingX;

                Rect audioSFXText = DisplayLabel(optionX, optionY, ui.settingsAudioSFXText, ui.ulStyle32);
                PosPrefsManager.SetAudioSFX(UnityEngine.GUI.HorizontalSlider(new Rect(labelResetX, optionY + (audioSFXText.height - resizedHorizontalScrollbarHeight) / 2f, maxX - labelResetX, resizedHorizontalScrollbarHeight), PosPrefsManager.GetAudioSFX(), 0.001f, 1f));
                optionY += audioSFXText.height + paddingX;

                Rect audioVoicesText = DisplayLabel(optionX, optionY, ui.settingsAudioVoicesText, ui.ulStyle32);
                PosPrefsManager.SetAudioVoices(UnityEngine.GUI.HorizontalSlider(new Rect(labelResetX, optionY + (audioVoicesText.height - resizedHorizontalScrollbarHeight) / 2f, maxX - labelResetX, resizedHorizontalScrollbarHeight), PosPrefsManager.GetAudioVoices(), 0.001f, 1f));
                optionY += audioVoicesText.height + paddingX;

                UnsetScrollbarStyle();
                break;

            case(SettingsScreen.DISPLAY):
                // The anti-aliasing row offers 0, 2, 4 and 8. A stored value outside these four
                // gets no underline.
                if (!isMobile)
                {
                    Rect antiAliasingText = DisplayLabel(optionX, optionY, ui.settingsDisplayAntiAliasingText, ui.ulStyle32);
                    Rect antiAliasingZero = DisplayLabel(antiAliasingText.x + antiAliasingText.width + paddingX, optionY, ui.zeroText, ui.ulStyle32);
                    Rect antiAliasingTwo = DisplayLabel(antiAliasingZero.x + antiAliasingZero.width + paddingX, optionY, ui.twoText, ui.ulStyle32);
                    Rect antiAliasingFour = DisplayLabel(antiAliasingTwo.x + antiAliasingTwo.width + paddingX, optionY, ui.fourText, ui.ulStyle32);
                    Rect antiAliasingEight = DisplayLabel(antiAliasingFour.x + antiAliasingFour.width + paddingX, optionY, ui.eightText, ui.ulStyle32);

                    int antiAliasingPref = PosPrefsManager.GetDisplayAA();

                    if (antiAliasingPref == 0)
                    {
                        DrawUnderline(antiAliasingZero);
                    }
                    else if (antiAliasingPref == 2)
                    {
                        DrawUnderline(antiAliasingTwo);
                    }
                    else if (antiAliasingPref == 4)
                    {
                        DrawUnderline(antiAliasingFour);
                    }
                    else if (antiAliasingPref == 8)
                    {
                        DrawUnderline(antiAliasingEight);
                    }

                    if (InterpretButton(antiAliasingZero))
                    {
                        PosPrefsManager.SetDisplayAA(0);
                    }

                    if (InterpretButton(antiAliasingTwo))
                    {
                        PosPrefsManager.SetDisplayAA(2);
                    }

                    if (InterpretButton(antiAliasingFour))
                    {
                        PosPrefsManager.SetDisplayAA(4);
                    }

                    if (InterpretButton(antiAliasingEight))
                    {
                        PosPrefsManager.SetDisplayAA(8);
                    }

                    optionY += antiAliasingText.height + paddingX;
                }
                else
                {
                    // Frame-rate unlock row: No writes false and Yes writes true, and both pass 60
                    // to SetUnlockFramerate.
                    Rect vsyncText = DisplayLabel(optionX, optionY, LoadText("UnlockFPS"), ui.ulStyle32);
                    Rect vsyncOff = DisplayLabel(vsyncText.xMax + paddingX, optionY, ui.noText, ui.ulStyle32);
                    Rect vsyncOn = DisplayLabel(vsyncOff.xMax + paddingX, optionY, ui.yesText, ui.ulStyle32);
                    bool unlock = PosPrefsManager.GetUnlockFramerate();
                    if (unlock)
                    {
                        DrawUnderline(vsyncOn);
                    }
                    else
                    {
                        DrawUnderline(vsyncOff);
                    }
                    if (InterpretButton(vsyncOn))
                    {
                        PosPrefsManager.SetUnlockFramerate(true, 60);
                    }
                    if (InterpretButton(vsyncOff))
                    {
                        PosPrefsManager.SetUnlockFramerate(false, 60);
                    }

                    optionY += vsyncText.height + paddingX;
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Draws the Director's Cut gallery: a header texture with three clickable tab regions, then a
    /// scrolling grid of thumbnails three to a row for the selected tab. Clicking a thumbnail opens
    /// the bonus viewer with its title and description, or the video player for the video tab.
    /// </summary>
    private void DrawGallery()
    {
        float paddingY = 10f * yScaleFactor;
        float contentWidth = 755f * xScaleFactor;
        float contentHeight = 746f * yScaleFactor;

        float logoPaddingY = 40f * yScaleFactor;

        float logoWidth = logo.width * xScaleFactor;
        float logoHeight = logo.height * yScaleFactor;

        Rect logoRect;

        logoRect = new Rect(backgroundRect.x + backgroundRect.width - logoWidth - logoPaddingY, backgroundRect.y + logoPaddingY, logoWidth, logoHeight);

        Rect galleryTextRect = DisplayLabel(contentRect.x + paddingY, contentRect.y + paddingY, ui.galleryText, ui.ulStyle32);

        // The header uses the same x formula as the gallery panel so it lines up with the panel's
        // left edge. It is one tenth of the panel height tall, less padding.
        Rect galleryTabRect = new Rect((backgroundRect.x + logoRect.x - contentWidth - 50) / 2f, backgroundRect.y + (backgroundRect.height - (contentHeight - 140f)) / 2f, contentRect.width - paddingY, contentRect.height / 10f - paddingY);
        GUI.DrawTexture(galleryTabRect, galleryTabs[tab]);

        // Three clickable regions are laid across the header, each placed and sized as a fraction
        // of the header width.
        Rect galleryTab1Rect = new Rect(galleryTabRect.x + galleryTabRect.width / 40f, galleryTabRect.y, galleryTabRect.width / 6f + galleryTabRect.width / 42f, galleryTabRect.height);
        Rect galleryTab2Rect = new Rect(galleryTab1Rect.x + galleryTab1Rect.width + galleryTabRect.width / 10f, galleryTabRect.y, galleryTabRect.width / 6f + galleryTabRect.width / 42f, galleryTabRect.height);
        Rect galleryTab3Rect = new Rect(galleryTab2Rect.x + galleryTab2Rect.width + galleryTabRect.width / 11f, galleryTabRect.y, galleryTabRect.width / 6f + galleryTabRect.width / 9f, galleryTabRect.height);

        // Changing tab scrolls back to the top.
        if (InterpretButton(galleryTab1Rect) && tab != 0)
        {
            galleryScrollPosition = Vector2.zero;
            tab = 0;
        }
        else if (InterpretButton(galleryTab2Rect) && tab != 1)
        {
            galleryScrollPosition = Vector2.zero;
            tab = 1;
        }
        else if (InterpretButton(galleryTab3Rect) && tab != 2)
        {
            galleryScrollPosition = Vector2.zero;
            tab = 2;
        }

        float scrollbarSpacing = (GUI.skin.verticalScrollbarThumb.fixedWidth + 15f * xScaleFactor);
        // The scroll view fills the panel from the bottom of the header down to the panel's
        // bottom.
        Rect galleryScrollRect = new Rect(contentRect.x, galleryTabRect.yMax, contentRect.width, contentRect.yMax - galleryTabRect.yMax);

        float galleryScrollHeight = galleryScrollRect.height;
        if (galleryFullHeight < galleryScrollHeight)
        {
            galleryFullHeight = galleryScrollHeight;
        }

        // Converts slot rectangles from scroll content coordinates into mousePos's screen
        // coordinates for hit-testing.
        Vector2 bgOffset = new Vector2(galleryScrollRect.x, galleryScrollRect.y) - galleryScrollPosition;

        // Same scrolling rules as DrawSaveLoad: input scrolling first, dropping a mouse-up the
        // scroll consumed, and accepting the scroll view's own position only during mouse
        // activity.
        galleryScrollPosition = PosGuiLayers.ScrollFromInput(galleryScrollRect, galleryScrollPosition, galleryFullHeight, true);
        if (isMouseUp && Event.current.type == EventType.used)
        {
            isMouseUp = false;
        }
        Vector2 returnedGalleryScrollPosition = GUI.BeginScrollView(galleryScrollRect, galleryScrollPosition, new Rect(0f, 0f, contentRect.width - scrollbarSpacing, galleryFullHeight));
        if (!galleryScrollPosition.Equals(returnedGalleryScrollPosition) && !isFading && !overlayVisible && !usedEvent)
        {
            if (isMouseUp || isMouseDown || isMouseHeldDown)
            {
                cursorManager.EnableHoverGUIFlag(gameObject);
                galleryScrollPosition = returnedGalleryScrollPosition;
            }
        }
        Rect slotRect;
        // Grid layout: thumbnails are one seventh of the panel wide and one sixth tall, starting
        // one seventh in and one eighth down. Columns step by one quarter of the width and rows by
        // the height divided by 3.5.
        float slotX = contentRect.width / 7f;
        float slotY = contentRect.height / 8f;
        // Recomputed below from the last row drawn. An empty tab leaves it at 0, and the next pass
        // raises it to the view height.
        galleryFullHeight = 0f;
        if (tab == 0) //Draw the Concept Slots
        {
            for (int i = 0; i < conceptSlots.Count; ++i)
            {
                slotRect = new Rect(slotX, slotY, contentRect.width / 7f, contentRect.height / 6f);
                slotX += contentRect.width / 4f;
                // After every third thumbnail, x goes back to the first column and y moves down a
                // row. For example, thumbnails 0, 1 and 2 share a row and thumbnail 3 starts the
                // next one.
                if ((i + 1) % 3 == 0)
                {
                    slotX = contentRect.width / 7f;
                    slotY += contentRect.height / 3.5f;
                }
                // Content height is the current row's top plus one row step.
                galleryFullHeight = slotY + contentRect.height / 3.5f;
                GUI.DrawTexture(slotRect, conceptSlots[i]);

                    if (galleryScrollRect.Contains(mousePos) && InterpretButton(slotRect, false, bgOffset))
                    {
                        currentConceptGalleryNum = i;
                        IRueInterfaceManager iRueMgrGallery = (LogicManager.LogicManager.InterfaceManager as IRueInterfaceManager);
                        // The viewer title is the thumbnail texture's name without its Thumb_
                        // prefix, and the description comes from the same index of the parallel
                        // list.
                        string conceptTitle = conceptSlots[i].name.Replace("Thumb_", string.Empty);
                        iRueMgrGallery.BonusContent.Show(null, conceptTitle, conceptDesc[i]);
                    }
            }
        }

        if (tab == 1) //Draw the Video Slots
        {
            for (int i = 0; i < videoSlots.Count; ++i) //videoSlots stores the thumbnail textures
            {
                slotRect = new Rect(slotX, slotY, contentRect.width / 7f, contentRect.height / 6f);
                slotX += contentRect.width / 4f;
                if ((i + 1) % 3 == 0)
                {
                    slotX = contentRect.width / 7f;
                    slotY += contentRect.height / 3.5f;
                }
                galleryFullHeight = slotY + contentRect.height / 3.5f;
                GUI.DrawTexture(slotRect, videoSlots[i]);

                if (galleryScrollRect.Contains(mousePos) && InterpretButton(slotRect, false, bgOffset))
                {
                    currentVideoNum = i;
                    IRueInterfaceManager iRueMgrGallery = (LogicManager.LogicManager.InterfaceManager as IRueInterfaceManager);
                    string videoTitle = videoSlots[i].name.Replace("Thumb_", string.Empty);
                    // Video slots open BonusVideo with the title taken from the thumbnail name
                    // instead of the bonus content viewer.
                    iRueMgrGallery.BonusVideo.Show(videoTitle, null);
                }
            }
        }

        if (tab == 2) //Draw the Behind The Scenes Slots
        {
            for (int i = 0; i < behindSceneSlots.Count; ++i)
            {
                slotRect = new Rect(slotX, slotY, contentRect.width / 7f, contentRect.height / 6f);
                slotX += contentRect.width / 4f;
                if ((i + 1) % 3 == 0)
                {
                    slotX = contentRect.width / 7f;
                    slotY += contentRect.height / 3.5f;
                }
                galleryFullHeight = slotY + contentRect.height / 3.5f;
                GUI.DrawTexture(slotRect, behindSceneSlots[i]);

                if (galleryScrollRect.Contains(mousePos) && InterpretButton(slotRect, false, bgOffset))
                {
                    currentBehindGalleryNum = i;
                    IRueInterfaceManager iRueMgrGallery = (LogicManager.LogicManager.InterfaceManager as IRueInterfaceManager);
                    string behindSceneTitle = behindSceneSlots[i].name.Replace("Thumb_", string.Empty);
                    iRueMgrGallery.BonusContent.Show(null, behindSceneTitle, behindSceneDesc[i]);
                }
            }
        }

        GUI.EndScrollView();
    }

    /// <summary>
    /// Draws the episode list in the main-button column, starting at canvas y = 300. Each entry
    /// opens a store link through VisitLink, and Back returns to MAIN.
    /// </summary>
    private void DrawLinks()
    {
        float optionX = backgroundRect.x + 425f * xScaleFactor;
        float optionY = backgroundRect.y + 300f * yScaleFactor;
        float optionSpacing = 20f * yScaleFactor;

        Rect episode1Rect = DisplayLabel(optionX, optionY, ui.episode1Text, ui.centeredStyle32, true, true);

        if (InterpretButton(episode1Rect))
        {
            VisitLink("https://store.example/episodes/episode-1",
                "https://play.google.com/store/apps/details?id=com.example.game.episode1",
                "https://itunes.apple.com/us/app/cognition-episode-1/id598738593");
        }

        optionY += episode1Rect.height + optionSpacing;

        Rect episode2Rect = DisplayLabel(optionX, optionY, ui.episode2Text, ui.centeredStyle32, true, true);

        if (InterpretButton(episode2Rect))
        {
            VisitLink("https://store.example/episodes/episode-2",
                "https://play.google.com/store/apps/details?id=com.example.game.episode2",
                "https://itunes.apple.com/us/app/cognition-episode-1/id669727919");
        }

        optionY += episode2Rect.height + optionSpacing;

        Rect episode3Rect = DisplayLabel(optionX, optionY, ui.episode3Text, ui.centeredStyle32, true, true);

        if (InterpretButton(episode3Rect))
        {
            VisitLink("https://store.example/episodes/episode-3",
                "https://play.google.com/store/apps/details?id=com.example.game.episode3",
                "https://itunes.apple.com/us/app/cognition-episode-1/id1138938233");
        }

        optionY += episode3Rect.height + optionSpacing;

        Rect episode4Rect = DisplayLabel(optionX, optionY, ui.episode4Text, ui.centeredStyle32, true, true);

        if (InterpretButton(episode4Rect))
        {
            VisitLink("https://store.example/episodes/episode-4",
                "https://play.google.com/store/apps/details?id=com.example.game.episode4",
				"https://itunes.apple.com/us/app/cognition-episode-1/id1138938237");
        }

        optionY += episode4Rect.height + optionSpacing;

        Rect backRect = DisplayLabel(optionX, optionY, ui.backText, ui.centeredStyle32, true, true);

        if (InterpretButton(backRect))
        {
            currentScreen = MenuScreen.MAIN;
        }

        optionY += backRect.height + optionSpacing;
    }

    /// <summary>
    /// Opens the androidLink argument with Application.OpenURL.
    /// </summary>
    private void VisitLink(string defaultLink, string androidLink, string iosLink)
    {
        Application.OpenURL(androidLink);
    }

    /// <summary>
    /// Saves copies of the current slider styles, then changes the skin's slider and thumb textures
    /// and fixed sizes to the menu's scrollbar art, scaled by 1.4 times the horizontal factor.
    /// </summary>
    private void SetScrollbarStyle()
    {
        oldHorizontalSliderStyle = new GUIStyle(GUI.skin.horizontalSlider);
        oldHorizontalSliderThumbStyle = new GUIStyle(GUI.skin.horizontalSliderThumb);
        GUI.skin.horizontalSlider.normal.background = horizontalScrollbar;
        GUI.skin.horizontalSlider.fixedHeight = horizontalScrollbar.height * 1.4f * xScaleFactor;
        GUI.skin.horizontalSliderThumb.normal.background = horizontalScrollbarThumb;
        GUI.skin.horizontalSliderThumb.hover.background = horizontalScrollbarThumb;
        GUI.skin.horizontalSliderThumb.active.background = horizontalScrollbarThumb;
        GUI.skin.horizontalSliderThumb.fixedWidth = horizontalScrollbarThumb.width * 1.4f * xScaleFactor;
        GUI.skin.horizontalSliderThumb.fixedHeight = horizontalScrollbarThumb.height * 1.4f * xScaleFactor;
    }

    /// <summary>
    /// Puts the copies saved by SetScrollbarStyle back into the skin. It must be paired with an
    /// earlier SetScrollbarStyle call in the same pass.
    /// </summary>
    private void UnsetScrollbarStyle()
    {
        GUI.skin.horizontalSlider = oldHorizontalSliderStyle;
        GUI.skin.horizontalSliderThumb = oldHorizontalSliderThumbStyle;
    }

    /// <summary>
    /// Draws a white bar 4 canvas units below the rectangle, as wide as it and 3 canvas units
    /// thick, never thinner than 1 pixel.
    /// </summary>
    private void DrawUnderline(Rect textureRect)
    {
        Rect underlineRect = new Rect(textureRect.x, textureRect.y + textureRect.height + 4f * yScaleFactor, textureRect.width, Mathf.Max(3f * yScaleFactor, 1f));
        GUI.DrawTexture(underlineRect, whiteLine);
    }

    /// <summary>
    /// Called by name through Invoke after the 3-second new-game fade. It closes the menu, clears
    /// the PosGuiLayers busy, sequence and no-walking flags, and loads the start level.
    /// </summary>
    public void LoadNewLevel()
    {
        Dismiss();

        PosGuiLayers.IsBusy = false;
        PosGuiLayers.ExtraSequencePlaying = false;
        PosGuiLayers.NoWalking = false;
        PosUI.LoadLevel(startLevelName, true);
    }

    /// <summary>
    /// Called by name through Invoke after RestartGame's fade. It does the same as LoadNewLevel but
    /// loads the splash level.
    /// </summary>
    public void LoadSplashLevel()
    {
        Dismiss();

        PosGuiLayers.IsBusy = false;
        PosGuiLayers.ExtraSequencePlaying = false;
        PosGuiLayers.NoWalking = false;
        PosUI.LoadLevel(splashLevelName, true);
    }

    /// <summary>
    /// Picks a name from the BGs list uniformly at random; the integer Random.Range excludes its
    /// upper bound. The list must not be empty.
    /// </summary>
    private void SelectRandomBackground()
    {
        randomBackground = Resources.Load("Interfaces/MainMenu/RandomBGs/" + randomBackgrounds[UnityEngine.Random.Range(0, randomBackgrounds.Length)], typeof(Texture2D)) as Texture2D;
    }

    /// <summary>
    /// Computes the scale factor without touching any fields. It fits a 16:9 rectangle to the
    /// screen using the vertical factor, or the horizontal one when the screen is narrower than
    /// 16:9, and returns that rectangle's scale on both axes.
    /// </summary>
    private static Vector2 CalculateScaleFactors()
    {
        float xOneScaleFactor = Screen.width / SCREEN_RATIO_WIDTH;
        float yOneScaleFactor = Screen.height / SCREEN_RATIO_HEIGHT;
        float intendedScreenWidth = SCREEN_RATIO_WIDTH * yOneScaleFactor;
        float intendedScreenHeight = SCREEN_RATIO_HEIGHT * yOneScaleFactor;

        if (xOneScaleFactor < yOneScaleFactor)
        {
            if (intendedScreenWidth > Screen.width || intendedScreenHeight > Screen.height)
            {
                intendedScreenWidth = SCREEN_RATIO_WIDTH * xOneScaleFactor;
                intendedScreenHeight = SCREEN_RATIO_HEIGHT * xOneScaleFactor;
            }
        }

        Rect backgroundRect = new Rect((Screen.width - intendedScreenWidth) / 2, (Screen.height - intendedScreenHeight) / 2, intendedScreenWidth, intendedScreenHeight);

        // Both components are equal because the fitted rectangle keeps the 1920:1080 ratio. For
        // example, on 1280x1024 the width limits it to 1280x720, giving 0.6667 for both; on
        // 2560x1080 it is 1920x1080, giving 1 for both.
        return new Vector2(backgroundRect.width / (float)SCREEN_RATIO_WIDTH, backgroundRect.height / (float)SCREEN_RATIO_HEIGHT);
    }

    /// <summary>
    /// Fits the same 16:9 rectangle as CalculateScaleFactors, stores it in backgroundRect, sets
    /// both scale fields from it, and draws the image there unless onlySetRect is true. When the
    /// image is null, all three fields keep their previous values.
    /// </summary>
    private void DrawWideScreenImage(Texture2D image, bool onlySetRect)
    {
        if (image != null)
        {
            xScaleFactor = Screen.width / SCREEN_RATIO_WIDTH;
            yScaleFactor = Screen.height / SCREEN_RATIO_HEIGHT;
            float intendedScreenWidth = SCREEN_RATIO_WIDTH * yScaleFactor;
            float intendedScreenHeight = SCREEN_RATIO_HEIGHT * yScaleFactor;

            if (xScaleFactor < yScaleFactor)
            {
                if (intendedScreenWidth > Screen.width || intendedScreenHeight > Screen.height)
                {
                    intendedScreenWidth = SCREEN_RATIO_WIDTH * xScaleFactor;
                    intendedScreenHeight = SCREEN_RATIO_HEIGHT * xScaleFactor;
                }
            }

            backgroundRect = new Rect((Screen.width - intendedScreenWidth) / 2, (Screen.height - intendedScreenHeight) / 2, intendedScreenWidth, intendedScreenHeight);

            if (!onlySetRect)
            {
                GUI.DrawTexture(backgroundRect, image);
            }

            xScaleFactor = backgroundRect.width / SCREEN_RATIO_WIDTH;
            yScaleFactor = backgroundRect.height / SCREEN_RATIO_HEIGHT;
        }
    }

    /// <summary>
    /// Draws a single label and returns its rectangle. The text's widest width and its height are
    /// measured; centring or a right or bottom alignment moves the origin so the point is the
    /// centre or corner. Unless stayNormal is true, the returned rectangle is padded by 5
    /// PosUiFitter units on every side after drawing, to serve as a larger hit area.
    /// </summary>
    private Rect DisplayLabel(float x, float y, GUIContent textContent, GUIStyle textStyle, bool xCentered = false, bool yCentered = false, bool stayNormal = false)
    {
        float minWidth;
        float maxWidth;
        textStyle.CalcMinMaxWidth(textContent, out minWidth, out maxWidth);
        float textHeight = textStyle.CalcHeight(textContent, maxWidth);

        if (xCentered)
        {
            // For example, a label 200 wide centred on x = 425 is drawn from x = 325.
            x -= maxWidth / 2;
        }
        else if (textStyle.alignment == TextAnchor.LowerRight || textStyle.alignment == TextAnchor.MiddleRight || textStyle.alignment == TextAnchor.UpperRight)
        {
            x -= maxWidth;
        }

        if (yCentered)
        {
            y -= textHeight / 2;
        }
        else if (textStyle.alignment == TextAnchor.LowerLeft || textStyle.alignment == TextAnchor.LowerCenter || textStyle.alignment == TextAnchor.LowerRight)
        {
            y -= textHeight;
        }

        Rect textRect = new Rect(x, y, maxWidth, textHeight);
        GUI.Label(textRect, textContent, textStyle);
        if (!stayNormal)
        {
            textRect.x -= 5f * PosUiFitter.GetScaleFactor();
            textRect.y -= 5f * PosUiFitter.GetScaleFactor();
            textRect.width += 10f * PosUiFitter.GetScaleFactor();
            textRect.height += 10f * PosUiFitter.GetScaleFactor();
        }

        return textRect;
    }

    /// <summary>
    /// Overload for buttons that are not prompt buttons and are not inside a scroll view.
    /// </summary>
    private bool InterpretButton(Rect buttonRect)
    {
        return InterpretButton(buttonRect, false, new Vector2(0f, 0f));
    }

    private bool InterpretButton(Rect buttonRect, bool isOverlay)
    {
        return InterpretButton(buttonRect, isOverlay, new Vector2(0f, 0f));
    }

    /// <summary>
    /// Reports a press only on the mouse-up of the current event, when the pointer is inside the
    /// rectangle shifted by offset, no other button has claimed the event, and no fade is running.
    /// While a prompt is visible only isOverlay buttons qualify. Hovering a qualifying button also
    /// sets the cursor's hover flag.
    /// </summary>
    private bool InterpretButton(Rect buttonRect, bool isOverlay, Vector2 offset)
    {
        bool pressed = false;
        Rect scrolledRect = new Rect(buttonRect.x + offset.x, buttonRect.y + offset.y, buttonRect.width, buttonRect.height);

        if (!usedEvent && scrolledRect.Contains(mousePos) && !isFading)
        {
            if ((isOverlay || !overlayVisible))
            {
                cursorManager.EnableHoverGUIFlag(gameObject);

                if (isMouseUp)
                {
                    pressed = true;
                    // Claims the event, so any later InterpretButton call in this pass returns
                    // false.
                    usedEvent = true;
                }
            }
        }

        return pressed;
    }

    /// <summary>
    /// Stores the level that New Game loads. Show(bool, string) also overwrites it.
    /// </summary>
    public void SetStartLevel(string startLevelName)
    {
        this.startLevelName = startLevelName;
    }

    public void SetSplashLevel(string splashLevelName)
    {
        this.splashLevelName = splashLevelName;
    }

    /// <summary>
    /// Restart sequence: flags a new game, records the move to the splash scene, fades music and
    /// screen over 3 seconds, and calls LoadSplashLevel after the same delay. Logs an error when no
    /// splash level is set.
    /// </summary>
    public void RestartGame()
    {
        if (splashLevelName != null)
        {
            SaveGame.IsNewGame = true;
            isFading = true;

            PosScript.GlobalContext.Set("PreviousScene", Application.loadedLevelName);
            PosScript.GlobalContext.Set("CurrentScene", splashLevelName);

            StartMusicFade(3f);
            LogicManager.LogicManager.InterfaceManager.ScreenFader.FadeOut(Color.black, 3f);
            Invoke("LoadSplashLevel", 3f);
        }
        else
        {
            Debug.LogError("No splash level set!");
        }
    }

    /// <summary>
    /// Keeps the device awake while the menu is open. Dismiss restores the system setting unless the
    /// game keeps the device awake during play (PosGuiLayers.shouldToggleSleep false).
    /// </summary>
    public void Show(bool isStartMenu)
    {
        // Show(bool, string) sets the sleep timeout again, so this line only matters if that
        // overload changes.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Passes the current startLevelName back in, so this overload keeps whatever level was set
        // before.
        Show(isStartMenu, startLevelName);
    }

    /// <summary>
    /// Opens the menu on MAIN in start or pause mode. Only when opening a closed pause menu does it
    /// play the open sound and turn off the game cameras.
    /// </summary>
    public void Show(bool isStartMenu, string startLevelName)
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        if (!isOpen && !isStartMenu)
        {
            PlayAudioClip(menuOpenSFX);
            PosGuiLayers.DisableCameras();
        }

        this.isStartMenu = isStartMenu;
        this.startLevelName = startLevelName;
        isOpen = true;
        isFading = false;
        currentScreen = MenuScreen.MAIN;

        // Checks for an autosave on every open, since one may have appeared since the last time.
        string autoSaveName = SaveGame.GetAutoSaveName(1);

        hasAutoSave = (autoSaveName != null);
    }

    /// <summary>
    /// Closes the menu. Calling it again is harmless: the camera and sleep restore only run while
    /// the menu is open. Cameras are only turned back on for a pause menu, matching Show.
    /// </summary>
    public void Dismiss()
    {
        if (isOpen)
        {
            if (PosGuiLayers.shouldToggleSleep)
            {
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }

            isOpen = false;
            isFading = false;

            if (!isStartMenu)
            {
                PosGuiLayers.EnableCameras();
            }
        }
        // Runs even when the menu was already closed, so any open save-name keyboard is always
        // released. The ui check covers the case where OnMemoryLow cleared ui.
        if (ui != null && ui.touchKeyboard != null)
        {
            ui.touchKeyboard.active = false;
            ui.touchKeyboard = null;
        }
    }

    /// <summary>
    /// Starts a fade of the object named MainTrack through its MusicVolumeSetter. Update lowers the
    /// volume over fadeTime seconds. If no such object exists, nothing is faded.
    /// </summary>
    private void StartMusicFade(float fadeTime)
    {
        GameObject mainMusic = GameObject.Find("MainTrack");

        if (mainMusic != null)
        {
            mainVolumeSetter = mainMusic.GetComponent<MusicVolumeSetter>();
            totalMusicFadeTime = fadeTime;
            musicFadeTime = fadeTime;
        }
    }
}
