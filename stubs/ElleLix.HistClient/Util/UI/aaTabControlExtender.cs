// Stand-in for the historian client utility library (ElleLix.HistClient.Util.UI):
// aaTabControlExtender, an extender that draws the tabs of a tab control itself (theme colours,
// image and text) and paints tab pages with the theme's panel colour.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ElleLix.CommonUI.ThemeColor;

namespace ElleLix.HistClient.Util.UI
{
    /// <summary>Draws tabs and paints tab pages in the theme's colours.</summary>
    public class aaTabControlExtender : Component
    {
        /// <summary>Lets the extender draw the tabs (the tab control must be owner drawn) or stops it.</summary>
        public void SetUserDrawnTabs(TabControl tabControl, bool value)
        {
            tabControl.DrawItem -= DrawTab;
            if (value)
            {
                tabControl.DrawItem += DrawTab;
            }
        }

        /// <summary>Lets the extender paint the tab page with the theme's panel colour, or stops it.</summary>
        public void SetUserPainted(TabPage tabPage, bool value)
        {
            tabPage.Paint -= PaintPage;
            if (value)
            {
                tabPage.Paint += PaintPage;
            }
        }

        private void DrawTab(object sender, DrawItemEventArgs e)
        {
            TabControl tabControl = (TabControl)sender;
            if (e.Index < 0 || e.Index >= tabControl.TabPages.Count)
            {
                return;
            }
            TabPage page = tabControl.TabPages[e.Index];
            bool selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
            Color back = aaThemeUtilities.GetColor(selected ? EUserInterfacePart.Panel_Background : EUserInterfacePart.GridHeaderShading);
            using (SolidBrush brush = new SolidBrush(back))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            Rectangle textBounds = e.Bounds;
            ImageList images = tabControl.ImageList;
            int imageIndex = page.ImageIndex;
            if (images != null && imageIndex < 0 && page.ImageKey.Length > 0)
            {
                imageIndex = images.Images.IndexOfKey(page.ImageKey);
            }
            if (images != null && imageIndex >= 0 && imageIndex < images.Images.Count)
            {
                int top = textBounds.Top + (textBounds.Height - images.ImageSize.Height) / 2;
                images.Draw(e.Graphics, textBounds.Left + 3, top, imageIndex);
                textBounds = new Rectangle(textBounds.Left + images.ImageSize.Width + 3, textBounds.Top, textBounds.Width - images.ImageSize.Width - 3, textBounds.Height);
            }
            TextRenderer.DrawText(e.Graphics, page.Text, e.Font ?? tabControl.Font, textBounds, SystemColors.ControlText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
        }

        private void PaintPage(object sender, PaintEventArgs e)
        {
            TabPage page = (TabPage)sender;
            using (SolidBrush brush = new SolidBrush(aaThemeUtilities.GetColor(EUserInterfacePart.Panel_Background)))
            {
                e.Graphics.FillRectangle(brush, page.ClientRectangle);
            }
        }
    }
}
