// Stand-in for Unity's scripts and frames: MonoBehaviour, GameObject, coroutines with WaitForSeconds, Time, and
// the host's own entry, PlayerLoop.Run, which calls Start on new scripts and steps coroutines until none is left.
namespace UnityEngine
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Reflection;
	using System.Threading;

	public class MonoBehaviour
	{
		public void StartCoroutine(IEnumerator routine)
		{
			if(routine.MoveNext())
			{
				PlayerLoop.running.Add(routine);
			}
		}
	}

	public class GameObject
	{
		public string name;

		public GameObject(string name)
		{
			this.name = name;
		}

		public T AddComponent<T>() where T : MonoBehaviour, new()
		{
			// Unity attaches the component and calls Awake at once; this stub only constructs it
			// and queues it for Start.
			var component = new T();
			PlayerLoop.starting.Add(component);
			return component;
		}
	}

	public class WaitForSeconds
	{
		public readonly float until;

		public WaitForSeconds(float seconds)
		{
			// Unity's WaitForSeconds counts scaled game time; this stub counts real time.
			this.until = Time.realtimeSinceStartup + seconds;
		}
	}

	public static class Time
	{
		private static readonly Stopwatch watch = Stopwatch.StartNew();

		public static float realtimeSinceStartup { get { return (float)watch.Elapsed.TotalSeconds; } }
	}

	public static class PlayerLoop
	{
		internal static List<MonoBehaviour> starting = new List<MonoBehaviour>();
		internal static List<IEnumerator> running = new List<IEnumerator>();

		public static void Run()
		{
			while(starting.Count > 0 || running.Count > 0)
			{
				var scripts = starting;
				starting = new List<MonoBehaviour>();
				foreach(var script in scripts)
				{
					var start = script.GetType().GetMethod("Start", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					start?.Invoke(script, null);
				}

				var routines = running;
				running = new List<IEnumerator>();
				foreach(var routine in routines)
				{
					var wait = routine.Current as WaitForSeconds;
					if((wait != null && wait.until > Time.realtimeSinceStartup) || routine.MoveNext())
					{
						running.Add(routine);
					}
				}
				Thread.Sleep(10);
			}
		}
	}
}
