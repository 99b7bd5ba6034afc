using UnityEngine;
using Xunit;

public class TakingApartTests : Scene {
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
