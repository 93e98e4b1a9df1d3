// Stand-in for the Unity engine's services and components: Time, Input, Screen, Camera, renderers and
// sprites (blank placeholders with a name and a size), 2D bodies and colliders, Animator, audio (prints
// "audio: NAME"), Resources, Application, Debug, UI Text and Image, and SceneManager.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Every frame lasts exactly 0.02 seconds here, and fixedDeltaTime cannot be changed; in
		/// Unity deltaTime varies from frame to frame.
		/// </summary>
		public static float deltaTime { get { return 0.02f; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode
	{
		None = 0,
		Space = 32,
		E = 101
	}

	/// <summary>
	/// Typed input: the start sets it, the scripts read it.
	/// </summary>
	public static class Input
	{
		private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		private static readonly Dictionary<KeyCode, int> keyDownFrame = new Dictionary<KeyCode, int>();
		private static readonly HashSet<int> buttons = new HashSet<int>();

		public static Vector3 mousePosition { get; set; }

		internal static void Reset()
		{
			axes.Clear();
			keyDownFrame.Clear();
			buttons.Clear();
			mousePosition = Vector3.zero;
		}

		public static float GetAxis(string axisName)
		{
			// An axis that was never set reads 0 and values are not smoothed, unlike Unity, which
			// throws for an axis not set up in its Input Manager.
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = Mathf.Clamp(value, -1f, 1f);
		}

		public static bool GetMouseButton(int button)
		{
			return buttons.Contains(button);
		}

		public static void SetMouseButton(int button, bool held)
		{
			if (held)
			{
				buttons.Add(button);
			}
			else
			{
				buttons.Remove(button);
			}
		}

		public static bool GetKeyDown(KeyCode key)
		{
			int frame;
			return keyDownFrame.TryGetValue(key, out frame) && frame == Time.frameCount;
		}

		/// <summary>
		/// The key is down in the next frame.
		/// </summary>
		public static void PressKey(KeyCode key)
		{
			keyDownFrame[key] = Time.frameCount + 1;
		}
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine("log: " + message);
		}

		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine("error: " + exception);
		}
	}

	public static class Application
	{
		public static void OpenURL(string url)
		{
			Console.WriteLine("url: " + url);
		}
	}

	public static class Resources
	{
		/// <summary>
		/// The prefab registered under this name, or null.
		/// </summary>
		public static Object Load(string path)
		{
			return Host.Prefab(path);
		}
	}

	public class HideInInspector : Attribute
	{
	}

	/// <summary>
	/// Orthographic, looking along +z from its position over a 1280x720 screen.
	/// </summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				// The camera's enabled flag is not checked, unlike Unity, which returns the first
				// enabled camera tagged MainCamera.
				foreach (GameObject go in Host.objects)
				{
					if (go.activeInHierarchy && go.CompareTag("MainCamera") && go.GetComponent<Camera>() != null)
					{
						return go.GetComponent<Camera>();
					}
				}
				return null;
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			return new Vector3((d.x / (orthographicSize * aspect) + 1f) * 0.5f * Screen.width, (d.y / orthographicSize + 1f) * 0.5f * Screen.height, d.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (position.x / Screen.width * 2f - 1f) * orthographicSize * aspect, c.y + (position.y / Screen.height * 2f - 1f) * orthographicSize, c.z + position.z);
		}
	}

	/// <summary>
	/// Blank art: only a name and a size in world units.
	/// </summary>
	public class Sprite : Object
	{
		public Vector2 size;

		public Sprite(string name, float width, float height)
		{
			this.name = name;
			size = new Vector2(width, height);
		}
	}

	public class Renderer : Component
	{
		private bool isEnabled = true;
		public int sortingOrder;

		public bool enabled
		{
			get { return isEnabled; }
			set { isEnabled = value; }
		}

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;

		public override Bounds bounds
		{
			get { return new Bounds(transform.position, sprite == null ? Vector3.zero : (Vector3)sprite.size); }
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1f;
		private Vector2 force;

		public void AddForce(Vector2 force)
		{
			this.force += force;
		}

		internal void Step(float dt)
		{
			// No gravity, drag or collision response is applied here, unlike a default dynamic
			// body in Unity, which falls under gravity.
			velocity += force * (dt / mass);
			force = Vector2.zero;
			transform.position = transform.position + (Vector3)(velocity * dt);
		}
	}

	/// <summary>
	/// An axis-aligned box of the given size around its object.
	/// </summary>
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 size = new Vector2(1f, 1f);

		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
		public Bounds bounds { get { return new Bounds(transform.position, size); } }
	}

	public class Animator : Behaviour
	{
		[NonSerialized]
		private Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip)
		{
			Console.WriteLine("audio: " + clip.name);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = string.Empty;
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			Host.LoadScene(sceneName);
		}
	}
}
