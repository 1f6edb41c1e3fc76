// Stand-in for the TouchControlsKit asset (TCKInput): only what src/ calls. The host presses the controls.
using UnityEngine;

namespace TouchControlsKit
{
    public enum EActionEvent { Down, Press, Up }

    public static class TCKInput
    {
        /// <summary>The axes of the named joystick.</summary>
        public static Vector2 GetAxis(string controllerName)
        {
            return Host.ControlAxis(controllerName);
        }

        /// <summary>Down and Up for the one frame the button went down or up; Press while it is held.</summary>
        public static bool GetAction(string buttonName, EActionEvent eventType)
        {
            switch (eventType)
            {
                case EActionEvent.Down: return Host.ControlDown(buttonName);
                case EActionEvent.Press: return Host.ControlPressed(buttonName);
                case EActionEvent.Up: return Host.ControlUp(buttonName);
                default: return false;
            }
        }
    }
}
