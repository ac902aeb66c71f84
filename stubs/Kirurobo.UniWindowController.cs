/*
 * Stand-in for the UniWindowController window plug-in (Kirurobo): windowSize is the size of the
 * window, that is of the engine stand-in's Screen.
 */
using UnityEngine;

namespace Kirurobo
{
    public class UniWindowController : MonoBehaviour
    {
        public Vector2 windowSize
        {
            get => new Vector2(Screen.width, Screen.height);
            set => Screen.SetResolution((int)value.x, (int)value.y, false);
        }
    }
}
