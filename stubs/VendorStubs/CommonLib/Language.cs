// Stand-in for CommonLib.Language: the UI texts that the program asks for by IDS_ key (English), the language list for the
// option screen, and the current language; an unknown key comes back as the key itself.
using System;
using System.Collections.Generic;

namespace CommonLib
{
    public class Language
    {
        private static readonly Language m_Instance = new Language();

        private static readonly Dictionary<string, string> m_lstText = new Dictionary<string, string>
        {
            { "IDS_CMS_ANOTHER_MG", "The device is registered to another media gateway." },
            { "IDS_CMS_ARB_RECORDING_PERFORMANCE_POPUP", "The recording server does not have enough recording performance. Do you want to continue?" },
            { "IDS_CMS_CANNOT_ADD_CAMERA_LAYOUT_TO_LAYOUT_GROUP", "A camera layout cannot be added to a layout group." },
            { "IDS_CMS_CANNOT_ADD_LAYOUT_GROUP_WITHOUT_LAYOUT", "A layout group cannot be added without a layout." },
            { "IDS_CMS_CANNOT_ASSIGN_CHILD_OF_LAYOUT_GROUP", "A child of a layout group cannot be assigned." },
            { "IDS_CMS_CANNOT_ASSIGN_TO_LAYOUT_GROUP", "It cannot be assigned to a layout group." },
            { "IDS_CMS_CANNOT_BACKUP_TO_CANCEL_ASSIGN", "A backup cannot be unassigned." },
            { "IDS_CMS_CANNOT_DELETE_SITE", "The site {0} cannot be deleted." },
            { "IDS_CMS_CANNOT_IP_INSTALL", "IP install is not possible." },
            { "IDS_CMS_CANNOT_SITE_TO_CANCEL_ASSIGN", "A site cannot be unassigned." },
            { "IDS_CMS_CANNOT_USERGROUP_LAYOUT_TO_CANCEL_ASSIGN", "A user group layout cannot be unassigned." },
            { "IDS_CMS_CAN_ASSIGN_DEVCAM", "Only devices and cameras can be assigned." },
            { "IDS_CMS_CAN_ASSIGN_LAYOUT", "Only layouts can be assigned." },
            { "IDS_CMS_CAN_ASSIGN_UNIT_IN_SITE", "Only units in a site can be assigned." },
            { "IDS_CMS_CAN_ASSIGN_UNIT_IN_USERGROUP", "Only units in a user group can be assigned." },
            { "IDS_CMS_CAN_CANCEL_ASSIGN_IN_ONE_USERGROUP", "Assignments can be cancelled in one user group at a time." },
            { "IDS_CMS_CAN_CANCEL_ASSIGN_LAYOUT", "Only layouts can be unassigned." },
            { "IDS_CMS_CONFIRM_NAME", "Please check the name." },
            { "IDS_CMS_CONNECT_SUCCEED", "Connected successfully." },
            { "IDS_CMS_EAST_LONGITUDE", "East longitude" },
            { "IDS_CMS_EDIT_DEVICE_ORDERING", "Edit device order" },
            { "IDS_CMS_ERR_DDNS", "DDNS error." },
            { "IDS_CMS_ERR_MAC", "The MAC address is invalid." },
            { "IDS_CMS_ERR_VERSION_INCOMPATIBLE", "The version of the server is not compatible with this program." },
            { "IDS_CMS_EXIST_SAME_NAME", "The same name already exists." },
            { "IDS_CMS_EXIT_CONFIGMANAGER", "Do you want to exit the Configuration Manager?" },
            { "IDS_CMS_FEDERATION_APPROVED", "Approved" },
            { "IDS_CMS_FEDERATION_DE", "Default" },
            { "IDS_CMS_FEDERATION_FAILURE", "Failure" },
            { "IDS_CMS_FEDERATION_PENDING", "Pending" },
            { "IDS_CMS_FEDERATION_REJECTED", "Rejected" },
            { "IDS_CMS_FEDERATION_REJECT_SELECT_SITE", "Please select a site to reject." },
            { "IDS_CMS_FEDERATION_SELECT_PARENT_SITE", "Please select a parent site." },
            { "IDS_CMS_FEDERATION_SELECT_SITE", "Please select a site." },
            { "IDS_CMS_FINISH_DEVICE_ORDERING", "Finish device order" },
            { "IDS_CMS_GMAP_TEXT_SIZE", "Text size" },
            { "IDS_CMS_INVALID_RANGE", "The value is out of range." },
            { "IDS_CMS_LAYOUT_GROUP_CANNOT_BE_ALONE", "A layout group cannot be alone." },
            { "IDS_CMS_LICENSE_ACTIVATED", "Activated" },
            { "IDS_CMS_LICENSE_DEACTIVATED", "Deactivated" },
            { "IDS_CMS_LOGIN_USER_FULL", "The maximum number of users are logged in." },
            { "IDS_CMS_MAC", "MAC" },
            { "IDS_CMS_MANNUAL_SYNC", "Manual sync" },
            { "IDS_CMS_MODEL_MISMATCH", "The model does not match." },
            { "IDS_CMS_MSG_CANNOT_DEL_SITE", "This {0} cannot be deleted." },
            { "IDS_CMS_MSG_CONFIRM_DELETE", "Do you want to delete it?" },
            { "IDS_CMS_MSG_CONFIRM_ID", "Please check the ID." },
            { "IDS_CMS_MSG_CONTINUE", "Do you want to continue?" },
            { "IDS_CMS_MSG_DELETE_SITE", "Do you want to delete the site?" },
            { "IDS_CMS_MSG_DUPLICATED_ADDRESS", "The address is already in use." },
            { "IDS_CMS_MSG_DUPLICATED_DEVICE", "This device is already registered." },
            { "IDS_CMS_MSG_DUPLICATED_MAC", "The MAC address is already in use." },
            { "IDS_CMS_MSG_ERR_LOGIN", "Login failed." },
            { "IDS_CMS_MSG_ERR_NETWORK", "Network error." },
            { "IDS_CMS_MSG_ERR_PERMISSION", "You do not have permission." },
            { "IDS_CMS_MSG_FAIL_CONNECTION", "The connection failed." },
            { "IDS_CMS_MSG_FAIL_LOGIN_3TIMES", "Login failed three times." },
            { "IDS_CMS_MSG_FILE_WRONG", "The file is not valid." },
            { "IDS_CMS_MSG_ID_CANNOT_BLANK", "The ID cannot be blank." },
            { "IDS_CMS_MSG_INUSE_CONNECT", "The device is connected and in use." },
            { "IDS_CMS_MSG_NO_RES", "There is no response." },
            { "IDS_CMS_MSG_REGISTERED", "Registered." },
            { "IDS_CMS_MSG_SELECT_DELETE_LAYOUT", "Please select a layout to delete." },
            { "IDS_CMS_MSG_SELECT_SITE", "Please select a site." },
            { "IDS_CMS_NORTH_LATITUDE", "North latitude" },
            { "IDS_CMS_NOTI_CHANGE_DEVICE1", "The device information has changed." },
            { "IDS_CMS_NOTI_CHANGE_DEVICE2", "Do you want to update it?" },
            { "IDS_CMS_NOTI_DUPLICATED_DEVICE1", "The device is already registered." },
            { "IDS_CMS_NOTI_DUPLICATED_DEVICE2", "Do you want to register it again?" },
            { "IDS_CMS_NOTSUPPORT_PROTOCOL", "The protocol is not supported." },
            { "IDS_CMS_PANORAMA_ADDING_IMAGES", "Adding images..." },
            { "IDS_CMS_PANORAMA_ADD_IMAGE_FAIL", "Failed to add the image." },
            { "IDS_CMS_PANORAMA_CREATING_IMAGES", "Creating images..." },
            { "IDS_CMS_PANORAMA_FOCAL_CALCULATING", "Calculating the focal length..." },
            { "IDS_CMS_PANORAMA_FOCAL_LENGTH_CALCULATE_FAIL", "Failed to calculate the focal length." },
            { "IDS_CMS_PANORAMA_GET_PANORAMA_IMAGE_FAIL", "Failed to get the panorama image." },
            { "IDS_CMS_PANORAMA_IMAGE_CREATED", "The panorama image was created." },
            { "IDS_CMS_PANORAMA_INIT_PANORAMA_FAIL", "Failed to initialize the panorama." },
            { "IDS_CMS_PANORAMA_LAYOUT_CREATED", "The panorama layout was created." },
            { "IDS_CMS_PANORAMA_PTZ_SCAN", "Scanning with PTZ..." },
            { "IDS_CMS_POP_AVAILABLE_ID", "The ID is available." },
            { "IDS_CMS_POP_CONTINUOUSLY_CONNECT", "Connecting continuously." },
            { "IDS_CMS_POP_INUSE_ID", "The ID is already in use." },
            { "IDS_CMS_POP_NOTMATCH_PW", "The passwords do not match." },
            { "IDS_CMS_POP_REQUEST_ID", "Please enter the ID." },
            { "IDS_CMS_SELECT_BACKUP_TO_ASSIGN_DEV", "Please select a backup to assign the device to." },
            { "IDS_CMS_SELECT_CAM_SENSOR_ALARMOUT_TO_CANCEL_ASSIGN", "Please select a camera, sensor or alarm out to unassign." },
            { "IDS_CMS_SELECT_DEVCAM_TO_CANCEL_ASSIGN", "Please select a device or camera to unassign." },
            { "IDS_CMS_SELECT_DEV_IN_BACKUP", "Please select a device in the backup." },
            { "IDS_CMS_SELECT_DEV_IN_SITE", "Please select a device in the site." },
            { "IDS_CMS_SELECT_LAYOUT_TO_ASSIGN", "Please select a layout to assign." },
            { "IDS_CMS_SELECT_LAYOUT_TO_CANCEL_ASSIGN", "Please select a layout to unassign." },
            { "IDS_CMS_SELECT_ONE_BACKUP_TO_ASSIGN_DEV", "Please select one backup to assign the device to." },
            { "IDS_CMS_SELECT_ONE_SITE_TO_ASSIGN_DEV", "Please select one site to assign the device to." },
            { "IDS_CMS_SELECT_ONE_UNIT_TO_ASSIGN_LAYOUT", "Please select one unit to assign the layout to." },
            { "IDS_CMS_SELECT_ONE_USERGROUP_TO_ASSIGN_CAM", "Please select one user group to assign the camera to." },
            { "IDS_CMS_SELECT_SITE_DEV_CAM_SENSOR_ALARMOUT_TO_CANCEL_ASSIGN", "Please select a site, device, camera, sensor or alarm out to unassign." },
            { "IDS_CMS_SELECT_SITE_TO_ASSIGN_DEV", "Please select a site to assign the device to." },
            { "IDS_CMS_SELECT_UNIT_TO_ASSIGN_IN_USERGROUP", "Please select a unit to assign to the user group." },
            { "IDS_CMS_SELECT_UNIT_TO_ASSIGN_LAYOUT", "Please select a unit to assign the layout to." },
            { "IDS_CMS_SELECT_USERGROUP_TO_ASSIGN_CAM", "Please select a user group to assign the camera to." },
            { "IDS_CMS_SERVER", "Server" },
            { "IDS_CMS_SOUTH_LATITUDE", "South latitude" },
            { "IDS_CMS_TIMELIMIT", "Time limit" },
            { "IDS_CMS_WARNING", "Warning" },
            { "IDS_CMS_WEST_LONGITUDE", "West longitude" },
        };

        private static readonly Dictionary<LANGUAGE_TYPE, string> m_lstLanguageName = new Dictionary<LANGUAGE_TYPE, string>
        {
            { LANGUAGE_TYPE.en_US, "English" }, { LANGUAGE_TYPE.ko_KR, "\ud55c\uad6d\uc5b4" }, { LANGUAGE_TYPE.bg_BG, "Bulgarian" },
            { LANGUAGE_TYPE.zh_CN, "Chinese" }, { LANGUAGE_TYPE.hr_HR, "Croatian" }, { LANGUAGE_TYPE.cs_CZ, "Czech" },
            { LANGUAGE_TYPE.da_DK, "Danish" }, { LANGUAGE_TYPE.nl_NL, "Dutch" }, { LANGUAGE_TYPE.fi_FI, "Finnish" },
            { LANGUAGE_TYPE.fr_FR, "French" }, { LANGUAGE_TYPE.de_DE, "German" }, { LANGUAGE_TYPE.el_GR, "Greek" },
            { LANGUAGE_TYPE.hu_HU, "Hungarian" }, { LANGUAGE_TYPE.it_IT, "Italian" }, { LANGUAGE_TYPE.jp_JP, "Japanese" },
            { LANGUAGE_TYPE.nn_NO, "Norwegian" }, { LANGUAGE_TYPE.pl_PL, "Polish" }, { LANGUAGE_TYPE.pt_PT, "Portuguese" },
            { LANGUAGE_TYPE.ro_RO, "Romanian" }, { LANGUAGE_TYPE.ru_RU, "Russian" }, { LANGUAGE_TYPE.sr_Cyrl_CS, "Serbian" },
            { LANGUAGE_TYPE.es_ES, "Spanish" }, { LANGUAGE_TYPE.sv_SE, "Swedish" }, { LANGUAGE_TYPE.tr_TR, "Turkish" }
        };

        public LANGUAGE_TYPE nLanguageType = LANGUAGE_TYPE.en_US;

        public static Language GetInstance()
        {
            return m_Instance;
        }

        public string GetText(string strMsgDispText)
        {
            string text;
            return strMsgDispText != null && m_lstText.TryGetValue(strMsgDispText, out text) ? text : strMsgDispText;
        }

        // Two leading entries that are no language, then the names in LANGUAGE_TYPE order (OptionViewModel lists from the third).
        public List<string> GetLanguageValues()
        {
            var values = new List<string> { "", "" };
            foreach (LANGUAGE_TYPE type in Enum.GetValues(typeof(LANGUAGE_TYPE)))
                values.Add(m_lstLanguageName[type]);
            return values;
        }
    }
}
