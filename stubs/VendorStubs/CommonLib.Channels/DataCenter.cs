// Stands in for the vendor's CommonLib.Channels.DataCenter: the process-wide store of the units (with their channels'
// entities), configurations, site tables, layout tables and event table received from the management server. The
// server stand-in keeps it in step through the Add/Remove/Set methods.
using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib.Channels.Entities;
using CommonLib.Control;

namespace CommonLib.Channels
{
    public class DataCenter
    {
        public class UnitNode
        {
            public BaseUnit m_Unit;
            public List<UnitNode> m_lstChild = new List<UnitNode>();

            public UnitNode(BaseUnit unit)
            {
                m_Unit = unit;
            }
        }

        public class ConfigNode
        {
            public BaseConfig m_Config;
            public List<ConfigNode> m_lstChild = new List<ConfigNode>();

            public ConfigNode(BaseConfig config)
            {
                m_Config = config;
            }
        }

        #region -- Field --

        private static readonly DataCenter m_Instance = new DataCenter();
        private readonly object m_Lock = new object();
        private readonly Dictionary<Guid, BaseUnit> m_lstUnit = new Dictionary<Guid, BaseUnit>();
        private readonly Dictionary<Guid, BaseConfig> m_lstConfig = new Dictionary<Guid, BaseConfig>();
        private readonly Dictionary<Guid, SiteTable> m_lstSiteTable = new Dictionary<Guid, SiteTable>();
        private readonly Dictionary<Guid, LayoutTable> m_lstLayoutTable = new Dictionary<Guid, LayoutTable>();

        #endregion

        private DataCenter()
        {
        }

        #region -- Property --

        public EventTable EvtTable { get; set; } = new EventTable();

        #endregion

        public static DataCenter GetInstance()
        {
            return m_Instance;
        }

        public void AddUnit(BaseUnit unit)
        {
            lock (m_Lock)
            {
                m_lstUnit[unit.Uuid] = unit;
            }
        }

        public void RemoveUnit(Guid uuid)
        {
            lock (m_Lock)
            {
                m_lstUnit.Remove(uuid);
            }
        }

        public void AddConfig(BaseConfig config)
        {
            lock (m_Lock)
            {
                m_lstConfig[config.Uuid] = config;
            }
        }

        public void RemoveConfig(Guid uuid)
        {
            lock (m_Lock)
            {
                m_lstConfig.Remove(uuid);
            }
        }

        public void SetSiteTable(SiteTable table)
        {
            lock (m_Lock)
            {
                m_lstSiteTable[table.Uuid] = table;
            }
        }

        public void RemoveSiteTable(Guid uuid)
        {
            lock (m_Lock)
            {
                m_lstSiteTable.Remove(uuid);
            }
        }

        public void SetLayoutTable(LayoutTable table)
        {
            lock (m_Lock)
            {
                m_lstLayoutTable[table.Uuid] = table;
            }
        }

        public void RemoveLayoutTable(Guid uuid)
        {
            lock (m_Lock)
            {
                m_lstLayoutTable.Remove(uuid);
            }
        }

        public BaseUnit GetChannel(Guid uuid)
        {
            lock (m_Lock)
            {
                m_lstUnit.TryGetValue(uuid, out BaseUnit unit);
                return unit;
            }
        }

        public List<BaseUnit> GetChannelList(CHANNEL_TYPE channelType)
        {
            lock (m_Lock)
            {
                return m_lstUnit.Values.Where(u => u.ChannelType == channelType).ToList();
            }
        }

        public List<BaseConfig> GetConfigList(CONFIGURATION_TYPE configType)
        {
            lock (m_Lock)
            {
                return m_lstConfig.Values.Where(c => c.ConfigType == configType).ToList();
            }
        }

        public List<BaseEntity> GetAllEntityList()
        {
            lock (m_Lock)
            {
                return m_lstUnit.Values.OfType<BaseChannel>().SelectMany(c => c.m_lstEntity.Values).ToList();
            }
        }

        public SiteTable GetSiteTable(Guid uuid)
        {
            lock (m_Lock)
            {
                m_lstSiteTable.TryGetValue(uuid, out SiteTable table);
                return table;
            }
        }

        public LayoutTable GetLayoutList(Guid uuid)
        {
            lock (m_Lock)
            {
                m_lstLayoutTable.TryGetValue(uuid, out LayoutTable table);
                return table;
            }
        }

        public List<SiteTable> GetAllSiteTables()
        {
            lock (m_Lock)
            {
                return m_lstSiteTable.Values.ToList();
            }
        }

        public List<LayoutTable> GetAllLayoutList()
        {
            lock (m_Lock)
            {
                return m_lstLayoutTable.Values.ToList();
            }
        }

        public Guid GetParentUuid(Guid uuid)
        {
            lock (m_Lock)
            {
                if (m_lstUnit.TryGetValue(uuid, out BaseUnit unit))
                {
                    return unit.ParentUuid;
                }
                return m_lstConfig.TryGetValue(uuid, out BaseConfig config) ? config.ParentUuid : Guid.Empty;
            }
        }

        // The unit itself or its nearest ancestor of the given type; the device group type matches any Recorder.
        public BaseUnit FindParentChannel(Guid uuid, CHANNEL_TYPE channelType = CHANNEL_TYPE.CHANNEltYPE_GROUP_DEVIVE)
        {
            lock (m_Lock)
            {
                for (int depth = 0; depth < 64 && m_lstUnit.TryGetValue(uuid, out BaseUnit unit); depth++)
                {
                    if (unit.ChannelType == channelType)
                    {
                        return unit;
                    }
                    uuid = unit.ParentUuid;
                }
                return null;
            }
        }

        // The permission of the user group a user belongs to (or of the group itself).
        public USER_CAP FindParentUserPermission(Guid uuid)
        {
            lock (m_Lock)
            {
                if (m_lstConfig.TryGetValue(uuid, out BaseConfig config) && config is User)
                {
                    m_lstConfig.TryGetValue(config.ParentUuid, out config);
                }
                return config is UserGroup group ? group.m_nPermission : default(USER_CAP);
            }
        }

        public bool IsFederated()
        {
            lock (m_Lock)
            {
                return m_lstConfig.Values.Any(c => c is FederationSiteInfo);
            }
        }
    }
}
