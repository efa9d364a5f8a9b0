/*
 * Drives a camera rig and its child camera from FixedUpdate, easing the rig toward targetPosition
 * and placing the camera at targetCamPosition. Input methods such as Move, MoveTowards, SetMove,
 * Zoom and Rotate change only these targets, and each does nothing until SetEnabled(true) is
 * called. When toFollow is set, Follow lerps the targets toward that object's rig and camera
 * positions, and RotateCamera aims the camera at it. Otherwise NormalMove derives the camera's
 * local position and tilt from currentZoom. TerrainManager.ConstrainedMoveCamera clamps the rig
 * positions.
 */
using System;
using UnityEngine;

public class MainCameraController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy only if it still points at this component, so a newer
    /// instance is not wiped.
    /// </summary>
    public static MainCameraController instance;
    public float cameraDragMod;

    public CameraTransformParameters toFollow;
    public Camera cam;
    public AnimationCurve zoomCurve;
    public AnimationCurve zoomPosCurve;
    public AnimationCurve zoomDragCurve;
    public float minZoom;
    public float maxZoom;
    public float cameraZoomSpeed = 1;
    public AnimationCurve moveTowardsSpeed;

    public Camera shadowCam;

    public float cameraHeightOffset;
    public float cameraTiltOffset;
    public float cameraFOVOffset;

    public float targetRotation;
    Quaternion tourRotation;

    /// <summary>
    /// Local camera pose captured in Awake. NormalMove scales the position by zoomPosCurve and adds
    /// cameraTiltOffset to the rotation's X euler angle.
    /// </summary>
    Vector3 camBasePosition;
    Quaternion camBaseRotation;

    Vector3 targetPosition;
    Vector3 targetCamPosition;

    /// <summary>
    /// Drives all three zoom curves. Zoom and SetZoom clamp it to minZoom..maxZoom unless useClamp
    /// is false, and Follow eases it toward 0.
    /// </summary>
    public float currentZoom;

    float startingFOV;

    /// <summary>
    /// Start as empty lambdas so Zoom and SetZoom can invoke them directly. Only Zoom fires
    /// OnManualCameraZoom.
    /// </summary>
    public static Action OnUpdateCameraZoom = () => { };
    public static Action OnManualCameraZoom = () => { };

    public ScriptedCameraController scriptedCamera { get; private set; }

    private void Awake()
    {
        instance = this;
        camBasePosition = cam.transform.localPosition;
        camBaseRotation = cam.transform.localRotation;

        targetPosition = transform.position;

        targetCamPosition = cam.transform.localPosition;

        startingFOV = cam.fieldOfView;

        scriptedCamera = GetComponent<ScriptedCameraController>();

        // Applies the zoom pose at once, so the first frame starts at the zoomed pose rather than
        // the scene pose.
        cam.transform.localPosition = camBasePosition * zoomPosCurve.Evaluate(currentZoom);
        cam.fieldOfView = startingFOV + cameraFOVOffset + zoomCurve.Evaluate(currentZoom);

        // Adds cameraHeightOffset, which makes this equal to NormalMove's lerp target when zoom is
        // unchanged. It replaces the value set a few lines above.
        targetCamPosition = camBasePosition * zoomPosCurve.Evaluate(currentZoom) + cameraHeightOffset * Vector3.up;
    }

    private void OnDestroy()
    {
        if(instance == this)
        {
            instance = null;
        }
    }

    private void LateUpdate()
    {
        // Runs after FixedUpdate's FOV change so the shadow camera always matches. It also resets
        // the shadow camera's local rotation to identity.
        shadowCam.fieldOfView = cam.fieldOfView;
        shadowCam.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }

    private void FixedUpdate()
	{
        if (!controlsCamera)
        {
            return;
        }

        if (toFollow != null)
        {
            Follow();
            // In follow mode the rig snaps to the already-lerped target, so Follow does all the
            // smoothing.
            transform.position = targetPosition;
        }
        else
        {
            NormalMove();
        }

        // Eases 10% of the remaining angle per fixed step toward yaw targetRotation, in both
        // modes.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.AngleAxis(targetRotation, Vector3.up), 0.1f);
        transform.position = TerrainManager.instance.ConstrainedMoveCamera(transform.position);

        cam.transform.localPosition = targetCamPosition;
        // The lerp factor is fixedDeltaTime*5; at a 0.02 s step that closes 10% of the FOV gap per
        // step.
        cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, startingFOV + cameraFOVOffset + zoomCurve.Evaluate(currentZoom), Time.fixedDeltaTime * 5);

        if(toFollow != null)
        {
            RotateCamera();
        }
    }

    /// <summary>
    /// Checked first by every public method and by FixedUpdate. It defaults to false.
    /// </summary>
    bool controlsCamera;
    public void SetEnabled(bool newState)
    {
        controlsCamera = newState;
    }

    public void Rotate(float change)
    {
        if (!controlsCamera)
        {
            return;
        }
        targetRotation += change;
    }


    public void DragRotate(Vector2 moveDir)
    {
        if (!controlsCamera)
        {
            return;
        }

        // Orbits the camera around targetPosition by 0.2 degrees per input unit. The next
        // FixedUpdate overwrites the camera's local position with targetCamPosition, so mainly the
        // rotation persists.
        cam.transform.RotateAround(targetPosition, cam.transform.right, -moveDir.y * 0.2f);
        cam.transform.RotateAround(targetPosition, Vector3.up, moveDir.x * 0.2f);
    }

    public void Move(Vector2 moveDir)
    {
        if (!controlsCamera)
        {
            return;
        }


        if(TutorialManager.instance != null && !TutorialManager.instance.CanMoveCamera())
        {
            return;
        }

        if (toFollow == null)
        {
            // For example, moveDir (1,0) with cameraDragMod 2 and a curve value of 0.5 gives 1
            // unit along x, which is then turned by targetRotation.
            Vector3 movement = new Vector3(moveDir.x * cameraDragMod * zoomDragCurve.Evaluate(currentZoom), 0, moveDir.y * cameraDragMod * zoomDragCurve.Evaluate(currentZoom));

            movement = Quaternion.AngleAxis(targetRotation, Vector3.up) * movement;

            // The Rigidbody gets the same vector as velocity and is fetched on every call.
            GetComponent<Rigidbody>().velocity = movement;

            movement = movement + targetPosition;

            // In free mode FixedUpdate never copies targetPosition onto the transform. The rig
            // therefore moves through the Rigidbody velocity, while targetPosition tracks the
            // constrained sum separately.
            targetPosition = TerrainManager.instance.ConstrainedMoveCamera(movement);
        }
    }

    public void MoveTowards(GameObject obj, float speed)
    {
        if (!controlsCamera)
        {
            return;
        }

        if (TutorialManager.instance != null && !TutorialManager.instance.CanMoveCamera())
        {
            return;
        }

        if (toFollow == null)
        {
            // The direction runs from TouchManager's camera centre point to obj, flattened to
            // horizontal. A zero-length difference normalizes to zero and gives no movement.
            var pos = TouchManager.instance.GetCameraCenterPoint();

            Vector3 movement = obj.transform.position - pos;
            movement.y = 0;

            movement = movement.normalized * moveTowardsSpeed.Evaluate(speed);

            GetComponent<Rigidbody>().velocity = movement;

            movement = movement + targetPosition;

            targetPosition = TerrainManager.instance.ConstrainedMoveCamera(movement);
        }
    }

    public void Move(Vector3 moveDir)
    { 
        if (!controlsCamera)
        {
            return;
        }

        if (toFollow == null)
        {
            // Unlike the Vector2 overload, moveDir is used as world space, with no rotation and no
            // cameraDragMod.
            Vector3 movement = moveDir * zoomDragCurve.Evaluate(currentZoom);


            GetComponent<Rigidbody>().velocity = movement;

            movement = movement + targetPosition;

            targetPosition = TerrainManager.instance.ConstrainedMoveCamera(movement);
        }
    }

    public void SetMove(Vector3 newPos, bool keepY = false)
    {
        if (!controlsCamera)
        {
            return;
        }
        if (toFollow == null)
        {
            targetPosition = TerrainManager.instance.ConstrainedMoveCamera(newPos);
            if (keepY)
            {
                // Restores the current rig height after the terrain constraint.
                targetPosition.y = transform.position.y;
            }
            transform.position = targetPosition;
        }
    }

    public void SetLocalCamPos(Vector3 newPos)
    {
        if (!controlsCamera)
        {
            return;
        }
        if (toFollow == null)
        {
            targetCamPosition = newPos;
        }
    }

    public void SetRotation(float newRot)
    {
        if (!controlsCamera)
        {
            return;
        }
        if (toFollow == null)
        {
            targetRotation = newRot;
            // Applies one slerp step at once, and FixedUpdate carries on easing.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.AngleAxis(targetRotation, Vector3.up), 0.1f);
        }
    }


    public void SetFollowParameters(CameraTransformParameters camParams, bool useBackButton = true)
    {
        if (!controlsCamera)
        {
            return;
        }

        // Starts follow lerps from the rig's current position instead of a stale target.
        targetPosition = transform.position;
        toFollow = camParams;
    }

    public void CancelFollow()
    {
        if (!controlsCamera)
        {
            return;
        }
        // With toFollow null, FixedUpdate goes back to NormalMove.
        SetFollowParameters(null);
    }

    

    public void Zoom(float amount, bool useClamp = true)
    {
        if (!controlsCamera)
        {
            return;
        }

        currentZoom += amount;

        if (useClamp)
        {
            currentZoom = Mathf.Clamp(currentZoom, minZoom, maxZoom);
        }

        OnUpdateCameraZoom();
        OnManualCameraZoom();
    }

    public void SetZoom(float amount, bool useClamp = true)
    {
        if (!controlsCamera)
        {
            return;
        }

        currentZoom = amount;

        if (useClamp)
        {
            currentZoom = Mathf.Clamp(currentZoom, minZoom, maxZoom);
        }

        OnUpdateCameraZoom();
    }

    void Follow()
    {
        // The factor is followSpeed*fixedDeltaTime; followSpeed 5 at a 0.02 s step moves 10% of
        // the gap per step.
        targetPosition = Vector3.Lerp(targetPosition, toFollow.GetCameraRigPos(), toFollow.followSpeed * Time.fixedDeltaTime);

        targetCamPosition = Vector3.Lerp(targetCamPosition, toFollow.GetPosition() + cameraHeightOffset * Vector3.up, toFollow.followSpeed * Time.fixedDeltaTime);

        // Time.deltaTime equals fixedDeltaTime inside FixedUpdate, so zoom decays about 2% per
        // 0.02 s step.
        currentZoom = Mathf.Lerp(currentZoom, 0, Time.deltaTime);
    }

    void RotateCamera()
    {
        // Aims at the followed transform's position plus GetOffset, at the same rate as Follow.
        cam.transform.rotation = Quaternion.Slerp(cam.transform.rotation ,Quaternion.LookRotation((toFollow.transform.position + toFollow.GetOffset()) - cam.transform.position), toFollow.followSpeed * Time.fixedDeltaTime);
    }


    void NormalMove()
    {
        Vector3 targetCamLocalPosition = camBasePosition * zoomPosCurve.Evaluate(currentZoom);
        // The lerp factor is fixedDeltaTime*cameraZoomSpeed, so a larger cameraZoomSpeed reaches
        // the zoomed position sooner.
        targetCamPosition = Vector3.Lerp(targetCamPosition, targetCamLocalPosition + cameraHeightOffset * Vector3.up, Time.fixedDeltaTime * cameraZoomSpeed);

        Quaternion targetCamLocalRotation = Quaternion.Euler(camBaseRotation.eulerAngles + (Vector3.right * cameraTiltOffset));
        // Eases the camera back to its base tilt plus cameraTiltOffset, which undoes DragRotate
        // over time.
        cam.transform.localRotation = Quaternion.Slerp(cam.transform.localRotation, targetCamLocalRotation, Time.fixedDeltaTime);
    }


    public float GetZoomPercent()
    {
        // Maps currentZoom to 0..1 within the bounds; for example, min 0, max 10 and zoom 2.5 give
        // 0.25. An unclamped zoom can fall outside this range.
        return (currentZoom - minZoom) / (maxZoom - minZoom);
    }

}
