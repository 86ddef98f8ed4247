// Stands in for the vendor's CommonLib.Channels unit types (devices, servers and their channels) and the
// CommonLib.Channels.Entities namespace: serialisable data objects as the program uses them.
using System;
using System.Collections.Generic;

namespace CommonLib.Channels
{
    public enum RECORDER_TYPE
    {
        NONE, UNKNOWN, NVR, DVR, IP, CMS, HTTP_RECORDER, RECORDER_FISHEYE, RT_PROFILE_SERVER, ARCHIVE_SERVER,
        ExtraRecorder, VirtualRecorder, eRTNorsaRex2008R2, eRTNorsaRex2010R2,
        // The recording server (device ID 14) goes by all of these names in the program.
        MEDIA_SEVER, RT_MEDIA_SERVER = MEDIA_SEVER, MEDIA_SERVER = MEDIA_SEVER, IPMediaServer = MEDIA_SEVER, RECORDER_TYPE_MEDIA_SERVER = MEDIA_SEVER,
        NVR_WISE = MEDIA_SEVER, DX = MEDIA_SEVER, MASTER_SERVICE = MEDIA_SEVER
    }

    public enum CHANNEL_SUB_TYPE
    {
        UNDEFINED = 0, CHANNEL_SUB_TYPE_NORMAL = 0,
        PTZ, EPTZ, MULTISENSOR_PTZ, PANORAMAVIEW, PANORAMA_CAM, CHANNEL_SUB_TYPE_PARKINGLOT, CHANNEL_SUB_TYPE_CROSSWALK, CHANNEL_SUB_TYPE_AVSS,
        CHANNEL_SUB_TYPE_360PANORAMA, CHANNEL_SUB_TYPE_IMMERVISION, CHANNEL_SUB_TYPE_FISHEYE, CHANNEL_MULTIFOCAL_SHADOW,
        CHANNEL_SUB_TYPE_PANORAMA_LENS_DEVICE, CHANNEL_SUB_CCTV_CAMERA, CHANNEL_SUB_NETWORK_CAMERA, CHANNEL_SUB_ONVIF_CAMERA,
        CHANNEL_SUB_LRF_CAMERA, CHANNEL_SUB_THERMAL_CAMERA, CHANNEL_SUB_FUSIONE_CAMERA, CHANNEL_SUB_EXTERNAL_CAMERA,
        CHANNEL_SUB_TEMPERATURE, CHANNEL_SUB_SMOKE, CHANNEL_SUB_DOOR, CHANNEL_SUB_ETC, CHANNEL_SUB_ALARM_OUT, CHANNEL_SUB_SIREN,
        CHANNEL_SUB_LIGHT, CHANNEL_SUB_ETC_OUT
    }

    [Serializable]
    public class TimeZoneData
    {
    }

    [Serializable]
    public class BaseComponent : BaseUnit
    {
        public TimeZoneData m_TimeZone = new TimeZoneData();

        public BaseComponent(Guid uuid, Guid parentUuid, CHANNEL_TYPE channelType) : base(uuid, parentUuid, channelType)
        {
        }

        public NetworkInfo NetInfo { get; set; } = new NetworkInfo();
        public string SetupURI { get; set; }
        public Guid SystemUuid { get; set; }
    }

    [Serializable]
    public class ManagementServer : BaseComponent
    {
        public int m_nEventDiscardDuration;
        public int m_nLogExpireDay;
        public bool m_bExpirePassword;
        public int m_nExpirePasswordDay;
        public string m_strCertFileName;
        public uint m_nLogInFailCnt;

        public ManagementServer(Guid uuid, Guid parentUuid) : base(uuid, parentUuid, CHANNEL_TYPE.MGMT)
        {
        }
    }

    [Serializable]
    public class MediaGateway : BaseComponent
    {
        public bool m_bUseTranscoder;
        public int m_nMaxCpuUsage;
        public int m_nMaxMemoryUsage;

        public MediaGateway(Guid uuid, Guid parentUuid) : base(uuid, parentUuid, CHANNEL_TYPE.MEDIA_GATEWAY)
        {
        }
    }

    [Serializable]
    public class TransactionServer : BaseComponent
    {
        public TransactionServer(Guid uuid, Guid parentUuid) : base(uuid, parentUuid, CHANNEL_TYPE.TRANSACTION_SERVER_UNIT)
        {
        }
    }

    [Serializable]
    public class Recorder : BaseComponent
    {
        public Recorder() : this(Guid.Empty, Guid.Empty, RECORDER_TYPE.NONE)
        {
        }

        public Recorder(Guid uuid, Guid parentUuid, RECORDER_TYPE recorderType) : base(uuid, parentUuid, CHANNEL_TYPE.RECORDER)
        {
            RecorderType = recorderType;
        }

        public RECORDER_TYPE RecorderType { get; set; }
        public bool Extension { get; set; }
        public bool Configurable { get; set; }
        public string UserAuthorityKey { get; set; }
    }

    [Serializable]
    public class Camera : BaseChannel
    {
        public string m_strShortCut = "";
        public bool m_bVideoOn;
        public bool m_bAudioOn;
        public bool m_bCovert;
        public double m_fAngle;
        public PTZ_INSTALL_TYPE m_nInstType;
        public PTZ_CAP_TYPE m_nPtzCap;
        public Dictionary<PROFILE_TYPE, ushort> m_lstProfile = new Dictionary<PROFILE_TYPE, ushort>();
        public MEDIA_PROTOCOL_TYPE m_nPtclType;
        public uint m_nLensType;

        public Camera(Guid uuid, Guid parentUuid) : base(uuid, parentUuid, CHANNEL_TYPE.CAMERA)
        {
        }

        public NetworkInfo NetInfo { get; set; } = new NetworkInfo();
        public string SetupURI { get; set; }
        public bool Extension { get; set; }
    }

    [Serializable]
    public class PanoramaCamera : Camera
    {
        public uint m_nFrameRate;
        public PROFILE_TYPE m_nProfileType;

        public PanoramaCamera(Guid uuid, Guid parentUuid) : base(uuid, parentUuid)
        {
        }
    }

    [Serializable]
    public class Sensor : BaseChannel
    {
        public List<Guid> m_lstCameraGuid = new List<Guid>();

        public Sensor(Guid uuid, Guid parentUuid) : base(uuid, parentUuid, CHANNEL_TYPE.SENSOR)
        {
        }

        public bool Extension { get; set; }
    }

    [Serializable]
    public class Relay : BaseChannel
    {
        public Relay(Guid uuid, Guid parentUuid) : base(uuid, parentUuid, CHANNEL_TYPE.RELAY)
        {
        }

        public bool Extension { get; set; }
    }

    [Serializable]
    public class Epos : BaseChannel
    {
        public List<Guid> m_lstCameraGuid = new List<Guid>();

        public Epos(Guid uuid, Guid parentUuid) : base(uuid, parentUuid, CHANNEL_TYPE.UCE)
        {
        }
    }
}

namespace CommonLib.Channels.Entities
{
    [Serializable]
    public class BaseEntity : BaseObj
    {
    }

    [Serializable]
    public class LiveVideoEntity : BaseEntity
    {
        public CODEC_TYPE m_nVideoCodecCap;
        public CODEC_TYPE m_nAudioCodecCap;
    }

    [Serializable]
    public class PlaybackVideoEntity : BaseEntity
    {
        public int m_nVideoCodecCap;
        public int m_nAudioCodecCap;
        public int m_nPlayCap;
        public int m_nSlowSpeedCap;
        public int m_nSpeedCap;
    }

    [Serializable]
    public class TalkEntity : BaseEntity
    {
        public int m_nBitsPerSample;
        public int m_nChannel;
        public int m_nCodec;
        public int m_nFrameSize;
        public int m_nSampleRate;
    }
}
