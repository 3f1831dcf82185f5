// Stand-in for the Unity engine: UnityEngine.UI, the Image and InputField the game touches, holders of their values.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class InputField : Behaviour
    {
        // The listeners the scene wires to the end of an edit (the phone keyboard's done key).
        public class SubmitEvent
        {
            private System.Action<string> listeners;

            public void AddListener(System.Action<string> call)
            {
                listeners += call;
            }

            public void Invoke(string text)
            {
                if (listeners != null) listeners(text);
            }
        }

        public string text = "";
        public bool interactable = true;
        public SubmitEvent onEndEdit = new SubmitEvent();
    }
}
