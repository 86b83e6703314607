// Stand-in for Unity's UI and EventSystems packages, not the packages themselves: only the members that
// this project's scripts call. Nothing is drawn; the event system is the caller of the pointer handlers.
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Slider : Selectable
    {
        public float value;
    }

    public class Image : MonoBehaviour { }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
