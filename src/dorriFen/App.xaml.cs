/*
 * Lets only one copy of the application run at a time by claiming a named system mutex at startup.
 */
using System.Windows;
using System.Windows.Threading;

using System.Threading;

namespace dorriFen
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    /// 
    public partial class App : Application
    {
        static Mutex _mutex = null;
        protected override void OnStartup(StartupEventArgs e)
        {
            bool isNewInstance;
            // The mutex is requested as owned, and isNewInstance comes back false when another
            // process already created one with this name, so this copy shuts down.
            _mutex = new Mutex(true, "SINGLETON-CALLATO-MYLOCATOR3", out isNewInstance);
            if (!isNewInstance)
            {
                Current.Shutdown();
            }
            base.OnStartup(e);
        }
    }
}
