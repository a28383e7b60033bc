using System.Windows;

namespace IOLConfig
{
    /// <summary>
    /// The program: it starts the main window.
    /// </summary>
    public partial class App : Application
    {
    }
}
