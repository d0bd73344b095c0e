/*
 * Shows a protocol print preview: it builds a ReportCustomers with its viewer enabled for the
 * given table and adds that viewer as the form's content, opening centred over the parent form.
 */
using System.Windows.Forms;

using System.Data;
using System.Data.SqlClient;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Windows.Forms;
using CrystalDecisions.Shared;

namespace ProtocolServer
{
    /// <summary>
    /// Форма 
    /// </summary>
    public partial class FormReportCustomers : Form
    {
        public FormReportCustomers(DataTable dataSource)
        {
            InitializeComponent();

            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            Text = "Печать протокола";

            ReportCustomers report = new ReportCustomers(dataSource, true);
            Controls.Add(report.CrystalReportViewer);
        }
    }
}
