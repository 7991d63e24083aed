// The four ad demo scenes: each holds a camera and its script.
using StandIn;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Each of the four names gets a builder that makes a main camera, then an object named
        /// after the scene carrying the script type of that name.
        /// </summary>
        static void RegisterAdScenes()
        {
            // AdinCubeExample is also the scene Program loads when no scene is named.
            Engine.RegisterScene("AdinCubeExample", () => { MainCamera(); Make("AdinCubeExample", typeof(AdinCubeExample)); });
            Engine.RegisterScene("InterstitialScene", () => { MainCamera(); Make("InterstitialScene", typeof(InterstitialScene)); });
            Engine.RegisterScene("BannerScene", () => { MainCamera(); Make("BannerScene", typeof(BannerScene)); });
            Engine.RegisterScene("RewardedScene", () => { MainCamera(); Make("RewardedScene", typeof(RewardedScene)); });
        }
    }
}
