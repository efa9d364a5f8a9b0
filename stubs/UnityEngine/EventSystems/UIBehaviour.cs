// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity cannot run here): the base of the UI components.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
