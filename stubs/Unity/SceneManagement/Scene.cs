// Stand-in for Unity's UnityEngine.SceneManagement.Scene: the name of a loaded scene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }
}
