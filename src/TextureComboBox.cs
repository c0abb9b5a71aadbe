/*
 * Lets the user pick one of five texture alignment modes from a fixed list and converts between
 * the list position and the DrawingObject.TextureAlignType value. The item order set in the
 * constructor is the mapping both conversion methods rely on, so items and index checks must
 * change together.
 */
using System;
using System.Windows.Forms;

namespace FantasyMaps
{
    class TextureComboBox : ComboBox
    {

        public TextureComboBox()
            : base()
        {
            this.Items.Clear();
            this.Items.Add("Single");
            this.Items.Add("Tiled");
            this.Items.Add("Tiled Specular");
            this.Items.Add("Tiled Random");
            this.Items.Add("Stretched");
            // DropDownList blocks typed text, so SelectedIndex is -1 or one of the five items.
            this.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public DrawingObject.TextureAlignType GetTextureAlignType()
        {
            if (this.SelectedIndex == 0) return DrawingObject.TextureAlignType.Single;
            if (this.SelectedIndex == 1) return DrawingObject.TextureAlignType.Tiled;
            if (this.SelectedIndex == 2) return DrawingObject.TextureAlignType.TiledSpecular;
            if (this.SelectedIndex == 3) return DrawingObject.TextureAlignType.TiledRandom;
            // Index 4 and anything unmatched, including -1 when nothing is selected, map to
            // Stretched.
            return DrawingObject.TextureAlignType.Stretched;
        }

        public void SetTextureAlignType(DrawingObject.TextureAlignType alignType)
        {
            if (alignType == DrawingObject.TextureAlignType.Single)
            {
                this.SelectedIndex = 0;
                return;
            }
            if (alignType == DrawingObject.TextureAlignType.Tiled)
            {
                this.SelectedIndex = 1;
                return;
            }
            if (alignType == DrawingObject.TextureAlignType.TiledSpecular)
            {
                this.SelectedIndex = 2;
                return;
            }
            if (alignType == DrawingObject.TextureAlignType.TiledRandom)
            {
                this.SelectedIndex = 3;
                return;
            }
            // Stretched and any other enum value select the last item.
            this.SelectedIndex = 4;
            return;
        }

    }
}
