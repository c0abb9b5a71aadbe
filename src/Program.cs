/*
 * Holds application-wide state in static members: the main and configuration forms, registration
 * and splash screen, network client and server, shared context menus, node fonts and the loaded
 * icon bitmaps. Main creates the rendering pool and the context menus before running the first
 * form, so they exist before any panel attaches them. LoadProgramIcons fills AIL one file at a
 * time from the images folder beside the executable, reporting progress through the splash screen.
 * The remaining helpers cover backup copies, folder clearing, status and file logging, and network
 * state changes.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Drawing;
using FantasyMaps.Network;
using FantasyMaps.Utility;
using FantasyMaps.ContextMenus;

namespace FantasyMaps
{
    static class Program
    {
        public const int MAJOR_VERSION = 1;
        public const int MINOR_VERSION = 4;
        public const bool LICENCE_FREE = false;

        public const bool DEVELOPMENT = false;
        public static bool DEBUG_MODE = false;
        public static bool BREAKPOINT_ONDRAW = false;

        public static bool CAMPAIGN_ENABLED = false;
        public static bool TERRAI_ENABLED = false;

        public static MainForm MF;
        public static frmConfiguration CF;
        public static Registration REG;
        public static SplashScreen SPL;

        /// <summary>
        /// AIL receives bitmaps in the exact order of the list in LoadProgramIcons, so an image's
        /// index here is its position in that list.
        /// </summary>
        public static ArrayList AIL = new ArrayList();

        public static AsyncRenderingPool ARP;

        public static frmNetworkLog NET;
        public static FantasyMapProtocol_L2_Server FMP_Server;
        public static FantasyMapProtocol_L2_Client FMP_Client;

        /// <summary>
        /// Client and server mode depend only on whether the matching connection object is set;
        /// setting FMP_Client to null is what ends client mode.
        /// </summary>
        public static bool IsClient {
            get { return Program.FMP_Client != null; }
        }

        public static bool IsServer {
            get { return Program.FMP_Server != null; }
        }

        public static ContextMenus.CM_CampaignCharacters CampaignCharactersContextMenu = null;
        public static ContextMenus.CM_CampaignCharacter CampaignCharacterContextMenu = null;
        public static ContextMenus.CM_CampaignMaps CampaignMapsContextMenu = null;
        public static ContextMenus.CM_CampaignMap CampaignMapContextMenu = null;
        public static ContextMenus.CM_MapCharacters MapCharactersContextMenu = null;
        public static ContextMenus.CM_MapCharacter MapCharacterContextMenu = null;
        public static ContextMenus.CM_CharactersInMap CharsInMapContextMenu = null;
        public static ContextMenus.CM_CharacterInMap CharacterInMapContextMenu = null;

        public static ContextMenus.CM_Layer LayerContextMenu = null;
        public static ContextMenus.CM_DrawingObject DrawinObjectContextMenu = null;
        public static ContextMenus.CM_NPCLayer NPCharacterLayerContextMenu = null;

        public static ContextMenus.CM_Player PlayerContextMenu = null;

        /// <summary>
        /// Shared bold and regular fonts that the tree panels use to mark selected and unselected
        /// nodes.
        /// </summary>
        public static Font SelectedNodeFont = new Font("Arial", 8, FontStyle.Bold);
        public static Font NormalNodeFont = new Font("Arial", 8, FontStyle.Regular);

        /// <summary>
        /// Copies the file to a sibling with the same base name and a .bak extension, overwriting
        /// any earlier backup. For example, maps/town.fmp is backed up to maps/town.bak. A file
        /// that does not exist is skipped silently.
        /// </summary>
        public static void CreateBakupFile(string FileName)
        {
            if (System.IO.File.Exists(FileName))
            {
                string backupName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(FileName), System.IO.Path.GetFileNameWithoutExtension(FileName) + ".bak");
                System.IO.File.Copy(FileName, backupName, true);
            }
        }

        /// <summary>
        /// Deletes only the files directly inside the folder; subfolders and their contents stay.
        /// </summary>
        public static void DeleteAllFiles(string Path)
        {
            DirectoryInfo di = new DirectoryInfo(Path);

            foreach (FileInfo file in di.EnumerateFiles())
            {
                file.Delete();
            }
        }


        public static String GetExePath()
        {
            // CodeBase is a file:// URI (file:///C:/... on Windows, file:///... under Mono).
            string str = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);

            return str;
        }

        public static string GetFullFilePath(string Filename)
        {

            // Icons are expected in an images folder next to the executable.
            string str = System.IO.Path.Combine(GetExePath(), "images", Filename);
            return str;
        }

        /// <summary>
        /// Any exception, whether from a missing or unreadable image or from the splash call,
        /// becomes false. On success the bitmap is appended to AIL.
        /// </summary>
        public static bool LoadIcon(string Filename, int pos, int max)
        {
            try
            {
                SPL.QueueEvent("Loading Icon (" + pos.ToString() + "/" + max.ToString() + ")", 50, 35 + pos);
                Bitmap bm = new Bitmap(Filename);
                AIL.Add(bm);
            }
            catch
            {
                return false;
            }
            return true;
        }
        public static bool LoadProgramIcons()
        {
            // Order matters here: reordering or inserting a name shifts the AIL index of every
            // later image.
            var icons = new System.Collections.ArrayList
            {
                "Folder.gif",
                "copyf.gif",
                "pastef.gif",
                "transparent.png",
                "forecolor.png",
                "backcolor.png",
                "brushsize.png",
                "brushfade.png",
                "ZoomMode.png",
                "SelectMode.png",
                "PanMode.png",
                "Locked.png",
                "Edit.png",
                "paint.png",
                "ruler.png",
                "light.png",
                "line.png",
                "rectangle.png",
                "poly.png",
                "poly_add.png",
                "poly_del.png",
                "poly_cont.png",
                "image.png",
                "image_grid.png",
                "text.png",
                "ellipse.png",
                "pie.png",
                "paintmode.png",
                "erasemode.png",
                "wallmode.png",
                "config_off.png",
                "config.png",
                "arrow_up.png",
                "arrow_down.png",
                "arrow_left.png",
                "arrow_right.png",
                "new.png",
                "trash.png",
                "line_filled.png",
                "doublemousebutton.png",
                "brushintensity.png",
                "circle.png",
                "paintRenderMode.png",
                "brushcircle.png",
                "brushsquare.png",
                "SelectRectMode.png",
                "add.png",
                "image_icon.png",
                "check_off_icon.png",
                "check_on_icon.png",
                "slide_on.png",
                "slide_off.png",
                "branches.png",
                "dead_icon.png",
                "sleeping_icon.png",
                "invisible_icon.png",
                "blocked_icon.png",
                "flip.png",
                "grid.png",
                "branches_filled.png",
                "poly_filled.png"
            };
            // The counter starts at 1, so progress reads 1/N through N/N. The first failure is
            // reported and stops loading, and icons already loaded stay in AIL.
            int i = 1;
            foreach (String str in icons)
            {
                if (!LoadIcon(GetFullFilePath(str), i, icons.Count))
                {
                    SPL.QueueEvent("Error Loading Icon (" + i.ToString() + "/" + icons.Count.ToString() + ")", 5000, 35 + i);
                    return false;
                }
                ++i;
            }
            return true;
        }

        /// <summary>
        /// BeginInvoke queues the update and returns at once, so a logging worker never waits for
        /// the UI thread. MF must already be assigned.
        /// </summary>
        public static void Log(string msg)
        {
            // The terrain painter and correlation threads log too; the status bar is set on the UI thread.
            if (MF.InvokeRequired)
                MF.BeginInvoke((MethodInvoker)delegate { MF.SetMessage(msg); });
            else
                MF.SetMessage(msg);
        }

        /// <summary>
        /// Each call opens the log file, appends one line and closes it again.
        /// </summary>
        public static void LogString(string str)
        {
            using (StreamWriter w = File.AppendText("C:\\FantasyMapLog.txt"))
            {
                w.WriteLine(str);
            }
        }

        public static void LogMemory()
        {
            Process proc = Process.GetCurrentProcess();
            // WorkingSet64 is the process's physical memory use in bytes.
            Program.LogString("Current Memory Allocated : " + proc.WorkingSet64);
        }

        /// <summary>
        /// A disconnected client is dropped first, so IsClient is already false when
        /// ProtocolDelegator reacts.
        /// </summary>
        public static void OnNetworkConnectionStatusChanged()
        {
            if (FMP_Client != null)
                if (FMP_Client.GetClientState() == FantasyMapProtocol_L1.CLIENT_STATE.DISCONNECTED)
                    FMP_Client = null;

            ProtocolDelegator.OnNetworkConnectionStatusChanged();
        }

        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Visual styles must be enabled before any form is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            ARP = new AsyncRenderingPool();

            // create global context menus
            CampaignCharactersContextMenu = new CM_CampaignCharacters();
            // Each context menu is created once and shared; panels assign these same instances to
            // their nodes.
            MapCharactersContextMenu = new CM_MapCharacters();
            CharsInMapContextMenu = new CM_CharactersInMap();
            CampaignCharacterContextMenu = new CM_CampaignCharacter();
            MapCharacterContextMenu = new CM_MapCharacter();
            CampaignMapsContextMenu = new CM_CampaignMaps();
            CampaignMapContextMenu = new CM_CampaignMap();
            LayerContextMenu = new CM_Layer();
            DrawinObjectContextMenu = new CM_DrawingObject();
            // Only the drawing-object menu gets the opening guard.
            DrawinObjectContextMenu.Opening += new System.ComponentModel.CancelEventHandler(DrawinObjectContextMenu_Opening);
            CharacterInMapContextMenu = new FantasyMaps.ContextMenus.CM_CharacterInMap();
            NPCharacterLayerContextMenu = new FantasyMaps.ContextMenus.CM_NPCLayer();
            PlayerContextMenu = new FantasyMaps.ContextMenus.CM_Player();

            // The message loop runs until this form closes.
            Application.Run(new EmptyForm());

        }

        

        /// <summary>
        /// Cancels the drawing-object menu while the main form reports a drag in progress, so a
        /// right-click during a drag does not open it.
        /// </summary>
        static void DrawinObjectContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (MF.IsDragging) e.Cancel = true;
        }

    }
}
