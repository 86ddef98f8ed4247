using System.Drawing;
using CommonLib;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Model
{
    public class EventInfoModel : ObservableObject
    {
        private readonly EventInfo eventInfo;

        public EventInfoModel() : this(new EventInfo())
        {
        }

        public EventInfoModel(EventInfo eventInfo)
        {
            this.eventInfo = eventInfo;
            IsEditableControlDescription = true;
            IsVisibleControl = true;
        }

        public EventInfo EventInfo
        {
            get { return eventInfo; }
        }

        public LOG_TYPE LogType
        {
            get { return eventInfo.m_nLogType; }
            set
            {
                eventInfo.m_nLogType = value;
                RaisePropertyChanged("LogType");
            }
        }

        public string EventName
        {
            get { return eventInfo.m_strName; }
            set
            {
                eventInfo.m_strName = value;
                RaisePropertyChanged("EventName");
            }
        }

        public string EventDescription
        {
            get { return eventInfo.m_strDescription; }
            set
            {
                eventInfo.m_strDescription = value;
                RaisePropertyChanged("EventDescription");
            }
        }

        public EVENT_USE_TYPE UseType
        {
            get { return eventInfo.m_nUseType; }
            set
            {
                eventInfo.m_nUseType = value;
                RaisePropertyChanged("UseType");
            }
        }

        public int EventPriorityIndex
        {
            get { return eventInfo.m_nPriority; }
            set
            {
                eventInfo.m_nPriority = value;
                RaisePropertyChanged("EventPriorityIndex");
            }
        }

        public Color EventDrawColor
        {
            get { return eventInfo.m_Color; }
            set
            {
                eventInfo.m_Color = value;
                RaisePropertyChanged("EventDrawColor");
            }
        }

        public UNIT_TYPE UnitType
        {
            get { return eventInfo.m_nUnitType; }
        }

        public string EventKey
        {
            get { return eventInfo.m_strExtKey; }
            set
            {
                eventInfo.m_strExtKey = value;
                RaisePropertyChanged("EventKey");
            }
        }

        public bool BExternal
        {
            get { return eventInfo.m_bExternal; }
        }

        public bool BEventAction
        {
            get { return eventInfo.m_bEventAction; }
            set { eventInfo.m_bEventAction = value; }
        }

        public int EventCode { get; set; }
        public bool IsEditableControlDescription { get; set; }
        public bool IsVisibleControl { get; set; }
    }
}
