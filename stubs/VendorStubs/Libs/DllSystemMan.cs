// Stand-in for the vendor's DllSystemMan, DllDataMan, DllMediaMan and DllTSMan: the managers that talk to the
// management, data, media and transaction servers, as BaseMan peers of ConfigurationMan. SystemMan's requests go to
// the server stand-in (Server/SystemMan.Serve.cs); what it doesn't serve is answered RES_CODE.NOT_READY. Nothing
// sends requests to the other three.
using System;
using CommonLib;
using CommonLib.IManager;

namespace DllSystemMan
{
    public partial class SystemMan : BaseMan
    {
        public SystemMan()
        {
            AddInput(new IConfigInput(this, MAN_TYPE.MEDIA));
            AddInput(new IConfigInput(this, MAN_TYPE.DATA));
            AddInput(new IConfigInput(this, MAN_TYPE.TS));
        }

        // The server stand-in's part of the class; false for a request it doesn't serve.
        private partial bool Serve(RequestObj reqObj);

        // One at a time: a file transfer comes on the caller's thread (BaseMan.RequestEx), the others on the message thread.
        public override int Request(ref RequestObj reqObj)
        {
            lock (this)
            {
                if (Serve(reqObj))
                    return 0;

                reqObj.m_nResCode = RES_CODE.NOT_READY;
                return ResponseEx(reqObj, MAN_TYPE.UI);
            }
        }
    }
}

namespace DllDataMan
{
    public class DataMan : BaseMan
    {
    }
}

namespace DllMediaMan
{
    public class MediaMan : BaseMan
    {
    }
}

namespace DllTSMan
{
    public class TSMan : BaseMan
    {
    }
}

namespace DllSystemMan.CoreController
{
    public enum PTZ_ACTION
    {
        ACTION_SEND, ACTION_PRESET_LIST, ACTION_PRESET_SET, ACTION_PRESET_DELETE, ACTION_RESET_PRESET, ACTION_DELETE_PRESET,
        ACTION_HOME_POSITION, ACTION_HOME_POSITION_SET, ACTION_POINT, ACTION_ERPTZ_GOTO, ACTION_ERPTZ_ADD_POSITION, ACTION_ONE_TOUCH_FOCUS
    }

    public enum PTZ_COMMAND { COMMAND_PRESET, COMMAND_POINT_AND_MOVE, COMMAND_ERPTZ }

    public static class STI_PTZ_CAP
    {
        public const PTZ_CAP_TYPE PTZ_CAP_HOME_POSITION = (PTZ_CAP_TYPE)0x1, PTZ_CAP_SIMPLE_FOCUS = (PTZ_CAP_TYPE)0x2, PTZ_CAP_MANAGE_PRESET = (PTZ_CAP_TYPE)0x4;
    }

    public static class Unit_Cap
    {
        public const ENTITY_CAPABILITY CAP_CTRL_PRESET = (ENTITY_CAPABILITY)0x100;
    }

    public enum RecorderRunningStatus : ulong { RECORDER_RUNNING_STATUS_RUNNING = 0x1 }

    public enum IMAGE_CAMERA_BACKLIGHT_PARAM { IMAGE_CAMERA_BACKLIGHT_PARAM_MODE, IMAGE_CAMERA_BACKLIGHT_PARAM_WDR_LEVEL }

    // A setting holds one mode by its short name (PresetViewModel parses and prints it); a camera's range holds the
    // bits of the modes it offers (IMAGE_CAMERA_COMPENSATION_MODE_OFF = 0x10 << OFF, and so on).
    public enum IMAGE_CAMERA_COMPENSATION_MODE
    {
        OFF, BLC, HLC, WDR,
        IMAGE_CAMERA_COMPENSATION_MODE_OFF = 0x10, IMAGE_CAMERA_COMPENSATION_MODE_BLC = 0x20, IMAGE_CAMERA_COMPENSATION_MODE_HLC = 0x40,
        IMAGE_CAMERA_COMPENSATION_MODE_WDR = 0x80
    }

    [Flags]
    public enum IMAGE_CAMERA_COMPENSATION_MODE_ACTION { IMAGE_CAMERA_COMPENSATION_MODE_ACTION_SET = 0x1 }

    // As IMAGE_CAMERA_COMPENSATION_MODE: the mode by its short name, the range as bits 0x10 << mode.
    public enum IMAGE_CAMERA_DAYNIGHT_MODE
    {
        COLOR, BW, AUTO, EXTERNALBW, SCHEDULE,
        IMAGE_CAMERA_DAYNIGHT_MODE_COLOR = 0x10, IMAGE_CAMERA_DAYNIGHT_MODE_BW = 0x20, IMAGE_CAMERA_DAYNIGHT_MODE_AUTO = 0x40,
        IMAGE_CAMERA_DAYNIGHT_MODE_EXTERNAL = 0x80, IMAGE_CAMERA_DAYNIGHT_MODE_SCHEDULE = 0x100
    }

    [Flags]
    public enum IMAGE_CAMERA_DAYNIGHT_MODE_ACTION { IMAGE_CAMERA_DAYNIGHT_MODE_ACTION_SET = 0x1 }

    public enum IMAGE_CAMERA_DAYNIGHT_PARAM { IMAGE_CAMERA_DAYNIGHT_PARAM_MODE }

    public enum IMAGE_CAMERA_EXPOSURE_PARAM { IMAGE_CAMERA_EXPOSURE_PARAM_PIRIS }

    [Flags]
    public enum IMAGE_CAMERA_EXPOSURE_PARAM_ACTION { IMAGE_CAMERA_EXPOSURE_PARAM_ACTION_SET = 0x1 }

    [Flags]
    public enum IMAGE_FOCUS_ACTION { IMAGE_FOCUS_ACTION_SET = 0x1 }

    public enum IMAGE_FOCUS_PARAM { IMAGE_FOCUS_FOCUS, IMAGE_FOCUS_ZOOM }

    public enum IMAGE_SETTING_LEVEL { IMAGE_SETTING_LEVEL_LOW, IMAGE_SETTING_LEVEL_MIDDLE, IMAGE_SETTING_LEVEL_HIGH }

    [Serializable]
    public class ImageCameraBacklight : BaseObj
    {
        public IMAGE_CAMERA_BACKLIGHT_PARAM m_nParameter;
        public IMAGE_CAMERA_COMPENSATION_MODE m_nCompensationMode;
        public IMAGE_SETTING_LEVEL m_nWDRLevel;
    }

    [Serializable]
    public class ImageCameraDayNight : BaseObj
    {
        public IMAGE_CAMERA_DAYNIGHT_PARAM m_nParameter;
        public IMAGE_CAMERA_DAYNIGHT_MODE m_nDayNightMode;
    }

    [Serializable]
    public class ImageCameraExposure : BaseObj
    {
        public IMAGE_CAMERA_EXPOSURE_PARAM m_nParameter;
        public uint m_nPIRISPosition;
    }

    [Serializable]
    public class ImageCamera : BaseObj
    {
        // A set carries only the part it changes; the others stay null.
        public ImageCameraBacklight m_ImageCameraBacklight;
        public ImageCameraDayNight m_ImageCameraDayNight;
        public ImageCameraExposure m_ImageCameraExposure;
    }

    [Serializable]
    public class ImageCameraOptions : BaseObj
    {
        public IMAGE_CAMERA_COMPENSATION_MODE m_nCompensationModeRange;
        public IMAGE_CAMERA_DAYNIGHT_MODE m_nDayNightModeRange;
        public IMAGE_CAMERA_COMPENSATION_MODE_ACTION m_nCompensationModeAction;
        public IMAGE_CAMERA_DAYNIGHT_MODE_ACTION m_nDayNightModeAction;
        public IMAGE_CAMERA_EXPOSURE_PARAM_ACTION m_nPIRISPositionAction;
    }

    [Serializable]
    public class ImageFocusControl : BaseObj
    {
        public IMAGE_FOCUS_PARAM m_nParameter;
        public int m_nFocus;
        public int m_nZoom;
    }

    [Serializable]
    public class ImageFocusOptions : BaseObj
    {
        public IMAGE_FOCUS_ACTION m_nFocusAction;
        public IMAGE_FOCUS_ACTION m_nZoomAction;
    }
}
