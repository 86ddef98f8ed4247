// Stands in for DllGoogleMapViewerMan's map-file transfer (GoogleMapFileManagemenet, GoogleMapFileIndex): the map file
// is sent to and fetched from the management server as FILE_MANAGE requests (done when the request call returns);
// locally it lives in GMapConstSet's folders.
using System.Collections.Generic;
using System.IO;
using CommonLib;
using CommonLib.Control;
using DllGoogleMapViewerMan.Common;

namespace DllGoogleMapViewerMan
{
    // The server's index of the saved map file, as a download answers it: 0 until there is one (GMapManagementView then saves an empty map).
    public static class GoogleMapFileIndex
    {
        public static int m_nGoogleCapIndex;
    }

    public class GoogleMapFileManagemenet
    {
        public string m_strGMapControlXml = Path.GetFileName(GMapConstSet.GMapControlFullPath);
        public string m_strGoogleCapFileName = Path.GetFileName(GMapConstSet.GMapControlFullPath);

        // An upload carries the file written; a download (SUB_REQ_TYPE.DOWNLOAD) the path the server writes its file to.
        internal static RequestObj CreateRequest(SUB_REQ_TYPE sub, string path)
        {
            var ctrl = new FileManageCtrl();
            ctrl.m_lstFile.Add(new FileManageCtrl.FileItem { m_nFileType = FILE_TYPE.GOOGLE_MAP, m_nIndex = GoogleMapFileIndex.m_nGoogleCapIndex, m_strFilePath = path });
            return new RequestObj(REQ_TYPE.FILE_MANAGE, sub) { m_lstData = new List<BaseObj> { ctrl } };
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
            return CreateRequest(SUB_REQ_TYPE.DOWNLOAD, GMapConstSet.GMapGoogleMapPath + m_strGoogleCapFileName);
        }

        // Called with the download just sent, which the server answered in place: its index is taken over.
        public void OnResponse(RequestObj resObj)
        {
            GoogleMapFileIndex.m_nGoogleCapIndex = ((FileManageCtrl)resObj.m_lstData[0]).m_lstFile[0].m_nIndex;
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
