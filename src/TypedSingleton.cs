using UnityEngine;

public class TypedSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance; // The singleton instance that lives within this class.

    // Create an accessor where you type in the class you want the singleton to manage e.g. Singleton<Class>.Instance
    public static T Instance
    {
        get {
			// The scene search runs only while no instance is cached. If none is found, null is
			// returned and the search repeats on the next access.
			if (TypedSingleton<T>.instance==null) {
                TypedSingleton<T>.instance=(T) FindObjectOfType(typeof(T));
            if ( TypedSingleton<T>.instance ==null) {
					Debug.Log("An instance of " + typeof(T) + " is needed in the scene, but there is none.");
				}
			}
			return TypedSingleton<T>.instance;
		}
    }
}
