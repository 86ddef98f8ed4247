/*
 * Keeps a tree of record schedules for a selection view, built from a flat list of units, along
 * with an index from each unit's Uuid to the tree nodes that show it. SetRecordingSchedules must
 * run before UpdateUnitList, because it creates the index that UpdateUnitList reads. Selection
 * changes raise property notifications and also call an optional callback. When units change,
 * UpdateUnitList renames the matching nodes. UpdateDeviceAndCameraNameByUseDeviceNameOption
 * refreshes names starting from the top-level entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Message;
using CommonLib.Unit;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Model;

namespace ConfigurationManager.ViewModel
{
    public class AssignmentRecordingScheduleViewModel : ObservableObject
    {

        /// <summary>
        /// Created once in the constructor. RecordingSchedules reads and replaces only this root's
        /// Children, so the root node itself never reaches the view.
        /// </summary>
        EnhancedTreeViewItem rootItem;
        public ObservableCollection<EnhancedTreeViewItem> RecordingSchedules
        {
            get
            {
                return rootItem.Children;
            }
            set
            {
                rootItem.Children = value;
                RaisePropertyChanged("RecordingSchedules");

            }
        }

        UnitModel selectedRecordingSchedule;
        public UnitModel SelectedRecordingSchedule
        {
            get
            {
                return selectedRecordingSchedule;
            }
            set
            {
                selectedRecordingSchedule = value;
                RaisePropertyChanged("SelectedRecordingSchedule");
                // Runs after the change notification and receives the new value, which can be
                // null. The callback's return value is ignored.
                if (DoSomethingWhenSelectionChange != null) DoSomethingWhenSelectionChange(value);
            }
        }

        public Func<UnitModel, Object> DoSomethingWhenSelectionChange;

        /// <summary>
        /// Maps a unit's Uuid to every UnitModel node built for that unit. Keeping a list per Uuid
        /// lets an update rename all of those nodes at once.
        /// </summary>
        public SortedList<Guid, System.Collections.Generic.List<ConfigurationManager.Model.UnitModel>> linearDevices;

        bool isMultiSelectTree = false;

        ObservableCollection<ConfigurationManager.Model.UnitModel> selectedRecordingSchedules;
        public ObservableCollection<UnitModel> SelectedRecordingSchedules
        {
            get
            {
                return selectedRecordingSchedules;
            }
            set
            {
                selectedRecordingSchedules = value;
                RaisePropertyChanged("SelectedRecordingSchedules");
            }
        }


        public bool IsMultiSelectTree
        {
            get { return isMultiSelectTree; }
            set
            {
                isMultiSelectTree = value;
                RaisePropertyChanged("IsMultiSelectTree");
            }
        }



        public AssignmentRecordingScheduleViewModel()
        {
            rootItem = new EnhancedTreeViewItem();
            selectedRecordingSchedules = new ObservableCollection<UnitModel>();
        }

        public void SetRecordingSchedules(IEnumerable<BaseObj> units)
        {
            // Clears both selections before the tree is rebuilt, so neither keeps nodes from the
            // old tree. Setting null here also fires the selection callback with null.
            SelectedRecordingSchedule = null;
            SelectedRecordingSchedules = new ObservableCollection<UnitModel>();

            linearDevices = new SortedList<Guid, List<UnitModel>>();

            // Builds the tree under rootItem. RecordSchedule is the only type in the type list,
            // and the predicate matches units whose UnitType is RecordSchedule.
            RecordingSchedules = CMCommUtil.SortUnitListAsUnitModels(units,
                                                                      rootItem,
                                                                      new List<Type>() { typeof(RecordSchedule) },
                                                                      u => u.UnitType == typeof(RecordSchedule),
                                                                      null,
                                                                      null,
                                                                      true);

            // Flattens the new tree into linearDevices so that UpdateUnitList can find nodes by
            // Uuid without walking the tree.
            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(RecordingSchedules, ref linearDevices);
        }

        public void UpdateUnitList(IEnumerable<BaseObj> updatedUnits)
        {
            foreach (var unit in updatedUnits)
            {
                var selectedUnits = new List<UnitModel>();

                // A unit whose Uuid is not in the index leaves the list empty, so that unit is
                // skipped.
                if (linearDevices.ContainsKey(unit.Uuid))
                    selectedUnits = linearDevices[unit.Uuid];

                foreach (var selectedUnit in selectedUnits)
                {
                    if (selectedUnit != null)
                    {
                        // With the option on, a Recorder or Camera takes Name2; with it off, it
                        // takes Name. A RecordSchedule always takes Name, and any other unit is
                        // cast to BaseConfig. RecordSchedule and Recorder are matched by exact
                        // type, while Camera also matches subclasses.
                        if (App.GetUseDeviceName())
                        {
                            selectedUnit.Name = unit.GetType() == typeof(RecordSchedule) ? (unit as RecordSchedule).Name :
                                                unit.GetType() == typeof(Recorder) ? (unit as Recorder).Name2 :
                                                unit is Camera ? (unit as Camera).Name2 :
                                                (unit as BaseConfig).Name;
                        }
                        else
                        {
                            selectedUnit.Name = unit.GetType() == typeof(RecordSchedule) ? (unit as RecordSchedule).Name :
                                                 unit.GetType() == typeof(Recorder) ? (unit as Recorder).Name :
                                                 unit is Camera ? (unit as Camera).Name :
                                                 (unit as BaseConfig).Name;
                        }
                        // Run after the rename so the node's header reflects the new name.
                        selectedUnit.UpdateTreeViewItemHeaderImageStrings();
                    }
                }
            }
        }

        public void UpdateDeviceAndCameraNameByUseDeviceNameOption()
        {
            for (int i = 0; i < RecordingSchedules.Count; i++)
            {
                // Each top-level entry is cast to UnitModel and passed on to have its names
                // refreshed.
                var model = (RecordingSchedules[i] as UnitModel);
                CMCommUtil.RefreshDeviceAndCameraName(model);
            }
        }
    }
}
