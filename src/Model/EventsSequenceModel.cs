/*
 * Bindable row describing one entry in an events sequence: the device, its Guid, the event or
 * action name, its log type and its index. Each setter stores the value as given and raises a
 * change notification under the property's own name, so WPF bindings update; no value is checked.
 */
using System;
using ConfigurationManager.Infrastructure;
using CommonLib;

namespace ConfigurationManager.Model
{
    public class EventsSequenceModel : ObservableObject
    {
        private string deviceName;
        private string eventActionName;
        private Guid deviceUuid;
        private int eventIndex;
        private LOG_TYPE eventActionType;

        /// <summary>
        /// Only the two strings are initialised; the Guid, the index and the LOG_TYPE keep their
        /// default zero values until set.
        /// </summary>
        public EventsSequenceModel()
        {
            this.deviceName = "";
            this.eventActionName = "";
        }

        public string DeviceName
        {
            get { return deviceName; }
            set
            {
                deviceName = value;
                this.RaisePropertyChanged("DeviceName");
            }
        }

        public string EventActionName
        {
            get { return eventActionName; }
            set
            {
                eventActionName = value;
                this.RaisePropertyChanged("EventActionName");
            }
        }

        public LOG_TYPE EventActionType
        {
            get { return eventActionType; }
            set
            {
                eventActionType = value;
                this.RaisePropertyChanged("EventActionType");
            }
        }

        public Guid DeviceUuid
        {
            get { return deviceUuid; }
            set
            {
                deviceUuid = value;
                this.RaisePropertyChanged("DeviceUuid");
            }
        }

        public int EventIndex
        {
            get { return eventIndex; }
            set
            {
                eventIndex = value;
                this.RaisePropertyChanged("EventIndex");
            }
        }

    }

}
