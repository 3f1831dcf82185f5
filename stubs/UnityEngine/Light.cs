// Stand-in for the Unity engine: Light, a component that is only switched on and off.
namespace UnityEngine
{
    public class Light : Behaviour
    {
    }
}
