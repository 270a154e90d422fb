/*
 * A generic lazy singleton base for MonoBehaviours: Instance returns the cached component, else
 * one found in the scene, else a new GameObject named after the type with the component added.
 * Once any such object is destroyed or the application quits, Instance returns null from then on.
 */
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T _instance;


	private static bool applicationIsQuitting = false;
	
	protected SA_Singleton () {}

	[System.Obsolete("instance is deprectaed, plase use Instance instaed")]
	public static T instance {
		get {
			return Instance;
			
		}
	}

	public static T Instance {
		get {
			if (applicationIsQuitting) 
				return null;

			
			if(_instance == null) {
				_instance = FindObjectOfType(typeof(T)) as T;
				if (_instance == null ) {
					_instance = new GameObject().AddComponent<T>();
					_instance.gameObject.name = _instance.GetType().Name;  
				}
			}
			return _instance;
		}
	}
	
	
	public static bool HasInstance  {
		get {
			return !IsDestroyed;
		}
	}

	
	public static bool IsDestroyed  {
		get {
			return _instance == null;
		}
	}
	
	protected virtual void OnDestroy () {
		_instance = null;
		applicationIsQuitting = true;
	}


	protected virtual void OnApplicationQuit() {
	    _instance = null;
		applicationIsQuitting = true;
	}




}
