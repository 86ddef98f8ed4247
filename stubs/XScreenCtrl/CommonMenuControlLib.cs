// Stands in for CommonMenuControlLib (the vendor's WinForms menu forms): the screen-split and map-ratio pop-ups that act
// on XScreen. It lives in this assembly because its forms take XScreen (CommonFunction is in VendorStubs, Visual/Panorama.cs).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CommonLib;
using XScreenCtrl;

namespace CommonMenuControlLib
{
    public class DisplayRatioForm : Form
    {
        private readonly FlowLayoutPanel m_Panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
        private readonly Label m_Status = new Label { AutoSize = true };
        private SCREEN_MODE m_nScreenMode;

        public DisplayRatioForm()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Size = new Size(260, 120);
            Controls.Add(m_Panel);
            foreach (LAYOUT_PATTERN pattern in Enum.GetValues(typeof(LAYOUT_PATTERN)).Cast<LAYOUT_PATTERN>().Distinct())
            {
                var button = new Button { Text = pattern.ToString(), AutoSize = true };
                button.Click += (s, e) => Ref_lstscreen?.ForEach(x => x.SetPattern(pattern));
                m_Panel.Controls.Add(button);
            }
            m_Panel.Controls.Add(m_Status);
        }

        public List<XScreen> Ref_lstscreen { get; set; }

        public void SetScreenMode(SCREEN_MODE mode)
        {
            m_nScreenMode = mode;
        }

        public void SetCurrentLayoutPattern(int layoutType)
        {
            Text = m_nScreenMode + " " + layoutType;
        }

        public void ConnectOnNotifySelectedTileStatus()
        {
            foreach (var screen in Ref_lstscreen ?? new List<XScreen>())
            {
                Action<int> handler = i => m_Status.Text = "Tile " + (i + 1);
                screen.SelectedTileChanged += handler;
                FormClosed += (s, e) => screen.SelectedTileChanged -= handler;
            }
        }
    }

    public class MapDisplayRatioForm : Form
    {
        private readonly TrackBar m_Ratio = new TrackBar { Dock = DockStyle.Fill, Minimum = 10, Maximum = 90, TickFrequency = 10 };

        public MapDisplayRatioForm()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Size = new Size(260, 80);
            Controls.Add(m_Ratio);
        }

        public void ActivateMapDisplayRatio(XScreen screen)
        {
            m_Ratio.Value = screen.MapRatio;
            m_Ratio.ValueChanged += (s, e) => screen.MapRatio = m_Ratio.Value;
        }
    }
}

namespace CommonMenuControlLib.View
{
    internal class NamespaceAnchor
    {
    }
}
