/*
 * Copies an object's name, parent and local transform to other Photon clients: beginSendWeaponInfo
 * sends a buffered RPC, and each remote copy applies it to itself.
 */
using UnityEngine;

public class networkSyncName : Photon.MonoBehaviour
{

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }
    public void beginSendWeaponInfo()
    {

        photonView.RPC("sendWeaponInfo", PhotonTargets.OthersBuffered, photonView.viewID, this.gameObject.name, this.transform.parent.name, this.transform.localPosition, this.transform.localRotation, this.transform.localScale);
    }

    [RPC]
    private void sendWeaponInfo(int viewID, string name, string parentName, Vector3 position, Quaternion rotation, Vector3 scale)
    {
        if (viewID == photonView.viewID)
        {
            this.gameObject.name = name;
            this.transform.parent = GameObject.Find(parentName).transform;
            this.transform.localScale = scale;
            this.transform.localRotation = rotation;
            // Set after re-parenting, so these local values are read relative to the parent found
            // by name.
            this.transform.localPosition = position;
        }
    }
}
