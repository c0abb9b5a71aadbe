using System;
using System.Drawing;
using System.Windows.Forms;

namespace FantasyMaps.Utility
{
    /// <summary>
    /// On/off switch drawn as a slider image. It owns a two-image list, index 0 "on" and index 1
    /// "off"; the owner picks the index in its CheckedChanged handler.
    /// </summary>
    class SliderCtrl : CheckBox
    {
        public SliderCtrl()
        {
            Bitmap bmpOn = MainForm.GetImage(MainForm.ExeIcons.ICON_SLIDE_ON);
            Bitmap bmpOff = MainForm.GetImage(MainForm.ExeIcons.ICON_SLIDE_OFF);

            ImageList = new ImageList();
            ImageList.ColorDepth = ColorDepth.Depth32Bit;
            ImageList.ImageSize = bmpOn.Size;
            ImageList.Images.Add(bmpOn);
            ImageList.Images.Add(bmpOff);
            ImageIndex = 1;

            // Only the image is drawn: no check glyph, no button frame.
            Appearance = Appearance.Button;
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            FlatAppearance.CheckedBackColor = Color.Transparent;
            FlatAppearance.MouseOverBackColor = Color.Transparent;
            FlatAppearance.MouseDownBackColor = Color.Transparent;
            BackColor = Color.Transparent;
            ImageAlign = ContentAlignment.MiddleCenter;
            Size = new Size(40, 17);
        }
    }
}
