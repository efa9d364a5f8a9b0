/*
 * Trigger switches its object on, and Awake does nothing.
 */
using UnityEngine;

public class ProcessFinish : MonoBehaviour
{
	void Awake ()
    {
        
    }

    public void Trigger()
    {
        gameObject.SetActive(true);
    }
}
