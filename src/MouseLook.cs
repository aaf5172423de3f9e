using System;

using UnityEngine;
using RPGBox.Beings;

/// MouseLook rotates the transform based on the mouse delta.
/// Minimum and Maximum values can be used to constrain the possible rotation

/// To make an FPS style character:
/// - Create a capsule.
/// - Add a rigid body to the capsule
/// - Add the MouseLook script to the capsule.
///   -> Set the mouse look to use LookX. (You want to only turn character but not tilt it)
/// - Add FPSInputController script to the capsule
///   -> A CharacterMotor and a CharacterController component will be automatically added.

/// - Create a camera. Make the camera a child of the capsule. Reset it's transform.
/// - Add a MouseLook script to the camera.
///   -> Set the mouse look to use LookY. (You want the camera to tilt up and down like a head. The character already turns.)
[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour
{
    public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 }
    public RotationAxes axes = RotationAxes.MouseXAndY;
    public float       sensitivityX = 10F;
    public float       sensitivityY = 15F;
    public float       minimumX = -360F;
    public float       maximumX = 360F;
    public float       minimumY = -60F;
    public float       maximumY = 60F;

    [NonSerialized]
    public float rotationX = 0F;
    [NonSerialized]
    public float rotationY = 0F;

    [NonSerialized]
    public Quaternion originalRotation;
    private Quaternion xQuaternion;
    private Quaternion yQuaternion;

    /// <summary>
    /// Static, so locking one instance locks all of them.
    /// </summary>
    static bool IsUnlocked = true;
    
    void Start()
    {
        originalRotation = transform.localRotation;
    }

    void Update()
    {
        // Lock state follows Player.IsDead each frame; a Player component is required on this
        // object or a parent (the camera child of the setup notes above reads its capsule's).
        if (GetComponentInParent<Player>().IsDead && IsUnlocked)
        {
            LockMouseLook();
        }
        else if (!GetComponentInParent<Player>().IsDead && !IsUnlocked)
        {
            UnlockMouseLook();
        }

        // Rotation is applied only while movement keys are held.
        if (IsUnlocked && LocomotionController.IsPressingMoveKeys())
        {
            if (axes == RotationAxes.MouseXAndY)
            {
                rotationX += cInput.GetAxisRaw("Mouse X") * sensitivityX;
                rotationY += cInput.GetAxisRaw("Mouse Y") * sensitivityY;

                rotationX = ClampAngle(rotationX, minimumX, maximumX);
                rotationY = ClampAngle(rotationY, minimumY, maximumY);

                xQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);
                yQuaternion = Quaternion.AngleAxis(rotationY, Vector3.left);

                // Yaw and pitch are rebuilt from totals each frame and applied on top of the
                // rotation captured in Start.
                transform.localRotation = originalRotation * xQuaternion * yQuaternion;
            }

            else if (axes == RotationAxes.MouseX)
            {
                // The single-axis modes use smoothed GetAxis; the combined mode uses GetAxisRaw.
                rotationX += cInput.GetAxis("Mouse X") * sensitivityX;
                rotationX = ClampAngle(rotationX, minimumX, maximumX);

                xQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);

                transform.localRotation = originalRotation * xQuaternion;
            }

            else
            {
                rotationY += cInput.GetAxis("Mouse Y") * sensitivityY;
                rotationY = ClampAngle(rotationY, minimumY, maximumY);

                yQuaternion = Quaternion.AngleAxis(rotationY, Vector3.left);

                transform.localRotation = originalRotation * yQuaternion;
            }
        }
    }

    public static void LockMouseLook()
    {
        IsUnlocked = false;
    }

    public static void UnlockMouseLook()
    {
        IsUnlocked = true;
    }

    /// <summary>
    /// Wraps at most once by 360, then clamps: 370 gives 10 and -400 gives -40, but 800 only
    /// reaches 440 and clamps to 360.
    /// </summary>
    private float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
            angle += 360;

        if (angle > 360)
            angle -= 360;

        return Mathf.Clamp(angle, min, max);
    }
}
