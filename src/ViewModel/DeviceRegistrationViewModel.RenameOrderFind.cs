/*
 * Renames a recorder and its matching child devices, reorders the device tree, and opens a find
 * window. A rename reads the replacement text and the type check boxes from RenameSetupPopup. It
 * locates the selected recorder's node in the device tree and renames it and its matching
 * children. It then sends every changed unit to configMan in one update request. The ordering
 * commands rebuild the children of each top-level device, and the find command keeps one find view
 * model and reopens its window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using CommonLib;
using CommonLib.Channels;

using ConfigurationManager.Model;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.ViewModel
{
    public partial class DeviceRegistrationViewModel : ConfigViewModel
    {
        #region 이름 바꾸기

        private void RequestRenameCameras(Message message)
        {
            if (message == null || message.Payload == null) return;

            String nameToReplace = RenameSetupPopup.NameToReplace;

            bool checkedForCameras = RenameSetupPopup.CheckedForChangeCameras;
            bool checkedForSensors = RenameSetupPopup.CheckedForChangeSensors;
            bool checkedForAlarms = RenameSetupPopup.CheckedForChangeAlarms;

            // Only a recorder selection is handled; any other unit type changes no names and sends
            // no request.
            if (SelectedUnit.UnitType == typeof(Recorder))
            {

                // Change and Save
                List<BaseObj> tobj = new List<BaseObj>();

                // The recorder node is found in two steps: first its parent among the top-level
                // devices by ParentUuid, then the recorder among that parent's children by UID.
                EnhancedTreeViewItem recorderModel = this.devices.FirstOrDefault(x => (x as UnitModel).UID == this.selectedUnit.ParentUuid).Children.FirstOrDefault(a => (a as UnitModel).UID == this.selectedUnit.UID);
                if (recorderModel == null) return;

                // The recorder takes the bare replacement text; only its children get numbered
                // suffixes.
                OriginalSelectedUnit.Name = nameToReplace;
                tobj.Add(OriginalSelectedUnit.Unit);

                int cnt = 1;

                foreach (UnitModel child in recorderModel.Children.Where(e => ((e as UnitModel).UnitType == typeof(Camera) && checkedForCameras)
                                                                         ||    ((e as UnitModel).UnitType == typeof(Sensor) && checkedForSensors)
                                                                         ||    ((e as UnitModel).UnitType == typeof(Relay) && checkedForAlarms)).ToList())
                {
                    // Numbers follow the current child order and count only matched children,
                    // padded to two digits below 10: with "Cam", the first is "Cam01", the ninth
                    // "Cam09", the tenth "Cam10".
                    if (cnt < 10) { child.Name = nameToReplace + "0" + (cnt++).ToString(); }
                    else { child.Name = nameToReplace + cnt++; }

                    tobj.Add(child.Unit);
                }
                // The recorder goes first in the list, followed by the renamed children in
                // numbering order, all in a single SET request.
                configMan.RequestCall(REQ_TYPE.SET, SUB_REQ_TYPE.UpdateDeviceInfo, tobj);
            }
        }

        #endregion

        #region  명령

        #region Order By UID

        public ICommand OrderByUIDCommand
        {
            get
            {
                // Each read of this property builds a new command instance.
                return new RelayCommand(OrderByUIDExecute);
            }
        }

        private void OrderByUIDExecute()
        {
            foreach (EnhancedTreeViewItem model in devices)
            {
                // Sorts by creation time, only one level below each top-level device, replacing
                // the Children collection rather than sorting it in place.
                model.Children = new ObservableCollection<EnhancedTreeViewItem>(model.Children.OrderBy(i => (i as UnitModel).CreateTime));
            }
        }        
        #endregion

        #region Order By Name

        public ICommand OrderByNameCommand
        {
            get
            {
                return new RelayCommand(OrderByNameExecute);
            }
        }

        private void OrderByNameExecute()
        {
            foreach (EnhancedTreeViewItem model in devices)
            {
                // Same one-level rebuild as the creation-time order, keyed by Name.
                model.Children = new ObservableCollection<EnhancedTreeViewItem>(model.Children.OrderBy(i => (i as UnitModel).Name));
            }
        }
        #endregion

        #region Find Object

        public System.Windows.Input.ICommand FindObjectCommand
        {
            get
            {
                return new RelayCommand(FindObjectExcute);
            }
        }

        private void FindObjectExcute()
        {
            // The view model is built only on first use; later uses close the open window and show
            // a new one for the same view model, so its state carries over.
            if (findDialog == null)
            {
                findViewModel = new FindObjectViewModel(Devices, this, dialog.GetViewFromViewModel(this));
                findDialog = dialog.ShowWindow(this, findViewModel);
            }
            else
            {
                findDialog.Close();
                findDialog = dialog.ShowWindow(this, findViewModel);
            }
        }
        #endregion

        #endregion
    }
}
