using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Model
{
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
    }
}
