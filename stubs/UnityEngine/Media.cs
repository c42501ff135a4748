// Stand-in for UnityEngine's Animator, audio, sprites, fonts and SpriteRenderer: state only, nothing drawn or heard (headless engine, not Unity's code).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object { }

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	// length is settable (seconds; placeholders have 1).
	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		double started = double.NaN;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool loop { get; set; }
		public AudioClip lastOneShot { get; private set; } // the last clip PlayOneShot played
		public bool isPlaying { get { return isActiveAndEnabled && clip != null && !double.IsNaN(started) && (loop || Time.now - started < clip.length); } }
		public void Play() { if (isActiveAndEnabled) started = Time.now; }
		public void Stop() { started = double.NaN; }
		// Does nothing while the source is disabled, as in Unity.
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { if (isActiveAndEnabled) lastOneShot = clip; }
	}

	// Play records the state; every state lasts a placeholder 1 s.
	public class Animator : Behaviour
	{
		string state = "";
		double since;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public float speed { get; set; } = 1f;
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { state = stateName; since = Time.now; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(state, (float)(Time.now - since)); }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
	}

	public struct AnimatorStateInfo
	{
		readonly string state;
		public float length { get { return 1f; } }
		public float normalizedTime { get; }
		internal AnimatorStateInfo(string state, float elapsed) { this.state = state; normalizedTime = elapsed / 1f; }
		public bool IsName(string name) { return name == state || name == "Base Layer." + state; }
	}

	public class Renderer : Behaviour
	{
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
	}
}
