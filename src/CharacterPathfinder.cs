/*
 * Steers a character toward a DesireSatisfier with the AIPath follower and keeps its animator and
 * swim state in step. Awake creates a separate target object. SetTarget, Update and
 * OnTargetReached place that object at the satisfier's satisfaction point, or on the character
 * when there is no satisfier. Each FixedUpdate checks for water first. It then moves along the
 * path only while the animator allows it, `moving` is set and the character is outside the
 * satisfaction area.
 */
using Pathfinding;
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class CharacterPathfinder : AIPath {

	public const float TARGET_FUZZ = 0.05f;

	const float RUN_SPEED_MULTIPLIER = 1.3f;
	public float pathUpdateFreq = 1;
	/// <summary>
	/// MoveOnPath drops any step shorter than this. Squared values are compared, so 0.4 means a
	/// step of 0.4 units.
	/// </summary>
	public float sleepVelocity = 0.4f;

	public Transform swimFront;

	bool moving = true;
	public GridLocation lastValidGround;
	public DesireSatisfier targetDesire;
	Character character;

	bool movedLastFrame;
	public int currentAnimHash;

	Animator anim;
	CharacterAnimator characterAnim;

	protected override void Awake () {
		base.Awake();
		character = GetComponent<Character>();
		// The target is not parented to the character, so it stays where it is placed; OnDestroy
		// removes it.
		var go = new GameObject();
		target = go.transform;
		anim = GetComponentInChildren<Animator>();
		characterAnim = GetComponentInChildren<CharacterAnimator>();
	}

	void OnDestroy () {
		if (target != null)
			Destroy(target.gameObject);
	}

	public void SetTarget (DesireSatisfier targetDesire) {
		this.targetDesire = targetDesire;
		if (targetDesire != null) {
			target.position = targetDesire.GetSatisfactionPoint(character);
		} else {
			target.position = transform.position;
		}
	}

	void Update () {
		base.Update();
		// An enabled satisfier's target follows its satisfaction point every frame, so a moving satisfier
		// such as another character can be chased.
		if (targetDesire != null && targetDesire.enabled) {
			target.position = targetDesire.GetSatisfactionPoint(character);
		}

		//Force reevaluation of target.
		if (targetDesire != null && !targetDesire.enabled) {
			GetComponent<CharacterAI>().DetermineTarget();
		}
	}

	void FixedUpdate () {
		movedLastFrame = false;
		
		CheckOverWater();
		
		
		// Movement is allowed only while layer 0 is in one of the four locomotion states below;
		// any other state holds the character in place.
		currentAnimHash = anim.GetCurrentAnimatorStateInfo(0).fullPathHash;
		bool okToMove = false;
		if (currentAnimHash == Animator.StringToHash("Base.Idle") 
		   || currentAnimHash == Animator.StringToHash("Base.Walk")
		   || currentAnimHash == Animator.StringToHash("Base.Gallop") 
		   || currentAnimHash == Animator.StringToHash("Base.Swim")) {
			okToMove = true;
		}
		if (target != null && moving && okToMove) {
			// Arrival uses the satisfier's own area test, not AIPath's targetReached.
			// ArrivedAtTarget is then called on every fixed step the character spends inside.
			if (targetDesire != null && !targetDesire.WithinSatisfactionArea(character)) {
				MoveOnPath();
				if (anim != null) {
					anim.SetFloat("speed", 1);
				}
			} else {
				if (anim != null) {
					anim.SetFloat("speed", 0);
				}
				if (targetDesire != null) {
					GetComponent<CharacterAI>().ArrivedAtTarget(targetDesire);
				}
			}
		} else if (target != null) {
			if (anim != null) {
				anim.SetFloat("speed", 0);
			}

			// When movement is blocked, wandering or questing characters snap to a fixed yaw of
			// 150 degrees; all others turn toward the target.
			if (GetComponent<CharacterAI>().currentDesire == Desire.Type.Wander
			    || GetComponent<CharacterAI>().currentDesire == Desire.Type.Quest) {
				transform.localRotation = Quaternion.Euler(0, 150, 0);
			} else {
				RotateTowards(target.transform.position - transform.position);
			}
		}
	}

	void ChangeRotationByDirection (Vector3 dir) {

		Vector3 newDir = Vector3.RotateTowards(transform.forward, dir, 
			turningSpeed * Time.fixedDeltaTime, 20);
		transform.rotation = Quaternion.LookRotation(newDir);
	}

	public static Vector3 GroundVector (Vector3 toGround) {
		Vector3 result = toGround;
		result.y = 0;
		return result;
	}

	void MoveOnPath () {
		Vector3 finalVelocity;
		// The result is added to the position as it is, without scaling by the time step.
		finalVelocity = CalculateVelocity(GetFeetPosition());

		RotateTowards(finalVelocity);
		finalVelocity.y = 0;

		// Process movement
		if (finalVelocity.sqrMagnitude < sleepVelocity*sleepVelocity) {
			finalVelocity = Vector3.zero;
		} else {
			movedLastFrame = true;
		}

		var nextPosition = transform.position + finalVelocity;

		// A step that would end below y 0 is replaced by a direct placement at height 0.2, with
		// the Rigidbody velocity cleared, instead of using MovePosition.
		if (nextPosition.y < 0) {
			nextPosition.y = 0.2f;
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			transform.position = nextPosition;
		} else {
			GetComponent<Rigidbody>().MovePosition(nextPosition);
		}
	}

	/// <summary>
	/// Running characters pass within 90 degrees whatever requiredAngle is. For example, 70 degrees
	/// off passes while running but fails the default 60 otherwise.
	/// </summary>
	public bool CheckFacing (Vector3 dirToFace, float requiredAngle = 60) {
		var facingDir = Quaternion.LookRotation(transform.forward);
		var targetRotation = Quaternion.LookRotation(dirToFace);
		var difference = Quaternion.Angle(facingDir, targetRotation);

		if (character.state == Character.State.Running) {
			return (difference < 90);
		}

		return (difference < requiredAngle);
	}

	public bool AtEndOfPath () {
		return targetReached;
	}

	public bool MovedLastFrame () {
		return movedLastFrame;
	}

	protected void RotateTowards (Vector3 dir) {
		if (dir == Vector3.zero) return;

		var rot = transform.rotation;
		var toTarget = Quaternion.LookRotation(dir);

		// Only yaw is kept. With turningSpeed 5 and a 0.02 s step, each call covers 10% of the
		// remaining angle.
		rot = Quaternion.Slerp(rot, toTarget, turningSpeed * Time.deltaTime);
		var euler = rot.eulerAngles;
		euler.z = 0;
		euler.x = 0;
		rot = Quaternion.Euler(euler);
		transform.rotation = rot;
	}

	public void SetMoving (bool moving) {
		this.moving = moving;
	}

	public override void OnTargetReached () {
		if (targetDesire != null) {
			target.position = targetDesire.GetSatisfactionPoint(character);
		} else {
			target.position = transform.position;
		}
	}

	/// <summary>
	/// Casts 3 units down from 1 unit above the character. On river ground the character is
	/// teleported when swimFront is null; otherwise swimming follows whether the ground at
	/// swimFront is also river. Other ground ends swimming, and a missed cast leaves the swim state
	/// unchanged.
	/// </summary>
	public void CheckOverWater () {
		Ray lookDown = new Ray(transform.position + Vector3.up, Vector3.down);
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast (lookDown, out hit, 3, GridLocationConfig.instance.collidableGroundLayers)) {
			if (hit.collider.gameObject.layer == LayerMask.NameToLayer("River")){
				if (swimFront == null) {
					TeleportToSafety();
					return;
				}
				Ray lookAhead = new Ray(swimFront.position + Vector3.up, Vector3.down);
				if (Physics.Raycast (lookAhead, out hit, 3, GridLocationConfig.instance.collidableGroundLayers)) {
					if (hit.collider.gameObject.layer == LayerMask.NameToLayer("River")){
						characterAnim.SetSwimming(true);
					} else {
						characterAnim.SetSwimming(false);
					}
				}
			} else {
				characterAnim.SetSwimming(false);
			}
		}
	}
	
	/// <summary>
	/// Falls back from the last valid ground cell, to the first FindIdealLocation result, to the
	/// first camera constraint's center at height 2. Grid positions are offset by Vector3.one.
	/// </summary>
	protected void TeleportToSafety () {
		if (lastValidGround != null) {
			transform.position = lastValidGround.transform.position + Vector3.one;
		} else {
			GridLocation[] locs = QuestHelper.FindIdealLocation (1);
			if (locs != null && locs.Length > 0) {
				transform.position = locs[0].transform.position + Vector3.one;
			} else {
				var contstraintCenter = TerrainManager.instance.cameraConstraints[0].center;
				contstraintCenter.y = 2.0f;
				transform.position = contstraintCenter;
			}
		}
		if (character.characterType == Character.Type.Olaf && CameraHelper.CanSeeQuick(GetComponent<Character>().transform.position, Camera.main)) {
			DialogueManager.instance.PlayDialogue(DialogueManager.Type.OlafMeltWarning, DialogueManager.SubType.None);
		}
	}
}
