/*
 * Draws the minimap render texture through its material in the top-left corner, sized as fractions
 * of the screen so it scales with resolution.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour {

    public RenderTexture MiniMapTexture;
    public Material MiniMapMaterial;
    float offset;

    void Awake ()
    {
        offset = 10f;
    }

    void OnGUI ()
    {
        Rect MiniMapRect = new Rect (0.03f * Screen.width, 0.05f * Screen.height, 0.18f * Screen.width, 0.28f * Screen.height);
        // OnGUI runs for several event types; drawing only on Repaint draws the texture once per
        // frame.
        if (Event.current.type.Equals (EventType.Repaint))
        {
            Graphics.DrawTexture (MiniMapRect, MiniMapTexture, MiniMapMaterial);
        }
    }
}
