/*
 * Turns flat lists of units into parent/child trees of UnitModel items and searches those trees,
 * and also shows message dialogs. Each tree builder works in two passes. The first pass either
 * places a unit under the root or files it in a dictionary keyed by its parent's Guid. The second
 * pass hands each unit the bucket filed under its own UID and points every child's Parent back at
 * it. Because of this, input order does not matter, but a bucket whose key matches no unit is
 * dropped. The layout tree also hangs cameras, sensors and relays under the layouts that reference
 * them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommonLib.Channels;
using ConfigurationManager.Model;
using CommonLib;
using Microsoft.Practices.Unity;
using ConfigurationManager.Interface;
using ConfigurationManager.ViewModel;
using ConfigurationManager.View;
using System.Windows;
using CommonCustomControlLib.View.Windows;
using System.Windows.Forms;


namespace ConfigurationManager.Infrastructure
{
    public partial class CMCommUtil
    {
        /// <summary>
        /// Layout, Camera, Sensor, Relay가 서버에 접속된 순서대로 트리를 구성하고 이를 반환한다.
        /// 단, Layout은 최상단 Layout(parent Uuid == 0)을 제외하면 Layout 끼리 순서대로 어떤 규칙을 가진채 배치되는 것은 아니다.
        /// </summary>
        /// <param name="units">모든 Unit(Server, Encoder, Decoder등)이 들어올 수 있으며 Layout, Camera, Sensor, Relay만 필터 역할을 한다.</param>
        /// <param name="rootItem"></param>
        /// <returns></returns>
        public static ObservableCollection<EnhancedTreeViewItem> SortUnitListAsUnitModelsForLayoutTree(IEnumerable<BaseObj> units, EnhancedTreeViewItem rootItem)
        {
            // The root's children are rebuilt on every call: only layouts whose ParentUuid is
            // DEF_VALUE.DEFAULT_MGMT_UID are added to it directly.
            rootItem.Children.Clear();

            // Layouts are matched by exact type, sorted by name and placed first in unitModels.
            // The loop below then records every layout reference before it reaches any camera,
            // sensor or relay that consumes those references.
            var unitModels = (from e in units
                              where e.GetType() == typeof(Layout)
                              orderby ((BaseConfig)e).Name
                              select new UnitModel((BaseConfig)e)).ToList();

            // Cameras match with "is", so Camera subclasses are included, while Sensor and Relay
            // must match exactly. These follow the layouts, sorted by CreateTime, which needs a
            // BaseUnit cast.
            unitModels.AddRange((from e in units 
                                 where e is Camera || e.GetType() == typeof(Sensor) || e.GetType() == typeof(Relay)
                                 orderby ((BaseUnit)e).CreateTime
                                 select new UnitModel(e)).ToList());

            // Maps a parent UID to the child items collected for it. The second loop turns each
            // entry into that parent's Children.
            var chils = new Dictionary<Guid, ObservableCollection<EnhancedTreeViewItem>>();

            // Maps the Guid of a referenced camera, sensor, relay or map object to the list of
            // layouts that reference it.
            var camSensorRelayChildren = new Dictionary<Guid, List<UnitModel>>();
            // Used only as a set of Uuids of the non-layout channel nodes under the default site.
            // The key and the value are the same Guid.
            SortedList<Guid, Guid> allUuidInTree = new SortedList<Guid, Guid>();

            SiteTable siteTable = DataCenter.GetInstance().GetSiteTable(DEF_VALUE.DEFAULT_SITE_UID);
            SiteTable.ChannelNode rootNode = siteTable.GetNode(DEF_VALUE.DEFAULT_SITE_UID);
            List<SiteTable.ChannelNode> listChannelNode = GetAllChildrenFromASite(rootNode).Where(x => x.m_nChannelType != CHANNEL_TYPE.CHANNEL_TYPE_LAYOUT).ToList();
            foreach (var rNode in listChannelNode)
            {
                // Indexer assignment instead of Add means a Uuid that appears twice overwrites
                // itself rather than throwing.
                allUuidInTree[rNode.m_Uuid] = rNode.m_Uuid;
            }
            for (int i = 0; i < unitModels.Count; i++)
            {
                var unitModel = unitModels[i];

                if (unitModel.UnitType == typeof(Layout))
                {
                    var layout = (Layout)unitModel.Unit;
                    // A camera Guid counts only if the site table holds it and it is not
                    // Guid.Empty. Then this layout is recorded as a parent for it.
                    foreach (Guid uuid in layout.m_lstCamGUID)
                    {
                        if (allUuidInTree.ContainsKey(uuid))
                        {
                            if (uuid != Guid.Empty)
                            {
                                if (!camSensorRelayChildren.ContainsKey(uuid))
                                {
                                    camSensorRelayChildren[uuid] = new List<UnitModel>();
                                }
                                camSensorRelayChildren[uuid].Add(unitModel);
                            }
                        }
                    }
                    foreach (Layout.Map map in layout.m_lstMap)
                    {
                        foreach (Layout.Map.MapEntry mapEntry in map.m_lstEntry)
                        {
                            // Only GMAP, IMAGE, FLASH and AUDIO map entries make the referenced
                            // object a child of this layout. Other entry types are ignored.
                            if (mapEntry.m_nEntryType == MAP_OBJECT_TYPE.MAP_OBJECT_TYPE_GMAP
                                || mapEntry.m_nEntryType == MAP_OBJECT_TYPE.MAP_OBJECT_TYPE_IMAGE
                                || mapEntry.m_nEntryType == MAP_OBJECT_TYPE.MAP_OBJECT_TYPE_FLASH
                                || mapEntry.m_nEntryType == MAP_OBJECT_TYPE.MAP_OBJECT_TYPE_AUDIO)
                            {
                                if (allUuidInTree.ContainsKey(mapEntry.m_nEntryGUID))
                                {
                                    if (!camSensorRelayChildren.ContainsKey(mapEntry.m_nEntryGUID))
                                    {
                                        camSensorRelayChildren[mapEntry.m_nEntryGUID] = new List<UnitModel>();
                                    }
                                    // Skips adding the layout again when the same Guid was already
                                    // recorded for it, for example from the camera list above.
                                    if (!camSensorRelayChildren[mapEntry.m_nEntryGUID].Exists(k => k == unitModel))
                                    {
                                        camSensorRelayChildren[mapEntry.m_nEntryGUID].Add(unitModel);
                                    }
                                }
                            }
                        }
                    }

                    // Top-level layouts attach to the root now. Nested layouts wait in chils under
                    // their parent's Uuid until the second loop.
                    if (unitModel.ParentUuid == DEF_VALUE.DEFAULT_MGMT_UID)
                    {
                        rootItem.Children.Add(unitModel);
                        unitModel.Parent = rootItem;
                    }
                    else
                    {
                        if (!chils.ContainsKey(unitModel.ParentUuid))
                        {
                            chils[unitModel.ParentUuid] = new ObservableCollection<EnhancedTreeViewItem>();
                        }
                        chils[unitModel.ParentUuid].Add(unitModel);
                    }
                }

                else if (unitModel.UnitType == typeof(Camera) || unitModel.UnitType == typeof(Sensor)
                    || unitModel.UnitType == typeof(Relay))
                {
                    // A camera, sensor or relay only lands in the tree if some layout referenced
                    // it. Unreferenced units get no parent and are not reachable from the root.
                    if (camSensorRelayChildren.ContainsKey(unitModel.UID))
                    {
                        // Example: if camera C is referenced by layouts L1 and L2, C is added to
                        // both chils[L1.UID] and chils[L2.UID], so it appears twice in the tree.
                        // In the second loop C.Parent is set twice and ends up as whichever layout
                        // comes later in unitModels.
                        foreach (var unitModel2 in camSensorRelayChildren[unitModel.UID])
                        {
                            if (!chils.ContainsKey(unitModel2.UID))
                            {
                                chils[unitModel2.UID] = new ObservableCollection<EnhancedTreeViewItem>();
                            }
                            chils[unitModel2.UID].Add(unitModel);
                        }
                        // Removes the entry once it has been used.
                        camSensorRelayChildren.Remove(unitModel.UID);
                    }
                }
            }
            // Second pass: by now every child bucket is complete, so each unit can take its own.
            for (int i = 0; i < unitModels.Count; i++)
            {
                var unitModel = unitModels[i];
                if (unitModel.UnitType != typeof(Layout))
                {
                    // Only layouts stay enabled; every camera, sensor and relay node is disabled.
                    unitModel.IsEnabled = false;
                }
                if (chils.ContainsKey(unitModel.UID))
                {
                    unitModel.Children = chils[unitModel.UID];
                    for (int childrenCount = 0; childrenCount < unitModel.Children.Count; childrenCount++)
                    {
                        // The cast assumes every child item is a UnitModel.
                        UnitModel childModel = (UnitModel)unitModel.Children[childrenCount];
                        childModel.Parent = unitModel;
                    }
                    // Removing the bucket means that a later unit with the same UID would receive
                    // an empty collection instead.
                    chils.Remove(unitModel.UID);
                }
                else
                {
                    unitModel.Children = new ObservableCollection<EnhancedTreeViewItem>();
                }
            }
            // Returns rootItem's own collection instance, not a copy.
            return rootItem.Children;
        }

        /// <summary>
        /// 서버 리스트를 차례대로 받아 tree node 형태로 정리하여 반환한다.
        /// </summary>
        /// <param name="units">서버 리스트이며 Encoder, Decoder, Camera 등이 들어올 수 있으나 필터 역할에 따라 다르다.
        /// 서버가 정렬되지 않는 상태이므로 서버(Encoder, Decoder, Camera)가 어느 순서로 tree node 구성판에 들어오든 상위 node에 해당하는 것을 정리하여 하위로 차곡 차곡 넣어 반환한다.</param>
        /// <param name="rootItem">tree node 구성판 (보통 프레임워크상 서버 리스트를 출력할 화면을 뜻함)</param>
        /// <param name="typeFilter">서버 리스트 중 어느 타입(Encoder, Decoder, Camera 등) 을 선별하여 담을 지 정한다. 해당 변수가 비면 모든 타입을 모두 리스팅 대상으로 한다. (기본값=null)</param>
        /// <param name="rootUnitChecker">서버 리스트 중  rootItem에 담을 서버를 선별할 기준함수를 결정한다. 함수의 매개변수는 (UnitModel unitModel)이며 rootItem에 담을만하면 true, 아니면 false를 반환한다.</param>
        /// <param name="checkSomethingForEachUnitModel">서버를 차례대로 tree node로 생성할 때 추가적으로 처리할 일이 있을 경우 처리여부에 대한 검사결과를 반환하는 기준함수를 결정한다. 함수의 매개변수는 (UnitModel unitModel)이며 차후 일 처리를 해줄만하면 true, 아니면 false를 반환한다.(기본값=null)</param>
        /// <param name="doSomethingForEachUnitModel">서버를 차례대로 tree node로 생성할 때 추가적으로 처리할 일이 있을 경우 그 일에 대한 함수를 결정한다. 함수의 매개변수는 (UnitModel unitModel)이며 struct 오브젝트를 반환한다.(기본값=null)</param>
        /// <returns>정렬된 서버 Unit Model</returns>
        public static ObservableCollection<EnhancedTreeViewItem> SortUnitListAsUnitModels(IEnumerable<BaseObj> units, EnhancedTreeViewItem rootItem, List<Type> typeFilter, Func<UnitModel, bool> rootUnitChecker, Func<UnitModel, bool> checkSomethingForEachUnitModel = null, Func<UnitModel, object> doSomethingForEachUnitModel = null, bool isClear = true)
        {
            // Passing isClear as false appends the new top-level items to what the root already
            // holds.
            if (isClear)
                rootItem.Children.Clear();

            // Only the first filter entry decides the mode. If it derives from BaseUnit, units are
            // matched with IsInstanceOfType, so subclasses count, and sorted by CreateTime.
            // Otherwise units are matched by exact type and sorted by Name. An empty filter takes
            // every unit in name mode. Example: a filter of [Camera] selects Camera and its
            // subclasses in creation order.
            bool reuseFiltering = true;
            // typeFilter must not be null; Count is read directly.
            if (typeFilter.Count > 0)
            {
                if (typeFilter[0].IsSubclassOf(typeof(BaseUnit)))
                    reuseFiltering = false;
            }
            IEnumerable<UnitModel> results = null;
            if (reuseFiltering)
            {
                results = from e in units
                          where typeFilter.Count == 0 || typeFilter.Exists(o => o == e.GetType())
                          orderby ((BaseConfig)e).Name
                          select new UnitModel(e);
            }
            else
            {
                results = from e in units
                          where typeFilter.Exists(o => o.IsInstanceOfType(e))
                          orderby ((BaseUnit)e).CreateTime
                          select new UnitModel(e);
            }

            // Materializing the query matters: a deferred query would create new UnitModel objects
            // on each enumeration. The two loops must see the same instances.
            var unitModels = results.ToList();

            Dictionary<Guid, ObservableCollection<EnhancedTreeViewItem>> chils = new Dictionary<Guid, ObservableCollection<EnhancedTreeViewItem>>();
            for (int i = 0; i < unitModels.Count; i++)
            {
                var unitModel = unitModels[i];

                // The caller's predicate decides which units are roots. All other units are filed
                // under their ParentUuid.
                if (rootUnitChecker(unitModel))
                {
                    rootItem.Children.Add(unitModel);
                    unitModel.Parent = rootItem;
                }
                else
                {
                    if (!chils.ContainsKey(unitModel.ParentUuid))
                    {
                        chils[unitModel.ParentUuid] = new ObservableCollection<EnhancedTreeViewItem>();
                    }
                    chils[unitModel.ParentUuid].Add(unitModel);
                }
            }
            // A unit whose parent is missing from the filtered list never gets attached, because
            // its bucket is never claimed.
            for (int i = 0; i < unitModels.Count; i++)
            {
                var unitModel = unitModels[i];
                if (chils.ContainsKey(unitModel.UID))
                {
                    unitModel.Children = chils[unitModel.UID];
                    foreach (UnitModel childModel in unitModel.Children)
                    {
                        childModel.Parent = unitModel;
                    }
                    chils.Remove(unitModel.UID);
                }
                else
                {
                    unitModel.Children = new ObservableCollection<EnhancedTreeViewItem>();
                }

                // The action runs only when both callbacks are given and the check returns true.
                // The action's return value is discarded.
                if (checkSomethingForEachUnitModel != null)
                {
                    if (checkSomethingForEachUnitModel(unitModel))
                    {
                        if (doSomethingForEachUnitModel != null)
                        {
                            doSomethingForEachUnitModel(unitModel);
                        }
                    }
                }
            }
            return rootItem.Children;
        }
        public static ObservableCollection<EnhancedTreeViewItem> SortFederationSiteList(IEnumerable<BaseObj> units, EnhancedTreeViewItem rootItem, List<Type> typeFilter, Func<UnitModel, bool> rootUnitChecker, Func<UnitModel, bool> checkSomethingForEachUnitModel = null, Func<UnitModel, object> doSomethingForEachUnitModel = null, bool isClear = true)
        {
            rootItem.Children.Clear();

            // Units are sorted by Uuid before exact-type filtering, so siblings end up in Uuid
            // order.
            IEnumerable<UnitModel> results = from e in units.OrderBy(e => ((BaseConfig)e).Uuid)
                                             where typeFilter.Exists(o => o == e.GetType())
                                             select new UnitModel((BaseConfig)e);

            var unitModels = results.ToList();

            for (int i = 0; i < unitModels.Count; i++)
            {
                var unitModel = unitModels[i];

                // Only the first unit accepted by rootUnitChecker becomes a root. The break
                // ignores any other candidates.
                if (rootUnitChecker(unitModel))
                {
                    rootItem.Children.Add(unitModel);
                    unitModel.Parent = rootItem;
                    // Builds the whole subtree below the root recursively from the same list.
                    AddChild(unitModel, unitModel.BaseConfig.Uuid, unitModels);
                    break;
                }
            }
            
            return rootItem.Children;
        }

        /// <summary>
        /// Scans the whole list at every level, appending each unit whose ParentUuid equals guid
        /// and then recursing into it. This attaches children but does not set their Parent.
        /// </summary>
        private static void AddChild(UnitModel parent,Guid guid, List<UnitModel> unitModels)
        {
            foreach (var v in unitModels)
            {
                // Units with an empty Uuid are never attached. This also keeps the recursion from
                // searching for children of Guid.Empty.
                if (v.BaseConfig.ParentUuid == guid && v.BaseConfig.Uuid != Guid.Empty)
                {
                    parent.Children.Add(v);
                    AddChild(v, v.BaseConfig.Uuid, unitModels);
                }
            }
        }

        /// <summary>
        /// Searches level by level: every sibling at the current level is compared before any
        /// subtree is entered. Returns the first match, or null if there is none or the input is
        /// null.
        /// </summary>
        public static UnitModel FindUnitModelByUID(IEnumerable<EnhancedTreeViewItem> rootUnitModels, Guid guid)
        {
            UnitModel foundModel = null;
            if (rootUnitModels == null)
                return foundModel;

            var unitModels = rootUnitModels.ToList();

            if ((foundModel = (UnitModel)unitModels.Find(delegate(EnhancedTreeViewItem item)
            {
                UnitModel unitModel = (UnitModel)item;
                if (unitModel.UID == guid)
                {
                    return true;
                }
                return false;
            })) == null)
            {
                foreach (var item in unitModels)
                {
                    UnitModel unitModel = (UnitModel)item;
                    // Descends into each child's subtree in order and stops at the first subtree
                    // that yields a match.
                    if ((foundModel = FindUnitModelByUID(unitModel.Children, guid)) != null)
                    {
                        break;
                    }
                }
            }
            return foundModel;
        }

        /// <summary>
        /// Same level-first search as FindUnitModelByUID, but it matches names that start with
        /// strKeyword. A null or empty keyword returns null without searching.
        /// </summary>
        public static UnitModel FindUnitModelByKeyword(IEnumerable<EnhancedTreeViewItem> rootUnitModels, string strKeyword)
        {
            UnitModel foundModel = null;
            if (rootUnitModels == null || strKeyword == null)
                return foundModel;

            if (strKeyword.Length == 0)
                return foundModel;

            var unitModels = rootUnitModels.ToList();

            if ((foundModel = (UnitModel)unitModels.Find(delegate(EnhancedTreeViewItem item)
            {
                UnitModel unitModel = (UnitModel)item;
                // StartsWith(string) compares case-sensitively using the current culture.
                if (unitModel.Name.StartsWith(strKeyword))
                {
                    return true;
                }
                return false;
            })) == null)
            {
                foreach (var item in unitModels)
                {
                    UnitModel unitModel = (UnitModel)item;
                    if ((foundModel = FindUnitModelByKeyword(unitModel.Children, strKeyword)) != null)
                    {
                        break;
                    }
                }
            }
            return foundModel;
        }

        /// <summary>
        /// Collects every item whose Name contains strKeyword. Matches from deeper levels are added
        /// to the list before matches at the current level.
        /// </summary>
        public static List<EnhancedTreeViewItem> FindAllUnitModelsByKeyword(ObservableCollection<EnhancedTreeViewItem> rootUnitModels, string strKeyword)
        {
            List<EnhancedTreeViewItem> foundModels = new List<EnhancedTreeViewItem>();
            if (rootUnitModels == null)
                return foundModels;

            foreach (var item in rootUnitModels)
            {
                if (item.Children.Count > 0)
                    foundModels.AddRange(FindAllUnitModelsByKeyword(item.Children, strKeyword));
            }

            var unitModels = rootUnitModels.ToList();
            foundModels.AddRange(unitModels.FindAll(delegate(EnhancedTreeViewItem item)
                            {
                                UnitModel unitModel = (UnitModel)item;
                                // An empty keyword matches every item, since IndexOf returns 0 for
                                // it. A null keyword throws ArgumentNullException once there is an
                                // item to test.
                                if (unitModel.Name.IndexOf(strKeyword) > -1)
                                {
                                    return true;
                                }
                                return false;
                            }));

            return foundModels;
        }

        /// <summary>
        /// Collects every item with this UID, children first. In the layout tree a unit placed
        /// under several layouts is returned once per placement.
        /// </summary>
        public static List<EnhancedTreeViewItem> FindAllUnitModelsByUID(ObservableCollection<EnhancedTreeViewItem> rootUnitModels, Guid uuid)
        {
            List<EnhancedTreeViewItem> foundModels = new List<EnhancedTreeViewItem>();
            if (rootUnitModels == null)
                return foundModels;

            foreach (var item in rootUnitModels)
            {
                if (item.Children.Count > 0)
                    foundModels.AddRange(FindAllUnitModelsByUID(item.Children, uuid));
            }

            var unitModels = rootUnitModels.ToList();
            foundModels.AddRange(unitModels.FindAll(delegate(EnhancedTreeViewItem item)
            {
                UnitModel unitModel = (UnitModel)item;
                if (unitModel.UID == uuid)
                {
                    return true;
                }
                return false;
            }));
            return foundModels;
        }

        /// <summary>
        /// 프로젝트 내의 경고, 메시지용 커스텀 Dialog를 지정된 Screen에서 호출할 수 있도록 기능을 제공한다.
        /// </summary>
        /// <param name="iconType">Popup에서 Icon으로 보여줄 이미지 타입</param>
        /// <param name="buttonType">Popup에서 Button으로 보여줄 버튼 타입</param>
        /// <param name="title">타이틀</param>
        /// <param name="message">메세지</param>
        /// <param name="isModal">Modal, Modeless 여부</param>
        /// <param name="parentScreen">Popup이 표시될 화면</param>
        public static bool ShowMessageForXscreen(MessageBoxIcon iconType, MessageBoxButtons buttonType, string title, string message, bool isModal, bool isSingletone, string singletoneKey, Screen parentScreen)
        {
            // Stays NONE for MessageBoxIcon.None and for any value not listed below.
            IMAGE_TYPE imageType = IMAGE_TYPE.NONE;
            bool result = false;
            // The dialog service is resolved from the Unity container on each call.
            var service = App.GetContainer().Resolve<IDialogService>();

            switch (iconType)
            {
                // Hand shares its value with Error and Stop, and Exclamation shares its value with
                // Warning, so all four show the warning icon. Asterisk shares its value with
                // Information.
                case MessageBoxIcon.Hand:
                case MessageBoxIcon.Exclamation:
                    imageType = IMAGE_TYPE.WARNING_ICON;
                    break;
                case MessageBoxIcon.Asterisk:
                    imageType = IMAGE_TYPE.INFO_ICON;
                    break;
                case MessageBoxIcon.Question:
                    imageType = IMAGE_TYPE.QUESTION_ICON;
                    break;
                case MessageBoxIcon.None:
                    break;
            }
            // OK uses the one-button view model; OKCancel and YesNo use the two-button one. Any
            // other button type shows nothing and returns false.
            if (buttonType == MessageBoxButtons.OK)
            {
                OneBtnMessageViewModel spVM = new OneBtnMessageViewModel();
                spVM.Message = message;
                spVM.MessageType = imageType;
                spVM.Title = title;

                if (isModal)
                {
                    // The modal one-button result is not kept, so an OK-only dialog always returns
                    // false.
                    service.ShowDialog(App.GetContainer().Resolve<IMainWindowViewModel>(), spVM);
                }
                else
                {
                    if (isSingletone)
                    {
                    }
                    else
                    {
                        service.Show(App.GetContainer().Resolve<IMainWindowViewModel>(), spVM);
                    }
                }
            }
            else if (buttonType == MessageBoxButtons.OKCancel || buttonType == MessageBoxButtons.YesNo)
            {
                TwoBtnMessageViewModel spVM = new TwoBtnMessageViewModel();
                spVM.Message = message;
                spVM.MessageType = imageType;
                spVM.Title = title;

                if (isModal)
                {
                    // Only a modal two-button dialog sets the return value, taken from
                    // ShowDialog's result.
                    result = (bool)service.ShowDialog(App.GetContainer().Resolve<IMainWindowViewModel>(), spVM);
                }
                else
                {
                    // A modeless dialog returns immediately, so result stays false.
                    service.Show(App.GetContainer().Resolve<IMainWindowViewModel>(), spVM);
                }
            }

            return result;
        }
    }
}
