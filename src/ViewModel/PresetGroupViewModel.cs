/*
 * Edits an ordered group of PTZ presets for the selected camera and sends the result back as a
 * PresetGroupCtrl. The caller must set SelectedCameraptzCtrl before a "GetPresetGroup" message
 * arrives. GetPresetGroup then turns each preset index in the group into a row that names the
 * matching camera preset and offers all of the camera's presets as choices. Rows can be added and
 * deleted, with Order renumbered 1 to n, and PresetDurationSelectedIdx maps the group's duration
 * to a fixed list of twelve choices. ApplyExecute rebuilds the group's index list from the rows'
 * current choices, in row order, and sends it.
 */
using CommonLib;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.ViewModel
{
    public class PresetGroupViewModel : ObservableObject
    {
        private readonly IConfigurationMan configMan;
        private readonly IMessengerService messenger;
        private readonly IDialogService dialog;

        private static PresetGroupViewModel instance = null;
        private ObservableCollection<PresetModel> lstPreset = new ObservableCollection<PresetModel>();

        private PresetGroupCtrl presetGroup;
        private PtzCtrlModel selectedCameraptzCtrl;
        private PresetModel selectedPreset;

        /// <summary>
        /// The constructor calls StartService, so the first access to Instance also registers for
        /// "GetPresetGroup".
        /// </summary>
        public static PresetGroupViewModel Instance { get { if (instance == null) instance = new PresetGroupViewModel(); return instance; } }

        public PresetGroupViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();

            StartService();
        }

        public void StartService()
        {
            // Clears rows left from an earlier session before listening again.
            LstPreset.Clear();
            messenger.Messenger.Register<Message>("GetPresetGroup", GetPresetGroup);
        }

        public void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        public PresetGroupCtrl PresetGroup
        {
            get { return presetGroup; }
            set
            {
                presetGroup = value;
                RaisePropertyChanged("PresetGroup");
                // PresetDurationSelectedIdx is derived from PresetGroup, so bindings to it are
                // refreshed whenever the group object is replaced.
                RaisePropertyChanged("PresetDurationSelectedIdx");
            }
        }


        public PtzCtrlModel SelectedCameraptzCtrl
        {
            get { return selectedCameraptzCtrl; }
            set
            {
                selectedCameraptzCtrl = value;
                RaisePropertyChanged("SelectedCameraptzCtrl");
            }
        }

        /// <summary>
        /// One row of the group: Order is its 1-based position, LstPresetItem and LstPresetIdxItem
        /// are parallel lists of the camera's preset names and indexes, and SelectedIdx points into
        /// both.
        /// </summary>
        public class PresetModel : ObservableObject
        {
            private int order;
            private string presetName;

            private List<string> lstPresetItem = new List<string>();
            private List<uint> lstPresetIdxItem = new List<uint>();

            private int selectedIdx;

            public int Order
            {
                get { return order; }
                set { order = value; RaisePropertyChanged("Order"); }
            }

            public string PresetName
            {
                get { return presetName; }
                set { presetName = value; RaisePropertyChanged("PresetName"); }
            }

            public List<string> LstPresetItem
            {
                get { return lstPresetItem; }
                set { lstPresetItem = value; RaisePropertyChanged("LstPresetItem"); }
            }

            public List<uint> LstPresetIdxItem
            {
                get { return lstPresetIdxItem; }
                set { lstPresetIdxItem = value; RaisePropertyChanged("LstPresetIdxItem"); }
            }

            public int SelectedIdx
            {
                get { return selectedIdx; }
                // No change notification is raised here, so setting SelectedIdx in code does not
                // refresh a bound selector.
                set
                {
                    selectedIdx = value;
                }
            }
        }

        public ObservableCollection<PresetModel> LstPreset
        {
            get { return lstPreset; }
            set
            {
                lstPreset = value;
                RaisePropertyChanged("LstPreset");
            }
        }

        public PresetModel SelectedPreset
        {
            get { return selectedPreset; }
            set
            {
                selectedPreset = value;
                RaisePropertyChanged("SelectedPreset");
            }
        }

        public int PresetDurationSelectedIdx
        {
            get
            {
                // Without a group there is no duration to read, so the first choice is reported.
                if (PresetGroup == null) return 0;

                // Durations 3 to 10 map to indexes 0 to 7, and 15, 20, 25 and 30 map to 8 to 11;
                // any other value shows index 7, the entry for 10, e.g. 12 displays as 10.
                int idx = PresetGroup.m_nPresetDuration == 3 ? 0 :
                          PresetGroup.m_nPresetDuration == 4 ? 1 :
                          PresetGroup.m_nPresetDuration == 5 ? 2 :
                          PresetGroup.m_nPresetDuration == 6 ? 3 :
                          PresetGroup.m_nPresetDuration == 7 ? 4 :
                          PresetGroup.m_nPresetDuration == 8 ? 5 :
                          PresetGroup.m_nPresetDuration == 9 ? 6 :
                          PresetGroup.m_nPresetDuration == 10 ? 7 : 
                          PresetGroup.m_nPresetDuration == 15 ? 8 :
                          PresetGroup.m_nPresetDuration == 20 ? 9 : 
                          PresetGroup.m_nPresetDuration == 25 ? 10 :
                          PresetGroup.m_nPresetDuration == 30 ? 11 : 7;

                return idx;
            }
            set
            {
                if (PresetGroup == null) return;
                // Reverse of the getter: index 9 stores 20, and any index outside 0 to 11 stores
                // 10, the same value the getter falls back to.
                PresetGroup.m_nPresetDuration = value == 0 ? 3 :
                          value == 1 ? 4 :
                          value == 2 ? 5 :
                          value == 3 ? 6 :
                          value == 4 ? 7 :
                          value == 5 ? 8 :
                          value == 6 ? 9 :
                          value == 7 ? 10 :
                          value == 8 ? 15 :
                          value == 9 ? 20 :
                          value == 10 ? 25 :
                          value == 11 ? 30 : 10;
                RaisePropertyChanged("PresetDurationSelectedIdx");
            }
        }

        private void GetPresetGroup(Message message)
        {
            // Rows are rebuilt from scratch for every group received.
            LstPreset.Clear();
            PresetGroup = (PresetGroupCtrl)message.Payload;

            List<string> lstItem = new List<string>();
            List<uint> lstIdxItem = new List<uint>();

            // SelectedCameraptzCtrl must already be set; these two lists hold the camera's preset
            // names and indexes at matching positions and are shared by every row built below.
            for (int i = 0; i < SelectedCameraptzCtrl.LstItemModel.Count; i++)
            {
                lstItem.Add(SelectedCameraptzCtrl.LstItemModel[i].Name);
                lstIdxItem.Add(SelectedCameraptzCtrl.LstItemModel[i].Index);                
            }

            // The outer loop keeps the group's preset order; a group index with no matching camera
            // preset yields no row, and a camera list holding the same index twice yields two
            // rows.
            for (int i = 0; i < presetGroup.m_lstPresetIdx.Count; i++)
            {
                for (int j = 0; j < SelectedCameraptzCtrl.LstItemModel.Count; j++)
                {
                    if (presetGroup.m_lstPresetIdx[i] == SelectedCameraptzCtrl.LstItemModel[j].Index)
                    {
                        PresetModel model = new PresetModel();
                        // Order counts the rows added so far, e.g. the third matched index gets
                        // Order 3 even if an earlier group index was skipped.
                        model.Order = lstPreset.Count + 1;
                        model.PresetName = SelectedCameraptzCtrl.LstItemModel[j].Name;
                        // SelectedIdx is the position j in the camera's list, not the preset
                        // index, so it addresses both parallel lists.
                        model.SelectedIdx = j;
                        model.LstPresetItem = lstItem;
                        model.LstPresetIdxItem = lstIdxItem;

                        LstPreset.Add(model);
                    }
                }
            }

        }

        public ICommand AddPresetCommand
        {
            get
            {
                return new RelayCommand(() => AddPresetExecute());
            }
        }

        private void AddPresetExecute()
        {
            List<string> lstItem = new List<string>();
            List<uint> lstIdxItem = new List<uint>();

            for (int i = 0; i < SelectedCameraptzCtrl.LstItemModel.Count; i++)
            {
                lstItem.Add(SelectedCameraptzCtrl.LstItemModel[i].Name);
                lstIdxItem.Add(SelectedCameraptzCtrl.LstItemModel[i].Index);
            }

            PresetModel model = new PresetModel();
            model.Order = lstPreset.Count + 1;

            // A camera with no presets gives a row with an empty name and the row's own empty
            // lists, which ApplyExecute later skips.
            if (SelectedCameraptzCtrl.LstItemModel.Count == 0)
                model.PresetName = "";
            else
            {
                model.PresetName = SelectedCameraptzCtrl.LstItemModel[0].Name;
                model.SelectedIdx = 0;
                model.LstPresetItem = lstItem;
                model.LstPresetIdxItem = lstIdxItem;
            }
            LstPreset.Add(model);
        }

        public ICommand DeletePresetCommand
        {
            get
            {
                return new RelayCommand(() => DeletePresetExecute());
            }
        }

        private void DeletePresetExecute()
        {
            // Removing a null or absent SelectedPreset leaves the list unchanged; the renumbering
            // below closes gaps, e.g. deleting row 2 of 3 gives the old row 3 Order 2.
            LstPreset.Remove(SelectedPreset);

            for (int i = 0; i < LstPreset.Count; i++)
                LstPreset[i].Order = i + 1;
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
            // The group's index list is rebuilt from the rows, so a deleted row's preset is
            // dropped from the group.
            PresetGroup.m_lstPresetIdx.Clear();
            foreach (PresetModel model in LstPreset)
            {
                if (model.LstPresetIdxItem.Count == 0)
                    continue;
                // Maps each row's chosen position back to the camera's preset index, e.g.
                // SelectedIdx 1 with indexes {5, 8} adds 8.
                PresetGroup.m_lstPresetIdx.Add((int)model.LstPresetIdxItem[model.SelectedIdx]);
            }

            // The updated group object itself is sent with a SET request.
            configMan.RequestCall(REQ_TYPE.SET, SUB_REQ_TYPE.PRESET_GROUP, new List<CommonLib.BaseObj>() { PresetGroup });

        }

    }
}
