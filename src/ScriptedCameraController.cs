/*
 * Drives MainCameraController through timed coroutines. ScriptedMove runs zoom and position lerps
 * side by side, plus a watcher that fires the callback once the zooming and moving flags clear.
 * StartCameraZoomIn snaps the camera to another camera's pose and eases it back. The timeToUse and
 * finishedCallback fields are shared, so a newer call replaces a pending callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptedCameraController : MonoBehaviour
{
    public AnimationCurve moveCurve;
    public AnimationCurve zoomCurve;
    MainCameraController mainCam;
    bool moving;
    bool zooming;
    Action finishedCallback;
    float timeToUse = 1f;

    private void Awake()
    {
        mainCam = GetComponent<MainCameraController>();
    }

    public void ScriptedMove(Vector3 newPosition, float newZoom, Action callback = null, float timeToFinish = 1f)
    {
        timeToUse = timeToFinish;
        finishedCallback = callback;
        // The lerps start before the watcher. Each one sets its flag before its first yield, so
        // WatchForFinish does not fire at once.
        StartCoroutine(LerpZoom(newZoom));
        StartCoroutine(LerpPosition(newPosition));
        StartCoroutine(WatchForFinish());
    }
    
    public void ScriptedZoom(float newZoom, float timeToFinish = 1f)
    {
        timeToUse = timeToFinish;
        StartCoroutine(LerpZoom(newZoom));
    }

    IEnumerator LerpZoom(float target)
    {
        zooming = true;
        float start = MainCameraController.instance.currentZoom;
        float difference = target - start;
        float timePassed = 0;
        // timeToUse is read on every pass, so a later call changes lerps already running. The
        // fraction can pass 1 (timeToUse 1 with 0.4 s frames gives 0.4, 0.8, 1.2), so the final
        // set lands exactly on target.
        while (timePassed < timeToUse)
        {
            timePassed += Time.deltaTime;

            MainCameraController.instance.SetZoom(start + (difference * zoomCurve.Evaluate(timePassed / timeToUse)), false);
            yield return null;
        }
        MainCameraController.instance.SetZoom(target, true);
        zooming = false;
    }

    IEnumerator LerpPosition(Vector3 target)
    {
        moving = true;
        Vector3 start = MainCameraController.instance.transform.position;
        Vector3 difference = target - start;
        float timePassed = 0;
        while (timePassed < timeToUse)
        {
            timePassed += Time.deltaTime;

            MainCameraController.instance.SetMove(start + (difference * zoomCurve.Evaluate(timePassed / timeToUse)), false);
            yield return null;
        }
        MainCameraController.instance.SetMove(target, false);
        moving = false;
    }

    IEnumerator WatchForFinish()
    {
        while (zooming || moving)
            yield return null;
        if (finishedCallback != null)
            finishedCallback();
        finishedCallback = null;
    }

    public void StartCameraZoomIn(Camera camToZoomFrom, float timeToTake, float delay, Action callback = null)
    {
        finishedCallback = callback;
        StartCoroutine(CameraZoomIn(camToZoomFrom, timeToTake, delay));
    }

    public void SetCameraPos(Vector3 pos, Quaternion rot, float fov)
    {
        mainCam.cam.transform.position = pos;
        mainCam.cam.transform.rotation = rot;
        mainCam.cam.fieldOfView = fov;
    }

    IEnumerator CameraZoomIn(Camera camToZoomFrom, float timeToTake, float delay)
    {
        moving = true;
        zooming = true;
        Camera cam = mainCam.cam;
        // The main camera's current pose becomes the destination, and the controller stays
        // disabled while the camera animates from the source pose.
        Vector3 targetPos = cam.transform.position;
        Quaternion targetRot = cam.transform.rotation;
        float targetFOV = cam.fieldOfView;

        mainCam.SetEnabled(false);
        Vector3 worldPos = camToZoomFrom.transform.position;
        Quaternion worldRot = camToZoomFrom.transform.rotation;
        float worldFOV = camToZoomFrom.fieldOfView;
        float timer = 1f;
        cam.transform.position = worldPos;
        cam.transform.rotation = worldRot;
        cam.fieldOfView = worldFOV;
        
        // This waits while neither Finished nor finishedIntro is set, and then for the delay.
        while(!TutorialManager.instance.Finished && !TutorialManager.instance.finishedIntro)
        {
            yield return null;
        }

        yield return new WaitForSeconds(delay);
        while (timer > 0)
        {
            // timer falls from 1 to 0 over timeToTake seconds, starting at the source pose. Lerp
            // clamps t, so an overshoot below 0 ends exactly on the original pose.
            timer -= Time.deltaTime / timeToTake;
            cam.transform.position = Vector3.Lerp(targetPos, worldPos, timer);
            cam.transform.rotation = Quaternion.Lerp(targetRot, worldRot, timer);
            cam.fieldOfView = Mathf.Lerp(targetFOV, worldFOV, timer);
            yield return null;
        }
        moving = false;
        zooming = false;

        mainCam.SetEnabled(true);
        if (finishedCallback != null)
            finishedCallback();
        finishedCallback = null;
    }
}
