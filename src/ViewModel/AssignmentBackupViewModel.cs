/*
 * Keeps a tree of backup lists for a tree view: each root wraps one schedule backup list, its
 * children are the recorders assigned to it, and their children are the assigned cameras. Two
 * dictionaries map each device UID and each camera UID to the backup list models that assign it.
 * They are filled whenever backup lists are set or added. SetUnitAssignedToBackup and
 * UpdateUnitList read them to find where units belong, so backup lists must be loaded before units
 * are attached or renamed. Changing the selection pushes the first selected item to the messenger,
 * if one was given.
 */
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ConfigurationManager.ViewModel
{
    public class AssignmentBackupViewModel : ObservableObject
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used, and the SelectedUnits setter then
        /// only raises the change event.
        /// </summary>
        protected IMessengerService messenger = null;

        private ObservableCollection<BackupModel> rootUnits;

        public ObservableCollection<BackupModel> RootUnits
        {
            get { return rootUnits; }
            // Fires only when the collection instance is replaced; in-place adds and removes raise
            // the collection's own events, and the methods below also raise RootUnits after
            // editing it.
            set { rootUnits = value; RaisePropertyChanged("RootUnits"); }
        }

        public BackupModel SelectedUnit
        {
            get { return this.selectedUnit; }
            // Stores the result of value.Copy() as the selected unit, while OriginalSelectedUnit
            // keeps the instance actually passed in; null clears both. Only SelectedUnit's change
            // is raised here, not OriginalSelectedUnit's.
            set { this.selectedUnit = value == null ? null : value.Copy(); originalSelectedUnit = value; RaisePropertyChanged("SelectedUnit"); }
        }

        private BackupModel originalSelectedUnit;
        public BackupModel OriginalSelectedUnit
        {
            get { return this.originalSelectedUnit; }
            set { this.originalSelectedUnit = value; RaisePropertyChanged("OriginalSelectedUnit"); }
        }

        private BackupModel selectedUnit;

        private ObservableCollection<BackupModel> selectedUnits;
        public ObservableCollection<BackupModel> SelectedUnits
        {
            get
            {
                return this.selectedUnits;
            }
            set
            {
                this.selectedUnits = value;
                RaisePropertyChanged("SelectedUnits");

                // With no messenger or an empty selection the setter only notifies bindings;
                // otherwise only the first item is acted on, even when the tree allows multiple
                // selection.
                if ((messenger != null) && (selectedUnits.Count != 0))
                {
                    // A unit node takes its Backup from the root above it: for a MediaCamera
                    // channel type the parent is treated as the root, otherwise the node two
                    // levels up, as for a camera hung under its device node. The casts expect
                    // those ancestors to be BackupModel instances.
                    if (selectedUnits[0].modelType == BackupModel.MODEL_TYPE.UNIT)
                    {
                        if (selectedUnits[0].Unit.ChannelType == ChannelType.MediaCamera)
                            selectedUnits[0].Backup = ((BackupModel)selectedUnits[0].Parent).Backup;
                        else
                            selectedUnits[0].Backup = ((BackupModel)selectedUnits[0].Parent.Parent).Backup;
                    }

                    // Runs after the Backup assignment above, so the receiver gets the unit with
                    // its backup list already set.
                    messenger.AfterSelectedUnitFromAssignBackupTree(selectedUnits[0]);

                }

            }
        }

        private bool isMultiSelectTree;
        public bool IsMultiSelectTree
        {
            get
            {
                return this.isMultiSelectTree;
            }
            set
            {
                this.isMultiSelectTree = value;
                RaisePropertyChanged("IsMultiSelectTree");
            }
        }

        /// <summary>
        /// The dictionaries are created here because every loading and lookup method below assumes
        /// they are non-null; isMultiSelectTree is set through its field, so no change event fires
        /// during construction.
        /// </summary>
        public AssignmentBackupViewModel(bool isMultiSelectTree = false)
        {
            this.RootUnits = new ObservableCollection<BackupModel>();
            this.selectedUnits = new ObservableCollection<BackupModel>();
            this.deviceBackupDictionary = new Dictionary<Guid, List<BackupModel>>();
            this.cameraBackupDictionary = new Dictionary<Guid, List<BackupModel>>();

            this.isMultiSelectTree = isMultiSelectTree;
        }

        /// <summary>
        /// Chains to the other constructor first, so the collections and dictionaries exist before
        /// the messenger is stored.
        /// </summary>
        public AssignmentBackupViewModel(IMessengerService messenger, bool isMultiSelectTree = false)
            :this(isMultiSelectTree)
        {
            this.messenger = messenger;
        }

        /// <summary>
        /// Replaces the whole tree. The dictionaries are cleared first so they reflect only the new
        /// lists, models are built into a temporary collection, and RootUnits is assigned once,
        /// sorted by Name. Device and camera nodes are attached later by SetUnitAssignedToBackup
        /// from the dictionaries filled here.
        /// </summary>
        public void SetScheduleBackupList(IEnumerable<SBBackupList> backupList)
        {
            ObservableCollection<BackupModel> backupCollection = new ObservableCollection<BackupModel>();
            this.deviceBackupDictionary.Clear();
            this.cameraBackupDictionary.Clear();

            foreach (SBBackupList backup in backupList)
            {
                BackupModel backupModel = new BackupModel(backup);

                AddToAssignDictionaries(backup, backupModel);

                backupCollection.Add(backupModel);
            }


            this.RootUnits = new ObservableCollection<BackupModel>(from x in backupCollection orderby x.Name select x);
        }

        // The backup lists that each assigned device and camera belongs to (UpdateUnitList and SetUnitAssignedToBackup look them up).
        private void AddToAssignDictionaries(SBBackupList backup, BackupModel backupModel)
        {
            // The same model is added once per assign table. A device listed in two tables of one
            // backup list therefore appears twice in its entry, yet SetUnitAssignedToBackup still
            // leaves a single node because it removes the old node before adding.
            foreach (SBBackupList.SBAssignTable assignTable in backup.m_lstSBAssignTable)
            {
                if (!this.deviceBackupDictionary.ContainsKey(assignTable.m_nDeviceUID))
                    this.deviceBackupDictionary[assignTable.m_nDeviceUID] = new List<BackupModel>();
                this.deviceBackupDictionary[assignTable.m_nDeviceUID].Add(backupModel);

                foreach (Guid cameraUid in assignTable.m_lstCHUID)
                {
                    if (!this.cameraBackupDictionary.ContainsKey(cameraUid))
                        this.cameraBackupDictionary[cameraUid] = new List<BackupModel>();
                    this.cameraBackupDictionary[cameraUid].Add(backupModel);
                }
            }
        }

        /// <summary>
        /// Unlike SetScheduleBackupList, keeps the existing roots and dictionary entries and
        /// appends the new roots at the end without re-sorting by name.
        /// </summary>
        public void AddScheduleBackupList(IEnumerable<SBBackupList> backupList)
        {
            foreach (SBBackupList backup in backupList)
            {
                BackupModel backupModel = new BackupModel(backup);

                AddToAssignDictionaries(backup, backupModel);

                this.RootUnits.Add(backupModel);
            }

            RaisePropertyChanged("RootUnits");
        }

        /// <summary>
        /// Every root whose UuID matches is updated, since the inner loop does not break. Assigning
        /// SelectedUnits goes through its setter, so each updated root is announced to the
        /// messenger before its Name is changed.
        /// </summary>
        public void UpdateScheduleBackupList(IEnumerable<SBBackupList> backupList)
        {

            foreach (SBBackupList backup in backupList)
            {
                foreach (BackupModel item in this.RootUnits)
                {
                    if (item.UuID == backup.m_nBackupListUID)
                    {
                        /// Update Information
                        item.Backup = backup;

                        ObservableCollection<BackupModel> updateList = new ObservableCollection<BackupModel>();
                        updateList.Add(item);
                        SelectedUnits = updateList;

                        item.Name = backup.m_strBackupListName;
                    }
                }
            }

            RaisePropertyChanged("RootUnits");
        }

        /// <summary>
        /// The break is needed because removing from RootUnits while enumerating it would make the
        /// next step of the foreach throw. It also means only the first root with a matching UuID
        /// is removed per backup list. Dictionary entries pointing to the removed model are left in
        /// place.
        /// </summary>
        public void DeleteScheduleBackupList(IEnumerable<SBBackupList> backupList)
        {
            foreach (SBBackupList backup in backupList)
            {
                foreach (BackupModel item in this.RootUnits)
                {
                    if (item.UuID == backup.m_nBackupListUID)
                    {
                        this.RootUnits.Remove(item);

                        break;
                    }
                }
            }

            RaisePropertyChanged("RootUnits");

        }

        /// <summary>
        /// Keyed by device UID and camera UID; each value lists the backup list models that assign
        /// that unit. AddToAssignDictionaries fills them, and the attach and rename methods read
        /// them.
        /// </summary>
        public Dictionary<Guid, List<BackupModel>> deviceBackupDictionary;
        public Dictionary<Guid, List<BackupModel>> cameraBackupDictionary;
        /// <summary>
        /// Attaches each recorder and camera to every backup list that assigns it. Units are
        /// ordered recorders first, then cameras, so a camera's device node already exists when it
        /// is looked up by ParentUuid. Anything that is neither an exact Recorder nor a Camera is
        /// dropped.
        /// </summary>
        public void SetUnitAssignedToBackup(IEnumerable<BaseObj> unitList)
        {
            /// Sort unit list -> Device -> Channel -> 
            IEnumerable<BaseUnit> tempList = from e in unitList
                                             orderby (e.GetType() == typeof(Recorder)) ? 1 :
                                                     (e is Camera) ? 2 :
                                                     3
                                             where e.GetType() == typeof(Recorder) ||
                                                   e is Camera
                                             select (BaseUnit)e;

            foreach (var item in tempList)
            {
                BackupModel backup, backuppedDevice;
                int deleteIndex;

                if (item.GetType() == typeof(Recorder))
                {

                    // A recorder assigned to no backup list has no entry and is skipped.
                    if (deviceBackupDictionary.ContainsKey(item.Uuid))
                    {
                        foreach (var _in in deviceBackupDictionary[item.Uuid])
                        {
                            backup = _in;

                            //// Delete older item
                            deleteIndex = backup.Children.ToList().FindIndex(c => ((BackupModel)c).UuID == item.Uuid);
                            // Replacing the existing node keeps one node per device across
                            // repeated calls. The cameras under the removed node go with it, and
                            // the camera pass below reattaches them only if they are in the same
                            // unitList.
                            if (deleteIndex > -1)
                                backup.Children.RemoveAt(deleteIndex);

                            //// Add new item to tree
                            var assignedDevice = new BackupModel(item);
                            assignedDevice.Parent = backup;
                            backup.Children.Add(assignedDevice);                            
                        }
                    }

                }
                else if (item is Camera)
                {
                    if (cameraBackupDictionary.ContainsKey(item.Uuid))
                    {
                        foreach (var _in in cameraBackupDictionary[item.Uuid])
                        {
                            backup = _in;

                            // A camera whose device node is not under this backup list is skipped,
                            // since there is nothing to hang it on.
                            backuppedDevice = backup.Children.ToList().Find(x1 => ((BackupModel)x1).UuID == item.ParentUuid) as BackupModel;

                            if (backuppedDevice != null)
                            {
                                /// Delete older item
                                deleteIndex = backuppedDevice.Children.ToList().FindIndex(x2 => ((BackupModel)x2).UuID == item.Uuid);
                                // Same replace-then-add step as for devices, one level deeper.
                                if (deleteIndex > -1)
                                    backuppedDevice.Children.RemoveAt(deleteIndex);

                                //// Add new item to tree
                                var assignedChannel = new BackupModel(item);
                                assignedChannel.Parent = backuppedDevice;
                                backuppedDevice.Children.Add(assignedChannel);
                            }
                        }
                    }
                }
            }


            // Re-sorts every device node's cameras by Unit.CreateTime across all roots, including
            // nodes not touched in this call. The sorted sequence replaces the Children collection
            // instead of reordering it.
            foreach (BackupModel root in RootUnits)
                foreach (var temp in root.Children)
                    temp.Children = new ObservableCollection<EnhancedTreeViewItem>(from x in temp.Children
                                                                                   orderby (x as BackupModel).Unit.CreateTime
                                                                                   select x);
        }

        /// <summary>
        /// Hands each root in turn to CMCommUtil.RefreshDeviceAndCameraName.
        /// </summary>
        public void RefreshDeviceAndCameraNames()
        {
            for (int i = 0; i < RootUnits.Count; i++)
            {
                CMCommUtil.RefreshDeviceAndCameraName(RootUnits[i]);
            }
        }

        /// <summary>
        /// Only renames nodes already in the tree; it never adds or removes any. Each item is cast
        /// to BaseUnit. The shown name comes from Name2 when App.GetUseDeviceName() is true and
        /// from Name otherwise.
        /// </summary>
        public void UpdateUnitList(IEnumerable<BaseObj> updatedUnits)
        {
            if (updatedUnits != null)
            {
                foreach (var item in updatedUnits)
                {
                    BaseUnit updatedUnit = (BaseUnit)item;

                    // This is an exact-type test, so a subclass of Recorder falls through to the
                    // Camera check and is otherwise ignored.
                    if (updatedUnit.GetType() == typeof(Recorder))
                    {

                        if (this.deviceBackupDictionary.ContainsKey(updatedUnit.Uuid))
                        {
                            var backupList = this.deviceBackupDictionary[updatedUnit.Uuid];

                            if (backupList != null)
                            {
                                foreach (var _in in this.deviceBackupDictionary[updatedUnit.Uuid])
                                {
                                    var backup = _in;

                                    if (backup.Children != null)
                                    {
                                        var deviceBackup = backup.Children.ToList().Find(c => ((BackupModel)c).UuID == updatedUnit.Uuid) as BackupModel;

                                        if (deviceBackup != null)
                                        {
                                            if (App.GetUseDeviceName())
                                                deviceBackup.Name = ((Recorder)updatedUnit).Name2;
                                            else
                                                deviceBackup.Name = updatedUnit.Name;

                                            // Called after Name holds the new value, so the header
                                            // strings are rebuilt from it.
                                            deviceBackup.UpdateTreeViewItemHeaderImageStrings();
                                        }
                                    }                                
                                }
                            }

                        }
                        
                    }
                    else if (updatedUnit is Camera)
                    {
                        if (this.cameraBackupDictionary.ContainsKey(updatedUnit.Uuid))
                        {
                            var backupList = this.cameraBackupDictionary[updatedUnit.Uuid];

                            if (backupList != null)
                            {
                                foreach (var backup in this.cameraBackupDictionary[updatedUnit.Uuid])
                                {
                                    if (backup.Children != null)
                                    {
                                        // A camera is reached through its device node: the device
                                        // is found by ParentUuid under each backup list, then the
                                        // camera by Uuid under that device. A miss at either level
                                        // skips that backup list.
                                        var deviceBackup = backup.Children.ToList().Find(x1 => ((BackupModel)x1).UuID == updatedUnit.ParentUuid) as BackupModel;

                                        if (deviceBackup != null)
                                        {
                                            if (deviceBackup.Children != null)
                                            {
                                                var channelBackup = deviceBackup.Children.ToList().Find(x2 => ((BackupModel)x2).UuID == updatedUnit.Uuid) as BackupModel;

                                                if (channelBackup != null)
                                                {
                                                    if (App.GetUseDeviceName())
                                                        channelBackup.Name = ((Camera)updatedUnit).Name2;
                                                    else
                                                        channelBackup.Name = updatedUnit.Name;

                                                    channelBackup.UpdateTreeViewItemHeaderImageStrings();
                                                }
                                            }
                                        }
                                    }


                                }
                            }

                        }
                    }

                }
            }
        }

    }
}
