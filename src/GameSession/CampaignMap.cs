/*
 * Implements a game-session map canvas that keeps a roster of campaign characters, a layer of
 * characters placed on the stage, a separate layer of paint strokes and a fog-of-war bitmap.
 * Changing the movement or vision type redraws the map, broadcasts the change when this is the
 * server's active map, and rebuilds the per-player sight filter. Drawing takes one of two paths: a
 * master view that shows everything, and a client or impersonated-player view built from
 * PlayerMapFilter that hides characters the player cannot see. Fog painting and graffiti painting
 * both need StartStroke, then PerformStroke, then EndStroke; EndStroke sends the finished work
 * over the network. Read_XML must consume elements in exactly the order Write_XML produces them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml;

using System.Xml.Serialization;

using FantasyMaps.MapClasses;
using FantasyMaps.GameSession;
using FantasyMaps.DrawingClasses;
using FantasyMaps.Animations;
using FantasyMaps.Filters;


namespace FantasyMaps.GameSession
{
    /// <summary>
    /// GetLayer exposes only the stage characters layer to the base Canvas; the stroke layer and
    /// the fog bitmap are held in their own fields and drawn directly by DrawMaster and DrawClient.
    /// </summary>
    public class CampaignMap : Canvas
    {
        #region Constants and Enums

        // Movement Types
        public enum MOVEMENT_TYPE { BLOCKED, FREE, TURN }        

        // Vision type
        public enum VISION_TYPE { OPEN, FOW, FOW_DISTANCE, FOW_RAY };

        #endregion

        #region Protected members
        /// <summary>
        /// Can be null until SetCampaing is called; the Visible setter and OnCanvasChange both
        /// check for null before using it.
        /// </summary>
        protected Campaign m_pParent = null;              // Campaign this map belongs to

        protected MOVEMENT_TYPE m_eMovementType = MOVEMENT_TYPE.FREE;   // Movement type for this map
        /// <summary>
        /// The Visible property notifies the parent campaign on every set, but Read_XML writes this
        /// field directly, so a load sends no notification.
        /// </summary>
        private bool m_bVisible;                // Is this Map visible for the players

        /// <summary>
        /// Has no side effects when set, but it gates every server broadcast in this class
        /// (movement, vision, fog reset), so only the active map sends updates.
        /// </summary>
        private bool m_bActive;                 // Is this map the Active one?
        protected VISION_TYPE m_eVisionType = VISION_TYPE.OPEN;  // Type of vision for the players

        /// <summary>
        /// The scale is kept as a fraction; with the defaults 3 and 10, GetFinalScale returns 0.3.
        /// </summary>
        protected int scale_num = 3;           // Map's Scale
        protected int scale_den = 10;

        /// <summary>
        /// Read_XML replaces this instance with a freshly loaded layer, so references to the old
        /// layer are no longer drawn or saved after a load.
        /// </summary>
        private Layer CharactersInMapLayer;
        /// <summary>
        /// Holds graffiti and free bitmaps; GetLayer does not return it and Write_XML does not save
        /// it.
        /// </summary>
        private Layer m_lStrokeLayer = new Layer();

        /// <summary>
        /// The campaign roster, separate from the CharacterInMap objects on the stage; edits to it
        /// set Changed.
        /// </summary>
        protected List<Character> m_lCharList = new List<Character>();  // Character List

        /// <summary>
        /// Starts with the default constructor; ResetFogOfWar replaces it with a fog sized to the
        /// canvas, and Read_XML can replace it with a loaded one.
        /// </summary>
        private D_FogOfWar m_bmpFogOfWar = new D_FogOfWar();   // Bitmap used for fog of war
        /// <summary>
        /// Read only by DrawMaster; DrawClient draws the player fog whenever the vision type is not
        /// OPEN.
        /// </summary>
        private bool m_bFogOfWarEnabled = true;

        /// <summary>
        /// Null while no player is impersonated; ResetSightFilter builds it and DrawClient builds
        /// it lazily when it is missing.
        /// </summary>
        private PlayerMapFilter playerFilter;

        #endregion

        /// <summary>
        /// Only the name, visibility and character layer are set here; the stroke layer, fog
        /// bitmap, scale and types come from the field initializers.
        /// </summary>
        public CampaignMap()
        {
            m_sCanvavsName = "New Map";
            m_bVisible = false;     // Not visible

            CharactersInMapLayer = new Layer();
            CharactersInMapLayer.SetName("Characters In Map");
        }

        #region Campania
        /// <summary>
        /// Only stores the parent; until it is called, visibility changes and canvas changes are
        /// not passed on to a campaign.
        /// </summary>
        public void SetCampaing(Campaign cm)
        {
            m_pParent = cm;
        }
        #endregion

        #region Drawing
        /// <summary>
        /// Static, so a single brush is shared by every map for the dot that marks the active tab.
        /// </summary>
        protected static Brush ActiveMapBrush = new SolidBrush(Color.Red);     // Color for active layer mapp

        /// <summary>
        /// For the active map, three spaces are prepended to the tab text, leaving room for the
        /// 12-pixel red dot drawn 2 pixels inside the tab corner.
        /// </summary>
        public override void DrawMapTab(Graphics g, int StartingX, int StartingY, bool selected) 
        {
            string sPrintedName = GetDisplayedCanvasName(CanvasName);
            if (Active)
                sPrintedName = "   " + sPrintedName;

            NameSize = MainForm.PaintTabBox(g, StartingX, StartingY, -1, sPrintedName, selected, true);

            if (Active)
                g.FillEllipse(ActiveMapBrush, StartingX + 2, StartingY + 2, 12, 12);
        }

        /// <summary>
        /// Looks in the stroke layer first and accepts only a D_FreeBitmap there; otherwise it
        /// tries a placed character with that Guid; if neither matches, the bitmap is ignored.
        /// </summary>
        public void SetObjectBitmap(Guid ObjectGuid, Bitmap bmp)
        {
            // Try inside the Layer 
            DrawingObject obj = m_lStrokeLayer.GetDrawingObject(ObjectGuid);
            if (obj != null && obj is D_FreeBitmap)
            {
                D_FreeBitmap ds = (D_FreeBitmap)(obj);
                ds.SetStrokeBitmap(bmp);
                return;
            }

            // Try inside the characters
            CharacterInMap cim = GetCharacterInMap(ObjectGuid);
            if (cim != null)
                cim.SetIcon(bmp);
        }

        /// <summary>
        /// The stroke branch accepts D_Graffite and hands its bitmap through
        /// F_GenericFilter.ThreadSafeCopyBitmap, while the character branch returns GetIconTS as it
        /// is; the result is null when neither lookup matches.
        /// </summary>
        public Bitmap GetObjectBitmap(Guid ObjectGuid)
        {
            // Try inside the Layer 
            DrawingObject obj = m_lStrokeLayer.GetDrawingObject(ObjectGuid);
            if (obj != null && obj is D_Graffite)
            {
                D_Graffite ds = (D_Graffite)(obj);
                return F_GenericFilter.ThreadSafeCopyBitmap(ds.GetStrokeBitmapTS());
            }

            // Try inside the characters
            CharacterInMap cim = GetCharacterInMap(ObjectGuid);
            if (cim != null)
                return cim.GetIconTS();

            return null;
        }



        #endregion 

        #region Map properties
        public MOVEMENT_TYPE MovementType
        {
            get { return m_eMovementType; }
            set {
                // The comparison is made before the assignment, so setting the current value again
                // triggers no redraw, broadcast or filter reset.
                bool bSendUpdate = m_eMovementType != value;
                m_eMovementType = value;

                // Send update (only changes)
                if(bSendUpdate == true) OnChangeMovementType();
            }
        }

        /// <summary>
        /// Runs only after a real change: it stops all movement when BLOCKED (null means every
        /// character), broadcasts if this server map is active, rebuilds the sight filter and
        /// redraws.
        /// </summary>
        protected void OnChangeMovementType()
        {
            // Assure no one is set to move
            if( MovementType == MOVEMENT_TYPE.BLOCKED )
                DisableSingleMovement(null);

            // If I am the server and this map is active, send the update
            if (Program.IsServer && m_bActive)
                Program.FMP_Server.SendMovementTypeUpdate();
            
            // Reset player filter
            ResetSightFilter();
            
            // Redraw
            Program.MF.RedrawMap();
        }

        public bool Visible
        {
            get { return m_bVisible; }
            // The parent is notified on every set, even when the value does not change.
            set { 
                m_bVisible = value;
                if(m_pParent != null)
                    m_pParent.UpdateVisibleMapsToForm();
            }
        }

        public bool Active
        {
            get { return m_bActive; }
            set { m_bActive = value; }
        }

        public VISION_TYPE VisionType
        {
            get { return m_eVisionType; }

            set { 
                // As with MovementType, OnChangeVisionType runs only when the value really
                // changes.
                bool bVisionChanged = (value != m_eVisionType);
                m_eVisionType = value;

                // Only if the vision type has changed
                if (bVisionChanged) OnChangeVisionType();
            }
        }

        /// <summary>
        /// The redraw happens before ResetSightFilter rebuilds the filter, and the server broadcast
        /// is sent only for the active map.
        /// </summary>
        protected void OnChangeVisionType()
        {
            // Redraw
            Program.MF.RedrawMap();

            // If I am the server and this map is selected, send the update
            if (Program.IsServer && m_bActive)
                Program.FMP_Server.SendVisionTypeUpdate();

            // Just changed! Reset player filter
            ResetSightFilter();
        }

        /// <summary>
        /// Numerator and denominator are compared separately, so going from 3/10 to 6/20 reports a
        /// change even though GetFinalScale stays 0.3; the new values are stored in every case.
        /// </summary>
        public bool SetScale(int num, int den)
        {
            bool bScaleChanged;
            
            //  Check if they are the same (with num & denominator )
            bScaleChanged = num != scale_num || den != scale_den;            
            
            scale_num = num;
            scale_den = den;

            return bScaleChanged;
        }

        public int GetScaleNum()
        {
            return scale_num;
        }

        public int GetScaleDen()
        {
            return scale_den;
        }

        /// <summary>
        /// Both parts are cast to float before dividing, so 3 and 10 give 0.3 rather than the
        /// integer result 0.
        /// </summary>
        public float GetFinalScale()
        {
            return (float)scale_num / (float)scale_den;
        }
        #endregion

        #region Stroke layer management
        /// <summary>
        /// Adds to the stroke layer and redraws, but does not set Changed and does not send
        /// anything over the network.
        /// </summary>
        public void InsertStroke(DrawingObject newStroke)
        {
            m_lStrokeLayer.Add(newStroke);
            Program.MF.RedrawMap();
        }
        /// <summary>
        /// Returns null both when the Guid is absent and when the object found is not a D_Graffite,
        /// for example a D_FreeBitmap.
        /// </summary>
        public D_Graffite GetStroke(Guid strokeGuid)  
        {
            DrawingObject dObj = m_lStrokeLayer.GetDrawingObject(strokeGuid);
            if (dObj is D_Graffite)
                return (D_Graffite)dObj;
            return null;
        }

        public D_Graffite GetStroke(int pos)
        {
            DrawingObject dObj = m_lStrokeLayer.GetDrawingObject(pos);
            if (dObj is D_Graffite)
                return (D_Graffite)dObj;
            return null;
        }

        /// <summary>
        /// Counts every object in the stroke layer, so GetStroke(pos) can still return null for a
        /// position below this count.
        /// </summary>
        public int GetNumStrokes()
        {
            return m_lStrokeLayer.GetNumObjects();
        }

        #endregion

        #region Background management

        /// <summary>
        /// Back color is always white; a null bitmap switches to plain color style. The fog is then
        /// reset to the current canvas size, which broadcasts a reset on the server's active map,
        /// and any player filter receives the new background.
        /// </summary>
        public void SetBackground(Bitmap bmp)
        {  
           SetBackColor(Color.White);
           if (bmp == null)
               SetBackgroundStyle(BackgroundStyle.Color);
           else
               SetBackgroundStyle(BackgroundStyle.Texture);

            SetBackbitmap(bmp);
            ResetFogOfWar();

            if (playerFilter != null)
                playerFilter.SetBackground(bmp);
        }

        public Bitmap GetBackground()
        {
            return GetBackbitmap();
        }

        #endregion

        #region In UserPanel Character Management
        public int GetNumCharacters() { return m_lCharList.Count; }

        /// <summary>
        /// Out-of-range positions, including negative ones, return null instead of throwing.
        /// </summary>
        public Character GetCharacter(int pos)
        {
            if (pos >= 0 && pos < m_lCharList.Count) return m_lCharList[pos]; else return null;
        }

        /// <summary>
        /// Linear search that returns the first character with a matching Guid, or null.
        /// </summary>
        public Character GetCharacter(Guid charGuid)
        {
            foreach (Character chr in m_lCharList)
                if (chr.CharGuid == charGuid) return chr;

            return null;
        }

        /// <summary>
        /// No duplicate check; adding the same character twice keeps two entries.
        /// </summary>
        public void AddCharacter(Character ch) { m_lCharList.Add(ch); Changed = true; }

        public void DeleteChar(Guid charGuid)
        {
            Character chr = GetCharacter(charGuid);
            // An unknown Guid is ignored and leaves Changed untouched.
            if (chr != null) { DeleteChar(chr); }
        }

        public void DeleteAllCharacters() { m_lCharList.Clear(); Changed = true; }

        /// <summary>
        /// Changed is set even when the character was not in the list.
        /// </summary>
        public void DeleteChar(Character c)
        {
            m_lCharList.Remove(c);
            Changed = true;
        }

        #endregion

        #region Stage Character Management
        /// <summary>
        /// When CheckExistace is true and the object is already in the layer, nothing is added or
        /// sent; otherwise it is added through the base AddObject with position -1 and the server
        /// sends it to clients.
        /// </summary>
        public void InsertCharacterInMap(CharacterInMap chr, bool CheckExistace = false)
        {
            if (CheckExistace && CharactersInMapLayer.ContainsObject(chr)) return;

            AddObject(CharactersInMapLayer, chr, -1);
            if (Program.IsServer)
                Program.FMP_Server.SendCharUpdate(chr);
        }

        /// <summary>
        /// Returns null when the Guid is absent or the object found is not a CharacterInMap.
        /// </summary>
        public CharacterInMap GetCharacterInMap(Guid charGuid)
        {
            DrawingObject dObj = CharactersInMapLayer.GetDrawingObject(charGuid);
            return dObj is CharacterInMap ? (CharacterInMap)dObj : null;

        }

        public CharacterInMap GetCharacterInMap(int pos)
        {
            DrawingObject dObj = CharactersInMapLayer.GetDrawingObject(pos);
            return dObj is CharacterInMap ? (CharacterInMap)dObj : null;
        }

        /// <summary>
        /// Linear scan comparing each placed character's base character by reference; returns the
        /// first match or null.
        /// </summary>
        public CharacterInMap GetCharacterInMap(Character chr)
        {
            for (int i = 0; i < GetNumCharactersInMap(); i++)
            {
                CharacterInMap cim = GetCharacterInMap(i);
                if (cim != null && cim.GetBaseCharacter() == chr)
                    return cim;
            }
            return null;
        }

        public int GetNumCharactersInMap()
        {
            return CharactersInMapLayer.GetNumObjects();
        }

        /// <summary>
        /// Clears the layer without setting Changed and without any network message.
        /// </summary>
        public void DeleteAllCharactersInMap()
        {
            CharactersInMapLayer.DeleteAllObjects();
        }

        /// <summary>
        /// DeleteObject removes the object only if it is in the character layer; the server then
        /// resends the whole stage list rather than a single removal.
        /// </summary>
        public void DeleteCharacterInMap(CharacterInMap chr)
        {
            DeleteObject(chr);

            if (Program.IsServer)
                Program.FMP_Server.SendStageCharactersList();
        }

        #endregion

        #region Move Character Management

        /// <summary>
        /// A null argument activates movement for every placed character; either way the map is
        /// redrawn.
        /// </summary>
        public void EnableSingleMovement(CharacterInMap chr)
        {
            if (chr == null)
            {
                for (int i = 0; i < GetNumCharactersInMap(); i++)
                {
                    CharacterInMap cim = GetCharacterInMap(i);
                    if (cim != null)
                        cim.ActivateMovement();
                }
            }
            else
                chr.ActivateMovement();

            // Redraw the map (and buttons)
            Program.MF.RedrawMap();
        }

        /// <summary>
        /// The null case is what OnChangeMovementType uses to stop all movement when the map
        /// becomes BLOCKED.
        /// </summary>
        public void DisableSingleMovement(CharacterInMap chr)
        {
            if (chr == null)
            {
                for (int i = 0; i < GetNumCharactersInMap(); i++)
                {
                    CharacterInMap cim = GetCharacterInMap(i);
                    if (cim != null)
                        cim.DeactivateMovement();
                }
            }
            else
                chr.DeactivateMovement();

            // Redraw the map (and buttons)
            Program.MF.RedrawMap();
        }

        #endregion

        #region Sight Character Management

        /// <summary>
        /// An empty player name means the master view, so the filter is dropped; otherwise a new
        /// filter is built at the current canvas size with the current background and then filled
        /// with sights.
        /// </summary>
        public void ResetSightFilter()
        {
            string sPlayer = ImpersonatedPlayer;
            
            if (sPlayer == "")
            {
                playerFilter = null;
            }
            else
            {
                playerFilter = new PlayerMapFilter(GetCanvasSize(), GetBackbitmap());
                UpdateSightFilter();
            }
        }

        /// <summary>
        /// Clears all sights and adds one for each placed character the player controls that is
        /// neither dead nor sleeping; a player with three characters, one asleep, ends up with two
        /// sights.
        /// </summary>
        public void UpdateSightFilter()
        {
            string sPlayer = ImpersonatedPlayer;

            // Sanity check
            if (sPlayer == "" || playerFilter == null) return;

            playerFilter.ResetPlayersights();

            for (int i = 0; i < CharactersInMapLayer.GetNumObjects(); i++)
            {
                DrawingObject dObj = CharactersInMapLayer.GetDrawingObject(i);
                if (dObj is CharacterInMap)
                {
                    CharacterInMap cim = (CharacterInMap)dObj;
                    if (cim.ControlledByPlayer(sPlayer))
                        if (cim.ChrDead == false && cim.ChrSleeping == false)
                            playerFilter.AddPlayerSight(cim.GetCenter(),
                                cim.SightRadius(), m_bmpFogOfWar.GetPlayerBitmap(),
                                VisionType);
                }
            }
        }

        /// <summary>
        /// Null when no filter exists, and DrawClient then skips the background, the characters and
        /// the fog; otherwise the filter composes the final image from the vision type and the fog
        /// bitmap.
        /// </summary>
        public Bitmap GetPlayerBitmap()
        {
            if (playerFilter == null)
                return null;

            return playerFilter.GetFinalPlayerFilter(VisionType, m_bmpFogOfWar.GetPlayerBitmap());
        }

        /// <summary>
        /// Only clients recompute sights here; on the server StopDrag recomputes them when a drag
        /// ends.
        /// </summary>
        public void UpdateCharPos()
        {
            if (Program.IsClient)
            {
                UpdateSightFilter();
                Program.MF.RedrawMap();
            }
        }

        #endregion

        #region Layer Management
        /// <summary>
        /// Passes the change up so that the campaign is also marked as modified.
        /// </summary>
        protected override void OnCanvasChange()
        {
            base.OnCanvasChange();

            if (m_pParent != null) m_pParent.Changed = true;
        }

        /// <summary>
        /// Reports one layer, the stage characters, which is what GetLayer returns for index 0.
        /// </summary>
        public override int GetNumLayers()
        {
            return 1;
        }

        public override Layer GetLayer(int pos)
        {
            if (pos == 0)
                return CharactersInMapLayer;
            return null;
        }

        /// <summary>
        /// A CharacterInMap temp object is inserted (and sent by the server) and then selected; any
        /// other temp object is treated as a fog shape that is merged or carved depending on
        /// PaintStrokeMode, after which the server sends the changed rectangle. The temp object is
        /// cleared in both cases.
        /// </summary>
        public override void InsertTempObject(bool ResetTempObject = true)
        {
            if (m_oTempObject is CharacterInMap)
            {
                InsertCharacterInMap((CharacterInMap)m_oTempObject);
                SelectObject(m_oTempObject);
            }
            else
            {
                // Try inserting a fow object
                bool bMergingMode = Program.MF.PaintStrokeMode();
                if (bMergingMode)
                    m_bmpFogOfWar.MergeObject(m_oTempObject);
                else
                    m_bmpFogOfWar.CarveObject(m_oTempObject);

                // Send the last stroke
                if (Program.IsServer)
                    Program.FMP_Server.SendFOWUpdate(m_bmpFogOfWar.LastStrokeRect);
            }

            m_oTempObject = null;   // Erase temo object
        }

        public override void DeleteSelectedObjects()
        {
            // The selection comes from the character layer only, so this deletes placed characters
            // and never strokes.
            ArrayList objSelected = GetSelectedObjects();
            if (objSelected == null) return;
            foreach (object obj in objSelected)
            {
                if (obj != null)
                    DeleteObject((DrawingObject)obj);
            }
        }

        /// <summary>
        /// Objects outside the character layer are silently ignored.
        /// </summary>
        public override void DeleteObject(DrawingObject obj)
        {
            if (CharactersInMapLayer.ContainsObject(obj)) CharactersInMapLayer.DeleteObject(obj);
        }

        public override void MarkAllObjects()
        {
            CharactersInMapLayer.MarkAllObjects();
        }

        public override void DeleteMarkedObjects()
        {
            CharactersInMapLayer.DeleteMarkedObjects();
        }

        #endregion

        #region Size Management
        public override bool SetSize(Size newSize)
        {
            bool bChanged = false;

            // The size is compared before base.SetSize changes it, so the fog is reset only on a
            // real change; the player filter is resized in every case.
            if (newSize != GetCanvasSize()) bChanged = true;
            base.SetSize(newSize);
            if (bChanged)
                ResetFogOfWar();

            if (playerFilter != null)
                playerFilter.SetSize(newSize);


            return bChanged;
        }
        #endregion

        #region Drag Management

        /// <summary>
        /// Starts dragging the selected characters: with bForceMove every selected object is
        /// dragged, otherwise only those whose hit test matches the point. Returns true when at
        /// least one drag started, which tells the caller to redraw.
        /// </summary>
        public override bool OnStartDrag(DrawTrasformation DT, int MapX, int MapY, bool bForceMove = false)
        {
            ArrayList objSelected = GetSelectedObjects();
            if (objSelected == null) return false;          // Nothing is selected

            bool bNeedRedraw = false;

            m_oDraggedObjectList.Clear();                   // No objects being dragged
            foreach (object obj in objSelected)
            {
                bool bHit = false;

                if (bForceMove)
                    bHit = ((DrawingObject)obj).IsSelected();
                else
                    bHit = ((DrawingObject)obj).HitTest(DT, MapX, MapY);

                if (bHit)
                {
                    m_oDraggedObjectList.Add(obj);              // DD Drag this object
                    ((DrawingObject)obj).StartDrag(DT, MapX, MapY, bForceMove);             // Tell DO to start dragging!
                }
                bNeedRedraw |= bHit;
            }
            return bNeedRedraw;                     // Redraw if lenght(m_oDragList) > 0
        }

        /// <summary>
        /// Outside a client, the sight filter is recomputed after each dragged object stops, so
        /// sight follows the new positions; the drag list is emptied afterwards.
        /// </summary>
        public override void StopDrag()
        {
            for (int i = 0; i < m_oDraggedObjectList.Count; i++)
            {
                DrawingObject pD = (DrawingObject)m_oDraggedObjectList[i];
                pD.StopDrag();

                // Update the sight filter
                if (Program.IsClient == false)
                    UpdateSightFilter();
            }

            m_oDraggedObjectList.Clear();
        }

        #endregion

        #region Object management

        public override void UnselectAll()
        {
            CharactersInMapLayer.UnselectAll();
        }

        /// <summary>
        /// Both layers are hit-tested, and a character takes priority over a free bitmap at the
        /// same point. On a client a character is selected only if the impersonated player controls
        /// it, and selecting in one layer unselects the other.
        /// </summary>
        public override bool Select(DrawTrasformation DT, int MapX, int MapY, bool AddSelection)
        {
            bool bSelected = false; // To know if a character has been found

            DrawingObject dObj = null;

            dObj = CharactersInMapLayer.HitTest(DT, MapX, MapY);
            CharacterInMap cim = dObj is CharacterInMap ? (CharacterInMap)dObj : null;
            dObj = m_lStrokeLayer.HitTest(DT, MapX, MapY);
            D_FreeBitmap fb = dObj is D_FreeBitmap ? (D_FreeBitmap)dObj : null;

            if (cim != null) // If it is a character...
            {
                // If the objects is clientside, select it only if it belongs to the character
                if (!Program.IsClient || cim.GetBaseCharacter().ControlledByPlayer(ImpersonatedPlayer))
                    bSelected |= CharactersInMapLayer.Select(DT, MapX, MapY, AddSelection);
                bSelected |= m_lStrokeLayer.UnselectAll();
            }
            else if (fb != null) // if it is a stroke...
            {
                bSelected |= m_lStrokeLayer.Select(DT, MapX, MapY, AddSelection);
                bSelected |= CharactersInMapLayer.UnselectAll();
            }

            // Mark the layer as unselected
            if(bSelected)
            {
                CharactersInMapLayer.Selected = false;
                m_lStrokeLayer.Selected = false;
            }

            return bSelected;
        }

        /// <summary>
        /// Only objects in the character layer can be selected this way; anything else, or null,
        /// returns false.
        /// </summary>
        public override bool SelectObject(DrawingObject obj, bool AddSelection = false)
        {
            if (obj == null) return false;

            if (CharactersInMapLayer.ContainsObject(obj))
            {
                bool bChanged = CharactersInMapLayer.SelectObject(obj, AddSelection);
                return bChanged;
            }

            return false;
        }

        /// <summary>
        /// This getter and the ones after it read only the character layer, so selected strokes are
        /// never reported here.
        /// </summary>
        public override DrawingObject GetSelectedDrawingObject()
        {
            DrawingObject selObj = CharactersInMapLayer.GetSelectedObject();
            return selObj;
        }

        public override Object GetSelectedObject()
        {
            return GetSelectedDrawingObject();
        }

        public override ArrayList GetSelectedObjects()
        {
            ArrayList o = CharactersInMapLayer.GetSelectedObjects();
            return o;
        }

        public override int GetNumSelectedObjects()
        {
            return CharactersInMapLayer.GetNumSelectedObjects();
        }

        #endregion

        #region FOW Management

        public bool FogOfWar
        {
            set { m_bFogOfWarEnabled = value;  }
            get { return m_bFogOfWarEnabled; }
        }

        /// <summary>
        /// Builds a new fog the size of the canvas, so it depends on the canvas size at the time it
        /// is called; the server sends the reset only for the active map.
        /// </summary>
        public void ResetFogOfWar()
        {
            m_bmpFogOfWar = new D_FogOfWar(0, 0, GetWidth(), GetHeight());
            m_bmpFogOfWar.Reset();

            // Send the update only for the actual map
            if (Program.IsServer && m_bActive)
                Program.FMP_Server.SendResetFOW();
        }

        public Bitmap GetFOWPlayerBitmap()
        {
            return m_bmpFogOfWar.GetPlayerBitmap();
        }

        public void SetFOWPlayerBitmap(Bitmap bmp)
        {
            m_bmpFogOfWar.SetPlayerBitmap(bmp);
        }

        #endregion

        #region Strokes & drawings

        /// <summary>
        /// Fog modes begin a stroke on the fog bitmap. PAINT mode creates a new graffiti and makes
        /// it the only selected stroke, because PerformStroke and EndStroke find it through
        /// GetSelectedObject. Any other mode returns false.
        /// </summary>
        public override bool StartStroke(int MapX, int MapY, PanelToolBox.GuiMode eGuiMode)
        {
            // If we are in any of the "FOG" mode do...
            if (eGuiMode == PanelToolBox.GuiMode.FOG_PAINT || 
                eGuiMode == PanelToolBox.GuiMode.FOG_ERASE )
            {
                if (m_bmpFogOfWar == null) return false;

                m_bmpFogOfWar.StartStroke();
                Changed = true;
                return true;
            }
            // If we are in PAINT mode
            else if(eGuiMode == PanelToolBox.GuiMode.PAINT )
            {
                // Create a new graffity
                D_Graffite newGraffite = new D_Graffite();

                // Add this graffity
                m_lStrokeLayer.Add(newGraffite);

                // Make this stroke the only selected one
                m_lStrokeLayer.SelectObject(newGraffite, false);
                newGraffite.SetSelected();

                // DO to start stroke
                newGraffite.StartStroke();

                // Signal the change
                Changed = true;
                return true;
            }

            // These modes don't exist here
            return false;
        }

        /// <summary>
        /// In fog modes the bErase flag, not the mode itself, decides between erasing and painting.
        /// In PAINT mode the point goes to the selected stroke object, and the method returns false
        /// when none is selected.
        /// </summary>
        public override bool PerformStroke(int MapX, int MapY, PanelToolBox.GuiMode eGuiMode, D_Brush oBrush, bool bErase = false)
        {
            // If we are in any of the "FOG" mode do...
            if (eGuiMode == PanelToolBox.GuiMode.FOG_PAINT || 
                eGuiMode == PanelToolBox.GuiMode.FOG_ERASE  )
            {
                if (m_bmpFogOfWar == null) return false;

                if (bErase)
                    m_bmpFogOfWar.Erase(MapX, MapY, oBrush);
                else
                    m_bmpFogOfWar.Stroke(MapX, MapY, oBrush);

                return true;
            }
            // If we are in PAINT mode
            else if( eGuiMode == PanelToolBox.GuiMode.PAINT )
            {
                DrawingObject dObj = m_lStrokeLayer.GetSelectedObject();
                if (dObj == null) return false;

                // I do not want to save all the strokebitmaps one by one (the client
                // will manage them
                dObj.Stroke(MapX, MapY, oBrush);

                return true;
            }
            // Nothing
            return false;
        }

        /// <summary>
        /// Fog strokes are sent by the server as the last changed rectangle. A finished paint
        /// stroke is sent whole: broadcast by the server or uploaded by a client.
        /// </summary>
        public override void EndStroke(PanelToolBox.GuiMode eGuiMode)
        {
            // If we are in any of the "FOG" mode do...
            if (eGuiMode == PanelToolBox.GuiMode.FOG_PAINT || 
                eGuiMode == PanelToolBox.GuiMode.FOG_ERASE  )
            {
                if (m_bmpFogOfWar == null) return;

                m_bmpFogOfWar.EndStroke();

                // Send the last stroke to everyone
                if (Program.IsServer)
                    Program.FMP_Server.SendFOWUpdate(m_bmpFogOfWar.LastStrokeRect);
            }
            else if (eGuiMode == PanelToolBox.GuiMode.PAINT)
            {
                // If we are using paint tools, then...
                DrawingObject dObj = m_lStrokeLayer.GetSelectedObject();
                if (dObj == null) return;

                dObj.EndStroke();

                // If I am the server, send the whole stroke to the clientes
                if (Program.IsServer)
                    Program.FMP_Server.SendStrokeObject(dObj);

                // If I am the client, upload the whole stroke to the server
                if (Program.IsClient)
                    Program.FMP_Client.SendStrokeObject(dObj);

            }
        }

        #endregion

        #region Animation Management

        /// <summary>
        /// A client forwards each new animation to the server after adding it locally.
        /// </summary>
        public override void AddAnimation(A_Generic newAnim)
        {
            base.AddAnimation(newAnim);

            if (Program.IsClient)
                Program.FMP_Client.SendAnimation(newAnim);
        }

        /// <summary>
        /// The stop message is sent only when there were animations, so clearing an empty list
        /// sends nothing.
        /// </summary>
        public override void ClearAnimations()
        {
            // If I had some, then...
            bool bSendStop = m_lAnimationList.Count > 0;

            m_lAnimationList.Clear();

            if (bSendStop && Program.IsClient)
                Program.FMP_Client.SendAnimationStop();
        }

        /// <summary>
        /// The matches are collected first and removed in a second pass because removing from a
        /// List during foreach throws InvalidOperationException; nothing is sent over the network.
        /// </summary>
        public void ClearAnimations(string sPlayerName)
        {
            // Collect the player's animations first, then remove them
            List<A_Generic> toRemove = new List<A_Generic>();
            foreach (A_Generic anim in m_lAnimationList)
            {
                if (anim.Owner == sPlayerName)
                {
                    toRemove.Add(anim);
                }
            }

            foreach (A_Generic remAnim in toRemove)
            {
                m_lAnimationList.Remove(remAnim);
            }            
        }
        #endregion

        #region Canvas drawing

        /// <summary>
        /// The client view is used on a client, or on the server whenever a player is impersonated
        /// (a non-empty name); the panel size is set before either path draws.
        /// </summary>
        public override void Draw(Size bmpSize, Graphics graphicsObj, bool bDrawSelection = true,
            bool bDrawGrid = true, bool bDrawCursor = true, bool bDrawLights = false, bool bDrawDMInfo = true)
        {
            DT.SetPanelSize(bmpSize);

            if (Program.IsClient || m_sImpersonatedPlayer!="")
                DrawClient(DT, graphicsObj, bDrawSelection, bDrawGrid, bDrawCursor, bDrawLights, bDrawDMInfo);
            else
                DrawMaster(DT, graphicsObj, bDrawSelection, bDrawGrid, bDrawCursor, bDrawLights, bDrawDMInfo);
        }

        /// <summary>
        /// On a client the name comes from the network client and the setter stores nothing, but it
        /// still rebuilds the sight filter.
        /// </summary>
        public string ImpersonatedPlayer
        {
            get
            {
                if (Program.IsClient)
                    return Program.FMP_Client.PlayerName;
                else
                    return m_sImpersonatedPlayer;

            }

            set
            {
                if (Program.IsServer)
                    m_sImpersonatedPlayer = value;
                ResetSightFilter();
            }
        }

        /// <summary>
        /// Empty means no impersonation, which selects the master view in Draw and ExportTo.
        /// </summary>
        protected string m_sImpersonatedPlayer = "";

        /// <summary>
        /// Builds the filter lazily. When GetPlayerBitmap returns null, the background, characters
        /// and fog are skipped and no clip is set, but strokes, animations, cursor, border and
        /// selection are still drawn.
        /// </summary>
        private void DrawClient(DrawTrasformation DT, Graphics graphicsObj, bool bDrawSelection = true, 
            bool bDrawGrid = true, bool bDrawCursor = true, bool bDrawLights = false, bool bDrawDMInfo = true)
        {
            // 1. Draw Background
            Rectangle canvasRect = DT.MtS_R(GetCanvasRect());

            if (playerFilter == null) ResetSightFilter();

            Bitmap bmp = GetPlayerBitmap();
            if (bmp != null)
            {
                graphicsObj.DrawImage(bmp, canvasRect);

                // Set a clip for this image
                graphicsObj.SetClip(canvasRect);
                graphicsObj.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                // 2.1 Draw Background grid
                if (!m_bGridOnTop)
                    if (bDrawGrid) DrawGrid(DT, graphicsObj);

                // Draw all characters in map
                for (int i = 0; i < CharactersInMapLayer.GetNumObjects(); i++)
                {
                    CharacterInMap cObj = (CharacterInMap)CharactersInMapLayer.GetDrawingObject(i);
                    bool bControlledByPlayer = cObj.ControlledByPlayer(ImpersonatedPlayer);
                    bool bNotInvisible = cObj.ChrInvisible == false;
                    bool bVisiblePos = playerFilter.VisiblePos(VisionType, m_bmpFogOfWar.GetPlayerBitmap(), cObj.GetCenter());

                    // If I am drawing ... Draw only if the char is NOT INVISIBLE or can be seen from its position
                    bool bDrawCharacter = bNotInvisible && bVisiblePos;

                    // Draw the character if it's visible
                    if(bDrawCharacter || bControlledByPlayer)
                        cObj.Draw(DT, graphicsObj, bControlledByPlayer);
                }

                // 2.2 Draw the fog of war
                if (VisionType != VISION_TYPE.OPEN)
                    m_bmpFogOfWar.DrawPlayer(DT, graphicsObj);
            }

            m_lStrokeLayer.Draw(DT, graphicsObj, false);

            // 3. Draw Animations 
            DrawAnimations(DT, graphicsObj);

            // 4. Reset the clip
            graphicsObj.ResetClip();

            // 5. Draw mouse cursor
            if (bDrawCursor) DrawCursor(DT, graphicsObj);

            // 6. Draw border
            DrawBorder(DT, graphicsObj);

            // 7. Draw "selection" Rectangle
            if (bDrawSelection)
            {
                CharactersInMapLayer.DrawSelection(DT, graphicsObj);
                m_lStrokeLayer.DrawSelection(DT, graphicsObj);
            }
        }

        /// <summary>
        /// Draws everything in this order: background, grid below when not on top, every character,
        /// the temp object preview, fog when vision is not OPEN and fog is enabled, strokes,
        /// animations, then cursor, border and character selection outside the clip.
        /// </summary>
        private void DrawMaster(DrawTrasformation DT, Graphics graphicsObj, bool bDrawSelection = true, 
            bool bDrawGrid = true, bool bDrawCursor = true, bool bDrawLights=false, bool bDrawDMInfo = true)
        {
            DrawBackground(DT, graphicsObj);

            // Set a clip for this image
            Rectangle canvasRect = DT.MtS_R(GetCanvasRect());
            graphicsObj.SetClip(canvasRect);
            graphicsObj.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            // 2.1 Draw Background grid
            if (!m_bGridOnTop)
                if (bDrawGrid) DrawGrid(DT, graphicsObj);

            // Draw all characters in map
            for (int i = 0; i < CharactersInMapLayer.GetNumObjects(); i++)
            {
                CharacterInMap cObj = (CharacterInMap)CharactersInMapLayer.GetDrawingObject(i);
                cObj.Draw(DT, graphicsObj);
            }

            // Add temporal object
            try
            {
                // Exceptions raised while previewing the temp object are logged and do not stop
                // the rest of the frame.
                if (m_oTempObject != null && m_oTempObject.CanDrawInsertingObject() == true)
                    m_oTempObject.Draw(DT, graphicsObj, false);
            }
            catch (Exception e)
            {
                Program.Log(e.Message);
            }

            if (VisionType != VISION_TYPE.OPEN && m_bFogOfWarEnabled)
                m_bmpFogOfWar.Draw(DT, graphicsObj, false);

            m_lStrokeLayer.Draw(DT, graphicsObj, false);

            // 3. Draw Animations 
            DrawAnimations(DT, graphicsObj);

            // 4. Reset the clip
            graphicsObj.ResetClip();

            // 5. Draw mouse cursor
            if (bDrawCursor) DrawCursor(DT, graphicsObj);

            // 6. Draw border
            DrawBorder(DT, graphicsObj);

            // 7. Draw "selection" Rectangle
            if (bDrawSelection) CharactersInMapLayer.DrawSelection(DT, graphicsObj);
        }

        // Export to a bmp
        public override void ExportTo(Bitmap bmp, bool bExportDMLayers = true, bool bExportLights = false, bool bExportTempobject = false)
        {
            // 1. Create a Graphics object from the image
            Graphics graphicsObj = Graphics.FromImage(bmp);

            // Create a trasformation
            DrawTrasformation dt = new DrawTrasformation();
            // The transform uses the canvas size as the panel size, centers on the canvas midpoint
            // and sets zoom to 100; an 801 by 600 canvas centers at 400, 300 because of integer
            // division.
            dt.SetPanelSize(GetCanvasSize());
            dt.SetDrawCenter(GetWidth() / 2, GetHeight() / 2);
            dt.SetZoom(100);

            // Chooses the same view as Draw, with selection and cursor turned off and the grid
            // controlled by m_bDrawGridToFile.
            if (Program.IsClient || m_sImpersonatedPlayer != "")
                DrawClient(dt, graphicsObj, false, m_bDrawGridToFile, false, bExportLights, bExportDMLayers);
            else
                DrawMaster(dt, graphicsObj, false, m_bDrawGridToFile, false, bExportLights, bExportDMLayers);
        }

        #endregion

        #region Save & Load XML

        /// <summary>
        /// Reads in the same order as Write_XML: base data, Visible, Active, VisionType as an int,
        /// both scale parts, the Characters roster, the character layer, then one drawing object
        /// for the fog. MovementType is not read and keeps its current value.
        /// </summary>
        public override void Read_XML(Sequencer seq, string Filename, XmlReader reader)
        {
            base.Read_XML(seq, Filename, reader);


            // Fields are assigned directly, bypassing the setters, so loading causes no redraw,
            // broadcast or parent notification; bool.Parse throws on text other than True or
            // False.
            m_bVisible = bool.Parse(reader.ReadElementContentAsString("Visible", ""));
            m_bActive = bool.Parse(reader.ReadElementContentAsString("Active", ""));

            m_eVisionType = (VISION_TYPE)reader.ReadElementContentAsInt("VisionType", "");

            scale_num = reader.ReadElementContentAsInt("ScaleNum", "");
            scale_den = reader.ReadElementContentAsInt("ScaleDen", "");

            // Read Character List
            m_lCharList.Clear();
            reader.ReadStartElement("Characters");
            // The loop depends on Character.Read_XML moving the reader past each Character
            // element; it stops at the first element with another name.
            while (reader.Name == "Character")
            {
                Character ch = new Character();
                ch.Read_XML(seq, Filename, reader);
                m_lCharList.Add(ch);
            }
            reader.ReadEndElement();

            // Read Stage Character List   
            CharactersInMapLayer = Layer.ReadXML(seq, Filename, reader);
            // If the reader is still on a Layer element after the layer is read, that end tag is
            // consumed before the fog object is read.
            if (reader.Name == "Layer") reader.ReadEndElement();
            CharactersInMapLayer.SetName("Characters In Map");

            DrawingObject dObj = DrawingObject.ReadXML(seq, Filename, reader);
            // If the next object is not a fog, a fresh fog is created at the canvas size instead.
            if (dObj is D_FogOfWar)
                m_bmpFogOfWar = (D_FogOfWar)dObj;
            else
                ResetFogOfWar();
        }

        public override void Write_XML(Sequencer seq, string Filename, XmlWriter writer)
        {    
            // Writes the elements that Read_XML expects, in the same order.
            base.Write_XML(seq, Filename, writer);
            
            // Escribir informacion
            writer.WriteElementString("Visible", m_bVisible.ToString());
            writer.WriteElementString("Active", m_bActive.ToString());

            writer.WriteElementString("VisionType", ((int)m_eVisionType).ToString());
            
            writer.WriteElementString("ScaleNum", scale_num.ToString());
            writer.WriteElementString("ScaleDen", scale_den.ToString());

            // Escribir character list
            writer.WriteStartElement("Characters");
            foreach (Character ch in m_lCharList)
                ch.Save_XML(seq, Filename, writer);
            // A full end element is written even for an empty roster, so the Characters element
            // always has a separate end tag for Read_XML's ReadEndElement to consume.
            writer.WriteFullEndElement();

            // Escribir character in stage list
            CharactersInMapLayer.SaveXML(seq, Filename, writer);

            // The stroke layer is not written, only the character layer and the fog.
            m_bmpFogOfWar.SaveXML(seq, Filename, writer);
        }


        /// <summary>
        /// XmlElement.GetAttribute returns an empty string for a missing attribute, so int.Parse
        /// throws when any of these attributes is absent. SetSize runs first and resets the fog
        /// only if the size changes; VisionType goes through its setter, while the scale fields are
        /// set directly.
        /// </summary>
        public void ReadXMLElement(XmlElement xe)
        {
            CanvasName = xe.GetAttribute("StageName");
            int w = int.Parse(xe.GetAttribute("Width"));
            int h = int.Parse(xe.GetAttribute("Height"));
            int v = int.Parse(xe.GetAttribute("VisionType"));

            SetSize(new Size(w, h));
            VisionType = (VISION_TYPE)v;
            scale_num = int.Parse(xe.GetAttribute("ScaleNum"));
            scale_den = int.Parse(xe.GetAttribute("ScaleDen"));
        }

        /// <summary>
        /// Writes the counterpart of ReadXMLElement: name, size, vision type and scale as
        /// attributes, with no characters, strokes or fog.
        /// </summary>
        public XmlElement GetXMLElement(XmlDocument doc)
        {
            XmlElement xe = doc.CreateElement("StageData");

            // Save Map name
            xe.SetAttribute("StageName", CanvasName);
            xe.SetAttribute("Width", GetWidth().ToString());
            xe.SetAttribute("Height", GetHeight().ToString());
            xe.SetAttribute("VisionType", ((int)VisionType).ToString());
            xe.SetAttribute("ScaleNum", scale_num.ToString());
            xe.SetAttribute("ScaleDen", scale_den.ToString());

            return xe;
        }
        #endregion
    }
}
