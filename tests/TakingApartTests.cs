using UnityEngine;
using Xunit;

public class TakingApartTests : Scene {
	[Fact]
	public void A1_PressSelectsAndTouchesParts() {
		MainCamera(new Vector3(0f, 0f, -5f));
		GameObject body = Make("case");
		Add<Rigidbody>(body);
		Disassemble left = Part("left", body, Vector3.up, 0.5f, new Vector3(-1f, 0f, 0f));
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

		Press(ScreenOf(left.transform.position));
		Assert.Equal(Color.green, left.renderer.material.color);
		Assert.Equal(Color.green, glowMaterial.color);
		Release();
		Frames(10);
		Assert.InRange(left.renderer.material.color.g, 0.25f, 0.9f);

		Press(ScreenOf(right.transform.position));
		Assert.Equal(Color.red, right.renderer.material.color);
		Assert.Equal(Color.white, left.renderer.material.color);
		Assert.Equal(Color.white, glowMaterial.color);
		Release();

		Click(button.transform.position);
		Assert.True(buttonSwitch.isOn);
		Assert.Equal(Color.white, right.renderer.material.color);
	}

	[Fact]
	public void A2_PressAndMoveDragsThePartOff() {
		MainCamera(new Vector3(0f, 0f, -5f));
		GameObject body = Make("case");
		Add<Rigidbody>(body);
		Disassemble lid = Part("lid", body, Vector3.up, 0.5f);
		Frames();

		Vector3 press = ScreenOf(lid.transform.position);
		Press(press);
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
		Add<BoxCollider>(car).size = new Vector3(2f, 2f, 2f);
		Add<CameraMover>(car).mouseOrbit = orbit;
		Frames();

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
		GameObject body = Make("case");
		Add<Rigidbody>(body);
		Disassemble lid = Part("lid", body, Vector3.up, 0.5f);
		Listener listener = Add<Listener>(Make("listener"));
		lid.listeners = new GameObject[] { listener.gameObject };
		Frames();
		lid.GetComponent<TouchAnim>().OnSelected();

		Vector3 touch = new Vector3(0f, 0f, -1f);
		Assert.True(lid.StartDrag(touch));
		lid.DoDrag(touch);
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
		GameObject body = Make("case");
		Add<Rigidbody>(body);
		Disassemble screw = Part("screw", body, Vector3.up, 0.1f);
		Disassemble lid = Part("lid", body, Vector3.up, 0.5f);
		lid.prerequisites = new GameObject[] { screw.gameObject };
		Frames();
		lid.GetComponent<TouchAnim>().OnSelected();

		Assert.False(lid.StartDrag(new Vector3(0f, 0f, -1f)));
		lid.DoDrag(new Vector3(0f, 0f, -1f));
		lid.DoDrag(Vector3.up);

		Assert.Equal(DisassembleState.Assembled, lid.disassembleState);
		Assert.Same(body.transform, lid.transform.parent);
	}
}
