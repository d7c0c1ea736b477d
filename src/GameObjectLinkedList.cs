/*
 * Holds previous and next object references that swipe navigation follows.
 */
using UnityEngine;

public class GameObjectLinkedList : MonoBehaviour
{
    public GameObject prev;
    public GameObject next;
}
