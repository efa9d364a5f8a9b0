// Stand-in for Pathfinding.AIPath of the A* Pathfinding Project (not available here): the path is the straight
// line from the object's feet to `target`. CalculateVelocity gives this step's move along it, `speed` long at
// most; on arrival `targetReached` is set and OnTargetReached called. An object without a Rigidbody is turned
// (at `turningSpeed`) and moved in Update; a Rigidbody is moved by its owner in the physics step, as
// CharacterPathfinder does.
using UnityEngine;

namespace Pathfinding
{
    public class AIPath : MonoBehaviour
    {
        const float EndReachedDistance = 0.2f;

        public Transform target;
        public float speed = 3f;
        public float turningSpeed = 5f;
        protected bool targetReached;

        protected virtual void Awake()
        {
        }

        protected virtual void Update()
        {
            if (target == null)
            {
                return;
            }
            Vector3 step = CalculateVelocity(GetFeetPosition());
            if (GetComponent<Rigidbody>() == null && step != Vector3.zero)
            {
                Quaternion toTarget = Quaternion.LookRotation(step);
                transform.rotation = Quaternion.Slerp(transform.rotation, toTarget, turningSpeed * Time.deltaTime);
                transform.position += step;
            }
        }

        protected virtual Vector3 CalculateVelocity(Vector3 currentPosition)
        {
            Vector3 toTarget = target.position - currentPosition;
            toTarget.y = 0f;
            if (toTarget.magnitude <= EndReachedDistance)
            {
                if (!targetReached)
                {
                    targetReached = true;
                    OnTargetReached();
                }
                return Vector3.zero;
            }
            targetReached = false;
            return toTarget.magnitude > speed ? toTarget.normalized * speed : toTarget;
        }

        public virtual Vector3 GetFeetPosition()
        {
            return transform.position;
        }

        public virtual void OnTargetReached()
        {
        }
    }
}
