/*
 * View model for the real-time schedule-backup status list. The constructor subscribes to
 * "GetBackupStatus" and then requests REALTIME_SB_STATUS for the current system info. Each reply
 * is passed to the UI dispatcher, where the Status collection is rebuilt from the payload.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Model;
using ConfigurationManager.Interface;
using Microsoft.Practices.Unity;
using CommonLib;
using System.Collections.ObjectModel;
using CommonLib.Channels;
using System.Windows.Threading;

namespace ConfigurationManager.ViewModel
{
    #region BackupStatusViewModel
    public class BackupStatusViewModel : ObservableObject
    {
        private readonly IConfigurationMan configMan;
        private readonly IMessengerService messenger;
        private readonly IDialogService dialog;
        /// <summary>
        /// Captured from the constructing thread so that collection changes made by the handler run
        /// on that thread.
        /// </summary>
        private readonly Dispatcher mainThreadDispatcher = null;

        private ObservableCollection<BackupStatusModel> status = new ObservableCollection<BackupStatusModel>();
        private string loginStatus;

        public BackupStatusViewModel(IConfigurationMan configMan, IMessengerService messenger, IDialogService dialog)
        {
            this.configMan = configMan;
            this.messenger = messenger;
            this.dialog = dialog;

            mainThreadDispatcher = Dispatcher.CurrentDispatcher;

            // The handler is registered before the request is sent, so the reply is not missed.
            Status.Clear();
            this.messenger.Messenger.Register<Message>("GetBackupStatus", GetBackupStatus);

            SystemInfo sysInfo = (SystemInfo)configMan.GetSystemInfo();
            configMan.RequestCall(REQ_TYPE.READ_INFO, SUB_REQ_TYPE.REALTIME_SB_STATUS, new List<BaseObj> { sysInfo });

        }

        #region Properties
        public ObservableCollection<BackupStatusModel> Status { get { return status; } set { status = value; RaisePropertyChanged("Status"); } }
        public string LoginStatus { get { return loginStatus; } set { loginStatus = value; RaisePropertyChanged("LoginStatus"); } }
        #endregion

        #region Command
        private void GetBackupStatus(Message message)
        {
            // The payload is cast directly, so a payload of another type throws here, on the
            // messenger's calling thread.
            var bkStatus = (IEnumerable<BaseObj>)message.Payload;

            mainThreadDispatcher.BeginInvoke(new Action(() =>
            {
                // Each reply replaces the whole list instead of merging into it.
                Status.Clear();

                foreach (var status in bkStatus)
                {
                    BackupStatusModel model = new BackupStatusModel(status);
                    // Set for every item, skipped ones included, so the last item's login status
                    // remains. An empty payload leaves LoginStatus unchanged.
                    LoginStatus = model.SbStatus.m_strLoginStatus;
                    // Items whose backup name, schedule, camera name and status are all empty
                    // strings are not added to the list.
                    if (model.BackupName == "" && model.Schedule == "" 
                        && model.CamName == "" && model.Status == "")
                    { }
                    else
                        Status.Add(model);
                }
            }));
        }
        #endregion
    }
    #endregion
}
