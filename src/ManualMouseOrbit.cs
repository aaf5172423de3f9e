/*
 * Drives a third-person orbit camera around the player's body, plus a first-person head-look mode
 * that the scroll wheel switches into and out of. Update turns the mouse axes into yaw and pitch,
 * or into head angles while first-person lock is on. In orbit mode it runs collisionTest and
 * doZoom around applying the new rotation. LateUpdate then finds the player by the "Player" tag
 * when needed, places the camera distance units behind the target plus offset, and reads the
 * angles back from the transform. Scrolling changes preferredDistance, and doZoom steps distance
 * toward it unless a wall hit has shortened it. The static isLocked and released flags are shared
 * by every instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Orbit")]
public class ManualMouseOrbit : MonoBehaviour {
/// <summary>
/// Filled in by LateUpdate with the tagged player's LocomotionController.myBody when it is null.
/// </summary>
[NonSerialized] public Transform target;
private float yMinLimit;
private float x;
private float y;
private Vector3 angles;
public bool canMove;
/// <summary>
/// Static and shared by all instances: while true, orbit mode ignores mouse input, but position and
/// collision still update.
/// </summary>
public static bool isLocked;
private Quaternion rotation;
[NonSerialized] public bool yInverted;
/// <summary>
/// A static latch that is set once the camera comes within 1.6 units of its target, and nothing in
/// this class clears it. After that, a null target makes Update and LateUpdate return early instead
/// of searching for the player.
/// </summary>
public static bool released;
private bool _firstPersonLock;
private Vector3 preLockPosition;
private Vector3 preLockRotation;
/// <summary>
/// Head yaw and pitch for first-person mode, in local degrees relative to the player transform that
/// the camera is parented to.
/// </summary>
private float headX;
private float headY;
/// <summary>
/// Set while move keys are held in first person, so the next still frame restarts headX from the
/// current local yaw instead of snapping back to an old head angle.
/// </summary>
private bool wasMoving;
public bool firstPersonLock {
    get {
        return _firstPersonLock;
    }
    set {
        _firstPersonLock = value;
    }
}
public static bool oculusActive;
public bool activateOculus;
private GameObject player;
private Transform playerTransform;
public GameObject oculusRiftCameraHolder;
private Quaternion newRot;
private bool isColliding;
private float playerDistance;
private float fHeight;
private float fWidth;
private Vector3 fCenter;
private float cameraDistance;
private float cfHeight;
private float cfWidth;
private Vector3 cfCenter;
private Camera me;
private float maxHY;
/// <summary>
/// The current orbit radius: collisionTest can shorten it and doZoom steps it back toward
/// preferredDistance.
/// </summary>
private float distance;
private float xSpeed;
private float ySpeed;
private float yMaxLimit;
/// <summary>
/// Added to the target position, so the orbit pivots 0.16 units above the body's origin.
/// </summary>
private Vector3 offset;
private float minHY;
private float minHX;
private float maxHX;
private string[] cullTags;
public GameObject[] oculusCameras;
private float minDistance;
private float maxDistance;
private float zoomSpeed;
/// <summary>
/// The radius chosen with the scroll wheel, which zoom keeps near minDistance..maxDistance.
/// </summary>
private float preferredDistance;
/// <summary>
/// A value of 1000 means no hit. After a hit it holds the shortened distance, so a later hit only
/// applies if it is nearer.
/// </summary>
private float collisionDistance;
private Vector3 lastPos;
private Vector3[] corners;
/// <summary>
/// The four corners of a view-sized rectangle around the target, from which rays test for walls.
/// </summary>
private Vector3[] charCorners;
public ManualMouseOrbit () {
    this.distance = 0.585f;
    // The speeds are scaled by 0.02 in Update, so a raw Mouse X of 1 turns the yaw by 400 × 0.02 =
    // 8 degrees.
    this.xSpeed = 400f;
    this.ySpeed = 250f;
    this.yMaxLimit = 60f;
    this.offset = new Vector3(0f, 0.16f, 0f);
    this.minHY = -50f;
    this.maxHY = 40f;
    this.minHX = -60f;
    this.maxHX = 60f;
    this.cullTags = new string[] { "Default" };
    this.oculusCameras = new GameObject[3];
    this.minDistance = 0.5f;
    this.maxDistance = 1.5f;
    this.zoomSpeed = 0.1f;
    this.preferredDistance = 0.585f;
    this.collisionDistance = 1000f;
    this.lastPos = Vector3.zero;
    this.corners = new Vector3[4];
    this.charCorners = new Vector3[4];
}
private void Awake () {
    // Seeds yaw from the Euler y angle and pitch from the Euler x angle, so the first orbit frame
    // does not jump.
    this.angles = this.transform.eulerAngles;
    this.x = this.angles.y;
    this.y = this.angles.x;
    if (this.GetComponent<Rigidbody>()) {
        this.GetComponent<Rigidbody>().freezeRotation = true;
    }
    ManualMouseOrbit.CursorOn();
    // oculusOff dereferences oculusRiftCameraHolder, so that field must be assigned before Awake
    // runs.
    this.oculusOff();
}
private void Update () {
    if (this.target != null && !ManualMouseOrbit.released && Vector3.Distance(this.transform.position, this.target.transform.position) < 1.6f) {
        ManualMouseOrbit.released = true;
    }
    if (this.target == null && ManualMouseOrbit.released) {
        return;
    }
    // With no target and no tagged player there is nothing to orbit; LateUpdate assigns the target
    // once a player exists.
    if (this.target == null && GameObject.FindWithTag("Player") == null) {
        return;
    }
    if (!this.firstPersonLock) {
        if (this.transform.parent != null) {
            // Orbit mode detaches the camera from the player so it moves in world space; the
            // first-person branch reparents it.
            this.transform.parent = null;
        }
        if (!ManualMouseOrbit.isLocked) {
            this.x = this.x + cInput.GetAxisRaw("Mouse X") * this.xSpeed * 0.02f;
            if (!this.yInverted) {
                this.y = this.y + cInput.GetAxisRaw("Mouse Y") * this.ySpeed * 0.02f;
            }
            else {
                this.y = this.y - cInput.GetAxisRaw("Mouse Y") * this.ySpeed * 0.02f;
            }
            // yMinLimit is never assigned in this class, so pitch is clamped to 0..60 degrees.
            this.y = ManualMouseOrbit.ClampAngle(this.y, this.yMinLimit, this.yMaxLimit);
        }
        if (CombatController.Target == null) {
            if (!LocomotionController.IsPressingMoveKeys()) {
                this.rotation = Quaternion.Euler(this.y, this.x, 0f);
            }
            else {
                this.rotation = Quaternion.Euler(this.y, this.x, 0f);
            }
        }
        else {
            // With a combat target, yaw follows the forward of the body's parent while pitch stays
            // with the mouse. The Lerp at 0.5 covers half the remaining turn each frame.
            this.newRot = Quaternion.LookRotation(this.target.parent.forward);
            this.newRot = Quaternion.Euler(this.y, this.newRot.eulerAngles.y, this.newRot.eulerAngles.z);
            this.rotation = Quaternion.Lerp(this.transform.rotation, this.newRot, 0.5f);
        }
        // The collision and zoom pass runs once against the old orientation and again after the
        // new rotation is applied, so distance can move by up to 2 × zoomSpeed per frame.
        if (this.target != null) {
            this.collisionTest();
            this.doZoom();
        }
        this.transform.rotation = this.rotation;
        if (this.target != null) {
            this.collisionTest();
            this.doZoom();
        }
    }
    else {
        if (this.transform.parent == null) {
            // player is set by LateUpdate, so it exists once first person has been entered through
            // enterFirstPerson.
            this.transform.parent = this.player.transform;
        }
        this.headX = this.headX + cInput.GetAxisRaw("Mouse X") * this.xSpeed * 0.02f;
        if (!this.yInverted) {
            this.headY = this.headY + cInput.GetAxisRaw("Mouse Y") * this.ySpeed * 0.02f;
        }
        else {
            this.headY = this.headY - cInput.GetAxisRaw("Mouse Y") * this.ySpeed * 0.02f;
        }
        this.headY = ManualMouseOrbit.ClampAngle(this.headY, this.minHY, this.maxHY);
        if (this.wasMoving) {
            this.headX = this.transform.localEulerAngles.y;
            this.wasMoving = false;
        }
        // Yaw is limited to ±60 degrees around the body's local yaw. For example, a body local yaw
        // of 30 allows -30..90.
        this.headX = ManualMouseOrbit.ClampAngle(this.headX, this.minHX + this.target.localRotation.eulerAngles.y, this.maxHX + this.target.localRotation.eulerAngles.y);
        if (!LocomotionController.IsPressingMoveKeys()) {
            Quaternion headRotation = Quaternion.Euler(new Vector3(this.headY, this.headX, 0f));
            this.transform.localRotation = headRotation;
        }
        else {
            // While moving, yaw follows the current local yaw and only pitch comes from the mouse.
            // The orbit angles are kept in sync, so leaving first person starts from this view.
            Quaternion moveRotation = Quaternion.Euler(new Vector3(this.headY, this.transform.localEulerAngles.y, 0f));
            this.transform.localRotation = moveRotation;
            this.wasMoving = true;
            this.angles = this.transform.eulerAngles;
            this.x = this.angles.y;
            this.y = this.angles.x;
        }
    }
}
/// <summary>
/// Runs after Update, so the position uses this frame's rotation and distance.
/// </summary>
private void LateUpdate () {
    if (this.target != null && !ManualMouseOrbit.released && Vector3.Distance(this.transform.position, this.target.transform.position) < 1.6f) {
        ManualMouseOrbit.released = true;
    }
    if (this.target == null && ManualMouseOrbit.released) {
        return;
    }
    if (this.target == null && GameObject.FindWithTag("Player") == null) {
        return;
    }
    // The first time a tagged player exists, its root is remembered as player and playerTransform,
    // and the orbit target becomes its myBody.
    if (this.target == null && GameObject.FindWithTag("Player") != null) {
        this.target = GameObject.FindWithTag("Player").transform;
        this.playerTransform = this.target;
        this.target = GameObject.FindWithTag("Player").GetComponent<LocomotionController>().myBody;
        this.player = GameObject.FindWithTag("Player");
    }
    else if (this.target != null && this.target.tag != "Player" && GameObject.FindWithTag("Player") != null) {
        this.target = GameObject.FindWithTag("Player").GetComponent<LocomotionController>().myBody;
    }
    if (!this.firstPersonLock) {
        if (this.target != null) {
            // For example, distance 0.585 with an identity rotation puts the camera at the target
            // plus (0, 0.16, -0.585).
            this.transform.position = this.rotation * new Vector3(0f, 0f, -this.distance) + (this.target.position + this.offset);
        }
        // Reading the angles back keeps x and y equal to the applied rotation, including the
        // Lerp-smoothed combat rotation.
        this.angles = this.transform.eulerAngles;
        this.x = this.angles.y;
        this.y = this.angles.x;
    }
    if (Input.GetAxis("Mouse ScrollWheel") != 0f) {
        this.zoom();
    }
}
/// <summary>
/// Leaves distance and the transform alone; the next Update rebuilds the rotation from x = y = 0,
/// subject to the pitch clamp.
/// </summary>
public void reset () {
    this.offset = new Vector3(0f, 0.16f, 0f);
    this.x = 0f;
    this.y = 0f;
    this.angles = Vector3.zero;
}
/// <summary>
/// A coroutine that acts only in first person. Each of its 5 steps moves the local position 0.0075
/// units along each axis (Lerp 0.1 toward +0.075), waits 0.1 s and then restores it, about 0.5 s in
/// all.
/// </summary>
public IEnumerator shake () {
    if (this.firstPersonLock) {
        Vector3 tPos = this.transform.localPosition;
        int i = 0;
        while (i < 5) {
            Vector3 newPos = new Vector3(tPos.x + 0.075f, tPos.y + 0.075f, tPos.z + 0.075f);
            this.transform.localPosition = new Vector3(Mathf.Lerp(tPos.x, newPos.x, 0.1f), Mathf.Lerp(tPos.y, newPos.y, 0.1f), Mathf.Lerp(tPos.z, newPos.z, 0.1f));
            yield return new WaitForSeconds(0.1f);
            this.transform.localPosition = tPos;
            i++;
        }
    }
}
/// <summary>
/// Moves rendering from this Camera to every object tagged "oculusCamera". The array is rebuilt by
/// the tag search on each call.
/// </summary>
public void oculusOn () {
    if (!this.oculusRiftCameraHolder.activeSelf) {
        this.oculusRiftCameraHolder.SetActive(true);
    }
    ManualMouseOrbit.oculusActive = true;
    this.GetComponent<Camera>().enabled = false;
    this.oculusCameras = GameObject.FindGameObjectsWithTag("oculusCamera");
    for (int i = 0; i < this.oculusCameras.Length; i++) {
        this.oculusCameras[i].GetComponent<Camera>().enabled = true;
    }
}
public void oculusOff () {
    if (this.oculusRiftCameraHolder.activeSelf) {
        this.oculusRiftCameraHolder.SetActive(false);
    }
    ManualMouseOrbit.oculusActive = false;
    this.GetComponent<Camera>().enabled = true;
    this.oculusCameras = GameObject.FindGameObjectsWithTag("oculusCamera");
    for (int i = 0; i < this.oculusCameras.Length; i++) {
        this.oculusCameras[i].GetComponent<Camera>().enabled = false;
    }
    // Also destroys the cloned VR GUI surface, found by name, and clears VRGUI.isInitialized.
    if (GameObject.Find("VRGUIFlatSurface(Clone)") != null) {
        UnityEngine.Object.Destroy(GameObject.Find("VRGUIFlatSurface(Clone)"));
        VRGUI.isInitialized = false;
    }
}
/// <summary>
/// Only flips the flag; it takes effect the next time enterFirstPerson or zoom enters or leaves
/// first person.
/// </summary>
public void toggleOculus () {
    if (this.activateOculus) {
        this.activateOculus = false;
    }
    else {
        this.activateOculus = true;
    }
}
private void collisionTest () {
    // Skipped while jumping, which leaves distance and isColliding unchanged.
    if (this.target.root.GetComponent<LocomotionController>().IsJumping()) {
        return;
    }
    RaycastHit hitInfo;
    List<Vector3> collisionPoints = new List<Vector3>();
    if (this.me == null) {
        this.me = this.GetComponent<Camera>();
    }
    this.playerDistance = Vector3.Distance(this.transform.position, this.target.transform.position);
    // The view height at distance d is 2·d·tan(fov/2). With fov 60 and d 0.585 that is about
    // 0.675, and the width is that height times the aspect.
    this.fHeight = 2f * this.playerDistance * Mathf.Tan(this.me.fieldOfView * 0.5f * Mathf.Deg2Rad);
    this.fWidth = this.fHeight * this.me.aspect;
    this.fCenter = this.target.transform.position;
    // The corners are offset along world X and Y, not along the camera's axes.
    this.charCorners[0] = new Vector3(this.fCenter.x + this.fWidth / 2f, this.fCenter.y + this.fHeight / 2f, this.fCenter.z);
    this.charCorners[1] = new Vector3(this.fCenter.x - this.fWidth / 2f, this.fCenter.y - this.fHeight / 2f, this.fCenter.z);
    this.charCorners[2] = new Vector3(this.fCenter.x - this.fWidth / 2f, this.fCenter.y + this.fHeight / 2f, this.fCenter.z);
    this.charCorners[3] = new Vector3(this.fCenter.x + this.fWidth / 2f, this.fCenter.y - this.fHeight / 2f, this.fCenter.z);
    // Because the value is negative, cfCenter lies 0.25 behind the camera, so the rays also catch
    // walls just behind it.
    this.cameraDistance = -0.25f;
    this.cfCenter = this.transform.position + this.transform.forward * this.cameraDistance;
    Vector3 closestPoint;
    int layer = LayerMask.NameToLayer("Default");
    int layerMask = 1 << layer;
    // Only the Default layer is tested: one ray from the target centre, then four from the
    // corners, each stopping at cfCenter.
    if (Physics.Raycast(this.fCenter, (this.cfCenter - this.fCenter).normalized, out hitInfo, Vector3.Distance(this.fCenter, this.cfCenter), layerMask)) {
        collisionPoints.Add(hitInfo.point);
    }
    for (int i = 0; i < this.charCorners.Length; i++) {
        if (Physics.Raycast(this.charCorners[i], (this.cfCenter - this.charCorners[i]).normalized, out hitInfo, Vector3.Distance(this.charCorners[i], this.cfCenter), layerMask)) {
            collisionPoints.Add(hitInfo.point);
        }
    }
    if (collisionPoints.Count > 0) {
        // Starting at infinity means any real hit counts as closer.
        closestPoint = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
        foreach (Vector3 point in collisionPoints) {
            if (Vector3.Distance(point, this.player.transform.position) < Vector3.Distance(closestPoint, this.player.transform.position)) {
                closestPoint = point;
            }
        }
        // Hits farther than maxDistance + 0.3 (1.8) are ignored. Distances are measured from
        // player, not from the body target, and the extra 0.05 keeps the camera just off the
        // surface.
        if (Vector3.Distance(closestPoint, this.player.transform.position) < this.maxDistance + 0.3 && Vector3.Distance(closestPoint, this.player.transform.position) < this.collisionDistance) {
            this.distance = Vector3.Distance(closestPoint, this.player.transform.position) + 0.05f;
            this.isColliding = true;
            this.collisionDistance = this.distance;
        }
    }
    else {
        // With no hits the collision state is cleared, so doZoom can return toward
        // preferredDistance.
        this.isColliding = false;
        this.collisionDistance = 1000f;
    }
}
/// <summary>
/// Steps by zoomSpeed with a ±0.1 dead band. For example, preferred 0.585 and distance 0.9 go 0.8,
/// then 0.7, then stop at 0.6.
/// </summary>
private void doZoom () {
    if (!this.isColliding) {
        if (this.distance > this.preferredDistance + 0.1f) {
            this.distance = this.distance - this.zoomSpeed;
        }
        else {
            if (this.distance < this.preferredDistance - 0.1f) {
                this.distance = this.distance + this.zoomSpeed;
            }
        }
    }
}
private void zoom () {
    // The >= test allows one step below minDistance. From 0.585 one step gives 0.485, which the
    // check below snaps to 0.5 before entering first person.
    if (Input.GetAxis("Mouse ScrollWheel") > 0 && this.preferredDistance >= this.minDistance) {
        this.preferredDistance = this.preferredDistance - this.zoomSpeed;
    }
    else {
        if (Input.GetAxis("Mouse ScrollWheel") < 0 && this.preferredDistance < this.maxDistance) {
            // Scrolling out first leaves first person. Update runs once so the orbit branch
            // detaches the camera now, then the Player layer and the depth-of-field settings are
            // restored.
            if (this.firstPersonLock) {
                this.firstPersonLock = false;
                this.Update();
                int playerLayer = LayerMask.NameToLayer("Player");
                this.GetComponent<Camera>().cullingMask |= 1 << playerLayer;
                this.GetComponent<DepthOfFieldScatter>().focalSize = 0.2f;
                this.GetComponent<DepthOfFieldScatter>().maxBlurSize = 1.7f;
                if (this.activateOculus) {
                    this.oculusOff();
                }
            }
            // Because the test uses <, one step can pass maxDistance, for example 1.485 to 1.585.
            this.preferredDistance = this.preferredDistance + this.zoomSpeed;
        }
    }
    if (Input.GetAxis("Mouse ScrollWheel") > 0 && this.preferredDistance <= this.minDistance + 0.001) {
        this.preferredDistance = this.minDistance;
        this.enterFirstPerson();
    }
    // Applies one zoom step at once rather than waiting for the next Update.
    this.doZoom();
}
public void enterFirstPerson () {
    // Repeated calls while already locked do nothing.
    if (!this.firstPersonLock) {
        this.firstPersonLock = true;
        int playerLayer = LayerMask.NameToLayer("Player");
        // Hides the Player layer so the body does not block the head view.
        this.GetComponent<Camera>().cullingMask &= ~(1 << playerLayer);
        this.preLockPosition = this.transform.localPosition;
        this.preLockRotation = this.transform.localEulerAngles;
        // Puts the camera at a fixed point in the player's local space. Update's first-person
        // branch then parents it and drives its local rotation.
        this.transform.position = this.player.transform.TransformPoint(new Vector3(-0.002374045f, 0.118679397f, -0.00701242499f));
        this.transform.rotation = Quaternion.Euler(new Vector3(12.4997234f, 123.525696f, 0.06819192f)) * Quaternion.Inverse(this.player.transform.rotation);
        this.GetComponent<DepthOfFieldScatter>().focalSize = 0.52f;
        this.GetComponent<DepthOfFieldScatter>().maxBlurSize = 1.66f;
        if (this.activateOculus) {
            this.oculusOn();
        }
    }
}
/// <summary>
/// Hides and locks the cursor and lets this camera and MouseLook follow the mouse; CursorOn does
/// the reverse.
/// </summary>
public static void CursorOff () {
    ManualMouseOrbit.unfreezeCamera();
    MouseLook.UnlockMouseLook();
    Cursor.visible = false;
    Screen.lockCursor = true;
}
public static void CursorOn () {
    ManualMouseOrbit.freezeCamera();
    MouseLook.LockMouseLook();
    Cursor.visible = true;
    Screen.lockCursor = false;
}
public static void freezeCamera () {
    ManualMouseOrbit.isLocked = true;
}
public static void unfreezeCamera () {
    ManualMouseOrbit.isLocked = false;
}
/// <summary>
/// A plain clamp with no wrapping, so 350 with limits -60..60 becomes 60, not -10.
/// </summary>
public static float ClampAngle (float angle, float min, float max) {
    return Mathf.Clamp(angle, min, max);
}
}
