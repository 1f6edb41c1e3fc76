// Stand-in for WheelDrive from Unity's vehicle sample: only what src/ calls, a component switched on and off (enabled).
using UnityEngine;

/// <summary>The car's drive; src/ only turns it on while someone rides.</summary>
public class WheelDrive : MonoBehaviour
{
}
