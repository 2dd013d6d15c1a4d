// Stand-in for Photon PUN (the PhotonNetwork client and its cloud server): an in-process server of rooms that
// answers after a short delay, with callbacks sent to every MonoBehaviour as PUN does. PHOTON_SERVER=unreachable
// or PHOTON_SERVER=full (or PhotonServer.Unreachable / Full) make it refuse, for the error paths.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// Imitates the PUN client and its cloud server inside one process: rooms, joins, RPCs and
/// networked spawns stay local, and the server answers after a fixed latency.
/// </summary>
public enum PhotonTargets { All, Others, MasterClient }
public enum DisconnectCause { ExceptionOnConnect, DisconnectByClientTimeout, MaxCcuReached }
public enum CloudRegionCode { eu, us, asia, jp, au }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class RoomOptions
{
    public int maxPlayers;
}

public class TypedLobby { }

public class ServerSettings
{
    public string AppID;
    public bool BestRegion;
    public CloudRegionCode PreferredRegion;

    public void UseCloud(string appId)
    {
        AppID = appId;
        BestRegion = false;
    }

    /// <summary>Connects to the region with the best ping; PreferredRegion is left as it was.</summary>
    public void UseCloudBestRegion(string appId)
    {
        AppID = appId;
        BestRegion = true;
    }
}

public class PhotonPlayer
{
    public int ID = -1;
    public string name = "";
    public int score;
    public void SetScore(int s) { score = s; }
}

public class Room
{
    public string name;
    public int maxPlayers;
    public List<PhotonPlayer> players = new List<PhotonPlayer>();
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour { }
}

/// <summary>The in-process server: its rooms, how long it takes to answer, and the settings that make it refuse.</summary>
public static class PhotonServer
{
    public static bool Unreachable, Full;
    public const float Latency = 0.1f;
    internal static List<Room> rooms = new List<Room>();

    internal static void Reset()
    {
        string state = Environment.GetEnvironmentVariable("PHOTON_SERVER");
        Unreachable = state == "unreachable";
        Full = state == "full";
        rooms.Clear();
    }
}

public class PhotonView : Component
{
    /// <summary>The owning player's ID; 0 for a scene object, which the master client owns.</summary>
    public int ownerId;
    public object[] instantiationData;

    public bool isMine { get { return ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID; } }

    /// <summary>Runs the [PunRPC] methods of that name on this object at once where the target includes this client.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        // Nothing leaves this process: Others is dropped, and MasterClient runs only when this
        // client is master, where PUN would send both to other clients.
        if (target == PhotonTargets.Others) return;
        if (target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient) return;
        object[] args = parameters ?? new object[0];
        foreach (UnityEngine.MonoBehaviour mb in GetComponents<UnityEngine.MonoBehaviour>())
        {
            MethodInfo m = World.Method(mb.GetType(), methodName);
            if (m == null || !m.IsDefined(typeof(PunRPC))) continue;
            ParameterInfo[] ps = m.GetParameters();
            try
            {
                m.Invoke(mb, ps.Length == 1 && ps[0].ParameterType == typeof(object[]) ? new object[] { args } : args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}

public static class PhotonNetwork
{
    public static ServerSettings PhotonServerSettings;
    public static PhotonPlayer player;
    public static Room room;
    public static bool connected, connecting, autoJoinLobby, autoCleanUpPlayerObjects;
    public static float BackgroundTimeout;
    static bool offline;
    static int attempt;
    static List<GameObject> networked = new List<GameObject>();

    static PhotonNetwork() { Reset(); }

    public static string playerName { get { return player.name; } set { player.name = value; } }
    public static bool isMasterClient { get { return room != null && room.players.FirstOrDefault() == player; } }

    /// <summary>Setting it connects at once to no server; a join or create then makes an offline room.</summary>
    public static bool offlineMode
    {
        get { return offline; }
        set
        {
            offline = value;
            if (!value) return;
            connecting = false;
            connected = true;
            Host.Broadcast("OnConnectedToMaster");
        }
    }

    internal static void Reset()
    {
        PhotonServerSettings = new ServerSettings();
        player = new PhotonPlayer();
        room = null;
        connected = connecting = offline = false;
        autoJoinLobby = autoCleanUpPlayerObjects = true;
        BackgroundTimeout = 60f;
        attempt++;
        networked.Clear();
        PhotonServer.Reset();
    }

    /// <summary>
    /// gameVersion is ignored here, whereas PUN only matches clients of the same version.
    /// </summary>
    public static void ConnectUsingSettings(string gameVersion)
    {
        offline = false;
        connecting = true;
        attempt++;
        Reply(() =>
        {
            connecting = false;
            if (PhotonServer.Unreachable)
                Host.Broadcast("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
            else if (PhotonServer.Full)
                Host.Broadcast("OnConnectionFail", DisconnectCause.MaxCcuReached);
            else
            {
                connected = true;
                Host.Broadcast("OnConnectedToMaster");
            }
        });
    }

    /// <summary>
    /// Unlike PUN, no OnDisconnectedFromPhoton callback is broadcast.
    /// </summary>
    public static void Disconnect()
    {
        attempt++;
        Leave();
        offline = connecting = connected = false;
    }

    static void Leave()
    {
        if (room == null) return;
        foreach (GameObject go in networked) UnityEngine.Object.Destroy(go);
        networked.Clear();
        room.players.Remove(player);
        if (room.players.Count == 0) PhotonServer.rooms.Remove(room);
        room = null;
        player.ID = -1;
    }

    static void Enter(Room r)
    {
        room = r;
        r.players.Add(player);
        // IDs follow the room's player count, so unlike Photon's actor numbers they can repeat
        // after someone leaves.
        player.ID = r.players.Count;
        Host.Broadcast("OnJoinedRoom");
    }

    public static void JoinRandomRoom()
    {
        if (offline)
        {
            Enter(new Room { name = "offline room", maxPlayers = 1 });
            return;
        }
        if (!connected || room != null) return;
        Reply(() =>
        {
            // A room created with maxPlayers 0 is never picked here, though PUN reads 0 as no
            // limit.
            Room open = PhotonServer.rooms.FirstOrDefault(r => r.players.Count < r.maxPlayers);
            if (open == null) Host.Broadcast("OnPhotonRandomJoinFailed");
            else Enter(open);
        });
    }

    public static void CreateRoom(string roomName, RoomOptions options, TypedLobby typedLobby)
    {
        var r = new Room { name = roomName ?? Guid.NewGuid().ToString(), maxPlayers = options == null ? 0 : options.maxPlayers };
        if (offline)
        {
            Enter(r);
            return;
        }
        if (!connected || room != null) return;
        PhotonServer.rooms.Add(r);
        Reply(() => Enter(r));
    }

    /// <summary>The server's answer comes after its latency, unless the client disconnected or connected anew meanwhile.</summary>
    static void Reply(Action answer)
    {
        int mine = attempt;
        Host.Schedule(PhotonServer.Latency, () => { if (mine == attempt) answer(); });
    }

    /// <summary>The round trip to the in-process server, in milliseconds.</summary>
    public static int GetPing() { return connected && !offline ? (int)(PhotonServer.Latency * 1000f) : 0; }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        return Spawn(prefabName, position, rotation, data, player.ID);
    }

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        return isMasterClient ? Spawn(prefabName, position, rotation, data, 0) : null;
    }

    static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, object[] data, int owner)
    {
        if (room == null) return null;
        var go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefabName), position, rotation);
        PhotonView view = go.GetComponent<PhotonView>();
        view.ownerId = owner;
        view.instantiationData = data;
        networked.Add(go);
        return go;
    }

    /// <summary>
    /// Destroys at once with no check of ownership or master, unlike PUN, which refuses other
    /// clients' objects.
    /// </summary>
    public static void Destroy(GameObject go)
    {
        networked.Remove(go);
        UnityEngine.Object.Destroy(go);
    }

    /// <summary>The app was in the background that long: past BackgroundTimeout the connection is lost.</summary>
    internal static void Background(float seconds)
    {
        if (offline || !(connected || connecting) || seconds <= BackgroundTimeout) return;
        Disconnect();
        Host.Broadcast("OnConnectionFail", DisconnectCause.DisconnectByClientTimeout);
    }
}
