/*
 * Code-behind for an About window that, when loaded, takes its border and background brush from a
 * resource, and that hides itself instead of closing so one instance can be shown repeatedly.
 */
namespace ProtocolServer.Code
{
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using System.Windows.Media.Effects;

    using System.Windows.Media.Animation;

    /// <summary>
    /// Логика взаимодействия для WindowAbout.xaml
    /// </summary>
    public partial class WindowAbout : Window
    {
        private void wndAbout_Loaded(object sender, RoutedEventArgs e)
        {
            this.BorderBrush = (sender as Window).TryFindResource("ControlColorBrush") as SolidColorBrush;
            this.Background = (sender as Window).TryFindResource("ControlColorBrush") as SolidColorBrush;
        } 

        public WindowAbout()
        {
            InitializeComponent();
        }

        private void wndAbout_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.Hide();
            // Cancelling the close keeps the window object alive after Hide, so a later Show
            // reuses it.
            e.Cancel = true;
        }
    }
}
