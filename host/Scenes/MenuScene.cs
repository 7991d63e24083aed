// The main menu scene that the game's scripts go back to ("mainmenu"; Leaderboards and the old-cloud
// scene write "mainMenu": scene names match without regard to case): the menu camera with MUI_Input,
// the cloud-storage popup and the difficulty's map description. "languageSelect" (where the cloud
// screens' Back goes while no language is stored): a button that stores the language and opens the menu.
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
                Make("DifficultyText", typeof(TextMesh), typeof(DifficultyLevelMapDescription)).GetComponent<DifficultyLevelMapDescription>().textColor = Color.red;
            });
            Engine.RegisterScene("languageSelect", () =>
            {
                MainCamera().gameObject.AddComponent<MUI_Input>();
                var english = MuiButton<MUI_click_CallFunction>("English", null, Vector3.zero);
                english.objectToCall = english.gameObject;
                english.functionToCall = "Force";
                english.gameObject.AddComponent<ForceLanguage>();
                english.gameObject.AddComponent<MUI_click_LoadScene>().sceneName = "mainmenu";
            });
        }
    }
}
