using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommonLib;
using CommonLib.Channels.Entities;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using CameraUnit = CommonLib.Channels.Camera;

namespace ConfigurationManager.Model
{
    // One row of the camera-resolution grid: the camera's switches and, per stream (High, Low, Mobile, Rec, VA, ER), a working copy
    // of the video profile it uses. Edits go to the copies; IsChanged* compare them with the state taken at creation or InitChanged.
    public class CameraResolutionModel : ObservableObject
    {
        #region -- Field --
        const int H = 0, L = 1, M = 2, R = 3, VA = 4, ER = 5;
        const int SRC = 0, RES = 1, FR = 2, QUA = 3, CMP = 4, BRC = 5, GOP = 6;
        static readonly string[] Sfx = { "", "_Low", "_Mobile", "_Rec", "_VA", "_ER" };
        static readonly string[] Stream = { "High", "Low", "Mobile", "Rec", "VA", "ER" };
        static readonly string[] Field = { "LiveVideoSource", "Resolution", "FrameRate", "Quality", "Compress", "BitrateCtrl", "GOP" };
        static readonly PROFILE_TYPE[] Profile = { PROFILE_TYPE.PT_PRIMARY, PROFILE_TYPE.PT_SECOND, PROFILE_TYPE.PT_MOBILE, PROFILE_TYPE.PT_QUADVIEW, PROFILE_TYPE.PT_PRIMARY, PROFILE_TYPE.PT_EVENT_REC };

        readonly string strNotSupported = TranslationManager.Instance.Translate("IDS_CMS_NOT_SUPPORTED") as string;
        readonly List<VideoModel> profiles;
        readonly VideoModel[] videos = new VideoModel[6];
        readonly int[] frameRates = new int[6];
        readonly string[] org = new string[7];
        CameraModel camera;
        string cameraName, parentDeviceName, recordHDDValue, recordMbpsValue;
        #endregion

        public CameraResolutionModel(UnitModel camera, Dictionary<Guid, BaseEntity> entities)
        {
            CameraOrg = new CameraModel(camera.BaseUnit, entities);
            this.camera = new CameraModel(camera.BaseUnit.Copy(), entities);
            cameraName = camera.NameWithoutIP;
            profiles = ((camera.Tag as List<VideoModel>) ?? new List<VideoModel>()).OrderBy(v => v.ProfileID).ToList();
            for (int s = H; s <= ER; s++)
                SelectProfile(s, profiles.FindIndex(v => v.ProfileID == ProfileOf(s)));
            InitChanged();
        }

        #region -- Property --
        public CameraModel Camera { get { return camera; } set { camera = value; RaisePropertyChanged("Camera"); } }
        public CameraModel CameraOrg { get; private set; }
        public string CameraName { get { return cameraName; } set { cameraName = value; RaisePropertyChanged("CameraName"); } }
        public string ParentDeviceName { get { return parentDeviceName; } set { parentDeviceName = value; RaisePropertyChanged("ParentDeviceName"); } }
        public string RecordHDDValue { get { return recordHDDValue; } set { recordHDDValue = value; RaisePropertyChanged("RecordHDDValue"); } }
        public string RecordMbpsValue { get { return recordMbpsValue; } set { recordMbpsValue = value; RaisePropertyChanged("RecordMbpsValue"); } }

        public VideoModel Video_High { get { return videos[H]; } }
        public VideoModel Video_Low { get { return videos[L]; } }
        public VideoModel Video_Mobile { get { return videos[M]; } }
        public VideoModel Video_Rec { get { return videos[R]; } }
        public VideoModel Video_VA { get { return videos[VA]; } }
        public VideoModel Video_ER { get { return videos[ER]; } }

        public int Cbo_Video_SelIdx { get { return Unit.m_bVideoOn ? 1 : 0; } set { Unit.m_bVideoOn = value == 1; CameraEdited("Cbo_Video_SelIdx"); } }
        public int Cbo_Audio_SelIdx { get { return Unit.m_bAudioOn ? 1 : 0; } set { Unit.m_bAudioOn = value == 1; CameraEdited("Cbo_Audio_SelIdx"); } }
        public int Cbo_Covert_SelIdx { get { return Unit.m_bCovert ? 1 : 0; } set { Unit.m_bCovert = value == 1; CameraEdited("Cbo_Covert_SelIdx"); } }
        public int Cbo_Multicast_SelIdx
        {
            get { return Unit.m_nPtclType == MEDIA_PROTOCOL_TYPE.TYPE_TCP_UDP_MULTICAST ? 1 : 0; }
            set
            {
                MEDIA_PROTOCOL_TYPE orgType = ((CameraUnit)CameraOrg.Unit).m_nPtclType;
                Unit.m_nPtclType = value == 1 ? MEDIA_PROTOCOL_TYPE.TYPE_TCP_UDP_MULTICAST
                    : orgType != MEDIA_PROTOCOL_TYPE.TYPE_TCP_UDP_MULTICAST ? orgType : MEDIA_PROTOCOL_TYPE.TYPE_TCP;
                CameraEdited("Cbo_Multicast_SelIdx");
            }
        }
        public bool IsEnabledAudioType { get { return ((long)camera.UnitCap & 32L) == 32L; } }

        public ObservableCollection<string> LstLiveVideoSource { get { return WithDefault(profiles.Select(v => v.ProfileID.ToString("00"))); } }
        public ObservableCollection<string> LstResolution { get { return List(H, RES); } }
        public ObservableCollection<string> LstResolution_Low { get { return List(L, RES); } }
        public ObservableCollection<string> LstResolution_Mobile { get { return List(M, RES); } }
        public ObservableCollection<string> LstResolution_Rec { get { return List(R, RES); } }
        public ObservableCollection<string> LstResolution_ER { get { return List(ER, RES); } }
        public ObservableCollection<string> LstFrameRate { get { return List(H, FR); } }
        public ObservableCollection<string> LstFrameRate_Low { get { return List(L, FR); } }
        public ObservableCollection<string> LstFrameRate_Mobile { get { return List(M, FR); } }
        public ObservableCollection<string> LstFrameRate_Rec { get { return List(R, FR); } }
        public ObservableCollection<string> LstFrameRate_ER { get { return List(ER, FR); } }
        public ObservableCollection<string> LstQuality { get { return List(H, QUA); } }
        public ObservableCollection<string> LstQuality_Low { get { return List(L, QUA); } }
        public ObservableCollection<string> LstQuality_Mobile { get { return List(M, QUA); } }
        public ObservableCollection<string> LstQuality_Rec { get { return List(R, QUA); } }
        public ObservableCollection<string> LstQuality_ER { get { return List(ER, QUA); } }
        public ObservableCollection<string> LstCompress { get { return List(H, CMP); } }
        public ObservableCollection<string> LstCompress_Low { get { return List(L, CMP); } }
        public ObservableCollection<string> LstCompress_Mobile { get { return List(M, CMP); } }
        public ObservableCollection<string> LstCompress_Rec { get { return List(R, CMP); } }
        public ObservableCollection<string> LstCompress_ER { get { return List(ER, CMP); } }
        public ObservableCollection<string> LstBitrateCtrl { get { return List(H, BRC); } }
        public ObservableCollection<string> LstBitrateCtrl_Low { get { return List(L, BRC); } }
        public ObservableCollection<string> LstBitrateCtrl_Mobile { get { return List(M, BRC); } }
        public ObservableCollection<string> LstBitrateCtrl_Rec { get { return List(R, BRC); } }
        public ObservableCollection<string> LstBitrateCtrl_ER { get { return List(ER, BRC); } }
        public ObservableCollection<string> LstGOP { get { return List(H, GOP); } }
        public ObservableCollection<string> LstGOP_Low { get { return List(L, GOP); } }
        public ObservableCollection<string> LstGOP_Mobile { get { return List(M, GOP); } }
        public ObservableCollection<string> LstGOP_Rec { get { return List(R, GOP); } }
        public ObservableCollection<string> LstGOP_ER { get { return List(ER, GOP); } }

        public int Cbo_LiveVideoSource_SelIdx { get { return GetIdx(H, SRC); } set { SetIdx(H, SRC, value); } }
        public int Cbo_LiveVideoSource_Low_SelIdx { get { return GetIdx(L, SRC); } set { SetIdx(L, SRC, value); } }
        public int Cbo_LiveVideoSource_Mobile_SelIdx { get { return GetIdx(M, SRC); } set { SetIdx(M, SRC, value); } }
        public int Cbo_LiveVideoSource_Rec_SelIdx { get { return GetIdx(R, SRC); } set { SetIdx(R, SRC, value); } }
        public int Cbo_LiveVideoSource_VA_SelIdx { get { return GetIdx(VA, SRC); } set { SetIdx(VA, SRC, value); } }
        public int Cbo_LiveVideoSource_ER_SelIdx { get { return GetIdx(ER, SRC); } set { SetIdx(ER, SRC, value); } }
        public int Cbo_Resolution_SelIdx { get { return GetIdx(H, RES); } set { SetIdx(H, RES, value); } }
        public int Cbo_Resolution_Low_SelIdx { get { return GetIdx(L, RES); } set { SetIdx(L, RES, value); } }
        public int Cbo_Resolution_Mobile_SelIdx { get { return GetIdx(M, RES); } set { SetIdx(M, RES, value); } }
        public int Cbo_Resolution_Rec_SelIdx { get { return GetIdx(R, RES); } set { SetIdx(R, RES, value); } }
        public int Cbo_Resolution_VA_SelIdx { get { return GetIdx(VA, RES); } set { SetIdx(VA, RES, value); } }
        public int Cbo_Resolution_ER_SelIdx { get { return GetIdx(ER, RES); } set { SetIdx(ER, RES, value); } }
        public int Cbo_FrameRate_SelIdx { get { return GetIdx(H, FR); } set { SetIdx(H, FR, value); } }
        public int Cbo_FrameRate_Low_SelIdx { get { return GetIdx(L, FR); } set { SetIdx(L, FR, value); } }
        public int Cbo_FrameRate_Mobile_SelIdx { get { return GetIdx(M, FR); } set { SetIdx(M, FR, value); } }
        public int Cbo_FrameRate_Rec_SelIdx { get { return GetIdx(R, FR); } set { SetIdx(R, FR, value); } }
        public int Cbo_FrameRate_VA_SelIdx { get { return GetIdx(VA, FR); } set { SetIdx(VA, FR, value); } }
        public int Cbo_FrameRate_ER_SelIdx { get { return GetIdx(ER, FR); } set { SetIdx(ER, FR, value); } }
        public int Cbo_Quality_SelIdx { get { return GetIdx(H, QUA); } set { SetIdx(H, QUA, value); } }
        public int Cbo_Quality_Low_SelIdx { get { return GetIdx(L, QUA); } set { SetIdx(L, QUA, value); } }
        public int Cbo_Quality_Mobile_SelIdx { get { return GetIdx(M, QUA); } set { SetIdx(M, QUA, value); } }
        public int Cbo_Quality_Rec_SelIdx { get { return GetIdx(R, QUA); } set { SetIdx(R, QUA, value); } }
        public int Cbo_Quality_VA_SelIdx { get { return GetIdx(VA, QUA); } set { SetIdx(VA, QUA, value); } }
        public int Cbo_Quality_ER_SelIdx { get { return GetIdx(ER, QUA); } set { SetIdx(ER, QUA, value); } }
        public int Cbo_Compress_SelIdx { get { return GetIdx(H, CMP); } set { SetIdx(H, CMP, value); } }
        public int Cbo_Compress_Low_SelIdx { get { return GetIdx(L, CMP); } set { SetIdx(L, CMP, value); } }
        public int Cbo_Compress_Mobile_SelIdx { get { return GetIdx(M, CMP); } set { SetIdx(M, CMP, value); } }
        public int Cbo_Compress_Rec_SelIdx { get { return GetIdx(R, CMP); } set { SetIdx(R, CMP, value); } }
        public int Cbo_Compress_VA_SelIdx { get { return GetIdx(VA, CMP); } set { SetIdx(VA, CMP, value); } }
        public int Cbo_Compress_ER_SelIdx { get { return GetIdx(ER, CMP); } set { SetIdx(ER, CMP, value); } }
        public int Cbo_BitrateCtrl_SelIdx { get { return GetIdx(H, BRC); } set { SetIdx(H, BRC, value); } }
        public int Cbo_BitrateCtrl_Low_SelIdx { get { return GetIdx(L, BRC); } set { SetIdx(L, BRC, value); } }
        public int Cbo_BitrateCtrl_Mobile_SelIdx { get { return GetIdx(M, BRC); } set { SetIdx(M, BRC, value); } }
        public int Cbo_BitrateCtrl_Rec_SelIdx { get { return GetIdx(R, BRC); } set { SetIdx(R, BRC, value); } }
        public int Cbo_BitrateCtrl_VA_SelIdx { get { return GetIdx(VA, BRC); } set { SetIdx(VA, BRC, value); } }
        public int Cbo_BitrateCtrl_ER_SelIdx { get { return GetIdx(ER, BRC); } set { SetIdx(ER, BRC, value); } }
        public int Cbo_GOP_SelIdx { get { return GetIdx(H, GOP); } set { SetIdx(H, GOP, value); } }
        public int Cbo_GOP_Low_SelIdx { get { return GetIdx(L, GOP); } set { SetIdx(L, GOP, value); } }
        public int Cbo_GOP_Mobile_SelIdx { get { return GetIdx(M, GOP); } set { SetIdx(M, GOP, value); } }
        public int Cbo_GOP_Rec_SelIdx { get { return GetIdx(R, GOP); } set { SetIdx(R, GOP, value); } }
        public int Cbo_GOP_VA_SelIdx { get { return GetIdx(VA, GOP); } set { SetIdx(VA, GOP, value); } }
        public int Cbo_GOP_ER_SelIdx { get { return GetIdx(ER, GOP); } set { SetIdx(ER, GOP, value); } }

        public string BitrateValue { get { return GetBitrate(H); } set { SetBitrate(H, value); } }
        public string Bitrate_Low_Value { get { return GetBitrate(L); } set { SetBitrate(L, value); } }
        public string Bitrate_Mobile_Value { get { return GetBitrate(M); } set { SetBitrate(M, value); } }
        public string Bitrate_Rec_Value { get { return GetBitrate(R); } set { SetBitrate(R, value); } }
        public string Bitrate_VA_Value { get { return GetBitrate(VA); } set { SetBitrate(VA, value); } }
        public string Bitrate_ER_Value { get { return GetBitrate(ER); } set { SetBitrate(ER, value); } }

        public bool IsEnabledCompress { get { return CanCompress(H); } }
        public bool IsEnabledCompress_Low { get { return CanCompress(L); } }
        public bool IsEnabledCompress_Mobile { get { return CanCompress(M); } }
        public bool IsEnabledCompress_Rec { get { return CanCompress(R); } }
        public bool IsEnabledCompress_VA { get { return CanCompress(VA); } }
        public bool IsEnabledCompress_ER { get { return CanCompress(ER); } }
        public bool IsEnabledGOP { get { return CanGOP(H); } }
        public bool IsEnabledGOP_Low { get { return CanGOP(L); } }
        public bool IsEnabledGOP_Mobile { get { return CanGOP(M); } }
        public bool IsEnabledGOP_Rec { get { return CanGOP(R); } }
        public bool IsEnabledGOP_VA { get { return CanGOP(VA); } }
        public bool IsEnabledGOP_ER { get { return CanGOP(ER); } }
        public bool IsEnabledBitrateValue { get { return CanBitrate(H); } }
        public bool IsEnabledBitrateValue_Low { get { return CanBitrate(L); } }
        public bool IsEnabledBitrateValue_Mobile { get { return CanBitrate(M); } }
        public bool IsEnabledBitrateValue_Rec { get { return CanBitrate(R); } }
        public bool IsEnabledBitrateValue_VA { get { return CanBitrate(VA); } }
        public bool IsEnabledBitrateValue_ER { get { return CanBitrate(ER); } }

        public bool IsChangedHigh { get { return StreamState(H) != org[H]; } }
        public bool IsChangedLow { get { return StreamState(L) != org[L]; } }
        public bool IsChangedMobile { get { return StreamState(M) != org[M]; } }
        public bool IsChangedRec { get { return StreamState(R) != org[R]; } }
        public bool IsChangedVA { get { return StreamState(VA) != org[VA]; } }
        public bool IsChangedER { get { return StreamState(ER) != org[ER]; } }
        public bool IsChangedCamera { get { return CameraState() != org[6]; } }
        public bool IsChanged { get { return IsChangedCamera || Enumerable.Range(H, 6).Any(s => StreamState(s) != org[s]); } }
        #endregion

        public void InitChanged()
        {
            for (int s = H; s <= ER; s++)
                org[s] = StreamState(s);
            org[6] = CameraState();
            RaiseChanged(null);
        }

        public void RefreshAudioCodec()
        {
            RaisePropertyChanged("IsEnabledAudioType");
            RaisePropertyChanged("Cbo_Audio_SelIdx");
        }

        CameraUnit Unit { get { return (CameraUnit)camera.Unit; } }

        static CodecInfo Codec(VideoModel v)
        {
            return v == null ? null : v.CodecInfo;
        }

        bool MaxFrameRate
        {
            get { return ((ulong)camera.UnitCap & (ulong)(Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME | Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME_REAL)) != 0; }
        }

        // The profile a stream uses, as the camera names it (CameraModel: the recorder and emergency profiles default to 1, VA has none).
        uint ProfileOf(int s)
        {
            ushort id;
            if (s != VA && Unit.m_lstProfile.TryGetValue(Profile[s], out id)) return id;
            return s == R || s == ER ? 1u : 0u;
        }

        void SelectProfile(int s, int idx)
        {
            videos[s] = idx < 0 ? null : new VideoModel(profiles[idx].videoProfileInfo.Copy(), profiles[idx].BaseUnit);
            frameRates[s] = FrameRates(s).Count - 1;
        }

        ObservableCollection<string> FrameRates(int s)
        {
            CodecInfo ci = Codec(videos[s]);
            if (ci == null) return new ObservableCollection<string>();
            return MaxFrameRate && ci.m_nResolutionValue >= 1 ? videos[s].LstFrameRate_MaxFR : videos[s].LstFrameRate;
        }

        ObservableCollection<string> WithDefault(IEnumerable<string> items)
        {
            var res = new ObservableCollection<string>(items);
            if (res.Count == 0) res.Add(strNotSupported);
            return res;
        }

        ObservableCollection<string> List(int s, int f)
        {
            return WithDefault(Choices(s, f));
        }

        ObservableCollection<string> Choices(int s, int f)
        {
            VideoModel v = videos[s];
            if (Codec(v) == null) return new ObservableCollection<string>();
            switch (f)
            {
                case RES: return v.LstResolution;
                case FR: return FrameRates(s);
                case QUA: return v.LstQuality;
                case CMP: return v.LstCompress;
                case BRC: return v.LstBitrateCtrl;
                default: return v.LstGOP;
            }
        }

        int GetIdx(int s, int f)
        {
            if (f == SRC) return videos[s] == null ? -1 : profiles.FindIndex(v => v.ProfileID == videos[s].ProfileID);
            CodecInfo ci = Codec(videos[s]);
            if (ci == null) return -1;
            switch (f)
            {
                case RES: return ci.m_nResolutionValue - 1;
                case FR: return frameRates[s];
                case QUA: return ci.m_nQualityCount == 0 ? -1 : ci.m_nQualityValue - 1;
                case CMP: return ci.m_nCompressCount == 0 ? -1 : ci.m_nCompressCount == 1 ? 0 : ci.m_nCompressValue - 1;
                case BRC: return ci.m_nBitrateControlCount == 0 ? -1 : ci.m_BitrateControlValue == BITRATE_CONTROL_TYPE.CBR ? 1 : 0;
                default: return ci.m_nGOPSizeMax < ci.m_nGOPSizeMin ? -1 : ci.m_nGOPSizeValue - ci.m_nGOPSizeMin;
            }
        }

        // A combo box that loses its list sets -1: that is no choice and leaves the profile as it is.
        void SetIdx(int s, int f, int value)
        {
            CodecInfo ci = Codec(videos[s]);
            if (value < 0 || (f == SRC ? value >= profiles.Count : ci == null || value >= Choices(s, f).Count))
                return;
            switch (f)
            {
                case SRC:
                    SelectProfile(s, value);
                    if (s != VA) Unit.m_lstProfile[Profile[s]] = (ushort)profiles[value].ProfileID;
                    org[s] = StreamState(s);
                    RaiseStream(s, true);
                    CameraEdited("Cbo_LiveVideoSource" + Sfx[s] + "_SelIdx");
                    return;
                case RES:
                    ci.m_nResolutionValue = value + 1;
                    frameRates[s] = Math.Min(frameRates[s], FrameRates(s).Count - 1);
                    break;
                case FR: frameRates[s] = value; break;
                case QUA: ci.m_nQualityValue = value + 1; break;
                case CMP: if (ci.m_nCompressCount > 1) ci.m_nCompressValue = value + 1; break;
                case BRC: ci.m_BitrateControlValue = value == 1 ? BITRATE_CONTROL_TYPE.CBR : BITRATE_CONTROL_TYPE.VBR; break;
                default: ci.m_nGOPSizeValue = ci.m_nGOPSizeMin + value; break;
            }
            RaiseStream(s, f == RES);
        }

        string GetBitrate(int s)
        {
            CodecInfo ci = Codec(videos[s]);
            return ci == null ? strNotSupported : ci.m_nBitrateValue.ToString();
        }

        void SetBitrate(int s, string value)
        {
            uint bitrate;
            if (Codec(videos[s]) != null && uint.TryParse(value, out bitrate))
                videos[s].BitrateValue = bitrate;
            RaiseStream(s, false);
        }

        bool CanCompress(int s)
        {
            CodecInfo ci = Codec(videos[s]);
            return ci != null && ci.m_nCompressCount > 0 && GetIdx(s, BRC) != 1;
        }

        bool CanGOP(int s)
        {
            return GetIdx(s, GOP) >= 0;
        }

        bool CanBitrate(int s)
        {
            CodecInfo ci = Codec(videos[s]);
            return ci != null && ci.m_nBitrateControlCount > 0;
        }

        string StreamState(int s)
        {
            CodecInfo ci = Codec(videos[s]);
            if (ci == null) return "";
            return string.Join(",", videos[s].ProfileID, ci.m_nResolutionValue, frameRates[s], ci.m_nQualityValue, ci.m_nCompressValue,
                ci.m_BitrateControlValue, ci.m_nBitrateValue, ci.m_nGOPSizeValue);
        }

        string CameraState()
        {
            CameraUnit c = Unit;
            return string.Join(",", c.m_bVideoOn, c.m_bAudioOn, c.m_bCovert, c.m_nPtclType,
                string.Join(";", c.m_lstProfile.OrderBy(p => p.Key).Select(p => p.Key + "=" + p.Value)));
        }

        void CameraEdited(string name)
        {
            RaisePropertyChanged(name);
            RaiseChanged("Camera");
        }

        void RaiseStream(int s, bool lists)
        {
            if (lists)
            {
                RaisePropertyChanged("Video_" + Stream[s]);
                for (int f = RES; f <= GOP; f++)
                    RaisePropertyChanged("Lst" + Field[f] + Sfx[s]);
            }
            for (int f = SRC; f <= GOP; f++)
                RaisePropertyChanged("Cbo_" + Field[f] + Sfx[s] + "_SelIdx");
            RaisePropertyChanged(s == H ? "BitrateValue" : "Bitrate" + Sfx[s] + "_Value");
            RaisePropertyChanged("IsEnabledCompress" + Sfx[s]);
            RaisePropertyChanged("IsEnabledGOP" + Sfx[s]);
            RaisePropertyChanged("IsEnabledBitrateValue" + Sfx[s]);
            RaiseChanged(Stream[s]);
        }

        void RaiseChanged(string part)
        {
            foreach (string name in part == null ? Stream.Concat(new[] { "Camera" }) : new[] { part })
                RaisePropertyChanged("IsChanged" + name);
            RaisePropertyChanged("IsChanged");
        }
    }
}
