/*
 * Backs a user add/edit screen: it wraps the selected user's configuration in a UserModel, tracks
 * the ID and password inputs, and manages that user's list of server entries. ID checks combine
 * the configuration manager's duplicate lookup with the name captured at construction in
 * originalUnit. Every add, modify or delete of a server entry follows the same steps: change
 * UserModel.ServerInfos, rebuild the User config's m_lstServerInfo from it, raise m_bEncryption,
 * send the config through configMan.RequestCall, then lower the flag. UpdatingServerInfo holds the
 * entry being edited, and the "Pop" commands choose which entry that is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using CommonLib;
using CommonLib.Channels;

namespace ConfigurationManager.ViewModel
{
    public class UserInfoViewModel : DeviceConnectionInfoBaseViewModel
    {
        private readonly IDialogService dialog;
        private readonly IConfigurationMan configMan;
        private IMessengerService messenger;

        /// <summary>
        /// Wraps the copy made by ObjectExtensions.Copy of the starting config, so its Name stays
        /// the ID the user had before editing; IDCheckExecute compares against it.
        /// </summary>
        protected UserModel originalUnit;
        protected bool isPasswordConfirmed;
        private bool isForAddUser;
        protected bool isValidPassword;
        /// <summary>
        /// Cleared only when IDCheckExecute reports the ID as available.
        /// </summary>
        protected bool isIDChanged;
        protected string password;
        protected string confirmPassword;
        private int     dataGridSelectedIdx;
        private ServerInfo selectedServerInfo;
        private ServerInfo updatingServerInfo;
        
        public UserInfoViewModel(UnitModel selectedUnit, IDialogService dialog, IConfigurationMan configMan)
            : base(new UserModel(selectedUnit.BaseConfig), null)
        {
            this.dialog = dialog;
            this.configMan = configMan;

            // The copy is taken after the base constructor runs, so it reflects SelectedUnit's
            // config at the moment the view model is created.
            this.originalUnit = new UserModel(ObjectExtensions.Copy<CommonLib.Channels.BaseConfig>(this.SelectedUnit.BaseConfig));

            this.Password = string.Empty;
            this.ConfirmPassword = string.Empty;

            // Starts with the same empty server entry that PopAddServerInfoExecute creates, so the
            // entry form is ready for an add from the start.
            CommonLib.Channels.User.ServerInfo testInfo = new CommonLib.Channels.User.ServerInfo();
            this.UpdatingServerInfo = new ConfigurationManager.Model.ServerInfo(testInfo);

            // The constructor always starts in add mode; callers switch to edit mode through the
            // IsForAddUser setter, which also affects IsSupportMultiSite.
            this.isForAddUser = true;
        }
#region Public propertiy
        /// <summary>
        /// Check whether user is LDAP user.
        /// </summary>
        public bool IsLDAPUser
        {
            get
            {
                // Uses an "as" cast, so the config must be a CommonLib.Channels.User for this to
                // evaluate.
                return (selectedUnit.BaseConfig as CommonLib.Channels.User).m_userType == CommonLib.USER_TYPE.USER_TYPE_LDAP ? true : false;
            }
        }

        public bool IsPasswordConfirmed
        {
            get { return this.isPasswordConfirmed; }
            set
            {
                this.isPasswordConfirmed = value;
                this.RaisePropertyChanged("IsPasswordConfirmed");
            }
        }

        /// <summary>
        /// Check whether user is neither admin nor LDAP user.
        /// </summary>
        public bool IsNotAdminOrLdap
        {
            get
            {
                // The built-in account is recognised only by the exact, case-sensitive name
                // "admin".
                if (SelectedUnit.Name == "admin")
                    return false;
                else if ((selectedUnit.BaseConfig as CommonLib.Channels.User).m_userType == CommonLib.USER_TYPE.USER_TYPE_LDAP)
                    return false;

                return true;
            }
        }
        /// <summary>
        /// Check whether user is for new user.
        /// </summary>
        public bool IsForAddUser
        {
            get
            {
                return this.isForAddUser;
            }
            set
            {
                this.isForAddUser = value;
                this.RaisePropertyChanged("IsForAddUser");
            }
        }

        public bool IsValidPassword
        {
            get
            {
                return this.isValidPassword;
            }
            set
            {
                this.isValidPassword = value;
                this.RaisePropertyChanged("IsValidPassword");
            }
        }

        public bool IsIDChanged
        {
            get
            {
                return this.isIDChanged;
            }
            set
            {
                this.isIDChanged = value;
                this.RaisePropertyChanged("IsIDChanged");
            }
        }

        public string Password
        {
            get
            {
                return this.password;
            }
            set
            {
                this.password = value;
                this.RaisePropertyChanged("Password");
            }
        }
        public string ConfirmPassword
        {
            get
            {
                return this.confirmPassword;
            }
            set
            {
                this.confirmPassword = value;
                this.RaisePropertyChanged("ConfirmPassword");
            }
        }
        public int DataGridSelectedIdx
        {
            get
            {
                return this.dataGridSelectedIdx;
            }
            set
            {
                this.dataGridSelectedIdx = value;
                this.RaisePropertyChanged("DataGridSelectedIdx");
            }
        }

        /// <summary>
        /// Server Information
        /// </summary>
        public ServerInfo SelectedServerInfo
        {
            get
            {
                return this.selectedServerInfo;
            }
            set
            {
                this.selectedServerInfo = value;
                this.RaisePropertyChanged("SelectedServerInfo");
            }
        }

        /// <summary>
        /// Updating server information
        /// </summary>
        public ServerInfo UpdatingServerInfo
        {
            get
            {
                return this.updatingServerInfo;
            }
            set
            {
                this.updatingServerInfo = value;
                this.RaisePropertyChanged("UpdatingServerInfo");
            }
        }

#endregion

        /// <summary>
        /// Check duplicated ID
        /// </summary>
        public ICommand IDCheckCommand
        {
            get
            {
                // A new RelayCommand is built on each read of the property, so bindings receive a
                // fresh command object each time.
                return new RelayCommand(IDCheckExecute);
            }
        }
        private void IDCheckExecute()
        {
            Language lang = Language.GetInstance();
            OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
            // Checks run in order and the first match wins: empty name, then any space, then a
            // duplicate. For example, "john doe" gets the blank-character warning without the
            // duplicate lookup ever running.
            if (this.SelectedUnit.Name == "")
            {
                viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                viewModel.Message = lang.GetText("IDS_CMS_POP_REQUEST_ID");
            }
            else if (this.SelectedUnit.Name.Contains(' '))
            {
                viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                viewModel.Message = lang.GetText("IDS_CMS_MSG_ID_CANNOT_BLANK");
            }
            else if (this.configMan.IsDuplicateUserID(this.SelectedUnit.Name) && !this.SelectedUnit.Name.Equals(this.originalUnit.Name))
            {
                viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                viewModel.Message = lang.GetText("IDS_CMS_POP_INUSE_ID");
            }
            else
            {
                viewModel.MessageType = IMAGE_TYPE.INFO_ICON;
                viewModel.Message = lang.GetText("IDS_CMS_POP_AVAILABLE_ID");
                // Only this branch clears IsIDChanged; every warning branch leaves it unchanged.
                this.IsIDChanged = false;
            }
            dialog.ShowDialog(this, viewModel);
        }

        public bool IsSupportMultiSite
        {
            get
            {
                // For example, editing an existing user (IsForAddUser false) with capability 12
                // activated gives false; in add mode the result is true whatever the license says.
                bool isSupportSuperXpress = !this.IsForAddUser && LicenseHandler.CheckActivation(LICENSE_CAP.ACTIVATION_CAP_NO_12);
                return !isSupportSuperXpress;
            }
        }

        /// <summary>
        /// Server Information handle command
        /// </summary>
        public ICommand PopAddServerInfoCommand
        {
            get
            {
                return new RelayCommand(PopAddServerInfoExecute);
            }
        }
        private void PopAddServerInfoExecute()
        {
            CommonLib.Channels.User.ServerInfo testInfo = new CommonLib.Channels.User.ServerInfo();
            // Replaces the edited entry with a new empty one instead of clearing the current
            // object, which may already be stored in ServerInfos.
            this.UpdatingServerInfo = new ConfigurationManager.Model.ServerInfo(testInfo);
        }

        public ICommand PopModifyServerInfoCommand
        {
            get
            {
                return new RelayCommand<System.Windows.UIElement>(ui => PopModifyServerInfoExecute(ui));
            }
        }
        private void PopModifyServerInfoExecute(System.Windows.UIElement targetUI)
        {
            if (this.selectedUnit != null)
            {
                if (this.selectedServerInfo != null)
                {
                    // Assigns the same object, not a copy, so edits made through
                    // UpdatingServerInfo change the selected row's entry directly.
                    this.UpdatingServerInfo = this.selectedServerInfo;
                }
                else
                {
                    OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                    viewModel.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_USER_SERVERINFO");
                    viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                    // With no row selected, the user is warned and the CheckBox that fired the
                    // command is unchecked again; the command parameter must therefore be a
                    // CheckBox.
                    this.dialog.ShowDialog(this, viewModel);
                    (targetUI as System.Windows.Controls.CheckBox).IsChecked = false;
                }
            }
        }

        public ICommand DeleteServerInfoCommand
        {
            get
            {
                return new RelayCommand(DeleteServerInfoExecute);
            }
        }
        private void DeleteServerInfoExecute()
        {
            // Does nothing when no entry is selected, so no request is sent.
            if (this.selectedServerInfo != null)
            {
                (this.selectedUnit as UserModel).ServerInfos.Remove(this.selectedServerInfo);
                (this.selectedUnit.BaseConfig as CommonLib.Channels.User).m_lstServerInfo = (SelectedUnit as UserModel).ServerInfos.Select(e => e.ServerInformation).ToList();
                (this.selectedUnit.BaseConfig as CommonLib.Channels.User).m_bEncryption = true;

                // m_bEncryption is true only while this call runs and is set back to false right
                // after, so the flag is never left raised on the stored config.
                this.configMan.RequestCall(CommonLib.REQ_TYPE.REQ_GET_SINGLE_INFO, CommonLib.SUB_REQ_TYPE.SUB_REQ_USER, new List<CommonLib.BaseObj> { (selectedUnit as UserModel).BaseConfig });

                (this.selectedUnit.BaseConfig as CommonLib.Channels.User).m_bEncryption = false;
            }
        }

        public ICommand AddServerInfoCommand
        {
            get
            {
                return new RelayCommand(AddServerInfoExecute);
            }
        }
        /// <summary>
        /// Adds the current UpdatingServerInfo object itself, so it becomes a live list item.
        /// </summary>
        private void AddServerInfoExecute()
        {
            (this.selectedUnit as UserModel).ServerInfos.Add(this.UpdatingServerInfo);
            (this.selectedUnit.BaseConfig as CommonLib.Channels.User).m_lstServerInfo = (SelectedUnit as UserModel).ServerInfos.Select(e => e.ServerInformation).ToList();
            (this.selectedUnit.BaseConfig as CommonLib.Channels.User).m_bEncryption = true;

            // Sends the whole user config with the rebuilt server list, not only the new entry.
            this.configMan.RequestCall(CommonLib.REQ_TYPE.REQ_GET_SINGLE_INFO, CommonLib.SUB_REQ_TYPE.SUB_REQ_USER, new List<CommonLib.BaseObj> { (selectedUnit as UserModel).BaseConfig });

            (this.selectedUnit.BaseConfig as CommonLib.Channels.User).m_bEncryption = false;
            // Resets UpdatingServerInfo to a fresh empty entry, so later edits on the form do not
            // change the entry just added to the list.
            this.PopAddServerInfoExecute();
        }

        public ICommand ModifyServerInfoCommand
        {
            get
            {
                return new RelayCommand(ModifyServerInfoExecute);
            }
        }
        private void ModifyServerInfoExecute()
        {
            // Only the lower bound is checked here. With -1 (no row selected) the list and
            // m_lstServerInfo stay as they are, but the steps after this block still run and the
            // request is still sent.
            if (this.dataGridSelectedIdx >= 0)
            {
                (this.SelectedUnit as UserModel).ServerInfos[this.dataGridSelectedIdx] = this.selectedServerInfo;
                (this.selectedUnit.BaseConfig as CommonLib.Channels.User).m_lstServerInfo = (SelectedUnit as UserModel).ServerInfos.Select(e => e.ServerInformation).ToList();
            }
            (this.selectedUnit.BaseConfig as CommonLib.Channels.User).m_bEncryption = true;

            // Uses the same raise, send, lower sequence as the add and delete commands.
            this.configMan.RequestCall(CommonLib.REQ_TYPE.REQ_GET_SINGLE_INFO, CommonLib.SUB_REQ_TYPE.SUB_REQ_USER, new List<CommonLib.BaseObj> { (selectedUnit as UserModel).BaseConfig });

            (this.selectedUnit.BaseConfig as CommonLib.Channels.User).m_bEncryption = false;
        }
   }
}
