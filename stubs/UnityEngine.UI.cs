/*
 * Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.SceneManagement):
 * the controls' values as the overlay's scripts and the host program read and set them. Nothing is
 * drawn; a toggle in a group turns the group's other toggles off.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnRectTransformDimensionsChange()
        {
        }

        internal void DimensionsChanged() => OnRectTransformDimensionsChange();
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current => FindObjectOfType<EventSystem>();

        /// <summary>
        /// True while the pointer is over the window, which the overlay's UI covers.
        /// </summary>
        public bool IsPointerOverGameObject() => IsPointerOverWindow();

        internal static bool IsPointerOverWindow()
        {
            var p = Input.mousePosition;
            return p.x >= 0 && p.y >= 0 && p.x < Screen.width && p.y < Screen.height;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
    }

    public class Selectable : EventSystems.UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class Slider : Selectable
    {
        public float value { get; set; }
    }

    public class Toggle : Selectable
    {
        private ToggleGroup toggleGroup;
        private bool on;

        public ToggleGroup group
        {
            get => toggleGroup;
            set
            {
                toggleGroup?.toggles.Remove(this);
                toggleGroup = value;
                toggleGroup?.toggles.Add(this);
            }
        }

        public bool isOn
        {
            get => on;
            set
            {
                if (value)
                {
                    toggleGroup?.toggles.ForEach(t => t.on = false);
                }
                on = value;
            }
        }
    }

    public class ToggleGroup : EventSystems.UIBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();

        public IEnumerable<Toggle> ActiveToggles() => toggles.Where(t => t.isOn);
    }
}
