// Stand-in for the Unity UI Extensions namespace UnityEngine.UI.Extensions: only `using`-ed by src (ToggleInvHandler, SelectableExtensions), nothing in it is called.
namespace UnityEngine.UI.Extensions
{
}
