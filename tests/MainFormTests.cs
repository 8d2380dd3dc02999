using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TubeCast;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TubeCast.Tests
{
    public class MainFormTests : IDisposable
    {
        readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tubecast-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void MainWindowBuildsWithIconListAndButtons()
        {
            using (main form = new main())
            {
                Assert.Equal("TubeCast", form.Text);
                Assert.NotNull(form.Icon);
                Assert.Single(form.Controls.OfType<ListBox>());
                string[] buttons = form.Controls.OfType<Button>().Select(b => b.Text).OrderBy(t => t).ToArray();
                Assert.Equal(new[] { "Add Videos", "Edit Video", "Remove Videos", "Upload Videos", "YouTube Account Login" }, buttons);
            }
        }

        [Fact]
        public void AddVideosAddsOneEntryPerChosenFileWithTheFormsDetails()
        {
            string first = Ui.NewFile(folder, "first.mp4", 1000), second = Ui.NewFile(folder, "second.mp4", 2000);
            using (main form = new main())
            {
                string blankTitle = null;
                Ui.ChooseFiles("\"" + first + "\" \"" + second + "\"");
                Ui.When(f => f is AddVideoForm, add =>
                {
                    Ui.When(Ui.Titled("Error"), box => { blankTitle = Ui.MessageText(box); Ui.Click(box, "OK"); });
                    Ui.Click(add, "Add Video");
                    Ui.Get<TextBox>(add, "txtVidTitle").Text = "Holiday";
                    Ui.Get<TextBox>(add, "txtVidDesc").Text = "At the sea";
                    Ui.Get<TextBox>(add, "txtVidTags").Text = "sea sun";
                    Ui.Get<ComboBox>(add, "cboVidCategory").SelectedItem = "Travel & Places";
                    Ui.Get<ComboBox>(add, "cboVidRatings").SelectedIndex = 1;
                    Ui.Click(add, "Add Video");
                });
                Ui.Call(form, "btnAddVid_Click");

                Assert.Equal("Title cannot be blank.", blankTitle);
                YouTubeVideo[] videos = Ui.Get<ListBox>(form, "lstVideos").Items.Cast<YouTubeVideo>().ToArray();
                Assert.Equal(new[] { first, second }, videos.Select(v => v.filepath));
                Assert.All(videos, v =>
                {
                    Assert.Equal(new[] { "Holiday", "At the sea", "sea sun", "Travel & Places", "No" }, new[] { v.title, v.description, v.tags, v.category, v.ratings_value });
                    Assert.Equal("Yes", v.comments_value);
                });
                Assert.Equal(2000, videos[1].filesize);
            }
        }

        [Fact]
        public void AddVideoRefusesAMissingOrTooBigFile()
        {
            string chosen = Ui.NewFile(folder, "chosen.mp4", 1000), huge = Path.Combine(folder, "huge.mp4");
            // Sparse, past 4 GB: its length cut to an int would be 1000 bytes.
            using (FileStream file = File.Create(huge)) file.SetLength(4294967296L + 1000);
            using (main form = new main())
            {
                string[] messages = new string[2];
                for (int i = 0; i < 2; i++)
                {
                    int round = i;
                    Ui.ChooseFiles(chosen);
                    Ui.When(f => f is AddVideoForm, add =>
                    {
                        Ui.Get<TextBox>(add, "txtVidPath").Text = round == 0 ? Path.Combine(folder, "missing.mp4") : huge;
                        foreach (string field in new[] { "txtVidTitle", "txtVidDesc", "txtVidTags" }) Ui.Get<TextBox>(add, field).Text = "x";
                        Ui.When(Ui.Titled("Error"), box => { messages[round] = Ui.MessageText(box); Ui.Click(box, "OK"); });
                        Ui.Click(add, "Add Video");
                    });
                    Ui.Call(form, "btnAddVid_Click");
                }
                Assert.Equal(new[] { "Video does not exist.", "Your video is over 100MB in size and cannot be uploaded." }, messages);
                Assert.Empty(Ui.Get<ListBox>(form, "lstVideos").Items);
            }
        }

        [Fact]
        public void EditVideoFromTheMenuShowsTheDetailsAndReplacesTheEntry()
        {
            using (main form = new main())
            {
                ListBox list = Ui.Get<ListBox>(form, "lstVideos");
                list.Items.Add(Ui.Video(Ui.NewFile(folder, "a.mp4", 10), "A"));
                list.Items.Add(Ui.Video(Ui.NewFile(folder, "b.mp4", 10), "B"));
                list.SelectedIndex = 1;
                string[] shown = null;
                Ui.When(Ui.Titled("Edit Video"), edit =>
                {
                    shown = new[] { "txtVidTitle", "txtVidDesc", "txtVidTags" }.Select(n => Ui.Get<TextBox>(edit, n).Text)
                        .Concat(new[] { "cboVidCategory", "cboVidComments" }.Select(n => Ui.Get<ComboBox>(edit, n).Text)).ToArray();
                    Ui.Get<TextBox>(edit, "txtVidTitle").Text = "B2";
                    Ui.Get<ComboBox>(edit, "cboVidCategory").SelectedItem = "Comedy";
                    Ui.Click(edit, "Edit Video");
                });
                Ui.Call(form, "ctmLstVideos_ItemClicked", new ToolStripItemClickedEventArgs(list.ContextMenuStrip.Items["itmEditVideo"]));

                Assert.Equal(new[] { "B", "About B", "test B", "Music", "No, don't allow comments." }, shown);
                YouTubeVideo edited = (YouTubeVideo)list.Items[1];
                Assert.Equal(new[] { "B2", "About B", "Comedy" }, new[] { edited.title, edited.description, edited.category });
                Assert.Equal(23, edited.category_value);
                Assert.Equal("A", ((YouTubeVideo)list.Items[0]).title);
            }
        }

        [Fact]
        public void RemoveVideosRemovesASelectionWithGaps()
        {
            using (main form = new main())
            {
                ListBox list = Ui.Get<ListBox>(form, "lstVideos");
                string path = Ui.NewFile(folder, "a.mp4", 10);
                foreach (string title in new[] { "A", "B", "C", "D", "E" }) list.Items.Add(Ui.Video(path, title));
                list.SetSelected(0, true);
                list.SetSelected(2, true);
                list.SetSelected(3, true);
                Ui.Call(form, "btnVidDel_Click");
                Assert.Equal(new[] { "B", "E" }, list.Items.Cast<YouTubeVideo>().Select(v => v.title));

                list.SetSelected(1, true);
                Ui.Call(form, "ctmLstVideos_ItemClicked", new ToolStripItemClickedEventArgs(list.ContextMenuStrip.Items["itmRemoveVideo"]));
                Assert.Equal(new[] { "B" }, list.Items.Cast<YouTubeVideo>().Select(v => v.title));
            }
        }
    }
}
