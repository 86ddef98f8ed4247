using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.View
{
    public partial class SystemManagementLicenseView : UserControl
    {
        private readonly IMessengerService messenger;

        public SystemManagementLicenseView()
        {
            InitializeComponent();

            messenger = App.GetContainer().Resolve<IMessengerService>();
            messenger.Messenger.Register<Message>("SetLicenseTree", OnSetLicenseTree);
            Unloaded += (s, e) => messenger.Messenger.DeRegister("SetLicenseTree", new Action<Message>(OnSetLicenseTree));
            // The view model asks in StartService, before this view exists; the answer to that may come first.
            Loaded += (s, e) => App.GetContainer().Resolve<IConfigurationMan>().RequestCall(REQ_TYPE.REQ_GET_LICENSE_INFO, SUB_REQ_TYPE.UNIT_UNDEFINE, new List<BaseObj>());
        }

        // ConfigurationMan publishes on the UI thread; a licence hangs under the licence whose Uuid is its ParentUuid.
        private void OnSetLicenseTree(Message message)
        {
            List<License> licenses = (List<License>)message.Payload;
            xLicenseTree.Items.Clear();
            foreach (License license in licenses.Where(l => l.ParentUuid == Guid.Empty || !licenses.Any(p => p.Uuid == l.ParentUuid)))
                xLicenseTree.Items.Add(MakeItem(license, licenses));
        }

        private TreeViewItem MakeItem(License license, List<License> licenses)
        {
            var item = new TreeViewItem { Header = license.Uuid, IsExpanded = true, Foreground = Foreground };
            foreach (License child in licenses.Where(l => license.Uuid != Guid.Empty && l.ParentUuid == license.Uuid))
                item.Items.Add(MakeItem(child, licenses));
            return item;
        }
    }
}
