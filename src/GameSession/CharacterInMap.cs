/*
 * Acts as a map token for a campaign character: it draws the icon, aura, status bars and effect
 * icons, and gates the token's movement. Most values (name, status values and maxima, aura,
 * movement rate, icon, sight) are not stored here. GetBaseCharacter reads and writes them either
 * on a private embedded Character or on the campaign character found by guid. The four effect
 * flags and the movement token are kept on this instance. Every setter that really changes a value
 * calls OnChangeCharacterStatus, which notifies the current campaign. The token is saved in two
 * formats, an XmlElement pair and a streamed XmlWriter/XmlReader pair, and each pair must keep its
 * read order in step with its write order.
 */
using System;
using System.Drawing;

using System.Xml;
using System.Windows.Forms;

using FantasyMaps.DrawingClasses;
using FantasyMaps.DragManagementEngine;


namespace FantasyMaps.GameSession
{
    public class CharacterInMap : D_Generic
    {
        //Linked Character 
        protected System.Guid BaseCharacterGuid = System.Guid.Empty;

        /// <summary>
        /// When set, this is a private copy, either cloned in the constructor or read from XML, and
        /// it takes priority over the campaign lookup. When null, every access goes through
        /// BaseCharacterGuid.
        /// </summary>
        protected Character BaseCharacter = null;
 
        //effetto che modifica la visualizzazione del personaggio 
        bool m_bChrInvisible = false;

        //effetto che modifica la visualizzazione del personaggio
        bool m_bChrDead = false;

        //effetto che modifica la visualizzazione del personaggio
        bool m_bChrBlocked = false;

        //effetto che modifica la visualizzazione del personaggio
        bool m_bChrSleeping = false;

        //flag che mi indica se il movimento del token è attivo 
        bool m_bMovementActive = false;

        // ritorna un pointer al personaggio base associato se esiste.. altrimenti ritorna  null
        public Character GetBaseCharacter()
        {
            // Nothing is cached. Each call either returns the embedded copy or does a fresh lookup
            // in the campaign by guid.
            if (BaseCharacter != null)
                return BaseCharacter;

            // Only CurrentCampaign is checked here. Program.MF itself must already exist.
            if (Program.MF.CurrentCampaign == null)
                return null;
            return Program.MF.CurrentCampaign.GetCharacter(BaseCharacterGuid);
        }

        /// <summary>
        /// True when the token refers to a campaign character instead of carrying its own copy.
        /// Draw shows the movement dot only for these tokens.
        /// </summary>
        public bool IsUnique
        {
            get
            {
                return BaseCharacter == null;
            }
        }

        //
        //Accessor functions... 
        //
        public override string GetName()
        {
            Character oC = GetBaseCharacter();
            if (oC == null)
                return "";

            return oC.Name;
        }

        public override void SetName(string sName)
        {
            Character oC = GetBaseCharacter();
            if (oC != null)
            {
                // The comparison is made before the assignment, so a campaign notification goes
                // out only when the name actually changes.
                bool bChanged = (oC.Name != sName);
                oC.Name = sName;

                if (bChanged)
                    OnChangeCharacterStatus();
            }
        }
        public Int32 Status1
        {
            get
            {
                Character oC = GetBaseCharacter();
                if (oC != null)
                    return oC.Status1Value;

                return 0;
            }
            set
            {
                Character oC = GetBaseCharacter();
                // bChanged stays false when there is no character, so a write without a character
                // is dropped and sends no notification. The other forwarded properties below work
                // the same way, and their getters fall back to 0.
                bool bChanged = (oC != null && oC.Status1Value != value);
                if (oC != null)
                    oC.Status1Value = value;

                if (bChanged)
                    OnChangeCharacterStatus();
            }
        }

        public Int32 Status2
        {
            get
            {
                Character oC = GetBaseCharacter();
                if (oC != null)
                    return oC.Status2Value;

                return 0;
            }
            set
            {
                Character oC = GetBaseCharacter();
                bool bChanged = (oC != null && oC.Status2Value != value);
                if (oC != null)
                    oC.Status2Value = value;

                if (bChanged)
                    OnChangeCharacterStatus();
            }
        }

        /// <summary>
        /// Draw uses this value directly as the ellipse radius in the zoom-scaled local coordinates
        /// centered on the token. A value of 0 or less draws no aura.
        /// </summary>
        public Int32 AuraRadius
        {
            get
            {
                Character oC = GetBaseCharacter();
                if (oC != null)
                    return oC.AuraRadius;

                return 0;
            }
            set
            {
                Character oC = GetBaseCharacter();
                bool bChanged = (oC != null && oC.AuraRadius != value);
                if (oC != null)
                    oC.AuraRadius = value;

                if (bChanged)
                    OnChangeCharacterStatus();
            }
        }

        public Color AuraColor
        {
            get
            {
                Character oC = GetBaseCharacter();
                if (oC != null)
                    return oC.AuraColor;

                // Black is only a fallback. Draw never reaches it, because with no character the
                // radius is 0 and the aura is skipped.
                return Color.Black;
            }
            set
            {
                Character oC = GetBaseCharacter();
                bool bChanged = (oC != null && oC.AuraColor != value);
                if (oC != null)
                    oC.AuraColor = value;

                if (bChanged)
                    OnChangeCharacterStatus();
            }
        }

        /// <summary>
        /// A maximum of 0 or less hides the first bar in Draw, which also keeps Draw from dividing
        /// by zero.
        /// </summary>
        public Int32 Status1Max
        {
            get
            {
                Character oC = GetBaseCharacter();
                if (oC != null)
                    return oC.Status1Max;

                return 0;
            }
            set
            {
                Character oC = GetBaseCharacter();
                bool bChanged = (oC != null && oC.Status1Max != value);
                if (oC != null)
                    oC.Status1Max = value;

                if (bChanged)
                    OnChangeCharacterStatus();
            }
        }
        public Int32 Status2Max
        {
            get
            {
                Character oC = GetBaseCharacter();
                if (oC != null)
                    return oC.Status2Max;

                return 0;
            }
            set
            {
                Character oC = GetBaseCharacter();
                bool bChanged = (oC != null && oC.Status2Max != value);
                if (oC != null)
                    oC.Status2Max = value;

                if (bChanged)
                    OnChangeCharacterStatus();
            }
        }

        /// <summary>
        /// Does nothing when no character is linked.
        /// </summary>
        public void SetIcon(Bitmap icon)
        {
            Character oC = GetBaseCharacter();
            if (oC != null)
                oC.SetIcon(icon);
        }

        public Bitmap GetIcon()
        {
            Character oC = GetBaseCharacter();

            if (oC == null)
                return null;

            return oC.GetIcon();
        }

        public Bitmap GetIconTS()
        {
            Character oC = GetBaseCharacter();

            if (oC == null)
                return null;

            return oC.GetIconTS();
        }
        /// <summary>
        /// Reads the sight value from the linked character, or 0 when there is none.
        /// </summary>
        public Int32 SightRadius()
        {

            Character oC = GetBaseCharacter();
            if (oC != null)
                return oC.SightRadius;

            return 0;
        }

        /// <summary>
        /// The four effect flags belong to this token, not to the Character. Two tokens that share
        /// one campaign character can therefore show different effects. Setting a flag only changes
        /// which icons Draw shows; it does not hide the token.
        /// </summary>
        public bool ChrInvisible
        {
            get
            {
                return m_bChrInvisible;
            }
            set
            {
                bool bChanged = (m_bChrInvisible != value);
                m_bChrInvisible = value;
                if (bChanged)
                    OnChangeCharacterStatus();
            }
        }

        public bool ChrDead
        {
            get
            {
                return m_bChrDead;
            }
            set
            {
                bool bChanged = (m_bChrDead != value);
                m_bChrDead = value;
                if (bChanged)
                    OnChangeCharacterStatus();
            }
        }

        public bool ChrBlocked
        {
            get
            {
                return m_bChrBlocked;
            }
            set
            {
                bool bChanged = (m_bChrBlocked != value);
                m_bChrBlocked = value;
                if (bChanged)
                    OnChangeCharacterStatus();
            }
        }

        public bool ChrSleeping
        {
            get
            {
                return m_bChrSleeping;
            }
            set
            {
                bool bChanged = (m_bChrSleeping != value);
                m_bChrSleeping = value;
                if (bChanged)
                    OnChangeCharacterStatus();
            }
        }

        /// <summary>
        /// HELPER FUNCTIONS 
        /// </summary>
        private CampaignMap GetCampaignMap()
        {
            // GetCurrentCanvas is called on Program.MF without a null check. The method returns
            // null when the current canvas is not a CampaignMap, including when it is null.
            MapClasses.Canvas C = Program.MF.GetCurrentCanvas();
            if (C is CampaignMap) return (CampaignMap)C;
            return null;
        }

        /// <summary>
        /// The value is compared against CalculateDistance, so it is measured in grid squares, not
        /// pixels.
        /// </summary>
        public float MovementRate
        {
            get
            {
                Character oC = GetBaseCharacter();
                if (oC != null)
                    return oC.MovementRate;

                return 0;
            }
            set
            {
                Character oC = GetBaseCharacter();
                bool bChanged = (oC != null && oC.MovementRate != value);
                if (oC != null)
                    oC.MovementRate = value;

                if (bChanged)
                    OnChangeCharacterStatus();
            }
        }


        /// <summary>
        /// Pixels per grid square. Without a campaign map it falls back to 15, so a distance of 150
        /// pixels counts as 10 squares.
        /// </summary>
        protected float GetFinalRateo()
        {
            CampaignMap CM = GetCampaignMap();

            if (CM == null)
                return 15;

            return CM.GetFinalScale();  // numero di pixel per quad 
        }


        /// <summary>
        /// The checks run in this order: no campaign map allows the move; a non-client allows it;
        /// FREE allows it; BLOCKED refuses it. Any other movement type needs an active movement
        /// token and a distance within MovementRate. Example: with a scale of 30, a target 90
        /// pixels away is 3 squares, which a rate of 3 allows because the test is strictly greater.
        /// </summary>
        public bool CanMoveTo(Point MapDest)
        {
            CampaignMap CM = GetCampaignMap();

            if (CM == null)
                return true;    // non me ne sono le mappe stanno prendendo un po di tempo.. 

            if (!Program.IsClient) // se non è il client che controlla ... non mi preoccupo .. qualiasi cosa accada ...
                return true;

            if (CM.MovementType == CampaignMap.MOVEMENT_TYPE.FREE)
                return true;

            if (CM.MovementType == CampaignMap.MOVEMENT_TYPE.BLOCKED)
                return false;

            if (!m_bMovementActive)
                return false;

            float DIST = CalculateDistance(MapDest);

            if (DIST > this.MovementRate)
                return false;

            return true;
        }


        /// <summary>
        /// Measures from the token's center, not from its XY1 corner, then divides by the map scale
        /// to get squares.
        /// </summary>
        public float CalculateDistance(Point MapDest)
        {
            Point Start = GetCenterPoint();

            float rDist = DrawTrasformation.P2P_Distance(Start, MapDest);

            float RateoMapCalc = rDist / GetFinalRateo();
            return RateoMapCalc;
        }

        /// <summary>
        /// Notifies the campaign only when the token goes from inactive to active.
        /// </summary>
        public void ActivateMovement()
        {
            bool bChanged = false;
            if (!m_bMovementActive)
                bChanged = true;

            m_bMovementActive = true;

            if (bChanged)
                OnChangeCharacterStatus();
        }
        public void DeactivateMovement()
        {
            bool bChanged = false;
            if (m_bMovementActive)
                bChanged = true;

            m_bMovementActive = false;

            if (bChanged)
                OnChangeCharacterStatus();
        }

        /// <summary>
        /// Any position change reported by the base clears the movement token, so one move uses up
        /// the token.
        /// </summary>
        public override void OnChangePosition()
        {
            base.OnChangePosition();

            DeactivateMovement();
        }
        /// <summary>
        /// baseChar must not be null because its guid is read directly. With Clone set to true the
        /// token gets its own copy and IsUnique becomes false; otherwise only the guid is kept and
        /// values live in the campaign.
        /// </summary>
        public CharacterInMap(Character baseChar, bool Clone = false)
        {
            // Binds the insertion helper and the drag helper to this token. Each constructor sets
            // both.
            m_oGME = new INS_SingleClick(this);
            m_oDME = new GRB_Character(this);

            Width = 50;
            Height = 50;
            BaseCharacterGuid = baseChar.CharGuid;

            if (Clone == true)
                BaseCharacter = baseChar.Clone();

            return;
        }
        public CharacterInMap()
        {
            m_oGME = new INS_SingleClick(this);
            m_oDME = new GRB_Character(this);

            Width = 50;
            Height = 50;
            BaseCharacterGuid = System.Guid.Empty;
            BaseCharacter = null;
            return;
        }

        /// <summary>
        /// The movement panel is offered only on a client. The character panel is always shown, and
        /// any other id is left to the base class.
        /// </summary>
        public override bool GetPropertyPanelVisible(PropertyPanel_Id id)
        {
            if (id == PropertyPanel_Id.CHAR_MOVEMENT && Program.IsClient)
                return true;

            if (id == PropertyPanel_Id.CHAR_IN_MAP)
                return true;

            return base.GetPropertyPanelVisible(id);

        }

        //Hit test 
        public override bool HitTest(DrawTrasformation DT, int MapX, int MapY)
        {
            // m_bInvisible is the base object's hidden state. The ChrInvisible effect flag does
            // not affect hit testing.
            if (m_bInvisible == true)
                return false;

            Point p = new Point(MapX, MapY);

            // The point is rotated back into the token's frame, so a rotated token can be tested
            // against its unrotated rectangle.
            Point final_p = GetUnrotatedPoint(p);

            Rectangle R = GetPositiveRectangle();

            if (DrawTrasformation.InsideRectangle(final_p, R))
                return true;

            // When the token is selected, a hit on a drag handle also counts.
            if ((m_bSelected == true && m_oDME.HitTest(DT, MapX, MapY) == true))
                return true;

            return false;
        }
        public override void Draw(DrawTrasformation DT, Graphics graphicsObj, bool bDrawEmbeddedObject = false)
        {
            if (m_bInvisible == true)
                return;

            if (DT == null)
                return;

            
            Rectangle R_ContainingRectangle = GetContainingRectangle();

            Rectangle R_Rectangle = GetRectangle();
            // Only the screen center of this rectangle is used for drawing. The rectangle itself
            // is drawn only in debug mode.
            Rectangle R_RectangleWS = DT.MtS_R(R_Rectangle);  // mi dice dove andare a disegnare rispetto alla prospettiva attuale 
            
            // mantengo in realtà la SIZE ... non la POSIZIONE a questo punto ... 
            R_ContainingRectangle.X = R_Rectangle.X;
            // After this line the containing rectangle has the model rectangle's width but keeps
            // its own height. Only its Width and Height are used below, to size the bars and the
            // movement dot.
            R_ContainingRectangle.Width = R_Rectangle.Width;

            //Agisco direttamente sulla matrice di trasformazione .. in questo momento...
            Point ptCenter = DrawTrasformation.GetCenterPoint(R_RectangleWS);
            // The origin moves to the token's screen center and the scale is set to the zoom.
            // Everything below is therefore drawn in map-sized units around (0,0): a width of 50
            // spans -25 to 25.
            graphicsObj.TranslateTransform(ptCenter.X, ptCenter.Y);
            graphicsObj.ScaleTransform(DT.GetZoomF(), DT.GetZoomF());



            //
            // disegno l'alone (se attivo...) in Underlying 
            //
            if (AuraRadius > 0) 
            {
                // The aura, both bars and the movement dot are drawn only when bDrawEmbeddedObject
                // is true. The icon and the effect icons are always drawn.
                if (bDrawEmbeddedObject == true)
                {
                    Color _clr = AuraColor;
                    // Caps the aura's opacity. An opaque color at alpha 255 is redrawn at 80, and
                    // one at alpha 50 stays as it is. Alphas from 61 to 80 are moved to exactly
                    // 80.
                    if (_clr.A > 60)
                        _clr = Color.FromArgb(80, AuraColor); // limite ...

                    SolidBrush sB = new SolidBrush(_clr);

                    graphicsObj.FillEllipse(sB, -1 * AuraRadius, -1 * AuraRadius, 2 * AuraRadius, 2 * AuraRadius);
                }
            }

            //
            //Disegno oggetto
            //
            graphicsObj.RotateTransform(Angle);
            
            // The rotation set just above applies only to the icon or its placeholder. It is
            // undone right after, so the bars, the dot and the effect icons stay upright.
            Bitmap icon = GetIcon();
            if (icon != null)
            {
                graphicsObj.DrawImage(icon, R_Rectangle.Width / -2, R_Rectangle.Height / -2, R_Rectangle.Width, R_Rectangle.Height);
            }
            else
            {
                graphicsObj.DrawRectangle(new Pen(Color.Red), (R_Rectangle.Width / -2), (R_Rectangle.Height / -2), R_Rectangle.Width, R_Rectangle.Height);
            }
            //ripristino la matrice di rotazione .. 
            graphicsObj.RotateTransform(-1 * Angle);

            
            // offset point base status bar
            // la vita la disegno appena sopra ..
            int iStatusOffset = R_Rectangle.Height / 10;
            // The bar thickness is one tenth of the token's height, with a minimum of 5: a height
            // of 50 gives 5, and a height of 100 gives 10.
            if (iStatusOffset <5) iStatusOffset = 5;

            //
            // Primo status .. in ASSE con BB dell'oggetto (leggermente piu scuro dello sfondo .. )
            // 
            if (Status1Max > 0)
            {
                if (bDrawEmbeddedObject == true)
                {
                    int v1 = 0;

                    // The multiplication happens before the division so that integer division does
                    // not truncate to 0. Example: width 50, Status1 30, max 60 gives 25. Negative
                    // values and values above the maximum are clamped to 0 and the full width.
                    v1 =  (R_ContainingRectangle.Width * Status1) / this.Status1Max;

                    if (v1 < 0) 
                        v1 = 0;

                    if (v1 > R_ContainingRectangle.Width)
                        v1 = R_ContainingRectangle.Width;

                    // sfondo status 1
                    graphicsObj.FillRectangle(BlackBrush, R_ContainingRectangle.Width / -2, R_ContainingRectangle.Height / -2 - iStatusOffset, R_ContainingRectangle.Width, iStatusOffset);

                    //status 1
                    graphicsObj.FillRectangle(GreenBrush, R_ContainingRectangle.Width / -2, R_ContainingRectangle.Height / -2 - iStatusOffset, v1, iStatusOffset);
                }
            }    
            //
            // secondo status
            // sfondo status 2 
            //
            if (Status2Max > 0)
            {
                if (bDrawEmbeddedObject == true)
                {
                    int v2 = 0;
                    // Uses the same proportion as the first bar. The bar sits one thickness
                    // higher, so the two bars stack above the token's top edge.
                    v2 = (R_ContainingRectangle.Width * Status2) / this.Status2Max;
                    if (v2 < 0)
                        v2 = 0;

                    if (v2 > R_ContainingRectangle.Width)
                        v2 = R_ContainingRectangle.Width;

                    // sfondo status 2
                    graphicsObj.FillRectangle(BlackBrush, R_ContainingRectangle.Width / -2, (R_ContainingRectangle.Height / -2) - 2 * iStatusOffset, R_ContainingRectangle.Width, iStatusOffset);

                    // status 2 
                    graphicsObj.FillRectangle(YelloBrush, R_ContainingRectangle.Width / -2, (R_ContainingRectangle.Height / -2) - 2 * iStatusOffset, v2, iStatusOffset);
                }
            }

            //
            // se la mappa è "MOVEMENT TURN" disegno un token di stato sulla destra del personaggio 
            //
            CampaignMap CM = GetCampaignMap();
            if (CM != null)
            {
                if (bDrawEmbeddedObject == true)
                {
                    // Tokens that carry their own character copy get no movement dot.
                    if (IsUnique == true)
                    {
                        // Red covers BLOCKED, and TURN when the token is inactive. Green means
                        // FREE movement, and orange means TURN with an active movement token.
                        Color c = Color.Red;
                        if (CM.MovementType == CampaignMap.MOVEMENT_TYPE.FREE)
                            c = Color.Green;
                        if (CM.MovementType == CampaignMap.MOVEMENT_TYPE.TURN && m_bMovementActive == true)
                            c = Color.Orange;

                        // The dot's side is one tenth of the width, and it sits in the top-right
                        // corner. A width of 50 gives a 5-unit dot at x 20.
                        int iDim = R_ContainingRectangle.Width / 10;
                        Rectangle rRect = new Rectangle(R_ContainingRectangle.Width / 2 - iDim, R_ContainingRectangle.Height / -2, iDim, iDim);
                        graphicsObj.FillEllipse(new SolidBrush(c), rRect);
                        graphicsObj.DrawEllipse(BlackPen, rRect);
                    }
                }
            
            }

            
            //
            // dei quadratini sotto il personaggio per mettere delle icone di stato
            // tipo .. invisibile , assopito, morto, bloccati 
            //
            int iTokenSide = 15;   // immagini 48 * 48 
            // The effect icons start at the token's left edge, two units below its bottom, each 15
            // units wide.
            Rectangle rSquarePosition = new Rectangle(R_Rectangle.Width / -2, R_Rectangle.Height / 2 + 2, iTokenSide, iTokenSide);

            //draw toggle invisibile
            if (ChrInvisible == true)
            {
                // Each icon that is shown moves the next slot right by one side, so only the
                // active effects are packed left to right with no gaps.
                graphicsObj.DrawImage(MainForm.GetImage(MainForm.ExeIcons.ICON_INVISIBLE_ICON), rSquarePosition);
                rSquarePosition.X += iTokenSide;
            }

            //draw toggle dead 
            if (ChrDead == true)
            {
                graphicsObj.DrawImage(MainForm.GetImage(MainForm.ExeIcons.ICON_DEAD_ICON), rSquarePosition);
                rSquarePosition.X += iTokenSide;
            }
            //draw sleeping 
            if (ChrSleeping == true)
            {
                graphicsObj.DrawImage(MainForm.GetImage(MainForm.ExeIcons.ICON_SLEEPING_ICON), rSquarePosition);
                rSquarePosition.X += iTokenSide;
            }

            //draw toggle bloccato.. 
            if (ChrBlocked == true)
            {
                graphicsObj.DrawImage(MainForm.GetImage(MainForm.ExeIcons.ICON_BLOCKED_ICON), rSquarePosition);
                rSquarePosition.X += iTokenSide;
            }


            //torno nelle coordinate di base.. 
            graphicsObj.ResetTransform();

            // This runs after the transform reset, because R_RectangleWS is already in screen
            // coordinates.
            if (Program.DEBUG_MODE)
            {
                Pen DASHED_PEN = new Pen(Color.Coral);
                DASHED_PEN.Width = 1;
                DASHED_PEN.DashPattern = new float[] {4, 4 };
                graphicsObj.DrawRectangle(DASHED_PEN,R_RectangleWS);
            }
            //
            // disegna le maniglie di drag and drop.... 
            //
            if (m_bDragged == true)
            {
                // Drawn in untransformed coordinates. The drag helper gets DT and does its own
                // mapping.
                m_oDME.DrawDrag(DT, graphicsObj);
            }
            
        }


        /// <summary>
        /// EVENTI =========================
        /// </summary>
        public override void StopDrag()
        {
            // The base finishes the drag first. The campaign is then notified even when no
            // campaign map is shown.
            base.StopDrag();

            OnChangeCharacterStatus();

            CampaignMap CM = GetCampaignMap();
            // Without a campaign map, the server is not sent the new position and the movement
            // token is kept.
            if (CM == null)
                return;


            //notifica al server la POSIZIONE 
            if (Program.FMP_Client != null)
            {
                Program.FMP_Client.SendCharUpdate(this);
            }

            // A client drag on a TURN map uses up the movement token. The field is cleared
            // directly, after the notification and the server update were sent above.
            if (m_bMovementActive == true && Program.IsClient == true && CM.MovementType == CampaignMap.MOVEMENT_TYPE.TURN)
            {
                m_bMovementActive = false;
            }
        }



        /// <summary>
        /// notificaes su .... base character ... 
        /// </summary>
        protected void OnChangeCharacterStatus()
        {
            if (Program.MF.CurrentCampaign == null)
                return;

            // The campaign is told which token changed by the token's ObjectGuid, not by the
            // character's guid.
            Program.MF.CurrentCampaign.OnChangeCharacterInMapStatus(ObjectGuid);
        }

        /// <summary>
        /// SERIALIZE SECTION =============
        /// </summary>


        public bool ControlledByPlayer(string playerName)
        {
            Character lnkc = GetBaseCharacter();

            // A token with no linked character is controlled by no player.
            if (lnkc == null)
                return false;

            return lnkc.ControlledByPlayer(playerName);
        }

        /// <summary>
        /// Copia in altre sedi (per serializzazione di supporto)
        /// </summary>
        /// <param name="el"></param>
        protected void ExportXMLAttributes_Flags(XmlElement el)
        {
            // The "Visible" attribute holds the ChrInvisible value, and the import reads it back
            // into ChrInvisible, so the pair stays consistent.
            el.SetAttribute("Visible", ChrInvisible.ToString());
            el.SetAttribute("Blocked", ChrBlocked.ToString());
            el.SetAttribute("Dead", ChrDead.ToString());
            el.SetAttribute("Sleeping", ChrSleeping.ToString());
        }

        /// <summary>
        /// Copia da altre sedi (per serializzazione di supporto)
        /// </summary>
        /// <param name="el"></param>
        protected void ImportXMLAttributes_Flags(XmlElement el)
        {
            // Boolean.Parse throws a FormatException if any of the four attributes is missing.
            // Each flag is applied through its setter, so every changed flag sends a notification.
            ChrInvisible = Boolean.Parse(el.GetAttribute("Visible"));
            ChrBlocked = Boolean.Parse(el.GetAttribute("Blocked"));
            ChrDead = Boolean.Parse(el.GetAttribute("Dead"));
            ChrSleeping = Boolean.Parse(el.GetAttribute("Sleeping"));
        }



        public virtual XmlElement Get_XML_Element(XmlDocument doc)
        {
            XmlElement elOBJ = doc.CreateElement("CharacterInMap");
            // The name written here comes from the linked character. It is empty when there is
            // none.
            elOBJ.SetAttribute("Name", GetName());
            elOBJ.SetAttribute("ObjectGuid", ObjectGuid.ToString());
            elOBJ.SetAttribute("BaseCharGuid", BaseCharacterGuid.ToString());

            // The position saved is the XY1 corner, not the center that movement is measured from.
            elOBJ.SetAttribute("X", GetXY1().X.ToString());
            elOBJ.SetAttribute("Y", GetXY1().Y.ToString());
            elOBJ.SetAttribute("Rotation", Angle.ToString());
            elOBJ.SetAttribute("Width", Width.ToString());
            elOBJ.SetAttribute("Height", Height.ToString());

            elOBJ.SetAttribute("MovementToken", m_bMovementActive.ToString());

            //inserimento personaggio base ...
            if (BaseCharacter != null)
            {
                XmlElement _el = BaseCharacter.Get_XML_Element(doc);
                elOBJ.AppendChild(_el);
            }

            ExportXMLAttributes_Flags(elOBJ);
            return elOBJ;
        }


        public virtual void From_XML_Element(XmlElement el)
        {
            // The name goes into the base field, not through SetName, so the linked character's
            // name is not changed. The following fields are also set directly and send no
            // notifications.
            m_sName = el.GetAttribute("Name");
            ObjectGuid = Guid.Parse(el.GetAttribute("ObjectGuid"));
            BaseCharacterGuid = Guid.Parse(el.GetAttribute("BaseCharGuid"));

            m_iMapX = int.Parse(el.GetAttribute("X"));
            m_iMapY = int.Parse(el.GetAttribute("Y"));
            m_iRotAngle = int.Parse(el.GetAttribute("Rotation"));
            m_iWidth = int.Parse(el.GetAttribute("Width"));
            m_iHeight = int.Parse(el.GetAttribute("Height"));
            m_bMovementActive = Boolean.Parse(el.GetAttribute("MovementToken"));

            // GetElementsByTagName searches all descendants. Every match is read into the same
            // embedded copy, so the last match wins, and any match makes IsUnique false.
            XmlNodeList lista = el.GetElementsByTagName("Character");
            foreach (XmlElement _elc in lista)
            {
                if (BaseCharacter == null)
                    BaseCharacter = new Character();
                
                BaseCharacter.From_XML_Element(_elc);
            }

            ImportXMLAttributes_Flags(el);
        }


        //SAVE XML 
        public override void SaveXML_body(Sequencer seq, string Filename, XmlWriter writer)
        {
            // The write order here (base body, guid, optional character, then four flags) must
            // match ReadXML_Body exactly. The movement token is not written in this format.
            base.SaveXML_body(seq, Filename, writer);
            
            writer.WriteElementString("BaseCharGuid", BaseCharacterGuid.ToString());

            if (BaseCharacter != null)
            {
                BaseCharacter.Save_XML(seq, Filename, writer);
            }


            writer.WriteElementString("ChrInvisible", ChrInvisible.ToString());
            writer.WriteElementString("ChrBlocked", ChrBlocked.ToString());
            writer.WriteElementString("ChrDead", ChrDead.ToString());
            writer.WriteElementString("ChrSleeping", ChrSleeping.ToString());
            
            return;
        }

        public override void ReadXML_Body(Sequencer seq, string Filename, XmlReader reader)
        {
            base.ReadXML_Body(seq, Filename, reader);
            
            // Each ReadElementContentAsString call reads one element and moves the reader on. The
            // check below therefore sees whatever element follows the guid.
            BaseCharacterGuid = Guid.Parse(reader.ReadElementContentAsString("BaseCharGuid", ""));
            if (reader.Name == "Character")  // retro compatibilità, ora uso un riferimento a un personaggio della campagna, non ad uno embedded in mappa 
            {
                // For an older file with an embedded character, the stored guid is replaced by the
                // embedded character's own guid, which keeps the two in step.
                BaseCharacter = new Character();
                BaseCharacter.Read_XML(seq, Filename, reader);
                BaseCharacterGuid = BaseCharacter.CharGuid;
            }

            // These go through the setters, so a flag that differs from its current value sends a
            // campaign notification during loading.
            ChrInvisible = Boolean.Parse(reader.ReadElementContentAsString("ChrInvisible", ""));
            ChrBlocked = Boolean.Parse(reader.ReadElementContentAsString("ChrBlocked", ""));
            ChrDead = Boolean.Parse(reader.ReadElementContentAsString("ChrDead", ""));
            ChrSleeping = Boolean.Parse(reader.ReadElementContentAsString("ChrSleeping", ""));
        }

        // BRUSH 
        protected static SolidBrush GreenBrush = new SolidBrush(Color.Green);
        /// <summary>
        /// These brushes and the pen are static, so every token shares them and they are never
        /// disposed by Draw.
        /// </summary>
        protected static SolidBrush YelloBrush = new SolidBrush(Color.Yellow);
        protected static SolidBrush BlackBrush = new SolidBrush(Color.Black);

        protected static Pen BlackPen = new Pen(Color.Black);

    }
}
