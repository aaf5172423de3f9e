// Stand-in for Photon PUN (compiled into Assembly-CSharp, where PUN's own enums already live): an
// offline room in which this client is the only player and the master. Photon.MonoBehaviour,
// PhotonView (ids, ownership, RPC: "Others" are nobody here, "All" runs on this client), PhotonNetwork
// (Instantiate from Resources, Destroy, Disconnect, peer settings), PhotonPlayer, PhotonStream,
// PhotonMessageInfo, PhotonTargets, ViewSynchronization, GetPhotonView().
using System.Collections.Generic;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}

public enum PhotonTargets { All, Others, OthersBuffered }

public enum ViewSynchronization { Off }

public class PhotonPlayer
{
    public readonly int ID;

    public PhotonPlayer(int actorID) { ID = actorID; }
}

/// <summary>The sender and time of an OnPhotonSerializeView call.</summary>
public class PhotonMessageInfo
{
}

/// <summary>The data of one OnPhotonSerializeView call: written values in order, or values to read in order.</summary>
public class PhotonStream
{
    readonly bool write;
    readonly List<object> data;
    int readIndex;

    public PhotonStream(bool write, object[] incomingData)
    {
        this.write = write;
        data = incomingData == null ? new List<object>() : new List<object>(incomingData);
    }

    public bool isWriting => write;
    public bool isReading => !write;

    public void SendNext(object obj)
    {
        if (!write) { Debug.LogError("Error: you cannot write/send to this stream as it's not in write mode"); return; }
        data.Add(obj);
    }

    public object ReceiveNext()
    {
        if (write) { Debug.LogError("Error: you cannot read this stream as it's not in read mode"); return null; }
        return data[readIndex++];
    }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    public int viewID;
    public int ownerId;                  // 0: a scene view, owned by the master client
    public Component observed;
    public ViewSynchronization synchronization = ViewSynchronization.Off;

    void Awake()
    {
        if (viewID == 0) viewID = PhotonNetwork.AllocateViewID();
    }

    bool isSceneView => ownerId == 0;
    public PhotonPlayer owner => isSceneView ? PhotonNetwork.masterClient : PhotonNetwork.player.ID == ownerId ? PhotonNetwork.player : null;
    public bool isMine => ownerId == PhotonNetwork.player.ID || (isSceneView && PhotonNetwork.isMasterClient);

    /// <summary>Sends the call to the targets: "Others" are nobody in the offline room; "All" is this
    /// client, which runs the method on this view's object at once.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.inRoom)
            Debug.LogError("RPC \"" + methodName + "\" could not be sent: not in a room (not connected).");
        else if (target == PhotonTargets.All)
            foreach (var mb in GetComponents<UnityEngine.MonoBehaviour>())
                mb.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)?.Invoke(mb, parameters);
    }

    public override string ToString() => string.Format("View ({0}) {1} on {2}", viewID, isSceneView ? "(scene)" : "", gameObject != null ? gameObject.name : "GO==null");
}

/// <summary>PUN's connection to the server; here it only keeps its settings.</summary>
public class NetworkingPeer
{
    public int DisconnectTimeout = 10000;   // ms without a server answer before the client disconnects
    public int SentCountAllowance = 5;      // resends before a reliable command counts as lost
}

public static class PhotonNetwork
{
    public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();

    internal static readonly PhotonPlayer player = new PhotonPlayer(1);
    internal static bool inRoom = true;   // in the offline room until Disconnect
    static int lastViewNumber;

    internal static PhotonPlayer masterClient => inRoom ? player : null;
    public static bool isMasterClient => inRoom;

    /// <summary>While false, incoming messages wait; the offline room gets none, so this only keeps the flag.</summary>
    public static bool isMessageQueueRunning { get; set; } = true;

    internal static int AllocateViewID() => player.ID * 1000 + (++lastViewNumber);

    /// <summary>Leaves the offline room: afterwards Instantiate and RPC fail.</summary>
    public static void Disconnect()
    {
        inRoom = false;
    }

    /// <summary>Instantiates the prefab registered under prefabName (Resources) for this player, with fresh view ids.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        if (!inRoom)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: Disconnected");
            return null;
        }
        var prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
            return null;
        }
        var go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
        foreach (var view in go.GetComponentsInChildren<PhotonView>(true))
        {
            view.viewID = AllocateViewID();
            view.ownerId = player.ID;
        }
        return go;
    }
    /// <summary>Destroys a networked object this client may remove (its own, or any as master).</summary>
    public static void Destroy(GameObject targetGo)
    {
        if (targetGo == null) return;
        var view = targetGo.GetComponent<PhotonView>();
        if (view == null)
        {
            Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + targetGo);
            return;
        }
        if (!view.isMine && !isMasterClient)
        {
            Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + view);
            return;
        }
        UnityEngine.Object.Destroy(targetGo);
    }
}

public static class Extensions
{
    public static PhotonView GetPhotonView(this GameObject go) => go.GetComponent<PhotonView>();
}
