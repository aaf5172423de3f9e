// Stand-in for the runtime transform gizmo asset's GizmoControllerCS: shows/hides a gizmo on a selected transform,
// hit-tests its three axis handles against the mouse on screen, and drags the object along the grabbed axis (TRANSLATE, the only mode src uses).
using UnityEngine;

public class GizmoControllerCS : MonoBehaviour
{
    public enum GIZMO_MODE { TRANSLATE }

    /// <summary>Handle length as a fraction of the camera distance, so handles keep their size on screen.</summary>
    const float HandleScale = 0.15f;
    /// <summary>How near (pixels) the mouse must be to a handle to be over it.</summary>
    const float PickPixels = 10f;
    const float MoveSnapIncrement = 1f;

    private bool hidden = true;
    private bool snapping;
    private Transform selected;
    private int dragAxis = -1;
    private Vector3 lastMouse;
    private Vector3 dragStart;
    private float dragDistance;

    private static readonly Vector3[] Axes = { Vector3.right, Vector3.up, Vector3.forward };

    public void Show(GIZMO_MODE newMode) { hidden = false; }

    public void Hide() { hidden = true; dragAxis = -1; }

    public bool IsHidden() => hidden;

    public void SetSnapping(bool snap) { snapping = snap; }

    public void SetSelectedObject(Transform target) { selected = target; dragAxis = -1; }

    public Transform GetSelectedObject() => selected;

    /// <summary>True when the gizmo is shown on a selected object and the mouse is over one of its axis handles.</summary>
    public bool IsOverAxis() => dragAxis >= 0 || HoveredAxis() >= 0;

    void Update()
    {
        if (hidden || selected == null) { dragAxis = -1; return; }
        Vector3 mouse = Input.mousePosition;
        if (dragAxis < 0)
        {
            if (Input.GetMouseButtonDown(0))
            {
                dragAxis = HoveredAxis();
                lastMouse = mouse;
                dragStart = selected.position;
                dragDistance = 0f;
            }
            return;
        }
        if (!Input.GetMouseButton(0)) { dragAxis = -1; return; }

        // Mouse movement along the axis' on-screen direction, converted to world units.
        Camera cam = Camera.main;
        if (cam == null) return;
        Vector3 axis = Axes[dragAxis];
        float handle = HandleLength(cam, dragStart);
        Vector3 a = cam.WorldToScreenPoint(dragStart), b = cam.WorldToScreenPoint(dragStart + axis * handle);
        Vector2 screenAxis = new Vector2(b.x - a.x, b.y - a.y);
        float pixels = screenAxis.magnitude;
        if (pixels < 0.001f) return;
        Vector2 delta = new Vector2(mouse.x - lastMouse.x, mouse.y - lastMouse.y);
        lastMouse = mouse;
        dragDistance += Vector2.Dot(delta, screenAxis / pixels) * handle / pixels;
        float moved = snapping ? Mathf.Round(dragDistance / MoveSnapIncrement) * MoveSnapIncrement : dragDistance;
        selected.position = dragStart + axis * moved;
    }

    private float HandleLength(Camera cam, Vector3 at) => Vector3.Distance(cam.transform.position, at) * HandleScale;

    /// <summary>Index of the axis handle (0 x, 1 y, 2 z) nearest the mouse within PickPixels, or -1.</summary>
    private int HoveredAxis()
    {
        if (hidden || selected == null) return -1;
        Camera cam = Camera.main;
        if (cam == null) return -1;
        Vector3 pos = selected.position;
        Vector3 o = cam.WorldToScreenPoint(pos);
        if (o.z <= 0f) return -1;
        float handle = HandleLength(cam, pos);
        Vector2 m = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        int best = -1;
        float bestDist = PickPixels;
        for (int i = 0; i < Axes.Length; i++)
        {
            Vector3 e = cam.WorldToScreenPoint(pos + Axes[i] * handle);
            float d = DistanceToSegment(m, new Vector2(o.x, o.y), new Vector2(e.x, e.y));
            if (d <= bestDist) { bestDist = d; best = i; }
        }
        return best;
    }

    private static float DistanceToSegment(Vector2 p, Vector2 a, Vector2 b)
    {
        Vector2 ab = b - a;
        float len2 = Vector2.Dot(ab, ab);
        float t = len2 > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / len2) : 0f;
        return Vector2.Distance(p, a + ab * t);
    }
}
