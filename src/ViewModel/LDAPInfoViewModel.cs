/*
 * Wraps one LDAP server configuration in an editable form. The base view model gets an LDAPModel
 * over the unit's BaseConfig, originalUnit holds a second LDAPModel built from BaseConfig.Copy(),
 * and the password is kept here, apart from the model, starting empty. The add and delete user
 * commands call into that LDAPModel, and the manual sync command sends the current BaseConfig to
 * the configuration manager.
 */
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Microsoft.Practices.Unity;
using System.Collections.Generic;
using System.Windows.Input;
namespace ConfigurationManager.ViewModel
{
    public class LDAPInfoViewModel : DeviceConnectionInfoBaseViewModel
    {
        IConfigurationMan configMan;

        protected LDAPModel originalUnit;

        protected string password;

        public LDAPInfoViewModel(UnitModel selectedUnit)
            : base(new LDAPModel(selectedUnit.BaseConfig))
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            // SelectedUnit here is the base class's model, which the base constructor has already
            // set from selectedUnit.
            originalUnit = new LDAPModel(SelectedUnit.BaseConfig.Copy());
            Password = string.Empty;
        }

        public string Password
        {
            get { return password; }
            set { password = value; RaisePropertyChanged("Password"); }
        }

        public ICommand AddUserCommand
        {
            // Each read of a command property returns a new RelayCommand; the same holds for the
            // other command properties.
            get { return new RelayCommand(AddUserExecute); }
        }
        void AddUserExecute()
        {
            ((LDAPModel)SelectedUnit).AddUser();
        }

        public ICommand DeleteUserCommand
        {
            get { return new RelayCommand(DeleteUserExecute); }
        }
        private void DeleteUserExecute()
        {
            ((LDAPModel)SelectedUnit).DeleteUser();
        }

        public ICommand MannualSyncCommand
        {
            get { return new RelayCommand(ManualSyncExecute); }
        }
        void ManualSyncExecute()
        {
            configMan.RequestCall((REQ_TYPE)CrossRef.REQ_TYPE_LDAP_MANUAL_SYNC, SUB_REQ_TYPE.NONE, new List<BaseObj> { SelectedUnit.BaseConfig });
        }
    }
}
