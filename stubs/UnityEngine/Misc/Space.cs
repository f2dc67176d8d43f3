// Stand-in for Unity's UnityEngine.Space (engine stand-in; see README).
namespace UnityEngine
{
    public enum Space
    {
        Self = 1
    }
}
