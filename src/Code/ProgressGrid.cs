/*
 * Shows a row of numbered cells, each a bordered text block in its own grid column, and recolours
 * single cells to show progress, results and the current selection. All styling passes through
 * five shared brush and font fields. Each public method sets some of them, then SetItem copies all
 * five onto one cell, so any field a method leaves alone keeps its value from the previous call.
 * Add resets these fields and the screen state before it builds cells.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WpfControlLibrary;

namespace ProtocolServer.Code
{
    class ProgressGrid : Grid
    {
        StateScreen stateScreen;

        public StateScreen StateScreen
        {
            get { return stateScreen; }
            set { stateScreen = value; }
        }

        private Brush textColor;

        private Brush backgroundColor;

        private Brush borderColor;

        private Double textSize;

        private FontWeight textBold;

        /// <summary>
        /// Sets the default look and puts the grid back into the ProofArithmetic state; because Add
        /// calls it, adding cells also discards any state set through StateScreen.
        /// </summary>
        private void BeginInit()
        {
            backgroundColor = Brushes.White;
            borderColor = Brushes.Gold;
            textColor = Brushes.Black;
            textSize = 12;
            textBold = FontWeights.Regular;

            stateScreen = StateScreen.ProofArithmetic; 
        }

        public void Add(Int32 length)
        {
            BeginInit();
            int count = this.Children.Count;
            // Numbering continues after the existing children: with 20 cells present, Add(5)
            // creates columns 20 to 24 labelled 21 to 25.
            for (int i = count; i < count + length; i++)
            {
                Border border = new Border();
                border.BorderThickness = new Thickness(2);
                TextBlock tbMain = new TextBlock();
                tbMain.HorizontalAlignment = HorizontalAlignment.Center;
                border.Child = tbMain;

                ColumnDefinition column = new ColumnDefinition();
                this.ColumnDefinitions.Add(column);
                Grid.SetColumn(border, i); 
                Children.Add(border);
                border.Background = backgroundColor;
                border.BorderBrush = borderColor;
                tbMain.Foreground = textColor;
                tbMain.FontSize = textSize;
                tbMain.FontWeight = textBold;
                tbMain.Text = (i + 1).ToString();
            }
        }

        /// <summary>
        /// Rebuilds from scratch, giving 20 cells labelled 1 to 20 in columns 0 to 19.
        /// </summary>
        public void Restore()
        {
            this.Children.Clear();
            this.ColumnDefinitions.Clear();
            Add(20);
        }

        private void SetItem(int index)
        {
            // Index is a child position, which matches the column because Add appends cells in
            // column order; an index out of range throws.
            Border border = this.Children[index] as Border;
            TextBlock tbMain = border.Child as TextBlock;

            border.Background = backgroundColor;
            border.BorderBrush = borderColor;
            tbMain.Foreground = textColor;
            tbMain.FontSize = textSize;
            tbMain.FontWeight = textBold;
        }

        public void FillItem(int index)
        {
            backgroundColor = Brushes.Blue;
            borderColor = Brushes.Gold;
            textColor = Brushes.White;
            textBold = FontWeights.Regular;
            SetItem(index);
        }

        /// <summary>
        /// Null gives grey, true light green and false red; the gold border is replaced by grey
        /// only in the null case.
        /// </summary>
        public void FillItem(Int32 index, Nullable<Boolean> correct)
        {
            borderColor = Brushes.Gold;
            textBold = FontWeights.Regular;
            if (!correct.HasValue)
            {
                borderColor = Brushes.Gray;
                backgroundColor = Brushes.DarkGray;
                textColor = Brushes.Black;
            }
            else if (correct.Value)
            {
                backgroundColor = new SolidColorBrush(Color.FromRgb(186, 255, 69));
                textColor = Brushes.Black;
            }
            else
            {
                backgroundColor = Brushes.Red;
                textColor = Brushes.White;
            }

            SetItem(index);
        }

        /// <summary>
        /// Gives the same colours as the true and false branches of the nullable overload.
        /// </summary>
        public void FillItem___(int index, bool correct)
        {
            if (correct)
            {
                backgroundColor = new SolidColorBrush(Color.FromRgb(186, 255, 69));
                textColor = Brushes.Black;
            }
            else
            {
                backgroundColor = Brushes.Red;
                textColor = Brushes.White;
            }
            borderColor = Brushes.Gold;
            textBold = FontWeights.Regular;

            SetItem(index);
        }

        /// <summary>
        /// Highlights a cell in bold, with colours chosen by the screen state; for any state not
        /// listed, only the weight changes and the last-used colours are reapplied.
        /// </summary>
        public void SelectItem(int index)
        {
            switch (stateScreen)
            {
                case StateScreen.ProofArithmetic:
                    borderColor = Brushes.Red;
                    backgroundColor = Brushes.Yellow;
                    textColor = Brushes.Black;
                    break;
                case StateScreen.ProofOfDocuments:
                    borderColor = Brushes.Black;
                    backgroundColor = Brushes.Red;
                    textColor = Brushes.White;
                    break;
            }
            textBold = FontWeights.Bold;
            SetItem(index);
        }

        /// <summary>
        /// Undoes SelectItem: in ProofArithmetic the cell returns to the default white look, and in
        /// ProofOfDocuments it stays red with a gold border.
        /// </summary>
        public void RestoreItem(int index)
        {
            switch (stateScreen)
            {
                case StateScreen.ProofArithmetic:
                    borderColor = Brushes.Gold;
                    backgroundColor = Brushes.White;
                    textColor = Brushes.Black;
                    break;
                case StateScreen.ProofOfDocuments:
                    borderColor = Brushes.Gold;
                    backgroundColor = Brushes.Red;
                    textColor = Brushes.White;
                    break;
            }
            textBold = FontWeights.Regular;
            SetItem(index);
        }
    }
}
