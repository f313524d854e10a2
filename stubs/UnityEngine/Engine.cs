// Stands in for the Unity engine's own loop: the scene, the frame, coroutines and trigger contacts.
// Unity itself can't run here; the host (the example) builds the scene and calls PlayFrame.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class WaitForSeconds
	{
		internal float fSeconds;

		public WaitForSeconds(float fSeconds) { this.fSeconds = fSeconds; }
	}

	public static class Engine
	{
		internal static List<GameObject> mySceneObjects = new List<GameObject>();
		private static List<Routine> myRoutines = new List<Routine>();
		private static HashSet<(Collider2D, Collider2D)> myOverlaps = new HashSet<(Collider2D, Collider2D)>();
		private static Dictionary<(System.Type, string), MethodInfo> myMessages = new Dictionary<(System.Type, string), MethodInfo>();

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public int iStartFrame;
			public float fWaitRemaining;
		}

		/// <summary>
		/// Empties the scene, the prefabs, the input and the clock, as loading a new scene would.
		/// </summary>
		public static void Clear()
		{
			mySceneObjects.Clear();
			myRoutines.Clear();
			myOverlaps.Clear();
			Resources.myPrefabs.Clear();
			Input.Release();
			Time.frameCount = 0;
		}

		/// <summary>
		/// Calls the named method of a script (Awake, Start, Update, OnTriggerEnter2D), if it has one.
		/// </summary>
		internal static void SendMessage(MonoBehaviour behaviour, string message, params object[] args)
		{
			System.Type type = behaviour.GetType();
			if (!myMessages.TryGetValue((type, message), out MethodInfo method))
			{
				method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				myMessages[(type, message)] = method;
			}
			if (method != null)
				method.Invoke(behaviour, args);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
		{
			Routine routine = new Routine { owner = owner, steps = steps, iStartFrame = Time.frameCount };
			if (Step(routine))
				myRoutines.Add(routine);
		}

		static bool Step(Routine routine)
		{
			if (!routine.steps.MoveNext())
				return false;
			WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
			routine.fWaitRemaining = wait == null ? 0 : wait.fSeconds;
			return true;
		}

		/// <summary>
		/// Plays one frame of fDeltaTime seconds: Start where due, Update, coroutines, trigger
		/// contacts, then removal of destroyed objects. Keys pressed for this frame are released.
		/// </summary>
		public static void PlayFrame(float fDeltaTime)
		{
			Time.deltaTime = fDeltaTime;
			MonoBehaviour[] myBehaviours = Object.FindObjectsOfType<MonoBehaviour>();
			foreach (MonoBehaviour behaviour in myBehaviours)
			{
				if (!behaviour.bStarted && !behaviour.gameObject.bDestroyed)
				{
					behaviour.bStarted = true;
					SendMessage(behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in myBehaviours)
			{
				if (!behaviour.gameObject.bDestroyed)
					SendMessage(behaviour, "Update");
			}

			foreach (Routine routine in myRoutines.ToArray())
			{
				if (routine.iStartFrame == Time.frameCount)
					continue;
				routine.fWaitRemaining -= fDeltaTime;
				if (routine.owner.gameObject.bDestroyed || (routine.fWaitRemaining <= 1e-4f && !Step(routine)))
					myRoutines.Remove(routine);
			}

			UpdateContacts();

			foreach (GameObject go in mySceneObjects)
			{
				if (go.bDestroyed && go.transform.parent != null && !go.transform.parent.gameObject.bDestroyed)
					go.transform.Attach(null);
			}
			mySceneObjects.RemoveAll(go => go.bDestroyed);
			Input.Release();
			Time.frameCount++;
		}

		/// <summary>
		/// Each pair of circle colliders on different roots that begins to overlap this frame gets
		/// OnTriggerEnter2D on every script of each side. Only x and y count; the radius is scaled
		/// by the largest world scale.
		/// </summary>
		static void UpdateContacts()
		{
			CircleCollider2D[] myColliders = Object.FindObjectsOfType<CircleCollider2D>();

			HashSet<(Collider2D, Collider2D)> myNowOverlapping = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < myColliders.Length; ++i)
			{
				for (int j = i + 1; j < myColliders.Length; ++j)
				{
					CircleCollider2D a = myColliders[i];
					CircleCollider2D b = myColliders[j];
					if (a.gameObject.bDestroyed || b.gameObject.bDestroyed || a.transform.root == b.transform.root)
						continue;
					Vector2 vBetween = (Vector2)a.transform.position - (Vector2)b.transform.position;
					if (vBetween.magnitude >= a.WorldRadius() + b.WorldRadius())
						continue;
					myNowOverlapping.Add((a, b));
					if (myOverlaps.Contains((a, b)))
						continue;
					foreach (MonoBehaviour behaviour in a.gameObject.GetComponents<MonoBehaviour>())
						SendMessage(behaviour, "OnTriggerEnter2D", b);
					foreach (MonoBehaviour behaviour in b.gameObject.GetComponents<MonoBehaviour>())
						SendMessage(behaviour, "OnTriggerEnter2D", a);
				}
			}
			myOverlaps = myNowOverlapping;
		}
	}
}
