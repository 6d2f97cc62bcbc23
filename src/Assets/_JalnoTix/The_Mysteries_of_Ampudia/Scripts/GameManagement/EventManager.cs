/*
 * Holds one static array of boolean flags, null until something assigns it.
 */
using UnityEngine;

public static class EventManager
{
    public static bool[] EventStatusList;
}
