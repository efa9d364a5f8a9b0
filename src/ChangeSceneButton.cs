/*
 * Saves the current level if asked, then loads the named scene and shows a follow-up once the load
 * is done. A click starts the SaveThenLoad coroutine, and the saving flag stops a second click
 * from starting another run. The coroutine waits two frames and keeps the button's object alive
 * across the load. It switches scene state and music to the menu and loads the scene
 * asynchronously. One frame later it either prompts the store or plays the menu-return dialogue,
 * then destroys itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class ChangeSceneButton : MonoBehaviour, IPointerClickHandler 
{
		bool saving;
		public bool promptStoreAfterLoad;

		public string sceneName;

		public void OnPointerClick(PointerEventData eventData)
		{
				LoadLevel( true );
		}

		public void SetStorePrompt(bool prompt)
		{
			promptStoreAfterLoad = prompt;
		}

		public void LoadLevel(bool useSave)
		{
			if( !saving ) {
					StartCoroutine( SaveThenLoad( useSave ));
			}
		}

		IEnumerator SaveThenLoad(bool useSave)
		{
				saving = true;

				if( LevelDataManager.instance != null && useSave ) {
						LevelDataManager.instance.SaveCurrentLevel();
				}

				yield return null;
				yield return null;

				// DontDestroyOnLoad only works on root objects, so the button is unparented first;
				// otherwise it would be destroyed mid-coroutine by the load.
				transform.parent = null;
				DontDestroyOnLoad (gameObject);

				CurrentSceneState.Instance.LoadMainMenu();
				MusicManager.Instance.TransitionToMenu();

				AsyncOperation levelLoad = Application.LoadLevelAsync (sceneName);
				yield return levelLoad;


				if(promptStoreAfterLoad)
				{
						yield return null;
						Debug.Log("Now open the store");
						StoreManager.Instance.PromptStoreOpen();
				}
				else
				{
						yield return null;
						DialogueManager.instance.PlayDialogue(DialogueManager.Type.MainMenuReturn, DialogueManager.SubType.None);
				}

				Destroy( gameObject);
		}
}
