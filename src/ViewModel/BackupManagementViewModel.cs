/*
 * Backs the backup-list configuration screen as a single shared instance. StartService subscribes
 * handlers to messenger topics and then asks the configuration manager for the unit list and the
 * backup list. The replies come back through those handlers, which fill AssignmentBackupViewModel
 * (the backup tree) and Schedules (the schedule combo box). The add, delete and apply commands
 * only send requests, and the tree changes when the matching Add/Update/DeleteBackupScheduleList
 * message arrives. SelectedBackup holds the edited copy of the chosen backup, which ApplyExecute
 * sends. StopService deregisters and clears the selection, so StartService must run again before
 * messages are handled.
 */
using CommonLib;
using CommonLib.Channels;
using CommonLib.Resource;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Microsoft.Practices.Unity;
using SBCommonLib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using Message = ConfigurationManager.Infrastructure.Message;

namespace ConfigurationManager.ViewModel {

	public class BackupManagementViewModel : ConfigViewModel {

        #region  인터페이스 변수

		/// <summary>
		/// The three services are resolved from the application's Unity container once, in the
		/// private constructor.
		/// </summary>
		private IConfigurationMan configMan;
		private IMessengerService messenger;
		private IDialogService dialog;

	    #endregion

        #region 변수

		/// <summary>
		/// Created on the first read of Instance and reused after that.
		/// </summary>
		private static BackupManagementViewModel instance;
		/// <summary>
		/// Wraps the result of Copy() on the chosen item's Backup, not the tree item itself, so
		/// edits here reach the server only through ApplyExecute.
		/// </summary>
		private BackupModel selectedBackup;
		private AssignmentBackupViewModel assignmentBackupViewModel;

        private BackupOptionViewModel backupOptionViewModel;
        private BackupStatusViewModel backupStatusViewModel;

		/// <summary>
		/// Combo box contents: index 0 is always "Always", followed by one name per entry of
		/// Schedules in the same order. This is why ScheduleSelIdx equals the position in Schedules
		/// plus one.
		/// </summary>
		private ObservableCollection<EnhancedTreeViewItem> schedules;
		private List<string> cbo_Schedule_Item;
        /// <summary>
        /// The last GetUnitList message, kept so GetBackupScheduleList can reapply unit assignments
        /// when a backup list arrives later.
        /// </summary>
        private Message AllUnitList;

	    #endregion

        #region 싱글톤 생성자

        /// <summary>
        /// Singleton instance
        /// </summary>
        public static BackupManagementViewModel Instance {
			get {
				if(instance == null)
					instance = new BackupManagementViewModel();
				return instance;
			}
		}

		/// <summary>
		/// Private constructor
		/// </summary>
		private BackupManagementViewModel() {
			this.configMan = App.GetContainer().Resolve<IConfigurationMan>();
			this.messenger = App.GetContainer().Resolve<IMessengerService>();
			this.dialog = App.GetContainer().Resolve<IDialogService>();

			// The tree view model is built once here and lives as long as the singleton.
			this.assignmentBackupViewModel = new AssignmentBackupViewModel(this.messenger, false);
			this.cbo_Schedule_Item = new List<string>();
		}

		#endregion

        #region 서비스 구간

        public override void StartService() {
			// The handlers are registered before the two read requests below are sent, so the
			// replies to those requests have a handler.
			this.messenger.Messenger.Register<Message>("GetUnitList", this.OnGetUnitList);
			this.messenger.Messenger.Register<Message>("GetBackupScheduleList", this.GetBackupScheduleList);
			this.messenger.Messenger.Register<Message>("AddBackupScheduleList", this.AddBackupScheduleList);
			this.messenger.Messenger.Register<Message>("UpdateBackupScheduleList", this.UpdateBackupScheduleList);
			this.messenger.Messenger.Register<Message>("DeleteBackupScheduleList", this.DeleteBackupScheduleList);
			this.messenger.Messenger.Register<Message>("UpdateUnitList", this.OnUpdateUnitList);
			this.messenger.Messenger.Register<Message>("AfterSelectedUnitFromAssignBackupTree", this.AfterSelectedUnit);

            this.messenger.Messenger.Register<Message>("UseDevicesName", this.OnChangeUseDeviceNameOption);

			// request unit list
			this.configMan.RequestCall(REQ_TYPE.REQ_READ, SUB_REQ_TYPE.Unit, new List<BaseObj>());
			// request scheudle list
			this.configMan.RequestCall(REQ_TYPE.REQ_READ, SUB_REQ_TYPE.BACKUP_LIST, new List<BaseObj>());

			// AssignmentBackupViewModel and SelectedBackup may already hold state from an earlier
			// session, so the view re-reads this property on start.
			this.RaisePropertyChanged("IsBackupEnabled");
		}


		public override void StopService() {
			this.messenger.Messenger.DeRegister(this);
			// Clearing through the property rather than the field also raises every dependent
			// change notification.
			SelectedBackup = null;
		}

		/// <summary>
		/// Always false, so leaving this screen never triggers an unsaved-changes prompt.
		/// </summary>
		public override bool CheckModification() {
			return false;
		}
        #endregion

        #region property

        public BackupModel SelectedBackup {
			get { return this.selectedBackup; }
			set {
				// A null value stays null. Each other property listed below depends on the
				// selection, so it is re-announced.
				this.selectedBackup = value == null ? null : new BackupModel(value.Backup.Copy());
				this.RaisePropertyChanged("SelectedBackup");
				this.RaisePropertyChanged("Cbo_Schedule_Item");
				this.RaisePropertyChanged("ScheduleSelIdx");
				this.RaisePropertyChanged("isWeeklySchedule");
				this.RaisePropertyChanged("IsFilePathNetDrive");
			}
		}

        public AssignmentBackupViewModel AssignmentBackupViewModel {
            get { return this.assignmentBackupViewModel; }
            set {
                this.assignmentBackupViewModel = value;
                RaisePropertyChanged("AssignmentBackupViewModel");
            }
        }

        public BackupOptionViewModel BackupOptionViewModel
        {
            get { return this.backupOptionViewModel; }
            set
            {
                this.backupOptionViewModel = value;
                RaisePropertyChanged("BackupOptionViewModel");
            }
        }

        public BackupStatusViewModel BackupStatusViewModel
        {
            get { return this.backupStatusViewModel; }
            set
            {
                this.backupStatusViewModel = value;
                RaisePropertyChanged("BackupStatusViewModel");
            }
        }

        public bool IsBackupEnabled
        {
            get
            {
                // True only when the tree holds at least one backup and a backup is selected.
                return this.AssignmentBackupViewModel.RootUnits.Count > 0 && this.SelectedBackup != null ? true : false; 
            }
        }
        #endregion

        #region schedule

		public ObservableCollection<EnhancedTreeViewItem> Schedules {
			get { return this.schedules; }
			set {
				this.schedules = value;
				// Each assignment rebuilds the combo list. For example, schedules [Night, Weekend]
				// give ["Always", "Night", "Weekend"]. Every item must be a UnitModel, otherwise
				// the cast in the loop throws.
				List<string> items = new List<string> { "Always" };
				foreach(UnitModel schedule in this.schedules)
					items.Add(schedule.Name);
				this.Cbo_Schedule_Item = items;
				this.RaisePropertyChanged("Schedules");
			}
		}

		public List<string> Cbo_Schedule_Item {
			get {
				return this.cbo_Schedule_Item;
			}
			set {
				this.cbo_Schedule_Item = value;
				this.RaisePropertyChanged("Cbo_Schedule_Item");
			}
		}

		public int ScheduleSelIdx {
			get {
				// The getter returns -1 when nothing is selected. It returns 0 when ScheduleUuID
				// matches no listed schedule, which includes the Always UID. Otherwise it returns
				// the matching position plus one, and the last match wins. For example, a UID
				// equal to Schedules[1].UID gives 2.
				if(this.SelectedBackup == null)
					return -1;

				int index = 0;
				for(int i = 0; i < this.Schedules.Count; ++i) {
					if(((UnitModel)this.Schedules[i]).UID == this.SelectedBackup.ScheduleUuID)
						index = i + 1; // A "index+1" to account for the item "Always"
				}
				return index;
			}
			set {
				// 0 ("Always") and -1 both store the Always schedule UID. Any other value v
				// selects Schedules[v - 1], so 2 stores Schedules[1].UID.
				if(value == 0 || value == -1) {
					this.SelectedBackup.ScheduleUuID = configMan.GetAlwaysScheduleUID();
				}
				else {
					this.SelectedBackup.ScheduleUuID = ((UnitModel)this.Schedules[value - 1]).UID;
				}
				this.RaisePropertyChanged("ScheduleSelIdx");
				this.RaisePropertyChanged("isWeeklySchedule");
			}
		}

		public bool isWeeklySchedule {
			get {
				// Indexes 0 and -1 are not real schedules. Otherwise the getter index is reused to
				// find the ScheduleInfo, and its time cycle is checked for WEEKLY.
				if(this.ScheduleSelIdx == -1 || this.ScheduleSelIdx == 0)
					return false;
				return ((ScheduleInfo)((UnitModel)schedules[this.ScheduleSelIdx - 1]).Unit).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.WEEKLY;
			}
		}

        public bool IsFilePathNetDrive
        {
            get
            {
                // Reading this property writes a value: for a non-local drive, the name returned
                // by IsLocalDrive is stored in SelectedBackup.NasLocation. The drive is the first
                // two characters of FileLocation, for example "Z:" from "Z:\Backup".
                if (selectedBackup != null)
                {
                    string driveName = selectedBackup.FileLocation.Substring(0, 2);
                    string outputName = "";

                    bool isLocalDrive = SBCommonLib.NasCtrlClass.IsLocalDrive(driveName, ref outputName);
                    if (!isLocalDrive)
                        SelectedBackup.NasLocation = outputName;

                    return !isLocalDrive;
                }
                else
                    return false;
            }
        }

		private void AfterSelectedUnit(Message message) {
			// The payload must be a BackupModel. The setter stores a wrapper around its Copy()
			// result.
			this.SelectedBackup = (BackupModel)message.Payload;
			this.RaisePropertyChanged("IsBackupEnabled");
		}
        #endregion
        #region command

        /// <summary>
        /// Add service item command
        /// </summary>
        public ICommand AddBackupCommand {
            get {
                // Each read creates a new RelayCommand bound to the execute method. The same
                // pattern is used for every command below.
                return new RelayCommand(this.AddBackupExecute);
            }
        }

        /// <summary>
        /// Add service item execute method
        /// </summary>
        private void AddBackupExecute() {
			// The new list gets the next free "BackupN" name and the Always schedule. It appears
			// in the tree only when the AddBackupScheduleList reply arrives.
			SBBackupList backup = new SBBackupList();
			backup.m_strBackupListName = this.GetNewName();
			backup.m_nScheduleUuID = configMan.GetAlwaysScheduleUID();
			this.configMan.RequestCall(REQ_TYPE.REQ_ADD_NEW_UNIT, SUB_REQ_TYPE.BACKUP_LIST, new List<BaseObj> { backup });
        }

        /// <summary>
        /// Check if new configured service item name is valid
        /// </summary>
        /// <returns></returns>
        private string GetNewName() {
            // 6 is the length of "Backup". Any name longer than 6 characters whose tail from the
            // seventh character is all digits counts, whatever its prefix. For example, "Backup3",
            // "Weekly42" and "Daily" yield 3, 42 and 0, so the result is "Backup43". An empty tree
            // gives "Backup1".
            int baseLen = 6;
            int max = 0;
            string name = "Backup";

            for (int i = 0; i < this.AssignmentBackupViewModel.RootUnits.Count; ++i) {
                BackupModel backupItem = this.AssignmentBackupViewModel.RootUnits[i];
                int n = 0;
                if (backupItem.Name.Length > baseLen)
                    if (this.IsNumeric(backupItem.Name.Substring(baseLen)))
                        n = int.Parse(backupItem.Name.Substring(baseLen));
                max = max > n ? max : n;
            }

            max++;
            return name + max;
        }

		private bool IsNumeric(string value) {
			// An empty string passes this check, but GetNewName only calls it on a suffix of at
			// least one character.
			foreach(char c in value)
				if(!Char.IsNumber(c))
					return false;
			return true;
		}

        /// <summary>
        /// Delete service item command
        /// </summary>
        public ICommand DeleteBackupCommand {
            get {
                return new RelayCommand(this.DeleteBackupExecute);
            }
        }

        /// <summary>
        /// Delete service item execute method
        /// </summary>
        private void DeleteBackupExecute() {

			// Deletion needs a selected backup, and the tree's selected node must be a BACKUP node
			// rather than a unit under it. Otherwise a warning is shown.
			if(this.SelectedBackup == null
				|| this.AssignmentBackupViewModel.SelectedUnit == null
				|| this.AssignmentBackupViewModel.SelectedUnit.modelType != BackupModel.MODEL_TYPE.BACKUP) {

                var messageBoxViewModel = new OneBtnMessageViewModel() { Message = string.Format(TranslationManager.Instance.Translate("IDS_CMS_SELECT_DELETE_UNIT").ToString(), TranslationManager.Instance.Translate("IDS_CMS_BACKUP").ToString()), MessageType = IMAGE_TYPE.WARNING_ICON };
                this.dialog.ShowDialog(this, messageBoxViewModel);
                return;
            }

			TwoBtnMessageViewModel validationBox = new TwoBtnMessageViewModel() { Message = TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_DELETE").ToString(), MessageType = IMAGE_TYPE.WARNING_ICON };
			// The request is sent only when the confirmation dialog returns true.
			if(!this.dialog.ShowDialog(this, validationBox).Value) {
				return;
			}

			// The request carries the copy held by SelectedBackup, not the tree's own object.
			SBBackupList backup = this.SelectedBackup.Backup;

			this.configMan.RequestCall(REQ_TYPE.REQ_DEL_UNIT, SUB_REQ_TYPE.BACKUP_LIST, new List<BaseObj> { backup });
		}


		/// <summary>
		/// Apply configurations command
		/// </summary>
		public ICommand ApplyCommand {
			get {
				return new RelayCommand(this.ApplyExecute);
			}
		}

        private void ApplyExecute() {
            // Without a selection or its underlying list, the method does nothing.
            if (this.SelectedBackup == null || this.SelectedBackup.Backup == null)
                return;

			SBBackupList selectedBackup = this.SelectedBackup.Backup;

			// Index 0 also covers a stored UID that matches no listed schedule, so an unmatched
			// schedule is saved as Always.
			if(ScheduleSelIdx == 0)
				selectedBackup.m_nScheduleUuID = this.configMan.GetAlwaysScheduleUID();

			// NAS 일 경우 SSM Scheduler 서비스 로그인 계정 확인
			if (selectedBackup.m_strNasDriveIP != null && selectedBackup.m_strNasDriveIP != "")
			{
				// A logon name that is empty or "LocalSystem" only produces a warning: the method
				// does not return, so the NAS account check and the save still run.
				string LogOnName = string.Empty;
				LogOnName = NasCtrlClass.GetWindowServiceName("SSM Scheduler");

				if (LogOnName == string.Empty || LogOnName == "LocalSystem")
				{
					OneBtnMessageViewModel msgCtrl = new OneBtnMessageViewModel();
					msgCtrl.Message = string.Format(TranslationManager.Instance.Translate("IDS_CMS_PLZ_SET_WINDOW_LOGON").ToString());
					msgCtrl.MessageType = IMAGE_TYPE.WARNING_ICON;
					this.dialog.ShowDialog(this, msgCtrl);
				}

				// NAS 계정 정보 체크 (선택된 경로의 드라이브가 NAS 인지 체크함)
				int nNasCnt = 0;
				// Only the drive part is passed, for example "Z:" from "Z:\Backup". The count
				// returned through nNasCnt is not read afterwards.
				string fileLocation = selectedBackup.m_strBackupLocation;
				fileLocation = fileLocation.Substring(0, 2);
				REC_STATUS res = NasCtrlClass.IsCorrectAccount(selectedBackup.m_strNasDriveIP, selectedBackup.m_strNasID, selectedBackup.m_strNasPW, fileLocation, ref nNasCnt);
				
				// 연결되어 있는 드라이브가 여러개일 때 다른 NAS 드라이브를 보는 경우 실패로 간주, 네트웍 드라이브가 아닐경우에도 실패로 간주
				if (res != REC_STATUS.OK)
				{
					// When the account check fails, the two numbered hints are joined into one
					// message and the method returns before the set request is sent.
					OneBtnMessageViewModel msgCtrl = new OneBtnMessageViewModel();
					string strMessage = string.Empty;
					string errorMsgBackup = string.Format(TranslationManager.Instance.Translate("IDS_CMS_CANNOT_CHECK_NAS_PLZ_CHECK").ToString());
					string errorMsgCheckNAS = string.Format(TranslationManager.Instance.Translate("IDS_CMS_CONFIRM_NAS_ACCOUNT").ToString());
					string errorMsgDisconnectNAS = string.Format(TranslationManager.Instance.Translate("IDS_CMS_DISCONNECT_AND_TRY_CONNECT_NAS").ToString());
					strMessage = errorMsgBackup + Environment.NewLine + "1. " + errorMsgCheckNAS + Environment.NewLine + "2. " + errorMsgDisconnectNAS;
					msgCtrl.Message = strMessage;
					msgCtrl.MessageType = IMAGE_TYPE.WARNING_ICON;
					this.dialog.ShowDialog(this, msgCtrl);
					return;
				}
			}
			// The result arrives as an UpdateBackupScheduleList message, whose handler shows the
			// completion dialog.
			this.configMan.RequestCall(REQ_TYPE.REQ_SET, SUB_REQ_TYPE.BACKUP_LIST, new List<BaseObj> { selectedBackup });
        }

        public ICommand PopSchedulePathCommand {
            get {
                return new RelayCommand(this.PopSchedulePathExecute);
            }
        }

        private void PopSchedulePathExecute() {
            FolderBrowserDialog modal = new FolderBrowserDialog();
            // A chosen folder is stored only when CheckAvailabeDisk accepts its drive. Otherwise
            // the stored path is left unchanged and a warning is shown.
            if (modal.ShowDialog() == DialogResult.OK) {
                if (CheckAvailabeDisk(modal.SelectedPath)) {
                    SelectedBackup.FileLocation = modal.SelectedPath;
                    RaisePropertyChanged("IsFilePathNetDrive");

                    // Reading IsFilePathNetDrive here fills NasLocation for a network drive. For a
                    // local drive, the NAS ID, password and location are cleared instead.
                    if (!IsFilePathNetDrive)
                    {
                        SelectedBackup.NasID = "";
                        SelectedBackup.NasPW = "";
                        selectedBackup.NasLocation = "";
                    }
                }
                else {
                    var messageBoxViewModel = new OneBtnMessageViewModel() { Message = string.Format(TranslationManager.Instance.Translate("IDS_CMS_BACKUP_FILE_PATH_WRONG").ToString()), MessageType = IMAGE_TYPE.WARNING_ICON };
                    this.dialog.ShowDialog(this, messageBoxViewModel);
                }
            }
        }

        /// <summary>
        /// Is file path available
        /// </summary>
        /// <param name="DiretoryPath"></param>
        /// <returns></returns>
        private bool CheckAvailabeDisk(string DiretoryPath)
        {
            // Only the first three characters are compared, so "D:\Backup" becomes "D:\". With the
            // backslash last, the drive is accepted when its root exists and it is Fixed or
            // Network. When a backslash appears earlier, the text before it plus "\" is compared,
            // and only a Fixed drive is accepted. The loop checks every drive, and once result is
            // true it stays true.
            bool result = false;
            DriveInfo[] drives = DriveInfo.GetDrives();
            DiretoryPath = DiretoryPath.Substring(0, 3);

            foreach (DriveInfo drive in drives)
            {

                if (DiretoryPath.IndexOf("\\") != DiretoryPath.Length - 1)
                {//C:\ type
                    if (drive.Name == String.Format("{0}\\", DiretoryPath.Remove(DiretoryPath.IndexOf("\\"), DiretoryPath.Length - DiretoryPath.IndexOf("\\"))))
                    {
                        if (drive.RootDirectory.Exists)
                        {
                            if (drive.DriveType == DriveType.Fixed)
                                result = true;
                        }
                    }
                }
                else
                { //C:
                    if (drive.Name == DiretoryPath)
                    {
                        if (drive.RootDirectory.Exists && (drive.DriveType == DriveType.Fixed || drive.DriveType == DriveType.Network))
                        {
                            result = true;
                        }
                    }
                }
            }
            return result;
        }

        public ICommand PopBackupOptionCommand
        {
            get
            {
                return new RelayCommand(PopBackupOptionExecute);
            }
        }

        private void PopBackupOptionExecute()
        {
            //Open Backup option view
			BackupOptionViewModel = BackupOptionViewModel.Instance;
			BackupOptionViewModel.StartService();
            BackupOptionViewModel.SelectedBackup = SelectedBackup;
        }

        public ICommand PopBackupStatusCommand {
            get {
                return new RelayCommand(PopBackupStatusExecute);
            }
        }

        /// <summary>
        /// Assigning a fresh container-resolved instance to the property raises its change
        /// notification, so the view picks up the new status view model.
        /// </summary>
        private void PopBackupStatusExecute() {
            //backup status는 여러개가 동시에 나올수 있도록 singleton X
            BackupStatusViewModel = App.GetContainer().Resolve<BackupStatusViewModel>();
        }

        /// <summary>
        /// 닫기버튼 커맨드
        /// </summary>
        public RelayCommand CloseCommand {
            get { return new RelayCommand(this.CloseExecute); }
        }

        private void CloseExecute() {
            // Closing only sends an UPDATE_LIST read request and leaves this view model's state
            // unchanged.
            this.configMan.RequestCall(REQ_TYPE.REQ_READ, SUB_REQ_TYPE.UPDATE_LIST, new List<BaseObj>());
        }
        #endregion

        #region messageRecive
        protected void OnGetUnitList(Message message) {
			this.AllUnitList = message;

			// The whole message is kept in AllUnitList for later backup-list replies before the
			// unit assignments are applied.
			this.AssignmentBackupViewModel.SetUnitAssignedToBackup(message.Payload as IEnumerable<BaseObj>);

			// The first lambda selects ScheduleInfo units whose cycle is not ALLOFF. The second
			// matches ScheduleInfo units whose cycle is ALLOFF or UNKNOWN. The third deletes such
			// a unit from rootItem.
			List<Type> scheduleTypes = new List<Type>() { typeof(ScheduleInfo) };
			UnitModel rootItem = new UnitModel(new BaseConfig());
			// Schedules is assigned twice, and each assignment rebuilds the combo list. The second
			// assignment puts CUSTOM-cycle schedules first in their existing order, followed by
			// all others sorted by name.
			this.Schedules = CMCommUtil.SortUnitListAsUnitModels((IEnumerable<BaseObj>)message.Payload,
																				rootItem,
																				scheduleTypes,
																				x => { return 
																					(x.UnitType == typeof(ScheduleInfo) 
																					&& !(((ScheduleInfo)x.Unit).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.ALLOFF));
																				},
																				u => { return
																						(u.UnitType == typeof(ScheduleInfo)
																						&& (((ScheduleInfo)u.Unit).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.ALLOFF
																							|| ((ScheduleInfo)u.Unit).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.UNKNOWN));
																				}, 
																				(u) => { rootItem.DeleteChild(u); return null; }, 
																				true);

			//똑같은 스케줄이 여러개 리스트되있는 문제 해결, 정렬도 문자별
			this.Schedules = new ObservableCollection<EnhancedTreeViewItem>((this.Schedules.ToList().Where(x => ((ScheduleInfo)((UnitModel)x).Unit).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.CUSTOM)).Concat(this.Schedules.ToList().Where(x => !(((ScheduleInfo)((UnitModel)x).Unit).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.CUSTOM)).OrderBy(y => ((UnitModel)y).Name)));
			// This handler removes itself from the GetUnitList topic after running once. Unit
			// changes after that arrive through UpdateUnitList.
			messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(this.OnGetUnitList));
		}

		private void OnUpdateUnitList(Message message) {
			try {
				// The filter keeps units whose exact type is Recorder (not subclasses) and any
				// Camera, including subclasses. A payload that is not an IEnumerable<BaseObj>
				// becomes null, makes Where throw, and is only logged.
				IEnumerable<BaseUnit> units = (message.Payload as IEnumerable<BaseObj>).Where(e => e.GetType() == typeof(Recorder) || e is Camera).Select(e => (BaseUnit)e);
				this.AssignmentBackupViewModel.UpdateUnitList(units);
			}
			catch(Exception e) {
				LogLib.LogManager.OutputDebugString(1, this, "[EXCEPTION] BackupManagement OnUpdateUnitList() : " + e.Message, LogLib.SUB_LOG_TYPE.DETAIL);
			}
		}

        private void GetBackupScheduleList(Message message)
        {
            List<SBBackupList> items = null ;
            // A null message, or a payload that is not a List<SBBackupList>, leaves items null,
            // and the list is not replaced.
            if (message != null)
                items = message.Payload as List<SBBackupList>;

            IEnumerable<BaseObj> units = null;
            if(AllUnitList != null)
                units = AllUnitList.Payload as IEnumerable<BaseObj>; //전역메시지 지운 후에는 null이 들어옵니다

            // The backup list is replaced first. Unit assignments are then reapplied from the last
            // GetUnitList payload, and this step is skipped if none has been stored.
            if (items != null)
                this.AssignmentBackupViewModel.SetScheduleBackupList(items);

            if (units != null)
                this.AssignmentBackupViewModel.SetUnitAssignedToBackup(units);

            this.RaisePropertyChanged("IsBackupEnabled");
        }

		private void AddBackupScheduleList(Message message) {
			// A direct cast: any payload other than a List<SBBackupList> throws here.
			List<SBBackupList> items = (List<SBBackupList>)message.Payload;
			this.AssignmentBackupViewModel.AddScheduleBackupList(items);
			this.RaisePropertyChanged("IsBackupEnabled");
		}

		private void UpdateBackupScheduleList(Message message) {
			List<SBBackupList> items = (List<SBBackupList>)message.Payload;

			this.AssignmentBackupViewModel.UpdateScheduleBackupList(items);
			// The same payload is passed both as the updated backup lists and, viewed as BaseObj
			// items, as the input to SetUnitAssignedToBackup.
			this.AssignmentBackupViewModel.SetUnitAssignedToBackup(message.Payload as IEnumerable<BaseObj>);

			// 완료 메시지
			OneBtnMessageViewModel messageBoxViewModel = new OneBtnMessageViewModel();
			// The completion dialog appears after every update reply, including replies to
			// requests sent by ApplyExecute.
			messageBoxViewModel.Message = TranslationManager.Instance.Translate("STRING_FINISHED").ToString();
			messageBoxViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
			this.dialog.ShowDialog(this, messageBoxViewModel);
		}

		private void DeleteBackupScheduleList(Message message) {
			List<SBBackupList> items = (List<SBBackupList>)message.Payload;
			this.AssignmentBackupViewModel.DeleteScheduleBackupList(items);
			// The selection is cleared only when the tree becomes empty. If other backups remain,
			// SelectedBackup keeps its copy even when that backup was the one deleted.
			if(this.AssignmentBackupViewModel.RootUnits.Count == 0) {
                this.SelectedBackup = null;
                this.RaisePropertyChanged("IsBackupEnabled");
            }
		}

        private void OnChangeUseDeviceNameOption(Message message)
        {
            // Runs on every UseDevicesName message and only refreshes the device and camera names
            // in the tree.
            AssignmentBackupViewModel.RefreshDeviceAndCameraNames();
        }
        #endregion
    }
}
