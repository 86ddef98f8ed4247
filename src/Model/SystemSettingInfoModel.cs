/*
 * Wraps a SystemSettingInfo for editing its restart settings. The restart time is stored as a
 * count of seconds and shown as a DateTime shifted by Bias minutes. Bias is kept only in this
 * model and both conversions read its current value, so stored and shown times round-trip only
 * while Bias stays the same.
 */
using System;

using System.Xml.Serialization;

using CommonLib.UnitConfig;
using CommonLib.Control;
using CommonLib.Control.Process.ResultMessage;
using CommonLib.Protocol;

using Xceed.Wpf.Toolkit;

using ConfigurationManager.Infrastructure;
using ConfigurationManager.Utilities;

using CommonLib;
using Infrastructure.Diagnostics;
using System.Windows;

using CommonLib.MessageBoxEx;
using CommonLib.Message;

using System.Windows.Forms;

using XceedFilteredDataGrid.Infrastructure;

namespace ConfigurationManager.Model
{
    public class SystemSettingInfoModel : UnitModel
    {
        public SystemSettingInfoModel(SystemSettingInfo systemSettingInfo) { this.SystemSettingInfo = systemSettingInfo; }

        private SystemSettingInfo systemSettingInfo;
        public SystemSettingInfo SystemSettingInfo
        {
            get
            {
                return systemSettingInfo;
            }
            set
            {
                // A null value is replaced by a new SystemSettingInfo, so the other properties can
                // dereference systemSettingInfo without a null check.
                if (value == null)
                    systemSettingInfo = new SystemSettingInfo();
                else
                    systemSettingInfo = value;
                RaisePropertyChanged("SystemSettingInfo");
            }
        }

        public bool IsUseRestart
        {
            // Only a stored 1 reads as enabled; the setter stores 1 for true and 0 for false.
            get { return systemSettingInfo.UseRestarting == 1; }
            set { systemSettingInfo.UseRestarting = Convert.ToUInt32(value); RaisePropertyChanged("IsUseRestart"); }
        }

        public uint RestartDurationDay 
        {
            get { return systemSettingInfo.RestartDurationDay; }
            set { systemSettingInfo.RestartDurationDay = value; RaisePropertyChanged("RestartDurationDay"); }
         }
        private int bias;
        public int Bias
        {
            get { return bias; }
            // Also raises RestartDurationTime, because the shown time is derived from Bias.
            set { bias = value; RaisePropertyChanged("Bias"); RaisePropertyChanged("RestartDurationTime"); }
        }

        public DateTime RestartDurationTime
        {
            get
            {
                // Reads the stored value as seconds after the fixed starting DateTime built here,
                // then subtracts Bias minutes. For example, 453600 seconds is five days and six
                // hours, so with Bias 60 the shown time of day is 05:00.
                DateTime t = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                long ts = t.Ticks;
                ts += systemSettingInfo.RestartDurationTime * 10000000L;
                DateTime resultTime = new DateTime(ts);
                resultTime = resultTime.AddMinutes(Bias*-1);
                return resultTime;
            }

            set
            {
                // Keeps only the time of day from the value, adds a fixed five days, then adds
                // Bias minutes as seconds. For example, 05:00 with Bias 60 gives 432000 + 18000 +
                // 3600 = 453600, which the getter turns back into 05:00.
                TimeSpan t = new TimeSpan(5, value.Hour, value.Minute, value.Second);
                
                systemSettingInfo.RestartDurationTime = Convert.ToUInt32((t.TotalSeconds + (Bias*60))); RaisePropertyChanged("RestartDurationTime");
            }
         }
    }
}
