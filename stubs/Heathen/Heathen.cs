// Stand-in for Heathen Engineering's UIX on-screen keyboard (Keyboard, KeyboardOutputManager) and the POOL.CodeGenerated namespace (package stand-in; see README).
using UnityEngine;
using UnityEngine.UI;

namespace HeathenEngineering.UIX
{
    // The on-screen keyboard root: its close button and the key selected first.
    public partial class Keyboard : MonoBehaviour
    {
        public Button CloseButton;
        public GameObject FocusKey;
    }

    // Sends the keyboard's output to an input field.
    public partial class KeyboardOutputManager : MonoBehaviour
    {
        public InputField InputTarget { get; private set; }

        public void SetInputTarget(InputField target)
        {
            InputTarget = target;
        }
    }
}

// Only `using`-ed by src (HotspotSelector): the namespace exists, nothing in it is called.
namespace HeathenEngineering.POOL.CodeGenerated
{
}
