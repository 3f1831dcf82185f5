// Stand-in for the Colorful image-effects package (Colorful.VintageFast): a camera effect component
// that holds its filter and amount; nothing is drawn.
using UnityEngine;

namespace Colorful
{
    public enum InstragramFilter
    {
        F1977,
        Hudson,
        Nashville,
        Valencia
    }

    public class VintageFast : MonoBehaviour
    {
        public InstragramFilter Filter;
        public float Amount = 1f;
    }
}
