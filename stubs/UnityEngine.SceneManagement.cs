// Stand-in for Unity's scene manager (namespace UnityEngine.SceneManagement): loading a scene destroys
// the objects of the one before and calls the loader that the host registers, which builds the scene.
using System;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static Action<string> sceneLoader;

        public static void LoadScene(string sceneName)
        {
            Engine.Unload();
            sceneLoader(sceneName);
        }
    }
}
