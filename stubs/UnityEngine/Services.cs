// Stands in for Unity's services (Time, Random, Input, Camera, audio, Resources, Debug, colliders and
// inspector attributes): only the members that the game's scripts and the example call. Unity itself
// can't run here; the host sets the input and registers the prefabs.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime;
		public static int frameCount;
	}

	public static class Random
	{
		private static System.Random myGenerator = new System.Random(0);

		public static void InitState(int iSeed) { myGenerator = new System.Random(iSeed); }

		public static float value { get { return (float)myGenerator.NextDouble(); } }

		/// <summary>
		/// From iMin up to but not including iMax.
		/// </summary>
		public static int Range(int iMin, int iMax) { return iMax > iMin ? myGenerator.Next(iMin, iMax) : iMin; }

		public static float Range(float fMin, float fMax) { return fMin + (fMax - fMin) * value; }

		public static Vector3 onUnitSphere
		{
			get
			{
				Vector3 v;
				do
				{
					v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				} while (v.sqrMagnitude > 1 || v.sqrMagnitude < 1e-4f);
				return v.normalized;
			}
		}
	}

	public enum KeyCode { C, Keypad5, Keypad6, Keypad8, Keypad9, KeypadPlus, KeypadMinus }

	/// <summary>
	/// The host holds the axes and presses the keys; a key counts as down for one frame.
	/// </summary>
	public static class Input
	{
		private static Dictionary<string, float> myAxes = new Dictionary<string, float>();
		private static HashSet<KeyCode> myKeysDown = new HashSet<KeyCode>();

		public static float GetAxis(string axisName) { return myAxes.TryGetValue(axisName, out float f) ? f : 0; }

		public static bool GetKeyDown(KeyCode key) { return myKeysDown.Contains(key); }

		public static void SetAxis(string axisName, float fValue) { myAxes[axisName] = fValue; }

		public static void PressKey(KeyCode key) { myKeysDown.Add(key); }

		public static void ReleaseAxes() { myAxes.Clear(); }

		internal static void Release() { myKeysDown.Clear(); }
	}

	public class Camera : Component
	{
		public float orthographicSize = 5;

		public static Camera main { get { Camera[] myCameras = FindObjectsOfType<Camera>(); return myCameras.Length > 0 ? myCameras[0] : null; } }
	}

	public class AudioClip : Object
	{
	}

	/// <summary>
	/// The speaker: a clip played is written to standard output.
	/// </summary>
	public class AudioSource : Component
	{
		public void PlayOneShot(AudioClip clip) { System.Console.WriteLine("[sound] " + clip.name); }
	}

	public static class Resources
	{
		internal static Dictionary<string, GameObject> myPrefabs = new Dictionary<string, GameObject>();

		/// <summary>
		/// Host side: the object leaves the scene and becomes a prefab under the path. Components
		/// added to it or its children afterwards are not woken.
		/// </summary>
		public static void Register(string path, GameObject prefab)
		{
			prefab.bIsPrefabRoot = true;
			myPrefabs[path] = prefab;
		}

		public static Object Load(string path) { return myPrefabs.TryGetValue(path, out GameObject prefab) ? prefab : null; }
	}

	/// <summary>
	/// The console: standard error.
	/// </summary>
	public static class Debug
	{
		public static void Log(object message) { System.Console.Error.WriteLine(message); }
	}

	public class Collider2D : Component
	{
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal float WorldRadius()
		{
			Vector3 vScale = transform.lossyScale;
			return radius * Mathf.Max(Mathf.Abs(vScale.x), Mathf.Max(Mathf.Abs(vScale.y), Mathf.Abs(vScale.z)));
		}
	}

	public class HeaderAttribute : System.Attribute
	{
		public HeaderAttribute(string header) { }
	}

	public class SpaceAttribute : System.Attribute
	{
		public SpaceAttribute(float fHeight) { }
	}
}
