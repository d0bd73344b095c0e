/*
 * Prepares a Crystal Reports customer protocol from a DataTable: it loads one of several report
 * templates chosen by a saved setting, fills named text objects from settings, copies each row's
 * CERTIFICATE value into SCHOOL and binds the table. When dialogVisible is true it also builds a
 * docked viewer with the tab strip hidden, whose disposal closes the document; PrintReport then
 * goes through that viewer, while PrintToPrinter prints the document directly.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using System.Data;
using System.Data.SqlClient;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Windows.Forms;
using CrystalDecisions.Shared;

namespace ProtocolServer
{
    internal class ReportCustomers
    {
        ReportDocument document;

        CrystalReportViewer crystalReportViewer;
        public CrystalReportViewer CrystalReportViewer
        {
            get { return this.crystalReportViewer; }
        }

        Properties.Settings settings = new Properties.Settings();

        public ReportCustomers(DataTable dataSource, bool dialogVisible)
        {
            this.document = new ReportDocument();

            if (dialogVisible)
            {
                this.crystalReportViewer = new CrystalReportViewer();
                this.crystalReportViewer.Dock = DockStyle.Fill;
                this.crystalReportViewer.DisplayStatusBar = false;
                this.crystalReportViewer.DisplayGroupTree = false;
                this.crystalReportViewer.ShowGroupTreeButton = false;
                this.crystalReportViewer.ShowExportButton = false;
                this.crystalReportViewer.ReportSource = this.document;
                // Closing the document when the viewer is disposed ties the report's lifetime to
                // the viewer; without a viewer nothing here closes it.
                this.crystalReportViewer.Disposed += delegate { this.document.Close(); };
                ViewerTabs(crystalReportViewer, false);
            }

            LoadReport(this.document);

            // Rows of the passed table are changed in place: SCHOOL takes the CERTIFICATE value,
            // so both columns must exist.
            foreach (DataRow row in dataSource.Rows)
            {
                row["SCHOOL"] = row["CERTIFICATE"];
            }

            // Binding happens after LoadReport so the data goes to the template chosen and filled
            // there.
            this.document.SetDataSource(dataSource);
        }

        private void LoadReport(ReportDocument document)
        {
            // The setting is trimmed before matching; any unrecognised or empty value falls back
            // to the ReportCustomers5 template, the same as radioReportButton5.
            string reportName = settings.reportRadioButton.Trim();
            switch (reportName)
            {
                case "radioReportButton5":
                    document.Load("Reports\\ReportCustomers5.rpt");
                    break;
                case "radioReportButton6":
                    document.Load("Reports\\ReportCustomers6.rpt");
                    break;
                case "radioReportButton7":
                    document.Load("Reports\\ReportCustomers7.rpt");
                    break;
                case "radioReportButton8":
                    document.Load("Reports\\ReportCustomers8.rpt");
                    break;
                case "radioReportButton9":
                    document.Load("Reports\\ReportCustomers9.rpt");
                    break;
                case "radioReportButton10":
                    document.Load("Reports\\ReportCustomers10.rpt");
                    break;
                default:
                    document.Load("Reports\\ReportCustomers5.rpt");
                    break;
            }

            LoadProtocolSettings(document);
        }

        /// <summary>
        /// Visits every object in every section of every area and sets the text of those named
        /// reportNumber, reportDate, reportOwner, reportExaminer or reportSchool from settings;
        /// other objects are left as the template has them.
        /// </summary>
        private void LoadProtocolSettings(ReportDocument reportDocument)
        {
            ReportDefinition reportDefinition = reportDocument.ReportDefinition;

            foreach (Area area in reportDefinition.Areas)
            {
                foreach (Section section in area.Sections)
                {
                    ReportObjects reportObjects = section.ReportObjects;
                    foreach (ReportObject reportObject in reportObjects)
                    {
                        switch (reportObject.Name)
                        {
                            case "reportNumber":
                                (reportObject as TextObject).Text = settings.reportNumber;
                                break;
                            case "reportDate":
                                (reportObject as TextObject).Text = settings.reportDate;
                                break;
                            case "reportOwner":
                                (reportObject as TextObject).Text = settings.reportOwner;
                                break;
                            case "reportExaminer":
                                // For example post P, rank R and examiner E give "/ P, R, E /".
                                string examiner = String.Format("/ {0}, {1}, {2} /", 
                                    settings.reportPost, settings.reportRank, settings.reportExaminer);
                                (reportObject as TextObject).Text = examiner;
                                break;
                            case "reportSchool":
                                (reportObject as TextObject).Text = settings.reportSchool;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides or restores the page tab strip of each PageView child, taking its first child
        /// control as a TabControl; hiding shrinks the tabs to 0 by 1 pixels with fixed sizing.
        /// </summary>
        private void ViewerTabs(CrystalReportViewer viewer, bool visible)
        {
            foreach (Control control in viewer.Controls)
            {
                if (control is PageView)
                {
                    TabControl tabControl = (TabControl)(control as PageView).Controls[0];
                    if (!visible)
                    {
                        tabControl.ItemSize = new Size(0, 1);
                        tabControl.SizeMode = TabSizeMode.Fixed;
                        tabControl.Appearance = TabAppearance.Buttons;
                    }
                    else
                    {
                        tabControl.ItemSize = new Size(67, 18);
                        tabControl.SizeMode = TabSizeMode.Normal;
                        tabControl.Appearance = TabAppearance.Normal;
                        tabControl.TabPages[0].Text = "Мой отчет";
                    }
                }
            }
        }

        public void PrintReport()
        {
            // Without a viewer (dialogVisible false) this does nothing; PrintToPrinter is the way
            // to print then.
            if (this.crystalReportViewer != null)
            {
                this.crystalReportViewer.PrintReport();
            }
        }

        public void PrintToPrinter()
        {
            // Prints one collated copy of pages 1 through 999.
            this.document.PrintToPrinter(1, true, 1, 999);
        }
    }
}
