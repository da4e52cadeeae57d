using System;
using Melnoro.LogicManager;
using Melnoro.Sequence;
using UnityEngine;
using Xunit;

public class SequenceTests : GameRun
{
	const string Cutscene = "SequenceTestCutscene";

	/// <summary>
	/// The interface manager as the game's Setup makes it (made again when an earlier test's one is
	/// gone), cleared counters, then the scene the test cutscene acts on.
	/// </summary>
	static void StartScene()
	{
		if (!(LogicManager.InterfaceManager as UnityEngine.Object))
			LogicManager.InterfaceManager = Melnoro.Ui.Rue.InterfaceManager.Create();
		PosGuiLayers.ResetBusySequenceCounter();
		PosGuiLayers.ResetGUIOffCounter();
		PosGuiLayers.SkippingGameEvent = false;
		UnityEngine.Object.Instantiate(Resources.Load("Sequence/SequenceTestScene"));
	}

	/// <summary>The cutscene played as a diagram plays it: a proxy by name into the Play node.</summary>
	static ISequence PlayByName(string name, Action after)
	{
		ISequence proxy = SequenceProxy.CreateSequenceProxy(name).GetComponent<SequenceProxy>();
		var play = new PosScriptSeq_Play();
		play.After += (s, e) => after();
		play.In(proxy);
		return proxy;
	}

	static Sequence Loaded(string name) { return GameObject.Find("Sequence Group/" + name).GetComponent<Sequence>(); }

	static GameObject Box { get { return GameObject.Find("Box"); } }

	[Fact]
	public void ACutscenePlayedByNameRunsEachEventAtItsTimeAndFiresAfterOnceAtTheEnd()
	{
		StartScene();
		int after = 0;
		PlayByName(Cutscene, () => after++);
		Frames(2);
		Sequence sequence = Loaded(Cutscene);
		Assert.True(sequence.IsPlaying);
		Assert.Equal(1, PosGuiLayers.CurrentBusySequences);
		Assert.True(PosGuiLayers.IsGUIOff);

		Frames(15); // 0.5 s: half way to the marker, the sound starts
		float x = Box.transform.position.x;
		Assert.InRange(x, 1.2f, 1.8f);
		Assert.InRange(Box.transform.eulerAngles.y, 35f, 55f);
		AudioSource sound = GameObject.Find("Sequence Group/" + Cutscene + "/Sound").GetComponent<AudioSource>();
		Assert.True(sound.isPlaying);

		Frames(16); // 1.03 s: at the marker and turned to it (the last step is a frame short)
		Assert.InRange(Box.transform.position.x, 2.7f, 3f);
		Assert.InRange(Box.transform.eulerAngles.y, 85f, 91f);
		Color tint = Box.GetComponent<Renderer>().material.color;
		Assert.True(tint.g > 0.9f);

		Frames(15); // 1.53 s: hidden, the sound is over
		Assert.False(Box.GetComponent<Renderer>().enabled);
		Assert.False(sound.isPlaying);

		Frames(20); // 2.2 s: the tint has reached red, the line is shown
		Assert.Equal(Color.red, Box.GetComponent<Renderer>().material.color);
		Assert.NotNull(TextScreen.Find("Guard: SEQ_TEST_LINE"));
		Assert.Equal(0, after);

		Frames(27); // 3.1 s: ended
		Assert.False(sequence.IsPlaying);
		Assert.Equal(1, after);
		Assert.Equal(0, PosGuiLayers.CurrentBusySequences);
		Assert.False(PosGuiLayers.IsBusy);
		Assert.False(PosGuiLayers.IsGUIOff);
		Frames(30);
		Assert.Null(TextScreen.Find("Guard: SEQ_TEST_LINE"));
		Assert.Equal(1, after);
	}
}
