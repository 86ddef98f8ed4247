using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using Xunit;

namespace ConfigurationManager.Tests
{
    // The requests of the backup screens (BackupManagementViewModel, BackupOptionViewModel, BackupStatusViewModel,
    // SiteToBackupViewModel) through ConfigurationMan and ScheduleBackup to the scheduler stand-in and back.
    public class BackupTests
    {
        private static List<SBBackupList> Read(TestConfigurationMan cm)
        {
            return ((IEnumerable<SBBackupList>)cm.WaitFor("GetBackupScheduleList", () => cm.RequestCall(REQ_TYPE.REQ_READ, SUB_REQ_TYPE.BACKUP_LIST, new List<BaseObj>()))).ToList();
        }

        private static SBBackupList Add(TestConfigurationMan cm)
        {
            Read(cm);
            var backup = new SBBackupList { m_strBackupListName = "Backup" + Guid.NewGuid().ToString("N").Substring(0, 6), m_nScheduleUuID = cm.GetAlwaysScheduleUID() };
            var added = ((IEnumerable<SBBackupList>)cm.WaitFor("AddBackupScheduleList", () => cm.RequestCall(REQ_TYPE.REQ_ADD_NEW_UNIT, SUB_REQ_TYPE.BACKUP_LIST, new List<BaseObj> { backup }))).Single();
            return Read(cm).Single(b => b.m_nBackupListUID == added.m_nBackupListUID);
        }

        private static SBBackupList Assign(TestConfigurationMan cm, SBBackupList backup, SBBackupList.UNIT_ASSIGN_OPERATION operation, Guid device, Guid camera)
        {
            backup.m_lstSBAssignTable = new List<SBBackupList.SBAssignTable> { new SBBackupList.SBAssignTable { m_nOperation = operation, m_nDeviceUID = device, m_lstCHUID = { camera } } };
            var published = (IEnumerable<SBBackupList>)cm.WaitFor("UpdateBackupScheduleList", () => cm.RequestCall(REQ_TYPE.COMMAND, SUB_REQ_TYPE.BACKUP_SCHEDULE, new List<BaseObj> { backup }));
            // SiteToBackupViewModel redraws the assignment from the operation it gets back.
            Assert.Equal(operation, published.Single().m_lstSBAssignTable.Single().m_nOperation);
            return Read(cm).Single(b => b.m_nBackupListUID == backup.m_nBackupListUID);
        }

        [Fact]
        public void AddedBackupJobGetsANewUidAndIsKept()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var before = Read(cm);
                var added = Add(cm);
                Assert.True(before.All(b => b.m_nBackupListUID < added.m_nBackupListUID));
                Assert.Equal(1, added.m_nFileBackupType);
                Assert.Equal(cm.GetAlwaysScheduleUID(), Read(cm).Single(b => b.m_nBackupListUID == added.m_nBackupListUID).m_nScheduleUuID);
            }
        }

        [Fact]
        public void EditedBackupJobKeepsItsCamerasAndDeletedOneIsGone()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var backup = Add(cm);
                Guid device = Guid.NewGuid(), camera = Guid.NewGuid();
                var edited = Assign(cm, backup, SBBackupList.UNIT_ASSIGN_OPERATION.ASSIGN, device, camera);
                edited.m_strBackupListName += "x";
                edited.m_strBackupLocation = "/backup";
                cm.WaitFor("UpdateBackupScheduleList", () => cm.RequestCall(REQ_TYPE.REQ_SET, SUB_REQ_TYPE.BACKUP_LIST, new List<BaseObj> { edited }));
                var stored = Read(cm).Single(b => b.m_nBackupListUID == backup.m_nBackupListUID);
                Assert.Equal(edited.m_strBackupListName, stored.m_strBackupListName);
                Assert.Equal("/backup", stored.m_strBackupLocation);
                Assert.Equal(new[] { camera }, stored.m_lstSBAssignTable.Single(t => t.m_nDeviceUID == device).m_lstCHUID);

                cm.WaitFor("DeleteBackupScheduleList", () => cm.RequestCall(REQ_TYPE.REQ_DEL_UNIT, SUB_REQ_TYPE.BACKUP_LIST, new List<BaseObj> { stored }));
                Assert.DoesNotContain(Read(cm), b => b.m_nBackupListUID == backup.m_nBackupListUID);
            }
        }

        [Fact]
        public void AssignedCamerasAreBackedUpUntilUnassigned()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var backup = Add(cm);
                Guid device = Guid.NewGuid(), camera1 = Guid.NewGuid(), camera2 = Guid.NewGuid();
                Assign(cm, backup, SBBackupList.UNIT_ASSIGN_OPERATION.ASSIGN, device, camera1);
                var stored = Assign(cm, backup, SBBackupList.UNIT_ASSIGN_OPERATION.ASSIGN, device, camera2);
                Assert.Equal(new[] { camera1, camera2 }, stored.m_lstSBAssignTable.Single().m_lstCHUID);

                stored = Assign(cm, backup, SBBackupList.UNIT_ASSIGN_OPERATION.DEASSIGN, device, camera1);
                Assert.Equal(new[] { camera2 }, stored.m_lstSBAssignTable.Single().m_lstCHUID);
                stored = Assign(cm, backup, SBBackupList.UNIT_ASSIGN_OPERATION.DEASSIGN, device, camera2);
                Assert.Empty(stored.m_lstSBAssignTable);
            }
        }

        [Fact]
        public void LiveStatusListsTheCamerasOfABackupJob()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var backup = Add(cm);
                var camera = AssignmentTests.NvrChannels(cm).OfType<CommonLib.Channels.Camera>().First();
                Assign(cm, backup, SBBackupList.UNIT_ASSIGN_OPERATION.ASSIGN, camera.ParentUuid, camera.Uuid);
                var status = (IEnumerable<BaseObj>)cm.WaitFor("GetBackupStatus", () => cm.RequestCall(REQ_TYPE.READ_INFO, SUB_REQ_TYPE.REALTIME_SB_STATUS, new List<BaseObj> { cm.GetSystemInfo() }));
                var line = status.Cast<SBStatusList>().Single(s => s.m_strListName == backup.m_strBackupListName);
                Assert.Equal(camera.Name, line.m_strCameraName);
            }
        }

        [Fact]
        public void BackupOptionsAreWrittenAndReadBack()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var option = new SBOption { m_bIsOverWrite = true, m_nRetryNumber = new Random().Next(1, 999), m_strSecBackupPW = "Back#2468" };
                cm.WaitFor("UpdateUnitList", () => cm.RequestCall(REQ_TYPE.WRITE_INFO, SUB_REQ_TYPE.SB_OPTION, new List<BaseObj> { option }));
                var read = (SBOption)cm.WaitFor("GetBackupOption", () => cm.RequestCall(REQ_TYPE.READ_INFO, SUB_REQ_TYPE.SB_OPTION, new List<BaseObj>()));
                Assert.Equal(option.m_nRetryNumber, read.m_nRetryNumber);
                Assert.Equal("Back#2468", read.m_strSecBackupPW);
                Assert.True(read.m_bIsOverWrite);
            }
        }
    }
}
