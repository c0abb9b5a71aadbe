/*
 * Text box that rejects any edit leaving text that is not a whole int, while allowing an empty box
 * or a lone minus sign during entry.
 */
using System.Windows.Forms;

namespace FantasyMaps
{
    class NumericTextBox : ValidatingTextBox
    {
        protected override bool OnTextValidating(string NewText)
        {
            if (NewText == "") return false;
            
            if (NewText == "-") return false;
            int num;

            return !int.TryParse(NewText, out num);
        }

        public int GetValue()
        {
            // Text that fails to parse, such as an empty box or a lone "-", yields 0.
            int value = 0;
            try
            {
                int.TryParse(this.Text, out value);
            }
            catch { }
            return value;
        }
    }
}
