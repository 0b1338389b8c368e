/*
 * Runs a WPF dialog inside a Revit external command that lets the user pick one model element and
 * read text from it, then cut that text into pieces. After a pick, the first combo box chooses
 * what to read: category, family name, type name, or a type or instance parameter chosen in a
 * second combo box. The shown text is split with user-given separators, and a third combo box
 * selects one piece. The picked element and the parameter and piece lists live in fields shared by
 * the event handlers. A static helper shows an error TaskDialog that can open an upload window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MyClass;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using System.Collections.ObjectModel;

namespace PlaneDe_EB
{
    /// <summary>
    /// PLANE010001_Wpf.xaml 的交互逻辑
    /// </summary>
    public partial class PLANE010001_Wpf : Window
    {
        /// <summary>
        /// Used to turn the picked reference into an element and to look up grid types by id.
        /// </summary>
        public Document doc;
        /// <summary>
        /// Supplies the active UI document whose selection is used for picking.
        /// </summary>
        public ExternalCommandData commandData;
        /// <summary>
        /// Stays null until a pick succeeds; comboBox_SelectionChanged does nothing while it is
        /// null.
        /// </summary>
        public Element theEle = null;
        /// <summary>
        /// Entries shown in listBox; being observable, each Add appears in the list at once.
        /// </summary>
        public ObservableCollection<string> filterStr = new ObservableCollection<string>();

        public PLANE010001_Wpf(Document Doc, ExternalCommandData CommandData, Rectangle Rec)
        {
            InitializeComponent();
            doc = Doc;
            commandData = CommandData;
            // Places the window at the top-left corner of the given rectangle.
            Top = Rec.Top;
            Left = Rec.Left;
            listBox.DataContext = filterStr;
        }

        //得到空间构件族名称
        private string GetFamilyName(Element ele)
        {
            string famName = null;
            // Dispatches on the exact runtime class name, so a class missing from the chain,
            // including a subclass of a listed one, gets "-". Family-based elements give their
            // real family name; listed system classes get fixed labels.
            string eleType = ele.GetType().Name;//通过类名判断

            // The cast works for both names because AnnotationSymbol derives from FamilyInstance.
            if (eleType == "FamilyInstance" || eleType == "AnnotationSymbol")
            {
                FamilyInstance te = ele as FamilyInstance;
                famName = te.Symbol.Family.Name;
            }
            else if (eleType == "Floor")
            {
                famName = "系统族:楼板";
            }
            else if (eleType == "Wall")
            {
                famName = "系统族:基本墙";
            }
            else if (eleType == "TextNote")
            {
                famName = "系统族:文字";
            }
            else if (eleType == "Dimension")
            {
                famName = "系统族:尺寸标注";
            }
            else if (eleType == "SpotDimension")
            {
                famName = "系统族:高程点";
            }
            else if (eleType == "Grid")
            {
                famName = "系统族:轴网";
            }
            else if (eleType == "DetailLine")
            {
                // Detail lines, revision clouds and every unlisted class all give "-".
                famName = "-";
            }
            else if (eleType == "RevisionCloud")
            {
                famName = "-";
            }
            else
            {
                famName = "-";
            }


            return famName;

        }

        //得到空间构件类型名称
        private string GetSymbolName(Element ele)
        {
            string symbolName = null;
            // Uses the same class-name dispatch as GetFamilyName but returns the element type's
            // name.
            string eleType = ele.GetType().Name;//通过类名判断

            if (eleType == "FamilyInstance" || eleType == "AnnotationSymbol")
            {
                FamilyInstance te = ele as FamilyInstance;
                symbolName = te.Symbol.Name;
            }
            else if(eleType == "Floor")
            {
                Floor te = ele as Floor;
                symbolName = te.FloorType.Name;
            }
            else if(eleType == "Wall")
            {
                Wall te = ele as Wall;
                symbolName = te.WallType.Name;
            }
            else if(eleType == "TextNote")
            {
                TextNote te = ele as TextNote;
                symbolName = te.TextNoteType.Name;
            }
            else if(eleType == "Dimension")
            {
                Dimension te = ele as Dimension;
                symbolName = te.DimensionType.Name;
            }
            else if(eleType == "SpotDimension")
            {
                SpotDimension te = ele as SpotDimension;
                symbolName = te.SpotDimensionType.Name;
            }
            else if(eleType == "Grid")
            {
                Autodesk.Revit.DB.Grid te = ele as Autodesk.Revit.DB.Grid;
                // The type is fetched by id through doc rather than read from a typed property.
                GridType g = doc.GetElement(te.GetTypeId()) as GridType;
                symbolName = g.Name;
            }
            else if (eleType == "DetailLine")
            {
                DetailLine te = ele as DetailLine;
                // Detail lines show their line style name as the type.
                symbolName = te.LineStyle.Name;//详图线就偷懒都放这里吧
            }
            else if (eleType == "RevisionCloud")
            {
                RevisionCloud te = ele as RevisionCloud;
                // A revision cloud gives its own element name, not a type name.
                symbolName = te.Name;
            }
            else 
            {
                // Unlisted classes fall back to the element's own name.
                symbolName = ele.Name;
            }



            return symbolName;

        }

        //得到类型参数
        private List<string> GetSymbolPara(Element ele)
        {
            List<string> paras = new List<string>();
            // Collects only the parameter names of the element's type, in the order the type
            // enumerates them. Detail lines, revision clouds and unlisted classes return an empty
            // list, so comboBox2 gets nothing to offer.
            string eleType = ele.GetType().Name;//通过类名判断

            if (eleType == "FamilyInstance"|| eleType == "AnnotationSymbol")
            {
                FamilyInstance te = ele as FamilyInstance;
                foreach (Parameter ep in te.Symbol.Parameters)
                {
                    paras.Add(ep.Definition.Name);
                }
            }
            else if(eleType == "Floor")
            {
                Floor te = ele as Floor;
                foreach (Parameter ep in te.FloorType.Parameters)
                {
                    paras.Add(ep.Definition.Name);
                }
            }
            else if(eleType == "Wall")
            {
                Wall te = ele as Wall;
                foreach (Parameter ep in te.WallType.Parameters)
                {
                    paras.Add(ep.Definition.Name);
                }
            }
            else if(eleType == "TextNote")
            {
                TextNote te = ele as TextNote;
                foreach (Parameter ep in te.TextNoteType.Parameters)
                {
                    paras.Add(ep.Definition.Name);
                }
            }
            else if (eleType == "Dimension")
            {
                Dimension te = ele as Dimension;
                foreach (Parameter ep in te.DimensionType.Parameters)
                {
                    paras.Add(ep.Definition.Name);
                }
            }
            else if(eleType == "SpotDimension")
            {
                SpotDimension te = ele as SpotDimension;
                foreach (Parameter ep in te.SpotDimensionType.Parameters)
                {
                    paras.Add(ep.Definition.Name);
                }
            }
            else if(eleType == "Grid")
            {
                Autodesk.Revit.DB.Grid te = ele as Autodesk.Revit.DB.Grid;
                GridType g = doc.GetElement(te.GetTypeId()) as GridType;
                foreach (Parameter ep in g.Parameters)
                {
                    paras.Add(ep.Definition.Name);
                }
            }
            else if (eleType == "DetailLine")
            {
            }
            else if (eleType == "RevisionCloud")
            {
            }
            else
            {
            }


            return paras;

        }

        //得到实例参数
        private List<string> GetInslPara(Element ele)
        {
            List<string> paras = new List<string>();

            // Reads every parameter on the element itself, whatever its class.
            foreach (Parameter ep in ele.Parameters)
            {
                paras.Add(ep.Definition.Name);
            }

            return paras;
        }

        //得到实例参数数值
        private string GetInslParaValue(Element ele,string paraName)
        {
            // Stays null when no parameter has this name or when the match has a storage type not
            // handled below.
            string value = null;

            // The first parameter whose definition name matches is used, and the loop stops there.
            foreach(Parameter ep in ele.Parameters)
            {
                if(ep.Definition.Name == paraName)
                {
                    if(ep.StorageType == StorageType.Double)
                    {
                        // Internal lengths are in feet; 304.8 converts to millimetres, one decimal
                        // place. Example: 1.0 ft gives "304.8". Other doubles, such as angles or
                        // areas, are shown as Revit shows them.
                        value = ep.Definition.ParameterType == ParameterType.Length ? (ep.AsDouble() * 304.8).ToString("f1") : ep.AsValueString();
                    }
                    else if (ep.StorageType == StorageType.ElementId)
                    {
                        // An ElementId parameter shows the id number, not the name of the element
                        // it refers to.
                        value = ep.AsElementId().ToString();
                    }
                    else if (ep.StorageType == StorageType.Integer)
                    {
                        value = ep.AsInteger().ToString();
                    }
                    else if (ep.StorageType == StorageType.String)
                    {
                        value = ep.AsString();
                    }
                    break;
                }
            }

            return value;
        }

        //得到类型参数数值
        private string GetSymbolParaValue(Element ele, string paraName)
        {
            string value = null;

            // Follows the same dispatch as GetSymbolPara, so every name offered from that list is
            // searched in the same type here.
            string eleType = ele.GetType().Name;//通过类名判断

            if (eleType == "FamilyInstance" || eleType == "AnnotationSymbol")
            {
                FamilyInstance te = ele as FamilyInstance;

                foreach (Parameter ep in te.Symbol.Parameters)
                {
                    if (ep.Definition.Name == paraName)
                    {
                        if(ep.StorageType == StorageType.Double)
                        {
                            // Lengths as for instance values: 2.5 ft gives "762.0".
                            value = ep.Definition.ParameterType == ParameterType.Length ? (ep.AsDouble() * 304.8).ToString("f1") : ep.AsValueString();
                        }
                        else if(ep.StorageType == StorageType.ElementId)
                        {
                            value = ep.AsElementId().ToString();
                        }
                        else if(ep.StorageType == StorageType.Integer)
                        {
                            value = ep.AsInteger().ToString();
                        }
                        else if(ep.StorageType == StorageType.String)
                        {
                            value = ep.AsString();
                        }
                        break;
                    }
                }
            }
            else if(eleType == "Floor")
            {
                Floor te = ele as Floor;
                foreach (Parameter ep in te.FloorType.Parameters)
                {
                    if (ep.Definition.Name == paraName)
                    {
                        if (ep.StorageType == StorageType.Double)
                        {
                            value = ep.Definition.ParameterType == ParameterType.Length ? (ep.AsDouble() * 304.8).ToString("f1") : ep.AsValueString();
                        }
                        else if (ep.StorageType == StorageType.ElementId)
                        {
                            value = ep.AsElementId().ToString();
                        }
                        else if (ep.StorageType == StorageType.Integer)
                        {
                            value = ep.AsInteger().ToString();
                        }
                        else if (ep.StorageType == StorageType.String)
                        {
                            value = ep.AsString();
                        }
                        break;
                    }
                }
            }
            else if(eleType == "Wall")
            {
                Wall te = ele as Wall;
                foreach (Parameter ep in te.WallType.Parameters)
                {
                    if (ep.Definition.Name == paraName)
                    {
                        if (ep.StorageType == StorageType.Double)
                        {
                            value = ep.Definition.ParameterType == ParameterType.Length ? (ep.AsDouble() * 304.8).ToString("f1") : ep.AsValueString();
                        }
                        else if (ep.StorageType == StorageType.ElementId)
                        {
                            value = ep.AsElementId().ToString();
                        }
                        else if (ep.StorageType == StorageType.Integer)
                        {
                            value = ep.AsInteger().ToString();
                        }
                        else if (ep.StorageType == StorageType.String)
                        {
                            value = ep.AsString();
                        }
                        break;
                    }
                }
            }
            else if(eleType == "TextNote")
            {
                TextNote te = ele as TextNote;
                foreach (Parameter ep in te.TextNoteType.Parameters)
                {
                    if (ep.Definition.Name == paraName)
                    {
                        if (ep.StorageType == StorageType.Double)
                        {
                            value = ep.Definition.ParameterType == ParameterType.Length ? (ep.AsDouble() * 304.8).ToString("f1") : ep.AsValueString();
                        }
                        else if (ep.StorageType == StorageType.ElementId)
                        {
                            value = ep.AsElementId().ToString();
                        }
                        else if (ep.StorageType == StorageType.Integer)
                        {
                            value = ep.AsInteger().ToString();
                        }
                        else if (ep.StorageType == StorageType.String)
                        {
                            value = ep.AsString();
                        }
                        break;
                    }
                }
            }
            else if (eleType == "Dimension")
            {
                Dimension te = ele as Dimension;
                foreach (Parameter ep in te.DimensionType.Parameters)
                {
                    if (ep.Definition.Name == paraName)
                    {
                        if (ep.StorageType == StorageType.Double)
                        {
                            value = ep.Definition.ParameterType == ParameterType.Length ? (ep.AsDouble() * 304.8).ToString("f1") : ep.AsValueString();
                        }
                        else if (ep.StorageType == StorageType.ElementId)
                        {
                            value = ep.AsElementId().ToString();
                        }
                        else if (ep.StorageType == StorageType.Integer)
                        {
                            value = ep.AsInteger().ToString();
                        }
                        else if (ep.StorageType == StorageType.String)
                        {
                            value = ep.AsString();
                        }
                        break;
                    }
                }
            }
            else if (eleType == "SpotDimension")
            {
                SpotDimension te = ele as SpotDimension;
                foreach (Parameter ep in te.SpotDimensionType.Parameters)
                {
                    if (ep.Definition.Name == paraName)
                    {
                        if (ep.StorageType == StorageType.Double)
                        {
                            value = ep.Definition.ParameterType == ParameterType.Length ? (ep.AsDouble() * 304.8).ToString("f1") : ep.AsValueString();
                        }
                        else if (ep.StorageType == StorageType.ElementId)
                        {
                            value = ep.AsElementId().ToString();
                        }
                        else if (ep.StorageType == StorageType.Integer)
                        {
                            value = ep.AsInteger().ToString();
                        }
                        else if (ep.StorageType == StorageType.String)
                        {
                            value = ep.AsString();
                        }
                        break;
                    }
                }
            }
            else if (eleType == "Grid")
            {
                Autodesk.Revit.DB.Grid te = ele as Autodesk.Revit.DB.Grid;
                // Grid type looked up by id as in GetSymbolName.
                GridType g = doc.GetElement(te.GetTypeId()) as GridType;
                foreach (Parameter ep in g.Parameters)
                {
                    if (ep.Definition.Name == paraName)
                    {
                        if (ep.StorageType == StorageType.Double)
                        {
                            value = ep.Definition.ParameterType == ParameterType.Length ? (ep.AsDouble() * 304.8).ToString("f1") : ep.AsValueString();
                        }
                        else if (ep.StorageType == StorageType.ElementId)
                        {
                            value = ep.AsElementId().ToString();
                        }
                        else if (ep.StorageType == StorageType.Integer)
                        {
                            value = ep.AsInteger().ToString();
                        }
                        else if (ep.StorageType == StorageType.String)
                        {
                            value = ep.AsString();
                        }
                        break;
                    }
                }
            }
            else if (eleType == "DetailLine")
            {
            }
            else if (eleType == "RevisionCloud")
            {
            }
            else
            {
            }


            // Null for detail lines, revision clouds and unlisted classes, and when no type
            // parameter matches.
            return value;
        }

        //选择源文件构件
        private void button_Click(object sender, RoutedEventArgs e)
        {
            // Hides the window so the user can pick in the Revit view behind it.
            Visibility = Visibility.Hidden;

            try
            {
                UIDocument uidoc = commandData.Application.ActiveUIDocument;
                // PickObject throws when the user presses Esc, which sends control to the catch
                // block.
                Reference r = uidoc.Selection.PickObject(ObjectType.Element, "请选择对象[Esc退出]");
                theEle = doc.GetElement(r.ElementId);

                // Input controls are enabled only after a pick succeeds.
                comboBox.IsEnabled = true;
                textBox.IsEnabled = true;
                textBox2.IsEnabled = true;
                textBox4.IsEnabled = true;
                // The window is shown again as a modal dialog in both outcomes.
                ShowDialog();

            }
            catch
            {
                // A cancelled or failed pick reshows the window and leaves theEle and the controls
                // as they were.
                ShowDialog();
            }
        }

        //添加过滤器
        private void button4_Click(object sender, RoutedEventArgs e)
        {
            FilterCondition fc = new FilterCondition();
            // Adds a fixed text entry to the list shown in listBox.
            filterStr.Add("1212121212");
        }


        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (theEle != null)
            {
                // Index 0 category, 1 family, 2 type name, 3 type parameter names, 4 instance
                // parameter names. Indexes 3 and 4 only fill comboBox2 and wait for a parameter
                // choice there.
                int a = comboBox.SelectedIndex;
                if (a == 0)
                {
                    textBox.Text = theEle.Category.Name;
                }
                else if (a == 1)
                {
                    textBox.Text = GetFamilyName(theEle);
                }
                else if (a == 2)
                {
                    textBox.Text = GetSymbolName(theEle);
                }
                else if (a == 3)
                {
                    // Kept in theParas so comboBox2_SelectionChanged can map its selected index
                    // back to a name.
                    theParas = GetSymbolPara(theEle);
                    comboBox2.DataContext = theParas;
                }
                else if (a == 4)
                {
                    theParas = GetInslPara(theEle);
                    comboBox2.DataContext = theParas;
                }

            }
        }

        private void comboBox2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first combo box's current index decides whether the name is looked up as a type
            // or an instance parameter.
            int a = comboBox.SelectedIndex;
            int b = comboBox2.SelectedIndex;
            // Skips index -1 (nothing selected) and any index past the current list.
            if (b < 0 || b >= theParas.Count)
            {
                return;
            }
            string paraName = theParas[b];

            // For any other first-box choice, the selection is ignored and textBox keeps its text.
            if (a == 3)
            {
                textBox.Text = GetSymbolParaValue(theEle, paraName);
            }
            else if (a == 4)
            {
                textBox.Text = GetInslParaValue(theEle, paraName);
            }



        }

        //设置选定类型内容
        private void textBox2_TextChanged(object sender, TextChangedEventArgs e)
        {
            // textBox2 holds comma-separated separator strings; textBox holds the text to cut.
            string separators = textBox2.Text;
            string spacedText = textBox.Text;
            string commaText = textBox.Text;

            // RemoveEmptyEntries drops empty separators, so ",," adds nothing, and empty textBox2
            // means no replacements.
            string[] theStrs = separators.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < theStrs.Length; i++)
            {
                // Separators are applied in order, so a later one sees earlier results. Example:
                // separators "-,_" on "A-B_C" give "A B C" here and "A,B,C" for splitting.
                spacedText = spacedText.Replace(theStrs[i]," ");
                commaText = commaText.Replace(theStrs[i], ",");
            }
            // textBox4 previews the text with each separator replaced by a space.
            textBox4.Text = spacedText;

            //包含符合要求的字符串
            theStrs = commaText.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Fresh lists replace the previous split each time textBox2 changes.
            ChooseIndex = new List<int>();
            ChooseValue = new List<string>();
            for(int i = 0; i < theStrs.Length; i++)
            {
                ChooseIndex.Add(i);
                ChooseValue.Add(theStrs[i]);
            }

            // With no pieces, comboBox3 and textBox5 keep their old contents while ChooseValue is
            // empty.
            if(theStrs.Length != 0)
            {
                comboBox3.DataContext = ChooseIndex;
                // Selects the first piece and shows it in textBox5.
                comboBox3.SelectedIndex = ChooseIndex[0];
                textBox5.Text = ChooseValue[0];
            }



        }

        private void comboBox3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int a = comboBox3.SelectedIndex;
            // Skips -1 and indices left over from an earlier, longer split.
            if (a < 0 || a >= ChooseValue.Count)
            {
                return;
            }
            textBox5.Text = ChooseValue[a];
        }

























        /// <summary>
        /// Parameter names behind comboBox2, replaced on each type or instance choice in the first
        /// combo box.
        /// </summary>
        public List<string> theParas = new List<string>();
        /// <summary>
        /// Piece indices bound to comboBox3; each entry equals its own position.
        /// </summary>
        public List<int> ChooseIndex = new List<int>();
        /// <summary>
        /// Piece texts, parallel to ChooseIndex, read when comboBox3 changes.
        /// </summary>
        public List<string> ChooseValue = new List<string>();
    }




    /// <summary>
    /// Shared helper for showing error prompts to the user.
    /// </summary>
    public static class PlaneFunc
    {
        //错误提示
        public static void ErrorRemind(ExternalCommandData commandData,ProjectPub_EB.PLANE001001 PLANE_001001, string MainInstruction, List<string> MainContent = null, List<string> ErrorDescribe = null, string ModuleName = "BIMI平面")
        {
            // Message lines go into MainContent, and two command links let the user choose between
            // upload and exit.
            TaskDialog dialog = new TaskDialog("消息提醒");
            dialog.MainInstruction = MainInstruction;

            if (MainContent != null)
            {
                // Lines are joined with "\n\r" between them and none after the last. Example:
                // ["a","b"] gives "a\n\rb".
                for (int i = 0; i < MainContent.Count; i++)
                {
                    if (i != MainContent.Count - 1)
                    {
                        dialog.MainContent += (MainContent[i] + "\n\r");
                    }
                    else
                    {
                        dialog.MainContent += (MainContent[i]);
                    }
                }
            }

            dialog.FooterText = "上传报错模型可以让BIMI团队更快的完善程序，BIMI团队承诺将对您上传的所有数据进行保密！对于程序bug给您带来的不便我们在此深表歉意！";



            dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "【上传报错模型】");

            dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "【退出】");

            TaskDialogResult result = dialog.Show();
            // Only the first command link acts; the exit link and closing the dialog both return
            // without further steps.
            if (result == TaskDialogResult.CommandLink1)
            {
                //上传报错模型
                PLANE001001sub003_Wpf sub003 = new PLANE001001sub003_Wpf(commandData, PLANE_001001);
                // Makes the Revit main window the owner so the upload window stays above Revit
                // while it is open.
                new System.Windows.Interop.WindowInteropHelper(sub003).Owner = Autodesk.Windows.ComponentManager.ApplicationWindow;
                sub003.ShowDialog();

            }
        }
    }

}
