// Stand-in for the Unity engine: LineRenderer, the renderer of a line (nothing is drawn).
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
    }
}
