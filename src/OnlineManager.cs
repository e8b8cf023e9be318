/*
 * Runs matchmaking over MLAPI. onSearch and CancelSearch set isSearchingGame on the local player
 * object and report the state to the server, which stores it in isSearching. While the local
 * player is searching, Update sends the local client id to MatchmakingServerRpc every frame. That
 * RPC pairs it with the first other searching client, clears both flags and calls
 * CreateMatchServerRpc. That RPC creates a new scene, unloads "Multijugador" and registers the new
 * scene name. Every lookup assumes netManager is set and the local client has a PlayerObject
 * carrying a Player.
 */
using System.Collections.Generic;
using MLAPI.Messaging;
using MLAPI;
using MLAPI.Connection;
using UnityEngine;
using UnityEngine.SceneManagement;
public class OnlineManager : NetworkBehaviour
{
    public Dictionary<Player, bool> isSearching = new Dictionary<Player, bool>();
    public NetworkManager netManager;
    private Player clientPlayer;
    public List<NetworkClient> playersOnMultiplayer;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The list is refreshed each frame because MatchmakingServerRpc iterates it.
        playersOnMultiplayer = netManager.ConnectedClientsList;

        if (netManager.ConnectedClients[netManager.LocalClientId].PlayerObject.GetComponent<Player>().isSearchingGame)
        {
            MatchmakingServerRpc(netManager.LocalClientId);
        }
    
       

      
    }

    public void onSearch()
    {

        playersOnMultiplayer = netManager.ConnectedClientsList;

        SetSearchServerRpc(netManager.ConnectedClients[netManager.LocalClientId].PlayerObject.GetComponent<Player>(), true);

        netManager.ConnectedClients[netManager.LocalClientId].PlayerObject.GetComponent<Player>().isSearchingGame = true;

    }
    public void CancelSearch()
    {
        SetSearchServerRpc(netManager.ConnectedClients[netManager.LocalClientId].PlayerObject.GetComponent<Player>(), false);
        netManager.ConnectedClients[netManager.LocalClientId].PlayerObject.GetComponent<Player>().isSearchingGame = false;
    }

    [ServerRpc]
    void MatchmakingServerRpc(ulong localId)
    {
        
        foreach (var Nclient in playersOnMultiplayer)
        {
            // The caller's own entry is skipped. The break means one match is made per call.
            if(Nclient.PlayerObject.GetComponent<Player>().isSearchingGame && Nclient.ClientId != localId)
            {
                Nclient.PlayerObject.GetComponent<Player>().isSearchingGame = false;
                netManager.ConnectedClients[localId].PlayerObject.GetComponent<Player>().isSearchingGame = false;
                CreateMatchServerRpc();
                break;
            }
        }




    }

    [ServerRpc]
    void SetSearchServerRpc(Player player, bool state)
    {
       
       // The indexer overwrites an earlier state for the same player instead of throwing on a
       // duplicate key.
       isSearching[player] = state;

        foreach (var element in isSearching)
        {
            element.ToString();
        }

    }


    [ServerRpc]
    void CreateMatchServerRpc()
    {
        string sceneName = "jkgj";
        // CreateScene makes an empty scene at runtime under this name before the lobby scene is
        // unloaded.
        SceneManager.CreateScene(sceneName);

        SceneManager.UnloadSceneAsync("Multijugador");
        
        netManager.NetworkConfig.RegisteredScenes.Add(sceneName);

    }
}
