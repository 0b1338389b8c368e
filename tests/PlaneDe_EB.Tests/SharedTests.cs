/*
 * Tests the shared math helpers, CAD link lookup and failure preprocessor against a Host that
 * supplies a document, a scratch folder and a Change wrapper for edits. Each fact builds its own
 * Host, so no state carries between tests.
 */
using System.IO;
using Autodesk.Revit.DB;
using MyClass;
using MyFunction;
using MyMath;
using ProjectPub_EB;
using Xunit;

namespace PlaneDe_EB.Tests
{
    public class SharedTests
    {
        /// <summary>
        /// Builds a segment from start and end coordinates so the math checks stay short.
        /// </summary>
        static CSimLine L(double x0, double y0, double x1, double y1)
        {
            return new CSimLine { Stx = x0, Sty = y0, Endx = x1, Endy = y1 };
        }

        [Fact]
        public void MathCal_rules()
        {
            Assert.True(MathCal.IfParallel(L(0, 0, 1000, 0), L(0, 500, 3000, 500), 0.01));
            // Direction does not matter: the reversed second segment still counts as parallel.
            Assert.True(MathCal.IfParallel(L(0, 0, 1000, 0), L(3000, 500, 0, 500), 0.01));
            Assert.False(MathCal.IfParallel(L(0, 0, 1000, 0), L(0, 0, 1000, 1000), 0.01));
            // Segments need not overlap along x; the result is the perpendicular offset of 500.
            Assert.Equal(500, MathCal.CalDist(L(0, 0, 1000, 0), L(5000, 500, 7000, 500), 0.001), 6);
            // Zero-length segments reduce to points, so the distance is sqrt(300² + 400²) = 500.
            Assert.Equal(500, MathCal.CalDist(L(0, 0, 0, 0), L(300, 400, 300, 400), 0.001), 6);
            // A difference of 0.005 is within the 0.01 tolerance, while 0.02 is outside it.
            Assert.True(MathCal.IsNumAlmostEqual(1.0, 1.005, 0.01));
            Assert.False(MathCal.IsNumAlmostEqual(1.0, 1.02, 0.01));
        }

        [Fact]
        public void GetActiveViewCADLinkPath_finds_the_link_in_the_active_view()
        {
            Host host = new Host();
            Assert.Null(Function.GetActiveViewCADLinkPath(host.Doc));

            string dwg = Path.Combine(host.Folder, "axis.dwg");
            File.WriteAllText(dwg, "");
            View other = new View(host.Doc, "F2 plan");
            // A link placed in another view and one whose type is built with the false flag must
            // both be passed over.
            new ImportInstance(host.Doc, new CADLinkType(host.Doc, dwg + ".other"), other);
            new ImportInstance(host.Doc, new CADLinkType(host.Doc, dwg + ".imported", false), host.Doc.ActiveView);
            Assert.Null(Function.GetActiveViewCADLinkPath(host.Doc));

            ElementId id = null;
            host.Change(() => host.Doc.Link(dwg, new DWGImportOptions(), host.Doc.ActiveView, out id));
            Assert.Equal(dwg, Function.GetActiveViewCADLinkPath(host.Doc));
        }

        [Fact]
        public void MyFailuresPreProcessor_deletes_the_warnings_of_its_transaction()
        {
            Host host = new Host();
            Grid a = new Grid(host.Doc, Host.Line(0, 0, 10, 0));
            Grid b = new Grid(host.Doc, Host.Line(0, 5, 10, 5));
            // Giving both grids the same name leaves exactly one warning, which serves as a
            // baseline.
            host.Change(() => b.Name = a.Name);
            Assert.Single(host.Doc.GetWarnings());

            using (Transaction t = new Transaction(host.Doc, "rename"))
            {
                FailureHandlingOptions options = t.GetFailureHandlingOptions();
                options.SetFailuresPreprocessor(new MyFailuresPreProcessor());
                t.SetFailureHandlingOptions(options);
                t.Start();
                a.Name = b.Name;
                t.Commit();
            }
            // The count stays at one, so only the warnings raised inside the preprocessor's
            // transaction were removed.
            Assert.Single(host.Doc.GetWarnings());
        }
    }
}
