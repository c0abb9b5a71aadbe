/*
 * Map is a canvas made of an ordered list of layers. It sends selection, editing, ordering,
 * drawing, rendering and XML save and load through those layers, and records each edit as a
 * MapAction in an undo list that keeps the ten newest entries. Object edits share one pending
 * action: CreateUndoActionForObject opens it, AddOldObject records the state before the change,
 * AddNewObject records the state after, and then FinalizeUndoActionForObject or
 * RollbackUndoActionForObject closes it. Paired calls such as StartStroke/EndStroke and
 * OnStartDrag/StopDrag keep that action open between them. In OBJECTS mode, Draw paints the layers
 * directly; in other modes, RenderMap builds a cached object bitmap and then lights it, using a
 * map-wide light made from the lightness value plus the lights of the visible layers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using System.IO;
using FantasyMaps.Filters;
using FantasyMaps.Lights;
using FantasyMaps.DrawingClasses;
using System.Linq;
using System.Collections;

namespace FantasyMaps.MapClasses
{
    // =================================================================================================================

    public class Map: Canvas
    {
        // attributes ------------------------------------------------------------------------------------------------

        public static int draw_count = 0;
        /// <summary>
        /// Index where RegisterTemporaryObjectPos found the object being taken out, or -1 when none
        /// is held. InsertTempObject passes it to AddObject as the insertion position and then sets
        /// it back to -1.
        /// </summary>
        private int m_iExtractedPos = -1;
        /// <summary>
        /// Signed lightness. RenderMap uses its absolute value as the intensity of a light covering
        /// the whole map: white when the value is zero or more, black when it is negative. For
        /// example, -30 gives a black light of intensity 30.
        /// </summary>
        private int m_iLightness;
        /// <summary>
        /// Layer the extracted object came from. While it is set, InsertTempObject puts the object
        /// back into this layer rather than into the selected layer. It is cleared after the
        /// insertion.
        /// </summary>
        private Layer m_lExtractedLayer;

        // fundamental classes ---------------------------------------------------------------------------------------

        List<Layer> Layers = new List<Layer>();
        /// <summary>
        /// Newest action is at index 0. AddUndoAction trims the list to ten entries and UndoAction
        /// takes from the front.
        /// </summary>
        List<MapAction> UndoList = new List<MapAction>();

        // methods ---------------------------------------------------------------------------------------------------

        public Map() { }

        /// <summary>
        /// An empty file name gives "No Name". Otherwise the name is the file name without
        /// directory and extension, so "maps\castle.xml" gives "castle".
        /// </summary>
        public override string CanvasName
        {
            get
            {
                if (m_sFilename == "")
                    return "No Name";
                return System.IO.Path.GetFileNameWithoutExtension(m_sFilename);
            }
        }

        // LIGHTNESS of the map
        // ---------------------------------------------------------------------------------------------
        public int GetLightness() { return m_iLightness; }

        /// <summary>
        /// Setting the value drops the cached object bitmap, so the next RenderMap redraws the
        /// objects before lighting them.
        /// </summary>
        public void SetLightness(int value) 
        {
            m_iLightness = value;
            ResetObjectRenderedImage();
        }

        protected override void OnChangeCanvasSize()
        {
            // The base class applies the size first. Then every layer gets ResetLayerbmp, so no
            // layer keeps bitmap state built for the old size.
            base.OnChangeCanvasSize();

            foreach (Layer l in Layers)
                l.ResetLayerbmp();
        }

        // UNDO GROUP
        // ---------------------------------------------------------------------------------------------
        Bitmap ObjectRenderedImage = null;
        /// <summary>
        /// Lit result of RenderMap, kept between renders and drawn onto again each time. SetSize
        /// disposes it so the next render creates it at the new size.
        /// </summary>
        Bitmap FinalRenderedImage = null;

        /// <summary>
        /// Disposes and nulls the cached object bitmap. RenderMap rebuilds it whenever it is null.
        /// </summary>
        public void ResetObjectRenderedImage()
        {
            if (ObjectRenderedImage != null)
                ObjectRenderedImage.Dispose();

            ObjectRenderedImage = null;
        }


        /// <summary>
        /// Returns the live list, not a copy, so whatever the caller does to it changes this map's
        /// undo history.
        /// </summary>
        public List<MapAction> GetUndoList()
        {
            return UndoList;
        }

        /// <summary>
        /// While true, AddUndoAction drops every action. LoadXML sets it around Read_XML, so layers
        /// added while reading a file do not fill the undo list.
        /// </summary>
        bool m_bPauseUndoRecording = false;

        public void SetUndoPause() { m_bPauseUndoRecording = true; }
        public void ResetUndoPause() { m_bPauseUndoRecording = false; }

        /// <summary>
        /// New actions go to the front. When the list then holds more than ten, the tail is cut:
        /// with eleven entries, RemoveRange(10, 1) drops the oldest one. The main form, when
        /// present, is told to refresh its view of the list.
        /// </summary>
        private void AddUndoAction(MapAction ma)
        {
            if (m_bPauseUndoRecording) return;

            UndoList.Insert(0, ma);
            if (UndoList.Count > 10)
                UndoList.RemoveRange(10, (UndoList.Count - 10));

            if (Program.MF != null)
                Program.MF.UpdateUndoList();
        }
        /// <summary>
        /// Does nothing on an empty list. Otherwise the newest entry is taken off the list before
        /// its UndoAction runs against this map. No redo list is kept here.
        /// </summary>
        public void UndoAction()
        {
            if (UndoList.Count == 0)
                return;

            MapAction ma = UndoList.ElementAt(0);
            UndoList.RemoveAt(0);

            ma.UndoAction(this);
            if (Program.MF != null)
                Program.MF.UpdateUndoList();
        }
        /// <summary>
        /// Records an ADD_OBJ entry at once, with no old object and obj as the new one. Because the
        /// pending field is overwritten and then set to null, any object action that was still open
        /// is dropped. StartStroke relies on this: after a new object is created, there is no
        /// pending action, so its AddOldObject call and EndStroke's AddNewObject do nothing.
        /// </summary>
        public void CreateUndoActionForObjectCreation(DrawingObject obj) 
        {
            m_oUndoAction = new MapAction(MapAction.ACTIONTYPE.ADD_OBJ);
            m_oUndoAction.PreAction(null);
            m_oUndoAction.PostAction(obj);

            AddUndoAction(m_oUndoAction);
            m_oUndoAction = null;

        }
        /// <summary>
        /// Opens a pending MODIFY_OBJ action. Nothing reaches the undo list until
        /// FinalizeUndoActionForObject finds objects in it.
        /// </summary>
        public override void CreateUndoActionForObject() 
        {
            m_oUndoAction = new MapAction(MapAction.ACTIONTYPE.MODIFY_OBJ);
        }

        /// <summary>
        /// Adds the state before the change to the pending action, and does nothing when no action
        /// is open. The layer is passed when the object is about to be removed from it, as in
        /// EmbedObjectIntoRendering and CarveObjectIntoRendering.
        /// </summary>
        public override void AddOldObject(DrawingObject obj, Layer l = null)
        {
            if (m_oUndoAction != null)
            {
                m_oUndoAction.PreAction(obj);

                if (l != null)
                    m_oUndoAction.PreActionLayer(l);
            }
        }

        /// <summary>
        /// Adds the state after the change to the pending action, and does nothing when no action
        /// is open. A null object marks a removal.
        /// </summary>
        public override void AddNewObject(DrawingObject obj, Layer l = null)
        {
            if (m_oUndoAction != null)
                m_oUndoAction.PostAction(obj);
        }

        /// <summary>
        /// The pending action reaches the undo list only when its ObjectCount is above zero; an
        /// action with no objects is discarded. The pending field is always cleared, so the next
        /// edit starts fresh.
        /// </summary>
        public override void FinalizeUndoActionForObject() 
        {
            if (m_oUndoAction == null) return;

            if (m_oUndoAction.ObjectCount > 0)
                AddUndoAction(m_oUndoAction);

            m_oUndoAction = null;
        }

        /// <summary>
        /// Drops the pending action without recording it. Changes already made to objects are not
        /// reverted.
        /// </summary>
        public override void RollbackUndoActionForObject() 
        {
            m_oUndoAction = null;
        }

        /// <summary>
        /// As with a creation, the pending action is cleared once recorded, so a later
        /// FinalizeUndoActionForObject cannot add the same entry again.
        /// </summary>
        public void CreateUndoActionForObjectDeletion(Layer l, DrawingObject obj) 
        {
            // Any open pending action is replaced by this entry. The entry holds the object as its
            // old state together with its layer, and null as its new state.
            m_oUndoAction = new MapAction(MapAction.ACTIONTYPE.DELETE_OBJ);
            m_oUndoAction.PreAction(obj);
            m_oUndoAction.PreActionLayer(l);
            m_oUndoAction.PostAction(null);

            AddUndoAction(m_oUndoAction);
            m_oUndoAction = null;
        }

        /// <summary>
        /// The same object is stored as both old and new state. pos is the object's index before
        /// the move, so callers must read it before reordering, as BringObjectToTheTop and
        /// ChangeObjectPosition do. The entry is recorded at once and leaves the pending action
        /// untouched.
        /// </summary>
        public void CreateUndoActionForObjectMovement(DrawingObject obj, int pos) 
        {
            MapAction ma = new MapAction(MapAction.ACTIONTYPE.MOVE_OBJ);
            ma.PreAction(obj);
            ma.PostAction(obj);
            ma.SetPos(pos);

            AddUndoAction(ma);
        }

        /// <summary>
        /// The position is read with GetLayerPos, so this must run while the layer is still in the
        /// list. DeleteLayer calls it before Layers.Remove; after removal, the position would be
        /// -1.
        /// </summary>
        public void CreateUndoActionForLayerDeletion(Layer l) 
        {
            MapAction ma = new MapAction(MapAction.ACTIONTYPE.DELETE_LAYER);
            ma.PreActionLayer(l);
            ma.PostActionLayer(null);
            ma.SetPos(GetLayerPos(l));

            AddUndoAction(ma);
        }

        /// <summary>
        /// pos is the layer's index before the move. MoveUpLayer and MoveDownLayer pass the index
        /// they were given, and ChangeLayerPosition passes the index it looked up.
        /// </summary>
        public void CreateUndoActionForLayerMovement(Layer l, int pos) 
        {
            MapAction ma = new MapAction(MapAction.ACTIONTYPE.MOVE_LAYER);
            ma.PreActionLayer(l);
            ma.PostActionLayer(l);
            ma.SetPos(pos);

            AddUndoAction(ma);
        }
        /// <summary>
        /// Recorded at once, before the caller applies the change. The entry is added even when
        /// nothing ends up changing, for example when LayerLock is given the lock state the layer
        /// already has.
        /// </summary>
        public override void CreateUndoActionForLayerChange(Layer l) 
        {
            MapAction ma = new MapAction(MapAction.ACTIONTYPE.MODIFY_LAYER);
            ma.PreActionLayer(l);
            ma.PostActionLayer(l);

            AddUndoAction(ma);
        }


        // xml IO stuff
        // -----------------------------------------------------------------------------------------
        public override void SaveXML(string FileName, bool Clean = false) 
        {
            // The base class writes its own part of the save first; this override then writes the
            // full map file.
            base.SaveXML(FileName, Clean);

            // A backup of the current file is made before XmlWriter.Create overwrites it.
            Program.CreateBakupFile(FileName);

            // A folder named after the file is created beside it: "maps\castle.xml" gives the
            // folder "maps\castle". Directory.CreateDirectory does nothing when the folder exists.
            // With Clean set, the folder's files are deleted before writing.
            string BaseDirName = Path.GetDirectoryName(FileName);
            string SubDirName = Path.GetFileNameWithoutExtension(FileName);
            Directory.CreateDirectory(BaseDirName + "\\" + SubDirName);
            if (Clean)
                Program.DeleteAllFiles(BaseDirName + "\\" + SubDirName);

            // The document has a single Map root. Its content comes from Write_XML, which Read_XML
            // reads back in the same order.
            XmlWriter writer = XmlWriter.Create(FileName);
            writer.WriteStartElement("Map");
            Write_XML(MapSequencer, FileName, writer);
            writer.WriteEndElement();

            writer.Flush();
            writer.Dispose();
            // The map counts as unchanged only after the writer has been flushed and disposed.
            Changed = false;
        }

        public override void LoadXML(string FileName) 
        {
            // The base class loads its own part of the file first; this override then reads the
            // file's content into the map.
            base.LoadXML(FileName);

            Program.CreateBakupFile(FileName);

            string BaseDirName = Path.GetDirectoryName(FileName);
            string SubDirName = Path.GetFileNameWithoutExtension(FileName);

            // The sequencer's file references are reset before this file's content is read through
            // it.
            MapSequencer.ResetFileRef();

            XmlReader reader = XmlReader.Create(FileName);

            // ReadStartElement throws an XmlException when the first element is not Map.
            reader.ReadStartElement("Map");
            // Undo recording is paused so that each layer AddLayer appends while reading does not
            // produce an ADD_LAYER entry.
            SetUndoPause();
            Read_XML(MapSequencer, FileName, reader);
            ResetUndoPause();

            reader.Dispose();

            // The view transform is sized to the loaded map and recentred on it.
            DT.SetDocumentSize(GetSize());
            DT.CenterDrawCenter();

            // The flag is cleared last because AddLayer sets Changed to true for every layer read.
            m_bChanged = false;
        }

        public override void Read_XML(Sequencer seq, string FileName, XmlReader reader) 
        {
            // The base class reads its part of the content first. The Lightness element must come
            // right after it, since ReadElementContentAsInt throws on any other element or on
            // non-integer text.
            base.Read_XML(seq, FileName, reader);

            m_iLightness = reader.ReadElementContentAsInt("Lightness", "");
            Layer ll = null;
            // The current node is checked before the first Read, so a Layer element that is
            // already current is not skipped. Each layer read is appended at the end of the list,
            // so layer order in the file becomes list order. Nodes with other names are passed
            // over.
            do
            {
                switch (reader.Name)
                {
                    case "Layer":
                        ll = Layer.ReadXML(seq, FileName, reader);
                        if (ll != null)
                            this.AddLayer(ll, Layers.Count);
                        break;
                    default:
                        break;
                }

            }
            while (reader.Read());
        }

        public override void Write_XML(Sequencer seq, string FileName, XmlWriter writer) 
        {
            // The write order matches Read_XML: base content, then Lightness, then the layers from
            // index 0 upward.
            base.Write_XML(seq, FileName, writer);

            writer.WriteElementString("Lightness", m_iLightness.ToString());

            foreach (Layer l in Layers)
            {
                l.SaveXML(seq, FileName, writer);
            }
        }
        // -----------------------------------------------------------------------------------------

        // drawing
        // -----------------------------------------------------------------------------------------
        public override System.Drawing.Point SnaptoGrid(Point originalCoord) 
        {
            // With snapping off, the point is returned unchanged.
            if (!m_bSnapToGrid) return originalCoord;

            // (-1, -1) means no candidate yet, so the first layer's snap point is always taken.
            // After that, a later layer replaces it only when its point is strictly closer. For
            // example, distances 5 then 3 keep the second point, and on a tie the earlier layer
            // wins.
            Point P = new Point(-1, -1);
            foreach (Layer l in Layers)
            {
                Point P2 = l.GetSnapPoint(originalCoord);
                if ((P.X == -1 && P.Y == -1) || (DrawTrasformation.P2P_Distance(P2, originalCoord) <  DrawTrasformation.P2P_Distance(P, originalCoord)))
                    P = P2;
            }
            // Reached only when no layer produced a point, for example when the map has no layers.
            // The base class's grid snap is then used.
            if (P.X == -1 && P.Y == -1)
                return base.SnaptoGrid(originalCoord);
            return P;

        }
        //-----------------------------------------------------------------------------------------
        public override void UnselectAll() 
        {
            // Each layer's own object selection is cleared; the layers' Selected flags are not
            // changed here.
            foreach (Layer l in Layers)
            {
                l.UnselectAll();
            }
        }

        //-----------------------------------------------------------------------------------------
        public override bool Select(DrawTrasformation DT, int MapX, int MapY, bool AddSelection) 
        {
            // No selection happens in render mode.
            if (m_eEditMode == EDIT_MODE.RENDER)
                return false;

            bool b = false;
            DrawingObject onTop = null;
            Layer onTopL = null;

            // The list is reversed in place so the last layer, drawn on top, is hit-tested first.
            // Only visible layers are tested, and the first hit stops further testing. The order
            // is restored right after the loop.
            Layers.Reverse();
            foreach (Layer l in Layers)
            {
                if (l != null && onTop == null && l.Visible)
                {
                    onTop = l.HitTest(DT, MapX, MapY);
                    if (onTop != null)
                        onTopL = l;
                }
            }
            Layers.Reverse();

            // Every layer except the hit layer has its objects unselected and its own flag
            // cleared. When nothing was hit, onTopL is null, so all layers are cleared.
            foreach (Layer l in Layers)
            {
                if (l != onTopL)
                {
                    b |= l.UnselectAll();
                    l.Selected = false;
                }
                else
                {
                    // When selecting in the hit layer reports a change, the layer's own flag is
                    // cleared so the object selection replaces selection of the layer. The result
                    // is true when any layer reported a change.
                    b |= l.Select(DT, MapX, MapY, AddSelection);
                    if (b)
                        l.Selected = false;
                }
            }

            return b;
        }

        //-----------------------------------------------------------------------------------------
        public override bool SelectRect(DrawTrasformation DT, Rectangle mapRectangle, bool AddSelection) 
        {
            // Returns false in render mode without changing any selection.
            if (m_eEditMode == EDIT_MODE.RENDER)
                return false;

            bool b = false;
            // A rectangle selection stays inside the layer of the current selection. If that
            // object belongs to no layer, the method returns false and changes nothing.
            DrawingObject obj = GetSelectedDrawingObject();
            Layer SelectedLayer = null;
            if (obj != null)
            {
                SelectedLayer = GetLayerFromObject(obj);
                if (SelectedLayer == null) return false;
            }

            // With nothing selected, every visible layer is tried in order, and the first one
            // after which b is true becomes SelectedLayer. Later layers are then unselected. For
            // example, with layers A, B and C, a rectangle that changes only B's selection leaves
            // A tried, B selected and C cleared. Invisible layers are always unselected.
            foreach (Layer l in Layers)
            {
                if (l == SelectedLayer || SelectedLayer == null)
                {
                    if (l.Visible)
                    {
                        b |= l.Select(DT, mapRectangle, AddSelection);
                        if (b)
                            SelectedLayer = l;
                    }
                    else
                        b |= l.UnselectAll();

                }
                else
                {
                    b |= l.UnselectAll();
                }
            }
            return b;
        }

        //-----------------------------------------------------------------------------------------

        public override DrawingObject GetSelectedDrawingObject() 
        {
            // Layers are searched from index 0, so when several layers have selected objects, the
            // one lowest in the list wins.
            DrawingObject O = null;
            foreach (Layer l in Layers)
            {
                O = l.GetSelectedObject();
                if (O != null)
                    return O;
            }
            return null;
        }

        /// <summary>
        /// Within each layer, a selected object comes before the layer's own flag, but layers are
        /// checked in list order. So if layer 0 is flagged with no object selected and layer 1 has
        /// a selected object, layer 0 is returned.
        /// </summary>
        public override Object GetSelectedObject() 
        {
            DrawingObject O = null;
            foreach (Layer l in Layers)
            {
                O = l.GetSelectedObject();
                if (O != null) return O;
                if (l.Selected) return l;
            }
            return null;
        }

        /// <summary>
        /// Returns the selection of the first layer that has any selected objects, or null (not an
        /// empty list) when nothing is selected. Callers check for null.
        /// </summary>
        public override ArrayList GetSelectedObjects() 
        {
            foreach (Layer l in Layers)
            {
                if (l.GetNumSelectedObjects() > 0)
                    return l.GetSelectedObjects();
            }
            return null;
        }

        /// <summary>
        /// Sums the selected objects of all layers, unlike GetSelectedObjects, which uses only one
        /// layer.
        /// </summary>
        public override int GetNumSelectedObjects() 
        {
            int num =0;
            foreach (Layer l in Layers)
            {
                num += l.GetNumSelectedObjects();
            }
            return num;
        }

        /// <summary>
        /// An index outside the layer list gives 0.
        /// </summary>
        public int GetNumSelectedObjects(int nLayer)
        {
            Layer l = GetLayer(nLayer);
            if (l == null) return 0;
            return l.GetNumSelectedObjects();
        }

        /// <summary>
        /// Every layer's own flag is cleared and objects in other layers are unselected, so only
        /// obj's layer can hold a selection. The result is whatever that layer's SelectObject
        /// reports.
        /// </summary>
        private bool SelectObject(Layer l, DrawingObject obj, bool AddSelection = false) 
        {
            if (l == null || obj == null) return false;
            if (m_eEditMode == EDIT_MODE.RENDER) return false;

            bool b = false;
            foreach (Layer l1 in Layers)
            {
                b |= (l1.Selected);
                l1.Selected = false;
                if (l1 != l)
                    b |= l1.UnselectAll();
            }

            return l.SelectObject(obj, AddSelection);

        }

        /// <summary>
        /// Clears selection the same way as SelectObject, then selects obj as an object inside
        /// another object in layer l.
        /// </summary>
        public bool SelectObjectInObject(Layer l, DrawingObject obj)
        {
            if (l == null || obj == null) return false;

            bool b = false;
            foreach (Layer l1 in Layers)
            {
                b |= (l1.Selected);
                l1.Selected = false;
                if (l1 != l)
                    b |= l1.UnselectAll();
            }

            return l.SelectObjectInObject(obj);
        }

        /// <summary>
        /// If obj is in no layer, l is null and the call returns false.
        /// </summary>
        public override bool SelectObject(DrawingObject obj, bool AddSelection = false) 
        {
            Layer l = GetLayerFromObject(obj);
            return SelectObject(l, obj, AddSelection);
        }

        /// <summary>
        /// Only the first layer holding the object is used. The deletion goes through
        /// DeleteObject(layer, object) so that the undo entry and embedded-object handling apply.
        /// An object in no layer is ignored.
        /// </summary>
        public override void DeleteObject(DrawingObject obj) 
        {
            foreach (Layer l in Layers)
            {
                if (l.ContainsObject(obj))
                {
                    DeleteObject(l, obj);
                    return;
                }
            }
        }

        public override bool OnAddPoint(DrawingObject o, Point MapPoint, bool IsControlDown) 
        {
            // Delegates to the object, passing the map point's coordinates and the Control key
            // state.
            return o.OnAddPoint(MapPoint.X,  MapPoint.Y, IsControlDown);
        }

        /// <summary>
        /// Changes visibility of the object embedded in obj, but the undo snapshots are taken of
        /// obj itself, so undo restores the outer object with its embedded one. Returns false when
        /// there is no embedded object or its state already matches.
        /// </summary>
        public bool SetLightInObjectInvisible(Layer l, DrawingObject obj, bool bInvisible) 
        {
            if (obj == null) return false;
            if (l == null) return false;
            DrawingObject DrawingObj = obj.GetEmbeddedObject();
            
            if (DrawingObj == null) return false;
            if ((DrawingObj.Invisible) == bInvisible) return false;

            CreateUndoActionForObject();
            AddOldObject(obj);

            DrawingObj.Invisible = bInvisible;

            AddNewObject(obj);
            FinalizeUndoActionForObject();

            return true;

        }
        /// <summary>
        /// Returns false, without an undo entry, when the state already matches. Hiding an object
        /// unselects it first. The returned value is whether that unselect reported a change, so
        /// making an object visible returns false even though it changed. The cached object bitmap
        /// is dropped so rendering shows the new state.
        /// </summary>
        public override bool SetObjectInvisible(Layer l, DrawingObject obj, bool bInvisible) 
        {
            if (obj == null) return false;
            if (l == null) return false;
            if ((obj.Invisible) == bInvisible) return false;

            bool b = false;
            CreateUndoActionForObject();
            AddOldObject(obj);
            if (bInvisible) 
            {
                b |= obj.Unselect(true);
            }
            l.SetObjectInvisible(obj, bInvisible);
            ResetObjectRenderedImage();

            AddNewObject(obj);
            FinalizeUndoActionForObject();

            return b;
        }

        public bool SetObjectInvisible(DrawingObject obj, bool bInvisible) 
        {
            if (obj == null) return false;
            // The layer is looked up from the object. An object in no layer makes the overload
            // return false.
            Layer l = GetLayerFromObject(obj);
            return SetObjectInvisible(l, obj, bInvisible);
            
        }

        //-----------------------------------------------------------------------------------------

        public override bool SetSize(Size newSize, GlobalStatics.RELOCATE_METHOD rm) 
        {
            // The differences are taken before base.SetSize, because afterwards GetWidth and
            // GetHeight report the new size.
            int widthdiff = (newSize.Width - this.GetWidth());
            int heightdiff = (newSize.Height - this.GetHeight());

            bool b = base.SetSize(newSize);

            // The anchor decides how far every object moves. For example, with width 100 to 140:
            // UL and the left anchors move objects by 0, the centre anchors by 20 and the right
            // anchors by 40, so content keeps its place relative to the anchor. Shrinking gives
            // negative moves, and integer division truncates toward zero, so -15 / 2 is -7.
            switch (rm)
            {
                case GlobalStatics.RELOCATE_METHOD.UL:
                    widthdiff = 0; heightdiff = 0;
                    break;
                case GlobalStatics.RELOCATE_METHOD.UC:
                    widthdiff = widthdiff / 2; heightdiff = 0;
                    break;
                case GlobalStatics.RELOCATE_METHOD.UR:
                    heightdiff = 0;
                    break;
                case GlobalStatics.RELOCATE_METHOD.ML:
                    widthdiff = 0; heightdiff = heightdiff / 2;
                    break;
                case GlobalStatics.RELOCATE_METHOD.MC:
                    widthdiff = widthdiff / 2; heightdiff = heightdiff / 2;
                    break;
                case GlobalStatics.RELOCATE_METHOD.MR:
                    heightdiff = heightdiff / 2;
                    break;
                case GlobalStatics.RELOCATE_METHOD.BL:
                    widthdiff = 0;
                    break;
                case GlobalStatics.RELOCATE_METHOD.BC:
                    widthdiff = widthdiff /2;
                    break;
                case GlobalStatics.RELOCATE_METHOD.BR:
                    break;
                default:
                    break;
            }

            foreach (Layer l in Layers)
            {
                l.MoveAllObjects(widthdiff, heightdiff);
            }

            // Border and background are rebuilt for the new size, and the lit image is discarded
            // so RenderMap creates one at the new dimensions.
            this.ResetBorderAndBackground();

            if (FinalRenderedImage != null)
                FinalRenderedImage.Dispose();
            FinalRenderedImage = null;

            return b;
        }

        //-------------------------------------------------------------------------
        public override bool CanUngroupSelectedObject() 
        {
            // True only when the first selected object found is a D_Group.
            DrawingObject O = GetSelectedDrawingObject();
            if (O == null)
                return false;

            if (!(O is D_Group))
                return false;

            return true;
        }

        public override bool CanGroupSelectedObject() 
        {
            // True when the layer of the first selected object has more than one object selected.
            DrawingObject O = GetSelectedDrawingObject();
            if (O == null)
                return false;

            Layer l = GetLayerFromObject(O);
            if (l == null)
                return false;

            return (l.GetNumSelectedObjects() > 1);

        }

        public override void GroupSelectedObjects() 
        {
            DrawingObject O = GetSelectedDrawingObject();
            if (O == null)
                return;

            Layer l = GetLayerFromObject(O);
            if (l != null)
            {
                // The selection is read before grouping because it is needed afterwards to record
                // one deletion per member. Then one creation is recorded for the group. Each is a
                // separate undo entry, so grouping 12 objects makes 13 entries, and with the
                // ten-entry cap only the group creation and the newest 9 deletions remain.
                ArrayList SelectedObj = l.GetSelectedObjects();

                DrawingObject DO = l.GroupSelectedObjects();

                foreach (DrawingObject DO1 in SelectedObj)
                {
                    CreateUndoActionForObjectDeletion(l, DO1);
                }
                CreateUndoActionForObjectCreation(DO);

            }
        }

        public override void UngroupSelectedObject() 
        {
            DrawingObject O = GetSelectedDrawingObject();
            if (O == null)
                return;
            // Only groups are split; any other selected object leaves this a no-op.
            if (O is D_Group)
            {
                Layer l = GetLayerFromObject(O);

                // The group's deletion is recorded before the creations of its members. Each
                // member gets its own undo entry. The emptied group gets copies of its members
                // back, so undoing the deletion brings the whole group back.
                DrawingObject OldGroup = O.Clone();
                List<DrawingObject> DOList = l.UngroupObject(O);
                O.Unclone(OldGroup);

                CreateUndoActionForObjectDeletion(l, O);
                // Undo runs newest first, so the member creations are undone before the group's
                // deletion brings the group back.
                foreach (DrawingObject DO in DOList)
                {
                    CreateUndoActionForObjectCreation(DO);
                }
            }
        }
        //-------------------------------------------------------------------------

        public override void RotateSelectedObjects(bool CCW) 
        {
            // One pending action covers every rotated object, so a single undo turns them all
            // back. The objects come from GetSelectedObjects, which means only the first layer
            // holding a selection.
            CreateUndoActionForObject();
            ArrayList objList = GetSelectedObjects();
            foreach (DrawingObject o in objList)
            {
                AddOldObject(o);

                o.Rotate90(CCW);

                AddNewObject(o);
            }

            FinalizeUndoActionForObject();
        }

        public override void MoveSelectedObjects(Keys KeyCode, Keys ModifierKeys) 
        {
            int diffx = 0;
            int diffy = 0;

            int diffwidth = 0;
            int diffheight = 0;

            // Only Shift alone resizes, by one pixel per arrow key, through ShrinkSelectedObject.
            // Any other modifier state moves by one pixel. Keys other than the arrows leave all
            // four offsets at zero, but the loop still runs.
            if (ModifierKeys == Keys.Shift)
            {
                if (KeyCode == Keys.Left) diffwidth = -1;
                if (KeyCode == Keys.Right) diffwidth = +1;
                if (KeyCode == Keys.Up) diffheight = -1;
                if (KeyCode == Keys.Down) diffheight = +1;
            }
            else
            {

                if (KeyCode == Keys.Left) diffx = -1;
                if (KeyCode == Keys.Right) diffx = +1;
                if (KeyCode == Keys.Up) diffy = -1;
                if (KeyCode == Keys.Down) diffy = +1;
            }

            CreateUndoActionForObject();

            // Unlike rotation, every layer's selected objects take part. Each layer's objects get
            // an old snapshot, the move and the resize, then a new snapshot, all inside one
            // action.
            foreach (Layer l in Layers)
            {
                ArrayList objList = l.GetSelectedObjects();
                foreach (DrawingObject o in objList)
                    AddOldObject(o);

                l.MoveSelectedObjects(diffx, diffy);
                l.ShrinkSelectedObject(diffwidth, diffheight);
                foreach (DrawingObject o in objList)
                    AddNewObject(o);

            }
            FinalizeUndoActionForObject();
        }

        public override void AlignSelectedObjects(Canvas.OBJECT_ALIGN_METHOD eAlignMethod) 
        {
            // The first pass builds the bounding box of all selected objects in all layers. The
            // first object contributes its position plus Width and Height; later ones contribute
            // their containing rectangle.
            bool first = true;
            Point P1 = new Point(0,0);
            Point P2 = new Point(0,0);

            foreach (Layer l in Layers)
            {
                for (int i = 0; i < l.GetNumObjects(); i++)
                {
                    DrawingObject o = l.GetDrawingObject(i);
                    if (o.IsSelected())
                    {
                        if (first)
                        {
                            P1 = o.GetXY1();
                            P2 = o.GetXY1();
                            P2.X += o.Width;
                            P2.Y += o.Height;

                            first = false;
                        }
                        else
                        {
                            Point p1 = o.GetXY1();
                            Rectangle r = o.GetContainingRectangle();

                            if (r.X < P1.X) P1.X = r.X;
                            if (r.X + r.Width > P2.X) P2.X = r.X + r.Width;
                            if (r.Y < P1.Y) P1.Y = r.Y;
                            if (r.Y + r.Height > P2.Y) P2.Y = r.Y + r.Height;
                        }

                    }
                }
            }

            // Example: an object at (10,10) of size 20x20 and a second whose containing rectangle
            // is (50,5,10,10) give P1 = (10,5), P2 = (60,30) and centre (35,17).
            Point centerP = new Point((P2.X +P1.X)/2, (P2.Y + P1.Y)/2);

            // All moved objects land in one undo action. When nothing is selected, the bounds
            // stay at (0,0) and no object is moved.
            CreateUndoActionForObject();
            foreach (Layer l in Layers)
            {
                for (int i = 0; i < l.GetNumObjects(); i++)
                {
                    DrawingObject o = l.GetDrawingObject(i);
                    if (o.IsSelected())
                    {
                        AddOldObject(o);
                        AddNewObject(o);
                        Point p = o.GetXY1();
                        // Only the method that matches applies. LEFT and UP line objects up on the
                        // box's left or top edge, RIGHT and DOWN place each object's far edge on
                        // the box's right or bottom edge, and CENTER centres each object on the
                        // box centre.
                        if (eAlignMethod == OBJECT_ALIGN_METHOD.LEFT) o.SetXY1(P1.X, p.Y);
                        if (eAlignMethod == OBJECT_ALIGN_METHOD.RIGHT) o.SetXY1(P2.X - o.Width, p.Y);
                        if (eAlignMethod == OBJECT_ALIGN_METHOD.UP) o.SetXY1(p.X, P1.Y);
                        if (eAlignMethod == OBJECT_ALIGN_METHOD.DOWN) o.SetXY1(p.X, P2.Y - o.Height);
                        if (eAlignMethod == OBJECT_ALIGN_METHOD.CENTER) o.SetXY1(centerP.X - o.Width / 2, centerP.Y - o.Height /2);

                    }
                }
            }
            Changed = true;
            FinalizeUndoActionForObject();
        }

        //-------------------------------------------------------------------------
        public override void EmbedObjectIntoRendering(DrawingObject o) 
        {
            // check consistency and get layer reference
            D_Generic obj = o as D_Generic;
            // Only D_Generic objects can be embedded. The object's layer must be found.
            if (obj == null) return;
            Layer SourceLayer = GetLayerFromObject(o);
            if (SourceLayer == null) return;

            int i, count = SourceLayer.GetNumObjects();
            // The search covers only objects before o in the layer and stops when it reaches o.
            // The first visible D_Bitmap found takes o in through MergeObject. One undo action
            // then holds the bitmap before and after, plus o before (with its layer) and null
            // after, so undo can restore both. If no such bitmap comes before o, nothing happens.
            for (i = 0; i < count; i++)
            {
                DrawingObject obji = SourceLayer.GetDrawingObject(i);
                if (obji == o) break;
                if (obji is D_Bitmap)
                    if (!obji.Invisible)
                    {
                        CreateUndoActionForObject();

                        AddOldObject(obji);
                        obji.MergeObject(o);
                        AddNewObject(obji);

                        AddOldObject(o, SourceLayer);
                        AddNewObject(null);
                        SourceLayer.DeleteObject(o);
                        FinalizeUndoActionForObject();
                        return;
                    }
            }
        }

        //-------------------------------------------------------------------------

        public override void CarveObjectIntoRendering(DrawingObject o) 
        {
            // check consistency and get layer reference
            D_Generic obj = o as D_Generic;
            // Only D_Generic objects can be carved, and the object's layer must be found.
            if (obj == null) return;
            Layer SourceLayer = GetLayerFromObject(o);
            if (SourceLayer == null) return;

            int i, count = SourceLayer.GetNumObjects();
            // Same search as embedding: the first visible D_Bitmap before o has o carved out of it
            // through CarveObject. o is removed from the layer, and one undo action restores both
            // the bitmap and o.
            for (i = 0; i < count; i++)
            {
                DrawingObject obji = SourceLayer.GetDrawingObject(i);
                if (obji == o) break;
                if (obji is D_Bitmap)
                    if (!obji.Invisible)
                    {
                        CreateUndoActionForObject();

                        AddOldObject(obji);
                        obji.CarveObject(o);
                        AddNewObject(obji);

                        AddOldObject(o, SourceLayer);
                        AddNewObject(null);
                        SourceLayer.DeleteObject(o);
                        FinalizeUndoActionForObject();
                        return;
                    }
            }
        }



        //-------------------------------------------------------------------------
        // LAYERS ops
        //-------------------------------------------------------------------------
        public override void SelectLayer(Layer l) 
        {
            // Exactly the given layer gets its flag set; with a null layer, all flags are cleared.
            // The selected layer is expanded, but no layer is collapsed here. Object selections
            // are cleared in every layer, including the chosen one.
            foreach (Layer l1 in Layers)
            {
                l1.Selected = (l1 == l);
                l1.Expanded |= l1.Selected;
                l1.UnselectAll();
            }
        }
        //-------------------------------------------------------------------------
        public override Layer GetSelectedObjectLayer() 
        {
            // The layer of the first selected object, or null when nothing is selected or the
            // object is in no layer.
            DrawingObject obj = GetSelectedDrawingObject();
            if (obj == null) return null;

            return GetLayerFromObject(obj);
        }

        public override Layer GetSelectedLayer() 
        {
            // Returns the first layer whose own flag is set.
            foreach (Layer l in Layers)
                if (l.Selected)
                    return l;
            return null;
        }

        public override int GetNumLayers() 
        {
            return Layers.Count;
        }

        public override Layer AddLayer() 
        {
            // Picks the lowest free "Layer n" name, counting from 1. With "Layer 1" and "Layer 2"
            // present it picks "Layer 3"; with only "Layer 2" present it picks "Layer 1". The new
            // layer is appended at the end, on top.
            int num = 1;
            string name;
            do
            {
                name = "Layer " + num;
                num++;
            }
            while (SearchLayerByName(name) >= 0);

            Layer L = new Layer(name);
            AddLayer(L, Layers.Count);

            return L;
        }

        /// <summary>
        /// The default position 0 puts the layer at the bottom of the list. The ADD_LAYER entry
        /// goes through AddUndoAction, so it is dropped while recording is paused during loading.
        /// </summary>
        public void AddLayer(Layer newLayer, int pos = 0) 
        {
            newLayer.ParentCanvas = this;

            MapAction ma = new MapAction(MapAction.ACTIONTYPE.ADD_LAYER);
            ma.PreActionLayer(null);
            ma.PostActionLayer(newLayer);
            
            AddUndoAction(ma);

            Layers.Insert(pos, newLayer);

            Changed = true;

        }

        public override void DeleteLayer(int pos) 
        {
            // ElementAt throws for a position outside the list.
            Layer l = Layers.ElementAt(pos);
            DeleteLayer(l);
        }

        public override void DeleteLayer(Layer l) 
        {
            // Recording comes first so the layer's position can still be found.
            CreateUndoActionForLayerDeletion(l);
            Layers.Remove(l);
            Changed = true;
        }

        public override bool SetLayerInvisible(Layer l, bool bInvisible) 
        {
            // The change is recorded before the visibility flips. A hidden layer also loses its
            // own flag and its object selection, so nothing hidden stays selected.
            if (l == null) return false;
            CreateUndoActionForLayerChange(l);
            l.Visible = !bInvisible;
            ResetObjectRenderedImage();
            if (!l.Visible)
            {
                l.Selected = false;
                l.UnselectAll();
            }
            Changed = true;
            return true;
        }

        public override bool ChangeLayerPosition(Layer l, int pos) 
        {
            // pos is the index after removal. With [A,B,C], moving A to 2 gives [B,C] and then
            // [B,C,A]. A layer missing from the list gives oldPos -1, and RemoveAt then throws.
            int oldPos = GetLayerPos(l);
            CreateUndoActionForLayerMovement(l, oldPos);
            Layers.RemoveAt(oldPos);
            Layers.Insert(pos, l);

            return true;
        }

        public override bool MoveUpLayer(int pos) 
        {
            // "Up" means one index toward 0: pos 2 moves to 1. Position 0 or a single layer
            // returns false and records nothing.
            if (pos > 0 && Layers.Count > 1)
            {
                Layer l = Layers[pos];
                CreateUndoActionForLayerMovement(l, pos);
                Layers.RemoveAt(pos);
                Layers.Insert(pos - 1, l);
                Changed = true;
                return true;
            }
            return false;
        }

        public override bool MoveDownLayer(int pos) 
        {
            // "Down" means one index toward the end. The last position or a single layer returns
            // false and records nothing.
            if (pos < (Layers.Count - 1) && Layers.Count > 1)
            {
                Layer l = Layers[pos];
                CreateUndoActionForLayerMovement(l, pos);
                Layers.RemoveAt(pos);
                Layers.Insert(pos + 1, l);
                Changed = true;
                return true;
            }
            return false;
        }

        public override int GetLayerPos(Layer l) 
        {
            // Compares by reference and returns -1 when the layer is not in the list.
            for (int i = 0; i < Layers.Count; i++)
                if (Layers[i] == l)
                    return i;

            return -1;
        }

        public override Layer GetLayer(int pos) 
        {
            // Any index outside 0 to Count - 1 gives null instead of throwing.
            if (pos >= 0 && pos < (Layers.Count))
                return Layers[pos];
            return null;
        }

        public override Layer GetLayerFromObject(DrawingObject o) 
        {
            // A null object, or one held by no layer, gives null. Otherwise the first layer
            // holding it is returned.
            if (o == null)
                return null;
            foreach (Layer l in Layers)
                if (l.ContainsObject(o))
                    return l;
            return null;
        }

        public override bool UnselectAllOjectInLayer(Layer l) 
        {
            if (l == null) return false;
            return l.UnselectAll();
        }

        public override bool LayerLock(Layer l, bool locked) 
        {
            if (l == null) return false;
            // The change is recorded even when the lock state stays the same. The layer's objects
            // are unselected in either case, and the return value reports whether that unselect
            // changed anything.
            CreateUndoActionForLayerChange(l);
            bool b = l.UnselectAll();

            // Changed is set to true only when the lock state really differs. When it matches, an
            // unsaved change stays marked.
            if (l.Locked != locked) Changed = true;
            l.Locked = locked;

            return b;
        }

        private int SearchLayerByName(string LayerName) 
        {
            int i = 0;
            // Exact, case-sensitive name comparison. Returns the list index of the first match, or
            // -1.
            foreach (Layer l in Layers)
            {
                if (l.GetName() == LayerName) return i;
                i++;
            }
            return -1;
        }
        //-----------------------------------------------------------------------------------------
        public override void AddObject(Layer l, DrawingObject obj, int pos = -1) 
        {
            if (l == null || obj == null) return;

            // The creation is recorded before the base class inserts the object. pos -1 is passed
            // on unchanged to the base class.
            CreateUndoActionForObjectCreation(obj);
            base.AddObject(l, obj, pos);
        }

        public override void BringObjectToTheTop(DrawingObject o) 
        {
            Layer l = GetLayerFromObject(o);
            if (l == null) return;
            // The old index is stored for undo before the object is taken out. It is then re-added
            // at the count after removal, which is the last index, drawn on top.
            int pos = l.GetDrawingObjectPos(o);
            if (pos == -1) return;
            CreateUndoActionForObjectMovement(o, pos);
            l.DeleteObject(o);
            l.Add(o, l.GetNumObjects());
        }
        public override void BringObjectToTheBottom(DrawingObject o) 
        {
            Layer l = GetLayerFromObject(o);
            if (l == null) return;
            // Same as moving to the top, but the object is re-added at index 0, the bottom of the
            // layer.
            int pos = l.GetDrawingObjectPos(o);
            if (pos == -1) return;
            CreateUndoActionForObjectMovement(o, pos);
            l.DeleteObject(o);
            l.Add(o, 0);
        }

        public override bool MoveUpObjectInLayer(DrawingObject o) 
        {
            Layer l = GetLayerFromObject(o);
            if (l == null) return false;

            // The movement entry is recorded before the layer moves the object. The result is the
            // layer's MoveUpObject result.
            int pos = l.GetDrawingObjectPos(o);
            CreateUndoActionForObjectMovement(o, pos);
            return l.MoveUpObject(pos);
        }

        public override bool MoveDownObjectInLayer(DrawingObject o) 
        {
            Layer l = GetLayerFromObject(o);
            if (l == null) return false;

            // Mirror of MoveUpObjectInLayer, using the layer's MoveDownObject.
            int pos = l.GetDrawingObjectPos(o);
            CreateUndoActionForObjectMovement(o, pos);
            return l.MoveDownObject(pos);
        }

        public override bool DeleteObject(Layer l, DrawingObject o) 
        {
            if (l == null) return false;
            if (o == null) return false;
            if (!l.ContainsObject(o)) return false;

            // When o sits inside an outer object, the outer object's embedded object is removed
            // and recorded as a modification of the outer object. Otherwise o itself is recorded
            // as deleted and removed from the layer. Either way the map is marked changed.
            DrawingObject aux = l.getOuterObject(o);
            if (aux == null)
            {

                CreateUndoActionForObjectDeletion(l, o);
                l.DeleteObject(o);
            }
            else
            {
                CreateUndoActionForObject();
                AddOldObject(aux);
                aux.RemoveEmbeddedObject();
                AddNewObject(aux);
                FinalizeUndoActionForObject();
            }
            Changed = true;
            return true;
        }

        public override DrawingObject GetObject(Guid ObjGuid) 
        {
            // Returns the first object with this Guid in list order, or null.
            foreach (Layer l in Layers)
            {
                DrawingObject o = l.GetDrawingObject(ObjGuid);
                if (o != null)
                    return o;
            }
            return null;
        }
        public override bool ContainObject(DrawingObject o) 
        {
            foreach (Layer l in Layers)
            {
                if (l.ContainsObject(o))
                    return true;
            }
            return false;
        }

        public override void MarkAllObjects() 
        {
            // Marking and deleting marked objects pass through to every layer and record no undo
            // entries here.
            foreach (Layer l in Layers)
                l.MarkAllObjects();
        }

        public override void DeleteMarkedObjects() 
        {
            foreach (Layer l in Layers)
                l.DeleteMarkedObjects();
        }



        public override bool DeletePoint(Point Mappoint) 
        {
            // Works only on the first selected object, and only when it is a
            // D_MultiplePointObject.
            DrawingObject o = GetSelectedDrawingObject();
            if (o == null) return false;

            if (!(o is D_MultiplePointObject)) return false;

            CreateUndoActionForObject();
            AddOldObject(o);

            // The point is found through the view transform DT. When nothing is deleted, the
            // pending action is rolled back, so no empty entry reaches the undo list. Changed is
            // or-ed, so an earlier true is kept.
            bool b = ((D_MultiplePointObject)o).DeletePoint(DT, Mappoint);
            Changed |= b;

            if (b)
            {
                AddNewObject(o);
                FinalizeUndoActionForObject();
                return true;
            }

            RollbackUndoActionForObject();
            return false;
        }

        public override bool DeletePoint(int pos) 
        {
            DrawingObject o = GetSelectedDrawingObject();
            if (o == null) return false;

            if (!(o is D_MultiplePointObject)) return false;

            // -1 means no point chosen: false is returned before any undo action is opened.
            if (pos != -1)
            {
                CreateUndoActionForObject();
                AddOldObject(o);

                bool b = ((D_MultiplePointObject)o).DeletePoint(pos);
                Changed |= b;
                if (b)
                {
                    AddNewObject(o);
                    FinalizeUndoActionForObject();
                }
                else
                    RollbackUndoActionForObject();


                return b;
            }
            return false;
        }

        public override bool AddPoint(Point Mappoint) 
        {
            DrawingObject o = GetSelectedDrawingObject();
            if (o == null) return false;

            if (!(o is D_MultiplePointObject)) return false;

            // Same pattern as DeletePoint: snapshot, try, then finalize on success or roll back on
            // failure.
            CreateUndoActionForObject();
            AddOldObject(o);

            bool b = ((D_MultiplePointObject)o).AddPoint(Mappoint);
            Changed |= b;

            if (b)
            {
                AddNewObject(o);
                FinalizeUndoActionForObject();
                return true;
            }

            RollbackUndoActionForObject();

            return false;
        }

        // PASTE AREA ==========================================
        // -------------------------------------------------------------
        public bool CopyFilterFromObject(D_Generic srcObject, D_Generic dstObject) 
        {
            // Returns true whenever both objects exist. Each call makes its own undo entry for the
            // destination.
            if (srcObject == null)
                return false;
            if (dstObject == null)
                return false;

            CreateUndoActionForObject();
            AddOldObject(dstObject);

            dstObject.CopyFilters(srcObject);

            AddNewObject(dstObject);
            Changed = true;
            FinalizeUndoActionForObject();
            return true;
        }

        public bool CopyFiltersFromObject(DrawingObject srcObject) 
        {
            if (srcObject == null)
                return false;

            if (!(srcObject is D_Generic))
                return false;

            // Targets are the selected objects of the first layer holding a selection. Objects
            // that are not D_Generic are skipped. Each copy is a separate undo entry, so more than
            // ten targets push the oldest copies out of the list.
            ArrayList objList = GetSelectedObjects();

            if (objList == null)
                return false;

            bool b = false;
            foreach (object o in objList)
                if (o is D_Generic)
                    b |= CopyFilterFromObject((D_Generic)srcObject, (D_Generic)o);

            return b;
        }
        // -------------------------------------------------------------
        public bool CopyEmbeddedLightFromObject(D_Generic srcObject, D_Generic dstObject)
        {
            // Copies the source's embedded object into the destination, with its own undo entry.
            // Returns true whenever both objects exist.
            if (srcObject == null)
                return false;
            if (dstObject == null)
                return false;

            CreateUndoActionForObject();
            AddOldObject(dstObject);

            dstObject.CopyEmbeddedObject(srcObject);

            AddNewObject(dstObject);
            Changed = true;
            FinalizeUndoActionForObject();
            return true;
        }

        public bool CopyEmbeddedLightsFromObject(DrawingObject srcObject) 
        {
            if (srcObject == null)
                return false;

            if (!(srcObject is D_Generic))
                return false;

            // Same targeting as CopyFiltersFromObject: selected D_Generic objects of the first
            // layer holding a selection. The result is true when any copy ran.
            ArrayList objList = GetSelectedObjects();

            if (objList == null)
                return false;

            bool b = false;
            foreach (object o in objList)
                if (o is D_Generic)
                    b |= CopyEmbeddedLightFromObject((D_Generic)srcObject, (D_Generic)o);

            return b;
        }

        // -------------------------------------------------------------
        public bool CopyDrawingAttributesFromObject(DrawingObject srcObject, DrawingObject dstObject) 
        {
            // Copies drawing properties, with one undo entry per destination. Null on either side
            // returns false before any action is opened.
            if (srcObject == null)
                return false;
            if (dstObject == null)
                return false;

            CreateUndoActionForObject();
            AddOldObject(dstObject);

            dstObject.CopyDrawingProperties(srcObject);

            AddNewObject(dstObject);
            Changed = true;
            FinalizeUndoActionForObject();
            return true;
        }

        public bool CopyDrawingAttributesFromObject(DrawingObject srcObject) 
        {
            // The source is not checked here; the two-argument overload returns false for each
            // target when it is null.
            ArrayList objList = GetSelectedObjects();

            if (objList == null)
                return false;

            bool b = false;
            foreach (object o in objList)
                if (o is DrawingObject)
                    b |= CopyDrawingAttributesFromObject(srcObject, (DrawingObject)o);

            return b;
        }
        //-------------------------------------------------------------------------------
        public void ConvertToFreeHandBitmap(Layer l, DrawingObject o) 
        {
            if (l == null)
                return;
            if (o == null)
                return;

            // The layer makes the conversion first. Then the old object is recorded as deleted and
            // the result as created, so undo needs two steps and removes the new bitmap first.
            DrawingObject O = l.ConvertToFreeBitmap(o);

            CreateUndoActionForObjectDeletion(l, o);
            CreateUndoActionForObjectCreation(O);
        }
        public void ConvertToRenderBitmap(Layer l, DrawingObject o)
        {
            if (l == null)
                return;
            if (o == null)
                return;

            // Same two-entry undo pattern as ConvertToFreeHandBitmap, using the layer's render
            // bitmap conversion.
            DrawingObject O = l.ConvertToBitmap(o);

            CreateUndoActionForObjectDeletion(l, o);
            CreateUndoActionForObjectCreation(O);
        }
        //-------------------------------------------------------------------------------
        public bool ChangeObjectPosition(DrawingObject o, int Pos) 
        {
            Layer l = GetLayerFromObject(o);
            if (l == null) return false;
            // Pos is the index after the object has been removed. The undo entry keeps the index
            // before the move.
            int pos = l.GetDrawingObjectPos(o);
            if (pos == -1) return false;

            CreateUndoActionForObjectMovement(o, pos);

            l.DeleteObject(o);
            l.Add(o, Pos);

            return true;
        }

        //-------------------------------------------------------------------------------

        public override void DeleteSelectedObjects() 
        {
            // Each selected object of the first layer holding a selection is deleted through
            // DeleteObject(layer, object), so each one gets its own undo entry.
            ArrayList objList = GetSelectedObjects();
            if (objList == null) return;
            foreach (object O in objList)
            {
                if (O != null)
                {
                    Layer l = GetLayerFromObject((DrawingObject)O);
                    if (l != null)
                        DeleteObject(l, (DrawingObject)O);
                }
            }
            
        }

        //-------------------------------------------------------------------------------

        public DrawingObject CreateNewBitmapObject(bool RenderPainting = true) 
        {
            // Layer choice: the selected layer, else the first layer, else a layer added for the
            // purpose.
            Layer l = GetSelectedLayer();
            if (l == null)
            {
                if (GetNumLayers() > 0)
                    l = GetLayer(0);
                else
                {
                    AddLayer();
                    l = GetLayer(0);
                }
            }

            // A render bitmap when painting in render mode, otherwise a free-hand bitmap. No undo
            // entry is made here; StartStroke records the creation.
            D_Bitmap o;
            if (RenderPainting)
                o = new D_RenderBitmap();
            else
                o = new D_FreeBitmap();

            l.Add(o);
            l.SelectObject(o);
            return o;
        }

        //-------------------------------------------------------------------------------
        public override bool StartStroke(int MapX, int MapY, PanelToolBox.GuiMode eGuiMode)
        {
            // Only PAINT_RENDER mode makes a new bitmap a render bitmap.
            bool RenderPainting = (eGuiMode == PanelToolBox.GuiMode.PAINT_RENDER);

            DrawingObject o = GetSelectedDrawingObject();
            bool bHaveObject = (o != null);
            bool isNewObject = false;

            // check if it supports brush
            bool b2SupportGuiMode = false;
            if (o != null)
                b2SupportGuiMode = o.SupportGuiMode(eGuiMode);

            // A selected object that does not support this paint mode is treated as no object, so
            // a new bitmap is created and selected in its place.
            if (!b2SupportGuiMode) bHaveObject = false;

            // if can not paint with selected -> create new
            if (!bHaveObject)
            {
                o = CreateNewBitmapObject(RenderPainting);
                isNewObject = true;
                bHaveObject = (o != null);
            }

            // exit if
            if (!bHaveObject) return false;

            // paint it!
            o.SetSelected();
            // A new object gets its creation entry at once, which leaves no pending action, so the
            // next AddOldObject and EndStroke's snapshot do nothing. An existing object gets a
            // pending modify action with its old state, completed in EndStroke.
            if (isNewObject)
                CreateUndoActionForObjectCreation(o);
            else
                CreateUndoActionForObject();

            AddOldObject((isNewObject) ? null : o);
            o.StartStroke();
            Changed = true;
            return true;

        }
        //-------------------------------------------------------------------------------
        public override bool PerformStroke(int MapX, int MapY, PanelToolBox.GuiMode eGuiMode, D_Brush oBrush, bool bErase = false)
        {
            // Strokes always go to the currently selected object, which StartStroke has set up.
            // MapX and MapY are map coordinates.
            DrawingObject o = GetSelectedDrawingObject();
            if (o == null)
                return false;

            if (bErase)
                o.Erase(MapX, MapY, oBrush);
            else
                o.Stroke(MapX, MapY, oBrush, false);

            return true;
        }
        //-------------------------------------------------------------------------------

        public override void EndStroke(PanelToolBox.GuiMode eGuiMode) 
        {
            DrawingObject o = GetSelectedDrawingObject();
            if (o == null)
                return;

            o.EndStroke();
            AddNewObject(o);
            // Finalizes only when StartStroke left a pending action, which happens only when
            // painting on an existing object.
            if (m_oUndoAction != null)
                FinalizeUndoActionForObject();

        }


        //-------------------------------------------------------------------------------

        public override bool OnStartDrag(DrawTrasformation DT, int MapX, int MapY, bool bForceMove = false) 
        {
            // Draggable objects come from the first layer holding a selection. Without a
            // selection, false is returned before any undo action is opened.
            ArrayList objs = GetSelectedObjects();
            if (objs == null)
                return false;
            bool b = false;
            m_oDraggedObjectList.Clear();

            CreateUndoActionForObject();
            foreach (object O in objs)
            {
                // With bForceMove, every selected object drags. Otherwise only objects under the
                // point drag. Objects in no layer are skipped.
                bool bDrag = false;
                if (bForceMove)
                    bDrag = ((DrawingObject)O).IsSelected();
                else
                    bDrag = ((DrawingObject)O).HitTest(DT, MapX, MapY);

                Layer l = GetLayerFromObject((DrawingObject)O);

                if (bDrag && l != null)
                {
                    m_oDraggedObjectList.Add(O);

                    ((DrawingObject)O).StartDrag(DT, MapX, MapY, bForceMove);

                    // For an embedded object, the old snapshot is taken of its outer object. The
                    // pending action stays open until StopDrag.
                    DrawingObject aux = l.getOuterObject((DrawingObject)O);
                    if (aux != null)
                    {
                        AddOldObject(aux);
                    }
                    else
                    {
                        AddOldObject((DrawingObject)O);
                    }
                }
                b |= bDrag;
            }
            return b;
        }
        //-------------------------------------


        public override void StopDrag() 
        {
            // Each dragged object finishes its drag and gets its new snapshot; one undo entry then
            // covers the whole drag.
            for (int i = 0; i < m_oDraggedObjectList.Count; i++)
            {
                DrawingObject o = (DrawingObject)m_oDraggedObjectList[i];

                o.StopDrag();

                AddNewObject(o);
            }
            m_oDraggedObjectList.Clear();

            FinalizeUndoActionForObject();
        }

        // DRAW GROUP ----------------------------------------

        public override void Draw(Size panelSize, Graphics graphicsObj, bool bDrawSelection = true, bool bDrawGrid = true, bool bDrawCursor = true, bool bDrawLights = false, bool bDrawDMInfo = true) 
        {
            // Panel size is set first because both drawing paths convert coordinates through DT.
            DT.SetPanelSize(panelSize);

            if (GetEditMode() == EDIT_MODE.OBJECTS)
                DrawObjects(DT, graphicsObj, bDrawSelection, bDrawGrid, bDrawCursor, bDrawDMInfo, bDrawLights);
            else
                RenderMap(DT, graphicsObj, bDrawSelection, bDrawGrid, bDrawCursor, bDrawDMInfo);

            DrawBorder(DT, graphicsObj);

            // Selection marks, border and animations are drawn over the objects or the rendering,
            // whichever path was used.
            if (bDrawSelection)
            {
                foreach (Layer l in Layers)
                    l.DrawSelection(DT, graphicsObj);
            }

            DrawAnimations(DT, graphicsObj);
        }

        // RENDER MAP
        // ----------------------------------------------------------------------------------
        protected void RenderMap(DrawTrasformation DT, Graphics graphicsObj, bool bDrawSelection = true, bool bDrawGrid = true, bool bDrawCursor = true, bool bDrawDMInfo = true) 
        {
            // Map centre, used both for the bitmap transform and to position the result on screen.
            Point center = new Point(GetWidth() / 2, GetHeight() / 2);

            // draw light-immune bitmap
            Bitmap LightImmuneImage = new Bitmap(GetWidth(), GetHeight());
            // A fresh bitmap the size of the map is made for each render. Layers draw into it the
            // parts that must ignore lighting.
            Graphics imageGraphics = System.Drawing.Graphics.FromImage(LightImmuneImage);
            using (Brush transparentBrush = new SolidBrush(Color.Transparent))
                imageGraphics.FillRectangle(transparentBrush, 0, 0, LightImmuneImage.Width, LightImmuneImage.Height);
            imageGraphics.Dispose();

            // draw objects onto image when necessary
            if (ObjectRenderedImage == null || !MapBackgroundPresent())
            {
                // The object bitmap is rebuilt when missing or when no map background is present.
                // Without a background, objects are redrawn on every render. The transform centres
                // the map at 100% zoom, so map coordinates match bitmap pixels one to one. No
                // selection or lights are drawn, and the grid appears only when m_bDrawGridToFile
                // is set.
                ResetObjectRenderedImage();
                ObjectRenderedImage = new System.Drawing.Bitmap(GetWidth(), GetHeight());
                Graphics imageGraphicsE = System.Drawing.Graphics.FromImage(ObjectRenderedImage);
                DrawTrasformation DTE = new DrawTrasformation();
                DTE.SetPanelSize(GetCanvasSize());
                DTE.SetDocumentSize(GetCanvasSize());
                DTE.SetDrawCenter(center);
                DTE.SetZoom(100);
                this.DrawObjects(DTE, imageGraphicsE, false, m_bDrawGridToFile, bDrawCursor, bDrawDMInfo, false);   
                imageGraphicsE.Dispose();
            }

            // draw light immune
            DrawLightImmuneBitmap(LightImmuneImage);

            // create final rendering
            if (FinalRenderedImage == null)
                FinalRenderedImage = new System.Drawing.Bitmap(GetWidth(), GetHeight());
            System.Drawing.Graphics FinalGraphics = System.Drawing.Graphics.FromImage(FinalRenderedImage);
            // cleared, or the light of every redraw piles up where the objects leave it transparent
            FinalGraphics.Clear(Color.Transparent);
            FinalGraphics.DrawImageUnscaled(ObjectRenderedImage, new Point(0, 0));
            FinalGraphics.Dispose();

            // add map based light
            L_Rectangular mapLight = new L_Rectangular();
            mapLight.SetXY1(0, 0);
            mapLight.Width = this.GetWidth();
            mapLight.Height = this.GetHeight();
            mapLight.SetFade(0);
            mapLight.SetIntensity(Math.Abs(m_iLightness));
            if (m_iLightness >= 0) mapLight.SetLightColor(Color.White);
            else mapLight.SetLightColor(Color.Black);

            // add lights of layers
            List<L_Generic> lights = new List<L_Generic>();
            // The map light goes in first, followed by lights from visible layers in list order. A
            // light still being placed is added last so its effect shows before insertion.
            lights.Add(mapLight);
            foreach (Layer l in Layers)
            {
                if (l.Visible)
                    l.AddLights(lights);
            }

            // add temp onbject
            if ((m_oTempObject != null) && (m_oTempObject is L_Generic))
            {
                lights.Add((L_Generic)m_oTempObject);
            }

            // go!
            Layer.Activate(FinalRenderedImage, LightImmuneImage, lights);
            LightImmuneImage.Dispose();

            // The image is drawn centred on the screen position of the map centre and scaled by
            // the zoom. With an 800x600 map, it is drawn at (-400,-300) around that point.
            Point originalCenter = DT.MtS_P(center);
            graphicsObj.TranslateTransform(originalCenter.X, originalCenter.Y);
            graphicsObj.ScaleTransform(DT.GetZoomF(), DT.GetZoomF());
            graphicsObj.DrawImage(FinalRenderedImage, FinalRenderedImage.Width / -2, FinalRenderedImage.Height / -2);
            graphicsObj.ResetTransform();
        }
        // --------------------------------------------------------------------------------------
        protected void DrawObjects(DrawTrasformation DT, Graphics graphicsObj, bool bDrawSelection = true, bool bDrawGrid = true, bool bDrawCursor = true, bool bDrawDMLayers = true, bool bDrawLights = true) 
        {
            DrawBackground(DT, graphicsObj);

            Rectangle CanvasRect = GetCanvasRect();
            // The canvas rectangle is shrunk by one pixel before clipping. A 500x400 canvas clips
            // to 499x399 in map units, converted to screen space.
            CanvasRect.Height -= 1;
            CanvasRect.Width -= 1;

            Rectangle SrcRect = DT.MtS_R(CanvasRect);

            graphicsObj.SetClip(SrcRect);
            graphicsObj.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            if (!m_bGridOnTop)
                if (bDrawGrid)
                    this.DrawGrid(DT, graphicsObj);

            // draw objects
            foreach (Layer l in Layers)
            {
                try
                {
                    // DM layers are skipped when they are not requested. Embedded lights are drawn
                    // only when both bDrawLights and ShowEmbeddedObjects are set. An exception in
                    // one layer is logged so the remaining layers still draw.
                    if (!l.DMLayer || bDrawDMLayers)
                        l.Draw(DT, graphicsObj, bDrawLights && ShowEmbeddedObjects);
                }
                catch (Exception ex)
                {
                    Program.LogString(ex.Message);
                }
            }

            // The grid is drawn either under the layers or over them, as set by m_bGridOnTop.
            if (m_bGridOnTop)
                if (bDrawGrid)
                    this.DrawGrid(DT, graphicsObj);

            // draw insert
            try
            {
                // Shows the object being inserted when it allows a preview. Failures are logged.
                if (m_oTempObject != null)
                    if (m_oTempObject.CanDrawInsertingObject())
                        m_oTempObject.Draw(DT, graphicsObj, false);
            }
            catch(Exception ex) 
            { 
                Program.Log(ex.Message); 
            }

            // The clip is removed before the cursor is drawn, so the cursor can extend outside the
            // canvas.
            graphicsObj.ResetClip();

            if (bDrawCursor)
                DrawCursor(DT, graphicsObj);
        }
        // --------------------------------------------------------------------------------------

        protected void DrawLightImmuneBitmap(Bitmap LightImmuneImage) 
        {
            foreach (Layer l in Layers)
            {
                try
                {
                    // Only visible layers draw into the light-immune image. An exception from any
                    // layer is ignored.
                    if (l.Visible)
                        l.DrawLightImmuneBitmap(LightImmuneImage);

                }
                catch { }
            }
        }
        // --------------------------------------------------------------------------------------
        public override void ExportTo(Bitmap bmp, bool bExportDMLayers = true, bool bExportLights = false, bool bExportTempobject = false) 
        {
            // Exporting with lights drops the cached object bitmap so objects are redrawn for this
            // export.
            if (bExportLights)
                ResetObjectRenderedImage();

            Graphics gr = System.Drawing.Graphics.FromImage(bmp);
            Size panelSize = new Size(bmp.Width, bmp.Height);

            // Same one-to-one transform as in RenderMap: map pixels land at the same bitmap
            // pixels.
            DrawTrasformation DTE = new DrawTrasformation();
            DTE.SetPanelSize(GetCanvasSize());
            DTE.SetDocumentSize(GetCanvasSize());
            DTE.SetDrawCenter(GetWidth() / 2, GetHeight() / 2);
            DTE.SetZoom(100);

            // The lit path is used only when lights are exported; otherwise objects are drawn
            // plainly. In both cases selection and cursor are off, and the grid follows
            // m_bDrawGridToFile.
            if (bExportLights)
                RenderMap(DTE, gr, false, m_bDrawGridToFile, false, bExportDMLayers);
            else
                DrawObjects(DTE, gr, false, m_bDrawGridToFile, false, bExportDMLayers, false);

            DrawBorder(DTE, gr);

            if (bExportTempobject && (m_oTempObject != null))
                m_oTempObject.Draw(DTE, gr, false);
        }
        
        // CLIPBOARD
        // -------------------------------------------------------------------

        public override void RotateCommand(bool CCW) 
        {
            // While an object is being inserted, the preview is rotated instead of the selection.
            if (IsInserting())
            {
                RotateTempObject(CCW);
                return;
            }

            DrawingObject o = GetSelectedDrawingObject();
            if (o != null)
            {
                // Rotates the first selected object only, and no undo entry is made here.
                o.Rotate90(CCW);
            }
        }
        // -------------------------------------------------------------------------------------------

        public void RotateTempObject(bool CCW) 
        {
            // Only a D_Generic temporary object is rotated.
            if (m_oTempObject == null || !(m_oTempObject is D_Generic))
            return;

            m_oTempObject.Rotate90(CCW);
        }
        // -------------------------------------------------------------------------------------------
        public bool IsInserting() 
        { 
            return (m_oTempObject != null); 
        }
        // -------------------------------------------------------------------------------------------
        public override void OnPasteObject(ArrayList copyedObject, bool MakeCopy, Layer PasteInLayer = null) 
        {
            // The target layer is chosen once, at the first DrawingObject. In order: the given
            // layer, the selected layer, then the layer of the first pasted object. A locked
            // choice is replaced by a new layer. The target then loses its selection and its own
            // flag.
            Layer selectedLayer = null;
            Layer CopiedObjectLayer = null;

            foreach (object O in copyedObject)
            {
                if (O is DrawingObject)
                {
                    DrawingObject DO = (DrawingObject)O;
                    if (selectedLayer == null)
                    {
                        if (PasteInLayer == null)
                        {
                            selectedLayer = GetSelectedLayer();
                            if (selectedLayer == null)
                                selectedLayer = GetLayerFromObject(DO);

                            if (selectedLayer != null && selectedLayer.Locked)
                                selectedLayer = null;

                            if (selectedLayer == null) 
                                selectedLayer = AddLayer();
                        }
                        else
                            selectedLayer = PasteInLayer;

                        selectedLayer.UnselectAll();
                        selectedLayer.Selected = false;
                    }

                    // The source layer is taken from the first pasted object held by a layer. Its
                    // selection is cleared when it differs from the target, so only the pasted
                    // objects end up selected.
                    if (CopiedObjectLayer == null)
                        CopiedObjectLayer = GetLayerFromObject(DO);

                    if (CopiedObjectLayer != null && CopiedObjectLayer != selectedLayer)
                        CopiedObjectLayer.UnselectAll();

                    DrawingObject targetO;
                    if (MakeCopy)
                    {
                        targetO = DO.Clone();

                        // Copies into the same layer are offset by 10,10 so they do not hide the
                        // original: (30,40) becomes (40,50). Copies into another layer that start
                        // beyond the map's width or height are centred on that axis: a 100-wide
                        // object at x 600 on a 500-wide map goes to x 200.
                        if (CopiedObjectLayer == selectedLayer)
                        {
                            targetO.SetXY1(targetO.GetX1() + 10, targetO.GetY1() + 10);
                        }
                        else
                        {
                            Point p = targetO.GetXY1();
                            if (p.X > (this.GetWidth()))
                                p.X = this.GetWidth() / 2 - targetO.Width/2;
                            if (p.Y > (this.GetHeight()))
                                p.Y = this.GetHeight() / 2 - targetO.Height/2;
                            targetO.SetXY1(p);
                        }

                        targetO.SetupNameAfterClone(DO.GetName());

                    }
                    else
                    {
                        // Without MakeCopy the original is removed from its own layer, recorded as
                        // a deletion, and then added to the target, so a move takes two undo
                        // steps.
                        targetO = DO;
                        this.DeleteObject(DO);
                    }


                    if (selectedLayer != null)
                    {
                        // AddObject records the creation. Each pasted object is added to the
                        // layer's selection.
                        AddObject(selectedLayer, targetO);
                        selectedLayer.SelectObject(targetO, true);
                    }
                }
            }

        }


        public void AddObject(DrawingObject o) 
        {
            // Uses the selected layer; otherwise a new Layer is inserted at index 0, the bottom.
            Layer l = GetSelectedLayer();
            if (l == null)
            {
                l = new Layer();
                AddLayer(l, 0);
            }


            AddObject(l, o);
        }

        // -------------------------------------------------------------------
        // insert objects ops 
        // -------------------------------------------------------------------

        public void AddLightToObject(DrawingObject obj, L_Generic light) 
        {
            // The light is embedded in obj and made visible, inside one pending action.
            CreateUndoActionForObject();
            obj.AddEmbeddedObject(light);
            light.Invisible = false;
            FinalizeUndoActionForObject();
        }
        // -------------------------------------------------------------
        public override void InsertTempObjectIntoSelectedObject(bool ResetTempObject = true) 
        {
            DrawingObject o = GetSelectedDrawingObject();

            if (o != null)
            {
                // Only a light temporary object is embedded into the selection; any other kind is
                // not inserted here.
                if (m_oTempObject is L_Generic)
                {
                    AddLightToObject(o, (L_Generic)m_oTempObject);
                    Changed = true;
                }
            }
            // With ResetTempObject false, the inserted instance stays in the object, and a reset
            // clone becomes the new temporary object for the next placement.
            if (ResetTempObject)
                m_oTempObject = null;
            else
            {
                m_oTempObject = m_oTempObject.Clone();
                m_oTempObject.ResetInsertion();
            }
        }


        public override void RegisterTemporaryObjectPos(DrawingObject o) 
        {
            // Remembers where an object came from so InsertTempObject can put it back into the
            // same layer at the same index.
            m_lExtractedLayer = GetLayerFromObject(o);
            m_iExtractedPos = m_lExtractedLayer.GetDrawingObjectPos(o);
        }

        // ------------------------------------------
        // ==========================================
        // ------------------------------------------
        public override void InsertTempObject(bool ResetTempObject = true) 
        {
            // Layer choice, in order: the layer the object was taken from, the selected layer, the
            // layer of the selected object, the first unlocked visible layer, and finally a new
            // layer, which is selected.
            Layer l = (m_lExtractedLayer != null)? m_lExtractedLayer : GetSelectedLayer();

            // if not a layer, try to get layer from selected object
            if (l == null) 
            {
                DrawingObject o = GetSelectedDrawingObject();
                l = GetLayerFromObject(o);
            }

            // get the first avaliable layer
            foreach (Layer l1 in Layers)
            {
                if (l == null && !l1.Locked && l1.Visible)
                    l = l1;
            }
            
            // If all layers are locked or not avaliable, create a new one.
            if (l == null) 
            {
                l = AddLayer();
                SelectLayer(l);
            }

            // The remembered index is used once and then cleared, together with the layer, so
            // later insertions fall back to the default position -1.
            AddObject(l, m_oTempObject, m_iExtractedPos);
            m_lExtractedLayer = null;
            m_iExtractedPos = -1;
            SelectObject(m_oTempObject);
            // A D_Cluster is never kept for repeated placement. Other objects are replaced by a
            // reset clone when ResetTempObject is false, so the next click inserts a new instance.
            if (ResetTempObject || m_oTempObject is D_Cluster)
                m_oTempObject = null;
            else
            {
                m_oTempObject = m_oTempObject.Clone();
                m_oTempObject.ResetInsertion();
            }
        }
        // ------------------------------------------


        // ----------------------------------------------------------
        public void MergeSelectedObject() 
        {
            // Works on the layer of the first selected object. The shapes are collected before
            // merging because the merge changes the layer's contents.
            Layer l = GetSelectedObjectLayer();
            if (l != null)
            {
                // The merge takes only the shapes; selected lights are left in place.
                ArrayList objToBeDeleted = new ArrayList(l.GetSelectedObjects().OfType<D_Generic>().ToArray());
                if (objToBeDeleted.Count > 0)
                {
                    // The merged objects are recorded as deleted and then the new bitmap as
                    // added. As with grouping, undoing the whole merge takes several steps: the
                    // first removes the bitmap, the others bring back the objects.
                    DrawingObject merged = l.MergeSelectedObject();

                    foreach (DrawingObject o in objToBeDeleted)
                    {
                        CreateUndoActionForObjectDeletion(l, o);
                    }
                    CreateUndoActionForObjectCreation(merged);
                }
            }
        }
    }
}
