/*
 * A WPF grid that shows a test result sheet as four columns under a rotated header row, one row
 * per question. Add builds rows of bordered text cells, and Restore rebuilds the sheet with 21
 * rows. FillItem writes one question's ticket, number, given and correct answers coloured by
 * whether they match, and SelectItem and RestoreItem highlight or unhighlight one answer cell. The
 * style fields are shared state: each public method sets them and then paints cells from them.
 * Item index k maps to grid row k + 1 because row 0 is the header.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using WpfControlLibrary;

namespace ProtocolServer.Code
{
  class ResultGrid : Grid
  {
    # region Properties

    /// <summary>
    /// Chooses which colour scheme SelectItem and RestoreItem use; every Add call resets it to
    /// Pass.
    /// </summary>
    public StateScreen StateScreen
    {
      get { return stateScreen; }
      set { stateScreen = value; }
    }
    # endregion
    # region Variables

    private Brush textColor;
    private Brush backgroundColor;
    private Brush borderColor;
    private double textSize;
    private FontWeight textBold;
    private StateScreen stateScreen;
    /// <summary>
    /// Cells per row; a cell's child index is maxCol * row + column, which every cell lookup relies
    /// on.
    /// </summary>
    private int maxCol = 4;
    #endregion

    /// <summary>
    /// Resets the shared style fields to the default white cell with gold border and regular text,
    /// including stateScreen.
    /// </summary>
    private void BeginInit()
    {
      backgroundColor = Brushes.White;
      borderColor = Brushes.Gold;
      textColor = Brushes.Black;
      textSize = 12;
      textBold = FontWeights.Regular;
      stateScreen = StateScreen.Pass;
    }
    /// <summary>
    /// Appends length rows after the existing ones; on an empty grid, Add(3) makes header row 0
    /// plus data rows 1 and 2.
    /// </summary>
    public void Add(int length)
    {
      BeginInit();

      // Each existing row holds exactly maxCol children, so this division gives the number of rows
      // already built.
      int countBegin = Children.Count / maxCol;
      for (int i = countBegin; i < countBegin + length; i++)
      {
        # region Add Row

        RowDefinition row = new RowDefinition();
        RowDefinitions.Add(row);

        for (int j = 0; j < maxCol; j++)
        {
          Border border = new Border();
          TextBlock textBlock = new TextBlock();
          border.Child = textBlock;

          Grid.SetRow(border, i);
          Grid.SetColumn(border, j);

          Children.Add(border);

          #region Add Column

          // Column definitions are only created while the first row is built, up to four.
          if (ColumnDefinitions.Count < maxCol)
          {
            ColumnDefinition col = new ColumnDefinition();
            ColumnDefinitions.Add(col);
          }

          // Row 0 is the header: rotated text, white and larger, with no border and none of the
          // default styling below.
          if (i == 0)
          {
            border.LayoutTransform = new RotateTransform(-90);
            border.HorizontalAlignment = HorizontalAlignment.Center;
            border.BorderThickness = new Thickness(0);
            border.Margin = new Thickness(0, 0, 0, 5);

            textBlock.Foreground = Brushes.White;
            textBlock.FontSize = 17;

            switch (j)
            {
              case 0: textBlock.Text = "Вопр."; break;
              case 1: textBlock.Text = "Билет"; break;
              case 2: textBlock.Text = "Ответ"; break;
              case 3: textBlock.Text = "Верно"; break;
            }

            continue;
          }

          border.BorderThickness = new Thickness(2);
          textBlock.HorizontalAlignment = HorizontalAlignment.Center;


          // Children were added in row-major order, so this index finds the border just added.
          border = Children[maxCol * i + j] as Border;
          textBlock = border.Child as TextBlock;

          border.Background = backgroundColor;
          border.BorderBrush = borderColor;
          textBlock.Foreground = textColor;
          textBlock.FontSize = textSize;
          textBlock.FontWeight = textBold;
          // Each data cell shows its row number until FillItem overwrites it.
          textBlock.Text = i.ToString();

          #endregion
        }

        #endregion
      }
    }
    /// <summary>
    /// Rebuilds from scratch: the header plus 20 data rows, with stateScreen back to Pass.
    /// </summary>
    public void Restore()
    {
      Children.Clear();
      RowDefinitions.Clear();
      ColumnDefinitions.Clear();
      Add(21);
    }
    /// <summary>
    /// Restyles only the answer cell (column 2) of item index, using whatever style fields the
    /// caller set.
    /// </summary>
    private void SetItem(int index)
    {
      index++;
      Border border = Children[maxCol * index + 2] as Border;
      TextBlock textBlock = border.Child as TextBlock;

      border.Background = backgroundColor;
      border.BorderBrush = borderColor;
      textBlock.Foreground = textColor;
      textBlock.FontSize = textSize;
      textBlock.FontWeight = textBold;
    }
    /// <summary>
    /// question is expected as ticket and number joined by an underscore: "3_15" fills ticket 3 and
    /// number 15. A question without an underscore throws when the second part is read.
    /// </summary>
    public void FillItem(int index, string question, string userAnswer, string correctAnswer)
    {
      // Border and weight are reset here because they are shared with SelectItem, which sets them
      // red or black and bold.
      borderColor = Brushes.Gold;
      textBold = FontWeights.Regular;
      
      string ticket = question.Split('_')[0];
      string number = question.Split('_')[1];

      Border border = null;
      TextBlock textBlock = null;

      // The whole row turns green with black text when the answers match exactly as strings, and
      // red with white text otherwise.
      if (userAnswer == correctAnswer)
      {
        backgroundColor = new SolidColorBrush(Color.FromRgb(186, 255, 69));
        textColor = Brushes.Black;
      }
      else
      {
        backgroundColor = Brushes.Red;
        textColor = Brushes.White;
      }

      index++;

      for (int i = 0; i < maxCol; i++)
      {
        border = Children[maxCol * index + i] as Border;
        textBlock = border.Child as TextBlock;
        border.Background = backgroundColor;
        border.BorderBrush = borderColor;
        textBlock.Foreground = textColor;

        switch (i)
        {
          case 0: textBlock.Text = ticket; break;
          case 1: textBlock.Text = number; break;
          case 2: 
            // An answer of "0" is shown as an empty cell.
            if(userAnswer != "0")
              textBlock.Text = userAnswer;
            else
              textBlock.Text = string.Empty;
            break;
          case 3: textBlock.Text = correctAnswer; break;
        }
      }
    }
    /// <summary>
    /// Highlights the answer cell of item index in bold; in the Finish state the cell stays red but
    /// gets a black border.
    /// </summary>
    public void SelectItem(int index)
    {
      # region for Screen
      // For any other state the colours left by the previous call are kept.
      switch (stateScreen)
      {
        case StateScreen.Pass:
          borderColor = Brushes.Red;
          backgroundColor = Brushes.Yellow;
          textColor = Brushes.Black;
          break;

        case StateScreen.Finish:
          borderColor = Brushes.Black;
          backgroundColor = Brushes.Red;
          textColor = Brushes.White;
          break;
      }
      # endregion

      textBold = FontWeights.Bold;
      SetItem(index);
    }
    /// <summary>
    /// Undoes SelectItem: Pass returns to the white default cell, Finish to the red cell with a
    /// gold border.
    /// </summary>
    public void RestoreItem(int index)
    {
      # region for Screen
      switch (stateScreen)
      {
        case StateScreen.Pass:
          borderColor = Brushes.Gold;
          backgroundColor = Brushes.White;
          textColor = Brushes.Black;
          break;

        case StateScreen.Finish:
          borderColor = Brushes.Gold;
          backgroundColor = Brushes.Red;
          textColor = Brushes.White;
          break;
      }
      # endregion

      textBold = FontWeights.Regular;
      SetItem(index);
    }
  }
}
