/*
 * Turns a drag on a preview entry into one of three actions. While a spawned object exists, drags
 * and the drag end are forwarded to its TouchHandler. A drag that leaves the preview UI spawns
 * that object, unless the grid object count is maxed. Otherwise the entry scrolls the strip, or it
 * follows the finger upward and grows. The starting pose, captured in Start after UpdateTransform,
 * is restored at drag end, and the other entries grey in proportion to the drag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchablePreviewObject : PreviewObject, IDragHandler, IEndDragHandler {
  protected GameObject touchedObject;
  public bool locked { get; private set; }
  protected Vector3 startingPosition;
  private Vector3 startingScale;
  private bool makingNoise = false;

  /// <summary>
  /// Model previews hide their particle systems and every other kind shows them, including systems
  /// that start inactive.
  /// </summary>
  private IEnumerator Start() {
    foreach (var particleSystem in GetComponentsInChildren<ParticleSystem>(true)) {
      if (previewType == PreviewObjectData.PreviewType.Model) {
        particleSystem.gameObject.SetActive(false);
      } else {
        particleSystem.gameObject.SetActive(true);
      }
    }
    // Waits for UpdateTransform so that the captured pose is the final one, not the one set in
    // Awake.
    while (!transformSet) {
      yield return null;
    }
    startingScale = transform.localScale;
    startingPosition = transform.localPosition;
  }

  public virtual void OnEndDrag(PointerEventData eventData) {
    if (touchedObject != null) {
      touchedObject.GetComponent<TouchHandler>().OnEndDrag(eventData);
      touchedObject = null;
    }
    GreyOtherPreviewObjects(0);
    // Undoes the hiding done in CreateObject and any move made by HandleUpDrag.
    transform.localScale = startingScale;
    transform.localPosition = startingPosition;
    PreviewCanvas.instance.EndMovement();
  }

	public virtual void OnDrag(PointerEventData eventData) {
    // The vertical drag as a share of the screen, divided by the distance needed to spawn. For
    // example, 0.1 of the screen with distanceToCreate 0.2 gives 0.5, which greys the others
    // halfway.
    float percentScroll = TouchPixelHelper.ConvertToScreenPercent(eventData.position - eventData.pressPosition).y / PreviewCanvas.instance.distanceToCreate;
    TouchManager.instance.suppressForceTouch = true;
    if (touchedObject != null && !locked) {
      touchedObject.GetComponent<TouchHandler>().OnDrag(eventData);
    } else if (PreviewCanvas.instance.LeftUI(eventData) && !locked) {
      PreviewManager.instance.UITurnOff();
      GreyOtherPreviewObjects(1f);
      if (GridObjectCounter.Instance.IsMaxed()) {
        PreviewManager.instance.MaxObjectsPanel.SetActive(true);
      } else {
        CreateObject(eventData);
      }
    } else {
      GreyOtherPreviewObjects(percentScroll);
      if (PreviewCanvas.instance.CanScroll()) {
        // A mostly sideways drag scrolls the strip only while the upward share is below
        // percentToStopMovement. It skips the upward move unless resetTranslate is set.
        if (Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y)) {
          if (percentScroll < PreviewCanvas.instance.percentToStopMovement) {
            HandleScrollDrag(eventData);
          }
          if (PreviewCanvas.instance.resetTranslate) {
            HandleUpDrag(eventData);
          }
          return;
        }
      }
      // Locked entries still grey the others and scroll, but they never lift.
      if (locked == false) {
        HandleUpDrag(eventData);
      }
    }
	}

  private void HandleUpDrag(PointerEventData eventData) {
    Vector3 offset = PreviewCanvas.instance.MovePreviewObject(eventData);
    transform.localPosition = startingPosition + offset;
    transform.localScale = startingScale * PreviewCanvas.instance.ScalePreviewObject(eventData);
  }

  public override void UpdateTransform() {
    base.UpdateTransform();
    if (previewType == PreviewObjectData.PreviewType.Decoration) {
      ParticleSystem particleSystem = GetComponentInChildren<ParticleSystem>();
      if (particleSystem) {
        particleSystem.transform.localScale = Vector3.one;
        particleSystem.Play();
      }
    }
  }

  protected virtual void CreateObject(PointerEventData eventData) {
    // Moves the preview 1000 units up out of view while its spawned copy is dragged; OnEndDrag
    // puts it back.
    transform.localPosition = startingPosition + Vector3.up*1000f;
    Debug.Log("Instantiating touchable: "+prefabToSpawn.name);
    touchedObject = Instantiate(prefabToSpawn);
    // Starts the spawn far away, 1000 units along +z, until its drag handler places it.
    touchedObject.transform.position = Vector3.back*-1000f;
    SetupColors(touchedObject);
    if (previewType == PreviewObjectData.PreviewType.Decoration || previewType == PreviewObjectData.PreviewType.ModelComponent) {
      // Decorations and components take the active build's component scale and rotation. Child
      // scales are reset to 1 so that only the root carries the scale.
      touchedObject.transform.localScale = Vector3.one*ProcessBuildStages.activeProcessBuild.currentBuildStage.GetComponentScale();
      foreach(var child in touchedObject.GetComponentsInChildren<Transform>()) {
        if (child != touchedObject.transform) {
          child.localScale = Vector3.one;
        }
      }
      touchedObject.transform.rotation = ProcessBuildStages.activeProcessBuild.transform.rotation;
      touchedObject.AddComponent<Decoration>();
      touchedObject.AddComponent<DecorationTouchHandler>();
      touchedObject.GetComponent<Decoration>().Init(previewType);
    } else if (previewType == PreviewObjectData.PreviewType.BuildingMaterial) {
      touchedObject.GetComponent<BuildBlockGridObject>().ScaleForActive();
    } else if (previewType == PreviewObjectData.PreviewType.Model) {
      touchedObject.GetComponent<ProcessBuildStages>().SetupForDisplay();
    }
    if (touchedObject.GetComponentInChildren<GridObjectTouchHandler>() != null) {
      touchedObject.GetComponentInChildren<ProcessGridObject>().SetWaitingForDrag(true);
    }
    SoundManager.instance.PlaySound(SoundConfig.instance.pickupBuildingSounds[UnityEngine.Random.Range(0, SoundConfig.instance.pickupBuildingSounds.Length)], 1f);
    PreviewManager.instance.previewObjects.Add(touchedObject);
    touchedObject.GetComponent<TouchHandler>().OnBeginDrag(eventData);
    // Starts the spawned object's drag, then re-enters OnDrag, which now forwards this same event
    // through the first branch.
    OnDrag(eventData);
  }

  private void SetupColors(GameObject touchedObject) {
    if (previewType == PreviewObjectData.PreviewType.BuildingMaterial) {
      // Copies the preview block's color value into both the spawned block's color and its
      // material index.
      touchedObject.GetComponentInChildren<BuildBlockGridObject>().SetColor(GetComponentInChildren<BuildBlockGridObject>().color);
      touchedObject.GetComponentInChildren<BuildBlockGridObject>().SetMaterial(GetComponentInChildren<BuildBlockGridObject>().color);
    } else {
      foreach(Renderer cur in touchedObject.GetComponentsInChildren<Renderer>()) {
        // Every renderer of the spawn takes the color of the preview's first renderer; reading
        // .material gives each renderer its own material copy.
        cur.material.color = GetComponentInChildren<Renderer>().material.color;
      }
    }
  }

  public void Lock() {
    foreach (Renderer rend in GetComponentsInChildren<Renderer>()) {
      foreach (Material mat in rend.materials) {
        mat.color = Color.gray;
      }
    }
    // locked has a private setter and only Lock sets it, so an entry stays locked once this runs.
    locked = true;
  }
}
