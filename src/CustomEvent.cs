/*
 * Names three button events: a click, a press down and a release up.
 */
using UnityEngine;

public enum CustomEvent
{
    ButtonClick,
    ButtonDown,
    ButtonUp
}
