// Stand-in for the Unity engine: renderers and LODGroup as plain components with an enabled flag.
// Nothing is drawn; no materials or meshes.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MeshRenderer : Renderer { }


    public class LODGroup : Component
    {
        public bool enabled { get; set; } = true;
    }
}
