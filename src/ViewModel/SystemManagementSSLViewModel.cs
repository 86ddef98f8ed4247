using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.ViewModel
{
    public class SystemManagementSSLViewModel : ConfigViewModel
    {
        #region -- Field --
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private IDialogService dialog;
        private ObservableCollection<MediaServerModel> mediaServers;
        private MediaServerModel selectedMediaServer;
        private string certificatePath;
        #endregion

        #region -- Property --
        public ObservableCollection<MediaServerModel> MediaServers
        {
            get { return mediaServers; }
            set
            {
                mediaServers = value;
                RaisePropertyChanged("MediaServers");
            }
        }

        public MediaServerModel SelectedMediaServer
        {
            get { return selectedMediaServer; }
            set
            {
                selectedMediaServer = value;
                RaisePropertyChanged("SelectedMediaServer");
            }
        }

        public string CertificatePath
        {
            get { return certificatePath; }
            set
            {
                certificatePath = value;
                RaisePropertyChanged("CertificatePath");
            }
        }
        #endregion

        #region -- Singleton Pattern --
        private static SystemManagementSSLViewModel instance;
        private SystemManagementSSLViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
        }
        public static SystemManagementSSLViewModel Instance
        {
            get
            {
                if (instance == null) instance = new SystemManagementSSLViewModel();
                return instance;
            }
        }
        #endregion

        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Message>("UpdateRecordingServerSSLoption", OnUpdateRecordingServerSSLoption);
            messenger.Messenger.Register<Message>("ResGetSSLOption", OnResGetSSLOption);
            messenger.Messenger.Register<Message>("ResSSLFileInstall", OnResSSLFileInstall);
            configMan.RequestCall(REQ_TYPE.GET_UNIT_LIST, SUB_REQ_TYPE.ALL_UNIT, new List<BaseObj>());
        }

        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        #region -- Functions --
        private void OnGetUnitList(Message message)
        {
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
            MediaServers = new ObservableCollection<MediaServerModel>(((IEnumerable<BaseObj>)message.Payload).OfType<Recorder>()
                .Where(r => r.RecorderType == RECORDER_TYPE.MEDIA_SERVER).OrderBy(r => r.CreateTime).Select(r => new MediaServerModel(r)));
            foreach (MediaServerModel ms in MediaServers)
                configMan.RequestCall(REQ_TYPE.GET_UNIT_LIST, (SUB_REQ_TYPE)MsSubReqType.GET_SSL_OPTION_CONFIG, new List<BaseObj>() { ms.Unit });
        }

        private void SetSSLCfg(Guid msUid, MsSSLCfg cfg)
        {
            MediaServerModel ms = MediaServers == null ? null : MediaServers.FirstOrDefault(m => m.UID == msUid);
            if (ms != null && cfg != null)
                ms.MsSSLCfg = cfg;
        }

        private void OnUpdateRecordingServerSSLoption(Message message)
        {
            ObjectList objList = (ObjectList)message.Payload;
            if (objList.MsSSLCfg != null && objList.MsSSLCfg.Length > 0)
                SetSSLCfg(Guid.Parse(objList.DbGuid), objList.MsSSLCfg[0]);
        }

        private void OnResGetSSLOption(Message message)
        {
            RequestObj res = (RequestObj)message.Payload;
            if (res.m_nResCode == RES_CODE.SUCCESS && res.m_lstData != null)
                foreach (MsSSLCfg cfg in res.m_lstData.OfType<MsSSLCfg>())
                    SetSSLCfg(cfg.ParentUuid, cfg);
        }

        private void OnResSSLFileInstall(Message message)
        {
            RequestObj res = (RequestObj)message.Payload;
            OneBtnMessageViewModel messageViewModel = new OneBtnMessageViewModel();
            messageViewModel.Message = res.m_nResCode == RES_CODE.SUCCESS ? TranslationManager.Instance.Translate("STRING_FINISHED").ToString()
                : Language.GetInstance().GetText("IDS_CMS_MSG_FAIL_CONNECTION") + res.m_nResCode.ToString();
            messageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
            dialog.ShowDialog(this, messageViewModel);
        }
        #endregion

        #region -- Command --
        public ICommand ApplyCommand
        {
            get { return new RelayCommand(ApplyExecute); }
        }
        private void ApplyExecute()
        {
            if (SelectedMediaServer == null || SelectedMediaServer.MsSSLCfg == null)
                return;
            ObjectList objList = new ObjectList();
            objList.DbGuid = SelectedMediaServer.UID.ToString();
            objList.MsSSLCfg = new MsSSLCfg[] { SelectedMediaServer.MsSSLCfg };
            // ConfigurationMan takes the recording server of an SSL option from DiskInfo[0].DbParentGuid.
            objList.DiskInfo = new DiskInfo[] { new DiskInfo() { DbParentGuid = objList.DbGuid } };
            configMan.RequestCall(REQ_TYPE.UPDATE_UNIT, (SUB_REQ_TYPE)MsSubReqType.GET_SSL_OPTION_CONFIG, objList);
        }

        public ICommand BrowseCertificateCommand
        {
            get { return new RelayCommand(BrowseCertificateExecute); }
        }
        private void BrowseCertificateExecute()
        {
            Microsoft.Win32.OpenFileDialog fileDialog = new Microsoft.Win32.OpenFileDialog();
            fileDialog.Filter = "Certificate (*.pem;*.crt;*.cer;*.pfx)|*.pem;*.crt;*.cer;*.pfx|All files (*.*)|*.*";
            if (fileDialog.ShowDialog() == true)
                CertificatePath = fileDialog.FileName;
        }

        public ICommand InstallCertificateCommand
        {
            get { return new RelayCommand(InstallCertificateExecute); }
        }
        private void InstallCertificateExecute()
        {
            if (SelectedMediaServer == null || string.IsNullOrEmpty(CertificatePath))
                return;
            FileManageCtrl fileManageCtrl = new FileManageCtrl();
            fileManageCtrl.Uuid = SelectedMediaServer.UID;
            fileManageCtrl.m_lstFile.Add(new FileManageCtrl.FileItem() { m_nFileType = FILE_TYPE.SSL_CERTIFICATE, m_strFilePath = CertificatePath });
            configMan.RequestCall(REQ_TYPE.FILE_MANAGE, SUB_REQ_TYPE.NONE, new List<BaseObj>() { fileManageCtrl });
        }
        #endregion
    }
}
