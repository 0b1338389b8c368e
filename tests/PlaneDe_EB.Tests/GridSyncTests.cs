using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using MyFunction;
using ProjectPub_EB;
using Xunit;

namespace PlaneDe_EB.Tests
{
    public class GridSyncTests
    {
        static Grid GridNamed(Host host, string name)
        {
            return new FilteredElementCollector(host.Doc).OfClass(typeof(Grid)).Cast<Grid>().Single(g => g.Name == name);
        }

        [Fact]
        public void GetAxisInfo_Rev_reads_straight_and_curved_grids_in_mm_and_appends()
        {
            Host host = new Host();
            Grid line = new Grid(host.Doc, Host.Line(0, 0, 10, 0));
            Grid arc = new Grid(host.Doc, Arc.Create(new XYZ(10, 0, 0), new XYZ(-10, 0, 0), new XYZ(0, 10, 0)));
            host.Change(() => arc.Name = "A");

            CSimProject_Rev project = new CSimProject_Rev(host.CommandData);
            project.GetAxisInfo_Rev(host.Doc);
            Assert.Equal(2, project.AxisNum_Rev);
            CSimAxis_Rev a1 = project.Axis_Rev[1];
            Assert.Equal(new double[] { 0, 0, 3048, 0 }, new[] { a1.Axis.Stx, a1.Axis.Sty, a1.Axis.Endx, a1.Axis.Endy });
            Assert.False(a1.IsCurved);
            Assert.Equal("1", a1.AxisName);
            Assert.Equal(line.Id, a1.AxisId);
            Assert.Same(line, a1.grid);
            CSimAxis_Rev a2 = project.Axis_Rev[2];
            Assert.True(a2.IsCurved);
            Assert.Equal("A", a2.AxisName);
            Assert.Equal(-3048, a2.Axis.Endx, 6);
            Assert.Equal(0, a2.PtOnArc.x, 6);
            Assert.Equal(3048, a2.PtOnArc.y, 6);

            // a second document's grids follow the first's, after one unused index 0
            Document linked = new Document(Path.Combine(host.Folder, "link.rvt")) { IsLinked = true };
            new Grid(linked, Host.Line(0, 5, 10, 5));
            project.GetAxisInfo_Rev(linked);
            Assert.Equal(3, project.AxisNum_Rev);
            Assert.Equal(4, project.Axis_Rev.Count);
            Assert.Equal(1524, project.Axis_Rev[3].Axis.Sty, 6);
        }

        [Fact]
        public void CDataContainer_visits_each_remaining_value_once_per_Content_calls()
        {
            CDataContainer pool = new CDataContainer(1, 4);
            List<int> seen = new List<int>();
            for (int j = 0; j < pool.Content; j++)
            {
                seen.Add(pool.ShowData());
            }
            Assert.Equal(new[] { 1, 2, 3, 4 }, seen.OrderBy(v => v));

            // as the matching does: take out the value just shown, then go round again
            pool.ShowData();
            pool.DataDecrease(pool.ShowData());
            seen.Clear();
            for (int j = 0; j < pool.Content; j++)
            {
                seen.Add(pool.ShowData());
            }
            Assert.Equal(new[] { 1, 3, 4 }, seen.OrderBy(v => v));
            Assert.Equal(new List<int> { 1, 3, 4 }, pool.Data);
        }

        [Fact]
        public void GetRadiusAndCenter_of_an_arc_through_three_points()
        {
            CSimAxis_Rev axis = new CSimAxis_Rev();
            axis.Axis.Stx = 1500;
            axis.Axis.Sty = 200;
            axis.Axis.Endx = -500;
            axis.Axis.Endy = 200;
            axis.PtOnArc.x = 500;
            axis.PtOnArc.y = 1200;
            axis.GetRadiusAndCenter();
            Assert.Equal(1000, axis.Radius, 6);
            Assert.Equal(500, axis.Center.x, 6);
            Assert.Equal(200, axis.Center.y, 6);
        }

        [Fact]
        public void CreateAxis_Rev_from_a_Revit_link_keeps_names_and_spans_the_levels()
        {
            Host host = new Host();
            new Level(host.Doc, "F3", 20);
            new Level(host.Doc, "B1", -10);
            Document linked = new Document(Path.Combine(host.Folder, "link.rvt")) { IsLinked = true };
            Grid a = new Grid(linked, Host.Line(0, 0, 0, 10));
            Grid b = new Grid(linked, Arc.Create(new XYZ(10, 0, 0), new XYZ(-10, 0, 0), new XYZ(0, 10, 0)));
            using (Transaction t = new Transaction(linked, "names"))
            {
                t.Start();
                a.Name = "2";
                b.Name = "1";
                t.Commit();
            }
            CSimProject_Rev linkProject = new CSimProject_Rev(host.CommandData);
            linkProject.GetAxisInfo_Rev(linked);

            new CSimProject_Rev(host.CommandData).CreateAxis_Rev(host.Doc, linkProject.Axis_Rev, true);

            Grid line = GridNamed(host, "2");
            Assert.False(line.IsCurved);
            Assert.Equal(10, line.Curve.GetEndPoint(1).Y, 9);
            Grid curved = GridNamed(host, "1");
            Assert.True(curved.IsCurved);
            Assert.Equal(10, curved.Curve.Evaluate(0.5, true).Y, 9);
            foreach (Grid g in new[] { line, curved })
            {
                Assert.Equal(-10, g.GetExtents().MinimumPoint.Z);
                Assert.Equal(20, g.GetExtents().MaximumPoint.Z);
            }
            Assert.Empty(host.Doc.GetWarnings());
        }

        [Fact]
        public void CreateAxis_Rev_from_CAD_lines_takes_default_names_from_index_0()
        {
            Host host = new Host();
            CSimAxis_Rev line = new CSimAxis_Rev();
            line.Axis.Endx = 3048;
            CSimAxis_Rev arc = new CSimAxis_Rev();
            arc.Axis.Stx = 3048;
            arc.Axis.Endx = -3048;
            arc.PtOnArc.y = 3048;
            arc.IsCurved = true;

            new CSimProject_Rev(host.CommandData).CreateAxis_Rev(host.Doc, new List<CSimAxis_Rev> { line, arc }, false);

            Grid first = GridNamed(host, "1");
            Assert.False(first.IsCurved);
            Assert.Equal(10, first.Curve.GetEndPoint(1).X, 9);
            Grid second = GridNamed(host, "2");
            Assert.True(second.IsCurved);
            Assert.Equal(10, ((Arc)second.Curve).Radius, 9);
            // one level: from it to one foot above
            Assert.Equal(0, second.GetExtents().MinimumPoint.Z);
            Assert.Equal(1, second.GetExtents().MaximumPoint.Z);
        }

        [Fact]
        public void LinkCAD_links_the_drawing_into_the_active_view_unpinned()
        {
            Host host = new Host();
            string dwg = Path.Combine(host.Folder, "axis.dwg");
            File.WriteAllText(dwg, "");

            Function.LinkCAD(host.CommandData, dwg, null);

            ImportInstance import = new FilteredElementCollector(host.Doc).OfClass(typeof(ImportInstance)).Cast<ImportInstance>().Single();
            Assert.Equal(host.Doc.ActiveView.Id, import.OwnerViewId);
            Assert.False(import.Pinned);
            Assert.Equal(dwg, Function.GetActiveViewCADLinkPath(host.Doc));
        }
    }
}
