// Stand-in for the vendor libraries the program imports but takes no type from.
// A namespace is seen from another assembly only when it holds a type, hence the internal markers.
namespace ScheduleBackupCommonLib { internal static class NamespaceMarker { } }
namespace CommonModuleLib { internal static class NamespaceMarker { } }
namespace CommonModuleLib.Logic.GaurdManage { internal static class NamespaceMarker { } }
namespace TransactionStatusManaged { internal static class NamespaceMarker { } }
namespace Infrastructure.Diagnostics { internal static class NamespaceMarker { } }
