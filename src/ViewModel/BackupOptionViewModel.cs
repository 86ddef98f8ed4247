/*
 * View model for the schedule-backup option screen, and it also reads and changes the start mode
 * of the "SSM ScheduleBackupService" Windows service through WMI. StartService subscribes to the
 * "GetBackupOption" and "UpdateUnitList" messenger topics and then asks configMan to read the
 * SB_OPTION settings. The reply reaches GetBackupOption, which copies the SBOption fields into
 * bindable properties. ApplyExecute checks the values, writes them back into that same SBOption
 * object, and then starts two tasks at once: setting the Windows account of "SSM Scheduler" on a
 * worker thread, and sending a WRITE_INFO request. Each task sets a bit in SBResult when it
 * finishes and calls PopResMessage, which shows the result and ends loading once both have
 * reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using Microsoft.Practices.Unity;
using CommonLib;
using CommonLib.Channels;
using System.Windows.Threading;
using LogLib;
using System.Threading;
using System.Management;
using System.ServiceProcess;

namespace ConfigurationManager.ViewModel
{
    #region BackupOptionViewModel
    public class BackupOptionViewModel : ObservableObject
    {
        #region SB_RES_CODE
        /// <summary>
        /// Bit flags that are OR-ed into SBResult, one bit for each completion. For example, a
        /// finished option write plus a successful account change gives 0x1 | 0x2 = 0x3, and a
        /// finished write plus a failed account change gives 0x1 | 0x4 = 0x5.
        /// </summary>
        private enum SB_RES_CODE
        {
            NONE = 0,
            SB_OPTION_SUCCEED = 0x1,
            WINDOW_SUCCEED = 0x2,
            WINDOW_FAIL = 0x4
        }
        #endregion

        private readonly IConfigurationMan configMan;
        private readonly IMessengerService messenger;
        private readonly IDialogService dialog;
        /// <summary>
        /// Captured from the thread that runs the constructor. PopResMessage uses it to move dialog
        /// work back from worker and messenger threads.
        /// </summary>
        private Dispatcher mainThreadDispatcher = null;
	    private static BackupOptionViewModel instance = null;
	    /// <summary>
	    /// Built on first access with the parameterless constructor. The getter does not call
	    /// StartService, so callers must call it before any option messages can arrive.
	    /// </summary>
	    public static BackupOptionViewModel Instance
	    {
            get
            {
                if (instance == null)
                    instance = new BackupOptionViewModel();
                return instance;
            }
	    }

        private ConfigurationManager.Model.BackupModel selectedBackup;
        private SBOption sbOption;
        private bool isUseAutoDelete;
        private bool isOverwrite;
        private bool isSecBackupPW;
        private ulong minFreeSpace;
        private int autoDeleteDuration;
        private List<String> cbo_MaxBackupDevice_Item;
        /// <summary>
        /// Zero-based index into Cbo_MaxBackupDevice_Item, so the device count is the index plus
        /// one: index 0 means 1 device and index 15 means 16.
        /// </summary>
        private int maxBackupDeviceSelIdx;

        private string configID;
        private string configPW;
        /// <summary>
        /// BackupPW1 is the entered password and BackupPW2 is its confirmation. GetBackupOption
        /// loads both from the stored value, so they match until the user edits one of them.
        /// </summary>
        private string backupPW1;
        private string backupPW2;

        private int retryPeriod;
        private int retryCnt;

        /// <summary>
        /// Filled from the account name that GetWindowServiceName returns for "SSM Scheduler", not
        /// from SBOption.
        /// </summary>
        private string windowID;
        private string windowPW;

        /// <summary>
        /// Resolves the configuration, messenger and dialog services from the application
        /// container.
        /// </summary>
        public BackupOptionViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();

            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// The handlers are registered before the read request is sent, so the reply can be
        /// received. The combo list is built here and not in the constructor, and the
        /// property-changed event is raised by hand because the field is set directly.
        /// </summary>
        public void StartService()
        {
            messenger.Messenger.Register<Message>("GetBackupOption", GetBackupOption);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            configMan.RequestCall(REQ_TYPE.READ_INFO, SUB_REQ_TYPE.SB_OPTION, new List<BaseObj>());

            cbo_MaxBackupDevice_Item = new List<String>();
            // i runs from 1 to 16, giving 16 entries whose text is the device count.
            for (int i = 1; i < 17; ++i)
            {
                cbo_MaxBackupDevice_Item.Add(i.ToString());
            }
            RaisePropertyChanged("Cbo_MaxBackupDevice_Item");
        }
        public void StopService()
        {
            // Removes the handlers registered for this instance. Calling StartService again
            // registers them again.
            messenger.Messenger.DeRegister(this);
        }

        #region Properties
        public ConfigurationManager.Model.BackupModel SelectedBackup { get { return selectedBackup; } set { selectedBackup = value; RaisePropertyChanged("SelectedBackup"); } }
        public SBOption SBOption { get { return sbOption; } set { sbOption = value; RaisePropertyChanged("SBOption"); } }
        public bool IsUseAutoDelete { get { return isUseAutoDelete; } set { isUseAutoDelete = value; RaisePropertyChanged("IsUseAutoDelete"); } }
        public bool IsOverwrite { get { return isOverwrite; } set { isOverwrite = value; RaisePropertyChanged("IsOverwrite"); } }
        public bool IsSecBackupPW { get { return isSecBackupPW; } set { isSecBackupPW = value; RaisePropertyChanged("IsSecBackupPW"); } }
        public ulong MinFreeSpace 
        { 
            get { return minFreeSpace; } 
            set {
                minFreeSpace = value;
                RaisePropertyChanged("MinFreeSpace");
            }
        }
        public int AutoDeleteDuration 
        { 
            get { return autoDeleteDuration; }
            set
            {
                autoDeleteDuration = value;
                RaisePropertyChanged("AutoDeleteDuration");
            }
        }
        public List<String> Cbo_MaxBackupDevice_Item { get { return cbo_MaxBackupDevice_Item; } set { cbo_MaxBackupDevice_Item = value; RaisePropertyChanged("Cbo_MaxBackupDevice_Item"); } }
        public int MaxBackupDeviceSelIdx { get { return maxBackupDeviceSelIdx; } set { maxBackupDeviceSelIdx = value; RaisePropertyChanged("MaxBackupDeviceSelIdx"); } }
        public string ConfigID { get { return configID; } set { configID = value; RaisePropertyChanged("ConfigID"); } }
        public string ConfigPW { get { return configPW; } set { configPW = value; RaisePropertyChanged("ConfigPW"); } }
        public string BackupPW1 { get { return backupPW1; } set { backupPW1 = value; RaisePropertyChanged("BackupPW1"); } }
        public string BackupPW2 { get { return backupPW2; } set { backupPW2 = value; RaisePropertyChanged("BackupPW2"); } }
        public int RetryPeriod 
        { 
            get { return retryPeriod ; } 
            set 
            { 
                retryPeriod = value; 
                RaisePropertyChanged("RetryPeriod"); 
            } 
        }
        public int RetryCnt 
        { 
            get { return retryCnt ; } 
            set 
            { 
                retryCnt = value; 
                RaisePropertyChanged("RetryCnt"); 
            } 
        }

        public string WindowID { get { return windowID; } set { windowID = value; RaisePropertyChanged("WindowID"); } }
        public string WindowPW { get { return windowPW; } set { windowPW = value; RaisePropertyChanged("WindowPW"); } }
        #endregion

        const string str_SBName = "SSM ScheduleBackupService";
        /// <summary>
        /// Reads StartMode from the WMI Win32_Service object. "Auto" maps to Automatic and "Manual"
        /// to Manual. Any other value, or any exception such as a missing service, maps to
        /// Disabled. The finally block disposes the WMI object on every path.
        /// </summary>
        private ServiceStartMode GetScheduleBackupStartMode()
        {
            ManagementObject objService = null;
            try
            {
                ManagementPath objSvcPath = new ManagementPath(String.Format("Win32_Service.Name='{0}'", str_SBName));
                if (objSvcPath != null)
                {
                    objService = new ManagementObject(objSvcPath);
                    string strStartMode = objService.GetPropertyValue("StartMode").ToString();
                    if (strStartMode.Equals("Auto"))
                        return ServiceStartMode.Automatic;
                    else if (strStartMode.Equals("Manual"))
                        return ServiceStartMode.Manual;
                    else
                        return ServiceStartMode.Disabled;
                }
            }
            catch (Exception)
            {
                return ServiceStartMode.Disabled;
            }
            finally
            {
                if (objService != null)
                    objService.Dispose();
            }
            return ServiceStartMode.Disabled;
        }

        /// <summary>
        /// Calls the WMI Change method with the requested start mode. Returns true only when
        /// ReturnValue equals ManagementStatus.NoError (0). A nonzero code or any exception returns
        /// false.
        /// </summary>
        public bool SetServiceStartMode(ServiceStartMode svcStartMode)
        {
            try
            {
                ManagementPath objSvcPath = new ManagementPath(String.Format("Win32_Service.Name='{0}'", str_SBName));
                if (objSvcPath != null)
                {
                    ManagementObject objService = new ManagementObject(objSvcPath);
                    ManagementBaseObject objParam = objService.GetMethodParameters("Change");
                    // Only Automatic is sent as "Automatic"; every other mode, Disabled included,
                    // is sent as "Manual".
                    objParam["StartMode"] = (svcStartMode == ServiceStartMode.Automatic) ? "Automatic" : "Manual";

                    ManagementBaseObject objOutParams = objService.InvokeMethod("Change", objParam, null);
                    if (Convert.ToInt32(objOutParams.Properties["ReturnValue"].Value) != (int)ManagementStatus.NoError)
                    {
                        objService.Dispose();
                        return false;
                    }
                    objService.Dispose();
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }
        #region Command

        /// <summary>
        /// Handler for "GetBackupOption". The payload is kept in sbOption so that ApplyExecute
        /// later edits and sends this same object. The stored device count becomes a combo index
        /// here, so 4 devices give index 3.
        /// </summary>
        private void GetBackupOption(Message message)
        {
            SBOption = (SBOption)message.Payload;
            IsUseAutoDelete = SBOption.m_bIsUseAutoDelete;
            IsOverwrite = SBOption.m_bIsOverWrite;
            IsSecBackupPW = SBOption.m_bSecBackupPW;
            BackupPW1 = SBOption.m_strSecBackupPW;
            BackupPW2 = SBOption.m_strSecBackupPW;
            MinFreeSpace = SBOption.m_nMinFreeSpace;
            AutoDeleteDuration = SBOption.m_nAutoDeleteDuration;
            MaxBackupDeviceSelIdx = SBOption.m_nMaxBackupDevices - 1;

            RetryPeriod = SBOption.m_nRetryPeriod;
            RetryCnt = SBOption.m_nRetryNumber;

            ConfigID = SBOption.m_strID;
            ConfigPW = SBOption.m_strPW;

            WindowPW = SBOption.m_strWindowLoginPassword;
            // The account name comes from the service itself rather than from the option payload.
            // The password comes from the payload.
            WindowID = SBCommonLib.NasCtrlClass.GetWindowServiceName("SSM Scheduler");
        }

        #region Apply
        /// <summary>
        /// A new RelayCommand is built on every read of the property.
        /// </summary>
        public ICommand ApplyCommand { get { return new RelayCommand(ApplyExecute); } }
        /// <summary>
        /// Checks run in order and stop at the first failure, which shows a warning and sends
        /// nothing. The allowed ranges are MinFreeSpace 1 to 1000, AutoDeleteDuration 1 to 365,
        /// RetryPeriod 1 to 99 and RetryCnt 0 to 999. Password rules apply only when IsSecBackupPW
        /// is set.
        /// </summary>
        private void ApplyExecute()
        {
            try
            {
                if (MinFreeSpace < 1UL || MinFreeSpace > 1000UL)
                {
                    OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                    viewModel.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_CONFIRM_MIN_FREE_SPACE");
                    viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, viewModel);
                    return;
                }

                if (AutoDeleteDuration < 1 || AutoDeleteDuration > 365)
                {
                    OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                    viewModel.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_CONFIRM_REC_FILE_DELETE_DURATION");
                    viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, viewModel);
                    return;
                }

                // The password must first pass CheckPasswordValidation and then match its
                // confirmation.
                if (IsSecBackupPW == true)
                {
                    if (CommUtil.CheckPasswordValidation(BackupPW1)== false)
                    {
                        OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                        viewModel.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_PW_MUSTBE");
                        viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                        dialog.ShowDialog(this, viewModel);
                        return;
                    }

                    if (BackupPW1 != BackupPW2)
                    {
                        OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                        viewModel.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_PW");
                        viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                        dialog.ShowDialog(this, viewModel);
                        return;
                    }
                }
                
                if (RetryPeriod < 1 || RetryPeriod > 99)
                {
                    OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                    viewModel.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_CONFIRM_RETRY_PERIOD");
                    viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, viewModel);
                    return;
                }

                if (RetryCnt < 0 || RetryCnt > 999)
                {
                    OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                    viewModel.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_CONFIRM_RETRY_PERIOD");
                    viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, viewModel);
                    return;
                }

                // Writes into the object received by GetBackupOption. If Apply runs before that
                // message arrives, sbOption is null and the catch block below logs the exception.
                sbOption.m_bIsUseAutoDelete = IsUseAutoDelete;
                sbOption.m_bIsOverWrite = IsOverwrite;
                sbOption.m_bSecBackupPW = IsSecBackupPW;
                // When the secondary password is switched off, the stored password is left
                // unchanged.
                if (IsSecBackupPW == true)
                    sbOption.m_strSecBackupPW = BackupPW1;
                sbOption.m_nMinFreeSpace = MinFreeSpace;
                sbOption.m_nAutoDeleteDuration = AutoDeleteDuration;
                // Turns the combo index back into a count: index 3 gives 4 devices.
                sbOption.m_nMaxBackupDevices = MaxBackupDeviceSelIdx + 1;
                sbOption.m_nRetryPeriod = RetryPeriod;
                sbOption.m_nRetryNumber = RetryCnt;

                sbOption.m_strID = ConfigID;
                sbOption.m_strPW = ConfigPW;

                // An empty account name clears the password before it is stored and sent.
                if (windowID == "")
                    WindowPW = "";
                sbOption.m_strWindowLoginPassword = WindowPW;

                // Loading is turned off only in PopResMessage, once the needed result bits are
                // present.
                messenger.DoLoading(true);
                // Reset before either task starts, so bits left from an earlier Apply cannot
                // finish this one.
                SBResult = SB_RES_CODE.NONE;
                int thid;
                AasyncDelegateCaller caller = new AasyncDelegateCaller(AasyncDelegate);
                // Runs AasyncDelegate on a thread-pool thread, and AsyncDelegateCallback calls
                // EndInvoke when it finishes. It runs at the same time as the write request below,
                // so either one can finish first.
                IAsyncResult result = caller.BeginInvoke(out thid, new AsyncCallback(AsyncDelegateCallback), caller);

                // Completion is detected in OnUpdateUnitList when an "UpdateUnitList" message
                // contains an SBOption.
                configMan.RequestCall(REQ_TYPE.WRITE_INFO, SUB_REQ_TYPE.SB_OPTION, new List<BaseObj> { sbOption });
            }
            catch (Exception ex)
            {
                // Logs any exception thrown by the checks, the object updates or the start of the
                // two tasks.
                LogManager.OutputDebugString(1, this,
                    "SetRegValue fail" + ex.Message, SUB_LOG_TYPE.ERR);
            }
        }

        /// <summary>
        /// Delegate type that lets AasyncDelegate run through BeginInvoke and EndInvoke, with the
        /// thread id as an out value.
        /// </summary>
        public delegate void AasyncDelegateCaller(out int threadId);
        /// <summary>
        /// Runs on the worker thread. It sets the service account, records the result in SBResult
        /// through ResSetWindowAccount, and returns the managed id of the thread it ran on.
        /// </summary>
        public void AasyncDelegate(out int threadId)
        {
            bool res = SBCommonLib.NasCtrlClass.SetWindowAccount("SSM Scheduler", WindowID, WindowPW);
            ResSetWindowAccount(res);
            threadId = Thread.CurrentThread.ManagedThreadId;
        }

        public void AsyncDelegateCallback(IAsyncResult result)
        {
            // AsyncState is the caller that was passed as the state argument to BeginInvoke.
            AasyncDelegateCaller caller = (AasyncDelegateCaller)result.AsyncState;
            int thid;
            // Completes the asynchronous call. Any exception thrown by AasyncDelegate is rethrown
            // here.
            caller.EndInvoke(out thid, result);
        }

        /// <summary>
        /// Written from the worker thread and the messenger handler, and read later inside the
        /// dispatcher callback.
        /// </summary>
        SB_RES_CODE SBResult = SB_RES_CODE.NONE;
        /// <summary>
        /// Sets SB_OPTION_SUCCEED when the payload holds at least one element of exact type
        /// SBOption. A payload without one leaves SBResult unchanged.
        /// </summary>
        private void OnUpdateUnitList(Message message)
        {
            var configInfos = from e in message.Payload as IEnumerable<BaseObj>
                              where e.GetType() == typeof(SBOption)
                              select e;
            if (configInfos.Count() > 0)
            {
                SBResult |= SB_RES_CODE.SB_OPTION_SUCCEED;
                PopResMessage();
            }
        }

        /// <summary>
        /// Adds WINDOW_SUCCEED on success and WINDOW_FAIL on failure, then tries to show the
        /// result.
        /// </summary>
        private void ResSetWindowAccount(bool res)
        {
            if (res)
                SBResult |= SB_RES_CODE.WINDOW_SUCCEED;
            else
                SBResult |= SB_RES_CODE.WINDOW_FAIL;
            PopResMessage();
        }

        /// <summary>
        /// Queued on the UI dispatcher, so SBResult is read when the callback runs, not when it is
        /// queued. If only one task has reported, nothing is shown and loading stays on. For
        /// example, an account change that finishes first leaves 0x2 and shows nothing; the later
        /// write raises it to 0x3, and the callback shows STRING_FINISHED.
        /// </summary>
        private void PopResMessage()
        {
            mainThreadDispatcher.BeginInvoke(new Action(() =>
            {
                OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                if ((SBResult & SB_RES_CODE.SB_OPTION_SUCCEED) == SB_RES_CODE.SB_OPTION_SUCCEED &&
                    (SBResult & SB_RES_CODE.WINDOW_SUCCEED) == SB_RES_CODE.WINDOW_SUCCEED)
                {
                    viewModel.Message= (string)TranslationManager.Instance.Translate("STRING_FINISHED");
                    dialog.ShowDialog(this, viewModel);
                    messenger.DoLoading(false);
                }
                else if ((SBResult & SB_RES_CODE.SB_OPTION_SUCCEED) == SB_RES_CODE.SB_OPTION_SUCCEED &&
                        (SBResult & SB_RES_CODE.WINDOW_FAIL) == SB_RES_CODE.WINDOW_FAIL)
                {
                    viewModel.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_FAIL_WINDOW_LOGIN");
                    dialog.ShowDialog(this, viewModel);
                    messenger.DoLoading(false);
                }
            }));
        }
        #endregion

        public RelayCommand CloseCommand { get { return new RelayCommand(CloseExecute); } }
        private void CloseExecute()
        {
        }
        #endregion
    }
    #endregion
}
