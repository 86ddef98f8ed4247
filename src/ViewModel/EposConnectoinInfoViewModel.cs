/*
 * Connection-info view model for a unit, adding nothing to its base.
 */
namespace ConfigurationManager.ViewModel {
	
	public class EposConnectoinInfoViewModel : DeviceConnectionInfoBaseViewModel {
		public EposConnectoinInfoViewModel(ConfigurationManager.Model.UnitModel selectedUnit) : base(selectedUnit) {
		}

	}

}
