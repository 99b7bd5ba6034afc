/*
 * Takes parts off a case in each way the game allows: a mouse press and drag through the camera,
 * direct drag and turn calls, hits, bombs, breakage and triggers. The camera orbits, zooms and
 * moves along. Tests build parts with the Scene helpers and run a first frame so the components
 * start. They then drive the parts and check disassembleState, parenting, rigidbodies, colors and
 * the messages a Listener got. Mouse tests turn world points into screen points with ScreenOf, so
 * each needs the main camera first.
 */
using UnityEngine;
using Xunit;

public class TakingApartTests : Scene {
	[Fact]
	public void A1_PressSelectsAndTouchesParts() {
		MainCamera(new Vector3(0f, 0f, -5f));
		GameObject body = Case();
		Disassemble left = Part("left", body, Vector3.up, 0.5f, new Vector3(-1f, 0f, 0f));
		// right lists left as a prerequisite, so while left is on, pressing right shows it as
		// blocked.
		left.constrainMandatory = true;
		GameObject glow = Make("glow", left.gameObject, left.transform.position);
		Add<TouchAnimLinked>(glow);
		Material glowMaterial = Paint(glow, Color.white);
		Disassemble right = Part("right", body, Vector3.up, 0.5f, new Vector3(1f, 0f, 0f));
		right.prerequisites = new GameObject[] { left.gameObject };
		GameObject button = Make("button", body, new Vector3(0f, -1.5f, 0f));
		Add<BoxCollider>(button);
		Add<TouchAnim>(button);
		Paint(button, Color.white);
		ButtonSwitch buttonSwitch = Add<ButtonSwitch>(button);
		Frames();

		// Green marks a part that can come off, and TouchAnimLinked on the glow child copies that
		// color.
		Press(ScreenOf(left.transform.position));
		Assert.Equal(Color.green, left.renderer.material.color);
		Assert.Equal(Color.green, glowMaterial.color);
		Release();
		Frames(10);
		// Ten frames after release the green is fading, with g between 0.25 and 0.9.
		Assert.InRange(left.renderer.material.color.g, 0.25f, 0.9f);

		Press(ScreenOf(right.transform.position));
		// right turns red because its prerequisite left is still on. Selecting it returns left and
		// the glow to white.
		Assert.Equal(Color.red, right.renderer.material.color);
		Assert.Equal(Color.white, left.renderer.material.color);
		Assert.Equal(Color.white, glowMaterial.color);
		Release();

		// Clicking the button toggles it and clears right's color.
		Click(button.transform.position);
		Assert.True(buttonSwitch.isOn);
		Assert.Equal(Color.white, right.renderer.material.color);
	}

	[Fact]
	public void A2_PressAndMoveDragsThePartOff() {
		MainCamera(new Vector3(0f, 0f, -5f));
		GameObject body = Case();
		Disassemble lid = Part("lid", body, Vector3.up, 0.5f);
		Frames();

		Vector3 press = ScreenOf(lid.transform.position);
		Press(press);
		// Three upward moves of 40 pixels pull the lid past its 0.5 limit. It stops at y = 0.5,
		// unparented.
		for (int i = 1; i <= 3; i++) {
			Input.mousePosition = press + Vector3.up * 40f * i;
			Frames();
		}
		Release();

		Assert.Equal(DisassembleState.Disassembled, lid.disassembleState);
		Assert.Equal(0.5f, lid.transform.position.y, 3);
		Assert.Null(lid.transform.parent);
	}

	[Fact]
	public void A5_CameraMoverCarriesTheCameraInsideIt() {
		MouseOrbit orbit = MainCamera(new Vector3(0f, 0f, -5f));
		GameObject car = Make("car", null, new Vector3(0f, 0f, -5f));
		// A 2-unit box around the camera's start point, so the camera begins inside the car.
		Add<BoxCollider>(car).size = new Vector3(2f, 2f, 2f);
		Add<CameraMover>(car).mouseOrbit = orbit;
		Frames();

		// While the camera is inside, it and its target move with the car. Once it is put at x =
		// 5, outside the box, a car move leaves both where they were.
		car.transform.position += Vector3.up;
		Frames();
		Assert.Equal(new Vector3(0f, 1f, -5f), orbit.transform.position);
		Assert.Equal(Vector3.up, orbit.GetCameraTarget().position);

		orbit.transform.position = new Vector3(5f, 1f, -5f);
		car.transform.position += Vector3.up;
		Frames();
		Assert.Equal(new Vector3(5f, 1f, -5f), orbit.transform.position);
		Assert.Equal(Vector3.up, orbit.GetCameraTarget().position);
	}

	[Fact]
	public void A5_CameraAdvancedMoverGlidesToTheNextView() {
		MouseOrbit orbit = MainCamera(new Vector3(0f, 0f, -5f));
		GameObject floor = Make("floor", null, new Vector3(0f, 3f, 0f));
		Add<BoxCollider>(floor);
		CameraAdvancedMover from = Add<CameraAdvancedMover>(floor);
		from.mouseOrbit = orbit;
		// With smoothTime 0.1 s the camera glides to the next mover. After 100 frames it has
		// arrived, its target is at floor, and nextMove is cleared.
		from.smoothTime = 0.1f;
		GameObject view = Make("view", null, new Vector3(0f, 3f, -5f));
		Add<BoxCollider>(view);
		from.nextMove = Add<CameraAdvancedMover>(view);
		Frames();

		Frames(100);
		Assert.Null(from.nextMove);
		Assert.True(Vector3.Distance(orbit.transform.position, view.transform.position) < 0.01f);
		Assert.True(Vector3.Distance(orbit.GetCameraTarget().position, floor.transform.position) < 0.1f);
	}

	[Fact]
	public void A2_DragPartOffAlongItsLine() {
		GameObject body = Case();
		Disassemble lid = Part("lid", body, Vector3.up, 0.5f);
		Listener listener = Listen(lid);
		Frames();
		lid.GetComponent<TouchAnim>().OnSelected();

		PrepRigidbody prep = lid.GetComponent<PrepRigidbody>();
		// X and Z frozen in PrepRigidbody, plus FreezeRotation, become the rigidbody's constraints
		// when the drag starts.
		prep.freezePosition[0] = prep.freezePosition[2] = true;
		Vector3 touch = new Vector3(0f, 0f, -1f);
		Assert.True(lid.StartDrag(touch));
		Assert.Equal(RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation, lid.rigidbody.constraints);
		lid.DoDrag(touch);
		// A move of 1 along the line is held to constrainDistance. Movement 0.5 is reported once,
		// and the part goes InProgress, then Disassembled.
		lid.DoDrag(touch + Vector3.up);
		lid.StopDrag();

		Assert.Equal(new[] { 0.5f }, listener.Of<float>("OnLinkedMovement"));
		Assert.Equal(new[] { DisassembleState.InProgress, DisassembleState.Disassembled }, listener.Of<DisassembleState>("OnLinkedDisassemble"));
		Assert.Equal(0.5f, lid.transform.position.y, 4);
		Assert.Null(lid.transform.parent);
		Assert.NotNull(lid.rigidbody);
	}

	[Fact]
	public void A2_PrerequisiteStillOnRefusesTheDrag() {
		GameObject body = Case();
		Disassemble screw = Part("screw", body, Vector3.up, 0.1f);
		Disassemble lid = Part("lid", body, Vector3.up, 0.5f);
		lid.prerequisites = new GameObject[] { screw.gameObject };
		Frames();
		lid.GetComponent<TouchAnim>().OnSelected();

		// The screw is still on, so StartDrag refuses and the later DoDrag calls move nothing.
		Assert.False(lid.StartDrag(new Vector3(0f, 0f, -1f)));
		lid.DoDrag(new Vector3(0f, 0f, -1f));
		lid.DoDrag(Vector3.up);

		Assert.Equal(DisassembleState.Assembled, lid.disassembleState);
		Assert.Same(body.transform, lid.transform.parent);
	}

	[Fact]
	public void A3_TurnPartOnItsRotationConstraint() {
		GameObject body = Case();
		Disassemble knob = Knob("knob", body, 90f);
		Listener listener = Listen(knob);
		Frames();
		// OnCircle gives a touch on the unit circle around the knob, so each drag angle is the
		// touch's angle.
		Grab(knob, OnCircle(0f));
		knob.DoDrag(OnCircle(45f));
		Assert.Equal(45f, knob.transform.localEulerAngles.z, 3);
		// After the reset the next drag to 45 sets the new start, so the move to 75 reports 30,
		// not 75.
		knob.ResetProgressRotation();
		knob.DoDrag(OnCircle(45f));
		knob.DoDrag(OnCircle(75f));
		Assert.Equal(75f, knob.transform.localEulerAngles.z, 3);
		Assert.Equal(DisassembleState.InProgress, knob.disassembleState);
		// Dragging to 135 passes the 90 degree limit: 90 is reported and the knob comes off.
		knob.DoDrag(OnCircle(135f));

		Assert.Equal(new[] { 45f, 30f, 90f }, listener.Of<float>("OnLinkedRotation").ConvertAll(a => (float)System.Math.Round(a, 3)));
		Assert.Equal(DisassembleState.Disassembled, knob.disassembleState);
		Assert.Null(knob.transform.parent);
	}

	[Fact]
	public void A4_HeldMouseOrbitsAndTheWheelZooms() {
		MouseOrbit orbit = MainCamera(new Vector3(0f, 0f, -5f));
		Transform cam = orbit.transform;
		Frames();
		Press(new Vector3(100f, 100f, 0f));

		// Mouse X of 1 turns the camera 10 degrees around the origin at distance 5, giving x = -5
		// sin 10.
		Input.SetAxis("Mouse X", 1f);
		Frames();
		Assert.Equal(-5f * Mathf.Sin(10f * Mathf.Deg2Rad), cam.position.x, 3);
		// Mouse Y of -5 pitches to 24 degrees, and a larger push leaves it there.
		Input.SetAxis("Mouse Y", -5f);
		Frames();
		Assert.Equal(24f, cam.eulerAngles.x, 2);
		Input.SetAxis("Mouse Y", -20f);
		Frames();
		Assert.Equal(24f, cam.eulerAngles.x, 2);
		Release();

		// Scroll 0.2 pulls in from 5 to 4, and a further 0.75 leaves the distance at 4.
		Input.SetAxis("Mouse ScrollWheel", 0.2f);
		Frames();
		Assert.Equal(4f, cam.position.magnitude, 3);
		Input.SetAxis("Mouse ScrollWheel", 0.75f);
		Frames();
		Assert.Equal(4f, cam.position.magnitude, 3);
	}

	[Fact]
	public void A4_ZonesPanOrSwallowThePress() {
		MouseOrbit orbit = MainCamera(new Vector3(0f, 0f, -5f));
		Disassemble lid = Part("lid", null, Vector3.up, 0.5f);
		Frames();
		Vector3 onLid = ScreenOf(lid.transform.position);
		// GUI rects count y from the top, so the lid's screen y is flipped with Screen.height.
		Rect guiRect = new Rect(onLid.x - 5f, Screen.height - onLid.y - 5f, 10f, 10f);

		// A press inside a GUI element is not taken as a pick, so no target is set.
		orbit.SetGuiElements(new Rect[] { guiRect });
		Click(lid.transform.position);
		Assert.Null(orbit.target);

		// Inside the look zone a drag pans the target and leaves the camera where it is.
		orbit.SetCameraLookZone(new Rect(0f, 0f, 200f, 200f));
		Press(new Vector3(100f, Screen.height - 100f, 0f));
		Input.SetAxis("Mouse X", 0.2f);
		Frames();
		Assert.Equal(new Vector3(0f, 0f, -5f), orbit.transform.position);
		Assert.NotEqual(Vector3.zero, orbit.GetCameraTarget().position);
		Release();

		Vector3 target = orbit.GetCameraTarget().position;
		Press(new Vector3(500f, 300f, 0f));
		// A press inside a dead zone neither orbits nor pans, so camera and target stay put.
		orbit.SetDeadZones(new Rect[] { new Rect(450f, 400f, 100f, 100f) });
		Input.SetAxis("Mouse X", 1f);
		Frames();
		Assert.Equal(new Vector3(0f, 0f, -5f), orbit.transform.position);
		Assert.Equal(target, orbit.GetCameraTarget().position);
	}

	[Fact]
	public void A4_TouchOrbitsWithOneFingerAndPinchZoomsWithTwo() {
		// A mobile platform switches input to touches: one moving finger orbits, and two fingers
		// moving apart zoom in.
		Application.platform = RuntimePlatform.Android;
		MouseOrbit orbit = MainCamera(new Vector3(0f, 0f, -5f));
		Frames();
		Input.SetTouches(Finger(TouchPhase.Moved, 500f, 300f, 10f));
		Input.SetAxis("Mouse X", 1f);
		Frames();
		Assert.True(orbit.transform.position.x < -0.1f);

		float distance = orbit.transform.position.magnitude;
		Input.SetTouches(Finger(TouchPhase.Moved, 300f, 300f, -100f), Finger(TouchPhase.Moved, 700f, 300f, 100f));
		Frames();
		Assert.True(orbit.transform.position.magnitude < distance - 0.01f);
	}

	[Fact]
	public void A4_ThreeDSplitsTheViewWithTheSecondaryCamera() {
		MouseOrbit orbit = MainCamera(new Vector3(0f, 0f, -5f));
		Frames();
		orbit.turnOn3D = true;
		// Cross-eye 3D splits the view, main camera on the left half and a Secondary Camera on the
		// right, 2 degrees apart about the origin.
		orbit.CrossEye3D();
		Camera second = GameObject.Find("Secondary Camera").GetComponent<Camera>();
		Assert.Equal(new Rect(0f, 0f, 0.5f, 1f), Camera.main.rect);
		Assert.Equal(new Rect(0.5f, 0f, 0.5f, 1f), second.rect);
		Assert.True(second.enabled);
		Assert.Equal(2f, Vector3.Angle(second.transform.position, orbit.transform.position), 2);

		Vector3 before = orbit.transform.position;
		Frames();
		// Wiggle turns 16 degrees a second, so 0.32 degrees over a 0.02 s frame.
		orbit.Wiggle();
		Assert.Equal(16f * 0.02f, Vector3.Angle(before, orbit.transform.position), 2);

		orbit.turnOn3D = false;
		orbit.StraightEye3D();
		Assert.False(second.enabled);
		Assert.Equal(new Rect(0f, 0f, 1f, 1f), Camera.main.rect);
	}

	/// <summary>
	/// Empty emitter and explosion arrays leave a bomb with only its sound; tests that need more
	/// replace the arrays.
	/// </summary>
	Bomb MakeBomb() {
		Bomb bomb = Add<Bomb>(Make("bomb"));
		bomb.bombSoundClip = Clip("boom");
		bomb.bombEmitters = new ParticleEmitter[0];
		bomb.bombExplosions = new BombExplosion[0];
		return bomb;
	}

	[Fact]
	public void A6_BombExplodesThePartsInItsRadius() {
		GameObject body = Make("case");
		Disassemble lid = Part("lid", body, Vector3.up, 0.5f, Vector3.up);
		// The lid at y = 1 is inside the blast, and far at x = 20 is not.
		Listener listener = Listen(lid);
		Disassemble far = Part("far", body, Vector3.up, 0.5f, new Vector3(20f, 0f, 0f));
		ParticleEmitter sparks = Emitter("sparks", null);
		sparks.maxEmission = 50f;
		GameObject blast = Make("blast");
		blast.SetActive(false);
		Bomb bomb = MakeBomb();
		bomb.bombEmitters = new ParticleEmitter[] { sparks };
		bomb.bombExplosions = new BombExplosion[] { new BombExplosion { explosion = blast, delay = 0.05f } };
		bomb.emitterDestroyDelay = 0.1f;
		Frames();

		bomb.SendMessage("OnBomb");
		// The bomb slows time to 0.05 and takes parts in range straight to Disassembled, so the
		// listener sees no InProgress.
		Assert.Equal(0.05f, Time.timeScale);
		Assert.Equal(DisassembleState.Disassembled, lid.disassembleState);
		Assert.True(lid.rigidbody.velocity.y > 0f);
		Assert.Equal(new[] { DisassembleState.Disassembled }, listener.Of<DisassembleState>("OnLinkedDisassemble"));
		Assert.Equal(DisassembleState.Assembled, far.disassembleState);
		Assert.True(GameObject.Find("Bomb sound").audio.isPlaying);
		ParticleEmitter clone = GameObject.Find("sparks(Clone)").GetComponent<ParticleEmitter>();
		Assert.True(clone.emit);
		// The explosion waits out its 0.05 s delay, so it has no clone yet.
		Assert.Null(GameObject.Find("blast(Clone)"));

		// After one-second frames the bomb is gone and the explosion has spawned. The sparks keep
		// maxEmission 50 until emitterDestroyDelay has passed, and it then drops to 0.
		Frames(1, 1f);
		Assert.False(bomb);
		Assert.NotNull(GameObject.Find("blast(Clone)"));
		Assert.Equal(50f, clone.maxEmission);
		Frames(2, 1f);
		Assert.Equal(0f, clone.maxEmission);
	}

	[Fact]
	public void A6_TriggeredBombWaitsForTheMiddleButton() {
		Disassemble lid = Part("lid", null, Vector3.up, 0.5f, Vector3.up);
		Bomb bomb = MakeBomb();
		// bombTrigger holds the blast until the middle mouse button, index 2, is down.
		bomb.bombTrigger = true;
		Frames();
		bomb.SendMessage("OnBomb");
		Frames();
		Assert.Equal(DisassembleState.Assembled, lid.disassembleState);

		Input.SetMouseButton(2, true);
		Frames();
		Assert.Equal(DisassembleState.Disassembled, lid.disassembleState);
	}

	[Fact]
	public void A6_ExplosionFreesChildrenButNotPartsThatCantExplode() {
		Disassemble top = Part("top", null, Vector3.up, 0.5f);
		// On explosion the FixedJoint is removed and the child part is unparented with a
		// rigidbody. The part with canExplode false stays on, and the child MeshCollider becomes
		// convex.
		Add<FixedJoint>(top.gameObject);
		Disassemble screw = Part("screw", top.gameObject, Vector3.up, 0.1f, new Vector3(0f, 0.5f, 0f));
		Disassemble nut = Part("nut", null, Vector3.up, 0.1f, new Vector3(0f, -1f, 0f));
		nut.canExplode = false;
		MeshCollider mesh = Add<MeshCollider>(Make("mesh", top.gameObject));
		Frames();

		MakeBomb().SendMessage("OnBomb");
		Frames();

		Assert.Equal(DisassembleState.Disassembled, top.disassembleState);
		Assert.Null(top.GetComponent<FixedJoint>());
		Assert.Equal(DisassembleState.Disassembled, screw.disassembleState);
		Assert.Null(screw.transform.parent);
		Assert.NotNull(screw.rigidbody);
		Assert.Equal(DisassembleState.Assembled, nut.disassembleState);
		Assert.True(mesh.convex);
	}

	[Fact]
	public void A7_HardHitBreaksAndReleasesThePlainChildren() {
		GameObject vase = Case("vase");
		Breakable breakable = Add<Breakable>(vase);
		breakable.breakSound = Clip("crash");
		breakable.selfDestruct = true;
		Listener listener = Listening(out breakable.breakListeners);
		// shard has PrepRigidbody but no Disassemble. Breaking gives it an optional one, swaps
		// TouchAnimLinked for TouchAnim, shows its hidden renderer and unparents it. handle,
		// already a part, stays on.
		GameObject shard = Make("shard", vase);
		Add<PrepRigidbody>(shard);
		Paint(shard, Color.white);
		shard.renderer.enabled = false;
		Add<TouchAnimLinked>(shard);
		Disassemble handle = Part("handle", vase, Vector3.up, 0.5f);
		Frames();

		// Speed 1 does not break the vase but 1.5 does. The speed goes to OnBreak, the crash sound
		// plays, and selfDestruct removes the vase.
		vase.SendMessage("OnCollisionEnter", Hit(vase.transform, 1f));
		Assert.False(shard.renderer.enabled);
		vase.SendMessage("OnCollisionEnter", Hit(vase.transform, 1.5f));
		Frames();

		Assert.True(shard.renderer.enabled);
		Assert.True(shard.GetComponent<Disassemble>().isOptional);
		Assert.Equal(DisassembleState.Disassembled, shard.GetComponent<Disassemble>().disassembleState);
		Assert.NotNull(shard.GetComponent<TouchAnim>());
		Assert.Null(shard.GetComponent<TouchAnimLinked>());
		Assert.Null(shard.transform.parent);
		Assert.Equal(DisassembleState.Assembled, handle.disassembleState);
		Assert.Equal(new[] { 1.5f }, listener.Of<float>("OnBreak"));
		Assert.True(GameObject.Find("Break sound").audio.isPlaying);
		Assert.False(vase);
	}

	[Fact]
	public void A7_ExplosionBreaksWithoutTellingListenersAndExplodesTheChildren() {
		GameObject vase = Case("vase");
		Breakable breakable = Add<Breakable>(vase);
		breakable.selfDestruct = true;
		Listener listener = Listening(out breakable.breakListeners);
		GameObject shard = Make("shard", vase, new Vector3(0f, 0.5f, 0f));
		Add<PrepRigidbody>(shard);
		Add<BoxCollider>(shard);
		Paint(shard, Color.white);
		Frames();

		// An explosion also breaks the vase, but no OnBreak reaches the listener. The shard is
		// marked exploded and flies up.
		MakeBomb().SendMessage("OnBomb");
		Frames();

		Assert.True(shard.GetComponent<Disassemble>().isExploded);
		Assert.False(vase);
		Assert.Null(shard.transform.parent);
		Assert.True(shard.rigidbody.velocity.y > 0f);
		Assert.Empty(listener.names);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void A7_GlassBreaksIntoEmittingShards(bool explode) {
		GameObject pane = Make("pane");
		Glass glass = Add<Glass>(pane);
		glass.glass = Make("glass", pane);
		Paint(glass.glass, Color.white);
		ParticleEmitter emitter = Emitter("shards", pane);
		GameObject shards = emitter.gameObject;
		Add<WorldParticleCollider>(shards);
		Frames();

		if (explode) {
			pane.SendMessage("OnExplode", null);
		} else {
			// A hit of 0.5 does not break the glass; 2 does.
			pane.SendMessage("OnCollisionEnter", Hit(pane.transform, 0.5f));
			Assert.False(glass.broken);
			pane.SendMessage("OnCollisionEnter", Hit(pane.transform, 2f));
		}
		Frames();

		Assert.True(glass.broken);
		Assert.True(emitter.emit);
		Assert.Null(shards.transform.parent);
		// An explosion removes WorldParticleCollider from the shards, and a hit keeps it.
		Assert.Equal(explode, shards.GetComponent<WorldParticleCollider>() == null);
		glass.HideGlass();
		Assert.False(glass.glass.renderer.enabled);
		GameObject glassObject = glass.glass;
		// DestroyGlass destroys the object and nulls the field, checked after a frame.
		glass.DestroyGlass();
		Frames();
		Assert.False(glassObject);
		Assert.Null(glass.glass);
	}

	[Fact]
	public void A8_HardHitKnocksPartOffAndWakesItLater() {
		GameObject body = Case();
		Disassemble lid = Part("lid", body, Vector3.up, 0.5f);
		lid.collisionThreshold = 2f;
		Frames();

		// With a threshold of 2, a hit of exactly 2 is not enough; 3 knocks the lid off.
		lid.SendMessage("OnCollisionEnter", Hit(lid, 2f));
		Assert.Equal(DisassembleState.Assembled, lid.disassembleState);
		lid.SendMessage("OnCollisionEnter", Hit(lid, 3f));
		Assert.Equal(DisassembleState.Disassembled, lid.disassembleState);
		Assert.Null(lid.transform.parent);

		// A later hit, even at 0.1, wakes a kinematic, gravity-free rigidbody.
		lid.rigidbody.isKinematic = true;
		lid.rigidbody.useGravity = false;
		lid.SendMessage("OnCollisionEnter", Hit(lid, 0.1f));
		Assert.False(lid.rigidbody.isKinematic);
		Assert.True(lid.rigidbody.useGravity);
	}

	[Fact]
	public void A8_HitOnAChildWithItsOwnThresholdGoesToTheChild() {
		Disassemble body = Part("case", null, Vector3.up, 0.5f);
		body.collisionThreshold = 100f;
		Add<Rigidbody>(body.gameObject);
		Disassemble knob = Part("knob", body.gameObject, Vector3.up, 0.5f);
		knob.collisionThreshold = 1f;
		Frames();

		// The hit arrives at the case, but its contact names knob's collider. So knob's threshold
		// of 1 applies, not the case's 100.
		body.SendMessage("OnCollisionEnter", Hit(knob, 2f));

		Assert.Equal(DisassembleState.Disassembled, knob.disassembleState);
		Assert.Equal(DisassembleState.Assembled, body.disassembleState);
	}

	[Fact]
	public void A8_AutoDisassembleAndCleanup() {
		Disassemble screw = Part("screw", null, Vector3.up, 0.1f);
		Disassemble cover = Part("cover", null, Vector3.up, 0.5f);
		cover.prerequisites = new GameObject[] { screw.gameObject };
		cover.autoDisassemble = true;
		cover.rigidbodyDieTime = 1f;
		PrepRigidbody prep = cover.GetComponent<PrepRigidbody>();
		prep.freezePosition[1] = true;
		// A part at y = -11 is gone within three frames.
		Disassemble fallen = Part("fallen", null, Vector3.up, 0.5f, new Vector3(0f, -11f, 0f));
		Frames(3);
		Assert.Equal(DisassembleState.Assembled, cover.disassembleState);
		Assert.False(fallen);

		// With its screw off, autoDisassemble takes the cover off in the next frame.
		TakeOff(screw);
		Frames();
		Assert.Equal(DisassembleState.Disassembled, cover.disassembleState);
		Assert.NotNull(cover.rigidbody);
		cover.rigidbody.velocity = Vector3.down;
		// rigidbodyDieTime is 1 s, but 60 frames (1.2 s) of motion keep the rigidbody. Once the
		// cover is still, one frame removes it and clears the frozen Y.
		Frames(60);
		Assert.NotNull(cover.rigidbody);

		cover.rigidbody.velocity = Vector3.zero;
		Frames();
		Assert.Null(cover.rigidbody);
		Assert.False(prep.freezePosition[1]);
	}

	[Fact]
	public void A8_LinkedCrashTakesPartsOffWhenItsObjectArrives() {
		Disassemble door = Part("door", null, Vector3.up, 0.5f);
		GameObject car = Make("car");
		GameObject other = Make("other");
		LinkedCrash crash = Add<LinkedCrash>(Make("floor"));
		crash.onCollisionWith = new GameObject[] { car };
		crash.disassembleThese = new GameObject[] { door.gameObject };
		Frames();

		// Only a collider of an object listed in onCollisionWith triggers the take-off.
		crash.SendMessage("OnTriggerEnter", Add<BoxCollider>(other));
		Assert.Equal(DisassembleState.Assembled, door.disassembleState);
		crash.SendMessage("OnTriggerEnter", Add<BoxCollider>(car));
		Assert.Equal(DisassembleState.Disassembled, door.disassembleState);
	}

	static GameObject Sounding(string name, Vector3 position, AudioClip clip) {
		GameObject go = Make(name, null, position);
		Add<BoxCollider>(go);
		Add<CollisionSound>(go).collisionSound = clip;
		return go;
	}

	[Fact]
	public void A9_ImpactSoundsPlayFromTheSharedPool() {
		AudioClip clang = Clip("clang", 0.5f);
		GameObject floor = Make("floor");
		Add<BoxCollider>(floor).size = new Vector3(10f, 1f, 10f);
		GameObject pebble = Make("pebble");
		Add<BoxCollider>(pebble).size = new Vector3(0.1f, 0.1f, 0.1f);
		GameObject[] pots = { Sounding("pot1", Vector3.zero, clang), Sounding("pot2", Vector3.zero, clang), Sounding("pot3", Vector3.zero, clang) };
		Frames();

		// A hit from the small pebble, or from the floor at speed 1, makes no sound.
		pots[0].SendMessage("OnCollisionEnter", Hit(pots[0].transform, 5f, pebble.collider));
		pots[0].SendMessage("OnCollisionEnter", Hit(pots[0].transform, 1f, floor.collider));
		Assert.Null(GameObject.Find("Collision sound pot1"));
		// At speed 5 on the floor, pot1 and pot2 each get a pooled source named after them. pot3
		// gets none, so here only two sources are handed out.
		foreach (GameObject pot in pots) {
			pot.SendMessage("OnCollisionEnter", Hit(pot.transform, 5f, floor.collider));
		}
		AudioSource source = GameObject.Find("Collision sound pot1").audio;
		Assert.True(source.isPlaying);
		Assert.Same(clang, source.clip);
		Assert.Equal(0.5f, source.volume);
		Assert.True(GameObject.Find("Collision sound pot2").audio.isPlaying);
		Assert.Null(GameObject.Find("Collision sound pot3"));
		// Destroying pot2 frees its source by the next frame.
		Object.Destroy(pots[1]);
		Frames();
		Assert.Null(GameObject.Find("Collision sound pot2"));

		// 30 frames (0.6 s) outlast the 0.5 s clip. The source is then back in the pool, with its
		// clip cleared and its plain name restored.
		Frames(30);
		Assert.Null(source.clip);
		Assert.Equal("Collision sound", source.name);
	}

	[Fact]
	public void A9_GlassHiddenWhileItSoundsAndNextSoundAfterBreaking() {
		AudioClip first = Clip("first", 0.1f), second = Clip("second", 0.1f), third = Clip("third", 0.1f);
		GameObject pane = Sounding("pane", Vector3.zero, first);
		CollisionSound sound = pane.GetComponent<CollisionSound>();
		sound.collisionSounds = new AudioClip[] { second, third };
		Glass glass = Add<Glass>(pane);
		glass.glass = Make("glass", pane);
		Paint(glass.glass, Color.white);
		GameObject floor = Make("floor");
		Add<BoxCollider>(floor);
		Frames();

		// Breaking hides the glass while the sound plays. Ten frames (0.2 s, past the 0.1 s clip)
		// later it is destroyed and collisionSound has moved to the first of collisionSounds;
		// disassembly moves it to the next.
		pane.SendMessage("OnCollisionEnter", Hit(pane.transform, 5f, floor.collider));
		Assert.True(glass.broken);
		Assert.False(glass.glass.renderer.enabled);
		Frames(10);
		Assert.Null(glass.glass);
		Assert.Same(second, sound.collisionSound);
		sound.OnLinkedDisassemble(DisassembleState.Disassembled);
		Assert.Same(third, sound.collisionSound);
	}

	[Fact]
	public void A9_BodyEnteringWaterFastSplashes() {
		AudioClip splashSound = Clip("splash");
		ParticleEmitter splash = Emitter("splash", null);
		GameObject ripple = Make("ripple");
		ripple.SetActive(false);
		Splash water = Add<Splash>(Make("water"));
		water.collisionSound = splashSound;
		water.splashThreshold = 1f;
		water.splashPrefab = splash;
		water.ripplePrefab = ripple;
		water.waterLevel = 2f;
		GameObject stone = Make("stone", null, new Vector3(3f, 2.5f, 0f));
		Rigidbody body = Add<Rigidbody>(stone);
		Frames();

		// Only downward speed counts: 0.5 down is under the threshold of 1 despite a speed of 5
		// sideways, while 3 down splashes.
		body.velocity = new Vector3(5f, -0.5f, 0f);
		water.SendMessage("OnTriggerEnter", Add<BoxCollider>(stone));
		Assert.Null(GameObject.Find("splash(Clone)"));
		body.velocity = new Vector3(0f, -3f, 0f);
		water.SendMessage("OnTriggerEnter", stone.collider);

		GameObject clone = GameObject.Find("splash(Clone)");
		Assert.True(clone.GetComponent<ParticleEmitter>().emit);
		// Splash and ripple appear at the stone's x and z, but at waterLevel height.
		Assert.Equal(new Vector3(3f, 2f, 0f), clone.transform.position);
		Assert.Equal(new Vector3(3f, 2f, 0f), GameObject.Find("ripple(Clone)").transform.position);
		Assert.True(GameObject.Find("Splash sound water").audio.isPlaying);
	}
}
