using System.Collections.Generic;
using Melnoro.LogicManager;
using UnityEngine;
using Xunit;

public class QuizAndGui2Tests : GameRun
{
	/// <summary>Makes the interface manager as GameSetup does and registers the subroutines through the script's Add Subroutine node.</summary>
	static List<string> QuizScene(params string[] subroutines)
	{
		LogicManager.InterfaceManager = Melnoro.Ui.Rue.InterfaceManager.Create();
		var calls = new List<string>();
		foreach (string name in subroutines)
		{
			var node = new PosScriptSubroutine_Add();
			node.Triggered += (s, e) => calls.Add(name);
			node.In(name);
		}
		var panel = new GameObject("QuizMachinePanel_mesh").AddComponent<Animation>();
		panel.AddClip(new AnimationClip(), "QuizMachinePanel_Start");
		return calls;
	}

	static void ClickText(string text)
	{
		TextScreen.Item item = TextScreen.Find(text);
		Assert.True(item != null, text + " is not on the screen:\n" + TextScreen.Dump());
		EngineInput.Click(item.Center.x, item.Center.y);
		Engine.Frames(2);
	}

	[Fact]
	public void TheQuizOpensAnswersReachTheirSubroutinesAndItCloses()
	{
		List<string> calls = QuizScene("PanelCloseupStart", "WMQ_InitialScreen", "WMQ_Start", "WMQ_Start2",
			"EricaAnswersCorrectly", "EricaFailsFirstTime", "PanelCloseupExit");
		new PosScriptWMQuiz_Open().In();
		Assert.True(GameObject.Find("QuizMachinePanel_mesh").GetComponent<Animation>()["QuizMachinePanel_Start"].enabled);
		Frames(2);
		Assert.NotNull(TextScreen.Find("PressEnterToStart"));
		ClickText("Enter");
		ClickText("Enter");
		Assert.NotNull(TextScreen.Find("Q_1"));

		ClickText("Q_1_A_A");
		ClickText("Q_1_A_1");
		Frames(40);
		Assert.Contains("EricaFailsFirstTime", calls);
		Assert.DoesNotContain("EricaAnswersCorrectly", calls);

		foreach (string[] pair in new[] { new[] { "A", "3" }, new[] { "B", "5" }, new[] { "C", "6" }, new[] { "D", "2" }, new[] { "E", "1" }, new[] { "F", "4" } })
		{
			ClickText("Q_1_A_" + pair[0]);
			ClickText("Q_1_A_" + pair[1]);
		}
		Frames(40);
		Assert.Contains("EricaAnswersCorrectly", calls);
		Assert.NotNull(TextScreen.Find("Q_2"));

		new PosScriptWMQuiz_Close().In();
		Frames(2);
		Assert.Equal("PanelCloseupExit", calls[calls.Count - 1]);
		Assert.Null(TextScreen.Find("Q_2"));
	}
}
