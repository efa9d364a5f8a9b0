/*
 * Destroys its own GameObject at start unless running in the iPhone player.
 */
using UnityEngine;

public class ShowMovieOnClick : MonoBehaviour {

	private void Start()
    {
        if(Application.platform != RuntimePlatform.IPhonePlayer)
        {
            Destroy(gameObject);
        }
    }
		
	private void OnClick(){
	}
}
