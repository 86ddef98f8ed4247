// Stand-in for the vendor's DataManMS (media-server data enumerations) and NetComManMS (media-server peer types).
namespace DataManMS
{
    public static class Enumerations
    {
        public enum DISK_STATUS : uint { NONE = 0, NORMAL = 1 }

        public enum DISK_TYPE : uint { DISK_TYPE_NONE = 0, DISK_TYPE_VIDEO = 1 }

        public enum VNPE_DISK_TYPE : uint { VNPE_NONE_DISK = 0, VNPE_HARD_DISK = 1 }

        // One bit per drive letter: (VNPE_DRIVE_INDEX)(1 << n).ToString() gives the letter of drive n.
        public enum VNPE_DRIVE_INDEX : uint
        {
            A = 1u << 0, B = 1u << 1, C = 1u << 2, D = 1u << 3, E = 1u << 4, F = 1u << 5, G = 1u << 6, H = 1u << 7,
            I = 1u << 8, J = 1u << 9, K = 1u << 10, L = 1u << 11, M = 1u << 12, N = 1u << 13, O = 1u << 14, P = 1u << 15,
            Q = 1u << 16, R = 1u << 17, S = 1u << 18, T = 1u << 19, U = 1u << 20, V = 1u << 21, W = 1u << 22, X = 1u << 23,
            Y = 1u << 24, Z = 1u << 25
        }

        public enum VNPE_UNIT_FUNCTION_CAPABILITY : uint { VNPE_UCAP_VAEVENT_SRC = 0x1, VNPE_UCAP_INTELLI_VIDEO_SRC = 0x2 }

        public enum VNPE_UNIT_CAP2 : uint { VNPE_UCAP2_AUDIODETECTEVENT_SRC = 0x1, VNPE_UCAP2_INTELLI_VIDEO_SRC = 0x2 }
    }
}

namespace NetComManMS
{
    public class MSPeer
    {
        public class CameraSchedules
        {
        }
    }
}
