// Stands in for DllGoogleMapViewerMan's map-file transfer (GoogleMapFileManagemenet, GoogleMapFileIndex): the map file
// is sent to and fetched from the management server as FILE_MANAGE requests; locally it lives in GMapConstSet's folders.
using System.Collections.Generic;
using System.IO;
using CommonLib;
using CommonLib.Control;
using DllGoogleMapViewerMan.Common;

namespace DllGoogleMapViewerMan
{
    // The index of the saved map file: 0 until there is one (GMapManagementView then saves an empty map).
    public static class GoogleMapFileIndex
    {
        public static int m_nGoogleCapIndex = File.Exists(GMapConstSet.GMapControlFullPath) ? 1 : 0;
    }

    public class GoogleMapFileManagemenet
    {
        public string m_strGMapControlXml = Path.GetFileName(GMapConstSet.GMapControlFullPath);
        public string m_strGoogleCapFileName = Path.GetFileName(GMapConstSet.GMapControlFullPath);

        internal static RequestObj CreateRequest(int index)
        {
            var ctrl = new FileManageCtrl();
            ctrl.m_lstFile.Add(new FileManageCtrl.FileItem { m_nFileType = FILE_TYPE.GOOGLE_MAP, m_nIndex = index });
            return new RequestObj(REQ_TYPE.FILE_MANAGE) { m_lstData = new List<BaseObj> { ctrl } };
        }

        public void ClearDirectory()
        {
            foreach (string file in Directory.GetFiles(GMapConstSet.GMapDataPath))
            {
                File.Delete(file);
            }
        }

        public RequestObj Get_ReqFileDownload(GMapApplicationType type)
        {
            return CreateRequest(GoogleMapFileIndex.m_nGoogleCapIndex);
        }

        // Called with the request just sent, which carries GoogleMapFileIndex's own index: nothing to take over.
        public void OnResponse(RequestObj resObj)
        {
        }

        public void ExtractFiles(string fromFile, string toDir)
        {
            if (File.Exists(fromFile))
            {
                File.Copy(fromFile, Path.Combine(toDir, Path.GetFileName(fromFile)), true);
            }
        }
    }
}
