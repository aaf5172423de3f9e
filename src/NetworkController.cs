/*
 * Runs a Unity client's whole SmartFox session: it connects, logs in, joins one MMO room, spawns
 * the local player, then streams that player's state to a server extension and applies what other
 * clients send back. Outgoing data is packed into SFSObjects and sent as ExtensionRequests, either
 * on the repeating timers set up in Start or from public calls made by gameplay code. Incoming
 * extension replies enter OnExtensionResponse and are routed by command name to the Received
 * handlers. Area-of-interest updates create and destroy the GameObjects held in the remote player,
 * monster and prop dictionaries, which the handlers then look up by SFSUser or IMMOItem. The
 * isJoined and IsLoggedIn flags gate most sends and receives, and SmartFox events are dispatched
 * from FixedUpdate, where ProcessEvents is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RPGBox.Beings;
using RPGBox.Storage;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Logging;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using UnityThreading;

/// <summary>
/// Lives on the same GameObject as a LoginController, because OnRoomJoin fetches and disables that
/// component once the room has been joined.
/// </summary>
public class NetworkController : MonoBehaviour
{
    
    /// <summary>
    /// Room joined in OnLogin; UpdateUsersOnline also reads its user count by this name, so both
    /// must agree.
    /// </summary>
    private const string UNITY_MMO_ROOM = "UnityMMODemo";

    /// <summary>
    /// Host used by the web player policy prefetch, by both Connect calls and by InitUDP, so the
    /// TCP and UDP channels go to the same server.
    /// </summary>
    public string serverName = "192.168.2.36";
    /// <summary>
    /// Port used alongside serverName for the policy prefetch, the TCP connect and InitUDP.
    /// </summary>
    public int serverPort = 9933;
    /// <summary>
    /// Zone named in every LoginRequest, both the one sent from OnConnection and the one sent from
    /// LoginRequest.
    /// </summary>
    public string zone = "BasicExamples";

    private string loginErrorMessage = string.Empty;
    /// <summary>
    /// Written by OnConnection, OnConnectionLost and OnJoinError; OnConnectionLost also logs it.
    /// </summary>
    private string serverConnectionStatusMessage = string.Empty;

    /// <summary>
    /// Read once in Start when the log listener is registered, so changing it after Start has no
    /// effect on the SmartFox log.
    /// </summary>
    public LogLevel logLevel = LogLevel.DEBUG;
    /// <summary>
    /// Created in Start; FixedUpdate checks it for null because Unity can run FixedUpdate before
    /// every Start on the scene has completed.
    /// </summary>
    private SmartFox smartFox;
    private bool isJoining = false;
    /// <summary>
    /// Set true only at the end of OnRoomJoin, after the local player has been spawned, and cleared
    /// by OnConnectionLost, OnJoinError and OnLogout; nearly every send and receive returns early
    /// while it is false.
    /// </summary>
    public bool isJoined = false;

    /// <summary>
    /// One GameObject per remote user inside the area of interest; SpawnRemotePlayer destroys any
    /// previous object for the same key before adding, so each user maps to a single live object.
    /// </summary>
    private Dictionary<SFSUser, GameObject> remotePlayers = new Dictionary<SFSUser, GameObject>();
    /// <summary>
    /// Monster GameObjects keyed by the MMOItem the server created them for; both spawn paths
    /// destroy an existing entry first, so a key never holds two objects.
    /// </summary>
    private Dictionary<IMMOItem, GameObject> remoteMonsters = new Dictionary<IMMOItem, GameObject>();
    /// <summary>
    /// Prop GameObjects keyed by their MMOItem; each prop's PropSync.ID is set to that item's Id,
    /// which is the id prop transform messages carry.
    /// </summary>
    private Dictionary<IMMOItem, GameObject> remoteProps = new Dictionary<IMMOItem, GameObject>();

    private List<UserVariable> updateUserVariables = new List<UserVariable>();

    private SFSArray velArray = new SFSArray ();
    private SFSArray aVelArray = new SFSArray ();
    private SFSArray eulerArray = new SFSArray ();
    private SFSArray bodyEulerArray = new SFSArray ();

    /// <summary>
    /// Copy of the position, rotation, velocity and timestamp that TransformUpdate put in its last
    /// packet; the rotation is rebuilt from the same Euler angles that were sent.
    /// </summary>
    public TransformSynchronization.State lastSentState = new TransformSynchronization.State ();

    private Vector3 pos;
    private Vector3 vel;
    private Vector3 aVel;
    private Vector3 bodyEulerAngles;

    private ISFSObject playerControllerObject;
    private SFSObject spawnObject = new SFSObject ();
    private ISFSObject customizationObject = new SFSObject ();

    /// <summary>
    /// Network clock cached by FixedUpdate (and overwritten by SynchronizeMonsterPosition); GetTime
    /// and outgoing transform packets read this cached value rather than asking TimeManager again.
    /// </summary>
    private float networkTime;

    /// <summary>
    /// True from the LOGIN event until a lost connection or logout; Login uses it to choose between
    /// logging in and logging out first.
    /// </summary>
    public bool IsLoggedIn;

    /// <summary>
    /// Static, so every instance and any other script read the same value; stays -1 until the room
    /// variable "monsterOwner" first changes.
    /// </summary>
    public static int monsterOwner = -1;

    /// <summary>
    /// Rebuilt on every TransformUpdate tick, so the send action reads whichever packet the field
    /// holds when it runs.
    /// </summary>
    private SFSObject Trans;

    private ActionThread NetworkThread;
    private ActionThread AnimationNetworkThread;
    private ActionThread TimeNetworkThread;
    private ActionThread ItemThread;
    private ActionThread ChatNetworkThread;
    public Action SendCustomizationNotification;
    /// <summary>
    /// One-shot callback run by OnConnection after a successful connect and then cleared; while it
    /// is null, OnConnection sends its own zone login instead.
    /// </summary>
    private Action OnConnectNotification;

    // Use this for initialization
    private void Start()
    {

        // Prefetch XML socket policy file (only for WebPlayer builds)
        if (Application.isWebPlayer && !Security.PrefetchSocketPolicy(serverName, serverPort, 500))
        {
            // Only logged; the code goes on to create the client and connect even when the
            // prefetch fails.
            Debug.LogError("Security Exception. Policy file load failed!");
        }
        
        // Initialize SmartFox client object
        smartFox = new SmartFox(true);
        
        // Handlers are registered before Connect below, so the CONNECTION event cannot arrive with
        // no listener.
        Debug.LogWarning("API Version: " + smartFox.Version);
        
        // Add event listeners
        smartFox.AddEventListener(SFSEvent.CONNECTION, OnConnection);
        // Connection loss, room join errors, socket errors and login errors all go to
        // OnConnectionLost, which clears the session flags and swaps GUI windows.
        smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
        smartFox.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, OnConnectionLost);
        smartFox.AddEventListener(SFSEvent.SOCKET_ERROR, OnConnectionLost);
        smartFox.AddEventListener(SFSEvent.LOGIN_ERROR, OnConnectionLost);
        smartFox.AddEventListener(SFSEvent.LOGIN, OnLogin);
        // LOGIN_ERROR is registered twice, so a failed login runs OnConnectionLost and also logs
        // the message here.
        smartFox.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
        smartFox.AddEventListener(SFSEvent.ROOM_JOIN, OnRoomJoin);
        smartFox.AddEventListener(SFSEvent.LOGOUT, OnLogout);

        // Events below carry the game's live data; user and room variable changes and proximity
        // lists come from SmartFox itself, extension replies from the server-side extension.
        smartFox.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, OnUserVariableUpdate);
        smartFox.AddEventListener(SFSEvent.PROXIMITY_LIST_UPDATE, OnProximityListUpdate);
        smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        smartFox.AddEventListener(SFSEvent.ROOM_VARIABLES_UPDATE, OnRoomVariableUpdate);

        // Forwards SmartFox log lines at or above logLevel to OnDebugMessage.
        smartFox.AddLogListener(logLevel, OnDebugMessage);

        // Connects right away; with no OnConnectNotification set, OnConnection answers this first
        // connect with a login that does not use GOD.username, and OnLogin then skips the room
        // join.
        smartFox.Connect(serverName, serverPort);

        // Each timer method checks its own preconditions, so starting them before login is
        // harmless; at 0.1 s the transform and monster packets go out ten times a second,
        // customization every 1.5 s, party and trade state every second, the online count every 3
        // s and a clock sync every 5 s.
        InvokeRepeating("TransformUpdate", 0, 0.1f);
        InvokeRepeating("SynchronizeMonsterPosition", 0, 0.1f);
        InvokeRepeating("CustomizationUpdate", 0, 1.5f);
        InvokeRepeating("UpdatePartyStats", 0, 1.0f);
        InvokeRepeating("UpdateTrade", 0, 1.0f);
        InvokeRepeating("UpdateUsersOnline", 0, 3.0f);
        InvokeRepeating("TimeSyncRequest", 0, 5.0f);

        // TimeManager is initialized after the time sync timer is registered, but TimeSyncRequest
        // does nothing until the room is joined, so Init always comes first in practice.
        TimeManager.Instance.Init();

        if(!SmartFoxConnection.IsInitialized)
        {
            return;
        }
    }

    /// <summary>
    /// SmartFox events are queued and only dispatched here, so every handler in this class runs on
    /// Unity's main thread at fixed-update rate.
    /// </summary>
    private void FixedUpdate()
    {
        if(smartFox != null)
        {
            smartFox.ProcessEvents();
			// The cached network time only advances once the player exists in a joined room;
			// before that GetTime returns whatever value was last stored.
			if(smartFox.IsConnected && isJoined && GOD.mainPlayer != null)
            	networkTime = (float)TimeManager.Instance.NetworkTime;
        }
    }

    /// <summary>
    /// Returns the value cached by FixedUpdate or SynchronizeMonsterPosition, not a fresh reading
    /// from TimeManager.
    /// </summary>
    public float GetTime(){
        return networkTime;
    }

    private void UpdateUsersOnline()
    {
        // Runs only before the local player is spawned, i.e. on the login screen; it relies on the
        // first zone login from OnConnection so the room list and its user count are known.
        if(GOD.mainPlayer == null && smartFox.IsConnected && IsLoggedIn)
            GOD.guiHolder.UsersOnlineLabel.text = smartFox.GetRoomByName(UNITY_MMO_ROOM).UserCount + " Online";
    }

    /// <summary>
    /// Timer-driven every 0.1 s; returns until a room is joined and the local player exists.
    /// </summary>
    private void TransformUpdate(){
        if (smartFox.LastJoinedRoom == null || !isJoined|| GOD.mainPlayer == null)
            return;
        // The animation packet is sent first on each tick, so remote clients receive the animator
        // state just before the matching transform.
        SendAnimation ();
        // A fresh object per tick keeps the previous tick's packet from being modified while its
        // send is still pending.
        Trans = new SFSObject ();

        pos.x = GOD.mainPlayer.transform.position.x;
        pos.y = GOD.mainPlayer.transform.position.y;
        pos.z = GOD.mainPlayer.transform.position.z;
        Trans.PutFloat ("x", pos.x);
        Trans.PutFloat ("y", pos.y);
        Trans.PutFloat ("z", pos.z);
        // Timestamp lets receivers order and interpolate states; ReceivedTransform falls back to
        // its own clock only when "t" is missing.
        Trans.PutDouble ("t", this.networkTime);

        vel.x = GOD.mainPlayer.GetComponent<CharacterController>().velocity.x;
        vel.y = GOD.mainPlayer.GetComponent<CharacterController>().velocity.y;
        vel.z = GOD.mainPlayer.GetComponent<CharacterController>().velocity.z;
        Trans.PutFloat ("velX", vel.x);
        Trans.PutFloat ("velY", vel.y);
        Trans.PutFloat ("velZ", vel.z);

        // Local Euler angles are sent as three floats; receivers rebuild the rotation with
        // Quaternion.Euler in the same axis order.
        bodyEulerAngles = GOD.mainPlayer.transform.localEulerAngles;

        Trans.PutFloat ("rotX", bodyEulerAngles.x);
        Trans.PutFloat ("rotY", bodyEulerAngles.y);
        Trans.PutFloat ("rotZ", bodyEulerAngles.z);

        // Head look target is sent every tick; ReceivedTransform applies it unconditionally, so
        // these three keys must always be present.
        Trans.PutFloat ("headX", GOD.mainPlayer.GetComponentInChildren<headlook>().GetLookPos().x);
        Trans.PutFloat ("headY", GOD.mainPlayer.GetComponentInChildren<headlook>().GetLookPos().y);
        Trans.PutFloat ("headZ", GOD.mainPlayer.GetComponentInChildren<headlook>().GetLookPos().z);
        // HP and SP go under the STATS enum names, the same keys OnUserVariableUpdate tests when
        // these arrive as user variables.
        Trans.PutInt(STATS.HP.ToString(), GOD.mainPlayer.GetComponent<Player>().MyStats.statList[STATS.HP]);
        Trans.PutInt(STATS.SP.ToString(), GOD.mainPlayer.GetComponent<Player>().MyStats.statList[STATS.SP]);
        // Records exactly what this tick sends so other components can compare the live transform
        // with the last reported one.
        lastSentState.Timestamp = this.networkTime;
        lastSentState.Pos = pos;
        lastSentState.Rot = Quaternion.Euler(bodyEulerAngles);
        lastSentState.Velocity = vel;

        // The send is handed to UniRx's Observable.Start; the connection and join checks inside
        // are repeated because they are evaluated when the action runs, not when the packet was
        // built.
        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null && smartFox.IsConnected && isJoined)
            {
                 if(Trans == null){return;}
                // Last argument false sends over TCP, so every transform packet is delivered in
                // order.
                ExtensionRequest request = new ExtensionRequest("sendTransform", Trans, smartFox.LastJoinedRoom, false);
                smartFox.Send(request);
            }
        });
    }

    /// <summary>
    /// Broadcasts a prop's full transform after it has been moved locally; the prop must carry a
    /// PropSync whose ID is the prop's MMOItem id.
    /// </summary>
    public void PropTransformUpdate(GameObject propChoice){
        if (smartFox.LastJoinedRoom == null || !isJoined|| GOD.mainPlayer == null)
            return;

        SFSObject TransObject = new SFSObject();

        SFSArray SpawnPos = new SFSArray();
        SpawnPos.AddFloat(propChoice.transform.position.x);
        SpawnPos.AddFloat(propChoice.transform.position.y);
        SpawnPos.AddFloat(propChoice.transform.position.z);

        SFSArray SpawnRotation = new SFSArray();
        SpawnRotation.AddFloat(propChoice.transform.eulerAngles.x);
        SpawnRotation.AddFloat(propChoice.transform.eulerAngles.y);
        SpawnRotation.AddFloat(propChoice.transform.eulerAngles.z);

        SFSArray SpawnScale = new SFSArray();
        SpawnScale.AddFloat(propChoice.transform.localScale.x);
        SpawnScale.AddFloat(propChoice.transform.localScale.y);
        SpawnScale.AddFloat(propChoice.transform.localScale.z);

        // "pId" is how ReceivedPropTransform finds the matching prop on other clients.
        TransObject.PutInt("pId",propChoice.GetComponent<PropSync>().ID);
        TransObject.PutSFSArray ("SpawnPos", SpawnPos);
        TransObject.PutSFSArray ("SpawnRotation", SpawnRotation);
        TransObject.PutSFSArray ("SpawnScale", SpawnScale);

        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null)
            {
                 if(TransObject == null){return;}
                // Sent over UDP (last argument true), which needs the InitUDP call made in
                // OnLogin.
                ExtensionRequest request = new ExtensionRequest("sendPropTransform", TransObject, smartFox.LastJoinedRoom, true);
                smartFox.Send(request);
                Debug.Log("Sending remote prop transform update.");
            }
        });
    }

    /// <summary>
    /// Applies a moved prop's position, rotation and scale from another user by finding the prop
    /// whose PropSync.ID equals "pId".
    /// </summary>
    private void ReceivedPropTransform(Sfs2X.Entities.Data.ISFSObject pTrans){
        Debug.Log("Received prop transform message.");

        // "id" is filled in by the server as the sender's user id; messages echoed back for this
        // client are ignored.
        SFSUser user = (SFSUser)smartFox.LastJoinedRoom.GetUserById(pTrans.GetInt("id"));
        if (user == smartFox.MySelf || !isJoined)
            return;

        foreach(var kp in remoteProps)
        {
            Debug.Log("So we have entered.");
            GameObject propChoice;

            // Linear scan stops at the first matching prop; if none matches, the message changes
            // nothing.
            if(kp.Value.GetComponent<PropSync>().ID == pTrans.GetInt("pId"))
            {
                propChoice = kp.Value;
                // Each array holds x, y, z at indices 0, 1 and 2, the order PropTransformUpdate
                // wrote them.
                propChoice.transform.position = new Vector3(pTrans.GetSFSArray("SpawnPos").GetFloat(0),pTrans.GetSFSArray("SpawnPos").GetFloat(1),pTrans.GetSFSArray("SpawnPos").GetFloat(2));
                propChoice.transform.rotation = Quaternion.Euler(new Vector3(pTrans.GetSFSArray("SpawnRotation").GetFloat(0),pTrans.GetSFSArray("SpawnRotation").GetFloat(1),pTrans.GetSFSArray("SpawnRotation").GetFloat(2)));
                propChoice.transform.localScale =new Vector3(pTrans.GetSFSArray("SpawnScale").GetFloat(0),pTrans.GetSFSArray("SpawnScale").GetFloat(1),pTrans.GetSFSArray("SpawnScale").GetFloat(2));
                break;
            }
        }
        Debug.Log("We have applied the items scale.");
    }

    /// <summary>
    /// Tells the server to remove a prop, then destroys the local copy at once without waiting for
    /// the server's removal event.
    /// </summary>
    public void PropDestruction(GameObject propChoice){
        if (smartFox.LastJoinedRoom == null || !isJoined || GOD.mainPlayer == null)
            return;

        SFSObject TransObject = new SFSObject();
        TransObject.PutInt("pId",propChoice.GetComponent<PropSync>().ID);

        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null)
            {
                 if(TransObject == null){return;}
                // Only the prop id is sent; other clients lose the prop when the server drops its
                // MMOItem and their proximity update reports it in removedItems.
                ExtensionRequest request = new ExtensionRequest("sendPropDestruction", TransObject, smartFox.LastJoinedRoom, true);
                smartFox.Send(request);
            }
        });

        // Reached only after the guard passed, so while not joined the prop is neither reported
        // nor destroyed.
        Destroy (propChoice);
    }

    /// <summary>
    /// Announces that the local player equipped the named item; other clients look the name up in
    /// their item list in ReceivedEquipment.
    /// </summary>
    public void EquipmentSpawn(string name){
        if (smartFox.LastJoinedRoom == null || !isJoined|| GOD.mainPlayer == null)
            return;

        // This local shadows the spawnObject field, so the field is left untouched.
        SFSObject spawnObject = new SFSObject ();
        spawnObject.PutUtfString ("ItemName", name);

        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null && smartFox.IsConnected && isJoined)
            {
                 if(spawnObject == null){return;}
                ExtensionRequest request = new ExtensionRequest("sendItemSpawn", spawnObject, smartFox.LastJoinedRoom);
                smartFox.Send(request);
            }
        });
    }

    /// <summary>
    /// Reports damage dealt to a monster by its MMOItem id; this method changes no local HP, which
    /// comes back through "monsterHp" messages.
    /// </summary>
    public void MonsterTakeDamage(int damage, MMOItem monster)
    {
        if (smartFox.LastJoinedRoom == null || !isJoined || GOD.mainPlayer == null)
            return;

        ISFSObject damageObject = new SFSObject();
        damageObject.PutInt("damage", damage);
        damageObject.PutInt("id", monster.Id);
        
        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null && smartFox.IsConnected && isJoined)
            {
                if(damageObject == null){return;}
                ExtensionRequest request = new ExtensionRequest("sendMonsterDamage", damageObject, smartFox.LastJoinedRoom);
                smartFox.Send(request);
            }
        });
    }

    /// <summary>
    /// Reports damage to another player; target must be a GameObject held in remotePlayers for its
    /// user id to be attached.
    /// </summary>
    public void PlayerTakeDamage(GameObject target, int damage, int accuracy, bool isMagic)
    {
        if (smartFox.LastJoinedRoom == null || !isJoined || GOD.mainPlayer == null)
            return;
        
        ISFSObject damageObject = new SFSObject();
        damageObject.PutInt("damage", damage);
        damageObject.PutInt("accuracy", accuracy);
        damageObject.PutBool("isMagic", isMagic);
        // Reverse lookup from GameObject to SFSUser by scanning the dictionary; if the target is
        // not found, "targetId" is never added to the packet.
        foreach (KeyValuePair<SFSUser, GameObject> kp in remotePlayers)
        {
            if (kp.Value == target)
            {
                // Receivers compare this id with their own, so only the hit player's client
                // applies the damage.
                damageObject.PutInt("targetId", kp.Key.Id);
                break;
            }
        }

        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null)
            {
                 if(damageObject == null){return;}
                 ExtensionRequest request = new ExtensionRequest("sendPlayerDamage", damageObject, smartFox.LastJoinedRoom);
                smartFox.Send(request);
            }
        });
    }

    /// <summary>
    /// Applies damage only when this client is the target; every other client that receives the
    /// message returns here.
    /// </summary>
    private void ReceivedPlayerDamage(ISFSObject damage)
    {
        if (damage.GetInt("targetId") != smartFox.MySelf.Id || !isJoined)
            return;

        // Damage, accuracy and the magic flag are passed on unchanged; the local Player decides
        // what the hit does.
        GOD.mainPlayer.GetComponent<Player>().TakeDamage(damage.GetInt("damage"), damage.GetInt("accuracy"), damage.GetBool("isMagic"));
    }

    /// <summary>
    /// Removes the user from this client's copy of the last joined room; no request is sent to the
    /// server here.
    /// </summary>
    public void KickPlayer(SFSUser pId){
        smartFox.LastJoinedRoom.RemoveUser(pId);
    }

    /// <summary>
    /// Asks the server to move player pTarget to scene sceneNum at pos; isRoot is forwarded to the
    /// receiver's warp setup.
    /// </summary>
    public void SendPlayerTeleport(int pTarget, int sceneNum, Vector3 pos, bool isRoot)
    {
        if (smartFox.LastJoinedRoom == null || !isJoined)
            return;

        ISFSObject tpObject = new SFSObject();
        SFSArray spawnPos = new SFSArray ();
        spawnPos.AddFloat(pos.x);
        spawnPos.AddFloat(pos.y);
        spawnPos.AddFloat(pos.z);

        tpObject.PutInt ("id", pTarget);
        tpObject.PutInt("sceneNum", sceneNum);
        tpObject.PutSFSArray("pos", spawnPos);
        tpObject.PutBool("isRoot", isRoot);

        if (smartFox != null)
        {
            if(tpObject == null){return;}
            UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            // Sent over TCP (last argument false), so the teleport cannot be dropped.
            ExtensionRequest request = new ExtensionRequest("sendTeleport", tpObject, smartFox.LastJoinedRoom, false);
            smartFox.Send (request);
            });
        }
    }

    /// <summary>
    /// Requests a new prop of prefab index num at the given position and rotation; the server is
    /// expected to create an MMOItem that reaches all clients through proximity updates.
    /// </summary>
    public void SendObjectSpawn(int num, Vector3 spawnPos, Vector3 eulerRotation)
    {
        if (smartFox.LastJoinedRoom == null || !isJoined|| GOD.mainPlayer == null)
            return;

        SFSObject spawnObjectSpawn = new SFSObject ();
        spawnObjectSpawn.PutInt("PropNum", num);

        SFSArray SpawnPos = new SFSArray();
        SpawnPos.AddFloat(spawnPos.x);
        SpawnPos.AddFloat(spawnPos.y);
        SpawnPos.AddFloat(spawnPos.z);

        SFSArray SpawnRotation = new SFSArray();
        SpawnRotation.AddFloat(eulerRotation.x);
        SpawnRotation.AddFloat(eulerRotation.y);
        SpawnRotation.AddFloat(eulerRotation.z);

        SFSArray SpawnScale = new SFSArray();
        // New props always start at unit scale; later scale changes travel through
        // PropTransformUpdate.
        SpawnScale.AddFloat(1);
        SpawnScale.AddFloat(1);
        SpawnScale.AddFloat(1);
        
        spawnObjectSpawn.PutSFSArray ("SpawnPos", SpawnPos);
        spawnObjectSpawn.PutSFSArray ("SpawnRotation", SpawnRotation);
        spawnObjectSpawn.PutSFSArray ("SpawnScale", SpawnScale);
        
        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null)
            {
                 if(spawnObjectSpawn == null){return;}
                 // The num written as "PropNum" is later an index into the prefabs found under
                 // Resources/Spawn, so it must be below their count on every client.
                 ExtensionRequest request = new ExtensionRequest("sendPropSpawn", spawnObjectSpawn, smartFox.LastJoinedRoom);
                smartFox.Send(request);
            }
        });
    }

    /// <summary>
    /// Points a remote monster's AI at the player the server chose, found by name through
    /// GOD.FindPlayer.
    /// </summary>
    private void ReceivedMonsterTarget(ISFSObject monsterTarget)
    {
        if (!isJoined)
            return;
        if (monsterTarget.ContainsKey("targetName") && monsterTarget.ContainsKey("mID"))
        {
            int monsterId = monsterTarget.GetInt("mID");
            // The monster is looked up in the joined MMORoom by "mID" and then used as the key
            // into remoteMonsters, so it must already have been spawned locally.
            MMOItem remoteMonster = (MMOItem)((MMORoom)smartFox.LastJoinedRoom).GetMMOItem(monsterId);
            // Throws if the monster is not in remoteMonsters; OnExtensionResponse catches and logs
            // it.
            remoteMonsters[remoteMonster].GetComponent<EnemyController>().NearestPlayer = GOD.FindPlayer(monsterTarget.GetUtfString("targetName"));
        }
    }

    /// <summary>
    /// Moves the local player to another scene and position; it is applied whenever all three keys
    /// are present.
    /// </summary>
    private void ReceivedPlayerTeleport(ISFSObject tp)
    {
        if (!isJoined)
            return;

        // All three keys are needed; a partial teleport message is ignored.
        if (tp.ContainsKey("sceneNum") && tp.ContainsKey("pos") && tp.ContainsKey("isRoot"))
        {
            // The scene is set before InitializeWarp so the warp loads the right location.
            GOD.warpHolder.CurrentLocation = tp.GetInt("sceneNum");
            GOD.warpHolder.InitializeWarp(tp.GetBool("isRoot"));
            // The warp puts the player on the spawn once the level has loaded; the position comes after it.
            StartCoroutine(TeleportAfterWarp(new Vector3(tp.GetSFSArray("pos").GetFloat(0), tp.GetSFSArray("pos").GetFloat(1), tp.GetSFSArray("pos").GetFloat(2))));
        }
    }

    /// <summary>
    /// Polls once per frame until the warp finishes, then places the player, so the spawn point the
    /// warp uses cannot overwrite the sent position.
    /// </summary>
    private IEnumerator TeleportAfterWarp(Vector3 position)
    {
        while (!warpingGod.IsFinishedWarping) { yield return null; }
        GOD.mainPlayer.transform.position = position;
    }

    /// <summary>
    /// Timer-driven every second; sends this player's whole trade offer so the partner's window
    /// mirrors it.
    /// </summary>
    public void UpdateTrade()
    {
        if (smartFox.LastJoinedRoom == null || !isJoined|| GOD.mainPlayer == null)
            return;
        // Returns only when the trade window is closed and no trade target is set; either one
        // being set keeps the sync running.
        if (!GOD.guiHolder.ShowTradeWindow && GOD.mainPlayer.GetComponent<TradeController>().TradeTarget == null)
            return;

        SFSObject TradeObject = new SFSObject();
        int tradeItemNumber = GOD.mainPlayer.GetComponent<TradeController>().tradeItems.Length;
        SFSArray tradeItemNames = new SFSArray();
        SFSArray tradeItemQuantities = new SFSArray();
        SFSArray tradeItemBlessings = new SFSArray();
        SFSArray tradeItemRarity = new SFSArray();

        // Four parallel arrays, one entry per trade slot at the same index, so receivers can
        // rebuild slot i from index i of each.
        for (int i = 0; i < tradeItemNumber; i++)
        {
            tradeItemNames.AddUtfString(GOD.mainPlayer.GetComponent<TradeController>().tradeItems[i].Name);
            tradeItemQuantities.AddInt(GOD.mainPlayer.GetComponent<TradeController>().tradeItems[i].Amount);
            tradeItemBlessings.AddInt(GOD.mainPlayer.GetComponent<TradeController>().tradeItems[i].Blessing);
            tradeItemRarity.AddInt((int)GOD.mainPlayer.GetComponent<TradeController>().tradeItems[i].Rarity);
        }

        TradeObject.PutSFSArray("itemNames", tradeItemNames);
        TradeObject.PutSFSArray("itemQuantities", tradeItemQuantities);
        TradeObject.PutSFSArray("tradeItemBlessings", tradeItemBlessings);
        TradeObject.PutSFSArray("tradeItemRarity", tradeItemRarity);
        TradeObject.PutBool("Accept", GOD.mainPlayer.GetComponent<TradeController>().Accept);
        TradeObject.PutInt("gp", GOD.mainPlayer.GetComponent<TradeController>().GpSending);
        // Sends the target's display name so the receiving client can tell which trade the update
        // belongs to.
        TradeObject.PutUtfString("Target", GOD.mainPlayer.GetComponent<TradeController>().TradeTarget.GetComponent<Player>().Name);
        
        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null && smartFox.IsConnected && isJoined)
            {
                if(TradeObject == null){return;}
                ExtensionRequest request = new ExtensionRequest("sendTradeState", TradeObject, smartFox.LastJoinedRoom);
                smartFox.Send(request);
            }
        });
    }

    /// <summary>
    /// Mirrors another player's trade offer onto that player's TradeController on this client.
    /// </summary>
    private void ReceivedTradeUpdate(ISFSObject Trade)
    {
        SFSUser user = (SFSUser)smartFox.LastJoinedRoom.GetUserById(Trade.GetInt("id"));
        if (user == smartFox.MySelf || !isJoined)
            return;
        // Throws if the sender has no remote GameObject; the exception is caught and logged by
        // OnExtensionResponse.
        GameObject remoteTarget = remotePlayers[user];
        if (Trade.ContainsKey("itemNames") && Trade.ContainsKey("itemQuantities") && Trade.ContainsKey("tradeItemBlessings") && Trade.ContainsKey("tradeItemRarity"))
        {
            // Array sizes come from the local player's slot count, so both clients must use the
            // same number of trade slots for every index to line up.
            string[] items = new string[GOD.mainPlayer.GetComponent<TradeController>().tradeItems.Length];
            int[] itemAmount = new int[GOD.mainPlayer.GetComponent<TradeController>().tradeItems.Length];
            int[] itemBless = new int[GOD.mainPlayer.GetComponent<TradeController>().tradeItems.Length];
            int[] itemRarity = new int[GOD.mainPlayer.GetComponent<TradeController>().tradeItems.Length];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = Trade.GetSFSArray("itemNames").GetUtfString(i);
                itemAmount[i] = Trade.GetSFSArray("itemQuantities").GetInt(i);
                itemBless[i] = Trade.GetSFSArray("tradeItemBlessings").GetInt(i);
                itemRarity[i] = Trade.GetSFSArray("tradeItemRarity").GetInt(i);
            }
            // The sender's own GameObject is also passed as the trade partner of its
            // TradeController.
            remotePlayers [user].GetComponent<TradeController> ().UpdateTradeItems(items, itemAmount, itemBless, itemRarity, Trade.GetBool("Accept"), Trade.GetInt("gp"), remoteTarget);
        }
    }

    /// <summary>
    /// Tells the named player the trade was closed; the receiver turns its trade off in
    /// ReceivedEndTrade.
    /// </summary>
    public void SendEndTradeNotification(string name)
    {
        if (smartFox.LastJoinedRoom == null || !isJoined|| GOD.mainPlayer == null)
            return;

        SFSObject tradeObject = new SFSObject();
        tradeObject.PutUtfString("PlayerName", name);

        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null && smartFox.IsConnected && isJoined)
            {
                 if(tradeObject == null){return;}
                ExtensionRequest request = new ExtensionRequest("sendEndTrade", tradeObject, smartFox.LastJoinedRoom);
                smartFox.Send(request);
            }
        });
    }

    /// <summary>
    /// Tells the named player to carry out the agreed trade; the receiver runs TradeExecute and
    /// closes its trade.
    /// </summary>
    public void SendTradeExecuteNotification(string name)
    {
        if (smartFox.LastJoinedRoom == null || !isJoined|| GOD.mainPlayer == null)
            return;
        
        SFSObject tradeObject = new SFSObject();
        tradeObject.PutUtfString("PlayerName", name);

        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null && smartFox.IsConnected && isJoined)
            {
                 if(tradeObject == null){return;}
                ExtensionRequest request = new ExtensionRequest("sendExecuteTrade", tradeObject, smartFox.LastJoinedRoom);
                smartFox.Send(request);
            }
        });
    }

    /// <summary>
    /// Opens a trade: the target is named in "PlayerName", and "RequesterName" lets the receiver
    /// find this player with GOD.FindPlayer.
    /// </summary>
    public void SendTradeRequestNotification(string _name)
    {
        if (smartFox.LastJoinedRoom == null || !isJoined|| GOD.mainPlayer == null)
            return;

        SFSObject tradeObject = new SFSObject();
        tradeObject.PutUtfString("PlayerName", _name);
        // Uses the login name from GOD, which must match the Name remote clients hold for this
        // player.
        tradeObject.PutUtfString("RequesterName", GOD.username);

        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null && smartFox.IsConnected && isJoined)
            {
                 if(tradeObject == null){return;}
                ExtensionRequest request = new ExtensionRequest("sendRequestTrade", tradeObject, smartFox.LastJoinedRoom);
                smartFox.Send(request);
            }
        });
    }

    /// <summary>
    /// Answers a trade request with yes; the requester turns its trade on in
    /// ReceivedAcceptTradeRequest.
    /// </summary>
    public void SendAcceptRequestNotification(string name)
    {
        if (smartFox.LastJoinedRoom == null || !isJoined|| GOD.mainPlayer == null)
            return;

        SFSObject tradeObject = new SFSObject();
        tradeObject.PutUtfString("PlayerName", name);

        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null && smartFox.IsConnected && isJoined)
            {
                 if(tradeObject == null){return;}
                ExtensionRequest request = new ExtensionRequest("sendAcceptTradeRequest", tradeObject, smartFox.LastJoinedRoom);
                smartFox.Send(request);
            }
        });
    }

    /// <summary>
    /// Answers a trade request with no; the requester turns its trade off and shows a system
    /// message.
    /// </summary>
    public void SendDeclineRequestNotification(string name)
    {
        if (smartFox.LastJoinedRoom == null || !isJoined || GOD.mainPlayer == null)
            return;
        
        SFSObject tradeObject = new SFSObject();
        tradeObject.PutUtfString("PlayerName", name);
        
        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null && smartFox.IsConnected && isJoined)
            {
                if(tradeObject == null){return;}
                ExtensionRequest request = new ExtensionRequest("sendDeclineTradeRequest", tradeObject, smartFox.LastJoinedRoom);
                smartFox.Send(request);
            }
        });
    }

    /// <summary>
    /// Marks the offer as accepted together with the gold sent; the receiver copies both onto its
    /// copy of this player's TradeController.
    /// </summary>
    public void SendAcceptTradeNotification(string name, int gp)
    {
        if (smartFox.LastJoinedRoom == null || !isJoined || GOD.mainPlayer == null)
            return;
        
        SFSObject tradeObject = new SFSObject();
        tradeObject.PutUtfString("PlayerName", name);
        tradeObject.PutInt("gp", gp);
        
        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null && smartFox.IsConnected && isJoined)
            {
                 if(tradeObject == null){return;}
                ExtensionRequest request = new ExtensionRequest("sendAcceptTrade", tradeObject, smartFox.LastJoinedRoom);
                smartFox.Send(request);
            }
        });
    }

    /// <summary>
    /// Sets the accepted flag and gold on the partner's TradeController as seen by this client, so
    /// the local trade window can show that the partner is ready.
    /// </summary>
    private void ReceivedAcceptTrade(ISFSObject trade)
    {
        SFSUser user = (SFSUser)smartFox.LastJoinedRoom.GetUserById(trade.GetInt("id"));
        if (user == smartFox.MySelf || !isJoined)
            return;

        // Goes through the local player's TradeTarget rather than the sender id, so it needs a
        // trade target already set by an earlier request.
        TradeController remoteTrader = GOD.mainPlayer.GetComponent<TradeController>().TradeTarget.GetComponent<TradeController>();
        remoteTrader.Accept = true;
        remoteTrader.GpSending = trade.GetInt("gp");
    }

    /// <summary>
    /// Clears the local trade state and reports the refusal; "PlayerName" is the name carried in
    /// the decline message.
    /// </summary>
    private void ReceivedDeclineTradeRequest(ISFSObject trade)
    {
        SFSUser user = (SFSUser)smartFox.LastJoinedRoom.GetUserById(trade.GetInt("id"));
        if (user == smartFox.MySelf || !isJoined)
            return;

        // Only the On flag is reset; TradeTarget keeps the value ReceivedTradeRequest may have
        // set.
        GOD.mainPlayer.GetComponent<TradeController>().On = false;
        GOD.SendSystemMessage(trade.GetUtfString("PlayerName") + " has declined to trade.");
    }

    /// <summary>
    /// The other side agreed to trade, so the local trade is switched on.
    /// </summary>
    private void ReceivedAcceptTradeRequest(ISFSObject trade)
    {
        SFSUser user = (SFSUser)smartFox.LastJoinedRoom.GetUserById(trade.GetInt("id"));
        if (user == smartFox.MySelf || !isJoined)
            return;
        
        GOD.mainPlayer.GetComponent<TradeController>().On = true;
    }

    /// <summary>
    /// Records who asked to trade and opens the prompt; the trade itself starts only after an
    /// accept is sent back.
    /// </summary>
    private void ReceivedTradeRequest(ISFSObject trade)
    {
        SFSUser user = (SFSUser)smartFox.LastJoinedRoom.GetUserById(trade.GetInt("id"));
        if (user == smartFox.MySelf || !isJoined)
            return;

        string requester = trade.GetUtfString("RequesterName");
        
        // If no player with that name is found, TradeTarget gets whatever FindPlayer returns for a
        // miss.
        GOD.mainPlayer.GetComponent<TradeController>().TradeTarget = GOD.FindPlayer(requester);
        GOD.guiHolder.TradeRequestWindowOn(requester);
    }

    /// <summary>
    /// The partner closed the trade, so the local trade is switched off.
    /// </summary>
    private void ReceivedEndTrade(ISFSObject trade)
    {
        SFSUser user = (SFSUser)smartFox.LastJoinedRoom.GetUserById(trade.GetInt("id"));
        if (user == smartFox.MySelf || !isJoined)
            return;
        GOD.mainPlayer.GetComponent<TradeController>().On = false;

    }

    /// <summary>
    /// The partner confirmed, so the trade is executed locally first and only then switched off,
    /// keeping the trade state available during TradeExecute.
    /// </summary>
    private void ReceivedExecuteTrade(ISFSObject trade)
    {
        SFSUser user = (SFSUser)smartFox.LastJoinedRoom.GetUserById(trade.GetInt("id"));
        if (user == smartFox.MySelf || !isJoined)
            return;
        
        TradeController TradeComp = GOD.mainPlayer.GetComponent<TradeController>() ;
        TradeComp.TradeExecute();
        TradeComp.On = false;
    }

    /// <summary>
    /// Announces that the local player removed the named item; receivers pass the name to
    /// DespawnWeapon on the sender's remote object.
    /// </summary>
    public void EquipmentDespawn(string name){
        if (smartFox.LastJoinedRoom == null || !isJoined|| GOD.mainPlayer == null)
            return;

        // This local shadows the spawnObject field, which stays untouched.
        SFSObject spawnObject = new SFSObject ();
        spawnObject.PutUtfString ("ItemName", name);

        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null && smartFox.IsConnected && isJoined)
            {
                 if(spawnObject == null){return;}
                ExtensionRequest request = new ExtensionRequest("sendItemDespawn", spawnObject, smartFox.LastJoinedRoom);
                smartFox.Send(request);
            }
        });
    }

    /// <summary>
    /// Asks the server to save this user's state, identified by the user id.
    /// </summary>
    public void SaveServerState()
    {
        if (smartFox.LastJoinedRoom == null || !isJoined|| GOD.mainPlayer == null)
            return;
        
        SFSObject SaveObject = new SFSObject ();
        // Sends this client's own SmartFox user id, the only field in the request.
        SaveObject.PutInt("id", smartFox.MySelf.Id);

        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null)
            {
                 if(SaveObject == null){return;}
                ExtensionRequest request = new ExtensionRequest("save", SaveObject, smartFox.LastJoinedRoom);
                smartFox.Send(request);
            }
        });
    }

    //
    // Parties
    //

    public void SendPartyRequest(int partyRequestTargetID, string other = "")
    {
        // A party invite needs the local player in the game; "other" is optional and only sent
        // when a name is given.
        if (smartFox.LastJoinedRoom == null || !isJoined || GOD.mainPlayer == null)
            return;

        SFSObject partyObject = new SFSObject ();
        partyObject.PutInt ("targetID", partyRequestTargetID);
        
        // An empty string means no second name, so the key is left out and the receiver opens the
        // one-name prompt.
        if(other != string.Empty)
        {
            partyObject.PutUtfString("other", other);
        }

        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null && smartFox.IsConnected && isJoined)
            {
                 if(partyObject == null){return;}
                ExtensionRequest request = new ExtensionRequest("sendPartyRequest", partyObject, smartFox.LastJoinedRoom);
                smartFox.Send(request);
            }
        });
    }
    
    /// <summary>
    /// Opens the party invite prompt; with an "other" name it uses the two-name form of the window.
    /// </summary>
    public void ReceivedPartyRequest(ISFSObject dt)
    {
        SFSUser user = (SFSUser)smartFox.LastJoinedRoom.GetUserById(dt.GetInt("id"));
        if (user == smartFox.MySelf || !isJoined)
            return;
        // Without a "sender" name nothing is shown.
        if (dt.ContainsKey ("sender"))
        {
            if(!dt.ContainsKey ("other"))
            {
                GOD.guiHolder.PartyRequestWindowOn(dt.GetUtfString ("sender"));
            }
            else
            {
                GOD.guiHolder.PartyRequestWindowOn(dt.GetUtfString ("sender"), dt.GetUtfString ("other"));
            }
        }
    }

    /// <summary>
    /// Creates a party with one leader and one member; the member's name travels as "m1n" and comes
    /// back in ReceivedPartyFormed.
    /// </summary>
    public void CreateParty(int leaderId, int memberId, string memberName)
    {
        if (smartFox.LastJoinedRoom == null || !isJoined|| GOD.mainPlayer == null)
            return;

        SFSObject partyObject = new SFSObject ();
        // Keys use the "m1" prefix for the first member, matching the "m1n" name
        // ReceivedPartyFormed reads.
        partyObject.PutInt ("leader", leaderId);
        partyObject.PutInt ("m1", memberId);
        partyObject.PutUtfString ("m1n", memberName);

        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null && smartFox.IsConnected && isJoined)
            {
                if(partyObject == null){return;}
                ExtensionRequest request = new ExtensionRequest("sendPartyCreation", partyObject, smartFox.LastJoinedRoom);
                smartFox.Send(request);
            }
        });
    }

    //
    // Party Updates
    //
    public void UpdatePartyStats()
    {
        // Timer-driven every second, but only while the local player is in a party.
        if (smartFox.LastJoinedRoom == null || !isJoined|| GOD.mainPlayer == null || !GOD.mainPlayer.GetComponent<RPGBox.Party.PartyController>().InParty)
            return;

        SFSObject partyObject = new SFSObject ();
        // "pId" identifies the party; the server adds the sender's "id" that ReceivedPartyStats
        // uses to pick the member.
        partyObject.PutInt ("pId", GOD.mainPlayer.GetComponent<RPGBox.Party.PartyController>().GetPartyId());
        partyObject.PutInt ("mHp", GOD.mainPlayer.GetComponent<Player> ().MyStats.statList[STATS.MAX_HP]);
        partyObject.PutInt ("hp", GOD.mainPlayer.GetComponent<Player> ().MyStats.statList[STATS.HP]);
        partyObject.PutInt ("mSp", GOD.mainPlayer.GetComponent<Player> ().MyStats.statList[STATS.MAX_SP]);
        partyObject.PutInt ("sp", GOD.mainPlayer.GetComponent<Player> ().MyStats.statList[STATS.SP]);
        
        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null && smartFox.IsConnected && isJoined)
            {
                if(partyObject == null){return;}
                 ExtensionRequest request = new ExtensionRequest("sendPartyStats", partyObject, smartFox.LastJoinedRoom);
                smartFox.Send(request);
            }
        });
    }

    public void JoinParty(int id)
    {
        // Requires the local PartyController to be in a party already, like LeaveParty and
        // DisbandParty below.
        if (smartFox.LastJoinedRoom == null || !isJoined|| GOD.mainPlayer == null || !GOD.mainPlayer.GetComponent<RPGBox.Party.PartyController>().InParty)
            return;
        
        SFSObject partyObject = new SFSObject ();
        partyObject.PutInt ("pId", id);
        // The join carries the login name so other members can add it to their roster in
        // ReceivedAddPartyMember.
        partyObject.PutUtfString ("name", GOD.username);

        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null && smartFox.IsConnected && isJoined)
            {
                 if(partyObject == null){return;}
                ExtensionRequest request = new ExtensionRequest("sendJoinParty", partyObject, smartFox.LastJoinedRoom);
                smartFox.Send(request);
            }
        });
    }

    /// <summary>
    /// Leaves party id; other members remove this user by id in ReceivedRemovePartyMember.
    /// </summary>
    public void LeaveParty(int id)
    {
        if (smartFox.LastJoinedRoom == null || !isJoined|| GOD.mainPlayer == null || !GOD.mainPlayer.GetComponent<RPGBox.Party.PartyController>().InParty)
            return;
        
        SFSObject partyObject = new SFSObject ();
        partyObject.PutInt ("pId", id);
 
        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null && smartFox.IsConnected && isJoined)
            {
                 if(partyObject == null){return;}
                ExtensionRequest request = new ExtensionRequest("sendLeaveParty", partyObject, smartFox.LastJoinedRoom);
                smartFox.Send(request);
            }
        });
    }

    /// <summary>
    /// Dissolves party id; every receiver clears its party in ReceivedDisbandParty.
    /// </summary>
    public void DisbandParty(int id)
    {
        if (smartFox.LastJoinedRoom == null || !isJoined|| GOD.mainPlayer == null || !GOD.mainPlayer.GetComponent<RPGBox.Party.PartyController>().InParty)
            return;
        
        SFSObject partyObject = new SFSObject ();
        partyObject.PutInt ("pId", id);
        
        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null && smartFox.IsConnected && isJoined)
            {
                 if(partyObject == null){return;}
                ExtensionRequest request = new ExtensionRequest("sendDisbandParty", partyObject, smartFox.LastJoinedRoom);
                smartFox.Send(request);
            }
        });
    }

    /// <summary>
    /// Asks the server to remove a monster by its MMOItem id; the local object goes when the item
    /// leaves the proximity list.
    /// </summary>
    public void DestroyMonster(MMOItem monster)
    {
        if (smartFox.LastJoinedRoom == null || !isJoined || GOD.mainPlayer == null)
            return;
        
        ISFSObject destroyObject = new SFSObject();
        destroyObject.PutInt("id", monster.Id);

        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null)
            {
                 if(destroyObject == null){return;}
                 ExtensionRequest request = new ExtensionRequest("destroyMonster", destroyObject, smartFox.LastJoinedRoom);
                smartFox.Send(request);
            }
        });
    }

    /// <summary>
    /// Timer-driven every 1.5 s; resends the full appearance so late arrivals and respawned remote
    /// objects catch up.
    /// </summary>
    private void CustomizationUpdate()
    {
        if (smartFox.LastJoinedRoom == null || !isJoined || GOD.mainPlayer == null)
            return;
        
        // Choice refreshes the choices and colorAlpha arrays, so it must run before they are read
        // below.
        GOD.mainPlayer.GetComponent<CustomizationController>().Choice();
        // Assigns a new object to the field each tick instead of clearing the old one, leaving a
        // pending send with its own data.
        customizationObject = new SFSObject();
        SFSArray custChoices = new SFSArray();
        SFSArray colAlpha = new SFSArray();

        int[] choi = GOD.mainPlayer.GetComponent<CustomizationController>().choices;
        bool[] colAl = GOD.mainPlayer.GetComponent<CustomizationController>().colorAlpha;

        for (int i = 0; i < choi.Length; i++)
            custChoices.AddInt(choi[i]);

        for (int i = 0; i < colAl.Length; i++)
            colAlpha.AddBool(colAl[i]);
        
        customizationObject.PutSFSArray("cID", custChoices);
        customizationObject.PutSFSArray("aID", colAlpha);
        // True means female; receivers compare their user variable "g" in the same sense.
        customizationObject.PutBool("g", GOD.mainPlayer.GetComponent<Player>().Gender == GENDER.FEMALE);
        
        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null && smartFox.IsConnected && isJoined)
            {
                if(customizationObject == null){return;}
                // Sent over UDP, so a lost update is simply replaced by the next one 1.5 s later.
                ExtensionRequest request = new ExtensionRequest("sendCustomization", customizationObject, smartFox.LastJoinedRoom, true);
                smartFox.Send(request);
            }
        });
    }

    /// <summary>
    /// Asks the server for a monster's current stats; the "monsterStatUpdate" reply sets MAX_HP and
    /// HP in ReceivedMonsterStats.
    /// </summary>
    private void RetrieveMonsterStats(MMOItem monster)
    {
        if (smartFox.LastJoinedRoom == null || !isJoined || GOD.mainPlayer == null)
            return;
        
        ISFSObject monsterObject = new SFSObject();
        monsterObject.PutInt("id", monster.Id);

        UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            if(smartFox != null && smartFox.IsConnected && isJoined)
            {
                if(monsterObject == null){return;}
                ExtensionRequest request = new ExtensionRequest("retrieveMonsterStats", monsterObject, smartFox.LastJoinedRoom);
                smartFox.Send(request);
            }
        });
    }

   /// <summary>
   /// Timer-driven every 5 s; the "time" reply is handled by ReceivedTime, which resynchronizes
   /// TimeManager.
   /// </summary>
   public void TimeSyncRequest(){
		if(smartFox != null && smartFox.IsConnected && isJoined)
        {
            UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            // An empty payload is enough; the server only needs the command to reply with its
            // clock.
            ExtensionRequest request = new ExtensionRequest("getTime", new SFSObject(), smartFox.LastJoinedRoom);
            smartFox.Send(request);
            });
        }
   }

    /// <summary>
    /// Single entry for every extension reply: the command name selects a handler and the payload
    /// is passed on unchanged.
    /// </summary>
    private void OnExtensionResponse(BaseEvent evt)
    {
        try
        {
            // Get response parameters (both for internal SFS commands or custom Extensions commands)
            string cmd = (string)evt.Params["cmd"];
            // Unknown commands fall through every branch and are ignored.
            ISFSObject val = (SFSObject)evt.Params["params"];

            // Several commands map to differently named handlers, e.g. "spawn" to
            // ReceivedEquipment and "synchTrade" to ReceivedTradeUpdate, so server and client
            // names must be kept in step here.
            if (cmd == "transform")
            {
                ReceivedTransform(val);
            }
            else if (cmd == "customization")
            {
                ReceivedCustomization(val);
            }
            else if (cmd == "animation")
            {
                ReceivedAnimation(val);
            }
            else if (cmd == "time")
            {
                ReceivedTime(val);
            }
            else if (cmd == "spawn")
            {
                ReceivedEquipment(val);
            }
            else if (cmd == "despawn")
            {
                ReceivedRemoval(val);
            }
            else if (cmd == "message")
            {
                ReceivedMessage(val);
            }
            else if(cmd == "monsterSpawn")
            {
                ReceivedSpawnMonster(val);
            }
            else if(cmd == "monsterHp")
            {
                ReceivedMonsterHp(val);
            }
            else if(cmd == "monsterStatUpdate")
            {
                ReceivedMonsterStats(val);
            }
            else if(cmd == "mail")
            {
                ReceivedFlashMail(val);
            }
            else if(cmd == "partyFormed")
            {
                ReceivedPartyFormed(val);
            }
            else if(cmd == "updatePartyStats")
            {
                ReceivedPartyStats(val);
            }
            else if(cmd == "addPartyMember")
            {
                ReceivedAddPartyMember(val);
            }
            else if(cmd == "removePartyMember")
            {
                ReceivedRemovePartyMember(val);
            }
            else if(cmd == "disbandParty")
            {
                ReceivedDisbandParty(val);
            }
            else if(cmd == "endTrade")
            {
                ReceivedEndTrade(val);
            }
            else if(cmd == "executeTrade")
            {
                ReceivedExecuteTrade(val);
            }
            else if (cmd == "requestTrade")
            {
                ReceivedTradeRequest(val);
            }
            else if (cmd == "acceptRequestTrade")
            {
                ReceivedAcceptTradeRequest(val);
            }
            else if (cmd == "declineRequestTrade")
            {
                ReceivedDeclineTradeRequest(val);
            }
            else if (cmd == "acceptTrade")
            {
                ReceivedAcceptTrade(val);
            }
            else if (cmd == "synchTrade")
            {
                ReceivedTradeUpdate(val);
            }
            else if (cmd == "playerTakeDamage")
            {
                ReceivedPlayerDamage(val);
            }
            else if (cmd == "teleportPlayer")
            {
                ReceivedPlayerTeleport(val);
            }
            else if(cmd == "updateMonsterTarget")
            {
                ReceivedMonsterTarget(val);
            }
            else if(cmd == "partyRequest")
            {
                ReceivedPartyRequest(val);
            }
            else if(cmd == "updatePropTransform")
            {
                // Any exception thrown by a handler, such as a missing key or a user absent from
                // remotePlayers, is logged below, so one bad message does not stop later events.
                ReceivedPropTransform(val);
            }
        }
        catch (Exception e) { Debug.Log("Exception handling response: " + e.Message + " >>> " + e.StackTrace); }
    }

    /// <summary>
    /// Updates on Monster ownership and other variables...
    /// </summary>
    /// <param name="evt"></param>
    public void OnRoomVariableUpdate(BaseEvent evt)
    {
        // Only the names of changed variables are given; the value is read back from the room.
        ArrayList changedVars = (ArrayList)evt.Params["changedVars"];
        foreach (string varName in changedVars)
        {
            // Any other changed room variable is ignored.
            if (varName == "monsterOwner")
                monsterOwner = smartFox.LastJoinedRoom.GetVariable("monsterOwner").GetIntValue();
        }
        Debug.Log("variable changed");
    }

    /// <summary>
    /// Needs a live connection; MySelf is only set after login.
    /// </summary>
    public int GetPlayerId()
    {
        return smartFox.MySelf.Id;
    }

    /// <summary>
    /// Publishes warp location and admin and moderator flags as one user variable, "PCont";
    /// OnUserVariableUpdate on other clients copies them to this player's remote object.
    /// </summary>
    public void SynchronizePlayerController()
    {
        List<UserVariable> svvList = new List<UserVariable>();

        //Non-static data

        ISFSObject non = new SFSObject();
        non.PutUtfString("WLoc", GOD.mainPlayer.GetComponent<PlayerController>().CurrentWarpLocation);
        non.PutBool("Admin", GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin);
        non.PutBool("Mod", GOD.mainPlayer.GetComponent<PlayerController>().IsModerator);
        // Bundling the fields in one SFSObject means they change together in a single variable
        // update.
        svvList.Add(new SFSUserVariable("PCont", non));
        smartFox.Send(new SetUserVariablesRequest(svvList));
    }

    /// <summary>
    /// Publishes name, level, experience, death, stamina costs, every stat, gender, race and job as
    /// the user variable "SPlayer".
    /// </summary>
    public void SynchronizePlayer()
    {
        List<UserVariable> svvList = new List<UserVariable>();
        //Static data

        ISFSObject stat = new SFSObject();
        stat.PutUtfString("Nam", GOD.player.Name);
        stat.PutInt("Lv", GOD.player.Level);
        stat.PutInt("Exp", GOD.player.Exp);
        stat.PutInt("RExp", GOD.player.ReqExp);
        stat.PutBool("Dead", GOD.player.IsDead);
        stat.PutInt("WStam", GOD.player.WeakStaminaCost);
        stat.PutInt("SStam", GOD.player.StrongStaminaCost);

        if (GOD.player != null)
        {
            // Stats are written under their STATS enum names for indices 0 to Count-1, so the enum
            // values must run contiguously from zero for each stat to have a key.
            for (int i = 0; i < GOD.player.MyStats.statList.Count; i++) 
            {
                stat.PutInt(((STATS)i).ToString(), GOD.player.MyStats.statList[((STATS)i)]);
            }
        }

        // Same encoding as the customization packet: true means female.
        stat.PutBool("G", GOD.player.Gender == GENDER.FEMALE);
        stat.PutInt("R", (int)GOD.player.Race);
        stat.PutInt("J", (int)GOD.player.Job);
        
        // Receivers read "SPlayer" back in OnUserVariableUpdate with the same key names.
        svvList.Add(new SFSUserVariable("SPlayer", stat));
        smartFox.Send(new SetUserVariablesRequest(svvList));
    }

    /// <summary>
    /// Brings the client to a logged-in state under GOD.username from any starting state.
    /// </summary>
    public void Login()
    {
        if(!smartFox.IsConnected)
        {
            // When disconnected, the login is deferred until OnConnection reports success and runs
            // this callback once.
            OnConnectNotification = LoginRequest;
            smartFox.Connect(serverName, serverPort);
        }
        else if(!IsLoggedIn)
        {
            // Already connected but logged out, as after the first automatic zone login fails or
            // after a logout, so the named login is sent at once.
            LoginRequest();
        }
        else
        {
            // Already logged in, typically from the first zone login that did not use
            // GOD.username, so it logs out and retries two seconds later.
            smartFox.Send(new LogoutRequest());
            
            // Invoke has to be scheduled from Unity's main thread; after the delay OnLogout should
            // have cleared IsLoggedIn, so the retry takes the middle branch.
            UniRx.MainThreadDispatcher.Post(()=> {
                Invoke("DelayedLogin", 2f);
            });
        }
    }

    /// <summary>
    /// Target of the delayed Invoke in Login; it simply re-enters Login.
    /// </summary>
    public void DelayedLogin()
    {
        Login();
    }

    /// <summary>
    /// Sends a chat line with its world position and zone; "mine" is passed through to the server
    /// as given.
    /// </summary>
    public void SendMessage(string sName, string str, int mine, Vector3 pos, int zone)
    {

        if (!isJoined || smartFox.LastJoinedRoom == null)
            return;
        
        ISFSObject chatObject = new SFSObject();
        chatObject.PutUtfString("name", sName);
        chatObject.PutUtfString("str", str);
        chatObject.PutInt("mine", mine);
        chatObject.PutFloat("x", pos.x);
        chatObject.PutFloat("y", pos.y);
        chatObject.PutFloat("z", pos.z);
        chatObject.PutInt("zone", zone);

        if(smartFox != null && smartFox.IsConnected && isJoined)
        {
            if(chatObject == null){return;}
            UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            // Sent over TCP so chat lines keep their order.
            ExtensionRequest request = new ExtensionRequest("sendMessage", chatObject, smartFox.LastJoinedRoom, false);
            smartFox.Send (request);
            });
        }
    }

    /// <summary>
    /// Requests a monster spawn at pos for gate portalID; the name, level and portal come back as
    /// item variables that the proximity update uses to build the monster.
    /// </summary>
    public void SendMonster(string monsterName, Monster monsterData, Vector3 pos, int portalID)
    {
        if (!isJoined || smartFox.LastJoinedRoom == null)
            return;
        
        ISFSObject monsterObject = new SFSObject();
        monsterObject.PutUtfString("name", monsterName);
        monsterObject.PutFloat("x", pos.x);
        monsterObject.PutFloat("y", pos.y);
        monsterObject.PutFloat("z", pos.z);
        monsterObject.PutInt("level", monsterData.Level);
        // Rank travels as its enum name, not its number.
        monsterObject.PutUtfString("rank", monsterData.Rank.ToString());
        monsterObject.PutInt("portal", portalID);

        if(smartFox != null && smartFox.IsConnected && isJoined)
        {
            if(monsterObject == null){return;}
            UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            ExtensionRequest request = new ExtensionRequest("sendMonsterSpawn", monsterObject, smartFox.LastJoinedRoom, true);
            smartFox.Send (request);
            });
        }
    }
    
    //
    //  Animations
    //

    public void SendAnimation()
    {
        // Sends every animator parameter of the local player in declaration order;
        // ReceivedAnimation maps them back by index, so both sides need the same controller
        // layout.
        if (!isJoined || smartFox.LastJoinedRoom == null)
            return;

        ISFSObject animationObject = new SFSObject();
        SFSArray animationList = new SFSArray();

        // The Animator is found on a child of the player object, the same lookup the receiver uses
        // on remote objects.
        Animator anim = GOD.mainPlayer.GetComponentInChildren<Animator>();
        int numberOfParameters = anim.parameters.Length;
        for (int i = 0; i < numberOfParameters; i++)
        {
            // Triggers are read with GetBool, so they travel as booleans like bool parameters.
            if (anim.parameters[i].type == AnimatorControllerParameterType.Bool || anim.parameters[i].type == AnimatorControllerParameterType.Trigger)
            {
                animationList.AddBool(anim.GetBool(anim.parameters[i].name));
            }
            else if (anim.parameters[i].type == AnimatorControllerParameterType.Float)
            {
                animationList.AddFloat(anim.GetFloat(anim.parameters[i].name));
            }
            else if (anim.parameters[i].type == AnimatorControllerParameterType.Int)
            {
                animationList.AddInt(anim.GetInteger(anim.parameters[i].name));
            }
        }

        // Only the list carries state; the other keys hold fixed values.
        animationObject.PutSFSArray("AnimationList", animationList);
        animationObject.PutUtfString("name", string.Empty);
        animationObject.PutBool("value", true);
        animationObject.PutInt("type", 0);

        if(smartFox != null && smartFox.IsConnected && isJoined)
        {
            if(animationObject == null){return;}
            UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            // Sent over TCP so animation state arrives in order before the next transform packet.
            ExtensionRequest request = new ExtensionRequest("sendAnimation", animationObject, smartFox.LastJoinedRoom, false);
            smartFox.Send (request);
        });
        }
    }

    /// <summary>
    /// Sends mail to a named receiver; every other client that gets it drops it unless "r" equals
    /// its own username.
    /// </summary>
    public void SendFlashMail(string message, string sender, string receiver, string subject)
    {
        if (!isJoined || smartFox.LastJoinedRoom == null)
            return;

        ISFSObject flashMailObject = new SFSObject();
        flashMailObject.PutUtfString("m", message);
        flashMailObject.PutUtfString("s", sender);
        flashMailObject.PutUtfString("r", receiver);
        flashMailObject.PutUtfString("su", subject);
        
        if(smartFox != null && smartFox.IsConnected && isJoined)
        {
            if(flashMailObject == null){return;}
            UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
            ExtensionRequest request = new ExtensionRequest("sendMail", flashMailObject, smartFox.LastJoinedRoom, true);
            smartFox.Send (request);
            });
        }
    }

    /// <summary>
    /// Handles the CONNECTION event for both the Start connect and reconnects from Login.
    /// </summary>
    public void OnConnection(BaseEvent evt)
    {
        bool success = (bool)evt.Params["success"];
        string error = (string)evt.Params["errorMessage"];
                
        Debug.Log("On Connection callback got: " + success + " (error : <" + error + ">)");

        if (success)
        {
            // Stores the live client in SmartFoxConnection so other code can reach it.
            SmartFoxConnection.Connection = smartFox;
            serverConnectionStatusMessage = "Connection succesful!";

            // A pending callback means Login asked for this connection; it is cleared after
            // running so a later reconnect does not log in again by itself.
            if(OnConnectNotification != null)
            {
                OnConnectNotification();
                OnConnectNotification = null;
            }
            else
            {
                // With no callback, as after the connect in Start, it logs into the zone without
                // GOD.username; OnLogin then will not join the game room.
                smartFox.Send(new LoginRequest(string.Empty, string.Empty, zone));
            }
        }
        else
        {
            // A failed connect only updates the status text; no retry is scheduled.
            serverConnectionStatusMessage = "Can't connect to server!";
        }
    }

    /// <summary>
    /// Logs into the zone under GOD.username, the name OnLogin checks before joining the room.
    /// </summary>
    private void LoginRequest()
    {
        Debug.Log("Login request sent.");
        smartFox.Send(new LoginRequest(GOD.username, string.Empty, zone));
    }

    /// <summary>
    /// Shared handler for connection loss, socket errors, room join errors and login errors.
    /// </summary>
    public void OnConnectionLost(BaseEvent evt)
    {
        if(isJoined)
        {
            // Once in game, this component is disabled so FixedUpdate stops processing events, and
            // the disconnect window is shown; the timer methods still fire but return because
            // isJoined is cleared below.
            enabled = false;
            GOD.guiHolder.DisconnectWindow.SetActive(true);
        }
        else
        {
            GOD.guiHolder.DeactivateConnectingWindow();
        }

        Debug.Log("OnConnectionLost");
        // All session flags are cleared, so Login will reconnect and log in from scratch.
        isJoining = false;
        isJoined = false;
        IsLoggedIn = false;

        // Reads "reason" from the event parameters.
        serverConnectionStatusMessage = "Connection was lost, Reason: " + (string)evt.Params["reason"];
        Debug.Log(serverConnectionStatusMessage);
    }

    /// <summary>
    /// Closes the connection; the CONNECTION_LOST event then runs OnConnectionLost.
    /// </summary>
    public void Disconnect()
    {
        smartFox.Disconnect();
    }

    /// <summary>
    /// Clears join state after a failed room join and records the reason.
    /// </summary>
    public void OnJoinError(BaseEvent evt)
    {
        Debug.Log("OnJoinError");
        isJoining = false;
        isJoined = false;

        serverConnectionStatusMessage = "Connection was lost, Reason: " + (string)evt.Params["reason"];
    }    

    /// <summary>
    /// Any successful login sets IsLoggedIn, but only a login under GOD.username goes on to the
    /// game room.
    /// </summary>
    public void OnLogin(BaseEvent evt)
    {   
        IsLoggedIn = true;
        // The login made from OnConnection without GOD.username fails this test, so the client
        // stays in the zone with no room joined.
        if (smartFox.MySelf.Name == GOD.username)
        {
            smartFox.Send(new JoinRoomRequest(UNITY_MMO_ROOM));
            // UDP is set up right after asking to join, which the UDP-sent extension requests rely
            // on.
            smartFox.InitUDP(serverName, serverPort);
        }
    }

    /// <summary>
    /// Only logs; OnConnectionLost, also registered for this event, resets the state.
    /// </summary>
    public void OnLoginError(BaseEvent evt)
    {
        Debug.Log("Login error: " + (string)evt.Params["errorMessage"]);
    }
    
    /// <summary>
    /// Builds the game scene, spawns the local player and only then sets isJoined, so timers and
    /// handlers start working once the player exists.
    /// </summary>
    public void OnRoomJoin(BaseEvent evt)
    {
        // SetupGame runs before the spawner is looked up, so a spawner it creates can be found by
        // tag.
        GetComponent<LoginController>().SetupGame();

        Spawner spawn = GameObject.FindWithTag("spawner").GetComponent<Spawner>();
        spawn.Gender = GOD.GetGender();
        spawn.SpawnPlayer();

        GetComponent<LoginController>().enabled = false;
        // Set last; setting it earlier would let TransformUpdate and the receive handlers run
        // before the player object exists.
        isJoined = true;
    }

    /// <summary>
    /// Clears every session flag; Login's delayed retry depends on IsLoggedIn being false by then.
    /// </summary>
    private void OnLogout(BaseEvent evt)
    {
        Debug.Log("OnLogout");
        isJoining = false;
        isJoined = false;
        IsLoggedIn = false;
    }

    /// <summary>
    /// Forwards SmartFox log messages to the Unity console with a prefix.
    /// </summary>
    public void OnDebugMessage(BaseEvent evt)
    {
        string message = (string)evt.Params["message"];
        Debug.Log("[SFS DEBUG] " + message);
    }

    // Update Methods

    private void ReceivedTransform(ISFSObject Trans)
    {

        // "id" is the sender's user id added by the server; this client's own echo is ignored.
        SFSUser user = (SFSUser)smartFox.LastJoinedRoom.GetUserById(Trans.GetInt("id"));
        if (user == smartFox.MySelf || !isJoined)
            return;
        // The packet is applied if any known key is present; missing groups keep the last received
        // values below.
        if (Trans.ContainsKey("x") || Trans.ContainsKey("y") || Trans.ContainsKey("z") || Trans.ContainsKey("rotX") || Trans.ContainsKey("rotY") || Trans.ContainsKey("rotZ") || Trans.ContainsKey("t")
            || Trans.ContainsKey("velX") || Trans.ContainsKey("velY") || Trans.ContainsKey("velZ")
            || Trans.ContainsKey("headX") || Trans.ContainsKey("headY") || Trans.ContainsKey("headZ"))
        {
            // Each group starts from the last state received for this user, so a packet without
            // position keys leaves the position unchanged.
            float x = remotePlayers[user].GetComponent<TransformSynchronization>().lastStateReceived.Pos.x;
            float y = remotePlayers[user].GetComponent<TransformSynchronization>().lastStateReceived.Pos.y;
            float z = remotePlayers[user].GetComponent<TransformSynchronization>().lastStateReceived.Pos.z;
            if (Trans.ContainsKey("x") || Trans.ContainsKey("y") || Trans.ContainsKey("z"))
            {
                x = Trans.GetFloat("x");
                y = Trans.GetFloat("y");
                z = Trans.GetFloat("z");
            }
			
			// Without "t" the state is stamped with this client's network clock at receipt.
			double time = TimeManager.Instance.NetworkTime;
			if(Trans.ContainsKey("t"))
			{
				time = Trans.GetDouble("t");
			}
			
            Vector3 pos = new Vector3(x, y, z);

            float velX = remotePlayers[user].GetComponent<TransformSynchronization>().lastStateReceived.Velocity.x;
            float velY = remotePlayers[user].GetComponent<TransformSynchronization>().lastStateReceived.Velocity.y;
            float velZ = remotePlayers[user].GetComponent<TransformSynchronization>().lastStateReceived.Velocity.z;
            if (Trans.ContainsKey("velX") || Trans.ContainsKey("velY") || Trans.ContainsKey("velZ"))
            {
                velX = Trans.GetFloat("velX");
                velY = Trans.GetFloat("velY");
                velZ = Trans.GetFloat("velZ");
            }

            Vector3 vel = new Vector3(velX, velY, velZ);

            float rotX = remotePlayers[user].GetComponent<TransformSynchronization>().lastStateReceived.Rot.eulerAngles.x;
            float rotY = remotePlayers[user].GetComponent<TransformSynchronization>().lastStateReceived.Rot.eulerAngles.y;
            float rotZ = remotePlayers[user].GetComponent<TransformSynchronization>().lastStateReceived.Rot.eulerAngles.z;
            if (Trans.ContainsKey("rotX") || Trans.ContainsKey("rotY") || Trans.ContainsKey("rotZ"))
            {
                rotX = Trans.GetFloat("rotX");
                rotY = Trans.GetFloat("rotY");
                rotZ = Trans.GetFloat("rotZ"); 
            }
            // Head look is read without a key check, so every packet must carry all three head
            // keys; TransformUpdate always writes them.
            Vector3 headLook = new Vector3 (Trans.GetFloat("headX"), Trans.GetFloat("headY"), Trans.GetFloat("headZ"));
            remotePlayers[user].GetComponentInChildren<headlook>().SetLookPos(headLook);
            Quaternion rot = Quaternion.Euler(rotX, rotY, rotZ);

            // The state goes to TransformSynchronization with zero angular velocity; e.g. a packet
            // with new x, y, z and t but no velocity or rotation keys yields the new position and
            // time with the previous velocity and rotation.
            remotePlayers[user].GetComponent<TransformSynchronization>().NewState(new TransformSynchronization.State(time, pos, rot, vel, new Vector3(0,0,0)));
        }
    }

    /// <summary>
    /// Timer-driven every 0.1 s; sends the local simulation of each monster so the server and other
    /// clients can follow it.
    /// </summary>
    private void SynchronizeMonsterPosition()
    {
        if (!isJoined)
            return;
        foreach (KeyValuePair<IMMOItem, GameObject> kp in remoteMonsters)
        {
            // Monsters whose Animator has "Dead" set are skipped; each live one gets its own
            // request.
            if (!kp.Value.GetComponent<Animator>().GetBool("Dead")) {
                ISFSObject monsterTrans = new SFSObject();
                
                monsterTrans.PutInt("id", kp.Key.Id);
                // Tags the packet with this client's player id within the room.
                monsterTrans.PutInt("pId", smartFox.MySelf.PlayerId);
                // Refreshes the shared networkTime field, so GetTime also reflects this value
                // until the next FixedUpdate.
                this.networkTime = (float)TimeManager.Instance.NetworkTime;

                Vector3 pos = kp.Value.transform.position;

                // Position
                monsterTrans.PutFloat("x", pos.x);
                monsterTrans.PutFloat("y", pos.y);
                monsterTrans.PutFloat("z", pos.z);
                monsterTrans.PutDouble("t", networkTime);

                // Velocity
                Vector3 vel = kp.Value.GetComponent<Rigidbody> ().velocity;
                monsterTrans.PutFloat("velX", vel.x);
                monsterTrans.PutFloat("velY", vel.y);
                monsterTrans.PutFloat("velZ", vel.z);

                Vector3 aVel = kp.Value.GetComponent<Rigidbody> ().angularVelocity;
                monsterTrans.PutFloat ("aVelX", aVel.x);
                monsterTrans.PutFloat ("aVelY", aVel.y);
                monsterTrans.PutFloat ("aVelZ", aVel.z);

                // Rotation
                Vector3 euler = kp.Value.transform.rotation.eulerAngles;

                // Sent over UDP, so a lost packet is replaced by the next tick 0.1 s later.
                UniRx.IObservable<UniRx.Unit> observable = UniRx.Observable.Start(()=>{
                    if(smartFox != null && smartFox.IsConnected && isJoined)
                    {
                        if(monsterTrans == null){return;}
                        ExtensionRequest request = new ExtensionRequest( "sendMonsterTransform", monsterTrans, smartFox.LastJoinedRoom, true);
                        smartFox.Send(request);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Applies another player's appearance, respawning the remote object first if its model's
    /// gender does not match the user variable "g".
    /// </summary>
    private void ReceivedCustomization(ISFSObject Cust)
    {
        SFSUser user = (SFSUser)smartFox.LastJoinedRoom.GetUserById(Cust.GetInt("id"));
        if (user == smartFox.MySelf || !isJoined)
            return;
        if (Cust.ContainsKey("cID") && Cust.ContainsKey("aID"))
        {
            // Gender is read from the object name; e.g. with "g" true and a name without "Female"
            // the object is respawned, while "g" true and a name containing "Female" keeps it.
            if (user.GetVariable("g").GetBoolValue() && !remotePlayers[user].name.Contains("Female") || !user.GetVariable("g").GetBoolValue() && remotePlayers[user].name.Contains("Female"))
            {
                Debug.Log("Changing the characters gender.");
                // SpawnRemotePlayer destroys and replaces the dictionary entry, so the
                // customization below goes to the new object.
                SpawnRemotePlayer(user, remotePlayers[user].transform.position, remotePlayers[user].transform.rotation);
            }
            // The raw arrays are handed over; CustomizationController decodes them in the order
            // CustomizationUpdate wrote them.
            remotePlayers[user].GetComponent<CustomizationController>().UpdateCustomization(Cust.GetSFSArray("cID"), Cust.GetSFSArray("aID"));
        }
    }

    /// <summary>
    /// Delivers mail only when this client is the named receiver and all four fields are present.
    /// </summary>
    private void ReceivedFlashMail(ISFSObject mail)
    {
        SFSUser user = (SFSUser)smartFox.LastJoinedRoom.GetUserById(mail.GetInt("id"));
        if (user == smartFox.MySelf || !isJoined)
            return;

        // Mail addressed to another user is dropped here without notice.
        if (mail.ContainsKey("m") && mail.ContainsKey("s") && mail.ContainsKey("r") && mail.ContainsKey("su") && mail.GetUtfString("r") == GOD.username)
        {
            GOD.flashMailHolder.ReceiveMailNetwork(mail.GetUtfString("m"), mail.GetUtfString("s"), mail.GetUtfString("su"));
        }
    }

    /// <summary>
    /// Tells the GUI that the invited member, named by "m1n", accepted.
    /// </summary>
    private void ReceivedPartyFormed(ISFSObject partyObject)
    {
        SFSUser user = (SFSUser)smartFox.LastJoinedRoom.GetUserById(partyObject.GetInt("id"));
        if (!isJoined)
            return;

        GOD.guiHolder.PartyRequestAccepted(partyObject.GetUtfString ("m1n"));
    }

    /// <summary>
    /// Updates one member's health and spirit in the local party display.
    /// </summary>
    private void ReceivedPartyStats(ISFSObject partyObject)
    {
        if (!isJoined)
            return;

        // The guard checks "hp", "sp", "id" and "pId", but "mHp" and "mSp" are also read;
        // UpdatePartyStats always sends all of them.
        if (partyObject.ContainsKey("hp") && partyObject.ContainsKey("sp") && partyObject.ContainsKey("id") && partyObject.ContainsKey("pId"))
        {
            // Argument order is current HP, max HP, current SP, max SP, matching the keys sent by
            // UpdatePartyStats.
            Stats update = new Stats(partyObject.GetInt ("hp"), partyObject.GetInt ("mHp"), partyObject.GetInt ("sp"), partyObject.GetInt ("mSp"));
            GOD.mainPlayer.GetComponent<RPGBox.Party.PartyController>().UpdateMembers(partyObject.GetInt("id"), update);
        }
    }

    /// <summary>
    /// Adds the newly joined member by name and the sender's user id, with empty stats until the
    /// next party stats packet.
    /// </summary>
    private void ReceivedAddPartyMember (ISFSObject partyObject)
    {
        SFSUser user = (SFSUser)smartFox.LastJoinedRoom.GetUserById(partyObject.GetInt("id"));
        if (!isJoined)
            return;
        // A member the leader invited is new to the others' rosters.
        RPGBox.Party.PartyController party = GOD.mainPlayer.GetComponent<RPGBox.Party.PartyController>();
        // Name check keeps a member from being listed twice if the join message arrives again.
        if (!party.Contains(partyObject.GetUtfString("name")))
            party.Add(partyObject.GetUtfString("name"), user.Id, new Stats());
        GOD.guiHolder.PartyJoinAccepted();
    }
    /// <summary>
    /// Removes the departing member by user id from the local roster.
    /// </summary>
    private void ReceivedRemovePartyMember (ISFSObject partyObject)
    {
        SFSUser user = (SFSUser)smartFox.LastJoinedRoom.GetUserById(partyObject.GetInt("id"));
        if (!isJoined)
            return;

        GOD.mainPlayer.GetComponent<RPGBox.Party.PartyController>().RemoveId(user.Id);
    }

    /// <summary>
    /// Clears the local party and closes its GUI.
    /// </summary>
    private void ReceivedDisbandParty (ISFSObject partyObject)
    {
        if (!isJoined)
            return;

        GOD.mainPlayer.GetComponent<RPGBox.Party.PartyController>().Disband();
        GOD.guiHolder.DisbandParty();
    }

    /// <summary>
    /// Rebuilds another player's animator parameters from the positional list and hands them to
    /// NetworkSyncAnimation.
    /// </summary>
    private void ReceivedAnimation(ISFSObject Anim)
    {
        SFSUser user = (SFSUser)smartFox.LastJoinedRoom.GetUserById(Anim.GetInt("id"));
        if (user == smartFox.MySelf || !isJoined)
            return;

        Animator anim = remotePlayers[user].GetComponentInChildren<Animator>();
        SFSArray animationList = (SFSArray)Anim.GetSFSArray ("AnimationList");
        // Parameters are staged in FauxAnimatorParameters rather than set on the Animator
        // directly, leaving their application to NetworkSyncAnimation.
        FauxAnimatorParameters fap = new FauxAnimatorParameters(anim.parameters.Length);

        for (int i = 0; i < anim.parameters.Length; i++)
        {
            // A trigger sent as true is fired; a false one is left alone so an unfired trigger is
            // not reset.
            if(anim.parameters[i].type == AnimatorControllerParameterType.Trigger)
            {
                if(animationList.GetBool(i))
                {
                    fap.SetTrigger(anim.parameters[i].name);
                }
            }
            if(anim.parameters[i].type == AnimatorControllerParameterType.Bool)
            {
                fap.SetBool(anim.parameters[i].name, animationList.GetBool(i));
            }
            else if(anim.parameters[i].type == AnimatorControllerParameterType.Float)
            {
                fap.SetFloat(anim.parameters[i].name, animationList.GetFloat(i));
            }
            else if(anim.parameters[i].type == AnimatorControllerParameterType.Int)
            {
                fap.SetInteger(anim.parameters[i].name, animationList.GetInt(i));
            }
        }
        // One new state per packet.
        remotePlayers[user].GetComponentInChildren<NetworkSyncAnimation>().NewState(fap);
    }

    /// <summary>
    /// Resynchronizes the network clock from the server time in the "time" reply.
    /// </summary>
    private void ReceivedTime(ISFSObject dt)
    {
        SFSUser user = (SFSUser)smartFox.LastJoinedRoom.GetUserById(dt.GetInt("id"));
		if (!isJoined)
            return;

		// "t" is read as a long; the time packet must carry it in that type.
		long time = dt.GetLong("t");
        TimeManager.Instance.Synchronize(time);
    }

    // Receive message from remote users
    private void ReceivedMessage(ISFSObject dt)
    {
        SFSUser user = (SFSUser)smartFox.LastJoinedRoom.GetUserById(dt.GetInt("id"));
        if (user == smartFox.MySelf || !isJoined)
            return;
        // Messages without a "name" are ignored.
        if (dt.ContainsKey("name"))
        {
            // A line from another user is never this client's own (mine 0), whatever it carries, so its commands run nothing here.
            GOD.systemHolder.ApplyGlobalChatText(dt.GetUtfString("name"), dt.GetUtfString("str"), 0, new Vector3(dt.GetFloat("x"), dt.GetFloat("y"),dt.GetFloat("z")), dt.GetInt("zone"));
        }
    }

    /// <summary>
    /// Equips the named item on the sender's remote object by matching it against the local item
    /// list.
    /// </summary>
    private void ReceivedEquipment(ISFSObject dt)
    {
        SFSUser user = (SFSUser)smartFox.LastJoinedRoom.GetUserById(dt.GetInt("id"));
        if (user == smartFox.MySelf || !isJoined)
            return;
        if (dt.ContainsKey("ItemName"))
        {
            // No break, so each list entry whose name matches is spawned.
            for (int i = 0; i < GOD.systemHolder.ItemList.Length; i++)
            {
                if (GOD.systemHolder.ItemList[i].name == dt.GetUtfString ("ItemName"))
                {
                    GOD.systemHolder.SpawnWeapon(GOD.systemHolder.ItemList[i], remotePlayers[user], false, true);
                }
            }
        }
    }

    /// <summary>
    /// Removes the named item from the sender's remote object.
    /// </summary>
    private void ReceivedRemoval(ISFSObject dt)
    {
        SFSUser user = (SFSUser)smartFox.LastJoinedRoom.GetUserById(dt.GetInt("id"));
        if (user == smartFox.MySelf || !isJoined)
            return;
        if (dt.ContainsKey("ItemName"))
        {
            GOD.systemHolder.DespawnWeapon ( dt.GetUtfString ("ItemName"), remotePlayers[user]);
        }
    }

    /// <summary>
    /// Builds a monster from a spawn message, using the message "id" as the monster's MMOItem id.
    /// </summary>
    private void ReceivedSpawnMonster(ISFSObject dt)
    {
        SFSUser user = (SFSUser)smartFox.LastJoinedRoom.GetUserById(dt.GetInt("id"));
        // Returns unless the MMOItem is already known to the joined room, since name, level and
        // portal are read from its variables.
        MMOItem monster = (MMOItem)((MMORoom)smartFox.LastJoinedRoom).GetMMOItem(dt.GetInt("id"));
        if (!isJoined || monster == null)
            return;

        if (dt.ContainsKey("name"))
        {
            // An existing object for the same item is destroyed first so the dictionary never
            // keeps a stale monster.
            if (remoteMonsters.ContainsKey(monster) && remoteMonsters[monster] != null)
            {
                Destroy(remoteMonsters[monster]);
                remoteMonsters.Remove(monster);
            }
            string monName = monster.GetVariable("name").GetStringValue();
            Vector3 pos = new Vector3(monster.AOIEntryPoint.FloatX, monster.AOIEntryPoint.FloatY, monster.AOIEntryPoint.FloatZ);
            int portalID = monster.GetVariable("portal").GetIntValue();

            // The prefab path under Resources is the monster's "name" variable.
            GameObject newMonster = (GameObject)Instantiate(Resources.Load((monName)), pos, Quaternion.identity);
            newMonster.transform.rotation = Quaternion.identity;
            newMonster.GetComponent<EnemyController>().setID(monster);
            newMonster.name = monName + portalID;

            newMonster.GetComponent<EnemyController>().SpawnedField = GOD.warpHolder.CurrentLocation;
            newMonster.GetComponent<EnemyController>().SpawnInRoot = GOD.warpHolder.IsCurrentlyInRootTown;
            newMonster.GetComponent<EnemyController>().SpawnedGateID = portalID;
            newMonster.GetComponent<EnemyController>().MonsterInformation.Level = monster.GetVariable("level").GetIntValue();
            // FindGate is called twice; when a gate exists, it is marked as spawned and pointed at
            // this monster.
            if (monsterSpawn.FindGate(portalID))
            {
                newMonster.GetComponent<EnemyController>().SpawnedGate = monsterSpawn.FindGate(portalID);
                newMonster.GetComponent<EnemyController>().SpawnedGate.GetComponent<monsterSpawn>().Spawned = true;
                newMonster.GetComponent<EnemyController>().SpawnedGate.GetComponent<monsterSpawn>().ActiveEnemy = newMonster;
            }
            remoteMonsters.Add(monster, newMonster);
        }
    }
    /// <summary>
    /// Sets a monster's current HP from the server; throws if the item is known to the room but not
    /// spawned locally, which OnExtensionResponse logs.
    /// </summary>
    public void ReceivedMonsterHp(ISFSObject dt)
    {
        MMOItem monster = (MMOItem)((MMORoom)smartFox.LastJoinedRoom).GetMMOItem(dt.GetInt("id"));
        if (!isJoined || monster == null)
            return;

        if (dt.ContainsKey("hp"))
        {
            remoteMonsters[monster].GetComponent<Monster>().MyStats.statList [STATS.HP] = dt.GetInt ("hp");
        }
    }

    /// <summary>
    /// Sets both max and current HP; both keys are required.
    /// </summary>
    public void ReceivedMonsterStats(ISFSObject dt)
    {
        MMOItem monster = (MMOItem)((MMORoom)smartFox.LastJoinedRoom).GetMMOItem(dt.GetInt("id"));
        if (!isJoined || monster == null)
            return;

        if (dt.ContainsKey("hp") && dt.ContainsKey("maxHP"))
        {
            remoteMonsters[monster].GetComponent<Monster>().MyStats.statList[STATS.MAX_HP] = dt.GetInt("maxHP");
            remoteMonsters[monster].GetComponent<Monster>().MyStats.statList [STATS.HP] = dt.GetInt ("hp");
        }
    }

    /// <summary>
    /// Applies area-of-interest changes in a fixed order: users in, users out, items in, items out.
    /// </summary>
    public void OnProximityListUpdate(BaseEvent evt)
    {
        List<User> addedUsers = (List<User>)evt.Params["addedUsers"];
        List<User> removedUsers = (List<User>)evt.Params["removedUsers"];
        List<IMMOItem> addedItems = (List<IMMOItem>)evt.Params["addedItems"];
        List<IMMOItem> removedItems = (List<IMMOItem>)evt.Params["removedItems"];
        
        // Remote players appear at their entry point facing along the identity rotation; their
        // first transform packet corrects it.
        foreach (User remoteUser in addedUsers)
        {    
            Vector3 pos = new Vector3(remoteUser.AOIEntryPoint.FloatX, remoteUser.AOIEntryPoint.FloatY, remoteUser.AOIEntryPoint.FloatZ);
            SpawnRemotePlayer((SFSUser)remoteUser, pos, Quaternion.identity);
        }

        foreach (User remoteUser in removedUsers)
        {
            RemoveRemotePlayer((SFSUser)remoteUser);
        }

        // An item with a "name" variable is a monster, one with "PropNum" a prop; an item could
        // match both tests and would then create both.
        foreach (IMMOItem IT in addedItems)
        {
            if(IT.ContainsVariable("name")){
                if (remoteMonsters.ContainsKey(IT) && remoteMonsters[IT] != null)
                {
                    Destroy(remoteMonsters[IT]);
                    remoteMonsters.Remove(IT);
                }
                
                string monName = IT.GetVariable("name").GetStringValue();
                Vector3 pos = new Vector3(IT.AOIEntryPoint.FloatX, IT.AOIEntryPoint.FloatY, IT.AOIEntryPoint.FloatZ);

                int portalID = IT.GetVariable("portal").GetIntValue();
 
                GameObject newMonster = (GameObject)Instantiate(Resources.Load((monName)), pos, Quaternion.identity);

                newMonster.transform.rotation = Quaternion.identity;
                EnemyController monsterLogic = newMonster.GetComponent<EnemyController>();

                monsterLogic.setID((MMOItem)IT);
                newMonster.name = monName + portalID;

                monsterLogic.SpawnedField = GOD.warpHolder.CurrentLocation;
                monsterLogic.SpawnInRoot = GOD.warpHolder.IsCurrentlyInRootTown;
                monsterLogic.SpawnedGateID = portalID;

                monsterLogic.MonsterInformation.Level = IT.GetVariable("level").GetIntValue();

                if (monsterSpawn.FindGate(portalID))
                {
                    monsterLogic.SpawnedGate = monsterSpawn.FindGate(portalID);
                    monsterLogic.SpawnedGate.GetComponent<monsterSpawn>().Spawned = true;
                    monsterLogic.SpawnedGate.GetComponent<monsterSpawn>().ActiveEnemy = newMonster;
                }
                
                remoteMonsters.Add(IT, newMonster);

                // Asks for this monster's stats at once, since the item variables do not carry its
                // HP.
                RetrieveMonsterStats((MMOItem)IT);
            }
            // Props are handled the same way: an old object for the item is destroyed before a new
            // one is built.
            if (IT.ContainsVariable("PropNum"))
            {
                if (remoteProps.ContainsKey(IT) && remoteProps[IT] != null)
                {
                    Destroy(remoteProps[IT]);
                    remoteProps.Remove(IT);
                }
                
                // All prefabs under Resources/Spawn are loaded on every prop spawn and picked by
                // index.
                GameObject[] propPrefabs = Resources.LoadAll<GameObject>("Spawn");

                // Example: with three prefabs, PropNum 2 spawns the third and PropNum 3 spawns
                // nothing.
                if(IT.GetVariable("PropNum").GetIntValue() < propPrefabs.Length)
                {
                    GameObject newProp = (GameObject)Instantiate(propPrefabs[(IT.GetVariable("PropNum").GetIntValue())], new Vector3(IT.AOIEntryPoint.FloatX, IT.AOIEntryPoint.FloatY, IT.AOIEntryPoint.FloatZ), Quaternion.Euler(new Vector3(IT.GetVariable("SpawnRotation").GetSFSArrayValue().GetFloat(0),IT.GetVariable("SpawnRotation").GetSFSArrayValue().GetFloat(1),IT.GetVariable("SpawnRotation").GetSFSArrayValue().GetFloat(2))));
                
                    newProp.transform.localScale = new Vector3(IT.GetVariable("SpawnScale").GetSFSArrayValue().GetFloat(0),IT.GetVariable("SpawnScale").GetSFSArrayValue().GetFloat(1),IT.GetVariable("SpawnScale").GetSFSArrayValue().GetFloat(2));

                    // The MMOItem id becomes the prop id that prop transform messages use as
                    // "pId".
                    newProp.GetComponent<PropSync>().ID = IT.Id;
                    newProp.GetComponent<PropSync>().PropType = IT.GetVariable("PropNum").GetIntValue();
                
                    remoteProps.Add(IT, newProp);
                }

            }
        }

        // Removed items lose their monster or prop object and their dictionary entry; an unknown
        // item is ignored.
        foreach (IMMOItem IT in removedItems)
        {
            if (remoteMonsters.ContainsKey(IT))
            {
                Destroy(remoteMonsters[IT]);
                remoteMonsters.Remove(IT);
            }
            if(remoteProps.ContainsKey(IT))
            {
                Destroy(remoteProps[IT]);
                remoteProps.Remove(IT);
            }
        }
    }

    /// <summary>
    /// Copies another user's changed user variables onto that user's remote object; this client's
    /// own changes are ignored.
    /// </summary>
    public void OnUserVariableUpdate(BaseEvent evt)
    {
        ArrayList changedVars = (ArrayList)evt.Params["changedVars"];
        SFSUser user = (SFSUser)evt.Params["user"];
        if (!isJoined || user == smartFox.MySelf)
            return;
        if (changedVars.Contains("PCont"))
        {
            remotePlayers[user].GetComponent<PlayerController>().CurrentWarpLocation = user.GetVariable("PCont").GetSFSObjectValue().GetUtfString("WLoc");
            remotePlayers[user].GetComponent<PlayerController>().IsAdmin = user.GetVariable("PCont").GetSFSObjectValue().GetBool("Admin");
            remotePlayers[user].GetComponent<PlayerController>().IsModerator = user.GetVariable("PCont").GetSFSObjectValue().GetBool("Mod");
        }
        // A change to HP also copies SP, so both are expected to be set together.
        if(changedVars.Contains(STATS.HP.ToString()))
        {
            remotePlayers[user].GetComponent<Player>().MyStats.statList[STATS.HP] = user.GetVariable(STATS.HP.ToString()).GetIntValue();
            remotePlayers[user].GetComponent<Player>().MyStats.statList[STATS.SP] = user.GetVariable(STATS.SP.ToString()).GetIntValue();
        }
            
        // The whole "SPlayer" object is reapplied whenever it changes, written by
        // SynchronizePlayer on the sender.
        if(changedVars.Contains("SPlayer"))
        {
            
            ISFSObject data = user.GetVariable("SPlayer").GetSFSObjectValue();
            
            remotePlayers[user].GetComponent<Player>().Name = data.GetUtfString("Nam");

            if(string.IsNullOrEmpty(remotePlayers[user].GetComponent<Player>().Name))
            {
                remotePlayers[user].GetComponent<Player>().Name = user.Name;
            }

            remotePlayers[user].GetComponent<Player>().Level = data.GetInt("Lv");
            remotePlayers[user].GetComponent<Player>().Exp = data.GetInt("Exp");
            remotePlayers[user].GetComponent<Player>().ReqExp = data.GetInt("RExp");
            remotePlayers[user].GetComponent<Player>().IsDead = data.GetBool("Dead");

            remotePlayers[user].GetComponent<Player>().WeakStaminaCost = data.GetInt("WStam");
            remotePlayers[user].GetComponent<Player>().StrongStaminaCost = data.GetInt("SStam");
            
            remotePlayers[user].GetComponent<PlayerController>().SetName(false);

            // The stat count comes from the local player's stat list, so the sender must have
            // written a key for each of those stat names.
            for (int i = 0; i < GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyStats.statList.Count; i++)
            {
                remotePlayers[user].GetComponent<Player>().MyStats.statList[((STATS)i)] = data.GetInt(((STATS)i).ToString());
            }

            remotePlayers[user].GetComponent<Player>().Gender = data.GetBool("G") ? GENDER.FEMALE : GENDER.MALE;
            remotePlayers[user].GetComponent<Player>().Race = (RACE)data.GetInt("R");
            remotePlayers[user].GetComponent<Player>().Job = (JOB)data.GetInt ("J");
        }

        // A change to "name" uses the SmartFox user name rather than the "Nam" field.
        if(changedVars.Contains("name"))
        {
            if (remotePlayers.ContainsKey(user) && remotePlayers[user] != null)
            {
                remotePlayers[user].GetComponent<Player>().Name = user.Name;
                remotePlayers[user].GetComponent<PlayerController>().SetName(false);
            }

        }
    }

    /// <summary>
    /// Creates or replaces the GameObject for a remote user through the scene's spawner.
    /// </summary>
    private void SpawnRemotePlayer(SFSUser user, Vector3 pos, Quaternion rot)
    {
        // Users reported before the local player exists get no object here.
        if (GOD.mainPlayer != null)
        {
            // An old object for the same user is destroyed first, so gender respawns and repeated
            // adds keep one object per user.
            if (remotePlayers.ContainsKey(user) && remotePlayers[user] != null)
            {
                Destroy(remotePlayers[user]);
                remotePlayers.Remove(user);
            }
            Spawner spawn = GameObject.FindWithTag("spawner").GetComponent<Spawner>();
            // Spawner gender is 1 when the user variable "g" is true and 0 otherwise, including
            // when the variable is missing.
            if (user.ContainsVariable("g"))
            {
                spawn.Gender = (user.GetVariable("g").GetBoolValue() ? 1 : 0);
            } 
            else
            {
                spawn.Gender = 0;
            }

            remotePlayers.Add(user, spawn.SpawnRemotePlayer(pos, rot));
            // The object keeps its SFSUser so later code can reach the user from the object.
            remotePlayers[user].GetComponent<PlayerController>().netId = user;
            remotePlayers[user].GetComponent<Player>().Name = user.Name;
            remotePlayers[user].GetComponent<PlayerController>().SetName(false);
        }
    }

    /// <summary>
    /// Destroys and forgets a remote user's object; unknown users are ignored.
    /// </summary>
    private void RemoveRemotePlayer(SFSUser user)
    {
        if (!isJoined || user == smartFox.MySelf)
            return;
        if (remotePlayers.ContainsKey(user))
        {
            Destroy(remotePlayers[user]);
            remotePlayers.Remove(user);
        }
    }
}
