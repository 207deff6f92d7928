/*
 * Main window whose frame shows MainPage at startup. InitializeComponent must run first so the
 * XAML-defined _mainFrame exists.
 */
using System.Windows;
using System.Windows.Controls;
using sheep.src.Control;
using System.Windows.Threading;

namespace sheep.src.Windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            _mainFrame.Navigate(new MainPage());
        }
    }
}
