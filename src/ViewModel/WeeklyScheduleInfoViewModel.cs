using System;
using ConfigurationManager.Model;

namespace ConfigurationManager.ViewModel
{
    public class WeeklyScheduleInfoViewModel : DeviceConnectionInfoBaseViewModel
    {
        public WeeklyScheduleInfoViewModel(UnitModel selectedUnit,
            Func<CommonLib.Channels.ScheduleInfo.DailySchedule, Model.DailySchedule.NameOfDay, int, bool, bool> applyScheduleSetting)
            : base(new ScheduleModel(selectedUnit.BaseConfig), applyScheduleSetting)
        {
        }
    }
}
