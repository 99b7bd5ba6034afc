// The host's part: builds a main camera and a case with one lid in code, then plays frames with
// the mouse: press on the lid, move up, release. It prints the lid at each step.
using System;
using UnityEngine;

public static class Program {
	static Disassemble lid;

	static void Step(string what) {
		PlayerLoop.RunFrame(0.02f);
		Console.WriteLine("{0,-14} state {1,-12} position {2}  colour {3}  parent {4}", what, lid.disassembleState,
			lid.transform.position, lid.renderer.material.color, lid.transform.parent ? lid.transform.parent.name : "none");
	}

	public static void Main() {
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 0f, -5f);
		cam.AddComponent<Camera>();
		cam.AddComponent<MouseOrbit>();

		GameObject body = new GameObject("Case");
		body.AddComponent<Rigidbody>();
		lid = new GameObject("Lid").AddComponent<Disassemble>();
		lid.transform.parent = body.transform;
		lid.constrainDirection = Vector3.up;
		lid.constrainDistance = 0.5f;
		lid.gameObject.AddComponent<PrepRigidbody>();
		lid.gameObject.AddComponent<TouchAnim>();
		lid.gameObject.AddComponent<BoxCollider>();
		lid.gameObject.AddComponent<Renderer>().material = new Material();
		lid.renderer.material.color = Color.white;
		Step("start");

		Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0f);
		Input.SetMouseButton(0, true);
		Step("press");
		for (int i = 0; i < 4; i++) {
			Input.mousePosition += new Vector3(0f, 25f, 0f);
			Step("move up");
		}
		Input.SetMouseButton(0, false);
		Step("release");
	}
}
