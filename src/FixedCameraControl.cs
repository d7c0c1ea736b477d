/*
 * Declares two option enums: an alpha mode, and whether a fixed-camera transition fades.
 */
using UnityEngine;

public enum AlphaMode
{
    Pulse,
    CameraFade,
}

public enum FixedCameraTransition
{
    Fade,
    NoFade,
}
