/*
 * Wraps a schedule model for the selected unit in the shared device-connection view model base.
 */
using System;

using static CommonLib.Channels.ScheduleInfo;
using CommonModuleLib.Logic.GaurdManage;

using ConfigurationManager.Model;

namespace ConfigurationManager.ViewModel
{
    public class DailyScheduleInfoViewModel : DeviceConnectionInfoBaseViewModel
    {
        /// <summary>
        /// Reads selectedUnit.BaseConfig straight away, so a null selectedUnit throws here; the
        /// schedule callback goes to the base constructor as given.
        /// </summary>
        public DailyScheduleInfoViewModel(UnitModel selectedUnit,
            Func<CommonLib.Channels.ScheduleInfo.DailySchedule, Model.DailySchedule.NameOfDay, int, bool, bool> applyScheduleSetting)
            : base(new ScheduleModel(selectedUnit.BaseConfig), applyScheduleSetting)
        {
        }
    }
}
