using UnityEngine;
using Xunit;

public class ScreensTests : Scene {
	static string[] Texts(string kind) {
		return GUI.lastFrame.FindAll(d => d.kind == kind).ConvertAll(d => d.text).ToArray();
	}

	[Fact]
	public void E7_NumberKeysLoadSampleScenesAndTheLampShowsItsHelp() {
		Add<LogicGlobal>(Make("logic"));
		Add<LogicLamp>(Make("lamp"));
		Frames();

		Input.SetKey(KeyCode.Alpha2, true);
		Frames();

		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(new[] {
			"Press 1-4 to select different sample scenes",
			"Lamp rope physics test (procedural rope linked to a dynamic object)",
			"Move the mouse while holding down the left button to move the camera",
			"Use the spacebar to shoot balls and aim for the lamp to test the physics" }, Texts("Label"));
		Assert.Equal(40f, GUI.lastFrame[1].rect.y);
	}
}
