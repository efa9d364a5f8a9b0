/*
 * On a click, casts a ray from the camera through the mouse position and, if it hits an allowed
 * layer at a point the camera may already reach, moves the main camera there and leaves the world
 * view.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class MapNavigationHandler : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
{
	public LayerMask layersToHit;

	public GameObject worldViewObject;

	public Camera cam;

	public WorldCamera worldCamera;

	public void OnPointerClick(PointerEventData eventData)
	{
		RaycastHit hitInfo;
		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray, out hitInfo, float.PositiveInfinity, layersToHit))
		{
			Vector3 point = hitInfo.point;
			Vector3 constrained = TerrainManager.instance.ConstrainedMoveCamera(point);
			// The point comes back unchanged only if it lies inside a camera region or no regions
			// exist, so clicks outside them, or during a transition, do nothing.
			if (constrained == point && !worldCamera.isTransitioning)
			{
				MainCameraController.instance.SetMove(point, true);
				Debug.Log("setting target to: " + point);
				worldCamera.ReturnToPreviousView();
			}
		}
	}
}
