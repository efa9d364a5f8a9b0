/*
 * Pickup particle that follows an ITouchable's transform and fades once pickedUp turns false. Init
 * must run before the first Update.
 */
using UnityEngine;

public class TouchableParticleFollower : TemporaryParticle
{
    public void Init(ITouchable touchable)
    {
        watching = touchable.GetTransform().gameObject;
    }

    protected override Vector3 GetLocation()
    {
        return watching.transform.position;
    }

    protected override bool StartDestroy()
    {
        return watching == null || !watching.GetComponent<ITouchable>().pickedUp;
    }
}
