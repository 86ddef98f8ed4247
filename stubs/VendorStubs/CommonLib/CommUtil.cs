// Stand-in for CommonLib's helpers: CommUtil (registry settings under HKCU\Software\SSM\<section>, version, fonts, NICs),
// INI_VALUE (process-wide flags), DEF_VALUE (well-known ids), DebugView, IPolisDDNS, XMLManager (the local XML file with the
// saved login), LicenseHandler (always refuses), SecurityManager (password rules) and StrongPW (password encryption).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using CommonLib.Channels;
using CommonLib.Control;
using Microsoft.Win32;

namespace CommonLib
{
    public static class CommUtil
    {
        private const string REG_ROOT = @"Software\SSM\";
        // One access at a time: a read while another thread rewrites the key (Mono keeps it in a file) finds nothing.
        private static readonly object s_RegLock = new object();

        public static void SetModelType(MODEL_TYPE modelType)
        {
        }

        public static string GetRegValueEx(string strSection, string strKey)
        {
            try
            {
                lock (s_RegLock)
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_ROOT + strSection))
                {
                    object value = key?.GetValue(strKey);
                    return value == null ? "" : value.ToString();
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        public static int GetRegIntValueEx(string strSection, string strKey)
        {
            int value;
            return int.TryParse(GetRegValueEx(strSection, strKey), out value) ? value : 0;
        }

        public static void SetRegValueEx(string strSection, string strKey, string strValue)
        {
            lock (s_RegLock)
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_ROOT + strSection))
            {
                key.SetValue(strKey, strValue ?? "");
            }
        }

        public static void GetRegValue(string strPath, ref string strValue)
        {
            int idx = strPath.LastIndexOf('\\');
            strValue = idx < 0 ? GetRegValueEx("", strPath) : GetRegValueEx(strPath.Substring(0, idx), strPath.Substring(idx + 1));
        }

        public static string GetDBFilePathRegValue()
        {
            string path = GetRegValueEx("COMMON", "DBFilePath");
            return path != "" ? path : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SSM", "ConfigDB.xml");
        }

        public static string GetVersion()
        {
            Version version = typeof(CommUtil).Assembly.GetName().Version;
            return string.Format("V{0}.{1:D2}.{2:D2}", version.Major, version.Minor, version.Build);
        }

        public static string GetDefaultFont()
        {
            return "Segoe UI";
        }

        public static List<string> GetMacAddressList()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(nic => nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(nic => string.Join("-", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2"))))
                .Where(mac => mac != "").ToList();
        }

        public static bool CheckPasswordValidation(string password)
        {
            var strength = SecurityManager.CheckPasswordStrength(password);
            return strength == SecurityManager.PasswordStrength.MID || strength == SecurityManager.PasswordStrength.HIGH;
        }
    }

    public static class INI_VALUE
    {
        public static bool DISPLAY_IPS { get; set; }
        public static bool SETUP_FPS_FRAMERATE { get; set; }
        public static bool CONFIG_LOGSAVEDAY_3YEAR { get; set; }
        public static bool CONFIG_CAMERA_POSITION_ID { get; set; }
        public static int CONFIG_CAN_LOAD_NIV_SMV_DB { get; set; }
    }

    public static class DEF_VALUE
    {
        public static readonly Guid DEFAULT_SITE_UID = new Guid("00000000-0000-0000-0000-000000000001");
        public static readonly Guid DEFAULT_MGMT_UID = new Guid("00000000-0000-0000-0000-000000000002");
        public static readonly Guid DEFAULT_USER_GROUP_UID = new Guid("00000000-0000-0000-0000-000000000003");
        public static readonly Guid LOCAL_SYSTEM_GUID = new Guid("00000000-0000-0000-0000-000000000004");
        // The objects of a fresh system (the stand-in server's starting store): a first log-in then offers the start page.
        public const int INIT_SM_UNIT_CNT = 8;
        public const SUB_REQ_TYPE FEDERATION_SITE_INFO_TYPE = (SUB_REQ_TYPE)FederationReqType.FEDERATION_SITE;
        public const SUB_REQ_TYPE FEDERATION_CONFIG_TYPE = (SUB_REQ_TYPE)FederationReqType.FEDERATION_SITE;
        public const SUB_REQ_TYPE FEDERATION_MANUAL_SYNC = (SUB_REQ_TYPE)FederationReqType.GET_FEDERATION_ACTION;
    }

    public class DebugView
    {
        public static void Trace(int nLevel, string strFormat, params string[] args)
        {
            System.Diagnostics.Trace.WriteLine(string.Format(strFormat, args), "L" + nLevel);
        }
    }

    public static class IPolisDDNS
    {
        // The stand-in's own DDNS server name, which resolves on this machine (LogInViewModel strips it from an address).
        public static string GetDDNSServerName()
        {
            return "localhost";
        }

        public static IPolisInfo GetAddress(int nPort, string strName)
        {
            var info = new IPolisInfo { nWebPort = nPort };
            try
            {
                IPAddress address = Dns.GetHostAddresses(strName).FirstOrDefault();
                info.Address = address == null ? "" : address.ToString();
            }
            catch (Exception)
            {
                info.Address = "";
            }
            return info;
        }
    }

    public class XMLManager
    {
        public class LocalDB
        {
            public LogInInfo LogInInfo = new LogInInfo();
            public SystemInfo SystemInfo = new SystemInfo();
        }

        private readonly LocalDB m_LocalDB;
        private readonly string m_strDBFilePath;

        public XMLManager(string strDBFilePath)
        {
            m_strDBFilePath = strDBFilePath;
            try
            {
                m_LocalDB = XmlLib.XMLSerializeManager.DeserializeObject<LocalDB>(File.ReadAllText(strDBFilePath));
            }
            catch (Exception)
            {
                m_LocalDB = new LocalDB();
            }
        }

        public LogInInfo GetLogInInfo()
        {
            return m_LocalDB.LogInInfo;
        }

        public SystemInfo GetSystemInfo()
        {
            return m_LocalDB.SystemInfo;
        }

        // Keeps the last log-in (address, ID, "save ID"; no password) in the local DB file.
        public void SaveLogInInfo(LogInInfo info)
        {
            m_LocalDB.LogInInfo = new LogInInfo { m_strAddress = info.m_strAddress, m_nPort = info.m_nPort, m_strID = info.m_strID, m_nSMSelectedType = info.m_nSMSelectedType, m_IsSaveID = info.m_IsSaveID };
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(m_strDBFilePath));
                File.WriteAllText(m_strDBFilePath, XmlLib.XMLSerializeManager.SerializeString(m_LocalDB));
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                // not remembered: the next start asks for the ID again
            }
        }
    }

    public static class LicenseHandler
    {
        public static bool CheckActivation(LICENSE_CAP licenseCap)
        {
            return false;
        }

        public static LICENSE_FEATURE_ID GetLicenseFeatureID()
        {
            return LICENSE_FEATURE_ID.NONE;
        }
    }

    public static class SecurityManager
    {
        public enum PasswordStrength
        {
            NONE, SUCCESS, LENGTH_SHORT, SIMPLE_CHAR, OVERLAP_CHAR, KEYBOARD_SEQUENCE, SERIES_CHAR, DATE_IN_PASSWORD, BMS_ID_IN_PASSWORD, HIGH,
            // UserRegistrationViewModel names the same results as grades: each weak reason is a weak grade, a strong password MID.
            MID = SUCCESS, LOW = BMS_ID_IN_PASSWORD, LESST5TEXT = LENGTH_SHORT, WORDCOMBINATION = SIMPLE_CHAR, ENGLISHANDSPECIAL = OVERLAP_CHAR,
            NUMBERANDENGLISH = KEYBOARD_SEQUENCE, NUMBERCOMBINATION = SERIES_CHAR, LESST5TEXTANDNUMBER = DATE_IN_PASSWORD
        }

        private static readonly string[] m_lstKeyboardRows = { "`1234567890-=", "qwertyuiop[]\\", "asdfghjkl;'", "zxcvbnm,./" };

        public static PasswordStrength CheckPasswordStrength(string password)
        {
            if (string.IsNullOrEmpty(password))
                return PasswordStrength.NONE;
            bool upper = password.Any(char.IsUpper), lower = password.Any(char.IsLower), digit = password.Any(char.IsDigit);
            bool special = password.Any(c => !char.IsLetterOrDigit(c));
            int kinds = (upper ? 1 : 0) + (lower ? 1 : 0) + (digit ? 1 : 0) + (special ? 1 : 0);
            if (password.Length < 8)
                return PasswordStrength.LENGTH_SHORT;
            if (kinds < 2)
                return PasswordStrength.SIMPLE_CHAR;
            string low = password.ToLowerInvariant();
            for (int i = 0; i + 3 < low.Length; i++)
            {
                string part = low.Substring(i, 4);
                if (part.All(c => c == part[0]))
                    return PasswordStrength.OVERLAP_CHAR;
                if (Enumerable.Range(1, 3).All(k => part[k] - part[k - 1] == 1) || Enumerable.Range(1, 3).All(k => part[k] - part[k - 1] == -1))
                    return PasswordStrength.SERIES_CHAR;
                string reversed = new string(part.Reverse().ToArray());
                if (m_lstKeyboardRows.Any(row => row.Contains(part) || row.Contains(reversed)))
                    return PasswordStrength.KEYBOARD_SEQUENCE;
            }
            for (int i = 0; i + 8 <= low.Length; i++)
            {
                DateTime date;
                if (DateTime.TryParseExact(low.Substring(i, 8), "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out date))
                    return PasswordStrength.DATE_IN_PASSWORD;
            }
            if (kinds >= 3 || password.Length >= 10)
                return kinds == 4 || password.Length >= 12 ? PasswordStrength.HIGH : PasswordStrength.MID;
            bool letter = upper || lower;
            if (letter && digit)
                return PasswordStrength.NUMBERANDENGLISH;
            if (letter && special)
                return PasswordStrength.ENGLISHANDSPECIAL;
            return digit ? PasswordStrength.NUMBERCOMBINATION : PasswordStrength.WORDCOMBINATION;
        }
    }

    [Serializable]
    public class StrongPW : BaseObj
    {
        private static readonly byte[] m_Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("CommonLib.StrongPW"));

        public byte[] EncryptPW(string password)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = m_Key;
                aes.IV = new byte[16];
                byte[] plain = Encoding.UTF8.GetBytes(password ?? "");
                return aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
            }
        }
    }
}
