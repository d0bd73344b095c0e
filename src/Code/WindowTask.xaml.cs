/*
 * Browses the task database in a WPF window. When it loads, it fills the category and sort combo
 * boxes from the Category and Sorted enum names and the theme title table; the first render then
 * selects both, which leads to FillTasks. FillTasks reads a light list of all tasks once, then
 * filters, sorts and lists a copy of it. Selecting a list entry fetches that task's full row by id
 * and shows its image, theme, question and answers, with the font shrunk by binary search until
 * the text fits. ViewCorrectAnswer switches the text between plain answers, the correct answer
 * underlined, and the comment, tracked in stateDocument, and four comparers at the end supply the
 * list orderings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using System.Data;
using System.Data.Common;

using System.Configuration;
using System.Data.OleDb;

namespace ProtocolServer.Code
{
    public partial class WindowTask : Window
    {
        
        /// <summary>
        /// Font size bounds for CorrectFontSize; maxFontSize is not set here but taken from rtb's
        /// font size when the window loads, so the XAML size is the largest one ever used.
        /// </summary>
        private int minFontSize = 6, maxFontSize;        
        /// <summary>
        /// Which view the rich text box holds: Text, TextUnderline or Comment; GetText reads it to
        /// decide whether to underline the correct answer.
        /// </summary>
        private StateDocument stateDocument;
        /// <summary>
        /// Theme titles keyed by subject number as a string, filled by InitThemes and looked up
        /// with id_subject converted to a string.
        /// </summary>
        private Hashtable headers = new Hashtable();         
        /// <summary>
        /// Connection string of the TaskDB entry in the application config, read when the window is
        /// constructed and used by both queries.
        /// </summary>
        private string connStrTaskDB = ConfigurationManager.ConnectionStrings["TaskDB"].ConnectionString;        
        /// <summary>
        /// All tasks with only the listing columns, read on the first FillTasks and reused on every
        /// later filter or sort change.
        /// </summary>
        private DbDataRecord[] records;        
        /// <summary>
        /// Filtered and sorted copy of records; entry i here is item i in listTask, which both
        /// selection handlers rely on to map a list index to a task id.
        /// </summary>
        private DbDataRecord[] subRecords;        
        
        public WindowTask()
        {
            InitializeComponent();            
        }
        
        /// <summary>
        /// Runs before ContentRendered selects index 0, so the combo items exist by then.
        /// </summary>
        private void WindowTask_Loaded(object sender, RoutedEventArgs e)
        {            
            this.BorderBrush = this.FindResource("ControlColorBrush") as SolidColorBrush;            
            maxFontSize = (int)rtb.FontSize;

            InitThemes();

            string tmpName;
            ComboBoxItem tmpItem;            
            // Each item's Name is the enum member name, which FillTasks compares against; Content
            // is the Russian label, left empty for a name the switch does not list.
            foreach (string name in Enum.GetNames(typeof(Category)))
            {
                tmpName = "";
                tmpItem = new ComboBoxItem();
                
                switch (name)
                {
                    case "AB":
                        tmpName = "Категории AB";
                        break;
                    case "CD":
                        tmpName = "Категории CD";
                        break;
                    case "All":
                        tmpName = "Все категории";
                        break;
                    case "OnlyCD":
                        tmpName = "Только для CD";
                        break;
                }

                tmpItem.Content = tmpName;
                tmpItem.Name = name;
                cbCategory.Items.Add(tmpItem);
            }

            foreach (string name in Enum.GetNames(typeof(Sorted)))
            {
                tmpName = "";
                tmpItem = new ComboBoxItem();

                switch (name)
                {
                    case "TicketQuery":
                        tmpName = "Билет->Вопрос";
                        break;
                    case "QueryTicket":
                        tmpName = "Вопрос->Билет";
                        break;
                    case "ThemeTicketQuery":
                        tmpName = "Тема->Билет->Вопрос";
                        break;
                    case "ThemeQueryTicket":
                        tmpName = "Тема->Вопрос->Билет";
                        break;
                }

                tmpItem.Content = tmpName;
                tmpItem.Name = name;
                cbSorted.Items.Add(tmpItem);
            }
        }

        private void cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both combo boxes must have a selection before the list can be built, so a change
            // while only one is selected does nothing.
            if (cbCategory.SelectedItem == null || cbSorted.SelectedItem == null) return;

            FillTasks();            
        }

        private void WindowTask_ContentRendered(object sender, EventArgs e)
        {
            // cbSorted.SelectedIndex is assigned first and cbCategory's second, so by the time
            // cbCategory changes both combos have a selection and the check in cb_SelectionChanged
            // passes.
            cbCategory.SelectedIndex = cbSorted.SelectedIndex = 0;
        }

        /// <summary>
        /// Keys are the subject numbers 1 to 30 as strings; Hashtable.Add throws on a duplicate
        /// key, so this must not run twice on the same instance.
        /// </summary>
        private void InitThemes()
        {
            headers.Add("1", "Общие положения");
            headers.Add("2", "Общие обязанности водителей");
            headers.Add("3", "Применение специальных сигналов");
            headers.Add("4", "Дорожные знаки");
            headers.Add("5", "Дорожная разметка");
            headers.Add("6", "Сигналы светофора и регулировщика");
            headers.Add("7", "Применение аварийной сигнализации и знака аварийной остановки");
            headers.Add("8", "Начало движения, маневрирование");
            headers.Add("9", "Расположение транспортных средств на проезжей части");
            headers.Add("10", "Скорость движения");
            headers.Add("11", "Обгон, опережение, встречный разъезд");
            headers.Add("12", "Остановка и стоянка");
            headers.Add("13", "Проезд перекрестков");
            headers.Add("14", "Пешеходные переходы и места остановок маршрутных транспортных средств");
            headers.Add("15", "Движение через железнодорожные пути");
            headers.Add("16", "Движение по автомагистралям");
            headers.Add("17", "Движение в жилых зонах");
            headers.Add("18", "Приоритет маршрутных транспортных средств");
            headers.Add("19", "Пользование внешними световыми приборами и звуковыми сигналами");
            headers.Add("20", "Буксировка механических транспортных средств");
            headers.Add("21", "Учебная езда");
            headers.Add("22", "Перевозка людей");
            headers.Add("23", "Перевозка грузов");
            headers.Add("24", "Дополнительные требования к движению велосипедистов и водителей мопедов");
            headers.Add("25", "Дополнительные требования к движению гужевых повозок, а также к прогону животных");
            headers.Add("26", "Нормы времени управления транспортным средством и отдыха");
            headers.Add("27", "Основные положения по допуску транспортных средств к эксплуатации и обязанности должностных лиц по обеспечению безопасности дорожного движения");
            headers.Add("28", "Основы безопасности дорожного движения");
            headers.Add("29", "Оказание первой медицинской помощи");
            headers.Add("30", "Ответственность водителя");
        }

        private void WindowTaskExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// records holds only listing columns, so the full row with text and image is fetched for
        /// each selection; the view is reset to plain text at full font size before it is refitted.
        /// </summary>
        private void listTask_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = (sender as ListBox).SelectedIndex;
            // -1 means no selection, as after the list has been cleared.
            if (index < 0) return;

            // Valid because listTask entries were added in subRecords order.
            int id_Task = (int)subRecords[index]["id_task"];

            DbDataRecord record = GetRecordTask(id_Task);
            
            image.Source = GetImage(record);

            string id_sub = subRecords[index]["id_subject"].ToString();
            // The id_subject string must be one of the keys InitThemes added for the title lookup
            // to find it.
            themeName.Text = string.Format("Тема {0}: \"{1}\"", id_sub, headers[id_sub].ToString());
            stateDocument = StateDocument.Text;
            rtb.FontSize = maxFontSize;
            rtb.Document = GetText(record);
            CorrectFontSize(rtb);            
        }
        
        private void FillTasks()
        {
            // Loaded only once; later calls reuse the cached array.
            if (records == null)
                records = GetAllTask().ToArray();

            // Clone is a shallow array copy, so filtering and sorting never reorder the cached
            // records array, while the record objects themselves are shared.
            subRecords = records.Clone() as DbDataRecord[];

            ComboBoxItem item = (ComboBoxItem)cbCategory.SelectedItem;

            // All matches no branch and keeps every task. The tests differ: AB takes types
            // starting with AB, CD types ending with CD, OnlyCD types equal to CD after trimming,
            // so a type that starts with AB and ends with CD is listed under both AB and CD but
            // not under OnlyCD.
            if (item.Name == Enum.GetName(typeof(Category), Category.AB))
            {                
                subRecords = Array.FindAll(subRecords, rec => rec["task_type"].ToString().Trim().StartsWith("AB"));
            }
            else if (item.Name == Enum.GetName(typeof(Category), Category.CD))
            {
                subRecords = Array.FindAll(subRecords, rec => rec["task_type"].ToString().Trim().EndsWith("CD"));
            }
            else if (item.Name == Enum.GetName(typeof(Category), Category.OnlyCD))
            {
                subRecords = Array.FindAll(subRecords, rec => rec["task_type"].ToString().Trim() == "CD");
            }

            // The list is emptied too, so listTask and subRecords stay in step.
            if (subRecords.Length <= 0)
            {
                listTask.Items.Clear();
                MessageBox.Show("Таких задач не найдено!\nВыберите другую тему или категорию", "Неверный выбор фильтров", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            
            item = (ComboBoxItem)cbSorted.SelectedItem;

            // Array.Sort is not stable, so records a comparer calls equal may come out in either
            // order.
            switch (item.Name)
            {
                case "TicketQuery":                    
                    Array.Sort(subRecords, new ComparerTicketQuery());                    
                    break;
                    
                case "QueryTicket":
                    Array.Sort(subRecords, new ComparerQueryTicket());
                    break;
                    
                case "ThemeTicketQuery":
                    Array.Sort(subRecords, new ComparerThemeTicketQuery());
                    break;

                case "ThemeQueryTicket":
                    Array.Sort(subRecords, new ComparerThemeQueryTicket());
                    break;
            }            

            listTask.Items.Clear();
            
            int i = 0;
            string task;
            foreach(var rec in subRecords)
            {                
                // Example: the fifth entry, card 7, question 12 gives "  5)  7_12"; question 3
                // gives "  5)  7_3 ", whose padding TrimEnd removes below before a CD task gets
                // its "d", giving "  5)  7_3d".
                task = String.Format("{0,3:###}) {1,2:##}_{2,-2:#####}", ++i, rec["card"], rec["numbers_in_card"]);
                
                if (rec["task_type"].ToString() == "CD")
                {
                    task = task.TrimEnd() + "d";                    
                }

                // The subject number follows a tab, in brackets.
                task = String.Format("  {0}\t({1})  ", task, rec["id_subject"]);
                listTask.Items.Add(task);
            }
            // Selecting index 0 raises listTask_SelectionChanged, which shows the first task.
            // ContainerFromIndex returns null while the item's container is not generated, hence
            // the check before focusing it.
            listTask.SelectedIndex = 0;
            listTask.ScrollIntoView(listTask.SelectedItem);
            ListBoxItem lbi = listTask.ItemContainerGenerator.ContainerFromIndex(listTask.SelectedIndex) as ListBoxItem;
            if (lbi != null)
                System.Windows.Input.Keyboard.Focus(lbi);
        }
        
        /// <summary>
        /// OleDb binds ? placeholders by position, so the single unnamed parameter supplies
        /// id_task. Returns the last matching row, or null if there is none; finally closes the
        /// connection even when the query throws, and the exception still reaches the caller.
        /// </summary>
        private DbDataRecord GetRecordTask(int id_task)
        {
            OleDbConnection conn = new OleDbConnection(connStrTaskDB);
            OleDbCommand command = new OleDbCommand();
            command.Connection = conn;
            command.CommandText = @"SELECT * FROM task WHERE id_task = ?";
            command.Parameters.Add(new OleDbParameter());
            command.Parameters[0].Value = id_task;
            
            OleDbDataReader dataReader;
            DbDataRecord record = null;
            try
            {
                conn.Open();
                dataReader = command.ExecuteReader(CommandBehavior.CloseConnection);
                foreach (DbDataRecord rec in dataReader)
                {
                    record = rec;
                }                
            }
            finally
            {
                conn.Close();
            }

            return record;            
        }

        /// <summary>
        /// Left button: from TextUnderline or Comment it goes to Text, from Text to TextUnderline,
        /// so repeated left clicks toggle underlining. Right button shows the comment unless it is
        /// already shown. The row is fetched again for each click.
        /// </summary>
        private void ViewCorrectAnswer(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            int index = listTask.SelectedIndex;
            if (index < 0) return;

            int id_Task = (int)subRecords[index]["id_task"];
            
            DbDataRecord record = GetRecordTask(id_Task);
            
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
             	// Taken before stateDocument changes: leaving the comment needs a reset to full
             	// size and a refit, while toggling underline keeps the same text and so the
             	// current size.
             	bool stateDoc = StateDocument.Comment == stateDocument;      

                if (StateDocument.Text != stateDocument)
                    stateDocument = StateDocument.Text;
                else
                    stateDocument = StateDocument.TextUnderline;                

                if (stateDoc)
                {
                    rtb.FontSize = maxFontSize;                    
                    rtb.Document = GetText(record);
                    CorrectFontSize(rtb);
                }
                else
                    rtb.Document = GetText(record);
            }
            else  if (e.ChangedButton == System.Windows.Input.MouseButton.Right)
            {
                if (stateDocument != StateDocument.Comment)
                {
                    rtb.Document = GetComment(record);
                    stateDocument = StateDocument.Comment;
                    CorrectFontSize(rtb);
                }
            }
        }

        /// <summary>
        /// Returns null when the image column is DBNull. Before decoding, the first ten bytes are
        /// XORed with id_task cut to its low byte (id 300 gives key 44), so the array must hold at
        /// least ten bytes.
        /// </summary>
        private BitmapImage GetImage(DbDataRecord record)
        {
            if (!DBNull.Value.Equals(record["image"]))
            {
                byte[] array = (byte[])record["image"];

                byte key = (byte)int.Parse(record["id_task"].ToString());

                for (int i = 0; i < 10; i++)
                    array[i] = (byte)(array[i] ^ key);

                BitmapImage img = new BitmapImage();

                img.BeginInit();                
                img.StreamSource = new MemoryStream(array);
                img.EndInit();
                return img;
            }
            return null;    
        }

        /// <summary>
        /// Builds a bold centred question, then a decimal list of answer1 to answer5 that stops at
        /// the first empty answer, so a task with three answers stops at answer4. The 1-based i is
        /// compared with the right column to pick the answer underlined in the TextUnderline state.
        /// </summary>
        private System.Windows.Documents.FlowDocument GetText(DbDataRecord record)
        {
            System.Windows.Documents.FlowDocument doc = new System.Windows.Documents.FlowDocument();
            System.Windows.Documents.Paragraph header =new System.Windows.Documents.Paragraph();
            header.TextAlignment = TextAlignment.Center;                        
            
            System.Windows.Documents.Run r = new System.Windows.Documents.Run(record["text"].ToString());            
            System.Windows.Documents.Bold bold = new System.Windows.Documents.Bold(r);
            
            header.Inlines.Add(bold);
            doc.Blocks.Add(header);


            System.Windows.Documents.List list = new System.Windows.Documents.List();
            list.MarkerStyle = TextMarkerStyle.Decimal;
            
            string fieldNameAnswer;
            string answer;
            System.Windows.Documents.Paragraph p;
            for (int i = 0; i < 5; )
            {
                fieldNameAnswer = string.Format("answer{0}", ++i);
                answer = record[fieldNameAnswer].ToString().Trim();
                if (answer == string.Empty) break;

                r = new System.Windows.Documents.Run(answer);
                p = new System.Windows.Documents.Paragraph(r);

                if (i == int.Parse(record["right"].ToString()) && stateDocument == StateDocument.TextUnderline)
                {
                    r.TextDecorations = System.Windows.TextDecorations.Underline;
                }
                list.ListItems.Add(new System.Windows.Documents.ListItem(p));

            };

            doc.Blocks.Add(list);
            return doc;
        }

        /// <summary>
        /// Red underlined heading with the COMMENT field, a blank line, then the RIGHT field in
        /// green. Resets rtb.FontSize to the maximum as a side effect, so the caller's
        /// CorrectFontSize starts from the largest size.
        /// </summary>
        private System.Windows.Documents.FlowDocument GetComment(DbDataRecord record)
        {
            System.Windows.Documents.FlowDocument doc = new System.Windows.Documents.FlowDocument();
            rtb.FontSize = maxFontSize;            

            System.Windows.Documents.Paragraph comment = new System.Windows.Documents.Paragraph();
            comment.TextAlignment = TextAlignment.Left;            

            System.Windows.Documents.Run r = new System.Windows.Documents.Run("Справка:");
            r.TextDecorations = System.Windows.TextDecorations.Underline;
            System.Windows.Documents.Bold bold = new System.Windows.Documents.Bold(r);
            bold.Foreground = System.Windows.Media.Brushes.Red;
            comment.Inlines.Add(bold);
            comment.Inlines.Add("  " + record["COMMENT"].ToString());
            comment.Inlines.Add(new System.Windows.Documents.LineBreak());
            comment.Inlines.Add(new System.Windows.Documents.LineBreak());

            r = new System.Windows.Documents.Run("Правильный ответ: " + record["RIGHT"].ToString());
            bold = new System.Windows.Documents.Bold(r);
            bold.Foreground = System.Windows.Media.Brushes.Green;
            comment.Inlines.Add(bold);
            
            doc.Blocks.Add(comment);

            return doc;
        }

        /// <summary>
        /// Binary search for the largest size whose content height fits the viewport: left holds a
        /// size that fits (or minFontSize), right one that overflows. Example with 6 and 20: 13
        /// overflows, right 13; 9 fits, left 9; 11 fits, left 11; 12 overflows, right 12; the gap
        /// is 1, so 11 is used. If even 6 overflows, 6 is used; if the text fits at the current
        /// size, nothing changes.
        /// </summary>
        private void CorrectFontSize(RichTextBox rtb)
        {
            Refresh(rtb);
            if (rtb.ExtentHeight <= rtb.ViewportHeight) return;

            int tmpFont = 0;
            
            int left = minFontSize;
            int right = maxFontSize;
            
            do
            {
                tmpFont = (left + right) / 2;
                rtb.FontSize = tmpFont;                
                Refresh(rtb);
                if (rtb.ExtentHeight > rtb.ViewportHeight) 
                    right = tmpFont;
                else
                    left = tmpFont;
            } while (Math.Abs(left - right) > 1);
            
            rtb.FontSize = left;
        }
        
        /// <summary>
        /// Invoking a callback that does nothing at ApplicationIdle priority returns only after the
        /// dispatcher has handled higher-priority work such as layout, so ExtentHeight reflects the
        /// new font size; opacity 0 keeps the trial sizes from being seen.
        /// </summary>
        private void Refresh(FrameworkElement elem)
        {
            elem.Opacity = 0;
			this.Dispatcher.Invoke(new System.Windows.Threading.DispatcherOperationCallback(e => elem), System.Windows.Threading.DispatcherPriority.ApplicationIdle, new object[] { Visibility.Visible });
            elem.Opacity = 1;
        }

        /// <summary>
        /// Reads only the columns needed to list, filter and sort; text, answers and image come per
        /// task from GetRecordTask. On a failure the error is shown and the rows read so far,
        /// possibly none, are returned.
        /// </summary>
        private List<DbDataRecord> GetAllTask()
        {
            OleDbConnection conn = new OleDbConnection(connStrTaskDB);
            OleDbCommand command = new OleDbCommand();
            command.Connection = conn;
            command.CommandText = @"SELECT task_type, card, numbers_in_card, id_subject, num, id_task FROM task";
            List<DbDataRecord> records = new List<DbDataRecord>();
            try
            {
                conn.Open();
                OleDbDataReader dataReader = command.ExecuteReader(); 
                foreach(DbDataRecord rec in dataReader)
                {
                    records.Add(rec);                    
                }
				
				dataReader.Close();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                conn.Close();
            }
                        
            return records;
        }

        /// <summary>
        /// Cancelling the close and hiding keeps this instance, with its loaded task list, ready to
        /// be shown again.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Hide();
            e.Cancel = true;
        }
    }
	
	class ComparerTicketQuery : IComparer<DbDataRecord>
	{
		/// <summary>
		/// Orders by card, then numbers_in_card, then AB before CD; types are compared as exact
		/// strings, and any other pair with equal card and number compares equal. Example: card 3
		/// question 5 AB comes before card 3 question 5 CD, and both come after card 2 question 20.
		/// </summary>
		public int Compare(DbDataRecord x, DbDataRecord y)
		{
			string typeA = x["task_type"].ToString();
			int cardA = Convert.ToInt32(x["card"]);
			int numberInCardA = Convert.ToInt32(x["numbers_in_card"]);
			
			string typeB = y["task_type"].ToString();
			int cardB = Convert.ToInt32(y["card"]);
			int numberInCardB = Convert.ToInt32(y["numbers_in_card"]);
			
			if (cardA < cardB)
				return -1;
			else if (cardA > cardB)
				return 1;
			else
			{
				if (numberInCardA < numberInCardB)
					return -1;
				else if (numberInCardA > numberInCardB)
					return 1;
				else
				{
					//тип задачи AB меньше типа задачи CD
					if (typeA == "AB" && typeB == "CD") return -1;
					else if (typeA == "CD" && typeB == "AB") return 1;
					else return 0;
				}
			}
		}
	}
	
	class ComparerQueryTicket : IComparer<DbDataRecord>
	{
		/// <summary>
		/// Same keys as ComparerTicketQuery in the other priority: numbers_in_card first, then
		/// card, so question 1 of every card comes before any question 2.
		/// </summary>
		public int Compare(DbDataRecord x, DbDataRecord y)
		{
			string typeA = x["task_type"].ToString();
			int cardA = Convert.ToInt32(x["card"]);
			int numberInCardA = Convert.ToInt32(x["numbers_in_card"]);
			
			string typeB = y["task_type"].ToString();
			int cardB = Convert.ToInt32(y["card"]);
			int numberInCardB = Convert.ToInt32(y["numbers_in_card"]);
			
			if (numberInCardA < numberInCardB)
				return -1;
			else if (numberInCardA > numberInCardB)
				return 1;
			else
			{
				if (cardA < cardB)
					return -1;
				else if (cardA > cardB)
					return 1;
				else
				{
					//тип задачи AB меньше типа задачи CD
					if (typeA == "AB" && typeB == "CD") return -1;
					else if (typeA == "CD" && typeB == "AB") return 1;
					else return 0;
				}
			}
		}
	}
	
	/// <summary>
	/// Orders by subject, then by num, then AB before CD.
	/// </summary>
	class ComparerThemeTicketQuery : IComparer<DbDataRecord>
	{
		/// <summary>
		/// Uses the num column, which none of the other three comparers reads.
		/// </summary>
		public int Compare(DbDataRecord x, DbDataRecord y)
		{
			string typeA = x["task_type"].ToString();
			string typeB = y["task_type"].ToString();
			
			int subjectA = Convert.ToInt32(x["id_subject"]);			
			int subjectB = Convert.ToInt32(y["id_subject"]);
			int numA = Convert.ToInt32(x["num"]);
			int numB = Convert.ToInt32(y["num"]);
			
			if (subjectA < subjectB)
				return -1;
			else if (subjectA > subjectB)
				return 1;
			else
			{
				if (numA < numB)	
					return -1;
				else if (numA > numB)
					return 1;
				else
				{
				//тип задачи AB меньше типа задачи CD
				if (typeA == "AB" && typeB == "CD") return -1;
				else if (typeA == "CD" && typeB == "AB") return 1;
				else return 0;
			}
			}
		}
	}
	
	class ComparerThemeQueryTicket : IComparer<DbDataRecord>
	{
		/// <summary>
		/// Orders by id_subject, then numbers_in_card, then card, then AB before CD, so within a
		/// theme question 1 of every card comes before any question 2.
		/// </summary>
		public int Compare(DbDataRecord x, DbDataRecord y)
		{
			string typeA = x["task_type"].ToString();
			int cardA = Convert.ToInt32(x["card"]);
			int numberInCardA = Convert.ToInt32(x["numbers_in_card"]);
			
			string typeB = y["task_type"].ToString();
			int cardB = Convert.ToInt32(y["card"]);
			int numberInCardB = Convert.ToInt32(y["numbers_in_card"]);
			
			int subjectA = Convert.ToInt32(x["id_subject"]);			
			int subjectB = Convert.ToInt32(y["id_subject"]);
			
			if (subjectA < subjectB)
				return -1;
			else if (subjectA > subjectB)
				return 1;
			else
			{
				if (numberInCardA < numberInCardB)
					return -1;
				else if (numberInCardA > numberInCardB)
					return 1;
				else
				{
					if (cardA < cardB)
						return -1;
					else if (cardA > cardB)
						return 1;
					else
					{
						//тип задачи AB меньше типа задачи CD
						if (typeA == "AB" && typeB == "CD") return -1;
						else if (typeA == "CD" && typeB == "AB") return 1;
						else return 0;
					}
				}
			}
		}
	}
}
