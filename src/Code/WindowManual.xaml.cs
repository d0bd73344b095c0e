using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;

namespace ProtocolServer.Code
{
    public partial class WindowManual : Window
	{
        // Home in progress: one page back per finished navigation, until the start of the history.
        private bool goingHome;

        public WindowManual()
        {
            InitializeComponent();
        }

		private void browse_Loaded(object sender, RoutedEventArgs e)
		{
			BorderBrush = (sender as WebBrowser).TryFindResource("ControlColorBrush") as SolidColorBrush;
			Background = (sender as WebBrowser).TryFindResource("ControlColorBrush") as SolidColorBrush;
			
			string pathAppLocation = Directory.GetCurrentDirectory();
            pathAppLocation = Path.Combine(pathAppLocation, "Data\\Manual\\Manual.htm");
			
			Uri uri = new Uri(pathAppLocation, UriKind.Absolute);
			browse.Source = uri;
			browse.Navigated += new NavigatedEventHandler(browse_Navigated);
			
            browse.Focus();			
		}
        
        private void browse_Navigated(object sender, NavigationEventArgs e)
		{
            // GoBack is asynchronous: CanGoBack changes only after the navigation, so Home goes
            // on from here, one page at a time.
            if (goingHome && browse.CanGoBack)
            {
                browse.GoBack();
                return;
            }
            goingHome = false;
            // Home is enabled only while there is history to go back through.
            btnBack.IsEnabled = btnHome.IsEnabled = browse.CanGoBack;
			btnForward.IsEnabled = browse.CanGoForward;
            browse.Focus();            
		}

		private void homeButton_Click(object sender, RoutedEventArgs e)
		{
			goingHome = true;
			// Called directly to take the first step back, or to refresh the button states at the
			// start of the history, since the handler ignores its arguments.
			browse_Navigated(null, null);
            browse.Focus();
		}
		
		private void backButton_Click(object sender, RoutedEventArgs e)
        {            
			if (browse.CanGoBack)
				browse.GoBack();
			browse_Navigated(null, null);
            browse.Focus();
		}
		
		private void forwardButton_Click(object sender, RoutedEventArgs e)
		{
			if (browse.CanGoForward)
				browse.GoForward();
            browse_Navigated(null, null);            
            browse.Focus();			
		}

        /// <summary>
        /// Closing only hides the window, so the same browser and its history are reused next time.
        /// </summary>
        private void wndManual_Closing(object sender, CancelEventArgs e)
        {
            Hide();
            e.Cancel = true;
        }
    }
}
