/*
 * Exposes two SystemInfo settings for binding: the m_bViewCamName2 flag as a checked and unchecked
 * pair, and the language.
 */
using System.Xml.Serialization;

using CommonLib.UnitConfig;
using CommonLib.Control;
using CommonLib.Control.Process.ResultMessage;
using CommonLib.Protocol;
using CommonLib.Channels;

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
    public class SystemInfoModel : UnitModel
    {
        public SystemInfoModel(BaseConfig baseConfig) : base(baseConfig){ }

        /// <summary>
        /// Both setters act only when given true. Checking IsCheckedUseDevicesName sets the flag to
        /// true, checking IsUnCheckedUseDevicesName sets it to false, and the false sent to the
        /// cleared button is ignored.
        /// </summary>
        public bool IsCheckedUseDevicesName
        {
            get { return ((SystemInfo)baseConfig).m_bViewCamName2; }
            set { if (value==true) { ((SystemInfo)baseConfig).m_bViewCamName2 = value; RaisePropertyChanged("IsCheckedUseDevicesName"); } }
        }
        public bool IsUnCheckedUseDevicesName
        {
            get { return !((SystemInfo)baseConfig).m_bViewCamName2; }
            set { if (value==true) { ((SystemInfo)baseConfig).m_bViewCamName2 = !value; RaisePropertyChanged("IsUnCheckedUseDevicesName"); } }
        }
        public LANGUAGE_TYPE Language
        {
            get { return ((SystemInfo)baseConfig).m_nLanguage; }
            set { ((SystemInfo)baseConfig).m_nLanguage = value; RaisePropertyChanged("Language"); }
        }
    }   
}
