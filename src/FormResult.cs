/*
 * Shows a read-only, headerless grid of result data in a dialog whose size is restored from and
 * saved to application settings. After the caller binds data through DataGridResult, the
 * binding-complete handler colours the first column, tints each other column by a group number
 * read from its first row and marks mismatching values in the third row red. Escape or Enter in
 * the grid closes the form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using System.Data.SqlClient;


namespace ProtocolServer
{
    public class FormResult : Form
    {
        DataGridView dataGridResult;
        public DataGridView DataGridResult
        {
            get { return this.dataGridResult; }
        }

        private System.ComponentModel.IContainer components = null;
        private DataGridView dataGridView;

        Properties.Settings settings = new Properties.Settings();

        public FormResult()
        {
            InitializeComponent();

            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new FormClosingEventHandler(FormResult_FormClosing);

            // The fixed size is immediately replaced by the saved size; the saved values are
            // written back in FormResult_FormClosing, so each dialog opens at the size the last
            // one closed with.
            this.Width = 850;
            this.Height = 132;
            this.Width = this.settings.formResultWidth;
            this.Height = this.settings.formResultHeight;

            dataGridView.Dock = DockStyle.Fill;
            dataGridView.ReadOnly = true;
            dataGridView.ScrollBars = ScrollBars.Horizontal;
            dataGridView.RowHeadersVisible = false;
            dataGridView.ColumnHeadersVisible = false;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridView.MultiSelect = false;
            dataGridView.KeyDown += new KeyEventHandler(FormResultClose_KeyDown);
            dataGridView.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(dataGridView_DataBindingComplete);
            dataGridView.DefaultCellStyle = new DataGridViewCellStyle {
                Alignment = DataGridViewContentAlignment.MiddleCenter
            };

            this.dataGridResult = dataGridView;
        }

        private void dataGridView_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // With no current cell the handler leaves the grid unstyled and skips the per-column
            // colouring below.
            if (dataGridView.CurrentCell == null)
            {
                return;
            }

            int i = dataGridView.CurrentCell.RowIndex;
            int j = dataGridView.CurrentCell.ColumnIndex;
            DataGridViewCell cell = dataGridView[j, i];
            DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
            cellStyle.SelectionForeColor = cellStyle.ForeColor = Color.White;
            cellStyle.SelectionBackColor = cellStyle.BackColor = Color.MidnightBlue;
            cell.Style = cellStyle;
            cellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);
            cellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            // The first column gets the bold, left-aligned white-on-blue style and a fixed width
            // of 90 pixels, so it stands apart from the data columns that fill the rest.
            dataGridView.Columns[0].DefaultCellStyle = cellStyle;
            dataGridView.Columns[0].Width = 90;
            dataGridView.Invalidate();

            DataGridViewCellStyle cellStyleFails = new DataGridViewCellStyle
            {
                BackColor = Color.Red,
                ForeColor = Color.White,
                Font = new Font(dataGridView.Font, FontStyle.Bold)
            };

            Color[] colors = { Color.LightGreen, Color.Plum, Color.SkyBlue, Color.Khaki };
            int detailNumber = 5;
            //цвета групп столбцов
            for (int n = 1; n < dataGridView.Columns.Count; n++)
            {
                // The first-row value picks a colour group of five: values 1 to 5 give index 0
                // (LightGreen), 6 to 10 give 1 (Plum), e.g. 7 gives (7 - 1) / 5 = 1; only values 1
                // to 20 fall within the four colours.
                int number = (Convert.ToInt32(dataGridView[n, 0].Value) - 1) / detailNumber;

                dataGridView.Columns[n].DefaultCellStyle.BackColor = colors[number];

                //закрашивание некорректных данных
                if (dataGridView[n, 2].Value.ToString() != dataGridView[n, 3].Value.ToString())
                {
                    // Rows 2 and 3 are compared as text column by column, so the grid needs at
                    // least four rows; a row-2 cell that differs from the one below it gets the
                    // red bold style.
                    dataGridView[n, 2].Style = cellStyleFails;
                }
            }
        }

        private void FormResultClose_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape || e.KeyCode == Keys.Return)
            {
                Close();
            }
        }

        /// <summary>
        /// Persists the current size on every close so the constructor can restore it next time.
        /// </summary>
        private void FormResult_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.settings.formResultWidth = this.Width;
            this.settings.formResultHeight = this.Height;
            this.settings.Save();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dataGridView = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView
            // 
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Location = new System.Drawing.Point(0, 0);
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.RowTemplate.Height = 24;
            this.dataGridView.Size = new System.Drawing.Size(240, 150);
            this.dataGridView.TabIndex = 0;
            // 
            // FormResult
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 267);
            this.Controls.Add(this.dataGridView);
            this.Name = "FormResult";
            this.Text = "FormResult";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
