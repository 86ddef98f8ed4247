/*
 * Edits one side of an event email's receivers, the To list or the CC list depending on IsCc.
 * Assigning EventEmailInfo loads its receivers into a working list for the current side and a
 * snapshot of both sides, and fills group and user names from the Users tree. The add commands
 * validate either a picked user's email or a typed address and append it to the working list, or
 * else show a warning dialog. The delete command removes an entry. Apply writes the working list
 * back into EventEmailInfo and replaces only this side's receivers.
 */
using CommonLib.Channels;
using static CommonLib.Channels.Email;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using LogLib;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace ConfigurationManager.ViewModel
{
    public class EventEmailUserViewModel : ObservableObject
    {
        #region Member Variable
        private readonly IConfigurationMan configMan;
        private readonly IMessengerService messenger;
        /// <summary>
        /// Used only to show the one-button warning dialog when an add is rejected.
        /// </summary>
        private readonly IDialogService dialog;

        #endregion

        #region Constructor
        public EventEmailUserViewModel(IConfigurationMan configMan, IMessengerService messenger, IDialogService dialog)
        {
            this.configMan = configMan;
            this.messenger = messenger;
            this.dialog = dialog;
        }
        #endregion

        #region Property
        private EmailModel eventEmailInfo;
        public EmailModel EventEmailInfo
        {
            get { return eventEmailInfo; }
            set
            {
                this.eventEmailInfo = value;
                RaisePropertyChanged("EventEmailInfo");
                // This call runs after the field is stored, so SetReceiverInfo reads the new
                // value. Users and IsCc must already be assigned, because the name lookup walks
                // Users and the split compares each receiver against IsCc.
                SetReceiverInfo();
            }
        }

        private ObservableCollection<EnhancedTreeViewItem> users;
        public ObservableCollection<EnhancedTreeViewItem> Users
        {
            get { return users; }
            set
            {
                this.users = value;
                RaisePropertyChanged("Users");
            }
        }

        private UnitModel selectedUser;
        public UnitModel SelectedUser
        {
            get { return selectedUser; }
            set
            {
                this.selectedUser = value;
                RaisePropertyChanged("SelectedUser");
            }
        }

        private string newEmailAddr = "";
        public string NewEmailAddr
        {
            get { return newEmailAddr; }
            set
            {
                this.newEmailAddr = value;
                RaisePropertyChanged("NewEmailAddr");
            }
        }

        private bool isCc;
        public bool IsCc
        {
            get { return isCc; }
            set
            {
                this.isCc = value;
                RaisePropertyChanged("IsCc");
            }
        }

        /// <summary>
        /// Holds both sides as they were loaded and backs the cross-side duplicate check. The add
        /// and delete commands never change it.
        /// </summary>
        private ObservableCollection<ReceiverModel> lstAllReceiverModel = new ObservableCollection<ReceiverModel>();
        public ObservableCollection<ReceiverModel> LstAllReceiverModel
        {
            get { return lstAllReceiverModel; }
            set
            {
                this.lstAllReceiverModel = value;
                RaisePropertyChanged("LstAllReceiverModel");
            }
        }

        /// <summary>
        /// The working list for the side being edited. The add commands cap it at five entries, and
        /// Apply copies it back into EventEmailInfo.
        /// </summary>
        private ObservableCollection<ReceiverModel> lstReceiverModel = new ObservableCollection<ReceiverModel>();
        public ObservableCollection<ReceiverModel> LstReceiverModel
        {
            get { return lstReceiverModel; }
            set
            {
                this.lstReceiverModel = value;
                RaisePropertyChanged("LstReceiverModel");
            }
        }

        /// <summary>
        /// Adds to the existing lists rather than replacing them. Every receiver goes into the
        /// snapshot, and only those whose CC flag equals IsCc go into the working list.
        /// </summary>
        private void SetReceiverInfo()
        {
            ReceiverModel tmpModel;
            foreach (Receiver receiver in EventEmailInfo.LstReceiver)
            {
                tmpModel = new ReceiverModel(receiver);
                tmpModel = FindReceiverInfo(tmpModel, receiver.m_nUserGuID);
                if (receiver.m_bCC == IsCc)
                {
                    LstReceiverModel.Add(tmpModel);
                }
                LstAllReceiverModel.Add(tmpModel);
            }
        }

        /// <summary>
        /// Treats each top-level item of Users as a group and its children as users. It copies the
        /// names of the first child whose UID matches into the given model, which it returns. When
        /// nothing matches, both names are left empty.
        /// </summary>
        private ReceiverModel FindReceiverInfo(ReceiverModel model, Guid UserUuID)
        {
            string groupName = "";
            string userName = "";

            for (int i = 0; i < Users.Count; i++)
            {
                for (int j = 0; j < Users[i].Children.Count; j++)
                {
                    if (((UnitModel)Users[i].Children[j]).UID == UserUuID)
                    {
                        groupName = ((UnitModel)Users[i]).Name;
                        userName = ((UnitModel)Users[i].Children[j]).Name;
                        break;
                    }
                }
                // The inner break leaves only the child loop, so this check stops the group loop
                // once a name has been found.
                if (userName != "")
                    break;
            }

            model.UserName = userName;
            model.UserGroupName = groupName;

            return model;
        }

        #endregion

        #region AddReceiverEmail
        public ICommand AddUserEmailCommand
        {
            get
            {
                return new RelayCommand(() => AddUserEmailExecute());
            }
        }
        private void AddUserEmailExecute()
        {
            string msg = "";
            // Rejects the action when nothing is selected or the selection is a group rather than
            // a User.
            if (SelectedUser == null || SelectedUser.UnitType != typeof(User))
                msg = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_NOITEM_SELECT");
            else
            {
                if (((User)SelectedUser.BaseConfig).m_strEmail == "") //Email empty
                    msg = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_EMPTY_EMAIL");
                else if (!CheckEmailAddress(((User)SelectedUser.BaseConfig).m_strEmail)) //duplicated email
                    msg = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_DUPLICATE_EMAIL");
                else if(!CheckAllEmailAddress(((User)SelectedUser.BaseConfig).m_strEmail))
                {
                    // The address is already somewhere in the loaded snapshot. When editing To
                    // (IsCc false), the extra line uses the CC text; when editing CC, it uses the
                    // TO text.
                    msg = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_DUPLICATE_EMAIL");
                    if (!isCc)
                        msg += "\n" + (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_DUPLICATE_EMAIL_CC");
                    else
                        msg += "\n" + (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_DUPLICATE_EMAIL_TO");
                }
                else if (!IsValidEmailFormat(((User)SelectedUser.BaseConfig).m_strEmail)) //wrong email format
                    msg = (string)TranslationManager.Instance.Translate("IDS_CMS_INVALID_EMAIL");
                else if (LstReceiverModel.Count == 5)
                    msg = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CANNOT_5EMAIL");
                else
                {
                    // Reached only after every check passes, in this order: not empty, not in the
                    // working list, not in the snapshot, valid format, and fewer than five
                    // entries. With five entries already listed, a sixth is refused.
                    Receiver NewReceiver = new Receiver();
                    // Keeps the user's GUID so that Apply writes the receiver back linked to that
                    // user, and so that FindReceiverInfo can fill in its names.
                    NewReceiver.m_nUserGuID = SelectedUser.UID;
                    NewReceiver.m_strAddress = ((User)SelectedUser.BaseConfig).m_strEmail;
                    NewReceiver.m_bCC = IsCc;

                    ReceiverModel model = new ReceiverModel(NewReceiver);
                    model = FindReceiverInfo(model, NewReceiver.m_nUserGuID);
                    LstReceiverModel.Add(model);

                    // Returning here skips the warning dialog, which is shown only when msg was
                    // set.
                    return;
                }
            }
            //Error, Waring Message
            OneBtnMessageViewModel obmv = new OneBtnMessageViewModel();
            obmv.Message = msg;
            obmv.MessageType = IMAGE_TYPE.WARNING_ICON;
            dialog.ShowDialog(this, obmv);
        }


        public ICommand AddEmailCommand
        {
            get
            {
                return new RelayCommand(() => AddEmailExecute());
            }
        }
        private void AddEmailExecute()
        {
            string msg = "";
            // The checks run in the same order as for a picked user. The typed text is compared as
            // entered, with no trimming.
            if (newEmailAddr == "") //Email empty
                msg = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_EMPTY_EMAIL");
            else if (!CheckEmailAddress(newEmailAddr)) //duplicated email
                msg = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_DUPLICATE_EMAIL");
            else if (!CheckAllEmailAddress(newEmailAddr))
            {
                msg = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_DUPLICATE_EMAIL");
                if (!isCc)
                    msg += "\n" + (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_DUPLICATE_EMAIL_CC");
                else
                    msg += "\n" + (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_DUPLICATE_EMAIL_TO");
            }
            else if (!IsValidEmailFormat(newEmailAddr)) //wrong email format
                msg = (string)TranslationManager.Instance.Translate("IDS_CMS_INVALID_EMAIL");
            else if (LstReceiverModel.Count == 5)
                msg = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CANNOT_5EMAIL");
            else
            {
                Receiver NewReceiver = new Receiver();
                // A typed address gets no GUID and no name lookup, so its group and user names
                // stay as the ReceiverModel constructor left them.
                NewReceiver.m_strAddress = NewEmailAddr;
                NewReceiver.m_bCC = IsCc;

                ReceiverModel model = new ReceiverModel(NewReceiver);
                LstReceiverModel.Add(model);

                // Clearing through the property raises the change notification, so the bound input
                // box is emptied.
                NewEmailAddr = ""; //input form clear
                return;
            }

            //Error, Waring Message
            OneBtnMessageViewModel obmv = new OneBtnMessageViewModel();
            obmv.Message = msg;
            obmv.MessageType = IMAGE_TYPE.WARNING_ICON;
            dialog.ShowDialog(this, obmv);
        }
        /// <summary>
        /// Compares with string equality, which is exact and case-sensitive. Addresses that differ
        /// only in letter case count as different.
        /// </summary>
        private bool CheckEmailAddress(string address)
        {
            foreach (ReceiverModel model in LstReceiverModel)
            {
                if (model.Address == address)
                    return false;
            }
            return true;
        }
        private bool CheckAllEmailAddress(string address)
        {
            foreach (ReceiverModel model in LstAllReceiverModel)
            {
                if (model.Address == address)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Accepts word characters, hyphens and dots before the @. After it comes either a
        /// bracketed numeric prefix or one or more dot-terminated labels, then a final part of 2 to
        /// 4 letters or 1 to 3 digits, with an optional closing bracket. A final part of five
        /// letters fails.
        /// </summary>
        private bool IsValidEmailFormat(string addr)
        {
            return Regex.IsMatch(addr, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
        }
        #endregion

        #region DeleteEmailAddr
        public RelayCommand<object> DeleteEmailCommand
        {
            get
            {
                // Each read of the property builds a new command object.
                return new RelayCommand<object>(DeleteEmailExecute);
            }
        }
        private void DeleteEmailExecute(object obj)
        {
            // The parameter must be a ReceiverModel from the working list. The snapshot keeps the
            // removed address, so adding it again fails the snapshot duplicate check until
            // receivers are reloaded.
            LstReceiverModel.Remove((ReceiverModel)obj);
        }
        #endregion

        #region ApplyCommand
        public ICommand ApplyCommand
        {
            get
            {
                return new RelayCommand(() => ApplyExecute());
            }
        }
        private void ApplyExecute()
        {
            // Walks backwards so that RemoveAt does not shift entries that are still to be
            // visited. For example, with [To A, CC B, To C] and IsCc false, index 2 removes C,
            // index 1 keeps B, and index 0 removes A, which leaves [CC B].
            for (int i = EventEmailInfo.LstReceiver.Count - 1; i >= 0; i--)
            {
                if (EventEmailInfo.LstReceiver[i].m_bCC == IsCc) //remove own cc or to
                    EventEmailInfo.LstReceiver.RemoveAt(i);
            }

            Receiver tmpReceiver;
            // Every working entry was created with CC equal to IsCc, so these appended receivers
            // fill the slots that the loop above cleared. The other side's receivers keep their
            // positions ahead of them.
            foreach (ReceiverModel model in LstReceiverModel)
            {
                tmpReceiver = new Receiver();
                tmpReceiver.m_nUserGuID = model.UserGuID;
                tmpReceiver.m_bCC = model.CC;
                tmpReceiver.m_strAddress = model.Address;
                EventEmailInfo.LstReceiver.Add(tmpReceiver);
            }

            EventOptionViewModel.Instance.InitUserID();
        }
        #endregion
    }
}
