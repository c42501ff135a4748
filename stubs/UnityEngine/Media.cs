// Stand-in for UnityEngine's Animator, audio, sprites, fonts and SpriteRenderer: state only, nothing drawn or heard (headless engine, not Unity's code).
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
		public AudioClip lastOneShot { get; private set; } // the last clip PlayOneShot played
		public void Stop() { }
		// Does nothing while the source is disabled, as in Unity.
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { if (isActiveAndEnabled) lastOneShot = clip; }
	}

	// Play records the state; every state lasts a placeholder 1 s.
	public class Animator : Behaviour
	{
		string state = "";
		public void Play(string stateName) { state = stateName; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(state); }
		public void SetFloat(string name, float value) { }
	}

	public struct AnimatorStateInfo
	{
		readonly string state;
		public float length { get { return 1f; } }
		internal AnimatorStateInfo(string state) { this.state = state; }
		public bool IsName(string name) { return name == state; }
	}

	public class SpriteRenderer : Behaviour
	{
		public string sortingLayerName { get; set; } = "Default";
	}
}
