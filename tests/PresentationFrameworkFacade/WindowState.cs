// Test-only facade: Mono has no PresentationFramework, and IMessengerService names WindowState in one signature,
// so no messenger can load under Mono without this enum. The product never loads this assembly.
namespace System.Windows
{
    public enum WindowState
    {
        Normal,
        Minimized,
        Maximized
    }
}
