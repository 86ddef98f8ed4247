/*
 * Adapts a management-server unit and an optional client configuration for data binding. It
 * translates stored values into the indexes and check states that the settings screens bind to.
 * Most properties cast the inherited baseUnit to CommonLib.Channels.ManagementServer and read or
 * write its fields directly. The login-lock, lock-time and device-event properties go through the
 * clientConfig field and fall back to defaults when it is null. Combo-box properties map fixed
 * value lists to zero-based indexes, and setters call RaisePropertyChanged after writing so bound
 * views refresh.
 */
namespace ConfigurationManager.Model
{
    using CommonLib;
    using CommonLib.Channels;
    using System;

    /// <summary>
    /// Keeps no setting values of its own: every value lives on the ManagementServer unit or the
    /// ClientConfig object, so the setters change those shared objects in place.
    /// </summary>
    public class MgmtServerModel : UnitModel
    {
        /// <summary>
        /// May be null; every property that reads it checks for null first.
        /// </summary>
        CommonLib.Channels.ClientConfig clientConfig;

        /// <summary>
        /// The same ClientConfig is stored in the field and passed to the inherited BaseConfig, so
        /// both refer to one object after construction.
        /// </summary>
        public MgmtServerModel(BaseUnit channel, ClientConfig clientConfig = null) : base(channel)
        {
            this.clientConfig = clientConfig;
            this.BaseConfig = clientConfig;
        }

        /// <summary>
        /// Assigning here replaces only the field used by the login-lock, lock-time and
        /// device-event properties; BaseConfig keeps the object given to the constructor.
        /// </summary>
        public ClientConfig ClientConfig
        {
            get { return clientConfig; }
            set { clientConfig = value; }
        }

        /// <summary>
        /// 공통-이벤트 보관 기간
        /// </summary>
        public int EventDiscardDuration
        {
            // The cast assumes the unit given to the constructor is a ManagementServer; any other
            // type makes this and the other ManagementServer-based accessors throw
            // InvalidCastException.
            get { return ((CommonLib.Channels.ManagementServer)baseUnit).m_nEventDiscardDuration; }
            set {
                ((CommonLib.Channels.ManagementServer)baseUnit).m_nEventDiscardDuration = value; 
                RaisePropertyChanged("EventDiscardDuration"); 
            }
        }

        /// <summary>
        /// 공통-이벤트 보관 기간 선택 IDX (0:5일, 1:10일, 2:15일, 3:20일, 4:30일, 5:40일, 6:50일, 7:60일)
        /// </summary>
        public int EventDiscardDurationSelectedIdx
        {
            get {
                int idx = 0;
                // A stored value outside the list falls back to index 0. For example, 30 gives
                // index 4, but 25 gives index 0, so the combo shows 5 days while 25 stays stored
                // until an index is written.
                switch (this.EventDiscardDuration)
                {
                    case 5: idx = 0; break;
                    case 10: idx = 1; break;
                    case 15: idx = 2; break;
                    case 20: idx = 3; break;
                    case 30: idx = 4; break;
                    case 40: idx = 5; break;
                    case 50: idx = 6; break;
                    case 60: idx = 7; break;
                    default: idx = 0; break;
                }
                return idx;
            }
            set
            {
                // Writing through EventDiscardDuration also raises that property's change
                // notification before the index notification below. An unknown index such as 9
                // stores 5.
                switch (value)
                {
                    case 0: this.EventDiscardDuration = 5; break;
                    case 1: this.EventDiscardDuration = 10; break;
                    case 2: this.EventDiscardDuration = 15; break;
                    case 3: this.EventDiscardDuration = 20; break;
                    case 4: this.EventDiscardDuration = 30; break;
                    case 5: this.EventDiscardDuration = 40; break;
                    case 6: this.EventDiscardDuration = 50; break;
                    case 7: this.EventDiscardDuration = 60; break;
                    default: this.EventDiscardDuration = 5; break;
                }
                RaisePropertyChanged("EventDiscardDurationSelectedIdx");
            }
        }

        /// <summary>
        /// 공통-로그 보관 기간 선택 IDX (0:7일, 1:15일, 2:30일, 3:60일, 4:90일, 5:180일, 6:365일, 7:730일, 8:1095일)
        /// </summary>
        public int LogExpireDaySelIdx
        {
            get
            {
                int idx = 0;
                // Maps the stored expiry days to an index. For example, 90 days gives index 4, and
                // any day count not in the list gives index 0.
                switch (((CommonLib.Channels.ManagementServer)baseUnit).m_nLogExpireDay)
                {
                    case 7: idx = 0; break;
                    case 15: idx = 1; break;
                    case 30: idx = 2; break;
                    case 60: idx = 3; break;
                    case 90: idx = 4; break;
                    case 180: idx = 5; break;
                    case 365: idx = 6; break;
                    case 730: idx = 7; break;
                    case 1095: idx = 8; break;
                    default: idx = 0; break;
                }
                // When the three-year option is off, indexes 5 to 8 (180 to 1095 days) read back
                // as 0. For example, a stored 365 gives index 6, which is then reported as 0.
                if (!CommonLib.INI_VALUE.CONFIG_LOGSAVEDAY_3YEAR && 5 <= idx) idx = 0;
                return idx;
            }
            set
            {
                // Writes whatever day count the index maps to, with no check against
                // CONFIG_LOGSAVEDAY_3YEAR. An unknown index stores 7.
                switch (value)
                {
                    case 0: ((CommonLib.Channels.ManagementServer)baseUnit).m_nLogExpireDay = 7; break;
                    case 1: ((CommonLib.Channels.ManagementServer)baseUnit).m_nLogExpireDay = 15; break;
                    case 2: ((CommonLib.Channels.ManagementServer)baseUnit).m_nLogExpireDay = 30; break;
                    case 3: ((CommonLib.Channels.ManagementServer)baseUnit).m_nLogExpireDay = 60; break;
                    case 4: ((CommonLib.Channels.ManagementServer)baseUnit).m_nLogExpireDay = 90; break;
                    case 5: ((CommonLib.Channels.ManagementServer)baseUnit).m_nLogExpireDay = 180; break;
                    case 6: ((CommonLib.Channels.ManagementServer)baseUnit).m_nLogExpireDay = 365; break;
                    case 7: ((CommonLib.Channels.ManagementServer)baseUnit).m_nLogExpireDay = 730; break;
                    case 8: ((CommonLib.Channels.ManagementServer)baseUnit).m_nLogExpireDay = 1095; break;
                    default: ((CommonLib.Channels.ManagementServer)baseUnit).m_nLogExpireDay = 7; break;
                }
                RaisePropertyChanged("LogExpireDaySelIdx");
            }
        }

        /// <summary>
        /// 공통 - 로그인 틀린회수 잠금사용 CheckBox.
        /// </summary>
        public bool IsCheckedLoginLock
        {
            // Reads as unchecked when there is no client configuration.
            get { return clientConfig != null && clientConfig.m_bLoginLock; }
            set
            {
                // Only a true value is acted on, and setting false does nothing. Clearing the lock
                // is left to IsUnCheckedLoginLock, the paired property that stores the opposite
                // flag.
                if (value && clientConfig != null)
                {
                    clientConfig.m_bLoginLock = value;
                    RaisePropertyChanged("IsCheckedLoginLock");
                }
            }
        }

        /// <summary>
        /// 공통 - 로그인 틀린회수 잠금사용 CheckBox.
        /// </summary>
        public bool IsUnCheckedLoginLock
        {
            // Exact inverse of IsCheckedLoginLock, including the null case, where this reads true.
            get { return clientConfig == null || !clientConfig.m_bLoginLock; }
            set
            {
                // Setting true stores false for the lock flag and notifies both paired properties
                // so both bound controls update.
                if (value && clientConfig != null)
                {
                    clientConfig.m_bLoginLock = !value;
                    RaisePropertyChanged("IsCheckedLoginLock");
                    RaisePropertyChanged("IsUnCheckedLoginLock");
                }
            }
        }

        /// <summary>
        /// 공통 - 로그인 실패 회수 (선택 IDX)
        /// </summary>
        public UInt32 CboLoginFailCntSelIdx
        {
            // The index is the stored failure count minus 3, so the list starts at three attempts.
            // For example, a stored count of 5 gives index 2.
            get { return ((CommonLib.Channels.ManagementServer)baseUnit).m_nLogInFailCnt - 3; }
            set
            {
                ((CommonLib.Channels.ManagementServer)baseUnit).m_nLogInFailCnt = value + 3;
                RaisePropertyChanged("CboLoginFailCntSelIdx");
            }
        }

        /// <summary>
        /// 공통 - 로그인 잠금 시간 (선택 IDX)
        /// </summary>
        public int CboLoginLockTimeSelIdx
        {
            get
            {
                int idx = 0;
                // With no client configuration, the index is 0, which matches the 30 entry.
                if (clientConfig == null) return idx;
                switch (clientConfig.m_nLogInLockTime)
                {
                    case 30: idx = 0; break;
                    case 60: idx = 1; break;
                    case 120: idx = 2; break;
                    case 180: idx = 3; break;
                    case 240: idx = 4; break;
                    case 300: idx = 5; break;
                    default: idx = 0; break;
                }
                return idx;
            }
            set
            {
                // The switch runs only when clientConfig exists. The change notification below is
                // raised either way, so a null configuration leaves the binding reading index 0.
                // An unknown index stores 30.
                if (clientConfig != null)
                switch (value)
                {
                    case 0: clientConfig.m_nLogInLockTime = 30; break;
                    case 1: clientConfig.m_nLogInLockTime = 60; break;
                    case 2: clientConfig.m_nLogInLockTime = 120; break;
                    case 3: clientConfig.m_nLogInLockTime = 180; break;
                    case 4: clientConfig.m_nLogInLockTime = 240; break;
                    case 5: clientConfig.m_nLogInLockTime = 300; break;
                    default: clientConfig.m_nLogInLockTime = 30; break;
                }
                RaisePropertyChanged("CboLoginLockTimeSelIdx");
            }
        }

        /// <summary>
        /// 공통 - 비밀번호 유효기간 CheckBox.
        /// </summary>
        public bool IsCheckedExpirePW
        {
            get { return ((CommonLib.Channels.ManagementServer)baseUnit).m_bExpirePassword; }
            set
            {
                // Checking the box also resets the expiry period to 30 days, so
                // CboExpirePWDaySelIdx reads 0 afterwards. Setting false does nothing; unchecking
                // goes through IsUnCheckedExpirePW.
                if (value)
                {
                    ((CommonLib.Channels.ManagementServer)baseUnit).m_bExpirePassword = value;
                    ((CommonLib.Channels.ManagementServer)baseUnit).m_nExpirePasswordDay = 30;
                    RaisePropertyChanged("IsCheckedExpirePW");
                }
            }
        }

        /// <summary>
        /// 공통 - 비밀번호 유효기간 CheckBox.
        /// </summary>
        public bool IsUnCheckedExpirePW
        {
            get { return !((CommonLib.Channels.ManagementServer)baseUnit).m_bExpirePassword; }
            set
            {
                // Setting true clears the expiry flag but leaves m_nExpirePasswordDay as it was,
                // then notifies both paired properties.
                if (value)
                {
                    ((CommonLib.Channels.ManagementServer)baseUnit).m_bExpirePassword = !value;
                    RaisePropertyChanged("IsCheckedExpirePW");
                    RaisePropertyChanged("IsUnCheckedExpirePW");
                }
            }
        }

        /// <summary>
        /// 공통 - 비밀번호 유효기간 (일) (0: 30일, 1: 60일, 2: 90일, 3: 180일)
        /// </summary>
        public int CboExpirePWDaySelIdx
        {
            get {
                int idx = 0;
                // Stored days outside 30, 60, 90 and 180 read back as index 0. For example, 45
                // shows as 30 days.
                switch (((CommonLib.Channels.ManagementServer)baseUnit).m_nExpirePasswordDay)
                {
                    case 30: idx = 0; break;
                    case 60: idx = 1; break;
                    case 90: idx = 2; break;
                    case 180: idx = 3; break;
                    default: idx = 0; break;
                }
                return idx;
            }
            set {
                // Index 3 stores 180. Any index outside 0 to 3 stores 30.
                switch(value)
                {
                    case 0: ((CommonLib.Channels.ManagementServer)baseUnit).m_nExpirePasswordDay = 30; break;
                    case 1: ((CommonLib.Channels.ManagementServer)baseUnit).m_nExpirePasswordDay = 60; break;
                    case 2: ((CommonLib.Channels.ManagementServer)baseUnit).m_nExpirePasswordDay = 90; break;
                    case 3: ((CommonLib.Channels.ManagementServer)baseUnit).m_nExpirePasswordDay = 180; break;
                    default: ((CommonLib.Channels.ManagementServer)baseUnit).m_nExpirePasswordDay = 30; break;
                }
                RaisePropertyChanged("CboExpirePWDaySelIdx"); 
            }
        }

        /// <summary>
        /// [서버] DDNS사용 CheckBox.
        /// </summary>
        public bool IsCheckedDDNS
        {
            // The flag lives on the unit's NetInfo object rather than on the unit itself.
            get { return ((CommonLib.Channels.ManagementServer)baseUnit).NetInfo.m_bUseDdns; }
            set
            {
                // Only true is written; turning DDNS off is done by IsUnCheckedDDNS.
                if (value)
                {
                    ((CommonLib.Channels.ManagementServer)baseUnit).NetInfo.m_bUseDdns = value;
                    RaisePropertyChanged("IsCheckedDDNS");
                }
            }
        }

        /// <summary>
        /// [서버] DDNS사용 CheckBox.
        /// </summary>
        public bool IsUnCheckedDDNS
        {
            get { return !((CommonLib.Channels.ManagementServer)baseUnit).NetInfo.m_bUseDdns; }
            set
            {
                // Setting true stores false for m_bUseDdns and notifies both paired properties.
                if (value)
                {
                    ((CommonLib.Channels.ManagementServer)baseUnit).NetInfo.m_bUseDdns = !value;
                    RaisePropertyChanged("IsCheckedDDNS");
                    RaisePropertyChanged("IsUnCheckedDDNS");
                }
            }
        }

        /// <summary>
        /// [서버] 관리서버 DDNS ID.
        /// </summary>
        public String SMDdns
        {
            // Passes the string through unchanged in both directions, with no trimming or
            // validation.
            get { return ((CommonLib.Channels.ManagementServer)baseUnit).NetInfo.m_strDdnsID; }
            set
            {
                ((CommonLib.Channels.ManagementServer)baseUnit).NetInfo.m_strDdnsID = value;
                RaisePropertyChanged("SMDdns");
            }
        }

        /// <summary>
        /// [서버] 중단국(RepeaterServer)의 장비 상태 이력 보관 여부
        /// </summary>
        public bool KeepDeviceEvent
        {
            get {
                // Reads false when there is no client configuration.
                if (clientConfig != null) return clientConfig.m_bKeepDeviceEvent;
                else                      return false;
            }
            set {
                // A write with no client configuration is dropped, but the notification below
                // still fires, so the binding re-reads false.
                if (clientConfig != null) clientConfig.m_bKeepDeviceEvent = value;

                RaisePropertyChanged("KeepDeviceEvent");
            }
        }
    }
}
