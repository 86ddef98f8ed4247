// Stands in for XScreenCtrl.XScreen (the vendor's WinForms video/map screen) and XTile (its tiles and mask figures):
// it keeps the screen split, the cameras in the tiles, the map screens with their objects and the coordinates given to them
// that the layout editor sets and reads back, and the privacy-mask rectangles drawn in mask mode. It decodes no video:
// a tile's capture is a blank frame of the tile's size.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;

namespace XScreenCtrl
{
    public delegate int RequestDelegate(ref RequestObj reqObj);

    public delegate bool ShowMessageDelegate(MessageBoxIcon icon, MessageBoxButtons buttons, string title, string message, bool isModal, bool isSingleton, string singletonKey, Screen parentScreen);

    public delegate void GetGpsDataDelegate(Guid id, MAP_COORD_TYPE coordType, bool east, float lonDeg, float lonMin, float lonSec, bool north, float latDeg, float latMin, float latSec);

    public class XScreenParams
    {
        public int nDisplayOSD;
        public int nDateFormat;
        public int nTimeFormat;
        public bool bUseDeviceName;
        public bool bKeepAspectRatio;
        public int nEventSingleMode;
        public int nLowProfileTileNum;
        public int nFullDecTileNum;
        public int nDeblockingTileNum;
        public int nBufferingSec;
        public bool bShowTitle;
    }

    public class XScreen : UserControl
    {
        #region -- Field --
        private readonly XTile.Tile[] m_Tiles = Enumerable.Range(0, CommonLib.Channels.Layout.MAX_TILE).Select(i => new XTile.Tile()).ToArray();
        private readonly Dictionary<Guid, string> m_dicNames = new Dictionary<Guid, string>();
        private LAYOUT_PATTERN m_nPattern;
        private List<Layout.Map> m_lstMap = new List<Layout.Map>();
        private int m_nCurMap = -1;
        private Layout.Map.MapEntry m_SelectedEntry;
        private MAP_COORD_TYPE m_nCoordType = MAP_COORD_TYPE.COORD_EAST_NORTH;
        private readonly List<XTile.Figure> m_lstFigure = new List<XTile.Figure>();
        private bool m_bMaskMode;
        private System.Drawing.Point? m_MaskStart;
        #endregion

        public XScreen()
        {
            Params = new XScreenParams();
        }

        #region -- Property --
        public Func<Guid, bool> Dele_GetPanoramaLayoutCamUID { get; set; }

        public Func<string, string> DeleChangeIconName { get; set; }

        public GetGpsDataDelegate DeleGetGpsData { get; set; }

        public Func<Guid, USER_CAP> DeleGetUserCap { get; set; }

        public bool IsDoRender { get; set; }

        public XScreenParams Params { get; private set; }

        public SCREEN_MODE nScreenMode { get; private set; }

        public int nLayoutType { get; private set; }

        public int TileCount
        {
            get { return GridSide * GridSide; }
        }

        // Tiles per row and per column: the patterns are square.
        private int GridSide
        {
            get { return m_nPattern == LAYOUT_PATTERN.PATTERN_2X2 ? 2 : 1; }
        }

        internal int MapRatio { get; set; } = 50;

        internal int SelectedTile { get; set; }

        internal event Action<int> SelectedTileChanged;
        #endregion

        public void Initialize(int screenIndex, int monitorIndex, RequestDelegate request, int maxTiles, SCREEN_TYPE screenType, MAN_TYPE manType, ShowMessageDelegate showMessage)
        {
        }

        public void SetParam(int displayOSD, int dateFormat, int timeFormat, bool useDeviceName, bool keepAspectRatio, int eventSingleMode,
            int lowProfileTileNum, int fullDecTileNum, int deblockingTileNum, int bufferingSec, bool showTitle)
        {
            Params = new XScreenParams
            {
                nDisplayOSD = displayOSD, nDateFormat = dateFormat, nTimeFormat = timeFormat, bUseDeviceName = useDeviceName,
                bKeepAspectRatio = keepAspectRatio, nEventSingleMode = eventSingleMode, nLowProfileTileNum = lowProfileTileNum,
                nFullDecTileNum = fullDecTileNum, nDeblockingTileNum = deblockingTileNum, nBufferingSec = bufferingSec, bShowTitle = showTitle
            };
        }

        public void SetLayout(Layout layout, bool keepMedia)
        {
            nScreenMode = layout.m_nScreenMode;
            nLayoutType = layout.m_nLayoutType;
            m_nPattern = layout.m_nPattern;
            for (int i = 0; i < m_Tiles.Length; i++)
            {
                m_Tiles[i].CamUID = layout.m_lstCamGUID != null && i < layout.m_lstCamGUID.Length ? layout.m_lstCamGUID[i] : Guid.Empty;
                m_Tiles[i].ProfileID = layout.m_lstProfileID != null && i < layout.m_lstProfileID.Length ? layout.m_lstProfileID[i] : (ushort)0;
            }
            m_lstMap = layout.m_lstMap == null ? new List<Layout.Map>() : layout.m_lstMap.Select(CopyMap).ToList();
            m_nCurMap = m_lstMap.Count > 0 ? 0 : -1;
            SelectEntry(null);
            Invalidate();
        }

        public Layout GetLayout()
        {
            return new Layout
            {
                m_nScreenMode = nScreenMode,
                m_nPattern = m_nPattern,
                m_nLayoutType = nLayoutType,
                m_lstCamGUID = m_Tiles.Select(t => t.CamUID).ToArray(),
                m_lstProfileID = m_Tiles.Select(t => t.ProfileID).ToArray()
            };
        }

        internal void SetPattern(LAYOUT_PATTERN pattern)
        {
            m_nPattern = pattern;
            for (int i = TileCount; i < m_Tiles.Length; i++)
            {
                m_Tiles[i].CamUID = Guid.Empty;
            }
            Invalidate();
        }

        internal void SelectTile(int index)
        {
            SelectedTile = index;
            SelectedTileChanged?.Invoke(index);
        }

        #region Media
        public void MediaOpen_FromEmptyTile(ref List<MediaReq> reqs, bool keepOpen, bool fromEvent)
        {
            foreach (var req in reqs)
            {
                if (m_Tiles.Take(TileCount).Any(t => t.CamUID == req.Uuid))
                {
                    continue;
                }
                var empty = m_Tiles.Take(TileCount).FirstOrDefault(t => t.CamUID == Guid.Empty);
                if (empty == null)
                {
                    break;
                }
                empty.CamUID = req.Uuid;
            }
            Invalidate();
        }

        public void MediaClose_WithCamUID(Guid camUID)
        {
            m_lstFigure.Clear();
            foreach (var tile in m_Tiles.Where(t => t.CamUID == camUID))
            {
                tile.CamUID = Guid.Empty;
            }
            Invalidate();
        }

        public void SetPanoramaLayoutVideoTile(Guid camUID)
        {
            m_Tiles[0].CamUID = camUID;
            Invalidate();
        }

        public void SetPanoramaMapImage(string path)
        {
        }

        public XTile.Tile GetTileFromCamUID(Guid camUID)
        {
            return m_Tiles.FirstOrDefault(t => t.CamUID == camUID);
        }

        public TileStatus GetTileStatusFromCamUID(Guid camUID)
        {
            var tile = GetTileFromCamUID(camUID);
            return tile == null ? new TileStatus() : tile.Status;
        }
        #endregion

        #region Map
        public BaseObj RequestMapSet(MapLayout req)
        {
            Layout.Map map = CurrentMap;
            switch (req.m_MapCommand)
            {
                case MAP_SETUP_COMMAND.GET:
                    return new Layout { m_nScreenMode = nScreenMode, m_nPattern = m_nPattern, m_lstMap = m_lstMap.Select(CopyMap).ToList() };
                case MAP_SETUP_COMMAND.SHOW:
                    m_nCurMap = req.SelectedMID >= 0 && req.SelectedMID < m_lstMap.Count ? req.SelectedMID : (m_lstMap.Count > 0 ? 0 : -1);
                    break;
                case MAP_SETUP_COMMAND.MAP_SETUP_IMAGE_PATH_NAME:
                    AddEntry(NewMap(), MAP_OBJECT_TYPE.MAP_OBJECT_TYPE_IMAGE, Guid.NewGuid(), req.m_strPicFilePath);
                    break;
                case MAP_SETUP_COMMAND.MAP_SETUP_ADD:
                    map = map ?? NewMap();
                    Guid id = req.m_MapObjectType == MAP_OBJECT_TYPE.MAP_OBJECT_LINK ? req.m_LinkedUuid : Guid.NewGuid();
                    AddEntry(map, req.m_MapObjectType, id, req.m_strName);
                    break;
                case MAP_SETUP_COMMAND.MAP_ICON_UPDATE:
                    if (m_SelectedEntry != null)
                    {
                        req.Uuid = m_SelectedEntry.m_nEntryGUID;
                        req.m_MapObjectType = m_SelectedEntry.m_nEntryType;
                        req.m_strName = m_dicNames.TryGetValue(req.Uuid, out string name) ? name : string.Empty;
                    }
                    break;
                case MAP_SETUP_COMMAND.MAP_ICON_NAME_SET:
                    if (m_SelectedEntry != null)
                    {
                        m_dicNames[m_SelectedEntry.m_nEntryGUID] = req.m_strName;
                    }
                    break;
                case MAP_SETUP_COMMAND.MAP_SETUP_LAT_LON:
                    m_nCoordType = req.m_nMapCoordType;
                    foreach (Layout.Map.MapEntry placed in m_lstMap.SelectMany(m => m.m_lstEntry).Where(x => x.m_nEntryGUID == req.Uuid))
                    {
                        placed.m_fLongitude = req.Logitude;
                        placed.m_fLatitude = req.Latitude;
                    }
                    break;
                case MAP_SETUP_COMMAND.MAP_SETUP_COORD_MODE_CHANGE:
                    m_nCoordType = req.m_nMapCoordType;
                    SelectEntry(m_SelectedEntry);
                    break;
            }
            Invalidate();
            return req;
        }

        public void XScreen_DeleteKeyDown()
        {
            Layout.Map map = CurrentMap;
            if (m_SelectedEntry != null && map != null && map.m_lstEntry.Remove(m_SelectedEntry))
            {
                m_dicNames.Remove(m_SelectedEntry.m_nEntryGUID);
                SelectEntry(map.m_lstEntry.LastOrDefault());
            }
            else if (SelectedTile < TileCount)
            {
                m_Tiles[SelectedTile].CamUID = Guid.Empty;
            }
            Invalidate();
        }

        // Name and PTZ events only change what a live screen would draw.
        public void Evt_UpdateObject(EventObj evt)
        {
            Invalidate();
        }

        public void OnEvent(EventObj evt)
        {
            Invalidate();
        }

        private Layout.Map CurrentMap
        {
            get { return m_nCurMap >= 0 && m_nCurMap < m_lstMap.Count ? m_lstMap[m_nCurMap] : null; }
        }

        // A screen that gets a map becomes a map screen.
        private Layout.Map NewMap()
        {
            if (nScreenMode != SCREEN_MODE.MAP && nScreenMode != SCREEN_MODE.MAP_WITH_PIP && nScreenMode != SCREEN_MODE.SEQUENCE)
                nScreenMode = SCREEN_MODE.MAP;
            var map = new Layout.Map();
            m_lstMap.Add(map);
            m_nCurMap = m_lstMap.Count - 1;
            return map;
        }

        private void AddEntry(Layout.Map map, MAP_OBJECT_TYPE type, Guid id, string name)
        {
            var entry = new Layout.Map.MapEntry { m_nEntryType = type, m_nEntryGUID = id };
            map.m_lstEntry.Add(entry);
            m_dicNames[id] = name;
            SelectEntry(entry);
        }

        // Tells the editor the selected object's coordinates: X/Y as given, or east/north degrees, minutes and seconds.
        private void SelectEntry(Layout.Map.MapEntry entry)
        {
            m_SelectedEntry = entry;
            Guid id = entry == null ? Guid.Empty : entry.m_nEntryGUID;
            System.Drawing.PointF c = entry == null ? System.Drawing.PointF.Empty : new System.Drawing.PointF(entry.m_fLongitude, entry.m_fLatitude);
            float[] lon = Dms(c.X), lat = Dms(c.Y);
            DeleGetGpsData?.Invoke(id, m_nCoordType, c.X >= 0, lon[0], lon[1], lon[2], c.Y >= 0, lat[0], lat[1], lat[2]);
        }

        private float[] Dms(float value)
        {
            if (m_nCoordType == MAP_COORD_TYPE.COORD_XY)
            {
                return new[] { value, 0f, 0f };
            }
            float abs = Math.Abs(value), deg = (float)Math.Floor(abs), min = (float)Math.Floor((abs - deg) * 60);
            return new[] { deg, min, (abs - deg - min / 60) * 3600 };
        }

        private static Layout.Map CopyMap(Layout.Map map)
        {
            var copy = new Layout.Map();
            copy.m_lstEntry.AddRange(map.m_lstEntry.Select(e => new Layout.Map.MapEntry { m_nEntryType = e.m_nEntryType, m_nEntryGUID = e.m_nEntryGUID, m_fLongitude = e.m_fLongitude, m_fLatitude = e.m_fLatitude }));
            return copy;
        }
        #endregion

        #region Mask
        public void SetMaskMode(bool on)
        {
            m_bMaskMode = on;
            m_MaskStart = null;
        }

        public List<XTile.Figure> GetMaskFigures()
        {
            return m_lstFigure.ToList();
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int side = GridSide;
            for (int i = 0; i < side * side; i++)
            {
                var rect = new System.Drawing.Rectangle(i % side * Width / side, i / side * Height / side, Width / side - 1, Height / side - 1);
                e.Graphics.DrawRectangle(i == SelectedTile ? System.Drawing.Pens.Orange : System.Drawing.Pens.Gray, rect);
                if (m_Tiles[i].CamUID != Guid.Empty)
                {
                    e.Graphics.DrawString(m_Tiles[i].CamUID.ToString(), Font, System.Drawing.Brushes.Gray, rect);
                }
            }
            m_lstFigure.ForEach(f => e.Graphics.DrawPolygon(System.Drawing.Pens.Red, f.m_lstPoints.ToArray()));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (m_bMaskMode)
            {
                m_MaskStart = e.Location;
                return;
            }
            int side = GridSide;
            SelectTile(Math.Min(e.Y * side / Math.Max(Height, 1), side - 1) * side + Math.Min(e.X * side / Math.Max(Width, 1), side - 1));
            Invalidate();
        }

        // In mask mode a drag draws a mask rectangle, its corners in this screen's pixels.
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (m_MaskStart is System.Drawing.Point a)
            {
                if (e.X != a.X && e.Y != a.Y)
                    m_lstFigure.Add(new XTile.Figure { m_lstPoints = { a, new System.Drawing.Point(e.X, a.Y), e.Location, new System.Drawing.Point(a.X, e.Y) }, m_SizeOrg = ClientSize });
                m_MaskStart = null;
                Invalidate();
            }
        }
    }
}

namespace XTile
{
    public class Tile
    {
        public Guid CamUID { get; internal set; }

        public ushort ProfileID { get; internal set; }

        public TileStatus Status { get; internal set; } = new TileStatus { m_nImgWidth = 640, m_nImgHeight = 480 };

        public void GetCaptureImage(ref int width, ref int height, ref byte[] bgra)
        {
            width = Status.m_nImgWidth;
            height = Status.m_nImgHeight;
            bgra = new byte[width * height * 4];
        }
    }

    public class Figure
    {
        public List<System.Drawing.Point> m_lstPoints = new List<System.Drawing.Point>();
        public System.Drawing.Size m_SizeOrg;
    }
}
