/*
 * Builds a file-open dialog listing files of one directory that match a search pattern picked in a
 * combo box. FormProtocolManager binds the pattern list to the combo, hands the combo to
 * FilesListTree, and on Load assigns the directory. Each assignment of Directory rereads the
 * folder with the combo's current pattern and refills the list. A column-header click sorts rows
 * by name, date or size, and a right click cycles the view mode. Activating an item or pressing
 * the button stores the full path in FileName and closes with OK.
 */
namespace ProtocolServer
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.IO;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Globalization;
    using ProtocolServer.Code;
    using System.Linq;
    /// <summary>
    /// Расширение протоколов
    /// </summary>
    public class FileExtension
    {
        /// <summary>
        /// Text is what the combo box shows; Value is the search pattern handed to GetFiles,
        /// through DisplayMember and ValueMember.
        /// </summary>
        public FileExtension(string Text, string Value)
        {
            this.Text = Text;
            this.Value = Value;
        }
        public string Text { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// Список расширений
    /// </summary>
    public class FileExtensions : List<FileExtension>
    {
        public FileExtensions() : base() { }
    }

    /// <summary>
    /// Компаратор файлов
    /// </summary>
    class ComparerFiles : IComparer<FileInfo>
    {
        public int Compare(FileInfo x, FileInfo y)
        {
            // Orders by file name alone, using the current culture's string comparison.
            return x.Name.CompareTo(y.Name);
        }
    }

    /// <summary>
    /// Список файлов на экране
    /// </summary>
    class FilesListTree : ListView
    {
        bool mReadOnly = false;

        /// <summary>
        /// Sign applied to every comparison; flipped after each header click and shared by all
        /// columns, so clicking Date right after Name sorts dates descending.
        /// </summary>
        private int inverse = 1;

        public bool ReadOnly
        {
            get { return mReadOnly; }
            set { mReadOnly = value; }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // While ReadOnly is set, any selection is undone as soon as it happens, so Open in the
            // form finds no selected item.
            if (mReadOnly)
            {
                this.SelectedItems.Clear();
            }

            base.OnSelectedIndexChanged(e);
        }

        public FilesListTree(ComboBox cbFileExtensions)
        {
            this.cbFileExtensions = cbFileExtensions;
            Init();
        }

        public FilesListTree(string extension)
        {
            this.extension = extension;
            Init();
        }

        /// <summary>
        /// Текущие настройки
        /// </summary>
        private void Init()
        {
             // Shared by both constructors. List view shows only the name column; date and size
             // appear in Details view.
             this.View = View.List;

             this.ColumnClick += new ColumnClickEventHandler(FilesListTree_ColumnClick);

             this.Columns.Add("Имя", 160, HorizontalAlignment.Left);
             this.Columns.Add("Дата изменения", 140, HorizontalAlignment.Left);
             this.Columns.Add("Размер", 80, HorizontalAlignment.Right);

             this.SmallImageList = new ImageList();
             this.LargeImageList = new ImageList();
             this.LargeImageList.ImageSize = new Size(32, 32);
        }

        /// <summary>
        /// Сортировка данных в таблице (список файлов)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FilesListTree_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Sorts a copy of the items and re-adds them, so the ListView's own Sorting is not
            // used. Each column is compared by meaning: name as text, date parsed back from its
            // text, size as a number.
            ListViewItem[] itemArray = new ListViewItem[this.Items.Count];
            this.Items.CopyTo(itemArray, 0);

            // возможно компаратор запутан, но работает
            Array.Sort(itemArray, (x, y) =>
            {
                string xF = x.SubItems[e.Column].Text;
                string yF = y.SubItems[e.Column].Text;

                int result = 0;
                switch (e.Column)
                {
                   case 0:
                       result = String.Compare(xF, yF);
                       break;
                   case 1:
                       // Parsing uses the current culture, the same one that formatted
                       // LastWriteTime in Directory.
                       result = DateTime.Compare(DateTime.Parse(xF), DateTime.Parse(yF));
                       break;
                   case 2:
                       for (int i = 0; i < xF.Length; i++)
                       {
                           // Walking backwards with i-- after Remove keeps the index on the
                           // shifted next char, so "1 234" (N0 with a space group separator)
                           // becomes "1234" before the parse.
                           if (Char.IsWhiteSpace(xF, i))
                               xF = xF.Remove(i--, 1);
                       }

                        for (int i = 0; i < yF.Length; i++)
                        {
                            if (Char.IsWhiteSpace(yF, i))
                                yF = yF.Remove(i--, 1);
                        }
                       // Other group separators, such as a comma, are allowed by the parse, which
                       // uses the culture that wrote the size with N0.
                       long xValue = Int64.Parse(xF, NumberStyles.AllowThousands);
                       long yValue = Int64.Parse(yF, NumberStyles.AllowThousands);
                       if (xValue < yValue) result = -1;
                       else if (xValue > yValue) result = 1; 
                       break;
              }
              // Example: with inverse at -1, a negative result for names "a" and "b" becomes
              // positive, so "b" sorts first.
              return result * inverse;
           });

            // вывод результата
            this.BeginUpdate();
            this.Items.Clear();
            foreach (var item in itemArray)
                this.Items.Add(item);
            this.EndUpdate();

            inverse *= -1;
        }

        ComboBox cbFileExtensions;
        string extension;

        string currentDirectory;
        
        /// <summary>
        /// Определенная директорией
        /// </summary>
        public string Directory
        {
            get { return currentDirectory; }
            set
            {
                currentDirectory = value;

                // A null or empty directory only stores the value and leaves the list as it was.
                if (string.IsNullOrEmpty(currentDirectory)) return;

                // определено расширение
                string extension = cbFileExtensions != null ? cbFileExtensions.SelectedValue.ToString() : 
                                                              this.extension;

                // The pattern comes from the combo's selected Value when a combo was given,
                // otherwise from the constructor; a directory that does not exist makes GetFiles
                // throw.
                DirectoryInfo d = new DirectoryInfo(this.currentDirectory);
                FileInfo[] infos = d.GetFiles(extension);

                // отсортировать по имени файла, а не по расширению
                System.Array.Sort(infos, (x, y) => { return String.Compare(x.Name, y.Name); });

                Icon icon;
                // One icon for the whole list, picked by the pattern compared case-insensitively:
                // *.zpr, *.otv, or a third icon for any other pattern such as *.*.
                if (extension.ToLower() == "*.zpr")
                {
                    icon = new Icon(GetType(), "FileManager.HOMER_NE.ICO");
                }
                else if (extension.ToLower() == "*.otv")
                {
                    icon = new Icon(GetType(), "FileManager.WO_MYCOM.ICO");
                }
                else
                {
                    icon = new Icon(GetType(), "FileManager.3.ICO");
                }          

                // Clearing both lists first keeps the new icon at index 0, which every item uses.
                this.SmallImageList.Images.Clear();
                this.LargeImageList.Images.Clear();

                this.SmallImageList.Images.Add(icon);
                this.LargeImageList.Images.Add(icon);
                icon.Dispose();    // the lists keep copies of it

                this.Items.Clear();
                ListViewItem item;
                foreach (FileInfo info in infos)
                {
                    string ext;
                    item = new ListViewItem(info.Name);
                    ext = Path.GetExtension(info.Name);
                    // True when the extension has no lower-case letters, so "A.ZPR" and a name
                    // with no extension turn red while "a.zpr" does not.
                    if (ext.Contains(ext.ToUpper()))
                    {
                        item.ForeColor = System.Drawing.Color.Red;
                    }
                    item.ImageIndex = 0;
                    // Date and size are stored as display text; the column sort parses them back
                    // from that text.
                    item.SubItems.Add(info.LastWriteTime.ToString());
                    item.SubItems.Add(info.Length.ToString("N0"));
                    this.Items.Add(item);
                }
            }
         }

        /// <summary>
        /// Переключение режимов отображения списка
        /// </summary>
        /// <param name="e"></param>

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                View = (View)(((int)View + 1) % 5);

            base.OnMouseDown(e); 
        }
    }

    /// <summary>
    /// Открытие протокола: список файлов каталога протоколов по выбранному расширению
    /// </summary>
    class FormProtocolManager : Form
    {
        ComboBox cbFileExtensions = new ComboBox();
        FilesListTree filesListTree;

        /// <summary>
        /// Полный путь выбранного файла
        /// </summary>
        public string FileName { get; private set; }

        public FormProtocolManager(string directory)
        {
            Text = "Открыть протокол";
            Size = new Size(640, 420);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;

            FileExtensions fileExtensions = new FileExtensions();
            fileExtensions.Add(new FileExtension("Протоколы (*.zpr)", "*.zpr"));
            fileExtensions.Add(new FileExtension("Ответы (*.otv)", "*.otv"));
            fileExtensions.Add(new FileExtension("Все файлы (*.*)", "*.*"));
            cbFileExtensions.DropDownStyle = ComboBoxStyle.DropDownList;
            cbFileExtensions.Dock = DockStyle.Top;
            cbFileExtensions.DisplayMember = "Text";
            cbFileExtensions.ValueMember = "Value";
            // Binding selects the first entry, *.zpr, so the first listing shows protocol files.
            cbFileExtensions.DataSource = fileExtensions;

            filesListTree = new FilesListTree(cbFileExtensions);
            filesListTree.Dock = DockStyle.Fill;
            filesListTree.MultiSelect = false;
            // Double-click or Enter on an item and the button both run Open.
            filesListTree.ItemActivate += new EventHandler(Open);

            Button open = new Button();
            open.Text = "Открыть";
            open.Dock = DockStyle.Bottom;
            open.Click += new EventHandler(Open);

            // The Fill control is added first, so docking gives it whatever space the top combo
            // and bottom button leave.
            Controls.Add(filesListTree);
            Controls.Add(cbFileExtensions);
            Controls.Add(open);

            // Subscribing inside Load, after the first listing, keeps selection changes raised
            // during binding from listing the folder early; afterwards each new pattern relists
            // the same directory.
            Load += delegate
            {
                filesListTree.Directory = directory;
                cbFileExtensions.SelectedIndexChanged += delegate { filesListTree.Directory = directory; };
            };
        }

        private void Open(object sender, EventArgs e)
        {
            // With nothing selected the dialog stays open and FileName keeps its previous value.
            if (filesListTree.SelectedItems.Count == 0) return;
            FileName = Path.Combine(filesListTree.Directory, filesListTree.SelectedItems[0].Text);
            // Setting DialogResult closes a modal form and returns OK to the ShowDialog caller.
            DialogResult = DialogResult.OK;
        }
    }
} // END ProtocolServer
