using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using Xunit;
using static DataManMS.Enumerations;

namespace ConfigurationManager.Tests
{
    // The requests of Recording Management: media server list, camera assignment, recording schedule list and assignment,
    // camera setup, archiving schedule list and assignment (MediaServerListViewModel, CameraToMediaServerViewModel,
    // RecordingScheduleListViewModel, CameraToRecordingScheduleViewModel, MediaServerCameraSetupViewModel,
    // ArchivingScheduleListViewModel, CameraToArchivingScheduleViewModel).
    public class RecordingTests
    {
        // Logs in with the stand-in network's recording server and one camera of it registered (once, as Device Registration
        // does: the store is process-wide). The recording server's objects reach the repository in the same session.
        private static TestConfigurationMan LoggedInWithMediaServer(out Recorder ms, out MsCamera camera)
        {
            Recorder server;
            var cm = TestConfigurationMan.LoggedIn();
            {
                var units = ((IEnumerable<BaseObj>)cm.WaitFor("GetUnitList", () => cm.RequestCall(REQ_TYPE.GET_UNIT_LIST, SUB_REQ_TYPE.ALL_UNIT, new List<BaseObj>()))).ToList();
                server = units.OfType<Recorder>().FirstOrDefault(r => r.RecorderType == RECORDER_TYPE.MEDIA_SEVER);
                if (server == null)
                {
                    server = new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.MEDIA_SEVER);
                    // as the registration forms send it: a recording server goes without an ID
                    server.NetInfo.SetAddress(ADDRESS_TYPE.IP, "192.168.1.121", 0);
                    server.NetInfo.m_strPassword = "Rec#2468";
                    server = (Recorder)Registered(cm, server);
                }
                var cam = units.OfType<Camera>().FirstOrDefault(c => c.ParentUuid == server.Uuid);
                if (cam == null)
                {
                    cam = new Camera(Guid.Empty, server.Uuid);
                    cam.NetInfo.SetAddress(ADDRESS_TYPE.IP, "192.168.1.113", 0);
                    cam.NetInfo.m_strID = "admin";
                    cam.NetInfo.m_strPassword = "Cam#2468";
                    cam = (Camera)Registered(cm, cam);
                }
                camera = new MsCamera { DbGuid = cam.Uuid.ToString(), DbParentGuid = server.Uuid.ToString() };
            }
            cm.Settle();
            ms = server;
            return cm;
        }

        private static BaseObj Registered(TestConfigurationMan cm, BaseUnit unit)
        {
            var res = (RequestObj)cm.WaitFor("OnResponse", () => cm.RequestCall(REQ_TYPE.ADD_DEVICE, SUB_REQ_TYPE.ADD_DEVICE_CAMERA, new List<BaseObj> { unit }));
            Assert.Equal(RES_CODE.SUCCESS, res.m_nResCode);
            return res.m_lstData[0];
        }

        // The recording server's camera as the screens take it from the repository.
        private static MsCamera MsCam(TestConfigurationMan cm, MsCamera camera)
        {
            return cm.GetMSObjectList(Guid.Parse(camera.DbParentGuid)).Single().MsCamera.Single(c => c.DbGuid == camera.DbGuid).Copy();
        }

        private static RecordSchedule AddRecordSchedule(TestConfigurationMan cm)
        {
            var schedule = new RecordSchedule { ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID };
            schedule.Name = cm.GetNewName(schedule);
            schedule.m_nRecordScheduleGuidArray = Enumerable.Repeat(cm.GetAlwaysScheduleUID(), 6).ToArray();
            return ((IEnumerable<BaseObj>)cm.WaitFor("AddUnitList", () => cm.RequestCall(REQ_TYPE.REQ_SET, SUB_REQ_TYPE.REQ_SET_RCD_SCHEDULE, new List<BaseObj> { schedule }))).OfType<RecordSchedule>().Single();
        }

        [Fact]
        public void MediaServerDisksAndRecordOptionsAreReadAndSet()
        {
            using (var cm = LoggedInWithMediaServer(out var ms, out _))
            {
                var disks = (DiskInfoList)cm.WaitFor("GetMediaServerDiskInfo", () => cm.RequestCall(REQ_TYPE.GET_UNIT_LIST, (SUB_REQ_TYPE)MsSubReqType.GET_DISK_INFO, new List<BaseObj> { ms }));
                var rec = (RecordInfo)cm.WaitFor("GetMediaServerRecordInfo", () => cm.RequestCall(REQ_TYPE.GET_UNIT_LIST, (SUB_REQ_TYPE)MsSubReqType.GET_RECORD_INFO, new List<BaseObj> { ms }));
                Assert.Equal(ms.Uuid.ToString(), disks.DbParentGuid);
                Assert.Equal(2, disks.DiskInfo.Length);

                uint status = disks.DiskInfo[0].DiskStatus == (uint)DISK_STATUS.NORMAL ? 2u : (uint)DISK_STATUS.NORMAL, overwrite = 1 - rec.UseOverwrite;
                disks.DiskInfo[0].DiskStatus = status;
                rec.UseOverwrite = overwrite;
                var apply = new ObjectList { DbGuid = ms.Uuid.ToString(), DiskInfo = disks.DiskInfo, RecordInfo = new[] { rec } };
                cm.WaitFor("OnUpdateRSDiskInfo", () => cm.RequestCall(REQ_TYPE.UPDATE_UNIT, (SUB_REQ_TYPE)MsSubReqType.SET_DISK_INFO, apply));

                disks = (DiskInfoList)cm.WaitFor("GetMediaServerDiskInfo", () => cm.RequestCall(REQ_TYPE.GET_UNIT_LIST, (SUB_REQ_TYPE)MsSubReqType.GET_DISK_INFO, new List<BaseObj> { ms }));
                rec = (RecordInfo)cm.WaitFor("GetMediaServerRecordInfo", () => cm.RequestCall(REQ_TYPE.GET_UNIT_LIST, (SUB_REQ_TYPE)MsSubReqType.GET_RECORD_INFO, new List<BaseObj> { ms }));
                Assert.Equal(status, disks.DiskInfo[0].DiskStatus);
                Assert.Equal(overwrite, rec.UseOverwrite);
            }
        }

        [Fact]
        public void CameraIsAssignedToAndRemovedFromAMediaServerDisk()
        {
            using (var cm = LoggedInWithMediaServer(out _, out var camera))
            {
                var infos = (IEnumerable<ObjectList>)cm.WaitFor("GetMediaServerInfoFromRepository", () => cm.RequestCall(REQ_TYPE.GET, SUB_REQ_TYPE.CAMERA_LIST_ALL, new object()));
                var cam = infos.Single(o => o.DbGuid == camera.DbParentGuid).MsCamera.Single(c => c.DbGuid == camera.DbGuid).Copy();
                bool assigned = (cam.Disk & (long)VNPE_DRIVE_INDEX.E) != 0;
                foreach (bool assign in new[] { !assigned, assigned })
                {
                    cam.Disk ^= (long)VNPE_DRIVE_INDEX.E;
                    var res = (object[])cm.WaitFor("OnUpdateMSCameraInfo", () => cm.RequestCall(REQ_TYPE.SET, SUB_REQ_TYPE.UPDATE_CAM_INFO, new ObjectList { MsCamera = new[] { cam } }));
                    Assert.Equal(RES_CODE.SUCCESS, (RES_CODE)res[1]);
                    Assert.Equal(assign, (MsCam(cm, camera).Disk & (long)VNPE_DRIVE_INDEX.E) != 0);
                }
            }
        }

        [Fact]
        public void RecordingScheduleIsAddedWithAlwaysForEveryEventType()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var schedule = AddRecordSchedule(cm);
                Assert.NotEqual(Guid.Empty, schedule.Uuid);
                Assert.Same(schedule, cm.GetConfigWithUID(schedule.Uuid));
                Assert.NotEqual(schedule.Name, AddRecordSchedule(cm).Name);
            }
        }

        [Fact]
        public void EditedRecordingScheduleReachesTheRepository()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var edit = AddRecordSchedule(cm).Copy();
                var holiday = ((IEnumerable<BaseObj>)cm.WaitFor("GetUnitList", () => cm.RequestCall(REQ_TYPE.REQ_GET, SUB_REQ_TYPE.REQ_GET_RCD_SCHEDULE, new List<BaseObj>())))
                    .OfType<ScheduleInfo>().First(s => s.m_nTimeCycle == ScheduleInfo.TIME_CYCLE.HOLIDAY);
                edit.m_nRecordScheduleGuidArray[2] = holiday.Uuid;
                cm.WaitFor("UpdateUnitList", () => cm.RequestCall(REQ_TYPE.REQ_SET, SUB_REQ_TYPE.REQ_SET_RCD_SCHEDULE, new List<BaseObj> { edit }));
                Assert.Equal(holiday.Uuid, ((RecordSchedule)cm.GetConfigWithUID(edit.Uuid)).m_nRecordScheduleGuidArray[2]);
            }
        }

        [Fact]
        public void DeletedRecordingScheduleLeavesTheRepository()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var schedule = AddRecordSchedule(cm);
                var deleted = (IEnumerable<BaseObj>)cm.WaitFor("DeleteUnitList", () => cm.RequestCall(REQ_TYPE.REQ_DEL, SUB_REQ_TYPE.REQ_SET_RCD_SCHEDULE, new List<BaseObj> { schedule }));
                Assert.Equal(schedule.Uuid, deleted.Single().Uuid);
                Assert.Null(cm.GetConfigWithUID(schedule.Uuid));
            }
        }

        [Fact]
        public void RecordingScheduleIsAssignedToAndRemovedFromACamera()
        {
            using (var cm = LoggedInWithMediaServer(out _, out var camera))
            {
                var schedule = AddRecordSchedule(cm);
                var cam = MsCam(cm, camera);
                foreach (string scheduleGuid in new[] { schedule.Uuid.ToString(), null })
                {
                    cam.ScheduleGuid = scheduleGuid;
                    var res = (object[])cm.WaitFor("OnUpdateMSCameraInfo", () => cm.RequestCall(REQ_TYPE.ASSIGN_TO_CRUD, SUB_REQ_TYPE.ASSIGN_RECORDING_SCHEDULE_TO_CAMERA, new ObjectList { MsCamera = new[] { cam } }));
                    Assert.Equal(RES_CODE.SUCCESS, (RES_CODE)res[1]);
                    Assert.Equal(scheduleGuid, MsCam(cm, camera).ScheduleGuid);
                }
            }
        }

        [Fact]
        public void PerCameraRecordingOptionsAreSetOnTheMediaServer()
        {
            using (var cm = LoggedInWithMediaServer(out var ms, out var camera))
            {
                var list = (ObjectList)cm.WaitFor("GetMediaServerCameraList", () => cm.RequestCall(REQ_TYPE.CONFIG, SUB_REQ_TYPE.CONFIG_GET_MS_INFO, new List<BaseObj> { ms }));
                var cam = list.MsCamera.Single(c => c.DbGuid == camera.DbGuid);
                uint audio = 1 - cam.AudioRecOn, eventRec = 1 - cam.EventRecOn;
                cam.AudioRecOn = audio;
                cam.EventRecOn = eventRec;
                Assert.Equal(RES_CODE.SUCCESS, cm.WaitFor("OnResponse", () => cm.RequestCall(REQ_TYPE.CONFIG_SET, SUB_REQ_TYPE.CONFIG_MEDIASERVER_INFO_FORCE, new ObjectList { MsCamera = new[] { cam } })));
                Assert.Equal(audio, MsCam(cm, camera).AudioRecOn);

                list = (ObjectList)cm.WaitFor("GetMediaServerCameraList", () => cm.RequestCall(REQ_TYPE.CONFIG, SUB_REQ_TYPE.CONFIG_GET_MS_INFO, new List<BaseObj> { ms }));
                Assert.Equal(eventRec, list.MsCamera.Single(c => c.DbGuid == camera.DbGuid).EventRecOn);
            }
        }

        [Fact]
        public void ArchivingScheduleIsCreatedEditedAndDeleted()
        {
            using (var cm = LoggedInWithMediaServer(out var ms, out _))
            {
                var schedule = new MsArchivingSchedule { uid = Guid.NewGuid(), name = "Archiving", description = "", DbParentGuid = ms.Uuid.ToString(), MsArchivingCameraUid = new MsArchivingCameraUid[0] };
                schedule.MsArchivingTask = new[] { new MsArchivingTask { name = "Task 1", description = "", period = 1, priority = 1, archiving_type = 1, target_disk = "" } };
                Func<ObjectList> read = () => (ObjectList)cm.WaitFor("GetArchivingSchedule", () => cm.RequestCall(REQ_TYPE.GET_UNIT_LIST, (SUB_REQ_TYPE)MsSubReqType.ARCHIVING_SCHEDULE, new ObjectList { DbGuid = ms.Uuid.ToString() }));
                Func<MsArchivingSchedule, ObjectList> wrap = s => new ObjectList { DbGuid = s.DbParentGuid, MsArchivingSchedule = new[] { s } };

                cm.WaitFor("AddArchivingSchedule", () => cm.RequestCall(REQ_TYPE.INSERT_UNIT, (SUB_REQ_TYPE)MsSubReqType.ARCHIVING_SCHEDULE, wrap(schedule)));
                Assert.Equal("Task 1", read().MsArchivingSchedule.Single(s => s.uid == schedule.uid).MsArchivingTask.Single().name);

                schedule.name = "Weekly archive";
                schedule.overwrite_flag = 1;
                cm.WaitFor("UpdateArchivingSchedule", () => cm.RequestCall(REQ_TYPE.UPDATE_UNIT, (SUB_REQ_TYPE)MsSubReqType.ARCHIVING_SCHEDULE, wrap(schedule)));
                var stored = read().MsArchivingSchedule.Single(s => s.uid == schedule.uid);
                Assert.Equal("Weekly archive", stored.name);
                Assert.Equal(1, stored.overwrite_flag);

                var deleted = (ObjectList)cm.WaitFor("DeleteArchivingSchedule", () => cm.RequestCall(REQ_TYPE.DEL_UNIT, (SUB_REQ_TYPE)MsSubReqType.ARCHIVING_SCHEDULE, wrap(stored)));
                Assert.Equal(schedule.uid, deleted.MsArchivingSchedule.Single().uid);
                Assert.DoesNotContain(read().MsArchivingSchedule ?? new MsArchivingSchedule[0], s => s.uid == schedule.uid);
            }
        }

        [Fact]
        public void CameraIsAssignedToAnArchivingSchedule()
        {
            using (var cm = LoggedInWithMediaServer(out var ms, out var camera))
            {
                var schedule = new MsArchivingSchedule { uid = Guid.NewGuid(), name = "Archiving", description = "", DbParentGuid = ms.Uuid.ToString(), MsArchivingCameraUid = new MsArchivingCameraUid[0] };
                cm.WaitFor("AddArchivingSchedule", () => cm.RequestCall(REQ_TYPE.INSERT_UNIT, (SUB_REQ_TYPE)MsSubReqType.ARCHIVING_SCHEDULE, new ObjectList { DbGuid = ms.Uuid.ToString(), MsArchivingSchedule = new[] { schedule } }));

                // As CameraToArchivingScheduleViewModel.AssignExecute builds it: no DbGuid, the schedule first in an array of four.
                schedule.MsArchivingCameraUid = new[] { new MsArchivingCameraUid { DbCamGuid = camera.DbGuid } };
                var assign = new ObjectList { MsCamera = new[] { MsCam(cm, camera) }, MsArchivingSchedule = new MsArchivingSchedule[4] };
                assign.MsArchivingSchedule[0] = schedule;
                cm.WaitFor("UpdateArchivingSchedule", () => cm.RequestCall(REQ_TYPE.SET, SUB_REQ_TYPE.ARCHIVING_SCHEDULE, assign));

                var stored = (ObjectList)cm.WaitFor("GetArchivingSchedule", () => cm.RequestCall(REQ_TYPE.GET, SUB_REQ_TYPE.ARCHIVING_SCHEDULE, new ObjectList { DbGuid = ms.Uuid.ToString() }));
                Assert.Equal(camera.DbGuid, stored.MsArchivingSchedule.Single(s => s.uid == schedule.uid).MsArchivingCameraUid.Single().DbCamGuid);
            }
        }
    }
}
