// Stands in for the small vendor UI libraries: Aga.Controls.Tree (TreeListView), XceedFilteredDataGrid, CommonMessageForms,
// CommonCustomControlLib and PanoramaLayoutMediator.Manager (namespaces the code imports).
using System.Drawing;
using System.Windows.Forms;

namespace Aga.Controls.Tree
{
    public class TreeNode
    {
        public TreeNode Parent { get; }

        public object Tag { get; }
    }

    public class TreeList : System.Windows.Controls.ListView
    {
    }
}

namespace Aga.Controls.Tree.NodeControls
{
    internal class NamespaceAnchor
    {
    }
}

namespace XceedFilteredDataGrid.Infrastructure
{
    internal class NamespaceAnchor
    {
    }
}

namespace CommonCustomControlLib
{
    internal class NamespaceAnchor
    {
    }
}

namespace CommonCustomControlLib.View.Windows
{
    internal class NamespaceAnchor
    {
    }
}

namespace PanoramaLayoutMediator.Manager
{
    internal class NamespaceAnchor
    {
    }
}

namespace CommonMessageForms
{
    public enum MSG_IMAGE_TYPE
    {
        MSGIMG_NONE,
        MSGIMG_INFORMATION,
        MSGIMG_WARNING,
        MSGIMG_ERROR
    }

    public class LicenseWarningForm : Form
    {
        public LicenseWarningForm(string title, MSG_IMAGE_TYPE imageType, Screen screen, int buttonCount)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.Manual;
            Size = new Size(420, 180);
            Location = new Point(screen.WorkingArea.Left + (screen.WorkingArea.Width - Width) / 2, screen.WorkingArea.Top + (screen.WorkingArea.Height - Height) / 2);
            var icon = imageType == MSG_IMAGE_TYPE.MSGIMG_ERROR ? SystemIcons.Error : imageType == MSG_IMAGE_TYPE.MSGIMG_WARNING ? SystemIcons.Warning : SystemIcons.Information;
            Controls.Add(new PictureBox { Image = icon.ToBitmap(), Location = new Point(16, 24), Size = new Size(32, 32) });
            Controls.Add(new Label { Text = "The license is not valid.", Location = new Point(64, 24), AutoSize = true });
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(buttonCount > 1 ? 230 : 310, 100) };
            Controls.Add(ok);
            AcceptButton = ok;
            if (buttonCount > 1)
            {
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(310, 100) };
                Controls.Add(cancel);
                CancelButton = cancel;
            }
        }
    }
}
