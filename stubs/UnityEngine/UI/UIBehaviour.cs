// Stand-ins for the base types of Unity's UI system. The game only names these namespaces in `using` lines and
// uses none of their widgets; these two bases are what makes the namespaces exist.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : UnityEngine.EventSystems.UIBehaviour { }
}
