using System.Drawing;
using FantasyMaps.DrawingClasses;
using FantasyMaps.GameSession;
using FantasyMaps.MapClasses;
using Xunit;

namespace FantasyMaps.Tests
{
    public class DialogsTests
    {
        [Fact]
        public void CaveGoesIntoTheSelectedLayerAsAMapSizedBitmap()
        {
            // Controls are made on the program's thread, the one thread that runs the window system.
            ProgramStart.Run(() =>
            {
                Map map = new Map();
                map.AddLayer();
                Layer selected = map.AddLayer();
                map.SelectLayer(selected);

                new frmCaveGeneration(map).GenerateCave();

                Assert.Equal(0, map.GetLayer(0).GetNumObjects());
                Assert.Equal(1, selected.GetNumObjects());
                D_FreeBitmap cave = Assert.IsType<D_FreeBitmap>(selected.GetDrawingObject(0));
                Assert.Equal(map.GetSize(), new Size(cave.Width, cave.Height));
            });
        }

        [Fact]
        public void WallTemplateCarriesTheWallConfiguration()
        {
            // Controls are made on the program's thread, the one thread that runs the window system.
            ProgramStart.Run(() =>
            {
                // The dialog starts from the D_WallConfiguration defaults: width 10, a 1 px red
                // rounded border and no texture.
                D_Wall wall = new frmWallConfiguration().GetWallTemplate();

                Assert.Equal(10, wall.FillSize);
                Assert.Equal(1, wall.BorderThickness);
                Assert.Equal(DrawingObject.LINE_STYLE.Solid, wall.LineStyle);
                Assert.Equal(Color.Red.ToArgb(), wall.GetBorderColorStart().ToArgb());
                Assert.Equal(DrawingObject.LINE_STARTEND_STYLE.Rounded, wall.LineStartStyle);
                Assert.Equal(DrawingObject.FILL_STYLE.Solid, wall.FillStyle);
            });
        }

        [Fact]
        public void PlayerAssociationIsStoredOnTheCharacter()
        {
            // Controls are made on the program's thread, the one thread that runs the window system.
            ProgramStart.Run(() =>
            {
                Character pc = new Character();
                frmCharacterPlayersAssociation dialog = new frmCharacterPlayersAssociation(pc);

                dialog.AssociatePlayer("Anna");
                Assert.True(pc.ControlledByPlayer("Anna"));
                Assert.True(dialog.AssociationChanged);

                dialog.DisassociatePlayer("Anna");
                Assert.False(pc.ControlledByPlayer("Anna"));
            });
        }
    }
}
