/*
 * Edits the connection details of an external device before registration. It wraps the given
 * unit's BaseUnit in a new DeviceModel for the base view model, and works out once whether this is
 * a modify page. It also exposes MAC-entry and password properties to the bound view.
 */
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Model;
using System;

namespace ConfigurationManager.ViewModel
{
    #region ExternalDeviceConnectionInfoViewModel
    public class ExternalDeviceConnectionInfoViewModel : DeviceConnectionInfoBaseViewModel
    {
        private bool isModifyPage;
        /// <summary>
        /// Protected so derived view models can set the flag directly without raising a change
        /// notification.
        /// </summary>
        protected bool isMACEnabled = false;

        #region Constructor

        public ExternalDeviceConnectionInfoViewModel(UnitModel selectedUnit)
            : base(new DeviceModel(selectedUnit.BaseUnit), null)
        {
            // A non-empty UID means the unit already exists, so the page is for modifying it;
            // Guid.Empty means a new registration. The value is fixed here and its setter raises
            // no change notification.
            IsModifyPage = (selectedUnit.UID != Guid.Empty);
        }
        #endregion Constructor

        #region Property
        public bool IsModifyPage
        {
            get { return isModifyPage; }
            set { isModifyPage = value; }
        }

        public bool IsMACEnabled
        {
            get { return isMACEnabled; }
            set
            {
                isMACEnabled = value;
                this.RaisePropertyChanged("IsMACEnabled");
            }
        }

        public string Password
        {
            // The password lives on the DeviceModel behind SelectedUnit rather than on this view
            // model, so it travels with the unit's data.
            get { return (SelectedUnit as DeviceModel).Password; }
            set
            {
                (this.SelectedUnit as DeviceModel).Password = value;
                this.RaisePropertyChanged("Password");
            }
        }
        #endregion Property
    }
    #endregion Class for External Device Registration
}
