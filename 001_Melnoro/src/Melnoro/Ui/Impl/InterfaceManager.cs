using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Melnoro.Gameplay;

namespace Melnoro.Ui.Impl
{
	/// <summary>
	/// Base interface layer. Init makes the fitter and calls the Create* hooks, through which a
	/// game makes its elements and returns them from the overridden properties. It also keeps the
	/// subroutines, the skip listeners, the log, and turns mouse presses into PosGuiLayers clicks.
	/// </summary>
	public abstract class InterfaceManager : MonoBehaviour, IInterfaceManager
	{
		/// <summary>
		/// Game time runs this many times faster while an event is skipped, as fast as
		/// ScreenWipe.FastForward runs a wipe.
		/// </summary>
		private const float fastTimeScale = 4f;

		private static readonly List<string> logLines = new List<string>();
		private static bool logRegistered = false;

		private IFitter fitter = null;
		private Dictionary<string, IAction> subroutines = new Dictionary<string, IAction>();
		private List<PosUi2EventListener> eventListeners = new List<PosUi2EventListener>();

		/// <summary>
		/// Runs on every Create of the game's manager, so each step may run more than once: the
		/// elements are singletons.
		/// </summary>
		public virtual void Init()
		{
			if (!logRegistered)
			{
				logRegistered = true;
				PosUnityHelper.RegisterLogCallback(OnLogMessage);
			}

			fitter = PosUi2Fitter.Create();

			CreateMainMenu();
			CreateMenuBar();
			CreateCursorManager();
			CreateCaption();
			CreateInventoryWindow();
			CreateTopicWindow();
			CreateScreenFader();
			CreateCustomSaveElements();
		}

		protected abstract void CreateMainMenu();

		protected abstract void CreateMenuBar();

		protected abstract void CreateCursorManager();

		protected abstract void CreateCaption();

		protected abstract void CreateInventoryWindow();

		protected abstract void CreateTopicWindow();

		protected abstract void CreateScreenFader();

		protected abstract void CreateCustomSaveElements();

		public abstract IMainMenu MainMenu { get; }

		public abstract IMenuBar MenuBar { get; }

		public abstract ICursorManager CursorManager { get; }

		public abstract ICaption Caption { get; }

		public abstract IInventoryWindow InventoryWindow { get; }

		public abstract ITopicWindow TopicWindow { get; }

		public abstract IScreenFader ScreenFader { get; }

		public abstract ICustomSaveElements CustomSaveElements { get; }

		public virtual IFitter Fitter
		{
			get { return fitter; }
		}

		/// <summary>
		/// A left press sets PosGuiLayers.clickedPos (input coordinates, bottom-left origin) and
		/// ClickCount, also when a layer above used the press. A press no layer used or hovers goes
		/// to the clickable scene objects through ClickUpdate. A left release no layer used goes to
		/// the newest skip listener first, until one takes it.
		/// </summary>
		public virtual void OnGUI()
		{
			Event e = Event.current;
			if (e.button != 0)
			{
				return;
			}

			if (e.rawType == EventType.MouseDown)
			{
				PosGuiLayers.ClickCount = e.clickCount;
				PosGuiLayers.clickedPos = Input.mousePosition;

				bool overGUI = CursorManager.IsGUIOpen();
				// The scene hit test raycasts from the main camera, so a scene without one has
				// nothing to click.
				if (e.type == EventType.MouseDown && !overGUI && Camera.main != null)
				{
					PosGuiLayers.ClickUpdate();
				}
			}
			else if (e.type == EventType.MouseUp)
			{
				eventListeners.RemoveAll(listener => listener == null);
				PointerEventData eventData = new PointerEventData(EventSystem.current);
				foreach (PosUi2EventListener listener in eventListeners.ToArray())
				{
					listener.OnPointerClick(eventData);
					if (eventData.used)
					{
						e.Use();
						break;
					}
				}
			}
		}

		public virtual void AddSubroutine(string name, IAction subroutine)
		{
			subroutines[name] = subroutine;
		}

		public virtual void CallSubroutine(string name, IAction returnAction)
		{
			IAction subroutine;
			if (name != null && subroutines.TryGetValue(name, out subroutine) && subroutine != null)
			{
				subroutine.Trigger();
			}
			else
			{
				Debug.LogWarning("No subroutine named " + name + "; returning at once.");
			}

			if (returnAction != null)
			{
				returnAction.Trigger();
			}
		}

		public virtual void ClearSubroutines()
		{
			subroutines.Clear();
		}

		/// <summary>
		/// The listener object is a scene object, so it goes with the scene of the event that made
		/// it.
		/// </summary>
		public virtual GameObject AddEventListener(Func<bool> check)
		{
			GameObject listenerObject = new GameObject("Event Listener");
			PosUi2EventListener listener = listenerObject.AddComponent<PosUi2EventListener>();
			listener.Init(check);
			eventListeners.Insert(0, listener);
			return listenerObject;
		}

		/// <summary>
		/// Nothing reads a speaker's position, so none is kept.
		/// </summary>
		public virtual void AddLineIDPos(string lineID, InteractionProperties properties)
		{
		}

		public virtual void RemoveLineIDPos(string lineID)
		{
		}

		public virtual void SetFastTimeScale()
		{
			Time.timeScale = fastTimeScale;
		}

		public virtual void SetNormalTimeScale()
		{
			Time.timeScale = 1f;
		}

		public virtual string GetLog()
		{
			return string.Join("\n", logLines.ToArray());
		}

		/// <summary>
		/// Errors and exceptions keep their stack trace.
		/// </summary>
		private static void OnLogMessage(string condition, string stackTrace, LogType type)
		{
			string line = type + ": " + condition;
			if ((type == LogType.Error || type == LogType.Exception || type == LogType.Assert) && !string.IsNullOrEmpty(stackTrace))
			{
				line += "\n" + stackTrace.TrimEnd();
			}
			logLines.Add(line);
		}

		public virtual Vector3 GetCameraGateMultiplier()
		{
			return Vector3.one;
		}

		/// <summary>
		/// A new item becomes the held item, as the result of a combination does.
		/// </summary>
		public virtual bool AutoSelectNewInventory()
		{
			return true;
		}

		/// <summary>
		/// The speech asset bundles that PosSpeechMap reads are not part of this build, so there
		/// is nothing to load: the scene's script is released at once.
		/// </summary>
		public virtual void LoadDataMaps(string diagram)
		{
			PosScript.WakeUp();
			PosScript.BundleWakeUp();
		}

		/// <summary>
		/// The menu bar's phone button blinks.
		/// </summary>
		public virtual void NotifyOnNewHint(HintPage hintPage)
		{
			MenuBar.BlinkCellphone();
		}

		public abstract void Reset();

		public abstract void PostGlobalVariableStuff();
	}
}
