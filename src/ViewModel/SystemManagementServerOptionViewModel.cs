using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.ViewModel
{
    public class SystemManagementServerOptionViewModel : ConfigViewModel
    {
        #region -- Field --
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private IDialogService dialog;
        private MgmtServerModel mgmtServerInfo;
        private bool isApplying;
        #endregion

        #region -- Property --
        public MgmtServerModel MgmtServerInfo
        {
            get { return mgmtServerInfo; }
            set
            {
                mgmtServerInfo = value;
                RaisePropertyChanged("MgmtServerInfo");
            }
        }
        #endregion

        #region -- Singleton Pattern --
        private static SystemManagementServerOptionViewModel instance;
        private SystemManagementServerOptionViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
        }
        public static SystemManagementServerOptionViewModel Instance
        {
            get
            {
                if (instance == null) instance = new SystemManagementServerOptionViewModel();
                return instance;
            }
        }
        #endregion

        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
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
            IEnumerable<BaseObj> objs = (IEnumerable<BaseObj>)message.Payload;
            ManagementServer server = objs.OfType<ManagementServer>().FirstOrDefault();
            ClientConfig config = objs.OfType<ClientConfig>().FirstOrDefault();
            MgmtServerInfo = server == null ? null : new MgmtServerModel(server.Copy(), config == null ? new ClientConfig() : config.Copy());
        }

        private void OnUpdateUnitList(Message message)
        {
            if (!isApplying || !((IEnumerable<BaseObj>)message.Payload).Any(x => x is ManagementServer || x is ClientConfig))
                return;
            isApplying = false;
            OneBtnMessageViewModel messageViewModel = new OneBtnMessageViewModel();
            messageViewModel.Message = TranslationManager.Instance.Translate("STRING_FINISHED").ToString();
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
            if (MgmtServerInfo == null)
                return;
            isApplying = true;
            configMan.RequestCall(REQ_TYPE.UPDATE_UNIT, SUB_REQ_TYPE.MANAGEMENT_SERVER,
                new List<BaseObj>() { MgmtServerInfo.BaseUnit.Copy(), MgmtServerInfo.ClientConfig.Copy() });
        }
        #endregion
    }
}
