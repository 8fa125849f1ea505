/*
 * Sets up application-wide logging: the constructor opens the log file named by a static field and
 * raises the log level, and the exit handler writes a closing entry and then closes the log.
 */
using System.Windows;
using System.Windows.Controls;
using Common;
using Common.Enums;
using UIElements;

namespace _zaltatro_Lync_Integration
{
    /// <summary>
    /// Description for App.
    /// </summary>
    public partial class App : Application
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="App"/> class.
        /// </summary>
        public App()
        {
            // The static field's initializer runs before this instance constructor, so the file
            // name is already set here.
            Logger.InitLog(_logFileName);
            Logger.LoggerLevel = Logger.LEVEL_HIGH;
        }
        #endregion constructor

        #region methods

        private void exit(object sender, ExitEventArgs e)
        {
            // This entry is written before the log is closed on the next line.
            Logger.LogInfo("Closing");
            Logger.Close();
        }
        
        #endregion methods

        #region properties
        private static string _logFileName = "valreBex.log";
        #endregion properties
    }
}
