/*
 * Drives the quiz machine, the GUI2 menu, table and text helpers, the translated text mesh and the
 * intro credits through the game loop that GameRun steps with Frames and Click. The tests check
 * what reaches the screen and which subroutines fire. The quiz tests share one pattern: QuizScene
 * records each registered subroutine it triggers into a list in firing order, an open node starts
 * the panel, and clicks walk through the questions, so the assertions read that list, often from
 * its end. The other tests build their objects by hand and create the helper objects that
 * components look up by name.
 */
using System.Collections.Generic;
using System.Linq;
using Melnoro.LogicManager;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class QuizAndGui2Tests : GameRun
{
	/// <summary>Makes the interface manager through GameSetup and registers the subroutines through the script's Add Subroutine node.</summary>
	static List<string> QuizScene(params string[] subroutines)
	{
		Melnoro.Config.GameSetup.Create();
		// Each registered subroutine appends its own name here when it is triggered, so the list
		// holds the firing order, repeats included.
		var calls = new List<string>();
		foreach (string name in subroutines)
		{
			var node = new PosScriptSubroutine_Add();
			node.Triggered += (s, e) => calls.Add(name);
			node.In(name);
		}
		// The open node is expected to start this clip on the object named QuizMachinePanel_mesh;
		// the first assertion of the open test reads this clip's state.
		var panel = new GameObject("QuizMachinePanel_mesh").AddComponent<Animation>();
		panel.AddClip(new AnimationClip(), "QuizMachinePanel_Start");
		return calls;
	}

	[Fact]
	public void TheQuizOpensAnswersReachTheirSubroutinesAndItCloses()
	{
		List<string> calls = QuizScene("PanelCloseupStart", "WMQ_InitialScreen", "WMQ_Start", "WMQ_Start2",
			"EricaAnswersCorrectly", "EricaFailsFirstTime", "PanelCloseupExit");
		new PosScriptWMQuiz_Open().In();
		// The clip's state is read straight after the open call, before any frame passes, so the
		// open node must start it synchronously.
		Assert.True(GameObject.Find("QuizMachinePanel_mesh").GetComponent<Animation>()["QuizMachinePanel_Start"].enabled);
		// Two frames let the start screen appear; the two Enter clicks then lead from it to the
		// first question.
		Frames(2);
		Assert.NotNull(TextScreen.Find("PressEnterToStart"));
		Click("Enter");
		Click("Enter");
		Assert.NotNull(TextScreen.Find("Q_1"));

		// A wrong pairing, lettered answer A with numbered answer 1; after 40 frames only the
		// first-failure subroutine has run.
		Click("Q_1_A_A");
		Click("Q_1_A_1");
		Frames(40);
		Assert.Contains("EricaFailsFirstTime", calls);
		Assert.DoesNotContain("EricaAnswersCorrectly", calls);

		// Each pair clicks one lettered answer and then one numbered answer; the test treats these
		// six pairings as correct, and afterwards the correct-answer subroutine has run and the
		// second question is shown.
		foreach (string[] pair in new[] { new[] { "A", "3" }, new[] { "B", "5" }, new[] { "C", "6" }, new[] { "D", "2" }, new[] { "E", "1" }, new[] { "F", "4" } })
		{
			Click("Q_1_A_" + pair[0]);
			Click("Q_1_A_" + pair[1]);
		}
		Frames(40);
		Assert.Contains("EricaAnswersCorrectly", calls);
		Assert.NotNull(TextScreen.Find("Q_2"));

		// Closing fires the exit subroutine as the last call and removes the current question from
		// the screen.
		new PosScriptWMQuiz_Close().In();
		Frames(2);
		Assert.Equal("PanelCloseupExit", calls[calls.Count - 1]);
		Assert.Null(TextScreen.Find("Q_2"));
	}
	[Fact]
	public void TheSecondFailureOffersTheBonusQuestionAndTheThirdClosesThePanel()
	{
		List<string> calls = QuizScene("WMQ_Start", "EricaFailsFirstTime", "EricaFailsSecondTime", "EricaFailsAnswersCorrectly",
			"EricaFailsThirdTime", "PanelCloseupExit");
		new PosScriptWMQuiz_Open().In();
		Frames(2);
		Click("Enter");
		Click("Enter");
		// Two identical wrong answers, each given 40 frames to play out; the assertion below
		// filters the calls by prefix, so the start call does not enter the order check.
		for (int failure = 0; failure < 2; failure++)
		{
			Click("Q_1_A_A");
			Click("Q_1_A_1");
			Frames(40);
		}
		Assert.Equal(new[] { "EricaFailsFirstTime", "EricaFailsSecondTime" }, calls.Where(c => c.StartsWith("Erica")));

		// After the second failure a bonus question appears; this answer plus Enter fires its
		// subroutine before any frame passes, and after 70 frames the first question is back.
		Click("Q_Bonus_A_3");
		Click("Enter");
		Assert.Equal("EricaFailsAnswersCorrectly", calls[calls.Count - 1]);
		Assert.NotNull(TextScreen.Find("Q_Bonus_Message"));
		Frames(70);
		Assert.NotNull(TextScreen.Find("Q_1"));

		// A third wrong answer ends the run: the third-failure subroutine and then the exit one
		// are the last two calls, and the question is gone.
		Click("Q_1_A_B");
		Click("Q_1_A_1");
		Frames(40);
		Assert.Equal(new[] { "EricaFailsThirdTime", "PanelCloseupExit" }, calls.Skip(calls.Count - 2));
		Assert.Null(TextScreen.Find("Q_1"));
	}

	/// <summary>A menu with a fade transition, wired as a scene would wire it: curve and times found by name.</summary>
	static GUI2TransitionManager Menu(string name, bool visible)
	{
		// The fade transition resolves its curve, total time and fade-out speed from objects named
		// FadeCurve, FadeTime and FadeOutSpeed, which the group test creates before building
		// menus.
		var menu = new GameObject(name);
		var fade = menu.AddComponent<GUI2TransitionFadeMoveResize>();
		fade.useFade = true;
		fade.fadeCurveName = "FadeCurve";
		fade.totalFadeTimeName = "FadeTime";
		fade.fadeOutSpeedMultiplierName = "FadeOutSpeed";
		fade.canvasGroup = menu.AddComponent<CanvasGroup>();
		fade.isVisible = visible;
		// Visible menus start at 0.5, the FadeTime value the group test sets, and hidden ones at
		// 0, matching isVisible and the active state set below.
		fade.currentFadeTime = visible ? 0.5f : 0f;
		var manager = menu.AddComponent<GUI2TransitionManager>();
		manager.transitionList = new List<GUI2Transition> { fade };
		menu.SetActive(visible);
		return manager;
	}

	[Fact]
	public void AGroupMenuFadesInAndOutAndTheGroupShowsItsMenuAgain()
	{
		// A linear curve from 0 to 1 with a 0.5 fade time makes alpha follow elapsed time, so a
		// mid-fade sample lies strictly between 0 and 1.
		new GameObject("FadeCurve").AddComponent<VariableAnimationCurve>().value = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		new GameObject("FadeTime").AddComponent<VariableFloat>().value = 0.5f;
		new GameObject("FadeOutSpeed").AddComponent<VariableFloat>().value = 1f;
		GUI2TransitionManager main = Menu("Main", true), options = Menu("Options", false);
		var groups = new GameObject("Menus").AddComponent<GUI2GroupManager>();
		// One group, Pause, holds both menus; Main starts shown and Options hidden.
		groups.menuGroupList = new List<TournamentMenuList> { new TournamentMenuList { name = "Pause", menuList = new List<TournamentMenuListEntry> {
			new TournamentMenuListEntry { name = "Main", transitionManager = main },
			new TournamentMenuListEntry { name = "Options", transitionManager = options } } } };
		Frames(1);

		// Showing Options in the group deactivates Main; alpha is sampled after 5 frames, expected
		// within 0.1 to 0.9, and after 20 more, expected to be exactly 1.
		groups.Display("Options", true);
		Frames(5);
		float halfway = options.GetComponent<CanvasGroup>().alpha;
		Frames(20);
		Assert.InRange(halfway, 0.1f, 0.9f);
		Assert.Equal(1f, options.GetComponent<CanvasGroup>().alpha);
		Assert.False(main.gameObject.activeSelf);

		groups.DisplayMenuGroup("Pause", false);
		Frames(20);
		Assert.False(options.gameObject.activeSelf);

		// Reshowing the group brings back Options, the menu displayed last, rather than Main, and
		// at full alpha.
		groups.DisplayMenuGroup("Pause", true);
		Frames(20);
		Assert.True(options.gameObject.activeSelf);
		Assert.Equal(1f, options.GetComponent<CanvasGroup>().alpha);
		Assert.False(main.gameObject.activeSelf);
	}

	[Fact]
	public void ATableFillsFromItsRowPrefabFiltersAndSortsWithTheDefaultSortBreakingTies()
	{
		var table = new GameObject("Table").AddComponent<GUI2TableManager>();
		table.rows = new List<GUI2TableRowManager>();
		table.rowParent = new GameObject("Rows").transform;
		table.rowPrefabName = "QuizAndGui2Row";
		// Twenty distinct numbers from 0 to 19 in scrambled order, so sorting cannot pass on
		// creation order; names take two digits, so 7 becomes Row07.
		int[] order = { 7, 2, 19, 11, 0, 14, 5, 17, 9, 3, 12, 16, 1, 8, 18, 6, 13, 4, 15, 10 };
		foreach (int n in order)
		{
			GUI2TableRowManager row = table.CreateRow("Row" + n.ToString("00"));
			row.SetTextField(0, "Row" + n.ToString("00"));
			row.SetTextField(1, n % 2 == 0 ? "Even" : "Odd");
		}

		// The filter ignores case: ROW1 keeps Row10 to Row19 active but not Row01, whose name does
		// not contain it.
		table.FilterList("ROW1");
		Assert.Equal(Enumerable.Range(10, 10).Select(n => "Row" + n), table.rows.Where(r => r.gameObject.activeSelf).Select(r => r.name).OrderBy(n => n));

		// Sorting by the Even/Odd column puts Even before Odd, and rows with equal text fall back
		// to name order: Row00, Row02 … Row18, then Row01 … Row19, read from the row parent's
		// child order.
		table.SortByTextfield(1);
		var expected = Enumerable.Range(0, 20).Where(n => n % 2 == 0).Concat(Enumerable.Range(0, 20).Where(n => n % 2 == 1)).Select(n => "Row" + n.ToString("00"));
		Assert.Equal(expected, Enumerable.Range(0, 20).Select(i => table.rowParent.GetChild(i).name));

		// Sorting the same column again turns the column order to Odd then Even, while ties stay
		// ascending by name, so Row01 leads and Row18 ends.
		table.SortByTextfield(1);
		Assert.Equal("Row01", table.rowParent.GetChild(0).name);
		Assert.Equal("Row18", table.rowParent.GetChild(19).name);
	}

	[Fact]
	public void APropertiesManagerFindsItsVariableByNameAndCopiesItEveryFrame()
	{
		// The colour source is found by its object name HeaderColour; a new value shows on the
		// text after one more frame.
		var colour = new GameObject("HeaderColour").AddComponent<VariableColor>();
		colour.value = Color.red;
		var text = new GameObject("Header").AddComponent<Text>();
		text.gameObject.AddComponent<GUI2TextPropertiesManager>().textColorVariableName = "HeaderColour";
		Frames(1);
		Assert.Equal(Color.red, text.color);
		colour.value = Color.green;
		Frames(1);
		Assert.Equal(Color.green, text.color);
	}
	[Fact]
	public void ATextMeshSetterFollowsTheLanguageAndKeepsTheKeyATextChangeEventGaveIt()
	{
		var label = new GameObject("Sign");
		label.AddComponent<MeshRenderer>();
		label.AddComponent<TextMesh>();
		// The setter holds a translation key and shows its English value, Back, after the first
		// frame.
		label.AddComponent<GUITextMeshSetter>().key = "GUI_MainMenu_Back";
		// A text change event aimed at the object named Sign; it carries a new key, not literal
		// text.
		var change = new GameObject("Change").AddComponent<TextChangeEvent>();
		change.objName = "Sign";
		change.newText = "GUI_MainMenu_Continue";
		Frames(1);
		Assert.Equal("Back", label.GetComponent<TextMesh>().text);

		// The event plays while German is active, so both German readings must differ from the
		// English words; after switching back, the text must show the key the event gave, not the
		// setter's first one.
		PosPrefsManager.SetGameplayLanguage("deu");
		Frames(1);
		string german = label.GetComponent<TextMesh>().text;
		change.Play();
		string germanChanged = label.GetComponent<TextMesh>().text;
		PosPrefsManager.SetGameplayLanguage("eng");
		Frames(1);

		Assert.Equal(PosTranslator.GetValue("GUI_MainMenu_Continue"), label.GetComponent<TextMesh>().text);
		Assert.Equal("Continue", label.GetComponent<TextMesh>().text);
		Assert.NotEqual("Back", german);
		Assert.NotEqual("Continue", germanChanged);
	}
	[Fact]
	public void TheIntroCreditsLeaveForTheStationAfter49SecondsOrAtAClick()
	{
		int stationLoads = 0;
		// The credits scene creates the credits component; loading the station scene only counts
		// the load.
		Engine.RegisterScene("IntroCredits", () => new GameObject("Credits").AddComponent<IntroCreditsToFBI>());
		Engine.RegisterScene("FBIStation_MainStation", () => stationLoads++);
		Engine.LoadFirstScene("IntroCredits");
		// 30 * 48 = 1440 frames pass without leaving; 40 more, 1480 in all, bring exactly one
		// station load.
		Frames(30 * 48);
		Assert.Equal(0, stationLoads);
		Frames(40);
		Assert.Equal(1, stationLoads);

		// A second run of the credits ends early: three frames after a click at 960, 540, the
		// station has loaded a second time.
		Engine.LoadFirstScene("IntroCredits");
		Frames(2);
		EngineInput.Click(960, 540);
		Frames(3);
		Assert.Equal(2, stationLoads);
	}
}
