using UnityEngine;

/**
*   Camera Follow
*   
*   Follows a target (in this case, an orbiting character) smoothly
*/
public class SmoothFollow : MonoBehaviour
{

    // The target we are following
    public Transform target;
    // The distance in the x-z plane to the target
    public float distance = 10.0f;
    // the height we want the camera to be above the target
    public float height = 5.0f;
    /// <summary>
    /// Higher damping values close the gap faster; each frame moves damping * deltaTime of the way,
    /// e.g. 2 at 60 fps covers about 3% of the height gap.
    /// </summary>
    public float heightDamping = 2.0f;
    public float rotationDamping = 3.0f;

    [AddComponentMenu("Camera-Control/Smooth Follow")]
    public void LateUpdate()
    {
        // Early out if we don't have a target
        if (!target)
            return;
        else
        {
            float wantedRotationAngle;
            float wantedHeight;
            float currentRotationAngle;
            float currentHeight;
            Quaternion currentRotation;

            wantedRotationAngle = target.eulerAngles.y;
            wantedHeight = target.position.y + height;

            currentRotationAngle = transform.eulerAngles.y;
            currentHeight = transform.position.y;

            // LerpAngle takes the short way round, so a turn from 350 to 10 degrees goes through 0
            // instead of spinning back.
            currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

            currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

            // Place the camera distance units behind the target along the smoothed heading, then
            // overwrite only y with the smoothed height.
            transform.position = target.position;
            transform.position -= currentRotation * Vector3.forward * distance;

            transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
            transform.LookAt(target);
        }
    }
}
