/*
 * Label whose text is the length unit: "ft" when the Imperial setting is "1", else "mt".
 */
using System.Windows.Forms;

namespace FantasyMaps
{
	class LabelUM : Label
	{
		public LabelUM()
		{
			if (Program.CF != null)
			{
				this.Text = (Program.CF.GetConfigurationItem("Imperial") == "1") ? "ft" : "mt";
			}
		}
	}
}
