/*
 * On first Instance read, makes a GameObject named after T with a T component, then returns that
 * component.
 */
namespace Client.Framework.Core
{
	using UnityEngine;

	public class SceneSingleton<T> : MonoBehaviour where T : MonoBehaviour, new()
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if(instance == null)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return instance;
			}
		}
	}
}
