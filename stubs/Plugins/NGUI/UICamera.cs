// Stand-in for NGUI's UICamera (the event system): selection, hovered object, current touch id, and
// Click, which delivers a click to a UI object the way NGUI does (OnPress, OnSelect, OnClick messages).
// Also NGUITools.SetActive, UIScrollView, UIFollowTarget and TweenAlpha (both only hold their fields).
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>-1 left button, -2 right, -3 middle while a click is delivered.</summary>
    public static int currentTouchID = -100;
    public static GameObject hoveredObject;

    static GameObject mSelected;

    public static GameObject selectedObject
    {
        get => mSelected != null ? mSelected : null;
        set
        {
            GameObject old = selectedObject;
            if (old == value) return;
            mSelected = value;
            if (old != null) old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
            if (value != null) value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>True while the selected object is an active input field.</summary>
    public static bool inputHasFocus
    {
        get
        {
            var sel = selectedObject;
            return sel != null && sel.activeInHierarchy && sel.GetComponent<UIInput>() != null;
        }
    }

    /// <summary>
    /// Clicks a UI object: it becomes hovered and selected, gets OnPress(true), then OnClick.
    /// touchID: -1 left button (default), -2 right, -3 middle.
    /// </summary>
    public static void Click(GameObject go, int touchID = -1)
    {
        if (go == null || !go.activeInHierarchy) return;
        int prev = currentTouchID;
        currentTouchID = touchID;
        try
        {
            hoveredObject = go;
            selectedObject = go;
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
        finally { currentTouchID = prev; }
    }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }
}

public class UIScrollView : MonoBehaviour
{
    Vector3 mStartPosition;
    bool mStarted;

    void Awake()
    {
        mStartPosition = transform.localPosition;
        mStarted = true;
    }

    /// <summary>Scrolls back to where the view started.</summary>
    public void ResetPosition()
    {
        if (mStarted) transform.localPosition = mStartPosition;
    }
}

/// <summary>Keeps a UI element over a world object as seen by the UI camera; with no UI camera here it only holds the target.</summary>
public class UIFollowTarget : MonoBehaviour
{
    public Transform target;
}

/// <summary>NGUI's alpha tween; src only declares an array of them for the hotkey highlights.</summary>
public class TweenAlpha : MonoBehaviour
{
}
