/*
 * Presents a combined view of the encoding settings for the cameras currently selected in the
 * camera management grid, so one set of combo boxes can edit one or many cameras at once. Every
 * list getter is rebuilt on each read from the shared CameraManagementViewModel singleton: its
 * selected rows and its SelectedTabIdx, which chooses which stream's lists (main, Low, Mobile, Rec
 * or ER) are merged. Across several cameras, the lists are merged into sorted unions without
 * duplicates, and an empty result falls back to a single translated "not supported" entry. The
 * combo-box index setters store the new index, raise change notification and, unless
 * IsInitializing is set, call the matching Set method on the view model. Some setters also
 * re-announce dependent lists so bound controls rebuild them.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using CommonLib;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.Model
{
    /// <summary>
    /// Holds only selection indexes, the initialization flag and the bitrate text; all other data
    /// is read live from CameraManagementViewModel.Instance, so nothing is cached between reads.
    /// </summary>
    public class MultiCameraResolutionModel : ObservableObject
    {
        public MultiCameraResolutionModel()
        {

        }

        /// <summary>
        /// Returns the view model's own collection by reference, not a copy, so every getter below
        /// sees the grid's current selection at the moment it is read.
        /// </summary>
        public ObservableCollection<CameraResolutionModel> DataGridSelectedItems
        {
            get
            {
                return CameraManagementViewModel.Instance.dataGridSelectedItems;
            }
        }

        /// <summary>
        /// Tab index read from the view model: 1 selects each camera's main lists, 2 the _Low
        /// lists, 3 the _Mobile lists and 4 the _Rec lists. Any other value, including 0, falls
        /// through to the _ER lists in the getters below.
        /// </summary>
        public int SelectedTabIdx
        {
            get { return CameraManagementViewModel.Instance.SelectedTabIdx; }
        }

        /// <summary>
        /// While true, the index setters still store and notify but do not call the view model's
        /// Set methods. This lets values be loaded into the combo boxes without being written back
        /// as user edits.
        /// </summary>
        bool isInitializing = false;

        public bool IsInitializing
        {
            get { return isInitializing; }
            set
            {
                isInitializing = value;
                this.RaisePropertyChanged("IsInitializing");
            }
        }

        string parentDeviceName;

        /// <summary>
        /// The getter always reports the first selected camera's parent device, or an empty string
        /// when nothing is selected; the setter's field is not read by the getter.
        /// </summary>
        public string ParentDeviceName
        {
            get
            {
                if (this.DataGridSelectedItems.Count > 0)
                    return this.DataGridSelectedItems[0].ParentDeviceName;
                else
                    return "";
            }
            set
            {
                parentDeviceName = value;
                this.RaisePropertyChanged("ParentDeviceName");
            }
        }

        /// <summary>
        /// A name is shown only when exactly one camera is selected; with zero or several cameras
        /// it is empty. The setter stores nothing and only raises notification so bindings re-read
        /// the getter.
        /// </summary>
        public string CameraName
        {
            get
            {
                if (this.DataGridSelectedItems.Count == 1)
                    return this.DataGridSelectedItems[0].CameraName;
                else
                    return "";
            }
            set
            {
                this.RaisePropertyChanged("CameraName");
            }
        }

        /// <summary>
        /// Re-announces the live video source list and the audio flag so bound controls re-evaluate
        /// them against the current grid selection.
        /// </summary>
        public void InitList()
        {
            this.RaisePropertyChanged("LstLiveVideoSource");
            this.RaisePropertyChanged("IsAudioNotSupport");
        }

        /// <summary>
        /// Placeholder text, translated once when the instance is created. It is filtered out of
        /// the merged lists by exact string comparison, so the camera models must use the same
        /// translated text for their unsupported entries.
        /// </summary>
        string strNotSupported = TranslationManager.Instance.Translate("IDS_CMS_NOT_SUPPORTED") as string;
        /// <summary>
        /// Union of the live video sources of all selected cameras, with placeholder entries
        /// dropped and duplicates removed by AddCboItem. If nothing remains, including when no
        /// camera is selected, the result is just the placeholder.
        /// </summary>
        public ObservableCollection<string> LstLiveVideoSource
        {
            get
            {
                ObservableCollection<string> lstLiveVideoSource = new ObservableCollection<string>();
                ObservableCollection<string> tempLstLiveVideoSource = new ObservableCollection<string>();
                // AddCboItem keeps numeric entries in ascending order, so the merged list order
                // does not depend on which camera is visited first.
                foreach (CameraResolutionModel item in this.DataGridSelectedItems)
                {
                    lstLiveVideoSource = item.LstLiveVideoSource;

                    foreach (var subitem in lstLiveVideoSource)
                    {
                        if(subitem != strNotSupported)
                            AddCboItem(tempLstLiveVideoSource, subitem);
                    }
                }
                // A single placeholder entry stands in for an empty list so the combo box always
                // has something to display.
                if (tempLstLiveVideoSource.Count == 0)
                    tempLstLiveVideoSource.Add(strNotSupported);
                return tempLstLiveVideoSource;
            }
        }

        /// <summary>
        /// Resolutions for the current tab. With one selected camera its list is copied as is,
        /// placeholder and order included; with several cameras the lists are merged, deduplicated
        /// and sorted by AddCboItemForResolution.
        /// </summary>
        public ObservableCollection<string> LstResolution
        {
            get
            {
                ObservableCollection<string> lstResolution = new ObservableCollection<string>();
                ObservableCollection<string> tempLstResolution = new ObservableCollection<string>();
                foreach (CameraResolutionModel item in this.DataGridSelectedItems)
                {
                    // Picks the per-stream list by tab: 1 main, 2 _Low, 3 _Mobile, 4 _Rec,
                    // anything else _ER. The same mapping is repeated in each list getter below.
                    if (this.SelectedTabIdx == 1) lstResolution = item.LstResolution;
                    else if (this.SelectedTabIdx == 2) lstResolution = item.LstResolution_Low;
                    else if (this.SelectedTabIdx == 3) lstResolution = item.LstResolution_Mobile;
                    else if (this.SelectedTabIdx == 4) lstResolution = item.LstResolution_Rec;
                    else lstResolution = item.LstResolution_ER;

                    {
                        // The count is checked inside the loop, but it is the same on every pass,
                        // so one branch applies to all cameras.
                        if (this.DataGridSelectedItems.Count > 1)
                        {
                            foreach (var subitem in lstResolution)
                            {
                                if (subitem != strNotSupported)
                                    AddCboItemForResolution(tempLstResolution, subitem);
                            }
                        }
                        else
                        {
                            // The single-camera path skips the placeholder filter, so a camera
                            // whose list contains only the placeholder yields that entry directly.
                            foreach (var subitem in lstResolution)
                            {
                                tempLstResolution.Add(subitem);
                            }
                        }
                    }
                }
                // With several cameras that all report only the placeholder, the filtered union is
                // empty and the placeholder is added back once here.
                if (tempLstResolution.Count == 0)
                    tempLstResolution.Add(strNotSupported);
                return tempLstResolution;
            }
        }

        /// <summary>
        /// Frame rates for the current tab, merged across selected cameras. For example, cameras
        /// offering {"30","15"} and {"25","15"} yield "15","25","30", because AddCboItem inserts
        /// numbers in ascending order.
        /// </summary>
        public ObservableCollection<string> LstFrameRate
        {
            get
            {
                ObservableCollection<string> lstFrameRate = new ObservableCollection<string>();
                ObservableCollection<string> tempLstFrameRate = new ObservableCollection<string>();
                foreach (CameraResolutionModel item in this.DataGridSelectedItems)
                {
                    // This is re-read by the Cbo_Resolution_SelIdx setter after a resolution
                    // change, so it reflects whatever the camera models hold after SetFrameRate.
                    if (this.SelectedTabIdx == 1) lstFrameRate = item.LstFrameRate;
                    else if (this.SelectedTabIdx == 2) lstFrameRate = item.LstFrameRate_Low;
                    else if (this.SelectedTabIdx == 3) lstFrameRate = item.LstFrameRate_Mobile;
                    else if (this.SelectedTabIdx == 4) lstFrameRate = item.LstFrameRate_Rec;
                    else lstFrameRate = item.LstFrameRate_ER;

                    foreach (var subitem in lstFrameRate)
                    {
                        if (subitem != strNotSupported)
                            AddCboItem(tempLstFrameRate, subitem);
                    }
                }
                if (tempLstFrameRate.Count == 0)
                    tempLstFrameRate.Add(strNotSupported);
                return tempLstFrameRate;
            }
        }

        /// <summary>
        /// Quality values for the current tab, merged with the same placeholder filtering,
        /// deduplication and numeric ordering as the frame rates.
        /// </summary>
        public ObservableCollection<string> LstQuality
        {
            get
            {
                ObservableCollection<string> lstQuality = new ObservableCollection<string>();
                ObservableCollection<string> tempLstQuality = new ObservableCollection<string>();
                foreach (CameraResolutionModel item in this.DataGridSelectedItems)
                {
                    if (this.SelectedTabIdx == 1) lstQuality = item.LstQuality;
                    else if (this.SelectedTabIdx == 2) lstQuality = item.LstQuality_Low;
                    else if (this.SelectedTabIdx == 3) lstQuality = item.LstQuality_Mobile;
                    else if (this.SelectedTabIdx == 4) lstQuality = item.LstQuality_Rec;
                    else lstQuality = item.LstQuality_ER;

                    foreach (var subitem in lstQuality)
                    {
                        if (subitem != strNotSupported)
                            AddCboItem(tempLstQuality, subitem);
                    }
                }
                if (tempLstQuality.Count == 0)
                    tempLstQuality.Add(strNotSupported);
                return tempLstQuality;
            }
        }

        /// <summary>
        /// Compression values for the current tab, merged across the selection. Numeric strings are
        /// ordered ascending; non-numeric ones are appended in the order they are first met.
        /// </summary>
        public ObservableCollection<string> LstCompress
        {
            get
            {
                ObservableCollection<string> lstCompress = new ObservableCollection<string>();
                ObservableCollection<string> tempLstCompress = new ObservableCollection<string>();
                foreach (CameraResolutionModel item in this.DataGridSelectedItems)
                {
                    if (this.SelectedTabIdx == 1) lstCompress = item.LstCompress;
                    else if (this.SelectedTabIdx == 2) lstCompress = item.LstCompress_Low;
                    else if (this.SelectedTabIdx == 3) lstCompress = item.LstCompress_Mobile;
                    else if (this.SelectedTabIdx == 4) lstCompress = item.LstCompress_Rec;
                    else lstCompress = item.LstCompress_ER;

                    foreach (var subitem in lstCompress)
                    {
                        if (subitem != strNotSupported)
                            AddCboItem(tempLstCompress, subitem);
                    }
                }
                if (tempLstCompress.Count == 0)
                    tempLstCompress.Add(strNotSupported);
                return tempLstCompress;
            }
        }

        /// <summary>
        /// Bitrate control modes for the current tab, merged across selected cameras.
        /// BitrateValueRange treats index 0 of the selection as VBR and index 1 as CBR.
        /// </summary>
        public ObservableCollection<string> LstBitrateCtrl
        {
            get
            {
                ObservableCollection<string> lstBitrateCtrl = new ObservableCollection<string>();
                ObservableCollection<string> tempLstBitrateCtrl = new ObservableCollection<string>();
                foreach (CameraResolutionModel item in this.DataGridSelectedItems)
                {
                    if (this.SelectedTabIdx == 1) lstBitrateCtrl = item.LstBitrateCtrl;
                    else if (this.SelectedTabIdx == 2) lstBitrateCtrl = item.LstBitrateCtrl_Low;
                    else if (this.SelectedTabIdx == 3) lstBitrateCtrl = item.LstBitrateCtrl_Mobile;
                    else if (this.SelectedTabIdx == 4) lstBitrateCtrl = item.LstBitrateCtrl_Rec;
                    else lstBitrateCtrl = item.LstBitrateCtrl_ER;

                    foreach (var subitem in lstBitrateCtrl)
                    {
                        if (subitem != strNotSupported)
                            AddCboItem(tempLstBitrateCtrl, subitem);
                    }
                }
                if (tempLstBitrateCtrl.Count == 0)
                    tempLstBitrateCtrl.Add(strNotSupported);
                return tempLstBitrateCtrl;
            }
        }

        /// <summary>
        /// GOP values for the current tab, merged across the selected cameras in the same way as
        /// the other lists.
        /// </summary>
        public ObservableCollection<string> LstGOP
        {
            get
            {
                ObservableCollection<string> lstGOP = new ObservableCollection<string>();
                ObservableCollection<string> tempLstGOP = new ObservableCollection<string>();
                foreach (CameraResolutionModel item in this.DataGridSelectedItems)
                {
                    if (this.SelectedTabIdx == 1) lstGOP = item.LstGOP;
                    else if (this.SelectedTabIdx == 2) lstGOP = item.LstGOP_Low;
                    else if (this.SelectedTabIdx == 3) lstGOP = item.LstGOP_Mobile;
                    else if (this.SelectedTabIdx == 4) lstGOP = item.LstGOP_Rec;
                    else lstGOP = item.LstGOP_ER;

                    foreach (var subitem in lstGOP)
                    {
                        if (subitem != strNotSupported)
                            AddCboItem(tempLstGOP, subitem);
                    }
                }
                if (tempLstGOP.Count == 0)
                    tempLstGOP.Add(strNotSupported);
                return tempLstGOP;
            }
        }

        public void InitMultiCameraResolutionModel()
        {

        }

        /// <summary>
        /// All selection indexes start at -1, the conventional "no selection" value for a combo
        /// box, until the view model loads them.
        /// </summary>
        int cbo_Video_SelIdx = -1;
        public int Cbo_Video_SelIdx
        {
            get { return cbo_Video_SelIdx; }
            set
            {
                cbo_Video_SelIdx = value;
                this.RaisePropertyChanged("Cbo_Video_SelIdx");
                // The index is stored and announced before the view model is called, so the new
                // value is already in place when SetVideoOn runs.
                if (!IsInitializing)
                    CameraManagementViewModel.Instance.SetVideoOn();
            }
        }

        /// <summary>
        /// Same store, notify, then push-unless-initializing pattern as the video index, targeting
        /// SetAudioOn.
        /// </summary>
        int cbo_Audio_SelIdx = -1;
        public int Cbo_Audio_SelIdx
        {
            get { return cbo_Audio_SelIdx; }
            set
            {
                cbo_Audio_SelIdx = value;
                this.RaisePropertyChanged("Cbo_Audio_SelIdx");
                if (!IsInitializing)
                    CameraManagementViewModel.Instance.SetAudioOn();
            }
        }

        /// <summary>
        /// True only when exactly one camera is selected and the 32 bit of its UnitCap is clear.
        /// With zero or several cameras it is false, so the audio control is not marked unsupported
        /// for a mixed selection.
        /// </summary>
        public bool IsAudioNotSupport
        {
            get
            {
                // Example: a UnitCap of 48 has the 32 bit set, so this yields false; a UnitCap of
                // 16 does not, so it yields true.
                return this.DataGridSelectedItems.Count == 1 && !(((long)this.DataGridSelectedItems[0].Camera.UnitCap & 32L) == 32L);
            }
        }

        /// <summary>
        /// Same store, notify, then push-unless-initializing pattern, targeting SetCovert.
        /// </summary>
        int cbo_Covert_SelIdx = -1;
        public int Cbo_Covert_SelIdx
        {
            get { return cbo_Covert_SelIdx; }
            set
            {
                cbo_Covert_SelIdx = value;
                this.RaisePropertyChanged("Cbo_Covert_SelIdx");
                if (!IsInitializing)
                    CameraManagementViewModel.Instance.SetCovert();
            }
        }

        /// <summary>
        /// Visibility depends only on the multicast license activation, not on the selected
        /// cameras.
        /// </summary>
        public bool IsVisibleMulticast
        {
            get { return LicenseHandler.CheckActivation(LICENSE_CAP.LIC_MULTICAST); }
        }

        /// <summary>
        /// Same store, notify, then push-unless-initializing pattern, targeting SetMulticast.
        /// </summary>
        int cbo_Multicast_SelIdx = -1;
        public int Cbo_Multicast_SelIdx
        {
            get { return cbo_Multicast_SelIdx; }
            set
            {
                cbo_Multicast_SelIdx = value;
                this.RaisePropertyChanged("Cbo_Multicast_SelIdx");
                if (!IsInitializing)
                    CameraManagementViewModel.Instance.SetMulticast();
            }
        }

        /// <summary>
        /// Changing the live video source can change what every encoding list should show, so this
        /// setter re-announces all of them.
        /// </summary>
        int cbo_LiveVideoSource_SelIdx = -1;
        public int Cbo_LiveVideoSource_SelIdx
        {
            get { return cbo_LiveVideoSource_SelIdx; }
            set
            {
                cbo_LiveVideoSource_SelIdx = value;
                // A cleared selection (-1), such as the one a combo box reports while its items
                // are replaced, is not pushed to the view model.
                if (value != -1)
                {
                    if (!IsInitializing)
                    {
                        CameraManagementViewModel.Instance.SetLiveVideoSource();
                    }
                }
                // These notifications are raised even for -1 and during initialization, so the
                // dependent lists are always rebuilt after the source index changes.
                this.RaisePropertyChanged("Cbo_LiveVideoSource_SelIdx");
                this.RaisePropertyChanged("LstResolution");
                this.RaisePropertyChanged("LstFrameRate");
                this.RaisePropertyChanged("LstQuality");
                this.RaisePropertyChanged("LstCompress");
                this.RaisePropertyChanged("LstBitrateCtrl");
                this.RaisePropertyChanged("LstGOP");
            }
        }

        /// <summary>
        /// A resolution change also pushes the frame rate and re-announces the frame-rate list,
        /// because the frame rates offered can follow from the chosen resolution.
        /// </summary>
        int cbo_Resolution_SelIdx = -1;
        public int Cbo_Resolution_SelIdx
        {
            get { return cbo_Resolution_SelIdx; }
            set
            {
                cbo_Resolution_SelIdx = value;
                this.RaisePropertyChanged("Cbo_Resolution_SelIdx");
                // During initialization neither Set call runs and LstFrameRate is not
                // re-announced, so loading a resolution does not disturb a frame rate loaded
                // alongside it.
                if (!IsInitializing)
                {
                    CameraManagementViewModel.Instance.SetResolution();
                    CameraManagementViewModel.Instance.SetFrameRate();
                    this.RaisePropertyChanged("LstFrameRate");
                }
            }
        }

        /// <summary>
        /// Same store, notify, then push-unless-initializing pattern, targeting SetFrameRate.
        /// </summary>
        int cbo_FrameRate_SelIdx = -1;
        public int Cbo_FrameRate_SelIdx
        {
            get { return cbo_FrameRate_SelIdx; }
            set
            {
                cbo_FrameRate_SelIdx = value;
                this.RaisePropertyChanged("Cbo_FrameRate_SelIdx");
                if (!IsInitializing)
                    CameraManagementViewModel.Instance.SetFrameRate();
            }
        }

        /// <summary>
        /// Same store, notify, then push-unless-initializing pattern, targeting SetQuality.
        /// </summary>
        int cbo_Quality_SelIdx = -1;
        public int Cbo_Quality_SelIdx
        {
            get { return cbo_Quality_SelIdx; }
            set
            {
                cbo_Quality_SelIdx = value;
                this.RaisePropertyChanged("Cbo_Quality_SelIdx");
                if (!IsInitializing)
                    CameraManagementViewModel.Instance.SetQuality();
            }
        }

        /// <summary>
        /// Same store, notify, then push-unless-initializing pattern, targeting SetCompress.
        /// </summary>
        int cbo_Compress_SelIdx = -1;
        public int Cbo_Compress_SelIdx
        {
            get { return cbo_Compress_SelIdx; }
            set
            {
                cbo_Compress_SelIdx = value;
                this.RaisePropertyChanged("Cbo_Compress_SelIdx");
                if (!IsInitializing)
                    CameraManagementViewModel.Instance.SetCompress();
            }
        }

        /// <summary>
        /// True when nothing is selected, or when at least one selected camera's main-stream
        /// bitrate control index is not 1. It is false only when every selected camera has index 1,
        /// for example indexes {1,1} give false and {1,0} give true.
        /// </summary>
        public bool IsEnabledCompress_High
        {
            get
            {
                bool rtn = false;
                // An empty selection enables the control rather than disabling it.
                if (this.DataGridSelectedItems.Count == 0)
                    return true;
                // The loop stops at the first camera whose index is not 1; cameras with index 1
                // are skipped.
                foreach (CameraResolutionModel model in this.DataGridSelectedItems)
                {
                    if (model.Cbo_BitrateCtrl_SelIdx == 1)
                        continue;
                    else
                    {
                        rtn = true;
                        break;
                    }
                }
                return rtn;
            }
        }

        /// <summary>
        /// Same rule as IsEnabledCompress_High, applied to each camera's Low-stream bitrate control
        /// index.
        /// </summary>
        public bool IsEnabledCompress_Low
        {
            get
            {
                bool rtn = false;
                if (this.DataGridSelectedItems.Count == 0)
                    return true;
                foreach (CameraResolutionModel model in this.DataGridSelectedItems)
                {
                    if (model.Cbo_BitrateCtrl_Low_SelIdx == 1)
                        continue;
                    else
                    {
                        rtn = true;
                        break;
                    }
                }
                return rtn;
            }
        }

        /// <summary>
        /// Same rule, applied to each camera's Rec-stream bitrate control index.
        /// </summary>
        public bool IsEnabledCompress_Rec
        {
            get
            {
                bool rtn = false;
                if (this.DataGridSelectedItems.Count == 0)
                    return true;
                foreach (CameraResolutionModel model in this.DataGridSelectedItems)
                {
                    if (model.Cbo_BitrateCtrl_Rec_SelIdx == 1)
                        continue;
                    else
                    {
                        rtn = true;
                        break;
                    }
                }
                return rtn;
            }
        }

        /// <summary>
        /// Same rule, applied to each camera's Mobile-stream bitrate control index.
        /// </summary>
        public bool IsEnabledCompress_Mobile
        {
            get
            {
                bool rtn = false;
                if (this.DataGridSelectedItems.Count == 0)
                    return true;
                foreach (CameraResolutionModel model in this.DataGridSelectedItems)
                {
                    if (model.Cbo_BitrateCtrl_Mobile_SelIdx == 1)
                        continue;
                    else
                    {
                        rtn = true;
                        break;
                    }
                }
                return rtn;
            }
        }

        /// <summary>
        /// True only when nothing is selected; with any selection this yields false.
        /// </summary>
        public bool IsEnabledCompress_VA
        {
            get
            {
                bool rtn = false;
                if (this.DataGridSelectedItems.Count == 0)
                    return true;
                return rtn;
            }
        }

        /// <summary>
        /// Same rule as IsEnabledCompress_High, applied to each camera's ER-stream bitrate control
        /// index.
        /// </summary>
        public bool IsEnabledCompress_ER
        {
            get
            {
                bool rtn = false;
                if (this.DataGridSelectedItems.Count == 0)
                    return true;
                foreach (CameraResolutionModel model in this.DataGridSelectedItems)
                {
                    if (model.Cbo_BitrateCtrl_ER_SelIdx == 1)
                        continue;
                    else
                    {
                        rtn = true;
                        break;
                    }
                }
                return rtn;
            }
        }

        /// <summary>
        /// Changing the bitrate control mode changes both the valid bitrate range text and which
        /// compression controls are enabled, so those are re-announced here.
        /// </summary>
        int cbo_BitrateCtrl_SelIdx = -1;
        public int Cbo_BitrateCtrl_SelIdx
        {
            get { return cbo_BitrateCtrl_SelIdx; }
            set
            {
                cbo_BitrateCtrl_SelIdx = value;
                this.RaisePropertyChanged("Cbo_BitrateCtrl_SelIdx");
                // BitrateValueRange reads this index to choose between VBR and CBR limits, so it
                // is re-announced right after the index is stored.
                this.RaisePropertyChanged("BitrateValueRange");
                if (!IsInitializing)
                    CameraManagementViewModel.Instance.SetBitrateCtrl();
                // These six notifications run even during initialization, so the enabled state
                // follows loaded values too. The IsEnabledCompress getters read the camera models'
                // own bitrate control indexes, not this one.
                this.RaisePropertyChanged("IsEnabledCompress_High");
                this.RaisePropertyChanged("IsEnabledCompress_Low");
                this.RaisePropertyChanged("IsEnabledCompress_Rec");
                this.RaisePropertyChanged("IsEnabledCompress_Mobile");
                this.RaisePropertyChanged("IsEnabledCompress_VA");
                this.RaisePropertyChanged("IsEnabledCompress_ER");
            }
        }

        /// <summary>
        /// Bitrate text as typed or loaded; it is kept as a string and pushed through
        /// SetBitrateValue unless initializing.
        /// </summary>
        string bitrateValue;
        public string BitrateValue
        {
            get { return bitrateValue; }
            set
            {
                bitrateValue = value;
                this.RaisePropertyChanged("BitrateValue");
                if (!IsInitializing)
                    CameraManagementViewModel.Instance.SetBitrateValue();
            }
        }

        /// <summary>
        /// True when nothing is selected, or when any selected camera's main bitrate text parses as
        /// an int. For example, values {"", "2048"} give true; values that are all non-numeric give
        /// false.
        /// </summary>
        public bool IsEnabledBitrate
        {
            get
            {
                bool rtn = false;
                if (DataGridSelectedItems.Count == 0)
                    return true;
                foreach (CameraResolutionModel item in DataGridSelectedItems)
                {
                    int value = 0;
                    // Only the success of the parse matters; the parsed number is not used.
                    if (int.TryParse(item.BitrateValue, out value))
                    {
                        rtn = true;
                        break;
                    }
                }
                return rtn;
            }
        }

        /// <summary>
        /// Same rule, applied to each camera's Bitrate_Low_Value text.
        /// </summary>
        public bool IsEnabledBitrate_Low
        {
            get
            {
                bool rtn = false;
                if (DataGridSelectedItems.Count == 0)
                    return true;
                foreach (CameraResolutionModel item in DataGridSelectedItems)
                {
                    int value = 0;
                    if (int.TryParse(item.Bitrate_Low_Value, out value))
                    {
                        rtn = true;
                        break;
                    }
                }
                return rtn;
            }
        }

        /// <summary>
        /// Same rule, applied to each camera's Bitrate_Mobile_Value text.
        /// </summary>
        public bool IsEnabledBitrate_Mobile
        {
            get
            {
                bool rtn = false;
                if (DataGridSelectedItems.Count == 0)
                    return true;
                foreach (CameraResolutionModel item in DataGridSelectedItems)
                {
                    int value = 0;
                    if (int.TryParse(item.Bitrate_Mobile_Value, out value))
                    {
                        rtn = true;
                        break;
                    }
                }
                return rtn;
            }
        }

        /// <summary>
        /// Same rule, applied to each camera's Bitrate_Rec_Value text.
        /// </summary>
        public bool IsEnabledBitrate_Rec
        {
            get
            {
                bool rtn = false;
                if (DataGridSelectedItems.Count == 0)
                    return true;
                foreach (CameraResolutionModel item in DataGridSelectedItems)
                {
                    int value = 0;
                    if (int.TryParse(item.Bitrate_Rec_Value, out value))
                    {
                        rtn = true;
                        break;
                    }
                }
                return rtn;
            }
        }

        /// <summary>
        /// True only when nothing is selected; the loop tests nothing, so any selection yields
        /// false.
        /// </summary>
        public bool IsEnabledBitrate_VA
        {
            get
            {
                bool rtn = false;
                if (DataGridSelectedItems.Count == 0)
                    return true;
                foreach (CameraResolutionModel item in DataGridSelectedItems)
                {
                    int value = 0;
                    
                }
                return rtn;
            }
        }

        /// <summary>
        /// Same rule, applied to each camera's Bitrate_ER_Value text. BitrateValueRange does not
        /// consult this property, so the ER tab never gets a range text.
        /// </summary>
        public bool IsEnabledBitrate_ER
        {
            get
            {
                bool rtn = false;
                if (DataGridSelectedItems.Count == 0)
                    return true;
                foreach (CameraResolutionModel item in DataGridSelectedItems)
                {
                    int value = 0;
                    if (int.TryParse(item.Bitrate_ER_Value, out value))
                    {
                        rtn = true;
                        break;
                    }
                }
                return rtn;
            }
        }

        /// <summary>
        /// Hint text such as "(64~8192)" giving the allowed bitrate range for the single selected
        /// camera on the current tab. It is empty for zero or several cameras, for tabs other than
        /// 1 to 4, or when the mode index is neither 0 nor 1.
        /// </summary>
        public string BitrateValueRange
        {
            get
            {
                // A range is only meaningful for exactly one camera, since several cameras can
                // have different limits.
                if (this.DataGridSelectedItems.Count != 1 || LstBitrateCtrl.Count < 0)
                    return "";
                // Each tab needs its stream's Video object to exist and its bitrate to be enabled.
                // These null checks guard the member reads below.
                if ((CameraManagementViewModel.Instance.SelectedTabIdx == 1 && (DataGridSelectedItems[0].Video_High != null && IsEnabledBitrate)) ||
                    (CameraManagementViewModel.Instance.SelectedTabIdx == 2 && (DataGridSelectedItems[0].Video_Low != null && IsEnabledBitrate_Low)) ||
                    (CameraManagementViewModel.Instance.SelectedTabIdx == 3 && (DataGridSelectedItems[0].Video_Mobile != null && IsEnabledBitrate_Mobile)) ||
                    (CameraManagementViewModel.Instance.SelectedTabIdx == 4 && (DataGridSelectedItems[0].Video_Rec != null && IsEnabledBitrate_Rec))
                    )
                {
                    #region High, Low, Mobile and Rec
                    // For every tab, the mode comes from this model's Cbo_BitrateCtrl_SelIdx: 0
                    // reads the stream's VBR minimum and maximum, and 1 reads its CBR minimum and
                    // maximum.
                    if (CameraManagementViewModel.Instance.SelectedTabIdx == 1)
                    {
                        if (this.Cbo_BitrateCtrl_SelIdx == 0)
                        {
                            return "(" + this.DataGridSelectedItems[0].Video_High.m_nMinVBRBitrate.ToString() + "~" + this.DataGridSelectedItems[0].Video_High.m_nMaxVBRBitrate.ToString() + ")";
                        }
                        else if (this.Cbo_BitrateCtrl_SelIdx == 1)
                        {
                            return "(" + this.DataGridSelectedItems[0].Video_High.m_nMinCBRBitrate.ToString() + "~" + this.DataGridSelectedItems[0].Video_High.m_nMaxCBRBitrate.ToString() + ")";
                        }
                    }
                    else if (CameraManagementViewModel.Instance.SelectedTabIdx == 2)
                    {
                        if (this.Cbo_BitrateCtrl_SelIdx == 0)
                        {
                            return "(" + this.DataGridSelectedItems[0].Video_Low.m_nMinVBRBitrate.ToString() + "~" + this.DataGridSelectedItems[0].Video_Low.m_nMaxVBRBitrate.ToString() + ")";
                        }
                        else if (this.Cbo_BitrateCtrl_SelIdx == 1)
                        {
                            return "(" + this.DataGridSelectedItems[0].Video_Low.m_nMinCBRBitrate.ToString() + "~" + this.DataGridSelectedItems[0].Video_Low.m_nMaxCBRBitrate.ToString() + ")";
                        }
                    }
                    else if (CameraManagementViewModel.Instance.SelectedTabIdx == 3)
                    {
                        if (this.Cbo_BitrateCtrl_SelIdx == 0)
                        {
                            return "(" + this.DataGridSelectedItems[0].Video_Mobile.m_nMinVBRBitrate.ToString() + "~" + this.DataGridSelectedItems[0].Video_Mobile.m_nMaxVBRBitrate.ToString() + ")";
                        }
                        else if (this.Cbo_BitrateCtrl_SelIdx == 1)
                        {
                            return "(" + this.DataGridSelectedItems[0].Video_Mobile.m_nMinCBRBitrate.ToString() + "~" + this.DataGridSelectedItems[0].Video_Mobile.m_nMaxCBRBitrate.ToString() + ")";
                        }
                    }
                    else if (CameraManagementViewModel.Instance.SelectedTabIdx == 4)
                    {
                        if (this.Cbo_BitrateCtrl_SelIdx == 0)
                        {
                            return "(" + this.DataGridSelectedItems[0].Video_Rec.m_nMinVBRBitrate.ToString() + "~" + this.DataGridSelectedItems[0].Video_Rec.m_nMaxVBRBitrate.ToString() + ")";
                        }
                        else if (this.Cbo_BitrateCtrl_SelIdx == 1)
                        {
                            return "(" + this.DataGridSelectedItems[0].Video_Rec.m_nMinCBRBitrate.ToString() + "~" + this.DataGridSelectedItems[0].Video_Rec.m_nMaxCBRBitrate.ToString() + ")";
                        }
                    }
                    #endregion High, Low, Mobile and Rec
                    // Reached when the mode index is -1 or any value other than 0 or 1.
                    return "";
                }
                return "";
            }
        }

        /// <summary>
        /// Same store, notify, then push-unless-initializing pattern, targeting SetGOP.
        /// </summary>
        int cbo_GOP_SelIdx = -1;
        public int Cbo_GOP_SelIdx
        {
            get { return cbo_GOP_SelIdx; }
            set
            {
                cbo_GOP_SelIdx = value;
                this.RaisePropertyChanged("Cbo_GOP_SelIdx");
                if (!IsInitializing)
                    CameraManagementViewModel.Instance.SetGOP();
            }
        }

        /// <summary>
        /// Adds a value to a combo list once, keeping numeric entries in ascending order. For
        /// example, adding "20" to ["10","30"] inserts it before "30", and adding "40" appends it.
        /// </summary>
        void AddCboItem(ObservableCollection<string> cboList, string item)
        {
            // Exact string match, so "30" and "030" count as different entries.
            if (cboList.FirstOrDefault(s => s == item) == null)
            {
                int intValue = 0;
                // Non-numeric values skip the ordering step and are appended at the end.
                if (int.TryParse(item, out intValue))
                {
                    // Finds the first existing entry numerically greater than the new value. When
                    // there is none, FirstOrDefault returns null, and IndexOf(null) gives -1.
                    int idx = cboList.IndexOf(cboList.FirstOrDefault(s => int.Parse(s) > intValue));
                    // -1 means every existing entry is smaller or equal, so the value belongs at
                    // the end.
                    if (idx >= 0)
                        cboList.Insert(idx, item);
                    else
                        cboList.Add(item);
                }
                else
                {
                    cboList.Add(item);
                }
            }
        }

        /// <summary>
        /// Adds a resolution once, keeping the list in descending order by width and then by
        /// height. The text must have the form "width * height", with spaces around the star.
        /// </summary>
        void AddCboItemForResolution(ObservableCollection<string> cboList, string item)
        {
            if (cboList.FirstOrDefault(s => s == item) == null)
            {
                // Takes the text before the star, for example "1920 " from "1920 * 1080".
                // int.Parse accepts the trailing space.
                int width = int.Parse(item.Remove(item.IndexOf("*")));
                // Removes "1920 * " from "1920 * 1080", leaving "1080". This depends on the exact
                // spacing around the star.
                int height = int.Parse(item.Replace(width.ToString()+" * ", String.Empty));

                // Each existing entry is parsed in the same way, to find the first one that should
                // come after the new resolution.
                int idx = cboList.IndexOf(cboList.FirstOrDefault(s =>
                {
                    int currentWidth = int.Parse(s.Remove(s.IndexOf("*")));
                    int currentHeight = int.Parse(s.Replace(currentWidth.ToString()+" * ", String.Empty));
                    // Equal widths are ordered by height. For example, "1280 * 960" goes before an
                    // existing "1280 * 720".
                    if (currentWidth == width)
                    {
                        return currentHeight < height;
                    }
                    else
                    {
                        return currentWidth < width;
                    }                   
                }));
                // For example, adding "1280 * 720" to ["1920 * 1080", "640 * 480"] matches "640 *
                // 480" at index 1 and inserts before it. With no smaller entry, the item is
                // appended.
                if (idx >= 0)
                    cboList.Insert(idx, item);
                else
                    cboList.Add(item);
            }
        }
    }
}
