/*
 * Holds the configuration manager's in-memory model in five Guid-keyed SortedLists. These are
 * units linked into a parent/child tree by ParentUuid, configuration objects in a second tree
 * built the same way, federation site entries, entities, and per-media-server ObjectList state.
 * The Add methods for units, configurations, entities and federation entries store what Copy
 * returns. When the Uuid is already present, they update the stored object field by field through
 * private type-specific Update helpers if the runtime type matches, or delete it and insert the
 * new copy if it does not. Deletion cascades by object type. Each SortedList is its own lock
 * object, and nested calls take them in the order configurations, federation entries, channels,
 * entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib;
using ConfigurationManager.Infrastructure;
using CommonLib.Control;
using CommonLib.Helpers;
using LogLib;
using UnitNode = CommonLib.Channels.DataCenter.UnitNode;
using ConfigNode = CommonLib.Channels.DataCenter.ConfigNode;

namespace ConfigurationManager.Business
{
    /// <summary>
    /// Dispose and the finalizer both do nothing but call ClearAllObjects, and clearing collections
    /// that are already empty has no further effect. The instance stays usable afterwards, because
    /// the collections are emptied rather than released, and the stored login info is not touched
    /// by either path.
    /// </summary>
    public class Repository : IDisposable
    {
        /// <summary>
        /// Builds a new list of stored units that hides soft-deleted channels. Camera-derived
        /// units, and units whose exact type is Sensor, Relay or Epos, are left out when their
        /// Capability carries DELETED. Recorders and every other unit type are always returned.
        /// Flagged units remain in m_lstChannel, which is how DeleteObjectList soft-deletes
        /// channels under one recorder type.
        /// </summary>
        public List<BaseUnit> Channels
        {
            get
            {
                List<BaseUnit> returnList = new List<BaseUnit>();

                // && binds tighter than ||, so the first five tests form one group that accepts
                // any unit that is not a Recorder, Camera, Sensor, Relay or Epos. Each later
                // alternative accepts one of those kinds, the non-Recorder ones only when
                // Capability lacks DELETED. Example: a Camera with DELETED set fails every
                // alternative and is dropped, while an unflagged Relay passes the Relay
                // alternative. m_lstChannel is read here without taking its lock.
                returnList.AddRange(
                    m_lstChannel.Where(kv => kv.Value.m_Unit.GetType() != typeof(CommonLib.Channels.Recorder) &&
                                !(kv.Value.m_Unit is CommonLib.Channels.Camera) &&
                                kv.Value.m_Unit.GetType() != typeof(CommonLib.Channels.Sensor) &&
                                kv.Value.m_Unit.GetType() != typeof(CommonLib.Channels.Relay) &&
                                kv.Value.m_Unit.GetType() != typeof(CommonLib.Channels.Epos) ||
                                kv.Value.m_Unit.GetType() == typeof(CommonLib.Channels.Recorder) ||
                                (kv.Value.m_Unit is CommonLib.Channels.Camera && ((((CommonLib.Channels.Camera)kv.Value.m_Unit).Capability & ENTITY_CAPABILITY.DELETED) != ENTITY_CAPABILITY.DELETED)) ||
                                (kv.Value.m_Unit.GetType() == typeof(CommonLib.Channels.PanoramaCamera) &&
                                 ((((CommonLib.Channels.PanoramaCamera)kv.Value.m_Unit).Capability & ENTITY_CAPABILITY.DELETED) != ENTITY_CAPABILITY.DELETED)) ||
                               (kv.Value.m_Unit.GetType() == typeof(CommonLib.Channels.Sensor) &&
                                ((((CommonLib.Channels.Sensor)kv.Value.m_Unit).Capability & ENTITY_CAPABILITY.DELETED) != ENTITY_CAPABILITY.DELETED)) ||
                               (kv.Value.m_Unit.GetType() == typeof(CommonLib.Channels.Relay) &&
                                ((((CommonLib.Channels.Relay)kv.Value.m_Unit).Capability & ENTITY_CAPABILITY.DELETED) != ENTITY_CAPABILITY.DELETED)) ||
                               (kv.Value.m_Unit.GetType() == typeof(CommonLib.Channels.Epos) &&
                                ((((CommonLib.Channels.Epos)kv.Value.m_Unit).Capability & ENTITY_CAPABILITY.DELETED) != ENTITY_CAPABILITY.DELETED))
            )
                    .Select(kv => kv.Value.m_Unit));

                return returnList;
            }
        }

        /// <summary>
        /// Snapshot of every node's configuration object in Guid key order. A FederationSiteInfo
        /// added through AddConfiguration also sits in m_lstConfig and so appears here, whereas one
        /// loaded through AddObjectAll3 lives only in m_lstFedUnit and does not.
        /// </summary>
        public List<BaseConfig> Configurations
        {
            get
            {
                List<BaseConfig> returnList = new List<BaseConfig>();

                returnList.AddRange(
                    m_lstConfig.Select(kv => kv.Value.m_Config)
                    );

                return returnList;
            }
        }

        /// <summary>
        /// New list holding the stored entity objects themselves, in Guid key order. Changing an
        /// element changes the repository's data.
        /// </summary>
        public List<BaseEntity> Entities
        {
            get
            {
                List<BaseEntity> returnList = new List<BaseEntity>();

                returnList.AddRange(
                    m_lstEntity.Values
                    );

                return returnList;
            }
        }

        /// <summary>
        /// Channels (already filtered for DELETED) come first, followed by Configurations.
        /// Entities, federation entries and media server objects are not part of the result.
        /// </summary>
        public List<BaseObj> Units
        {
            get
            {
                List<BaseObj> unitList = new List<BaseObj>();

                unitList.AddRange(Channels);
                unitList.AddRange(Configurations);

                return unitList;
            }
        }

        /// <summary>
        /// One ObjectList per media server key, in key order. These are the stored objects that the
        /// UpdateMs* methods mutate, read here without taking m_lstMsObj.
        /// </summary>
        public List<ObjectList> MsObjs
        {
            get
            {
                return m_lstMsObj.Select(kv => kv.Value.m_obj).ToList();
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~Repository()
        {
            // Runs on the finalizer thread and takes each collection's lock in turn, like any
            // other caller of ClearAllObjects.
            ClearAllObjects();
        }

        public void Dispose()
        {
            ClearAllObjects();
        }

        /// <summary>
        /// Returns false when the Guid is not in m_lstChannel, or when it belongs to a BaseChannel
        /// whose Capability has DELETED set. Any other stored unit counts as active and yields
        /// true. Example: a camera flagged by DeleteObjectList's soft-delete path still has a node
        /// here but reports false.
        /// </summary>
        public bool GetCurrentActivationStatus(Guid guid)
        {
            UnitNode node;
            lock (m_lstChannel)
            {
                node = null;
                if (m_lstChannel.TryGetValue(guid, out node))
                {
                    if (node.m_Unit is BaseChannel)
                    {
                        return ((((BaseChannel)node.m_Unit).Capability & ENTITY_CAPABILITY.DELETED) != ENTITY_CAPABILITY.DELETED);
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public List<ObjectList> GetMediaSeverInfo(Guid nKey)
        {
            // Matches on the exact key, so the list has zero or one element and is empty for a key
            // never added. Runs without taking m_lstMsObj.
            return m_lstMsObj.Where(kv => kv.Key == nKey).Select(kv => kv.Value.m_obj).ToList();
        }
        
        /// <summary>
        /// A null obj is ignored. Otherwise the node for nKey is replaced by a new node that wraps
        /// obj itself without Copy, so later UpdateMs* calls on this key change the caller's
        /// ObjectList.
        /// </summary>
        public void AddMsObject(Guid nKey, ObjectList obj)
        {
            lock (m_lstMsObj)
            {
                if (obj != null)
                {
                    MsObjNode node = null;
                    m_lstMsObj.TryGetValue(nKey, out node);
                    if (node == null)
                    {
                        node = new MsObjNode(obj);
                        m_lstMsObj.Add(nKey, node);
                    }
                    else
                    {
                        // Removing and re-adding has the same effect as assigning through the
                        // indexer: the old node is discarded, not merged with the new data.
                        m_lstMsObj.Remove(nKey);

                        node = new MsObjNode(obj);
                        m_lstMsObj.Add(nKey, node);
                    }
                }
            }
        }
        
        /// <summary>
        /// Repository 에 설비, 환경설정, 엔티티를 추가한다.
        /// </summary>
        /// <param name="ltUnit">장치 객체</param>
        /// <param name="ltConfig">환경 설정 객체</param>
        public void AddObjectAll3(IEnumerable<BaseObj> ltUnit, IEnumerable<BaseObj> ltConfig, List<BaseEntity> ltEntity)
        {
            // These Selects are lazy, so each Copy runs only while the matching foreach below
            // enumerates it. The copies, not the caller's objects, are what get stored.
            IEnumerable<BaseObj> ltCloneUnit = ltUnit.Select(u => u.Copy<BaseObj>());        // 설비
            IEnumerable<BaseObj> ltCloneConfig = ltConfig.Select(conf => conf.Copy<BaseObj>());   // 환경설정
            IEnumerable<BaseEntity> ltCloneEntity = ltEntity.Select(e => e.Copy<BaseEntity>());

            // The foreach casts every copy to BaseUnit, so an item of another type throws
            // InvalidCastException and stops the load partway. Parents must come earlier in ltUnit
            // than their children. A child whose parent node is not yet in m_lstChannel is stored,
            // but it is never added to any m_lstChild, so tree walks such as GetSubUnits will not
            // reach it.
            foreach (BaseUnit unit in ltCloneUnit)
            {
                lock (m_lstChannel)
                {
                    UnitNode node = new UnitNode(unit);
                    UnitNode pNode = GetChannelNode(unit.ParentUuid);
                    if (pNode != null) pNode.m_lstChild.Add(node);
                    // The indexer lets a repeated Uuid replace the earlier node instead of
                    // throwing. The earlier node remains in its parent's m_lstChild beside the new
                    // one.
                    m_lstChannel[unit.Uuid] = node;
                }
            }

            foreach (BaseConfig config in ltCloneConfig)
            {
                // During a bulk load, FederationSiteInfo objects go only to m_lstFedUnit and never
                // into the configuration tree. Add throws if two of them share a Uuid.
                if (config.GetType() == typeof(CommonLib.Channels.FederationSiteInfo))
                {
                    lock (m_lstFedUnit)
                    {
                        if (config != null)
                        {
                            m_lstFedUnit.Add(config.Uuid, config);
                        }
                    }
                    continue;
                }
                else
                {
                    // Configurations with an empty Uuid are skipped, except SystemInfo, which
                    // receives a fixed key just below.
                    if (config.Uuid == Guid.Empty && config.GetType() != typeof(SystemInfo))
                        continue;
                }

                lock (m_lstConfig)
                {
                    if (config != null)
                    {
                        if (config.GetType() == typeof(SystemInfo))
                        {
                            // Every SystemInfo is re-keyed to the same Guid, built from this
                            // constant formatted as 32 zero-padded digits. Because Add below
                            // rejects a second entry with that key, the tree holds at most one
                            // SystemInfo loaded this way.
                            string strSystemID = string.Format("{0:D32}", 1234567890);
                            config.Uuid = new Guid(strSystemID);
                        }
                        ConfigNode node = new ConfigNode(config);
                        ConfigNode pNode = GetConfigNode(config.ParentUuid);
                        if (pNode != null) pNode.m_lstChild.Add(node);
                        // Unlike the indexer used in the channel loop, Add throws
                        // ArgumentException on a Uuid already present, and nothing in this method
                        // catches it.
                        m_lstConfig.Add(config.Uuid, node);
                    }
                }
            }

            foreach (BaseEntity entity in ltCloneEntity)
            {
                lock (m_lstEntity)
                {
                    if (entity != null)
                    {
                        // Entities have no tree, so only the map is filled. A repeated Uuid throws
                        // here as well.
                        m_lstEntity.Add(entity.Uuid, entity);
                    }
                }
            }
       }

        /// <summary>
        /// Repository 에 장치 객체를 추가한다.
        /// </summary>
        /// <param name="unit">장치 객체</param>
        public void AddChannel(BaseUnit unit)
        {
            // If a unit with this Uuid exists and has the same runtime type, it is updated in
            // place and keeps its node and children. Otherwise the old node is removed with its
            // entities, and a fresh node is inserted below.
            BaseUnit tmpUnit = null;
            if ((tmpUnit = GetUnit(unit.Uuid)) != null)
            {
                if (unit.GetType() == tmpUnit.GetType())
                {
                    UpdateChannel(unit);
                    return;
                }
                // The replacement node starts with an empty m_lstChild. Units that were children
                // of the removed node stay in m_lstChannel but are no longer reachable from it by
                // tree walks.
                DeleteChannel(unit.Uuid);
            }

            lock (m_lstChannel)
            {
                // The repository stores the object returned by Copy, not the argument. If Copy
                // yields null, nothing is added.
                tmpUnit = unit.Copy<BaseUnit>();

                if (tmpUnit != null)
                {
                    UnitNode node = new UnitNode(tmpUnit);
                    UnitNode pNode = GetChannelNode(tmpUnit.ParentUuid);
                    // A ParentUuid not present in m_lstChannel only logs. This includes Guid.Empty
                    // unless some unit is stored under it. The unit is still stored, as a node
                    // with no parent link.
                    if (pNode != null) pNode.m_lstChild.Add(node);
                    else LogManager.OutputDebugString(1, this, "[LOG] ConfigMan.AddObject() : Can't find parent UnitNode!!", SUB_LOG_TYPE.CONFIG_MANAGER);
                    // Add rather than the indexer, so an existing key would throw
                    // ArgumentException. The lookup and delete above are what clear the way.
                    m_lstChannel.Add(tmpUnit.Uuid, node);
                }
            }
        }

        /// <summary>
        /// Repository 에 환경설정 객체를 추가한다.
        /// </summary>
        /// <param name="config">환경 설정 객체</param>
        public void AddConfiguration(BaseConfig config)
        {
            // A FederationSiteInfo is added to or updated in m_lstFedUnit here. Since no return
            // follows, one with a non-empty Uuid continues down and is also stored in, or updated
            // in, m_lstConfig.
            if (config.GetType() == typeof(CommonLib.Channels.FederationSiteInfo))
            {
                if (GetFederationUnit(config.Uuid) == null) AddFederationObject(config);
                else UpdateFederationObject(config);
            }

            // Same empty-Uuid rule as AddObjectAll3, but without the re-keying step. A SystemInfo
            // with an empty Uuid is therefore stored under Guid.Empty.
            if (config.Uuid == Guid.Empty && config.GetType() != typeof(SystemInfo))
                return;

            BaseConfig tmpConfig = null;
            // Same replace-or-update rule as AddChannel: same runtime type updates in place, a
            // different type deletes and re-inserts.
            if ((tmpConfig = GetConfig(config.Uuid)) != null)
            {
                if (config.GetType() == tmpConfig.GetType())
                {
                    UpdateConfiguration(config);
                    return;
                }
                DeleteConfiguration(config.Uuid);
            }

            lock (m_lstConfig)
            {
                tmpConfig = config.Copy<BaseConfig>();

                if (tmpConfig != null)
                {
                    ConfigNode node = new ConfigNode(tmpConfig);
                    ConfigNode pNode = GetConfigNode(tmpConfig.ParentUuid);
                    // The missing parent is only logged, and the node is still stored. The message
                    // text says UnitNode even though this is the configuration tree.
                    if (pNode != null) pNode.m_lstChild.Add(node);
                    else LogManager.OutputDebugString(1, this, "[LOG] ConfigMan.AddObject() : Can't find parent UnitNode!!", SUB_LOG_TYPE.CONFIG_MANAGER);
                    m_lstConfig.Add(tmpConfig.Uuid, node);
                }
            }
        }

        /// <summary>
        /// Repository 에 Federation 객체를 추가한다.
        /// </summary>
        /// <param name="config">Federation 객체</param>
        public void AddFederationObject(BaseConfig config)
        {
            // Rejects only empty-Uuid objects that are not FederationSiteInfo. A
            // FederationSiteInfo whose Uuid is Guid.Empty passes the check and is stored under
            // that key.
            if (config.Uuid == Guid.Empty && config.GetType() != typeof(CommonLib.Channels.FederationSiteInfo))
                return;

            BaseConfig tmpConfig = null;

            lock (m_lstFedUnit)
            {
                tmpConfig = config.Copy<BaseConfig>();

                if (tmpConfig != null)
                {
                    // Add throws if the Uuid is already in m_lstFedUnit. AddConfiguration avoids
                    // this by checking GetFederationUnit first and updating instead.
                    m_lstFedUnit.Add(tmpConfig.Uuid, tmpConfig);
                }
            }
        }

        /// <summary>
        /// Entities follow the same replace-or-update rule by runtime type. The Copy result is
        /// stored without any parent linking.
        /// </summary>
        public void AddEntity(BaseEntity entity)
        {
            BaseEntity tmpEntity = null;
            if ((tmpEntity = GetEntity(entity.Uuid)) != null)
            {
                if (entity.GetType() == tmpEntity.GetType())
                {
                    UpdateEntity(entity);
                    return;
                }
                DeleteEntity(entity.Uuid);
            }

            lock (m_lstEntity)
            {
                tmpEntity = entity.Copy<BaseEntity>();

                if (tmpEntity != null)
                {
                    m_lstEntity.Add(tmpEntity.Uuid, tmpEntity);
                }
            }
        }

        /// <summary>
        /// 장치 객체를 Repository 에 업데이트한다.
        /// </summary>
        /// <param name="Obj">객체</param>
        public void UpdateChannel(BaseUnit Obj)
        {
            // Copies fields from Obj into the stored object chosen by the stored object's type, so
            // anyone holding a reference to the stored unit sees the change. Obj is cast to that
            // type inside the helpers, so it must match; AddChannel checks this before calling. A
            // stored type that no branch matches is left unchanged without a log entry.
            lock (m_lstChannel)
            {
                UnitNode originUnit = GetChannelNode(Obj.Uuid);

                if (originUnit == null)
                {
                    // An unknown Uuid is only logged, and nothing is inserted. AddChannel is the
                    // entry point for insert-or-update.
                    LogManager.OutputDebugString(1, this, "[LOG] ConfigMan.UpdateObject() : Can't find UnitNode!! : " + Obj.Uuid, SUB_LOG_TYPE.CONFIG_MANAGER);
                    return;
                }

                Type type = originUnit.m_Unit.GetType();

                if (type == typeof(CommonLib.Channels.Recorder))
                {
                    UpdateRecorder(originUnit.m_Unit, Obj);
                }
                else if (originUnit.m_Unit is CommonLib.Channels.Camera)
                {
                    if ((((CommonLib.Channels.Camera)Obj).Capability & ENTITY_CAPABILITY.DELETED) == ENTITY_CAPABILITY.DELETED)
                    {
                        DeleteAssignInfobyUID(originUnit.m_Unit.Uuid);
                    }
                    UpdateCamera(originUnit.m_Unit, Obj);
                }
                else if (originUnit.m_Unit.GetType() == typeof(CommonLib.Channels.Sensor))
                {
                    if ((((CommonLib.Channels.Sensor)Obj).Capability & ENTITY_CAPABILITY.DELETED) == ENTITY_CAPABILITY.DELETED) DeleteAssignInfobyUID(originUnit.m_Unit.Uuid);
                    UpdateSensor(originUnit.m_Unit, Obj);
                }
                else if (originUnit.m_Unit.GetType() == typeof(CommonLib.Channels.Relay))
                {
                    if ((((CommonLib.Channels.Relay)Obj).Capability & ENTITY_CAPABILITY.DELETED) == ENTITY_CAPABILITY.DELETED) DeleteAssignInfobyUID(originUnit.m_Unit.Uuid);
                    UpdateRelay(originUnit.m_Unit, Obj);
                }
                else if (originUnit.m_Unit.GetType() == typeof(CommonLib.Channels.Epos))
                {
                    if ((((CommonLib.Channels.Epos)Obj).Capability & ENTITY_CAPABILITY.DELETED) == ENTITY_CAPABILITY.DELETED) DeleteAssignInfobyUID(originUnit.m_Unit.Uuid);
                    UpdateEpos(originUnit.m_Unit, Obj);
                }
                else if (originUnit.m_Unit.GetType() == typeof(CommonLib.Site))
                {
                    UpdateSite(originUnit.m_Unit, Obj);
                }
                else if (originUnit.m_Unit.GetType() == typeof(CommonLib.Channels.MediaGateway))
                {
                    UpdateMediaGateway(originUnit.m_Unit, Obj);
                }
                else if (originUnit.m_Unit.GetType() == typeof(CommonLib.Channels.TransactionServer))
                {
                    UpdateTransactionServer(originUnit.m_Unit, Obj);
                }
                else if (originUnit.m_Unit.GetType() == typeof(CommonLib.Channels.ManagementServer))
                {
                    UpdateMGMT(originUnit.m_Unit, Obj);
                }
            }
        }

        /// <summary>
        /// 환경 설정 객체를 Repository 에 업데이트한다.
        /// </summary>
        /// <param name="Obj">객체</param>
        public void UpdateConfiguration(BaseConfig Obj)
        {
            // A FederationSiteInfo is first updated in m_lstFedUnit, whose entry must already
            // exist. No branch below handles that type, so any copy found in m_lstConfig is
            // located but not changed. If it is missing there, the miss is logged.
            if (Obj.GetType() == typeof(CommonLib.Channels.FederationSiteInfo))
            {
                UpdateFederationObject(Obj);
            }

            lock (m_lstConfig)
            {
                ConfigNode originUnit = GetConfigNode(Obj.Uuid);

                if (originUnit == null)
                {
                    LogManager.OutputDebugString(1, this, "[LOG] ConfigMan.UpdateObject() : Can't find UnitNode!! : " + Obj.Uuid, SUB_LOG_TYPE.CONFIG_MANAGER);
                    return;
                }

                // Dispatch is on the stored object's exact type. Types without a branch, such as
                // FederationSiteInfo, pass through unchanged and without a log entry.
                Type type = originUnit.m_Config.GetType();

                if (type == typeof(CommonLib.Channels.UserGroup))
                {
                    UpdateUserGroup(originUnit.m_Config, Obj);
                }
                else if (type == typeof(CommonLib.Channels.User))
                {
                    UpdateUser(originUnit.m_Config, Obj);
                }
                else if (type == typeof(CommonLib.Channels.Layout))
                {
                    UpdateLayout(originUnit.m_Config, Obj);
                }
                else if (type == typeof(CommonLib.Channels.Email))
                {
                    UpdateEmail(originUnit.m_Config, Obj);
                }
                else if (type == typeof(CommonLib.Channels.EventActionTable))
                {
                    UpdateEventAction(originUnit.m_Config, Obj);
                }
                else if (type == typeof(CommonLib.Channels.ScheduleInfo))
                {
                    UpdateScheduleInfo(originUnit.m_Config, Obj);
                }
                else if (type == typeof(CommonLib.Channels.SystemInfo))
                {
                    UpdateSystemInfo(originUnit.m_Config, Obj);
                }
                else if (type == typeof(CommonLib.Channels.RecordSchedule))
                {
                    UpdateRecordSchedule(originUnit.m_Config, Obj);
                }
                else if (type == typeof(CommonLib.Channels.ClientConfig))
                {
                    UpdateClientConfig(originUnit.m_Config, Obj);
                }
                else if (type == typeof(CommonLib.Channels.LDAPServerInfo))
                {
                    UpdateLDAPServerInfo(originUnit.m_Config, Obj);
                }
            }
        }

        /// <summary>
        /// Updates the stored entity in place, choosing the helper with `is`, so subclasses of
        /// these entity types take the same branch. For any other entity type, nothing is copied.
        /// The lock covers both the lookup and the copy.
        /// </summary>
        public void UpdateEntity(BaseEntity Obj)
        {
            lock (m_lstEntity)
            {
                BaseEntity originUnit = GetEntity(Obj.Uuid);

                if (originUnit == null)
                {
                    LogManager.OutputDebugString(1, this, "[LOG] ConfigMan.UpdateObject() : Can't find UnitNode!! : " + Obj.Uuid, SUB_LOG_TYPE.CONFIG_MANAGER);
                    return;
                }

                if (originUnit is CommonLib.Channels.Entities.LiveVideoEntity)
                {
                    UpdateLiveVideoEntity(originUnit, Obj);
                }
                else if (originUnit is CommonLib.Channels.Entities.PlaybackVideoEntity)
                {
                    UpdatePlaybackVideoEntity(originUnit, Obj);
                }
                else if (originUnit is CommonLib.Channels.Entities.TalkEntity)
                {
                    UpdateTalkEntity(originUnit, Obj);
                }
            }
        }

        private void DeleteAssignInfobyUID(Guid guid)
        {
        }

        /// <summary>
        /// Holding m_lstChannel for the whole batch stops other users of that lock from seeing a
        /// half-applied list. UpdateChannel re-enters the same lock, which Monitor allows on the
        /// same thread. Items whose Uuid is not stored are logged and skipped.
        /// </summary>
        public void UpdateChannels(List<BaseUnit> lstObj)
        {
            lock (m_lstChannel)
            {
                for (int i = 0; i < lstObj.Count; i++ )
                {
                    UpdateChannel(lstObj[i]);
                }
            }
        }

        /// <summary>
        /// Same batching as UpdateChannels, under the configuration lock. Missing items are logged
        /// and skipped.
        /// </summary>
        public void UpdateConfigurations(List<BaseConfig> lstObj)
        {
            lock (m_lstConfig)
            {
                for (int i = 0; i < lstObj.Count; i++)
                {
                    UpdateConfiguration(lstObj[i]);
                }
            }
        }

        /// <summary>
        /// Same batching for entities. Missing items are logged and skipped.
        /// </summary>
        public void UpdateEntities(List<BaseEntity> lstObj)
        {
            lock (m_lstEntity)
            {
                for (int i = 0; i < lstObj.Count; i++)
                {
                    UpdateEntity(lstObj[i]);
                }
            }
        }

        /// <summary>
        /// Same batching for federation entries. Every Uuid in the list must already be in
        /// m_lstFedUnit.
        /// </summary>
        public void UpdateFederationObjects(List<BaseConfig> lstObj)
        {
            lock (m_lstFedUnit)
            {
                for (int i = 0; i < lstObj.Count; i++)
                {
                    UpdateFederationObject(lstObj[i]);
                }
            }
        }

        /// <summary>
        /// The lookup result is passed straight to the copy helper, so the entry must already
        /// exist. The stored entry is changed in place rather than replaced.
        /// </summary>
        public void UpdateFederationObject(BaseConfig Obj)
        {
            lock (m_lstFedUnit)
            {
                var originUnit = GetFederationUnit(Obj.Uuid);
                UpdateFederationSiteInfo(originUnit, Obj);
            }
        }

        /// <summary>
        /// Only Status is updated, and unknown Uuids are skipped silently. The branch follows the
        /// stored unit's ChannelType. For DEVICE_ICAM and DEVICE_NVR, both the stored and the
        /// incoming object are cast to Camera or Recorder, so both must be of that type.
        /// </summary>
        public void UpdateStatusObjects(List<BaseUnit> lstObj)
        {
            lock (m_lstChannel)
            {
                for (int i = 0; i < lstObj.Count; i++)
                {
                    var originalUnit = GetChannelNode(lstObj[i].Uuid);

                    if (originalUnit != null)
                    {
                        if (originalUnit.m_Unit.ChannelType == CHANNEL_TYPE.DEVICE_ICAM)
                        {
                            ((Camera)originalUnit.m_Unit).Status = ((Camera)lstObj[i]).Status;
                        }
                        else if (originalUnit.m_Unit.ChannelType == CHANNEL_TYPE.DEVICE_NVR)
                        {
                            ((Recorder)originalUnit.m_Unit).Status = ((Recorder)lstObj[i]).Status;
                        }
                        else
                        {
                            // Any other channel type takes Status through BaseUnit.
                            originalUnit.m_Unit.Status = lstObj[i].Status;
                        }
                    }
                }
            }
        }
        
        public List<Guid> GetDeviceChildUID(Guid nDeviceGUID)
        {
            // Finds direct children by scanning ParentUuid rather than walking m_lstChild, so it
            // also finds children never linked at insert time; grandchildren are not included. It
            // takes no lock of its own, and DeleteObjectList calls it while holding m_lstChannel.
            return m_lstChannel.Where(kv => kv.Value.m_Unit.ParentUuid == nDeviceGUID).Select(kv => kv.Value.m_Unit.Uuid).ToList();
        }

        public List<BaseUnit> GetSiteChildSite(Guid nSiteGUID)
        {
            // Returns the unit with nSiteGUID first, then all of its descendants of every type
            // through m_lstChild. The result is empty for Guid.Empty or an unknown Guid.
            return GetUnitWithSubUnits(nSiteGUID);
        }

        /// <summary>
        /// Makes two passes over the same list. The first, under m_lstChannel, removes units; the
        /// second, under m_lstConfig, removes configuration objects, so a mixed list is handled in
        /// one call. Within each pass, the first branch matching an item's runtime type wins, which
        /// is why Recorder is tested before the generic BaseUnit case.
        /// </summary>
        public void DeleteObjectList(List<BaseObj> deletingObjectList)
        {
            if (deletingObjectList.Count == 0) return;

            lock (m_lstChannel)
            {
                for (int i = 0; i < deletingObjectList.Count; i++)
                {
                    // Removes the recorder's direct children (found by ParentUuid) and then the
                    // recorder itself; grandchildren stay in m_lstChannel. Example: recorder R
                    // with cameras C1 and C2 gives arrDevice [C1, C2, R], with the children in
                    // Guid sort order.
                    if (deletingObjectList[i] is Recorder)
                    {
                        List<Guid> arrDevice = GetDeviceChildUID(deletingObjectList[i].Uuid);
                        arrDevice.Add(((BaseUnit)deletingObjectList[i]).Uuid);

                        for (int j = 0; j < arrDevice.Count; j++)
                        {
                            DeleteChannel(arrDevice[j]);
                        }

                        // Event and action rows that refer to any removed Uuid are dropped from
                        // every EventActionTable. Site orderings then lose entries for every
                        // object in deletingObjectList, not only this recorder. For a second
                        // Recorder in the list, that ordering step finds nothing more to remove.
                        CheckEventActionByDeleteUID(arrDevice);
                        DeleteDevicesFromOrdering(deletingObjectList);
                    }

                    else if (deletingObjectList[i] is CommonLib.Channels.Camera ||
                             deletingObjectList[i] is CommonLib.Channels.Sensor ||
                             deletingObjectList[i] is CommonLib.Channels.Relay)
                    {
                        DeleteAssignInfobyUID(((BaseUnit)deletingObjectList[i]).Uuid);

                        // Cameras, sensors and relays under a recorder of type eRTNorsaRex2008R2
                        // are kept and only flagged DELETED. This hides them from Channels and
                        // makes GetCurrentActivationStatus return false. Under any other parent,
                        // or when no parent is found, the unit is removed. Epos is not in this
                        // branch and is removed by the BaseUnit case further down.
                        BaseUnit nvrUnit = GetUnit(deletingObjectList[i].ParentUuid);
                        if (nvrUnit != null && nvrUnit.GetType() == typeof(CommonLib.Channels.Recorder))
                        {
                            if (((CommonLib.Channels.Recorder)nvrUnit).RecorderType == RECORDER_TYPE.eRTNorsaRex2008R2)
                            {
                                // The flag is set on the stored object fetched by Uuid, not on the
                                // list item. Its entities are kept, because DeleteChannel is not
                                // called on this path.
                                BaseUnit unit = GetUnit(deletingObjectList[i].Uuid);
                                if (unit != null)
                                {
                                    if (unit is CommonLib.Channels.Camera)
                                        ((CommonLib.Channels.Camera)unit).Capability |= ENTITY_CAPABILITY.DELETED;
                                    else if (unit.GetType() == typeof(CommonLib.Channels.Sensor))
                                        ((CommonLib.Channels.Sensor)unit).Capability |= ENTITY_CAPABILITY.DELETED;
                                    else if (unit.GetType() == typeof(CommonLib.Channels.Relay))
                                        ((CommonLib.Channels.Relay)unit).Capability |= ENTITY_CAPABILITY.DELETED;
                                }
                            }
                            else
                            {
                                DeleteChannel(deletingObjectList[i].Uuid);
                            }
                        }
                        else
                        {
                            DeleteChannel(deletingObjectList[i].Uuid);
                        }
                    }

                    else if (deletingObjectList[i] is CommonLib.Site)
                    {
                        // The site's whole subtree, including the site itself, is removed node by
                        // node, each with its entities. Event actions and site orderings are not
                        // touched on this path.
                        List<BaseUnit> ltSite = GetSiteChildSite(((BaseUnit)deletingObjectList[i]).Uuid);
                        List<BaseConfig> ltArr = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(CommonLib.Channels.UserGroup)).Select(kv => kv.Value.m_Config).ToList();

                        for (int j = 0; j < ltSite.Count; j++)
                        {
                            DeleteChannel(ltSite[j].Uuid);
                        }
                    }

                    else if (deletingObjectList[i] is BaseUnit)
                    {
                        // Any other unit type removes just its own node and entities. Its children
                        // remain in m_lstChannel.
                        DeleteChannel(((BaseUnit)deletingObjectList[i]).Uuid);
                    }
                }
            }

            lock (m_lstConfig)
            {
                // Units were handled in the first pass, so only configuration types act here.
                for (int i = 0; i < deletingObjectList.Count; i++)
                {
                    // Removes every unit under Sites tied to this federation (see
                    // GetUnitsBySystemUID), then the m_lstFedUnit entry, and finally any copy
                    // stored in m_lstConfig.
                    if (deletingObjectList[i].GetType() == typeof(CommonLib.Channels.FederationSiteInfo))
                    {
                        CommonLib.Channels.BaseConfig federationObj = (CommonLib.Channels.BaseConfig)deletingObjectList[i];
                        DeleteFederationObject(federationObj);
                        DeleteConfiguration(federationObj.Uuid);
                    }
                    else if (deletingObjectList[i].GetType() == typeof(CommonLib.Channels.Layout))
                    {
                        #region delete panoram layout
                        // A panorama layout removes its direct child layouts first, then itself.
                        // Deeper descendants and children that are not Layouts stay in
                        // m_lstConfig.
                        if (((CommonLib.Channels.Layout)deletingObjectList[i]).m_nScreenMode == SCREEN_MODE.PANORAMA)
                        {
                            //panorama layout은 pip, chroma key 하위 노드들을 모두 지워줘야함
                            Guid layoutUid = ((CommonLib.Channels.Layout)deletingObjectList[i]).Uuid;

                            var ltLayout = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(CommonLib.Channels.Layout) && kv.Value.m_Config.ParentUuid == layoutUid).Select(kv => kv.Value.m_Config).ToList();

                            foreach (var layout in ltLayout)
                            {
                                DeleteConfiguration(layout.Uuid);
                            }

                            DeleteConfiguration(layoutUid);
                        }
                        #endregion
                        else
                        {
                            DeleteConfiguration(((CommonLib.Channels.Layout)deletingObjectList[i]).Uuid);
                        }
                        
                    }
                    else if (deletingObjectList[i].GetType() == typeof(CommonLib.Channels.ScheduleInfo))
                    {
                        // The schedule is removed before the ALWAYS schedule is looked up. If the
                        // deleted schedule itself had TIME_CYCLE.ALWAYS, it therefore cannot be
                        // chosen as its own replacement.
                        DeleteConfiguration(((CommonLib.Channels.ScheduleInfo)deletingObjectList[i]).Uuid);

                        List<BaseConfig> ltRecordSchedule = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(CommonLib.Channels.RecordSchedule)).Select(kv => kv.Value.m_Config).ToList();
                        // Takes the first remaining ALWAYS schedule in Guid key order. If none
                        // remains, AlwaysUID stays Guid.Empty and references are reset to that
                        // value.
                        List<BaseConfig> ltAlwaysSchedule = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(CommonLib.Channels.ScheduleInfo) && ((CommonLib.Channels.ScheduleInfo)kv.Value.m_Config).m_nTimeCycle == CommonLib.Channels.ScheduleInfo.TIME_CYCLE.ALWAYS).Select(kv => kv.Value.m_Config).ToList();
                        Guid AlwaysUID = Guid.Empty;
                        if (ltAlwaysSchedule != null && ltAlwaysSchedule.Count > 0)
                            AlwaysUID = ltAlwaysSchedule[0].Uuid;

                        if (ltRecordSchedule != null)
                        {
                            for (int j = 0; j < ltRecordSchedule.Count; j++)
                            {
                                CommonLib.Channels.RecordSchedule recordSchedule = (CommonLib.Channels.RecordSchedule)ltRecordSchedule[j];
                                // Every slot of every RecordSchedule that points at the deleted
                                // schedule is redirected. Example: slots [S1, S2, S1, S3, S1, S2],
                                // with S1 deleted and ALWAYS schedule A, become [A, S2, A, S3, A,
                                // S2].
                                for (int k = 0; k < recordSchedule.m_nRecordScheduleGuidArray.Count(); k++)
                                {
                                    if (recordSchedule.m_nRecordScheduleGuidArray[k] == ((CommonLib.Channels.ScheduleInfo)deletingObjectList[i]).Uuid)
                                    {
                                        recordSchedule.m_nRecordScheduleGuidArray[k] = AlwaysUID;
                                    }
                                }
                            }
                        }
                    }
                    else if (deletingObjectList[i] is BaseConfig)
                    {
                        // Any remaining configuration type removes only its own node. Child
                        // configuration nodes stay in m_lstConfig.
                        DeleteConfiguration(((BaseConfig)deletingObjectList[i]).Uuid);
                    }
                }
            }
        }

        /// <summary>
        /// Removes one node: its entities (for BaseChannel units), its entry in the parent's
        /// m_lstChild, and its map entry. Child units are left in place, and an unknown Guid does
        /// nothing. Exceptions are logged and swallowed, so callers get no failure signal.
        /// </summary>
        public void DeleteChannel(Guid guid)
        {
            try
            {
                lock (m_lstChannel)
                {
                    UnitNode originUnit = GetChannelNode(guid);

                    if (originUnit == null)
                        return;

                    UnitNode pNode = GetChannelNode(originUnit.m_Unit.ParentUuid);

                    if (originUnit.m_Unit is BaseChannel)
                    {
                        // DeleteEntity takes m_lstEntity while m_lstChannel is held. No method
                        // here takes m_lstChannel while holding m_lstEntity.
                        foreach (Guid key in ((BaseChannel)originUnit.m_Unit).m_lstEntity.Keys)
                        {
                            DeleteEntity(key);
                        }
                    }

                    // Removal from the parent matches the node reference, so it succeeds only for
                    // the node instance that was linked when the unit was inserted.
                    if (pNode != null) pNode.m_lstChild.Remove(originUnit);
                    m_lstChannel.Remove(guid);
                }
            }
            catch (Exception e)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] ConfigMan.DeleteChannel() " + e.Message, SUB_LOG_TYPE.CONFIG_MANAGER);
            }
        }

        /// <summary>
        /// Same pattern as DeleteChannel, without an entity cascade. Child configurations remain
        /// stored.
        /// </summary>
        public void DeleteConfiguration(Guid guid)
        {
            try
            {
                lock (m_lstConfig)
                {
                    ConfigNode originUnit = GetConfigNode(guid);

                    if (originUnit == null)
                        return;

                    ConfigNode pNode = GetConfigNode(originUnit.m_Config.ParentUuid);

                    if (pNode != null) pNode.m_lstChild.Remove(originUnit);
                    m_lstConfig.Remove(guid);
                }
            }
            catch (Exception e)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] ConfigMan.DeleteConfiguration() " + e.Message, SUB_LOG_TYPE.CONFIG_MANAGER);
            }
        }

        /// <summary>
        /// Removing a missing key has no effect, so unknown Guids are ignored. The owning channel's
        /// own m_lstEntity is not changed here.
        /// </summary>
        public void DeleteEntity(Guid guid)
        {
            try
            {
                lock (m_lstEntity)
                {
                    m_lstEntity.Remove(guid);
                }
            }
            catch (Exception e)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] ConfigMan.DeleteEntity() " + e.Message, SUB_LOG_TYPE.CONFIG_MANAGER);
            }
        }

        /// <summary>
        /// Removes the units before the entry itself. When called from DeleteObjectList, locks are
        /// taken in the order configurations, federation entries, channels, entities.
        /// </summary>
        private void DeleteFederationObject(BaseConfig config)
        {
            try
            {
                lock (m_lstFedUnit)
                {
                    List<BaseUnit> lstFedUnit = GetUnitsBySystemUID(config.Uuid);
                    foreach (BaseUnit unit in lstFedUnit)
                    {
                        DeleteChannel(unit.Uuid);
                    }
                    m_lstFedUnit.Remove(config.Uuid);
                }
            }
            catch (Exception e)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] ConfigMan.DeleteObject() " + e.Message, SUB_LOG_TYPE.CONFIG_MANAGER);
            }
        }

        /// <summary>
        /// Picks Sites whose SystemGuid matches and expands each into itself plus its descendants;
        /// Distinct drops repeats when one matching Site lies under another. Example: Site A
        /// (SystemGuid X) containing Site B (SystemGuid X) and camera C expands to [A, B, C] and
        /// [B, C], giving [A, B, C].
        /// </summary>
        public List<BaseUnit> GetUnitsBySystemUID(Guid systemguid)
        {
            List<BaseUnit> lstFedUnit = null;

            lock (m_lstChannel)
            {
                lstFedUnit = m_lstChannel.Select(kv => kv.Value.m_Unit).Where(u => u is CommonLib.Site && ((CommonLib.Site)u).SystemGuid == systemguid).SelectMany(u => GetUnitWithSubUnits(u.Uuid)).Distinct().ToList();
            }

            return lstFedUnit;
        }

        /// <summary>
        /// Returns the tree node, child list included, or null. The lock is re-entrant, so callers
        /// already holding m_lstChannel can use it.
        /// </summary>
        private UnitNode GetChannelNode(Guid guid)
        {
            UnitNode retUnit = null;

            try
            {
                lock (m_lstChannel)
                {
                    m_lstChannel.TryGetValue(guid, out retUnit);
                }
            }
            catch (Exception e)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] Repository.GetChannelNode() " + e.Message, SUB_LOG_TYPE.CONFIG_MANAGER);
                return null;
            }

            return retUnit;
        }

        private ConfigNode GetConfigNode(Guid guid)
        {
            ConfigNode retUnit = null;

            try
            {
                lock (m_lstConfig)
                {
                    m_lstConfig.TryGetValue(guid, out retUnit);
                }
            }
            catch (Exception e)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] Repository.GetConfigNode() " + e.Message, SUB_LOG_TYPE.CONFIG_MANAGER);
                return null;
            }

            return retUnit;
        }

        /// <summary>
        /// Same lookup as GetChannelNode, but returns the stored unit object itself. Changes made
        /// through it alter the repository's data without any lock.
        /// </summary>
        public BaseUnit GetUnit(Guid guid)
        {
            UnitNode retUnit = null;

            try
            {
                lock (m_lstChannel)
                {
                    m_lstChannel.TryGetValue(guid, out retUnit);
                }
            }
            catch (Exception e)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] ConfigMan.GetUnitWithUID() " + e.Message, SUB_LOG_TYPE.CONFIG_MANAGER);
                return null;
            }

            return retUnit != null ? retUnit.m_Unit : null;
        }

        /// <summary>
        /// Returns the stored configuration object itself, or null when the Guid is absent.
        /// </summary>
        public BaseConfig GetConfig(Guid guid)
        {
            ConfigNode retUnit = null;

            try
            {
                lock (m_lstConfig)
                {
                    m_lstConfig.TryGetValue(guid, out retUnit);
                }
            }
            catch (Exception e)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] ConfigMan.GetUnitWithUID() " + e.Message, SUB_LOG_TYPE.CONFIG_MANAGER);
                return null;
            }

            return retUnit != null ? retUnit.m_Config : null;
        }

        /// <summary>
        /// Returns the stored entity or null. The lookup alone decides the result.
        /// </summary>
        public BaseEntity GetEntity(Guid guid)
        {
            BaseEntity retEntity = null;

            try
            {
                lock (m_lstEntity)
                {
                    m_lstEntity.TryGetValue(guid, out retEntity);
                }
            }
            catch (Exception e)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] ConfigMan.GetUnitWithUID() " + e.Message, SUB_LOG_TYPE.CONFIG_MANAGER);
                return null;
            }

            return retEntity != null ? retEntity : null; 
        }

        /// <summary>
        /// Returns null when absent. Unlike the other lookups, there is no exception handler here.
        /// </summary>
        public BaseConfig GetFederationUnit(Guid guid)
        {
            BaseConfig retUnit = null;

            lock (m_lstFedUnit)
            {
                m_lstFedUnit.TryGetValue(guid, out retUnit);
            }
            
            return retUnit;
        }

        /// <summary>
        /// Returns null, not an empty list, for any type other than FederationSiteInfo. For that
        /// type it returns a snapshot of the current entries.
        /// </summary>
        public List<BaseConfig> GetFederationList(System.Type type)
        {
            List<BaseConfig> returnList = null;
            if (type == typeof(CommonLib.Channels.FederationSiteInfo))
            {
                lock (m_lstFedUnit)
                {
                    returnList = m_lstFedUnit.Values.ToList();
                }
            }
            return returnList;
        }

        /// <summary>
        /// Gives the same result as GetUnit, going through the tree node.
        /// </summary>
        public BaseUnit GetUnitWithUID(Guid guid)
        {
            lock (m_lstChannel)
            {
                UnitNode node = GetChannelNode(guid);

                if (node != null)
                    return node.m_Unit;
            }

            return null;
        }

        public BaseConfig GetConfigWithUID(Guid guid)
        {
            lock (m_lstConfig)
            {
                ConfigNode node = GetConfigNode(guid);

                if (node != null)
                    return node.m_Config;
            }

            return null;
        }

        /// <summary>
        /// Returns the stored entity or null, checking TryGetValue's result directly.
        /// </summary>
        public BaseEntity GetEntityWithGuid(Guid guid)
        {
             lock (m_lstEntity)
             {
                 BaseEntity retEntity = null;
                 if (m_lstEntity.TryGetValue(guid, out retEntity))
                     return retEntity;
             }

            return null;
        }

        /// <summary>
        /// Returns the first TIME_CYCLE.ALWAYS schedule in Guid key order, the same choice
        /// DeleteObjectList makes. Returns Guid.Empty when none exists.
        /// </summary>
        public Guid GetAlwaysScheduleUID()
        {
            Guid ScheduleID = Guid.Empty;
            lock (m_lstConfig)
            {
                List<BaseConfig> ltSchedule = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(CommonLib.Channels.ScheduleInfo)).Select(kv => kv.Value.m_Config).ToList();

                for (int i = 0; i < ltSchedule.Count; i++)
                {
                    CommonLib.Channels.ScheduleInfo ScheduleInfo = (CommonLib.Channels.ScheduleInfo)ltSchedule[i];

                    if (ScheduleInfo.m_nTimeCycle == CommonLib.Channels.ScheduleInfo.TIME_CYCLE.ALWAYS)
                    {
                        ScheduleID = ScheduleInfo.Uuid;
                        break;
                    }
                }
            }
            return ScheduleID;
        }

        /// <summary>
        /// Each collection is cleared under its own lock, one after another. A reader on another
        /// thread can therefore see units gone while configurations are still present. loginInfo is
        /// kept.
        /// </summary>
        public void ClearAllObjects()
        {
            lock (m_lstChannel)
            {
                m_lstChannel.Clear();
            }

            lock (m_lstConfig)
            {
                m_lstConfig.Clear();
            }

            lock (m_lstFedUnit)
            {
                m_lstFedUnit.Clear();
            }
            lock (m_lstMsObj)
            {
                m_lstMsObj.Clear();
            }

            lock (m_lstEntity)
            {
                m_lstEntity.Clear();
            }
        }

        /// <summary>
        /// Clears only m_lstFedUnit. Federation copies in m_lstConfig, and units under federated
        /// sites, stay.
        /// </summary>
        public void ClearFederationList()
        {            
            lock (m_lstFedUnit)
            {
                m_lstFedUnit.Clear();
            }
        }

        /// <summary>
        /// Replaces only element 0 of RecordInfo, creating a one-element array when none exists;
        /// other elements are kept. An unknown key is ignored. An existing zero-length array makes
        /// the write throw, and that is logged.
        /// </summary>
        public void UpdateRecordInfo(Guid nKey, RecordInfo obj)
        {
            try
            {
                lock (m_lstMsObj)
                {
                    if (m_lstMsObj.ContainsKey(nKey))
                    {
                        MsObjNode node;
                        m_lstMsObj.TryGetValue(nKey, out node);

                        if (node.m_obj.RecordInfo != null)
                        {
                            node.m_obj.RecordInfo[0] = obj;
                        }
                        else
                        {
                            node.m_obj.RecordInfo = new RecordInfo[1];
                            node.m_obj.RecordInfo[0] = obj;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] UpdateRecordInfo() " + e.Message, SUB_LOG_TYPE.CONFIG_MANAGER);
            }
        }

        /// <summary>
        /// Replaces every DiskInfo entry whose DiskName and DbParentGuid both match obj. If nothing
        /// matches, obj is not added. A null DiskInfo array throws, and that is logged.
        /// </summary>
        public void UpdateMsDiskInfo(Guid nKey, DiskInfo obj)
        {
            try
            {
                lock (m_lstMsObj)
                {
                    if (m_lstMsObj.ContainsKey(nKey))
                    {
                        MsObjNode node;
                        m_lstMsObj.TryGetValue(nKey, out node);
                        for (int i = 0; i < node.m_obj.DiskInfo.Length; i++)
                        {
                            if (node.m_obj.DiskInfo[i].DiskName == obj.DiskName &&
                                node.m_obj.DiskInfo[i].DbParentGuid == obj.DbParentGuid)
                            {
                                node.m_obj.DiskInfo[i] = obj;
                            }
                        }                        
                    }
                }       
            }
            catch(Exception e)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] UpdateMsDiskInfo() " + e.Message, SUB_LOG_TYPE.CONFIG_MANAGER);
            }
        }

        /// <summary>
        /// Array.Clear resets the old array's entries before the field points to a new array, so
        /// code still holding the old array sees default values. The new array takes obj's elements
        /// through Array.Copy.
        /// </summary>
        public void UpdateMsDiskListInfo(Guid nKey, DiskInfoList obj)
        {
            try
            {
                lock (m_lstMsObj)
                {
                    if (m_lstMsObj.ContainsKey(nKey))
                    {
                        MsObjNode node;
                        m_lstMsObj.TryGetValue(nKey, out node);

                        Array.Clear(node.m_obj.DiskInfo, 0, node.m_obj.DiskInfo.Length);
                        node.m_obj.DiskInfo = new DiskInfo[obj.DiskInfo.Length];
                        Array.Copy(obj.DiskInfo, node.m_obj.DiskInfo, obj.DiskInfo.Length);
                    }
                }
            }
            catch(Exception e)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] UpdateMsDiskListInfo() " + e.Message, SUB_LOG_TYPE.CONFIG_MANAGER);
            }
        }

        /// <summary>
        /// Only element 0 of MsSSLCfg is replaced, taken from element 0 of sslObj, and a
        /// one-element array is created when none exists. An unknown key is ignored.
        /// </summary>
        public void UpdateRecordingServerSSLOption(Guid nKey, ObjectList sslObj)
        {
            try
            {
                lock (m_lstMsObj)
                {
                    if (m_lstMsObj.ContainsKey(nKey))
                    {
                        MsObjNode node;
                        m_lstMsObj.TryGetValue(nKey, out node);

                        if (node.m_obj.MsSSLCfg != null)
                        {
                            node.m_obj.MsSSLCfg[0] = sslObj.MsSSLCfg[0];
                        }
                        else
                        {
                            node.m_obj.MsSSLCfg = new MsSSLCfg[1];
                            node.m_obj.MsSSLCfg[0] = sslObj.MsSSLCfg[0];
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] UpdateRecordInfo() " + e.Message, SUB_LOG_TYPE.CONFIG_MANAGER);
            }
        }

        /// <summary>
        /// Appends the incoming cameras after the existing ones. Example: 3 stored plus 2 incoming
        /// gives an array of 5, with the new cameras at indices 3 and 4. No DbGuid check is made,
        /// so repeating a call adds duplicates. The old array is cleared as in
        /// UpdateMsDiskListInfo.
        /// </summary>
        public void AddMsCamera(Guid nKey, ObjectList Obj)
        {
            try
            {
                lock (m_lstMsObj)
                {
                    if (m_lstMsObj.ContainsKey(nKey))
                    {
                        MsObjNode node;
                        m_lstMsObj.TryGetValue(nKey, out node);

                        if (node != null)
                        {
                            List<MsCamera> cameraList = node.m_obj.MsCamera.ToList();
                            cameraList.AddRange(Obj.MsCamera.ToList());

                            Array.Clear(node.m_obj.MsCamera, 0, node.m_obj.MsCamera.Length);

                            node.m_obj.MsCamera = new MsCamera[cameraList.Count];
                            Array.Copy(cameraList.ToArray(), node.m_obj.MsCamera, cameraList.Count);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] AddMsCamera() " + e.Message, SUB_LOG_TYPE.CONFIG_MANAGER);
            }
        }

        private void DeleteMsCamera(Guid nKey, Guid nDeActicationCamUID)
        {
            try
            {
                lock (m_lstMsObj)
                {
                    MsObjNode node;
                    m_lstMsObj.TryGetValue(nKey, out node);

                    if (node != null)
                    {
                        for (int i = 0; i < node.m_obj.MsCamera.Length; i++)
                        {
                            if (node.m_obj.MsCamera[i].DbGuid == nDeActicationCamUID.ToString())
                            {
                                String OID = node.m_obj.MsCamera[i].OID;
                                Guid CameraGUID = Guid.Parse(node.m_obj.MsCamera[i].DbGuid);
                                Guid ParentGUID = Guid.Parse(node.m_obj.MsCamera[i].DbParentGuid);

                                node.m_obj.MsCamera[i] = new MsCamera();
                                node.m_obj.MsCamera[i].OID = OID;
                                node.m_obj.MsCamera[i].DbGuid = CameraGUID.ToString();
                                node.m_obj.MsCamera[i].DbParentGuid = ParentGUID.ToString();

                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Behaviour depends on the command. For a known key, camera response commands merge
        /// cameras, MEDIASERVER_INFO replaces the camera and disk arrays, and TIME_SYNC or any
        /// other command changes nothing. For an unknown key, only MEDIASERVER_INFO creates an
        /// entry, and it stores obj itself.
        /// </summary>
        public void UpdateMsObj(Guid nKey, uint nMsCommand, ObjectList obj)
        {
            try
            {
                lock (m_lstMsObj)
                {
                    if (m_lstMsObj.ContainsKey(nKey))
                    {
                        switch (nMsCommand)
                        {
                            case (uint)CommonEnum.CASEID.eAPP_ON_RESPONSE_CAMERA_DEACTIVATING:
                            case (uint)CommonEnum.CASEID.eAPP_ON_RESPONSE_CAMERA_ACTIVATING:
                            case (uint)CommonEnum.CASEID.eAPP_ON_RESPONSE_CAMERA_CAPTURE:
                            case (uint)CommonEnum.CASEID.eAPP_ON_RESPONSE_CAMERA_RESOLUTION:
                            case (uint)CommonEnum.CASEID.eAPP_ON_RESPONSE_CAMERA_CHANGE_POWER_AUDIOMUTE:
                            case (uint)CommonEnum.CASEID.eAPP_ON_RESPONSE_CAMERA_CROP:
                            case (uint)CommonEnum.CASEID.eAPP_ON_RESPONSE_CAMERA_CHANGE_INFO:
                                MsObjNode node;
                                m_lstMsObj.TryGetValue(nKey, out node);

                                if (node != null)
                                {
                                    if (obj.MsCamera != null)
                                    {
                                        for (int i = 0; i < obj.MsCamera.Length; i++)
                                        {
                                            MsCamera msCam = obj.MsCamera[i];
                                            bool exist = false;
                                            // An incoming camera whose DbGuid is already stored
                                            // replaces that entry at the same index.
                                            for (int j = 0; j < node.m_obj.MsCamera.Length; j++)
                                            {
                                                if (node.m_obj.MsCamera[j].DbGuid == msCam.DbGuid)
                                                {
                                                    node.m_obj.MsCamera[j] = msCam;
                                                    exist = true;
                                                    break;
                                                }
                                            }
                                            // ActivateIndex is 1-based, so ActivateIndex 3 writes
                                            // slot 2. An index of 0 or beyond the array length
                                            // throws, which the handler below catches; that ends
                                            // the merge with earlier cameras already applied.
                                            if (!exist)
                                            {
                                                if(node.m_obj.MsCamera[obj.MsCamera[i].ActivateIndex - 1] == null)
                                                {
                                                    node.m_obj.MsCamera[obj.MsCamera[i].ActivateIndex - 1] = new MsCamera();
                                                }
                                                node.m_obj.MsCamera[obj.MsCamera[i].ActivateIndex - 1] = obj.MsCamera[i];    
                                            }
                                            
                                        }
                                    }
                                }
                                break;
                            case (uint)CommonEnum.CASEID.eAPP_ON_RESPONSE_MEDIASERVER_INFO:
                                m_lstMsObj.TryGetValue(nKey, out node);

                                // The stored camera and disk arrays are cleared and replaced with
                                // arrays sized to the incoming ones. Example: 16 stored cameras
                                // and 8 incoming leave an array of 8.
                                Array.Clear(node.m_obj.MsCamera, 0, node.m_obj.MsCamera.Length);
                                node.m_obj.MsCamera = new MsCamera[obj.MsCamera.Length];
                                Array.Copy(obj.MsCamera, node.m_obj.MsCamera, obj.MsCamera.Length);

                                Array.Clear(node.m_obj.DiskInfo, 0, node.m_obj.DiskInfo.Length);
                                node.m_obj.DiskInfo = new DiskInfo[obj.DiskInfo.Length];
                                Array.Copy(obj.DiskInfo, node.m_obj.DiskInfo, obj.DiskInfo.Length);
                                break;
                            case (uint)CommonEnum.CASEID.eAPP_ON_RESPONSE_TIME_SYNC:
                                break;
                        }
                    }
                    else
                    {
                        // The first MEDIASERVER_INFO for a server creates its entry. Other
                        // commands for unknown servers are dropped.
                        if (nMsCommand == (uint)CommonEnum.CASEID.eAPP_ON_RESPONSE_MEDIASERVER_INFO)
                        {
                            MsObjNode node = new MsObjNode(obj);
                            m_lstMsObj.Add(nKey, node);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] UpdateMsObj() " + e.Message, SUB_LOG_TYPE.CONFIG_MANAGER);
            }
        }

        #region Update unit

        /// <summary>
        /// Copies the common BaseUnit fields into the stored object. Uuid and ParentUuid are
        /// overwritten last, but the node does not move: a changed ParentUuid leaves it in the old
        /// parent's m_lstChild, and its map key stays the same.
        /// </summary>
        private void UpdateUnit(BaseUnit OriginUnitInfo, BaseUnit ObjInfo)
        {
            OriginUnitInfo.ChannelType = ObjInfo.ChannelType;
            OriginUnitInfo.Name = ObjInfo.Name;
            OriginUnitInfo.Name2 = ObjInfo.Name2;
            OriginUnitInfo.Description = ObjInfo.Description;
            OriginUnitInfo.PeerAddress = ObjInfo.PeerAddress;
            OriginUnitInfo.Order = ObjInfo.Order;
            OriginUnitInfo.Capability = ObjInfo.Capability;
            OriginUnitInfo.Status = ObjInfo.Status;
            // Site ordering and NetInfo go through Copy, unlike the plain assignments above. The
            // Camera NetInfo branch runs only for cameras that are not BaseComponent, because of
            // the else-if chain.
            if (OriginUnitInfo is CommonLib.Site) ((CommonLib.Site)OriginUnitInfo).m_lstOrdering = ((CommonLib.Site)ObjInfo).m_lstOrdering.Copy<List<CommonLib.Site.Ordering>>();
            else if (OriginUnitInfo is CommonLib.Channels.BaseComponent) ((CommonLib.Channels.BaseComponent)OriginUnitInfo).NetInfo = ((CommonLib.Channels.BaseComponent)ObjInfo).NetInfo.Copy();
            else if (OriginUnitInfo is CommonLib.Channels.Camera) ((CommonLib.Channels.Camera)OriginUnitInfo).NetInfo = ((CommonLib.Channels.Camera)ObjInfo).NetInfo.Copy();
            OriginUnitInfo.Disable = ObjInfo.Disable;
            OriginUnitInfo.Uuid = ObjInfo.Uuid;
            OriginUnitInfo.ParentUuid = ObjInfo.ParentUuid;
            OriginUnitInfo.ExtUuid = ObjInfo.ExtUuid;
        }

        /// <summary>
        /// Overload resolution picks this private method over the public UpdateChannel only when
        /// both arguments are typed BaseChannel, as in the cast calls below. It adds ChannelSubType
        /// on top of UpdateUnit.
        /// </summary>
        private void UpdateChannel(BaseChannel OriginUnitInfo, BaseChannel ObjInfo)
        {
            UpdateUnit(OriginUnitInfo, ObjInfo);
            OriginUnitInfo.ChannelSubType = ObjInfo.ChannelSubType;
        }

        /// <summary>
        /// A null incoming m_TimeZone keeps the stored one, while a non-null one is stored through
        /// Copy.
        /// </summary>
        private void UpdateComponent(BaseComponent OriginUnitInfo, BaseComponent ObjInfo)
        {
            UpdateUnit(OriginUnitInfo, ObjInfo);
            OriginUnitInfo.SetupURI = ObjInfo.SetupURI;
            if(ObjInfo.m_TimeZone != null) OriginUnitInfo.m_TimeZone = ObjInfo.m_TimeZone.Copy();
        }

        /// <summary>
        /// Copies the common BaseConfig fields. As with UpdateUnit, a new ParentUuid does not move
        /// the node within the configuration tree.
        /// </summary>
        private void UpdateConfig(BaseConfig OriginUnitInfo, BaseConfig ObjInfo)
        {
            OriginUnitInfo.Uuid = ObjInfo.Uuid;
            OriginUnitInfo.ParentUuid = ObjInfo.ParentUuid;
            OriginUnitInfo.Name = ObjInfo.Name;
            OriginUnitInfo.Description = ObjInfo.Description;
        }

        /// <summary>
        /// Adds the permission value and group type on top of the common fields.
        /// </summary>
        private void UpdateUserGroup(BaseConfig OriginUnitInfo, BaseConfig ObjInfo)
        {
            UpdateConfig(OriginUnitInfo, ObjInfo);
            ((CommonLib.Channels.UserGroup)OriginUnitInfo).m_nPermission = ((CommonLib.Channels.UserGroup)ObjInfo).m_nPermission;
            ((CommonLib.Channels.UserGroup)OriginUnitInfo).m_userGroupType = ((CommonLib.Channels.UserGroup)ObjInfo).m_userGroupType;
        }
        /// <summary>
        /// m_lstServerInfo is assigned directly rather than cleared and refilled as lists are
        /// elsewhere in this class.
        /// </summary>
        private void UpdateUser(BaseConfig OriginUnitInfo, BaseConfig ObjInfo)
        {
            UpdateConfig(OriginUnitInfo, ObjInfo);
            ((CommonLib.Channels.User)OriginUnitInfo).m_strPassword = ((CommonLib.Channels.User)ObjInfo).m_strPassword;
            ((CommonLib.Channels.User)OriginUnitInfo).m_strUserName                 = ((CommonLib.Channels.User)ObjInfo).m_strUserName;
            ((CommonLib.Channels.User)OriginUnitInfo).m_strPhone                    = ((CommonLib.Channels.User)ObjInfo).m_strPhone;
            ((CommonLib.Channels.User)OriginUnitInfo).m_strEmail                    = ((CommonLib.Channels.User)ObjInfo).m_strEmail;
            ((CommonLib.Channels.User)OriginUnitInfo).m_strAddress                  = ((CommonLib.Channels.User)ObjInfo).m_strAddress;
            ((CommonLib.Channels.User)OriginUnitInfo).m_userType                    = ((CommonLib.Channels.User)ObjInfo).m_userType;
            ((CommonLib.Channels.User)OriginUnitInfo).m_lstServerInfo               = ((CommonLib.Channels.User)ObjInfo).m_lstServerInfo;
        }

        /// <summary>
        /// Recorders take the component fields plus RecorderType. A changed RecorderType changes
        /// how DeleteObjectList treats the recorder's channels.
        /// </summary>
        private void UpdateRecorder(BaseUnit OriginUnitInfo, BaseUnit ObjInfo)
        {
            UpdateComponent((BaseComponent)OriginUnitInfo, (BaseComponent)ObjInfo);
            ((CommonLib.Channels.Recorder)OriginUnitInfo).RecorderType              = ((CommonLib.Channels.Recorder)ObjInfo).RecorderType;
        }

        /// <summary>
        /// OriginUnitInfo must be a non-null FederationSiteInfo, and both syncObj members must be
        /// non-null. syncObj fields are copied one at a time, so the stored syncObj instance is
        /// kept.
        /// </summary>
        private void UpdateFederationSiteInfo(BaseConfig OriginUnitInfo, BaseConfig ObjInfo)
        {
            ((CommonLib.Channels.FederationSiteInfo)OriginUnitInfo).m_strServerIP = ((CommonLib.Channels.FederationSiteInfo)ObjInfo).m_strServerIP;
            ((CommonLib.Channels.FederationSiteInfo)OriginUnitInfo).m_nPortNum    = ((CommonLib.Channels.FederationSiteInfo)ObjInfo).m_nPortNum;
            ((CommonLib.Channels.FederationSiteInfo)OriginUnitInfo).m_strReqID    = ((CommonLib.Channels.FederationSiteInfo)ObjInfo).m_strReqID;
            ((CommonLib.Channels.FederationSiteInfo)OriginUnitInfo).m_strUsername = ((CommonLib.Channels.FederationSiteInfo)ObjInfo).m_strUsername;
            ((CommonLib.Channels.FederationSiteInfo)OriginUnitInfo).m_strPassword = ((CommonLib.Channels.FederationSiteInfo)ObjInfo).m_strPassword;
            ((CommonLib.Channels.FederationSiteInfo)OriginUnitInfo).Uuid          = ((CommonLib.Channels.FederationSiteInfo)ObjInfo).Uuid;
            ((CommonLib.Channels.FederationSiteInfo)OriginUnitInfo).ParentUuid    = ((CommonLib.Channels.FederationSiteInfo)ObjInfo).ParentUuid;
            ((CommonLib.Channels.FederationSiteInfo)OriginUnitInfo).syncObj.jobID = ((CommonLib.Channels.FederationSiteInfo)ObjInfo).syncObj.jobID;
            ((CommonLib.Channels.FederationSiteInfo)OriginUnitInfo).syncObj.jobName = ((CommonLib.Channels.FederationSiteInfo)ObjInfo).syncObj.jobName;
            ((CommonLib.Channels.FederationSiteInfo)OriginUnitInfo).syncObj.lastSync = ((CommonLib.Channels.FederationSiteInfo)ObjInfo).syncObj.lastSync;
            ((CommonLib.Channels.FederationSiteInfo)OriginUnitInfo).syncObj.siteGUID = ((CommonLib.Channels.FederationSiteInfo)ObjInfo).syncObj.siteGUID;
            ((CommonLib.Channels.FederationSiteInfo)OriginUnitInfo).syncObj.status = ((CommonLib.Channels.FederationSiteInfo)ObjInfo).syncObj.status;
            ((CommonLib.Channels.FederationSiteInfo)OriginUnitInfo).syncObj.timeInterval = ((CommonLib.Channels.FederationSiteInfo)ObjInfo).syncObj.timeInterval;
            ((CommonLib.Channels.FederationSiteInfo)OriginUnitInfo).syncObj.isEnabled = ((CommonLib.Channels.FederationSiteInfo)ObjInfo).syncObj.isEnabled;
            OriginUnitInfo.Name = ObjInfo.Name;
            OriginUnitInfo.Description = ObjInfo.Description;


        }

        /// <summary>
        /// Channel fields come first, then the camera-specific ones. m_lstProfile is assigned
        /// directly rather than refilled.
        /// </summary>
        private void UpdateCamera(BaseUnit OriginUnitInfo, BaseUnit ObjInfo)
        {
            UpdateChannel((BaseChannel)OriginUnitInfo, (BaseChannel)ObjInfo);
            ((CommonLib.Channels.Camera)OriginUnitInfo).m_bVideoOn = ((CommonLib.Channels.Camera)ObjInfo).m_bVideoOn;
            ((CommonLib.Channels.Camera)OriginUnitInfo).m_bAudioOn = ((CommonLib.Channels.Camera)ObjInfo).m_bAudioOn;
            ((CommonLib.Channels.Camera)OriginUnitInfo).m_bCovert = ((CommonLib.Channels.Camera)ObjInfo).m_bCovert;
            ((CommonLib.Channels.Camera)OriginUnitInfo).m_fAngle = ((CommonLib.Channels.Camera)ObjInfo).m_fAngle;   
            ((CommonLib.Channels.Camera)OriginUnitInfo).m_nInstType = ((CommonLib.Channels.Camera)ObjInfo).m_nInstType;
            ((CommonLib.Channels.Camera)OriginUnitInfo).m_strShortCut = ((CommonLib.Channels.Camera)ObjInfo).m_strShortCut;
            ((CommonLib.Channels.Camera)OriginUnitInfo).m_nPtzCap = ((CommonLib.Channels.Camera)ObjInfo).m_nPtzCap;
            ((CommonLib.Channels.Camera)OriginUnitInfo).m_lstProfile = ((CommonLib.Channels.Camera)ObjInfo).m_lstProfile;
            ((CommonLib.Channels.Camera)OriginUnitInfo).SetupURI = ((CommonLib.Channels.Camera)ObjInfo).SetupURI;
        }

        /// <summary>
        /// Clears and refills m_lstCameraGuid, so the stored list object is kept and only its
        /// contents change.
        /// </summary>
        private void UpdateSensor(BaseUnit OriginUnitInfo, BaseUnit ObjInfo)
        {
            UpdateChannel((BaseChannel)OriginUnitInfo, (BaseChannel)ObjInfo);
            ((CommonLib.Channels.Sensor)OriginUnitInfo).m_lstCameraGuid.Clear();
            ((CommonLib.Channels.Sensor)OriginUnitInfo).m_lstCameraGuid.AddRange(((CommonLib.Channels.Sensor)ObjInfo).m_lstCameraGuid);
        }

        /// <summary>
        /// Relays carry only the shared channel fields.
        /// </summary>
        private void UpdateRelay(BaseUnit OriginUnitInfo, BaseUnit ObjInfo)
        {
            UpdateChannel((BaseChannel)OriginUnitInfo, (BaseChannel)ObjInfo);
        }

        /// <summary>
        /// Same refill pattern for the camera list as UpdateSensor.
        /// </summary>
        private void UpdateEpos(BaseUnit OriginUnitInfo, BaseUnit ObjInfo)
        {
            UpdateChannel((BaseChannel)OriginUnitInfo, (BaseChannel)ObjInfo);
            ((CommonLib.Channels.Epos)OriginUnitInfo).m_lstCameraGuid.Clear();
            ((CommonLib.Channels.Epos)OriginUnitInfo).m_lstCameraGuid.AddRange(((CommonLib.Channels.Epos)ObjInfo).m_lstCameraGuid);
        }




        /// <summary>
        /// Sites use only UpdateUnit, which also copies their ordering list.
        /// </summary>
        private void UpdateSite(BaseUnit OriginUnitInfo, BaseUnit ObjInfo)
        {
            UpdateUnit(OriginUnitInfo, ObjInfo);
        }

        /// <summary>
        /// Component fields first, then the transcoder and resource limits.
        /// </summary>
        private void UpdateMediaGateway(BaseUnit OriginUnitInfo, BaseUnit ObjInfo)
        {
            UpdateComponent((BaseComponent)OriginUnitInfo, (BaseComponent)ObjInfo);
            ((CommonLib.Channels.MediaGateway)OriginUnitInfo).m_bUseTranscoder = ((CommonLib.Channels.MediaGateway)ObjInfo).m_bUseTranscoder;
            ((CommonLib.Channels.MediaGateway)OriginUnitInfo).m_nMaxCpuUsage = ((CommonLib.Channels.MediaGateway)ObjInfo).m_nMaxCpuUsage;
            ((CommonLib.Channels.MediaGateway)OriginUnitInfo).m_nMaxMemoryUsage = ((CommonLib.Channels.MediaGateway)ObjInfo).m_nMaxMemoryUsage;
        }

        /// <summary>
        /// Transaction servers carry only the shared component fields.
        /// </summary>
        private void UpdateTransactionServer(BaseUnit OriginUnitInfo, BaseUnit ObjInfo)
        {
            UpdateComponent((BaseComponent)OriginUnitInfo, (BaseComponent)ObjInfo);
        }

        /// <summary>
        /// Component fields first, including a NetInfo copy from UpdateUnit, then the management
        /// server's own settings.
        /// </summary>
        private void UpdateMGMT(BaseUnit OriginUnitInfo, BaseUnit ObjInfo)
        {
            UpdateComponent((BaseComponent)OriginUnitInfo, (BaseComponent)ObjInfo);
            ((CommonLib.Channels.ManagementServer)OriginUnitInfo).m_nEventDiscardDuration = ((CommonLib.Channels.ManagementServer)ObjInfo).m_nEventDiscardDuration;
            ((CommonLib.Channels.ManagementServer)OriginUnitInfo).m_nLogExpireDay = ((CommonLib.Channels.ManagementServer)ObjInfo).m_nLogExpireDay;
            ((CommonLib.Channels.ManagementServer)OriginUnitInfo).m_bExpirePassword = ((CommonLib.Channels.ManagementServer)ObjInfo).m_bExpirePassword;
            ((CommonLib.Channels.ManagementServer)OriginUnitInfo).m_nExpirePasswordDay = ((CommonLib.Channels.ManagementServer)ObjInfo).m_nExpirePasswordDay;
            ((CommonLib.Channels.ManagementServer)OriginUnitInfo).NetInfo.m_bUseSSL = ((CommonLib.Channels.ManagementServer)ObjInfo).NetInfo.m_bUseSSL;
            ((CommonLib.Channels.ManagementServer)OriginUnitInfo).m_strCertFileName = ((CommonLib.Channels.ManagementServer)ObjInfo).m_strCertFileName;
            ((CommonLib.Channels.ManagementServer)OriginUnitInfo).m_nLogInFailCnt = ((CommonLib.Channels.ManagementServer)ObjInfo).m_nLogInFailCnt;
        }

        /// <summary>
        /// Scalar settings are assigned, and the receiver list is cleared and refilled, keeping the
        /// stored list object.
        /// </summary>
        private void UpdateEmail(BaseConfig OriginUnitInfo, BaseConfig ObjInfo)
        {
            UpdateConfig(OriginUnitInfo, ObjInfo);

            ((CommonLib.Channels.Email)OriginUnitInfo).m_strSubject = ((CommonLib.Channels.Email)ObjInfo).m_strSubject;
            ((CommonLib.Channels.Email)OriginUnitInfo).m_strSenderName = ((CommonLib.Channels.Email)ObjInfo).m_strSenderName;
            ((CommonLib.Channels.Email)OriginUnitInfo).m_strSenderAddr = ((CommonLib.Channels.Email)ObjInfo).m_strSenderAddr;
            ((CommonLib.Channels.Email)OriginUnitInfo).m_strSenderServer = ((CommonLib.Channels.Email)ObjInfo).m_strSenderServer;
            ((CommonLib.Channels.Email)OriginUnitInfo).m_nUseAuthentication = ((CommonLib.Channels.Email)ObjInfo).m_nUseAuthentication;
            ((CommonLib.Channels.Email)OriginUnitInfo).m_strSenderID = ((CommonLib.Channels.Email)ObjInfo).m_strSenderID;
            ((CommonLib.Channels.Email)OriginUnitInfo).m_strSenderPwd = ((CommonLib.Channels.Email)ObjInfo).m_strSenderPwd;
            ((CommonLib.Channels.Email)OriginUnitInfo).m_nSMTPPort = ((CommonLib.Channels.Email)ObjInfo).m_nSMTPPort;
            ((CommonLib.Channels.Email)OriginUnitInfo).m_bUseSSL = ((CommonLib.Channels.Email)ObjInfo).m_bUseSSL;
            ((CommonLib.Channels.Email)OriginUnitInfo).m_nSendInterval = ((CommonLib.Channels.Email)ObjInfo).m_nSendInterval;

            ((CommonLib.Channels.Email)OriginUnitInfo).m_lstReceiver.Clear();
            ((CommonLib.Channels.Email)OriginUnitInfo).m_lstReceiver.AddRange(((CommonLib.Channels.Email)ObjInfo).m_lstReceiver);
        }

        /// <summary>
        /// Scalar settings are assigned, and the event and action lists are refilled in place, the
        /// same lists CheckEventActionByDeleteUID later filters.
        /// </summary>
        private void UpdateEventAction(BaseConfig OriginUnitInfo, BaseConfig ObjInfo)
        {
            UpdateConfig(OriginUnitInfo, ObjInfo);
            ((CommonLib.Channels.EventActionTable)OriginUnitInfo).m_bEnable = ((CommonLib.Channels.EventActionTable)ObjInfo).m_bEnable;
            ((CommonLib.Channels.EventActionTable)OriginUnitInfo).m_nScheduleGuid = ((CommonLib.Channels.EventActionTable)ObjInfo).m_nScheduleGuid;
            ((CommonLib.Channels.EventActionTable)OriginUnitInfo).m_nLevel = ((CommonLib.Channels.EventActionTable)ObjInfo).m_nLevel;
            ((CommonLib.Channels.EventActionTable)OriginUnitInfo).m_nReturnTime = ((CommonLib.Channels.EventActionTable)ObjInfo).m_nReturnTime;
            ((CommonLib.Channels.EventActionTable)OriginUnitInfo).m_bEmail = ((CommonLib.Channels.EventActionTable)ObjInfo).m_bEmail;
            ((CommonLib.Channels.EventActionTable)OriginUnitInfo).m_bSound = ((CommonLib.Channels.EventActionTable)ObjInfo).m_bSound;
            ((CommonLib.Channels.EventActionTable)OriginUnitInfo).m_bPopupMsg = ((CommonLib.Channels.EventActionTable)ObjInfo).m_bPopupMsg;
            ((CommonLib.Channels.EventActionTable)OriginUnitInfo).m_strBroadcastPath = ((CommonLib.Channels.EventActionTable)ObjInfo).m_strBroadcastPath;
            ((CommonLib.Channels.EventActionTable)OriginUnitInfo).m_strBroadcastFileName = ((CommonLib.Channels.EventActionTable)ObjInfo).m_strBroadcastFileName;
            ((CommonLib.Channels.EventActionTable)OriginUnitInfo).m_nBroadcastFileIndex = ((CommonLib.Channels.EventActionTable)ObjInfo).m_nBroadcastFileIndex;
            ((CommonLib.Channels.EventActionTable)OriginUnitInfo).m_nCompositeEventType = ((CommonLib.Channels.EventActionTable)ObjInfo).m_nCompositeEventType;
            ((CommonLib.Channels.EventActionTable)OriginUnitInfo).m_nCompositeEventDurationTime = ((CommonLib.Channels.EventActionTable)ObjInfo).m_nCompositeEventDurationTime;

            ((CommonLib.Channels.EventActionTable)OriginUnitInfo).m_lstEvent.Clear();
            ((CommonLib.Channels.EventActionTable)OriginUnitInfo).m_lstEvent.AddRange(((CommonLib.Channels.EventActionTable)ObjInfo).m_lstEvent);

            ((CommonLib.Channels.EventActionTable)OriginUnitInfo).m_lstAction.Clear();
            ((CommonLib.Channels.EventActionTable)OriginUnitInfo).m_lstAction.AddRange(((CommonLib.Channels.EventActionTable)ObjInfo).m_lstAction);

 
        }

        /// <summary>
        /// Copies scalar and panorama fields one by one. m_lstCamGUID is copied element by element
        /// over the stored array's length, so the incoming array must be at least that long and any
        /// longer tail is ignored. m_lstProfileID is assigned directly.
        /// </summary>
        private void UpdateLayout(BaseConfig OriginUnitInfo, BaseConfig ObjInfo)
        {
            UpdateConfig(OriginUnitInfo, ObjInfo);

            ((CommonLib.Channels.Layout)OriginUnitInfo).m_bDeleteMap = ((CommonLib.Channels.Layout)ObjInfo).m_bDeleteMap;
            ((CommonLib.Channels.Layout)OriginUnitInfo).m_nScreenID = ((CommonLib.Channels.Layout)ObjInfo).m_nScreenID;
            ((CommonLib.Channels.Layout)OriginUnitInfo).m_nScreenMode = ((CommonLib.Channels.Layout)ObjInfo).m_nScreenMode;
            ((CommonLib.Channels.Layout)OriginUnitInfo).m_nPattern = ((CommonLib.Channels.Layout)ObjInfo).m_nPattern;
            ((CommonLib.Channels.Layout)OriginUnitInfo).m_nLayoutType = ((CommonLib.Channels.Layout)ObjInfo).m_nLayoutType;
            ((CommonLib.Channels.Layout)OriginUnitInfo).m_nOwnerShip = ((CommonLib.Channels.Layout)ObjInfo).m_nOwnerShip;
            ((CommonLib.Channels.Layout)OriginUnitInfo).m_PanoramaInfo.m_bPanoramaLayout = ((CommonLib.Channels.Layout)ObjInfo).m_PanoramaInfo.m_bPanoramaLayout;
            ((CommonLib.Channels.Layout)OriginUnitInfo).m_PanoramaInfo.m_nPanoramaCamGUID = ((CommonLib.Channels.Layout)ObjInfo).m_PanoramaInfo.m_nPanoramaCamGUID;
            ((CommonLib.Channels.Layout)OriginUnitInfo).m_PanoramaInfo.m_nStartTiltAngle = ((CommonLib.Channels.Layout)ObjInfo).m_PanoramaInfo.m_nStartTiltAngle;
            ((CommonLib.Channels.Layout)OriginUnitInfo).m_PanoramaInfo.m_nEndTiltAngle = ((CommonLib.Channels.Layout)ObjInfo).m_PanoramaInfo.m_nEndTiltAngle;
            ((CommonLib.Channels.Layout)OriginUnitInfo).m_PanoramaInfo.m_nEndPanAngle = ((CommonLib.Channels.Layout)ObjInfo).m_PanoramaInfo.m_nEndPanAngle;
            ((CommonLib.Channels.Layout)OriginUnitInfo).m_PanoramaInfo.m_nTiltMoveValue = ((CommonLib.Channels.Layout)ObjInfo).m_PanoramaInfo.m_nTiltMoveValue;
            ((CommonLib.Channels.Layout)OriginUnitInfo).m_PanoramaInfo.m_nPanMoveValue = ((CommonLib.Channels.Layout)ObjInfo).m_PanoramaInfo.m_nPanMoveValue;
            ((CommonLib.Channels.Layout)OriginUnitInfo).m_PanoramaInfo.m_fHorFov = ((CommonLib.Channels.Layout)ObjInfo).m_PanoramaInfo.m_fHorFov;
            ((CommonLib.Channels.Layout)OriginUnitInfo).m_PanoramaInfo.m_fVerFov = ((CommonLib.Channels.Layout)ObjInfo).m_PanoramaInfo.m_fVerFov;
            for (int i = 0; i < ((CommonLib.Channels.Layout)OriginUnitInfo).m_lstCamGUID.Length; i++)
            {
                ((CommonLib.Channels.Layout)OriginUnitInfo).m_lstCamGUID[i] = ((CommonLib.Channels.Layout)ObjInfo).m_lstCamGUID[i];
            }

            ((CommonLib.Channels.Layout)OriginUnitInfo).m_lstMap.Clear();
            ((CommonLib.Channels.Layout)OriginUnitInfo).m_lstMap.AddRange(((CommonLib.Channels.Layout)ObjInfo).m_lstMap);

            ((CommonLib.Channels.Layout)OriginUnitInfo).m_lstProfileID = ((CommonLib.Channels.Layout)ObjInfo).m_lstProfileID;
        }

        /// <summary>
        /// Copies the cycle and holiday flag, then refills both schedule lists in place.
        /// </summary>
        private void UpdateScheduleInfo(BaseConfig OriginUnitInfo, BaseConfig ObjInfo)
        {
            UpdateConfig(OriginUnitInfo, ObjInfo);

            ((CommonLib.Channels.ScheduleInfo)OriginUnitInfo).m_nTimeCycle = ((CommonLib.Channels.ScheduleInfo)ObjInfo).m_nTimeCycle;
            ((CommonLib.Channels.ScheduleInfo)OriginUnitInfo).m_bUseHolidaySchedule = ((CommonLib.Channels.ScheduleInfo)ObjInfo).m_bUseHolidaySchedule;

            ((CommonLib.Channels.ScheduleInfo)OriginUnitInfo).m_lstSchedule.Clear();
            ((CommonLib.Channels.ScheduleInfo)OriginUnitInfo).m_lstSchedule.AddRange(((CommonLib.Channels.ScheduleInfo)ObjInfo).m_lstSchedule);

            ((CommonLib.Channels.ScheduleInfo)OriginUnitInfo).m_lstScheduleDay.Clear();
            ((CommonLib.Channels.ScheduleInfo)OriginUnitInfo).m_lstScheduleDay.AddRange(((CommonLib.Channels.ScheduleInfo)ObjInfo).m_lstScheduleDay);


        }

        /// <summary>
        /// Besides the common fields, only the camera-name display flag and the language are
        /// copied.
        /// </summary>
        private void UpdateSystemInfo(BaseConfig OriginUnitInfo, BaseConfig ObjInfo)
        {
            UpdateConfig(OriginUnitInfo, ObjInfo);
            ((CommonLib.Channels.SystemInfo)OriginUnitInfo).m_bViewCamName2 = ((CommonLib.Channels.SystemInfo)ObjInfo).m_bViewCamName2;
            ((CommonLib.Channels.SystemInfo)OriginUnitInfo).m_nLanguage = ((CommonLib.Channels.SystemInfo)ObjInfo).m_nLanguage;
        }

        /// <summary>
        /// Copies exactly slots 0 through 5, so both arrays need at least six elements, and any
        /// further slots are left untouched.
        /// </summary>
        private void UpdateRecordSchedule(BaseConfig OriginUnitInfo, BaseConfig ObjInfo)
        {
            UpdateConfig(OriginUnitInfo, ObjInfo);

            ((CommonLib.Channels.RecordSchedule)OriginUnitInfo).m_nRecordScheduleGuidArray[0] = ((CommonLib.Channels.RecordSchedule)ObjInfo).m_nRecordScheduleGuidArray[0];
            ((CommonLib.Channels.RecordSchedule)OriginUnitInfo).m_nRecordScheduleGuidArray[1] = ((CommonLib.Channels.RecordSchedule)ObjInfo).m_nRecordScheduleGuidArray[1];
            ((CommonLib.Channels.RecordSchedule)OriginUnitInfo).m_nRecordScheduleGuidArray[2] = ((CommonLib.Channels.RecordSchedule)ObjInfo).m_nRecordScheduleGuidArray[2];
            ((CommonLib.Channels.RecordSchedule)OriginUnitInfo).m_nRecordScheduleGuidArray[3] = ((CommonLib.Channels.RecordSchedule)ObjInfo).m_nRecordScheduleGuidArray[3];
            ((CommonLib.Channels.RecordSchedule)OriginUnitInfo).m_nRecordScheduleGuidArray[4] = ((CommonLib.Channels.RecordSchedule)ObjInfo).m_nRecordScheduleGuidArray[4];
            ((CommonLib.Channels.RecordSchedule)OriginUnitInfo).m_nRecordScheduleGuidArray[5] = ((CommonLib.Channels.RecordSchedule)ObjInfo).m_nRecordScheduleGuidArray[5];
        }

        /// <summary>
        /// Common fields plus the login lock settings.
        /// </summary>
        private void UpdateClientConfig(BaseConfig OriginUnitInfo, BaseConfig ObjInfo)
        {
            UpdateConfig(OriginUnitInfo, ObjInfo);
            ((CommonLib.Channels.ClientConfig)OriginUnitInfo).m_bKeepDeviceEvent = ((CommonLib.Channels.ClientConfig)ObjInfo).m_bKeepDeviceEvent;
            ((CommonLib.Channels.ClientConfig)OriginUnitInfo).m_bLoginLock = ((CommonLib.Channels.ClientConfig)ObjInfo).m_bLoginLock;
            ((CommonLib.Channels.ClientConfig)OriginUnitInfo).m_nLogInLockTime = ((CommonLib.Channels.ClientConfig)ObjInfo).m_nLogInLockTime;
        }

        /// <summary>
        /// Common fields plus the connection and sync settings. ltUserAttribute is assigned
        /// directly.
        /// </summary>
        private void UpdateLDAPServerInfo(BaseConfig OriginUnitInfo, BaseConfig ObjInfo)
        {
            UpdateConfig(OriginUnitInfo, ObjInfo);
            ((CommonLib.Channels.LDAPServerInfo)OriginUnitInfo).m_strLDAPurl = ((CommonLib.Channels.LDAPServerInfo)ObjInfo).m_strLDAPurl;
            ((CommonLib.Channels.LDAPServerInfo)OriginUnitInfo).m_nPort = ((CommonLib.Channels.LDAPServerInfo)ObjInfo).m_nPort;
            ((CommonLib.Channels.LDAPServerInfo)OriginUnitInfo).m_strID = ((CommonLib.Channels.LDAPServerInfo)ObjInfo).m_strID;
            ((CommonLib.Channels.LDAPServerInfo)OriginUnitInfo).m_strPassword = ((CommonLib.Channels.LDAPServerInfo)ObjInfo).m_strPassword;
            ((CommonLib.Channels.LDAPServerInfo)OriginUnitInfo).ltUserAttribute = ((CommonLib.Channels.LDAPServerInfo)ObjInfo).ltUserAttribute;
            ((CommonLib.Channels.LDAPServerInfo)OriginUnitInfo).bAutsync = ((CommonLib.Channels.LDAPServerInfo)ObjInfo).bAutsync;
            ((CommonLib.Channels.LDAPServerInfo)OriginUnitInfo).nSyncHour = ((CommonLib.Channels.LDAPServerInfo)ObjInfo).nSyncHour;
            ((CommonLib.Channels.LDAPServerInfo)OriginUnitInfo).nSyncMin = ((CommonLib.Channels.LDAPServerInfo)ObjInfo).nSyncMin;
        }

        #region Update Entity

        private void UpdateBaseEntity(BaseEntity originEntity, BaseEntity obj)
        {
        }

        /// <summary>
        /// Only the codec capability fields are copied.
        /// </summary>
        private void UpdateLiveVideoEntity(BaseEntity originEntity, BaseEntity obj)
        {
            ((LiveVideoEntity)originEntity).m_nVideoCodecCap = ((LiveVideoEntity)obj).m_nVideoCodecCap;
            ((LiveVideoEntity)originEntity).m_nAudioCodecCap = ((LiveVideoEntity)obj).m_nAudioCodecCap;
        }

        /// <summary>
        /// Only the capability fields are copied.
        /// </summary>
        private void UpdatePlaybackVideoEntity(BaseEntity originEntity, BaseEntity obj)
        {
            ((PlaybackVideoEntity)originEntity).m_nVideoCodecCap = ((PlaybackVideoEntity)obj).m_nVideoCodecCap;
            ((PlaybackVideoEntity)originEntity).m_nAudioCodecCap = ((PlaybackVideoEntity)obj).m_nAudioCodecCap;
            ((PlaybackVideoEntity)originEntity).m_nPlayCap = ((PlaybackVideoEntity)obj).m_nPlayCap;
            ((PlaybackVideoEntity)originEntity).m_nSlowSpeedCap = ((PlaybackVideoEntity)obj).m_nSlowSpeedCap;
            ((PlaybackVideoEntity)originEntity).m_nSpeedCap = ((PlaybackVideoEntity)obj).m_nSpeedCap;
        }

        /// <summary>
        /// Only the audio format fields are copied.
        /// </summary>
        private void UpdateTalkEntity(BaseEntity originEntity, BaseEntity obj)
        {
            ((TalkEntity)originEntity).m_nBitsPerSample = ((TalkEntity)obj).m_nBitsPerSample;
            ((TalkEntity)originEntity).m_nChannel = ((TalkEntity)obj).m_nChannel;
            ((TalkEntity)originEntity).m_nCodec = ((TalkEntity)obj).m_nCodec;
            ((TalkEntity)originEntity).m_nFrameSize = ((TalkEntity)obj).m_nFrameSize;
            ((TalkEntity)originEntity).m_nSampleRate = ((TalkEntity)obj).m_nSampleRate;
        }

        #endregion

        #endregion

        /// <summary>
        /// Only the first entry in ltDevice is handled, and only its ParentUuid changes. The node
        /// stays in the old media gateway's m_lstChild and is not added under the new one. ltDevice
        /// must be non-empty, the Uuid must be stored, and the unit must be a Recorder. No lock is
        /// taken.
        /// </summary>
        public void UpdateChangeMGInfo(ChangeMediagatewayInfo mgInfo)
        {
            UnitNode device = GetChannelNode(mgInfo.ltDevice[0].m_DeviceUuid);

            ((Recorder)device.m_Unit).ParentUuid = mgInfo.m_NewMediagatewayUuid;
        }

        /// <summary>
        /// Considers only units of exact type Recorder and skips the one with the same Uuid. MAC
        /// addresses are compared after ToLower, so "AA:BB" equals "aa:bb".
        /// </summary>
        public bool IsDuplicatedDevice(Recorder recorder)
        {
            lock (m_lstChannel)
            {
                List<BaseUnit> ltRecorder = m_lstChannel.Where(kv => kv.Value.m_Unit.GetType() == typeof(Recorder)).Select(kv => kv.Value.m_Unit).ToList();

                foreach (Recorder rec in ltRecorder)
                {
                    if (recorder.Uuid != rec.Uuid && recorder.NetInfo.m_strMacAddress.ToLower() == rec.NetInfo.m_strMacAddress.ToLower())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Compares only cameras with the same ParentUuid. Unlike IsDuplicatedDevice, no Uuid
        /// comparison skips the camera's own entry, so a camera already stored under that parent
        /// matches itself.
        /// </summary>
        public bool IsDuplicatedCamera(Camera camera)
        {
            lock (m_lstChannel)
            {
                List<BaseUnit> ltCamera = m_lstChannel.Where(kv => kv.Value.m_Unit is Camera && camera.ParentUuid == ((Camera)kv.Value.m_Unit).ParentUuid).Select(kv => kv.Value.m_Unit).ToList();

                foreach (Camera cam in ltCamera)
                {
                    if (camera.NetInfo.m_strMacAddress.ToLower() == cam.NetInfo.m_strMacAddress.ToLower())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// An empty shortcut never counts as a duplicate. Otherwise the comparison is
        /// case-sensitive and ignores the camera whose Uuid equals guid.
        /// </summary>
        public bool IsDuplicateCameraShortCut(Guid guid, String strShortCut)
        {
            bool bRet = false;

            //빈문자아니면 중복되는 제어키가 있는지 판단한다.
            if (strShortCut != "")
            {
                lock (m_lstChannel)
                {
                    List<BaseUnit> ltCamera = m_lstChannel.Where(kv => kv.Value.m_Unit is Camera).Select(kv => kv.Value.m_Unit).ToList();

                    for (int i = 0; i < ltCamera.Count(); i++)
                    {
                        Camera cam = (Camera)ltCamera[i];

                        if (strShortCut == cam.m_strShortCut && guid != cam.Uuid)
                        {
                            bRet = true;
                            break;
                        }
                    }                    
                }                
            }

            return bRet;
        }

        /// <summary>
        /// Compares strUserID with each User's Name, not m_strUserName, and the match is
        /// case-sensitive.
        /// </summary>
        public bool IsDuplicateUserID(String strUserID)
        {
            bool bRet = false;

            lock (m_lstConfig)
            {
                List<BaseConfig> ltUser = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(CommonLib.Channels.User)).Select(kv => kv.Value.m_Config).ToList();

                for (int i = 0; i < ltUser.Count(); i++)
                {
                    CommonLib.Channels.User user = (CommonLib.Channels.User)ltUser[i];

                    if (strUserID == user.Name)
                    {
                        bRet = true;
                        break;
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Counts only units whose exact type is MediaGateway.
        /// </summary>
        public int GetMGCnt()
        {
            int returnValue = 0;

            lock (m_lstChannel)
            {
                List<BaseUnit> ltMG = m_lstChannel.Where(kv => kv.Value.m_Unit.GetType() == typeof(CommonLib.Channels.MediaGateway)).Select(kv => kv.Value.m_Unit).ToList();

                returnValue = ltMG.Count;
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the stored SystemInfo, or a new default SystemInfo that is not stored. Changes
        /// made to that default are not kept, and callers cannot detect the fallback by checking
        /// for null.
        /// </summary>
        public CommonLib.Channels.BaseConfig GetSystemInfo()
        {
            List<BaseConfig> returnList = new List<BaseConfig>();

            lock (m_lstConfig)
            {
                returnList = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(CommonLib.Channels.SystemInfo)).Select(kv => kv.Value.m_Config).ToList();
            }

            return returnList.Count != 0 ? returnList[0] : new SystemInfo();
        }

        /// <summary>
        /// Returns the first eRTNorsaRex2010R2 recorder in Guid key order. Otherwise it returns a
        /// new DEVICE_NVR BaseUnit that is not stored, never null.
        /// </summary>
        public CommonLib.BaseUnit GetPanoramaDevice()
        {
            lock (m_lstChannel)
            {
                List<BaseUnit> ltRecorder = m_lstChannel.Where(kv => kv.Value.m_Unit.GetType() == typeof(Recorder) &&
                    ((CommonLib.Channels.Recorder)kv.Value.m_Unit).RecorderType == RECORDER_TYPE.eRTNorsaRex2010R2).Select(kv => kv.Value.m_Unit).ToList();
                return ltRecorder.Count != 0 ? ltRecorder[0] : new BaseUnit(CHANNEL_TYPE.DEVICE_NVR);
            }
        }

        /// <summary>
        /// Builds a default name as a type prefix plus one more than the highest number found after
        /// that prefix in existing names of the same type. Index is the prefix length; for example,
        /// "MediaGateway" is 12 characters, so numbers are read from the thirteenth character
        /// onward.
        /// </summary>
        public string GetNewName(BaseObj NewObj)
        {
            int Index = 0;
            ulong MaxIndex = 0;

            string strNewName = "";

            List<BaseUnit> ltFindObj = new List<BaseUnit>();
            List<BaseConfig> ltFindConfigObj = new List<BaseConfig>();

            if (NewObj is CommonLib.Site || NewObj is CommonLib.Channels.MediaGateway ||
                NewObj is CommonLib.Channels.Camera || NewObj is CommonLib.Channels.Sensor || NewObj is CommonLib.Channels.Relay)
            {
                lock (m_lstChannel)
                {
                    if (NewObj.GetType() == typeof(CommonLib.Site))
                    {
                        Index = 4;
                        strNewName = "Site";
                        ltFindObj = m_lstChannel.Where(kv => kv.Value.m_Unit.GetType() == typeof(CommonLib.Site) && kv.Value.m_Unit.Name.IndexOf(strNewName) != -1).Select(kv => kv.Value.m_Unit).ToList();
                    }
                    else if (NewObj.GetType() == typeof(CommonLib.Channels.MediaGateway))
                    {
                        Index = 12;
                        strNewName = "MediaGateway";
                        ltFindObj = m_lstChannel.Where(kv => kv.Value.m_Unit.GetType() == typeof(CommonLib.Channels.MediaGateway) && kv.Value.m_Unit.Name.IndexOf(strNewName) != -1).Select(kv => kv.Value.m_Unit).ToList();
                    }
                    else if (NewObj.GetType() == typeof(CommonLib.Channels.PanoramaCamera) && ((CommonLib.Channels.PanoramaCamera)NewObj).ChannelSubType == CommonLib.Channels.CHANNEL_SUB_TYPE.PANORAMAVIEW)
                    {
                        Index = 20;
                        strNewName = "Panorama View Camera";
                        ltFindObj = m_lstChannel.Where(kv => kv.Value.m_Unit.GetType() == typeof(CommonLib.Channels.PanoramaCamera) && kv.Value.m_Unit.Name.IndexOf(strNewName) != -1).Select(kv => kv.Value.m_Unit).ToList();
                    }
                    else if (NewObj is CommonLib.Channels.Camera)
                    {
                        Index = 6;
                        strNewName = "Camera";
                        ltFindObj = m_lstChannel.Where(kv => kv.Value.m_Unit is CommonLib.Channels.Camera && kv.Value.m_Unit.Name.IndexOf(strNewName) != -1).Select(kv => kv.Value.m_Unit).ToList();
                    }
                    else if (NewObj.GetType() == typeof(CommonLib.Channels.Sensor))
                    {
                        Index = 6;
                        strNewName = "Sensor";
                        ltFindObj = m_lstChannel.Where(kv => kv.Value.m_Unit.GetType() == typeof(CommonLib.Channels.Sensor) && kv.Value.m_Unit.Name.IndexOf(strNewName) != -1).Select(kv => kv.Value.m_Unit).ToList();
                    }
                    else if (NewObj.GetType() == typeof(CommonLib.Channels.Relay))
                    {
                        Index = 8;
                        strNewName = "AlarmOut";
                        ltFindObj = m_lstChannel.Where(kv => kv.Value.m_Unit.GetType() == typeof(CommonLib.Channels.Relay) && kv.Value.m_Unit.Name.IndexOf(strNewName) != -1).Select(kv => kv.Value.m_Unit).ToList();
                    }

                    for (int i = 0; i < ltFindObj.Count; i++)
                    {
                        BaseUnit UnitObj = ltFindObj[i];

                        ulong value = 0;

                        // Index counts from the start of the name, not from where the prefix was
                        // found. Example: "Camera2" yields 2 and "Camera10" yields 10. "My Camera"
                        // yields "era", which is not numeric, so it counts as 0. "Camera" alone is
                        // not longer than 6 and also counts as 0. The highest is 10, giving
                        // "Camera11".
                        if (UnitObj.Name.Length > Index && IsNumeric(UnitObj.Name.Substring(Index)))
                        {
                            string strValue = UnitObj.Name.Substring(Index);
                            try
                            {
                                // Parse can still fail on a run of digits above UInt64.MaxValue,
                                // or on characters that Char.IsNumber accepts but Parse does not,
                                // such as '½'. In those cases value stays 0.
                                value = UInt64.Parse(strValue);
                            }
                            catch
                            {
                            }
                        }
                        MaxIndex = MaxIndex > value ? MaxIndex : value;
                    }
                }
            }
            else
            {
                lock (m_lstConfig)
                {
                    if (NewObj.GetType() == typeof(CommonLib.Channels.UserGroup))
                    {
                        Index = 9;
                        strNewName = "UserGroup";
                        ltFindConfigObj = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(CommonLib.Channels.UserGroup) && kv.Value.m_Config.Name.IndexOf(strNewName) != -1).Select(kv => kv.Value.m_Config).ToList();
                    }
                    else if (NewObj.GetType() == typeof(CommonLib.Channels.User))
                    {
                        Index = 4;
                        strNewName = "User";
                        ltFindConfigObj = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(CommonLib.Channels.User) && kv.Value.m_Config.Name.IndexOf(strNewName) != -1).Select(kv => kv.Value.m_Config).ToList();
                    }
                    else if (NewObj.GetType() == typeof(CommonLib.Channels.EventActionTable))
                    {
                        Index = 11;
                        strNewName = "EventAction";
                        ltFindConfigObj = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(CommonLib.Channels.EventActionTable) && kv.Value.m_Config.Name.IndexOf(strNewName) != -1).Select(kv => kv.Value.m_Config).ToList();
                    }
                    else if (NewObj.GetType() == typeof(CommonLib.Channels.ScheduleInfo))
                    {
                        Index = 8;
                        strNewName = "Schedule";
                        ltFindConfigObj = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(CommonLib.Channels.ScheduleInfo) && kv.Value.m_Config.Name.IndexOf(strNewName) != -1).Select(kv => kv.Value.m_Config).ToList();
                    }
                    else if (NewObj.GetType() == typeof(CommonLib.Channels.Layout))
                    {
                        Index = 6;
                        strNewName = "Layout";
                        ltFindConfigObj = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(CommonLib.Channels.Layout) && kv.Value.m_Config.Name.IndexOf(strNewName) != -1).Select(kv => kv.Value.m_Config).ToList();
                    }
                    else if (NewObj.GetType() == typeof(CommonLib.Channels.RecordSchedule))
                    {
                        Index = 17;
                        strNewName = "RecordingSchedule";
                        // RecordSchedule candidates are not filtered by name, so every record
                        // schedule's name is examined after 17 characters.
                        ltFindConfigObj = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(CommonLib.Channels.RecordSchedule)).Select(kv => kv.Value.m_Config).ToList();
                    }
                    else if (NewObj.GetType() == typeof(CommonLib.Channels.LDAPServerInfo))
                    {
                        Index = 10;
                        strNewName = "LDAPServer";
                        // LDAPServerInfo always gets the fixed name without a number.
                        return strNewName;
                    }

                    // A configuration type not listed above leaves the list empty and the prefix
                    // empty, so the result is "1".
                    for (int i = 0; i < ltFindConfigObj.Count; i++)
                    {
                        BaseConfig UnitConfigObj = ltFindConfigObj[i];

                        ulong value = 0;

                        if (UnitConfigObj.Name.Length > Index && IsNumeric(UnitConfigObj.Name.Substring(Index)))
                        {
                            string strValue = UnitConfigObj.Name.Substring(Index);
                            try
                            {
                                value = UInt64.Parse(strValue);
                            }
                            catch
                            {
                            }
                        }
                        MaxIndex = MaxIndex > value ? MaxIndex : value;
                    }
                }
            }

            // With no numbered names, MaxIndex goes from 0 to 1. For example, the first site is
            // "Site1".
            MaxIndex += 1;

            return strNewName + MaxIndex;
        }

        /// <summary>
        /// Numbering is per parent: only siblings of the same exact type under the same parent are
        /// examined, and only Recorder parents are supported; any other parent returns "". For a
        /// child type other than Camera, Sensor or Relay, the prefix is empty, so every same-type
        /// sibling matches and its whole name must be digits.
        /// </summary>
        public string GetChildNewName(BaseUnit parentObj, BaseUnit childObj)
        {
            if (parentObj.GetType() != typeof(CommonLib.Channels.Recorder))
                return "";

            int Index = 0;
            ulong MaxIndex = 0;

            string strNewName = "";

            List<BaseUnit> ltFindObj = new List<BaseUnit>();

            lock (m_lstConfig)
            {
                if (childObj is CommonLib.Channels.Camera)
                {
                    Index = 6;
                    strNewName = "Camera";
                }
                else if (childObj.GetType() == typeof(CommonLib.Channels.Sensor))
                {
                    Index = 6;
                    strNewName = "Sensor";
                }
                else if (childObj.GetType() == typeof(CommonLib.Channels.Relay))
                {
                    Index = 8;
                    strNewName = "AlarmOut";
                }

                ltFindObj = m_lstChannel.Where(kv => kv.Value.m_Unit.GetType() == childObj.GetType() && kv.Value.m_Unit.ParentUuid == parentObj.Uuid && kv.Value.m_Unit.Name.IndexOf(strNewName) != -1).Select(kv => kv.Value.m_Unit).ToList();

                for (int i = 0; i < ltFindObj.Count; i++)
                {
                    BaseUnit UnitObj = ltFindObj[i];

                    ulong value = 0;

                    // Requiring the name to be longer than Index keeps the substring non-empty,
                    // which matters because IsNumeric returns true for an empty string.
                    if (UnitObj.Name.Length > Index)
                        if (IsNumeric(UnitObj.Name.Substring(Index)))
                        {
                            try
                            {
                                value = UInt64.Parse(UnitObj.Name.Substring(Index));
                            }
                            catch (Exception)
                            {
                            }
                        }
                    MaxIndex = MaxIndex > value ? MaxIndex : value;
                }
            }

            MaxIndex += 1;

            return strNewName + MaxIndex;
        }

        /// <summary>
        /// Accepts any Unicode numeric character, not only 0–9, and returns true for an empty
        /// string.
        /// </summary>
        public bool IsNumeric(String value)
        {
            foreach (char c in value)
                if (!Char.IsNumber(c))
                    return false;
            return true;
        }

        public bool CheckSiteAssignUID(Guid nDeviceGUID, bool bDevice)
        {
            bool bret = false;

            lock (m_lstChannel)
            {
                List<BaseUnit> ltSite = m_lstChannel.Where(kv => kv.Value.m_Unit.GetType() == typeof(CommonLib.Site)).Select(kv => kv.Value.m_Unit).ToList();

                for (int i = 0; i < ltSite.Count(); i++)
                {
                    CommonLib.Site Site = (CommonLib.Site)ltSite[i];
                }
            }

            return bret;
        }

        public bool CheckUserGroupAssignUID(Guid guid, bool bDevice, List<BaseConfig> ltUserGroup)
        {
            return true;
        }

        public bool isEmptySite(CommonLib.Channels.UserGroup unit, Guid siteGuid)
        {
            return false;
        }

        /// <summary>
        /// For every EventActionTable, keeps only the events and actions whose m_Uuid is not in
        /// ltRemoveItem, refilling each list in place so the list objects survive. Example: events
        /// [E1(C1), E2(C2)] with ltRemoveItem [C1] leave [E2]. Always returns true.
        /// </summary>
        public bool CheckEventActionByDeleteUID(List<Guid> ltRemoveItem)
        {
            var ltEventAction = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(CommonLib.Channels.EventActionTable)).Select(kv => kv.Value.m_Config).ToList();
            if (ltEventAction != null && ltEventAction.Count > 0)
            {
                List<CommonLib.Channels.EventActionTable.BaseEvent> ltRetEvt = null;
                List<CommonLib.Channels.EventActionTable.BaseAction> ltRetAct = null;

                for (int i = 0; i < ltEventAction.Count; i++)
                {
                    ltRetEvt = ((CommonLib.Channels.EventActionTable)ltEventAction[i]).m_lstEvent.Where(v1 => !ltRemoveItem.Select(v2 => v2).Contains(v1.m_Uuid)).ToList();

                    ((CommonLib.Channels.EventActionTable)ltEventAction[i]).m_lstEvent.Clear();

                    if (ltRetEvt != null)
                    {
                        foreach (var item in ltRetEvt)
                        {
                            ((CommonLib.Channels.EventActionTable)ltEventAction[i]).m_lstEvent.Add(item);
                        }
                        ltRetEvt.Clear();
                    }

                    ltRetAct = ((CommonLib.Channels.EventActionTable)ltEventAction[i]).m_lstAction.Where(v1 => !ltRemoveItem.Select(v2 => v2).Contains(v1.m_Uuid)).ToList();

                    ((CommonLib.Channels.EventActionTable)ltEventAction[i]).m_lstAction.Clear();

                    if (ltRetAct != null)
                    {
                        foreach (var item in ltRetAct)
                        {
                            ((CommonLib.Channels.EventActionTable)ltEventAction[i]).m_lstAction.Add(item);
                        }
                        ltRetAct.Clear();
                    }
                }
            }
            return true;
        }

        public bool CheckAssignByDeleteUID(Guid guid, bool bDevice)
        {
            lock (m_lstConfig)
            {
                //UserGroup List Find = 모든 사용자그룹 리스트 검사
                List<BaseConfig> ltUserGroup = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(CommonLib.Channels.UserGroup)).Select(kv => kv.Value.m_Config).ToList();

                bool bret = CheckSiteAssignUID(guid, bDevice);

                if (bret)
                {
                    CheckUserGroupAssignUID(guid, bDevice, ltUserGroup);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true only when guid belongs to a stored MediaGateway whose ParentUuid is
        /// non-empty, and false for every other unit type.
        /// </summary>
        public bool CheckAlreadyAssign(Guid guid)
        {
            lock (m_lstChannel)
            {
                List<BaseUnit> ltMediaGatewat = m_lstChannel.Where(kv => kv.Value.m_Unit.GetType() == typeof(CommonLib.Channels.MediaGateway)).Select(kv => kv.Value.m_Unit).ToList();

                for (var i = 0; i < ltMediaGatewat.Count; i++)
                {
                    CommonLib.Channels.MediaGateway obj = (CommonLib.Channels.MediaGateway)ltMediaGatewat[i];

                    if (guid == obj.Uuid && obj.ParentUuid != Guid.Empty)
                        return true;
                }
            }

            return false;
        }

        public bool CheckUserGroupAssignLayoutUID(Guid layoutGUID)
        {
            return true;
        }

        /// <summary>
        /// Appends the descendants, not the unit itself, to the caller's list in preorder. It
        /// follows m_lstChild links, so units never linked at insert time are missed.
        /// </summary>
        public void GetSubUnits(Guid guid, ref List<BaseUnit> lstUnit)
        {
            if (guid == Guid.Empty)
                return;

            lock (m_lstChannel)
            {
                UnitNode root = GetChannelNode(guid);

                if (root != null)
                {
                    List<BaseUnit> ltUnit = GetSubUnitsAsTree2(root);

                    lstUnit.AddRange(ltUnit.Where(e => e.Uuid != guid).Select(e => e));
                }
            }
        }

        /// <summary>
        /// Same as GetSubUnits, over the configuration tree.
        /// </summary>
        public void GetSubConfigurations(Guid guid, ref List<BaseConfig> lstConfig)       
        {
            if (guid == Guid.Empty)
                return;

            lock (m_lstConfig)
            {
                ConfigNode root = GetConfigNode(guid);

                if (root != null)
                {
                    List<BaseConfig> ltConfig = GetSubConfigurationsAsTree2(root);

                    lstConfig.AddRange(ltConfig.Where(e => e.Uuid != guid).Select(e => e));
                }
            }
        }
        
        /// <summary>
        /// Preorder: the node first, then each child's whole subtree in m_lstChild order. Example:
        /// A with children B (which has child C) and D gives [A, B, C, D].
        /// </summary>
        protected List<BaseUnit> GetSubUnitsAsTree2(UnitNode root)
        {
            List<BaseUnit> lstUnit = new List<BaseUnit>();

            lstUnit.Add(root.m_Unit);

            foreach (UnitNode node in root.m_lstChild)
            {
                lstUnit.AddRange(GetSubUnitsAsTree2(node));
            }
            
            return lstUnit;
        }

        /// <summary>
        /// Same preorder walk for configuration nodes.
        /// </summary>
        protected List<BaseConfig> GetSubConfigurationsAsTree2(ConfigNode root)
        {
            List<BaseConfig> lstConfig = new List<BaseConfig>();

            lstConfig.Add(root.m_Config);

            foreach (ConfigNode node in root.m_lstChild)
            {
                lstConfig.AddRange(GetSubConfigurationsAsTree2(node));
            }

            return lstConfig;
        }

        /// <summary>
        /// The root is added here and GetSubUnits adds only the rest, so the root appears exactly
        /// once, at index 0. Guid.Empty or an unknown Guid returns an empty list.
        /// </summary>
        public List<BaseUnit> GetUnitWithSubUnits(Guid guid)
        {
            List<BaseUnit> lstSelectedUnit = new List<BaseUnit>();

            if (guid == Guid.Empty)
                return lstSelectedUnit;

            BaseUnit retUnit;

            lock (m_lstChannel)
            {
                retUnit = GetUnit(guid);
                if (retUnit == null)
                    return lstSelectedUnit;

                lstSelectedUnit.Add(retUnit);

                GetSubUnits(guid, ref lstSelectedUnit);
            }

            return lstSelectedUnit;
        }

        /// <summary>
        /// Same shape as GetUnitWithSubUnits, over the configuration tree.
        /// </summary>
        public List<BaseConfig> GetConfigWithSubConfigs(Guid guid)
        {
            List<BaseConfig> lstSelectedConfig = new List<BaseConfig>();

            if (guid == Guid.Empty)
                return lstSelectedConfig;

            BaseConfig retConfig;

            lock (m_lstConfig)
            {
                retConfig = GetConfig(guid);
                if (retConfig == null)
                    return lstSelectedConfig;

                lstSelectedConfig.Add(retConfig);

                GetSubConfigurations(guid, ref lstSelectedConfig);
            }

            return lstSelectedConfig;
        }
        
        /// <summary>
        /// Reads the DataCenter singleton, not this repository. Returns the Uuids of layout tables
        /// whose List holds an item with m_Uuid equal to nLayoutGroupGUID, or an empty list when
        /// none does.
        /// </summary>
        public List<Guid> GetUserGroupGuidListbyLayoutGroupUID(Guid nLayoutGroupGUID, Guid nLayoutGUID)
        {
            CommonLib.Channels.DataCenter dc = CommonLib.Channels.DataCenter.GetInstance();

            List<Guid> ltLayoutTableGuid = new List<Guid>();

            foreach (CommonLib.Channels.LayoutTable layoutTable in dc.GetAllLayoutList())
            {
                var node = layoutTable.List.FirstOrDefault(x => x.m_Uuid == nLayoutGroupGUID);
                if (node != null)
                {
                    ltLayoutTableGuid.Add(layoutTable.Uuid);
                }
            }

            return ltLayoutTableGuid;
        }

        /// <summary>
        /// Unit nodes keyed by Uuid, each holding the unit and the child nodes linked at insert
        /// time. SortedList orders keys by Guid comparison, so every "first match" query here
        /// depends on that order. Each of these collections doubles as its own lock object.
        /// </summary>
        private SortedList<Guid, CommonLib.Channels.DataCenter.UnitNode> m_lstChannel = new SortedList<Guid, CommonLib.Channels.DataCenter.UnitNode>();
        /// <summary>
        /// Configuration nodes keyed by Uuid, linked into their own tree by ParentUuid in the same
        /// way as the unit tree.
        /// </summary>
        private SortedList<Guid, CommonLib.Channels.DataCenter.ConfigNode> m_lstConfig = new SortedList<Guid, CommonLib.Channels.DataCenter.ConfigNode>();
        /// <summary>
        /// Federation site entries keyed by Uuid. AddConfiguration also stores these in
        /// m_lstConfig, while AddObjectAll3 stores them only here.
        /// </summary>
        private SortedList<Guid, CommonLib.Channels.BaseConfig> m_lstFedUnit = new SortedList<Guid, BaseConfig>();
        /// <summary>
        /// Entities keyed by Uuid. DeleteChannel removes the ones listed in a channel's own
        /// m_lstEntity.
        /// </summary>
        private SortedList<Guid, CommonLib.Channels.Entities.BaseEntity> m_lstEntity = new SortedList<Guid, BaseEntity>();
        /// <summary>
        /// Per-media-server ObjectList state keyed by the server's Guid.
        /// </summary>
        private SortedList<Guid, MsObjNode> m_lstMsObj = new SortedList<Guid, MsObjNode>();

        /// <summary>
        /// Wraps an ObjectList so that its arrays can be replaced in place while the map entry
        /// stays the same.
        /// </summary>
        protected class MsObjNode
        {
            public ObjectList m_obj;

            public MsObjNode(ObjectList obj)
            {
                m_obj = obj;
            }
        }

        /**
         * 로그인 정보를 리턴한다.
         * **/
        private LogInInfo loginInfo;

        /// <summary>
        /// Stores the reference as given. ClearAllObjects does not reset it.
        /// </summary>
        public void SaveLoginInfo(LogInInfo loginInfo)
        {
            this.loginInfo = loginInfo;
        }

        public LogInInfo GetLoginInfo()
        {
            return this.loginInfo;
        }

        /// <summary>
        /// For every stored Site, removes ordering entries whose m_nDeviceID equals the Uuid of any
        /// object in the list, whatever that object's type. No lock of its own is taken;
        /// DeleteObjectList calls it while holding m_lstChannel.
        /// </summary>
        public void DeleteDevicesFromOrdering(List<BaseObj> deletingObjectList)
        {
            foreach (CommonLib.Site site in m_lstChannel.Values.Select(node => node.m_Unit).OfType<CommonLib.Site>())
            {
                site.m_lstOrdering.RemoveAll(o => deletingObjectList.Exists(obj => obj.Uuid == o.m_nDeviceID));
            }
        }
    }
}
