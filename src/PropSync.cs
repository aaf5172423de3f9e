/*
 * For a networked prop, setting IsEditing sends the prop's transform through GOD.netController,
 * and while DestroySelf is true, PropDestruction is called for the prop every frame.
 */
using UnityEngine;

[RequireComponent(typeof(BoxSelector))]
public class PropSync : MonoBehaviour
{

    public int PropType;
    public int ID;
    private bool isEditing;
    public bool IsEditing
    {
        get
        {
            return isEditing;
        }
        set
        {
            isEditing = value;
            GOD.netController.PropTransformUpdate(gameObject);

        }
    }
    public bool DestroySelf;
    public void Update()
    {
        if (DestroySelf)
        {
            GOD.netController.PropDestruction(gameObject);
        }
    }
}
