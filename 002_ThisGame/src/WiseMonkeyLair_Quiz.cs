/*
 * Runs a multi-step quiz overlay drawn with Unity's immediate-mode GUI: a start screen, six
 * questions, a run of text pages and a timed bonus question, selected by the string state
 * currentQuizNumber. Each OnGUI pass rebuilds the layout from the screen size, shows any pending
 * success or failure banner, and otherwise calls the one Draw method for the current state. Draw
 * methods lay out translated labels, treat them as buttons through InterpretButton, and then
 * either advance the state or call HandleFailure. Game subroutines start through CallSubroutine,
 * which raises waitingOnSubroutine; the nested ReturnAction lowers it when the subroutine ends,
 * and clicks are ignored while it is above zero. OpenQuiz keeps one static instance, and Show and
 * Dismiss toggle isOpen and blend a panel animation named after the current state.
 */
using UnityEngine;
using System.Collections.Generic;
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Ui;

public class WiseMonkeyLair_Quiz : MonoBehaviour
{
	/// <summary>
	/// Every label key is joined to this prefix before translation, so key "Q_1" is looked up as
	/// "GUI_WMQuiz_Q_1", with the bare key as the fallback text.
	/// </summary>
	static private string translatorPrefix = "GUI_WMQuiz_";
	/// <summary>
	/// Global flag name set true while the bonus question is on screen and set false on each path
	/// that leaves it.
	/// </summary>
	static private string bonusQuestionBool = "WMQ_IsBonusQuestion";
	
	/// <summary>
	/// Lazily created by OpenQuiz and cleared in OnDestroy, so a destroyed layer is rebuilt on the
	/// next open.
	/// </summary>
	private static WiseMonkeyLair_Quiz wiseMonkeyLairQuiz;
	
	/// <summary>
	/// Reference resolution the layout is designed for; the scale factors are screen size divided
	/// by these, so a 1280x720 screen gives 0.6667 on both axes.
	/// </summary>
	private float backgroundTextureWidth = 1920.0f;
	private float backgroundTextureHeight = 1080.0f;
	
	/// <summary>
	/// Sizes in reference pixels; DisplayLabel multiplies by yScaleFactor and rounds up, so 32 at
	/// 720 high becomes ceil(21.33) = 22.
	/// </summary>
	private float defaultFontSize = 32.0f;
	private float smallFontSize = 28.0f;
	
	/// <summary>
	/// isOpen is set by Show and cleared by Dismiss; isDoneOpening is cleared by Show and set by
	/// any returning subroutine, so nothing draws until the opening subroutine has finished.
	/// </summary>
	private bool isOpen;
	private bool isDoneOpening;
	
	/// <summary>
	/// Per-pass input snapshot taken in OnGUI and read by InterpretButton.
	/// </summary>
	Vector2 mousePos;
	private bool isMouseDown;
	private bool isMouseUp;
	/// <summary>
	/// Set once a click has been consumed in this pass or while a subroutine runs; InterpretButton
	/// rejects clicks while it is set, so one mouse-up fires at most one button per pass.
	/// </summary>
	private bool usedEvent;
	
	/// <summary>
	/// Recomputed at the top of every visible OnGUI pass; margins scale only with screen height.
	/// </summary>
	float xScaleFactor;
	float yScaleFactor;
	float hugeMargin;
	float bigMargin;
	float smallMargin;
	
	/// <summary>
	/// Number of subroutines started by CallSubroutine that have not yet returned; it blocks clicks
	/// and holds back the intro, failure and timer transitions.
	/// </summary>
	private int waitingOnSubroutine;
	private ICursorManager cursorManager;
	/// <summary>
	/// waitingOnIntro holds the start screen until the intro subroutine returns; waitingOnFailure
	/// keeps the failure banner up until the failure subroutine returns.
	/// </summary>
	private bool waitingOnIntro;
	private bool waitingOnFailure;
	
	/// <summary>
	/// One-shot guards, because the Draw methods run every frame and would otherwise restart their
	/// intro subroutines on each pass.
	/// </summary>
	bool q0IntroPlayed;
	bool q5IntroPlayed;
	
	/// <summary>
	/// Panel area for the quiz; hover state and mouse-event consumption both test against it.
	/// </summary>
	private Rect backgroundRect;
	
	/// <summary>
	/// Holds the keys of matched pairs, both the left and the right key, so 12 entries means all
	/// six pairs are matched; the two strings hold a pending one-sided selection, empty when none.
	/// </summary>
	List<string> q1Answers = new List<string>();
	string q1CurrentLeftAnswer = string.Empty;
	string q1CurrentRightAnswer = string.Empty;
	
	/// <summary>
	/// Toggled multi-selection for question 2; checked against the exact correct set on Enter.
	/// </summary>
	private List<string> q2Answers = new List<string>();
	
	/// <summary>
	/// Single selection for question 3; empty means nothing chosen.
	/// </summary>
	string q3CurrentAnswer = string.Empty;
	
	/// <summary>
	/// Question 4 needs one choice from each column at once.
	/// </summary>
	string q4CurrentLeftAnswer = string.Empty;
	string q4CurrentRightAnswer = string.Empty;
	
	/// <summary>
	/// Toggled multi-selection for question 5, kept while the player pages back through the detail
	/// screens.
	/// </summary>
	List<string> q5Answers = new List<string>();
	
	string q6CurrentAnswer = string.Empty;
	
	string qBonusCurrentAnswer = string.Empty;

	/// <summary>
	/// Reassigned by GameObject.Find in Show and Dismiss before its Animation is blended.
	/// </summary>
	public GameObject obj1;
	
	// Fonts, colors, etc.
	private Font interfaceFont;
	
	/// <summary>
	/// Answer labels use greenColor normally, highlitColor when selected and dormantColor once
	/// matched in question 1.
	/// </summary>
	private Color greenColor;
	private Color highlitColor;
	private Color dormantColor;
	
	// Flags
	string currentQuizNumber = "Start";
	/// <summary>
	/// Raised by HandleFailure and not lowered anywhere here; the second failure opens the bonus
	/// question, and the counts 1 to 3 choose the failure subroutine, with the third dismissing the
	/// quiz.
	/// </summary>
	int totalFailures;
	
	/// <summary>
	/// Realtime deadline for the banners and the question 5.1 pause; 0 means no deadline is set.
	/// </summary>
	float miniTimer;
	
	/// <summary>
	/// Deadline for the bonus question, set 15 seconds ahead once no subroutine is running; 0 means
	/// not started.
	/// </summary>
	float bonusTimer;
	
	/// <summary>
	/// OnGUI tests these in a fixed priority: bonus success, success, failure, bonus question, and
	/// only then the current state.
	/// </summary>
	bool showBonusQuestion;
	
	bool showSuccess;
	bool showFailure;
	bool showBonusSuccess;
	
	/// <summary>
	/// Keeps the start screen from restarting its subroutine on every pass.
	/// </summary>
	bool initialSubroutinePlayed = false;
	
	/// <summary>
	/// The first call creates the GUI layer; repeated calls still reach Show, which does nothing
	/// while the quiz is already open.
	/// </summary>
	public static void OpenQuiz()
	{
		if (wiseMonkeyLairQuiz == null)	
			wiseMonkeyLairQuiz = PosGuiLayers.CreateGUILayer<WiseMonkeyLair_Quiz>(
				"Wise Monkey Lair Quiz", false);
		
		wiseMonkeyLairQuiz.Show();
	}
	
	/// <summary>
	/// Does nothing when no instance exists.
	/// </summary>
	public static void CloseQuiz()
	{
		if (wiseMonkeyLairQuiz != null)	
			wiseMonkeyLairQuiz.Dismiss();
	}
	
	/// <summary>
	/// Called from Start; the font is loaded by resource path and cast with as, so a missing or
	/// mistyped asset leaves interfaceFont null.
	/// </summary>
	private void LoadResources()
	{
		interfaceFont = Resources.Load("Fonts/Laconic_Regular", typeof(Font)) as Font;
		
		greenColor = new Color(0.2039f, 0.6863f, 0.0f);
		highlitColor = new Color(255.0f / 255.0f, 255.0f / 255.0f, 0.0f / 255.0f);
		dormantColor = new Color(153.0f / 255.0f, 153.0f / 255.0f, 153.0f / 255.0f);
	}
	
	/// <summary>
	/// Resets the state to the start screen; resources must be loaded here before any label is
	/// drawn.
	/// </summary>
	public void Start()
	{
		LoadResources();
		
		currentQuizNumber = "Start";
	}
	
	/// <summary>
	/// Clears the static reference so the next OpenQuiz builds a new layer instead of using a
	/// destroyed one.
	/// </summary>
	public void OnDestroy()
	{
		wiseMonkeyLairQuiz = null;
	}
	
	public void OnGUI()
	{
		// In IMGUI a higher depth draws behind GUI scripts with a lower depth.
		GUI.depth = 100;
		
		cursorManager = LogicManager.InterfaceManager.CursorManager;
		
		// While closed, still opening or under an inventory closeup, hover is released and nothing
		// is drawn or handled.
		if (!isOpen || !isDoneOpening || 
			PosScript.GetGlobalBool("InCloseup_InventoryItems"))
		{
			cursorManager.NotifyHoverGUIExited(this.gameObject);
			return;
		}
		
		// The intro subroutine has returned, so the quiz moves to its first message screen.
		if (waitingOnIntro && waitingOnSubroutine == 0)
		{
			waitingOnIntro = false;
			currentQuizNumber = "0";
		}
		
		// The failure subroutine has returned, so the banner is lifted; if the second failure set
		// showBonusQuestion, the bonus question appears on the next pass.
		if (waitingOnFailure && waitingOnSubroutine == 0)
		{
			waitingOnFailure = false;
			showFailure = false;
		}
		
		Event e = Event.current;
		usedEvent = false;
		
		mousePos = e.mousePosition;
		
		isMouseDown = PosGuiLayers.IsLeftMouseDown(true);
		isMouseUp = PosGuiLayers.IsLeftMouseUp(true);
		
		// Marks the pass as used so that no button fires while a subroutine is running.
		if (waitingOnSubroutine > 0)
			usedEvent = true;
		
		// Example: 2560x1080 gives x = 1.3333 and y = 1.0.
		xScaleFactor = (float)Screen.width / backgroundTextureWidth;
		yScaleFactor = (float)Screen.height / backgroundTextureHeight;
		
		hugeMargin = 40.0f * yScaleFactor;
		bigMargin = 20.0f * yScaleFactor;
		smallMargin = 10.0f * yScaleFactor;
		
		// The area is first sized by height to keep the reference aspect; if the screen is
		// narrower and that overflows, it is sized by width. At 1280x1024, x = 0.6667 and y =
		// 0.9481, and 1920*0.9481 = 1820 > 1280, so the area becomes 1280x720, offset (1024-720)/2
		// = 152 down.
		float backgroundWidth = backgroundTextureWidth * yScaleFactor;
		float backgroundHeight = backgroundTextureHeight * yScaleFactor;
		
		if (xScaleFactor < yScaleFactor)
		{
			if (backgroundWidth > Screen.width || backgroundHeight > Screen.height)
			{
				backgroundWidth = backgroundTextureWidth * xScaleFactor;
				backgroundHeight = backgroundTextureHeight * xScaleFactor;
			}
		}
		
		Rect midRect = new Rect((Screen.width - backgroundWidth) / 2.0f, (Screen.height - backgroundHeight) / 2.0f,
			backgroundWidth, backgroundHeight);
		
		// The panel is a fixed fraction of the fitted area; at 1280x720 it starts 368.6 in, is 462
		// wide and 568 tall, with a top gap of 20*yScaleFactor = 13.3.
		backgroundRect = new Rect(
			midRect.x + midRect.width * 0.28802083f, midRect.y + 20.0f * yScaleFactor,
			midRect.width * 0.3609375f, midRect.height * 0.7888889f);
		
		// Hover is reported from the whole panel, while InterpretButton separately flags hover
		// over single buttons.
		if (backgroundRect.Contains(mousePos))
		{	
			cursorManager.NotifyHoverGUIEntered(this.gameObject);
		}
		else
		{
			cursorManager.NotifyHoverGUIExited(this.gameObject);
		}
		
		if (showBonusSuccess)
		{
			DisplayLabel(backgroundRect.x + bigMargin, backgroundRect.y + hugeMargin, "Q_Bonus_Message", 
				greenColor, defaultFontSize, TextAnchor.UpperLeft, false, false, true, backgroundRect.width - (bigMargin * 2.0f));
			
			// The bonus message stays up for the 2 seconds DrawQBonus put in miniTimer; the quiz
			// state is unchanged, so the same question returns afterwards.
			if (Time.realtimeSinceStartup >= miniTimer)
			{
				showBonusSuccess = false;
				miniTimer = 0.0f;
			}
		}
		else
		if (showSuccess)
		{
			DisplayCenteredLabel(backgroundRect.x + backgroundRect.width / 2.0f, backgroundRect.y + backgroundRect.height / 2.0f,
				"Correct", greenColor, 40.0f);
			
			// The caller has already moved currentQuizNumber on, so once the 1-second banner ends
			// the next question shows while its subroutine plays.
			if (Time.realtimeSinceStartup >= miniTimer)
			{
				showSuccess = false;
				miniTimer = 0.0f;
				
				CallSubroutine("EricaAnswersCorrectly");
			}
		}
		else
		if (showFailure)
		{
			DisplayCenteredLabel(backgroundRect.x + backgroundRect.width / 2.0f, backgroundRect.y + backgroundRect.height / 2.0f,
				"Incorrect", greenColor, 40.0f);
			
			if (Time.realtimeSinceStartup >= miniTimer)
			{
				// Starts one subroutine per failure; without this guard the expired timer would
				// start it again on every pass until the banner clears.
				if (!waitingOnFailure)
				{
					waitingOnFailure = true;
					
					miniTimer = 0.0f;
					
					// Counts above 3 start no subroutine, so the check at the top of OnGUI lifts
					// the banner on the next pass.
					if (totalFailures == 1)
					{
						CallSubroutine("EricaFailsFirstTime");
					}
					else if (totalFailures == 2)
					{
						CallSubroutine("EricaFailsSecondTime");
					}
					else if (totalFailures == 3)
					{
						CallSubroutine("EricaFailsThirdTime");
						
						// Dismiss runs right after the subroutine starts; isOpen goes false, so
						// later passes draw nothing.
						Dismiss();
					}
				}
			}
		}
		else
		if (showBonusQuestion)
		{
			DrawQBonus();
		}
		else
		{
			// Any value other than these draws nothing, leaving only the panel hover and event
			// handling.
			switch (currentQuizNumber)
			{
				case "Start": DrawStart(); break;
				case "0": DrawQ0(); break;
				case "1": DrawQ1(); break;
				case "2": DrawQ2(); break;
				case "3": DrawQ3(); break;
				case "4": DrawQ4(); break;
				case "5.1": DrawQ51(); break;
				case "5.2": DrawQ52(); break;
				case "5.3": DrawQ53(); break;
				case "5.4": DrawQ54(); break;
				case "5.5": DrawQ55(); break;
				case "5.6": DrawQ56(); break;
				case "5.7": DrawQ57(); break;
				case "5.8": DrawQ58(); break;
				case "6": DrawQ6(); break;
			}
		}
		
		// Consumes mouse events inside the panel so other GUI code later in the frame does not act
		// on the same click.
		if (isMouseDown || isMouseUp)
		{
			if (backgroundRect.Contains(mousePos))
			{	
				e.Use();
			}
		}
	}
	
	/// <summary>
	/// Callers set the next state before calling this, so the 1-second banner leads straight into
	/// the next question.
	/// </summary>
	private void HandleSuccess()
	{
		showSuccess = true;
		miniTimer = Time.realtimeSinceStartup + 1.0f;
	}
	
	/// <summary>
	/// Callers clear their selection first, so the question comes back empty after the banner and
	/// its subroutine.
	/// </summary>
	private void HandleFailure()
	{
		showFailure = true;
		miniTimer = Time.realtimeSinceStartup + 1.0f;
		
		totalFailures++;
		
		// Only the exact count of 2 opens the bonus question; showFailure still has priority, so
		// the bonus waits until that banner and its subroutine finish.
		if (totalFailures == 2)
		{
			showBonusQuestion = true;
			
			PosScript.SetGlobalBool(bonusQuestionBool, true);
		}
	}
	
	/// <summary>
	/// Draws the confirm button at three quarters of the panel height and returns true on the pass
	/// it is clicked.
	/// </summary>
	private bool DrawEnter()
	{
		Rect enterRect = DisplayLabel(backgroundRect.x + backgroundRect.width / 2.0f, backgroundRect.y + backgroundRect.height * 0.75f,
			"Enter", greenColor, 50.0f, TextAnchor.MiddleCenter, true, true, false, 0.0f);
		
		return InterpretButton(enterRect);
	}
	
	private void DrawStart()
	{
		DisplayLabel(backgroundRect.x + bigMargin, backgroundRect.y + hugeMargin, "PressEnterToStart", 
				greenColor, defaultFontSize, TextAnchor.UpperLeft, false, false, true, backgroundRect.width - (bigMargin * 2.0f));
		
		// The start screen is drawn every frame, but its subroutine starts only once.
		if (!initialSubroutinePlayed)
		{
			initialSubroutinePlayed = true;
			
			CallSubroutine("WMQ_InitialScreen");
		}
		
		Rect enterRect = DisplayLabel(backgroundRect.x + backgroundRect.width / 2.0f, backgroundRect.y + backgroundRect.height / 2.0f,
			"Enter", greenColor, 80.0f, TextAnchor.MiddleCenter, true, true, false, 0.0f);
		
		// Starting the intro subroutine raises the counter; OnGUI moves to state "0" once the
		// counter is back to zero.
		if (InterpretButton(enterRect))
		{
			waitingOnIntro = true;
			
			CallSubroutine("WMQ_Start");
		}
	}
	
	private void DrawQ0()
	{
		DisplayLabel(backgroundRect.x + bigMargin, backgroundRect.y + hugeMargin, "Q_0_Message", 
				greenColor, defaultFontSize, TextAnchor.UpperLeft, false, false, true, 
				backgroundRect.width - (bigMargin * 2.0f));
		
		// The Enter button stays inert until this subroutine returns, because InterpretButton
		// checks the counter.
		if (!q0IntroPlayed)
		{
			q0IntroPlayed = true;
			
			CallSubroutine("WMQ_Start2");
		}
		
		if (DrawEnter())
		{
			currentQuizNumber = "1";
		}
	}
	
	/// <summary>
	/// Matching question: each call passes an item's own key and the key of its correct partner,
	/// with the right column in a different order; a pair resolves once one item on each side is
	/// picked.
	/// </summary>
	private void DrawQ1()
	{
		Rect question1Rect = DisplayLabel(backgroundRect.x + bigMargin, backgroundRect.y + hugeMargin, "Q_1", 
				greenColor, defaultFontSize, TextAnchor.UpperLeft, false, false, true, backgroundRect.width - (bigMargin * 2.0f));
		
		Rect question1AnswerRect = DrawQ1ALeft("Q_1_A_A", "Q_1_A_3", question1Rect.y + question1Rect.height + hugeMargin);
		Rect question1AnswerRect2 = DrawQ1ALeft("Q_1_A_B", "Q_1_A_5", question1AnswerRect.y + question1AnswerRect.height + smallMargin);
		Rect question1AnswerRect3 = DrawQ1ALeft("Q_1_A_C", "Q_1_A_6", question1AnswerRect2.y + question1AnswerRect2.height + smallMargin);
		Rect question1AnswerRect4 = DrawQ1ALeft("Q_1_A_D", "Q_1_A_2", question1AnswerRect3.y + question1AnswerRect3.height + smallMargin);
		Rect question1AnswerRect5 = DrawQ1ALeft("Q_1_A_E", "Q_1_A_1", question1AnswerRect4.y + question1AnswerRect4.height + smallMargin);
		DrawQ1ALeft("Q_1_A_F", "Q_1_A_4", question1AnswerRect5.y + question1AnswerRect5.height + smallMargin);
		
		Rect question1AnswerRight = DrawQ1ARight("Q_1_A_E", "Q_1_A_1", question1Rect.y + question1Rect.height + hugeMargin);
		Rect question1AnswerRight2 = DrawQ1ARight("Q_1_A_D", "Q_1_A_2", question1AnswerRight.y + question1AnswerRight.height + smallMargin);
		Rect question1AnswerRight3 = DrawQ1ARight("Q_1_A_A", "Q_1_A_3", question1AnswerRight2.y + question1AnswerRight2.height + smallMargin);
		Rect question1AnswerRight4 = DrawQ1ARight("Q_1_A_F", "Q_1_A_4", question1AnswerRight3.y + question1AnswerRight3.height + smallMargin);
		Rect question1AnswerRight5 = DrawQ1ARight("Q_1_A_B", "Q_1_A_5", question1AnswerRight4.y + question1AnswerRight4.height + smallMargin);
		DrawQ1ARight("Q_1_A_C", "Q_1_A_6", question1AnswerRight5.y + question1AnswerRight5.height + smallMargin);

		// 12 keys means six matched pairs of two keys each; this check runs every pass, so the
		// state changes on the pass where the last pair lands.
		if (q1Answers.Count == 12)
		{
			currentQuizNumber = "2";
			HandleSuccess();
		}
	}
	
	/// <summary>
	/// Example: picking "Q_1_A_A" while "Q_1_A_3" is pending on the right stores both keys; with
	/// "Q_1_A_5" pending it calls HandleFailure instead. Both pending selections are cleared either
	/// way, and with nothing pending the pick is only recorded.
	/// </summary>
	private Rect DrawQ1ALeft(string left, string right, float height)
	{
		Color q1AnswerColor = greenColor;
		
		if (left == q1CurrentLeftAnswer)
		{
			q1AnswerColor = highlitColor;
		}
		else if (q1Answers.Contains(left))
		{	
			q1AnswerColor = dormantColor;
		}
		
		Rect question1Rect = DisplayLabel(backgroundRect.x + bigMargin, height, left, 
			q1AnswerColor, smallFontSize, TextAnchor.UpperLeft, false, false, false, 0.0f);
		
		// Matched items are drawn dormant and no longer respond to clicks.
		if (!(q1Answers.Contains(left)))
		{
			if (InterpretButton(question1Rect))
			{
				q1CurrentLeftAnswer = left;
				
				if (q1CurrentRightAnswer != string.Empty)
				{
					if (q1CurrentRightAnswer == right)
					{
						q1Answers.Add(left);
						q1Answers.Add(right);
					}
					else
					{
						HandleFailure();
					}
					
					q1CurrentLeftAnswer = string.Empty;
					q1CurrentRightAnswer = string.Empty;
				}				
			}
		}
		
		return question1Rect;
	}
	
	/// <summary>
	/// Mirror of DrawQ1ALeft for the right column: here right is the item's own key and left is the
	/// key its left partner must have.
	/// </summary>
	private Rect DrawQ1ARight(string left, string right, float height)
	{
		Color q1AnswerColor = greenColor;
		
		if (right == q1CurrentRightAnswer)
		{
			q1AnswerColor = highlitColor;
		}
		else if (q1Answers.Contains(right))
		{	
			q1AnswerColor = dormantColor;
		}
		
		Rect question1Rect = DisplayLabel(backgroundRect.x + backgroundRect.width / 2.0f, height, right, 
			q1AnswerColor, smallFontSize, TextAnchor.UpperLeft, false, false, false, 0.0f);
		
		if (!(q1Answers.Contains(right)))
		{
			if (InterpretButton(question1Rect))
			{
				q1CurrentRightAnswer = right;
				
				if (q1CurrentLeftAnswer != string.Empty)
				{
					if (q1CurrentLeftAnswer == left)
					{
						q1Answers.Add(left);
						q1Answers.Add(right);
					}
					else
					{
						HandleFailure();
					}
					
					q1CurrentLeftAnswer = string.Empty;
					q1CurrentRightAnswer = string.Empty;
				}				
			}
		}
		
		return question1Rect;
	}
	
	/// <summary>
	/// Three columns of five toggles; the answer is correct only when exactly "Q_2_A_1.1" and
	/// "Q_2_A_3.1" are selected, so picking those two plus "Q_2_A_2.2" (count 3) fails and clears
	/// the selection.
	/// </summary>
	private void DrawQ2()
	{
		Rect question2Rect = DisplayLabel(backgroundRect.x + bigMargin, backgroundRect.y + hugeMargin, "Q_2", 
				greenColor, defaultFontSize, TextAnchor.UpperLeft, false, false, true, backgroundRect.width - (bigMargin * 2.0f));
		
		// Columns start at hugeMargin, one third and two thirds of the panel width.
		float columnX = backgroundRect.x + hugeMargin;
		
		Rect q21 = DrawQ2A("Q_2_A_1.1", columnX, question2Rect.y + question2Rect.height + hugeMargin);
		Rect q22 = DrawQ2A("Q_2_A_1.2", columnX, q21.y + q21.height + smallMargin);
		Rect q23 = DrawQ2A("Q_2_A_1.3", columnX, q22.y + q22.height + smallMargin);
		Rect q24 = DrawQ2A("Q_2_A_1.4", columnX, q23.y + q23.height + smallMargin);
		DrawQ2A("Q_2_A_1.5", columnX, q24.y + q24.height + smallMargin);
		
		columnX = backgroundRect.x + backgroundRect.width / 3.0f;
		
		Rect q31 = DrawQ2A("Q_2_A_2.1", columnX, question2Rect.y + question2Rect.height + hugeMargin);
		Rect q32 = DrawQ2A("Q_2_A_2.2", columnX, q31.y + q31.height + smallMargin);
		Rect q33 = DrawQ2A("Q_2_A_2.3", columnX, q32.y + q32.height + smallMargin);
		Rect q34 = DrawQ2A("Q_2_A_2.4", columnX, q33.y + q33.height + smallMargin);
		DrawQ2A("Q_2_A_2.5", columnX, q34.y + q34.height + smallMargin);
		
		columnX = backgroundRect.x + backgroundRect.width * 2.0f / 3.0f;
		
		Rect q41 = DrawQ2A("Q_2_A_3.1", columnX, question2Rect.y + question2Rect.height + hugeMargin);
		Rect q42 = DrawQ2A("Q_2_A_3.2", columnX, q41.y + q41.height + smallMargin);
		Rect q43 = DrawQ2A("Q_2_A_3.3", columnX, q42.y + q42.height + smallMargin);
		Rect q44 = DrawQ2A("Q_2_A_3.4", columnX, q43.y + q43.height + smallMargin);
		DrawQ2A("Q_2_A_3.5", columnX, q44.y + q44.height + smallMargin);
		
		if (DrawEnter())
		{
			if (q2Answers.Count == 2 && q2Answers.Contains("Q_2_A_1.1") && q2Answers.Contains("Q_2_A_3.1"))
			{
				currentQuizNumber = "3";
				HandleSuccess();
			}
			else
			{
				q2Answers.Clear();
				HandleFailure();
			}
		}
	}
	
	/// <summary>
	/// Clicking toggles membership in q2Answers; the highlight reflects the state from before the
	/// click until the next pass.
	/// </summary>
	private Rect DrawQ2A(string text, float x, float y)
	{
		Color q2AnswerColor = greenColor;
		
		if (q2Answers.Contains(text))
		{
			q2AnswerColor = highlitColor;
		}
		
		Rect question2Rect = DisplayLabel(x, y, text, 
			q2AnswerColor, smallFontSize, TextAnchor.UpperLeft, false, false, false, 0.0f);
		
		if (InterpretButton(question2Rect))
		{
			if (q2Answers.Contains(text))
			{
				q2Answers.Remove(text);
			}
			else
			{
				q2Answers.Add(text);
			}
		}
		
		return question2Rect;
	}
	
	/// <summary>
	/// Single choice: a new click replaces the selection, and a wrong answer clears it before the
	/// failure banner.
	/// </summary>
	private void DrawQ3()
	{
		Rect question3Rect = DisplayLabel(backgroundRect.x + bigMargin, backgroundRect.y + hugeMargin, "Q_3", 
				greenColor, defaultFontSize, TextAnchor.UpperLeft, false, false, true, backgroundRect.width - (bigMargin * 2.0f));
		
		float columnX = backgroundRect.x + hugeMargin;
		
		Rect q31 = DrawQ3A("Q_3_A_1", columnX, question3Rect.y + question3Rect.height + hugeMargin);
		Rect q32 = DrawQ3A("Q_3_A_2", columnX, q31.y + q31.height + smallMargin);
		Rect q33 = DrawQ3A("Q_3_A_3", columnX, q32.y + q32.height + smallMargin);
		DrawQ3A("Q_3_A_4", columnX, q33.y + q33.height + smallMargin);
		
		if (DrawEnter())
		{
			if (q3CurrentAnswer == "Q_3_A_3")
			{
				currentQuizNumber = "4";
				HandleSuccess();
			}
			else
			{
				q3CurrentAnswer = string.Empty;
				HandleFailure();
			}
		}
	}
	
	private Rect DrawQ3A(string text, float x, float y)
	{
		Color q3AnswerColor = greenColor;
		
		if (q3CurrentAnswer == text)
		{
			q3AnswerColor = highlitColor;
		}
		
		Rect question2Rect = DisplayLabel(x, y, text, 
			q3AnswerColor, smallFontSize, TextAnchor.UpperLeft, false, false, false, 0.0f);
		
		if (InterpretButton(question2Rect))
		{
			q3CurrentAnswer = text;
		}
		
		return question2Rect;
	}
	
	/// <summary>
	/// Correct only when the left pick is "Q_4_A_1.4" and the right pick is "Q_4_A_2.6"; a wrong
	/// answer clears both.
	/// </summary>
	private void DrawQ4()
	{
		Rect question4Rect = DisplayLabel(backgroundRect.x + bigMargin, backgroundRect.y + hugeMargin, "Q_4", 
				greenColor, defaultFontSize, TextAnchor.UpperLeft, false, false, true, backgroundRect.width - (bigMargin * 2.0f));
		
		float columnX = backgroundRect.x + hugeMargin;
		
		Rect q41 = DrawQ4ALeft("Q_4_A_1.1", columnX, question4Rect.y + question4Rect.height + hugeMargin);
		Rect q42 = DrawQ4ALeft("Q_4_A_1.2", columnX, q41.y + q41.height + smallMargin);
		Rect q43 = DrawQ4ALeft("Q_4_A_1.3", columnX, q42.y + q42.height + smallMargin);
		Rect q44 = DrawQ4ALeft("Q_4_A_1.4", columnX, q43.y + q43.height + smallMargin);
		Rect q45 = DrawQ4ALeft("Q_4_A_1.5", columnX, q44.y + q44.height + smallMargin);
		DrawQ4ALeft("Q_4_A_1.6", columnX, q45.y + q45.height + smallMargin);
		
		columnX = backgroundRect.x + backgroundRect.width / 2.0f;
		
		Rect q51 = DrawQ4ARight("Q_4_A_2.1", columnX, question4Rect.y + question4Rect.height + hugeMargin);
		Rect q52 = DrawQ4ARight("Q_4_A_2.2", columnX, q51.y + q51.height + smallMargin);
		Rect q53 = DrawQ4ARight("Q_4_A_2.3", columnX, q52.y + q52.height + smallMargin);
		Rect q54 = DrawQ4ARight("Q_4_A_2.4", columnX, q53.y + q53.height + smallMargin);
		Rect q55 = DrawQ4ARight("Q_4_A_2.5", columnX, q54.y + q54.height + smallMargin);
		DrawQ4ARight("Q_4_A_2.6", columnX, q55.y + q55.height + smallMargin);
		
		if (DrawEnter())
		{
			if (q4CurrentLeftAnswer == "Q_4_A_1.4" && q4CurrentRightAnswer == "Q_4_A_2.6")
			{
				currentQuizNumber = "5.1";
				miniTimer = 0.0f;
				HandleSuccess();
			}
			else
			{
				q4CurrentLeftAnswer = string.Empty;
				q4CurrentRightAnswer = string.Empty;
				HandleFailure();
			}
		}
	}
	
	/// <summary>
	/// Clicking replaces the left-column choice; only one left item is highlighted at a time.
	/// </summary>
	private Rect DrawQ4ALeft(string text, float x, float y)
	{
		Color q4AnswerColor = greenColor;
		
		if (q4CurrentLeftAnswer == text)
		{
			q4AnswerColor = highlitColor;
		}
		
		Rect q4Rect = DisplayLabel(x, y, text, 
			q4AnswerColor, smallFontSize, TextAnchor.UpperLeft, false, false, false, 0.0f);
		
		if (InterpretButton(q4Rect))
		{
			q4CurrentLeftAnswer = text;
		}
		
		return q4Rect;
	}
	
	/// <summary>
	/// Same as DrawQ4ALeft but for the right column and q4CurrentRightAnswer.
	/// </summary>
	private Rect DrawQ4ARight(string text, float x, float y)
	{
		Color q4AnswerColor = greenColor;
		
		if (q4CurrentRightAnswer == text)
		{
			q4AnswerColor = highlitColor;
		}
		
		Rect q4Rect = DisplayLabel(x, y, text, 
			q4AnswerColor, smallFontSize, TextAnchor.UpperLeft, false, false, false, 0.0f);
		
		if (InterpretButton(q4Rect))
		{
			q4CurrentRightAnswer = text;
		}
		
		return q4Rect;
	}
	
	/// <summary>
	/// Timed pause with no input: once no subroutine is running, a 1-second deadline is set, and
	/// when it passes the state moves to "5.2". The success banner has priority, so this starts
	/// only after that banner's subroutine is under way.
	/// </summary>
	private void DrawQ51()
	{
		DisplayLabel(backgroundRect.x + bigMargin, backgroundRect.y + hugeMargin, "Q_5.1", 
				greenColor, defaultFontSize, TextAnchor.UpperLeft, false, false, true, backgroundRect.width - (bigMargin * 2.0f));
		
		if (miniTimer == 0.0f)
		{
			if (waitingOnSubroutine == 0)
			{
				miniTimer = Time.realtimeSinceStartup + 1.0f;
			}
		}
		else if (Time.realtimeSinceStartup >= miniTimer)
		{
			currentQuizNumber = "5.2";
			miniTimer = 0.0f;
		}
	}
	
	private void DrawQ52()
	{
		DisplayLabel(backgroundRect.x + bigMargin, backgroundRect.y + hugeMargin, "Q_5.2", 
				greenColor, defaultFontSize, TextAnchor.UpperLeft, false, false, true, backgroundRect.width - (bigMargin * 2.0f));
		// The intro starts once no other subroutine is running; because CallSubroutine raises the
		// counter, the else branch waits until the intro returns before moving to "5.3".
		if (!q5IntroPlayed)
		{
			if (waitingOnSubroutine == 0)
			{
				q5IntroPlayed = true;
				
				CallSubroutine("WMQ_Q5intro");
			}
		}
		else if (waitingOnSubroutine == 0)
		{
			currentQuizNumber = "5.3";
		}
	}
	
	/// <summary>
	/// Stacks the "Q_5.2" text and the "Q_5.3" text below it, placed by the first label's measured
	/// height; Enter moves on to the detail pages.
	/// </summary>
	private void DrawQ53()
	{
		Rect question53Rect = DisplayLabel(backgroundRect.x + bigMargin, backgroundRect.y + hugeMargin, "Q_5.2", 
				greenColor, defaultFontSize, TextAnchor.UpperLeft, false, false, true, backgroundRect.width - (bigMargin * 2.0f));
		
		DisplayLabel(backgroundRect.x + bigMargin, question53Rect.y + question53Rect.height + bigMargin, "Q_5.3", 
				greenColor, defaultFontSize, TextAnchor.UpperLeft, false, false, true, backgroundRect.width - (bigMargin * 2.0f));
		
		if (DrawEnter())
		{
			currentQuizNumber = "5.4";
		}
	}
	
	/// <summary>
	/// States "5.4" to "5.7" are single text pages, each moved on by Enter with no scoring.
	/// </summary>
	private void DrawQ54()
	{
		DisplayLabel(backgroundRect.x + bigMargin, backgroundRect.y + hugeMargin, "Q_5.4", 
				greenColor, defaultFontSize, TextAnchor.UpperLeft, false, false, true, backgroundRect.width - (bigMargin * 2.0f));
		
		if (DrawEnter())
		{
			currentQuizNumber = "5.5";
		}
	}
	
	private void DrawQ55()
	{
		DisplayLabel(backgroundRect.x + bigMargin, backgroundRect.y + hugeMargin, "Q_5.5", 
				greenColor, defaultFontSize, TextAnchor.UpperLeft, false, false, true, backgroundRect.width - (bigMargin * 2.0f));
		
		if (DrawEnter())
		{
			currentQuizNumber = "5.6";
		}
	}
	
	private void DrawQ56()
	{
		DisplayLabel(backgroundRect.x + bigMargin, backgroundRect.y + hugeMargin, "Q_5.6", 
				greenColor, defaultFontSize, TextAnchor.UpperLeft, false, false, true, backgroundRect.width - (bigMargin * 2.0f));
		
		if (DrawEnter())
		{
			currentQuizNumber = "5.7";
		}
	}
	
	private void DrawQ57()
	{
		DisplayLabel(backgroundRect.x + bigMargin, backgroundRect.y + hugeMargin, "Q_5.7", 
				greenColor, defaultFontSize, TextAnchor.UpperLeft, false, false, true, backgroundRect.width - (bigMargin * 2.0f));
		
		if (DrawEnter())
		{
			currentQuizNumber = "5.8";
		}
	}
	
	/// <summary>
	/// Three columns of four toggles; "Details" returns to page "5.4" without clearing q5Answers,
	/// so choices survive rereading the pages.
	/// </summary>
	private void DrawQ58()
	{
		Rect question58Rect = DisplayLabel(backgroundRect.x + bigMargin, backgroundRect.y + hugeMargin, "Q_5.2", 
				greenColor, defaultFontSize, TextAnchor.UpperLeft, false, false, true, backgroundRect.width - (bigMargin * 2.0f));
		
		float columnX = backgroundRect.x + bigMargin;
		
		Rect q581 = DrawQ5A("Q_5_A_1.1", columnX, question58Rect.y + question58Rect.height + hugeMargin);
		Rect q582 = DrawQ5A("Q_5_A_1.2", columnX, q581.y + q581.height + smallMargin);
		Rect q583 = DrawQ5A("Q_5_A_1.3", columnX, q582.y + q582.height + smallMargin);
		DrawQ5A("Q_5_A_1.4", columnX, q583.y + q583.height + smallMargin);
		
		columnX = backgroundRect.x + backgroundRect.width / 3.0f;
		
		Rect q584 = DrawQ5A("Q_5_A_2.1", columnX, question58Rect.y + question58Rect.height + hugeMargin);
		Rect q585 = DrawQ5A("Q_5_A_2.2", columnX, q584.y + q584.height + smallMargin);
		Rect q586 = DrawQ5A("Q_5_A_2.3", columnX, q585.y + q585.height + smallMargin);
		DrawQ5A("Q_5_A_2.4", columnX, q586.y + q586.height + smallMargin);
		
		columnX = backgroundRect.x + backgroundRect.width * 2.0f / 3.0f;
		
		Rect q587 = DrawQ5A("Q_5_A_3.1", columnX, question58Rect.y + question58Rect.height + hugeMargin);
		Rect q588 = DrawQ5A("Q_5_A_3.2", columnX, q587.y + q587.height + smallMargin);
		Rect q589 = DrawQ5A("Q_5_A_3.3", columnX, q588.y + q588.height + smallMargin);
		DrawQ5A("Q_5_A_3.4", columnX, q589.y + q589.height + smallMargin);
		
		// LowerCenter puts the button's bottom edge at 65% of the panel height, and xCentered
		// centers it on x.
		Rect pageRect = DisplayLabel(backgroundRect.x + backgroundRect.width / 2.0f, backgroundRect.y + backgroundRect.height * 0.65f,
			"Details", greenColor, 50.0f, TextAnchor.LowerCenter, true, false, false, 0.0f);
		
		// Checked before Enter; a click consumed here sets usedEvent, so Enter cannot also fire in
		// the same pass.
		if (InterpretButton(pageRect))
		{
			currentQuizNumber = "5.4";
		}
		
		if (DrawEnter())
		{
			// Exactly these four keys must be selected; a count check plus four Contains checks
			// means no extra or missing item is allowed.
			if (q5Answers.Count == 4 && q5Answers.Contains("Q_5_A_2.1") &&
				q5Answers.Contains("Q_5_A_3.2") && q5Answers.Contains("Q_5_A_2.3") && 
				q5Answers.Contains("Q_5_A_2.4"))
			{
				currentQuizNumber = "6";
				HandleSuccess();
			}
			else
			{
				q5Answers.Clear();
				HandleFailure();
			}
		}
	}
	
	/// <summary>
	/// Toggle helper for question 5, the same pattern as DrawQ2A over q5Answers.
	/// </summary>
	private Rect DrawQ5A(string text, float x, float y)
	{
		Color q5AnswerColor = greenColor;
		
		if (q5Answers.Contains(text))
		{
			q5AnswerColor = highlitColor;
		}
		
		Rect q5Rect = DisplayLabel(x, y, text, 
			q5AnswerColor, smallFontSize, TextAnchor.UpperLeft, false, false, false, 0.0f);
		
		if (InterpretButton(q5Rect))
		{
			if (q5Answers.Contains(text))
			{
				q5Answers.Remove(text);
			}
			else
			{
				q5Answers.Add(text);
			}
		}
		
		return q5Rect;
	}
	
	/// <summary>
	/// Final question: the right answer starts the closing subroutine and dismisses the quiz with
	/// no success banner; a wrong answer clears the choice and counts as a failure.
	/// </summary>
	private void DrawQ6()
	{
		Rect question6Rect = DisplayLabel(backgroundRect.x + bigMargin, backgroundRect.y + hugeMargin, "Q_6", 
				greenColor, defaultFontSize, TextAnchor.UpperLeft, false, false, true, backgroundRect.width - (bigMargin * 2.0f));
		
		float columnX = backgroundRect.x + hugeMargin;
		
		Rect q61 = DrawQ6A("Q_6_A_1", columnX, question6Rect.y + question6Rect.height + bigMargin);
		Rect q62 = DrawQ6A("Q_6_A_2", columnX, q61.y + q61.height + smallMargin);
		Rect q63 = DrawQ6A("Q_6_A_3", columnX, q62.y + q62.height + smallMargin);
		DrawQ6A("Q_6_A_4", columnX, q63.y + q63.height + smallMargin);
		
		if (DrawEnter())
		{
			if (q6CurrentAnswer == "Q_6_A_2")
			{
				CallSubroutine("EricaSavesSully");
				
				Dismiss();
			}
			else
			{
				q6CurrentAnswer = string.Empty;
				HandleFailure();
			}
		}
	}
	
	/// <summary>
	/// Single-choice helper for question 6: a click replaces q6CurrentAnswer.
	/// </summary>
	private Rect DrawQ6A(string text, float x, float y)
	{
		Color q6AnswerColor = greenColor;
		
		if (q6CurrentAnswer == text)
		{
			q6AnswerColor = highlitColor;
		}
		
		Rect q6Rect = DisplayLabel(x, y, text, 
			q6AnswerColor, smallFontSize, TextAnchor.UpperLeft, false, false, false, 0.0f);
		
		if (InterpretButton(q6Rect))
		{
			q6CurrentAnswer = text;
		}
		
		return q6Rect;
	}

	/// <summary>
	/// Shown after the second failure. The 15-second limit starts only once no subroutine is
	/// running; a timeout or a wrong answer becomes the third failure, and a right answer shows a
	/// message without changing the failure count.
	/// </summary>
	private void DrawQBonus()
	{
		Rect questionBonusRect = DisplayLabel(backgroundRect.x + bigMargin, backgroundRect.y + hugeMargin, "Q_Bonus", 
				greenColor, defaultFontSize, TextAnchor.UpperLeft, false, false, true, backgroundRect.width - (bigMargin * 2.0f));
		
		float columnX = backgroundRect.x + hugeMargin;
		
		Rect qb1 = DrawQBonusA("Q_Bonus_A_1", columnX, questionBonusRect.y + questionBonusRect.height + hugeMargin);
		Rect qb2 = DrawQBonusA("Q_Bonus_A_2", columnX, qb1.y + qb1.height + smallMargin);
		Rect qb3 = DrawQBonusA("Q_Bonus_A_3", columnX, qb2.y + qb2.height + smallMargin);
		DrawQBonusA("Q_Bonus_A_4", columnX, qb3.y + qb3.height + smallMargin);
		
		// Starting the timer only when the counter is zero keeps the failure subroutine's playback
		// out of the 15 seconds.
		if (bonusTimer == 0.0f)
		{
			if (waitingOnSubroutine == 0)
			{
				bonusTimer = Time.realtimeSinceStartup + 15.0f;
			}
		}
		else if (Time.realtimeSinceStartup >= bonusTimer)
		{
			showBonusQuestion = false;
			
			PosScript.SetGlobalBool(bonusQuestionBool, false);
			qBonusCurrentAnswer = string.Empty;
			HandleFailure();
		}
		
		if (DrawEnter())
		{
			if (qBonusCurrentAnswer == "Q_Bonus_A_3")
			{
				showBonusQuestion = false;
				
				PosScript.SetGlobalBool(bonusQuestionBool, false);
				
				showBonusSuccess = true;
				
				CallSubroutine("EricaFailsAnswersCorrectly");
				
				// showBonusSuccess has top priority in OnGUI, so this 2-second deadline controls
				// how long the message stays.
				miniTimer = Time.realtimeSinceStartup + 2.0f;
			}
			else
			{
				showBonusQuestion = false;
				
				PosScript.SetGlobalBool(bonusQuestionBool, false);
				
				qBonusCurrentAnswer = string.Empty;
				HandleFailure();
			}
		}
	}
	
	/// <summary>
	/// Single-choice helper for the bonus question: a click replaces qBonusCurrentAnswer.
	/// </summary>
	private Rect DrawQBonusA(string text, float x, float y)
	{
		Color qBonusAnswerColor = greenColor;
		
		if (qBonusCurrentAnswer == text)
		{
			qBonusAnswerColor = highlitColor;
		}
		
		Rect qBonusRect = DisplayLabel(x, y, text, 
			qBonusAnswerColor, smallFontSize, TextAnchor.UpperLeft, false, false, false, 0.0f);
		
		if (InterpretButton(qBonusRect))
		{
			qBonusCurrentAnswer = text;
		}
		
		return qBonusRect;
	}

	/// <summary>
	/// Centers the label on (x, y) at its natural single-line width.
	/// </summary>
	private Rect DisplayCenteredLabel(float x, float y, string text,
		Color color, float fontSize)
	{
		return DisplayLabel(x, y, text, color, fontSize, TextAnchor.MiddleCenter, true, true, false, 0.0f);
	}
	
	/// <summary>
	/// Puts the label's left edge at x and its vertical middle at y.
	/// </summary>
	private Rect DisplayLeftAlignedLabel(float x, float y, string text, 
		Color color, float fontSize)
	{
		return DisplayLabel(x, y, text, color, fontSize, TextAnchor.MiddleLeft, false, true, false, 0.0f);
	}
	
	/// <summary>
	/// Translates the key, measures it with a new style scaled by yScaleFactor, moves (x, y) to
	/// match the anchor flags, draws it and returns the rectangle. Callers use that rectangle to
	/// stack the next item and to hit-test clicks.
	/// </summary>
	private Rect DisplayLabel(float x, float y, string text, 
		Color color, float fontSize, TextAnchor textAnchor, bool xCentered, bool yCentered, bool overrideWidth, 
		float fixedWidth)
	{
		string text2;
		
		text2 = PosTranslator.GetValue(translatorPrefix + text, text);
		
		GUIContent labelContent = new GUIContent(text2);
		
		GUIStyle style = new GUIStyle();
		style.alignment = textAnchor;
		style.font = interfaceFont;
		style.normal.textColor = color;
		style.fontSize = Mathf.CeilToInt(fontSize * yScaleFactor);
		
		float calcWidth = 0.0f;
		
		// A wrapped label takes the fixed width and grows in height; otherwise the width is the
		// widest single-line measurement.
		if (overrideWidth)
		{
			calcWidth = fixedWidth;
			
			style.wordWrap = true;
		}
		else
		{
			float minWidth = 0.0f;
			float maxWidth = 0.0f;
			
			style.CalcMinMaxWidth(labelContent, out minWidth, out maxWidth);
			
			calcWidth = maxWidth;
		}
		
		float calcHeight = style.CalcHeight (labelContent, calcWidth);
		
		// Example: x = 640 with a 200-wide label and xCentered gives a left edge of 540; right
		// anchors shift by the full width instead.
		if (xCentered)
		{
			x -= calcWidth / 2.0f;
		}
		else if (textAnchor == TextAnchor.LowerRight || textAnchor == TextAnchor.MiddleRight ||
			textAnchor == TextAnchor.UpperRight)
		{
			x -= calcWidth;
		}
		
		// yCentered takes priority over lower anchors, which instead move the bottom edge to y.
		if (yCentered)
		{
			y -= calcHeight / 2.0f;
		}
		else if (textAnchor == TextAnchor.LowerLeft || textAnchor == TextAnchor.LowerCenter ||
			textAnchor == TextAnchor.LowerRight)
		{
			y -= calcHeight;
		}
		
		Rect labelRect = new Rect(x, y, calcWidth, calcHeight);
		
		GUI.Label (labelRect, labelContent, style);
		
		return labelRect;
	}
	
	/// <summary>
	/// Flags hover whenever the cursor is over an active button, but returns true only on a left
	/// mouse-up inside it while no subroutine runs and no earlier button in the pass has taken the
	/// click.
	/// </summary>
	private bool InterpretButton(Rect buttonRect)
	{
		bool result = false;
		
		if (waitingOnSubroutine == 0 && !usedEvent && buttonRect.Contains(mousePos))
		{
			cursorManager.EnableHoverGUIFlag(this.gameObject);
			
			if (isMouseUp)
			{
				result = true;
				
				usedEvent = true;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// With no interface manager nothing starts and the counter is not raised, so the quiz does not
	/// wait for a return.
	/// </summary>
	private void CallSubroutine(string subroutineName)
	{
		IInterfaceManager im = LogicManager.InterfaceManager;
		
		if (im != null && subroutineName != null)
		{
			Debug.Log("WMQuiz: Started subroutine " + subroutineName);
			
			// Raised before the call, so a subroutine that finishes at once still balances the
			// count through ReturnAction.
			waitingOnSubroutine++;
			
			usedEvent = true;
			
			im.CallSubroutine(subroutineName, new ReturnAction(this, subroutineName));
		}
	}
	
	/// <summary>
	/// Completion callback passed to each subroutine call; Trigger lowers its parent's counter and
	/// marks the panel as done opening.
	/// </summary>
	private class ReturnAction : IAction
	{
		public ReturnAction(WiseMonkeyLair_Quiz parent, string subroutineName)
		{
			this.parent = parent;
			this.subroutineName = subroutineName;
		}
		
		/// <summary>
		/// IAction members; nothing here assigns them.
		/// </summary>
		public string Name
		{
			get;
			set;
		}
		
		public string ScriptName
		{
			get;
			set;
		}
		
		public void Trigger()
		{
			Debug.Log("WMQuiz: Ended subroutine " + subroutineName);
			
			parent.waitingOnSubroutine--;
			
			parent.isDoneOpening = true;
		}
		
		private WiseMonkeyLair_Quiz parent;
		private string subroutineName;
	}
	
	/// <summary>
	/// The opening subroutine raises the counter and isDoneOpening stays false until it returns, so
	/// the first frames draw nothing. The scene must contain "QuizMachinePanel_mesh" with an
	/// Animation that has a clip named "QuizMachinePanel_" plus the current state, for example
	/// "QuizMachinePanel_Start".
	/// </summary>
	public void Show()
	{
		if (!isOpen)
		{
			isDoneOpening = false;
			
			isOpen = true;
			
			CallSubroutine("PanelCloseupStart");
			
			obj1 = GameObject.Find("QuizMachinePanel_mesh");
			obj1.GetComponent<Animation>().Blend("QuizMachinePanel_"
				+ currentQuizNumber, 1.0f, 0.001f);
		}
	}	
	
	/// <summary>
	/// isOpen goes false at once, so OnGUI stops drawing while the exit subroutine plays; the panel
	/// animation for the current state is blended as in Show.
	/// </summary>
	public void Dismiss()
	{
		if (isOpen)
		{
			obj1 = GameObject.Find("QuizMachinePanel_mesh");
			obj1.GetComponent<Animation>().Blend("QuizMachinePanel_"
				+ currentQuizNumber, 1.0f, 0.001f);
			
			isOpen = false;
			
			CallSubroutine("PanelCloseupExit");
		}
	}
	
	/// <summary>
	/// IAction whose Trigger does nothing, for calls that need no completion handling.
	/// </summary>
	private class DummyAction : IAction
	{
		public string Name
		{
			get;
			set;
		}
		
		public string ScriptName
		{
			get;
			set;
		}
		
		public void Trigger()
		{
		}
	}
}
