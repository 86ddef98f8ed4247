using System;
using System.Collections.Generic;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Model
{
    public class ReceiverModel : ObservableObject
    {
        private readonly Email.Receiver receiver;
        private string userName;
        private string userGroupName;

        public ReceiverModel(Email.Receiver receiver)
        {
            this.receiver = receiver;
        }

        public string Address
        {
            get { return receiver.m_strAddress; }
        }

        public Guid UserGuID
        {
            get { return receiver.m_nUserGuID; }
        }

        public bool CC
        {
            get { return receiver.m_bCC; }
        }

        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                RaisePropertyChanged("UserName");
            }
        }

        public string UserGroupName
        {
            get { return userGroupName; }
            set
            {
                userGroupName = value;
                RaisePropertyChanged("UserGroupName");
            }
        }
    }

    public class EmailModel : ObservableObject
    {
        private readonly Email email;

        public EmailModel(BaseConfig email)
        {
            this.email = (Email)email;
        }

        public Guid UID
        {
            get { return email.Uuid; }
        }

        public List<Email.Receiver> LstReceiver
        {
            get { return email.m_lstReceiver; }
        }

        public string Subject
        {
            get { return email.m_strSubject; }
            set { email.m_strSubject = value; RaisePropertyChanged("Subject"); }
        }

        public string SenderName
        {
            get { return email.m_strSenderName; }
            set { email.m_strSenderName = value; RaisePropertyChanged("SenderName"); }
        }

        public string SenderAddr
        {
            get { return email.m_strSenderAddr; }
            set { email.m_strSenderAddr = value; RaisePropertyChanged("SenderAddr"); }
        }

        public string SenderServer
        {
            get { return email.m_strSenderServer; }
            set { email.m_strSenderServer = value; RaisePropertyChanged("SenderServer"); }
        }

        public int SMTPPort
        {
            get { return email.m_nSMTPPort; }
            set { email.m_nSMTPPort = value; RaisePropertyChanged("SMTPPort"); }
        }

        public bool UseSSL
        {
            get { return email.m_bUseSSL; }
            set { email.m_bUseSSL = value; RaisePropertyChanged("UseSSL"); }
        }

        public int UseAuthentication
        {
            get { return email.m_nUseAuthentication; }
            set { email.m_nUseAuthentication = value; RaisePropertyChanged("UseAuthentication"); }
        }

        public int SendInterval
        {
            get { return email.m_nSendInterval; }
            set { email.m_nSendInterval = value; RaisePropertyChanged("SendInterval"); }
        }

        public string SenderID
        {
            get { return email.m_strSenderID; }
            set { email.m_strSenderID = value; RaisePropertyChanged("SenderID"); }
        }

        public string SenderPwd
        {
            get { return email.m_strSenderPwd; }
            set { email.m_strSenderPwd = value; RaisePropertyChanged("SenderPwd"); }
        }
    }
}
