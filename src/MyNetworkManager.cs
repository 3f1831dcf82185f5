/*
 * Subclasses Unity's NetworkManager with no added members, so all behavior is inherited.
 */
using UnityEngine;

using UnityEngine.Networking;

public class MyNetworkManager : NetworkManager {

}
