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

	// A part with a Disassemble, its prepared rigidbody and TouchAnim.
	protected static Disassemble Part(string name, GameObject parent, Vector3 constrainDirection, float constrainDistance) {
		GameObject go = Make(name, parent, parent ? parent.transform.position : Vector3.zero);
		Disassemble dis = go.AddComponent<Disassemble>();
		dis.constrainDirection = constrainDirection;
		dis.constrainDistance = constrainDistance;
		go.AddComponent<PrepRigidbody>();
		go.AddComponent<TouchAnim>().highlightOnSelect = false;
		return dis;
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
}
