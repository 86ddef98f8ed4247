using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Microsoft.Practices.Unity;
using Microsoft.Win32;

namespace ConfigurationManager.ViewModel
{
    public class DeviceImportExportUpdateViewModel : ObservableObject
    {
        #region -- Field --
        protected IConfigurationMan configMan;
        protected IMessengerService messenger;
        protected IDialogService dialog;
        private ObservableCollection<EnhancedTreeViewItem> devices;
        private UnitModel selectedDevice;
        private string filePath;
        private MediaServerImportExportUpdateViewModel mediaServerImportExportUpdateViewModel;
        #endregion

        public DeviceImportExportUpdateViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            if (!(this is MediaServerImportExportUpdateViewModel))
                mediaServerImportExportUpdateViewModel = new MediaServerImportExportUpdateViewModel();
        }

        #region -- Property --
        public ObservableCollection<EnhancedTreeViewItem> Devices
        {
            get { return devices; }
            set { devices = value; RaisePropertyChanged("Devices"); }
        }

        public UnitModel SelectedDevice
        {
            get { return selectedDevice; }
            set { selectedDevice = value; RaisePropertyChanged("SelectedDevice"); }
        }

        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; RaisePropertyChanged("FilePath"); }
        }

        // the recording-server tab; only the device pop-up has one (it is a kind of this view model itself)
        public MediaServerImportExportUpdateViewModel MediaServerImportExportUpdateViewModel
        {
            get { return mediaServerImportExportUpdateViewModel; }
        }
        #endregion

        #region -- Command --
        public ICommand BrowseCommand
        {
            get { return new RelayCommand(BrowseExecute); }
        }

        private void BrowseExecute()
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.CheckFileExists = false;
            if (fileDialog.ShowDialog() == true)
                FilePath = fileDialog.FileName;
        }

        public ICommand ExportCommand
        {
            get { return new RelayCommand(() => { if (CheckInput()) Export(); }); }
        }

        public ICommand ImportCommand
        {
            get { return new RelayCommand(() => { if (CheckInput()) Import(); }); }
        }

        public ICommand UpdateCommand
        {
            get { return new RelayCommand(() => { if (CheckInput()) Update(); }); }
        }
        #endregion

        protected virtual void Export()
        {
            CfgExport cfg = new CfgExport();
            cfg.m_strFilePath = FilePath;
            Request(REQ_TYPE.EXPORT_S1_CONFIG, SUB_REQ_TYPE.DEVICE, cfg, "ResConfigExport");
        }

        protected virtual void Import()
        {
            CfgImport cfg = new CfgImport();
            cfg.m_strFilePath = FilePath;
            Request(REQ_TYPE.IMPORT_S1_CONFIG, SUB_REQ_TYPE.DEVICE, cfg, "ResConfigImport");
        }

        protected virtual void Update()
        {
            SwUpgrade upgrade = new SwUpgrade();
            upgrade.m_strFilePath = FilePath;
            Request(REQ_TYPE.INSTALL_S1_DEVICE, SUB_REQ_TYPE.DEVICE, upgrade, "ResDevUpdate");
        }

        private bool CheckInput()
        {
            if (SelectedDevice != null && !string.IsNullOrEmpty(FilePath))
                return true;
            ShowMessage("IDS_CMS_MSG_SELECT_DEVICE");
            return false;
        }

        protected void Request(REQ_TYPE reqType, SUB_REQ_TYPE subReqType, BaseObj request, string answer)
        {
            request.Uuid = SelectedDevice.UID;
            request.ParentUuid = SelectedDevice.ParentUuid;
            messenger.Messenger.DeRegister(answer, new Action<Message>(OnAnswer));
            messenger.Messenger.Register<Message>(answer, OnAnswer);
            messenger.DoLoading(true);
            configMan.RequestCall(reqType, subReqType, new List<BaseObj>() { request });
        }

        private void OnAnswer(Message message)
        {
            messenger.Messenger.DeRegister(this);
            messenger.DoLoading(false);
            RequestObj answer = (RequestObj)message.Payload;
            ShowMessage(answer.m_nResCode == RES_CODE.SUCCESS ? "STRING_FINISHED" : "IDS_CMS_FAILURE");
        }

        private void ShowMessage(string textKey)
        {
            OneBtnMessageViewModel msg = new OneBtnMessageViewModel();
            msg.Message = (string)TranslationManager.Instance.Translate(textKey);
            msg.MessageType = IMAGE_TYPE.WARNING_ICON;
            dialog.ShowDialog(this, msg);
        }
    }
}
