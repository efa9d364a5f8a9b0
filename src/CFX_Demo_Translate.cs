/*
 * Randomly orients the object once, then moves it along its local axis at speed units per second.
 */
using UnityEngine;

public class CFX_Demo_Translate : MonoBehaviour {
    public bool gravity;
    Vector3 randomAngles;
    public float speed = 30f;
    public Vector3 rotation = Vector3.forward;
    public Vector3 axis = Vector3.forward;

	// Use this for initialization
	void Start () {
		randomAngles = new Vector3(Random.Range(0f,360f),Random.Range(0f,360f),Random.Range(0f,360f));
        // Scale multiplies component by component, so rotation acts as a per-axis mask: the
        // default forward keeps only a random Z angle between 0 and 360.
        randomAngles.Scale(rotation);
        transform.localEulerAngles = randomAngles;
    }
	
	// Update is called once per frame
	void Update () {
        transform.Translate(axis * speed * Time.deltaTime, Space.Self);
	}
}
