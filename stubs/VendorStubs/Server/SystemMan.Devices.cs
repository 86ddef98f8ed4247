// Stands in for what the management server does with registered devices on the stand-in network (network.xml):
// IP install, connect/disconnect, restart, DDNS test, password check, moving to another media gateway, and the
// device's own configuration file and firmware. Results come back as the real server sends them: a reply, or an event.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;

namespace DllSystemMan
{
    public partial class SystemMan
    {
        private NetDevice NetDeviceOf(BaseObj obj)
        {
            NetworkInfo net = obj == null ? null : DeviceNet(obj);
            return net == null ? null : m_Store.Network.FirstOrDefault(d => d.Address == Address(net));
        }

        // The scanned device with that MAC address takes the new address; the result comes as an event.
        private RES_CODE InstallIp(DeviceIpScan request)
        {
            NetDevice device = m_Store.Network.FirstOrDefault(d => d.Mac != "" && d.Mac == request.m_strMACAddress);
            if (device != null)
            {
                device.Address = request.m_strIPAddress;
                device.Port = request.m_nPort;
                device.HttpPort = request.m_nHttpPort;
            }
            EventObj evtObj = new EventObj(EVENT_TYPE.DEVICE_IP_INSTALL, SUB_EVENT_TYPE.NONE);
            evtObj.m_lstData.Add(new DeviceIpInstall
            {
                Uuid = request.Uuid, m_strMACAddress = request.m_strMACAddress, m_nResCode = device == null ? RES_CODE.ERR_CONNECT_NO_DEVICE : RES_CODE.NONE
            });
            EventEx(evtObj, MAN_TYPE.UI);
            return NO_REPLY;
        }

        // Connecting (again) or disconnecting a recorder or a recording server's camera: the new state comes as a
        // CONNECT_STATUS event for it and its channels. A device no longer on the network stays disconnected.
        private RES_CODE SetConnection(RequestObj reqObj, List<BaseObj> lstRes)
        {
            BaseUnit request = Data(reqObj).OfType<BaseUnit>().FirstOrDefault();
            BaseUnit unit = request == null ? null : m_Store.Unit(request.Uuid);
            if (unit == null)
                return request == null ? NOT_SERVED : RES_CODE.DB_ERR_NOT_EXIST_ITEM;

            unit.Disable = reqObj.m_nCommand == REQ_TYPE.CONFIG_REC_CAMERA_DISABLE || reqObj.m_nCommand == REQ_TYPE.CONFIG_MED_CAMERA_DISABLE;
            ENTITY_STATUS status = !unit.Disable && NetDeviceOf(unit) != null ? ENTITY_STATUS.CONNECTED : ENTITY_STATUS.DISCONNECTED;
            EventObj evtObj = new EventObj(EVENT_TYPE.CONNECT_STATUS, SUB_EVENT_TYPE.CONNECT_STATUS);
            foreach (BaseUnit changed in new[] { unit }.Concat(m_Store.Children(unit.Uuid)))
            {
                changed.Status = status;
                m_Store.Put(changed);
                evtObj.m_lstData.Add(ServerStore.Copy(changed));
            }
            EventEx(evtObj, MAN_TYPE.UI);
            return NO_REPLY;
        }

        // A restart reaches a connected device.
        private RES_CODE Restart(RequestObj reqObj, List<BaseObj> lstRes)
        {
            PowerCtrl request = Data(reqObj).OfType<PowerCtrl>().FirstOrDefault();
            if (request == null)
                return NOT_SERVED;

            lstRes.Add(request);
            BaseUnit unit = m_Store.Unit(request.Uuid);
            return unit == null ? RES_CODE.DB_ERR_NOT_EXIST_ITEM : unit.Status != ENTITY_STATUS.CONNECTED ? RES_CODE.RES_ERR_NOT_CONNECTED_FROM_DEVICE : RES_CODE.SUCCESS;
        }

        // A media gateway's DDNS name is tested against its WAN address: reachable when a media gateway of the network
        // answers there. The result comes as a DDNS_TEST event.
        private RES_CODE TestDdns(RequestObj reqObj, List<BaseObj> lstRes)
        {
            DdnsTest request = Data(reqObj).OfType<DdnsTest>().FirstOrDefault();
            if (request == null)
                return NOT_SERVED;

            lstRes.Add(request);
            if (!(m_Store.Unit(request.Uuid) is MediaGateway))
                return RES_CODE.DB_ERR_NOT_EXIST_ITEM;

            DdnsTest result = ServerStore.Copy(request);
            result.m_bStatus = !string.IsNullOrEmpty(request.m_strDdnsID)
                && m_Store.Network.Any(d => d.Kind == "MEDIA_GATEWAY" && d.Address == request.m_strAddress && d.Port == request.m_nPort);
            EventObj evtObj = new EventObj(EVENT_TYPE.DDNS_TEST, SUB_EVENT_TYPE.NONE);
            evtObj.m_lstData.Add(result);
            EventEx(evtObj, MAN_TYPE.UI);
            return RES_CODE.SUCCESS;
        }

        // A device's additional passwords pass when each one given opens the device.
        private RES_CODE CheckPasswords(RequestObj reqObj, List<BaseObj> lstRes)
        {
            MultiPasswordInfo request = Data(reqObj).OfType<MultiPasswordInfo>().FirstOrDefault();
            if (request == null)
                return NOT_SERVED;

            lstRes.Add(request);
            NetDevice device = NetDeviceOf(m_Store.Unit(request.Uuid));
            if (device == null)
                return RES_CODE.ERR_CONNECT_NO_DEVICE;
            return request.AdditionalPasswordList.Where(p => !string.IsNullOrEmpty(p)).All(device.PasswordMatches) ? RES_CODE.SUCCESS : RES_CODE.ERR_LOGIN_PW_INCORRECT;
        }

        // Recorders move under another media gateway.
        private RES_CODE MoveToMediaGateway(RequestObj reqObj, List<BaseObj> lstRes)
        {
            ChangeMediagatewayInfo request = Data(reqObj).OfType<ChangeMediagatewayInfo>().FirstOrDefault();
            if (request == null)
                return NOT_SERVED;

            lstRes.Add(request);
            List<BaseUnit> lstDevice = request.ltDevice.Select(d => m_Store.Unit(d.m_DeviceUuid)).ToList();
            if (!(m_Store.Unit(request.m_NewMediagatewayUuid) is MediaGateway) || lstDevice.Count == 0 || lstDevice.Any(d => !(d is Recorder)))
                return RES_CODE.DB_ERR_NOT_EXIST_ITEM;

            foreach (BaseUnit device in lstDevice)
            {
                device.ParentUuid = request.m_NewMediagatewayUuid;
                m_Store.Put(device);
            }
            return RES_CODE.SUCCESS;
        }

        // A connected device's own configuration is written to a file and read back from one made for the same model;
        // a firmware update needs its file.
        private RES_CODE DeviceFile(RequestObj reqObj, List<BaseObj> lstRes)
        {
            BaseObj request = Data(reqObj).FirstOrDefault(o => o is CfgExport || o is CfgImport || o is SwUpgrade);
            if (request == null)
                return NOT_SERVED;

            lstRes.Add(request);
            BaseComponent unit = m_Store.Unit(request.Uuid) as BaseComponent;
            if (unit == null)
                return RES_CODE.DB_ERR_NOT_EXIST_ITEM;
            if (unit.Status != ENTITY_STATUS.CONNECTED)
                return RES_CODE.RES_ERR_NOT_CONNECTED_FROM_DEVICE;

            string strPath = request is CfgExport export ? export.m_strFilePath : request is CfgImport import ? import.m_strFilePath : ((SwUpgrade)request).m_strFilePath;
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                if (request is CfgExport)
                {
                    using (FileStream stream = File.Create(strPath))
                        formatter.Serialize(stream, unit.NetInfo);
                    return RES_CODE.SUCCESS;
                }
                if (request is SwUpgrade)
                    return File.Exists(strPath) ? RES_CODE.SUCCESS : RES_CODE.FAIL_SW_UPGRADE;

                using (FileStream stream = File.OpenRead(strPath))
                    return formatter.Deserialize(stream) is NetworkInfo net && net.m_strModelName == unit.NetInfo.m_strModelName
                        ? RES_CODE.SUCCESS : RES_CODE.FM_ERR_FAIL_TO_FILE_TRANSFER;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is System.Runtime.Serialization.SerializationException)
            {
                return RES_CODE.FM_ERR_FAIL_TO_FILE_TRANSFER;
            }
        }

        // A recording server's configuration (record info, SSL option) goes to a file and comes back from one; a
        // firmware update needs its file.
        private RES_CODE MsFile(MsReqType command, string strPath, ObjectList msObj)
        {
            try
            {
                if (command == MsReqType.ACTION_CFG_EXPORT)
                {
                    File.WriteAllText(strPath, XmlLib.XMLSerializeManager.SerializeString(new ObjectList { RecordInfo = msObj.RecordInfo, MsSSLCfg = msObj.MsSSLCfg }));
                    return RES_CODE.SUCCESS;
                }
                if (command == MsReqType.ACTION_CFG_SW_UPGRADE)
                    return File.Exists(strPath) ? RES_CODE.SUCCESS : RES_CODE.FAIL_SW_UPGRADE;

                ObjectList imported = XmlLib.XMLSerializeManager.DeserializeObject<ObjectList>(File.ReadAllText(strPath));
                if (imported.RecordInfo == null || imported.MsSSLCfg == null)
                    return RES_CODE.FM_ERR_FAIL_TO_FILE_TRANSFER;
                foreach (RecordInfo info in imported.RecordInfo)
                    info.DbParentGuid = msObj.DbGuid;
                msObj.RecordInfo = imported.RecordInfo;
                msObj.MsSSLCfg = imported.MsSSLCfg;
                return RES_CODE.SUCCESS;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is InvalidOperationException || ex is ArgumentException)
            {
                return RES_CODE.FM_ERR_FAIL_TO_FILE_TRANSFER;
            }
        }
    }
}
