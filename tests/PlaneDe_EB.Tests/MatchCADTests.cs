/*
 * Exercises MatchCADEvent through a test host. Each test builds a document with linked drawings,
 * beams and walls, sets boxStr and OperaType, raises the external event, and checks where the
 * elements' location lines ended up. Run also checks that every request leaves OperaType at 0. The
 * handler turns the numbers given to Host.Line into millimetres and back, so AssertAt reads them
 * in the same units.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MyClass;
using Xunit;

namespace PlaneDe_EB.Tests
{
    public class MatchCADTests
    {
        readonly Host host = new Host();
        readonly MatchCADEvent handler;
        readonly FamilySymbol beamType;
        readonly WallType wallType;

        public MatchCADTests()
        {
            handler = new MatchCADEvent(host.CommandData, host.Doc);
            beamType = new FamilySymbol(new Family(host.Doc, "梁", BuiltInCategory.OST_StructuralFraming), "300x600");
            wallType = new WallType(host.Doc, "200");
        }

        /// <summary>A CAD link at path, moved by (dx, dy), with each line on the layer named beside it.</summary>
        ImportInstance Link(string path, double dx, double dy, params object[] layerAndLine)
        {
            // The CAD type is a linked one at path, and the translation goes into the import's
            // transform, which GetCADLines applies to every line.
            ImportInstance import = new ImportInstance(host.Doc, new CADLinkType(host.Doc, path), host.Doc.ActiveView);
            import.Transform = Transform.CreateTranslation(new XYZ(dx, dy, 0));
            // The arguments alternate between a layer name and a line; each line gets a new
            // graphics style named after its layer, which is the name GetCADLines compares.
            for (int i = 0; i < layerAndLine.Length; i += 2)
            {
                Line line = (Line)layerAndLine[i + 1];
                line.GraphicsStyleId = new GraphicsStyle(host.Doc, (string)layerAndLine[i]).Id;
                import.Curves.Add(line);
            }
            return import;
        }

        FamilyInstance Beam(Level level, double x0, double y0, double x1, double y1)
        {
            FamilyInstance beam = new FamilyInstance(host.Doc, beamType, level, null);
            beam.Location = new LocationCurve(beam, Host.Line(x0, y0, x1, y1));
            return beam;
        }

        static void AssertAt(Element element, double x0, double y0, double x1, double y1)
        {
            Curve curve = ((LocationCurve)element.Location).Curve;
            // Six decimal places absorb the rounding from the round trip through millimetres.
            Assert.Equal(x0, curve.GetEndPoint(0).X, 6);
            Assert.Equal(y0, curve.GetEndPoint(0).Y, 6);
            Assert.Equal(x1, curve.GetEndPoint(1).X, 6);
            Assert.Equal(y1, curve.GetEndPoint(1).Y, 6);
        }

        void Run(int operaType)
        {
            handler.OperaType = operaType;
            ExternalEvent.Create(handler).Raise();
            // Checking right after Raise relies on Execute having run by then.
            Assert.Equal(0, handler.OperaType);
        }

        [Fact]
        public void Code_3_puts_the_picked_layer_into_Str1_and_a_failed_pick_still_ends_it()
        {
            Line picked = Host.Line(0, 0, 10, 0);
            ImportInstance import = Link("a.dwg", 0, 0, "AXIS", Host.Line(0, 5, 10, 5), "BEAM", picked);
            List<string> changed = new List<string>();
            handler.boxStr.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            host.App.ActiveUIDocument.Selection.Picks.Enqueue(new Reference(import, picked));

            Run(3);

            Assert.Equal("BEAM", handler.boxStr.Str1);
            // Only Str1 is announced, so code 3 writes no other box.
            Assert.Equal(new[] { "Str1" }, changed);

            // A pick on a wall, not on the drawing, fails but still leaves the window free.
            Wall wall = new Wall(host.Doc, wallType, host.Level, Host.Line(20, 0, 20, 10));
            host.App.ActiveUIDocument.Selection.Picks.Enqueue(new Reference(wall, Host.Line(20, 0, 20, 10)));
            handler.OperaType = 3;
            // The picked line carries no drawing's graphics style, so reading its layer throws out
            // of Execute, and the finally still clears OperaType.
            Assert.ThrowsAny<System.Exception>(() => ExternalEvent.Create(handler).Raise());
            Assert.Equal(0, handler.OperaType);
        }

        [Fact]
        public void Code_2_moves_beams_and_walls_of_the_level_onto_the_nearest_parallel_line_of_the_link()
        {
            // This drawing is imported, not linked, so GetCADLines skips it even though nothing
            // else rules it out.
            new ImportInstance(host.Doc, new CADLinkType(host.Doc, "imported.dwg", false), host.Doc.ActiveView);
            // The link is moved up by 1, so its BEAM lines sit at y = 2 and y = 5 and its WALL
            // line at x = 21. The TEXT line at y = 0.5 would be nearer, but its layer is not
            // chosen; b.dwg's line at y = 0.2 fails on the path; and the line at x = 1 is not
            // parallel to the beam.
            Link(@"C:\cad\a.dwg", 0, 1,
                "BEAM", Host.Line(-5, 1, 3, 1),
                "BEAM", Host.Line(0, 4, 10, 4),
                "BEAM", Host.Line(1, -10, 1, 10),
                "WALL", Host.Line(21, 0, 21, 3),
                "TEXT", Host.Line(0, -0.5, 10, -0.5));
            Link(@"C:\cad\b.dwg", 0, 0, "BEAM", Host.Line(0, 0.2, 10, 0.2));
            FamilyInstance beam = Beam(host.Level, 0, 0, 10, 0);
            Wall wall = new Wall(host.Doc, wallType, host.Level, Host.Line(20, 0, 20, 10));
            // This beam is on another level, so code 2 leaves it alone even though matching lines
            // exist.
            FamilyInstance other = Beam(new Level(host.Doc, "F2", 10), 0, 0, 10, 0);
            handler.boxStr.Str1 = "BEAM";
            handler.boxStr.Str3 = "WALL";
            handler.boxStr.Str4 = @"C:\cad\a.dwg";

            Run(2);

            // For the beam, y = 2 scores 609.6 mm against 1524 for y = 5. The wall's ends project
            // onto x = 21 and keep y = 0 and 10, although the CAD line stops at 3.
            AssertAt(beam, 0, 2, 10, 2);
            AssertAt(wall, 21, 0, 21, 10);
            AssertAt(other, 0, 0, 10, 0);
        }

        [Fact]
        public void Code_7_moves_only_onto_a_line_within_the_distance_and_the_angle()
        {
            Link("a.dwg", 0, 0, "BEAM", Host.Line(0, 1, 10, 1), "BEAM", Host.Line(30, 0, 30, 10));
            // near is about 0.57° off the line y = 1 and its larger end move is 1 ft, or 304.8 mm,
            // within both limits. far would move 609.6 mm, beyond 500, and skew is about 11.3° off
            // x = 30.
            FamilyInstance near = Beam(host.Level, 0, 0, 10, 0.1);
            FamilyInstance far = Beam(host.Level, 0, -1, 10, -1);
            Wall skew = new Wall(host.Doc, wallType, host.Level, Host.Line(29.5, 0, 30.5, 5));
            handler.boxStr.Str1 = "BEAM";
            handler.boxStr.Str4 = "a.dwg";
            handler.maxDist = 500;
            handler.maxAng = 5;

            Run(7);

            AssertAt(near, 0, 1, 10, 1);
            AssertAt(far, 0, -1, 10, -1);
            AssertAt(skew, 29.5, 0, 30.5, 5);
        }

        [Fact]
        public void Code_1_moves_each_picked_beam_until_Esc()
        {
            Link("a.dwg", 0, 0, "BEAM", Host.Line(0, 1, 10, 1));
            FamilyInstance beam = Beam(host.Level, 0, 0, 10, 0);
            handler.boxStr.Str1 = "BEAM";
            handler.boxStr.Str4 = "a.dwg";
            // After this single pick, the next PickObject must end the loop with a cancel, or Run
            // would throw.
            host.App.ActiveUIDocument.Selection.Picks.Enqueue(new Reference(beam));

            Run(1);

            AssertAt(beam, 0, 1, 10, 1);
        }

        [Fact]
        public void Code_6_moves_only_the_selected_beams_and_walls()
        {
            Link("a.dwg", 0, 0, "BEAM", Host.Line(0, 1, 10, 1));
            FamilyInstance selected = Beam(host.Level, 0, 0, 10, 0);
            FamilyInstance unselected = Beam(host.Level, 0, 0.5, 10, 0.5);
            handler.boxStr.Str1 = "BEAM";
            handler.boxStr.Str4 = "a.dwg";
            // The level in the selection is dropped by IsBeamOrWall. unselected would otherwise
            // move too, since the line y = 1 is nearest to it.
            host.App.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { selected.Id, host.Level.Id });

            Run(6);

            AssertAt(selected, 0, 1, 10, 1);
            AssertAt(unselected, 0, 0.5, 10, 0.5);
        }
    }
}
