/*
 * Lists four configuration operations: import, export, initialization and software upgrade.
 */
namespace ConfigurationManager.ViewModel
{
    public enum SETTING_MODE
    {
        IMPORT_CFG,
        EXPORT_CFG,
        INIT_CFG,
        SW_UPGRADE
    }
}
