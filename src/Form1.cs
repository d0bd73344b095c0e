/*
 * Main Windows Forms window of the protocol server: it opens an exam protocol XML into a DataSet,
 * hands itself to a SerializeServer.Server, and serves menu commands for results, reports, repeat
 * checks, registration and the WPF help windows. CurrentFile and CurrentDS are replaced together
 * under LockCriticalSection.Locker, and the grid, print and result views take copies under the
 * same lock. A RowChanged handler on Customers sets a volatile flag, and a one-second timer
 * replaces the grid's copy when the flag is set. The DataTag object in Tag carries the NewOrder
 * menu check and the registration result.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using ProtocolServer.Code;
using WpfControlLibrary;

namespace ProtocolServer
{
    /// <summary>
    /// Признаки главного окна, которые читает сервер
    /// </summary>
    public class DataTag
    {
        /// <summary>
        /// Новый порядок экзамена: 40 задач вместо 20
        /// </summary>
        public bool NewOrder { get; set; }

        /// <summary>
        /// Программа зарегистрирована
        /// </summary>
        public bool Reg { get; set; }
    }

    /// <summary>
    /// Главное окно: открытый протокол, сервер терминалов и меню работ экзаменатора
    /// </summary>
    public class Form1 : Form
    {
        private Properties.Settings settings = new Properties.Settings();
        private SerializeServer.Server server;
        private Greca greca;
        /// <summary>
        /// WPF windows keyed by their type, created on first use by ShowWindow and reused
        /// afterwards.
        /// </summary>
        private Hashtable windows = new Hashtable();
        /// <summary>
        /// Set by the RowChanged handler, which can run on the server's thread, and read by the
        /// timer on the UI thread; volatile makes the write visible across threads.
        /// </summary>
        private volatile bool customersChanged;

        private MenuStrip menuStrip;
        private ToolStripMenuItem newOrderItem;
        private DataGridView dataGridView;
        private Timer timer;

        public Form1()
        {
            InitializeComponent();
            // Assigned after InitializeComponent; the newOrderItem handler casts Tag only when the
            // item is clicked, by which time it is set.
            this.Tag = new DataTag();
        }

        /// <summary>
        /// Полный путь открытого протокола
        /// </summary>
        public string CurrentFile { get; private set; }

        /// <summary>
        /// Открытый протокол: таблицы Customers и Details
        /// </summary>
        public DataSet CurrentDS { get; private set; }

        /// <summary>
        /// Пустой протокол по схеме Data\Customers.xsd
        /// </summary>
        public DataSet LoadSchemaCustomers()
        {
            DataSet ds = new DataSet();
            ds.ReadXmlSchema(@"Data\Customers.xsd");
            return ds;
        }

        public void OpenProtocol(string fileName)
        {
            // AcceptChanges marks loaded rows unchanged, and the RowChanged handler is added only
            // after loading, so the load itself does not mark the grid stale. Both properties are
            // swapped under the lock so the server never pairs a new file name with the old
            // DataSet.
            DataSet ds = LoadSchemaCustomers();
            ds.ReadXml(fileName);
            ds.AcceptChanges();
            ds.Tables["Customers"].RowChanged += delegate { customersChanged = true; };
            lock (LockCriticalSection.Locker)
            {
                CurrentFile = fileName;
                CurrentDS = ds;
            }
            this.Text = string.Format("Протокол экзамена - {0}", Path.GetFileName(fileName));
            ShowCustomers();
        }

        /// <summary>
        /// Сервер меняет протокол в своём потоке, поэтому таблица показывает копию, которую
        /// обновляет таймер окна.
        /// </summary>
        private void ShowCustomers()
        {
            // Cleared before the copy is taken, so a change arriving during the copy sets it again
            // and the next tick refreshes once more.
            customersChanged = false;
            dataGridView.DataSource = CustomersCopy();
        }

        /// <summary>
        /// Копия Customers открытого протокола (пустого, если протокол не открыт), снятая под
        /// замком сервера
        /// </summary>
        private DataTable CustomersCopy()
        {
            lock (LockCriticalSection.Locker)
            {
                // With no protocol open, an empty table from the schema still gives the grid its
                // columns.
                return (CurrentDS ?? LoadSchemaCustomers()).Tables["Customers"].Copy();
            }
        }

        /// <summary>
        /// Кандидат (только его строка Customers) и его ответы в ResultTable: столбец 0 - подписи,
        /// далее столбец на каждый вопрос в порядке экзамена; строки: номер вопроса, билет, ответ,
        /// правильный ответ.
        /// </summary>
        internal DataSet CandidateResult(int id)
        {
            // Rows.Find relies on the primary key the schema gives Customers, and a protocol must
            // be open. QUESTION holds ticket and question joined by an underscore: "7_12" puts 12
            // in the question row and 7 in the ticket row. Columns are named Q1, Q2 and so on,
            // because Columns.Count already counts Caption.
            DataSet ds = new DataSet();
            lock (LockCriticalSection.Locker)
            {
                DataTable customers = CurrentDS.Tables["Customers"].Clone();
                customers.ImportRow(CurrentDS.Tables["Customers"].Rows.Find(id));
                ds.Tables.Add(customers);

                DataTable result = new DataTable("ResultTable");
                result.Columns.Add("Caption");
                foreach (string caption in new string[] { "Вопрос", "Билет", "Ответ", "Верно" })
                {
                    result.Rows.Add(caption);
                }
                foreach (DataRow row in CurrentDS.Tables["Details"].Select(String.Format("ID = {0}", id)))
                {
                    string[] question = row["QUESTION"].ToString().Split('_');
                    DataColumn column = result.Columns.Add("Q" + result.Columns.Count);
                    result.Rows[0][column] = question[1];
                    result.Rows[1][column] = question[0];
                    result.Rows[2][column] = row["ANSWER"];
                    result.Rows[3][column] = row["CORRECT"];
                }
                ds.Tables.Add(result);
            }
            return ds;
        }

        /// <summary>
        /// Takes the ID from the DataRowView bound to the grid's copy; a ResultTable left with only
        /// its Caption column means no Details rows carry that ID.
        /// </summary>
        private DataSet SelectedResult()
        {
            if (CurrentDS == null || dataGridView.CurrentRow == null)
            {
                MessageBox.Show("Выберите кандидата в открытом протоколе.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }
            DataSet ds = CandidateResult((int)((DataRowView)dataGridView.CurrentRow.DataBoundItem)["ID"]);
            if (ds.Tables["ResultTable"].Columns.Count < 2)
            {
                MessageBox.Show("У кандидата нет результата экзамена.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }
            return ds;
        }

        /// <summary>
        /// Проверки лицензии (те же, что делает сервер при выдаче заданий)
        /// </summary>
        private bool IsRegistered()
        {
            CryptoProtect cp = new CryptoProtect();
            // The checks are joined with ||, so a later one runs only when every earlier one
            // fails.
            return cp.VerifyResult("62A88E4C042F831D4C01") || greca.CheckKeyFile() || Greca.LoadRegedit()["Greca"].Trim() == Greca.KeyRegedit().Trim();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // The anchor id from user settings goes to Greca and is written back from it before
            // saving, so the value Greca ends up with persists across runs. Reg is computed before
            // the server is created.
            UserSettings userSettings = new UserSettings();
            greca = new Greca(userSettings.IdAnchor);
            userSettings.IdAnchor = greca.IdAnchor;
            userSettings.Save();
            ((DataTag)this.Tag).Reg = IsRegistered();

            server = new SerializeServer.Server(this);
            timer.Start();
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            timer.Stop();
            if (server != null) server.Dispose();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (customersChanged) ShowCustomers();
        }

        private void openItem_Click(object sender, EventArgs e)
        {
            // Path.GetFullPath resolves Data\Protocols against the current directory.
            using (FormProtocolManager form = new FormProtocolManager(Path.GetFullPath(Path.Combine("Data", "Protocols"))))
            {
                if (form.ShowDialog(this) == DialogResult.OK) OpenProtocol(form.FileName);
            }
        }

        private void printProtocolItem_Click(object sender, EventArgs e)
        {
            if (CurrentDS == null) return;
            // Works on a copy, so the report never reads the table the server may be changing.
            using (FormReportCustomers form = new FormReportCustomers(CustomersCopy()))
            {
                form.ShowDialog(this);
            }
        }

        private void resultItem_Click(object sender, EventArgs e)
        {
            DataSet ds = SelectedResult();
            if (ds == null) return;
            using (FormResult form = new FormResult())
            {
                // Mono does not fill in the defaults (font, colours) of a DefaultCellStyle set
                // without them, as .NET does: they are taken from a new grid's style.
                DataGridViewCellStyle style = new DataGridView().DefaultCellStyle;
                style.ApplyStyle(form.DataGridResult.DefaultCellStyle);
                form.DataGridResult.DefaultCellStyle = style;
                form.Text = ReportDetails.Decision(ds);
                form.DataGridResult.DataSource = ds.Tables["ResultTable"];
                form.ShowDialog(this);
            }
        }

        private void reportItem_Click(object sender, EventArgs e)
        {
            DataSet ds = SelectedResult();
            if (ds == null) return;
            ShowDialog("Отчёт кандидата", new ReportDetails(ds, true).CrystalReportViewer);
        }

        private void repeatersItem_Click(object sender, EventArgs e)
        {
            try
            {
                // ApplicationException from the check is shown as an information message; other
                // exceptions are not caught here.
                ShowTable("Повторные кандидаты", new CheckRepeaters().CheckCurrentProtocol(CustomersCopy(), settings, DateTime.Now));
            }
            catch (ApplicationException ex)
            {
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void weeksItem_Click(object sender, EventArgs e)
        {
            CheckRepeaters checkRepeaters = new CheckRepeaters();
            // settings.numericUpDownWeek sets how many weeks back from now the archive covers, and
            // the same number appears in the title.
            checkRepeaters.FillDataTable(settings.numericUpDownWeek, DateTime.Now);
            ShowTable(string.Format("Архив за последние недели: {0}", settings.numericUpDownWeek), checkRepeaters.Table);
        }

        private void registrationItem_Click(object sender, EventArgs e)
        {
            TextBox send = new TextBox { Text = greca.Send, ReadOnly = true, Dock = DockStyle.Top };
            TextBox key = new TextBox { Dock = DockStyle.Top };
            Label sendLabel = new Label { Text = "Код для получения ключа:", Dock = DockStyle.Top };
            Label keyLabel = new Label { Text = "Ключ регистрации:", Dock = DockStyle.Top };
            Button ok = new Button { Text = "Зарегистрировать", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            using (Form form = new Form { Text = "Регистрация", ClientSize = new Size(360, 130), FormBorderStyle = FormBorderStyle.FixedDialog,
                                          MaximizeBox = false, MinimizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent, AcceptButton = ok })
            {
                // Docking follows the reverse of the Controls order, the last added control being
                // docked first, so sendLabel ends at the top, then send, keyLabel and key, with ok
                // at the bottom.
                form.Controls.AddRange(new Control[] { ok, key, keyLabel, send, sendLabel });
                if (form.ShowDialog(this) != DialogResult.OK) return;
            }
            // The key is checked before the key file and registry entry are written, and Reg is
            // recomputed afterwards so Tag reflects the new state.
            if (!greca.CheckKey(key.Text.Trim()))
            {
                MessageBox.Show("Неверный ключ регистрации.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            greca.CreateKeyFile(key.Text.Trim());
            Greca.SaveRegedit();
            ((DataTag)this.Tag).Reg = IsRegistered();
            MessageBox.Show("Программа зарегистрирована.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Окна WPF создаются один раз: их обработчики Closing только скрывают их.
        /// </summary>
        private void ShowWindow<T>() where T : System.Windows.Window, new()
        {
            T window = windows[typeof(T)] as T;
            if (window == null)
            {
                window = new T();
                // Lets a WPF window shown modelessly from a Windows Forms message loop receive
                // keyboard input such as typing.
                System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(window);
                windows[typeof(T)] = window;
            }
            window.Show();
            window.Activate();
        }

        private void ShowTable(string title, DataTable table)
        {
            DataGridView grid = new DataGridView { ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, DataSource = table };
            ShowDialog(title, grid);
        }

        private void ShowDialog(string title, Control content)
        {
            content.Dock = DockStyle.Fill;
            // Disposing the dialog also disposes content, since it is then one of its child
            // controls.
            using (Form form = new Form { Text = title, Size = new Size(800, 450), StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false, MinimizeBox = false })
            {
                form.Controls.Add(content);
                form.ShowDialog(this);
            }
        }

        private ToolStripMenuItem MenuItem(string text, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            item.Click += click;
            return item;
        }

        /// <summary>
        /// The grid is added before the menu strip, so the strip is docked to the top first and the
        /// grid fills the rest. The timer's 1000 ms interval bounds how long a server change takes
        /// to reach the grid.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip = new MenuStrip();
            this.dataGridView = new DataGridView();
            this.timer = new Timer();
            this.newOrderItem = new ToolStripMenuItem("Новый порядок экзамена (40 вопросов)");
            this.newOrderItem.CheckOnClick = true;
            this.newOrderItem.CheckedChanged += delegate { ((DataTag)this.Tag).NewOrder = newOrderItem.Checked; };

            ToolStripMenuItem protocolMenu = new ToolStripMenuItem("Протокол");
            protocolMenu.DropDownItems.AddRange(new ToolStripItem[] {
                MenuItem("Открыть...", openItem_Click),
                MenuItem("Печать протокола...", printProtocolItem_Click),
                new ToolStripSeparator(),
                MenuItem("Выход", delegate { Close(); }) });
            ToolStripMenuItem candidateMenu = new ToolStripMenuItem("Кандидат");
            candidateMenu.DropDownItems.AddRange(new ToolStripItem[] {
                MenuItem("Результат...", resultItem_Click),
                MenuItem("Отчёт...", reportItem_Click) });
            ToolStripMenuItem checkMenu = new ToolStripMenuItem("Сверка");
            checkMenu.DropDownItems.AddRange(new ToolStripItem[] {
                MenuItem("Повторные кандидаты в протоколе...", repeatersItem_Click),
                MenuItem("Архив за последние недели...", weeksItem_Click) });
            ToolStripMenuItem examMenu = new ToolStripMenuItem("Экзамен");
            examMenu.DropDownItems.AddRange(new ToolStripItem[] {
                newOrderItem,
                MenuItem("Регистрация...", registrationItem_Click) });
            ToolStripMenuItem helpMenu = new ToolStripMenuItem("Справка");
            helpMenu.DropDownItems.AddRange(new ToolStripItem[] {
                MenuItem("База заданий...", delegate { ShowWindow<WindowTask>(); }),
                MenuItem("Руководство...", delegate { ShowWindow<WindowManual>(); }),
                MenuItem("О программе...", delegate { ShowWindow<WindowAbout>(); }) });
            this.menuStrip.Items.AddRange(new ToolStripItem[] { protocolMenu, candidateMenu, checkMenu, examMenu, helpMenu });

            this.dataGridView.Dock = DockStyle.Fill;
            this.dataGridView.ReadOnly = true;
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.MultiSelect = false;

            this.timer.Interval = 1000;
            this.timer.Tick += new EventHandler(timer_Tick);

            this.ClientSize = new Size(900, 500);
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Text = "Протокол экзамена";
            this.Load += new EventHandler(Form1_Load);
            this.FormClosed += new FormClosedEventHandler(Form1_FormClosed);
        }
    }
}
