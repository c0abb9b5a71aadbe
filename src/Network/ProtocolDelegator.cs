/*
 * Static helpers that run main-window actions through Program.MF.Invoke. Invoke blocks the caller
 * until the window thread has run the delegate, and runs it directly when the caller is already on
 * that thread. The three notification helpers return when there is no main window. The canvas,
 * panel and map helpers use Program.MF, and where needed its CurrentCampaign, without checking.
 * ProcessChatMessage adds the row directly, without Invoke.
 */
using System.Windows.Forms;

using FantasyMaps.GameSession;
using FantasyMaps.Utility;

namespace FantasyMaps.Network
{
    class ProtocolDelegator
    {
        public delegate void SingleFunctionDelegate();
        public delegate void Param1Delegate( CampaignMap a );
        
        public static void OnNetworkConnectionStatusChanged()
        {
            if (Program.MF == null) return;
            Program.MF.Invoke(new SingleFunctionDelegate(Program.MF.OnNetworkConnectionStatusChanged));
        }
             
        public static void OnCampaignChange()
        {
            if (Program.MF == null) return;
            Program.MF.Invoke(new SingleFunctionDelegate(Program.MF.OnCampaignChange));
        }

        public static void OnCanvasChange()
        {
            if (Program.MF == null) return;
            Program.MF.Invoke(new SingleFunctionDelegate(Program.MF.OnCanvasChange));
        }

        public static void RemoveAllCanvas()
        {
            // The delegate binds the campaign current when it is created, so it clears the maps of
            // that campaign.
            Program.MF.Invoke(new SingleFunctionDelegate(Program.MF.CurrentCampaign.DeleteAllMaps));
        }

        public static void UpdateTreeViewPanel()
        {
            Program.MF.Invoke(new SingleFunctionDelegate(Program.MF.UpdateTreeLayerPanel));
        }

        public static void UpdatePropertyPanel()
        {
            Program.MF.Invoke(new SingleFunctionDelegate(Program.MF.UpdatePropertyPanel));
        }

        public static void AddCampaignMap(CampaignMap cm)
        {
            Program.MF.Invoke(new Param1Delegate(Program.MF.CurrentCampaign.AddMap), cm);
        }

        public static void ProcessChatMessage(string msg, string playerName)
        {
            if (Program.MF == null) return;
            if (Program.MF.CurrentCampaign == null) return;

            Program.MF.CurrentCampaign.AddChatRow(new ChatRow(msg, playerName));
        }
    }
}
