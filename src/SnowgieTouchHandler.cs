/*
 * Drags a snowgie by picking it up and then steering it each frame toward the grid cell under the
 * touch while input lasts. It drops the snowgie when the drag ends or the pickup is lost.
 */
using UnityEngine;
using System.Collections;

public class SnowgieTouchHandler : CharacterTouchHandler
{
    #region Overrides
    protected override IEnumerator WatchDrag()
    {
        watchingDrag = true;

        character.Pickup();

        while (watchingDrag && character != null && character.pickedUp && TouchManager.instance.RecievingInput())
        {
            GridLocation loc = TouchManager.instance.GetGridLocation();
            // Only free, available cells set a new target. Over any other cell the previous target
            // stays, and targets are raised to the configured float height.
            if (loc != null && loc.IsAvailable() && loc.Occupier == null)
            {
                Vector3 dest = loc.transform.position;
                dest.y = CharacterConfig.instance.characterFloatHeight;
                character.SetMoveTarget(dest);
            }            

            yield return null;
        }

        character.Drop();

        watchingDrag = false;
    }
    #endregion
}
