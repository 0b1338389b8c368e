/*
 * Tests for the sub-discipline rows: a row records each part's previous value and raises
 * PropertyChanged, a model with no file path gives no data file, and PLANE002001 builds rows from
 * view parameters on first load and from its saved file after a save. Each scenario calls
 * GetRevitModelPath before LoadData or SaveData.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using ProjectPub_EB;
using Xunit;

namespace PlaneDe_EB.Tests
{
    public class ViewSubDisciplineTests
    {
        [Fact]
        public void Each_part_keeps_the_value_it_replaces_and_raises_the_change()
        {
            CSimSeedRegulation row = new CSimSeedRegulation { SeedRegulation_F = "A-", SeedRegulation = "结构", SeedRegulation_B = "-1" };
            List<string> changed = new List<string>();
            row.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            row.SeedRegulation_F = "B-";
            row.SeedRegulation = "建筑";
            row.SeedRegulation_B = null;
            // Setting a part to null still stores the replaced value "-1" in its Old field.
            Assert.Equal(new[] { "A-", "结构", "-1" }, new[] { row.seedRegulation_F_Old, row.seedRegulation_Old, row.seedRegulation_B_Old });
            // One event is raised per assignment, named after the public property, in assignment
            // order.
            Assert.Equal(new[] { "SeedRegulation_F", "SeedRegulation", "SeedRegulation_B" }, changed);
        }

        [Fact]
        public void An_unsaved_model_has_no_data_file()
        {
            Host host = new Host(null);
            // With no path for the model, the check returns false.
            Assert.False(new PLANE002001().GetRevitModelPath(host.Doc, host.CommandData, false));
        }

        [Fact]
        public void Rows_come_from_the_views_then_from_the_saved_file()
        {
            Host host = new Host("subdiscipline.rvt");
            // Deleting any earlier file makes LoadData read the views instead of stale saved rows.
            File.Delete(MyFunction.Function.GetBIMIPath(host.CommandData) + "\\subdiscipline_SeedRegulation.dat");
            host.Doc.ActiveView.AddParameter(new Parameter("子规程", "结构"));
            new View(host.Doc, "F2 plan").AddParameter(new Parameter("子规程", "结构"));
            new View(host.Doc, "F1 ceiling").AddParameter(new Parameter("子规程", "A-建筑"));
            PLANE002001 plane = new PLANE002001();
            Assert.True(plane.GetRevitModelPath(host.Doc, host.CommandData, false));
            plane.LoadData();
            // Two views carry "结构", yet it appears once, in order of first appearance.
            Assert.Equal(new[] { "结构", "A-建筑" }, plane.SeedRegulationList.Select(r => r.SeedRegulation));

            plane.SeedRegulationList[1].SeedRegulation_F = "A-";
            plane.SeedRegulationList[1].SeedRegulation = "建筑";
            plane.SaveData();
            PLANE002001 reloaded = new PLANE002001();
            reloaded.GetRevitModelPath(host.Doc, host.CommandData, false);
            reloaded.LoadData();
            // After the reload, "A-" stays apart from the name, and the parts that were never set
            // come back null.
            Assert.Equal(new[] { null, "结构", null, "A-", "建筑", null },
                reloaded.SeedRegulationList.SelectMany(r => new[] { r.SeedRegulation_F, r.SeedRegulation, r.SeedRegulation_B }));
        }
    }
}
