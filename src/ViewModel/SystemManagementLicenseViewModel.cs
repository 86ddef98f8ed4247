/*
 * Requests license information from the configuration manager and passes the result on as a
 * license tree. StartService subscribes to response and unit-list messages, then sends the first
 * license request. A reply carrying license data becomes a list of License objects for the
 * messenger's license tree. A unit-list update that contains system-info units sends the request
 * again. StopService drops the subscriptions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using Aga.Controls.Tree;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.ViewModel
{
    public class SystemManagementLicenseViewModel : ConfigViewModel
    {
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private IDialogService dialog;
        private System.Windows.Threading.Dispatcher mainThreadDispatcher;

        //==============================================================
        private static SystemManagementLicenseViewModel instance;
        /// <summary>
        /// Creates the shared instance on first access, and later calls return that same object.
        /// </summary>
        public static SystemManagementLicenseViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new SystemManagementLicenseViewModel();

                return instance;
            }
        }

        public TreeList Trees;

        private TreeNode selectedItem;

        #region Constructor
        #region public SystemManagementLicenseViewModel()
        /// <summary>
        /// Resolves its services from the application container and keeps the dispatcher of the
        /// thread that builds it.
        /// </summary>
        public SystemManagementLicenseViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }
        #endregion
        #endregion

        #region OVERRIDE FUNCTIONS
        #region public override void StartService()
        public override void StartService()
        {
            // Both handlers are registered before the request below is sent, so OnResponse is
            // already subscribed when the reply comes back.
            messenger.Messenger.Register<Message>("OnResponse", OnResponse);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);

            configMan.RequestCall(REQ_TYPE.REQ_GET_LICENSE_INFO, SUB_REQ_TYPE.UNIT_UNDEFINE, new List<BaseObj>());
        }
        #endregion

        #region public override void StopService()
        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }
        #endregion

        #region public override bool CheckModification()
        /// <summary>
        /// Always reports no pending changes, since this view has nothing to edit.
        /// </summary>
        public override bool CheckModification()
        {
            return false;
        }
        #endregion
        #endregion


        public TreeNode SelectedItem
        {
            get { return selectedItem; }
            set
            {
                // A null value is ignored, so the selection can be changed but never cleared
                // through this setter.
                if (value == null)
                    return;

                selectedItem = value;
                RaisePropertyChanged("SelectedItem");
            }
        }

        private void OnResponse(Message message)
        {
            RequestObj requestObj = (RequestObj)message.Payload;

            // Only replies that have data and answer a license-info request are handled; other
            // responses on the same channel pass through untouched.
            if (requestObj.m_lstData != null && requestObj.m_nCommand == REQ_TYPE.REQ_GET_LICENSE_INFO)
            {
                var licenses = requestObj.m_lstData;
                var newList = new List<License>();
                // Every item in the reply must be a License, because the direct cast throws on any
                // other type.
                for (int nCnt = 0; nCnt < licenses.Count; nCnt++)
                {
                    newList.Add((License)licenses[nCnt]);
                }
                messenger.SetLicenseTree(newList);
            }
        }

        private void OnUpdateUnitList(Message message)
        {
            var units = message.Payload as IEnumerable<BaseObj>;
            // The type test is an exact match, so subclasses of SystemInfo are filtered out here.
            var configs = from e in units
                          where e.GetType() == typeof(SystemInfo)
                          select (BaseConfig)e;

            // Each matching unit sends its own request, so an update with two system-info units
            // asks for the license info twice.
            foreach (var config in configs)
            {
                if (config is SystemInfo)
                {
                    configMan.RequestCall(REQ_TYPE.REQ_GET_LICENSE_INFO, SUB_REQ_TYPE.UNIT_UNDEFINE, new List<BaseObj>());
                }
            }
        }

        #region REQUEST ACTIONS
        #region public ICommand ApplyCommand
        private void ApplyExecute()
        {
        }

        public ICommand ApplyCommand
        {
            get
            {
                return new RelayCommand(this.ApplyExecute);
            }
        }
        #endregion
        #endregion
    }
}
