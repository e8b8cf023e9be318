// In-process replacement for MLAPI: one network inside the process, which every NetworkManager in it sees.
using System;
using System.Collections.Generic;
using MLAPI.Connection;
using UnityEngine;

namespace MLAPI
{
    public class NetworkBehaviour : MonoBehaviour { }
    public class NetworkObject : MonoBehaviour { }

    public class NetworkConfig
    {
        public List<string> RegisteredScenes = new List<string>();
    }

    public class NetworkManager : MonoBehaviour
    {
        // The host's player builder: each client that joins gets a new player.
        public static Func<GameObject> PlayerBuilder;
        static bool open;
        static ulong lastClientId;
        static readonly Dictionary<ulong, NetworkClient> clients = new Dictionary<ulong, NetworkClient>();
        static readonly List<NetworkClient> clientList = new List<NetworkClient>();

        public NetworkConfig NetworkConfig = new NetworkConfig();
        public bool IsServer { get; private set; }
        public bool IsClient { get; private set; }
        public ulong LocalClientId { get; private set; }
        public Dictionary<ulong, NetworkClient> ConnectedClients => clients;
        public List<NetworkClient> ConnectedClientsList => clientList;

        /// <summary>
        /// This only raises flags. MLAPI's StartServer also starts its transport.
        /// </summary>
        public void StartServer() => IsServer = open = true;

        public void StartHost()
        {
            StartServer();
            Join(0);
        }

        public void StartClient()
        {
            if (open && !IsClient) Join(++lastClientId);
        }

        void Join(ulong clientId)
        {
            IsClient = true;
            LocalClientId = clientId;
            var client = new NetworkClient { ClientId = clientId, PlayerObject = PlayerBuilder().AddComponent<NetworkObject>() };
            clients[clientId] = client;
            clientList.Add(client);
        }
    }
}

namespace MLAPI.Connection
{
    public class NetworkClient
    {
        public ulong ClientId;
        public NetworkObject PlayerObject;
    }
}

namespace MLAPI.Messaging
{
    // A ServerRpc runs as a plain call: server and clients share the process.
    public class ServerRpcAttribute : Attribute { }
}
