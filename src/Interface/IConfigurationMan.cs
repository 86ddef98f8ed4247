using System;
using System.Collections.Generic;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib.Control;

namespace ConfigurationManager.Interface
{
    public interface IConfigurationMan
    {
        int RequestCall(REQ_TYPE reqType, SUB_REQ_TYPE subReqType, IEnumerable<BaseObj> lstBaseObj);
        int RequestCall(REQ_TYPE reqType, SUB_REQ_TYPE subReqType, object reqParameter);
        int RequestCall(RequestObj reqObj);
        void Exit(bool bAppOnOff);
        void Restart(bool bAppOnOff);
        BaseUnit GetUnitWithUID(Guid nUID);
        BaseConfig GetConfigWithUID(Guid uuid);
        string GetNewName(BaseObj NewObj);
        Guid GetAlwaysScheduleUID();
        LogInInfo GetLoginInfo();
        User GetLoginUser();
        UserGroup GetLoginUserGroup();
        List<ObjectList> GetMSObjectList(Guid msUID);
        int GetMGCnt();
        bool IsParentMediaServer(Guid guid);
        bool IsParentRecordingServerConfigurable(Guid guid);
        bool GetSupportVendor(string vendor);
        BaseUnit GetPanoramaDevice();
        BaseEntity GetEntityWithGuid(Guid nUID);
        BaseConfig GetSystemInfo();
        bool IsDuplicateUserID(string strUserID);
        bool IsDuplicatedDevice(Recorder device);
        bool IsDuplicatedCamera(Camera camera);
    }
}
