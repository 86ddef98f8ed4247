/*
 * Backs an options window that loads the management server and system settings, lets the user
 * choose a display language, and sends the edited system settings back through the configuration
 * manager. StartService registers OnGetUnitList for the "GetUnitList" message and then requests
 * OPTION_INFO. The handler fills the language list, takes the first management server and system
 * info units from the payload, sets the language combo index, and unregisters itself. The combo
 * index and SystemInfo.Language are kept in step as index = language value minus one. ApplyExecute
 * sends the system info and applies the language and device-name setting locally, and StopService
 * drops all of this object's message registrations.
 */
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using CommonLib;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls;
using CommonLib.Channels;

namespace ConfigurationManager.ViewModel
{
    public class OptionViewModel : ObservableObject
    {
        private readonly IConfigurationMan configMan;
        private readonly IMessengerService messenger;
        private readonly IDialogService dialog;

        /// <summary>
        /// Dispatcher of the thread that runs the constructor, captured once at creation.
        /// </summary>
        private readonly Dispatcher mainThreadDispatcher;

        private readonly Language language;

        private static OptionViewModel instance = null;

        private ObservableCollection<string> languageList;

        private MgmtServerModel mgmtServerInfo;
        private SystemInfoModel systemInfo;

        private int cboLanguuageSelIdx;

        private Window optionWindow;

        /// <summary>
        /// Creates the shared instance on first access; the public constructor still allows
        /// separate instances to be made.
        /// </summary>
        public static OptionViewModel Instance { get { if (instance == null) instance = new OptionViewModel(); return instance; } }

        public OptionViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
            language = Language.GetInstance();
            languageList = new ObservableCollection<string>();
        }

        public void StartService()
        {
            // Registering before the request is sent means a "GetUnitList" message raised in
            // response already has a handler.
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            configMan.RequestCall(REQ_TYPE.MANAGED, SUB_REQ_TYPE.OPTION_INFO, new List<BaseObj>());
        }

        public void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        public ObservableCollection<string> LanguageList
        {
            get { return languageList; }
            set
            {
                languageList = value;
                RaisePropertyChanged("LanguageList");
            }
        }

        public MgmtServerModel MgmtServerInfo
        {
            get { return mgmtServerInfo; }
            set
            {
                // Stores a new model built on BaseUnit.Copy() rather than keeping the passed-in
                // model object.
                mgmtServerInfo = new MgmtServerModel(value.BaseUnit.Copy());
                RaisePropertyChanged("MgmtServerInfo");
            }
        }

        public SystemInfoModel SystemInfo
        {
            get { return systemInfo; }
            set
            {
                systemInfo = new SystemInfoModel(value.BaseConfig.Copy());
                // systemInfo must be assigned first because the CboLanguageSelIdx setter writes
                // the language back into SystemInfo; the index comes from the Language singleton's
                // current type minus one, e.g. type 3 gives index 2.
                CboLanguageSelIdx = Convert.ToInt32(Language.GetInstance().nLanguageType) - 1;
                RaisePropertyChanged("SystemInfo");
            }
        }

        public int CboLanguageSelIdx
        {
            get { return cboLanguuageSelIdx; }
            set
            {
                cboLanguuageSelIdx = value;
                // Index 0 maps to language value 1, so selecting index 2 stores LANGUAGE_TYPE 3 in
                // the settings object.
                SystemInfo.Language = (LANGUAGE_TYPE)(value + 1);
                RaisePropertyChanged("CboLanguageSelIdx");
            }
        }

        public Window OptionWindow
        {
            get { return optionWindow; }
            set
            {
                optionWindow = value;
            }
        }

        public ICommand ApplyCommand
        {
            get
            {
                return new RelayCommand(() => ApplyExecute());
            }
        }

        private void ApplyExecute()
        {

            List<BaseObj> payload = new List<BaseObj>();
            // Casts the model's Unit to the SystemInfo payload type; its m_nLanguage and
            // m_bViewCamName2 fields are also applied locally below.
            SystemInfo systemInfo = (SystemInfo)SystemInfo.Unit;

            payload.Add(systemInfo);

            configMan.RequestCall(CommonLib.REQ_TYPE.SET, SUB_REQ_TYPE.SYSTEM_INFO, payload);
            // After the SET request, the same values are applied in this process: the translation
            // language, the messenger's language change and the device-name display flag.
            ConfigurationManager.Infrastructure.Localization.TranslationManager.Instance.CurrentLanguage = systemInfo.m_nLanguage;
            messenger.ChangeLanguage(systemInfo.m_nLanguage);
            App.SetUseDeviceName(systemInfo.m_bViewCamName2);
            messenger.UseDevicesName(systemInfo.m_bViewCamName2);
        }

        public ICommand CloseCommand
        {
            get
            {
                return new RelayCommand<Window>((Window window) => CloseExecute(window));
            }
        }

        private void CloseExecute(Window messageWindow)
        {
            StopService();

            // StopService runs first so message handlers are gone before the window closes;
            // DialogResult is only forced to true when it already holds a value.
            if (messageWindow.DialogResult != null)
                messageWindow.DialogResult = true;
            messageWindow.Close();            
        }

        public void CloseOptionWindow()
        {
            // Only removes this object's message registrations; the window itself is left as is.
            StopService();
        }

        #region 메시지 처리
        protected void OnGetUnitList(Message message)
        {
            List<string> languageLists = language.GetLanguageValues();
            // Replaces the collection through the property so the bound combo sees a new list; the
            // loop then fills that same new instance through the backing field.
            LanguageList = new ObservableCollection<string>();

            // Starts at 2, so the first two values from GetLanguageValues are left out of the
            // combo list.
            for (int i = 2; i < languageLists.Count; i++)
            {
                languageList.Add(languageLists[i]);
            }

            List<Type> types = new List<Type> { typeof(ManagementServer) };
            // Picks only ManagementServer units out of the payload; when several match, the first
            // sorted item is used.
            ObservableCollection<EnhancedTreeViewItem> MgmtServerItems = CMCommUtil.SortUnitListAsUnitModels(((IEnumerable<BaseObj>)message.Payload), new EnhancedTreeViewItem(), types, (x => x.UnitType == typeof(ManagementServer)));
            if (MgmtServerItems.Count != 0)
                MgmtServerInfo = new MgmtServerModel(((UnitModel)MgmtServerItems[0]).BaseUnit);

            types = new List<Type> { typeof(SystemInfo) };
            ObservableCollection<EnhancedTreeViewItem> systemInfoItems = CMCommUtil.SortUnitListAsUnitModels(((IEnumerable<BaseObj>)message.Payload), new EnhancedTreeViewItem(), types, (x => x.UnitType == typeof(SystemInfo)));
            if (systemInfoItems.Count != 0)
                SystemInfo = new SystemInfoModel(((UnitModel)systemInfoItems[0]).BaseConfig);

            // Overrides the index that the SystemInfo setter took from the Language singleton with
            // the language stored in the received settings, e.g. value 2 selects index 1.
            CboLanguageSelIdx = (int)SystemInfo.Language - 1;

            // Unregisters the handler so it runs once per StartService call.
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
        }
        #endregion


    }
}
