/*
 * Tests the linked components. Most tests wire a driving part or button to a receiver through its
 * listeners or touchListeners array, then slide, turn, take off or message the driver. Each then
 * checks the receiver's pose, material, rigidbody, field, parenting or received messages. Every
 * test calls Frames before acting. Many tests drive the same part twice, so one test checks both
 * the state below a threshold and the state above it, or an effect that must persist after a later
 * change.
 */
using UnityEngine;
using Xunit;

public class LinkedTests : Scene {
	// A part on a case with a rigidbody, whose listener is a new object with T.
	static T Linked<T>(Disassemble part, string name = "linked") where T : Component {
		T linked = Add<T>(Make(name));
		// Replaces whatever listeners the part had, so the new object is the part's only listener.
		part.listeners = new GameObject[] { linked.gameObject };
		return linked;
	}

	[Fact]
	public void B1_LinkedMovementFollowsTheDragPastItsThreshold() {
		// The drawer drives the gear; the gear is itself a part so it can later be taken off and
		// stop following.
		Disassemble drawer = Part("drawer", Case(), Vector3.forward, 1f);
		drawer.constrainMandatory = true;
		LinkedMovement gear = Add<LinkedMovement>(Part("gear", null, Vector3.up, 1f).gameObject);
		drawer.listeners = new GameObject[] { gear.gameObject };
		gear.linkedMovementMode = LinkedMovementMode.Translation;
		gear.linkedTranslationDirection = new Vector3(0f, 2f, 0f);
		gear.linkedRotationDirection = new Vector3(0f, 0f, 90f);
		gear.rotateThreshold = 0.1f;
		Frames();

		// The first slide stays inside the 0.1 threshold span, so the gear must not have moved
		// yet.
		Slide(drawer, 0.2f, 0.25f);
		Assert.Equal(Vector3.zero, gear.transform.position);
		Slide(drawer, 0.45f);
		// The expected 0.5 and 22.5 are the same quarter of the 2-unit translation and the
		// 90-degree rotation, so both axes advance together past the threshold.
		Near(new Vector3(0f, 0.5f, 0f), gear.transform.position);
		Assert.Equal(22.5f, gear.transform.eulerAngles.z, 3);
		// In Translation mode a rotation message must leave the position where the drag put it.
		gear.SendMessage("OnLinkedRotation", 90f);
		Near(new Vector3(0f, 0.5f, 0f), gear.transform.position);

		// Once the gear is taken off, further drawer slides must not move it.
		TakeOff(gear.GetComponent<Disassemble>());
		Slide(drawer, 0.9f);
		Near(new Vector3(0f, 0.5f, 0f), gear.transform.position);
	}

	[Fact]
	public void B1_RotateDelayHoldsTheFirstMove() {
		LinkedMovement gear = Add<LinkedMovement>(Make("gear"));
		gear.linkedMovementMode = LinkedMovementMode.Rotation;
		gear.linkedTranslationDirection = Vector3.up;
		gear.rotateDelay = 10f;
		gear.angleOffset = 5f;
		Frames();
		// Direct rotation messages with no driving part; the gear rises only 12 although the last
		// angle is 18, so the delay and offset together withhold 6 units.
		foreach (float angle in new[] { 2f, 6f, 14f, 17f, 18f }) {
			gear.OnLinkedRotation(angle);
		}
		Assert.Equal(new Vector3(0f, 12f, 0f), gear.transform.position);
	}

	[Fact]
	public void B2_LinkedMovementCurveSetsThePoseFromTheCurve() {
		Disassemble lever = Knob("lever", Case(), 90f);
		LinkedMovementCurve needle = Linked<LinkedMovementCurve>(lever, "needle");
		needle.transform.position = new Vector3(0f, 1f, 0f);
		needle.linkedMovementMode = LinkedMovementMode.Rotation;
		needle.linkedTranslationDirection = Vector3.up;
		needle.scaleX = 90f;
		needle.scaleY = 2f;
		needle.linkedScaleDirection = Vector3.up;
		Frames();

		// Half of scaleX (45 of 90) gives the full scaleY rise from 1 to 2, and the scale
		// direction adds the same 1 to y.
		Turn(lever, 45f);
		Assert.Equal(2f, needle.transform.position.y, 4);
		Near(new Vector3(1f, 2f, 1f), needle.transform.localScale);
		Turn(lever, 60f);
		// At 60 degrees the curve gives 2 × 20/27 above the start, not the linear 2 × 60/90.
		Assert.Equal(1f + 2f * 20f / 27f, needle.transform.position.y, 4);
		// Turning to the knob's full 90 degrees disassembles the lever, and the needle keeps its
		// last pose instead of following.
		Turn(lever, 90f);
		Assert.Equal(DisassembleState.Disassembled, lever.disassembleState);
		Assert.Equal(1f + 2f * 20f / 27f, needle.transform.position.y, 4);
	}

	[Fact]
	public void B3_LinkedTextureScrollsTheMainTextureAndBumpMap() {
		Disassemble slider = Part("slider", Case(), Vector3.right, 1f);
		LinkedTexture belt = Linked<LinkedTexture>(slider, "belt");
		belt.linkedMovementMode = LinkedMovementMode.Translation;
		belt.linkedTranslationDirection = new Vector2(0f, 2f);
		belt.linkedScaleDirection = new Vector2(1f, 0f);
		Material material = Paint(belt.gameObject, Color.white);
		// The bump map starts with its own x offset so the test shows that scrolling adds to it
		// rather than overwriting it.
		material.SetTextureOffset("_BumpMap", new Vector2(0.5f, 0f));
		Frames();

		// The slide moves from 0.1 to 0.3. That travel of 0.2 times the y direction 2 gives the
		// 0.4 offset, and 0.2 times the x scale direction 1 gives the 1.2 scale, on both textures.
		Slide(slider, 0.1f, 0.3f);

		Near(new Vector2(0f, 0.4f), material.mainTextureOffset);
		Near(new Vector2(0.5f, 0.4f), material.GetTextureOffset("_BumpMap"));
		Near(new Vector2(1.2f, 1f), material.mainTextureScale);
		Near(new Vector2(1.2f, 1f), material.GetTextureScale("_BumpMap"));
	}

	[Fact]
	public void B4_LinkedScaleStretchesUntilDisassembled() {
		Disassemble handle = Part("handle", Case(), Vector3.up, 1f);
		handle.constrainMandatory = true;
		// The slide switch sits between handle and spring, forwarding through touchListeners, so
		// the spring is driven at one remove.
		ButtonSlideSwitch slide = Linked<ButtonSlideSwitch>(handle, "slide");
		LinkedScale spring = Add<LinkedScale>(Part("spring", null, Vector3.up, 1f).gameObject);
		spring.linkedScaleDirection = new Vector3(0f, 2f, 0f);
		slide.touchListeners = new GameObject[] { spring.gameObject };
		Frames();

		Slide(handle, 0.25f);
		// The 0.25 slide times the y direction 2 stretches the unit scale to 1.5.
		Assert.Equal(new Vector3(1f, 1.5f, 1f), spring.transform.localScale);

		// Once told disassembly is in progress the spring stops following, so the further slide
		// leaves 1.5.
		spring.OnLinkedDisassemble(DisassembleState.InProgress);
		Slide(handle, 0.5f);
		Assert.Equal(new Vector3(1f, 1.5f, 1f), spring.transform.localScale);
	}

	[Fact]
	public void B5_LinkedForcePushesItsRigidbodyAndStopsOnItsTrigger() {
		Disassemble lever = Knob("lever", Case(), 90f);
		LinkedForce cart = Linked<LinkedForce>(lever, "cart");
		cart.linkedForceDirection = new Vector3(0f, 0f, 10f);
		cart.linkedTorqueDirection = new Vector3(0f, 5f, 0f);
		cart.linkedConstantForceDirection = new Vector3(0.1f, 0f, 0f);
		Add<PrepRigidbody>(cart.gameObject);
		AudioSource rumble = Add<AudioSource>(cart.gameObject);
		rumble.clip = Clip("rumble");
		rumble.loop = true;
		GameObject wall = Make("wall");
		Frames();

		Turn(lever, 30f);
		// Both checks scale their direction by 0.02 at 30 degrees: 10 × 0.02 gives 0.2 of velocity
		// and 5 × 0.02 gives 0.1 of spin.
		Near(new Vector3(0f, 0f, 0.2f), cart.rigidbody.velocity);
		Near(new Vector3(0f, 0.1f, 0f), cart.rigidbody.angularVelocity);
		Frames();
		// The constant force acts over the following frames, building x velocity to 0.06 and
		// starting the looping rumble.
		Assert.Equal(0.06f, cart.rigidbody.velocity.x, 4);
		Assert.True(rumble.isPlaying);

		// The wall is listed only now and gets its collider in the same call, so the trigger below
		// is the first contact that counts.
		cart.disableOnCollisionWith = new GameObject[] { wall };
		cart.SendMessage("OnTriggerEnter", Add<BoxCollider>(wall));
		Frames();
		Assert.False(rumble.isPlaying);
		// After the trigger the rumble stops and x velocity stays at 0.06, so the constant force
		// no longer adds to it.
		Assert.Equal(0.06f, cart.rigidbody.velocity.x, 4);
	}

	[Fact]
	public void B6_LinkedVariableMapsTheValueIntoAField() {
		Disassemble slider = Part("slider", Case(), Vector3.up, 1f);
		LinkedVariable link = Linked<LinkedVariable>(slider);
		Motor motor = Add<Motor>(Make("motor"));
		link.linkedCondition = LinkedCondition.Movement;
		link.targetObj = motor.gameObject;
		link.componentName = "Motor";
		link.variableName = "speed";
		link.minSource = 0f;
		link.maxSource = 0.5f;
		link.variableMin = 100f;
		link.variableMax = 300f;
		Frames();

		// Movement 0.25 is halfway through the 0 to 0.5 source range, mapping to halfway between
		// 100 and 300, which is 200.
		Slide(slider, 0.25f);
		Assert.Equal(200f, motor.speed);
		// Under the Movement condition a rotation message must leave the field untouched.
		link.OnLinkedRotation(0.5f);
		Assert.Equal(200f, motor.speed);
	}

	[Fact]
	public void B7_LinkedMoverRunsItsTimedMovementBothWays() {
		ButtonSwitch button = Add<ButtonSwitch>(Make("button"));
		LinkedMover mover = Add<LinkedMover>(Make("mover"));
		button.touchListeners = new GameObject[] { mover.gameObject };
		mover.duration = 0.1f;
		Listener listener = Listening(out mover.listeners);
		Frames();

		button.SendMessage("OnTouch");
		// A 0.1 run yields six movement messages in eight frames, starting at 0.02 and ending past
		// the duration.
		Frames(8);
		System.Collections.Generic.List<float> times = listener.Of<float>("OnLinkedMovement");
		Assert.Equal(6, times.Count);
		Assert.Equal(0.02f, times[0], 4);
		Assert.True(times[5] > 0.1f);

		listener.names.Clear();
		listener.values.Clear();
		// A second touch runs the movement back, starting at 0.08 and finishing below zero.
		button.SendMessage("OnTouch");
		Frames(8);
		times = listener.Of<float>("OnLinkedMovement");
		Assert.Equal(0.08f, times[0], 4);
		Assert.True(times[times.Count - 1] < 0f);
	}

	[Fact]
	public void B8_LinkedDisassembleTakesItsPartOffPastTheThreshold() {
		Disassemble lever = Part("lever", Case(), Vector3.up, 1f);
		lever.constrainMandatory = true;
		Disassemble cover = Part("cover", null, Vector3.up, 1f);
		LinkedDisassemble link = Add<LinkedDisassemble>(cover.gameObject);
		link.thresholdDistance = 0.3f;
		lever.listeners = new GameObject[] { cover.gameObject };
		Frames();

		// At 0.2 the lever has not reached the 0.3 threshold, so the cover stays assembled.
		Slide(lever, 0.2f);
		Assert.Equal(DisassembleState.Assembled, cover.disassembleState);
		Slide(lever, 0.4f);
		Assert.Equal(DisassembleState.Disassembled, cover.disassembleState);

		// With the rigidbody removed, the next message past the threshold must supply a dynamic,
		// gravity-driven rigidbody again.
		Object.DestroyImmediate(cover.rigidbody);
		Slide(lever, 0.6f);
		Assert.False(cover.rigidbody.isKinematic);
		Assert.True(cover.rigidbody.useGravity);
	}

	[Fact]
	public void B9_MessageFilterPassesOnlyAllowedMessagesRenamed() {
		MessageFilter filter = Add<MessageFilter>(Make("filter"));
		Listener listener = Listening(out filter.listeners);
		filter.allowMessages = new string[] { "OnLinkedDisassemble", "OnCollisionEnter" };
		// Entries pair with allowMessages by position: OnLinkedDisassemble keeps its name and
		// OnCollisionEnter becomes OnElevatorMassCollision.
		filter.translateMessages = new string[] { "OnLinkedDisassemble", "OnElevatorMassCollision" };
		Frames();

		Collision hit = new Collision();
		filter.SendMessage("OnCollisionEnter", hit);
		// OnJointBreak is not allowed, so it is dropped and the listener sees two messages.
		filter.SendMessage("OnJointBreak", 10f);
		filter.SendMessage("OnLinkedDisassemble", DisassembleState.Disassembled);

		Assert.Equal(new[] { "OnElevatorMassCollision", "OnLinkedDisassemble" }, listener.names);
		// The collision argument is forwarded as the same object, not a copy.
		Assert.Same(hit, listener.values[0]);
	}

	[Fact]
	public void B10_ObjectMoverCarriesWhatIsInsideIt() {
		GameObject lift = Make("lift");
		Add<BoxCollider>(lift).size = new Vector3(4f, 4f, 4f);
		ObjectMover mover = Add<ObjectMover>(lift);
		GameObject box = Make("box", null, new Vector3(1f, 0f, 0f));
		GameObject outside = Make("outside", null, new Vector3(5f, 0f, 0f));
		Disassemble loose = Part("loose", null, Vector3.up, 1f, new Vector3(-1f, 0f, 0f));
		loose.disassembleState = DisassembleState.Disassembled;
		mover.gameObjects = new GameObject[] { box, outside, loose.gameObject };
		// The lift is rotated before the first Frames, so carrying is checked with a non-identity
		// orientation in place.
		lift.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
		Frames();

		lift.transform.position = Vector3.up;
		Frames();
		// Only the box inside the 4-unit collider follows the lift up. The outside object is
		// beyond the box's half-size of 2, and the disassembled part is skipped though inside.
		Assert.Equal(new Vector3(1f, 1f, 0f), box.transform.position);
		Assert.Equal(new Vector3(5f, 0f, 0f), outside.transform.position);
		Assert.Equal(new Vector3(-1f, 0f, 0f), loose.transform.position);

		mover.allowMovement = false;
		lift.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
		Frames();
		// With movement disallowed, rotation still carries the box. Its (1,0,0) offset from the
		// lift at (0,1,0) turns another 90 degrees to (0,1,0), landing at (0,2,0).
		Near(new Vector3(0f, 2f, 0f), box.transform.position);
	}

	[Fact]
	public void B11_PrepRigidRopeTiesItsRopesWhileDragged() {
		Disassemble plug = Part("plug", Case(), Vector3.up, 1f);
		plug.constrainMandatory = true;
		PrepRigidRope prep = Add<PrepRigidRope>(plug.gameObject);
		// The plug lists itself so its own PrepRigidRope receives its drag messages.
		plug.listeners = new GameObject[] { plug.gameObject };
		UltimateRope rope = Add<UltimateRope>(Make("rope"));
		rope.enabled = false;
		GameObject end = Make("end", rope.gameObject);
		Add<PrepRigidbody>(end);
		Add<PrepRigidbody>(Make("segment", rope.gameObject));
		prep.connectedRopes = new ConnectedRope[] { new ConnectedRope { rope = rope, ropeJoint = end } };
		Frames();

		plug.GetComponent<TouchAnim>().OnSelected();
		// Starting the drag adds rigidbodies to the end and segment, holds the end without gravity
		// and joins it to the plug with a FixedJoint.
		plug.StartDrag(Vector3.one);
		Assert.Equal(2, rope.GetComponentsInChildren<Rigidbody>().Length);
		Assert.False(end.rigidbody.useGravity);
		Assert.Same(end.rigidbody, plug.GetComponent<FixedJoint>().connectedBody);
		Assert.True(rope.enabled);

		// Stopping the drag must undo all of it: joint and rigidbodies removed and the rope
		// disabled.
		plug.StopDrag();
		Frames();
		Assert.Null(plug.GetComponent<FixedJoint>());
		Assert.Empty(rope.GetComponentsInChildren<Rigidbody>());
		Assert.False(rope.enabled);
	}

	[Fact]
	public void B12_HardDiskHeadParksUnder25Degrees() {
		Disassemble arm = Knob("arm", Case(), 90f);
		HardDiskPark head = Add<HardDiskPark>(Make("head"));
		head.linkedRotationDirection = Vector3.forward;
		Disassemble platter = Part("platter", null, Vector3.up, 1f);
		Add<HardDiskPlatterHead>(platter.gameObject);
		arm.listeners = new GameObject[] { head.gameObject, platter.gameObject };
		Frames();

		Turn(arm, 10f);
		Assert.False(platter.canDisassemble);
		// Past the parking angle the head turns to 345, which is -15, and the platter is released.
		Turn(arm, 30f, 40f);
		Assert.Equal(345f, head.transform.localEulerAngles.z, 3);
		Assert.True(platter.canDisassemble);
		// Back under 25 degrees the head resets to zero and the platter is locked again.
		Turn(arm, 20f);
		Assert.Equal(Vector3.zero, head.transform.localEulerAngles);
		Assert.False(platter.canDisassemble);
	}

	[Fact]
	public void B12_JigsawPlateTakesTheRollerAfterTwoLinksAndTheRodPicksUp() {
		Disassemble plate = Part("plate", Case(), Vector3.up, 1f);
		JigsawPlate jigsaw = Add<JigsawPlate>(plate.gameObject);
		jigsaw.roller = Make("roller");
		Disassemble screw1 = Part("screw1", null, Vector3.up, 1f), screw2 = Part("screw2", null, Vector3.up, 1f);
		screw1.listeners = screw2.listeners = new GameObject[] { plate.gameObject };
		Disassemble rod = Part("rod", Case(), Vector3.up, 1f);
		rod.constrainMandatory = true;
		rod.listeners = new GameObject[] { rod.gameObject };
		JigsawRod jigsawRod = Add<JigsawRod>(rod.gameObject);
		jigsawRod.threshold = 0.2f;
		jigsawRod.attachedObjects = new GameObject[] { Make("blade") };
		Frames();

		// One screw off is not enough; the roller is parented only after both links report.
		TakeOff(screw1);
		Assert.Null(jigsaw.roller.transform.parent);
		TakeOff(screw2);
		Assert.Same(plate.transform, jigsaw.roller.transform.parent);
		// The plate is then constrained to slide forward only.
		Assert.Equal(Vector3.forward, plate.constrainDirection);
		Assert.True(plate.constrainMandatory);

		// Below the 0.2 threshold the rod leaves the blade unparented; at 0.3 it takes it as a
		// child.
		Slide(rod, 0.1f);
		Assert.Null(jigsawRod.attachedObjects[0].transform.parent);
		Slide(rod, 0.3f);
		Assert.Same(rod.transform, jigsawRod.attachedObjects[0].transform.parent);
	}

	[Fact]
	public void B12_DrawerSoundsWhenClosed() {
		Disassemble drawer = Part("drawer", Case(), Vector3.forward, 1f);
		drawer.constrainMandatory = true;
		drawer.listeners = new GameObject[] { drawer.gameObject };
		Add<Drawer>(drawer.gameObject).closeSoundClip = Clip("thud");
		Frames();

		// Opening creates no sound object; closing to 0.05 creates it and plays it.
		Slide(drawer, 0.5f);
		Assert.Null(GameObject.Find("Drawer close sound"));
		Slide(drawer, 0.05f);
		Assert.True(GameObject.Find("Drawer close sound").audio.isPlaying);
	}

	[Fact]
	public void B12_HoseComesFreeAfterBothClampsAndBothJoints() {
		Disassemble hose = Part("hose", Case(), Vector3.up, 1f);
		hose.canDisassemble = false;
		Add<Hose>(hose.gameObject);
		Disassemble clamp1 = Part("clamp1", Case(), Vector3.up, 1f), clamp2 = Part("clamp2", Case(), Vector3.up, 1f);
		foreach (Disassemble clamp in new[] { clamp1, clamp2 }) {
			clamp.constrainMandatory = true;
			clamp.listeners = new GameObject[] { clamp.gameObject };
			Add<HoseClamp>(clamp.gameObject).hose = hose;
		}
		Frames();

		// Several slides of one clamp do not free the hose; it needs both clamps.
		Slide(clamp1, 0.1f, 0.2f, 0.3f);
		Assert.False(hose.canDisassemble);
		Slide(clamp2, 0.2f);
		Assert.True(hose.canDisassemble);

		// One broken joint leaves the hose assembled; the second starts its disassembly with every
		// axis frozen.
		hose.SendMessage("OnJointBreak", 100f);
		Assert.Equal(DisassembleState.Assembled, hose.disassembleState);
		hose.SendMessage("OnJointBreak", 100f);
		Assert.Equal(DisassembleState.InProgress, hose.disassembleState);
		Assert.Equal(RigidbodyConstraints.FreezeAll, hose.rigidbody.constraints);
	}

	[Fact]
	public void B12_PartsFreedWhenTheirLinkIsOff() {
		Disassemble link = Part("link", Case(), Vector3.up, 1f);
		Disassemble seat = Part("seat", null, Vector3.up, 0f);
		seat.rotationDirection = Vector3.right;
		seat.rotationAngle = 30f;
		seat.disassembleOnExceedConstraint = false;
		Add<BackRest>(seat.gameObject);
		seat.GetComponent<PrepRigidbody>().freezeRotation[0] = true;
		GameObject coil = Make("coil");
		coil.transform.localScale = new Vector3(1f, 3f, 1f);
		Add<Spring>(coil);
		Disassemble wand = Part("wand", null, Vector3.zero, 0f);
		Add<SteamWand>(wand.gameObject);
		Disassemble handle = Part("handle", null, Vector3.up, 1f);
		handle.canDisassemble = false;
		Add<SafeDoorHandle>(handle.gameObject);
		link.listeners = new GameObject[] { seat.gameObject, coil, wand.gameObject, handle.gameObject };
		Frames();

		// The first message leaves the seat untouched; the checks below follow the second.
		link.OnDisassemble();
		Assert.Equal(30f, seat.rotationAngle);
		link.OnDisassemble();

		Assert.Equal(0f, seat.rotationAngle);
		Assert.True(seat.disassembleOnExceedConstraint);
		Assert.False(seat.GetComponent<PrepRigidbody>().freezeRotation[0]);
		// The coil's stretched 3 on y returns to unit scale.
		Assert.Equal(Vector3.one, coil.transform.localScale);
		Assert.Equal(Vector3.down, wand.constrainDirection);
		Assert.Equal(0.35f, wand.constrainDistance);
		Assert.True(handle.canDisassemble);
		Assert.Equal(DisassembleState.InProgress, handle.disassembleState);
	}

	[Fact]
	public void B12_PortaFilterSlidesOutOnceTurned() {
		Disassemble filter = Knob("filter", Case(), 60f);
		filter.disassembleOnExceedConstraint = false;
		filter.listeners = new GameObject[] { filter.gameObject };
		Add<PortaFilter>(filter.gameObject);
		Frames();

		// At 30 degrees the filter stays a 60-degree knob. At 50 it becomes a mandatory downward
		// slide.
		Turn(filter, 30f);
		Assert.Equal(60f, filter.rotationAngle);
		Turn(filter, 50f);
		Assert.Equal(0f, filter.rotationAngle);
		Assert.Equal(Vector3.down, filter.constrainDirection);
		Assert.True(filter.constrainMandatory);
	}
}
