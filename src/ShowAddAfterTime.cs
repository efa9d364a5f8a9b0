/*
 * Waits ten seconds after start, then only writes a log line.
 */
using UnityEngine;
using System.Collections;

public class ShowAddAfterTime : MonoBehaviour {

	IEnumerator Start () {
        yield return new WaitForSeconds(10);
        Debug.Log("Show ad now");

    }

    void Update () {
	
	}
}
