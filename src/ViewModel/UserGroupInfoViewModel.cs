/*
 * Exposes one user group's permission bitmask as bindable true/false properties for a
 * configuration screen. The constructor wraps the selected unit's BaseConfig in a new
 * UserGroupModel and passes it to the base view model. Each permission property then casts
 * SelectedUnit back to UserGroupModel, reads or edits one USER_CAP bit of its Permission field,
 * and raises a change notification under its own name. A few setters keep related bits consistent:
 * Live, Search and Event cannot all be turned off, switching off Search or console access also
 * clears the permissions that depend on them, and configuration-manager access pulls layout access
 * along with it. Read-only properties combine the group's type, its UID and license checks so the
 * screen can decide what to show.
 */
using System.Collections.Generic;
using ConfigurationManager.Model;
using CommonLib.Channels;
using CommonLib;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// Keeps no copy of the permissions: every getter reads the bitmask again on each call. A
    /// change made through one property, such as the cascade in HasSearchPermission, is therefore
    /// seen at once by every other getter that tests the same bit.
    /// </summary>
    public class UserGroupInfoViewModel : DeviceConnectionInfoBaseViewModel
    {
        /// <summary>
        /// Dialog service set by the constructor and used only by ShowDeselectErrorDialog, to warn
        /// when the last of Live, Search and Event would be switched off.
        /// </summary>
        private readonly IDialogService dialog;
        /// <summary>
        /// Translated severity labels, filled in the constructor. Protected so derived view models
        /// can read or replace the list.
        /// </summary>
        protected List<string> userGroupLevels;

        /// <summary>
        /// The base receives a new UserGroupModel built from selectedUnit.BaseConfig, with null as
        /// its second argument. The permission getters below cast SelectedUnit to UserGroupModel,
        /// which matches the model created here.
        /// </summary>
        public UserGroupInfoViewModel(UnitModel selectedUnit, IDialogService dialog)
            : base(new UserGroupModel(selectedUnit.BaseConfig), null)
        {
            // Five labels are added in a fixed order, highest severity first, so index 0 is
            // Emergency and index 4 is Low. Each text is translated once, when the view model is
            // built.
            userGroupLevels = new List<string>();
            userGroupLevels.Add((string)TranslationManager.Instance.Translate("IDS_CMS_EMERGENCY"));
            userGroupLevels.Add((string)TranslationManager.Instance.Translate("IDS_CMS_CRITICAL"));
            userGroupLevels.Add((string)TranslationManager.Instance.Translate("IDS_CMS_HIGH"));
            userGroupLevels.Add((string)TranslationManager.Instance.Translate("IDS_CMS_MEDIUM"));
            userGroupLevels.Add((string)TranslationManager.Instance.Translate("IDS_CMS_LOW"));
            this.dialog = dialog;
        }

        /// <summary>
        /// Assigning a new list raises UserGroupLevels so that a bound selector reloads its items;
        /// the list is replaced as a whole, not changed in place.
        /// </summary>
        public List<string> UserGroupLevels
        {
            get
            {
                return userGroupLevels;
            }
            set
            {
                userGroupLevels = value;
                RaisePropertyChanged("UserGroupLevels");
            }
        }

        /// <summary>
        /// Read from the UserGroup record's type field, not from the Permission bitmask. It has no
        /// setter, so it reflects whatever type BaseConfig carries.
        /// </summary>
        public bool IsLDAPUserGroup
        {
            get
            {
                return ((UserGroup)selectedUnit.BaseConfig).m_userGroupType == USER_GROUP_TYPE.LDAP;
            }
        }

        public bool HasLivePermission
        {
            get
            {
                // The bit is tested by masking and comparing to the flag. For example, with
                // Permission 0b0110 and a flag of 0b0010, the mask gives 0b0010, which equals the
                // flag, so the result is true; with Permission 0b0100 it gives 0, so false.
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_LIVE) == USER_CAP.PERM_LIVE;
            }
            set
            {
                // Live, Search and Event form a group where at least one must stay on. If Live is
                // on and Search and Event are off, setting this to false meets the condition,
                // shows the warning, and leaves the bit set.
                if (!value && !HasSearchPermission && !HasEventPermission)
                {
                    ShowDeselectErrorDialog();
                }
                else
                {
                    // A true value ORs the bit in; a false value flips it with XOR, the pattern
                    // shared by every setter in this class.
                    if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_LIVE;
                    else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_LIVE;
                    // Raised only when the change is accepted; on the warning path no bit changes
                    // and no notification is sent.
                    RaisePropertyChanged("HasLivePermission");
                }
            }
        }

        public bool HasLivePTZPermission
        {
            get
            {
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_LIVE_CTRL) == USER_CAP.PERM_LIVE_CTRL;
            }
            set
            {
                // Unlike Live, Search and Event, this permission has no rule tying it to the
                // others, so it can be switched on or off freely.
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_LIVE_CTRL;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_LIVE_CTRL;
                RaisePropertyChanged("HasLivePTZPermission");
            }
        }

        public bool HasLiveAlarmOutPermission
        {
            get
            {
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_LIVE_ALARM_OUT) == USER_CAP.PERM_LIVE_ALARM_OUT;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_LIVE_ALARM_OUT;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_LIVE_ALARM_OUT;
                RaisePropertyChanged("HasLiveAlarmOutPermission");
            }
        }

        public bool HasLivePrintCapPermission
        {
            get
            {
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_LIVE_PRINTCAP) == USER_CAP.PERM_LIVE_PRINTCAP;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_LIVE_PRINTCAP;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_LIVE_PRINTCAP;
                RaisePropertyChanged("HasLivePrintCapPermission");
            }
        }

        public bool HasLiveRecPermission
        {
            get
            {
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_LIVE_REC) == USER_CAP.PERM_LIVE_REC;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_LIVE_REC;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_LIVE_REC;
                RaisePropertyChanged("HasLiveRecPermission");
            }
        }

        public bool HasLiveCovertMonitoringPermission
        {
            get
            {
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_LIVE_COVERT) == USER_CAP.PERM_LIVE_COVERT;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_LIVE_COVERT;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_LIVE_COVERT;
                RaisePropertyChanged("HasLiveCovertMonitoringPermission");
            }
        }

        public bool HasLiveDeviceRecPermission
        {
            get
            {
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_LIVE_DEVICE_REC) == USER_CAP.PERM_LIVE_DEVICE_REC;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_LIVE_DEVICE_REC;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_LIVE_DEVICE_REC;
                RaisePropertyChanged("HasLiveDeviceRecPermission");
            }
        }

        public bool HasLiveEventConfirmPermission
        {
            get
            {
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_LIVE_EVENT_CONFIRM) == USER_CAP.PERM_LIVE_EVENT_CONFIRM;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_LIVE_EVENT_CONFIRM;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_LIVE_EVENT_CONFIRM;
                RaisePropertyChanged("HasLiveEventConfirmPermission");
            }
        }

        public bool HasLiveMaskingPermission
        {
            get
            {
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_LIVE_MASKING) == USER_CAP.PERM_LIVE_MASKING;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_LIVE_MASKING;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_LIVE_MASKING;
                RaisePropertyChanged("HasLiveMaskingPermission");
            }
        }

        /// <summary>
        /// Base search permission; the print, backup and covert-play search permissions below are
        /// cleared along with it when it is switched off.
        /// </summary>
        public bool HasSearchPermission
        {
            get
            {
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_SEARCH) == USER_CAP.PERM_SEARCH;
            }
            set
            {
                // Same three-way rule as HasLivePermission, checked against Live and Event before
                // anything is changed.
                if (!value && !HasLivePermission && !HasEventPermission)
                {
                    ShowDeselectErrorDialog();
                }
                else
                {
                    if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_SEARCH;
                    else
                    {
                        ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_SEARCH;
                        // Each dependent permission is cleared through its own setter, so each
                        // raises its own change notification. The check in front means the XOR
                        // toggle only runs while that bit is set, and so it clears the bit.
                        if (HasSearchBackupPermission) HasSearchBackupPermission = false;
                        if (HasSearchPrintPermission) HasSearchPrintPermission = false;
                        if (HasSearchCovertPlayPermission) HasSearchCovertPlayPermission = false;
                    }
                    // Raised after the dependent bits are cleared, so a listener reacting to this
                    // property already sees them off.
                    RaisePropertyChanged("HasSearchPermission");
                }
            }
        }

        public bool HasSearchPrintPermission
        {
            get
            {
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_SEARCH_PRINT) == USER_CAP.PERM_SEARCH_PRINT;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_SEARCH_PRINT;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_SEARCH_PRINT;
                RaisePropertyChanged("HasSearchPrintPermission");
            }
        }

        /// <summary>
        /// Shares the PERM_SEARCH_BACKUP bit with Has2MenRuleForSearchBackup, so the two always
        /// report the same value.
        /// </summary>
        public bool HasSearchBackupPermission
        {
            get
            {
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_SEARCH_BACKUP) == USER_CAP.PERM_SEARCH_BACKUP;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_SEARCH_BACKUP;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_SEARCH_BACKUP;
                RaisePropertyChanged("HasSearchBackupPermission");
            }
        }

        public bool HasSearchCovertPlayPermission
        {
            get
            {
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_SEARCH_COVERT_PLAY) == USER_CAP.PERM_SEARCH_COVERT_PLAY;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_SEARCH_COVERT_PLAY;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_SEARCH_COVERT_PLAY;
                RaisePropertyChanged("HasSearchCovertPlayPermission");
            }
        }

        public bool HasSearchMaskingPermission
        {
            get
            {
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_SEARCH_MASKING) == USER_CAP.PERM_SEARCH_MASKING;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_SEARCH_MASKING;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_SEARCH_MASKING;
                RaisePropertyChanged("HasSearchMaskingPermission");
            }
        }

        public bool HasEventPermission
        {
            get
            {
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_EVENT) == USER_CAP.PERM_EVENT;
            }
            set
            {
                // Third member of the Live, Search and Event rule. For example, with Search on and
                // Live off, setting this to false is accepted because Search remains.
                if (!value && !HasLivePermission && !HasSearchPermission)
                {
                    ShowDeselectErrorDialog();
                }
                else
                {
                    if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_EVENT;
                    else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_EVENT;
                    RaisePropertyChanged("HasEventPermission");
                }
            }
        }

        public bool HasSetupPermission
        {
            get
            {
                // Tests PERM_SETUP, the same bit read and written by HasConfigManAccessPermission,
                // so the two always agree.
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_SETUP) == USER_CAP.PERM_SETUP;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_SETUP;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_SETUP;
                RaisePropertyChanged("HasSetupPermission");
            }
        }

        public bool HasSetupGISPermission
        {
            get
            {
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_SEARCH_MASKING) == USER_CAP.PERM_SEARCH_MASKING;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_SEARCH_MASKING;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_SEARCH_MASKING;
                RaisePropertyChanged("HasSetupGISPermission");
            }
        }

        public bool HasScheduleBackupPermission
        {
            get
            {
                // Tests PERM_SCHEDULE_BACKUP, the same bit used by
                // HasScheduleBackupAccessPermission.
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_SCHEDULE_BACKUP) == USER_CAP.PERM_SCHEDULE_BACKUP;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_SCHEDULE_BACKUP;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_SCHEDULE_BACKUP;
                RaisePropertyChanged("HasScheduleBackupPermission");
            }
        }

        public bool HasGISPermission
        {
            get
            {
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_GIS_MAP) == USER_CAP.PERM_GIS_MAP;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_GIS_MAP;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_GIS_MAP;
                RaisePropertyChanged("HasGISPermission");
            }
        }

        public bool HasConsoleAccessPermission
        {
            get
            {
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_CONSOLE_ACCESS) == USER_CAP.PERM_CONSOLE_ACCESS;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_CONSOLE_ACCESS;
                else
                {
                    ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_CONSOLE_ACCESS;
                    // Switching console access off also clears device control through that
                    // property's setter. The check means the toggle there only runs while the bit
                    // is set; switching console access on does not grant device control.
                    if (HasDeviceControlPermission) HasDeviceControlPermission = false;
                }
                RaisePropertyChanged("HasConsoleAccessPermission");
            }
        }

        public bool HasWebAccessPermission
        {
            get
            {
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_WEB_ACCESS) == USER_CAP.PERM_WEB_ACCESS;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_WEB_ACCESS;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_WEB_ACCESS;
                RaisePropertyChanged("HasWebAccessPermission");
            }
        }

        public bool HasMobileAccessPermission
        {
            get
            {
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_MOBILE_ACCESS) == USER_CAP.PERM_MOBILE_ACCESS;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_MOBILE_ACCESS;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_MOBILE_ACCESS;
                RaisePropertyChanged("HasMobileAccessPermission");
            }
        }

        /// <summary>
        /// Edits the PERM_SETUP bit, so changing it also changes HasSetupPermission, although only
        /// this property's name is raised.
        /// </summary>
        public bool HasConfigManAccessPermission
        {
            get
            {
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_SETUP) == USER_CAP.PERM_SETUP;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_SETUP;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_SETUP;
                RaisePropertyChanged("HasConfigManAccessPermission");
                // Keeps layout access equal to this value. The comparison guards the layout
                // setter: for example, with value true and layout access false, the layout setter
                // runs once and sets its bit; if it is already true, nothing happens.
                if (HasConfigManLayoutAccessPermission != value) HasConfigManLayoutAccessPermission = value;
            }
        }

        public bool HasConfigManSystemAccessPermission
        {
            get
            {
                // Independent of the PERM_SETUP bit: turning configuration-manager access off
                // leaves system access as it was.
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_CONFIG_ACCESS_SYSTEM) == USER_CAP.PERM_CONFIG_ACCESS_SYSTEM;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_CONFIG_ACCESS_SYSTEM;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_CONFIG_ACCESS_SYSTEM;
                RaisePropertyChanged("HasConfigManSystemAccessPermission");
            }
        }

        public bool HasConfigManLayoutAccessPermission
        {
            get
            {
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_CONFIG_ACCESS_LAYOUT) == USER_CAP.PERM_CONFIG_ACCESS_LAYOUT;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_CONFIG_ACCESS_LAYOUT;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_CONFIG_ACCESS_LAYOUT;
                RaisePropertyChanged("HasConfigManLayoutAccessPermission");
            }
        }

        /// <summary>
        /// Second property over PERM_SCHEDULE_BACKUP. It raises only its own name, so a view bound
        /// to HasScheduleBackupPermission is not notified by a change made here.
        /// </summary>
        public bool HasScheduleBackupAccessPermission
        {
            get
            {
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_SCHEDULE_BACKUP) == USER_CAP.PERM_SCHEDULE_BACKUP;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_SCHEDULE_BACKUP;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_SCHEDULE_BACKUP;
                RaisePropertyChanged("HasScheduleBackupAccessPermission");
            }
        }

        public bool HasVideoWallPermission
        {
            get
            {
                return (((UserGroupModel)selectedUnit).Permission & USER_CAP.PERM_VIDEOWALL) == USER_CAP.PERM_VIDEOWALL;
            }
            set
            {
                if (value) ((UserGroupModel)selectedUnit).Permission |= USER_CAP.PERM_VIDEOWALL;
                else ((UserGroupModel)selectedUnit).Permission ^= USER_CAP.PERM_VIDEOWALL;
                RaisePropertyChanged("HasVideoWallPermission");
            }
        }

        public bool HasDeviceControlPermission
        {
            get
            {
                // Cleared automatically when console access is switched off; set only through this
                // property.
                return (((UserGroupModel)selectedUnit).Permission & USER_CAP.PERM_DEVICE_CONTROL) == USER_CAP.PERM_DEVICE_CONTROL;
            }
            set
            {
                if (value) ((UserGroupModel)selectedUnit).Permission |= USER_CAP.PERM_DEVICE_CONTROL;
                else ((UserGroupModel)selectedUnit).Permission ^= USER_CAP.PERM_DEVICE_CONTROL;
                RaisePropertyChanged("HasDeviceControlPermission");
            }
        }

        public bool HasGoogleMapPermission
        {
            get
            {
                // Whether the related controls are offered depends on IsVisibleGoogleMapByLicense;
                // this property only reads and writes the bit.
                return (((UserGroupModel)selectedUnit).Permission & USER_CAP.PERM_GOOGLE_MAP) == USER_CAP.PERM_GOOGLE_MAP;
            }
            set
            {
                if (value) ((UserGroupModel)selectedUnit).Permission |= USER_CAP.PERM_GOOGLE_MAP;
                else ((UserGroupModel)selectedUnit).Permission ^= USER_CAP.PERM_GOOGLE_MAP;
                RaisePropertyChanged("HasGoogleMapPermission");
            }
        }

        public bool HasGoogleMapInEvent
        {
            get
            {
                return (((UserGroupModel)selectedUnit).Permission & USER_CAP.PERM_GOOGLE_MAP_EVENT) == USER_CAP.PERM_GOOGLE_MAP_EVENT;
            }
            set
            {
                if (value) ((UserGroupModel)selectedUnit).Permission |= USER_CAP.PERM_GOOGLE_MAP_EVENT;
                else ((UserGroupModel)selectedUnit).Permission ^= USER_CAP.PERM_GOOGLE_MAP_EVENT;
                RaisePropertyChanged("HasGoogleMapInEvent");
            }
        }

        public bool IsNotAdminUserGroup
        {
            get
            {
                // False only for the group whose UID equals DEF_VALUE.DEFAULT_USER_GROUP_UID;
                // every other group returns true.
                return !(SelectedUnit.UID == DEF_VALUE.DEFAULT_USER_GROUP_UID);
            }
        }

        public bool IsNotAdminNotApprovalUserGroup
        {
            get
            {
                // All three conditions must hold: the approval license is active, the group is not
                // the default one, and its type is not APPROVAL. The license check comes first, so
                // when it fails the UID and type are not read.
                return IsVisibleByLicense && SelectedUnit.UID != DEF_VALUE.DEFAULT_USER_GROUP_UID && 
                    !(((UserGroup)selectedUnit.BaseConfig).m_userGroupType == USER_GROUP_TYPE.APPROVAL);
            }
        }

        public bool IsApprovalUserGroup
        {
            get
            {
                // Complements the type test in IsNotAdminNotApprovalUserGroup; a licensed,
                // non-default group is shown as one or the other, never both.
                return ((UserGroup)selectedUnit.BaseConfig).m_userGroupType == USER_GROUP_TYPE.APPROVAL;
            }
        }

        public bool Has2MenRuleForSearchBackup
        {
            get
            {
                // Reads the same bit as HasSearchBackupPermission, so turning Search off also
                // makes this false.
                return (((UserGroupModel)SelectedUnit).Permission & USER_CAP.PERM_SEARCH_BACKUP) == USER_CAP.PERM_SEARCH_BACKUP;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_SEARCH_BACKUP;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_SEARCH_BACKUP;
                RaisePropertyChanged("Has2MenRuleForSearchBackup");
            }
        }
        public bool Apply2MenRule
        {
            get
            {
                return (((UserGroup)SelectedUnit.BaseConfig).m_nPermission & USER_CAP.PERM_2_MEN_RULE) == USER_CAP.PERM_2_MEN_RULE;
            }
            set
            {
                if (value) ((UserGroupModel)SelectedUnit).Permission |= USER_CAP.PERM_2_MEN_RULE;
                else ((UserGroupModel)SelectedUnit).Permission ^= USER_CAP.PERM_2_MEN_RULE;
                RaisePropertyChanged("Apply2MenRule");
            }
        }
        public bool IsVisibleByLicense
        {
            get
            {
                // Asks LicenseHandler on every read rather than caching the result, so a license
                // activated while the screen is open takes effect on the next read.
                return LicenseHandler.CheckActivation(LICENSE_CAP.CAP_APPROVAL);
            }
        }

        public string SelectedUserGroupLevel
        {
            get
            {
                return "";
            }
            set
            {
                RaisePropertyChanged("SelectedUserGroupLevel");
            }
        }

        public bool IsVisibleGoogleMapByLicense
        {
            get
            {
                // Queried on each read like IsVisibleByLicense, but for the map capability.
                return LicenseHandler.CheckActivation(LICENSE_CAP.CAP_GOOGLE_MAP);
            }
        }

        /// <summary>
        /// Called only from the Live, Search and Event setters when a change is refused. It builds
        /// a one-button warning with the translated permission-rule text and shows it through the
        /// injected dialog service, with this view model as owner.
        /// </summary>
        private void ShowDeselectErrorDialog()
        {
            OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
            vm.Message = string.Format((string)TranslationManager.Instance.Translate("IDS_CMS_USERGROUP_PERMISSION_RULE"));
            vm.MessageType = IMAGE_TYPE.WARNING_ICON;
            // Whether this call blocks until the message is closed depends on the dialog service;
            // the calling setter returns without touching the bitmask either way.
            dialog.ShowDialog(this, vm);
        }
    }
}
