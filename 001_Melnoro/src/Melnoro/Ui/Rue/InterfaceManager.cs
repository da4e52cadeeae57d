/*
 * Rue's interface manager: one GUI layer, created through PosGuiLayers and then reused, that
 * builds and exposes the game's UI parts, from menus, cursor, captions and windows to the screen
 * fader and custom save elements, plus Rue-only parts such as the action wheel, cognition bar,
 * cellphone and bonus content. Init keeps the screen awake, may raise the frame rate, runs the
 * base setup, attaches Steam and Google Play services and then builds the Rue-only parts.
 * Achievements are recorded locally in PlayerPrefs and forwarded to both services;
 * PostGlobalVariableStuff resends the locally recorded ones.
 */
using UnityEngine;


using Melnoro;
using Melnoro.Audio;
using Melnoro.Ui;
using Melnoro.Ui.Rue;

namespace Melnoro.Ui.Rue
{
	public class InterfaceManager : Melnoro.Ui.Impl.InterfaceManager, IRueInterfaceManager
	{
		/// <summary>
		/// Singleton shared by Create; once set it is not cleared here.
		/// </summary>
		private static InterfaceManager manager = null;

		protected IMainMenu mainMenu = null;
		protected IMenuBar menuBar = null;
		protected ICursorManager cursorManager = null;
		protected ICaption caption = null;
		protected IActionWheel actionWheel = null;
		protected ICognitionBar cognitionBar = null;
		protected ICellphone cellphone = null;
		protected IBonusContent bonusContent = null;
		protected IBonusVideo bonusVideo = null;
		protected IInventoryWindow inventoryWindow = null;
		protected ITopicWindow topicWindow = null;
		protected IScreenFader screenFader = null;
		protected ICustomSaveElements customSaveElements = null;

		/// <summary>
		/// Init runs on every call, including when the instance already exists, so its setup and
		/// AddComponent calls repeat each time Create is called.
		/// </summary>
		public static InterfaceManager Create()
		{
			if (manager == null)
			{
				manager = (InterfaceManager)PosGuiLayers.CreateGUILayer<InterfaceManager>("Rue Interface");
			}

			manager.Init();

			return manager;
		}
		
		/// <summary>
		/// The PlayerPrefs key is the achievement id itself, set to 1 once unlocked; the services
		/// are notified whether or not it was already set, so a repeat call still reaches Steam and
		/// Google Play.
		/// </summary>
		public static void UnlockAchievement(string achievement)
		{
			if (PlayerPrefs.GetInt(achievement, 0) == 0)
			{
				Debug.Log("Unlocked achievement " + achievement + " in registry.");
				PlayerPrefs.SetInt(achievement, 1);
			}
			else
			{
				Debug.Log("Already unlocked achievement " + achievement + " in registry.");
			}
			
			if (PosGuiLayers.IsSteamVersion)
			{
				PosSteamworks.UnlockAchievement(achievement);
			}
			PosGooglePlay.UnlockAchievement(achievement);
		}
		
		public override void Init()
		{
			PosGuiLayers.shouldToggleSleep = false;

			// -1 is Unity's SleepTimeout.NeverSleep value, keeping the display from dimming.
			Screen.sleepTimeout = -1;
			if (PosPrefsManager.GetUnlockFramerate())
			{
				// Raised only when the player preference allows it; otherwise the platform's
				// default rate stays.
				Application.targetFrameRate = 60;
			}

			// The base setup runs before the services are attached and before the Rue-only parts
			// are created.
			base.Init ();
			
			if (PosGuiLayers.IsSteamVersion)
			{
				// Added only on Steam builds; the component's Awake runs on adding and selects the
				// save backend.
				gameObject.AddComponent<PosSteamworks>();
			}
			PosGooglePlay play = gameObject.AddComponent<PosGooglePlay>();
			play.Init();

			CreateActionWheel();
			CreateCognitionBar();
			CreateCellphone();
			CreateBonusContent();
			CreateBonusVideo();
		}

		protected override void CreateMainMenu()
		{
			mainMenu = MelsaRixMainMenu.Create();
		}

		protected override void CreateMenuBar()
		{
			menuBar = MelsaRixMenuBar.Create();
		}
		
		protected override void CreateCursorManager()
		{
			cursorManager = MelsaRixCursorManager.Create();
		}
		
		protected override void CreateCaption()
		{
			caption = MelsaRixCaption.Create();
		}
		
		protected override void CreateInventoryWindow()
		{
			inventoryWindow = MelsaRixInventoryWindow.Create();
		}
		
		protected override void CreateTopicWindow()
		{
			topicWindow = PosUiTopicWindow.Create();
		}
		
		protected override void CreateScreenFader()
		{
			screenFader = PosUiScreenFader.Create();
		}
		
		protected override void CreateCustomSaveElements()
		{
			customSaveElements = MelsaRixSaveElements.Create();
		}

		/// <summary>
		/// Virtual so a subclass can supply another wheel; this one builds the tablet variant.
		/// </summary>
		protected virtual void CreateActionWheel()
		{
			actionWheel = MelsaRixActionWheel_Tablet.Create();
		}

		protected virtual void CreateCognitionBar()
		{
			cognitionBar = MelsaRixCognitionBar.Create();
		}

		protected virtual void CreateCellphone()
		{
			cellphone = MelsaRixCellphone.Create();
		}

		protected virtual void CreateBonusContent()
		{
			bonusContent = MelsaRixBonusContent.Create();
		}
		
		protected virtual void CreateBonusVideo()
		{
			bonusVideo = MelsaRixBonusVideo.Create();
		}

		public override IMainMenu MainMenu
		{
			get
			{
				return mainMenu;
			}
		}
		
		public override IMenuBar MenuBar
		{
			get
			{
				return menuBar;
			}
		}
		
		public override ICursorManager CursorManager
		{
			get
			{
				return cursorManager;
			}
		}
		
		public override ICaption Caption
		{
			get
			{
				return caption;
			}
		}

		public override IInventoryWindow InventoryWindow
		{
			get
			{
				return inventoryWindow;
			}
		}
		
		public override ITopicWindow TopicWindow
		{
			get
			{
				return topicWindow;
			}
		}
		
		public override IScreenFader ScreenFader
		{
			get
			{
				return screenFader;
			}
		}
		
		public override ICustomSaveElements CustomSaveElements
		{
			get
			{
				return customSaveElements;
			}
		}

		public IActionWheel ActionWheel
		{
			get
			{
				return actionWheel;
			}
		}

		public ICognitionBar CognitionBar
		{
			get
			{
				return cognitionBar;
			}
		}

		public ICellphone Cellphone
		{
			get
			{
				return cellphone;
			}
		}

		public IBonusContent BonusContent
		{
			get
			{
				return bonusContent;
			}
		}

		public IBonusVideo BonusVideo
		{
			get
			{
				return bonusVideo;
			}
		}
		
		/// <summary>
		/// Reaches the parts through their properties, so Init must already have created the
		/// cognition bar and cellphone.
		/// </summary>
		public override void ClearSubroutines()
		{
			base.ClearSubroutines();
			
			CognitionBar.Clear();
			Cellphone.Clear();
		}

		/// <summary>
		/// Replays achievements already recorded in PlayerPrefs to Steam on Steam builds and to
		/// Google Play always.
		/// </summary>
		public override void PostGlobalVariableStuff()
		{
			if (PosGuiLayers.IsSteamVersion)
			{
				PosSteamworks.CheckAchievementsInRegistry();
			}
			PosGooglePlay.CheckAchievementsInRegistry();
		}

		/// <summary>
		/// Only the cognition bar is reset here.
		/// </summary>
		public override void Reset()
		{
			CognitionBar.Reset();
		}

		public override void OnGUI()
		{
			// Unity draws higher depth values behind lower ones, so 256 puts this layer beneath
			// layers with smaller depth.
			GUI.depth = 256;
			
			base.OnGUI();

			Event e = Event.current;
			// Ctrl+Alt+F4 on key release, in Steam debug builds only, clears achievements; Use
			// marks the event consumed so later GUI code ignores it.
			if (PosGuiLayers.IsSteamVersion && PosGuiLayers.IsSteamDebug
			    && e.isKey && e.type == EventType.KeyUp && e.keyCode == KeyCode.F4 && e.control && e.alt)
			{
				Debug.LogWarning("Clearing achievements.");
				PosSteamworks.ClearAchievements();
				e.Use();
			}
		}
	}
}
