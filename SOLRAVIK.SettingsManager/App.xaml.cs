using System.Windows;

namespace SOLRAVIK.SettingsManager
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application {
    }
}
