using CommonLib;
using CommonLib.Control;

namespace ConfigurationManager.ViewModel
{
    // the same pop-up for a recording server: the request goes to it as a MediaServerConfig action
    public class MediaServerImportExportUpdateViewModel : DeviceImportExportUpdateViewModel
    {
        protected override void Export()
        {
            RequestAction(MsReqType.ACTION_CFG_EXPORT, SUB_REQ_TYPE.MEDIASERVER_CONFIG, "ResConfigMSExport");
        }

        protected override void Import()
        {
            RequestAction(MsReqType.ACTION_CFG_IMPORT, SUB_REQ_TYPE.MEDIASERVER_CONFIG, "ResConfigMSImport");
        }

        protected override void Update()
        {
            RequestAction(MsReqType.ACTION_CFG_SW_UPGRADE, (SUB_REQ_TYPE)MsSubReqType.SW_UPGRADE, "ResConfigMSSWUpgrade");
        }

        private void RequestAction(MsReqType action, SUB_REQ_TYPE subReqType, string answer)
        {
            MediaServerConfig config = new MediaServerConfig();
            config.m_nMsCommand = (uint)action;
            config.m_strXmlData = FilePath;
            Request(REQ_TYPE.RES_MS_CONFIG, subReqType, config, answer);
        }
    }
}
