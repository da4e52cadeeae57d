/*
 * Drives characters and cameras through small scenes and checks what they end up doing. LoadScene
 * registers a scene whose callback fills the shared fields hero, guard, cameraObj and floor, so it
 * must run before any helper reads them. Each test then queues input with EngineInput or builds a
 * Sequence whose children each carry one GameEvent. It advances frames and asserts positions, yaw,
 * animation states, the current main camera and values in PosScript.GlobalContext. Frame counts
 * are converted to seconds at the 30 frames a second that the zoom test's comment assumes: 15
 * frames are 0.5 s and 300 are 10 s.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Characters and camera: click-to-walk, the walking, animation and face events, camera events
/// and the scene helpers, each in a small scene run through the player loop.
/// </summary>
public class CharacterTests : GameRun
{
	/// <summary>
	/// Set by the scene callback when LoadFirstScene builds the scene. Tests read them right after
	/// LoadScene returns, before any frame has run.
	/// </summary>
	GameObject hero, guard, cameraObj, floor;

	/// <summary>
	/// Builds the test scene the way the engine loads a level: a floor collider, a main camera
	/// with PanCamera under its group, the player and an NPC under "Characters", and markers.
	/// </summary>
	void LoadScene()
	{
		// The callback only runs when LoadFirstScene loads the scene under this name, so objects a
		// test makes after LoadScene sit beside the scene objects, outside the callback.
		Engine.RegisterScene("CharacterScene", () =>
		{
			floor = new GameObject("Floor");
			floor.layer = 8;
			// The box is 0.1 high and centred at y -0.05, so its top face lies at y 0. That
			// matches the y 0 plane the click test aims at and the height the footstep test drops
			// the foot to.
			floor.transform.position = new Vector3(0, -0.05f, 0);
			floor.AddComponent<BoxCollider>().size = new Vector3(40, 0.1f, 40);

			var group = new GameObject("Camera_Main_Group");
			cameraObj = new GameObject("Camera_Main");
			cameraObj.tag = "MainCamera";
			cameraObj.transform.parent = group.transform;
			// Ten units above the origin with a pitch of 90 degrees, the camera looks straight
			// down. Its centre ray therefore meets the floor at the origin.
			cameraObj.transform.position = new Vector3(0, 10, 0);
			cameraObj.transform.eulerAngles = new Vector3(90, 0, 0);
			cameraObj.AddComponent<Camera>();
			cameraObj.AddComponent<PanCamera>();

			var characters = new GameObject("Characters");
			// These start positions come back in the assertions: the hero's (4,0,-3) in the click
			// heading and the bench test, the guard's (-4,0,0) in the walk distances.
			hero = Spawn("Hero", characters, new Vector3(4, 0, -3));
			guard = Spawn("Guard", characters, new Vector3(-4, 0, 0));
		});
		Engine.LoadFirstScene("CharacterScene");
	}

	static GameObject Spawn(string name, GameObject parent, Vector3 position)
	{
		// The copy is renamed so that events find it under the plain name, the one their objName
		// fields hold.
		var obj = (GameObject)Object.Instantiate(Resources.Load("Character/" + name));
		obj.name = name;
		obj.transform.parent = parent.transform;
		// The position is set after parenting and is a world position, which is what the markers
		// and assertions use.
		obj.transform.position = position;
		return obj;
	}

	/// <summary>
	/// A sequence as the game loads it: one child per event, entered by Sequence.ReloadEvent
	/// with its start and duration in seconds.
	/// </summary>
	static Sequence NewSequence(string name)
	{
		return new GameObject(name).AddComponent<Sequence>();
	}

	static T AddEvent<T>(Sequence sequence, double start, double duration) where T : GameEvent
	{
		// The name is built before parenting, so it counts earlier events only: the first is
		// Event0, the third Event2. ReloadEvent gets this name with the start and duration as
		// TimeSpans.
		var child = new GameObject("Event" + sequence.transform.childCount);
		child.transform.parent = sequence.transform;
		// The event component goes on the child before ReloadEvent, so the sequence finds it when
		// it loads that child.
		T e = child.AddComponent<T>();
		sequence.ReloadEvent(0, child.name, System.TimeSpan.FromSeconds(start), System.TimeSpan.FromSeconds(duration));
		return e;
	}

	/// <summary>Lets the scene's new objects start, then plays the cutscene for that many frames.</summary>
	static void Play(Sequence cutscene, int frames)
	{
		Frames(2);
		cutscene.Play();
		Frames(frames);
	}

	static void AddGuardWalk(Sequence cutscene, double duration, string marker)
	{
		var walk = AddEvent<WalkEvent>(cutscene, 0, duration);
		walk.objName = "Guard";
		walk.destinationName = marker;
	}

	static AutoWalkEvent AddGuardAutoWalk(Sequence cutscene, double start, double duration, string marker)
	{
		var walk = AddEvent<AutoWalkEvent>(cutscene, start, duration);
		walk.objName = "Guard";
		walk.destinationName = marker;
		return walk;
	}

	/// <summary>
	/// The guard's move to a marker along a linear X curve, its groups and extra curves filled as
	/// the engine's serializer fills them (an empty curve gives 0).
	/// </summary>
	static TransformWithCurveEvent AddGuardMove(Sequence cutscene, double start, double duration, string marker)
	{
		var move = AddEvent<TransformWithCurveEvent>(cutscene, start, duration);
		move.objName = "Guard";
		move.transformMarkerName = marker;
		// The guard moves along X only, at a weight rising linearly from 0 to 1. The guard starts
		// at x -4, so a marker at x -2 puts it at -4 + 2·w for weight w.
		move.TrnXWeightCurve = AnimationCurve.Linear(0, 0, 1, 1);
		move.AddTrnWeightCurves = new TransformWithCurveEventAdditiveTranslation { AddTrnXWeightCurve = new AnimationCurve(), AddTrnYWeightCurve = new AnimationCurve(), AddTrnZWeightCurve = new AnimationCurve() };
		move.RotXZWeightCurves = new TransformWithCurveEventAdditionalRotationCurves { RotXWeightCurve = new AnimationCurve(), RotZWeightCurve = new AnimationCurve() };
		move.AddRotYWeightCurve = new AnimationCurve();
		move.pathVisualizer = new TransformWithCurveEventPathVisualizer();
		return move;
	}

	/// <summary>The hero's additive wave, blended in along a rising curve over 2 s.</summary>
	void AddWave(Sequence cutscene)
	{
		var wave = AddEvent<AnimEvent>(cutscene, 0, 2);
		wave.objName = "Hero";
		// The clip comes from the hero's own Animation, so this needs the scene loaded.
		wave.animationClip = hero.GetComponent<Animation>().GetClip("Wave");
		wave.additiveAnimation1 = true;
		wave.useAnimationWeightCurve = true;
		wave.animationWeightCurve = AnimationCurve.Linear(0, 0, 1, 1);
	}

	/// <summary>The hero's smile, blended in along a rising curve.</summary>
	static void AddSmile(Sequence cutscene, double duration)
	{
		var smile = AddEvent<EmotionEvent>(cutscene, 0, duration);
		smile.objName = "Hero";
		smile.emotion = EmotionEvent.emotionEnum.Happy;
		smile.useWeightCurve = true;
		smile.emotionWeightCurve = AnimationCurve.Linear(0, 0, 1, 1);
	}

	/// <summary>The hero's head turn on layer 2 over 2 s, its left-right curve rising from that value to 1 (full left).</summary>
	static HeadTurnEvent AddHeadTurn(Sequence cutscene, float from)
	{
		var turn = AddEvent<HeadTurnEvent>(cutscene, 0, 2);
		turn.objName = "Hero";
		// For from = -1 the curve runs from full right through 0 at mid-event to full left. For
		// from = 0 it gives 0.5 halfway through, at 1 s.
		turn.GeneralGroup = new HeadTurnEventGeneral { turnLeftRight = true, layer = HeadTurnEvent.layersEnum.Layer2, turnLeftRightWeightCurve = AnimationCurve.Linear(0, from, 1, 1) };
		turn.EyeGroup = new HeadTurnEventEyes();
		turn.CopyParameters = new HeadTurnEventCopyParameters();
		return turn;
	}

	/// <summary>The main camera's outer and inner gates, under an offset under a pivot in the camera's group.</summary>
	void AddGates()
	{
		var pivot = new GameObject("GatePivot");
		// The pivot goes under the camera's group, beside the camera and not under it.
		pivot.transform.parent = cameraObj.transform.parent;
		var offset = new GameObject("GateOffset");
		offset.transform.parent = pivot.transform;
		new GameObject("Gate_Outer_1440_1080").transform.parent = offset.transform;
		new GameObject("Gate_Inner_1920_1080").transform.parent = offset.transform;
	}

	static GameObject Marker(string name, Vector3 position, float yaw)
	{
		var marker = new GameObject(name);
		marker.transform.position = position;
		marker.transform.eulerAngles = new Vector3(0, yaw, 0);
		return marker;
	}

	/// <summary>
	/// Ignores height, so a character's foot height does not count. For (3,1,4) and (0,0,0) it
	/// returns 5.
	/// </summary>
	static float Flat(Vector3 a, Vector3 b)
	{
		a.y = 0;
		b.y = 0;
		return Vector3.Distance(a, b);
	}

	[Fact]
	public void ClickOnTheFloorWalksThePlayerThereFacingTheWayItWalked()
	{
		LoadScene();
		Frames(2);
		// Screen y starts at the bottom and GUI y at the top, but at the centre both are 540
		// because 1080 - 540 = 540. So this ray and the Click below point at the same spot.
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(960, 540, 0));
		float enter;
		// The ray starts at y 10 and points along -Y. Raycast gets vdot = -1 and ndot = -10, so
		// enter = 10 and the point is the origin.
		new Plane(Vector3.up, Vector3.zero).Raycast(ray, out enter);
		Vector3 clicked = ray.GetPoint(enter);

		EngineInput.Click(960, 540);
		// The hero starts 5 units from the origin, since (4,0,-3) has length 5. It is walking
		// after 20 frames and has arrived well within the next 250.
		Frames(20);
		Assert.True(hero.GetComponent<PathFromCurveController>().isWalking);
		Frames(250);

		Assert.False(hero.GetComponent<PathFromCurveController>().isWalking);
		Assert.True(Flat(hero.transform.position, clicked) < 0.05f, "ended at " + hero.transform.position + " not " + clicked);
		// The walk direction is (-4,0,3), a yaw of about 306.9 degrees. DeltaAngle compares it
		// over the wrap, so 359 and 1 differ by 2.
		float heading = Quaternion.LookRotation(clicked - new Vector3(4, 0, -3)).eulerAngles.y;
		Assert.True(Mathf.Abs(Mathf.DeltaAngle(hero.transform.eulerAngles.y, heading)) < 5f, "yaw " + hero.transform.eulerAngles.y + " vs " + heading);
	}

	[Fact]
	public void DoubleClickRunsAndTheNextSingleClickWalksAgain()
	{
		LoadScene();
		Frames(2);
		var controller = hero.GetComponent<ClickCharacterNavMeshController>();
		var path = hero.GetComponent<PathFromCurveController>();

		// Both clicks are queued before the same frame and act as a double click. The asserts
		// expect the faster MotionGroup2.
		EngineInput.Click(900, 500);
		EngineInput.Click(900, 500);
		Frames(20);
		Assert.Equal(controller.motionGroup2Speed, path.walkSpeed);
		Assert.Equal("MotionGroup2", hero.GetComponent<CharacterProperties>().currentLocomotionGroup);
		Assert.True(hero.GetComponent<Animation>().IsPlaying("MotionGroup2"));

		Frames(10);
		EngineInput.Click(840, 460); // a double click further on keeps running
		EngineInput.Click(840, 460);
		Frames(20);
		Assert.Equal(controller.motionGroup2Speed, path.walkSpeed);

		// A single click after the run goes back to MotionGroup1 and its speed.
		EngineInput.Click(1000, 600);
		Frames(20);
		Assert.Equal(controller.motionGroup1Speed, path.walkSpeed);
		Assert.Equal("MotionGroup1", hero.GetComponent<CharacterProperties>().currentLocomotionGroup);
	}

	[Fact]
	public void WalkEventWalksTheNpcToItsMarkerAndTurnsItToTheMarkersRotation()
	{
		LoadScene();
		Marker("Marker_Door", new Vector3(-4, 0, 5), 90);
		Sequence cutscene = NewSequence("Cutscene_GuardToDoor");
		// The marker is 5 units north. 150 frames (5 s) into the 9 s event the guard is still
		// walking. 150 more frames reach 10 s, past the end, so the cutscene has stopped.
		AddGuardWalk(cutscene, 9, "Marker_Door");
		Play(cutscene, 150);
		Assert.True(guard.GetComponent<PathFromCurveController>().isWalking);
		Assert.True(guard.GetComponent<Animation>().IsPlaying("MotionGroup1"));
		Frames(150);

		Assert.True(Flat(guard.transform.position, new Vector3(-4, 0, 5)) < 0.05f, "ended at " + guard.transform.position);
		Assert.Equal(90f, guard.transform.eulerAngles.y, 1);
		Assert.False(cutscene.IsPlaying);
	}

	[Fact]
	public void AnimEventBlendsAnAdditiveClipAlongItsWeightCurveAndStopsItAtTheEnd()
	{
		LoadScene();
		Sequence cutscene = NewSequence("Cutscene_Wave");
		AddWave(cutscene);
		// 31 frames are about 1.03 s of the 2 s wave, so the rising curve is near 0.5. 40 more
		// frames end the event and leave the state off at weight 0.
		Play(cutscene, 31);
		AnimationState state = hero.GetComponent<Animation>()["Wave"];
		Assert.Equal(10, state.layer);
		Assert.Equal(AnimationBlendMode.Additive, state.blendMode);
		Assert.InRange(state.weight, 0.4f, 0.6f);

		Frames(40);
		Assert.False(state.enabled);
		Assert.Equal(0f, state.weight);
	}

	[Fact]
	public void SwitchCameraEventCutsToTheCameraWithItsBackgroundAndLightsAndSwitchCameraBackReturns()
	{
		LoadScene();
		var close = new GameObject("Camera_Close");
		close.tag = "Camera";
		close.AddComponent<Camera>().enabled = false;
		close.AddComponent<DynamicLoadProperties>();
		// The test makes no Camera_Close_BGMesh and no Camera_Close_LightGroup. The asserts expect
		// the cut to produce them under Geo and Lights, named after the camera, and the main
		// group's Key light to be off.
		new GameObject("Geo");
		var lights = new GameObject("Lights");
		var mainLights = new GameObject("Camera_Main_LightGroup");
		mainLights.transform.parent = lights.transform;
		var mainKey = new GameObject("Key").AddComponent<Light>();
		mainKey.transform.parent = mainLights.transform;
		Camera main = Camera.main;
		Sequence cutscene = NewSequence("Cutscene_CloseUp");
		AddEvent<SwitchCameraEvent>(cutscene, 0, 1).cam2Name = "Camera_Close";
		Marker("Marker_Post", new Vector3(-2, 0, 2), 0);
		var placed = AddEvent<TeleportCameraSwitchEvent>(cutscene, 1.1, 0.2); // no cut: already there
		placed.objName = "Guard";
		placed.teleportMarkerName = "Marker_Post";
		placed.cam2Name = "Camera_Close";
		placed.clipString = "Idle";
		placed.useScaleChange = false;
		// The cut runs over 0–1 s, the teleport over 1.1–1.3 s and the switch back over 1.5–2 s.
		// Ten frames (0.33 s) check the cut, and 50 more (2 s in all) check the way back.
		AddEvent<SwitchCameraBackEvent>(cutscene, 1.5, 0.5);
		Play(cutscene, 10);
		Assert.Same(close.GetComponent<Camera>(), Camera.main);
		Assert.False(main.enabled);
		// PreviousCamera holds the name of the camera left behind: Camera_Main after the cut,
		// Camera_Close after the return.
		Assert.Equal("Camera_Main", PosScript.GlobalContext.Get<string>("PreviousCamera"));
		Assert.NotNull(GameObject.Find("Geo/Camera_Close_BGMesh"));
		Assert.True(GameObject.Find("Lights/Camera_Close_LightGroup/Key").GetComponent<Light>().enabled);
		Assert.False(mainKey.enabled);

		Frames(50);
		Assert.Equal(new Vector3(-2, 0, 2), guard.transform.position);
		Assert.Same(main, Camera.main);
		Assert.False(close.GetComponent<Camera>().enabled);
		Assert.Equal("Camera_Close", PosScript.GlobalContext.Get<string>("PreviousCamera"));
	}

	[Fact]
	public void FovChangeEventTakesThePanCameraToItsEndFieldOfViewThroughAPauseAndHandsControlBack()
	{
		LoadScene();
		Sequence cutscene = NewSequence("Cutscene_Zoom");
		var zoom = AddEvent<FOVChangeEvent>(cutscene, 0, 1);
		zoom.objName = "Camera_Main";
		zoom.startUseCurrent = true;
		zoom.endFOV = 30;
		zoom.FOVWeightCurve = AnimationCurve.Linear(0, 0, 1, 1);
		// 15 frames are halfway through the 1 s zoom, while the PanCamera is under manual control.
		// The pause then lasts 5 frames, and 30 more played frames take the event past its end.
		Play(cutscene, 15);
		Assert.True(cameraObj.GetComponent<PanCamera>().getManualControl());
		Assert.InRange(Camera.main.fieldOfView, 40f, 50f);
		cutscene.Pause(); // as a walk or a subtitle pauses it
		Frames(5);
		cutscene.Play();
		Frames(30);

		// The last step of a 1 s event at 30 frames a second leaves at most one frame's share.
		Assert.InRange(Camera.main.fieldOfView, 30f, 31.01f);
		Assert.False(cameraObj.GetComponent<PanCamera>().getManualControl());
	}

	[Fact]
	public void AWalkingTurnAcrossNorthTakesTheShortWay()
	{
		LoadScene();
		Frames(2);
		var path = guard.GetComponent<PathFromCurveController>();
		// The guard faces 350 and its path heads at 10. The short turn crosses north through 20
		// degrees; the long one would swing round through 180.
		guard.transform.eulerAngles = new Vector3(0, 350, 0);
		Vector3 start = guard.transform.position;
		// Six units at yaw 10. The curves below run from the start to this point over 6 s.
		Vector3 end = start + Quaternion.Euler(0, 10, 0) * Vector3.forward * 6;
		path.newPathTrnX = AnimationCurve.Linear(0, start.x, 6, end.x);
		path.newPathTrnY = AnimationCurve.Linear(0, start.y, 6, end.y);
		path.newPathTrnZ = AnimationCurve.Linear(0, start.z, 6, end.z);
		path.newTotalTime = 6;
		// Already walking: the path time runs on without easing in, as GeneratePath sets it then.
		path.pathTime = AnimationCurve.Linear(0, 0, 1, 1);

		path.WalkStart(1);
		path.RotationStart();
		AssertTheGuardTurnsFrom350To10TheShortWay(() => { });
	}

	/// <summary>Runs 2 s, a step before each frame; the guard never swings further than 10 degrees from north and ends at 10.</summary>
	void AssertTheGuardTurnsFrom350To10TheShortWay(System.Action step)
	{
		// 60 frames are 2 s. widest records the largest distance from north reached during the
		// turn, and the 10.5 bound leaves half a degree over the 10 degree end.
		float widest = 0;
		for (int i = 0; i < 60; i++)
		{
			step();
			Frames(1);
			widest = Mathf.Max(widest, Mathf.Abs(Mathf.DeltaAngle(0, guard.transform.eulerAngles.y)));
		}

		Assert.True(widest <= 10.5f, "swung out to " + widest);
		Assert.Equal(0f, Mathf.DeltaAngle(guard.transform.eulerAngles.y, 10), 0);
	}

	[Fact]
	public void AFollowingTurnAcrossNorthTakesTheShortWay()
	{
		LoadScene();
		Frames(2);
		var path = guard.GetComponent<PathFromCurveController>();
		guard.transform.eulerAngles = new Vector3(0, 350, 0);
		path.tempRotation = new Vector3(0, 90, 0); // where an earlier walk east left it
		var probe = new GameObject("Probe");
		probe.transform.position = guard.transform.position;
		// The following guard trails this probe. The step passed below moves it 0.1 at yaw 10 each
		// frame, 6 units over the 60 frames.
		path.xaitProbeObj = probe;
		path.FollowStart(0);
		AssertTheGuardTurnsFrom350To10TheShortWay(() => probe.transform.position += Quaternion.Euler(0, 10, 0) * Vector3.forward * 0.1f);
	}

	[Fact]
	public void WalkStopTeleportAndWalkDisableEventsActOnThePlayer()
	{
		LoadScene();
		Marker("Marker_Bench", new Vector3(6, 0, 6), 200);
		Frames(2);
		var path = hero.GetComponent<PathFromCurveController>();
		// A point right of and above the centre, so the hero is walking 60 frames later when the
		// cutscene starts.
		EngineInput.Click(1300, 300);
		Frames(60);
		Assert.True(path.isWalking);

		Sequence cutscene = NewSequence("Cutscene_Bench");
		AddEvent<WalkStopEvent>(cutscene, 0, 0.2).objName = "Hero";
		var teleport = AddEvent<TeleportEvent>(cutscene, 1, 0.2);
		teleport.objName = "Hero";
		teleport.teleportMarkerName = "Marker_Bench";
		// The stop runs at 0–0.2 s, the teleport at 1–1.2 s and disabling walking at 1.3–1.5 s.
		AddEvent<WalkDisableEvent>(cutscene, 1.3, 0.2).disableWalking = true;
		cutscene.Play();
		Frames(5);
		Assert.False(path.isWalking);
		Vector3 stopped = hero.transform.position;
		Assert.NotEqual(new Vector3(4, 0, -3), stopped);
		// After 20 frames (0.67 s) the teleport has not begun, so the hero stays where the stop
		// left it. After 40 (1.33 s) it is on the bench marker at its 200 degree yaw.
		Frames(15);
		Assert.Equal(stopped, hero.transform.position);
		Frames(20);
		Assert.Equal(new Vector3(6, 0, 6), hero.transform.position);
		Assert.Equal(200f, hero.transform.eulerAngles.y, 1);

		// With walking disabled the click moves nothing, and the hero stays on the bench.
		EngineInput.Click(960, 540);
		Frames(40);
		Assert.True(PosGuiLayers.NoWalking);
		Assert.False(path.isWalking);
		Assert.Equal(new Vector3(6, 0, 6), hero.transform.position);
	}

	[Fact]
	public void WalkEventEndingBeforeArrivalLeavesTheNpcWhereItStopped()
	{
		LoadScene();
		Marker("Marker_Far", new Vector3(-4, 0, 10), 90);
		Sequence cutscene = NewSequence("Cutscene_ShortWalk");
		AddGuardWalk(cutscene, 2, "Marker_Far");
		// The marker is 10 units away, but the walk lasts 2 s. After 90 frames (3 s) the guard has
		// stopped part of the way, between z 0.01 and 5.
		Play(cutscene, 90);

		Assert.False(guard.GetComponent<PathFromCurveController>().isWalking);
		Assert.InRange(guard.transform.position.z, 0.01f, 5f);
	}

	[Fact]
	public void AutoWalkEventHoldsTheCutsceneOnlyWhileTheNpcStillHasToWalk()
	{
		LoadScene();
		Marker("Marker_Gate", new Vector3(-4, 0, 4), 0);
		Marker("Marker_Post", new Vector3(-4, 0, 0), 0);
		Sequence cutscene = NewSequence("Cutscene_ToGate");
		AddGuardAutoWalk(cutscene, 0, 1, "Marker_Gate");
		var idle = AddEvent<MotionGroupEvent>(cutscene, 1.5, 0.5);
		idle.objName = "Guard";
		idle.newMotionGroup = "Idle";
		// The auto walk's 1 s is over after 60 frames, but the guard is still short of the 4 unit
		// trip. The cutscene waits paused, and the idle event at 1.5 s has not played. By 180
		// frames later the guard has arrived and the idle has played.
		Play(cutscene, 60);
		Assert.True(cutscene.IsPaused);
		Assert.False(guard.GetComponent<Animation>().IsPlaying("Idle"));
		Frames(180);
		Assert.True(Flat(guard.transform.position, new Vector3(-4, 0, 4)) < 0.15f, "at " + guard.transform.position);
		Assert.True(guard.GetComponent<Animation>().IsPlaying("Idle"));

		Sequence stay = NewSequence("Cutscene_StayAtPost");
		AddGuardAutoWalk(stay, 1, 0.5, "Marker_Gate");
		Frames(2);
		// The guard already stands on the gate marker. An unchanged walkID shows this auto walk
		// started no new walk and did not hold the cutscene.
		int walks = guard.GetComponent<PathFromCurveController>().walkID;
		stay.Play();
		Frames(50);
		Assert.Equal(walks, guard.GetComponent<PathFromCurveController>().walkID);
		Assert.False(stay.IsPlaying);
	}

	[Fact]
	public void AutoWalkEventTurnsToTheMarkerItsArgumentChose()
	{
		LoadScene();
		guard.AddComponent<UnityEngine.AI.NavMeshAgent>();
		Marker("Marker_Default", new Vector3(-8, 0, 0), 0);
		Marker("Marker_Chosen", new Vector3(-4, 0, 3), 270);
		// With destinationMarkerArgument set to EventArg1, the walk reads its marker name from
		// this global value. The guard therefore ends on Marker_Chosen at yaw 270, not on
		// Marker_Default.
		PosScript.GlobalContext.Set<string>("EventArg1", "Marker_Chosen");
		Sequence cutscene = NewSequence("Cutscene_Chosen");
		AddGuardAutoWalk(cutscene, 0, 1, "Marker_Default").destinationMarkerArgument = AutoWalkEvent.argsEnum.EventArg1;
		Play(cutscene, 300);

		Assert.True(Flat(guard.transform.position, new Vector3(-4, 0, 3)) < 0.15f, "at " + guard.transform.position);
		Assert.Equal(270f, guard.transform.eulerAngles.y, 0);
	}

	[Fact]
	public void FollowEventsMakeTheNpcTrailThePlayerAndStop()
	{
		LoadScene();
		guard.AddComponent<LegAnimator>();
		guard.AddComponent<FollowBehavior>();
		Sequence cutscene = NewSequence("Cutscene_Follow");
		var follow = AddEvent<FollowStartEvent>(cutscene, 0, 0.2);
		follow.objName = "Guard";
		follow.followTargetName = "Hero";
		Play(cutscene, 90);
		Assert.True(guard.GetComponent<PathFromCurveController>().isFollowing);
		// The guard starts about 8.54 from the hero, since (8, 3) has length √73. Being under 7
		// after 90 frames shows it closed in.
		Assert.True(Vector3.Distance(guard.transform.position, hero.transform.position) < 8f - 1f);

		Sequence stop = NewSequence("Cutscene_FollowStop");
		AddEvent<FollowStopEvent>(stop, 0, 0.2).objName = "Guard";
		stop.Play();
		// Ten frames let the stop take effect. The position is then sampled and must stay put for
		// 30 more.
		Frames(10);
		Vector3 held = guard.transform.position;
		Frames(30);
		Assert.False(guard.GetComponent<PathFromCurveController>().isFollowing);
		Assert.Equal(held, guard.transform.position);
	}

	[Fact]
	public void WaypointManagerWalksTheNpcRoundItsRoute()
	{
		LoadScene();
		var route = new GameObject("Route_Guard");
		Marker("Route_A", new Vector3(-4, 0, 4), 0).transform.parent = route.transform;
		Marker("Route_B", new Vector3(0, 0, 4), 0).transform.parent = route.transform;
		var patrol = guard.AddComponent<PathFromCurveWaypointManager>();
		patrol.waypointGroupName = "Route_Guard";
		patrol.waypointList = new System.Collections.Generic.List<Transform>();
		var sentry = Spawn("Guard", guard.transform.parent.gameObject, new Vector3(8, 0, 8));
		sentry.name = "Sentry";
		sentry.AddComponent<PathFromCurveWaypointManager>().waypointList = new System.Collections.Generic.List<Transform>(); // no route
		// Only log lines written after this count is taken are checked for exceptions, including
		// any from the sentry with its empty route.
		int logged = Debug.Lines.Count;

		// 240 frames (8 s) bring the guard to Route_A, 4 units north. The next 120 frames take it
		// past x -2 toward Route_B at x 0, and 150 more bring it back below x -2.
		Frames(240);
		Assert.True(Flat(guard.transform.position, new Vector3(-4, 0, 4)) < 0.5f, "at " + guard.transform.position);
		Frames(120);
		Assert.True(guard.transform.position.x > -2f, "at " + guard.transform.position);
		Frames(150);
		Assert.True(guard.transform.position.x < -2f, "at " + guard.transform.position);
		Frames(600);
		Assert.Equal(1, patrol.stuckCounter); // only the wait before the first walk, not the stops at each waypoint
		Assert.DoesNotContain(Debug.Lines.Skip(logged), line => line.Contains("Exception"));
	}

	[Fact]
	public void AnimMultiEventHoldsOneEntryAndSendsTheOthersBackToIdle()
	{
		LoadScene();
		Sequence cutscene = NewSequence("Cutscene_Greeting");
		var greeting = AddEvent<AnimMultiEvent>(cutscene, 0, 1);
		greeting.AnimationGroup = new[]
		{
			new AnimMultiEventAnimation { objName = "Hero", animationClip = hero.GetComponent<Animation>().GetClip("Wave"), holdAnimation = true },
			new AnimMultiEventAnimation { objName = "Guard", animationClip = guard.GetComponent<Animation>().GetClip("Idle") },
		};
		Play(cutscene, 10);
		Assert.True(hero.GetComponent<Animation>().IsPlaying("Wave"));
		Assert.True(guard.GetComponent<Animation>().IsPlaying("Idle"));
		// 50 frames in all take the 1 s event past its end. The held wave keeps playing on the
		// hero, and the guard has left Idle for MotionGroup1.
		Frames(40);

		Assert.True(hero.GetComponent<Animation>().IsPlaying("Wave"));
		Assert.True(guard.GetComponent<Animation>().IsPlaying("MotionGroup1"));
		Assert.False(guard.GetComponent<Animation>().IsPlaying("Idle"));
	}

	[Fact]
	public void BlinkEventClosesTheEyesAndLeavesAutoblinkAsItFoundIt()
	{
		LoadScene();
		Sequence cutscene = NewSequence("Cutscene_Blink");
		var noAutoblink = AddEvent<AutoBlinkStartStopEvent>(cutscene, 0, 0.2);
		noAutoblink.objName = "Hero";
		// Autoblink is off over 0–0.2 s and the blink runs over 0.3–0.8 s. After 20 frames (0.67
		// s) the eyes are fully closed on layer 50. After 30 more they are open again, and
		// autoblink is still off.
		noAutoblink.autoblinkAllowed = false;
		AddEvent<BlinkEvent>(cutscene, 0.3, 0.5).objName = "Hero";
		Play(cutscene, 20);
		AnimationState eyes = hero.GetComponent<Animation>()["Facial_EyesClosed"];
		Assert.Equal(50, eyes.layer);
		Assert.Equal(1f, eyes.weight);
		Frames(30);

		Assert.Equal(0f, eyes.weight);
		Assert.False(hero.GetComponent<CharacterProperties>().autoblinkAllowed);
	}

	[Fact]
	public void EyesEventCopiesItsClipFromTheEyeClipsAndBlendsIt()
	{
		LoadScene();
		// The asserts expect the look-up clip to be copied from the object with this name onto the
		// hero as Facial_EyesLookUp, on layer 40 at full weight.
		new GameObject("Generic@FacialEyes");
		Sequence cutscene = NewSequence("Cutscene_LookUp");
		var eyes = AddEvent<EyesEvent>(cutscene, 0, 1);
		eyes.objName = "Hero";
		eyes.eyes = EyesEvent.eyesEnum.LookUp;
		eyes.loopEyes = true;
		Play(cutscene, 10);

		AnimationState look = hero.GetComponent<Animation>()["Facial_EyesLookUp"];
		Assert.NotNull(look);
		Assert.Equal(40, look.layer);
		Assert.Equal(1f, look.weight);
	}

	[Fact]
	public void HeadTurnEventMovesTheHeadFromOneSideToTheOtherAlongItsCurve()
	{
		LoadScene();
		Sequence cutscene = NewSequence("Cutscene_ShakeHead");
		// Ten frames are about 0.33 s of 2 s, so the curve stands near -1 + 2·0.167 ≈ -0.67, all
		// of it on the right clip. Forty frames later, at 1.67 s, it is near +0.67, all of it on
		// the left clip.
		AddHeadTurn(cutscene, -1);
		Animation anim = hero.GetComponent<Animation>();
		Play(cutscene, 10);
		Assert.Equal(0f, anim["Script_TalkHead_HeadTurnLeftLayer2"].weight);
		Assert.InRange(anim["Script_TalkHead_HeadTurnRightLayer2"].weight, 0.6f, 1f);
		Frames(40);

		Assert.InRange(anim["Script_TalkHead_HeadTurnLeftLayer2"].weight, 0.6f, 1f);
		Assert.Equal(0f, anim["Script_TalkHead_HeadTurnRightLayer2"].weight);
		Assert.Equal(60, anim["Script_TalkHead_HeadTurnLeftLayer2"].layer);
	}

	[Fact]
	public void EventsWhoseTargetIsMissingOrIncompleteLetTheCutsceneRunToItsEnd()
	{
		LoadScene();
		var statue = new GameObject("Statue"); // tagged as a character, at the scene's root
		statue.tag = "NPC";
		new GameObject("HeroLookAtCube");
		Marker("Marker_Post", new Vector3(-4, 0, 2), 0);
		Sequence cutscene = NewSequence("Cutscene_Missing");
		var hide = AddEvent<HideShowEvent>(cutscene, 0, 0.1);
		hide.objName = "Nobody";
		hide.hideObject = true;
		var look = AddEvent<HeadLookEvent>(cutscene, 0.1, 0.1);
		look.objName = "Nobody";
		look.lookLeft = true;
		AddEvent<WalkStopEvent>(cutscene, 0.2, 0.1).objName = "Nobody";
		var lookAt = AddEvent<LookAtEvent>(cutscene, 0.3, 0.1);
		lookAt.characterName = "Hero";
		lookAt.target = statue.transform;
		AddHeadTurn(cutscene, 0).objName = "Guard"; // the guard has the left clip only
		AddGuardMove(cutscene, 2.1, 0.1, "Nobody");
		AddGuardAutoWalk(cutscene, 2.3, 0.1, "Marker_Post").destinationMarkerArgument = AutoWalkEvent.argsEnum.EventArg2; // names nothing
		var wave = AddEvent<AnimEvent>(cutscene, 0.4, 0.5); // the guard has no wave
		wave.objName = "Guard";
		wave.animationClip = hero.GetComponent<Animation>().GetClip("Wave");
		wave.useAnimationWeightCurve = true;
		wave.animationWeightCurve = AnimationCurve.Linear(0, 0, 1, 1);
		PosScript.GlobalContext.Set<string>("EventArg1", "Wave");
		var waveByArgument = AddEvent<AnimEvent>(cutscene, 0.5, 0.1);
		waveByArgument.objName = "Nobody";
		waveByArgument.clipArgument = AnimEvent.ClipArgsEnum.Argument1;
		AddEvent<EyesEvent>(cutscene, 0.6, 0.1).objName = "Nobody";
		AddEvent<AudioEvent>(cutscene, 0.7, 0.1).customAudioSourceName = "Nobody";
		Marker("Marker_Shelf", new Vector3(3, 0, 3), 0);
		new GameObject("Crate"); // no Animation component
		var cut = AddEvent<TeleportCameraSwitchMultiEvent>(cutscene, 0.8, 0.1);
		cut.CameraGroup = new TeleportCameraSwitchEventCamera { useCameraSwitch = false };
		cut.CharacterGroup = new[] { new TeleportCameraSwitchEventCharacter { objName = "Crate", teleportMarkerName = "Marker_Shelf", useAnimation = false,
			MountGroup = new TeleportCameraSwitchEventMount[0], RenderGroup = new TeleportCameraSwitchEventRender[0] } };
		cut.CustomScriptGroup = new TeleportCameraSwitchEventCustomScript[0];
		int logged = Debug.Lines.Count;
		// 300 frames are 10 s, well past the last event's end at 2.4 s.
		Play(cutscene, 300);

		Assert.False(cutscene.IsPlaying);
		Assert.DoesNotContain(Debug.Lines.Skip(logged), line => line.Contains("Exception") && line.Contains("Event.")); // the hero's eyes are not rigged here
		// The crate is placed on the shelf marker although it has no Animation component.
		Assert.Equal(new Vector3(3, 0, 3), GameObject.Find("Crate").transform.position);
		// With EventArg2 naming nothing, the guard still walks to Marker_Post, the marker its
		// destinationName gives.
		Assert.True(Flat(guard.transform.position, new Vector3(-4, 0, 2)) < 0.15f, "at " + guard.transform.position);
	}

	[Fact]
	public void EmotionEventCurveSpansADurationOverAMinute()
	{
		LoadScene();
		Sequence cutscene = NewSequence("Cutscene_SlowSmile");
		AddSmile(cutscene, 70);
		// 35·30 frames are 35 s, half of the 70 s smile. Halfway up the linear curve the weight is
		// near 0.5.
		Play(cutscene, 35 * 30);

		Assert.InRange(hero.GetComponent<Animation>()["Facial_Happy"].weight, 0.45f, 0.55f);
	}

	[Fact]
	public void FaceAndBodyEventsGoOnWhereTheyWereWhenAPausedCutsceneResumes()
	{
		LoadScene();
		hero.AddComponent<Lipsync>().volume = 4;
		hero.AddComponent<HeadLookControllerAdvanced>().effect = 0;
		Sequence cutscene = NewSequence("Cutscene_Pause");
		AddWave(cutscene);
		AddSmile(cutscene, 2);
		AddHeadTurn(cutscene, 0);
		var head = AddEvent<HeadControllerEvent>(cutscene, 0, 2);
		head.objName = "Hero";
		head.useHeadLookControllerEffect = head.blendHeadLookControllerEffect = true;
		head.headLookControllerEffect = 1;
		head.headLookControllerEffectBlendCurve = AnimationCurve.Linear(0, 0, 1, 1);
		AddEvent<LipsyncEvent>(cutscene, 0, 2).characterName = "Hero";
		var look = AddEvent<HeadLookEvent>(cutscene, 0, 2);
		look.objName = "Guard";
		look.lookLeft = look.useWeightCurve = true;
		look.lookWeightCurve = AnimationCurve.Linear(0, 0, 1, 1);
		Marker("Marker_Slide", new Vector3(-2, 0, 0), 0);
		AddGuardMove(cutscene, 0, 2, "Marker_Slide");
		Animation anim = hero.GetComponent<Animation>();
		// 30 frames put the 2 s events at 1 s. They are paused for 10 frames and then run 2 more.
		// The weights near 0.53 and the guard's x near -4 + 2·0.53 ≈ -2.93 show that the paused
		// frames were not counted.
		Play(cutscene, 30);
		cutscene.Pause(); // as a walk or a subtitle pauses it
		Frames(10);
		cutscene.Play();
		Frames(2);
		Assert.InRange(anim["Wave"].weight, 0.5f, 0.6f);
		Assert.InRange(anim["Facial_Happy"].weight, 0.5f, 0.6f);
		Assert.InRange(anim["Script_TalkHead_HeadTurnLeftLayer2"].weight, 0.5f, 0.6f);
		Assert.InRange(guard.GetComponent<Animation>()["Script_TalkHead_HeadTurnLeftLayer2"].weight, 0.5f, 0.6f);
		Assert.InRange(guard.transform.position.x, -3f, -2.8f);
		Frames(40);

		// The head-look effect, which started at 0, has blended up to 1. The lipsync volume is
		// back at the 4 it was given.
		Assert.True(hero.GetComponent<HeadLookControllerAdvanced>().effect > 0.95f);
		Assert.Equal(4f, hero.GetComponent<Lipsync>().volume);
	}

	[Fact]
	public void PanCameraFollowsThePlayerWithinItsOffsetsAndFitsTheOuterGate()
	{
		LoadScene();
		AddGates();
		var pan = cameraObj.GetComponent<PanCamera>();
		Frames(2);
		Assert.True(pan.HasInnerGate());
		Assert.Equal(45f, Camera.main.fieldOfView, 2);

		hero.transform.position = new Vector3(5, 0, 0);
		// With the hero at x 5 the X offset settles at its maximum, and at x -20 at its minimum.
		// Element [0,2] of the projection matrix is the horizontal lens shift, so its sign flips
		// between the two ends.
		Frames(90);
		Assert.Equal(pan.xMaxOffset, pan.currentXOffset, 4);
		float leftShift = Camera.main.projectionMatrix[0, 2];

		hero.transform.position = new Vector3(-20, 0, 0);
		Frames(90);
		Assert.Equal(pan.xMinOffset, pan.currentXOffset, 4);
		Assert.True(Mathf.Sign(Camera.main.projectionMatrix[0, 2]) == -Mathf.Sign(leftShift) && leftShift != 0);
	}

	[Fact]
	public void MoveCameraGateEventMovesTheInnerGateAndEndsOnACameraWithoutGates()
	{
		LoadScene();
		Melnoro.Config.GameSetup.Create();
		AddGates();
		var plain = new GameObject("Camera_Plain");
		plain.transform.parent = new GameObject("Camera_Plain_Group").transform;
		plain.AddComponent<Camera>().enabled = false;
		plain.AddComponent<PanCamera>();
		Sequence cutscene = NewSequence("Cutscene_Gate");
		var gate = AddEvent<MoveCameraGateEvent>(cutscene, 0, 1);
		gate.panCameraName = "Camera_Main";
		gate.goalPosition = new Vector3(1, 0.5f, 0);
		var none = AddEvent<MoveCameraGateEvent>(cutscene, 0, 1);
		none.panCameraName = "Camera_Plain";
		none.useGateAnimationCurves = true;
		none.gateAnimationCurves = new MoveCameraGateEventGateAnimationCurves();
		// Fifteen frames are halfway through the 1 s move toward x 1, so the gate is near 0.5.
		// After 30 more frames it is at 1. The second event's camera has no gates, and the
		// cutscene still ends.
		Play(cutscene, 15);
		Assert.InRange(cameraObj.GetComponent<PanCamera>().GetInnerGatePosition().x, 0.4f, 0.6f);
		Frames(30);

		Assert.Equal(1f, cameraObj.GetComponent<PanCamera>().GetInnerGatePosition().x, 1);
		Assert.False(cutscene.IsPlaying);
	}

	[Fact]
	public void TeleportCameraSwitchMultiEventPlacesTheCharacterCutsAndReturnsToIdle()
	{
		LoadScene();
		var close = new GameObject("Camera_Close");
		close.tag = "Camera";
		close.AddComponent<Camera>().enabled = false;
		Marker("Marker_Sofa", new Vector3(2, 0, 2), 180);
		Sequence cutscene = NewSequence("Cutscene_Sofa");
		var cut = AddEvent<TeleportCameraSwitchMultiEvent>(cutscene, 0, 0.5);
		cut.CameraGroup = new TeleportCameraSwitchEventCamera { cam2Name = "Camera_Close" };
		cut.CharacterGroup = new[]
		{
			new TeleportCameraSwitchEventCharacter
			{
				objName = "Hero", teleportMarkerName = "Marker_Sofa", clipString = "Wave", playIdleAnimation = true,
				useScaleChange = false, useHeadLookController = false,
				MountGroup = new TeleportCameraSwitchEventMount[0], RenderGroup = new TeleportCameraSwitchEventRender[0],
			},
		};
		cut.CustomScriptGroup = new TeleportCameraSwitchEventCustomScript[0];
		// The wave is already playing before the cut. After 5 frames the asserts expect it stopped
		// and MotionGroup1 playing, with the hero placed on the sofa marker and the close camera
		// current.
		hero.GetComponent<Animation>().Play("Wave");
		Play(cutscene, 5);

		Assert.Equal(new Vector3(2, 0, 2), hero.transform.position);
		Assert.Equal(180f, hero.transform.eulerAngles.y, 1);
		Assert.Same(close.GetComponent<Camera>(), Camera.main);
		Assert.Equal("Camera_Main", PosScript.GlobalContext.Get<string>("PreviousCamera"));
		Assert.False(hero.GetComponent<Animation>().IsPlaying("Wave"));
		Assert.True(hero.GetComponent<Animation>().IsPlaying("MotionGroup1"));
	}

	[Fact]
	public void ThePlayersHelpersBlinkAndBringTheCheatMode()
	{
		LoadScene();
		PosScript.GlobalContext.Set<bool>("InCloseup", false);
		Frames(2);
		// The asserts expect an object named CHEATMODE carrying a Cheatmode once two frames have
		// run, since the test makes none itself.
		var cheats = GameObject.Find("CHEATMODE").GetComponent<Cheatmode>();
		cheats.variablesToSetTrue = new[] { "InCloseup" };

		AnimationState eyes = hero.GetComponent<Animation>()["Facial_EyesClosed"];
		bool closed = false, reopened = false;
		// Over 120 frames (4 s), closed records a frame at weight 1. reopened records a later
		// frame at weight 0, so a full automatic blink was seen.
		for (int i = 0; i < 120; i++)
		{
			Frames(1);
			closed |= eyes.weight == 1f;
			reopened |= closed && eyes.weight == 0f;
		}
		Assert.Equal(50, eyes.layer);
		Assert.True(closed && reopened);

		// Pressing C sets each variable listed in variablesToSetTrue, so InCloseup becomes true.
		Press(KeyCode.C);
		Assert.True(PosScript.GlobalContext.Get<bool>("InCloseup"));
	}

	[Fact]
	public void FootstepsPlayFromTheSecondStepOnAtAVariedPitch()
	{
		LoadScene();
		var foot = new GameObject("Hero_FootLeft");
		foot.transform.position = new Vector3(0, 2, 0);
		// A trigger collider with a Rigidbody, starting 2 above the floor's top face at y 0.
		foot.AddComponent<BoxCollider>().isTrigger = true;
		foot.AddComponent<Rigidbody>();
		var source = foot.AddComponent<AudioSource>();
		var steps = foot.AddComponent<FootstepAudioErica>();
		// Half a second of mono sound: 22050 samples at 44100 a second.
		steps.audioStep1 = steps.audioStep2 = steps.audioStep3 = steps.audioStep4 = AudioClip.Create("step", 22050, 1, 44100, false);
		Frames(2);

		foot.transform.position = Vector3.zero;
		// The first touch on the floor is silent. After 40 frames lifted, the second touch plays
		// with a pitch between 1 and 1.24.
		Frames(2);
		Assert.False(source.isPlaying);
		foot.transform.position = new Vector3(0, 2, 0);
		Frames(40);
		foot.transform.position = Vector3.zero;
		Frames(2);

		Assert.True(source.isPlaying);
		Assert.InRange(source.pitch, 1f, 1.24f);
	}
}
