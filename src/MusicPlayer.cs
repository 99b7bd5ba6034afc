/*
 * Survives scene loads and switches music on or off, enabling the object's audio listener while
 * playing and disabling it while paused.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour {
	private AudioListener audioListener;

	// Use this for initialization
	protected void Start () {
		audioListener = GetComponent<AudioListener>();
		DontDestroyOnLoad(this);
	}
	
	public void Play() {
		audioListener.enabled = true;
		audio.playOnAwake = true;
		audio.Play();
	}
	
	public void Pause() {
		audioListener.enabled = false;
		audio.playOnAwake = false;
		audio.Pause();
	}
}
