using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using Xunit;

namespace ConfigurationManager.Tests
{
    // The requests of Schedule Management, Event Management, Event Action and the event e-mail option
    // (ScheduleManagementViewModel, EventRegistrationViewModel, EventActionViewModel, EventOptionViewModel).
    public class ScheduleEventTests
    {
        private static T Added<T>(TestConfigurationMan cm, REQ_TYPE req, SUB_REQ_TYPE sub, T obj) where T : BaseObj
        {
            return ((IEnumerable<BaseObj>)cm.WaitFor("AddUnitList", () => cm.RequestCall(req, sub, new List<BaseObj> { obj }))).OfType<T>().Single();
        }

        private static ScheduleInfo AddSchedule(TestConfigurationMan cm)
        {
            var schedule = new ScheduleInfo { ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID, m_nTimeCycle = ScheduleInfo.TIME_CYCLE.DAILY };
            schedule.Name = cm.GetNewName(schedule);
            schedule.m_lstSchedule.Add(new ScheduleInfo.DailySchedule());
            return Added(cm, REQ_TYPE.ADD, SUB_REQ_TYPE.SUB_SCHEDULE, schedule);
        }

        [Fact]
        public void AddScheduleGetsAUuidAndANewName()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var first = AddSchedule(cm);
                var second = AddSchedule(cm);
                Assert.NotEqual(Guid.Empty, first.Uuid);
                Assert.Same(first, cm.GetConfigWithUID(first.Uuid));
                Assert.NotEqual(first.Name, second.Name);
            }
        }

        [Fact]
        public void EditedWeeklyScheduleReachesTheRepository()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var edit = AddSchedule(cm).Copy();
                edit.m_nTimeCycle = ScheduleInfo.TIME_CYCLE.WEEKLY;
                edit.m_lstSchedule = Enumerable.Range(0, 7).Select(i => new ScheduleInfo.DailySchedule()).ToList();
                edit.m_lstSchedule[2].m_lstSchedule.Add(new ScheduleInfo.DailySchedule.DailyScheduleItem { StartTime = DateTime.Today.AddHours(8), EndTime = DateTime.Today.AddHours(18) });
                cm.WaitFor("UpdateUnitList", () => cm.RequestCall(REQ_TYPE.UPDATE, SUB_REQ_TYPE.SUB_SCHEDULE, new List<BaseObj> { edit }));

                var stored = (ScheduleInfo)cm.GetConfigWithUID(edit.Uuid);
                Assert.Equal(ScheduleInfo.TIME_CYCLE.WEEKLY, stored.m_nTimeCycle);
                Assert.Equal(DateTime.Today.AddHours(18), stored.m_lstSchedule[2].m_lstSchedule.Single().EndTime);
            }
        }

        [Fact]
        public void HolidaysAreSavedOnTheServersHolidaySchedule()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var units = (IEnumerable<BaseObj>)cm.WaitFor("GetUnitList", () => cm.RequestCall(REQ_TYPE.GET, SUB_REQ_TYPE.SUB_SCHEDULE_LIST, new List<BaseObj>()));
                var holiday = units.OfType<ScheduleInfo>().Single(s => s.m_nTimeCycle == ScheduleInfo.TIME_CYCLE.HOLIDAY).Copy();
                var day = new DateTime(2030, 1, 1).AddDays(new Random().Next(3000));
                holiday.m_bUseHolidaySchedule = true;
                holiday.m_lstScheduleDay.Add(day);
                cm.WaitFor("UpdateUnitList", () => cm.RequestCall(REQ_TYPE.UPDATE, SUB_REQ_TYPE.SUB_SCHEDULE, new List<BaseObj> { holiday }));

                var stored = (ScheduleInfo)cm.GetConfigWithUID(holiday.Uuid);
                Assert.True(stored.m_bUseHolidaySchedule);
                Assert.Contains(day, stored.m_lstScheduleDay);
            }
        }

        [Fact]
        public void DeletingAScheduleMovesRecordSchedulesToAlwaysAndTheAlwaysScheduleStays()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var schedule = AddSchedule(cm);
                var record = new RecordSchedule { ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID, m_nRecordScheduleGuidArray = Enumerable.Repeat(schedule.Uuid, 6).ToArray() };
                record.Name = cm.GetNewName(record);
                record = Added(cm, REQ_TYPE.REQ_SET, SUB_REQ_TYPE.REQ_SET_RCD_SCHEDULE, record);

                cm.WaitFor("DeleteUnitList", () => cm.RequestCall(REQ_TYPE.DELETE, SUB_REQ_TYPE.SUB_SCHEDULE, new List<BaseObj> { schedule }));
                Assert.Null(cm.GetConfigWithUID(schedule.Uuid));
                Assert.All(((RecordSchedule)cm.GetConfigWithUID(record.Uuid)).m_nRecordScheduleGuidArray, g => Assert.Equal(cm.GetAlwaysScheduleUID(), g));

                var always = cm.GetConfigWithUID(cm.GetAlwaysScheduleUID());
                Assert.Empty((IEnumerable<BaseObj>)cm.WaitFor("DeleteUnitList", () => cm.RequestCall(REQ_TYPE.DELETE, SUB_REQ_TYPE.SUB_SCHEDULE, new List<BaseObj> { always })));
                Assert.NotNull(cm.GetConfigWithUID(always.Uuid));
            }
        }

        [Fact]
        public void EditedEventDefinitionReachesTheEventTable()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var table = ((EventTable)cm.WaitFor("OnResEventTable", () => cm.RequestCall(REQ_TYPE.RQ_EXEC, SUB_REQ_TYPE.EVENT_TABLE, null))).Copy();
                string name = "Sound " + Guid.NewGuid().ToString("N").Substring(0, 6);
                table.Update(LOG_TYPE.EVT_LOG_VAS_STT_AUDIO_DETECTION, EVENT_USE_TYPE.EUT_RECORDING, 2, System.Drawing.Color.Red, name, "", true, name);
                cm.WaitFor("UpdateUnitList", () => cm.RequestCall(REQ_TYPE.RQ_UPDATE, SUB_REQ_TYPE.EVENT_TABLE, new List<BaseObj> { table }));

                // the table sent is the whole table: an event whose key changed is there once
                var reread = (EventTable)cm.WaitFor("OnResEventTable", () => cm.RequestCall(REQ_TYPE.RQ_EXEC, SUB_REQ_TYPE.EVENT_TABLE, null));
                Assert.Equal(name, reread.GetList().Single(e => e.m_nLogType == LOG_TYPE.EVT_LOG_VAS_STT_AUDIO_DETECTION).m_strName);
            }
        }

        [Fact]
        public void ExternalEventTypeIsAddedAndDeleted()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                string key = "EXT" + Guid.NewGuid().ToString("N").Substring(0, 6);
                var added = new EventTable();
                added.Add(new EventInfo { m_strName = "Door " + key, m_strDescription = "", m_nUnitType = UNIT_TYPE.UT_CAMERA, m_bExternal = true, m_bEventAction = true, m_strExtKey = key });
                cm.WaitFor("UpdateUnitList", () => cm.RequestCall(REQ_TYPE.RQ_ADD, SUB_REQ_TYPE.EVENT_TABLE, new List<BaseObj> { added }));
                var table = (EventTable)cm.WaitFor("OnResEventTable", () => cm.RequestCall(REQ_TYPE.RQ_EXEC, SUB_REQ_TYPE.EVENT_TABLE, null));
                var external = table.GetList().Single(e => e.m_strExtKey == key);
                Assert.True(external.m_bExternal);

                var deleted = new EventTable();
                deleted.Add(external);
                cm.WaitFor("UpdateUnitList", () => cm.RequestCall(REQ_TYPE.RQ_DELETE, SUB_REQ_TYPE.EVENT_TABLE, new List<BaseObj> { deleted }));
                table = (EventTable)cm.WaitFor("OnResEventTable", () => cm.RequestCall(REQ_TYPE.RQ_EXEC, SUB_REQ_TYPE.EVENT_TABLE, null));
                Assert.DoesNotContain(table.GetList(), e => e.m_strExtKey == key);
                Assert.NotNull(table.Get(LOG_TYPE.EVT_LOG_SMART_STT_MOTION));
            }
        }

        [Fact]
        public void EventActionIsAddedEditedAndDeleted()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var action = new EventActionTable { Name = "Motion", m_bEnable = true, m_nLevel = 1, m_nScheduleGuid = cm.GetAlwaysScheduleUID(), m_nCompositeEventType = (int)LOG_TYPE.EVT_LOG_SMART_STT_MOTION };
                action = Added(cm, REQ_TYPE.INSERT_UNIT, SUB_REQ_TYPE.NONE, action);
                Assert.NotEqual(Guid.Empty, action.Uuid);

                var edit = action.Copy();
                edit.m_nLevel = 3;
                edit.m_bEmail = true;
                edit.m_lstEvent.Add(new EventActionTable.BaseEvent { m_Uuid = DEF_VALUE.DEFAULT_MGMT_UID });
                cm.WaitFor("UpdateUnitList", () => cm.RequestCall(REQ_TYPE.UPDATE_UNIT, SUB_REQ_TYPE.NONE, new List<BaseObj> { edit }));
                var stored = (EventActionTable)cm.GetConfigWithUID(action.Uuid);
                Assert.Equal(3, stored.m_nLevel);
                Assert.True(stored.m_bEmail);
                Assert.Equal(DEF_VALUE.DEFAULT_MGMT_UID, stored.m_lstEvent.Single().m_Uuid);

                cm.WaitFor("DeleteUnitList", () => cm.RequestCall(REQ_TYPE.DEL_UNIT, SUB_REQ_TYPE.NONE, new List<BaseObj> { edit.Copy() }));
                Assert.Null(cm.GetConfigWithUID(action.Uuid));
            }
        }

        [Fact]
        public void EventEmailIsSavedAndAFailedTestMailIsReported()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                string subject = "Alarm " + Guid.NewGuid().ToString("N").Substring(0, 6);
                var email = new Email { m_strSubject = subject, m_strSenderAddr = "ssm@example.com", m_strSenderServer = "127.0.0.1", m_nSMTPPort = 1 };
                email.m_lstReceiver.Add(new Email.Receiver { m_strAddress = "guard@example.com" });
                var res = (RequestObj)cm.WaitFor("OnResponse", () => cm.RequestCall(REQ_TYPE.ADD_EXIST_UNIT, SUB_REQ_TYPE.WITHIN, new List<BaseObj> { email }));
                Assert.Equal(SUB_REQ_TYPE.WITHIN, res.m_nSubCommand);
                var emails = (IEnumerable<BaseObj>)cm.WaitFor("GetEventEmail", () => cm.RequestCall(REQ_TYPE.REQ_Get_Email, SUB_REQ_TYPE.WITHIN, new List<BaseObj>()));
                Assert.Contains(emails.OfType<Email>(), e => e.m_strSubject == subject && e.m_lstReceiver.Single().m_strAddress == "guard@example.com");

                var test = (RequestObj)cm.WaitFor("TestEventEmail", () => cm.RequestCall(REQ_TYPE.REQ_Test_Email, SUB_REQ_TYPE.WITHIN, new List<BaseObj> { email }));
                Assert.Equal(RES_CODE.NOT_SEND_EMAIL, test.m_nResCode);
            }
        }
    }
}
