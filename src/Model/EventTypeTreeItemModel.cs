using System;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.Model
{
    // The check of an output (relay, camera) in the Event Action screen's Devices tree, kept in the device's UnitModel.Tag.
    public class EventTypeTreeItemModel : EnhancedTreeViewItem
    {
        public enum EventNodeType
        {
            Event,
            AlarmOutOn,
            AlarmOutOff,
            PresetNum,
            PresetNum_HomePosition,
            TourNum,
            Swing_AutoPanNum,
            Group_ScanNum,
            RecordingTime
        }

        private readonly IMessengerService messenger;
        private bool isChecked;

        public EventTypeTreeItemModel(Guid uid, bool isChecked)
        {
            this.messenger = App.GetContainer().Resolve<IMessengerService>();
            UID = uid;
            this.isChecked = isChecked;
        }

        public override Guid UID { get; set; }

        public EventNodeType NodeType { get; set; }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                RaisePropertyChanged("IsChecked");
                messenger.UpdateCheckedOutputTree(UID.ToString());
            }
        }
    }
}
