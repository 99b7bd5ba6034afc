// Test helpers: a fresh engine for every test, frames, objects built as a scene would hold them,
// and a listener that records the messages it gets.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Scene {
	protected Scene() {
		PlayerLoop.Reset();
	}

	protected static void Frames(int count = 1, float deltaTime = 0.02f) {
		for (int i = 0; i < count; i++) {
			PlayerLoop.RunFrame(deltaTime);
		}
	}

	protected static GameObject Make(string name, GameObject parent = null, Vector3 position = new Vector3()) {
		GameObject go = new GameObject(name);
		go.transform.position = position;
		if (parent) {
			go.transform.parent = parent.transform;
		}
		return go;
	}

	protected static T Add<T>(GameObject go) where T : Component {
		return go.AddComponent<T>();
	}

	protected static void Near(Vector3 expected, Vector3 actual) {
		Assert.True((expected - actual).magnitude < 1E-4f, "expected " + expected + " but got " + actual);
	}

	protected static AudioClip Clip(string name, float seconds = 1f) {
		return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
	}

	protected static ParticleEmitter Emitter(string name, GameObject parent) {
		ParticleEmitter emitter = Add<ParticleEmitter>(Make(name, parent));
		emitter.emit = false;
		return emitter;
	}

	// Takes a part all the way off, as a hit or a linked part does.
	protected static void TakeOff(Disassemble part) {
		part.OnDisassemble();
		part.OnDisassemble();
	}

	// A case with a rigidbody, for parts to come off.
	protected static GameObject Case(string name = "case") {
		GameObject body = Make(name);
		Add<Rigidbody>(body);
		return body;
	}

	protected static Listener Listening(out GameObject[] listeners) {
		Listener listener = Add<Listener>(Make("listener"));
		listeners = new GameObject[] { listener.gameObject };
		return listener;
	}

	protected static Listener Listen(Disassemble part) {
		return Listening(out part.listeners);
	}

	// A hit on the collider of this part, as the physics engine reports it.
	protected static Collision Hit(Component part, float speed, Collider other = null) {
		ContactPoint contact = new ContactPoint { thisCollider = part.collider, otherCollider = other };
		return new Collision { relativeVelocity = new Vector3(0f, speed, 0f), collider = other, contacts = new ContactPoint[] { contact } };
	}

	protected static Material Paint(GameObject go, Color color) {
		Material material = new Material();
		material.color = color;
		Add<Renderer>(go).material = material;
		return material;
	}

	// A part as a scene holds it: Disassemble, PrepRigidbody, TouchAnim, a box and a white material.
	protected static Disassemble Part(string name, GameObject parent, Vector3 constrainDirection, float constrainDistance, Vector3 position = new Vector3()) {
		GameObject go = Make(name, parent, position);
		Disassemble dis = Add<Disassemble>(go);
		dis.constrainDirection = constrainDirection;
		dis.constrainDistance = constrainDistance;
		Add<PrepRigidbody>(go);
		Add<TouchAnim>(go);
		Add<BoxCollider>(go);
		Paint(go, Color.white);
		return dis;
	}

	protected static Vector3 OnCircle(float degrees) {
		return new Vector3((float)System.Math.Cos(degrees * Mathf.Deg2Rad), Mathf.Sin(degrees * Mathf.Deg2Rad), 0f);
	}

	protected static void Grab(Disassemble part, Vector3 touch) {
		part.GetComponent<TouchAnim>().OnSelected();
		Assert.True(part.StartDrag(touch));
		part.DoDrag(touch);
	}

	// The player drags a part along its line to these distances, then lets go.
	protected static void Slide(Disassemble part, params float[] distances) {
		Vector3 touch = part.transform.position + new Vector3(0.3f, 0.3f, -1f);
		Vector3 line = part.transform.TransformDirection(part.constrainDirection.normalized);
		Grab(part, touch);
		float start = part.GetDistanceMoved();
		foreach (float distance in distances) {
			part.DoDrag(touch + line * (distance - start));
		}
		part.StopDrag();
	}

	// The player turns a part about its z axis to these angles, then lets go.
	protected static void Turn(Disassemble part, params float[] degrees) {
		Vector3 center = part.transform.position;
		Grab(part, center + OnCircle(part.transform.localEulerAngles.z));
		foreach (float angle in degrees) {
			part.DoDrag(center + OnCircle(angle));
		}
		part.StopDrag();
	}

	// A part that turns up to angle degrees about its z axis.
	protected static Disassemble Knob(string name, GameObject parent, float angle, Vector3 position = new Vector3()) {
		Disassemble knob = Part(name, parent, Vector3.zero, 0f, position);
		knob.rotationDirection = Vector3.forward;
		knob.rotationAngle = angle;
		knob.rotationMandatory = true;
		return knob;
	}

	// The main camera at position, looking along z, with MouseOrbit.
	protected static MouseOrbit MainCamera(Vector3 position) {
		GameObject cam = Make("Main Camera", null, position);
		cam.tag = "MainCamera";
		Add<Camera>(cam);
		return Add<MouseOrbit>(cam);
	}

	// Where the main camera shows a world point on the screen.
	protected static Vector3 ScreenOf(Vector3 world) {
		Vector3 p = Camera.main.transform.InverseTransformPoint(world);
		float tan = Mathf.Tan(Camera.main.fieldOfView * Mathf.Deg2Rad / 2f);
		return new Vector3((0.5f + p.x / p.z / (2f * tan * Screen.width / Screen.height)) * Screen.width, (0.5f + p.y / p.z / (2f * tan)) * Screen.height, 0f);
	}

	// The player presses the left mouse button over a screen point for a frame.
	protected static void Press(Vector3 screen) {
		Input.mousePosition = screen;
		Input.SetMouseButton(0, true);
		Frames();
	}

	protected static void Release() {
		Input.SetMouseButton(0, false);
		Frames();
	}

	// Something the player presses: a box with TouchAnim and a white material.
	protected static GameObject Pressable(string name, Vector3 position, GameObject parent = null) {
		GameObject go = Make(name, parent, position);
		Add<BoxCollider>(go);
		Add<TouchAnim>(go);
		Paint(go, Color.white);
		return go;
	}

	// One finger on the screen at (x, y), moved dx along x over the last 0.02 s.
	protected static Touch Finger(TouchPhase phase, float x, float y, float dx = 0f) {
		return new Touch { phase = phase, position = new Vector2(x, y), deltaPosition = new Vector2(dx, 0f), deltaTime = 0.02f };
	}

	protected static void Click(Vector3 world) {
		Press(ScreenOf(world));
		Release();
	}
}

public class Listener : MonoBehaviour {
	public List<string> names = new List<string>();
	public List<object> values = new List<object>();

	void Got(string name, object value) {
		names.Add(name);
		values.Add(value);
	}

	public List<T> Of<T>(string name) {
		List<T> found = new List<T>();
		for (int i = 0; i < names.Count; i++) {
			if (names[i] == name) {
				found.Add((T)values[i]);
			}
		}
		return found;
	}

	void OnDragStart() { Got("OnDragStart", null); }
	void OnDragStop() { Got("OnDragStop", null); }
	void OnLinkedMovement(float distance) { Got("OnLinkedMovement", distance); }
	void OnLinkedRotation(float angle) { Got("OnLinkedRotation", angle); }
	void OnLinkedDisassemble(DisassembleState state) { Got("OnLinkedDisassemble", state); }
	void OnLinkedTouch(bool on) { Got("OnLinkedTouch", on); }
	void OnBreak(float speed) { Got("OnBreak", speed); }
	void OnElevatorMassCollision(Collision collision) { Got("OnElevatorMassCollision", collision); }
}
