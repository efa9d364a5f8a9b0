/*
 * Selection UI for a process building. Selecting an object whose build is not finished previews
 * that build's block prefabs and colours each preview by its grid choice. Deselecting cancels the
 * active build. The remaining methods toggle the next-decoration button and its pulse, and finish
 * the current build stage. The close button is only ever shown once the tutorial is finished.
 */
using UnityEngine;

public class ProcessBuildingUI : SelectionUIController {
	public GameObject nextDecorationButton;
	public GameObject closeButton;

	void OnEnable () {
		// HandleSelect and SetCloseButtonOn read TutorialManager.instance without this check, so
		// they expect it to exist.
		if (TutorialManager.instance != null) {
			closeButton.SetActive(TutorialManager.instance.Finished);
		}
	}

	protected override void HandleSelect (GameObject selection)
	{
		if (selection != null && !selection.GetComponentInChildren<ProcessBuildStages>().finishedBuild) {
			int[] gridChoices = BuildBlockData.GetChoices(selection.GetComponentInChildren<ProcessBuildStages>().buildBlocks);
			BuildBlockData[] data = selection.GetComponentInChildren<ProcessBuildStages>().buildBlocks;
			PreviewManager.instance.DisplayGridObjectPreview(BuildBlockData.GetPrefabs(data), false);
			// Preview objects are indexed in the same order as gridChoices, so previewObjects
			// needs at least as many entries as there are choices.
			for (int i = 0; i < gridChoices.Length; i++) {
				PreviewManager.instance.previewObjects[i].GetComponentInChildren<BuildBlockGridObject>().SetColor(gridChoices[i]);
			}
		}
		// This runs for null and finished selections too, so every select refreshes the close
		// button.
		closeButton.SetActive(TutorialManager.instance.Finished);
		nextDecorationButton.SetActive(false);
	}

	protected override bool CanSelect (GameObject selection)
	{
		return true;
	}

	public void SetCloseButtonOn(bool newState){
		// The close button appears only when it is requested and the tutorial is finished.
		closeButton.SetActive(newState && TutorialManager.instance.Finished);
	}

	public override bool UseCustomBackoutButton ()
	{
		// A custom backout is used only while an unfinished build is selected.
		return Selection != null && !Selection.GetComponentInChildren<ProcessBuildStages>().finishedBuild;
	}

	public void FinishDecoration() {
		nextDecorationButton.SetActive(false);
		// Decoration stages end through their own FinishDecoration; any other stage uses the
		// generic Finish.
		if (ProcessBuildStages.activeProcessBuild.currentBuildStage is ProcessDecorationBuildStage) {
			((ProcessDecorationBuildStage)ProcessBuildStages.activeProcessBuild.currentBuildStage).FinishDecoration();
		} else {
			ProcessBuildStages.activeProcessBuild.currentBuildStage.Finish();
		}
	}

	public void FinishCharacterPlace() {
		nextDecorationButton.SetActive(false);
	}

	public void FinishDecorationPlace() {
		nextDecorationButton.SetActive(false);
	}

	public void ShowDecorationButton(bool newState) {
		nextDecorationButton.SetActive(newState);
		// Showing or hiding the button always stops its pulse, and StartNextButtonPulse is what
		// restarts it.
		nextDecorationButton.GetComponent<Pulse>().StopPulse();
	}

	public void StartNextButtonPulse() {
		nextDecorationButton.GetComponent<Pulse>().StartPulse();
	}

	protected override void HandleDeselect (GameObject selection)
	{
		// The build is cancelled only when one is active.
		if (ProcessBuildStages.activeProcessBuild != null) {
			ProcessManager.instance.CancelCurrentBuild();
		}	
	}

	protected override bool UsesWorldPosition ()
	{
		return false;
	}

}
