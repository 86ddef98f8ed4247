/*
 * Presents one video profile of a unit for editing, with option lists for combo boxes derived from
 * the profile's codec capabilities. The option lists and limits read the first entry of
 * m_VideoGetInfo.m_lstCodecInfo through CodecInfo and give an empty list or 0 when there is none.
 * Resolution-dependent values also use m_nResolutionValue as a one-based index into that entry's
 * resolution list. Each list getter builds a new collection on every read, so edits to a returned
 * collection are not kept.
 */
using System;
using System.Collections.Generic;

using System.Collections.ObjectModel;

using CommonLib.Control;
using CommonLib;

namespace ConfigurationManager.Model
{
    public class VideoModel : UnitModel
    {
        public VideoModel(VideoProfileInfo videoInfo, BaseUnit unit)
        {
            this.BaseUnit = unit;
            this.videoProfileInfo = videoInfo;
            unitModelType = true;
        }
        public VideoProfileInfo videoProfileInfo;
        /// <summary>
        /// The setter casts to UInt16, so in the default unchecked context only the low 16 bits are
        /// kept: 65537 becomes 1.
        /// </summary>
        public UInt32 ProfileID { get { return videoProfileInfo.m_nProfile; } set { videoProfileInfo.m_nProfile = (UInt16)value; } }
        /// <summary>
        /// Shows the profile number as text; the setter discards its value.
        /// </summary>
        public string Name { get { return videoProfileInfo.m_nProfile.ToString();} set{} }        
        public CODEC_TYPE VideoCodec { get { return videoProfileInfo.m_nVideoCodec; } set { videoProfileInfo.m_nVideoCodec = value; } }

        public CodecInfo CodecInfo
        {
            // Returns the first codec entry, or null when the list is empty; the later members
            // check for null, except BitrateValue.
            get { if(videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo.Count>0)
                return videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0]; return null; }
        }
        public ObservableCollection<String> LstResolution
        {
            get {
                    ObservableCollection<String> res = new ObservableCollection<string>();
                    if (CodecInfo != null)
                    {
                        List<CameraResolution> lstRes = CodecInfo.m_lstResolutionInfo;

                        for (int i = 0; i < lstRes.Count; i++)
                        {
                            // Each resolution becomes text such as "1920 * 1080".
                            res.Add(lstRes[i].m_nWidth + " * " + lstRes[i].m_nHeight);
                        }
                    }
                    return res;
            }
            
        }
        public ObservableCollection<String> LstFrameRate
        {
            get {
                ObservableCollection<String> res = new ObservableCollection<string>();
                    if (CodecInfo != null)
                    {
                        List<UInt16> lstRes = CodecInfo.m_lstFrameRateInfo;
                        for (int i = 0; i < lstRes.Count; i++)
                        {
                            // Frame rates are divided by 1000 with integer division, so 30000
                            // shows as 30 and 7500 as 7.
                            res.Add((lstRes[i]/1000).ToString());
                        }
                    }
                    return res;
            }
        }
        public ObservableCollection<String> LstFrameRate_MaxFR
        {
            get
            {
                ObservableCollection<String> res = new ObservableCollection<string>();
                if (CodecInfo != null)
                {
                    List<CameraResolution> lstRes = CodecInfo.m_lstResolutionInfo;
                    if (lstRes.Count > 0)
                    {
                        // m_nResolutionValue is one-based and must lie between 1 and the list
                        // count; a value of 2 selects lstRes[1]. A stored maximum of 25000 then
                        // gives the choices 1 to 25.
                        CameraResolution resinfo = lstRes[CodecInfo.m_nResolutionValue-1];
                        UInt32 maxframe = resinfo.m_nMaxFramerate/1000;
                        for (UInt32 i = 1; i <= maxframe; i++)
                            res.Add(i.ToString());
                    }

                }
                return res;
            }
        }
        public ObservableCollection<String> LstQuality
        {
            get {
                 ObservableCollection<String> res = new ObservableCollection<string>();
                    if (CodecInfo != null)
                    {
                        UInt16 count = CodecInfo.m_nQualityCount;
                        // Choices run from 1 to m_nQualityCount; a count of 0 gives an empty list.
                        for (int i = 1; i <= count; i++)
                        {
                            res.Add(i.ToString());
                        }
                    }
                    return res;
            }
        }
        public ObservableCollection<String> LstCompress
        {
            get {
                ObservableCollection<String> res = new ObservableCollection<string>();
                    if (CodecInfo != null)
                    {
                        UInt16 count = CodecInfo.m_nCompressCount;
                        // With a single compression level, the list holds only the current
                        // m_nCompressValue; otherwise it lists 1 to the count, and a count of 0
                        // gives an empty list.
                        if (count==1)
                        {
                            res.Add(videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nCompressValue.ToString());
                        }
                        else
                        {
                            for (int i = 1; i <= count; i++)
                            {
                                res.Add(i.ToString());
                            }
                        }
                        
                    }
                    return res;
            }
        }

        //******** BitrateControl  *******************************//
        public UInt16 BitrateCount { get {
            if (CodecInfo != null)
                return CodecInfo.m_nBitrateControlCount;

            return 0;
        } }
        public ObservableCollection<String> LstBitrateCtrl
        {
            get 
            {
                ObservableCollection<String> res = new ObservableCollection<string>();
                if (CodecInfo != null)
                {
                    if (CodecInfo.m_nBitrateControlCount == 0)
                        return res;

                    // Only a count of exactly 2 offers VBR and CBR; any other count, including 1,
                    // returns an empty list.
                    if (CodecInfo.m_nBitrateControlCount == 2)
                    {
                        res.Add("VBR");
                        res.Add("CBR");
                    }
                     
                }
                return res;
            }
        }
        /// <summary>
        /// Indexes m_lstCodecInfo[0] directly, so it needs at least one codec entry; with none, the
        /// list indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public UInt32 BitrateValue { get { return videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue; } set { videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue = value; RaisePropertyChanged("BitrateValue"); } }

        /// <summary>
        /// The four CBR and VBR limits read the selected resolution through the same one-based
        /// m_nResolutionValue as LstFrameRate_MaxFR, and return 0 when there is no codec entry or
        /// no resolution.
        /// </summary>
        public uint m_nMinCBRBitrate
        {
            get
            {
                if (this.CodecInfo == null)
                    return 0;

                List<CameraResolution> lstRes = CodecInfo.m_lstResolutionInfo;
                if (lstRes.Count > 0)
                {
                    CameraResolution resinfo = lstRes[CodecInfo.m_nResolutionValue-1];
                    return resinfo.m_nMinCBRBitrate;
                }

                return 0;
                
            }
        }
        public uint m_nMaxCBRBitrate
        {
            get
            {
                if (this.CodecInfo == null)
                    return 0;

                List<CameraResolution> lstRes = CodecInfo.m_lstResolutionInfo;
                if (lstRes.Count > 0)
                {
                    CameraResolution resinfo = lstRes[CodecInfo.m_nResolutionValue-1];
                    return resinfo.m_nMaxCBRBitrate;
                }

                return 0;                
            }
        }
        public uint m_nMinVBRBitrate
        {
            get 
            {
                if (this.CodecInfo == null)
                    return 0;

                List<CameraResolution> lstRes = CodecInfo.m_lstResolutionInfo;
                if (lstRes.Count > 0)
                {
                    CameraResolution resinfo = lstRes[CodecInfo.m_nResolutionValue-1];
                    return resinfo.m_nMinVBRBitrate;
                }

                return 0;
            }
        }
        public uint m_nMaxVBRBitrate
        {
            get 
            {
                if (this.CodecInfo == null)
                    return 0;

                List<CameraResolution> lstRes = CodecInfo.m_lstResolutionInfo;
                if (lstRes.Count > 0)
                {
                    CameraResolution resinfo = lstRes[CodecInfo.m_nResolutionValue-1];
                    return resinfo.m_nMaxVBRBitrate;
                }
                return 0;                
            }
        }

        //******** BitrateControl  *******************************//

        public ObservableCollection<String> LstGOP
        {
            get
            {
                ObservableCollection<String> res = new ObservableCollection<string>();
                if (CodecInfo != null)
                {
                    int minG = CodecInfo.m_nGOPSizeMin;
                    int maxG = CodecInfo.m_nGOPSizeMax;
                    // Lists every GOP size from min to max inclusive, so 1 to 30 gives 30 entries;
                    // a min above the max gives an empty list.
                    for (int i = minG; i <= maxG; i++)
                        res.Add(i.ToString());
                }
                return res;
            }
        }
    }
}
