/*
 * Drives the cloud-save screens with taps and typed text against a local CloudSaveServer. It
 * checks registration, login, auto-login, password change and reset, and the menu's upload,
 * download and conflict handling. CloudTest gives every test a fresh server, a logged-out session
 * and English message texts. Its helpers Tap, Enter and SignUp each end by waiting in Settle until
 * no web request is in flight, so the assertions that follow see the server's answer. Local and
 * SaveWith build local saves with chosen progress, which put the menu into each comparison case.
 */
using System.Linq;
using System.Threading;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Each cloud test runs its own cloud-save server stand-in and English texts for the cloud messages.</summary>
    public abstract class CloudTest : GameTest
    {
        /// <summary>
        /// Built with the same salt and minimum password length as the client's config, so both
        /// sides agree on hashes and length checks. Each test instance gets its own server, which
        /// Dispose closes after the base cleanup.
        /// </summary>
        protected readonly CloudSaveServer server = new CloudSaveServer(CloudSave_Config.md5salt, CloudSave_Config.minPasswordLength);

        protected CloudTest()
        {
            // The config URL and the user session are static, so each test must repoint and clear
            // them before it loads a scene.
            CloudSave_Config.URLtoServer = server.Url;
            CloudSave_UserSession.clearUserAndSession();
            // The English texts are written as newline-separated key=value lines under locEN
            // before Trl.Init reads them. Keys left out, such as tCloudInfoLoggedAsEmail or
            // tCloudErrorWrongPassword, appear in the UI as the bare key, and several assertions
            // expect exactly that. The tests expect the %d in the password message to be filled
            // with the minimum length, 4.
            PlayerPrefs.SetString("locEN", string.Join("\n",
                "tCloudEnterValidEmailMessage=Enter a valid e-mail.",
                "tCloudPasswordTooShortMessage=The password needs %d characters.",
                "tCloudEnterRepeatPasswordDiffersMessage=The passwords differ.",
                "tCloudOldPasswordEmptyMessage=Enter the old password.",
                "tCloudErrorWrongEmailOrPassword=Wrong e-mail or password.",
                "tCloudErrorConnectingServer=No connection.",
                "tCloudMessageSavesConflictInfoCloudMenu=The saves conflict.",
                "tCloudConfirmImportWorseSaveMessage=Click again to download older progress.",
                "tCloudConfirmExportWorseSaveMessage=Click again to replace newer progress.",
                "tCloudPasswordChangedInfo=Password changed.",
                "tCloudSendResetPasswordDoneInfo=A new password was sent."));
            Trl.Init();
        }

        public override void Dispose() { base.Dispose(); server.Dispose(); }

        /// <summary>Frames until the web requests are answered and handled.</summary>
        protected static void Settle()
        {
            // Stops after three frames in a row with nothing in flight, or after 500 rounds. A
            // request seen in flight resets the count, so a reply that starts a follow-up request
            // is waited out too. The short sleep between frames gives replies time to arrive.
            for (int quiet = 0, i = 0; quiet < 3 && i < 500; i++)
            {
                Thread.Sleep(5);
                Frames(1);
                quiet = WWW.InFlight == 0 ? quiet + 1 : 0;
            }
        }
        /// <summary>
        /// If the tap reaches nothing, the test fails with the object's name. Otherwise it runs
        /// four frames and settles, so any request the tap started has been answered before the
        /// next step.
        /// </summary>
        protected static void Tap(string name) { Assert.True(Driver.Tap(GameObject.Find(name)), name); Frames(4); Settle(); }
        /// <summary>Taps the field, erases what it holds and types the text.</summary>
        protected static void Enter(string field, string text)
        {
            Tap(field);
            // Erases by typing one backspace per character already in the field. For example, a
            // field holding abc, given the text xy, receives three backspaces and then xy.
            Driver.Type(new string('\b', GameObject.Find(field).GetComponent<MUI_InputText>().text.Length) + text);
            Frames(2);
        }
        protected static string Text(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }
        /// <summary>
        /// Tests use this to check which screen and which buttons are currently shown, reading a
        /// null from GameObject.Find as not shown.
        /// </summary>
        protected static bool Active(string name) { return GameObject.Find(name) != null; }

        /// <summary>From the select screen: register (or log in) with that e-mail and password.</summary>
        protected static void SignUp(string email, string password, bool register = true)
        {
            // Only register mode has a repeat field, so it is filled only when registering.
            Tap(register ? "Select_Register" : "Select_Login");
            Enter("Login_Email", email);
            Enter("Login_Password", password);
            if (register) Enter("Login_Repeat", password);
            Tap("Login_OK");
        }

        /// <summary>Sets the local save (ApplyLoadString counts itself in OtherSaveChanges, which is set back to 0).</summary>
        protected static void Local(int cash, int upgrades, int missions)
        {
            SaveLoad.ApplyLoadString(SaveWith(cash, upgrades, missions));
            SaveWrapper.SetInt("OtherSaveChanges", 0);
        }

        protected static string SaveWith(int cash, int upgrades, int missions)
        {
            // SaveWith(500, 2, 1) gives Cash&500&Upg&0&1&End&Mis&0&100&30&End& followed by the
            // fixed Shield, AnyUnit and OtherSaveChanges entries at 0. That is one index per
            // upgrade and one three-value entry per mission.
            return "Cash&" + cash + "&Upg&" + string.Concat(Enumerable.Range(0, upgrades).Select(i => i + "&")) + "End&Mis&"
                + string.Concat(Enumerable.Range(0, missions).Select(i => i + "&100&30&")) + "End&Shield&0&AnyUnit&0&OtherSaveChanges&0&";
        }
    }

    public class CloudSaveLoginTests : CloudTest
    {
        [Fact]
        public void RegisterLoginAutoLoginAndRememberPassword()
        {
            Load("CloudSave");
            SignUp("ann@example.org", "secret1");
            // This key has no English text, so it shows as the key itself followed by the e-mail.
            Assert.Equal("tCloudInfoLoggedAsEmail ann@example.org", Text("Menu_LoggedAs"));
            // the remembered password is not kept readable in the prefs file
            Assert.True(PlayerPrefs.HasKey("CloudSave_password") && PlayerPrefs.HasKey("UsedCloudStorage"));
            // The password key exists, yet the raw prefs file must not contain the password text.
            Assert.DoesNotContain("secret1", System.IO.File.ReadAllText(prefsFile));

            // a stored password logs in on entering
            CloudSave_UserSession.clearUserAndSession();
            // Clearing the session and reloading acts as a new visit. The stored password then
            // logs in by itself, and Settle waits for that request.
            Load("CloudSave");
            Settle();
            Assert.True(Active("Screen_Menu"));

            // logout forgets the password; a login with remember-password off keeps it forgotten
            Tap("Menu_Logout");
            Assert.True(Active("Screen_Login"));
            Assert.False(PlayerPrefs.HasKey("CloudSave_password"));
            Assert.Equal("ann@example.org", GameObject.Find("Login_Email").GetComponent<MUI_InputText>().text);
            // After the first login the remember option is on, and this tap turns it off. The next
            // login therefore must not store the password, and the flag is saved as 0.
            Tap("Login_Remember");
            Enter("Login_Password", "secret1");
            Tap("Login_OK");
            Assert.True(Active("Screen_Menu"));
            Assert.False(PlayerPrefs.HasKey("CloudSave_password"));
            Assert.Equal(0, PlayerPrefs.GetInt("CloudSave_rememberpassword"));
            CloudSave_UserSession.clearUserAndSession();
            // With no stored password, a new visit stops at the select screen.
            Load("CloudSave");
            Assert.True(Active("Screen_Select"));
            NoErrors();
        }

        [Fact]
        public void LocalErrorsAndServerErrorsShowTheirText()
        {
            Load("CloudSave");
            Tap("Select_Register");
            Enter("Login_Email", "not-an-email");
            Tap("Login_OK");
            Assert.Equal("Enter a valid e-mail.", Text("Login_Message"));
            Enter("Login_Email", "eve@x.org");
            Enter("Login_Password", "abc");
            Tap("Login_OK");
            Assert.Equal("The password needs 4 characters.", Text("Login_Message"));
            Enter("Login_Password", "abcd");
            Enter("Login_Repeat", "abce");
            Tap("Login_OK");
            Assert.Equal("The passwords differ.", Text("Login_Message"));
            // All three errors are caught locally, before any request is sent.
            Assert.Equal(0, WWW.InFlight);

            // a login the server refuses: its text and code
            Tap("Login_SwitchLogin");
            Assert.False(Active("Login_Repeat"));
            Enter("Login_Email", "nobody@example.org");
            Enter("Login_Password", "abcd");
            Tap("Login_OK");
            // Errors from the server show their text followed by the server's error code.
            Assert.Equal("Wrong e-mail or password. 103", Text("Login_Message"));
            Assert.True(Active("Screen_Login"));

            // no server at all
            CloudSave_Config.URLtoServer = "http://127.0.0.1:1/Server.php";
            Tap("Login_OK");
            Assert.Equal("No connection. " + (int)ServerWWWErrorCode.ErrorConnectingServer, Text("Login_Message"));
        }

        [Fact]
        public void ChangePasswordWorksAtTheNextLogin()
        {
            Load("CloudSave");
            SignUp("bob@example.org", "first1");
            Tap("Menu_SetPassword");
            Assert.Equal("bob@example.org", Text("ChangePassword_Email"));
            Tap("ChangePassword_OK");
            // An empty old password is refused locally, before any request.
            Assert.Equal("Enter the old password.", Text("ChangePassword_Message"));
            Enter("ChangePassword_Old", "wrong1");
            Enter("ChangePassword_New", "second2");
            Enter("ChangePassword_Repeat", "second2");
            Tap("ChangePassword_OK");
            // This error has no English text, so it shows as the key plus the server's code.
            Assert.Equal("tCloudErrorWrongPassword 202", Text("ChangePassword_Message"));
            Enter("ChangePassword_Old", "first1");
            Tap("ChangePassword_OK");
            Assert.Equal("Password changed.", Text("ChangePassword_Message"));
            // SaveWrapper returns the new password readable, while the raw prefs value differs
            // from it.
            Assert.Equal("second2", SaveWrapper.GetString("CloudSave_password"));
            Assert.NotEqual("second2", PlayerPrefs.GetString("CloudSave_password"));

            Tap("ChangePassword_Back");
            Tap("Menu_Logout");
            // After logout, only the new password logs in.
            Enter("Login_Password", "first1");
            Tap("Login_OK");
            Assert.Equal("Wrong e-mail or password. 103", Text("Login_Message"));
            Enter("Login_Password", "second2");
            Tap("Login_OK");
            Assert.True(Active("Screen_Menu"));
        }

        [Fact]
        public void ResetPasswordIsSentOnceAVisit()
        {
            Load("CloudSave");
            SignUp("cid@example.org", "first1");
            Tap("Menu_Logout");
            Tap("Login_ResetPassword");
            Assert.Equal("cid@example.org", GameObject.Find("ResetPassword_Email").GetComponent<MUI_InputText>().text);
            Tap("ResetPassword_OK");
            Assert.Equal("A new password was sent.", Text("ResetPassword_Message"));
            // A second OK in the same visit sends no further mail, so the server holds exactly
            // one.
            Tap("ResetPassword_OK");
            Assert.Single(server.Mails);

            Tap("ResetPassword_Back");
            Tap("Login_ResetPassword");
            Enter("ResetPassword_Email", "who@example.org");
            Tap("ResetPassword_OK");
            Assert.Equal("tCloudErrorUnknownEmail 104", Text("ResetPassword_Message"));

            Tap("ResetPassword_Back");
            // The new password is the last space-separated word of the mailed text.
            Enter("Login_Password", server.Mails[0].text.Split(' ').Last());
            Tap("Login_OK");
            Assert.True(Active("Screen_Menu"));
        }
    }

    public class CloudSaveMenuTests : CloudTest
    {
        [Fact]
        public void MenuUploadsDownloadsConfirmsAndShowsConflicts()
        {
            Local(500, 2, 1);
            Load("CloudSave");
            SignUp("dee@example.org", "secret1");
            // With no cloud save, the cloud preview shows its key and download is not offered.
            Assert.Equal("tCloudNoSaveInCloudInfo", Text("Menu_CloudPreview"));
            Assert.False(Active("Menu_Download"));
            Tap("Menu_Upload");
            // After the upload both previews match and upload is no longer offered.
            Assert.Equal(Text("Menu_LocalPreview"), Text("Menu_CloudPreview"));
            Assert.False(Active("Menu_Upload"));

            // progress lost locally: the next visit downloads the cloud save
            Local(100, 1, 0);
            Load("CloudSave");
            Settle();
            Assert.Equal("$500\n2\n1\n3\n$100", Text("Menu_CloudPreview"));
            Assert.False(Active("Menu_Upload"));
            GameObject menu = GameObject.Find("Screen_Menu");
            // The upload button is hidden, so OnClickExport is sent directly. Uploading over a
            // cloud save that is further ahead only asks for a second click. Waiting 5.5 s lets
            // that window lapse before the download is tapped.
            menu.SendMessage("OnClickExport");
            Assert.Equal("Click again to replace newer progress.", Text("Menu_Message"));
            Run(5.5f);
            Tap("Menu_Download");
            // The download replaced the local save: cash is 500, and Upgrade1 and Mission0 exist
            // again.
            Assert.True(SaveWrapper.GetInt("Cash") == 500 && SaveWrapper.HasKey("Upgrade1") && SaveWrapper.HasKey("Mission0"));
            Assert.Equal(Text("Menu_CloudPreview"), Text("Menu_LocalPreview"));

            // downloading a cloud save behind the local one needs a second click within 5 s
            Local(500, 3, 1);
            Load("CloudSave");
            Settle();
            Assert.True(Active("Menu_Upload") && !Active("Menu_Download"));
            menu = GameObject.Find("Screen_Menu");
            menu.SendMessage("OnClickImport");
            Assert.Equal("Click again to download older progress.", Text("Menu_Message"));
            Run(5.5f);
            Assert.Equal("", Text("Menu_Message"));
            // Once the window has lapsed, the message is cleared and the next click counts as a
            // first click again. After it Upgrade2 from the local save is still there, and only
            // the following click downloads the two-upgrade cloud save.
            menu.SendMessage("OnClickImport");
            Assert.True(SaveWrapper.HasKey("Upgrade2"));
            menu.SendMessage("OnClickImport");
            Assert.False(SaveWrapper.HasKey("Upgrade2"));

            // more upgrades locally, more missions in the cloud: a conflict offers both ways
            Local(500, 4, 0);
            Load("CloudSave");
            Settle();
            // Neither save is ahead in both counts, so the menu reports a conflict and offers both
            // directions.
            Assert.Equal("The saves conflict.", Text("Menu_Message"));
            Assert.True(Active("Menu_Upload") && Active("Menu_Download"));
            Tap("Menu_Upload");
            // After the upload, a new visit finds both saves equal and offers neither button.
            Load("CloudSave");
            Settle();
            Assert.Equal(Text("Menu_LocalPreview"), Text("Menu_CloudPreview"));
            Assert.False(Active("Menu_Upload") || Active("Menu_Download"));

            // a login that brought no cloud save, then a failed download: no upload is offered over it
            CloudSave_UserSession.cloudSave = string.Empty;
            CloudSave_UserSession.cloudSaveReceived = false;
            CloudSave_Config.URLtoServer = "http://127.0.0.1:1/Server.php";
            Tap("Menu_SetPassword");
            Tap("ChangePassword_Back");
            Assert.Equal("No connection. " + (int)ServerWWWErrorCode.ErrorConnectingServer, Text("Menu_Message"));
            Assert.False(Active("Menu_Upload") || Active("Menu_Download"));
            NoErrors();
        }
    }
}
