/*
 * Turns mouse and touch input into world actions every frame. While the primary button is held and
 * CanTouch allows it, a ray against the grid layer records the world point and grid cell under the
 * pointer. A new touch starts a short wait that decides between one finger and two, and two
 * fingers then drive camera zoom or pan. The scroll wheel zooms once the tutorial is finished, and
 * a hard single press can switch on the fly-by camera. The class also sets highlight states on
 * grid cells for other code and is reached through the static instance.
 */
using UnityEngine;
using System.Collections;

public class TouchManager : MonoBehaviour {
    public static TouchManager instance;
    /// <summary>
    /// Multiplies pinch zoom on Android only.
    /// </summary>
    const float androidZoom = 2;

    public float mouseScrollMod = 1;
    public bool debugIPad = true;

    public ITouchable selected;

    public LayerMask gridLayer;
    public LayerMask decorationLayer;
    public LayerMask buildingLayer;

    public float cameraVelocityDecayRate;
    public float cameraVelocityStartSpeed;
    public float cameraVelocityStartSpeedMobile;
    public float maxVelocity;

    public float decorationDeleteDistance;

    public GameObject flyByCamera;

    Vector3 currentPosition;
    GridLocation currentGridLocation;

    TouchState touchState;

    public bool suppressForceTouch = false;

    void Awake () {
        instance = this;
    }

    void OnDestroy() {
        instance = null;
    }

    public bool IsIPad() {
        float minTabletInches = 5.0f;
        // Screen height in inches; 5 or more counts as a tablet. dpi can be 0 on some devices,
        // which are not counted as tablets.
        bool isTablet = Screen.dpi > 0 && (Screen.height / Screen.dpi) >= minTabletInches;
        return isTablet;
    }

    void Update () {
        if (Input.GetMouseButton(0)) {
            // The force-touch check runs before the CanTouch gate, so the gate does not block it.
            CheckUseForceTouch();
            if (SelectionManager.CanTouch()) {
                RaycastHit hit;
                Ray ray;
                if (MainCameraController.instance.cam.enabled) {
                    // When the main camera is enabled, the mouse position is scaled by
                    // CreateMainCameraRT.screenRes before the ray is built; otherwise raw screen
                    // coordinates are used.
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition*CreateMainCameraRT.screenRes);
                }
                else {
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                }
                if (Physics.Raycast(ray, out hit, Mathf.Infinity, gridLayer)) {
                    currentPosition = hit.point;
                    // A miss leaves the last point and cell in place, and a null cell from
                    // GridManager is ignored by SetCurrentGridLocation.
                    SetCurrentGridLocation(GridManager.instance.GetGridLocationAtWorldPoint(hit.point));
                }
            }
        }
        else {
            // Releasing the button clears suppressForceTouch, so another code path can set it to
            // block force touch only until the next release.
            suppressForceTouch = false;
        }
        // Touch states: the first finger moves NoTouch to Determining through WatchForDoubleTouch,
        // the wait settles SingleTouch or DoubleTouch, and lifting every finger returns to
        // NoTouch. While the state is Determining or DoubleTouch, this method starts nothing new.
        if (Input.touches.Length == 0) {
            touchState = TouchState.NoTouch;
        }
        else if (Input.touches.Length >= 1 && touchState == TouchState.NoTouch) {
            StartCoroutine(WatchForDoubleTouch());
        }
        else if (Input.touches.Length == 1 && touchState == TouchState.SingleTouch) {
            // A single settled finger is checked for force touch every frame.
            CheckUseForceTouch();
        }
        float scrollChange = Input.GetAxis("Mouse ScrollWheel");
        // Scroll zoom is locked until the tutorial is finished.
        if (scrollChange != 0 && TutorialManager.instance.Finished) {
            MainCameraController.instance.Zoom(scrollChange*mouseScrollMod, true);
        }
    }

    IEnumerator WatchForDoubleTouch () {
        touchState = TouchState.Determining;
        yield return new WaitForSeconds(TouchHandler.TIME_TO_WAIT_FOR_MULTI);
        // Fingers are counted once, after the wait; two or more start the multi-touch loop, and
        // exactly one makes later frames run the force-touch check.
        if (Input.touches.Length >= 2) {
            touchState = TouchState.DoubleTouch;
        }
        else if (Input.touches.Length == 1) {
            touchState = TouchState.SingleTouch;
        }
        if (touchState == TouchState.DoubleTouch) {
            StartCoroutine(HandleMultiple());
        }
    }

    public Vector3 GetWorldPosition () {
        return currentPosition;
    }

    public GridLocation GetGridLocation () {
        return currentGridLocation;
    }

    private void SetCurrentGridLocation (GridLocation location) {
        // A null or unchanged cell is ignored, so the stored cell stays on the last valid cell
        // under the pointer until Reset clears it.
        if (location != null && location != currentGridLocation) {
            currentGridLocation = location;
        }
    }

    private void CheckDeleteDecoration () {
        Debug.Log("checking delete decoration");
        Vector3 target = ProcessBuildStages.NextTargetPosition();
        Vector3 camPos = MainCameraController.instance.cam.transform.position;
        Plane beamPlane = PlaneLogic.ConstructPlane(camPos, target);
        Vector3 touchPos = PlaneLogic.DetermineTouchPosition(beamPlane, Input.mousePosition);
        GameObject closest = DecorationAttachPoint.FindClosestAttachPoint(beamPlane, 
            ProcessBuildStages.activeProcessBuild.currentBuildStage.GetDecorationPoints(), Input.mousePosition);
        if (closest != null && Vector3.Distance(closest.transform.position, touchPos) < decorationDeleteDistance) {
            closest.GetComponent<DecorationAttachPoint>().Place(null);
        }
    }

    /// <summary>
    /// The stored world position is kept; only the cell is cleared. Unity also calls a method with
    /// this name when the component is reset in the editor.
    /// </summary>
    public void Reset () {
        currentGridLocation = null;
    }

    public void HandleHighlights (GridLocation[] currentHighlight, bool useCustom = false, GridHighlight.DisplayState custom = GridHighlight.DisplayState.Clear, GridObject hoverer = null) {
        // A null array returns without changing any cell.
        if (currentHighlight == null) {
            return;
        }
        GridLocation[] optionsToSee;
        if (currentHighlight != null) {
            optionsToSee = currentHighlight;
        }
        else {
            optionsToSee = new GridLocation[0];
        }
        GridHighlight.DisplayState primary = GridHighlight.DisplayState.Highlight;
        // Precedence for each cell: the forced custom state, then the occupier's state for the
        // hoverer, then Invalid if the cell is not available, else Highlight.
        foreach (GridLocation location in optionsToSee) {
            if (useCustom) {
                location.GetComponent<GridHighlight>().SetState(custom);
            }
            else if (location.IsOccupied()) {
                location.GetComponent<GridHighlight>().SetState(location.Occupier.GetDisplayState(hoverer));
            }
            else if (!location.IsAvailable()) {
                location.GetComponent<GridHighlight>().SetState(GridHighlight.DisplayState.Invalid);
            }
            else {
                location.GetComponent<GridHighlight>().SetState(primary);
            }
        }
    }

    public Vector3 GetCameraCenterPoint () {
        // Casts a ray through the centre of the screen; if the grid is not hit, it falls back to
        // the last point under the pointer.
        Ray ray = Camera.main.ScreenPointToRay(new Vector2(Camera.main.pixelWidth/2f, Camera.main.pixelHeight/2f));
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, gridLayer)) {
            return hit.point;
        }
        return GetWorldPosition();
    }

    IEnumerator HandleMultiple () {
        Debug.Log("Starting multi touch movement");
        while (Input.touchCount >= 2) {//while user done two fingers
            //Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);
            // Each frame the two touches are classed either as a pinch or as a pan, never both.
            if (CheckZoom(touchZero, touchOne)) {
                HandleZoom(touchZero, touchOne);
            }
            else {
                HandleDragMove(touchZero, touchOne);
            }
            yield return null;
        }
    }

    void HandleZoom (Touch touchZero, Touch touchOne) {
        // Find the position in the previous frame of each touch.
        Vector2 touchZeroPrevPos = TouchPixelHelper.ConvertToScreenPercent(touchZero.position - touchZero.deltaPosition);
        Vector2 touchOnePrevPos = TouchPixelHelper.ConvertToScreenPercent(touchOne.position - touchOne.deltaPosition);

        // Find the magnitude of the vector (the distance) between the touches in each frame.
        float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;

        float currentMagnitude = TouchPixelHelper.ConvertToScreenPercent(touchZero.position - touchOne.position).magnitude;

        // Find the difference in the distances between each frame.
        float difference = prevMagnitude - currentMagnitude;

        // Change the zoom based on the change in distance between the touches.
        if (Application.platform == RuntimePlatform.Android) {
            // Positions are first converted to screen fractions so the gap between fingers does
            // not depend on resolution. Fingers moving apart give a negative difference: a
            // previous gap of 0.2 and a current gap of 0.3 gives -0.1 times the zoom speed.
            Camera.main.GetComponentInParent<MainCameraController>().Zoom(difference * DragCamera.perspectiveZoomSpeed * androidZoom, true);
        }
        else {
            Camera.main.GetComponentInParent<MainCameraController>().Zoom(difference * DragCamera.perspectiveZoomSpeed, true);
        }
    }

    void HandleDragRotate (Touch touchZero, Touch touchOne) {
        if (Mathf.Abs(touchZero.deltaPosition.x) > Mathf.Abs(touchOne.deltaPosition.x)) {
            Camera.main.GetComponentInParent<MainCameraController>().Rotate(TouchPixelHelper.ConvertToScreenPercent(touchZero.deltaPosition).x * DragCamera.rotateSpeed);
        }
        else {
            Camera.main.GetComponentInParent<MainCameraController>().Rotate(TouchPixelHelper.ConvertToScreenPercent(touchOne.deltaPosition).x * DragCamera.rotateSpeed);
        }
    }

    void HandleDragMove (Touch touchZero, Touch touchOne) {
        if (!CanMoveCamera()) {
            return;
        }
        // Pans by the mean of both fingers' movement in screen fractions; deltas of (0.02, 0) and
        // (0.04, 0) give (0.03, 0).
        Vector2 averageMovement = (TouchPixelHelper.ConvertToScreenPercent(touchZero.deltaPosition) + TouchPixelHelper.ConvertToScreenPercent(touchOne.deltaPosition))/2;
        MainCameraController.instance.Move(averageMovement);
    }

    private bool CanMoveCamera () {
        // Panning is blocked while a process build is active or while the triple selection panel
        // is combining; a missing SelectionManager does not block it.
        return ProcessBuildStages.activeProcessBuild == null && (SelectionManager.instance == null || !SelectionManager.instance.tripleSelectionUI.combining);
    }

    bool CheckZoom (Touch touchZero, Touch touchOne) {
        // A negative dot product means the fingers move in roughly opposite directions, which
        // counts as a pinch. A finger at rest gives 0 and counts as a pan.
        return Vector2.Dot(touchZero.deltaPosition, touchOne.deltaPosition) < 0;
    }

    public bool RecievingInput () {
        // True while the primary mouse button is held.
        return Input.GetMouseButton(0);
    }

    private void CheckUseForceTouch () {
        if (suppressForceTouch) {
            return;
        }
        // Force touch is ignored in destruction mode, during a process build and while the triple
        // selection panel is visible; only the first touch is read.
        if (DestructionManager.instance.destructionMode || ProcessBuildStages.activeProcessBuild != null || SelectionManager.instance.tripleSelectionUI.gameObject.activeSelf) {
            return;
        }
        if (Input.touchCount == 0) {
            return;
        }
        Touch touch = Input.GetTouch(0);
        // Pressure must be above 1 and above the midpoint between 1 and maximumPossiblePressure,
        // so a maximum of 5 needs more than 3.
        if (touch.pressure > 1 && touch.pressure > (touch.maximumPossiblePressure-1)*.5f+1) {
            // This method only switches the fly-by camera on.
            flyByCamera.SetActive(true);
        }
    }

    public enum TouchState {NoTouch, Determining, SingleTouch, DoubleTouch}
}
