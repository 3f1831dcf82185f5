// Stand-in for the Unity engine: FlareLayer, a camera's lens-flare switch.
namespace UnityEngine
{
    public class FlareLayer : Behaviour
    {
    }
}
