/*
 * Records one undoable change to a map's objects or layers and can reverse it. A caller creates it
 * with the action type, then passes the state before the change to PreAction or PreActionLayer and
 * the result to PostAction or PostActionLayer. It also sets Pos where a position must be restored.
 * Object snapshots are paired by index, and a null on either side marks an object that did not
 * exist before or after the change. UndoAction replays the reverse through the Map, and
 * GetDescription labels it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using FantasyMaps.DrawingClasses;
using FantasyMaps.Lights;

namespace FantasyMaps.MapClasses
{
    public class MapAction
    {
        public enum ACTIONTYPE
        {
         ADD_OBJ=1, MODIFY_OBJ, DELETE_OBJ, MOVE_OBJ, ADD_LAYER, MODIFY_LAYER, DELETE_LAYER, MOVE_LAYER 
        }
         
       List<DrawingObject> OldObjectsList = new List<DrawingObject>();
       List<DrawingObject> NewObjectsList  = new List<DrawingObject>();

       Layer OldLayer  = null;
       Layer NewLayer = null; 

         int Pos = 0; // new position in Undo Action
       ACTIONTYPE m_eActionType; 

        public MapAction (ACTIONTYPE type)
        {
            m_eActionType = type; 
        }
        
       public string GetDescription()
        {
        string oldO= "";
        string newO = "";

        if (OldObjectsList.Count == 1) oldO=(OldObjectsList [0] !=null  ) ? OldObjectsList[0].GetName() : "Unknown" ; 
        if (NewObjectsList .Count == 1) newO=(NewObjectsList [0] !=null  ) ? NewObjectsList[0].GetName() : "Unknown" ; 

            // With exactly one old entry, the object switch applies. With no entries, the action
            // is read as a layer action, whose label needs NewLayer or OldLayer to be set; object
            // actions with no entries get an empty label.
            if (OldObjectsList.Count >1) return "Multiple Objects Change : "+ OldObjectsList.Count   + " objects..";

            string retVal = "";
            if (OldObjectsList.Count == 1)
            {
                switch (m_eActionType)
                {
                    case ACTIONTYPE.ADD_OBJ:  retVal = "Object Insert : " + newO; break;
                    case ACTIONTYPE.DELETE_OBJ:retVal = "Object Delete : " + oldO; break;
                    case ACTIONTYPE.MODIFY_OBJ: retVal = "Object Modify : " + oldO; break;
                    case ACTIONTYPE.MOVE_OBJ: retVal = "Object in Layer Position : " + newO; break;
                }
                return retVal;
            }

                 switch (m_eActionType)
                {
                    case ACTIONTYPE.ADD_LAYER:retVal = "Layer Insert : " + NewLayer.GetName(); break;
                    case ACTIONTYPE.MODIFY_LAYER: retVal = "Layer Modify : " + NewLayer.GetName(); break;
                    case ACTIONTYPE.DELETE_LAYER: retVal = "Layer Delete : " + OldLayer.GetName(); break;
                    case ACTIONTYPE.MOVE_LAYER: retVal = "Layer Position : " + OldLayer.GetName(); break;
                }
                return  retVal;
         }

        public void SetPos(int p)
        {
          Pos=p  ; 
        }
        public void PreAction(DrawingObject o)
        {
            // Only a modification clones the object, so later edits to the live object leave the
            // snapshot untouched. Add, delete and move keep the reference itself.
            if (m_eActionType == ACTIONTYPE.MODIFY_OBJ) OldObjectsList.Add(o==null ?o : o.Clone());
             else OldObjectsList.Add(o);
        }
        public void PostAction(DrawingObject o)
        {
              NewObjectsList.Add(o);
        }

        public void PreActionLayer(Layer l)
        {
            // A modified layer is copied into a fresh Layer for the same reason, while other layer
            // actions keep the live reference.
            if (m_eActionType == ACTIONTYPE.MODIFY_LAYER) 
            {OldLayer = new Layer(); OldLayer.CloneFrom(l) ;
            }
 
            else OldLayer = l;
        }

        public void PostActionLayer(Layer l)
        {
            NewLayer = l;
        }
        
        public int ObjectCount
        {
            get { return OldObjectsList.Count; }
        }

        public void UndoAction(Map pMap)
        {
            if (pMap == null) return ;

            //turn undo off
            pMap.SetUndoPause ();

            //Undo pieces
            if (m_eActionType == ACTIONTYPE.ADD_LAYER) pMap.DeleteLayer(NewLayer);
            if (m_eActionType == ACTIONTYPE.DELETE_LAYER) pMap.AddLayer(OldLayer, Pos);            
            if (m_eActionType == ACTIONTYPE.MOVE_LAYER) pMap.ChangeLayerPosition (OldLayer,Pos);
            // The snapshot is copied into the live layer in place rather than swapping a layer in
            // the map.
            if (m_eActionType == ACTIONTYPE.MODIFY_LAYER) NewLayer.CloneFrom(OldLayer) ;

            // Only index pairs present in both lists are undone. A null old entry means an added
            // object, which is deleted. A null new entry means a deleted one, which is unselected
            // and re-added to OldLayer. Otherwise Unclone restores the old state into the live
            // object in place.
            if (m_eActionType == ACTIONTYPE.ADD_OBJ || m_eActionType == ACTIONTYPE.DELETE_OBJ || m_eActionType == ACTIONTYPE.MODIFY_OBJ) 
                for (int i = 0, l = Math.Min(OldObjectsList .Count ,NewObjectsList.Count); i < l; i++)
                    // For each pair of objects in snapshots
                    {
                        DrawingObject oldO = OldObjectsList[i], newO = NewObjectsList[i];
                        if (oldO == null) { pMap.DeleteObject(newO); continue; }
                        if (newO == null) { oldO.Unselect(true); pMap.AddObject(OldLayer, oldO, -1); continue; }

                        //clone old data to corresponding "new" object
                        newO.Unclone(oldO);                       
                    }

            // Moves use only the first old object and the position given to SetPos.
            if (m_eActionType == ACTIONTYPE.MOVE_OBJ) pMap.ChangeObjectPosition (OldObjectsList [0],Pos);

            //turn undo on
            pMap.ResetUndoPause(); 
        }
    }
}
