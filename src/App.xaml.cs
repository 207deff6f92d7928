using System.Windows;
using sheep.src.Control;

namespace sheep
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
