using ConfigurationManager.Model;

namespace ConfigurationManager.ViewModel
{
    public class TransactionServerConnectionInfoViewModel : DeviceConnectionInfoBaseViewModel
    {
        public TransactionServerConnectionInfoViewModel(UnitModel selectedUnit) : base(new TransactionServerModel(selectedUnit.BaseUnit))
        {
        }
    }
}
