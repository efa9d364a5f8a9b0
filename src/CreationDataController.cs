/*
 * Opens the creation panel, with repeat opens suppressed within half a second. It fills the panel
 * with previews: the full available list once the tutorial is finished, otherwise the tutorial's
 * preview list with the second flag set to false.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class CreationDataController : MonoBehaviour
{
    //current creation menu mode
    private CreationConfig.Type currentType;

    private const float SUPPRESS_TIME = 0.5f;
    float lastTimeOpened;

    public Image displayedType;

    public void SetType() {
        if (TutorialManager.instance.Finished)
            PreviewManager.instance.DisplayGridObjectPreview(CreationConfig.instance.GetAvailable(), true);
        else
            PreviewManager.instance.DisplayGridObjectPreview(TutorialManager.instance.previewObjectsForTutorial, false);
    }

    public void TurnOn()
    {
        // If the panel opened at 10.0s, a call at 10.3s is ignored and a call at 10.6s opens it
        // again.
        if( (Time.time - lastTimeOpened) > SUPPRESS_TIME) 
        {
            lastTimeOpened = Time.time;
            Debug.Log("turning creation panel on");
            SelectionManager.instance.SetCreationPanelOn(true);
            SetType();

            TutorialManager.instance.OpenedBuildMenu();
        }
    }

}
