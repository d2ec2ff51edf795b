// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour (not Unity's code): the base of the uGUI
// components.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
