// Stands in for PanoramaLayout (the vendor's panorama stitcher): it captures a frame per PTZ step through the view's
// capture delegate, reports progress and lays the frames side by side into PanoramaMap.jpg. Also CommonMenuControlLib's
// BGRA-to-bitmap helper, which the stitcher uses too.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using CommonLib;
using CommonLib.Channels;
using PanoramaLayout;

namespace PanoramaLayout
{
    public delegate int RequestDelegate(ref RequestObj reqObj);

    public class PanoImage
    {
        public byte[] m_btFrame;
        public int m_nBufferSize;
        public int m_nHeight;
        public int m_nWidth;
    }

    public class PanoProgressInfo
    {
        public enum ERROR_CODE { NONE, BGR_ERR, INIT_ERR, ADD_IMAGE_ERR, CREATE_ERR }

        public enum ProgressStatus { BGR_STAGE, ADD_IAMGE_STAGE, STICH_STAGE, CREATE_STAGE }

        public ERROR_CODE ErrorCode;
        public ProgressStatus progressStat;
        public int nPerProgress;
        public int nCurrentImageIndex;
        public int nTotalImageCount;
    }
}

namespace CommonMenuControlLib
{
    public static class CommonFunction
    {
        public static Bitmap CopyDataToBitmap(int width, int height, byte[] data)
        {
            var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
            Marshal.Copy(data, 0, bits.Scan0, Math.Min(data.Length, bits.Stride * height));
            bitmap.UnlockBits(bits);
            return bitmap;
        }
    }
}

// In namespace ConfigurationManager, not PanoramaLayout: the program imports a namespace PanoramaLayoutMediator.Manager,
// and a global namespace of that name would hide a type of the same name imported by a using (CS0118).
namespace ConfigurationManager
{
    public class PanoramaLayoutMediator
    {
        public enum PanoramaInfoErrorCode { SUCCESS, INVALID_RANGE, PATH_ERROR }

        private volatile bool m_bStop;

        public Func<Guid, PanoImage> del_ImageCapture;
        public Action<bool> del_RevProgressPanoImage;
        public Action<bool> del_EndCreatePanoLayout;
        public Action<PanoProgressInfo> del_SendProgressInfo;

        public PanoramaLayoutMediator(RequestDelegate request)
        {
        }

        public string GetFilePath()
        {
            return Path.Combine(Path.GetTempPath(), "Panorama");
        }

        public byte[] ConvertBGRAImage(Bitmap bitmap)
        {
            BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            var data = new byte[bits.Stride * bitmap.Height];
            Marshal.Copy(bits.Scan0, data, 0, data.Length);
            bitmap.UnlockBits(bits);
            return data;
        }

        public PanoramaInfoErrorCode SetCreatePanoramaPath(Layout layout, bool manual)
        {
            PanoramaInfo info = layout.m_PanoramaInfo;
            if (info.m_nPanMoveValue <= 0 || info.m_nTiltMoveValue <= 0 || info.m_nEndPanAngle < info.m_nStartPanAngle || info.m_nEndTiltAngle < info.m_nStartTiltAngle)
            {
                return PanoramaInfoErrorCode.INVALID_RANGE;
            }
            Directory.CreateDirectory(GetFilePath());
            return PanoramaInfoErrorCode.SUCCESS;
        }

        public void StartCreatePanoramaLayout(Layout layout, int width, int height)
        {
            m_bStop = false;
            new Thread(() => Create(layout.m_PanoramaInfo, width, height)) { IsBackground = true }.Start();
        }

        public void StopCreatePanoramaLayout()
        {
            m_bStop = true;
        }

        // The stand-in sends no PTZ moves, so there is no answer to wait for.
        public void OnResponse(RequestObj resObj)
        {
        }

        private void Create(PanoramaInfo info, int width, int height)
        {
            int cols = Math.Max(1, (info.m_nEndPanAngle - info.m_nStartPanAngle) / Math.Max(1, info.m_nPanMoveValue) + 1);
            int rows = Math.Max(1, (info.m_nEndTiltAngle - info.m_nStartTiltAngle) / Math.Max(1, info.m_nTiltMoveValue) + 1);
            int total = cols * rows;
            width = Math.Max(1, width / 4);
            height = Math.Max(1, height / 4);
            try
            {
                using (var panorama = new Bitmap(cols * width, rows * height))
                using (var g = Graphics.FromImage(panorama))
                {
                    for (int i = 0; i < total && !m_bStop; i++)
                    {
                        PanoImage image = del_ImageCapture?.Invoke(info.m_nPanoramaCamGUID);
                        if (image == null || image.m_btFrame == null)
                        {
                            Report(PanoProgressInfo.ERROR_CODE.ADD_IMAGE_ERR, PanoProgressInfo.ProgressStatus.ADD_IAMGE_STAGE, i, total);
                            return;
                        }
                        using (var frame = CommonMenuControlLib.CommonFunction.CopyDataToBitmap(image.m_nWidth, image.m_nHeight, image.m_btFrame))
                        {
                            g.DrawImage(frame, i % cols * width, i / cols * height, width, height);
                        }
                        Report(PanoProgressInfo.ERROR_CODE.NONE, PanoProgressInfo.ProgressStatus.ADD_IAMGE_STAGE, i + 1, total);
                    }
                    if (m_bStop)
                    {
                        return;
                    }
                    Report(PanoProgressInfo.ERROR_CODE.NONE, PanoProgressInfo.ProgressStatus.STICH_STAGE, total, total);
                    Directory.CreateDirectory(GetFilePath());
                    panorama.Save(Path.Combine(GetFilePath(), "PanoramaMap.jpg"), ImageFormat.Jpeg);
                }
                del_RevProgressPanoImage?.Invoke(true);
                Report(PanoProgressInfo.ERROR_CODE.NONE, PanoProgressInfo.ProgressStatus.CREATE_STAGE, total, total);
            }
            catch (Exception)
            {
                Report(PanoProgressInfo.ERROR_CODE.CREATE_ERR, PanoProgressInfo.ProgressStatus.CREATE_STAGE, 0, total);
            }
        }

        private void Report(PanoProgressInfo.ERROR_CODE error, PanoProgressInfo.ProgressStatus stage, int index, int total)
        {
            del_SendProgressInfo?.Invoke(new PanoProgressInfo
            {
                ErrorCode = error,
                progressStat = stage,
                nCurrentImageIndex = index,
                nTotalImageCount = total,
                nPerProgress = total == 0 ? 0 : (stage == PanoProgressInfo.ProgressStatus.CREATE_STAGE ? 100 : index * 90 / total)
            });
        }
    }
}
