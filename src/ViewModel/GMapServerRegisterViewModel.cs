using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.ViewModel
{
    public class GMapServerRegisterViewModel : ConfigViewModel
    {
        #region -- Field --
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private GISServerInfo serverInfo;
        private string license;
        #endregion

        #region -- Property --
        public string License
        {
            get { return license; }
            set
            {
                license = value;
                RaisePropertyChanged("License");
            }
        }
        #endregion

        #region -- Singleton Pattern --
        private static GMapServerRegisterViewModel instance;
        private GMapServerRegisterViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
        }
        public static GMapServerRegisterViewModel Instance
        {
            get
            {
                if (instance == null) instance = new GMapServerRegisterViewModel();
                return instance;
            }
        }
        #endregion

        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetGISServerInfo", OnGetGISServerInfo);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            ReqGISServerInfo();
        }

        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        public override bool CheckModification()
        {
            return serverInfo != null && (serverInfo.m_strLicense ?? "") != (License ?? "");
        }

        #region -- Functions --
        private void ReqGISServerInfo()
        {
            configMan.RequestCall(REQ_TYPE.GET_UNIT_LIST, (SUB_REQ_TYPE)EventActionType.UPDATE_GIS_SERVER_INFO,
                new List<BaseObj>() { new GISServerInfo(Guid.Empty, Guid.Empty, GISServerInfo.GIS_TYPE.GOOGLE) });
        }

        private void OnGetGISServerInfo(Message message)
        {
            serverInfo = (GISServerInfo)message.Payload;
            License = serverInfo.m_strLicense;
        }

        private void OnUpdateUnitList(Message message)
        {
            if (((IEnumerable<BaseObj>)message.Payload).OfType<GISServerInfo>().Any())
                ReqGISServerInfo();
        }
        #endregion

        #region -- Command --
        public ICommand ApplyCommand
        {
            get { return new RelayCommand(ApplyExecute); }
        }
        private void ApplyExecute()
        {
            GISServerInfo info = serverInfo == null ? new GISServerInfo(Guid.Empty, Guid.Empty, GISServerInfo.GIS_TYPE.GOOGLE) : serverInfo.Copy();
            info.m_strLicense = string.IsNullOrEmpty(License) ? null : License.Trim();
            configMan.RequestCall(REQ_TYPE.UPDATE_UNIT, (SUB_REQ_TYPE)EventActionType.UPDATE_GIS_SERVER_INFO, new List<BaseObj>() { info });
        }
        #endregion
    }
}
