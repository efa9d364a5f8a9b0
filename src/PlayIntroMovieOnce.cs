/*
 * Sets a PlayerPrefs flag to 1 the first time this component starts.
 */
using UnityEngine;

public class PlayIntroMovieOnce : MonoBehaviour {
	private string movieKey = "introMoviePlayed";
	
	void Start () {
		int hasPlayed = PlayerPrefs.GetInt(movieKey, 0);
		if (hasPlayed == 0) {
			PlayerPrefs.SetInt(movieKey, 1);
		}
	}
}
