/*
 * Wraps one DeviceIpScan control as a bindable row. The device-description properties cast the
 * control held by the base class to DeviceIpScan, read and write its public fields, and raise
 * PropertyChanged after each write. The model also keeps its own row state in local fields: its
 * position in the list, a status message, two language keys, an enabled flag, and an ID and
 * password. None of these are written to the control. The constructor starts every row enabled.
 */
using System;
using ConfigurationManager.Infrastructure;
using CommonLib.Control;
using CommonLib;

namespace ConfigurationManager.Model
{
    public class DeviceIpScanModel : ControlModel
    {
        private string strLanguageKey = "";
        private string strLanguageKey2 = "";

        /// <summary>
        /// This field is protected, so subclasses can change it directly without raising the
        /// IndexOfList notification.
        /// </summary>
        protected int indexOfList;

        // 리소스 키에 따른 상태 메시지
        private string strStatus;  

        /// <summary>
        /// Set to true through the RowEnabled setter in the constructor, so a RowEnabled
        /// notification is already raised during construction.
        /// </summary>
        private bool rowEnabled;

        private string deviceIDForLoadDB;
        private string devicePWForLoadDB;

        public DeviceIpScanModel(BaseCommand control)
            : base(control)
        {
            this.RowEnabled = true;
        }

        public int IndexOfList
        {
            get { return indexOfList; }
            set
            {
                indexOfList = value;
                this.RaisePropertyChanged("IndexOfList");
            }
        }

        public string VendorName
        {
            get
            {
                // Each forwarding getter and setter casts control to DeviceIpScan. If the
                // constructor was given another BaseCommand type, the first access throws
                // InvalidCastException.
                return ((DeviceIpScan)control).m_strVendorName;
            }
            set
            {
                ((DeviceIpScan)control).m_strVendorName = value;
                this.RaisePropertyChanged("VendorName");
            }
        }

        public string ModelName
        {
            get
            {
                return ((DeviceIpScan)control).m_strModelName;
            }
            set
            {
                ((DeviceIpScan)control).m_strModelName = value;
                this.RaisePropertyChanged("ModelName");
            }
        }

        public string DeviceName
        {
            get
            {
                return ((DeviceIpScan)control).m_strDeviceName;
            }
            set
            {
                ((DeviceIpScan)control).m_strDeviceName = value;
                this.RaisePropertyChanged("DeviceName");
            }
        }

        public string ModelType
        {
            get
            {
                return ((DeviceIpScan)control).m_strModelType;
            }
            set
            {
                ((DeviceIpScan)control).m_strModelType = value;
                this.RaisePropertyChanged("ModelType");
            }
        }

        public string IPAddress
        {
            get
            {
                return ((DeviceIpScan)control).m_strIPAddress;
            }
            set
            {
                ((DeviceIpScan)control).m_strIPAddress = value;
                this.RaisePropertyChanged("IPAddress");
            }
        }

        public string MACAddress
        {
            get
            {
                return ((DeviceIpScan)control).m_strMACAddress;
            }
            set
            {
                ((DeviceIpScan)control).m_strMACAddress = value;
                this.RaisePropertyChanged("MACAddress");
            }
        }

        public string SubnetMask
        {
            get
            {
                return ((DeviceIpScan)control).m_strSubnetMask;
            }
            set
            {
                ((DeviceIpScan)control).m_strSubnetMask = value;
                this.RaisePropertyChanged("SubnetMask");
            }
        }

        public string Gateway
        {
            get
            {
                return ((DeviceIpScan)control).m_strGateway;
            }
            set
            {
                ((DeviceIpScan)control).m_strGateway = value;
                this.RaisePropertyChanged("Gateway");
            }
        }

        /// <summary>
        /// Both ports are stored as UInt16 on the control, so their values range from 0 to 65535.
        /// </summary>
        public UInt16 DevicePort
        {
            get
            {
                return ((DeviceIpScan)control).m_nPort;
            }
            set
            {
                ((DeviceIpScan)control).m_nPort = value;
                this.RaisePropertyChanged("DevicePort");
            }
        }

        public UInt16 HttpPort
        {
            get
            {
                return ((DeviceIpScan)control).m_nHttpPort;
            }
            set
            {
                ((DeviceIpScan)control).m_nHttpPort = value;
                this.RaisePropertyChanged("HttpPort");
            }
        }

        public string IsSunapi
        {
            get
            {
                // Derived text: "O" when the control's protocol type is DPT_SUNAPI and "X" for any
                // other type. It has no setter and is refreshed only when ProtocolType is written.
                return ((DeviceIpScan)control).m_nDeviceProtocolType == DEVICE_PROTOCOL_TYPE.DPT_SUNAPI ? "O" : "X";
            }
        }

        public DEVICE_PROTOCOL_TYPE ProtocolType
        {
            get { return ((DeviceIpScan)control).m_nDeviceProtocolType; }
            // The setter announces IsSunapi, the derived text that depends on this value. It
            // raises no notification under the ProtocolType name itself.
            set
            {
                ((DeviceIpScan)control).m_nDeviceProtocolType = value;
                this.RaisePropertyChanged("IsSunapi");
            }
        }
        /// <summary>
        /// Unlike the two language keys, which start as empty strings, strStatus starts as null
        /// until it is first set.
        /// </summary>
        public string StrStatus
        {
            get { return strStatus;}
            set
            {
                strStatus = value;
                this.RaisePropertyChanged("StrStatus");
            }
        }
        public string StrLanguageKey
        {
            get { return strLanguageKey; }
            set
            {
                strLanguageKey = value;
                this.RaisePropertyChanged("StrLanguageKey");
            }
        }

        public string StrLanguageKey2
        {
            get { return strLanguageKey2; }
            set
            {
                strLanguageKey2 = value;
                this.RaisePropertyChanged("StrLanguageKey2");
            }
        }
        public bool RowEnabled
        {
            get { return rowEnabled; }
            set
            {
                rowEnabled = value;
                this.RaisePropertyChanged("RowEnabled");
            }
        }

        /// <summary>
        /// This ID and the password below live only in this model. Both start as null and are never
        /// written to the DeviceIpScan control.
        /// </summary>
        public string DeviceIDForLoadDB
        {
            get { return deviceIDForLoadDB; }
            set
            {
                deviceIDForLoadDB = value;
                this.RaisePropertyChanged("DeviceIDForLoadDB");
            }
        }

        public string DevicePWForLoadDB
        {
            get { return devicePWForLoadDB; }
            set
            {
                devicePWForLoadDB = value;
                this.RaisePropertyChanged("DevicePWForLoadDB");
            }
        }
    }
}
