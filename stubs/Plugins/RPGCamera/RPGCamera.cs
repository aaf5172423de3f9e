// Stand-in for the RPG camera asset: RPGCamera orbits the camera around the character it sits on
// (pivot above the character, right mouse button pans while CanPanCamera), plus its Oculus switch and
// option flags; RPGController and RPGMotor are the asset's other components, which src only enables (RPGMotor
// keeps its inspector settings, which DemoGUI edits).
using UnityEngine;

public class RPGCamera : MonoBehaviour
{
    public static bool CanPanCamera = true;
    public static bool invertMouse;
    public static bool activateOculus;   // the option: use the Oculus view
    public static bool oculusActive;     // the Oculus view is running

    public Camera UsedCamera;            // Camera.main when not set
    public Vector3 CameraPivotLocalPosition = new Vector3(0f, 1.5f, 0f);
    public float Distance = 5f;
    public float MouseXSensitivity = 4f;
    public float MouseYSensitivity = 4f;
    public float MinAngleY = -40f;
    public float MaxAngleY = 80f;

    float angleX;
    float angleY = 15f;

    void Start()
    {
        angleX = transform.eulerAngles.y;
    }

    public void toggleOculus()
    {
        activateOculus = !activateOculus;
    }

    void LateUpdate()
    {
        oculusActive = activateOculus;
        if (UsedCamera == null) UsedCamera = Camera.main;
        if (UsedCamera == null) return;

        if (CanPanCamera && Input.GetMouseButton(1))
        {
            angleX += Input.GetAxis("Mouse X") * MouseXSensitivity;
            float dy = Input.GetAxis("Mouse Y") * MouseYSensitivity;
            angleY = Mathf.Clamp(angleY + (invertMouse ? dy : -dy), MinAngleY, MaxAngleY);
        }

        Vector3 pivot = transform.position + CameraPivotLocalPosition;
        Quaternion rotation = Quaternion.Euler(angleY, angleX, 0f);
        Transform cam = UsedCamera.transform;
        cam.position = pivot - rotation * Vector3.forward * Distance;
        cam.rotation = rotation;
    }
}

public class RPGController : MonoBehaviour
{
}

public class RPGMotor : MonoBehaviour
{
    // Inspector settings of the motor (src reads them only through DemoGUI's reflection).
    public float WalkSpeed = 2f;
    public float RunSpeed = 6f;
    public int MaxJumps = 1;
    public bool CanSprint = true;
}
