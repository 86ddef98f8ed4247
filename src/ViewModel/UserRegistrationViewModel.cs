/*
 * Presents the user groups and users as a tree for viewing, editing, adding and deleting, and
 * keeps that tree in step with the configuration manager. Edits, inserts and deletes go out as
 * configMan.RequestCall requests. The tree changes only when the messenger delivers GetUnitList,
 * AddUnitList, DeleteUnitList or UpdateUnitList results. Selecting a unit stores a copy of it and
 * builds a matching editor view model in SelectedViewModel. The Apply, Register and Delete
 * commands act on that copy. The editor state is reset on each selection, so validation always
 * starts fresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using System.Windows.Input;

using CommonLib;
using CommonLib.BaseObject;

using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Model;
using ConfigurationManager.View;

using Microsoft.Practices.Unity;
using CommonLib.Channels;

using System.Windows.Controls;
using CommonMenuControlLib.View;
using System.Windows;

namespace ConfigurationManager.ViewModel
{
    public class UserRegistrationViewModel : ConfigViewModel
    {
        /// <summary>
        /// Used only by Instance. It resolves its services from the container but registers no
        /// message handlers and sends no request, so StartService must run before the tree fills.
        /// </summary>
        private UserRegistrationViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();

            // Captured on the creating thread so that later handlers can send child-node changes
            // back to it through BeginInvoke.
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Handlers are registered before the SELECT request goes out, so the GetUnitList reply has
        /// a receiver when it arrives.
        /// </summary>
        public UserRegistrationViewModel(ConfigurationManager.Interface.IConfigurationMan configMan, ConfigurationManager.Interface.IMessengerService messenger, ConfigurationManager.Interface.IDialogService dialog)
        {
            this.configMan = configMan;
            this.messenger = messenger;
            this.dialog = dialog;

            mainThreadDispatcher = Dispatcher.CurrentDispatcher;

            this.messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            this.messenger.Messenger.Register<Message>("AddUnitList", OnAddUnitList);
            this.messenger.Messenger.Register<Message>("DeleteUnitList", OnDeleteUnitList);
            this.messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);

            configMan.RequestCall(REQ_TYPE.SELECT, SUB_REQ_TYPE.UNIT, new List<BaseObj>());
        }

        /// <summary>
        /// Root items of the tree. Each one is a UnitModel cast from EnhancedTreeViewItem, and the
        /// handlers below rely on that cast.
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> Users
        {
            get { return users; }
            set
            {
                users = value;
                RaisePropertyChanged("Users");
            }
        }

        public UnitModel SelectedUnit
        {
            get { return selectedUnit; }
            // A UserGroup is rebuilt around a Copy() of its BaseConfig, and any other unit is
            // stored as value.Copy(). Editing and the Apply request therefore work on this stored
            // object, not on the tree item that was selected.
            set
            {
                if (value.UnitType == (typeof(UserGroup)))
                {
                    selectedUnit = new UnitModel(((UserGroup)value.BaseConfig).Copy());
                }
                else
                {
                    selectedUnit = value.Copy();
                }

                RaisePropertyChanged("SelectedUnit");

                // Runs after SelectedUnit is raised and before IsSelectedUnit, so the editor
                // matches the new selection when bindings read the flag.
                ChangeUserInfoView(selectedUnit);
                RaisePropertyChanged("IsSelectedUnit");
            }
        }

        /// <summary>
        /// Gives bindings the string "No" or "Yes" instead of a bool.
        /// </summary>
        public string IsSelectedUnit { get { if (SelectedUnit == null) return "No"; else return "Yes"; } }

        /// <summary>
        /// Editor for the current selection. It holds a UserGroupInfoViewModel, a
        /// UserInfoViewModel, or null for any other unit type.
        /// </summary>
        public DeviceConnectionInfoBaseViewModel SelectedViewModel
        {
            get { return selectedViewModel; }
            set
            {
                selectedViewModel = value;
                RaisePropertyChanged("SelectedViewModel");
            }
        }

        /// <summary>
        /// Separate editor for a new user. It is filled by AddUserExecute and read by
        /// RegisterExecute.
        /// </summary>
        public UserInfoViewModel AddUser {
            get { return addUser; }
            set { addUser = value; RaisePropertyChanged("AddUser"); }
        }

        private static UserRegistrationViewModel instance = null;

        /// <summary>
        /// Created lazily on first access through the parameterless constructor.
        /// </summary>
        public static UserRegistrationViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new UserRegistrationViewModel();
                return instance;
            }
        }

        /// <summary>
        /// Repeats the constructor's registrations and SELECT request. This is needed again after
        /// StopService or after OnGetUnitList has deregistered itself.
        /// </summary>
        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Message>("AddUnitList", OnAddUnitList);
            messenger.Messenger.Register<Message>("DeleteUnitList", OnDeleteUnitList);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);

            configMan.RequestCall(REQ_TYPE.SELECT, SUB_REQ_TYPE.UNIT, new List<BaseObj>());
        }

        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        /// <summary>
        /// Always reports no pending changes.
        /// </summary>
        public override bool CheckModification()
        {
            return false;
        }

        /// <summary>
        /// Drops every messenger registration for this instance, forces a garbage collection, then
        /// defers to the base class.
        /// </summary>
        public override void Dispose()
        {
            messenger.Messenger.DeRegister(this);
            GC.Collect();
            base.Dispose();
        }

        /// <summary>
        /// Replaces the whole tree from a full unit list. The hierarchy lists UserGroup above User,
        /// and the predicate marks UserGroup units.
        /// </summary>
        protected void OnGetUnitList(Message message)
        {
            List<Type> hierarchy = new List<Type>{ typeof(UserGroup), typeof(User) };
            Users = CMCommUtil.SortUnitListAsUnitModels(message.Payload as IEnumerable<BaseObj>, new EnhancedTreeViewItem(), hierarchy, u => u.UnitType == typeof(UserGroup), null, null, true);

            // MGMT Group 제거
            for (int i = 0; i < Users.Count; i++)
            {
                // Casts every root to UserGroup to test its group type. Only the first GROUP_MGMT
                // root is removed, and then the loop stops.
                if (((UserGroup)((UnitModel)Users[i]).BaseConfig).m_userGroupType == USER_GROUP_TYPE.GROUP_MGMT)
                {
                    Users.Remove(Users[i]);
                    break;
                }
            }

            // Handles one full load per registration. A later reload needs StartService to
            // register this handler again.
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
        }

        /// <summary>
        /// Adds new units under the existing tree. Each unit in the batch is nested under another
        /// unit of the same batch when one is its parent.
        /// </summary>
        private void OnAddUnitList(Message message)
        {
            IEnumerable<BaseObj> addedUnits = (IEnumerable<BaseObj>)message.Payload;

            var addingUnits = addedUnits.ToList();

            ObservableCollection<EnhancedTreeViewItem> addItems = new ObservableCollection<EnhancedTreeViewItem>();
            List<Type> hierarchy = new List<Type> { typeof(UserGroup), typeof(User) };

            // The predicate is true for a unit whose ParentUuid matches no Uuid in this batch. For
            // example, a batch of group G under the MGMT group and user U under G gives true for G
            // and false for U.
            addItems = CMCommUtil.SortUnitListAsUnitModels(addedUnits, new EnhancedTreeViewItem(), hierarchy,
                x => addingUnits.Exists(y => ((BaseConfig)y).Uuid == x.ParentUuid) == false, null, null, true);

            foreach (UnitModel rootModel in addItems)
            {
                UnitModel parentModel = null;
                // A root whose parent is not found anywhere in the current tree becomes a new
                // top-level item.
                if ((parentModel = CMCommUtil.FindUnitModelByUID(Users, rootModel.ParentUuid)) == null)
                {
                    Users.Add(rootModel);
                }
                else
                {
                    // The child is attached later on the dispatcher thread, while a top-level Add
                    // happens right away on the calling thread.
                    mainThreadDispatcher.BeginInvoke(new Action(() => parentModel.AddChild(rootModel)));
                }
            }
        }

        /// <summary>
        /// Mirrors OnAddUnitList. The batch is grouped the same way, and only each batch root is
        /// removed, since its subtree goes with it.
        /// </summary>
        private void OnDeleteUnitList(Message message)
        {
            IEnumerable<BaseObj> deletedUnits = (IEnumerable<BaseObj>)message.Payload;

            var deletingUnits = deletedUnits.ToList();

            ObservableCollection<EnhancedTreeViewItem> deleteItems = new ObservableCollection<EnhancedTreeViewItem>();
            List<Type> hierarchy = new List<Type> { typeof(UserGroup), typeof(User) };
            
            deleteItems = CMCommUtil.SortUnitListAsUnitModels(
                deletedUnits, new EnhancedTreeViewItem(), hierarchy,
                x => deletingUnits.Exists(y => ((BaseConfig)y).Uuid == x.ParentUuid) == false, null, null, true);

            foreach (UnitModel rootModel in deleteItems)
            {
                UnitModel parentModel = null;
                // With no parent in the tree, the root is looked up by UID among top-level items
                // only. If it is missing, nothing is removed.
                if ((parentModel = CMCommUtil.FindUnitModelByUID(Users, rootModel.ParentUuid)) == null)
                {
                    int deleteIndex = -1;
                    if ((deleteIndex = Users.ToList().FindIndex(u => ((UnitModel)u).UID == rootModel.UID)) >= 0)
                    { 
                        Users.RemoveAt(deleteIndex); 
                    }
                }
                else
                {
                    mainThreadDispatcher.BeginInvoke(new Action(() => parentModel.DeleteChild(rootModel)));
                }
            }
        }

        /// <summary>
        /// Only User and UserGroup entries are kept, and only their Name is copied into the
        /// matching tree node. Units not found in the tree are skipped.
        /// </summary>
        private void OnUpdateUnitList(Message message)
        {
            IEnumerable<BaseConfig> updateUnits =
                (message.Payload as IEnumerable<BaseObj>)
                .Where(e => e.GetType() == typeof(UserGroup) || e.GetType() == typeof(User))
                .Select(e => (BaseConfig)e);

            UnitModel updatedModel;
            foreach (BaseConfig unit in updateUnits)
            {
                updatedModel = CMCommUtil.FindUnitModelByUID(Users, unit.Uuid);
                if (updatedModel != null)
                {
                    updatedModel.Name = unit.Name;
                }
            }

            // The query is lazy, so Count() runs the filter again. The finished notice appears
            // only if the payload held at least one User or UserGroup.
            if (updateUnits.Count() > 0)
            {
                OneBtnMessageViewModel message2 = new OneBtnMessageViewModel();
                message2.Message = (string)TranslationManager.Instance.Translate("STRING_FINISHED");
                message2.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message2);
            }
        }

        /// <summary>
        /// Builds a new editor for each selection, and the old editor's state is discarded.
        /// </summary>
        protected void ChangeUserInfoView(UnitModel selectedUnit)
        {
            if (selectedUnit.UnitType == (typeof(UserGroup)))
                SelectedViewModel = new UserGroupInfoViewModel(selectedUnit, dialog);
            else if (selectedUnit.UnitType == (typeof(User)))
                SelectedViewModel = new UserInfoViewModel(selectedUnit, dialog, configMan);
            else
                SelectedViewModel = null;

            // Resets the new user editor's ID-change, password-confirmation and password-validity
            // flags and clears ConfirmPassword. A newly selected user must confirm a password
            // again before Apply passes CheckUserInfoValidity.
            if (selectedUnit.UnitType == (typeof(User)))
            {
                ((UserInfoViewModel)selectedViewModel).IsIDChanged = false;
                ((UserInfoViewModel)selectedViewModel).IsPasswordConfirmed = false;
                ((UserInfoViewModel)selectedViewModel).IsValidPassword = false;
                ((UserInfoViewModel)selectedViewModel).ConfirmPassword = string.Empty;
                ((UserInfoViewModel)selectedViewModel).IsForAddUser = false;
            }
        }

        #region - ICommand -
        /// <summary>
        /// Each read of the property returns a new RelayCommand.
        /// </summary>
        public ICommand ApplyCommand
        {
            get { return new RelayCommand(new Action(ApplyExecute)); }
        }

        /// <summary>
        /// Sends an UPDATE for the selected copy. A user must first pass CheckUserInfoValidity.
        /// </summary>
        private void ApplyExecute()
        {
            SUB_REQ_TYPE subType;

            if (SelectedUnit == null)
            {
                OneBtnMessageViewModel message = new OneBtnMessageViewModel();
                message.Message = string.Format((string)TranslationManager.Instance.Translate("IDS_CMS_MSG_SELECT_UPDATE_UNIT2"), (string)TranslationManager.Instance.Translate("IDS_CMS_USERGROUP") + " / " + (string)TranslationManager.Instance.Translate("IDS_CMS_USER"));
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message);
                return;
            }

            // UserGroup maps to UNITGROUP, User maps to USER, and any other type maps to NONE. A
            // NONE update is still sent.
            Type unitType = SelectedUnit.UnitType;

            if (unitType == (typeof(UserGroup)))
                subType = SUB_REQ_TYPE.UNITGROUP;
            else if (unitType == (typeof(User)))
                subType = SUB_REQ_TYPE.USER;
            else
                subType = SUB_REQ_TYPE.NONE;

            if (subType == SUB_REQ_TYPE.USER)
            {
                // On failure the validity check has already shown its warning, so the method just
                // returns.
                if (!CheckUserInfoValidity((UserInfoViewModel)selectedViewModel)) return;

                ((User)SelectedUnit.Unit).m_strPassword = ((UserInfoViewModel)SelectedViewModel).Password;
                ((User)selectedUnit.Unit).m_bEncryption = false;
            }
 
            configMan.RequestCall(REQ_TYPE.UPDATE, subType,
                new List<BaseObj> { SelectedUnit.BaseConfig });
        }

        

        /// <summary>
        /// Checks in a fixed order and stops at the first failure, showing one warning. First an ID
        /// change or an empty name, then an unconfirmed password for a non-LDAP user, then password
        /// strength.
        /// </summary>
        private bool CheckUserInfoValidity(UserInfoViewModel userInfo)
        {
            // IsIDChanged blocks saving until it is cleared. ChangeUserInfoView clears it when a
            // user is selected.
            if (userInfo.IsIDChanged || ((User)userInfo.SelectedUnit.BaseConfig).Name.Equals(string.Empty))
            {
                OneBtnMessageViewModel message = new OneBtnMessageViewModel();
                message.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CHECK_DUPLICATE_ID");
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message);
                return false;
            }
            else if (!userInfo.IsPasswordConfirmed && !userInfo.IsLDAPUser)
            {
                OneBtnMessageViewModel message = new OneBtnMessageViewModel();
                message.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_PW");
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message);
                return false;
            }
            else
            {
                // Strength is computed first, then lowered to LOW when the password equals the
                // user's Name.
                SecurityManager.PasswordStrength passwordStrength = SecurityManager.CheckPasswordStrength(userInfo.Password);

                // 기본 비밀번호(ID, Name)을 사용할 경우 비밀번호 강도 low로 설정
                if (((User)userInfo.SelectedUnit.BaseConfig).Name == userInfo.Password)
                    passwordStrength = SecurityManager.PasswordStrength.LOW;

                // An LDAP user with a password of strength NONE passes. An LDAP user whose
                // password equals the name is LOW and fails in the switch below.
                if (userInfo.IsLDAPUser && passwordStrength == SecurityManager.PasswordStrength.NONE)
                    return true;

                // Each strength listed before MID fails with one combined guidance message. MID
                // and HIGH pass. Any strength value not listed reaches the final return true.
                switch (passwordStrength)
                {
                    case SecurityManager.PasswordStrength.NONE:
                    case SecurityManager.PasswordStrength.LOW: // 비밀번호 강도가 LOW
                    case SecurityManager.PasswordStrength.WORDCOMBINATION:
                    case SecurityManager.PasswordStrength.NUMBERCOMBINATION:
                    case SecurityManager.PasswordStrength.NUMBERANDENGLISH:
                    case SecurityManager.PasswordStrength.ENGLISHANDSPECIAL:
                    case SecurityManager.PasswordStrength.LESST5TEXT:
                    case SecurityManager.PasswordStrength.LESST5TEXTANDNUMBER:
                        // 강도Low일 때 기존 설정에 대한 Alert가 아닌 변경할 수 있는 비밀번호 형태에 대한 안내로 변경
                        OneBtnMessageViewModel message = new OneBtnMessageViewModel();
                        message.Message =
                              (string)TranslationManager.Instance.Translate("IDS_CMS_PW_LOW1")
                              + "\n\n- " + (string)TranslationManager.Instance.Translate("IDS_CMS_PW_LOW2")
                              + "\n- " + (string)TranslationManager.Instance.Translate("IDS_CMS_PW_LOW3_NEW")
                              + "\n- " + (string)TranslationManager.Instance.Translate("IDS_CMS_PW_LOW5")
                              + "\n- " + (string)TranslationManager.Instance.Translate("IDS_CMS_PW_LOW6")
                              + "\n- " + (string)TranslationManager.Instance.Translate("IDS_CMS_PW_LOW7")
                              + "\n- " + (string)TranslationManager.Instance.Translate("IDS_CMS_PW_LOW8");

                        message.MessageType = IMAGE_TYPE.WARNING_ICON;
                        dialog.ShowDialog(this, message);
                        return false;

                    case SecurityManager.PasswordStrength.MID: // 비밀번호 강도가 Middle
                    case SecurityManager.PasswordStrength.HIGH: // 비밀번호 강도가 High
                        break;
                }

                return true;
            }
        }

        /// <summary>
        /// Each read of the property returns a new RelayCommand.
        /// </summary>
        public ICommand AddUserGroupCommand
        {
            get { return new RelayCommand(new Action(AddUserGroupExecute)); }
        }

        /// <summary>
        /// Requests a new group under DEFAULT_MGMT_UID. Its name comes from configMan.GetNewName
        /// and its permission is CAP_ACCESS_MONITORING. The tree gains the group only when the
        /// AddUnitList reply arrives.
        /// </summary>
        private void AddUserGroupExecute()
        {
            UserGroup unit = new UserGroup(Guid.Empty, Guid.Empty);
            unit.ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID;
            unit.Name = configMan.GetNewName(unit);
            unit.m_nPermission = USER_CAP.CAP_ACCESS_MONITORING;

            configMan.RequestCall(REQ_TYPE.INSERT, SUB_REQ_TYPE.UNITGROUP, new List<BaseObj>() { unit });
        }

        public ICommand AddUserCommand
        {
            // The command parameter is expected to be the triggering CheckBox.
            get { return new RelayCommand<UIElement>((ui) => AddUserExecute(ui)); }
        }

        /// <summary>
        /// When false, the editor for the selected unit is disabled while the add-user form is
        /// open.
        /// </summary>
        private bool isEnabledUserInfoBaseView = true;
        public bool IsEnabledUserInfoBaseView
        {
            get { return isEnabledUserInfoBaseView; }
            set
            {
                isEnabledUserInfoBaseView = value;
                RaisePropertyChanged("IsEnabledUserInfoBaseView");
            }
        }
        /// <summary>
        /// A null parameter does nothing. Without a selected UserGroup, the CheckBox is unchecked
        /// and a warning is shown.
        /// </summary>
        private void AddUserExecute(UIElement targetUI)
        {
            if (targetUI == null)
                return;

            if (selectedUnit == null || selectedUnit.UnitType != typeof(UserGroup))
            {
                ((CheckBox)targetUI).IsChecked = false;

                OneBtnMessageViewModel message = new OneBtnMessageViewModel()
                {
                    Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_SELECT_USERGROUP"),
                    MessageType = IMAGE_TYPE.WARNING_ICON,
                };
                dialog.ShowDialog(this, message);
            }
            else
            {
                // Opens a blank user editor and disables the base view until CloseUserExecute
                // runs.
                AddUser = new UserInfoViewModel(new UnitModel(new User(Guid.Empty, Guid.Empty)), dialog, configMan);
                IsEnabledUserInfoBaseView = false;
            }
        }

        public ICommand CloseUserCommand
        {
            get { return new RelayCommand(new Action(CloseUserExecute)); }
        }

        private void CloseUserExecute()
        {
            // Re-enables the base view. The AddUser editor and its contents are kept.
            IsEnabledUserInfoBaseView = true;
        }

        public ICommand RegisterCommand
        {
            get { return new RelayCommand(new Action(RegisterExecute)); }
        }

        /// <summary>
        /// Registers the AddUser form as a new user inside the selected group.
        /// </summary>
        private void RegisterExecute()
        {
            if (selectedUnit == null || selectedUnit.UnitType != typeof(UserGroup))
            {
                OneBtnMessageViewModel message = new OneBtnMessageViewModel()
                {
                    Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_SELECT_USERGROUP"),
                    MessageType = IMAGE_TYPE.WARNING_ICON,
                };
                dialog.ShowDialog(this, message);
            }
            else
            {
                // 사용자 등록 버튼 클릭 시 비밀번호 유효성 체크
                if (!CheckUserInfoValidity(AddUser))
                    return;

                // The new user takes the group's permission and uses the group's UID as its
                // parent, so it appears under that group in the tree.
                User unit = (User)AddUser.SelectedUnit.BaseConfig;
                unit.m_nPermission = ((UserGroup)selectedUnit.BaseConfig).m_nPermission;
                unit.ParentUuid = selectedUnit.UID;
                unit.m_strPassword = AddUser.Password;

                configMan.RequestCall(REQ_TYPE.INSERT, SUB_REQ_TYPE.USER, new List<BaseObj>() { unit });
                // Resets the form after the INSERT request so that another user can be registered.
                // The request object and the form no longer share a User.
                AddUser.SelectedUnit = new UserModel(new User(Guid.Empty, Guid.Empty)); // 다시 사용자 등록을 할 수도 있기 때문에 초기화

                AddUser.Password = string.Empty;
                AddUser.ConfirmPassword = string.Empty;
            }
        }

        public ICommand DeleteCommand
        {
            get { return new RelayCommand(new Action(DeleteExecute)); }
        }

        /// <summary>
        /// Refusals are checked in order: no selection, the default user group, a unit named
        /// "admin", and the logged-in user. Each one shows its own warning and returns.
        /// </summary>
        private void DeleteExecute()
        {
            if (selectedUnit == null)
            {
                var message = new OneBtnMessageViewModel();
                message.Message = string.Format((string)TranslationManager.Instance.Translate("IDS_CMS_SELECT_DELETE_UNIT2"), (string)TranslationManager.Instance.Translate("IDS_CMS_USERGROUP") + " / " + (string)TranslationManager.Instance.Translate("IDS_CMS_USER"));
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message);
                return;
            }


            else if (selectedUnit.UID == DEF_VALUE.DEFAULT_USER_GROUP_UID)
            {
                var message = new OneBtnMessageViewModel();
                message.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CANNOT_DEL_GROUP");
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message);
                return;
            }

            else if (selectedUnit.Name == "admin")
            {
                var message = new OneBtnMessageViewModel();
                message.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CANNOT_DEL_ADMINUSER");
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message);
                return;
            }

            else if (selectedUnit.UID == configMan.GetLoginUser().Uuid)
            {
                var message = new OneBtnMessageViewModel();
                message.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CANNOT_DEL_LOGINUSER");
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message);
                return;
            }

            SUB_REQ_TYPE subType;
            Type unitType = selectedUnit.UnitType;

            if (unitType == (typeof(UserGroup)))
                subType = SUB_REQ_TYPE.UNITGROUP;
            else if (unitType == (typeof(User)))
                subType = SUB_REQ_TYPE.USER;
            else
                subType = SUB_REQ_TYPE.NONE;

            // Only UserGroup and User selections ask for confirmation. Answering no cancels the
            // delete.
            if (subType != SUB_REQ_TYPE.NONE)
            {
                var message = new TwoBtnMessageViewModel();
                message.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_DELETE");
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                if (!dialog.ShowDialog(this, message).Value)
                {
                    return;
                }
            }


            // 자식 우선 삭제 처리
            if( subType == SUB_REQ_TYPE.UNITGROUP )
            {
                // The group is looked up among top-level items only, so a group nested deeper does
                // not get its children deleted first.
                var rootModel = (UnitModel)Users.ToList().Find(u => ((UnitModel)u).UID == selectedUnit.UID);

                if (rootModel != null)
                {
                    // All of the group's direct children are deleted in one request with sub type
                    // USER, before the group itself.
                    if (rootModel.Children.Count > 0)
                    {
                        var childrenList = new List<BaseObj>();
                        foreach(UnitModel child in rootModel.Children)
                        {
                            childrenList.Add(child.BaseConfig);
                        }
                        configMan.RequestCall(REQ_TYPE.DELETE, SUB_REQ_TYPE.USER, childrenList);
                    }
                }
            }

            // Deletes the selected unit itself. The tree changes only when the DeleteUnitList
            // reply arrives.
            configMan.RequestCall(REQ_TYPE.DELETE, subType,
                new List<BaseObj>() { (selectedUnit.BaseConfig) });
        }
        #endregion
        /// <summary>
        /// Set by either constructor and used for every request.
        /// </summary>
        private ConfigurationManager.Interface.IConfigurationMan configMan;
        private ConfigurationManager.Interface.IMessengerService messenger;
        private ConfigurationManager.Interface.IDialogService dialog;
        /// <summary>
        /// Thread captured at construction. The add and delete handlers use it to change child
        /// nodes.
        /// </summary>
        private Dispatcher mainThreadDispatcher;

        /// <summary>
        /// Starts empty, so handlers and lookups work before the first full load.
        /// </summary>
        private ObservableCollection<EnhancedTreeViewItem> users = new ObservableCollection<EnhancedTreeViewItem>();
        private UnitModel selectedUnit = null;
        private DeviceConnectionInfoBaseViewModel selectedViewModel = null;
        private UserInfoViewModel addUser = null;
    }
}
