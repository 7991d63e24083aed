// The cloud-save scenes: "CloudSave" (the controller, its screens with MUI buttons, text inputs and the
// remember-password checkbox, the MUI_Input camera and the game's CloudSave_Game interface),
// "ImportExport" (the old-cloud scene), "Leaderboards", "MyGPGS_Test" and "ConnectionTest". The
// cloud-save server stand-in is started in this process on 127.0.0.1 unless CLOUDSAVE_URL names one
// or CloudSave_Config.URLtoServer already points at this machine (tests start their own).
using System;
using StandIn;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static CloudSaveServer cloudServer;

        /// <summary>Points CloudSave_Config.URLtoServer at a server on this machine, starting the stand-in when needed.</summary>
        public static void EnsureCloudServer()
        {
            // An empty variable counts the same as an unset one. Any other value replaces
            // URLtoServer as given, even one naming another machine, and then no server is
            // started.
            string url = Environment.GetEnvironmentVariable("CLOUDSAVE_URL");
            if (!string.IsNullOrEmpty(url)) CloudSave_Config.URLtoServer = url;
            else if (!CloudSave_Config.URLtoServer.StartsWith("http://127.0.0.1:"))
            {
                // The server gets the client config's md5salt and minPasswordLength, so both sides
                // work from the same two values.
                cloudServer = new CloudSaveServer(CloudSave_Config.md5salt, CloudSave_Config.minPasswordLength);
                CloudSave_Config.URLtoServer = cloudServer.Url;
                Console.WriteLine("[cloud server] stand-in listening at " + cloudServer.Url);
            }
        }

        /// <summary>
        /// Each lambda or method passed to RegisterScene is stored under its scene name and runs
        /// only when that scene is built, so registering creates no objects.
        /// </summary>
        static partial void RegisterCloudScenes()
        {
            Engine.RegisterScene("CloudSave", BuildCloudSave);
            // The root is deactivated before any component is added. ImportExport and ScreenFade
            // therefore find their text and button fields already assigned when the final
            // SetActive(true) wakes them.
            Engine.RegisterScene("ImportExport", () =>
            {
                MainCamera().gameObject.AddComponent<MUI_Input>();
                var go = new GameObject("ImportExport");
                go.SetActive(false);
                go.AddComponent<ScreenFade>();
                var ie = go.AddComponent<ImportExport>();
                ie.text = Label(go, "Text", "", -6, 4.5f);
                ie.textLabelTop = Label(go, "LabelTop", "", -6, 3.5f);
                ie.textLabel = Label(go, "Label", "", -6, 2.5f);
                ie.textLocal = Label(go, "Local", "", -2, 2.5f);
                ie.textCloud = Label(go, "Cloud", "", 2, 2.5f);
                // Caption and message differ: the "Import" button sends "Apply". MuiButton makes
                // the parent its call target, so the message goes to the ImportExport root.
                ie.buttonImport = MuiButton(go, "Import", "Import", "Apply", 5, 0);
                ie.buttonExport = MuiButton(go, "Export", "Export", "Export", 5, -1);
                // The Back button is kept in no field; its click sends "Back" to the ImportExport
                // root.
                MuiButton(go, "Back", "Back", "Back", 5, -4);
                go.SetActive(true);
            });
            // The same inactive build as ImportExport, with only the text field wired before the
            // root wakes.
            Engine.RegisterScene("Leaderboards", () =>
            {
                MainCamera().gameObject.AddComponent<MUI_Input>();
                var go = new GameObject("Leaderboards");
                go.SetActive(false);
                go.AddComponent<ScreenFade>();
                go.AddComponent<Leaderboards>().text = Label(go, "Text", "", -6, 4.5f);
                MuiButton(go, "Back", "Back", "Back", 5, -4);
                go.SetActive(true);
            });
            // MainCamera is called for its effect and its result is dropped. Unlike the CloudSave,
            // ImportExport and Leaderboards builders, no MUI_Input is added.
            Engine.RegisterScene("MyGPGS_Test", () => { MainCamera(); Make("MyGPGS_Test", typeof(MyGPGS_Test)); });
            Engine.RegisterScene("ConnectionTest", () =>
            {
                // Runs before URLtoServer is read below, so the component gets the address after
                // any override or server start. It keeps that string and does not follow later
                // assignments to URLtoServer.
                EnsureCloudServer();
                MainCamera();
                var go = new GameObject("ConnectionTest");
                go.AddComponent<TextMesh>();
                go.AddComponent<ConnectionTest>().url = CloudSave_Config.URLtoServer;
            });
        }

        /// <summary>
        /// The controller's object is active from creation, while each screen is built inactive and
        /// handed to the controller through a field. This method never activates a screen, so which
        /// screen shows first is left to the controller.
        /// </summary>
        static void BuildCloudSave()
        {
            EnsureCloudServer();
            var cam = MainCamera();
            cam.orthographic = true;
            cam.gameObject.AddComponent<MUI_Input>();
            Make("CloudSave_Game", typeof(CloudSave_Game));
            var c = new GameObject("CloudSave_Controller").AddComponent<CloudSave_Controller>();

            // The variable s is reused for every screen. Each block creates the root, adds the
            // screen component before the buttons, wires its fields, then stores it on the
            // controller.
            GameObject s = CloudScreen("Screen_Select");
            var select = s.AddComponent<CloudSave_Screen_SelectLoginOrRegister>();
            select.infoRegister = Label(s, "InfoRegister", "tCloudSelectRegisterInfo", -6, 3);
            select.infoLogin = Label(s, "InfoLogin", "tCloudSelectLoginInfo", -6, 2);
            // The function strings are method names looked up on the screen root, because
            // MuiButton targets the parent; renaming such a method means changing the matching
            // string here.
            MuiButton(s, "Select_Register", "Register", "OnClickRegister", 5, 3);
            MuiButton(s, "Select_Login", "Login", "OnClickLogin", 5, 2);
            MuiButton(s, "Select_Back", "Back", "OnClickBack", 5, -4);
            c.selectScreen = select;

            s = CloudScreen("Screen_Login");
            var login = s.AddComponent<CloudSave_Screen_Login>();
            login.messageField = Label(s, "Login_Message", "", -8, -3);
            // MuiButton returns the button object, and GetComponent picks up the TextMesh it added
            // for the caption, which gives the screen a handle on that caption text.
            login.switchLoginButtonText = MuiButton(s, "Login_SwitchLogin", "Login", "OnClickSwitchLogin", -3, 4.5f).GetComponent<TextMesh>();
            login.switchRegisterButtonText = MuiButton(s, "Login_SwitchRegister", "Register", "OnClickSwitchRegister", 3, 4.5f).GetComponent<TextMesh>();
            Label(s, "Login_EmailLabel", "E-mail", -8, 3);
            // The last two arguments are email and password. The e-mail field passes true, false;
            // each password field passes false, true.
            login.emailField = InputText(s, "Login_Email", -3, 3, true, false);
            Label(s, "Login_PasswordLabel", "Password", -8, 2);
            login.passwordField = InputText(s, "Login_Password", -3, 2, false, true);
            login.repeatPasswordLabel = Label(s, "Login_RepeatLabel", "Repeat password", -8, 1);
            login.repeatPasswordField = InputText(s, "Login_Repeat", -3, 1, false, true);
            // MuiObject gives the MUI layer and the collider but no click script.
            // CloudSave_Checkbox is the only script added to the box, and the TextMesh holds its
            // caption.
            GameObject box = MuiObject(s, "Login_Remember", -3, 0);
            box.AddComponent<TextMesh>().text = "Remember password";
            box.AddComponent<MeshRenderer>();
            login.rememberPasswordToggle = box.AddComponent<CloudSave_Checkbox>();
            login.rememberPasswordToggle.materialOff = new Material((Shader)null);
            login.loginButtonText = MuiButton(s, "Login_OK", "Login", "OnClickLogin", 5, 0).GetComponent<TextMesh>();
            MuiButton(s, "Login_ResetPassword", "Forgot password", "OnClickResetPassword", 5, -1);
            login.backButtonText = MuiButton(s, "Login_Back", "Back", "OnClickBack", 5, -4).GetComponent<TextMesh>();
            c.loginScreen = login;

            // The auto-login screen reuses the login component with only messageField wired; its
            // other fields stay unassigned on this instance.
            s = CloudScreen("Screen_AutoLogin");
            var auto = s.AddComponent<CloudSave_Screen_Login>();
            auto.messageField = Label(s, "AutoLogin_Message", "", -8, 0);
            c.autoLoginScreen = auto;

            s = CloudScreen("Screen_Menu");
            var menu = s.AddComponent<CloudSave_Screen_Menu>();
            menu.messageField = Label(s, "Menu_Message", "", -8, -3);
            menu.loginInfoText = Label(s, "Menu_LoggedAs", "", -8, 4.5f);
            menu.previewLabelsText = Label(s, "Menu_PreviewLabels", "", -8, 3);
            menu.localSavePreviewText = Label(s, "Menu_LocalPreview", "", -4, 3);
            menu.cloudSavePreviewText = Label(s, "Menu_CloudPreview", "", -1, 3);
            // Captions and messages differ here: "Download" sends OnClickImport and "Upload" sends
            // OnClickExport. importFromOldCludButton is the field's name as declared.
            menu.importButton = MuiButton(s, "Menu_Download", "Download", "OnClickImport", 5, 3);
            menu.exportButton = MuiButton(s, "Menu_Upload", "Upload", "OnClickExport", 5, 2);
            menu.importFromOldCludButton = MuiButton(s, "Menu_ImportOldCloud", "Import from old cloud", "OnClickImportFromOldCloud", 5, 1);
            MuiButton(s, "Menu_SetPassword", "Change password", "OnClickSetPassword", 5, -1);
            MuiButton(s, "Menu_Logout", "Logout", "OnClickLogout", 5, -2);
            MuiButton(s, "Menu_Back", "Back", "OnClickBack", 5, -4);
            c.menuScreen = menu;

            s = CloudScreen("Screen_ChangePassword");
            var change = s.AddComponent<CloudSave_Screen_ChangePassword>();
            change.messageField = Label(s, "ChangePassword_Message", "", -8, -3);
            change.emailText = Label(s, "ChangePassword_Email", "", -8, 4.5f);
            Label(s, "ChangePassword_OldLabel", "Old password", -8, 3);
            change.oldPasswordField = InputText(s, "ChangePassword_Old", -3, 3, false, true);
            Label(s, "ChangePassword_NewLabel", "New password", -8, 2);
            change.newPasswordField = InputText(s, "ChangePassword_New", -3, 2, false, true);
            Label(s, "ChangePassword_RepeatLabel", "Repeat new password", -8, 1);
            change.repeatNewPasswordField = InputText(s, "ChangePassword_Repeat", -3, 1, false, true);
            MuiButton(s, "ChangePassword_OK", "Change password", "OnClickChangePassword", 5, 0);
            MuiButton(s, "ChangePassword_Back", "Back", "OnClickBack", 5, -4);
            c.changePasswordScreen = change;

            s = CloudScreen("Screen_ResetPassword");
            var reset = s.AddComponent<CloudSave_Screen_ResetPassword>();
            reset.messageField = Label(s, "ResetPassword_Message", "", -8, -3);
            Label(s, "ResetPassword_EmailLabel", "E-mail", -8, 3);
            reset.emailField = InputText(s, "ResetPassword_Email", -3, 3, true, false);
            MuiButton(s, "ResetPassword_OK", "Send new password", "OnClickResetPassword", 5, 0);
            MuiButton(s, "ResetPassword_Back", "Back", "OnClickBack", 5, -4);
            c.resetPasswordScreen = reset;

            s = CloudScreen("Screen_ImportOldCloudMessage");
            var old = s.AddComponent<CloudSave_Screen_ImportOldCloudMessage>();
            // Unlike the other message labels, which start empty, this one starts with its
            // question text.
            old.messageField = Label(s, "ImportOldCloud_Message", "Import the save from the old cloud?", -8, 2);
            MuiButton(s, "ImportOldCloud_Yes", "Yes", "OnClickYes", 5, 0);
            MuiButton(s, "ImportOldCloud_No", "No", "OnClickNo", 5, -1);
            c.importOldCloudMessageScreen = old;
        }

        /// <summary>A screen: built inactive, so its scripts wake only when the controller shows it.</summary>
        static GameObject CloudScreen(string name)
        {
            // Because the root is inactive, every object Child parents under it is inactive in the
            // hierarchy too. Components added to buttons and inputs therefore also wait until the
            // screen is shown.
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        static GameObject Child(GameObject parent, string name, float x, float y)
        {
            var go = new GameObject(name);
            // With worldPositionStays false, the localPosition set next is relative to the parent.
            // For example, InputText's text at x -2.4 sits 2.4 units left of the field's centre
            // wherever the field is placed.
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        static TextMesh Label(GameObject parent, string name, string text, float x, float y)
        {
            var tm = Child(parent, name, x, y).AddComponent<TextMesh>();
            tm.text = text;
            return tm;
        }

        /// <summary>An object on layer MUI with a collider that MUI_Input hits, and a TextMesh for its label.</summary>
        static GameObject MuiObject(GameObject parent, string name, float x, float y)
        {
            GameObject go = Child(parent, name, x, y);
            go.layer = LayerMask.NameToLayer("MUI");
            // The collider is 5 wide and 0.8 high around the object's centre. A button at x 5
            // spans 2.5 to 7.5 and an input at x -3 spans -5.5 to -0.5. Rows one unit apart leave
            // a 0.2 gap, so neighbouring colliders do not touch.
            go.AddComponent<BoxCollider>().size = new Vector3(5f, 0.8f, 0.2f);
            return go;
        }

        /// <summary>An MUI button: a tap sends functionToCall to the target (its parent screen).</summary>
        static GameObject MuiButton(GameObject parent, string name, string label, string function, float x, float y)
        {
            // The click goes to the parent, so function must name a method on the screen root. The
            // caption is a separate TextMesh on the same object.
            GameObject go = MuiObject(parent, name, x, y);
            go.AddComponent<TextMesh>().text = label;
            var call = go.AddComponent<MUI_click_CallFunction>();
            call.objectToCall = parent;
            call.functionToCall = function;
            return go;
        }

        static MUI_InputText InputText(GameObject parent, string name, float x, float y, bool email, bool password)
        {
            GameObject go = MuiObject(parent, name, x, y);
            var text = Child(go, name + "_Text", -2.4f, 0);
            var tm = text.AddComponent<TextMesh>();
            // characterSize 0.25 is the same for every input's text.
            tm.characterSize = 0.25f;
            text.AddComponent<MeshRenderer>();
            // W of 4.8 is twice the child's 2.4 offset from the field centre, and both lie inside
            // the field's 5-unit-wide collider.
            text.AddComponent<MUI_setup_TextArea>().W = 4.8f;
            // MUI_InputText sits on the object with the collider, not on the text child. It
            // reaches the child's TextMesh through the textMesh field set next.
            var input = go.AddComponent<MUI_InputText>();
            input.textMesh = tm;
            input.emailInput = email;
            input.passwordInput = password;
            return input;
        }
    }
}
