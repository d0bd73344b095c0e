/*
 * Loads exam questions from an OLE DB database and renders them as WPF flow documents and bitmaps.
 * InitAll runs first: FillTasks turns each "card_order" string into one row, and InitAll keeps the
 * rows in listTasks with their ids in idTasks, index for index. GetText, GetComment and GetImage
 * all read through GetTask. GetTask falls back to GetRecordTask when a slot is null. Each image
 * has its first ten bytes XORed with the low byte of its task id the first time the row is loaded.
 */
using System;
using System.IO;
using System.Configuration;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.OleDb;
using System.Data;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using WpfControlLibrary;

namespace ProtocolServer.Code {
    class Task {
        /// <summary>
        /// Read when an instance is created, so a missing "TaskDB" connection string makes
        /// construction fail rather than a later query.
        /// </summary>
        private string connStrTaskDB = ConfigurationManager.ConnectionStrings["TaskDB"].ConnectionString;
        /// <summary>
        /// One entry per requested task, in the order of the input list; keys are upper-cased
        /// column names such as "TEXT", "RIGHT" or "ANSWER1".
        /// </summary>
        private List<Hashtable> listTasks;
        /// <summary>
        /// Holds each task's ID_TASK at the same index as listTasks, so GetTask can reload a slot
        /// by id.
        /// </summary>
        private List<int> idTasks;

        /// <summary>
        /// Must be called before any other public method; a null result from FillTasks means at
        /// least one task could not be resolved, and the whole exam is rejected.
        /// </summary>
        public void InitAll(List<string> listNumeric, Categor categor) {
            this.listTasks = FillTasks(listNumeric, categor);
            if (this.listTasks == null) {
                throw new ApplicationException("Задания экзамена не найдены в базе заданий");
            }
            this.idTasks = new List<int>();

            for (int i = 0; i < this.listTasks.Count; i++) {
                Hashtable task = this.listTasks[i];
                int id_task = (int)task["ID_TASK"];

                // The XOR runs once per load and changes the array in place; running it a second
                // time on the same array would undo it.
                if (!task["IMAGE"].Equals(DBNull.Value)) {
                    byte[] b = (byte[])task["IMAGE"];
                    // The cast keeps only the low eight bits: id 300 gives key 44, so b[0] = 0x50
                    // becomes 0x7C.
                    byte k = (byte)id_task;
                    for (int j = 0; j < 10; j++) {
                        b[j] = (byte)(b[j] ^ k);
                    }
                }

                this.idTasks.Add(id_task);
            }
        }

        /// <summary>
        /// Runs one parameterised query per entry and returns null if any entry yields no usable
        /// row or any step throws.
        /// </summary>
        private List<Hashtable> FillTasks(List<string> listNumeric, Categor categor) {
            OleDbConnection conn = new OleDbConnection(connStrTaskDB);
            OleDbCommand cmd = new OleDbCommand();
            cmd.Connection = conn;
            cmd.CommandText = "SELECT * FROM task WHERE card = ? AND numbers_in_card = ?";
            cmd.Parameters.Add(new OleDbParameter());
            cmd.Parameters.Add(new OleDbParameter());

            int card = 0;
            int order = 0;
            List<Hashtable> tasks = new List<Hashtable>();

            try {
                for (int i = 0; i < listNumeric.Count; i++) {
                    // Each entry is expected as "card_order", e.g. "3_7" gives card 3, position 7;
                    // a missing part or non-number throws and the whole result becomes null.
                    string[] arInfo = listNumeric[i].Split('_');
                    card = int.Parse(arInfo[0]);
                    order = int.Parse(arInfo[1]);

                    cmd.Parameters[0].Value = card;
                    cmd.Parameters[1].Value = order;

                    // The connection is opened on every pass, and the reader uses CloseConnection
                    // so its close also closes the connection.
                    conn.Open();
                    OleDbDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    List<DbDataRecord> recordTasks = new List<DbDataRecord>();
                    foreach (DbDataRecord record in dr) {
                        recordTasks.Add(record);
                    }

                    int count = recordTasks.Count;
                    // Zero rows or more than two rows is treated as unresolved and aborts the
                    // whole list, not just this entry.
                    if (count <= 0 || count > 2) {
                        return null;
                    }
                    // With two rows, the one whose task_type (upper-cased, trimmed) equals the
                    // enum member name of categor is chosen. If none matches, Find returns null,
                    // the next line throws, and the catch returns null.
                    DbDataRecord taskRecord = (count == 1) ? recordTasks[0] :
                        recordTasks.Find(lst => lst["task_type"].ToString().ToUpper().Trim() == Enum.GetName(typeof(Categor), categor).Trim());

                    count = taskRecord.FieldCount;
                    Hashtable task = new Hashtable();
                    for (int j = 0; j < count; j++) {
                        task.Add(taskRecord.GetName(j).ToUpper(), taskRecord.GetValue(j));
                    }

                    tasks.Add(task);
                }
            } catch {
                tasks = null;
            } finally {
                conn.Close();
            }

            return tasks;
        }

        /// <summary>
        /// Returns the cached row for a slot, or reloads it by id when the slot is null and caches
        /// the result.
        /// </summary>
        public Hashtable GetTask(int index) {
            if (this.listTasks[index] == null) {
                // If no row exists for the id, record is null and the FieldCount access throws.
                DbDataRecord record = GetRecordTask(this.idTasks[index]);

                int count = record.FieldCount;
                Hashtable task = new Hashtable();
                for (int i = 0; i < count; i++) {
                    task.Add(record.GetName(i).ToUpper(), record.GetValue(i));
                }
                this.listTasks[index] = task;

                if (!record["IMAGE"].Equals(DBNull.Value)) {
                    byte[] b = (byte[])record["IMAGE"];
                    int id_task = (int)record["ID_TASK"];
                    byte k = (byte)id_task;
                    for (int j = 0; j < 10; j++) {
                        b[j] = (byte)(b[j] ^ k);
                    }
                }
            }
            return this.listTasks[index];
        }

        /// <summary>
        /// Returns the last row read for the id, or null when there are no rows or the query
        /// throws.
        /// </summary>
        private DbDataRecord GetRecordTask(int id_task) {
            OleDbConnection conn = new OleDbConnection(connStrTaskDB);
            OleDbCommand cmd = new OleDbCommand();
            cmd.Connection = conn;
            cmd.CommandText = "SELECT * FROM task WHERE id_task = ?";
            cmd.Parameters.Add(new OleDbParameter());

            cmd.Parameters[0].Value = id_task;

            DbDataRecord record = null;
            try {
                conn.Open();
                OleDbDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                foreach (DbDataRecord r in dr) {
                    record = r;
                }
            } catch {
                record = null;
            } finally {
                conn.Close();
            }

            return record;
        }

        /// <summary>
        /// Builds a bold centred question followed by a decimal-numbered list of its answers.
        /// </summary>
        public FlowDocument GetText(int index) {
            Hashtable task = GetTask(index);
            FlowDocument doc = new FlowDocument();
            Paragraph p = new Paragraph();
            p.TextAlignment = TextAlignment.Center;
            Run r = new Run(task["TEXT"].ToString());
            Bold b = new Bold(r);
            p.Inlines.Add(b);
            doc.Blocks.Add(p);
            List l = new List();
            l.MarkerStyle = TextMarkerStyle.Decimal;
            int i = 0;
            // Reads ANSWER1 to ANSWER5, because ++i is applied before formatting. It stops at the
            // first blank one, so answers after a gap are never shown.
            while (i < 5) {
                string column_name = string.Format("ANSWER{0}", (++i));
                string answer = task[column_name].ToString().Trim();
                if (answer == string.Empty) {
                    break;
                }
                l.ListItems.Add(new ListItem(new Paragraph(new Run(answer))));
            }
            doc.Blocks.Add(l);
            return doc;
        }

        /// <summary>
        /// Same layout as the other overload, but colours every answer green if it is the right one
        /// and red otherwise, and underlines the answer given.
        /// </summary>
        public FlowDocument GetText(int index, int answer) {
            Hashtable task = GetTask(index);
            FlowDocument doc = new FlowDocument();
            Paragraph p = new Paragraph();
            p.TextAlignment = TextAlignment.Center;
            Run r = new Run(task["TEXT"].ToString());
            Bold b = new Bold(r);
            p.Inlines.Add(b);
            doc.Blocks.Add(p);
            List l = new List();
            l.MarkerStyle = TextMarkerStyle.Decimal;
            int i = 0;
            while (i < 5) {
                string column_name = string.Format("ANSWER{0}", (++i));
                string ans = task[column_name].ToString().Trim();
                if (ans == string.Empty) {
                    break;
                }
                r = new Run(ans);
                // RIGHT holds the 1-based number of the correct answer. With RIGHT = 3 and answer
                // = 2, item 3 is green, and item 2 is red and underlined.
                if (i == int.Parse(task["RIGHT"].ToString())) {
                    r.Foreground = System.Windows.Media.Brushes.Green;
                } else {
                    r.Foreground = System.Windows.Media.Brushes.Red;
                }
                // An answer of 0 means nothing was chosen, so no item gets underlined.
                if (answer != 0 && i == answer) {
                    r.TextDecorations = TextDecorations.Underline;
                }
                l.ListItems.Add(new ListItem(new Paragraph(r)));
            }
            doc.Blocks.Add(l);
            return doc;
        }

        /// <summary>
        /// Shows an underlined red "Справка:" label with the COMMENT text, two line breaks, then
        /// the right answer's number in bold green.
        /// </summary>
        public FlowDocument GetComment(int index) {
            Hashtable task = GetTask(index);
            FlowDocument doc = new FlowDocument();
            Paragraph p = new Paragraph();
            p.TextAlignment = TextAlignment.Left;
            Run r = new Run("Справка:");
            r.TextDecorations = TextDecorations.Underline;
            Bold b = new Bold(r);
            b.Foreground = System.Windows.Media.Brushes.Red;
            p.Inlines.Add(b);
            p.Inlines.Add("  " + task["COMMENT"].ToString());
            p.Inlines.Add(new LineBreak());
            p.Inlines.Add(new LineBreak());
            r = new Run("Правильный ответ: " + task["RIGHT"].ToString());
            b = new Bold(r);
            b.Foreground = System.Windows.Media.Brushes.Green;
            p.Inlines.Add(b);
            doc.Blocks.Add(p);
            return doc;
        }

        /// <summary>
        /// Returns null for a task without an image. Otherwise the bytes are decoded as they are
        /// stored in the cached row, so the XOR applied at load is already in effect.
        /// </summary>
        public BitmapImage GetImage(int index) {
            Hashtable task = GetTask(index);
            if (task["IMAGE"].Equals(DBNull.Value)) {
                return null;
            }
            byte[] b = (byte[])task["IMAGE"];
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = new MemoryStream(b);
            image.EndInit();
            return image;
        }
    }
}
