/*
 * Starts this instance's networking role from the command line. Start finds the NetworkManager on
 * a parent object and reads the "-mlapi" flag to start as server, host or client. If the instance
 * is still not a server after that, it starts as a client. GetCommandlineArgs turns the process
 * arguments into a flag-to-value dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MLAPI;

public class ConsoleManager : MonoBehaviour
{
    NetworkManager netManager;
    // Start is called before the first frame update
    void Start()
    {
        netManager = GetComponentInParent<NetworkManager>();

        if (GetCommandlineArgs().TryGetValue("-mlapi", out string mlapiValue))
        {
            switch (mlapiValue)
            {
                case "server":
                    netManager.StartServer();
                break;
                case "host":
                    netManager.StartHost();
                break;
                case "client":
                    netManager.StartClient();
                break;
            }
        }
        
        // Host also counts as server here. So no flag, or an unrecognised value, leaves the
        // instance as a client.
        if(!netManager.IsServer)
        netManager.StartClient();
    }

    Dictionary<string, string> GetCommandlineArgs()
    {
         Dictionary<string, string> argDictionary = new Dictionary<string, string>();
 
         var args = Environment.GetCommandLineArgs();
 
         for (int i = 0; i < args.Length; ++i)
         {
             var arg = args[i].ToLower();
             if (arg.StartsWith("-"))
             {
                 // Each dash-prefixed argument takes the next argument as its value unless that
                 // one is also a flag. For "-mlapi Server" the entry is "-mlapi" → "server", and
                 // for "-a -b" the entry for "-a" is null. A flag given twice makes Add throw.
                 var value = i < args.Length - 1 ? args[i + 1].ToLower() : null;
                 value = (value?.StartsWith("-") ?? false) ? null : value;
 
                 argDictionary.Add(arg, value);
             }
         }
         return argDictionary;
    }
}
