using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Model;

namespace ConfigurationManager.ViewModel
{
    public class MediaServerCameraViewModel : ObservableObject
    {
        #region -- Field --
        private EnhancedTreeViewItem rootItem = new EnhancedTreeViewItem();
        private SortedList<Guid, List<UnitModel>> linearDevices = new SortedList<Guid, List<UnitModel>>();
        private UnitModel selectedItem;
        private ObservableCollection<UnitModel> selectedItems = new ObservableCollection<UnitModel>();
        private bool isMultiSelectTree;
        #endregion

        #region -- Property --
        public ObservableCollection<EnhancedTreeViewItem> MediaServers
        {
            get { return rootItem.Children; }
            set
            {
                rootItem.Children = value;
                RaisePropertyChanged("MediaServers");
            }
        }

        public UnitModel SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                RaisePropertyChanged("SelectedItem");
            }
        }

        public ObservableCollection<UnitModel> SelectedItems
        {
            get { return selectedItems; }
            set
            {
                selectedItems = value;
                RaisePropertyChanged("SelectedItems");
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
        #endregion

        // the recording servers, each with its cameras
        public void SetMediaServerModels(List<BaseObj> units)
        {
            SelectedItem = null;
            SelectedItems = new ObservableCollection<UnitModel>();
            linearDevices = new SortedList<Guid, List<UnitModel>>();

            rootItem.Children.Clear();
            if (units == null)
                return;
            foreach (Recorder mediaServer in units.FindAll(e => e is Recorder && ((Recorder)e).RecorderType == RECORDER_TYPE.MEDIA_SERVER))
            {
                UnitModel mediaServerModel = new UnitModel(mediaServer);
                mediaServerModel.Parent = rootItem;
                rootItem.Children.Add(mediaServerModel);
                foreach (BaseObj camera in units.FindAll(e => e is Camera && e.ParentUuid == mediaServer.Uuid))
                    mediaServerModel.AddChild(new UnitModel(camera));
            }
            RaisePropertyChanged("MediaServers");
            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(MediaServers, ref linearDevices);
        }

        public void UpdateUnitList(IEnumerable<BaseObj> updatedUnits)
        {
            foreach (BaseObj unit in updatedUnits)
            {
                if (!(unit is BaseUnit) || !linearDevices.ContainsKey(unit.Uuid))
                    continue;

                foreach (UnitModel model in linearDevices[unit.Uuid])
                {
                    if (App.GetUseDeviceName())
                        model.Name = unit is Recorder ? ((Recorder)unit).Name2 : unit is Camera ? ((Camera)unit).Name2 : ((BaseUnit)unit).Name;
                    else
                        model.Name = ((BaseUnit)unit).Name;
                    model.UpdateTreeViewItemHeaderImageStrings();
                }
            }
        }

        public void UpdateDeviceAndCameraNameByUseDeviceNameOption()
        {
            foreach (EnhancedTreeViewItem mediaServer in MediaServers)
                CMCommUtil.RefreshDeviceAndCameraName(mediaServer);
        }
    }
}
