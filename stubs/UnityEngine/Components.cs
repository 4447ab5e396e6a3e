// Stand-in for the Unity engine's built-in components: Renderer, Collider, Rigidbody and audio.
// Nothing is drawn or heard, and the only physics is a body moving at its velocity.
namespace UnityEngine
{
	public class Renderer : Component
	{
		/// <summary>
		/// A unit box at the renderer's position.
		/// </summary>
		public Bounds bounds
		{
			get { return new Bounds(this.transform.position, Vector3.one); }
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public float mass = 1;
		public Vector3 velocity;

		/// <summary>
		/// Applied at once, as an impulse.
		/// </summary>
		public void AddForce(Vector3 force)
		{
			this.velocity += force * (1 / this.mass);
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying;
		public bool isPaused;

		public void Play()
		{
			this.isPlaying = true;
			this.isPaused = false;
		}

		public void Pause()
		{
			this.isPaused = this.isPlaying;
			this.isPlaying = false;
		}

		public void UnPause()
		{
			this.isPlaying = this.isPaused;
			this.isPaused = false;
		}
	}
}
