using UnityEngine;

/// <summary>
/// High level connection state of the client. Provided via IOnAction.OnConnected(ConnectionState) and PhotonNetwork.connectionState.
/// </summary>
public enum ConnectionState
{
    /// <summary>Not connected. Connect your client by calling PhotonNetwork.ConnectUsingSettings().</summary>
    Disconnected,

    /// <summary>Connecting to a master server. Warning: This can time out silently if the server-side does not react. Make sure both client and server use the same network layer, which can be set via ServerSettings.</summary>
    Connecting,

    /// <summary>Connected to the <b>Master Server</b>. You can join/create rooms in lobbies (including the predefined default lobby) when this state is reached.</summary>
    Connected,

    /// <summary>PhotonNetwork.Disconnect() has been called. It may take 1 up to 3 seconds to travel to the defined Master Server and stop the low level connection.</summary>
    Disconnecting,

	/// <summary>The high level API is establishing a connection. You can watch this value to respond if connection is possible.</summary>
	InitializingApplication,
}
