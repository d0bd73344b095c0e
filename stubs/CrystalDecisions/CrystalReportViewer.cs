// Stand-in for the Crystal Reports viewer (a renderer, not rebuilt): it shows the page of its report
// in a TabControl inside its PageView, and has a Print button.
using System.Drawing;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Windows.Forms
{
    public class PageView : Control
    {
    }

    public class CrystalReportViewer : UserControl
    {
        private readonly TextBox page = new TextBox();

        public CrystalReportViewer()
        {
            page.Multiline = true;
            page.ReadOnly = true;
            page.ScrollBars = ScrollBars.Both;
            page.WordWrap = false;
            page.Dock = DockStyle.Fill;
            page.Font = new Font(FontFamily.GenericMonospace, 10);
            TabPage tabPage = new TabPage();
            tabPage.Controls.Add(page);
            TabControl tabControl = new TabControl();
            tabControl.Dock = DockStyle.Fill;
            tabControl.TabPages.Add(tabPage);
            PageView pageView = new PageView();
            pageView.Dock = DockStyle.Fill;
            pageView.Controls.Add(tabControl);
            Button print = new Button();
            print.Text = "Печать";
            print.Dock = DockStyle.Top;
            print.Click += delegate { PrintReport(); };
            Controls.Add(pageView);
            Controls.Add(print);
        }

        /// <summary>
        /// These four flags are only stored in this stub, whereas the Crystal Reports viewer shows
        /// or hides its status bar, group tree, group tree button and export button by them.
        /// </summary>
        public bool DisplayStatusBar { get; set; }
        public bool DisplayGroupTree { get; set; }
        public bool ShowGroupTreeButton { get; set; }
        public bool ShowExportButton { get; set; }
        public object ReportSource { get; set; }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            page.Text = ((ReportDocument)ReportSource).Page();
        }

        public void PrintReport()
        {
            ((ReportDocument)ReportSource).PrintToPrinter(1, true, 0, 0);
        }
    }
}
