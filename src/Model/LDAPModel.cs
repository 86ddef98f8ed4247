/*
 * Edits an LDAP server entry through a bindable unit model, reading and writing the LDAPServerInfo
 * held as baseConfig. The list of user attribute names is kept apart from that object. The
 * constructor copies ltUserAttribute into an ObservableCollection of ListUserItemModel rows the
 * view can edit, and reading LstUserAttribute rebuilds the server's list from those rows. AddUser
 * and DeleteUser change the rows; DeleteUser removes the row at SelectedUserIdx.
 */
using System;
using System.Collections.Generic;

using ConfigurationManager.Infrastructure;
using CommonLib.Channels;
using System.Collections.ObjectModel;

namespace ConfigurationManager.Model
{
    public class LDAPModel : UnitModel
    {

        /// <summary>
        /// Chains first so baseConfig is set; each attribute string becomes one row, and the
        /// resulting collection replaces the empty one the field initialiser creates.
        /// </summary>
        public LDAPModel(BaseConfig baseConfig) : this(baseConfig, new ObservableCollection<EnhancedTreeViewItem>())
        {
            System.Collections.ObjectModel.ObservableCollection<ListUserItemModel> _users = new System.Collections.ObjectModel.ObservableCollection<ListUserItemModel>();
            ListUserItemModel _itemModel = null;
            foreach (String item in ((LDAPServerInfo)baseConfig).ltUserAttribute)
            {
                _itemModel = new ListUserItemModel();
                _itemModel.User = item;
                _users.Add(_itemModel);
            }
            Users = _users;
        }

        private System.Collections.ObjectModel.ObservableCollection<ListUserItemModel> users = new System.Collections.ObjectModel.ObservableCollection<ListUserItemModel>();

        public LDAPModel(BaseConfig baseConfig, ObservableCollection<EnhancedTreeViewItem> children) : base(baseConfig, children)
        {

        }
        public string LDAPUrl
        {

            get { return ((LDAPServerInfo)baseConfig).m_strLDAPurl; }
            set
            {
                ((LDAPServerInfo)baseConfig).m_strLDAPurl = value;
                this.RaisePropertyChanged("LDAPUrl");
            }
        }

        /// <summary>
        /// The port is shown as text. An empty string stores 0; otherwise Convert.ToUInt32 parses
        /// the text, throwing FormatException on non-numeric input and OverflowException out of
        /// range, for example on "-1".
        /// </summary>
        public string LDAPPort
        {
            get { return ((LDAPServerInfo)baseConfig).m_nPort.ToString(); }
            set
            {
                if (value == "")
                    ((LDAPServerInfo)baseConfig).m_nPort = 0;
                else
                    ((LDAPServerInfo)baseConfig).m_nPort = Convert.ToUInt32(value);

                this.RaisePropertyChanged("LDAPPort");
            }
        }

        public string ID
        {
            get { return ((LDAPServerInfo)baseConfig).m_strID; }
            set
            {
                ((LDAPServerInfo)baseConfig).m_strID = value;
                this.RaisePropertyChanged("ID");  
            }
        }

        public string Password
        {
            get { return ((LDAPServerInfo)baseConfig).m_strPassword; }
            set
            {
                ((LDAPServerInfo)baseConfig).m_strPassword = value;
                this.RaisePropertyChanged("Password");
            }
        }




        /// <summary>
        /// One editable row of the attribute list; a new row starts with an empty string.
        /// </summary>
        public class ListUserItemModel : ObservableObject
        {
            public string User
            {
                get { return user; }
                set
                {
                    user = value;

                    this.RaisePropertyChanged("User");
                }
            }
            private string user = "";
        }

        private int selectedUserIdx=0;
        public int SelectedUserIdx
        {
            get { return selectedUserIdx; }
            set
            {
                selectedUserIdx = value;
                this.RaisePropertyChanged("SelectedUserIdx");
            }
        }


        public ObservableCollection<ListUserItemModel> Users
        {
            get { return users; }
            set
            {
                users = value;
                this.RaisePropertyChanged("Users");
            }
        }
        /// <summary>
        /// Appends a blank row; the extra Users notification re-announces the same collection
        /// instance.
        /// </summary>
        public void AddUser()
        {
            ListUserItemModel _itemModel = new ListUserItemModel();
            Users.Add(_itemModel);
            this.RaisePropertyChanged("Users");
        }

        /// <summary>
        /// Removes the row at SelectedUserIdx; an index outside 0 to Count-1, as on an empty list,
        /// makes RemoveAt throw ArgumentOutOfRangeException.
        /// </summary>
        public void DeleteUser()
        {
            Users.RemoveAt(SelectedUserIdx);
            this.RaisePropertyChanged("Users");
        }


        /// <summary>
        /// Reading has a side effect: it clears the server object's ltUserAttribute and refills it
        /// from the current rows in order. For example, three rows with one blank give three
        /// entries, including "".
        /// </summary>
        public List<string> LstUserAttribute
        {
            get {
                ((LDAPServerInfo)this.baseConfig).ltUserAttribute.Clear();     
                foreach (var item in users)
                {
                    ((LDAPServerInfo)this.baseConfig).ltUserAttribute.Add(item.User);
                }
                return ((LDAPServerInfo)this.baseConfig).ltUserAttribute; 
            }
        }



        /// <summary>
        /// AutoSync, IsAutoSyncEnabled and IsAutoSyncDisabled all share bAutsync, the last as its
        /// inverse; the two latter setters also raise AutoSync.
        /// </summary>
        public bool AutoSync
        {
            get
            {
                return ((LDAPServerInfo)baseConfig).bAutsync;
            }
            set
            {
                ((LDAPServerInfo)baseConfig).bAutsync = value;
                this.RaisePropertyChanged("AutoSync");
            }
        } 
        public bool IsAutoSyncEnabled
        {
            get
            {
                return ((LDAPServerInfo)baseConfig).bAutsync;
            }
            set
            {
                ((LDAPServerInfo)baseConfig).bAutsync = value;
                this.RaisePropertyChanged("IsAutoSyncEnabled");
                this.RaisePropertyChanged("AutoSync");
            }
        }
        public bool IsAutoSyncDisabled
        {
            get
            {
                return !((LDAPServerInfo)baseConfig).bAutsync;
            }
            set
            {
                ((LDAPServerInfo)baseConfig).bAutsync = !value;
                this.RaisePropertyChanged("IsAutoSyncDisabled");
                this.RaisePropertyChanged("AutoSync");
            }
        } 

        /// <summary>
        /// Only the hour and minute matter. The getter builds a DateTime on a fixed date with zero
        /// seconds, and the setter keeps only Hour and Minute. An nSyncHour above 23 or an nSyncMin
        /// above 59 makes the DateTime constructor throw ArgumentOutOfRangeException.
        /// </summary>
        public DateTime AutoSyncTime
        {
            get
            {
                return new DateTime(2014, 1, 1
                                                                                                    , (int)((LDAPServerInfo)baseConfig).nSyncHour
                                                                                                    , (int)((LDAPServerInfo)baseConfig).nSyncMin, 0);
            }
            set
            {
                   ((LDAPServerInfo)baseConfig).nSyncHour = (uint)value.Hour;
                  ((LDAPServerInfo)baseConfig).nSyncMin = (uint)value.Minute;
                this.RaisePropertyChanged("AutoSyncTime");
            }
        }



        public string LastUpdateInformation
        {
            get
            {
                return ((LDAPServerInfo)baseConfig).m_strLastUpdateInformation;
            }
            set { 
                ((LDAPServerInfo)baseConfig).m_strLastUpdateInformation = value;
                this.RaisePropertyChanged("LastUpdateInformation");
            }
        }       

        public string SyncStatus
        {
            get
            {
                return ((LDAPServerInfo)baseConfig).m_strSyncStatus;
            }
            set { 
                ((LDAPServerInfo)baseConfig).m_strSyncStatus = value;
                this.RaisePropertyChanged("SyncStatus");
            }
        }
    }
}
