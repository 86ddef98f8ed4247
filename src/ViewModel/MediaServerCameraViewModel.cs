using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.ViewModel
{
    public class MediaServerCameraViewModel : ObservableObject
    {
        #region -- Field --
        private EnhancedTreeViewItem rootItem = new EnhancedTreeViewItem();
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
                App.GetContainer().Resolve<IMessengerService>().SelectedUnitChanged(value);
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
            MediaServers = CMCommUtil.SortUnitListAsUnitModels(units ?? new List<BaseObj>(), rootItem, new List<Type>() { typeof(Recorder), typeof(Camera) },
                x => x.UnitType == typeof(Recorder) && ((Recorder)x.BaseUnit).RecorderType == RECORDER_TYPE.MEDIA_SERVER);
        }

        public void UpdateUnitList(IEnumerable<BaseObj> updatedUnits)
        {
            foreach (BaseObj unit in updatedUnits)
            {
                UnitModel model = CMCommUtil.FindUnitModelByUID(MediaServers, unit.Uuid);
                if (!(unit is BaseUnit) || model == null)
                    continue;
                if (App.GetUseDeviceName())
                    model.Name = unit is Recorder ? ((Recorder)unit).Name2 : unit is Camera ? ((Camera)unit).Name2 : ((BaseUnit)unit).Name;
                else
                    model.Name = ((BaseUnit)unit).Name;
                model.UpdateTreeViewItemHeaderImageStrings();
            }
        }

        public void UpdateDeviceAndCameraNameByUseDeviceNameOption()
        {
            foreach (EnhancedTreeViewItem mediaServer in MediaServers)
                CMCommUtil.RefreshDeviceAndCameraName(mediaServer);
        }
    }
}
