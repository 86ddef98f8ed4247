/*
 * Copies a federation site's connection details and auto-sync job settings into private fields for
 * editing and binding. The constructor casts the given BaseConfig to FederationSiteInfo and reads
 * its fields and its syncObj once. After that, the properties work only on their own copies, and
 * this class writes nothing back to that object. Name, Description, Address, PortNo, Username,
 * Password, IsAutoSyncEnabled and TimeInterval raise change notifications; the job, status and
 * error fields change silently.
 */
using System;
using ConfigurationManager.Infrastructure;
using CommonLib.Channels;
using CommonLib;

namespace ConfigurationManager.Model
{
    public class FederationConfigurationModel : UnitModel
    {
        #region Private Fields

        private string name;
        private string description;
        private string ipAddress;
        private string portNo;
        private string username;
        private string password;

        /// <summary>
        /// Sync settings mirrored from the site's syncObj by the constructor.
        /// </summary>
        private bool isAutoSyncEnabled;
        private string jobName;
        private int jobID;
        private Guid siteGUID;
        private long timeInterval;
        private string lastSync;
        private int status;
        private int errorCode;
        #endregion

        #region Constructors
        /// <summary>
        /// Throws InvalidCastException if baseConfigs is not a FederationSiteInfo. The numeric port
        /// is turned into text here, and a stored port of 0 becomes "0", which PortNo rejects, so
        /// portNo stays null.
        /// </summary>
        public FederationConfigurationModel(BaseConfig baseConfigs) : base(baseConfigs)
        {
            this.Name = baseConfigs.Name;
            this.Description = baseConfigs.Description;
            this.Address = ((FederationSiteInfo)baseConfigs).m_strServerIP;
            this.PortNo = ((FederationSiteInfo)baseConfigs).m_nPortNum.ToString();
            this.Username = ((FederationSiteInfo)baseConfigs).m_strUsername;
            this.Password = ((FederationSiteInfo)baseConfigs).m_strPassword;

            this.IsAutoSyncEnabled = ((FederationSiteInfo)baseConfigs).syncObj.isEnabled;
            this.JobName = ((FederationSiteInfo)baseConfigs).syncObj.jobName;
            this.JobID = ((FederationSiteInfo)baseConfigs).syncObj.jobID;
            this.SiteGUID = ((FederationSiteInfo)baseConfigs).syncObj.siteGUID;
            this.TimeInterval = ((FederationSiteInfo)baseConfigs).syncObj.timeInterval;
            this.LastSync = ((FederationSiteInfo)baseConfigs).syncObj.lastSync;
            this.Status = ((FederationSiteInfo)baseConfigs).syncObj.status;
            this.ErrorCode = ((FederationSiteInfo)baseConfigs).m_nErrorCode;
        }
        #endregion

        #region Public Properties
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                this.RaisePropertyChanged("Name");
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                this.RaisePropertyChanged("Description");
            }
        }

        public string Address
        {
            get { return ipAddress; }
            set
            {
                ipAddress = value;
                this.RaisePropertyChanged("Address");
            }
        }

        /// <summary>
        /// The text "0" is ignored without notification, so the previous port stays. Any other
        /// text, including an empty string or non-numeric input, is stored as given.
        /// </summary>
        public string PortNo
        {
            get { return portNo; }
            set
            {
                if (value != "0")
                {
                    portNo = value;
                    this.RaisePropertyChanged("PortNo");
                }
            }
        }

        public string Username
        {
            get { return username; }
            set
            {
                username = value;
                this.RaisePropertyChanged("Username");
            }
        }

        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                this.RaisePropertyChanged("Password");
            }
        }

        public bool IsAutoSyncEnabled
        {
            get { return isAutoSyncEnabled; }
            set
            {
                isAutoSyncEnabled = value;
                this.RaisePropertyChanged("IsAutoSyncEnabled");
            }
        }

        /// <summary>
        /// JobName, JobID, SiteGUID, LastSync, Status and ErrorCode raise no notification, so a
        /// bound view does not refresh when they change after construction.
        /// </summary>
        public string JobName
        {
            get { return jobName; }
            set
            {
                jobName = value;
            }
        }

        public int JobID
        {
            get { return jobID; }
            set
            {
                jobID = value;
            }
        }

        public Guid SiteGUID
        {
            get { return siteGUID; }
            set
            {
                siteGUID = value;
            }
        }

        public long TimeInterval
        {
            get { return timeInterval; }
            set
            {
                timeInterval = value;
                this.RaisePropertyChanged("TimeInterval");
            }
        }

        public string LastSync
        {
            get { return lastSync; }
            set
            {
                lastSync = value;
            }
        }

        public int Status
        {
            get { return status; }
            set
            {
                status = value;
            }
        }

        public int ErrorCode
        {
            get { return errorCode; }
            set
            {
                errorCode = value;
            }
        }
        #endregion
    }
}
