/*
 * Drives a change-password dialog for the logged-in user: it validates a new password locally,
 * sends a change request through the configuration manager, and reacts to the server's result.
 * PasswordChangeExecute needs IsPasswordConfirmed to be true. It takes the old password from the
 * PasswordBox passed as the command parameter, and it rejects weak, empty, unchanged or
 * user-ID-equal passwords with a warning dialog. A valid request hides the dialog, registers
 * OnPasswordChangeResponse and then calls RequestCall; the response handler unregisters, reports
 * success or failure, and shows the dialog again on failure. setLogInUserID must be called
 * beforehand so the user-ID comparison and the request carry the right ID.
 */
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using CommonLib;
using CommonLib.Control;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Windows;
using Localization = ConfigurationManager.Infrastructure.Localization;
using System.Windows.Input;
using System.Windows.Controls;

namespace ConfigurationManager.ViewModel
{
    class PasswordChangeViewModel : ObservableObject, IRequestCloseViewModel
    {

        private readonly IConfigurationMan configMan;
        private readonly IMessengerService messenger;
        private readonly IDialogService dialog;


        public event EventHandler RequestClose;

        #region Indexer

        protected String m_NewPassword;
        public String NewPassword
        {
            get { return m_NewPassword; }
            set
            {
                m_NewPassword = value;
                RaisePropertyChanged("NewPassword");
            }
        }

        /// <summary>
        /// Bound to the confirmation field; nothing here compares it with NewPassword, as
        /// PasswordChangeExecute only reads IsPasswordConfirmed.
        /// </summary>
        protected String m_ConfirmPassword;
        public String ConfirmPassword
        {
            get { return m_ConfirmPassword; }
            set
            {
                m_ConfirmPassword = value;
                RaisePropertyChanged("ConfirmPassword");
            }
        }

        /// <summary>
        /// Cleared by CancelExecute, but PasswordChangeExecute reads the old password from the
        /// PasswordBox parameter instead of this property.
        /// </summary>
        protected String m_OldPassword;
        public String OldPassword
        {
            get { return m_OldPassword; }
            set
            {
                m_OldPassword = value;
                RaisePropertyChanged("OldPassword");
            }
        }

        protected String m_strUserID;
        public String UserID
        {
            get { return m_strUserID; }
            set
            {
                m_strUserID = value;
                RaisePropertyChanged("UserID");
            }
        }

        /// <summary>
        /// Set from outside; while false, PasswordChangeExecute only shows a check warning and
        /// sends nothing.
        /// </summary>
        protected bool m_isPasswordConfirmed;
        public bool IsPasswordConfirmed
        {
            get { return m_isPasswordConfirmed; }
            set
            {
                m_isPasswordConfirmed = value;
                RaisePropertyChanged("IsPasswordConfirmed");
            }
        }

        /// <summary>
        /// Controls the dialog's visibility: true at construction, false on cancel, while a request
        /// is pending or after success, and true again after a failed response.
        /// </summary>
        protected Boolean isVisible;
        public Boolean IsVisible { get { return this.isVisible; } set { this.isVisible = value; RaisePropertyChanged("IsVisible"); } }

        protected bool m_IsValidPassword;
        public bool IsValidPassword
        {
            get { return m_IsValidPassword; }
            set
            {
                m_IsValidPassword = value;
                RaisePropertyChanged("IsValidPassword");
            }
        }


        #endregion

        #region Constructor
        /// <summary>
        /// Receives its dependencies through the constructor; the dialog starts visible.
        /// </summary>
        public PasswordChangeViewModel(IConfigurationMan configMan, IMessengerService messenger, IDialogService dialog)
        {
            this.configMan = configMan;
            this.messenger = messenger;
            this.dialog = dialog;

            this.IsVisible = true;
        }
        #endregion


        public void setLogInUserID(string strLogInUserID)
        {
            // Writes the field directly, so no UserID change notification is raised and bindings
            // to UserID are not refreshed by this call.
            m_strUserID = strLogInUserID;
        }

        #region Commands
        public ICommand PasswordChangeCommand
        {
            get
            {
                return new RelayCommand<PasswordBox>((PasswordBox pw) => PasswordChangeExecute(pw));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                // The PasswordBox parameter is ignored on cancel.
                return new RelayCommand<PasswordBox>((PasswordBox pw) => CancelExecute());
            }
        }

        private void PasswordChangeExecute(PasswordBox pwBox)
        {
            if (IsPasswordConfirmed)
            {
                // The old password comes from the PasswordBox because its Password property cannot
                // be data-bound in WPF; OldPassword is not read here.
                string strOldPassword = pwBox.Password;
                string strNewPassword = NewPassword;
                OneBtnMessageViewModel viewModel;
                // Each listed weakness result shows the same composite warning and stops; SUCCESS,
                // and any result not listed, falls through to the remaining checks.
                switch (SecurityManager.CheckPasswordStrength(strNewPassword))
                {
                    case SecurityManager.PasswordStrength.LENGTH_SHORT:
                    case SecurityManager.PasswordStrength.SIMPLE_CHAR:
                    case SecurityManager.PasswordStrength.OVERLAP_CHAR:
                    case SecurityManager.PasswordStrength.KEYBOARD_SEQUENCE:
                    case SecurityManager.PasswordStrength.SERIES_CHAR:
                    case SecurityManager.PasswordStrength.DATE_IN_PASSWORD:
                    case SecurityManager.PasswordStrength.BMS_ID_IN_PASSWORD:
                        // The message joins a heading and six rule lines from translated resource
                        // keys, each rule line starting with a dash.
                        viewModel = new OneBtnMessageViewModel() { Message = ((string)Localization.TranslationManager.Instance.Translate("IDS_CMS_PW_LOW1")) + "\n\n- " + ((string)Localization.TranslationManager.Instance.Translate("IDS_CMS_PW_LOW2")) + "\n- " + ((string)Localization.TranslationManager.Instance.Translate("IDS_CMS_PW_LOW3_NEW")) + "\n- " + ((string)Localization.TranslationManager.Instance.Translate("IDS_CMS_PW_LOW5")) + "\n- " + ((string)Localization.TranslationManager.Instance.Translate("IDS_CMS_PW_LOW6")) + "\n- " + ((string)Localization.TranslationManager.Instance.Translate("IDS_CMS_PW_LOW7")) + "\n- " + ((string)Localization.TranslationManager.Instance.Translate("IDS_CMS_PW_LOW8"))
                            , MessageType = IMAGE_TYPE.WARNING_ICON };
                        this.dialog.ShowDialog(this, viewModel);
                        return;

                    case SecurityManager.PasswordStrength.SUCCESS:
                        break;
                }
                // Checked in order: empty, same as the old password, same as the user ID; only the
                // first failing check is reported.
                if (strNewPassword == null || strNewPassword.Length == 0)
                {
                    viewModel = new OneBtnMessageViewModel() { Message = (string)Localization.TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_PW_MUSTBE"), MessageType = IMAGE_TYPE.WARNING_ICON };
                    this.dialog.ShowDialog(this, viewModel);
                }
                else if (strOldPassword == strNewPassword)
                {
                    viewModel = new OneBtnMessageViewModel() { Message = (string)Localization.TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_MSG_PWD_FAIL"), MessageType = IMAGE_TYPE.WARNING_ICON };
                    this.dialog.ShowDialog(this, viewModel);
                }
                else if (strNewPassword == m_strUserID)
                {
                    viewModel = new OneBtnMessageViewModel() { Message = (string)Localization.TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_PW_LOW2"), MessageType = IMAGE_TYPE.WARNING_ICON };
                    this.dialog.ShowDialog(this, viewModel);
                }
                else
                {
                    PasswordChangeInfo chageInfo = new PasswordChangeInfo();
                    chageInfo.m_strNewPassword = strNewPassword;
                    chageInfo.m_strOldPassword = strOldPassword;
                    chageInfo.m_strUserID = m_strUserID;

                    // The dialog is hidden while the request is pending; OnPasswordChangeResponse
                    // shows it again on failure.
                    this.IsVisible = false;

                    // The response handler is registered before the request goes out, so a reply
                    // raised during RequestCall already has a listener.
                    this.messenger.Messenger.Register<Message>("OnPasswordChangeResponse", OnPasswordChangeResponse);
                    this.configMan.RequestCall(REQ_TYPE.PASSWORD_CHANGE_REQUEST, SUB_REQ_TYPE.NONE, new List<CommonLib.BaseObj> { chageInfo });

                }                
            }
            else
            {
                OneBtnMessageViewModel viewModel;
                viewModel = new OneBtnMessageViewModel() { Message = (string)Localization.TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_MSG_PWD_CHECK_WARNING"), MessageType = IMAGE_TYPE.WARNING_ICON };
                this.dialog.ShowDialog(this, viewModel);
            }
        }

        private void CancelExecute()
        {
            // Clears the bound text fields and hides the dialog without sending anything; the
            // PasswordBox contents are left to the view.
            this.NewPassword = "";
            this.OldPassword = "";
            this.ConfirmPassword = "";
            this.IsVisible = false;
        }

        private void OnPasswordChangeResponse(Message message)
        {
            // Removes every registration this object holds, so the handler runs once per request.
            this.messenger.Messenger.DeRegister(this);

            // The payload must be a boxed RES_CODE; any other payload type makes this cast throw.
            RES_CODE result = (RES_CODE)message.Payload;

            OneBtnMessageViewModel viewModel;
            if (RES_CODE.SUCCESS == result)
            {
                viewModel = new OneBtnMessageViewModel() { Message = (string)Localization.TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_MSG_PWD_SUCCESS"), MessageType = IMAGE_TYPE.WARNING_ICON };
                this.dialog.ShowDialog(this, viewModel);
                this.IsVisible = false;

            }
            else
            {
                viewModel = new OneBtnMessageViewModel() { Message = (string)Localization.TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_MSG_PWD_FAIL"), MessageType = IMAGE_TYPE.WARNING_ICON };
                this.dialog.ShowDialog(this, viewModel);
                // Showing the dialog again lets the user retry with NewPassword and the other
                // bound values still in place.
                this.IsVisible = true;
            }

        }


        public ICommand CloseCommand
        {
            get
            {
                return new RelayCommand<Window>((Window window) => CloseExecute(window));
            }
        }

        private void CloseExecute(Window messageWindow)
        {
            // Closes the window directly, without changing IsVisible or message registrations.
            messageWindow.Close();
        }
        #endregion
    }
}
