// Stand-in for the Unity engine: Input with no device attached (every axis reads 0). The host feeds the
// game's input through the game's own handlers instead.
namespace UnityEngine
{
    public static class Input
    {
        public static float GetAxis(string axisName) { return 0f; }
    }
}
