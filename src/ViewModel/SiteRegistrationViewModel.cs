/*
 * Keeps a tree of local Site units for editing and sends the user's add, rename and delete
 * requests to the configuration service. Startup registers four messenger handlers and then
 * requests the full unit list. The GetUnitList reply builds Sites once and then unregisters its
 * own handler. Later Add, Delete and Update messages patch that tree in place. The commands check
 * SelectedUnit, show a warning or confirmation dialog, and send a request through configMan; the
 * tree changes only when the matching messenger reply arrives.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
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
    public class SiteRegistrationViewModel : ConfigViewModel
    {

        #region -- Field --
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private IDialogService dialog;
        /// <summary>
        /// This is captured when the instance is constructed, and the Add and Delete handlers post
        /// their tree changes to it, so the instance has to be created on the UI thread.
        /// </summary>
        private Dispatcher mainThreadDispatcher;
        private ObservableCollection<EnhancedTreeViewItem> sites;
        private UnitModel selectedUnit;
        #endregion

        #region -- Property --
        public ObservableCollection<EnhancedTreeViewItem> Sites
        {
            get { return sites; }
            set 
            {
                sites = value;
                RaisePropertyChanged("Sites");
            }
        }
        public UnitModel SelectedUnit
        {
            get { return selectedUnit; }
            set
            {
                // Any value that is null, or whose Unit is not a Site, clears the selection.
                // Otherwise a new UnitModel is built around the result of site.Copy(), so the
                // getter never returns the object that was passed in.
                Site site = value == null ? null : value.Unit as Site;
                selectedUnit = site == null ? null : new UnitModel(site.Copy());
                RaisePropertyChanged("SelectedUnit");
            }
        }
        #endregion
        DataCenter m_DataCenter = DataCenter.GetInstance();

        #region -- Singleton Pattern --
        /// <summary>
        /// Created lazily on the first read of Instance. The private constructor only resolves
        /// services, so StartService must run before any messages are handled or the list is
        /// loaded.
        /// </summary>
        private static SiteRegistrationViewModel instance;
        private SiteRegistrationViewModel()
        {
            this.configMan = App.GetContainer().Resolve<IConfigurationMan>();
            this.messenger = App.GetContainer().Resolve<IMessengerService>();
            this.dialog = App.GetContainer().Resolve<IDialogService>();
            this.mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }
        public static SiteRegistrationViewModel Instance
        {
            get
            {
                if (instance == null) instance = new SiteRegistrationViewModel();
                return instance;
            }
        }
        #endregion
        /// <summary>
        /// The handlers are registered before the GET request is sent, so the GetUnitList reply has
        /// a handler to reach.
        /// </summary>
        public override void StartService()
        {
                messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
                messenger.Messenger.Register<Message>("AddUnitList", OnAddUnitList);
                messenger.Messenger.Register<Message>("DeleteUnitList", OnDeleteUnitList);
                messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
                configMan.RequestCall(REQ_TYPE.GET, (SUB_REQ_TYPE)ConfigSubCode.GET_UNIT, new List<BaseObj>());
            
        }

        public override void StopService()
        {
            // Removes every messenger registration held by this instance, including any handler
            // still waiting for GetUnitList.
            messenger.Messenger.DeRegister(this);
        }

        /// <summary>
        /// Always reports no pending changes, whatever SelectedUnit holds.
        /// </summary>
        public override bool CheckModification()
        {
            return false;
        }


        #region -- Constructor --
        /// <summary>
        /// Unlike the singleton path, this constructor registers the handlers and requests the unit
        /// list straight away, so no StartService call is needed.
        /// </summary>
        public SiteRegistrationViewModel(IConfigurationMan configMan, IMessengerService messenger, IDialogService dialog)
        {
            this.configMan = configMan;
            this.messenger = messenger;
            this.dialog = dialog;
            this.mainThreadDispatcher = Dispatcher.CurrentDispatcher;
            this.messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            this.messenger.Messenger.Register<Message>("AddUnitList", OnAddUnitList);
            this.messenger.Messenger.Register<Message>("DeleteUnitList", OnDeleteUnitList);
            this.messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            configMan.RequestCall(REQ_TYPE.GET, (SUB_REQ_TYPE)ConfigSubCode.GET_UNIT, new List<BaseObj>());

        }

        #endregion

        #region -- Functions --
        public override void Dispose()
        {
            // Registrations are removed before the base dispose, so messages that arrive later do
            // not reach a disposed instance.
            messenger.Messenger.DeRegister(this);
            GC.Collect();
            base.Dispose();
        }

        /// <summary>
        /// Keeps only objects whose exact type is Site, so subclasses are dropped, and which belong
        /// to the local system, sorted by name. The unit whose UID is DEFAULT_SITE_UID becomes the
        /// root, and the handler then unregisters itself so that later GetUnitList broadcasts do
        /// not rebuild Sites.
        /// </summary>
        protected void OnGetUnitList(Message message)
        {
            List<Type> unitTypes = new List<Type>() { typeof(Site) };

            var units = from x in ((IEnumerable<BaseObj>)message.Payload)
                        where x.GetType() == typeof(Site) && ((Site)x).SystemGuid == DEF_VALUE.LOCAL_SYSTEM_GUID
                        orderby ((BaseUnit)x).Name ascending 
                        select x;
            // The whole collection is replaced, which raises PropertyChanged for Sites, so
            // bindings rebind to the new tree.
            Sites = CMCommUtil.SortUnitListAsUnitModels(units, new EnhancedTreeViewItem(), unitTypes, x => x.UID == DEF_VALUE.DEFAULT_SITE_UID);   
            
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
        }
        /// <summary>
        /// A payload unit counts as a subtree root when its ParentUuid matches no Uuid inside the
        /// payload. For example, with A whose parent P is already in the tree and B whose parent is
        /// A, only A is a root, B is nested under A, and A is attached to P. A root whose parent is
        /// not found in Sites is dropped.
        /// </summary>
        private void OnAddUnitList(Message message)
        {
            // 생성된 unit 정보만 갱신한다.
            List<BaseObj> addingUnits = ((IEnumerable<BaseObj>)message.Payload).ToList();
            ObservableCollection<EnhancedTreeViewItem> models = new ObservableCollection<EnhancedTreeViewItem>();
            List<Type> unitTypes = new List<Type>() { typeof(Site) };
            models = CMCommUtil.SortUnitListAsUnitModels(addingUnits, new EnhancedTreeViewItem(), unitTypes, x => !addingUnits.Exists(y => ((BaseUnit)y).Uuid == x.ParentUuid));
            foreach (var model in models)
            {
                UnitModel rootModel = (UnitModel)model;
                UnitModel parentModel;
                if ((parentModel = CMCommUtil.FindUnitModelByUID(Sites, rootModel.ParentUuid)) != null)
                {
                    // Only the attach step runs on the dispatcher. The lookup in Sites runs on
                    // whatever thread delivered the message.
                    mainThreadDispatcher.BeginInvoke(new Action(() => { parentModel.AddChild(rootModel); }));// to execute in the main thread.
                }
            }
        }

        /// <summary>
        /// Roots are found the same way as for adds. Removing only the top of each deleted subtree
        /// from its parent takes its nested descendants out of the tree with it.
        /// </summary>
        private void OnDeleteUnitList(Message message)
        {
            List<BaseObj> deletedUnits = ((IEnumerable<BaseObj>)message.Payload).ToList();
            ObservableCollection<EnhancedTreeViewItem> models = new ObservableCollection<EnhancedTreeViewItem>();
            List<Type> unitTypes = new List<Type>() { typeof(Site) };
            models = CMCommUtil.SortUnitListAsUnitModels(deletedUnits, new EnhancedTreeViewItem(), unitTypes, x => !deletedUnits.Exists(y => ((BaseUnit)y).Uuid == x.ParentUuid));
            foreach (var model in models)
            {
                UnitModel rootModel = (UnitModel)model;
                UnitModel parentModel;
                if ((parentModel = CMCommUtil.FindUnitModelByUID(Sites, rootModel.ParentUuid)) != null)
                {
                    mainThreadDispatcher.BeginInvoke(new Action(() => { parentModel.DeleteChild(rootModel); }));// to execute in the main thread.
                }
            }
        }

        private void OnUpdateUnitList(Message message)
        {
            // This is a lazy query, so it is evaluated twice: once by the foreach and again by
            // Count().
            IEnumerable<BaseObj> updateUnits = (message.Payload as IEnumerable<BaseObj>).Where(e => e.GetType() == typeof(Site)).Select(e => (BaseUnit)e);
            foreach (BaseUnit _unit in updateUnits)
            {
                UnitModel unitModel;
                if ((unitModel = CMCommUtil.FindUnitModelByUID(Sites, _unit.Uuid)) != null)
                {
                    // Only the name is copied onto the existing model; other changed fields in the
                    // payload are not applied to the tree.
                    unitModel.Name = _unit.Name;
                }

            }
            // The finished dialog appears only if at least one Site was in the payload, whether or
            // not any of them was found in Sites.
            if (updateUnits.Count() > 0)
            {
                OneBtnMessageViewModel messageViewModel = new OneBtnMessageViewModel();
                messageViewModel.Message = TranslationManager.Instance.Translate("STRING_FINISHED").ToString();
                messageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, messageViewModel);
            }
        }

        private void SortSiteTreeByName(EnhancedTreeViewItem root)
        {
        }
        #endregion
        #region -- Command --

        public ICommand ApplyCommand
        {
            get
            {
                // Each read creates a new RelayCommand bound to ApplyExecute.
                return new RelayCommand(ApplyExecute);
            }
        }
        /// <summary>
        /// Sends the wrapped copy held in SelectedUnit; the tree shows the new name only once
        /// UpdateUnitList comes back.
        /// </summary>
        private void ApplyExecute()
        {
            if (SelectedUnit == null)
            {
                OneBtnMessageViewModel messageViewModel = new OneBtnMessageViewModel();
                messageViewModel.Message = string.Format(TranslationManager.Instance.Translate("IDS_CMS_MSG_SELECT_UPDATE_UNIT2").ToString(),
                                                         TranslationManager.Instance.Translate("IDS_CMS_SITE").ToString());
                messageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, messageViewModel);
            }
            else
                configMan.RequestCall(REQ_TYPE.UPDATE, (SUB_REQ_TYPE)ConfigSubCode.UPDATE_UNIT, new List<BaseObj>() { SelectedUnit.Unit });
        }



        public ICommand AddSiteCommand
        {
            get
            {
                return new RelayCommand(AddSiteExecute);
            }
        }
        /// <summary>
        /// The new site becomes a child of the selected site: it has an empty Guid, the selected
        /// UID as its parent, a name generated by configMan and the local system guid. It is added
        /// to the tree through the AddUnitList reply.
        /// </summary>
        private void AddSiteExecute()
        {
            if (SelectedUnit == null)
            {
                OneBtnMessageViewModel messageViewModel = new OneBtnMessageViewModel();
                messageViewModel.Message = Language.GetInstance().GetText("IDS_CMS_MSG_SELECT_SITE");
                messageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, messageViewModel);
                return;
            }
            Site newSite = new Site(Guid.Empty, SelectedUnit.UID);
            newSite.Name = configMan.GetNewName(newSite);
            newSite.SystemGuid = DEF_VALUE.LOCAL_SYSTEM_GUID;
            configMan.RequestCall(REQ_TYPE.ADD, (SUB_REQ_TYPE)ConfigSubCode.ADD_UNIT, new List<BaseObj>() { newSite });
        }


        public ICommand DeleteCommand
        {
            get
            {
                return new RelayCommand(DeleteExecute);
            }
        }
        /// <summary>
        /// There are three guards in order: nothing selected, the default site selected (which can
        /// never be deleted), and a confirmation dialog. Only a true result goes ahead; false or
        /// null cancels.
        /// </summary>
        private void DeleteExecute()
        {
            if (SelectedUnit == null)
            {
                OneBtnMessageViewModel messageViewModel = new OneBtnMessageViewModel();
                messageViewModel.Message = string.Format(TranslationManager.Instance.Translate("IDS_CMS_SELECT_DELETE_UNIT2").ToString(),
                                                        TranslationManager.Instance.Translate("IDS_CMS_SITE").ToString());
                messageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, messageViewModel);
                return;
            }
            if (SelectedUnit.UID == DEF_VALUE.DEFAULT_SITE_UID)
            {
                OneBtnMessageViewModel messageViewModel = new OneBtnMessageViewModel();
                messageViewModel.Message = Language.GetInstance().GetText("IDS_CMS_MSG_CANNOT_DEL_SITE");
                messageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, messageViewModel);
                return;
            }
            TwoBtnMessageViewModel messageViewModel2 = new TwoBtnMessageViewModel();
            messageViewModel2.Message = Language.GetInstance().GetText("IDS_CMS_MSG_CONFIRM_DELETE");
            messageViewModel2.MessageType = IMAGE_TYPE.WARNING_ICON;
            if (dialog.ShowDialog(this, messageViewModel2) != true)
            {
                return;
            }
            // This reads the backing field, which holds the same copy the SelectedUnit property
            // returns.
            configMan.RequestCall(REQ_TYPE.DELETE, (SUB_REQ_TYPE)ConfigSubCode.DELETE_UNIT, new List<BaseObj>() { selectedUnit.Unit });
        }
        #endregion
    }
}
