using System.Text.RegularExpressions;
using CommonLib;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;

namespace ConfigurationManager.Infrastructure
{
    public partial class CMCommUtil
    {
        public static bool IsFederationRequiredForDevices { get; set; }

        public static bool IsValidIP(string ip)
        {
            return ip != null && Regex.IsMatch(ip, @"^((25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)\.){3}(25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)$");
        }

        public static bool IsValidMAC(string mac)
        {
            return mac != null && Regex.IsMatch(mac, "^([0-9A-Fa-f]{2}[:-]){5}[0-9A-Fa-f]{2}$");
        }

        // A device or channel shows whether it is connected; other items have no icon.
        public static string GetTreeHeaderImageString(EnhancedTreeViewItem item)
        {
            BaseUnit unit = (item as UnitModel)?.BaseUnit;
            if (!(unit is CommonLib.Channels.BaseComponent || unit is BaseChannel))
                return null;
            return "/ConfigurationManager;component/Images/Tree/" + ((unit.Status & ENTITY_STATUS.CONNECTED) == ENTITY_STATUS.CONNECTED ? "Connected" : "Disconnected") + ".png";
        }

        public static void MoveGoogleMapControl(bool isVisible)
        {
            Unity.UnityContainerExtensions.Resolve<IMessengerService>(App.GetContainer()).MoveGoogleMapControl(isVisible);
        }
    }
}
