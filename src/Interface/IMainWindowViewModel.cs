/*
 * Declares the main window view model's operations: exit and restart with an on/off flag, close
 * handling, setting the configuration interface and the logged-in user.
 */
using CommonLib;
using System.ComponentModel;

namespace ConfigurationManager.Interface
{
    public interface IMainWindowViewModel
    {
        void Exit(bool bAppOnOff);
        void CloseView(object sender, CancelEventArgs e);
        void Restart(bool bAppOnOff);
        void SetInterface(IConfigurationMan configMan);
        void SetLogInUser(string strLogInUser);
    }
}
