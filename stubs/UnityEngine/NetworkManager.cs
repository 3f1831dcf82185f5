// Stand-in for the Unity engine: UnityEngine.Networking.NetworkManager, a plain component the game derives from.
namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
    }
}
