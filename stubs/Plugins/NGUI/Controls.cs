// Stand-in for NGUI's interactive controls: UIButtonColor (state, defaultColor), UIButton (onClick),
// UIInput (value/text mirrored into its label, selection, typing from Input.inputString, onSubmit,
// onChange), UIPopupList (items, value, open/close on OnClick, onChange), UIEventListener.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    State mState = State.Normal;
    int mStateFrame;
    Color mDefaultColor = Color.white;
    bool mInitDone;

    void Init()
    {
        if (mInitDone) return;
        mInitDone = true;
        var w = GetComponent<UIWidget>();
        if (w != null) mDefaultColor = w.color;
    }

    /// <summary>The widget's colour when the button is in its normal state.</summary>
    public Color defaultColor
    {
        get { Init(); return mDefaultColor; }
        set
        {
            Init();
            mDefaultColor = value;
            if (mState == State.Normal)
            {
                var w = GetComponent<UIWidget>();
                if (w != null) w.color = value;
            }
        }
    }

    public State state
    {
        get => mState;
        set { mState = value; mStateFrame = Time.frameCount; }
    }

    void OnPress(bool isPressed)
    {
        if (enabled) state = isPressed ? State.Pressed : State.Hover;
    }

    // A click comes from the host in one go, so the pointer is over the button only on the frame of the
    // click and the next one; after that the button goes back to Normal.
    void LateUpdate()
    {
        if ((mState == State.Pressed || mState == State.Hover) && Time.frameCount > mStateFrame + 1)
            mState = State.Normal;
    }
}

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (enabled) EventDelegate.Execute(onClick);
    }
}

public class UIInput : MonoBehaviour
{
    public static UIInput selection;

    public UILabel label;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected string mValue = "";

    /// <summary>The text of the input; setting it also shows it in the label and runs onChange if it changed.</summary>
    public string value
    {
        get => mValue;
        set
        {
            if (value == null) value = "";
            bool changed = mValue != value;
            mValue = value;
            if (label == null) label = GetComponentInChildren<UILabel>();
            if (label != null) label.text = mValue;
            if (changed) EventDelegate.Execute(onChange);
        }
    }

    public string text { get => value; set => this.value = value; }

    public bool isSelected
    {
        get => selection == this;
        set
        {
            if (value) UICamera.selectedObject = gameObject;
            else if (selection == this) UICamera.selectedObject = null;
        }
    }

    public void RemoveFocus() => isSelected = false;

    void OnSelect(bool selected)
    {
        if (selected) selection = this;
        else if (selection == this) selection = null;
    }

    // While selected, the typed characters go into the value; Enter submits, Backspace deletes.
    void Update()
    {
        if (selection != this) return;
        string typed = Input.inputString;
        bool submitted = false;
        if (!string.IsNullOrEmpty(typed))
        {
            string v = mValue;
            foreach (char c in typed)
            {
                if (c == '\b') { if (v.Length > 0) v = v.Substring(0, v.Length - 1); }
                else if (c == '\n' || c == '\r') submitted = true;
                else if (c >= ' ') v += c;
            }
            value = v;
        }
        if (!submitted && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))) submitted = true;
        if (submitted && selection == this) EventDelegate.Execute(onSubmit);
    }

    void OnDisable()
    {
        if (selection == this) UICamera.selectedObject = null;
    }
}

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string mSelectedItem;
    GameObject mChild;

    public bool isOpen => mChild != null;

    /// <summary>The chosen item; setting it closes the list and runs onChange.</summary>
    public string value
    {
        get => mSelectedItem;
        set
        {
            mSelectedItem = value;
            if (mChild != null) Close();
            if (value != null) EventDelegate.Execute(onChange);
        }
    }

    // Clicking the popup opens its list, clicking it again closes it.
    void OnClick()
    {
        if (!enabled) return;
        if (mChild == null) Show();
        else Close();
    }

    /// <summary>Opens the list: a child "Drop-down List" with one clickable label per item, named as the item.</summary>
    void Show()
    {
        if (mChild != null || items.Count == 0) return;
        mChild = new GameObject("Drop-down List");
        mChild.transform.parent = transform;
        mChild.transform.localPosition = Vector3.zero;
        mChild.layer = gameObject.layer;
        foreach (string item in items)
        {
            var go = new GameObject(item);
            go.transform.parent = mChild.transform;
            go.layer = gameObject.layer;
            go.AddComponent<UILabel>().text = item;
            string chosen = item;
            go.AddComponent<UIEventListener>().onClick = _ => value = chosen;
        }
    }

    void Close()
    {
        if (mChild == null) return;
        Destroy(mChild);
        mChild = null;
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;

    void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }
}
