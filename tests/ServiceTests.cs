using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace TubeCast.Tests
{
    // The stand-in service, hosted in the test process on the port that App.config points at.
    sealed class StubService : IDisposable
    {
        public const string User = "alice", Password = "s3cret";
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "tubecast-" + Guid.NewGuid().ToString("N"));
        public readonly string Files;
        readonly YouTubeStub.Service service;

        public StubService()
        {
            Files = Directory.CreateDirectory(Path.Combine(Folder, "files")).FullName;
            service = new YouTubeStub.Service(18470, User, Password, Path.Combine(Folder, "received"));
            service.Start();
        }

        public string[] Received()
        {
            return Directory.GetFiles(Path.Combine(Folder, "received")).OrderBy(f => f).ToArray();
        }

        public void Dispose()
        {
            service.Stop();
            Directory.Delete(Folder, true);
        }
    }

    public class ServiceTests
    {
        // Mono reads application settings from the entry assembly's config, and a test run has no
        // entry assembly: the values of this assembly's config are put into the settings here.
        static ServiceTests()
        {
            ClientSettingsSection section = (ClientSettingsSection)ConfigurationManager.GetSection("applicationSettings/TubeCast.Properties.Settings");
            ApplicationSettingsBase settings = (ApplicationSettingsBase)typeof(YouTube).Assembly.GetType("TubeCast.Properties.Settings").GetProperty("Default").GetValue(null);
            foreach (SettingElement setting in section.Settings) settings[setting.Name] = setting.Value.ValueXml.InnerText;
        }

        // A main window signed in to the stand-in, with these videos in its list.
        static main SignedInWith(params YouTubeVideo[] videos)
        {
            main form = new main();
            Assert.True(((YouTube)Ui.Field(form, "youtube")).Login(StubService.User, StubService.Password));
            Ui.Get<ListBox>(form, "lstVideos").Items.AddRange(videos);
            return form;
        }

        [Fact]
        public void SignInRejectsWrongPasswordThenKeepsTheRightAccount()
        {
            using (StubService stub = new StubService())
            using (main form = new main())
            {
                string message = null;
                bool okEnabledAgain = false, closedOnRightAccount = false;
                Ui.When(f => f is LoginForm, login =>
                {
                    Ui.Get<TextBox>(login, "txtYtUser").Text = StubService.User;
                    Ui.Get<MaskedTextBox>(login, "txtYtPass").Text = "wrong";
                    Ui.When(Ui.Titled("Cannot login"), box => { message = Ui.MessageText(box); Ui.Click(box, "OK"); });
                    Ui.Click(login, "OK");
                    okEnabledAgain = Ui.Get<Button>(login, "btnOk").Enabled;
                    Ui.Get<MaskedTextBox>(login, "txtYtPass").Text = StubService.Password;
                    Ui.Click(login, "OK");
                    closedOnRightAccount = !login.Visible;
                });
                Ui.Call(form, "btnYTAccnt_Click");
                Assert.Equal("Invalid username or password.", message);
                Assert.True(okEnabledAgain);
                Assert.True(closedOnRightAccount);

                string[] shown = null;
                Ui.When(f => f is LoginForm, login =>
                {
                    shown = new[] { Ui.Get<TextBox>(login, "txtYtUser").Text, Ui.Get<MaskedTextBox>(login, "txtYtPass").Text };
                    Ui.Click(login, "Cancel");
                });
                Ui.Call(form, "btnYTAccnt_Click");
                Assert.Equal(new[] { StubService.User, StubService.Password }, shown);
                // The kept session still reaches the upload pages after the rejected try.
                Assert.True(((YouTube)Ui.Field(form, "youtube")).UploadVideo(Ui.Video(Ui.NewFile(stub.Files, "a.mp4", 1000), "A")));
            }
        }

        [Fact]
        public void SignInWithServiceDownShowsUnknownError()
        {
            using (main form = new main())
            {
                string message = null;
                Form shown = null;
                Ui.When(f => f is LoginForm, login =>
                {
                    shown = login;
                    Ui.Get<TextBox>(login, "txtYtUser").Text = StubService.User;
                    Ui.Get<MaskedTextBox>(login, "txtYtPass").Text = StubService.Password;
                    Ui.When(Ui.Titled("Unknown error"), box => { message = Ui.MessageText(box); Ui.Click(box, "OK"); });
                    Ui.Click(login, "OK");
                });
                Ui.Call(form, "btnYTAccnt_Click");
                Assert.StartsWith("There was an unknown error while trying to login.", message);
                Assert.Equal(DialogResult.Cancel, shown.DialogResult);
                Assert.Equal("", ((YouTube)Ui.Field(form, "youtube")).username);
            }
        }

        [Fact]
        public void UploadNeedsSignInAndVideos()
        {
            using (new StubService())
            using (main form = new main())
            {
                string message = null;
                Ui.When(Ui.Titled("YouTube Login Information"), box => { message = Ui.MessageText(box); Ui.Click(box, "OK"); });
                Ui.Call(form, "btnVidsUpload_Click");
                Assert.Equal("You didn't enter your YouTube login information.", message);

                ((YouTube)Ui.Field(form, "youtube")).Login(StubService.User, StubService.Password);
                Ui.When(Ui.Titled("No videos"), box => { message = Ui.MessageText(box); Ui.Click(box, "OK"); });
                Ui.Call(form, "btnVidsUpload_Click");
                Assert.Equal("No videos to upload.", message);
            }
        }

        [Fact]
        public void UploadSendsEachVideoWithItsDetails()
        {
            using (StubService stub = new StubService())
            {
                string first = Ui.NewFile(stub.Files, "first.mp4", 300000), second = Ui.NewFile(stub.Files, "second.avi", 200000);
                using (main form = SignedInWith(Ui.Video(first, "First"), Ui.Video(second, "Second")))
                {
                    bool barsFull = false;
                    Ui.When(f => f is UploadForm && Ui.Get<Button>(f, "btnDone").Enabled, upload =>
                    {
                        ProgressBar overall = Ui.Get<ProgressBar>(upload, "pgbOverall"), current = Ui.Get<ProgressBar>(upload, "pgbCurrent");
                        barsFull = overall.Value == 500000 && overall.Maximum == 500000 && current.Value == current.Maximum;
                        Ui.Click(upload, "Done");
                    });
                    Ui.Call(form, "btnVidsUpload_Click");
                    Assert.True(barsFull);
                    Assert.True(form.Visible);
                }
                string[] received = stub.Received();
                Assert.Equal(4, received.Length);
                Assert.Equal(File.ReadAllBytes(first), File.ReadAllBytes(received[0]));
                Assert.Equal(File.ReadAllBytes(second), File.ReadAllBytes(received[2]));
                Assert.Equal("field_myvideo_title: First\nfield_myvideo_descr: About First\nfield_myvideo_keywords: test First\n"
                    + "field_myvideo_categories: 10\nallow_comments: No\nallow_responses: Kinda\nallow_ratings: Yes\nallow_embedding: No\n",
                    File.ReadAllText(received[1]));
                Assert.Contains("field_myvideo_title: Second\n", File.ReadAllText(received[3]));
            }
        }

        [Fact]
        public void RefusedVideoIsListedAndTheRestStillGo()
        {
            using (StubService stub = new StubService())
            {
                // The service refuses an upload that carries no bytes.
                YouTubeVideo empty = Ui.Video(Ui.NewFile(stub.Files, "empty.mp4", 0), "Empty");
                string first = Ui.NewFile(stub.Files, "first.mp4", 300000), last = Ui.NewFile(stub.Files, "last.mp4", 100000);
                using (main form = SignedInWith(Ui.Video(first, "First"), empty, Ui.Video(last, "Last")))
                {
                    object[] errors = null;
                    bool overallFull = false;
                    Ui.When(f => f is UploadForm && Ui.Get<Button>(f, "btnDone").Enabled, upload =>
                    {
                        errors = Ui.Get<ListBox>(upload, "lbxVidErrors").Items.Cast<object>().ToArray();
                        ProgressBar overall = Ui.Get<ProgressBar>(upload, "pgbOverall");
                        overallFull = overall.Value == overall.Maximum;
                        Ui.Click(upload, "Done");
                    });
                    Ui.Call(form, "btnVidsUpload_Click");
                    Assert.Equal(new object[] { empty }, errors);
                    Assert.True(overallFull);
                }
                string[] received = stub.Received();
                Assert.Equal(4, received.Length);
                Assert.Equal(File.ReadAllBytes(last), File.ReadAllBytes(received[2]));
            }
        }

        [Fact]
        public void CancelAsksThenStopsTheQueueAtOnce()
        {
            using (StubService stub = new StubService())
            {
                string first = Ui.NewFile(stub.Files, "first.mp4", 2000000), second = Ui.NewFile(stub.Files, "second.mp4", 1000);
                using (main form = SignedInWith(Ui.Video(first, "First"), Ui.Video(second, "Second")))
                {
                    // Slows each chunk down, so that the upload is still sending when Cancel is
                    // clicked and the stop lands after the window has closed (a finally block
                    // holds an abort back, as a write under way does).
                    ((YouTube)Ui.Field(form, "youtube")).VideoUploadProgress += (s, e) => { try { } finally { Thread.Sleep(100); } };
                    bool goesOnAfterNo = false;
                    Ui.When(f => f is UploadForm && Ui.Get<ProgressBar>(f, "pgbCurrent").Value > 0, upload =>
                    {
                        Ui.When(Ui.Titled("Cancel?"), box => Ui.Click(box, "No"));
                        Ui.Click(upload, "Cancel");
                        goesOnAfterNo = upload.Visible && !((AmazonerCS.ExtendedBackgroundWorler)Ui.Field(upload, "uploader")).CancellationPending;
                        Ui.When(Ui.Titled("Cancel?"), box => Ui.Click(box, "Yes"));
                        Ui.Click(upload, "Cancel");
                    });
                    Ui.Call(form, "btnVidsUpload_Click");
                    Assert.True(goesOnAfterNo);
                    Ui.Pump(2000);
                }
                Assert.Empty(stub.Received());
            }
        }
    }
}
