// Stand-in for the Unity engine: UnityEngine.UI, the Image and InputField the game touches, holders of their values.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class InputField : Behaviour
    {
        public string text = "";
        public bool interactable = true;
    }
}
