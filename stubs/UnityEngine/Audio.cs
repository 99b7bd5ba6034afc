// Plain stand-in for the Unity engine: audio clips, sources and the listener. No sound is made;
// a source plays until its clip's length has passed, unless it loops.
namespace UnityEngine {
	public enum AudioRolloffMode {
		Logarithmic, Linear, Custom
	}

	public class AudioClip : Object {
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.length = (float)lengthSamples / frequency;
			return clip;
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float pitch { get; set; } = 1f;
		public AudioRolloffMode rolloffMode;
		public int priority { get; set; } = 128;
		float vol = 1f;
		bool playing;
		float startTime;

		public float volume {
			get { return vol; }
			set { vol = Mathf.Clamp01(value); }
		}

		public bool isPlaying {
			get { return playing && clip && (loop || Time.time - startTime < clip.length); }
		}

		public void Play() {
			playing = true;
			startTime = Time.time;
		}

		public void Pause() {
			playing = false;
		}

		public void Stop() {
			playing = false;
		}

		public void PlayOneShot(AudioClip clip) {
		}
	}

	public class AudioListener : Behaviour {
	}
}
