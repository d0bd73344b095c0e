/*
 * Drives the protocol-picking form and its file list through their controls, each test working in
 * a freshly emptied folder under Listing. The first test steps through the three file masks, picks
 * a file and opens it in Form1. The second sets the culture to en-US, which gives a comma group
 * separator, and then sorts by the size column both ways.
 */
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ProtocolServer.Tests
{
    public class ProtocolManagerTests
    {
        /// <summary>
        /// ListView has no public way to raise ColumnClick, so the protected OnColumnClick is
        /// called by reflection, and it runs the handlers as a header click would.
        /// </summary>
        private static void ClickColumn(ListView list, int column)
        {
            typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(list, new object[] { new ColumnClickEventArgs(column) });
        }

        /// <summary>
        /// The folder is deleted and made again, so files left by an earlier run never appear in
        /// the list.
        /// </summary>
        private static string Folder(string name)
        {
            string directory = Path.GetFullPath(Path.Combine("Listing", name));
            if (Directory.Exists(directory)) Directory.Delete(directory, true);
            Directory.CreateDirectory(directory);
            return directory;
        }

        private static string[] Names(ListView list)
        {
            return list.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();
        }

        [Fact]
        public void EachMaskListsItsFilesAndTheChosenOneOpens()
        {
            string directory = Folder("masks");
            DataSet ds = Protocols.Create();
            Protocols.AddCustomer(ds, 2, "Кандидат 2");
            Protocols.AddCustomer(ds, 1, "Кандидат 1");
            // Only b.zpr is a real protocol, written with its schema so it can be read back. The
            // other files only need to exist so that they are listed.
            ds.WriteXml(Path.Combine(directory, "b.zpr"), XmlWriteMode.WriteSchema);
            foreach (string name in new[] { "a.zpr", "c.otv", "d.txt" }) File.WriteAllText(Path.Combine(directory, name), "<Protocol />");

            using (FormProtocolManager form = new FormProtocolManager(directory))
            {
                form.Show();
                ComboBox masks = form.Controls.OfType<ComboBox>().Single();
                ListView list = form.Controls.OfType<ListView>().Single();

                // The first mask lists only .zpr files, in name order. Index 1 lists .otv files
                // and index 2 lists every file.
                Assert.Equal(new[] { "a.zpr", "b.zpr" }, Names(list));
                masks.SelectedIndex = 1;
                Assert.Equal(new[] { "c.otv" }, Names(list));
                masks.SelectedIndex = 2;
                Assert.Equal(new[] { "a.zpr", "b.zpr", "c.otv", "d.txt" }, Names(list));

                // With all four files listed, index 1 is b.zpr, so opening it should give one grid
                // row for each of the two customers added above.
                list.Items[1].Selected = true;
                form.Controls.OfType<Button>().Single().PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal(Path.Combine(directory, "b.zpr"), form.FileName);

                Form1 main = new Form1();
                main.OpenProtocol(form.FileName);
                Assert.Equal(2, main.Controls.OfType<DataGridView>().Single().Rows.Count);
            }
        }

        [Fact]
        public void SizeSortsBothWaysWithCommaGroupSeparator()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                string directory = Folder("sizes");
                File.WriteAllBytes(Path.Combine(directory, "a.zpr"), new byte[1500]);
                File.WriteAllBytes(Path.Combine(directory, "b.zpr"), new byte[12]);
                File.WriteAllBytes(Path.Combine(directory, "c.zpr"), new byte[999]);
                FilesListTree list = new FilesListTree("*.zpr");
                list.Directory = directory;
                Assert.Equal("1,500", list.Items[0].SubItems[2].Text);

                // Sizes must be compared as numbers: 12 < 999 < 1500 gives b, c, a, whereas
                // comparing the texts "1,500", "12" and "999" would put a first. The second click
                // reverses the order.
                ClickColumn(list, 2);
                Assert.Equal(new[] { "b.zpr", "c.zpr", "a.zpr" }, Names(list));
                ClickColumn(list, 2);
                Assert.Equal(new[] { "a.zpr", "c.zpr", "b.zpr" }, Names(list));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
