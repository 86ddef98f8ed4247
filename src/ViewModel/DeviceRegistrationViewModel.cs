/*
 * Keeps a device tree (Devices) and a flat Guid-keyed lookup of its models (linearDevices) in step
 * with unit-list messages, and switches the connection-info panel to match the selected unit.
 * OnGetUnitList builds both structures from scratch and caches the default site and admin user
 * group. OnAddUnitList and OnDeleteUnitList then patch the tree in place, making their tree edits
 * through mainThreadDispatcher. OnAddUnitList reads linearDevices, rootSite and adminUserGroup, so
 * it depends on OnGetUnitList having run first. Selection changes and edits also send
 * recorder-select, media-server system-setting and DDNS-test requests through configMan, and the
 * two Res handlers apply the replies to the active view model.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Threading;

using XmlLib;

using CommonLib;
using ConfigurationManager.Interface;
using ConfigurationManager.Infrastructure;
using Aga.Controls.Tree;
using CommonLib.Channels;
using CommonLib.Control;
using ConfigurationManager.Model;
using System.Reflection;

using LogLib;

#endregion

namespace ConfigurationManager.ViewModel
{
    public partial class DeviceRegistrationViewModel : ConfigViewModel
    {
        #region Protected Message Handling Methods

        /// <summary>
        /// Rebuilds the whole tree from a full unit list. linearDevices is replaced with an empty
        /// SortedList, so entries from any earlier load are dropped. At the end the handler
        /// deregisters itself from "GetUnitList", so a later message of that name reaches it only
        /// if it is registered again.
        /// </summary>
        protected void OnGetUnitList(Message message)
        {
            linearDevices = new SortedList<Guid, List<UnitModel>>();

            // The seven unit types that become models. The add and delete handlers use the same
            // list, so a type missing here would never appear in the tree.
            List<Type> types = new List<Type>()
            {
                typeof(MediaGateway), typeof(TransactionServer), typeof(Recorder), typeof(Camera), typeof(Sensor), typeof(Relay), typeof(Epos)
            };

            // The predicate picks the top-level nodes: a MediaGateway or TransactionServer counts
            // only when its SystemUuid equals LOCAL_SYSTEM_GUID, and the predicate casts the unit
            // to BaseComponent to read that field.
            this.Devices = CMCommUtil.SortUnitListAsUnitModels(((IEnumerable<BaseObj>)message.Payload), new EnhancedTreeViewItem(), types,
                x => (x.UnitType == typeof(MediaGateway)
                || x.UnitType == typeof(TransactionServer)) &&
                    ((BaseComponent)x.BaseUnit).SystemUuid == DEF_VALUE.LOCAL_SYSTEM_GUID);

            // Flattens the new tree into linearDevices. OnAddUnitList later uses this map to find
            // the parent model of an added camera by its ParentUuid.
            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(Devices, ref linearDevices);

            // GetType() == typeof(...) matches the exact type only, so a subclass of Site or
            // UserGroup in the payload is not picked up here.
            List<BaseObj> foundRootSite = ((IEnumerable<BaseObj>)message.Payload).Where(e => e.GetType() == typeof(Site) && ((BaseUnit)e).Uuid == DEF_VALUE.DEFAULT_SITE_UID).Select(e => e).ToList();
            List<BaseObj> foundAdminUser = ((IEnumerable<BaseObj>)message.Payload).Where(e => e.GetType() == typeof(UserGroup) && ((BaseConfig)e).Uuid == DEF_VALUE.DEFAULT_USER_GROUP_UID).Select(e => e).ToList();

            // If several matches exist, the last one wins. If none exist, rootSite keeps whatever
            // value it had before this message.
            foreach (BaseUnit s in foundRootSite)
            {
                if (((BaseObj)s).Uuid == DEF_VALUE.DEFAULT_SITE_UID)
                    rootSite = (Site)s;
            }
            foreach (BaseConfig u in foundAdminUser)
            {
                if (((BaseObj)u).Uuid == DEF_VALUE.DEFAULT_USER_GROUP_UID)
                    adminUserGroup = (UserGroup)u;
            }

            // 선택됐던 Item 삭제되는 회귀버그 수정.
            if (SelectedUnit != null && CMCommUtil.FindUnitModelByUID(Devices, SelectedUnit.UID) == null)
                SelectedUnit = null;
            // 이벤트 핸들러 해제
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
        }


        /// <summary>
        /// Sends a copy of the recorder, not the caller's instance, as the single item of a
        /// RECORDER_CONTROL / SET_REQ_SELECT_DEVICE request. m_nParam carries the same sub-request
        /// value as the constructor.
        /// </summary>
        private void ReqConnectDevice(Recorder priorityDevice)
        {
            //할당 문제로 문장 나눔
            Recorder copy = null;
            copy = (Recorder)((BaseUnit)priorityDevice).Copy();

            // copy에 넣는 것 때문에 RequestObj로 문장 나눔
            RequestObj request = new RequestObj(REQ_TYPE.RECORDER_CONTROL, SUB_REQ_TYPE.RECORDER_CONTROL_SET_REQ_SELECT_DEVICE);
            request.m_lstData = new List<BaseObj>() { copy };
            request.m_nParam = (int)SUB_REQ_TYPE.RECORDER_CONTROL_SET_REQ_SELECT_DEVICE;

            configMan.RequestCall(request);
        }

        /// <summary>
        /// Hides the current panel, builds a new view model for the unit's type, shows it, then
        /// tells the messenger the selection changed. With a null unit, only the old view model's
        /// SelectedUnit is cleared and the title becomes "Information". The old panel stays hidden
        /// in that case.
        /// </summary>
        protected void ChangeDeviceConnectionInfoView(UnitModel selectedUnit)
        {
            if (SelectedViewModel != null)
                SelectedViewModel.IsVisible = false;

            if (selectedUnit == null)
            {
                if (SelectedViewModel != null)
                    SelectedViewModel.SelectedUnit = selectedUnit;

                Title = "Information";
            }
            else
            {
                if (selectedUnit.UnitType == typeof(MediaGateway))
                {
                    // Each branch both stores the new view model in its typed property and makes
                    // it SelectedViewModel. Later code, such as ResGetMSSystemSetting, reads the
                    // typed property directly.
                    MediaGatewayConnectionInfoViewModel = new MediaGatewayConnectionInfoViewModel(selectedUnit);
                    SelectedViewModel = MediaGatewayConnectionInfoViewModel;

                    Title = "Mediagateway";

                    // request ddns connection status if modified info
                    bool isModified = false;

                    // The stored unit from configMan is compared with the edited gateway model to
                    // decide whether DDNS settings changed. If the lookup fails, the method
                    // returns here. The new panel is then never made visible, and
                    // SelectedUnitChanged is not sent.
                    MediaGateway fetchedUnit = configMan.GetUnitWithUID(SelectedUnit.UID) as MediaGateway;

                    if (fetchedUnit == null)
                        return;

                    // A change counts when the DDNS flag differs, or when the flag is on and the
                    // IDs differ. Example: stored m_bUseDdns false and IsCheckedDDNS true gives
                    // modified. Both flags true with IDs "a" and "b" also gives modified. With
                    // both flags false, different IDs are ignored.
                    if (fetchedUnit.NetInfo.m_bUseDdns != ((MediaGatewayModel)MediaGatewayConnectionInfoViewModel.SelectedUnit).IsCheckedDDNS)
                    {
                        isModified = true;
                    }
                    else if (((MediaGatewayModel)MediaGatewayConnectionInfoViewModel.SelectedUnit).IsCheckedDDNS
                        && fetchedUnit.NetInfo.m_strDdnsID != ((MediaGateway)selectedUnit.BaseUnit).NetInfo.m_strDdnsID)
                    {
                        isModified = true;
                    }

                    if (isModified)
                    {
                        // The test message carries the unit's UID, its DDNS ID, and its WAN
                        // address and port. The port goes through Convert.ToUInt32, so a value
                        // outside the uint range throws here. The reply is handled by ResDDNSTest.
                        DdnsTest requestMsg = new DdnsTest();
                        requestMsg.Uuid = selectedUnit.UID;
                        requestMsg.m_strDdnsID = ((MediaGateway)selectedUnit.BaseUnit).NetInfo.m_strDdnsID;
                        requestMsg.m_strAddress = ((MediaGateway)selectedUnit.BaseUnit).NetInfo.GetAddress(ADDRESS_TYPE.WAN);
                        requestMsg.m_nPort = Convert.ToUInt32(((MediaGateway)selectedUnit.BaseUnit).NetInfo.GetPort(ADDRESS_TYPE.WAN));
                        configMan.RequestCall(REQ_TYPE.TEST_TO_MEDIA_GATEWAY, SUB_REQ_TYPE.TEST_TO_MEDIA_GATEWAY_CONNECT_DDNS, new List<BaseObj>() { requestMsg });
                    }
                }
                else if (selectedUnit.UnitType == typeof(TransactionServer))
                {
                    TransactionServerConnectionInfoViewModel = new TransactionServerConnectionInfoViewModel(selectedUnit);
                    SelectedViewModel = TransactionServerConnectionInfoViewModel;

                    Title = "TransactionServer";
                }
                else if (selectedUnit.UnitType == typeof(Recorder))
                {
                    // Extension units of every channel type share SensorConnectionInfoViewModel,
                    // held in ExternalDeviceConnectionInfoViewModel. Only a non-extension recorder
                    // gets DeviceConnectionInfoViewModel.
                    if (((Recorder)selectedUnit.BaseUnit).Extension)
                    {
                        ExternalDeviceConnectionInfoViewModel = new SensorConnectionInfoViewModel(selectedUnit);
                        SelectedViewModel = ExternalDeviceConnectionInfoViewModel;
                    }
                    else
                    {
                        DeviceConnectionInfoViewModel = new DeviceConnectionInfoViewModel(selectedUnit);
                        SelectedViewModel = DeviceConnectionInfoViewModel;
                        // Runs after SelectedViewModel is assigned, because ReqGetMSSystemSetting
                        // returns at once while SelectedViewModel is null.
                        ReqGetMSSystemSetting();
                    }
                    Title = "Device";
                }
                else if (selectedUnit.UnitType == typeof(Camera))
                {
                    if (((Camera)selectedUnit.BaseUnit).Extension)
                    {
                        ExternalDeviceConnectionInfoViewModel = new SensorConnectionInfoViewModel(selectedUnit);
                        SelectedViewModel = ExternalDeviceConnectionInfoViewModel;
                    }
                    else
                    {
                        CameraConnectionInfoViewModel = new CameraConnectionInfoViewModel(selectedUnit);
                        SelectedViewModel = CameraConnectionInfoViewModel;
                    }
                    Title = "Camera";
                }
                else if (selectedUnit.UnitType == typeof(Sensor))
                {
                    if (((Sensor)selectedUnit.BaseUnit).Extension)
                    {
                        ExternalDeviceConnectionInfoViewModel = new SensorConnectionInfoViewModel(selectedUnit);
                        SelectedViewModel = ExternalDeviceConnectionInfoViewModel;
                    }
                    else
                    {
                        // Non-extension sensors and relays both use SensorConnectionInfoViewModel.
                        // Only the title differs between the two branches.
                        SensorConnectionInfoViewModel = new SensorConnectionInfoViewModel(selectedUnit);
                        SelectedViewModel = SensorConnectionInfoViewModel;
                    }
                    Title = "Sensor";
                }
                else if (selectedUnit.UnitType == typeof(Relay))
                {
                    if (((Relay)selectedUnit.BaseUnit).Extension)
                    {
                        ExternalDeviceConnectionInfoViewModel = new SensorConnectionInfoViewModel(selectedUnit);
                        SelectedViewModel = ExternalDeviceConnectionInfoViewModel;
                    }
                    else
                    {
                        SensorConnectionInfoViewModel = new SensorConnectionInfoViewModel(selectedUnit);
                        SelectedViewModel = SensorConnectionInfoViewModel;
                    }

                    Title = "AlarmOut";
                }
                else if (selectedUnit.UnitType == typeof(Epos))
                {

                    EposConnectoinInfoViewModel = new EposConnectoinInfoViewModel(selectedUnit);
                    SelectedViewModel = EposConnectoinInfoViewModel;


                    Title = "Epos";
                }
                // If the unit type matches no branch, SelectedViewModel is still the previous
                // panel, and it is made visible again here.
                SelectedViewModel.IsVisible = true;
            }
            messenger.SelectedUnitChanged(SelectedUnit);

            // The cast holds because the non-extension Camera branch has just set
            // SelectedViewModel to a CameraConnectionInfoViewModel. The lens enum value becomes
            // the selection index.
            if (selectedUnit != null && selectedUnit.UnitType == typeof(Camera) && !((Camera)selectedUnit.BaseUnit).Extension)
            {
                ((CameraConnectionInfoViewModel)SelectedViewModel).CameraLensTypeSelIdx = (int)((Camera)selectedUnit.BaseUnit).m_nLensType;
            }
        }

        /// <summary>
        /// Asks the media server for its system settings. It reads the selectedUnit field, not a
        /// parameter. The request is sent only for a DX recorder whose Status has the UP bit set.
        /// The test masks only that bit, so other status bits may also be set.
        /// </summary>
        private void ReqGetMSSystemSetting()
        {
            if (SelectedViewModel == null || selectedUnit == null) return;

            if (selectedUnit.UnitType == typeof(Recorder))
            {

                if (((Recorder)selectedUnit.BaseUnit).RecorderType == RECORDER_TYPE.DX && ((long)((Recorder)selectedUnit.BaseUnit).Status & (long)ConfigurationManager.Infrastructure.EnumStatusInfo.UP) == (long)ConfigurationManager.Infrastructure.EnumStatusInfo.UP)
                {
                    MediaServerConfig req = new MediaServerConfig();
                    req.Uuid = selectedUnit.UID;
                    req.m_nMsCommand = (uint)MS_COMMAND.GET;
                    // The GET / GET_SYSTEMSETTING pair goes in the numeric fields. The object kind
                    // goes as an XML-serialized ReqGetObject in m_strXmlData. The reply arrives in
                    // ResGetMSSystemSetting.
                    req.m_nMsSubCommand = (uint)MS_SUBCOMMAND.GET_SYSTEMSETTING;
                    // 요청 개체설정(송신)
                    ReqGetObject reqObject = new ReqGetObject();
                    reqObject.Type = (uint)MS_GET_OBJECT_TYPE.MEDIA_SYSTEM_SETTING;
                    req.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString(reqObject);
                    configMan.RequestCall(REQ_TYPE.MEDIA_SERVER_CONFIG, SUB_REQ_TYPE.MEDIA_SERVER_CONFIG_GET_SYSTEM_SETTING, new List<BaseObj>() { req });
                }
            }
        }

        /// <summary>
        /// Wraps the reply in a SystemSettingInfoModel on DeviceConnectionInfoViewModel, then
        /// overwrites its Bias with the time-zone bias of the first device in the first cached
        /// object list.
        /// </summary>
        private void ResGetMSSystemSetting(Message message)
        {
            SystemSettingInfo msSystemSettingInfo = (SystemSettingInfo)message.Payload;
            DeviceConnectionInfoViewModel.MSSystemSettingInfo = new SystemSettingInfoModel(msSystemSettingInfo);

            List<ObjectList> objList = configMan.GetMSObjectList(SelectedUnit.UID);

            // The model is already assigned before these checks. With no object list, or a null
            // MsDevice, it keeps the Bias that came with the reply.
            if (objList.Count == 0) return;
            if (objList[0].MsDevice == null) return;
            DeviceConnectionInfoViewModel.MSSystemSettingInfo.Bias = objList[0].MsDevice[0].MsTimeZoneInfo.Bias;
        }

        /// <summary>
        /// Refreshes the panel only when the reply's Uuid matches the selected gateway. A reply for
        /// another unit, or one that arrives after the selection moved, is ignored.
        /// </summary>
        private void ResDDNSTest(Message message)
        {
            DdnsTest ddnsTest = (DdnsTest)message.Payload;

            if (selectedUnit != null && selectedUnit.UnitType == typeof(MediaGateway)
                && selectedUnit.UID == ddnsTest.Uuid)
            {
                SelectedViewModel.RefreshDeviceStatus();
            }
        }

        /// <summary>
        /// Merges newly added units into the tree, using the first payload item to choose where the
        /// new models hang. A non-CMS recorder with a selection goes under the selected top-level
        /// model. A camera goes under its parent found through linearDevices. Anything else gets a
        /// fresh root. Every path skips units whose Status is LOCAL_DELETED.
        /// </summary>
        private void OnAddUnitList(Message message)
        {
            var addingUnits = ((IEnumerable<BaseObj>)message.Payload).ToList();

            ObservableCollection<EnhancedTreeViewItem> rootUnits = new ObservableCollection<EnhancedTreeViewItem>();

            List<Type> types = new List<Type>()
                {
                    typeof(MediaGateway), typeof(TransactionServer), typeof(Recorder), typeof(Camera), typeof(Sensor), typeof(Relay), typeof(Epos)
                };

            // Returning on an empty list means every later read of addingUnits[0] has an element
            // to read.
            if (addingUnits.Count == 0)
            {
                LogManager.OutputDebugString(LOG_LEVEL.DEBUG_LOG, this, "OnAddUnitList: addingUnits Count is 0", SUB_LOG_TYPE.NONE);
                return;
            }
            else if (addingUnits[0].GetType() == typeof(Recorder)
                && ((Recorder)addingUnits[0]).RecorderType != RECORDER_TYPE.CMS && selectedUnit != null)
            {
                // Only top-level Devices are searched, not nested children. If nothing matches,
                // rootUnits stays empty and the loop below inserts nothing.
                var target = this.Devices.FirstOrDefault(u => ((UnitModel)u).UID == selectedUnit.UID) as UnitModel;

                if (target != null)
                    rootUnits = CMCommUtil.SortUnitListAsUnitModels(((IEnumerable<BaseObj>)message.Payload), target, types, x => x.BaseUnit.Status != EnumStatusInfo.LOCAL_DELETED, null, null, false);
            }
            else if (addingUnits[0] is Camera)
            {
                // Uses only the first model registered under the parent's Guid. An empty list
                // leaves rootUnits empty.
                var parentModels = linearDevices[((Camera)addingUnits[0]).ParentUuid];

                if (parentModels.Count > 0)
                {
                    var parentModel = parentModels[0];

                    rootUnits = CMCommUtil.SortUnitListAsUnitModels(((IEnumerable<BaseObj>)message.Payload), parentModel, types, x => x.BaseUnit.Status != EnumStatusInfo.LOCAL_DELETED, x => x.BaseUnit.Status != EnumStatusInfo.LOCAL_DELETED, x => parentModel, false);
                }
            }
            else
                rootUnits = CMCommUtil.SortUnitListAsUnitModels(((IEnumerable<BaseObj>)message.Payload), new EnhancedTreeViewItem(), types, x => x.BaseUnit.Status != EnumStatusInfo.LOCAL_DELETED);

            // Adds the new models to linearDevices so later camera additions can find them as
            // parents.
            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(rootUnits, ref linearDevices);

            try
            {
                foreach (EnhancedTreeViewItem item in rootUnits)
                {
                    UnitModel rootModel = (UnitModel)item;
                    Action componentInsertAction = null;

                    UnitModel parentModel;
                    // A model whose parent is not in the tree is added at the top level, unless a
                    // root with the same UID already exists. Otherwise it goes under its parent,
                    // unless the parent already has a child with that UID.
                    if ((parentModel = CMCommUtil.FindUnitModelByUID(Devices, rootModel.ParentUuid)) == null)
                    {
                        if (this.Devices.FirstOrDefault(u => ((UnitModel)u).UID == rootModel.UID) == null)
                        {
                            rootModel.Parent = null;
                            this.Devices.Add(rootModel);
                        }
                    }
                    else
                    {
                        if (parentModel.Children.FirstOrDefault(u => ((UnitModel)u).UID == rootModel.UID) == null)
                        {
                            int insertIndex = 0;

                            // 표시 순서
                            // | Recorder  | -> | Camera | -> | Sensor | -> | Relay |
                            insertIndex = parentModel.Children.ToList().FindIndex(u =>
                                (rootModel.UnitType == typeof(Recorder) && u.UnitType != typeof(Recorder))
                                || (rootModel.UnitType == typeof(Camera) && (u.UnitType == typeof(Sensor) || u.UnitType == typeof(Relay)))
                                || (rootModel.UnitType == typeof(Sensor) && u.UnitType == typeof(Relay)));

                            LogManager.OutputDebugString(LOG_LEVEL.DEBUG_LOG, this, "OnAddUnitList: foreach loop 중복체크 로직,  insertIndex: " + insertIndex
                                + "     parentModel children count: " + parentModel.Children.Count, SUB_LOG_TYPE.NONE);

                            // -1 means no later-ordered sibling exists, so the model is appended
                            // at the end.
                            if (insertIndex >= 0)
                            {
                                componentInsertAction = () => parentModel.Children.Insert(insertIndex, rootModel);

                            }
                            else
                            {
                                componentInsertAction = () => parentModel.Children.Add(rootModel);
                            }

                            // Invoke blocks until the UI thread has inserted the child, so each
                            // insert finishes before the next item is checked.
                            mainThreadDispatcher.Invoke(componentInsertAction);
                        }
                    }
                }
            }
            catch (TargetInvocationException e)
            {
                // An exception stops the loop for the remaining models but is only logged. The
                // easy-guide step below still runs.
                LogManager.OutputDebugString(LOG_LEVEL.DEBUG_LOG, this, "OnAddUnitList: TargetInvocationException " + e.Message, SUB_LOG_TYPE.NONE);
                LogManager.OutputDebugString(LOG_LEVEL.DEBUG_LOG, this, "OnAddUnitList: TargetInvocationException " + e.StackTrace, SUB_LOG_TYPE.NONE);
            }
            catch (Exception e)
            {
                LogManager.OutputDebugString(LOG_LEVEL.DEBUG_LOG, this, "OnAddUnitList: Exception " + e.Message, SUB_LOG_TYPE.NONE);
                LogManager.OutputDebugString(LOG_LEVEL.DEBUG_LOG, this, "OnAddUnitList: Exception " + e.StackTrace, SUB_LOG_TYPE.NONE);
            }

            // In easy-guide mode, registers the new channels in the default site table and the
            // admin group's report, and for a new recorder appends a site ordering entry. Each
            // channel entry goes into both packets.
            if (IsEasyGuideMode)
            {
                // rootTable is used only to skip channels that already have a node, so re-adding a
                // known channel creates no duplicate entry.
                SiteTable rootTable = m_DataCenter.GetSiteTable(DEF_VALUE.DEFAULT_SITE_UID);

                bool hasSiteOrdering = false;
                var rootSiteCopy = rootSite.Copy();

                SiteTableInfo rootTablePacket = new SiteTableInfo();
                rootTablePacket.Operation = SiteTableInfo.OPERATION.UNKNOWN;
                rootTablePacket.ParentNodeGuid = DEF_VALUE.DEFAULT_SITE_UID;
                rootTablePacket.Uuid = DEF_VALUE.DEFAULT_SITE_UID;

                SiteTableInfo adminGroupTablePacket = new SiteTableInfo();
                adminGroupTablePacket.Operation = SiteTableInfo.OPERATION.UNKNOWN;
                adminGroupTablePacket.ParentNodeGuid = adminUserGroup.Uuid;
                adminGroupTablePacket.Uuid = adminUserGroup.Uuid;

                // 처음 추가된 유닛을 보고 DevicesControl에서 어떤 유닛이 추가된지 찾고
                if (addingUnits[0].GetType() == typeof(Recorder))
                {
                    // The recorder's channels come from its model's Children in the tree built
                    // above, not from the payload.
                    var rootUnitModel = CMCommUtil.FindUnitModelByUID(Devices, ((BaseUnit)addingUnits[0]).Uuid);

                    if (rootUnitModel == null)
                    {
                        // Returning here means none of the three database requests is sent.
                        return;
                    }

                    foreach (var childUnitModel in rootUnitModel.Children)
                    {
                        var node = rootTable.GetNode(childUnitModel.UID);

                        if (node == null)
                        {
                            var channelAssignInfo = new SiteTableInfo.ChannelAssignInfo();
                            channelAssignInfo.ChannelNodeGuid = childUnitModel.UID;

                            if (childUnitModel.UnitType == typeof(Camera))
                                channelAssignInfo.ChannelType = CHANNEL_TYPE.CAMERA;
                            else if (childUnitModel.UnitType == typeof(Sensor))
                                channelAssignInfo.ChannelType = CHANNEL_TYPE.SENSOR;
                            else if (childUnitModel.UnitType == typeof(Relay))
                                channelAssignInfo.ChannelType = CHANNEL_TYPE.RELAY;
                            else channelAssignInfo.ChannelType = CHANNEL_TYPE.UNKNOWN;

                            rootTablePacket.ChannelNodeList.Add(channelAssignInfo);
                            adminGroupTablePacket.ChannelNodeList.Add(channelAssignInfo);
                        }
                    }

                    Site.Ordering ordering = new Site.Ordering();
                    ordering.m_nDeviceID = rootUnitModel.UID;

                    // The next number is the last list entry's number plus one, or 1 for an empty
                    // list. Example: a last entry of 4 gives 5. The last entry is read, not the
                    // largest number in the list.
                    uint orderingNumber = 1;
                    if (rootSiteCopy.m_lstOrdering.Count != 0)
                        orderingNumber = rootSiteCopy.m_lstOrdering[rootSiteCopy.m_lstOrdering.Count - 1].m_nOrderingNumber + 1;

                    ordering.m_nOrderingNumber = orderingNumber;
                    rootSiteCopy.m_lstOrdering.Add(ordering);

                    hasSiteOrdering = true;
                }
                else if (addingUnits[0] is Camera || addingUnits[0] is Sensor || addingUnits[0] is Relay)
                {
                    // For directly added channels, every payload unit is checked, not only the
                    // first.
                    foreach (BaseUnit addingUnit in addingUnits)
                    {
                        var node = rootTable.GetNode(addingUnit.Uuid);

                        if (node == null)
                        {
                            var channelAssignInfo = new SiteTableInfo.ChannelAssignInfo();
                            channelAssignInfo.ChannelNodeGuid = addingUnit.Uuid;

                            if (addingUnit is Camera)
                                channelAssignInfo.ChannelType = CHANNEL_TYPE.CAMERA;
                            else if (addingUnit is Sensor)
                                channelAssignInfo.ChannelType = CHANNEL_TYPE.SENSOR;
                            else if (addingUnit is Relay)
                                channelAssignInfo.ChannelType = CHANNEL_TYPE.RELAY;
                            else channelAssignInfo.ChannelType = CHANNEL_TYPE.UNKNOWN;

                            rootTablePacket.ChannelNodeList.Add(channelAssignInfo);
                            adminGroupTablePacket.ChannelNodeList.Add(channelAssignInfo);
                        }
                    }
                }

                // Requests go in this order: create the site table, pause the calling thread for
                // 100 ms, update the site only when an ordering was added, then create the admin
                // group report. The table and report requests are sent even when their channel
                // lists are empty.
                configMan.RequestCall(REQ_TYPE.DB_SERVER_SET, SUB_REQ_TYPE.DB_SERVER_CREATE_SITE_TABLE, new List<BaseObj>() { rootTablePacket });

                Thread.Sleep(100);
                if (hasSiteOrdering)
                    configMan.RequestCall(REQ_TYPE.DB_SERVER_SET, SUB_REQ_TYPE.DB_SERVER_UPDATE_SITE, new List<BaseObj>() { rootSiteCopy });

                configMan.RequestCall(REQ_TYPE.DB_SERVER_SET, SUB_REQ_TYPE.DB_SERVER_CREATE_USER_GROUP_REPORT, new List<BaseObj>() { adminGroupTablePacket });
            }
        }

        /// <summary>
        /// Removes the payload's units from the tree by UID. Each one is detached from its parent's
        /// Children, or from Devices when it has no parent. UIDs not found in the tree are skipped.
        /// </summary>
        private void OnDeleteUnitList(Message message)
        {
            var deletedUnits = ((IEnumerable<BaseObj>)message.Payload).ToList();

            ObservableCollection<EnhancedTreeViewItem> rootUnits = new ObservableCollection<EnhancedTreeViewItem>();

            List<Type> types = new List<Type>()
                {
                    typeof(MediaGateway), typeof(TransactionServer), typeof(Recorder), typeof(Camera), typeof(Sensor), typeof(Relay), typeof(Epos)
                };

            // The payload is first turned into models with the same type list and LOCAL_DELETED
            // filter as the add path. Only their UIDs are then used to find the live models.
            rootUnits = CMCommUtil.SortUnitListAsUnitModels(((IEnumerable<BaseObj>)message.Payload), new EnhancedTreeViewItem(), types, x => x.BaseUnit.Status != EnumStatusInfo.LOCAL_DELETED);

            Action removeDevices = () =>
            {
                foreach (var u in rootUnits)
                {
                    var removingUnit = CMCommUtil.FindUnitModelByUID(Devices, u.UID);

                    if (removingUnit == null)
                        continue;

                    if (removingUnit.Parent != null)
                    {
                        removingUnit.Parent.Children.Remove(removingUnit);
                    }
                    else
                    {
                        Devices.Remove(removingUnit);
                    }
                }
            };

            // BeginInvoke queues the removal and returns at once, so the tree may still hold these
            // units when this handler returns.
            mainThreadDispatcher.BeginInvoke(removeDevices);
        }

        #endregion
    }
}
