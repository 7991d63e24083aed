// The scenes the host offers. Engine scenes are not written: each is built by code that makes only the
// objects, components and field values that the scene's scripts look up.
using StandIn;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        public static void RegisterAll()
        {
            RegisterAdScenes();
            RegisterMenuScene();
            RegisterMuiScenes();
            RegisterCloudScenes();
            RegisterShopScenes();
            RegisterStartScenes();
            RegisterMissionScenes();
            RegisterWaveScenes();
            RegisterButtonScenes();
        }

        // Each area's scenes, in a file of its own.
        static partial void RegisterMuiScenes();
        static partial void RegisterCloudScenes();
        static partial void RegisterShopScenes();
        static partial void RegisterStartScenes();
        static partial void RegisterMissionScenes();
        static partial void RegisterWaveScenes();
        static partial void RegisterButtonScenes();

        /// <summary>A camera tagged MainCamera looking down +z from (0, 0, -10).</summary>
        public static Camera MainCamera()
        {
            var go = new GameObject("Main Camera");
            go.tag = "MainCamera";
            go.transform.position = new Vector3(0, 0, -10);
            return go.AddComponent<Camera>();
        }

        /// <summary>An object holding one script (and any more components).</summary>
        public static GameObject Make(string name, params System.Type[] components)
        {
            var go = new GameObject(name);
            foreach (var t in components) go.AddComponent(t);
            return go;
        }
    }
}
