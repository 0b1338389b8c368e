using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using MyFunction;
using ProjectPub_EB;
using Xunit;

namespace PlaneDe_EB.Tests
{
    public class TextTests
    {
        static double Size(Element type)
        {
            return type.get_Parameter(BuiltInParameter.TEXT_SIZE).AsDouble();
        }

        static double Scale(Element type)
        {
            return type.get_Parameter(BuiltInParameter.TEXT_WIDTH_SCALE).AsDouble();
        }

        static PLANE009001 Rows(string name, double size, double scale)
        {
            PLANE009001 plane = new PLANE009001();
            plane.TextTypeList.Add(new CSimTextType { TextType = name, theSize = size, theScal = scale });
            return plane;
        }

        [Fact]
        public void PLANE003001_SaveData_then_LoadData_gives_the_paths_back()
        {
            Host host = new Host();
            File.Delete(Function.GetBIMIPath(host.CommandData) + "\\PlaceText.dat");
            PLANE003001 plane = new PLANE003001();
            plane.LoadData(host.CommandData);
            Assert.Empty(plane.TextInfoList);

            plane.TextInfoList.Add(new CSimTextInfo("文字", Path.Combine(host.Folder, "文字.rfa")));
            plane.TextInfoList.Add(new CSimTextInfo(null, null));
            plane.SaveData(host.CommandData);

            PLANE003001 loaded = new PLANE003001();
            loaded.LoadData(host.CommandData);
            Assert.Equal(plane.TextInfoList.Select(r => r.TextPath), loaded.TextInfoList.Select(r => r.TextPath));
        }

        [Fact]
        public void PlaceText_places_one_instance_per_point_until_Esc_and_loads_the_family_once()
        {
            Host host = new Host();
            string rfa = Path.Combine(host.Folder, "文字_正文.rfa");
            File.WriteAllText(rfa, "");
            host.App.ActiveUIDocument.PlacementPoints.Enqueue(new XYZ(0, 0, 0));
            host.App.ActiveUIDocument.PlacementPoints.Enqueue(new XYZ(10, 0, 0));
            Function.PlaceText(host.Doc, host.App.ActiveUIDocument, rfa);
            Assert.Equal(2, new FilteredElementCollector(host.Doc).OfClass(typeof(FamilyInstance)).Count());

            host.App.ActiveUIDocument.PlacementPoints.Enqueue(new XYZ(20, 0, 0));
            Function.PlaceText(host.Doc, host.App.ActiveUIDocument, rfa);
            Assert.Equal(3, new FilteredElementCollector(host.Doc).OfClass(typeof(FamilyInstance)).Count());
            Assert.Equal("文字_正文", new FilteredElementCollector(host.Doc).OfClass(typeof(Family)).Single().Name);
        }

        [Fact]
        public void PLANE009001_LoadData_reads_the_text_note_types_and_keeps_edited_rows()
        {
            Host host = new Host();
            File.Delete(Function.GetBIMIPath(host.CommandData) + "\\TextType.dat");
            new TextNoteType(host.Doc, "3.5mm", 3.5 / 304.8, 0.7);
            new TextNoteType(host.Doc, "5mm", 5 / 304.8, 1.0);
            PLANE009001 plane = new PLANE009001();
            plane.LoadData(host.CommandData);
            Assert.Equal(new[] { "3.5mm", "5mm" }, plane.TextTypeList.Select(r => r.TextType));
            Assert.Equal(3.5, Convert.ToDouble(plane.TextTypeList[0].TextSize), 9);
            Assert.Equal(0.7, Convert.ToDouble(plane.TextTypeList[0].TextScale), 9);
            Assert.Equal(plane.TextTypeList[0].TextSize, plane.TextTypeList[0].OldTextSize);

            plane.TextTypeList[1].TextSize = "4";
            plane.TextTypeList[1].TextScale = "0.8";
            plane.SaveData(host.CommandData);
            PLANE009001 loaded = new PLANE009001();
            loaded.LoadData(host.CommandData);
            Assert.Equal(new[] { "5mm", "4", "0.8", "4" }, new[] { loaded.TextTypeList[1].TextType, loaded.TextTypeList[1].TextSize, loaded.TextTypeList[1].TextScale, loaded.TextTypeList[1].OldTextSize });
            Assert.Equal(plane.TextTypeList[0].TextSize, loaded.TextTypeList[0].TextSize);
        }

        [Fact]
        public void ChangFontType_sets_the_named_text_and_dimension_types()
        {
            Host host = new Host();
            TextNoteType text = new TextNoteType(host.Doc, "A", 2.5 / 304.8, 1.0);
            TextNoteType otherText = new TextNoteType(host.Doc, "B", 2.5 / 304.8, 1.0);
            DimensionType dim = new DimensionType(host.Doc, "A", 2.5 / 304.8, 1.0);
            DimensionType otherDim = new DimensionType(host.Doc, "C", 2.5 / 304.8, 1.0);
            PLANE009001 plane = Rows("A", 3.5, 0.7);

            Function.ChangFontType1(host.Doc, plane);
            Assert.Equal(3.5 / 304.8, Size(text), 12);
            Assert.Equal(0.7, Scale(text), 12);
            Assert.Equal(2.5 / 304.8, Size(otherText), 12);
            Assert.Equal(2.5 / 304.8, Size(dim), 12);

            Function.ChangFontType2(host.Doc, plane);
            Assert.Equal(3.5 / 304.8, Size(dim), 12);
            Assert.Equal(0.7, Scale(dim), 12);
            Assert.Equal(2.5 / 304.8, Size(otherDim), 12);
            Assert.Equal(1.0, Scale(otherDim), 12);
        }

        [Fact]
        public void ChangFontType2_sets_the_text_types_inside_the_family_and_loads_it_back()
        {
            Host host = new Host();
            Family family = new Family(host.Doc, "附注_通用", BuiltInCategory.OST_GenericAnnotation);
            FamilySymbol symbol = new FamilySymbol(family, "附注_通用");
            new TextNoteType(family.FamilyDocument, "A", 2.5 / 304.8, 1.0);
            new TextNoteType(family.FamilyDocument, "B", 2.5 / 304.8, 1.0);

            Function.ChangFontType2(host.Doc, symbol, Rows("A", 3.5, 0.7));
            Element[] types = new FilteredElementCollector(family.FamilyDocument).OfClass(typeof(TextNoteType)).OrderBy(e => e.Name).ToArray();
            Assert.Equal(3.5 / 304.8, Size(types[0]), 12);
            Assert.Equal(0.7, Scale(types[0]), 12);
            Assert.Equal(2.5 / 304.8, Size(types[1]), 12);
            Assert.Equal(1.0, Scale(types[1]), 12);
        }
    }
}
