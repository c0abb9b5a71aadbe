/*
 * Text box whose validation accepts every edit, leaving input unrestricted.
 */
using System.Windows.Forms;

namespace FantasyMaps
{
    class GenericTextBox : ValidatingTextBox
    {
        protected override bool OnTextValidating(string NewText)
        {
            return false;
        }
    }
}
