// The main menu scene that the game's scripts go back to ("mainmenu"; Leaderboards and the old-cloud
// scene write "mainMenu": scene names match without regard to case): the menu camera with MUI_Input
// and the cloud-storage popup.
using StandIn;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterMenuScene()
        {
            Engine.RegisterScene("mainmenu", () =>
            {
                MainCamera().gameObject.AddComponent<MUI_Input>();
                Make("PopUpCloud", typeof(PopUpCloud));
            });
        }
    }
}
