using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using DllSystemMan.CoreController;
using Xunit;

namespace ConfigurationManager.Tests
{
    // The requests of Camera Management (Setup = CameraManagementViewModel, Preset = PresetViewModel/PresetGroupViewModel)
    // and Layout Management (LayoutManagementViewModel, EditLayoutView, LayoutToUserGroupViewModel), as they send them.
    [Collection("NVR 192.168.1.103")]
    public class CameraLayoutTests
    {
        private static object Send(TestConfigurationMan cm, string name, REQ_TYPE req, SUB_REQ_TYPE sub, params BaseObj[] data)
        {
            return cm.WaitFor(name, () => cm.RequestCall(req, sub, data.ToList()));
        }

        private static Layout AddLayout(TestConfigurationMan cm, Guid parent, SCREEN_MODE mode)
        {
            var layout = new Layout { ParentUuid = parent, m_nScreenMode = mode, m_nPattern = LAYOUT_PATTERN.PATTERN_2X2 };
            layout.Name = cm.GetNewName(layout);
            var added = ((IEnumerable<BaseObj>)Send(cm, "AddUnitList", REQ_TYPE.MGMT_ADD, SUB_REQ_TYPE.SUB_REQ_AT_NONE, layout)).OfType<Layout>().Single();
            // a new layout belongs to the creator's user group (map links and assignment offer only the group's own)
            Assert.Equal(cm.GetLoginUserGroup().Uuid, added.m_nOwnerShip);
            return added;
        }

        [Fact]
        public void AppliedStreamSettingsComeBackAsTheCamerasProfile()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var camera = AssignmentTests.NvrChannels(cm).OfType<Camera>().Last();
                var gateway = cm.GetUnitWithUID(camera.ParentUuid).ParentUuid;
                var request = new VideoProfile { Uuid = gateway };
                request.m_lstUuid.Add(gateway);
                var profiles = (VideoProfile)Send(cm, "OnGetVideoList", REQ_TYPE.CODEC, SUB_REQ_TYPE.GET_LIST, request);
                var codec = profiles.m_lstProfile.Single(p => p.m_nCamUuid == camera.Uuid && p.m_nProfile == 1).m_VideoGetInfo.m_lstCodecInfo[0];

                var set = new VideoSetInfo { Uuid = camera.Uuid, m_nProfile = 1, m_Resolution = codec.m_lstResolutionInfo[1], m_FrameRate = codec.m_lstFrameRateInfo[2],
                    m_CodecType = codec.m_CodecType, m_Quality = 7, m_BitrateControl = BITRATE_CONTROL_TYPE.CBR, m_Bitrate = 2048, m_GOPSize = 15 };
                var changed = ((VideoProfile)Send(cm, "OnEventVideoList", REQ_TYPE.VIDEO, SUB_REQ_TYPE.UPDATE_VIDEO_PROFILE, set)).m_lstProfile.Single();
                Assert.Equal(camera.Uuid, changed.m_nCamUuid);
                Assert.Equal(2, changed.m_VideoGetInfo.m_lstCodecInfo[0].m_nResolutionValue);
                Assert.Equal(2048u, changed.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue);

                camera.Name = "Door" + Guid.NewGuid().ToString("N").Substring(0, 6);
                var res = (RequestObj)Send(cm, "UpdateDeviceResponse", REQ_TYPE.VIDEO, SUB_REQ_TYPE.UPDATE_CAMERA_BASIC, camera);
                Assert.Equal(RES_CODE.SUCCESS, res.m_nResCode);
                Assert.Equal(camera.Name, cm.GetUnitWithUID(camera.Uuid).Name);
            }
        }

        [Fact]
        public void SaveGoToAndDeleteAPreset()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var camera = DeviceTests.PtzCamera(cm);
                var name = "Gate" + Guid.NewGuid().ToString("N").Substring(0, 6);
                Func<uint, PTZ_ACTION, RequestObj> ptz = (index, action) =>
                {
                    var ctrl = new PtzCtrl { Uuid = camera.Uuid, m_nAction = action, m_nCommand = PTZ_COMMAND.COMMAND_PRESET };
                    ctrl.m_lstItem.Add(new PtzCtrl.ListItem { m_nIndex = index, m_strName = name });
                    return (RequestObj)Send(cm, "ResCameraPresetList", REQ_TYPE.BIND_PTZ_CONTROL, SUB_REQ_TYPE.PRESET_LIST, ctrl);
                };
                var saved = (PtzCtrl)ptz(1, PTZ_ACTION.ACTION_PRESET_SET).m_lstData[0];
                Assert.Equal(PTZ_ACTION.ACTION_PRESET_LIST, saved.m_nAction);
                Assert.Equal(name, saved.m_lstItem.Single(i => i.m_nIndex == 1).m_strName);
                Assert.Equal(RES_CODE.PTZ_PRESETNAME_EXISTED, ptz(2, PTZ_ACTION.ACTION_PRESET_SET).m_nResCode);
                Assert.Equal(RES_CODE.SUCCESS, ptz(1, PTZ_ACTION.ACTION_POINT).m_nResCode);

                Assert.DoesNotContain(((PtzCtrl)ptz(1, PTZ_ACTION.ACTION_PRESET_DELETE).m_lstData[0]).m_lstItem, i => i.m_nIndex == 1);
                Assert.Equal(RES_CODE.DB_ERR_NOT_EXIST_ITEM, ptz(1, PTZ_ACTION.ACTION_POINT).m_nResCode);
            }
        }

        [Fact]
        public void APresetOnAnEPtzCameraIsSavedWhereTheCameraReportsItPoints()
        {
            // A preset on an e-PTZ camera: PresetViewModel moves it (MovePreset), asks where it points (SavePresetExecute) and
            // saves its list with the new preset there (GetAbsPosition); the next list (GetCameraPresetList) holds it.
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var camera = DeviceTests.PtzCamera(cm, "192.168.1.114", "Cam#8642");
                var name = "Hall" + Guid.NewGuid().ToString("N").Substring(0, 6);
                Send(cm, "ResCameraPresetList", REQ_TYPE.BIND_ERPTZ_CONTROL, SUB_REQ_TYPE.ERPTZ_PRESET_POSITIONS, new PtzCtrl { Uuid = camera.Uuid,
                    m_nCommand = PTZ_COMMAND.COMMAND_ERPTZ, m_nAction = PTZ_ACTION.ACTION_ERPTZ_GOTO, m_fPan = 0.25F, m_fTilt = 0.4F, m_fZoom = 2, m_nSpeed = 50 });
                var position = (PtzCtrl)Send(cm, "GetAbsPosition", REQ_TYPE.BIND_ERPTZ_CONTROL, SUB_REQ_TYPE.ERPTZ_PRESET_POSITIONS, new PtzCtrl
                    { ParentUuid = camera.ParentUuid, Uuid = camera.Uuid, m_nAction = PTZ_ACTION.ACTION_ERPTZ_ADD_POSITION, m_nCommand = PTZ_COMMAND.COMMAND_ERPTZ });

                var save = new PtzCtrl { ParentUuid = camera.ParentUuid, Uuid = camera.Uuid, m_nAction = PTZ_ACTION.ACTION_PRESET_SET, m_nCommand = PTZ_COMMAND.COMMAND_PRESET };
                save.m_lstItem.Add(new PtzCtrl.ListItem { m_nIndex = 0, m_strName = "HomePosition", m_fTilt = 0.6F, m_fZoom = 1.5F });
                save.m_lstItem.Add(new PtzCtrl.ListItem { m_nIndex = 1, m_strName = name, m_fPan = position.m_fPan, m_fTilt = position.m_fTilt, m_fZoom = position.m_fZoom });
                Send(cm, "ResCameraPresetList", REQ_TYPE.BIND_PTZ_CONTROL, SUB_REQ_TYPE.ERPTZ_PRESET_POSITIONS, save);
                var list = (RequestObj)Send(cm, "ResCameraPresetList", REQ_TYPE.BIND_PTZ_CONTROL, SUB_REQ_TYPE.ERPTZ_PRESET_POSITIONS,
                    new PtzCtrl { Uuid = camera.Uuid, m_nAction = PTZ_ACTION.ACTION_SEND, m_nCommand = PTZ_COMMAND.COMMAND_PRESET });
                var saved = ((PtzCtrl)list.m_lstData[0]).m_lstItem.Single(i => i.m_strName == name);
                Assert.Equal(new[] { 0.25F, 0.4F, 2F }, new[] { saved.m_fPan, saved.m_fTilt, saved.m_fZoom });
            }
        }

        [Fact]
        public void ImageSettingsAreSetPartByPartAndReadBackByTheNamesTheCameraOffers()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var camera = DeviceTests.PtzCamera(cm);
                Func<REQ_TYPE, BaseObj, RequestObj> image = (req, obj) =>
                {
                    obj.Uuid = camera.Uuid;
                    return (RequestObj)Send(cm, "ResImageSettings", req, SUB_REQ_TYPE.MESSAGE, obj);
                };
                image(REQ_TYPE.GET_PTZ_IMAGE_OPTIONS, new ImageCameraOptions());
                var wdr = (IMAGE_CAMERA_COMPENSATION_MODE)Enum.Parse(typeof(IMAGE_CAMERA_COMPENSATION_MODE), "WDR");
                image(REQ_TYPE.SET_PTZ_IMAGE_SETTING, new ImageCamera { m_ImageCameraBacklight = new ImageCameraBacklight { m_nCompensationMode = wdr } });
                var dayNight = (IMAGE_CAMERA_DAYNIGHT_MODE)Enum.Parse(typeof(IMAGE_CAMERA_DAYNIGHT_MODE), "EXTERNALBW");
                image(REQ_TYPE.SET_PTZ_IMAGE_SETTING, new ImageCamera { m_ImageCameraDayNight = new ImageCameraDayNight { m_nDayNightMode = dayNight } });
                var settings = (ImageCamera)image(REQ_TYPE.GET_PTZ_IMAGE_SETTING, new ImageCamera()).m_lstData[0];
                Assert.Equal("WDR", settings.m_ImageCameraBacklight.m_nCompensationMode.ToString());
                Assert.Equal("EXTERNALBW", settings.m_ImageCameraDayNight.m_nDayNightMode.ToString());
            }
        }

        [Fact]
        public void AnAppliedPresetGroupIsWhatTheGroupPopUpLoadsNext()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var camera = AssignmentTests.NvrChannels(cm).OfType<Camera>().First();
                Func<PresetGroupCtrl> load = () => (PresetGroupCtrl)Send(cm, "GetPresetGroup", REQ_TYPE.MANAGE_PTZ, SUB_REQ_TYPE.PRESET_GROUP_LIST, new PresetGroupCtrl { m_CamUuid = camera.Uuid });
                var group = load();
                group.m_lstPresetIdx = new List<int> { 3, 1 };
                group.m_nPresetDuration = 12;
                cm.RequestCall(REQ_TYPE.SET, SUB_REQ_TYPE.PRESET_GROUP, new List<BaseObj> { group });
                var loaded = load();
                Assert.Equal(new[] { 3, 1 }, loaded.m_lstPresetIdx);
                Assert.Equal(12, loaded.m_nPresetDuration);
            }
        }

        [Fact]
        public void DeletingALayoutGroupDeletesItsLayoutsAndPanoramas()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var group = AddLayout(cm, DEF_VALUE.DEFAULT_MGMT_UID, SCREEN_MODE.PANORAMA_TOP);
                var layout = AddLayout(cm, group.Uuid, SCREEN_MODE.MATRIX);
                var panorama = AddLayout(cm, group.Uuid, SCREEN_MODE.PANORAMA);
                Assert.Equal(group.Uuid, cm.GetConfigWithUID(panorama.Uuid).ParentUuid);

                Send(cm, "DeleteUnitList", REQ_TYPE.MGMT_DELETE, SUB_REQ_TYPE.SUB_REQ_AT_NONE, group);
                Assert.Null(cm.GetConfigWithUID(group.Uuid));
                Assert.Null(cm.GetConfigWithUID(layout.Uuid));
                Assert.Null(cm.GetConfigWithUID(panorama.Uuid));
            }
        }

        [Fact]
        public void AppliedLayoutContentReachesTheRepository()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var camera = AssignmentTests.NvrChannels(cm).OfType<Camera>().First();
                var layout = AddLayout(cm, DEF_VALUE.DEFAULT_MGMT_UID, SCREEN_MODE.MATRIX);
                layout.m_nPattern = LAYOUT_PATTERN.PATTERN_1X1;
                layout.m_lstCamGUID[0] = camera.Uuid;
                layout.m_lstMap.Add(new Layout.Map());
                Send(cm, "UpdateUnitList", REQ_TYPE.SET, SUB_REQ_TYPE.LAYOUT_EDIT, layout);
                var stored = (Layout)cm.GetConfigWithUID(layout.Uuid);
                Assert.Equal(LAYOUT_PATTERN.PATTERN_1X1, stored.m_nPattern);
                Assert.Equal(camera.Uuid, stored.m_lstCamGUID[0]);
                Assert.Single(stored.m_lstMap);
            }
        }

        [Fact]
        public void AssignAndUnassignALayoutToAUserGroupAndDeleteRemovesItFromTheGroup()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var layout = AddLayout(cm, DEF_VALUE.DEFAULT_MGMT_UID, SCREEN_MODE.MATRIX);
                var info = new LayoutTableInfo { Operation = LayoutTableInfo.OPERATION.ASSIGN, Uuid = DEF_VALUE.DEFAULT_USER_GROUP_UID };
                info.LayoutAssignList.Add(new LayoutTableInfo.LayoutAssignInfo { ParentNodeGuid = DEF_VALUE.DEFAULT_MGMT_UID, NodeGuid = layout.Uuid });
                Send(cm, "UpdateUnitList", REQ_TYPE.TRANSACT_DATA_REQ, SUB_REQ_TYPE.MODIFY_LAYOUT_TABLE, info);
                Func<bool> assigned = () => DataCenter.GetInstance().GetLayoutList(DEF_VALUE.DEFAULT_USER_GROUP_UID).List.Exists(n => n.m_Uuid == layout.Uuid);
                Assert.True(assigned());

                info.Operation = LayoutTableInfo.OPERATION.DEASSIGN;
                Send(cm, "UpdateUnitList", REQ_TYPE.TRANSACT_DATA_REQ, SUB_REQ_TYPE.MODIFY_LAYOUT_TABLE, info);
                Assert.False(assigned());

                info.Operation = LayoutTableInfo.OPERATION.ASSIGN;
                Send(cm, "UpdateUnitList", REQ_TYPE.TRANSACT_DATA_REQ, SUB_REQ_TYPE.MODIFY_LAYOUT_TABLE, info);
                Send(cm, "DeleteUnitList", REQ_TYPE.MGMT_DELETE, SUB_REQ_TYPE.SUB_REQ_AT_NONE, layout);
                Assert.False(assigned());
            }
        }
    }
}
