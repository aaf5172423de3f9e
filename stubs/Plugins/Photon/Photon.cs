// Stand-in for Photon PUN (compiled into Assembly-CSharp, where PUN's own enums already live): an
// offline room in which this client is the only player and the master. Photon.MonoBehaviour,
// PhotonView (ids, ownership, RPC: targets that include this client run the [RPC] methods of the
// view's GameObject by reflection, "Others" reach nobody), PhotonNetwork (Instantiate from Resources,
// Destroy, Disconnect, peer settings), PhotonPlayer, PhotonStream, PhotonMessageInfo, PhotonTargets,
// ViewSynchronization, GetPhotonView().
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public enum ViewSynchronization { Off, ReliableDeltaCompressed, Unreliable, UnreliableOnChange }

public class PhotonPlayer
{
    public readonly int ID;
    public readonly bool isLocal;
    public string name;

    public PhotonPlayer(bool isLocal, int actorID, string name)
    {
        this.isLocal = isLocal;
        ID = actorID;
        this.name = name;
    }

    public bool isMasterClient => PhotonNetwork.masterClient == this;

    public override string ToString() => "#" + ID.ToString("00") + " '" + name + "'";
}

public class PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;
    public readonly double timestamp;

    public PhotonMessageInfo(PhotonPlayer player, double timestamp, PhotonView view)
    {
        sender = player;
        this.timestamp = timestamp;
        photonView = view;
    }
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
    public object[] instantiationData;

    void Awake()
    {
        if (viewID == 0) viewID = PhotonNetwork.AllocateViewID();
    }

    public bool isSceneView => ownerId == 0;
    public PhotonPlayer owner => isSceneView ? PhotonNetwork.masterClient : PhotonNetwork.player.ID == ownerId ? PhotonNetwork.player : null;
    public bool isMine => ownerId == PhotonNetwork.player.ID || (isSceneView && PhotonNetwork.isMasterClient);

    /// <summary>Calls the [RPC] method methodName on the components of this GameObject, for each target that includes
    /// this client (All*, MasterClient: this client is the master); Others* reach nobody in the offline room.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.inRoom)
        {
            Debug.LogError("RPC \"" + methodName + "\" could not be sent: not in a room (not connected).");
            return;
        }
        if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered) return;
        ExecuteRpc(methodName, parameters ?? new object[0], PhotonNetwork.player);
    }

    internal void ExecuteRpc(string methodName, object[] args, PhotonPlayer sender)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        bool found = false;
        foreach (var mb in GetComponents<UnityEngine.MonoBehaviour>())
        {
            if (mb == null) continue;
            for (Type t = mb.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
            {
                var method = t.GetMethods(flags | BindingFlags.DeclaredOnly).FirstOrDefault(m =>
                    m.Name == methodName && m.IsDefined(typeof(RPC), true) && ArgsFit(m.GetParameters(), args));
                if (method == null) continue;
                found = true;
                var ps = method.GetParameters();
                object[] call = args;
                if (ps.Length == args.Length + 1)
                {
                    call = new object[ps.Length];
                    Array.Copy(args, call, args.Length);
                    call[args.Length] = new PhotonMessageInfo(sender, PhotonNetwork.time, this);
                }
                try { method.Invoke(mb, call); }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
                break;
            }
        }
        if (!found)
            Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [RPC](C#) or @RPC(JS) property! Args: "
                + string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name)));
    }

    static bool ArgsFit(ParameterInfo[] ps, object[] args)
    {
        int n = ps.Length;
        if (n == args.Length + 1 && ps[n - 1].ParameterType == typeof(PhotonMessageInfo)) n--;
        if (n != args.Length) return false;
        for (int i = 0; i < n; i++)
        {
            Type pt = ps[i].ParameterType;
            if (args[i] == null ? pt.IsValueType : !pt.IsInstanceOfType(args[i])) return false;
        }
        return true;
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

    static readonly PhotonPlayer localPlayer = new PhotonPlayer(true, 1, "");
    static bool offline = true;   // in the offline room
    static int lastViewNumber;

    public static PhotonPlayer player => localPlayer;
    public static PhotonPlayer masterClient => inRoom ? localPlayer : null;
    public static PhotonPlayer[] playerList => inRoom ? new[] { localPlayer } : new PhotonPlayer[0];
    public static bool isMasterClient => masterClient == localPlayer;
    public static bool connected => offline;
    public static bool inRoom => offline;

    /// <summary>Offline mode: true while in the offline room. Setting it true (after a Disconnect) enters the room again.</summary>
    public static bool offlineMode { get => offline; set => offline = value; }

    /// <summary>While false, incoming messages wait; the offline room gets none, so this only keeps the flag.</summary>
    public static bool isMessageQueueRunning { get; set; } = true;

    public static double time => Time.time;

    internal static int AllocateViewID() => localPlayer.ID * 1000 + (++lastViewNumber);

    /// <summary>Leaves the offline room: afterwards Instantiate and RPC fail until offlineMode is set again.</summary>
    public static void Disconnect()
    {
        offline = false;
    }

    /// <summary>Instantiates the prefab registered under prefabName (Resources) for this player, with fresh view ids.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group) =>
        Instantiate(prefabName, position, rotation, group, null);

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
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
            view.ownerId = localPlayer.ID;
            view.instantiationData = data;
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

public static class PhotonViewExtensions
{
    public static PhotonView GetPhotonView(this GameObject go) => go.GetComponent<PhotonView>();
}
