using System.IO;
using System.Linq;
using MyFunction;
using ProjectPub_EB;
using Xunit;

namespace PlaneDe_EB.Tests
{
    public class ModelRelateTests
    {
        [Fact]
        public void With_no_file_the_current_model_is_the_one_active_row_then_rows_are_kept()
        {
            Host host = new Host();
            File.Delete(Function.GetBIMIPath(host.CommandData) + "\\ModelRelate.dat");
            PLANE001001 plane = new PLANE001001();
            plane.LoadData(host.CommandData);
            CSimModelRelate row = Assert.Single(plane.ModelRelate);
            Assert.Equal(new object[] { host.Folder, "Revit", true, 0.0, 0.0, 0.0, "(0,0,0)" },
                new object[] { row.ModelPath, row.ModelType, row.IfActiv, row.Off_X, row.Off_Y, row.Off_Z, row.DevVector });

            row.Off_X = 12.5;
            row.Off_Y = -3;
            row.DevVector = "(13,-3,0)";
            plane.ModelRelate.Add(new CSimModelRelate { ModelPath = "/cad", ModelType = "CAD", IfActiv = false, Off_Z = 100, DevVector = "(0,0,100)" });
            plane.SaveData(host.CommandData);
            PLANE001001 reloaded = new PLANE001001();
            reloaded.LoadData(host.CommandData);
            File.Delete(Function.GetBIMIPath(host.CommandData) + "\\ModelRelate.dat");
            Assert.Equal(plane.ModelRelate.Select(r => r.ModelPath + r.ModelType + r.IfActiv + r.Off_X + r.Off_Y + r.Off_Z + r.DevVector),
                reloaded.ModelRelate.Select(r => r.ModelPath + r.ModelType + r.IfActiv + r.Off_X + r.Off_Y + r.Off_Z + r.DevVector));
        }
    }
}
