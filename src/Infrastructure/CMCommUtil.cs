/*
 * Shared static helpers for the configuration screens. A grid header click is routed by the grid's
 * Name and the column's DisplayIndex: the camera, high, low and recording grids open a messenger
 * popup, and the two media-server recording grids show a combo-box dialog that writes one chosen
 * value to every selected row. Other helpers walk the unit tree recursively to refresh display
 * names or flatten it into a dictionary keyed by UID. They also map language enums to culture
 * codes and back, copy layout state between a Layout and an XScreen, and collect every descendant
 * of a channel node with SITE nodes first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;
using CommonLib;
using CommonLib.Channels;
using static CommonLib.Channels.SiteTable;
using CommonLib.Control;
using Microsoft.Practices.Unity;
using ConfigurationManager.Interface;
using ConfigurationManager.ViewModel;
using XScreenCtrl;
using ConfigurationManager.Model;

namespace ConfigurationManager.Infrastructure
{
    //Configuration Manager 관련 common 함수 정의(Global 함수)
    public partial class CMCommUtil
    {
        #region NetworkUnit GridView column sort 관련
        //Camera gridview 칼럼 click action
        public static void ActForDataGridColumnClick(DataGrid dg, DataGridColumnHeader dep)
        {
            // Only the grid's Name picks the branch, so renaming a grid in XAML silently disables
            // its header handling. A grid with no matching name does nothing.
            if (dg.Name == "dataGrid_Camera")
            {
                // DisplayIndex is the column's current visual position, not its definition order.
                // Columns 3, 4, 6 and 8 are literal positions here, unlike the other grids, which
                // use Constants enums. If columns are reordered or inserted, a different header
                // triggers the popup.
                if ((dep.DisplayIndex == 3) || (dep.DisplayIndex == 4) ||
                    (dep.DisplayIndex == 6) || (dep.DisplayIndex == 8))
                {
                    // The messenger is resolved from the application container on every qualifying
                    // click and gets the clicked header itself, so the popup can tell which column
                    // was hit.
                    IMessengerService messenger = Unity.UnityContainerExtensions.Resolve<IMessengerService>(App.GetContainer());
                    messenger.PopCameraResolutionOneDlgCamera(dep);
                }
            }
            else if (dg.Name == "dataGrid_High")
            {
                // The high, low and recording grids accept the same eight CAM_FPS_COULUMN_NUM
                // positions. They differ only in which messenger popup they call.
                if ((dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.FPS) || (dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.RESOL) ||
                    (dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.MAX_BIT) || (dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.GOP) || 
                    (dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.DENOISE) || (dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.BITRATE_SETTING) ||
                    (dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.CODEC) || (dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.MOTION))
                {
                    IMessengerService messenger = Unity.UnityContainerExtensions.Resolve<IMessengerService>(App.GetContainer());
                    messenger.PopCameraResolutionOneDlgHigh(dep);
                }
            }
            else if (dg.Name == "dataGrid_Low")
            {
                if ((dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.FPS) || (dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.RESOL) ||
                    (dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.MAX_BIT) || (dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.GOP) ||
                    (dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.DENOISE) || (dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.BITRATE_SETTING) ||
                    (dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.CODEC) || (dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.MOTION))
                {
                    IMessengerService messenger = Unity.UnityContainerExtensions.Resolve<IMessengerService>(App.GetContainer());
                    // The same column check as the high grid, but it routes to the low-stream
                    // popup.
                    messenger.PopCameraResolutionOneDlgLow(dep);
                }
            }
            else if (dg.Name == "dataGrid_Rec")
            {
                if ((dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.FPS) || (dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.RESOL) ||
                    (dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.MAX_BIT) || (dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.GOP) ||
                    (dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.DENOISE) || (dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.BITRATE_SETTING) ||
                    (dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.CODEC) || (dep.DisplayIndex == (int)Constants.CAM_FPS_COULUMN_NUM.MOTION))
                {
                    IMessengerService messenger = Unity.UnityContainerExtensions.Resolve<IMessengerService>(App.GetContainer());
                    // The same column check again, routed to the recording popup.
                    messenger.PopCameraResolutionOneDlgRec(dep);
                }
            }
                //녹화설정 - Media Server 설정
            else if (dg.Name == "dgMSCameraRecSetup")
            {
                // A header click with no bound data context or no selection collection opens
                // nothing.
                if (dg.DataContext != null && dg.SelectedItems != null)
                {
                    // Cast is lazy, so each later Count and enumeration re-reads SelectedItems.
                    // Any selected item that is not a MediaServerModel throws InvalidCastException
                    // when enumerated.
                    IEnumerable<MediaServerModel> selectedRecs = dg.SelectedItems.Cast<MediaServerModel>();
                    // Requiring at least one selected row guarantees that ElementAtOrDefault(0)
                    // below returns a row rather than null.
                    if (selectedRecs.Count() > 0)
                    {
                        // One view model serves whichever column was clicked. It is disposed after
                        // the branch chain, including when the clicked column matches none of the
                        // branches and no dialog is shown.
                        ComboBoxViewModel vm = new ComboBoxViewModel();
                        IDialogService dialogService = Unity.UnityContainerExtensions.Resolve<IDialogService>(App.GetContainer());
                        // For the audio column, the option list comes from the first selected
                        // row's OnOff list, on the premise that all rows share the same options.
                        if (dep.DisplayIndex == (int)Constants.MS_CAM_REC_COULUMN_NUM.NORMAL_AUDIO)
                        {
                            //Audio Recording 모두 동일하기 때문에 첫번째 것을 가지고 와서 값 가져온다
                            vm.SourceValues = selectedRecs.ElementAtOrDefault(0).OnOff;
                            //현재 선택된 값은 OnOff 중 첫번째 것
                            vm.SelectedValue = vm.SourceValues[0];

                            // The dialog opens preselected on the first option, not on the row's
                            // current value. Only a true result writes anything; cancelling leaves
                            // every selected row unchanged.
                            if (dialogService.ShowDialog(dg.DataContext, vm).Value == true)
                            {
                                // Every selected row receives the same value, so a multi-row
                                // selection is edited in one step. For example, three selected
                                // rows all get the chosen AudioRecording value.
                                foreach (MediaServerModel item in selectedRecs)
                                {
                                    item.AudioRecording = vm.SelectedValue;
                                }
                            }


                        }
                        else if (dep.DisplayIndex == (int)Constants.MS_CAM_REC_COULUMN_NUM.NORMAL_MPEG || dep.DisplayIndex == (int)Constants.MS_CAM_REC_COULUMN_NUM.EVENT_MPEG)
                        {
                            //MPEG는 모두 동일하기 때문에 첫번째 것을 가지고 와서 Frame type 값 가져온다
                            vm.SourceValues = selectedRecs.ElementAtOrDefault(0).FrameTypes;
                            //현재 선택된 값은 첫번째 것
                            vm.SelectedValue = vm.SourceValues[0];

                            // The normal and event MPEG columns share one frame-type list and one
                            // dialog. The header index decides afterwards which property receives
                            // the value.
                            if (dialogService.ShowDialog(dg.DataContext, vm).Value == true)
                            {
                                foreach (MediaServerModel item in selectedRecs)
                                {
                                    // This line runs inside the loop, so the same column test is
                                    // repeated for each row. Any index other than NORMAL_MPEG that
                                    // reached this branch must be EVENT_MPEG.
                                    if (dep.DisplayIndex == (int)Constants.MS_CAM_REC_COULUMN_NUM.NORMAL_MPEG)
                                        item.NormalMPEG = vm.SelectedValue;
                                    else
                                        item.EventMPEG = vm.SelectedValue;

                                }
                            }
                        }
                        else if (dep.DisplayIndex == (int)Constants.MS_CAM_REC_COULUMN_NUM.NORMAL_MJPEG || dep.DisplayIndex == (int)Constants.MS_CAM_REC_COULUMN_NUM.EVENT_MJPEG)
                        {
                            //MJPEG는 모두 동일하기 때문에 첫번째 것을 가지고 와서 FPS 값 가져온다
                            vm.SourceValues = selectedRecs.ElementAtOrDefault(0).RecordingFps;
                            // As in the other branches, the preselection is the first FPS option
                            // in the list. For a list such as [x, y], the dialog opens on x
                            // whatever the rows currently hold.
                            vm.SelectedValue = vm.SourceValues[0];

                            // On confirmation, the value goes to NormalMJPEG or EventMJPEG
                            // depending on which of the two MJPEG headers was clicked.
                            if (dialogService.ShowDialog(dg.DataContext, vm).Value == true)
                            {
                                foreach (MediaServerModel item in selectedRecs)
                                {
                                    // Any index that is not NORMAL_MJPEG falls to EventMJPEG; that
                                    // is correct only because the enclosing test admits just these
                                    // two columns.
                                    if (dep.DisplayIndex == (int)Constants.MS_CAM_REC_COULUMN_NUM.NORMAL_MJPEG)
                                        item.NormalMJPEG = vm.SelectedValue;
                                    else
                                        item.EventMJPEG = vm.SelectedValue;
                                }
                            }
                        }
                        else if (dep.DisplayIndex == (int)Constants.MS_CAM_REC_COULUMN_NUM.RETENSION)
                        {
                            //Retension은 모두 동일하기 때문에 첫번째 것을 가지고 와서 값 가져온다
                            vm.SourceValues = selectedRecs.ElementAtOrDefault(0).LstRetensions;
                            //현재 선택된 값은 첫번째 것
                            vm.SelectedValue = vm.SourceValues[0];

                            // The retention choice comes from the first row's LstRetensions and is
                            // applied to all selected rows when confirmed.
                            if (dialogService.ShowDialog(dg.DataContext, vm).Value == true)
                            {
                                foreach (MediaServerModel item in selectedRecs)
                                {
                                    item.Retension = vm.SelectedValue;
                                }
                            }
                        }
                        // This runs after any of the branches, or none, but only when at least one
                        // row was selected. No view model is created otherwise.
                        vm.Dispose();
                    }
                }
            }
            else if (dg.Name == "dgMSEventRecSetup")
            {
                // The event-recording grid uses the same guard and one-value-for-all-rows pattern
                // as the camera recording grid, but with pre- and post-event duration columns.
                if (dg.DataContext != null && dg.SelectedItems != null)
                {
                    IEnumerable<MediaServerModel> selectedRecs = dg.SelectedItems.Cast<MediaServerModel>();
                    // A selection of zero rows ends here, before any dialog or view model is
                    // created.
                    if(selectedRecs.Count() > 0)
                    {
                        ComboBoxViewModel vm = new ComboBoxViewModel();
                        IDialogService dialogService = Unity.UnityContainerExtensions.Resolve<IDialogService>(App.GetContainer());
                        // Five columns share the pre-event duration list: motion, alarm input,
                        // video changed, VA and audio.
                        if(dep.DisplayIndex == (int)Constants.MS_EVENT_REC_COULUMN_NUM.MOTION_PRE ||
                            dep.DisplayIndex == (int)Constants.MS_EVENT_REC_COULUMN_NUM.ALARM_INPUT_PRE ||
                            dep.DisplayIndex == (int)Constants.MS_EVENT_REC_COULUMN_NUM.VIDEO_CHANGED_PRE ||
                            dep.DisplayIndex == (int)Constants.MS_EVENT_REC_COULUMN_NUM.VA_PRE ||
                            dep.DisplayIndex == (int)Constants.MS_EVENT_REC_COULUMN_NUM.AUDIO_PRE)
                        {
                            //Pre event 녹화 시간은 모두 동일하기 때문에 첫번째 것을 가지고 와서 값 가져온다
                            vm.SourceValues = selectedRecs.ElementAtOrDefault(0).PreEventRecDuration;
                            //현재 선택된 값은 첫번째 것
                            vm.SelectedValue = vm.SourceValues[0];

                            // Confirming writes the chosen duration to one property on every
                            // selected row. That property is picked per row by the if/else chain
                            // below.
                            if (dialogService.ShowDialog(dg.DataContext, vm).Value == true)
                            {
                                foreach (MediaServerModel item in selectedRecs)
                                {
                                    // The mapping is by header: ALARM_INPUT_PRE goes to SensorPre
                                    // and VIDEO_CHANGED_PRE goes to VideoLossPre. The other three
                                    // map to the property of the same stem.
                                    if (dep.DisplayIndex == (int)Constants.MS_EVENT_REC_COULUMN_NUM.MOTION_PRE)
                                        item.MotionPre = vm.SelectedValue;
                                    else if (dep.DisplayIndex == (int)Constants.MS_EVENT_REC_COULUMN_NUM.ALARM_INPUT_PRE)
                                        item.SensorPre = vm.SelectedValue;
                                    else if (dep.DisplayIndex == (int)Constants.MS_EVENT_REC_COULUMN_NUM.VIDEO_CHANGED_PRE)
                                        item.VideoLossPre = vm.SelectedValue;
                                    else if (dep.DisplayIndex == (int)Constants.MS_EVENT_REC_COULUMN_NUM.VA_PRE)
                                        item.VAPre = vm.SelectedValue;
                                    else if (dep.DisplayIndex == (int)Constants.MS_EVENT_REC_COULUMN_NUM.AUDIO_PRE)
                                        item.AudioPre = vm.SelectedValue;
                                }
                            }
                        }
                        else if (dep.DisplayIndex == (int)Constants.MS_EVENT_REC_COULUMN_NUM.MOTION_POST ||
                            dep.DisplayIndex == (int)Constants.MS_EVENT_REC_COULUMN_NUM.ALARM_INPUT_POST ||
                            dep.DisplayIndex == (int)Constants.MS_EVENT_REC_COULUMN_NUM.VA_POST ||
                            dep.DisplayIndex == (int)Constants.MS_EVENT_REC_COULUMN_NUM.AUDIO_POST)
                        {
                            //Post event 녹화 시간은 모두 동일하기 때문에 첫번째 것을 가지고 와서 값 가져온다
                            vm.SourceValues = selectedRecs.ElementAtOrDefault(0).PostEventRecDuration;
                            //현재 선택된 값은 첫번째 것
                            vm.SelectedValue = vm.SourceValues[0];

                            // Only four columns use the post-event list. A video-changed post
                            // column is not handled, so its header click opens no dialog.
                            if (dialogService.ShowDialog(dg.DataContext, vm).Value == true)
                            {
                                foreach (MediaServerModel item in selectedRecs)
                                {
                                    // Here ALARM_INPUT_POST goes to SensorPost. Motion, VA and
                                    // audio go to the matching Post properties.
                                    if (dep.DisplayIndex == (int)Constants.MS_EVENT_REC_COULUMN_NUM.MOTION_POST)
                                        item.MotionPost = vm.SelectedValue;
                                    else if (dep.DisplayIndex == (int)Constants.MS_EVENT_REC_COULUMN_NUM.ALARM_INPUT_POST)
                                        item.SensorPost = vm.SelectedValue;
                                    else if (dep.DisplayIndex == (int)Constants.MS_EVENT_REC_COULUMN_NUM.VA_POST)
                                        item.VAPost = vm.SelectedValue;
                                    else if (dep.DisplayIndex == (int)Constants.MS_EVENT_REC_COULUMN_NUM.AUDIO_POST)
                                        item.AudioPost = vm.SelectedValue;
                                }
                            }
                        }
                        // As in the camera grid, disposal happens after whichever branch ran, or
                        // after none.
                        vm.Dispose();
                    }
                }
            }

        }
        #endregion
        #region RecorderOverview 등 공유 common function(Unit안에 이름을 포함하고 있는 것은 그대로 바꿔준다, 하위호환들도 관리함)
        /// <summary>
        /// Recursively resets display names over a tree, depth-first, starting at the given node.
        /// Every node's Children is visited whatever the node's type, so mixed trees are covered.
        /// </summary>
        public static void RefreshDeviceAndCameraName(EnhancedTreeViewItem treeViewItem)
        {
            // An exact type comparison, so subclasses of BackupModel are not treated here; they
            // fall through unchanged apart from the recursion.
            if (treeViewItem.GetType() == typeof(BackupModel))
            {
                BackupModel backupModel = (BackupModel)treeViewItem;
                // Only UNIT-type backup entries are renamed. Other backup model types keep their
                // names.
                if (backupModel.modelType == BackupModel.MODEL_TYPE.UNIT)
                {
                    // When App.GetUseDeviceName() is true, recorders and cameras show Name2. Any
                    // other unit kind, and every unit when the setting is false, shows Unit.Name.
                    if (App.GetUseDeviceName())
                    {
                        // The recorder test is an exact type match, but the camera test uses is,
                        // so Camera subclasses also take Name2.
                        if (backupModel.Unit.GetType() == typeof(Recorder))
                            backupModel.Name = ((Recorder)backupModel.Unit).Name2;
                        else if (backupModel.Unit is Camera)
                            backupModel.Name = ((Camera)backupModel.Unit).Name2;
                        else
                            backupModel.Name = backupModel.Unit.Name;                            
                    }
                    else
                    {
                        backupModel.Name = backupModel.Unit.Name;                        
                    }
                }
            }
            else if (treeViewItem.GetType() == typeof(UnitModel) || treeViewItem.GetType() == typeof(MediaServerModel))
            {
                // Both UnitModel and MediaServerModel pass the exact-type test above. The cast
                // only succeeds at run time if MediaServerModel derives from UnitModel.
                UnitModel tempModel = (UnitModel)treeViewItem;
                // Name is reset to NameWithoutIP, so any extra text shown in Name for these nodes
                // is dropped on refresh.
                tempModel.Name = tempModel.NameWithoutIP;
            }

            // The loop indexes Children directly, so every node reached must have a non-null
            // Children collection.
            for (int idx = 0; idx < treeViewItem.Children.Count; idx++)
            {
                RefreshDeviceAndCameraName(treeViewItem.Children[idx]);
            }
        }
        #endregion

        #region Unit 관련
        /// <summary>
        /// Flattens a unit tree in pre-order into linearUnitModels, grouping nodes by UID. For
        /// example, root A with children B and C adds A, then B, then C, each under its own UID
        /// key. Nodes sharing a UID end up in the same list in visit order.
        /// </summary>
        public static void GetLinearUnitModelsFromRootUnitModels(ObservableCollection<EnhancedTreeViewItem> rootUnitModels, ref SortedList<Guid, List<UnitModel>> linearUnitModels)
        {
            // The foreach casts each item to UnitModel, so a non-UnitModel entry anywhere in the
            // tree throws InvalidCastException.
            foreach (UnitModel rootUnit in rootUnitModels)
            {
                // Each list is created the first time its UID is seen. Existing entries in the
                // caller's SortedList are kept and appended to, not replaced.
                if (!linearUnitModels.ContainsKey(rootUnit.UID)) linearUnitModels[rootUnit.UID] = new List<UnitModel>();
                linearUnitModels[rootUnit.UID].Add(rootUnit);
                // Recursion goes down only through non-empty child collections. A null Children is
                // tolerated here, unlike in the name refresh above.
                if (rootUnit.Children != null && rootUnit.Children.Count > 0)
                {
                    GetLinearUnitModelsFromRootUnitModels(rootUnit.Children, ref linearUnitModels);
                }
            }
        }
        #endregion

        #region Language 관련
        /// <summary>
        /// Maps each supported LANGUAGE_TYPE to a culture string. Most follow the enum name with a
        /// hyphen, but jp_JP maps to "ja" and nn_NO to "no-nyn". An enum value not listed returns
        /// an empty string.
        /// </summary>
        public static string GetCultureCodeFromLanguageType(LANGUAGE_TYPE languageType)
        {
            string curtureCode = string.Empty;

            switch (languageType)
            {
                case LANGUAGE_TYPE.en_US:
                    curtureCode = "en-US";
                    break;
                case LANGUAGE_TYPE.ko_KR:
                    curtureCode = "ko-KR";
                    break;
                case LANGUAGE_TYPE.bg_BG:
                    curtureCode = "bg-BG";
                    break;
                case LANGUAGE_TYPE.zh_CN:
                    curtureCode = "zh-CN";
                    break;
                case LANGUAGE_TYPE.hr_HR:
                    curtureCode = "hr-HR";
                    break;
                case LANGUAGE_TYPE.cs_CZ:
                    curtureCode = "cs-CZ";
                    break;
                case LANGUAGE_TYPE.da_DK:
                    curtureCode = "da-DK";
                    break;
                case LANGUAGE_TYPE.nl_NL:
                    curtureCode = "nl-NL";
                    break;
                case LANGUAGE_TYPE.fi_FI:
                    curtureCode = "fi-FI";
                    break;
                case LANGUAGE_TYPE.fr_FR:
                    curtureCode = "fr-FR";
                    break;
                case LANGUAGE_TYPE.de_DE:
                    curtureCode = "de-DE";
                    break;
                case LANGUAGE_TYPE.el_GR:
                    curtureCode = "el-GR";
                    break;
                case LANGUAGE_TYPE.hu_HU:
                    curtureCode = "hu-HU";
                    break;
                case LANGUAGE_TYPE.it_IT:
                    curtureCode = "it-IT";
                    break;
                case LANGUAGE_TYPE.jp_JP:
                    curtureCode = "ja";
                    break;
                case LANGUAGE_TYPE.nn_NO:
                    curtureCode = "no-nyn";
                    break;
                case LANGUAGE_TYPE.pl_PL:
                    curtureCode = "pl-PL";
                    break;
                case LANGUAGE_TYPE.pt_PT:
                    curtureCode = "pt-PT";
                    break;
                case LANGUAGE_TYPE.ro_RO:
                    curtureCode = "ro-RO";
                    break;
                case LANGUAGE_TYPE.ru_RU:
                    curtureCode = "ru-RU";
                    break;
                case LANGUAGE_TYPE.sr_Cyrl_CS:
                    curtureCode = "sr-Cyrl-CS";
                    break;
                case LANGUAGE_TYPE.es_ES:
                    curtureCode = "es-ES";
                    break;
                case LANGUAGE_TYPE.sv_SE:
                    curtureCode = "sv-SE";
                    break;
                case LANGUAGE_TYPE.tr_TR:
                    curtureCode = "tr-TR";
                    break;
            }
            return curtureCode;
        }


        /// <summary>
        /// This is the reverse of the mapping above. The comparisons are exact and case-sensitive,
        /// so "en-us" is not recognised. Calling it with null throws NullReferenceException, since
        /// Equals is invoked on the argument.
        /// </summary>
        public static LANGUAGE_TYPE GetLanguageTypeFromCultureCode(string curtureCode)
        {
            // Unrecognised codes return default(LANGUAGE_TYPE), which is whichever enum member has
            // value 0, not an error.
            LANGUAGE_TYPE languageType = default(LANGUAGE_TYPE);

            if (curtureCode.Equals("en-US"))
                languageType = LANGUAGE_TYPE.en_US;
            else if (curtureCode.Equals("ko-KR"))
                languageType = LANGUAGE_TYPE.ko_KR;
            else if (curtureCode.Equals("bg-BG"))
                languageType = LANGUAGE_TYPE.bg_BG;
            else if (curtureCode.Equals("zh-CN"))
                languageType = LANGUAGE_TYPE.zh_CN;
            else if (curtureCode.Equals("hr-HR"))
                languageType = LANGUAGE_TYPE.hr_HR;
            else if (curtureCode.Equals("cs-CZ"))
                languageType = LANGUAGE_TYPE.cs_CZ;
            else if (curtureCode.Equals("da-DK"))
                languageType = LANGUAGE_TYPE.da_DK;
            else if (curtureCode.Equals("nl-NL"))
                languageType = LANGUAGE_TYPE.nl_NL;
            else if (curtureCode.Equals("fi-FI"))
                languageType = LANGUAGE_TYPE.fi_FI;
            else if (curtureCode.Equals("fr-FR"))
                languageType = LANGUAGE_TYPE.fr_FR;
            else if (curtureCode.Equals("de-DE"))
                languageType = LANGUAGE_TYPE.de_DE;
            else if (curtureCode.Equals("el-GR"))
                languageType = LANGUAGE_TYPE.el_GR;
            else if (curtureCode.Equals("hu-HU"))
                languageType = LANGUAGE_TYPE.hu_HU;
            else if (curtureCode.Equals("it-IT"))
                languageType = LANGUAGE_TYPE.it_IT;
            else if (curtureCode.Equals("jp-JP") || curtureCode.Equals("ja"))
                languageType = LANGUAGE_TYPE.jp_JP;
            else if (curtureCode.Equals("nn-NO") || curtureCode.Equals("no-nyn"))
                languageType = LANGUAGE_TYPE.nn_NO;
            else if (curtureCode.Equals("pl-PL"))
                languageType = LANGUAGE_TYPE.pl_PL;
            else if (curtureCode.Equals("pt-PT"))
                languageType = LANGUAGE_TYPE.pt_PT;
            else if (curtureCode.Equals("ro-RO"))
                languageType = LANGUAGE_TYPE.ro_RO;
            else if (curtureCode.Equals("ru-RU"))
                languageType = LANGUAGE_TYPE.ru_RU;
            else if (curtureCode.Equals("sr-Cyrl-CS"))
                languageType = LANGUAGE_TYPE.sr_Cyrl_CS;
            else if (curtureCode.Equals("es-ES"))
                languageType = LANGUAGE_TYPE.es_ES;
            else if (curtureCode.Equals("sv-SE"))
                languageType = LANGUAGE_TYPE.sv_SE;
            else if (curtureCode.Equals("tr-TR"))
                languageType = LANGUAGE_TYPE.tr_TR;

            // Both "ja" and "jp-JP" give jp_JP, and both "no-nyn" and "nn-NO" give nn_NO. A round
            // trip through GetCultureCodeFromLanguageType then settles on "ja" and "no-nyn".
            return languageType;
        }
        #endregion

        #region View Main Menu 관련
        /// <summary>
        /// Pulls the current screen state from the XScreen into settingLayout: screen mode,
        /// pattern, camera GUIDs and profile IDs. For map, map-with-PIP and sequence modes it also
        /// queries the screen for its map list.
        /// </summary>
        public static void SetLayoutInfoByXScreen(ref Layout settingLayout, XScreen xscreen) //Map정보는 Config에서 가져와서 넣어줌
        {
            // All values come from one GetLayout snapshot, so the copied fields are consistent
            // with each other.
            Layout screenLayout = xscreen.GetLayout();
            settingLayout.m_nScreenMode = screenLayout.m_nScreenMode;
            settingLayout.m_nPattern = screenLayout.m_nPattern;
            settingLayout.m_lstCamGUID = screenLayout.m_lstCamGUID;
            settingLayout.m_lstProfileID = screenLayout.m_lstProfileID;

            // The mode tested is the one just copied from the screen, not the mode settingLayout
            // had before the call.
            if (settingLayout.m_nScreenMode == SCREEN_MODE.MAP || settingLayout.m_nScreenMode == SCREEN_MODE.MAP_WITH_PIP || settingLayout.m_nScreenMode == SCREEN_MODE.SEQUENCE)
            {
                MapLayout tempMapLayout = new MapLayout { m_MapCommand = MAP_SETUP_COMMAND.GET };
                // The GET request's result is cast to Layout, so RequestMapSet must return a
                // Layout for a GET command or the cast throws.
                Layout TempLayout = (Layout)xscreen.RequestMapSet(tempMapLayout);

                // The old map list object is cleared before the field is pointed at the returned
                // list. Any other holder of that old list object sees it empty.
                settingLayout.m_lstMap.Clear();
                settingLayout.m_lstMap = TempLayout.m_lstMap;
            }
        }

        /// <summary>
        /// Pushes settingLayout onto the XScreen, then for every mode other than VIDEO asks the
        /// screen to show its map. A null layout leaves the screen untouched.
        /// </summary>
        public static void SetXScreenByLayout(ref Layout settingLayout, XScreen xscreen) //Map정보는 Config에서 가져와서 넣어줌
        {
            if (settingLayout != null)
            {
                xscreen.SetLayout(settingLayout, false);

                if (settingLayout.m_nScreenMode != SCREEN_MODE.VIDEO)
                {
                    // The SHOW request carries SelectedMID -1 and an empty Uuid. Only the command
                    // field differs in purpose from the GET request used above.
                    MapLayout tempMapLayout = new MapLayout
                    {
                        SelectedMID = -1,
                        Uuid = Guid.Empty,
                        m_MapCommand = MAP_SETUP_COMMAND.SHOW
                    };

                    xscreen.RequestMapSet(tempMapLayout);
                }
            }
        }
        #endregion

        #region Site Alarm
        //System Manager 관련 utils함수
        public static List<ChannelNode> GetAllChildrenFromASite(ChannelNode channelNode)
        {
            // Collects every descendant of channelNode, not including the node itself, by
            // breadth-first traversal one level at a time. SITE nodes are then moved ahead of all
            // other node types.
            List<ChannelNode> allListNodes = new List<ChannelNode>();

            List<ChannelNode> childNodes = channelNode.m_lstChild.ToList();
            if (childNodes == null)
                return null;

            //또한번 기억해 두는 이유로는 2단계 이상의 site 가 존재하는 경우를 위해
            while (childNodes.Count != 0)
            {
                // The current level is recorded before its children are gathered, so nodes are
                // listed level by level: all direct children, then grandchildren, and so on.
                allListNodes.AddRange(childNodes);
                List<ChannelNode> temp = new List<ChannelNode>();

                for (int idx = 0; idx < childNodes.Count(); idx++)
                {
                    // Each node's m_lstChild must be non-null, or AddRange throws.
                    temp.AddRange(childNodes[idx].m_lstChild);
                }

                // The next level replaces the current one. The loop ends when a level has no
                // children, so a node with no children at all returns an empty list.
                childNodes = new List<ChannelNode>();
                childNodes.AddRange(temp);
            }

            // OrderBy is stable, so level order is kept within each group. For example, children
            // [c1, A(site)] where A has [B(site), c2] give [c1, A, B, c2] before sorting and [A,
            // B, c1, c2] after.
            return allListNodes.OrderBy(x => x.m_nChannelType == CHANNEL_TYPE.SITE ? 1 : 2).ToList();
        }
        #endregion
    }
}
