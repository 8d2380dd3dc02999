using System.Linq;
using System.Windows.Forms;
using TubeCast;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TubeCast.Tests
{
    public class MainFormTests
    {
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
    }
}
