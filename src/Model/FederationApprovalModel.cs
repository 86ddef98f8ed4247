/*
 * Presents a federation site request as a bindable unit model. Nearly every property casts
 * baseConfig to FederationSiteRequestInfo and reads or writes that object's fields directly, so
 * edits go straight into the underlying request object. Status is the only value held locally.
 * Some setters raise change notifications and the rest change the object silently.
 */
using System;
using ConfigurationManager.Infrastructure;
using CommonLib.Channels;
using CommonLib;

namespace ConfigurationManager.Model
{
    public class FederationApprovalModel : UnitModel
    {
        private string status;

        public FederationApprovalModel(BaseConfig baseConfigs) : base(baseConfigs)
        {
            // The casts below throw InvalidCastException if baseConfigs is not a
            // FederationSiteRequestInfo, so only request objects may be passed in.
            this.Name = baseConfigs.Name;
            this.Description = baseConfigs.Description;

            this.FederationStatus = ((FederationSiteRequestInfo)baseConfigs).m_fedStatus;
            this.Id = ((FederationSiteRequestInfo)baseConfigs).m_id;
            this.UUId = ((FederationSiteRequestInfo)baseConfigs).Uuid.ToString();
            this.IP = ((FederationSiteRequestInfo)baseConfigs).m_ip;
            this.Requestorid = ((FederationSiteRequestInfo)baseConfigs).m_requestorid;
            this.Createdtime = ((FederationSiteRequestInfo)baseConfigs).m_createdtime;
            this.Updatedtime = ((FederationSiteRequestInfo)baseConfigs).m_updatedtime;
        }

        public FederationStatus FederationStatus
        {
            get { return ((FederationSiteRequestInfo)this.baseConfig).m_fedStatus; }
            set { ((FederationSiteRequestInfo)this.baseConfig).m_fedStatus = value; }
        }

        public string Name
        {
            get { return this.BaseConfig.Name; }
            set
            {
                this.BaseConfig.Name = value;
                this.RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// SiteIP and IP read and write the same m_ip field; only SiteIP raises a change
        /// notification.
        /// </summary>
        public string SiteIP
        {
            get { return ((FederationSiteRequestInfo)this.baseConfig).m_ip; }
            set
            {
                ((FederationSiteRequestInfo)this.baseConfig).m_ip = value;
                this.RaisePropertyChanged("SiteIP");
            }
        }

        public string Description
        {
            get { return this.BaseConfig.Description; }
            set { this.BaseConfig.Description = value; }
        }

        /// <summary>
        /// Unlike the other properties, Status lives only in this model and is never copied into
        /// the request object.
        /// </summary>
        public string Status
        {
            get { return status; }
            set
            {
                status = value;
                this.RaisePropertyChanged("Status");
            }
        }

        public uint Id
        {
            get { return ((FederationSiteRequestInfo)this.baseConfig).m_id; }
            set { ((FederationSiteRequestInfo)this.baseConfig).m_id = value; }
        }

        /// <summary>
        /// Round-trips through a string: the getter formats the Guid, and the setter parses it back
        /// with new Guid, which throws FormatException on text that is not a valid Guid.
        /// </summary>
        public string UUId
        {
            get { return ((FederationSiteRequestInfo)this.baseConfig).Uuid.ToString(); }
            set { ((FederationSiteRequestInfo)this.baseConfig).Uuid = new Guid(value); }
        }

        public string IP
        {
            get { return ((FederationSiteRequestInfo)this.baseConfig).m_ip; }
            set { ((FederationSiteRequestInfo)this.baseConfig).m_ip = value; }
        }

        public string Requestorid
        {
            get { return ((FederationSiteRequestInfo)this.baseConfig).m_requestorid; }
            set { ((FederationSiteRequestInfo)this.baseConfig).m_requestorid = value; }
        }

        public string Createdtime
        {
            get { return ((FederationSiteRequestInfo)this.baseConfig).m_createdtime; }
            set { ((FederationSiteRequestInfo)this.baseConfig).m_createdtime = value; }
        }

        public string Updatedtime
        {
            get { return ((FederationSiteRequestInfo)this.baseConfig).m_updatedtime; }
            set { ((FederationSiteRequestInfo)this.baseConfig).m_updatedtime = value; }
        }

        /// <summary>
        /// StatusColor and Note are not touched by the constructor; they expose the request
        /// object's fields as they stand.
        /// </summary>
        public string StatusColor
        {
            get { return ((FederationSiteRequestInfo)this.baseConfig).m_statusColor; }
            set
            {
                ((FederationSiteRequestInfo)this.baseConfig).m_statusColor = value;
                this.RaisePropertyChanged("StatusColor");
            }
        }

        public string Note
        {
            get { return ((FederationSiteRequestInfo)this.baseConfig).m_note; }
            set
            {
                ((FederationSiteRequestInfo)this.baseConfig).m_note = value;
                this.RaisePropertyChanged("Note");
            }
        }
    }
}
