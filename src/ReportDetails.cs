/*
 * Fills a Crystal Reports document with a candidate's exam details and, when asked, hosts it in a
 * viewer with its tab strip hidden. The static Decision method reads the "Customers" and
 * "ResultTable" tables and formats names, dates, durations and the pass verdict into static
 * fields. The private SetDecision then copies those fields, and per-question cells, into the
 * report's text objects. The constructor runs these steps in a fixed order (load template,
 * Decision, SetDecision, SetDataSource). Because the fields are static, the last call to Decision
 * decides what any instance prints.
 */
using System;
using System.Text.RegularExpressions;
using System.Data;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Windows.Forms;

namespace ProtocolServer {
    class ReportDetails {
        private CrystalReportViewer crystalReportViewer;
        private DataSet ds;
        /// <summary>
        /// Number of question columns in ResultTable (all columns except column 0). It is set only
        /// by the constructor, and Decision and SetDecision both read it.
        /// </summary>
        private static int count;
        /// <summary>
        /// These static fields are written by Decision and read by SetDecision, so every instance
        /// shares the values of the most recent Decision call.
        /// </summary>
        private static string txtSurname;
        private static string txtName;
        private static string txtPatronymic;
        private static string txtBirth;
        private static string txtDate;
        private static string txtCity;
        private static string txtExaminerName;
        private static string txtExaminerAttrib;
        private static string txtCategor;
        private static string txtExaminerFooter;
        private static string txtNameFooter;
        private static string txtDecision1;
        private static string txtDecision2;
        /// <summary>
        /// The string Decision returns, i.e. the full name followed by the verdict.
        /// </summary>
        private static string decision;
        private static string txtElapsed1;
        private static string txtElapsed2;
        private ReportDocument document = new ReportDocument();

        /// <summary>
        /// Builds the viewer only when dialogVisible is true. Otherwise CrystalReportViewer returns
        /// null and only PrintToPrinter does anything.
        /// </summary>
        public ReportDetails(DataSet ds, bool dialogVisible) {

            this.ds = ds;
            // A ResultTable with 21 columns gives count 20, meaning questions 1 to 20.
            count = ds.Tables["ResultTable"].Columns.Count - 1;

            if (dialogVisible) {
                crystalReportViewer = new CrystalReportViewer();
                crystalReportViewer.Dock = DockStyle.Fill;
                crystalReportViewer.DisplayStatusBar = false;
                crystalReportViewer.DisplayGroupTree = false;
                crystalReportViewer.ShowGroupTreeButton = false;
                crystalReportViewer.ReportSource = document;
                // Closing the report document is tied to disposing of the viewer.
                crystalReportViewer.Disposed += delegate { document.Close(); };

                ViewerTabs(crystalReportViewer, false);
            }

            // Cleared first because Decision sets these only when the name has enough parts, and
            // the static fields would otherwise keep a previous candidate's values.
            txtName = txtPatronymic = string.Empty;

            // The template is loaded from a path relative to the current working directory.
            document.Load(@"Reports\ReportDetails.rpt");

            // The extra argument ("Совпадения затираются звездочками") makes list non-empty. In
            // that mode Decision replaces every correctly answered cell in row 3 with "*".
            Decision(ds, "Совпадения затираются звездочками");

            SetDecision();
            
            document.SetDataSource(ds);
        }

        /// <summary>
        /// Returns "&lt;full name&gt;:  &lt;verdict&gt;". Called without extra arguments it only
        /// counts errors and leaves the table unchanged.
        /// </summary>
        public static string Decision(DataSet ds, params object[] list) {

            DataTable dt = ds.Tables["ResultTable"];
            DataRow dr = ds.Tables["Customers"].Rows[0];

            Properties.Settings settings = new Properties.Settings();
            string name = dr["Name"].ToString().Trim();
            // Runs of spaces collapse to one before splitting, so "A  B C D" becomes surname A,
            // name B, patronymic "C D", all upper-cased.
            while (name.IndexOf("  ") != -1) {
                name = name.Replace("  ", " ");
            }
            string[] arName = name.ToUpper().Split(' ');

            if (arName.Length > 0) {
                txtSurname = arName[0];
            }
            if (arName.Length > 1) {
                txtName = arName[1];
            }
            if (arName.Length > 2) {
                txtPatronymic = arName[2];
            }
            if (arName.Length > 3) {
                for (int i = 3; i < arName.Length; i++) {
                    txtPatronymic += " " + arName[i];
                }
            }

            // If Birth is not a DateTime (for example DBNull or text), the cast throws and the raw
            // value's string is used instead.
            try {
                DateTime dtBirth = (DateTime)dr["Birth"];
                txtBirth = dtBirth.ToLongDateString();
            } catch {
                txtBirth = dr["Birth"].ToString();
            }
            

            txtDate = ((DateTime)dr["Date"]).ToLongDateString();
            txtCity = settings.reportLocation.Trim();
            txtCategor = dr["Categor"].ToString().Trim();

            txtExaminerAttrib = string.Format("{0}, {1}, {2}", settings.reportPost, settings.reportOwner, settings.reportRank);
            txtExaminerName = settings.reportExaminer;

            // ELAPSED values are seconds: 125 becomes "2 мин. 5 сек.". A zero or negative ELAPSED2
            // leaves the second time blank.
            txtElapsed1 = string.Format("{0} мин. {1} сек.", (int)dr["ELAPSED1"] / 60, (int)dr["ELAPSED1"] % 60);
            if ((int)dr["ELAPSED2"] > 0) {
                txtElapsed2 = string.Format("{0} мин. {1} сек.", (int)dr["ELAPSED2"] / 60, (int)dr["ELAPSED2"] % 60);
            } else {
                txtElapsed2 = string.Empty;
            }

            while (txtExaminerName.IndexOf("  ") != -1) {
                txtExaminerName = txtExaminerName.Replace("  ", " ");
            }
            // The examiner name becomes surname plus initials: "X Yy Zz" gives "X Y.Z.".
            arName = txtExaminerName.Trim().Split(' ');
            if (arName.Length > 0) {
                txtExaminerFooter = arName[0];
            }
            if (arName.Length > 1) {
                txtExaminerFooter += string.Format(" {0}.", arName[1].ToUpper().Substring(0, 1));
            }
            if (arName.Length > 2) {
                txtExaminerFooter += string.Format("{0}.", arName[2].ToUpper().Substring(0, 1));
            }

            name = dr["Name"].ToString().Trim();
            while (name.IndexOf("  ") != -1) {
                name = name.Replace("  ", " ");
            }
            // Keeps the surname in its original case but takes the initials from the upper-cased
            // parts, so "a b c" gives "a B.C.".
            name = string.IsNullOrEmpty(txtSurname) ? "" : name.Split(' ')[0];
            name += string.IsNullOrEmpty(txtName) ? "" : string.Format(" {0}.", txtName.Substring(0, 1));
            name += string.IsNullOrEmpty(txtPatronymic) ? "" : string.Format("{0}.", txtPatronymic.Substring(0, 1));
            txtNameFooter = name;

            int errors = 0;
            string answer, correct;
            // Row 2 holds the candidate's answers and row 3 the correct ones; column 0 is skipped.
            // Starring a cell modifies the caller's DataSet, and the report later shows that
            // table.
            for (int i = 1; i < dt.Columns.Count; i++) {
                answer = dt.Rows[2][i].ToString();
                correct = dt.Rows[3][i].ToString();
                if (answer != correct) {
                    errors++;
                } else if (list.Length > 0) {
                    dt.Rows[3][i] = "*";
                }
            }

            // The verdict is driven by whether Result_PDD contains 'П', not by the error count.
            // The count only chooses between "СДАЛ" and "СДАЛ НА ОТЛИЧНО" and is appended, e.g. "
            // (ошибок 2)".
            bool notOK = dr["Result_PDD"].ToString().IndexOf('П') != -1;
            string decision = (notOK) ? "НЕ СДАЛ" :
                                (errors == 0) ? "СДАЛ НА ОТЛИЧНО" : "СДАЛ";
            decision += string.Format(" (ошибок {0})", errors);

            txtDecision2 = txtDecision1 = decision;
            // With more than 20 questions the first field shows "ДОПОЛНИТЕЛЬНЫЙ БЛОК" and the
            // verdict moves to the second. Otherwise only the first field carries it.
            if (count > 20) {
                txtDecision1 = "ДОПОЛНИТЕЛЬНЫЙ БЛОК";
            } else {
                txtDecision2 = string.Empty;
            }

            name = dr["Name"].ToString().Trim();
            while (name.IndexOf("  ") != -1) {
                name = name.Replace("  ", " ");
            }
            ReportDetails.decision = string.Format("{0}:  {1}", name, decision);

            return ReportDetails.decision;
        }

        public CrystalReportViewer CrystalReportViewer {
            get {
                return crystalReportViewer;
            }
        }

        /// <summary>
        /// Must run after Decision, since it only copies the static fields and ResultTable cells
        /// into the report's objects.
        /// </summary>
        private void SetDecision() {
            ReportDefinition rd = document.ReportDefinition;
            DataTable dt = ds.Tables["ResultTable"];

            foreach (Area a in rd.Areas) {
                foreach (Section s in a.Sections) {
                    ReportObjects ro = s.ReportObjects;
                    foreach (ReportObject reportObj in ro) {
                        TextObject txtObj = reportObj as TextObject;
                        // Any text object whose name does not start with "Text" is blanked first,
                        // so objects for questions beyond count stay empty.
                        if (txtObj != null && !txtObj.Name.StartsWith("Text")) {
                            txtObj.Text = "";
                        }

                        switch (reportObj.Name) {
                            case "txtSurname": (reportObj as TextObject).Text = txtSurname; break;
                            case "txtName": (reportObj as TextObject).Text = txtName; break;
                            case "txtPatronymic": (reportObj as TextObject).Text = txtPatronymic; break;
                            case "txtBirth": (reportObj as TextObject).Text = txtBirth; break;
                            case "txtDate": (reportObj as TextObject).Text = txtDate; break;
                            case "txtCity": (reportObj as TextObject).Text = txtCity; break;
                            case "txtExaminerAttrib": (reportObj as TextObject).Text = txtExaminerAttrib; break;
                            case "txtExaminerName": (reportObj as TextObject).Text = txtExaminerName; break;
                            case "txtCategor": (reportObj as TextObject).Text = txtCategor; break;
                            case "txtDecision1": (reportObj as TextObject).Text = txtDecision1; break;
                            case "txtDecision2": (reportObj as TextObject).Text = txtDecision2; break;
                            case "txtExaminerFooter": (reportObj as TextObject).Text = txtExaminerFooter; break;
                            case "txtNameFooter": (reportObj as TextObject).Text = txtNameFooter; break;
                            case "txtElapsed1": (reportObj as TextObject).Text = txtElapsed1; break;
                            case "txtElapsed2": (reportObj as TextObject).Text = txtElapsed2; break;
                        }

                        bool isQuery = reportObj.Name.StartsWith("Query");
                        bool isAnswer = reportObj.Name.StartsWith("Answer");
                        bool isCorrect = reportObj.Name.StartsWith("Correct");
                        if (isQuery || isAnswer || isCorrect) {
                            // The first digit run in the name is the column index: "Answer12"
                            // reads row 2, column 12. A "Query" object reads row 0 and a "Correct"
                            // object reads row 3.
                            Regex regex = new Regex(@"\d+");
                            Match match = regex.Match(reportObj.Name);
                            string group = match.Value;
                            if (match.Success) {
                                int idx = int.Parse(group.Trim());
                                // Indices above count are skipped, which keeps a template with
                                // more slots than questions from reading past the table's columns.
                                if (idx <= count) {
                                    if (isQuery) {
                                        (reportObj as TextObject).Text = dt.Rows[0][idx].ToString();
                                    } else if (isAnswer) {
                                        (reportObj as TextObject).Text = dt.Rows[2][idx].ToString();
                                    } else if (isCorrect) {
                                        (reportObj as TextObject).Text = dt.Rows[3][idx].ToString();
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Works on the TabControl that each PageView holds as its first child. Hiding shrinks its
        /// tabs to 0×1 fixed buttons; showing restores 67×18 tabs and renames the first page.
        /// </summary>
        private void ViewerTabs(CrystalReportViewer viewer, bool visible) {
            foreach (Control c in viewer.Controls) {
                if (c is PageView) {
                    TabControl tc = (TabControl)(c as PageView).Controls[0];
                    if (!visible) {
                        tc.ItemSize = new System.Drawing.Size(0, 1);
                        tc.SizeMode = TabSizeMode.Fixed;
                        tc.Appearance = TabAppearance.Buttons;
                    } else {
                        tc.ItemSize = new System.Drawing.Size(67, 18);
                        tc.SizeMode = TabSizeMode.Normal;
                        tc.Appearance = TabAppearance.Normal;
                        tc.TabPages[0].Text ="Мой отчет";
                    }

                }
            }
        }
        
        /// <summary>
        /// Opens the viewer's print flow only when a viewer was created.
        /// </summary>
        public void PrintReport() {
            if (crystalReportViewer != null) {
                crystalReportViewer.PrintReport();
            }
        }

        public void PrintToPrinter() {
            // Prints one collated copy of pages 1 to 999 directly from the document, with or
            // without a viewer.
            document.PrintToPrinter(1, true, 1, 999);
        }
    }
}
