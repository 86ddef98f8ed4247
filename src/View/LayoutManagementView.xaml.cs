using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    public partial class LayoutManagementView : UserControl
    {
        public LayoutManagementView()
        {
            InitializeComponent();

            DataContextChanged += (s, e) =>
            {
                if (e.NewValue is LayoutManagementViewModel viewModel)
                    viewModel.CheckXScreenChanges = CheckXScreenChanges;
            };
            Loaded += (s, e) =>
            {
                EditLayoutViewModel.Instance.PropertyChanged += OnEditLayoutChanged;
                ShowSelectedLayout();
            };
            Unloaded += (s, e) => EditLayoutViewModel.Instance.PropertyChanged -= OnEditLayoutChanged;
        }

        private void OnEditLayoutChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedLayout")
                ShowSelectedLayout();
        }

        // The camera (or a recorder's cameras) selected in the site tree goes into the next empty tiles of the screen.
        private void AddToScreen_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            UnitModel unit = EditLayoutViewModel.Instance.AssignmentSiteViewModel.SelectedUnit;
            // as the editor's own double-click: an AR screen takes no recorder's cameras
            if (unit?.UnitType == typeof(Recorder) && (xEditLayout.xScreen.nScreenMode & SCREEN_MODE.SCREEN_MODE_AR) == SCREEN_MODE.SCREEN_MODE_AR)
                return;
            IEnumerable<UnitModel> cameras = unit == null ? new UnitModel[0] : unit.UnitType == typeof(Camera) ? new[] { unit } : unit.Children.OfType<UnitModel>().Where(c => c.UnitType == typeof(Camera));
            List<MediaReq> reqs = cameras.Select(c => new MediaReq { Uuid = c.UID, m_nStreamType = STREAM_TYPE.STREAM_TYPE_MULTICAST }).ToList();
            if (reqs.Count > 0)
                xEditLayout.xScreen.MediaOpen_FromEmptyTile(ref reqs, false, false);
        }

        // The XScreen edits the selected layout; Apply writes the XScreen back into it.
        private void ShowSelectedLayout()
        {
            Layout layout = EditLayoutViewModel.Instance.SelectedLayout?.Unit as Layout;
            CMCommUtil.SetXScreenByLayout(ref layout, xEditLayout.xScreen);
        }

        // True when Apply would change the selected layout: what the XScreen would write into it differs from it.
        private bool CheckXScreenChanges()
        {
            Layout layout = (Layout)EditLayoutViewModel.Instance.SelectedLayout.Unit;
            Layout edited = new Layout { m_nScreenMode = layout.m_nScreenMode, m_lstMap = layout.m_lstMap.ToList() };
            CMCommUtil.SetLayoutInfoByXScreen(ref edited, xEditLayout.xScreen);
            return edited.m_nPattern != layout.m_nPattern || !edited.m_lstCamGUID.SequenceEqual(layout.m_lstCamGUID)
                || !edited.m_lstMap.SelectMany(m => m.m_lstEntry).Select(m => m.m_nEntryGUID).SequenceEqual(layout.m_lstMap.SelectMany(m => m.m_lstEntry).Select(m => m.m_nEntryGUID));
        }
    }
}
