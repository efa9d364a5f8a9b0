using UnityEngine;

public class MoveOverTime : MonoBehaviour {

    public AnimationCurve yPos;
    public float timeToDestroy;
    float timePassed;
    Vector3 startLoc;
	// Use this for initialization
	void Awake () {
        // The start position is taken once, so each frame overwrites any other movement of this
        // object with start plus curve offset.
        startLoc = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
        timePassed += Time.deltaTime;

        transform.position = startLoc + Vector3.up * yPos.Evaluate(timePassed);

        // If timeToDestroy is 0 or less, the object is destroyed on its first Update.
        if (timePassed >= timeToDestroy)
        {
            Destroy(gameObject);
        }
	}
}
