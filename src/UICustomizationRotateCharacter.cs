/*
 * Rotates a target about its local Y axis while the mouse drags over this object's collider,
 * turning RotateSpeed degrees per horizontal pixel in the direction opposite to the drag.
 */
using UnityEngine;

public class UICustomizationRotateCharacter : MonoBehaviour
{
    public Transform RotateTarget;

    private Vector3 _mousePosition;
    public float RotateSpeed;

    private void OnMouseDown()
    {
        this._mousePosition = Input.mousePosition;
    }

    private void OnMouseDrag()
    {
        var pixelsMoved = Input.mousePosition - this._mousePosition;
        var degreesToRotate = -this.RotateSpeed * pixelsMoved.x;
        this.RotateTarget.Rotate(new Vector3(0, degreesToRotate, 0));
        this._mousePosition = Input.mousePosition;
    }

	public void ResetRotate(){}
}
