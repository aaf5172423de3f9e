// Stand-in for the ThirdPersonCamera script: its static guiOn flag, which the admin spirit mode sets.
using UnityEngine;

public class ThirdPersonCamera : MonoBehaviour
{
    public static bool guiOn;
}
