using UnityEngine;

public class DestroyOnProcessFinish : MonoBehaviour
{
    private void Update()
    {
        // Removes its own object on the first frame with no active process build.
        if (ProcessBuildStages.activeProcessBuild == null)
        {
            Destroy(this.gameObject);
        }
    }
}
