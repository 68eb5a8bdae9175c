/*
 * Drives the registration forms end to end. A Dialogs chain lists, in the order the forms should
 * appear, what to do with each one: type into or click named controls, close it, or answer a
 * message box whose text is recorded in Messages. Each test then checks Done and the recorded
 * texts. Profile builds and stores a YProfile for an unlicensed user; the tests hand it to
 * FormStart, FormLicenseKey, FormEmailName, FormMsg or ClassShowFormReg, then read it back from
 * that instance or from a freshly restored one. Calls that reach a server run inside a
 * LicenseServer, which refuses; the rest run with no server.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using QuaviNor;
using QuaviNor.GUI;

namespace QuaviNor.Tests
{
    /// <summary>
    /// The licence and registration dialogs, driven through their controls under Xvfb, against
    /// the licence server stand-in, which always refuses, or against no server at all.
    /// </summary>
    public class LicenseTests
    {
        /// <summary>
        /// A profile with the product's global settings, as a program using the library makes
        /// it, and the registration details of a user without a licence.
        /// </summary>
        static YProfile Profile()
        {
            // The name LicenseTests is the one the Hide test restores from to see what was stored.
            YProfile profile = new YProfile("LicenseTests");
            profile.WriteStringGlobal("sProductCode", "QN-REC");
            profile.WriteStringGlobal("sProductVersion", "1.0.0");
            profile.WriteStringGlobal("sPurchaseLink", "http://localhost/purchase");
            profile.WriteStringGlobal("sFirstName", "Ada");
            profile.WriteStringGlobal("sLastName", "Lovelace");
            profile.WriteStringGlobal("sName", "Ada Lovelace");
            profile.WriteStringGlobal("sEmail", "ada@example.com");
            profile.WriteStringGlobal("sKey", "ABCD-1234-EFGH-5678");
            profile.WriteBoolGlobal("bLicense", false);
            profile.WriteBoolGlobal("bTrial", false);
            // Stored, so the forms and any new YProfile of this name start from these values.
            profile.StoreProfile();
            return profile;
        }

        [Fact]
        public void FormStartTriesFirstAndOpensTheLicenceKeyDialog()
        {
            YProfile profile = Profile();
            FormStart start = new FormStart(profile);
            start.message = "Thank you for trying QuaviNor.";
            string shown = null;
            bool keyDialog = false;
            // The steps run in order: the start form opens the key dialog, that dialog is closed,
            // and the start form, shown again, is left through Try First, which ends it with OK.
            using (Dialogs d = new Dialogs()
                .When<FormStart>(f => { shown = Dialogs.Find<RichTextBox>(f, "richTextBoxMessage").Text; Dialogs.Click(f, "buttonEnterLicense"); })
                .When<FormLicenseKey>(f => { keyDialog = true; f.Close(); })
                .When<FormStart>(f => Dialogs.Click(f, "buttonTryFirst")))
            {
                Assert.Equal(DialogResult.OK, start.ShowDialog());
                Assert.True(d.Done);
                // No message box was shown along the way.
                Assert.Empty(d.Messages);
            }
            Assert.Equal("Thank you for trying QuaviNor.", shown);
            Assert.True(keyDialog);
        }

        [Fact]
        public void ShowReturnsQuietlyWhenTheKeyDialogIsCancelled()
        {
            using (Dialogs d = new Dialogs().When<FormLicenseKey>(f => f.Close()))
            {
                // With the key dialog closed, Show returns without raising a message box.
                new ClassShowFormReg().Show(Profile(), true);
                Assert.True(d.Done);
                Assert.Empty(d.Messages);
            }
        }

        [Fact]
        public void VerificationEndsAtStep3OnAnEmptyNameWithoutAskingTheServer()
        {
            YProfile profile = Profile();
            // Not stored: FormMsg is given this instance and sees the empty name from it.
            profile.WriteStringGlobal("sName", "");
            // No server runs: had it been asked, the dialog would end at step 0.
            FormMsg msg = new FormMsg(profile);
            msg.ShowDialog();
            Assert.Equal(3, msg.step);
            Assert.False(msg.b);
        }

        [Fact]
        public void VerificationEndsAtStep0WithNoServer()
        {
            FormMsg msg = new FormMsg(Profile());
            msg.ShowDialog();
            // With no server to answer, the check ends at step 0.
            Assert.Equal(0, msg.step);
            Assert.False(msg.b);
        }

        [Fact]
        public void HideAgainstTheRefusingServerStoresNoLicence()
        {
            YProfile profile = Profile();
            // Both flags are set and stored, so the asserts below show that Hide cleared them and
            // stored the result.
            profile.WriteBoolGlobal("bLicense", true);
            profile.WriteBoolGlobal("bTrial", true);
            profile.StoreProfile();
            FormMsg msg = null;
            // Finds the FormMsg that Hide shows, while its message loop runs idle events; ?? keeps
            // the first form found.
            EventHandler idle = (s, e) => msg = msg ?? Application.OpenForms.OfType<FormMsg>().FirstOrDefault();
            Application.Idle += idle;
            using (new LicenseServer())
                new ClassShowFormReg().Hide(profile, "", "", "");
            // Removed so that later idle events no longer run it.
            Application.Idle -= idle;

            Assert.Equal(3, msg.step);
            // A new YProfile of the same name reads what was stored, not the test's instance.
            YProfile stored = new YProfile("LicenseTests");
            Assert.False(stored.GetBoolGlobal("bLicense"));
            Assert.False(stored.GetBoolGlobal("bTrial"));
        }

        [Fact]
        public void TypedKeyFillsTheBoxesAndIsSaved()
        {
            YProfile profile = Profile();
            string[] boxes = null;
            string validation = null;
            using (Dialogs d = new Dialogs()
                .When<FormLicenseKey>(f => Dialogs.Find<TextBox>(f, "textBoxKey").Text = "WXYZ-9876-QRST-5432")
                .Answer("Yes")
                .When<FormEmailName>(f => { validation = f.Text; f.Close(); })
                .When<FormLicenseKey>(f =>
                {
                    boxes = new string[] { Dialogs.Find<TextBox>(f, "textBoxKey1").Text, Dialogs.Find<TextBox>(f, "textBoxKey2").Text,
                        Dialogs.Find<TextBox>(f, "textBoxKey3").Text, Dialogs.Find<TextBox>(f, "textBoxKey4").Text };
                    f.Close();
                }))
            {
                // No step presses OK, so the dialog ends with another result.
                Assert.NotEqual(DialogResult.OK, new FormLicenseKey(profile).ShowDialog());
                Assert.True(d.Done);
                Assert.Equal(new string[] { "Would you like to save this key?\nWXYZ-9876-QRST-5432" }, d.Messages);
            }
            Assert.Equal(new string[] { "WXYZ", "9876", "QRST", "5432" }, boxes);
            // The saved key is written to the instance's global sKey.
            Assert.Equal("WXYZ-9876-QRST-5432", profile.GetStringGlobal("sKey"));
            Assert.Equal("Email validation is required.", validation);
        }

        [Fact]
        public void AllZeroKeyAsksForATrialKey()
        {
            YProfile profile = Profile();
            profile.WriteStringGlobal("sKey", "0000-0000-0000-0000");
            string request = null;
            using (Dialogs d = new Dialogs()
                .When<FormLicenseKey>(f => Dialogs.Click(f, "buttonTry"))
                .When<FormEmailName>(f => { request = f.Text; f.Close(); })
                .When<FormLicenseKey>(f => f.Close()))
            {
                new FormLicenseKey(profile).ShowDialog();
                Assert.True(d.Done);
            }
            Assert.Equal("Request Trial Key", request);
        }

        [Fact]
        public void EmptyNameOrEmailIsNotSubmitted()
        {
            bool submitShown = false;
            using (Dialogs d = new Dialogs()
                .When<FormEmailName>(f => { Dialogs.Find<TextBox>(f, "textBoxEmail").Text = ""; Dialogs.Click(f, "buttonSubmitRequest"); })
                .Answer("OK")
                .When<FormEmailName>(f => { submitShown = Dialogs.Find<Button>(f, "buttonSubmitRequest").Visible; f.Close(); }))
            {
                new FormEmailName(Profile()).ShowDialog();
                Assert.True(d.Done);
                Assert.Equal(new string[] { "Name and Email cannot be empty" }, d.Messages);
            }
            Assert.True(submitShown);
        }

        /// <summary>
        /// Fills the form as a user would, submits it and reads the answer once it is shown.
        /// </summary>
        static string Submit(FormEmailName form, out DialogResult result)
        {
            string answer = null;
            using (new LicenseServer())
            using (Dialogs d = new Dialogs()
                .When<FormEmailName>(f =>
                {
                    // Filled through the text boxes, as a user would type them.
                    Dialogs.Find<TextBox>(f, "textBoxFirstName").Text = "Grace";
                    Dialogs.Find<TextBox>(f, "textBoxLastName").Text = "Hopper";
                    Dialogs.Find<TextBox>(f, "textBoxEmail").Text = "grace@example.com";
                    Dialogs.Click(f, "buttonSubmitRequest");
                })
                .When(f => f is FormEmailName && Dialogs.Find<Label>(f, "labelMessageText").Visible,
                    f => { answer = Dialogs.Find<Label>(f, "labelMessageText").Text; Dialogs.Click(f, "buttonOK"); }))
            {
                // The second step fires only once the form shows its message label; it records
                // that text and clicks OK, and ShowDialog then returns the form's result.
                result = form.ShowDialog();
                Assert.True(d.Done);
            }
            return answer;
        }

        [Fact]
        public void TrialKeyRequestIsRefused()
        {
            YProfile profile = Profile();
            DialogResult result;
            string answer = Submit(new FormEmailName(profile), out result);
            Assert.StartsWith("Your request was not submitted.", answer);
            // A refused request ends the form with No.
            Assert.Equal(DialogResult.No, result);
            // The typed first and last names are joined with a space into sName, even though the
            // request failed.
            Assert.Equal("Grace Hopper", profile.GetStringGlobal("sName"));
        }

        [Fact]
        public void KeyValidationIsRefused()
        {
            YProfile profile = Profile();
            profile.WriteBoolGlobal("bLicense", true);
            FormEmailName form = new FormEmailName(profile);
            // The button's text makes the form validate a licence instead of requesting a trial.
            form.buttonSubmitRequest.Text = "validate";
            DialogResult result;
            Assert.StartsWith("Your license is invalid.", Submit(form, out result));
            Assert.Equal(DialogResult.No, result);
            // The refusal clears bLicense on the instance.
            Assert.False(profile.GetBoolGlobal("bLicense"));
        }

        [Fact]
        public void LicenseServiceHelloWorldIsRefused()
        {
            using (new LicenseServer())
                Assert.False(new QuaviNor.GUI.com.quavinor.license.license().HelloWorld("QN-REC", "ada@example.com", "ABCD-1234-EFGH-5678"));
        }
    }
}
