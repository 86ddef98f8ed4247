/*
 * Presents a Camera unit, and for the panorama members a PanoramaCamera unit, as bindable
 * properties: most getters read straight from the wrapped unit held in baseUnit, and most setters
 * write back to it and then raise PropertyChanged under the property's own name. The constructor
 * can take the channel's live, playback and talk entities from a shared Guid-to-entity dictionary,
 * and the codec properties then read through the live entity. Profile UIDs live in the camera's
 * m_lstProfile, keyed by PROFILE_TYPE, and two getters fall back to 1 when their key is absent.
 * Several properties are derived views, such as index forms and translated text, and raise no
 * notification of their own.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.Model
{
    public class CameraModel: UnitModel
    {
        /// <summary>
        /// The three entity fields stay null unless the constructor receives a non-empty
        /// dictionary. The VideoCodec and AudioCodec getters handle a null live entity by returning
        /// 0.
        /// </summary>
        private LiveVideoEntity liveVideoEntity = null;          //liveVideo
        private PlaybackVideoEntity playbackVideoEntity = null;  //playback
        private TalkEntity talkEntity = null;                    //Talking
        /// <summary>
        /// Keeps the dictionary reference exactly as the caller passed it, and stays null when no
        /// usable dictionary was given.
        /// </summary>
        private Dictionary<Guid, BaseEntity> _entityDictionary = null;

        public CameraModel(CommonLib.BaseUnit channel, Dictionary<Guid, BaseEntity> entityDictionary = null)
            : base(channel)
        {
            // The channel must be a BaseChannel at runtime, or this cast throws
            // InvalidCastException. All three UUIDs are looked up before the dictionary check
            // below, so the cast happens even when no dictionary is supplied.
            Guid Guid_liveVideoEntity = ((BaseChannel)channel).GetEntityUuid(ENTITY_TYPE.ET_LIVE);
            Guid Guid_playbackVideoEntity = ((BaseChannel)channel).GetEntityUuid(ENTITY_TYPE.ET_PLAYBACK);
            Guid Guid_talkEntity = ((BaseChannel)channel).GetEntityUuid(ENTITY_TYPE.ET_TALK);

            // A null or empty dictionary leaves all three entity fields and EntityDictionary null.
            // Otherwise, each of the three UUIDs must be a key, or the indexer throws
            // KeyNotFoundException, and each entry must be of the matching entity type, or the
            // cast throws InvalidCastException.
            if(entityDictionary != null && entityDictionary.Count > 0)
            {
                LiveVideoEntity = (LiveVideoEntity)entityDictionary[Guid_liveVideoEntity];
                PlaybackVideoEntity = (PlaybackVideoEntity)entityDictionary[Guid_playbackVideoEntity];
                TalkEntity = (TalkEntity)entityDictionary[Guid_talkEntity];
                
                EntityDictionary = entityDictionary;
            }
        }


        public LiveVideoEntity LiveVideoEntity
        {
            get { return liveVideoEntity; }
            set { liveVideoEntity = value; }
        }
        public PlaybackVideoEntity PlaybackVideoEntity
        {
            get { return playbackVideoEntity; }
            set { playbackVideoEntity = value; }
        }

        public TalkEntity TalkEntity
        {
            get { return talkEntity; }
            set { talkEntity = value; }
        }

        /// <summary>
        /// Reads and writes go through a Camera cast, so if the wrapped unit is of any other type,
        /// the first access throws InvalidCastException.
        /// </summary>
        public string Name2
        {
            get
            {
                return ((Camera)baseUnit).Name2;
            }
            set
            {
                ((Camera)baseUnit).Name2 = value;
                this.RaisePropertyChanged("Name2");
            }
        }

        public uint VideoUID
        {
            get
            {
                // This read uses the indexer with no TryGetValue fallback, so it depends on a
                // PT_PRIMARY entry already being present. The same holds for VideoUID_L and
                // VideoUID_Mobile.
                return ((Camera)baseUnit).m_lstProfile[PROFILE_TYPE.PT_PRIMARY];
            }
            set
            {
                ((Camera)baseUnit).m_lstProfile[PROFILE_TYPE.PT_PRIMARY] = Convert.ToUInt16(value);
                this.RaisePropertyChanged("VideoUID");
            }
        }

        public uint VideoUID_L
        {
            get
            {
                return ((Camera)baseUnit).m_lstProfile[PROFILE_TYPE.PT_SECOND];
            }
            set
            {
                ((Camera)baseUnit).m_lstProfile[PROFILE_TYPE.PT_SECOND] = Convert.ToUInt16(value);
                this.RaisePropertyChanged("VideoUID_L");
            }
        }

        public uint VideoUID2
        {
            get
            {
                // A missing PT_QUADVIEW entry reads as 1 rather than 0. The fallback is not
                // written into m_lstProfile, so the map gains the key only when the setter runs.
                UInt16 profileUid = 0;

                if (((Camera)baseUnit).m_lstProfile.TryGetValue(PROFILE_TYPE.PT_QUADVIEW, out profileUid))
                {
                    return profileUid;
                }
                else
                {
                    return 1;
                }                     
            }
            set
            {
                ((Camera)baseUnit).m_lstProfile[PROFILE_TYPE.PT_QUADVIEW] = Convert.ToUInt16(value);                
                this.RaisePropertyChanged("VideoUID2");
            }
        }

        public uint VideoUID_Mobile
        {
            get
            {
                return ((Camera)baseUnit).m_lstProfile[PROFILE_TYPE.PT_MOBILE];
            }
            set
            {
                ((Camera)baseUnit).m_lstProfile[PROFILE_TYPE.PT_MOBILE] = Convert.ToUInt16(value);
                this.RaisePropertyChanged("VideoUID_Mobile");
            }
        }

        public uint VideoUID_VA
        {
            get
            {
                return 0;                         
            }
            set
            {
                this.RaisePropertyChanged("VideoUID_VA");
            }
        }

        public uint VideoUID_ER
        {
            get
            {                
                // As with VideoUID2, a missing PT_EVENT_REC entry yields 1 without being added to
                // the map.
                UInt16 profileUid = 0;

                // ER 프로파일은 기본값을 0으로 하지 않고 1로 사용하기로함.
                // 이유 : 설정값을 가져와서 circular streaming할때 0이 들어 갔으면 multicast에서 문제가 생김.
                // (채널 설정 프로파일 UID가 0인 것으로 판단하고 2번째 행에 있는 설정을 가져감.) -> m_lstProfile.TryGetValue 에서 에러 발생함.
                if (((Camera)baseUnit).m_lstProfile.TryGetValue(PROFILE_TYPE.PT_EVENT_REC, out profileUid))
                {
                    return profileUid;
                }
                else
                {
                    return 1;
                }                                
            }
            set
            {
                ((Camera)baseUnit).m_lstProfile[PROFILE_TYPE.PT_EVENT_REC] = Convert.ToUInt16(value);
                this.RaisePropertyChanged("VideoUID_ER");
            }
        }
        

        public ENTITY_CAPABILITY UnitCap
        {
            get { return ((Camera)baseUnit).Capability; }
            set 
            {
                ((Camera)baseUnit).Capability = value;
                this.RaisePropertyChanged("UnitCap");
            }
        }

        public PTZ_CAP_TYPE PtzCap
        {
            get { return ((Camera)baseUnit).m_nPtzCap; }
            set
            {
                ((Camera)baseUnit).m_nPtzCap = value;
                this.RaisePropertyChanged("PtzCap");
            }
        }


        public string CapPTZ
        {
            get
            {
                string strResult = "";
                // Tests the CAP_PTZ bit of the capability mask, so a mask holding CAP_PTZ plus
                // other bits still counts as supported, and returns the translated text. Changing
                // UnitCap raises only UnitCap, so bindings to CapPTZ are not told to refresh.
                if ((((Camera)baseUnit).Capability & ENTITY_CAPABILITY.CAP_PTZ) == ENTITY_CAPABILITY.CAP_PTZ)
                    strResult = (String)TranslationManager.Instance.Translate("IDS_CMS_SUPPORTED");
                else
                    strResult = (String)TranslationManager.Instance.Translate("IDS_CMS_NOT_SUPPORTED");
                return strResult;
            }
        }

        public CommonLib.CODEC_TYPE VideoCodec
        {
            // Returns 0 cast to CODEC_TYPE when no live entity is attached. The setter
            // dereferences liveVideoEntity without that check, so writing needs a live entity to
            // have been supplied.
            get { return (liveVideoEntity != null) ? liveVideoEntity.m_nVideoCodecCap : 0; }
            set 
            {
                liveVideoEntity.m_nVideoCodecCap = value;
                this.RaisePropertyChanged("VideoCodec");
            }
        }

        public CommonLib.CODEC_TYPE AudioCodec
        {
            get { return (liveVideoEntity != null) ? liveVideoEntity.m_nAudioCodecCap : 0; }
            set
            {
                liveVideoEntity.m_nAudioCodecCap = value;
                this.RaisePropertyChanged("AudioCodec");
            }
        }

        /// <summary>
        /// CameraType and SubType read and write the same ChannelSubType field. Each setter raises
        /// only its own name, so a change made through one is not announced for the other.
        /// </summary>
        public CHANNEL_SUB_TYPE CameraType
        {
            get { return ((Camera)baseUnit).ChannelSubType; }
            set
            {
                ((Camera)baseUnit).ChannelSubType = value;
                this.RaisePropertyChanged("CameraType");
            }
        }

        public PTZ_INSTALL_TYPE CameraInstallType
        {
            get { return ((Camera)baseUnit).m_nInstType; }
            set
            {
                ((Camera)baseUnit).m_nInstType = value;
                this.RaisePropertyChanged("CameraInstallType");
            }
        }

        public CommonLib.MEDIA_PROTOCOL_TYPE StreamType
        {
            get { return ((Camera)baseUnit).m_nPtclType; }
            set
            {
                ((Camera)baseUnit).m_nPtclType = value;
                this.RaisePropertyChanged("StreamType");
            }
        }

        public CHANNEL_SUB_TYPE SubType
        {
            get { return ((Camera)baseUnit).ChannelSubType; }
            set
            {
                ((Camera)baseUnit).ChannelSubType = value;
                this.RaisePropertyChanged("SubType");
            }
        }

        public uint PanoramaFrameRate
        {
            get
            {
              // All the panorama members cast to PanoramaCamera, so they work only when the
              // wrapped unit is of that type.
              return ((PanoramaCamera)baseUnit).m_nFrameRate;
            }
            set
            {
                ((PanoramaCamera)baseUnit).m_nFrameRate = value;
                this.RaisePropertyChanged("PanoramaFrameRate");
            }
        }

        public List<int> LstPanoramaFrameRate
        {
            get
            {
                // Builds a new list from 1 through 30 on every read. Position i holds rate i+1,
                // and PanoramaFrameRateIndex relies on this mapping.
                List<int> m_tempList = new List<int>();

                for (int i = 1; i <= 30; i++)
                    m_tempList.Add(i);

                return m_tempList;
            }
        }

        public Dictionary<Guid, BaseEntity> EntityDictionary
        {
            get { return _entityDictionary; }
            set { _entityDictionary = value; }
        }
        

        public int PanoramaFrameRateIndex
        {
            get
            {
                // The index is the rate minus one. A stored rate of 30 gives 29, the last position
                // of LstPanoramaFrameRate, and a stored 0 gives -1. The setter reverses this, so
                // index 4 stores rate 5. This setter and PanoramaFrameRate's each raise only their
                // own name.
                return Convert.ToInt32(((PanoramaCamera)baseUnit).m_nFrameRate) - 1;
            }
            set
            {
                ((PanoramaCamera)baseUnit).m_nFrameRate = (uint)(value + 1);
                this.RaisePropertyChanged("PanoramaFrameRateIndex");
            }
        }

       
        public PROFILE_TYPE PanoramaProfile
        {
            get
            {
                return ((PanoramaCamera)baseUnit).m_nProfileType;
            } 
            set
            {
                ((PanoramaCamera)baseUnit).m_nProfileType = value;
                this.RaisePropertyChanged("PanoramaProfile");                          
            }
        }
        public int PanoramaProfileIndex
        {
            get
            {
                // Only two choices map. PT_SECOND is index 0 and every other profile type reads as
                // 1. Writing 0 stores PT_SECOND and any other value stores PT_PRIMARY, so a
                // profile such as PT_QUADVIEW reads as 1 and becomes PT_PRIMARY if written back.
                if (((PanoramaCamera)baseUnit).m_nProfileType == PROFILE_TYPE.PT_SECOND)
                    return 0;
                else
                    return 1;
            }
            set
            {
                if (value == 0)
                    ((PanoramaCamera)baseUnit).m_nProfileType = PROFILE_TYPE.PT_SECOND;
                else
                    ((PanoramaCamera)baseUnit).m_nProfileType = PROFILE_TYPE.PT_PRIMARY;

                this.RaisePropertyChanged("PanoramaProfileIndex");
            }
        }

        

       
    }
}
