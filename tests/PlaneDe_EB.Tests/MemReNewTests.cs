using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MyClass;
using Xunit;

namespace PlaneDe_EB.Tests
{
    public class MemReNewTests
    {
        readonly Host host = new Host();
        readonly MemReNewEvent handler;
        readonly ExternalEvent externalEvent;
        readonly FamilyInstance beam;
        readonly Wall wall;

        public MemReNewTests()
        {
            FamilySymbol beamType = new FamilySymbol(new Family(host.Doc, "梁", BuiltInCategory.OST_StructuralFraming), "300x600");
            beam = new FamilyInstance(host.Doc, beamType, host.Level, null);
            wall = new Wall(host.Doc, new WallType(host.Doc, "200"), host.Level, Host.Line(0, 0, 10, 0));
            beam.AddParameter(new Parameter("更新关闭_BIMI", 0));
            wall.AddParameter(new Parameter("更新关闭_BIMI", 0));
            handler = new MemReNewEvent(host.Doc);
            externalEvent = ExternalEvent.Create(handler);
        }

        int Mark(Element e) => e.GetParameters("更新关闭_BIMI")[0].AsInteger();
        Color Colour(Element e) => host.Doc.ActiveView.GetElementOverrides(e.Id).ProjectionLineColor;

        void Run(int operaType)
        {
            handler.OperaType = operaType;
            externalEvent.Raise();
        }

        [Fact]
        public void Picking_a_beam_flips_its_mark_colour_and_place_in_the_list_until_Esc()
        {
            handler.ifbeam = true;
            host.App.ActiveUIDocument.Selection.Picks.Enqueue(new Reference(beam));
            Run(1);
            Assert.Equal(0, handler.OperaType);
            Assert.Equal(1, Mark(beam));
            Assert.Equal(new byte[] { 255, 0, 255 }, new[] { Colour(beam).Red, Colour(beam).Green, Colour(beam).Blue });
            Assert.Equal(255, host.Doc.ActiveView.GetElementOverrides(beam.Id).CutForegroundPatternColor.Blue);
            Assert.Equal(new List<Element> { beam }, handler.EleList);

            host.App.ActiveUIDocument.Selection.Picks.Enqueue(new Reference(beam));
            Run(1);
            Assert.Equal(0, Mark(beam));
            Assert.Same(handler.ogs, host.Doc.ActiveView.GetElementOverrides(beam.Id));
            Assert.Empty(handler.EleList);
        }

        [Fact]
        public void Only_ticked_kinds_flip_picked_or_by_rectangle()
        {
            handler.ifwall = true;
            host.App.ActiveUIDocument.Selection.Picks.Enqueue(new Reference(beam));
            Run(1);
            Assert.Equal(0, Mark(beam));

            handler.SelectType = true;
            host.App.ActiveUIDocument.Selection.Rectangles.Enqueue(new List<Element> { beam, wall });
            Run(1);
            Assert.Equal(0, Mark(beam));
            Assert.Equal(1, Mark(wall));
            Assert.Equal(0, handler.OperaType);
        }

        [Fact]
        public void Closing_gives_every_listed_member_its_old_override_back()
        {
            handler.ifbeam = handler.ifwall = true;
            handler.SelectType = true;
            host.App.ActiveUIDocument.Selection.Rectangles.Enqueue(new List<Element> { beam, wall });
            Run(1);
            Run(2);
            Assert.Same(handler.ogs, host.Doc.ActiveView.GetElementOverrides(beam.Id));
            Assert.Same(handler.ogs, host.Doc.ActiveView.GetElementOverrides(wall.Id));
            Assert.Empty(handler.EleList);
            Assert.Equal(0, handler.OperaType);
        }
    }
}
