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
		Assert.Equal(2, sequence.GetNextEvent()); // both events at 0 s start in the first frame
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

	[Fact]
	public void PauseHoldsACutsceneAndItsSoundStopEndsItWithAfterAndCancelWithout()
	{
		StartScene();
		int after = 0;
		ISequence proxy = PlayByName(Cutscene, () => after++);
		Frames(20); // 0.6 s
		Sequence sequence = Loaded(Cutscene);
		AudioSource sound = GameObject.Find("Sequence Group/" + Cutscene + "/Sound").GetComponent<AudioSource>();
		sequence.Pause();
		float x = Box.transform.position.x;
		Frames(15);
		Assert.Equal(x, Box.transform.position.x);
		Assert.False(sound.isPlaying);
		sequence.Play();
		Frames(2);
		Assert.True(sound.isPlaying);
		Assert.True(Box.transform.position.x > x);

		new PosScriptSeq_Stop().In(proxy);
		Assert.False(sequence.IsPlaying);
		Assert.False(sound.isPlaying);
		Assert.Equal(1, after);
		Assert.Equal(0, PosGuiLayers.CurrentBusySequences);

		PlayByName(Cutscene, () => after++);
		Frames(5);
		Assert.True(sequence.IsPlaying);
		Assert.Equal(1, PosGuiLayers.CurrentBusySequences);
		new PosScriptSeq_Cancel().In(proxy);
		Frames(5);
		Assert.False(sequence.IsPlaying);
		Assert.Equal(1, after);
		Assert.Equal(0, PosGuiLayers.CurrentBusySequences);
		Assert.False(PosGuiLayers.IsGUIOff);
	}

	[Fact]
	public void AClickOnASubtitleFastForwardsTheCutsceneToTheLinesEnd()
	{
		StartScene();
		int after = 0;
		PlayByName(Cutscene, () => after++);
		Frames(70); // 2.3 s: the line is shown
		Assert.NotNull(TextScreen.Find("Guard: SEQ_TEST_LINE"));
		EngineInput.Click(960, 300);
		Frames(1);
		Assert.True(PosGuiLayers.SkippingGameEvent);
		Assert.True(Time.timeScale > 1f);
		Frames(12); // 0.7 s left: fast, then a few frames at normal speed just before the end
		Assert.Equal(1, after);
		Assert.False(PosGuiLayers.SkippingGameEvent);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AClickOnAnInstantSkippableJumpsNearItsEnd()
	{
		StartScene();
		PlayByName("SequenceTestShort", () => { });
		Frames(8); // 0.2 s of a 2 s move
		EngineInput.Click(960, 300);
		Frames(3); // scrubbed to 1.5 s
		Assert.InRange(Box.transform.position.x, 2.2f, 2.5f);
		Frames(20);
		Assert.InRange(Box.transform.position.x, 2.8f, 3f);
	}
}
