/*
 * Presents a Recorder unit as a bindable device row. Most properties read and write fields or
 * addresses on the recorder's NetInfo and raise PropertyChanged after each write. The MAC address
 * is also split into six editable parts, which are upper-cased on entry and rejoined by MACAll,
 * while MAC still holds the stored string. After construction, neither the parts nor MAC updates
 * the other. Check and radio-button state is kept locally, and each change to IsChk is reported to
 * the messenger service that both constructors resolve from the application container. Ports are
 * exposed as strings and converted to UInt16 on write.
 */
using System;
using System.Collections.ObjectModel;
using Microsoft.Practices.Unity;
using ConfigurationManager.Interface;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;


namespace ConfigurationManager.Model
{
    public class DeviceModel : UnitModel
    {
        /// <summary>
        /// Resolved from the Unity container in both constructors, so IMessengerService must be
        /// resolvable before this model can be built.
        /// </summary>
        private readonly ConfigurationManager.Interface.IMessengerService messenger;

        /// <summary>
        /// The six MAC parts stay null until the constructor finds exactly six parts or a part
        /// setter runs.
        /// </summary>
        private string mac1;
        private string mac2;
        private string mac3;
        private string mac4;
        private string mac5;
        private string mac6;

        private bool isChk = false;

        private bool isEnabledChk = false;

        private bool isVisibleChkBox = false;

        private bool isVisibleRdoBtn = false;

        private uint progress = 0;
        private string status;

        public DeviceModel(BaseUnit unit)
            :base(unit)
        {
            this.messenger = App.GetContainer().Resolve<IMessengerService>();

            // This constructor creates an empty NetworkInfo when none exists, so later NetInfo
            // accesses have an object. The Split below still needs m_strMacAddress to be non-null.
            if (((Recorder)unit).NetInfo == null)
                ((Recorder)unit).NetInfo = new NetworkInfo();

            // Only an address with exactly six colon-separated parts fills the fields. For
            // example, "00:1a:2b:3c:4d:5e" gives MAC2 "1A" and MACAll "00:1A:2B:3C:4D:5E".
            // "001A2B3C4D5E" splits into one part, which leaves all six null, and MACAll then
            // reads ":::::".
            string[] parseMac = ((Recorder)unit).NetInfo.m_strMacAddress.Split(':');
            if( parseMac.Length == 6)
            {
                MAC1 = parseMac[0];
                MAC2 = parseMac[1];
                MAC3 = parseMac[2];
                MAC4 = parseMac[3];
                MAC5 = parseMac[4];
                MAC6 = parseMac[5];
            }
        }

        /// <summary>
        /// This overload goes through the base constructor that takes children and does not create
        /// NetInfo. BaseUnit must therefore be a Recorder whose NetInfo and MAC string are already
        /// set, or the next line throws.
        /// </summary>
        public DeviceModel(BaseChannel unit, ObservableCollection<EnhancedTreeViewItem> children)
            :base(unit, children)
        {
            this.messenger = App.GetContainer().Resolve<IMessengerService>();

            string[] parseMac = ((Recorder)BaseUnit).NetInfo.m_strMacAddress.Split(':');
            if (parseMac.Length == 6)
            {
                MAC1 = parseMac[0];
                MAC2 = parseMac[1];
                MAC3 = parseMac[2];
                MAC4 = parseMac[3];
                MAC5 = parseMac[4];
                MAC6 = parseMac[5];
            }
        }
        
        public string Model
        {
            get { return ((Recorder)baseUnit).NetInfo.m_strModelType; }
            set
            {
                ((Recorder)baseUnit).NetInfo.m_strModelType = value;
                this.RaisePropertyChanged("Model");
            }
        }

        public string ModelName
        {
            get { return ((Recorder)baseUnit).NetInfo.m_strModelName; }
            set
            {
                ((Recorder)baseUnit).NetInfo.m_strModelName = value;
                this.RaisePropertyChanged("Model");
            }
        }

        public CONNECT_TYPE AddressType
        {
            get { return ((Recorder)baseUnit).NetInfo.m_nConnectType; }
            set
            {
                ((Recorder)baseUnit).NetInfo.m_nConnectType = value;
                this.RaisePropertyChanged("AddressType");
            }
        }
        
        public string IP
        {
            get { return ((Recorder)baseUnit).NetInfo.GetAddress(ADDRESS_TYPE.AT_IPv4); }
            set
            {
                ((Recorder)baseUnit).NetInfo.SetAddress(ADDRESS_TYPE.AT_IPv4, value);
                this.RaisePropertyChanged("IP");
            }
        }

        public string MAC
        {
            get { return ((Recorder)baseUnit).NetInfo.m_strMacAddress; }
            set
            {
                ((Recorder)baseUnit).NetInfo.m_strMacAddress = value;
                this.RaisePropertyChanged("MAC");
            }
        }

        public string MACAll
        {
            get
            {
                // Joins the six parts, not the stored MAC, and null parts join as empty text. It
                // raises no notification of its own, so bindings to it do not refresh when a part
                // changes.
                return this.mac1 + ":" + this.mac2 + ":" + this.mac3 + ":" + this.mac4 + ":" + this.mac5 + ":" + this.mac6;
            }
        }
        public string MAC1
        {
            get { return mac1; }
            set 
            { 
                mac1 = value;
                // Upper-casing makes a part entered as "1a" read back as "1A". A null value throws
                // NullReferenceException here after the field has already been set to null. MAC2
                // to MAC6 behave the same way.
                mac1 = mac1.ToUpper();
                this.RaisePropertyChanged("MAC1");
            }
        }

        public string MAC2
        {
            get { return mac2; }
            set {
                mac2 = value;
                mac2 = mac2.ToUpper();
                this.RaisePropertyChanged("MAC2");
            }
        }

        public string MAC3
        {
            get { return mac3; }
            set {
                mac3 = value;
                mac3 = mac3.ToUpper();
                this.RaisePropertyChanged("MAC3");
            }
        }

        public string MAC4
        {
            get { return mac4; }
            set {
                mac4 = value;
                mac4 = mac4.ToUpper();
                this.RaisePropertyChanged("MAC4");
            }
        }

        public string MAC5
        {
            get { return mac5; }
            set {
                mac5 = value;
                mac5 = mac5.ToUpper();
                this.RaisePropertyChanged("MAC5");
            }
        }

        public string MAC6
        {
            get { return mac6; }
            set {
                mac6 = value;
                mac6 = mac6.ToUpper();
                this.RaisePropertyChanged("MAC6");
            }
        }

        public string DevicePort
        {
            get { return ((Recorder)baseUnit).NetInfo.GetPort(ADDRESS_TYPE.AT_CAM_CONTROL_PORT).ToString(); }
            set
            {
                // An empty string stores port 0. Any other text goes through Convert.ToUInt16, so
                // "8080" stores 8080, while "abc" throws FormatException and "70000" throws
                // OverflowException. In both failing cases the port stays unchanged and no
                // notification is raised.
                if (value == "") ((Recorder)baseUnit).NetInfo.SetPort(ADDRESS_TYPE.AT_CAM_CONTROL_PORT, 0);
                else ((Recorder)baseUnit).NetInfo.SetPort(ADDRESS_TYPE.AT_CAM_CONTROL_PORT, Convert.ToUInt16(value));
                this.RaisePropertyChanged("DevicePort");
            }
        }

        public string HTTPPort
        {
            get { return ((Recorder)baseUnit).NetInfo.GetPort(ADDRESS_TYPE.AT_CAM_FILE_PORT).ToString(); }
            set
            {
                // Uses the same conversion rules as DevicePort, applied to the AT_CAM_FILE_PORT
                // entry.
                if (value == "") ((Recorder)baseUnit).NetInfo.SetPort(ADDRESS_TYPE.AT_CAM_FILE_PORT, 0);
                else ((Recorder)baseUnit).NetInfo.SetPort(ADDRESS_TYPE.AT_CAM_FILE_PORT, Convert.ToUInt16(value));
                this.RaisePropertyChanged("HTTPPort");
            }
        }

        public string DDNSID
        {
            get { return ((Recorder)baseUnit).NetInfo.m_strDdnsID; }
            set
            {
                ((Recorder)baseUnit).NetInfo.m_strDdnsID = value;
                this.RaisePropertyChanged("DDNSID");
            }
        }

        public string ID
        {
            get { return ((Recorder)baseUnit).NetInfo.m_strID; }
            set
            {
                ((Recorder)baseUnit).NetInfo.m_strID = value;
                this.RaisePropertyChanged("ID");
            }
        }

        public string Password
        {
            get { return ((Recorder)baseUnit).NetInfo.m_strPassword; }
            set
            {
                ((Recorder)baseUnit).NetInfo.m_strPassword = value;
                this.RaisePropertyChanged("Password");
            }
        }

        public string AdditionalPassword1
        {
            // The three additional passwords index m_arrAdditionalPassword at 0, 1 and 2, so the
            // array must be non-null with at least three elements.
            get { return ((Recorder)baseUnit).NetInfo.m_arrAdditionalPassword[0]; }
            set
            {
                ((Recorder)baseUnit).NetInfo.m_arrAdditionalPassword[0] = value;
                this.RaisePropertyChanged("Password");
            }
        }

        public string AdditionalPassword2
        {
            get { return ((Recorder)baseUnit).NetInfo.m_arrAdditionalPassword[1]; }
            set
            {
                ((Recorder)baseUnit).NetInfo.m_arrAdditionalPassword[1] = value;
                this.RaisePropertyChanged("Password");
            }
        }

        public string AdditionalPassword3
        {
            get { return ((Recorder)baseUnit).NetInfo.m_arrAdditionalPassword[2]; }
            set
            {
                ((Recorder)baseUnit).NetInfo.m_arrAdditionalPassword[2] = value;
                this.RaisePropertyChanged("Password");
            }
        }

        public string Version
        {
            get { return ((Recorder)baseUnit).NetInfo.m_strVersion; }
            set
            {
                ((Recorder)baseUnit).NetInfo.m_strVersion = value;
                this.RaisePropertyChanged("Version");
            }
        }

        public DEVICE_PROTOCOL_TYPE ProtocolType
        {
            get { return ((Recorder)baseUnit).NetInfo.m_nDevProtocolType; }
            set
            {
                ((Recorder)baseUnit).NetInfo.m_nDevProtocolType = value;
                this.RaisePropertyChanged("ProtocolType");
            }
        }

        public MEDIA_PROTOCOL_TYPE SunapiMediaProtocolType
        {
            get { return ((Recorder)baseUnit).NetInfo.m_nMedProtocolType; }
            set
            {
                ((Recorder)baseUnit).NetInfo.m_nMedProtocolType = value;
                this.RaisePropertyChanged("SunapiMediaProtocolType");
            }
        }

        public bool IsChk
        {
            get
            {
                return isChk;
            }
            set
            {
                // The new value is stored and announced first. Then, only when the radio button is
                // shown and the box is now checked, RdoDeviceChecked is sent. DeviceCheckedChanged
                // is sent on every set, including unchecking and setting the same value again.
                isChk = value;                
                this.RaisePropertyChanged("IsChk");

                if (IsVisibleRdoBtn && isChk)
                    messenger.RdoDeviceChecked(this);

                messenger.DeviceCheckedChanged(this);
            }
        }

        public bool IsEnabledChk
        {
            get
            {
                return isEnabledChk;
            }
            set
            {
                isEnabledChk = value;
                this.RaisePropertyChanged("IsEnabledChk");
            }
        }


        public bool IsVisibleChkBox
        {
            get
            {
                return isVisibleChkBox;
            }
            set
            {
                isVisibleChkBox = value;
                this.RaisePropertyChanged("IsVisibleChkBox");
            }
        }
        public bool IsVisibleRdoBtn
        {
            get
            {
                return isVisibleRdoBtn;
            }
            set
            {
                isVisibleRdoBtn = value;
                this.RaisePropertyChanged("IsVisibleRdoBtn");
            }
        }

        public uint Progress
        {
            get
            {
                return progress;
            }
            set
            {
                progress = value;
                this.RaisePropertyChanged("Progress");
            }
        }

        public string Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
                this.RaisePropertyChanged("Status");
            }
        }
        public bool IsMediaServer
        {
            get
            {
                // Read-only and computed on each access; it is true only for RT_PROFILE_SERVER.
                return ((Recorder)baseUnit).RecorderType == RECORDER_TYPE.RT_PROFILE_SERVER;
            }
        }

        public bool IsMultiPassword
        {
            get
            {
                // Tests the CAP_MULTIPLE_PASSWORD bit of the recorder's capability mask, so it is
                // true whenever that bit is set, whatever the other bits are.
                return (((Recorder)baseUnit).Capability & ENTITY_CAPABILITY.CAP_MULTIPLE_PASSWORD) == ENTITY_CAPABILITY.CAP_MULTIPLE_PASSWORD;
            }
        }

    }
}
