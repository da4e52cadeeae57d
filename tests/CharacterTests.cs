using UnityEngine;
using Xunit;

/// <summary>
/// Characters and camera: click-to-walk, the walking, animation and face events, camera events
/// and the scene helpers, each in a small scene run through the player loop.
/// </summary>
public class CharacterTests : GameRun
{
	GameObject hero, guard, cameraObj, floor;

	/// <summary>
	/// Builds the test scene the way the engine loads a level: a floor collider, a main camera
	/// with PanCamera under its group, the player and an NPC under "Characters", and markers.
	/// </summary>
	void LoadScene()
	{
		PosGuiLayers.ResetPauseTimers();
		PosGuiLayers.IsBusy = false;
		PosGuiLayers.NoWalking = false;
		Engine.RegisterScene("CharacterScene", () =>
		{
			floor = new GameObject("Floor");
			floor.layer = 8;
			floor.transform.position = new Vector3(0, -0.05f, 0);
			floor.AddComponent<BoxCollider>().size = new Vector3(40, 0.1f, 40);

			var group = new GameObject("Camera_Main_Group");
			cameraObj = new GameObject("Camera_Main");
			cameraObj.tag = "MainCamera";
			cameraObj.transform.parent = group.transform;
			cameraObj.transform.position = new Vector3(0, 10, 0);
			cameraObj.transform.eulerAngles = new Vector3(90, 0, 0);
			cameraObj.AddComponent<Camera>();
			cameraObj.AddComponent<PanCamera>();

			var characters = new GameObject("Characters");
			hero = Spawn("Hero", characters, new Vector3(4, 0, -3));
			guard = Spawn("Guard", characters, new Vector3(-4, 0, 0));
		});
		Engine.LoadFirstScene("CharacterScene");
	}

	static GameObject Spawn(string name, GameObject parent, Vector3 position)
	{
		var obj = (GameObject)Object.Instantiate(Resources.Load("Character/" + name));
		obj.name = name;
		obj.transform.parent = parent.transform;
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
		var child = new GameObject("Event" + sequence.transform.childCount);
		child.transform.parent = sequence.transform;
		T e = child.AddComponent<T>();
		sequence.ReloadEvent(0, child.name, System.TimeSpan.FromSeconds(start), System.TimeSpan.FromSeconds(duration));
		return e;
	}

	static GameObject Marker(string name, Vector3 position, float yaw)
	{
		var marker = new GameObject(name);
		marker.transform.position = position;
		marker.transform.eulerAngles = new Vector3(0, yaw, 0);
		return marker;
	}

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
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(960, 540, 0));
		float enter;
		new Plane(Vector3.up, Vector3.zero).Raycast(ray, out enter);
		Vector3 clicked = ray.GetPoint(enter);

		EngineInput.Click(960, 540);
		Frames(20);
		Assert.True(hero.GetComponent<PathFromCurveController>().isWalking);
		Frames(250);

		Assert.False(hero.GetComponent<PathFromCurveController>().isWalking);
		Assert.True(Flat(hero.transform.position, clicked) < 0.05f, "ended at " + hero.transform.position + " not " + clicked);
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

		EngineInput.Click(900, 500);
		EngineInput.Click(900, 500);
		Frames(20);
		Assert.Equal(controller.motionGroup2Speed, path.walkSpeed);
		Assert.Equal("MotionGroup2", hero.GetComponent<CharacterProperties>().currentLocomotionGroup);
		Assert.True(hero.GetComponent<Animation>().IsPlaying("MotionGroup2"));

		Frames(10);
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
		var walk = AddEvent<WalkEvent>(cutscene, 0, 9);
		walk.objName = "Guard";
		walk.destinationName = "Marker_Door";
		Frames(2);

		cutscene.Play();
		Frames(150);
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
		var wave = AddEvent<AnimEvent>(cutscene, 0, 2);
		wave.objName = "Hero";
		wave.animationClip = hero.GetComponent<Animation>().GetClip("Wave");
		wave.additiveAnimation1 = true;
		wave.useAnimationWeightCurve = true;
		wave.animationWeightCurve = AnimationCurve.Linear(0, 0, 1, 1);
		Frames(2);

		cutscene.Play();
		Frames(31);
		AnimationState state = hero.GetComponent<Animation>()["Wave"];
		Assert.Equal(10, state.layer);
		Assert.Equal(AnimationBlendMode.Additive, state.blendMode);
		Assert.InRange(state.weight, 0.4f, 0.6f);

		Frames(40);
		Assert.False(state.enabled);
		Assert.Equal(0f, state.weight);
	}

	[Fact]
	public void SwitchCameraEventCutsToTheCameraAndSwitchCameraBackReturns()
	{
		LoadScene();
		var close = new GameObject("Camera_Close");
		close.tag = "Camera";
		close.AddComponent<Camera>().enabled = false;
		close.AddComponent<DynamicLoadProperties>();
		Camera main = Camera.main;
		Sequence cutscene = NewSequence("Cutscene_CloseUp");
		AddEvent<SwitchCameraEvent>(cutscene, 0, 1).cam2Name = "Camera_Close";
		AddEvent<SwitchCameraBackEvent>(cutscene, 1.5, 0.5);
		Frames(2);

		cutscene.Play();
		Frames(10);
		Assert.Same(close.GetComponent<Camera>(), Camera.main);
		Assert.False(main.enabled);
		Assert.Equal("Camera_Main", PosScript.GlobalContext.Get<string>("PreviousCamera"));

		Frames(50);
		Assert.Same(main, Camera.main);
		Assert.False(close.GetComponent<Camera>().enabled);
		Assert.Equal("Camera_Close", PosScript.GlobalContext.Get<string>("PreviousCamera"));
	}

	[Fact]
	public void FovChangeEventTakesThePanCameraToItsEndFieldOfViewAndHandsControlBack()
	{
		LoadScene();
		Sequence cutscene = NewSequence("Cutscene_Zoom");
		var zoom = AddEvent<FOVChangeEvent>(cutscene, 0, 1);
		zoom.objName = "Camera_Main";
		zoom.startUseCurrent = true;
		zoom.endFOV = 30;
		zoom.FOVWeightCurve = AnimationCurve.Linear(0, 0, 1, 1);
		Frames(2);

		cutscene.Play();
		Frames(15);
		Assert.True(cameraObj.GetComponent<PanCamera>().getManualControl());
		Assert.InRange(Camera.main.fieldOfView, 40f, 50f);
		Frames(30);

		// The last step of a 1 s event at 30 frames a second leaves at most one frame's share.
		Assert.InRange(Camera.main.fieldOfView, 30f, 31.01f);
		Assert.False(cameraObj.GetComponent<PanCamera>().getManualControl());
	}
}
