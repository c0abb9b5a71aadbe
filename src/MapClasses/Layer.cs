/*
 * Keeps an ordered stack of drawing objects for one map layer: index 0 is drawn first and later
 * entries paint over it. Editing methods reorder, group, merge and convert entries in that list.
 * Selection and hit tests walk the list and also look one level into each entry's embedded and
 * master objects. ReadXML and SaveXML must handle child elements in the same order: Class, the
 * body fields, then each object. A locked layer renders through a cached document-sized bitmap,
 * which Draw rebuilds after OnObjectChange, a lock or a change of the lights flag; the static
 * Activate then applies a light list to a finished map bitmap pixel by pixel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using FantasyMaps.Lights;
using FantasyMaps.DrawingClasses;

namespace FantasyMaps.MapClasses
{
public class Layer {
	// this class is basically just a stack of object 
	// where the bottom ones are drawn first
	public	int		GetNumObjects()												{ return DrawingObjectList.Count; }
	/// <summary>
	/// Returns null for an index at or past the end, e.g. pos 3 on a three-object layer, instead of
	/// letting the ArrayList throw.
	/// </summary>
	public	DrawingObject	GetDrawingObject(int pos)									{ if (pos < DrawingObjectList.Count) { return (DrawingObject) DrawingObjectList[pos]; } return null; }
    public int GetDrawingObjectPos(DrawingObject o)										
	{
		// Compares by reference, so only the same instance matches; -1 means obj is not a
		// top-level entry, even if it sits inside another object as embedded.
		for (int nObj = 0; nObj < DrawingObjectList.Count; nObj++) { if ( (DrawingObject)DrawingObjectList[nObj] == o) { return nObj; } }
		return -1;
	}
	
	/// <summary>
	/// Also true when obj is the embedded or master object of a top-level entry, so it finds
	/// objects one level below the list but no deeper.
	/// </summary>
	public bool ContainsObject(DrawingObject obj)
	{
		foreach (DrawingObject o in DrawingObjectList) 
		{
			if (o == obj) { return true; }
			if (o.GetEmbeddedObject() == obj) { return true; }
			if (o.GetMasterObject() == obj) { return true; }
		}
		return false;
	}
	
	public DrawingObject GetDrawingObject(Guid ObjGuid)
	{
		foreach (DrawingObject o in DrawingObjectList) { if (o.ObjectGuid == ObjGuid) { return o; } }
		return null;
	}
	public void	DeleteAllObjects()													{ DrawingObjectList.Clear();  }
	public void MarkAllObjects() { foreach (DrawingObject o in DrawingObjectList) { o.Mark = true;  } }
	/// <summary>
	/// Removal happens in a second pass because removing from an ArrayList while a foreach
	/// enumerates it throws InvalidOperationException.
	/// </summary>
	public void DeleteMarkedObjects()
	{
		ArrayList ToRemove = new ArrayList();
		foreach (DrawingObject o in DrawingObjectList) 
		{ if (o.Mark) { ToRemove.Add(o); } }
		foreach(DrawingObject o in ToRemove) 
		{ DrawingObjectList.Remove(o); }
	}
	/// <summary>
	/// Draw order lives here: index 0 is painted first and the last entry ends on top. Add and
	/// GroupSelectedObjects replace this reference rather than change the list in place.
	/// </summary>
	protected ArrayList DrawingObjectList = new ArrayList();

	

    /// <summary>
    /// Whether m_bmpLayer was rendered with lights; Draw rebuilds the cache when the requested flag
    /// differs.
    /// </summary>
    private bool m_bmpLayerLights = false;
    /// <summary>
    /// Set by OnObjectChange so the next Draw of a locked layer discards the cached bitmap; cleared
    /// only after a cached bitmap has been painted.
    /// </summary>
    private bool m_bResetbmpUponRedraw = false;
    /// <summary>
    /// Full-document render, used only while the layer is locked; null means it must be rebuilt.
    /// </summary>
    private Bitmap m_bmpLayer = null;
	/// <summary>
	/// Disposes the bitmap before dropping the reference, freeing its GDI+ memory right away
	/// instead of at finalization.
	/// </summary>
	public void ResetLayerbmp() { if (m_bmpLayer != null) { m_bmpLayer.Dispose(); }  m_bmpLayer = null;  }



	

	protected	bool	m_bVisible=true;
	protected	bool	m_bExpanded=true;
	protected	Canvas	m_oParentCanvas;	// backlink to the canvas that I'm drawing on
	private		string	m_sName="Layer";
	public	Canvas ParentCanvas		{ get { return m_oParentCanvas; }	set { m_oParentCanvas = value;	}}
	public	bool Visible			{ get { return m_bVisible;		}	set { m_bVisible = value;		}}
	public	bool Expanded			{ get { return m_bExpanded;			}	set { m_bExpanded = value;		}}
	/// <summary>
	/// Marks the cache stale before asking the canvas to redraw, so a locked layer re-renders its
	/// objects instead of painting the old bitmap.
	/// </summary>
	public void OnObjectChange() {
		m_bResetbmpUponRedraw = true;
		if (ParentCanvas != null) { ParentCanvas.Redraw(); }
	}

	public bool	DMLayer		{ get { return m_bDM;		}	set { m_bDM = value;		}}
	
	protected	bool	m_bLocked=false;
	protected	bool	m_bSelected;
	protected	bool	m_bDM = false;
	public	bool Locked								{ get { return m_bLocked;	} 
														set {
															// True when the layer was unlocked before this set,
															// so OnLockLayer fires only on an unlocked-to-locked
															// change; setting true twice or unlocking does
															// nothing extra.
															bool bOldState = !m_bLocked;
															m_bLocked = value; 
															if (bOldState) 
															{ if (value == true) {  OnLockLayer(); }} 
} }
	/// <summary>
	/// Dropping the cache forces the first Draw after locking to render the current objects into a
	/// fresh bitmap.
	/// </summary>
	protected	void OnLockLayer() {ResetLayerbmp();   }

	public	bool Selected							{ get { return (m_bSelected);}
														set { m_bSelected = value;					}}
	public	string GetName()						{ return (m_sName);							}
	public	void SetName(string sNewName)			{ m_sName = sNewName;						}
	
	public static Layer ReadXML(Sequencer seq, string Filename, System.Xml.XmlReader reader)
	{
		reader.ReadStartElement("Layer");
		// The stored class name picks the concrete Layer type; files naming LightningLayer load as
		// a plain Layer.
		string sClassName = reader.ReadElementContentAsString("Class", "");
		if (sClassName == "FantasyMaps.MapClasses.LightningLayer") 						{sClassName = "FantasyMaps.MapClasses.Layer"; }

		// Looks the name up only in the assembly that defines Layer; throwOnError true makes an
		// unknown name throw TypeLoadException instead of returning null.
		Type layerType		= typeof(Layer).Assembly.GetType(sClassName, true);
		// Rejects any type in that assembly that is neither Layer nor a subclass of it before
		// creating an instance.
		if (!typeof(Layer).IsAssignableFrom(layerType))
		{
			throw new XmlException("Unsupported layer class: " + sClassName);
		}
		// Activator needs a public parameterless constructor on the resolved type.
		Layer l				= (Layer)Activator.CreateInstance(layerType);

		// Virtual, so a subclass reads its own extra fields after the base ones.
		l.ReadXML_Body(seq, Filename, reader);

		// Reads objects for as long as the reader stands on a DrawingObject element; a null result
		// from DrawingObject.ReadXML is not added.
		while (reader.Name == "DrawingObject")
		{
			DrawingObject p = DrawingObject.ReadXML(seq, Filename, reader);
            if (p != null) 
			{ 
				l.Add(p); 
			}
		}
		return l;
	}

	public	void SaveXML(Sequencer seq, string Filename, XmlWriter writer)
	{
		writer.WriteStartElement("Layer");

		// Writes the runtime type's full name, which ReadXML resolves back to the same subclass.
		writer.WriteElementString("Class",this.GetType().ToString());
		SaveXML_Body(seq, Filename, writer);
		foreach (DrawingObject o in DrawingObjectList)
		{
			o.SaveXML(seq, Filename, writer);
		}
		writer.WriteEndElement();
		writer.Flush();
	}

	/// <summary>
	/// Element order must match SaveXML_Body: Name, Expanded, Visible, Locked, DMLayer. Expanded
	/// and DMLayer are optional on read and default to true and false; Name, Visible and Locked are
	/// required.
	/// </summary>
	public virtual void ReadXML_Body(Sequencer seq, string Filename, System.Xml.XmlReader reader)
	{
		SetName(reader.ReadElementContentAsString("Name", ""));
		if (reader.Name == "Expanded") { Expanded = bool.Parse(reader.ReadElementContentAsString("Expanded", ""));	}
		else { Expanded = true; }
		// bool.Parse accepts the "True"/"False" text that bool.ToString writes in SaveXML_Body.
		Visible = bool.Parse(reader.ReadElementContentAsString("Visible", ""));
		// Set through the Locked property, so a true value runs OnLockLayer on the new layer; its
		// cache is still null then, so nothing else changes.
		Locked = bool.Parse(reader.ReadElementContentAsString("Locked", ""));
		if (reader.Name == "DMLayer") { DMLayer = bool.Parse(reader.ReadElementContentAsString("DMLayer", ""));	}
		else { DMLayer = false; }

	}
	public virtual void SaveXML_Body(Sequencer seq, string Filename, XmlWriter writer)
	{
		writer.WriteElementString("Name",m_sName);
		writer.WriteElementString("Expanded", m_bExpanded.ToString());
		writer.WriteElementString("Visible", m_bVisible.ToString());
		writer.WriteElementString("Locked", m_bLocked.ToString());
		writer.WriteElementString("DMLayer", m_bDM.ToString());
	}

	/// <summary>
	/// Copies the name and flags only; the object list, selection state and parent canvas stay as
	/// they are.
	/// </summary>
	public void CloneFrom(Layer l)
	{
		m_sName = l.m_sName;
		m_bLocked = l.m_bLocked;
		m_bVisible = l.m_bVisible;
		m_bExpanded = l.m_bExpanded;
		m_bDM = l.m_bDM;
	}

	/// <summary>
	/// Appends 1, 2, ... until no top-level object has that name; e.g. "Door" with Door1 and Door2
	/// present returns "Door3". Falls back to the bare Basename if every candidate up to 999999 is
	/// taken.
	/// </summary>
	public string FindNextName(string Basename)
	{
		for (int i = 1; i < 1000000; i++)
		{
			string sName = Basename + i.ToString();
			if (ObjectPositionByName(sName) == -1) { return sName; }
		}
		return Basename;
	}

	public Layer() {}
	public Layer(string name) { SetName(name); }

	public void Add(DrawingObject o)												
	{  
		// first object is drawn first 
		o.ParentLayer = this;
		// Builds a new list and swaps it in instead of appending in place, so a foreach still
		// running over the old list is not invalidated; that loop simply doesn't see o.
		ArrayList Temp = new ArrayList();
		Temp.InsertRange(0, DrawingObjectList);
		Temp.Add(o);
		DrawingObjectList = Temp;
	}
	public void Add(DrawingObject o, int pos)												
	{  
		// first object is drawn first 
		o.ParentLayer = this;
		// An out-of-range position, including -1, appends to the top instead of throwing; pos
		// equal to Count also appends.
		if ((pos >=0 ) && (pos <= DrawingObjectList.Count)) { DrawingObjectList.Insert(pos,o); }
		else																				{ DrawingObjectList.Add(o); }
	}
	/// <summary>
	/// Up means toward index 0, i.e. drawn earlier and further behind; e.g. pos 2 becomes pos 1,
	/// and pos 0 returns false.
	/// </summary>
	public bool MoveUpObject(int pos)
	{
		if (DrawingObjectList.Count > 1 && (pos > 0))
		{ 
			// we can move them
			DrawingObject p = (DrawingObject)DrawingObjectList[pos]; if (p == null) { return false; }
			DrawingObjectList.RemoveAt(pos);
			DrawingObjectList.Insert(pos-1,p);
			return true;
		}
		return false;
	}
	public bool MoveDownObject(int pos)
	{
		// Down means toward the end of the list, i.e. drawn later; the last index returns false.
		if (DrawingObjectList.Count > 1 && (pos < DrawingObjectList.Count-1))
		{ 
			// we can move them
			DrawingObject p = (DrawingObject)DrawingObjectList[pos]; if (p == null) { return false; }
			DrawingObjectList.RemoveAt(pos);
			DrawingObjectList.Insert(pos+1,p);
			return true;
		}
		return false;
	}
	public bool DeleteObject(int pos)												
	{  
		// An index outside the list throws here; the null check only covers a null entry stored in
		// the list.
		DrawingObject o = (DrawingObject)DrawingObjectList[pos];
		if (o ==null) { return false; }

		DrawingObjectList.RemoveAt(pos);
		return true;
	}
    /// <summary>
    /// ArrayList.Remove does nothing when o is not a top-level entry.
    /// </summary>
    public void DeleteObject(DrawingObject o) { DrawingObjectList.Remove(o); }
    public void DeleteEmbeddedObject(DrawingObject o) { o.RemoveEmbeddedObject();  }
	/// <summary>
	/// Returns the children in the order RemoveObject hands them out; each is appended to the top
	/// of the stack, so they don't take the group's old place in draw order.
	/// </summary>
	public List<DrawingObject> UngroupObject(DrawingObject o)
	{
		List<DrawingObject> LGroupList = new List<DrawingObject>();

		// Null or non-group input returns an empty list and leaves the layer untouched.
		if (o == null) { return LGroupList; }
		if (! (o is D_Group)) { return LGroupList; }
		D_Group g = (D_Group)o;

		DrawingObjectList.Remove(g);  
		while (g.GetNumObjects() > 0) 
		{
			DrawingObject p = g.RemoveObject();
            LGroupList.Add(p);
			Add(p);
		}
		return LGroupList;
	}

	public DrawingObject GroupSelectedObjects()
	{
		D_Group NewGroup = new D_Group();
		ArrayList StayBehind = new ArrayList();
		foreach (DrawingObject o in DrawingObjectList) 
		{
			// Each selected top-level object is unselected and moved into the group in draw order;
			// embedded or master objects are not grouped on their own.
			if (o.IsSelected()) { o.Unselect(true, null); NewGroup.AddObject(o);}
			else { StayBehind.Add(o); }
		}
		// Unselected objects keep their relative order; when nothing was selected this is just an
		// equal copy, and null is returned.
		DrawingObjectList = StayBehind;
		// The new group goes on top of the stack and becomes the selection.
		if (NewGroup.GetNumObjects() != 0) { NewGroup.SetSelected();  Add(NewGroup); return NewGroup; }
		return null;
	}
	public bool DeleteSelectedObject()
	{
		DrawingObject o = null;
		// The loop keeps overwriting o, so only the last selected object in draw order is removed.
		foreach(DrawingObject p in DrawingObjectList) { if (p.IsSelected())			{ o = p;	}		}
		if (o != null) { DrawingObjectList.Remove(o);  return true; }
		return false;
	}
	public DrawingObject GetSelectedObject()
	{
		// For each top-level object it checks the object, then its embedded object, then its
		// master object, and returns the first selected one it meets.
		foreach(DrawingObject p in DrawingObjectList)
		{
			if (p.IsSelected())			{ return p;	}
			if ((p.GetEmbeddedObject() != null) && (p.GetEmbeddedObject().IsSelected()))	{ return p.GetEmbeddedObject(); }
			if ((p.GetMasterObject() != null) && (p.GetMasterObject().IsSelected()))	{ return p.GetMasterObject(); }
		}
		return null;
	}
	
	/// <summary>
	/// Collects in the same order as GetSelectedObject, so the first element matches that method's
	/// result.
	/// </summary>
	public ArrayList GetSelectedObjects()
	{
		ArrayList Sel = new ArrayList();
		foreach (DrawingObject p in DrawingObjectList)
		{
			if (p.IsSelected()) { Sel.Add(p); }
			if ((p.GetEmbeddedObject() != null) && (p.GetEmbeddedObject().IsSelected())) { Sel.Add(p.GetEmbeddedObject()); }
			if ((p.GetMasterObject() != null) && (p.GetMasterObject().IsSelected())) { Sel.Add(p.GetMasterObject()); }
		}
		return Sel;
	}
	
	/// <summary>
	/// Counts exactly what GetSelectedObjects collects, so both give the same number.
	/// </summary>
	public int GetNumSelectedObjects()
	{
		int nCount = 0;
		foreach(DrawingObject po in DrawingObjectList) 
		{
			if (po.IsSelected())			{ nCount++;		} 
			DrawingObject pe = po.GetEmbeddedObject();
			if ((pe != null) && (pe.IsSelected()))		{ nCount++;		} 
			DrawingObject pm = po.GetMasterObject();
			if ((pm != null) && (pm.IsSelected()))		{ nCount++;		} 
		}
		return nCount;
	}

    /// <summary>
    /// Finds the top-level object whose embedded object is obj; returns null if obj itself appears
    /// at top level before such a container, or if no entry holds it.
    /// </summary>
    public DrawingObject getOuterObject(DrawingObject obj)
    {
        foreach (DrawingObject o in DrawingObjectList)
        {
            if (o == obj) { return null; }
            if (o.GetEmbeddedObject() == obj) { return o; }
        }
        return null;
    }


public D_Grid getGridObject()
{
	foreach (DrawingObject o in DrawingObjectList)
	{
		if (o is D_Grid) { return (D_Grid)o; }
	}
	return null;
}
	public void	DrawSelection(DrawTrasformation DM, Graphics graphicsObj)
	{
		if (!m_bVisible) { return; }

		foreach (DrawingObject o in DrawingObjectList)
		{
			o.DrawSelection(DM, graphicsObj);
		}
	}


	public void	DrawLightImmuneBitmap(Bitmap LightImmuneImage)
	{
		if (!m_bVisible) { return; }

		foreach (DrawingObject o in DrawingObjectList)
		{
			// An exception from one object is logged and the loop continues, so the remaining
			// objects still draw.
			try { o.DrawLightImmuneBitmap(LightImmuneImage,0,0); } catch (Exception e) { Program.Log(e.Message);  }
		}
	}
	public	virtual void	DrawOnTerrain(DrawTrasformation DM, Graphics graphicsObj)
	{
		if (!m_bVisible) { return; }

		foreach (DrawingObject o in DrawingObjectList)
		{
			try { o.DrawOnTerrain(DM, graphicsObj); } catch (Exception e) { Program.Log(e.Message);  }
		}
	}
	/// <summary>
	/// Unlocked layers draw straight onto the target each time. Locked ones render once into
	/// m_bmpLayer at zoom 100 over the whole document, then only scale that bitmap.
	/// </summary>
	public virtual void Draw(DrawTrasformation DT, Graphics graphicsObj, bool bDrawLights=true)
	{
		if (!m_bVisible) { return; }
		if (!m_bLocked)	{ DrawOnGraphics(DT, graphicsObj, bDrawLights); return; }
		
		if (m_bResetbmpUponRedraw || (m_bmpLayerLights != bDrawLights)) { ResetLayerbmp(); }
		if (m_bmpLayer == null)
		{ 
			// Maps the document 1:1: panel size equals document size and the centre is the
			// document's middle, so bitmap pixels line up with map coordinates.
			DrawTrasformation bmpDT = new DrawTrasformation();
			bmpDT.SetPanelSize(DT.GetDocumentSize());
			bmpDT.SetDocumentSize(DT.GetDocumentSize());
			bmpDT.SetDrawCenter(DT.GetDocumentSize().Width/2, DT.GetDocumentSize().Height/2);
			bmpDT.SetZoom(100);
			PrepareLayerBmp(bmpDT, bDrawLights);
		}
		if (m_bmpLayer != null)
		{ 									
			// The whole document rectangle is converted with DT.MtS_R and the cached bitmap is
			// stretched into it, following the current zoom and pan.
			Rectangle src = DT.MtS_R(new Rectangle(0,0,DT.GetDocumentSize().Width, DT.GetDocumentSize().Height));
			graphicsObj.DrawImage(m_bmpLayer, src);
			// Cleared only here, so a pending reset stays in force until a cached image is
			// actually painted.
			m_bResetbmpUponRedraw = false;
		}
	}

	protected void PrepareLayerBmp(DrawTrasformation DM, bool bDrawLights)
	{
		ResetLayerbmp();
		Size DocSize = DM.GetDocumentSize();
		// Sized to the full document in map pixels, independent of the on-screen zoom.
		m_bmpLayer = new System.Drawing.Bitmap(DocSize.Width, DocSize.Height);
		Graphics graphicsObj = Graphics.FromImage(m_bmpLayer);
		DrawOnGraphics(DM, graphicsObj, bDrawLights);
		// Recorded so that Draw can detect a later call with the other lights setting.
		m_bmpLayerLights = bDrawLights;
	}
	
	/// <summary>
	/// Two passes: each object that isn't an L_Generic is drawn with false; then, if bDrawLights,
	/// every object is drawn again with true, so lights land over all non-light objects whatever
	/// their list position.
	/// </summary>
	protected void DrawOnGraphics(DrawTrasformation DM, Graphics graphicsObj, bool bDrawLights)
	{

		// first all the objects that arent lights
		foreach (DrawingObject o in DrawingObjectList)
		{
            if (!(o is L_Generic))
            {
                try { o.Draw(DM, graphicsObj,false); } catch (Exception e) { Program.Log(e.Message); }
            }

		}

		// then all the lights 
		if (bDrawLights)
		{
			foreach (DrawingObject o in DrawingObjectList)
			{
				try { o.Draw(DM, graphicsObj, true); } catch (Exception e) { Program.Log(e.Message);  }
			}
		}

	}

	/// <summary>
	/// Appends to the caller's list without clearing it; top-level and embedded lights are
	/// included, master objects are not.
	/// </summary>
	public void AddLights(List<L_Generic> LightList)
	{
		foreach (DrawingObject o in DrawingObjectList)
		{
			if (o is L_Generic) { LightList.Add((L_Generic)o); }
		
			DrawingObject oe = o.GetEmbeddedObject();
			if (oe != null) 
			{
				if (oe is L_Generic) { LightList.Add((L_Generic)oe); }
			}
		}
	}
	/// <summary>
	/// Copies both bitmaps into byte arrays, edits the map array, then writes it back once and
	/// unlocks, avoiding per-pixel GetPixel and SetPixel calls.
	/// </summary>
	public static void Activate(Bitmap MapBitmap, Bitmap LightImmuneImage, List<L_Generic> LightList)
	{
		// Lock the bitmap's bits.  
		BitmapData bmpdataMap, bmpdataLight;
		
		Rectangle rect = new Rectangle(0, 0, MapBitmap.Width, MapBitmap.Height);
		// Format32bppArgb stores 4 bytes per pixel in B, G, R, A order; Stride is the row length
		// in bytes, including any padding.
		bmpdataMap		= MapBitmap.LockBits(rect, ImageLockMode.ReadWrite ,PixelFormat.Format32bppArgb);
		byte[] Map		= new byte[bmpdataMap.Stride * bmpdataMap.Height];
		Marshal.Copy(bmpdataMap.Scan0, Map, 0, Map.Length);

		rect = new Rectangle(0, 0, LightImmuneImage.Width,LightImmuneImage.Height);
		bmpdataLight	= LightImmuneImage.LockBits(rect, ImageLockMode.ReadOnly ,PixelFormat.Format32bppArgb);
		byte[] Lightimg	= new byte[bmpdataLight.Stride * bmpdataLight.Height];
		Marshal.Copy(bmpdataLight.Scan0, Lightimg, 0, Lightimg.Length);
		// The immune image is only read, so it is unlocked as soon as its bytes are copied; the
		// map stays locked until its new bytes are written back.
		LightImmuneImage.UnlockBits(bmpdataLight);


		for (int x=0; x < bmpdataMap.Width; x++)
		{
			for (int y = 0; y < bmpdataMap.Height; y++)
			{
				// compare the Random Map pixel with the light inumne layer pixel
				byte mapB = Map[y*bmpdataMap.Stride + x*4 + 0];
				byte mapG = Map[y*bmpdataMap.Stride + x*4 + 1];
				byte mapR = Map[y*bmpdataMap.Stride + x*4 + 2];
				byte mapA = Map[y*bmpdataMap.Stride + x*4 + 3];
				
				// Indexed with the map's stride and loop bounds, so LightImmuneImage must match
				// MapBitmap in width, height and stride.
				byte immuneB = Lightimg[y*bmpdataMap.Stride + x*4 + 0];
				byte immuneG = Lightimg[y*bmpdataMap.Stride + x*4 + 1];
				byte immuneR = Lightimg[y*bmpdataMap.Stride + x*4 + 2];
				byte immuneA = Lightimg[y*bmpdataMap.Stride + x*4 + 3];

				// A pixel is lit when the immune image is fully transparent there or has any
				// non-black colour; only opaque black pixels keep their original map value.
				if (immuneA == 0 || immuneG + immuneR+ immuneB != 0)
				{
				// Example: an immune pixel with A=255 and R=G=B=0 never reaches here, while A=0 or
				// a colour such as R=10 does; the channel sum is an int, so it cannot wrap.
				Color Out	= Color.FromArgb(mapA,mapR,mapG,mapB);

				// Lights apply in list order, each receiving the colour the previous one returned,
				// so the order of LightList can change the result.
				foreach (L_Generic Light in LightList) { Out = Light.ActivateLight(x,y, Out); }
				
				

                Map[y*bmpdataMap.Stride + x*4 + 0] = Out.B;
                Map[y * bmpdataMap.Stride + x * 4 + 1] = Out.G;
                Map[y * bmpdataMap.Stride + x * 4 + 2] = Out.R;
                Map[y * bmpdataMap.Stride + x * 4 + 3] = Out.A;
				}
			}
		}


		// Writes the whole modified array back over the locked map bits before unlocking.
		Marshal.Copy(Map, 0, bmpdataMap.Scan0, Map.Length);
		MapBitmap.UnlockBits(bmpdataMap);
	}
	
	// select / hit test
	public bool UnselectAll(DrawingObject pObjException=null)
	{
		// |= evaluates both sides, so Unselect runs on every object even after one has reported a
		// change.
		bool changed = false;
		foreach (DrawingObject p in DrawingObjectList) { changed |= p.Unselect(true,pObjException); }
		return changed;
	}
	public bool SelectObject(DrawingObject p, bool AddSelection = false)
	{
		if (p == null) { return false; }
		bool changed = false;
		// Unless adding to the selection, other objects are cleared first, with p passed as
		// Unselect's exception argument.
		if (!AddSelection) { changed |= UnselectAll(p); }
		changed |= p.SetSelected();
		return changed;
	}

	public bool SelectObjectInObject(DrawingObject p)
	{
		if (p == null) { return false; }
		bool changed = false;
		changed |= UnselectAll(p);
		changed |= p.SetSelected();
		return changed;
	}
	public bool SelectObject(int nObject, bool AddSelection = false)
	{
		// An index outside the list throws from the ArrayList.
		DrawingObject p =  (DrawingObject)DrawingObjectList[nObject];
		return SelectObject(p,AddSelection);
	}


	public void SetObjectInvisible(int nObject, bool bInvisible)
	{
		DrawingObject p =  (DrawingObject)DrawingObjectList[nObject];
		if (p == null) { return; }
		SetObjectInvisible(p, bInvisible);
	}

	public void SetObjectInvisible(DrawingObject o, bool bInvisible)
	{
		if (o==null) { return; }
		o.Invisible = bInvisible;
	}

	public void ShrinkSelectedObject(int deltawidth, int deltatheigth)
	{
		// Only selected top-level objects shrink; selected embedded or master objects are left as
		// they are.
		foreach (DrawingObject p in DrawingObjectList)
		{
			if (p.IsSelected())
			{ p.Shrink(deltawidth, deltatheigth); }
		}
	}
	public void MoveSelectedObjects(int deltax, int deltay)
	{
		foreach (DrawingObject p in DrawingObjectList)
		{
			if (p.IsSelected())
			{ p.Move(deltax,deltay); }
		}
	}
	public void MoveAllObjects(int deltax, int deltay)
	{
		foreach (DrawingObject p in DrawingObjectList)	{ p.Move(deltax,deltay); }
		
	}
	/// <summary>
	/// Exact, case-sensitive match on top-level names; the first match wins, and -1 means none.
	/// </summary>
	public	int ObjectPositionByName(string name)
	{
		for (int i=0; i<DrawingObjectList.Count; i++)
		{
			DrawingObject p = (DrawingObject)DrawingObjectList[i];
			string s = p.GetName();
			if (s == name) { return i; }
		}
		return -1;
	}
	public	Point GetSnapPoint(Point originalCoord)
	{
		// (-1,-1) means no snap found yet, and it is also the result when no object can snap.
		Point CurrentSnap = new Point(-1,-1);
		foreach (DrawingObject p in DrawingObjectList)
		{
			if (p.HasSnapCapability())
			{
				Point thisone = p.GetSnapCoord(originalCoord);
				// && binds tighter than ||, so the first candidate is always taken and later ones
				// only when strictly closer; on a tie the earlier object keeps the snap.
				if ((CurrentSnap.X == -1) && (CurrentSnap.Y == -1) ||  
					(DrawTrasformation.P2P_Distance(thisone, originalCoord) <DrawTrasformation.P2P_Distance(CurrentSnap, originalCoord) ) )
				{
					CurrentSnap = thisone;
				}
			}
		}
		return CurrentSnap;
	}

	public DrawingObject HitTest (DrawTrasformation DT, int MapX, int MapY)
	{
		// Locked layers can't be hit. Objects are tested from index 0, so the first hit in draw
		// order, the one furthest behind, wins.
		if (m_bLocked) { return null; }

		foreach (DrawingObject p in DrawingObjectList)
		{
			bool hit = p.HitTest(DT, MapX, MapY);
			if (hit) { return p; }
		}
		return null;
	}

    public DrawingObject ConvertToFreeBitmap(DrawingObject o)
    {
        int nObject = GetDrawingObjectPos(o);
        if (nObject != -1) { return ConvertToFreeBitmap(nObject); }
        return null;
    }
    public DrawingObject ConvertToBitmap(DrawingObject o)
    {
        int nObject = GetDrawingObjectPos(o);
        if (nObject != -1) { return ConvertToBitmap(nObject); }
        return null;
    }
	

	public DrawingObject ConvertToFreeBitmap(int nObject)
	{
		// The converted object replaces the entry at the same index, so draw order is kept and a
		// selected source gives a selected result; a null result leaves the list unchanged.
		if (nObject >= DrawingObjectList.Count) { return null; }

		DrawingObject p = (DrawingObject)DrawingObjectList[nObject];
		DrawingObject pOut = p.ConvertToFreeBitmap();
		if (pOut != null) 
		{ 
			if (p.IsSelected()) { pOut.SetSelected(); }
			DrawingObjectList[nObject] = pOut;   // swap it

			return pOut;
		}
		return null;
	}
	public DrawingObject ConvertToBitmap(int nObject)
	{
		if (nObject >= DrawingObjectList.Count) { return null; }

		DrawingObject p = (DrawingObject)DrawingObjectList[nObject];
		DrawingObject pOut = p.ConvertToRenderBitmap();
		if (pOut != null) 
		{ 
			if (p.IsSelected()) { pOut.SetSelected(); }
			DrawingObjectList[nObject] = pOut;   // swap it

			return pOut;
		}
		return null;
	}
	
	

	

	/// <summary>
	/// Each object the rectangle hits that isn't yet selected gets Select. Of the earlier
	/// selection, only the object GetSelectedObject returned before the loop can be unselected,
	/// when the rectangle misses it and AddSelection is false.
	/// </summary>
	public bool Select(DrawTrasformation DT,Rectangle mapRectangle, bool AddSelection)
	{
		if (m_bLocked) { return false; }
		bool bChanged = false;


		DrawingObject LastLocalSelected = GetSelectedObject();
		// select objects that are with in the rectangle

		for (int nObject = 0; nObject < DrawingObjectList.Count; nObject++)
		{
			DrawingObject o = (DrawingObject)DrawingObjectList[nObject];
			bool bNewSelection= o.HitTest(DT,mapRectangle);
			if (bNewSelection && !o.IsSelected()) { bChanged = o.Select(DT,mapRectangle); }
			if ((o == LastLocalSelected) && (!bNewSelection) && (!AddSelection)) { LastLocalSelected.Unselect(true, null); bChanged = true; }

		}
		return bChanged;
	}

	/// <summary>
	/// Tries objects from the top of the stack down, so the object drawn last is tried first.
	/// </summary>
	public bool Select(DrawTrasformation DT, int MapX, int MapY, bool AddSelection)
	{
		if (m_bLocked) { return false; }
		ArrayList OldSel = GetSelectedObjects();
		if (!AddSelection) { UnselectAll(); }
		
		int nObject;
		for (nObject = DrawingObjectList.Count-1; nObject >=0; nObject--)
		{

			DrawingObject o = (DrawingObject)DrawingObjectList[nObject];
			// A successful Select sets nObject to -2; the loop's decrement then makes it -3, which
			// ends the loop and marks a hit. Without a hit the loop ends at -1.
			if(o.Select(DT, MapX, MapY, AddSelection)) { nObject = -2;  }
 		}

		if (nObject == -3) { return  true; }


		// With no hit, a change is reported when the old and new selection lists differ in count
		// or order, e.g. after UnselectAll cleared an earlier selection.
		ArrayList NewSel = GetSelectedObjects();
		if (OldSel.Count != NewSel.Count) { return true; }
		
		for (nObject = 0; nObject < OldSel.Count; nObject++)
		{
			if (OldSel[nObject] != NewSel[nObject]) { return true; }
		}

		return false;
	}

	public DrawingObject MergeSelectedObject()
	{
		// Only shapes have a render to merge; selected lights stay as they are.
		ArrayList Selection = new ArrayList(GetSelectedObjects().OfType<D_Generic>().ToArray());
		if (Selection.Count == 0) { return null; }

		bool First = true;
		int min_x = 0;
		int min_y = 0;
		int max_x = 0;
		int max_y = 0;

		// The box uses each render's centre and half sizes with integer division; e.g. centre
		// (100,50) with a 40x20 render spans x 80..120 and y 40..60, and adding centre (130,50)
		// with 20x20 widens x to 140, giving a 60x20 bitmap.
		foreach (D_Generic obj in Selection)
		{
			Point Center = obj.GetCenter();
			Bitmap BmpObj = obj.GetFinalRenderBitmap();
			if (First)
			{
				min_x = Center.X - BmpObj.Width/2;
				min_y = Center.Y - BmpObj.Height/2;
				max_x = Center.X + BmpObj.Width/2;
				max_y = Center.Y + BmpObj.Height/2;
				First = false;
			}
			else
			{
				min_x = Math.Min(min_x,Center.X-BmpObj.Width/2);
				min_y = Math.Min(min_y,Center.Y-BmpObj.Height/2);
				max_x = Math.Max(max_x,Center.X+BmpObj.Width/2);
				max_y = Math.Max(max_y,Center.Y+BmpObj.Height/2);
			}

		}
		
		Bitmap bmpOut = new Bitmap(max_x-min_x, max_y - min_y);
		using  (Graphics graphicsObj = Graphics.FromImage(bmpOut))
		{
			foreach (D_Generic obj in Selection)
			{
				Point Center = obj.GetCenter();
				Bitmap BmpObj = obj.GetFinalRenderBitmap();
				// Each render is placed relative to the box's top-left corner, so in the example
				// the first lands at (0,0) and the second at (40,0).
				graphicsObj.DrawImage(BmpObj,Center.X-min_x-BmpObj.Width/2, Center.Y-min_y-BmpObj.Height/2);
			}

			D_FreeBitmap New_Obj = new D_FreeBitmap(bmpOut);
			// Placing the new object at the box's top-left corner puts the merged image where its
			// parts were.
			New_Obj.SetXY1(min_x,min_y);

			// Sources are removed from the top-level list; a source that was only embedded or a
			// master isn't in it, so Remove does nothing for it.
			foreach (DrawingObject obj in Selection) {	DeleteObject(obj);}
			// The merged bitmap goes on top of the stack and becomes the selection.
			Add(New_Obj);
			New_Obj.SetSelected();
			return New_Obj;

		}
	}
}
}
