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
	/// gone), then the scene the test cutscene acts on.
	/// </summary>
	static void StartScene()
	{
		Melnoro.Config.GameSetup.Create();
		UnityEngine.Object.Instantiate(Resources.Load("Sequence/SequenceTestScene"));
	}

	/// <summary>The scene with the cinematic sequences brought in by the level's loader.</summary>
	static void StartLoadedScene()
	{
		StartScene();
		new GameObject("Loader").AddComponent<LoadSequences>();
		Frames(2);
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

	/// <summary>A sequence in the scene, under the group every Sequence moves itself into.</summary>
	static Sequence Loaded(string name)
	{
		return GameObject.Find("Sequence Group/" + name).GetComponent<Sequence>();
	}

	static GameObject Box
	{
		get { return GameObject.Find("Box"); }
	}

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
		Assert.Equal(PosPrefsManager.GetFullSFXVolume() * 0.5f, sound.volume);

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
	public void ASkippedCutsceneThatEndedLeavesTheNextCutscenesSkipAlone()
	{
		StartLoadedScene();
		Loaded(Cutscene).Play();
		Frames(70);
		EngineInput.Click(960, 300); // its line is skipped to the end
		Frames(13);
		Assert.False(Loaded(Cutscene).IsPlaying);

		Frames(45); // the next cutscene starts 1.5 s later and is skipped by a click
		Sequence next = Loaded("SequenceTestShort");
		next.events[1].id.GetComponent<SkippableEvent>().instantSkip = false;
		next.Play();
		Frames(6);
		EngineInput.Click(960, 300);
		Frames(11); // 1.6 s: the skip runs to the skippable's end at 2 s
		Assert.True(PosGuiLayers.SkippingGameEvent);
		Frames(4);
		Assert.False(PosGuiLayers.SkippingGameEvent);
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

	[Fact]
	public void LoadSequencesBringsInEachCinematicSequenceOnceWithItsStoredTiming()
	{
		StartLoadedScene();
		new GameObject("Loader 2").AddComponent<LoadSequences>();
		Frames(2);

		Assert.Single(GameObject.Find("Sequence Group").GetComponentsInChildren<Sequence>(), s => s.name == "SequenceTestShort");
		Sequence stopping = Loaded("SequenceTestShort");
		Assert.Equal(TimeSpan.FromSeconds(3.1), stopping.Duration);
		Assert.Equal(new[] { "Move", "Skip", "Fade", "End", "Never" }, stopping.events.ConvertAll(e => e.id.name));
		Assert.Equal(TimeSpan.FromSeconds(2.5), stopping.events[3].time);
		Assert.Equal(TimeSpan.FromSeconds(0.1), stopping.events[3].id.GetComponent<GameEvent>().duration);
		Assert.Single(stopping.tracks);
		Assert.Equal(new object[] { 0, 0, 1, 0, 0, 2 }, Loaded(Cutscene).events.ConvertAll(e => (object)e.track));
		Assert.Equal(3, Loaded(Cutscene).tracks.Count);

		int after = 0;
		PlayByName("SequenceTestMissing", () => after++);
		Frames(1);
		Assert.Equal(1, after);
	}

	[Fact]
	public void AStopEventEndsItsCutsceneAndTheNextPlayStartsAgainFromTheFirstEvent()
	{
		StartScene();
		int after = 0;
		PlayByName("SequenceTestShort", () => after++);
		Frames(20); // 0.6 s: the music faded in from silence to full
		Assert.Equal(1f, GameObject.Find("Music").GetComponent<VolumeSetter>().FadeMultiplier);
		Frames(70); // 2.9 s: stopped at 2.5 s, before the hide at 3 s
		Assert.Equal(1, after);
		Assert.False(Loaded("SequenceTestShort").IsPlaying);
		Assert.True(Box.GetComponent<Renderer>().enabled);
		Assert.Equal(0, PosGuiLayers.CurrentBusySequences);

		Box.transform.position = Vector3.zero;
		PlayByName("SequenceTestShort", () => after++);
		Frames(10);
		Assert.True(Box.transform.position.x > 0.2f);
	}

	[Fact]
	public void RemovingAnEventThatHasStartedLeavesTheNextEventToPlay()
	{
		StartScene();
		PlayByName(Cutscene, () => { });
		Frames(2);
		Sequence sequence = Loaded(Cutscene);
		sequence.RemoveEvent(sequence.events[0]); // one of the two events at 0 s
		Frames(15); // 0.5 s: the sound is due

		Assert.True(GameObject.Find("Sequence Group/" + Cutscene + "/Sound").GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void StoppingAnIdleCutsceneLeavesAPlayingOnesCountersRaised()
	{
		StartLoadedScene();
		Loaded(Cutscene).Play();
		Frames(2);
		Loaded("SequenceTestShort").Stop();
		Loaded("SequenceTestShort").Stop();
		Assert.Equal(1, PosGuiLayers.CurrentBusySequences);
		Assert.True(PosGuiLayers.IsBusy);
		Assert.True(PosGuiLayers.IsGUIOff);
	}

	[Fact]
	public void WaitNodesEndOnTimeOnTheirTriggerOrWhenNothingKeepsTheGameBusy()
	{
		StartScene();
		int waited = 0, opened = 0, notBusy = 0;
		var wait = new PosScriptSeq_Wait();
		wait.Triggered += (s, e) => waited++;
		wait.Wait(0, 1, 0, true, "StopWaiting");
		var waitForDoor = new PosScriptSeq_WaitTrigger();
		waitForDoor.Triggered += (s, e) => opened++;
		waitForDoor.Wait("DoorOpened", "DoorLocked");
		Assert.True(PosGuiLayers.IsBusy);
		Frames(25);
		Assert.Equal(0, waited);
		new PosScriptSeq_SendTrigger().Trigger("DoorOpened");
		Assert.Equal(1, opened);
		Frames(8);
		Assert.Equal(1, waited);
		Assert.False(PosGuiLayers.IsBusy);

		var cancelled = new PosScriptSeq_Wait();
		cancelled.Triggered += (s, e) => waited++;
		cancelled.Wait(0, 2, 0, true, "StopWaiting");
		new PosScriptSeq_SendTrigger().Trigger("StopWaiting");
		Assert.False(PosGuiLayers.IsBusy);
		Frames(70);
		Assert.Equal(1, waited);

		int after = 0;
		PlayByName(Cutscene, () => after++);
		Frames(3);
		var untilFree = new PosScriptSeq_WaitNonBusy();
		untilFree.Triggered += (s, e) => notBusy++;
		untilFree.Wait("Never");
		Frames(5);
		Assert.Equal(0, notBusy);
		new PosScriptSeq_CancelAll().In();
		Frames(1);
		Assert.Equal(1, notBusy);
		Assert.Equal(0, after);
	}

	[Fact]
	public void TriggerZonesStartACutsceneOrASubroutineWhenThePlayerOrMimeEnters()
	{
		StartLoadedScene();
		var subroutine = new CountingAction();
		LogicManager.InterfaceManager.AddSubroutine("SeqTestSubroutine", subroutine);
		GameObject.Find("ExitZone").GetComponent<ExitTrigger>().ExitSequence = Loaded(Cutscene).gameObject;
		PosScript.GlobalContext.Set<bool>("InCloseup", false);
		PosScript.GlobalContext.Set<bool>("MimeReadyToFollowGabe", false);
		GameObject player = GameObject.Find("Player");

		player.transform.position = new Vector3(10, 0, 0);
		Frames(2);
		Assert.True(Loaded(Cutscene).IsPlaying);
		Assert.True(PosScript.GlobalContext.Get<bool>("InCloseup"));

		player.transform.position = new Vector3(20, 0, 0);
		Frames(2);
		Assert.Equal(1, subroutine.Calls);
		GameObject.Find("Mime").transform.position = new Vector3(30, 0, 0);
		Frames(2);
		Assert.Equal(2, subroutine.Calls);
		Assert.False(GameObject.Find("Mime").GetComponent<Collider>().enabled);

		player.transform.position = new Vector3(40, 0, 0);
		Frames(20); // the cognition bar gets half a second to close
		Assert.True(Loaded("SequenceTestShort").IsPlaying);

		int opened = 0;
		var waitForDoor = new PosScriptSeq_WaitTrigger();
		waitForDoor.Triggered += (s, e) => opened++;
		waitForDoor.Wait("DoorOpened", null);
		GameObject.Find("Door").GetComponent<TriggerSender>().SendTrigger();
		Assert.Equal(1, opened);
	}

	[Fact]
	public void EventsPlayAndStopAnotherCutsceneEvenWhenItsStoredNameIsStale()
	{
		StartLoadedScene();
		var stop = GameObject.Find("Sequence Group/SequenceTestOther/StopShort").GetComponent<StopOtherSequenceEvent>();
		stop.sequenceToStop = Loaded("SequenceTestShort").gameObject;
		stop.sequenceName = "RenamedSince";
		Loaded("SequenceTestOther").Play();
		Frames(3);
		Assert.True(Loaded("SequenceTestShort").IsPlaying);
		Frames(15);
		Assert.False(Loaded("SequenceTestShort").IsPlaying);
		Assert.True(Loaded("SequenceTestOther").IsPlaying);
	}

	[Fact]
	public void AMinuteLongTintIsHalfWayAfterHalfAMinute()
	{
		StartLoadedScene();
		Loaded("SequenceTestOther").Play();
		Frames(30 * 30);
		Color tint = Box.GetComponent<Renderer>().material.color;
		Assert.InRange(tint.g, 0.45f, 0.55f);
	}
}
