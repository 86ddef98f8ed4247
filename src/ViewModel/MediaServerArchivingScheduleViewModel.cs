/*
 * Keeps the tree of media servers, their archiving schedules and each schedule's tasks or cameras
 * for a configuration view, and tracks which node is selected. SetMediaServerModels has to run
 * first: it builds the server nodes under a hidden root and groups cameras by parent server. The
 * Init, Add and Update schedule methods then find their parent nodes by UID among those server
 * nodes. Setting SelectedItem walks up to the owning media server and swaps CurrentMediaServer
 * when the server changes. It then notifies the messenger service and the
 * DoSomethingWhenSelectionChange callback with the old and new server. Disk lists are built
 * separately by SetTargetDiskList, which drops disks reported with status 2.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections;
using System.ComponentModel;

using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using ConfigurationManager.Infrastructure;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.ViewModel
{
    public class MediaServerArchivingScheduleViewModel : ObservableObject
    {
        #region fields
        /// <summary>
        /// Resolved from the application's Unity container in the constructor; told of each
        /// selection change that reaches either the end of the SelectedItem setter or its
        /// same-server shortcut.
        /// </summary>
        private IMessengerService messenger;

        /// <summary>
        /// Hidden root node whose Children collection is what MediaServers exposes, so the
        /// top-level tree nodes are the media servers.
        /// </summary>
        private EnhancedTreeViewItem rootItem;

        private UnitModel selectedItem = null;
        private bool isMultiSelectTree = false;

        private ObservableCollection<UnitModel> selectedItems = new ObservableCollection<UnitModel>();
        #endregion

        #region public_field
        /// <summary>
        /// Chooses what is built under each schedule node: false gives a chain of archiving tasks,
        /// true gives the schedule's cameras as direct children. InitArchivingSchedules and
        /// UpdateArchivingSchedules read it, so set it before calling them.
        /// </summary>
        public bool DisplayCameras = false;

        /// <summary>
        /// Cameras grouped by the UID of their parent media server; rebuilt from scratch by each
        /// SetMediaServerModels call, and a server with no cameras has no key.
        /// </summary>
        public SortedList<Guid, List<Camera>> dicCamerasInMediaServers = null;

        /// <summary>
        /// Camera UIDs gathered from schedules. InitArchivingSchedules fills it with the cameras of
        /// every schedule it reads; UpdateArchivingSchedules adds only those of the schedules it
        /// matched. Both clear it first.
        /// </summary>
        public List<Guid> CameraUidListForRecordingserver = new List<Guid>();

        /// <summary>
        /// Disk names keyed by recording server UID, assigned from outside. When it is set, the
        /// SelectedItem setter indexes it with the selected server's UID, so it must hold an entry
        /// for each server that can be selected or the indexer throws.
        /// </summary>
        public SortedList<Guid, ObservableCollection<String>> dicDisksInRecordingServers;

        #endregion

        #region properties

        /// <summary>
        /// Called at the end of a selection change with the previous and the current media server,
        /// either of which may be null; its return value is ignored.
        /// </summary>
        public Func<MediaServerModel, MediaServerModel, Object> DoSomethingWhenSelectionChange = null;

        public ObservableCollection<EnhancedTreeViewItem> MediaServers
        {
            get { return this.rootItem.Children; }

            set
            {
                this.rootItem.Children = value;
                RaisePropertyChanged("MediaServers");
            }
        }

        public bool SelectedItemIsRecordingServer
        {
            get
            {
                if (this.selectedItem == null)
                    return false;
                if (selectedItem.BaseUnit?.ChannelType == ChannelType.CHANNEL_TYPE_RECORDER)
                {
                    return true;
                }
                return false;
            }
        }

        public bool SelectedItemIsArchivingSchedule
        {
            get
            {
                if (this.selectedItem == null)
                    return false;

                if ((selectedItem as ArchivingScheduleModel)?.modelType == ArchivingScheduleModel.ModelType.ARCHIVING_SCHEDULE)
                {
                    return true;
                }
                return false;
            }
        }

        public bool SelectedItemIsArchivingTask
        {
            get
            {
                if (this.selectedItem == null)
                    return false;
                if ((selectedItem as ArchivingScheduleModel)?.modelType == ArchivingScheduleModel.ModelType.ARCHIVING_TASK)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True only for an archiving task whose TaskPriority is 1.
        /// </summary>
        public bool SelectedItemIsFirstTask
        {
            get
            {
                if (this.selectedItem == null)
                    return false;
                if ((selectedItem as ArchivingScheduleModel)?.modelType == ArchivingScheduleModel.ModelType.ARCHIVING_TASK &&
                    ((ArchivingScheduleModel)selectedItem).TaskPriority == 1)
                {
                    return true;
                }
                return false;
            }
        }

        private MediaServerModel currentMediaServer = null;
        public MediaServerModel CurrentMediaServer
        {
            get
            {
                return currentMediaServer;
            }
            set
            {
                // Stores the result of Copy() instead of the argument; null clears the current
                // server.
                currentMediaServer = value == null ? null : value.Copy();
                RaisePropertyChanged("CurrentMediaServer");
            }
        }

        /// <summary>
        /// Aliases of disks reported with status 2; they accumulate across SetTargetDiskList calls
        /// and are removed from StringDisksList by SetFilteredTargetDiskList.
        /// </summary>
        private List<String> disabledDiskList = new List<String>();
        private List<String> stringDisksList = new List<String>();

        /// <summary>
        /// A plain List, so Add and Remove raise no notification; only replacing the list or a
        /// SelectedItem change raises StringDisksList.
        /// </summary>
        public List<String> StringDisksList
        {
            get { return stringDisksList; }
            set
            {
                stringDisksList = value;
                RaisePropertyChanged("StringDisksList");
            }
        }

        public UnitModel SelectedItem
        {
            get { return this.selectedItem; }
            set
            {
                // Captured before anything changes so the callback receives the server that was
                // current before this selection.
                MediaServerModel oldValue = CurrentMediaServer;
                MediaServerModel newValue = null;

                this.selectedItem = value;
                // All dependent flags are raised before the server switch, so bound views reread
                // them even when the setter returns early below.
                this.RaisePropertyChanged("SelectedItemIsRecordingServer");
                this.RaisePropertyChanged("SelectedItemIsArchivingSchedule");
                this.RaisePropertyChanged("SelectedItemIsArchivingTask");
                this.RaisePropertyChanged("SelectedItemIsFirstTask");
                this.RaisePropertyChanged("StringDisksList");
                this.RaisePropertyChanged("SelectedItem");


                // Selecting a task refreshes its displayed period text and copies its stored
                // target disk into the disk selection shown for editing.
                if (selectedItem != null && (selectedItem as ArchivingScheduleModel)?.modelType == ArchivingScheduleModel.ModelType.ARCHIVING_TASK)
                {
                    ((ArchivingScheduleModel)selectedItem).DisplayTaskPeriodDescription = ((ArchivingScheduleModel)selectedItem).GetTaskPeriodDescription();
                    ((ArchivingScheduleModel)selectedItem).SelectedTargetDisk = ((ArchivingScheduleModel)selectedItem).MsArchivingTask.target_disk;

                }

                // Same-server shortcut: selecting the server node that is already current keeps
                // CurrentMediaServer, still notifies, and passes that same model as both the old
                // and the new value.
                if (value != null && value.BaseUnit?.ChannelType == ChannelType.CHANNEL_TYPE_RECORDER && CurrentMediaServer != null)
                    if (value.UID == CurrentMediaServer.UID)
                    {
                        messenger.SelectedUnitChanged(this.selectedItem);
                        if (this.DoSomethingWhenSelectionChange != null)
                            this.DoSomethingWhenSelectionChange(oldValue, CurrentMediaServer);
                        return;
                    }

                // A null selection clears the current server, and the callback then gets the old
                // server and null.
                if (this.selectedItem == null)
                    CurrentMediaServer = null;
                else
                {
                    // Walks up the parent chain to the first node whose unit is a recorder; for
                    // the second task of a schedule the walk goes to task 1, then the schedule,
                    // then the server. Every node on the way must have a UnitModel parent.
                    UnitModel rm = selectedItem;
                    while (rm.BaseUnit?.ChannelType != ChannelType.CHANNEL_TYPE_RECORDER)
                    {
                        rm = (UnitModel)rm.Parent;
                    }
                    Recorder selectedRecoreder = (Recorder)rm.BaseUnit;
                    // Recorders of any other type end the setter here, so neither the messenger
                    // nor the callback hears of the selection and CurrentMediaServer keeps its
                    // previous value.
                    if (selectedRecoreder.RecorderType != RECORDER_TYPE.RECORDER_TYPE_MEDIA_SERVER)
                        return;

                    MediaServerModel msm = new MediaServerModel(rm.BaseUnit);
                    // CurrentMediaServer is replaced only when there is none or the owning
                    // server's UID differs; selecting another schedule or task of the same server
                    // keeps the existing model and its disk list.
                    if (currentMediaServer == null)
                    {
                        CurrentMediaServer = msm;
                        if (dicDisksInRecordingServers != null)
                        {
                            this.CurrentMediaServer.DiskNameList = new ObservableCollection<string>();
                            // Assigned through the property, which holds what Copy() returned, not
                            // through msm.
                            this.CurrentMediaServer.DiskNameList = dicDisksInRecordingServers[CurrentMediaServer.UID].Copy();
                        }
                    }
                    else
                    {
                        if (rm.UID != currentMediaServer.UID)
                        {
                            CurrentMediaServer = msm;
                            if (dicDisksInRecordingServers != null)
                            {
                                this.CurrentMediaServer.DiskNameList = new ObservableCollection<string>();
                                this.CurrentMediaServer.DiskNameList = dicDisksInRecordingServers[CurrentMediaServer.UID].Copy();
                            }
                        }
                    }

                    newValue = CurrentMediaServer;
                }
                // Reached for a null selection or any node under a media server; when the server
                // did not change, newValue is the same model as oldValue.
                messenger.SelectedUnitChanged(this.selectedItem);

                if (this.DoSomethingWhenSelectionChange != null)
                    this.DoSomethingWhenSelectionChange(oldValue, newValue);
            }
        }

        public ObservableCollection<UnitModel> SelectedItems
        {
            get { return this.selectedItems; }
            set
            {
                this.selectedItems = value;
                this.RaisePropertyChanged("SelectedItems");
            }
        }

        public bool IsMultiSelectTree
        {
            get { return this.isMultiSelectTree; }
            set { this.isMultiSelectTree = value; this.RaisePropertyChanged("IsMultiSelectTree"); }
        }
        #endregion

        /// <summary>
        /// The optional flag sets DisplayCameras, which fixes what kind of child nodes later
        /// schedule loads build.
        /// </summary>
        public MediaServerArchivingScheduleViewModel(bool displayCameras = false)
        {
            this.messenger = App.GetContainer().Resolve<IMessengerService>();
            this.rootItem = new EnhancedTreeViewItem();

            this.selectedItems = new ObservableCollection<UnitModel>();

            this.StringDisksList = new List<String>();
            this.disabledDiskList = new List<String>();

            this.CameraUidListForRecordingserver = new List<Guid>();
            this.DisplayCameras = displayCameras;
        }

        #region init
        /// <summary>
        /// Obtained when the view model is created; used to look up camera channels by UID when
        /// schedules are shown with their cameras.
        /// </summary>
        private DataCenter m_DataCenter = DataCenter.GetInstance();

        /// <summary>
        /// Rebuilds the whole server tree and the camera grouping from a full unit list; call it
        /// before loading schedules, because they need the server nodes to attach to.
        /// </summary>
        public void SetMediaServerModels(IEnumerable<BaseObj> units)
        {
            // Exact type match: only units whose runtime type is Recorder itself, not a subclass,
            // and whose RecorderType is media server.
            IEnumerable<BaseObj> lst = from unit in units
                                       where unit.GetType() == typeof(Recorder) &&
                                            ((Recorder)unit).RecorderType == RECORDER_TYPE.RECORDER_TYPE_MEDIA_SERVER
                                       select unit;

            dicCamerasInMediaServers = new SortedList<Guid, List<Camera>>();

            // Selection is cleared before the tree is replaced, which sends a null selection
            // change to the messenger and the callback.
            this.SelectedItem = null;
            this.SelectedItems = new ObservableCollection<UnitModel>();


            // Nodes are built by CMCommUtil.SortUnitListAsUnitModels under rootItem; the result
            // replaces rootItem.Children and raises MediaServers.
            MediaServers = CMCommUtil.SortUnitListAsUnitModels(lst, rootItem, new List<Type> { typeof(Recorder) }, 
                u => {
                return (u).UnitType == typeof(Recorder);
            }
            , null, null, true);

            var lstMediaServer = units.Where(e => e.GetType() == typeof(Recorder) && 
                                    ((Recorder)e).RecorderType == RECORDER_TYPE.RECORDER_TYPE_MEDIA_SERVER).Select(e => new MediaServerModel((BaseUnit)e)).ToList();

            if (lstMediaServer == null) return;

            // Matches a camera to a server by ParentUuid with a linear scan of the server list, so
            // each camera costs one pass over the servers.
            bool isCameraOfMediaServer(BaseObj e) {
                if (!(e is Camera)) return false;
                return lstMediaServer.ToList().Exists(m => ((Camera)e).ParentUuid == m.UID);
            }


            // Cameras A1 and A2 under server A plus B1 under B give {A: [A1, A2], B: [B1]};
            // cameras whose parent is not a media server are skipped.
            foreach (Camera thisCamera in units.Where(isCameraOfMediaServer).Select(e => (Camera)e).ToList())
            {
                if (!dicCamerasInMediaServers.ContainsKey(thisCamera.ParentUuid))
                    dicCamerasInMediaServers.Add(thisCamera.ParentUuid, new List<Camera>());
                dicCamerasInMediaServers[thisCamera.ParentUuid].Add(thisCamera);
            }
        }

        /// <summary>
        /// Appends schedule nodes, without tasks or cameras, beneath their server nodes.
        /// </summary>
        public void AddArchivingSchedules(List<ObjectList> objLists)
        {
            foreach (ObjectList item in objLists)
            {
                if (item != null && item.MsArchivingSchedule != null)
                {
                    foreach (var item2 in item.MsArchivingSchedule)
                    {
                        UnitModel pu = (UnitModel)(MediaServers.ToList().Find(m => ((UnitModel)m).UID == Guid.Parse(item2.DbParentGuid.ToString())));
                        // A schedule whose parent server is not in the tree, or whose server
                        // already holds four children, ends the inner loop. The rest of that
                        // ObjectList's schedules are then skipped, while the next list is still
                        // processed.
                        if (pu == null || pu.Children.Count == 4)
                        {
                            break;
                        }

                        ArchivingScheduleModel asm = new ArchivingScheduleModel(new BaseConfig());

                        asm.MsArchivingSchedule = item2;
                        asm.Name = item2.name;
                        asm.UID = Guid.Parse(item2.uid.ToString());
                        asm.Parent = pu;

                        pu.Children.Add(asm);
                    }
                }
            }
        }

        /// <summary>
        /// Attaches every schedule to its server node and builds its children according to
        /// DisplayCameras, with no limit on schedules per server. Existing schedule nodes are not
        /// removed, so a second call adds them again.
        /// </summary>
        public void InitArchivingSchedules(List<ObjectList> objLists)
        {

            CameraUidListForRecordingserver.Clear();
            foreach (ObjectList item in objLists)
            {
                if (item != null && item.MsArchivingSchedule != null)
                {
                    foreach (var item2 in item.MsArchivingSchedule)
                    {
                        // A null schedule ends the loop for this ObjectList only.
                        if (item2 == null)
                        {
                            break;
                        }

                        // Camera UIDs are collected before the parent lookup, so they are kept
                        // even when the server is missing and the loop stops.
                        if (item2.MsArchivingCameraUid != null)
                        {
                            for (int j = 0; j < item2.MsArchivingCameraUid.Count(); j++)
                            {
                                var item3 = item2.MsArchivingCameraUid[j];
                                CameraUidListForRecordingserver.Add(Guid.Parse(item3.DbCamGuid.ToString()));
                            }
                        }

                        UnitModel pu = (UnitModel)(MediaServers.ToList().Find(m => ((UnitModel)m).UID == Guid.Parse(item2.DbParentGuid.ToString())));
                        // A schedule without a server node stops the remaining schedules of this
                        // list.
                        if (pu == null)                                          
                        {
                            break;
                        } 

                        ArchivingScheduleModel asm = new ArchivingScheduleModel(new BaseConfig());

                        asm.MsArchivingSchedule = item2;
                        asm.Name = item2.name;
                        asm.UID = Guid.Parse(item2.uid.ToString());
                        asm.Parent = pu;  
                        
                        pu.Children.Add(asm);

                        // Tasks form a chain, not siblings: tasks T1, T2 and T3 give the schedule
                        // with T1 under it, T2 under T1 and T3 under T2.
                        if (!DisplayCameras)
                        {
                            if (item2.MsArchivingTask != null)
                            {
                                foreach (var item3 in item2.MsArchivingTask)
                                {
                                    if (item3 != null)
                                    {
                                        ArchivingScheduleModel asm2 = new ArchivingScheduleModel(new BaseConfig());

                                        asm2.MsArchivingTask = item3;
                                        asm2.modelType = ArchivingScheduleModel.ModelType.ARCHIVING_TASK;
                                        asm2.Name = item3.name;
                                        asm2.Description = item3.description;
                                        asm2.SelectedArchivingtypeIdx = item3.archiving_type;
                                        asm2.Parent = asm;
                                        asm.AddChild(asm2);
                                        // Each new node starts with no children, so Children[0] is
                                        // the task just added; the schedule node was already added
                                        // to pu, so moving asm down loses nothing.
                                        asm = (ArchivingScheduleModel)asm.Children[0];
                                    }
                                }
                            }

                        }
                        else
                        {
                            // Cameras become direct children of the schedule; UIDs the DataCenter
                            // cannot resolve are skipped, and every resolved channel is cast to
                            // Camera.
                            if (item2.MsArchivingCameraUid != null)
                            {
                                foreach (var item3 in item2.MsArchivingCameraUid)
                                {
                                    BaseUnit channel = m_DataCenter.GetChannel(Guid.Parse(item3.DbCamGuid.ToString()));
                                    if (channel == null)
                                        continue;
                                    
                                    ArchivingScheduleModel asm2 = new ArchivingScheduleModel((Camera)channel);
                                    asm2.Parent = asm;
                                    asm.AddChild(asm2);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the data and children of schedules that already exist in the tree; only the
        /// first schedule of each ObjectList is read.
        /// </summary>
        public void UpdateArchivingSchedules(List<ObjectList> objLists)
        {
            CameraUidListForRecordingserver.Clear();
            UnitModel pu = null;

            foreach (ObjectList item in objLists)
            {
                if (item != null && item.MsArchivingSchedule != null)
                {
                    // Only index 0 is used, so each list must hold at least one schedule, and any
                    // further schedules in the same list are ignored.
                    var item2 = item.MsArchivingSchedule[0];

                    pu = (UnitModel)(MediaServers.ToList().Find(m => ((UnitModel)m).UID == Guid.Parse(item2.DbParentGuid.ToString())));
                    // This break leaves the loop over objLists, so no later list is processed.
                    if (pu == null)
                    {
                        break;
                    }

                    // Every child of a server node is cast to ArchivingScheduleModel, so a server
                    // must hold only schedule nodes; matching compares the stored schedule's uid,
                    // not the node's UID.
                    foreach (ArchivingScheduleModel asm in pu.Children.ToList())
                    {
                        if (asm.MsArchivingSchedule.uid == item2.uid)
                        {

                            // After the Clear above, the camera list receives UIDs only from
                            // schedules that matched.
                            if (item2.MsArchivingCameraUid != null)
                            {
                                for (int j = 0; j < item2.MsArchivingCameraUid.Count(); j++)
                                {
                                    var item3 = item2.MsArchivingCameraUid[j];
                                    CameraUidListForRecordingserver.Add(Guid.Parse(item3.DbCamGuid.ToString()));

                                }

                            }

                            BaseConfig obj = new BaseConfig();
                            ArchivingScheduleModel asm2 = new ArchivingScheduleModel(obj);
                            asm2 = asm;

                            // The node keeps its UID and parent; only its schedule data, name and
                            // children are replaced, then rebuilt in the same way as in
                            // InitArchivingSchedules.
                            if (!DisplayCameras)
                            {
                                asm.MsArchivingSchedule = item2.Copy();
                                asm.Name = item2.name.Copy();

                                asm.Children.Clear();

                                if (item2.MsArchivingTask != null)
                                {
                                    foreach (var item3 in item2.MsArchivingTask)
                                    {
                                        if (item3 != null)
                                        {
                                            ArchivingScheduleModel asm3 = new ArchivingScheduleModel(new BaseConfig());

                                            asm3.MsArchivingTask = item3;
                                            asm3.modelType = ArchivingScheduleModel.ModelType.ARCHIVING_TASK;
                                            asm3.Name = item3.name;
                                            asm3.Description = item3.description;
                                            asm3.SelectedArchivingtypeIdx = item3.archiving_type;
                                            asm3.Parent = asm2;
                                            asm2.AddChild(asm3);
                                            // asm2 moves down to the task just added, building the
                                            // same single-child chain, while asm still refers to
                                            // the schedule node.
                                            asm2 = (ArchivingScheduleModel)asm2.Children[0];
                                        }
                                    }
                                }
                            }
                            else
                            {
                                asm.MsArchivingSchedule = item2.Copy();
                                asm.Name = item2.name.Copy();

                                asm.Children.Clear();

                                if (item2.MsArchivingCameraUid != null)
                                {
                                    foreach (var item3 in item2.MsArchivingCameraUid)
                                    {
                                        BaseUnit channel = m_DataCenter.GetChannel(Guid.Parse(item3.DbCamGuid.ToString()));
                                        if (channel == null)
                                            continue;

                                        ArchivingScheduleModel asm3 = new ArchivingScheduleModel((Camera)channel);
                                        asm3.Parent = asm2;
                                        asm2.AddChild(asm3);
                                    }
                                }
                            }
                        }
                    }
                }

            }
        }


        /// <summary>
        /// Asks CMCommUtil to refresh names for each top-level server node in turn.
        /// </summary>
        public void UpdateDeviceAndCameraNameByUseDeviceNameOption()
        {
            for (int i = 0; i < this.MediaServers.Count; i++)
            {
                CMCommUtil.RefreshDeviceAndCameraName((UnitModel)MediaServers[i]);
            }
        }

        /// <summary>
        /// Only media servers and cameras are considered. A unit with no node in the tree is
        /// ignored, and nodes that are found only have their header images refreshed.
        /// </summary>
        public void UpdateUnitList(IEnumerable<BaseObj> updatedUnits)
        {
            IEnumerable<BaseObj> units = from unit in updatedUnits
                                         where (((unit).GetType() == typeof(Recorder) &&
                                         ((Recorder)unit).RecorderType == RECORDER_TYPE.RECORDER_TYPE_MEDIA_SERVER) ||
                                         unit is Camera)
                                         select unit;

            foreach (BaseUnit it in units)
            {
                UnitModel um = CMCommUtil.FindUnitModelByUID(MediaServers, it.Uuid);
                if (um != null)
                {
                    um.UpdateTreeViewItemHeaderImageStrings();
                }
            }
        }

        /// <summary>
        /// Appends one display alias per disk to StringDisksList without clearing it first, so
        /// repeated calls accumulate entries; the disabled list grows the same way.
        /// </summary>
        public void SetTargetDiskList(ObjectList diskList)
        {
            foreach (DiskInfo di in diskList.DiskInfo)
            {
                String userAlias = null;
                if (di.diskpath != null && di.diskname != null)
                {
                    // A one-character path gets a trailing backslash: name Data with path D shows
                    // as Data [D\], while path D:\Rec shows as Data [D:\Rec].
                    if (di.diskpath.Length == 1)
                    {
                        userAlias = di.diskname + " [" + di.diskpath + "\\]";  // 사용자가 보는데이터
                    }
                    else
                    {
                        userAlias = di.diskname + " [" + di.diskpath + "]";  // 사용자가 보는데이터
                    }

                }
                else
                {
                    // Without both a path and a name only the name is used, which is null when
                    // diskname is null.
                    userAlias = di.diskname;
                }

                if (di.diskstatus == 2) //invalid_access
                {
                    disabledDiskList.Add( userAlias);

                }

                // Disabled disks are added here too and are removed again by the filter below.
                StringDisksList.Add(userAlias);

            }

            SetFilteredTargetDiskList();
        }

        /// <summary>
        /// Removes every alias listed as disabled: StringDisksList [A, B, C] with disabled [B]
        /// becomes [A, C]. The outer loop walks a copy because the list changes while iterating,
        /// and a duplicated alias is removed once for each of its occurrences in the copy.
        /// </summary>
        public void SetFilteredTargetDiskList()
        {
            foreach (string it in StringDisksList.ToList())
            {
                foreach(string it2 in disabledDiskList)
                {
                    if(it2 == it)
                        StringDisksList.Remove(it2);
                }
            }
        }

        #endregion
    }
}
