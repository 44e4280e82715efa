/*
 * Two lazy singletons. The MonoBehaviour form looks for an existing T in the scene, otherwise adds
 * T to a GameObject named "Singleton", creating that object first if it is absent. The plain form
 * constructs T with new() on first access.
 */
using UnityEngine;

/// <summary>
/// モノビヘイビア継承シングルトン
/// </summary>
/// <typeparam name="T"></typeparam>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (null == instance)
			{
				// シーン上から探す
				instance = (T)FindObjectOfType(typeof(T));

				if (null == instance)
				{
					// 生成してアタッチ
					var singletonObj = GameObject.Find("Singleton");
					// Several singleton types can share this one "Singleton" object, each adding
					// its own component to it.
					if (null == singletonObj)
					{
						singletonObj = new GameObject();
						singletonObj.name = "Singleton";
						}

					instance = (T)singletonObj.AddComponent(typeof(T));
				}
			}

			return instance;
		}
	}
}

/// <summary>
/// 通常シングルトン
/// </summary>
/// <typeparam name="T"></typeparam>
public class Singleton<T>
	where T : new()
{
	protected static T mInstance;

	public Singleton(){
		Debug.Log("Create Singleton instance.");
	}
	
	// プロパティ
	public static T Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new T();
			}
			return mInstance;
		}
	}
}
