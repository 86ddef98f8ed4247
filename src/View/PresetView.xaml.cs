using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.View
{
    public partial class PresetView : UserControl
    {
        private readonly IMessengerService messenger;
        private Guid shownCamera = Guid.Empty;

        public PresetView()
        {
            InitializeComponent();

            messenger = App.GetContainer().Resolve<IMessengerService>();
            // The XScreen's messages: PresetViewModel asks it for the mask mode and the drawn masks, and learns the tile status from it.
            Loaded += (s, e) =>
            {
                messenger.Messenger.Register<Message>("AfterSelectedUnitFromAssignSiteTree", OnSelectedUnit);
                messenger.Messenger.Register<Message>("SetXScreenMaskMode", m => xScreen.SetMaskMode((int)m.Payload == 0));
                messenger.Messenger.Register<Message>("ReqXScreenMaskSettings", m => messenger.ResXScreenMaskSettings(xScreen.GetMaskFigures()));
            };
            Unloaded += (s, e) => messenger.Messenger.DeRegister(this);
        }

        // The XScreen shows the camera picked in the tree and reports its tile status, upon which the view model asks for the presets.
        private void OnSelectedUnit(Message message)
        {
            UnitModel unit = message.Payload as UnitModel;
            if (unit == null || unit.UnitType != typeof(Camera))
                return;
            xScreen.MediaClose_WithCamUID(shownCamera);
            shownCamera = unit.UID;
            List<MediaReq> reqs = new List<MediaReq> { new MediaReq { Uuid = unit.UID, m_nStreamType = STREAM_TYPE.STREAM_TYPE_MULTICAST } };
            xScreen.MediaOpen_FromEmptyTile(ref reqs, false, false);
            messenger.ResGetTileStatus(xScreen.GetTileStatusFromCamUID(unit.UID));
        }

        private void OnPIrisLostFocus(object sender, RoutedEventArgs e)
        {
            messenger.RequestPIris(((TextBox)sender).Text);
        }
    }
}
