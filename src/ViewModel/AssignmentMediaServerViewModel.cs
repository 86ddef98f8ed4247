/*
 * Builds and keeps current a tree of media servers, their disks and the cameras recorded on each
 * disk, and tracks which node is selected. SetMediaServerModels has to run first: it fills
 * MediaServers and dicCamerasInMediaServers, which the other methods search. SetDiskInfoModels
 * then puts disk nodes under a server, and SetCameraModels hangs camera nodes under those disks.
 * The Update methods patch the same tree in place as single disk lists, camera lists or unit names
 * change. Selecting any node also sets CurrentMediaServer from that node's media server ancestor
 * and then fires the selection callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ConfigurationManager.Model;

using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using Microsoft.Practices.Unity;
using CommonLib.Channels;
using CommonLib;

namespace ConfigurationManager.ViewModel
{
    public class AssignmentMediaServerViewModel : ObservableObject
    {        
        /// <summary>
        /// Called at the end of every SelectedMediaServerModel set, including a set to null, with
        /// the previous and new selection; its return value is ignored.
        /// </summary>
        public Func<MediaServerModel, MediaServerModel, object> DoSomethingWhenSelectionChange;
        /// <summary>
        /// Keyed by each camera's ParentUuid, which is the owning media server's UID.
        /// SetMediaServerModels rebuilds it, and the camera methods use it to find the Camera
        /// behind an MsCamera entry.
        /// </summary>
        public SortedList<System.Guid, System.Collections.Generic.List<CommonLib.Channels.Camera>> dicCamerasInMediaServers;

        ObservableCollection<MediaServerModel> mediaServers;
        public ObservableCollection<MediaServerModel> MediaServers
        {
            get { return mediaServers; }
            set
            {
                mediaServers = value;
                this.RaisePropertyChanged("MediaServers");
            }
        }        
        
        MediaServerModel currentMediaServer;
        public MediaServerModel CurrentMediaServer
        {
            get { return currentMediaServer; }
            set
            {
                // Stores the result of value.Copy() instead of value itself; null stays null.
                currentMediaServer = value == null ? null : value.Copy();
                this.RaisePropertyChanged("CurrentMediaServer");
            }
        }
        
        MediaServerModel selectedMediaServerModel;
        public MediaServerModel SelectedMediaServerModel
        {
            get { return selectedMediaServerModel; }
            set
            {
                // The old value is captured before the field is overwritten so the callback
                // receives both selections.
                var old = selectedMediaServerModel;
                var newly = value;
                selectedMediaServerModel = value;
                this.RaisePropertyChanged("SelectedMediaServerModel");

                if (value == null)
                {
                    CurrentMediaServer = null;
                }
                else
                {
                    var mediaServer = selectedMediaServerModel;
                    // Walks up Parent links, for example camera to disk to server, so every
                    // selectable node must have a MEDIA_SERVER ancestor.
                    while (mediaServer.modelType != MediaServerModel.ModelType.MEDIA_SERVER)
                    {
                        mediaServer = (MediaServerModel)mediaServer.Parent;
                    }
                    if (currentMediaServer == null)
                        CurrentMediaServer = mediaServer;
                    else
                    {
                        // Selecting another disk or camera under the same server leaves
                        // CurrentMediaServer alone and raises no change for it.
                        if (mediaServer.UID != currentMediaServer.UID)
                            CurrentMediaServer = mediaServer;
                    }
                }

                if (DoSomethingWhenSelectionChange != null)
                    DoSomethingWhenSelectionChange.Invoke(old, newly);
            }
        }
        
        ObservableCollection<MediaServerModel> selectedMediaServerModels;
        public ObservableCollection<MediaServerModel> SelectedMediaServerModels
        {
            get { return selectedMediaServerModels; }
            set
            {
                selectedMediaServerModels = value;
                this.RaisePropertyChanged("SelectedMediaServerModels");
            }
        }

        /// <summary>
        /// Resolved from the application container when the view model is constructed.
        /// </summary>
        ConfigurationManager.Interface.IConfigurationMan configMan = App.GetContainer().Resolve<ConfigurationManager.Interface.IConfigurationMan>();

        public void SetMediaServerModels(IEnumerable<BaseObj> units)
        {
            // The selection is cleared before the collections are replaced, so CurrentMediaServer
            // becomes null and the callback sees the old selection going away.
            SelectedMediaServerModel = null;
            SelectedMediaServerModels = new ObservableCollection<MediaServerModel>();
            MediaServers = new ObservableCollection<MediaServerModel>();
            dicCamerasInMediaServers = new SortedList<Guid, List<Camera>>();

            /// 미디어서버 설정
            List<MediaServerModel> lstMediaServer = units.Where(e => e.GetType() == typeof(Recorder) && ((Recorder)e).RecorderType == CommonLib.Channels.RECORDER_TYPE.IPMediaServer).OrderBy(e => ((BaseUnit)e).CreateTime).Select(e => new MediaServerModel((BaseUnit)e)).ToList();
            // Only units whose exact type is Recorder with RecorderType IPMediaServer are kept,
            // sorted by CreateTime. If there are none, MediaServers stays the empty collection and
            // the dictionary stays empty.
            if (lstMediaServer == null || lstMediaServer.Count == 0) return;

            /// 게이트웨이의 미디어서버 중 로컬 시스템이 아닌 게이트웨이의 미디어 서버는 매핑을 위해 무시 
            List<MediaServerModel> ignorMedaiServer = new List<MediaServerModel>();
            // Matches are gathered first and removed in a second loop because a List cannot be
            // changed while foreach enumerates it.
            foreach (MediaServerModel mediaServer in lstMediaServer)
            {
                if (mediaServer.UnitType == typeof(Recorder))
                {
                    var parent = configMan.GetUnitWithUID(mediaServer.ParentUuid);
                    if (parent is MediaGateway)
                    {
                        if (((MediaGateway)parent).SystemUuid != DEF_VALUE.LOCAL_SYSTEM_GUID)
                            ignorMedaiServer.Add(mediaServer);
                    }
                }
            }
            foreach (MediaServerModel mediaServer in ignorMedaiServer)
            {
                lstMediaServer.Remove(mediaServer);
            }
            /// 미디어서버의 카메라들 설정
            List<Camera> cameras = units.Where(e => IsCamera(e, lstMediaServer)).Select(e => (Camera)e).ToList();
            // Cameras are grouped under their parent server. For example, two cameras with parent
            // A and one with parent B give A:[c1,c2] and B:[c3]. Cameras under ignored gateway
            // servers are not grouped, because IsCamera checks against the filtered list.
            foreach (Camera camera in cameras)
            {
                if (!dicCamerasInMediaServers.ContainsKey(camera.ParentUuid))
                    dicCamerasInMediaServers.Add(camera.ParentUuid, new List<Camera>());
                dicCamerasInMediaServers[camera.ParentUuid].Add(camera);
            }

            // Assigned once, at the end, so the view gets a single change with the final server
            // list.
            MediaServers = new ObservableCollection<MediaServerModel>(lstMediaServer);
        }

        /// <summary>
        /// 동일 AP 카메라(=미디어서버가 존재하는 카메라)
        /// </summary>
        private bool IsCamera(BaseObj e, List<MediaServerModel> mss)
        {
            // True only for a Camera whose ParentUuid equals the UID of one of the given servers.
            return e is Camera && mss.Exists(m => m.UID == ((Camera)e).ParentUuid);
        }

        public void SetDiskInfoModels(DiskInfo[] diskInfosForMediaServer, List<DataManMS.Enumerations.DISK_STATUS> diskStatusFilter)
        {
            // An empty array returns without clearing anything. Otherwise every disk is assumed to
            // belong to the server named by the first entry's DbParentGuid.
            if (diskInfosForMediaServer.Length == 0) return;
            diskInfosForMediaServer = diskInfosForMediaServer.OrderBy(x => x.DiskName).ToArray();
            var fMediaServer = MediaServers.FirstOrDefault(m => m.UID == Guid.Parse(diskInfosForMediaServer[0].DbParentGuid.ToString()));
            if (fMediaServer != null)
            {
                // Clearing the disks also drops any camera nodes hung under them, so
                // SetCameraModels must run again afterwards.
                fMediaServer.Children.Clear();
                for(int i = 0; i < diskInfosForMediaServer.Length; i++)
                {
                    var diskInfo = diskInfosForMediaServer[i];
                    // Only video disks whose DiskStatus is in the filter get a node, and they are
                    // added in DiskName order because of the sort above.
                    if (diskInfo.DiskType == (uint)DataManMS.Enumerations.DISK_TYPE.DISK_TYPE_VIDEO &&
                        diskStatusFilter.Exists(ds => (uint)ds == diskInfo.DiskStatus))
                    {
                        MediaServerModel modelDisk = new MediaServerModel(diskInfo);
                        modelDisk.Parent = fMediaServer;
                        fMediaServer.Children.Add(modelDisk);
                    }
                }
            }
        }

        public void SetCameraModels(MsCamera[] cameras)
        {
            if (cameras.Length > 0)
            {
                // All entries are assumed to belong to the server given by the first camera's
                // DbParentGuid; if no server matches, nothing changes.
                var fMediaServer = mediaServers.FirstOrDefault(m => m.UID == Guid.Parse(cameras[0].DbParentGuid.ToString()));
                if (fMediaServer != null)
                {
                    foreach (var e in fMediaServer.Children)
                    {
                        var disk = (MediaServerModel)e;
                        // Each disk's camera list is emptied before the rebuild, so cameras
                        // missing from this array disappear from the tree.
                        disk.Children.Clear();
                    }

                    for (int i = 0; i < cameras.Length; i++)
                    {
                        var camera = cameras[i];
                        if(camera.Disk != 0) // 디스크값이 비정상인경우 저장 안함.
                        {
                            if (dicCamerasInMediaServers.ContainsKey(fMediaServer.UID))
                            {
                                var cams = dicCamerasInMediaServers[fMediaServer.UID];
                                var orgCamera = cams.Find(c => c.Uuid == Guid.Parse(camera.DbGuid.ToString()));
                                if (orgCamera != null)
                                {
                                    // Each of the low 26 bits of Disk that is set yields a
                                    // separate node, so one camera can appear under several disks.
                                    // For example, Disk = 5 sets bits 0 and 2, which give the
                                    // values 1 and 4; each value is cast to VNPE_DRIVE_INDEX and
                                    // its enum name is matched against disk names.
                                    for (byte x = 0; x < 26; x++)
                                    {
                                        if (
                                            (camera.Disk &
                                            1 << x)
                                            != 0
                                            )
                                        {
                                            MediaServerModel modelCamInfo = new MediaServerModel(orgCamera);
                                            modelCamInfo.camInfo = camera;

                                            var disk = (MediaServerModel)fMediaServer.Children.FirstOrDefault(d => ((MediaServerModel)d).diskInfo.DiskName.Contains(((DataManMS.Enumerations.VNPE_DRIVE_INDEX)(camera.Disk & 1 << x)).ToString()));
                                            // When no disk name contains that enum name, the new
                                            // node is discarded.
                                            if(disk != null)
                                            {
                                                modelCamInfo.Parent = disk;                                            
                                                disk.Children.Add(modelCamInfo);
                                            }
                                        }
                                    }
                                }

                            }
                        }                        
                    }
                }
            }
        }
               
        /// <summary>
        /// 단일 Disk에 대해서 카메라 리스트 갱신 시 동기화
        /// </summary>
        public void UpdateCameraModels(MsCamera[] cameras)
        {
            // Expects a non-empty array, since cameras[0] picks the server; if no server matches,
            // nothing changes.
            var fMediaServer = mediaServers.FirstOrDefault(m => m.UID == Guid.Parse(cameras[0].DbParentGuid.ToString()));
            if (fMediaServer != null)
            {
                for (int i = 0; i < cameras.Length; i++)
                {
                    var camera = cameras[i];
                    List<EnhancedTreeViewItem> disksHoldingCamera = new List<EnhancedTreeViewItem>();
                    for (byte x = 0; x < 26; x++)
                    {
                        // For every bit set in Disk, looks for the disk whose name contains that
                        // bit's VNPE_DRIVE_INDEX name, as SetCameraModels does.
                        var childDisk = (MediaServerModel)fMediaServer.Children.FirstOrDefault(d => ((MediaServerModel)d).diskInfo.DiskName.Contains(((DataManMS.Enumerations.VNPE_DRIVE_INDEX)(camera.Disk & 1 << x)).ToString()));
                        if (childDisk != null)
                        {
                            var childCamera = (MediaServerModel)childDisk.Children.FirstOrDefault(c => ((MediaServerModel)c).UID == Guid.Parse(camera.DbGuid.ToString()));
                            if (childCamera == null)
                            {
                                // A server with no grouped cameras falls back to an empty list, so
                                // the lookup simply finds nothing.
                                var cams = dicCamerasInMediaServers.ContainsKey(fMediaServer.UID) ? dicCamerasInMediaServers[fMediaServer.UID] : new List<Camera>();
                                var orgCamera = cams.Find(c => c.Uuid == Guid.Parse(camera.DbGuid.ToString()));
                                if (orgCamera != null)
                                {
                                    var cameraModel = new MediaServerModel((BaseUnit)orgCamera);
                                    cameraModel.camInfo = camera;
                                    // Finds the first child created later than the new camera, to
                                    // keep CreateTime order. For example, with children at times
                                    // 1, 3 and 5, a camera at 4 gets index 2 and lands between 3
                                    // and 5. If none is later, IndexOf returns -1 and the camera
                                    // is appended.
                                    var index = childDisk.Children.ToList().IndexOf(childDisk.Children.FirstOrDefault(e => ((UnitModel)e).CreateTime > cameraModel.CreateTime));
                                    if (index == -1)
                                        childDisk.Children.Add(cameraModel);
                                    else
                                        childDisk.Children.Insert(index, cameraModel);
                                    cameraModel.Parent = childDisk;
                                }
                            }
                            else
                            {
                                // Cameras already shown only have their MsCamera data refreshed.
                                childCamera.camInfo = camera;
                            }
                            disksHoldingCamera.Add(childDisk);
                        }

                    }

                    // Any disk that did not match one of the camera's bits loses its node for this
                    // camera, so a camera moved between disks moves in the tree.
                    var otherDisks = fMediaServer.Children.Except(disksHoldingCamera);
                    foreach (var e in otherDisks)
                    {
                        var childDisk = (MediaServerModel)e;
                        var childCamera = (UnitModel)childDisk.Children.FirstOrDefault(c => ((UnitModel)c).UID == Guid.Parse(camera.DbGuid.ToString()));
                        if (childCamera != null)
                        {
                            childDisk.Children.Remove(childCamera);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 단일 ObjectList(=Disk)에 대해서 Disk 리스트 갱신 시 동기화
        /// </summary>
        public void UpdateDiskModels(ObjectList objList)
        {
            // The disk list is matched to its server through objList.DbGuid.
            var parentMediaServer = mediaServers.FirstOrDefault(m => m.UID == Guid.Parse(objList.DbGuid.ToString()));
            if (parentMediaServer != null)
            {
                var disks = objList.DiskInfo;
                if(disks == null || disks.Length == 0)
                {
                    // No disks replaces Children with a new empty collection rather than clearing
                    // the existing one.
                    parentMediaServer.Children = new ObservableCollection<EnhancedTreeViewItem>();
                    return;
                }

                List<EnhancedTreeViewItem> removedDisks = new List<EnhancedTreeViewItem>();
                // Existing disk nodes are matched by DiskName. Matches keep their node and get the
                // new DiskInfo, and the rest are collected for removal after the loop.
                foreach (var e in parentMediaServer.Children)
                {
                    var childDisk = (MediaServerModel)e;
                    var disk = disks.FirstOrDefault(d => d.DiskName == childDisk.diskInfo.DiskName);
                    if (disk == null)
                    {
                        removedDisks.Add(childDisk);
                    }
                    else
                    {
                        childDisk.diskInfo = disk;
                    }
                }

                foreach (var e in removedDisks)
                    parentMediaServer.Children.Remove(e);

                // Evaluated lazily in the loop below, and gives disks whose name has no node yet.
                var newDisks = disks
                    .Where(e => parentMediaServer.Children.FirstOrDefault(d => ((MediaServerModel)d).diskInfo.DiskName == e.DiskName) == null)
                    .Select(e => new MediaServerModel(e));

                foreach (var e in newDisks)
                {
                    e.Parent = parentMediaServer;
                    // Each new disk is inserted at its position in the incoming array. For
                    // example, with incoming [A,B,C] and existing nodes [A,C], B is inserted at
                    // index 1.
                    parentMediaServer.Children.Insert(disks.ToList().IndexOf(e.diskInfo),e);
                }
            }
        }

        public void UpdateUnitList(IEnumerable<BaseObj> updatedUnits)
        {
            // Same media server filter as SetMediaServerModels, plus any Camera. The loop casts
            // each match to BaseUnit.
            var cus = updatedUnits.Where(e => (e.GetType() == typeof(Recorder) && ((Recorder)e).RecorderType == CommonLib.Channels.RECORDER_TYPE.IPMediaServer) || e is Camera);
            foreach (BaseUnit cu in cus)
            {
                // Searches the whole tree by UUID, so a camera shown under several disks has every
                // one of its nodes renamed and its header refreshed.
                var models = CMCommUtil.FindAllUnitModelsByUID(new ObservableCollection<EnhancedTreeViewItem>(mediaServers.Select(e=> (EnhancedTreeViewItem)e).ToList()), cu.Uuid);
                foreach(UnitModel e in models)
                {
                    if (e != null)
                    {
                        e.Name = cu.Name;
                        e.UpdateTreeViewItemHeaderImageStrings();
                    }
                }
                
            }
        }

        public void UpdateDeviceAndCameraNameByUseDeviceNameOption()
        {
            // Each top-level server is handed to CMCommUtil.RefreshDeviceAndCameraName, which
            // refreshes names under it.
            for (int i = 0; i < mediaServers.Count; i++)
            {
                CMCommUtil.RefreshDeviceAndCameraName(mediaServers[i]);
            }
        }
    }
}
