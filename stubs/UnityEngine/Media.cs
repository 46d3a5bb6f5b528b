// Stand-in for the Unity engine's sprites, textures, audio clips and AudioSource, and the vector
// types the scripts use. Nothing is drawn or heard: a blank clip lasts one second.
namespace UnityEngine
{
	public class Texture2D : Object
	{
		public int width = 1;
		public int height = 1;
	}

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { name = texture.name };
		}
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		float playingUntil = -1f;

		/// <summary>The last clip played by PlayOneShot, for the player's screen.</summary>
		public AudioClip oneShot;

		public bool isPlaying
		{
			get { return Time.time < playingUntil; }
		}

		public void Play()
		{
			playingUntil = clip == null ? -1f : loop ? float.MaxValue : Time.time + clip.length;
		}

		public void Stop()
		{
			playingUntil = -1f;
		}

		public void PlayOneShot(AudioClip shot)
		{
			oneShot = shot;
			playingUntil = System.Math.Max(playingUntil, Time.time + shot.length);
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}
}
