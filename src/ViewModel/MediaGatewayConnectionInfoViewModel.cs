using ConfigurationManager.Model;

namespace ConfigurationManager.ViewModel
{
    public class MediaGatewayConnectionInfoViewModel : DeviceConnectionInfoBaseViewModel
    {
        public MediaGatewayConnectionInfoViewModel(UnitModel selectedUnit) : base(new MediaGatewayModel(selectedUnit.BaseUnit))
        {
        }
    }
}
