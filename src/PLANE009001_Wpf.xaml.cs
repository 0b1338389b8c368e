/*
 * Lets the user edit rows holding a text type, size and scale, loaded into a PLANE009001 object,
 * and apply them to the open Revit document. The constructor loads the rows through the command
 * data and binds them to the grid. Closing the window parses each row's size and scale into
 * numbers, flags rows that differ from their stored old values, and saves. The apply button parses
 * the rows the same way, calls two Function routines with the whole settings object, then runs a
 * per-symbol Function routine on matching annotation-type family symbols; all three paths share
 * the one Plane009001 instance.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MyFunction;
using ProjectPub_EB;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PlaneDe_EB
{
    /// <summary>
    /// PLANE009001_Wpf.xaml 的交互逻辑
    /// </summary>
    public partial class PLANE009001_Wpf : Window
    {
        public Document doc;
        public UIDocument uidoc;
        /// <summary>
        /// Created with the window, so it exists before the constructor loads into it; the grid,
        /// the close handler and the apply button all read and write this one instance.
        /// </summary>
        public PLANE009001 Plane009001 = new PLANE009001();
        /// <summary>
        /// Kept only to pass to LoadData and SaveData.
        /// </summary>
        ExternalCommandData commandData;

        public PLANE009001_Wpf(Document Doc, UIDocument Uidoc, ExternalCommandData CommandData)
        {
            InitializeComponent();
            doc = Doc;
            uidoc = Uidoc;
            commandData = CommandData;
            // Loading runs before the DataContext assignment, so the grid binds to the list as it
            // stands after loading, whether LoadData fills it or replaces it.
            Plane009001.LoadData(commandData);
            dataGrid.DataContext = Plane009001.TextTypeList;
        }

        private void button13_Click(object sender, RoutedEventArgs e)
        {
            // Closing goes through Window_Closing, so the same parsing and saving happen as when
            // the window is closed any other way.
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                for (int i = 0; i < Plane009001.TextTypeList.Count; i++)
                {
                    Plane009001.TextTypeList[i].theSize = Convert.ToDouble(Plane009001.TextTypeList[i].TextSize);
                    Plane009001.TextTypeList[i].theScal = Convert.ToDouble(Plane009001.TextTypeList[i].TextScale);
                    // A row is flagged when any of its three edited values differs from its Old
                    // counterpart. The flag is only set here and never cleared, so a row flagged
                    // on an earlier close stays flagged.
                    if (Plane009001.TextTypeList[i].TextType != Plane009001.TextTypeList[i].OldTextType ||
                        Plane009001.TextTypeList[i].TextSize != Plane009001.TextTypeList[i].OldTextSize ||
                        Plane009001.TextTypeList[i].TextScale != Plane009001.TextTypeList[i].OldTextScale)
                    {
                        Plane009001.TextTypeList[i].ifChange = true;
                    }
                }
                // Saving is reached only after every row has parsed without error.
                Plane009001.SaveData(commandData);
            }
            catch (FormatException)
            {
                // Cancelling keeps the window open so the user can correct the bad value. Other
                // exceptions show their message but let the window close without saving.
                e.Cancel = true;
                MessageBox.Show("数据格式有误，请检查!");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same parsing as on close, but no change flags are set here. Any failure skips
                // all later steps; a format failure shows the same message.
                for (int j = 0; j < Plane009001.TextTypeList.Count; j++)
                {
                    Plane009001.TextTypeList[j].theSize = Convert.ToDouble(Plane009001.TextTypeList[j].TextSize);
                    Plane009001.TextTypeList[j].theScal = Convert.ToDouble(Plane009001.TextTypeList[j].TextScale);
                }
                // The two whole-list updates run before the per-symbol pass below, and only after
                // every row has parsed.
                Function.ChangFontType1(doc, Plane009001);
                Function.ChangFontType2(doc, Plane009001);

                // The collector keeps only FamilySymbol elements in one of six categories (generic
                // annotations, title blocks, viewers, schedules, text notes, views), so the as
                // cast below always yields a FamilySymbol.
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                ElementClassFilter classFilter = new ElementClassFilter(typeof(FamilySymbol));
                ElementCategoryFilter ElementCategoryFilter1 = new ElementCategoryFilter(BuiltInCategory.OST_GenericAnnotation);
                ElementCategoryFilter ElementCategoryFilter2 = new ElementCategoryFilter(BuiltInCategory.OST_TitleBlocks);
                ElementCategoryFilter ElementCategoryFilter3 = new ElementCategoryFilter(BuiltInCategory.OST_Viewers);
                ElementCategoryFilter ElementCategoryFilter4 = new ElementCategoryFilter(BuiltInCategory.OST_Schedules);
                ElementCategoryFilter ElementCategoryFilter5 = new ElementCategoryFilter(BuiltInCategory.OST_TextNotes);
                ElementCategoryFilter ElementCategoryFilter6 = new ElementCategoryFilter(BuiltInCategory.OST_Views);
                LogicalOrFilter categoryFilter;
                categoryFilter = new LogicalOrFilter(ElementCategoryFilter1, ElementCategoryFilter2);
                categoryFilter = new LogicalOrFilter(categoryFilter, ElementCategoryFilter3);
                categoryFilter = new LogicalOrFilter(categoryFilter, ElementCategoryFilter4);
                categoryFilter = new LogicalOrFilter(categoryFilter, ElementCategoryFilter5);
                categoryFilter = new LogicalOrFilter(categoryFilter, ElementCategoryFilter6);
                LogicalAndFilter classAndCategoryFilter = new LogicalAndFilter(classFilter, categoryFilter);
                IList<Element> elements = collector.WherePasses(classAndCategoryFilter).ToElements();

                // Counts processed elements, matched or not, to drive the progress bar.
                int i = 0;
                progressBar.Visibility = Visibility.Visible;
                foreach (Element element in elements)
                {
                    FamilySymbol familySymbol = element as FamilySymbol;
                    // A symbol is updated only when its name equals one of the exact names below,
                    // or when its family name contains either of the two fragments. Every other
                    // symbol is skipped but still advances the progress count.
                    if (familySymbol.Name == "梁集中标注(3mm)" ||
                        familySymbol.Name == "梁原位分段标注(3mm)" ||
                        familySymbol.Name == "梁原位上部钢筋(3mm)" ||
                        familySymbol.Name == "梁原位下部钢筋(3mm)" ||
                        familySymbol.Name == "小跨梁配筋表_表头" ||
                        familySymbol.Name == "吊筋+附加箍筋" ||
                        familySymbol.Name == "简洁显示_标高(局部)" ||
                        familySymbol.Name == "简洁显示_标高(整体)" ||
                        familySymbol.Name == "小跨梁配筋表_表头" ||
                        familySymbol.Name == "小跨梁配筋表_内容" ||
                        familySymbol.Name == "文字_正文" ||
                        familySymbol.Name == "文字_表格文字" ||
                        familySymbol.Name == "文字_详图名" ||
                        familySymbol.Name == "文字_图纸名称" ||
                        familySymbol.Name == "附注_结构平面" ||
                        familySymbol.Name == "附注_通用" ||
                        familySymbol.Name == "S_柱类型标记" ||
                        familySymbol.Name == "S_梁类型标记" ||
                        familySymbol.Name == "S_墙类型标记" ||
                        familySymbol.Name == "S_板类型标记" ||
                        familySymbol.Name == "S_柱类型标记_无引线" ||
                        familySymbol.Name == "S_柱编号标记" ||
                        familySymbol.Name == "注释线" ||
                        familySymbol.Name == "层高表_内容" ||
                        familySymbol.Name == "层高表_表头" ||
                        familySymbol.Name == "板负筋_常规" ||
                        familySymbol.Name == "板负筋_右侧通长" ||
                        familySymbol.Name == "板负筋_左侧通长" ||
                        familySymbol.Name == "板正筋_常规" ||
                        familySymbol.Name == "附注_楼板配筋图" ||
                        familySymbol.Name == "注释_局部通长" ||
                        familySymbol.Name == "柱编号" ||
                        familySymbol.Name == "柱集中标注" ||
                        familySymbol.Name == "矩形柱详图组件0" ||
                        familySymbol.Name == "矩形柱详图组件1" ||
                        familySymbol.Name == "矩形柱详图组件2" ||
                        familySymbol.Name == "矩形柱详图组件3" ||
                        familySymbol.Name == "矩形柱详图组件4" ||
                        familySymbol.Name == "矩形柱详图组件5" ||
                        familySymbol.Name == "矩形柱详图组件6" ||
                        familySymbol.Name == "矩形柱详图组件7" ||
                        familySymbol.Name == "矩形柱表_表头" ||
                        familySymbol.Name == "矩形柱表_内容" ||
                        familySymbol.Name == "梯形柱表_表头" ||
                        familySymbol.Name == "梯形柱表_内容" ||
                        familySymbol.Name == "异形柱表_表头" ||
                        familySymbol.Name == "异形柱表_内容" ||
                        familySymbol.Name == "圆形柱表_表头" ||
                        familySymbol.Name == "圆形柱表_内容" ||
                        familySymbol.Name == "柱表_编号" ||
                        familySymbol.Name == "L型柱详图" ||
                        familySymbol.Name == "T型柱详图" ||
                        familySymbol.Name == "十字型柱详图" ||
                        familySymbol.Name == "圆柱详图6" ||
                        familySymbol.Name == "圆柱详图8" ||
                        familySymbol.Name == "圆柱详图10" ||
                        familySymbol.Name == "圆柱详图12" ||
                        familySymbol.Name == "圆柱详图16" ||
                        familySymbol.Name == "圆柱详图20" ||
                        familySymbol.Name == "圆柱详图24" ||
                        familySymbol.Name == "圆柱详图28" ||
                        familySymbol.Name == "圆柱详图32" ||
                        familySymbol.Family.Name.Contains("配筋范围框") ||
                        familySymbol.Family.Name.Contains("箍筋引线") ||
                        familySymbol.Name == "边缘构件编号_截面注写" ||
                        familySymbol.Name == "边缘构件编号_列表注写" ||
                        familySymbol.Name == "普通墙身编号_平面" ||
                        familySymbol.Name == "墙身配筋表_表头" ||
                        familySymbol.Name == "墙身配筋表_内容" ||
                        familySymbol.Name == "表格注释内容" ||
                        familySymbol.Name == "详图_图框"||
                        familySymbol.Name == "附注_剪力墙平法施工图")
                    {
                        Function.ChangFontType2(doc, familySymbol, Plane009001);
                    }
                    i = i + 1;
                    // The arithmetic is integer: after 3 of 8 elements the bar shows 300 / 8 = 37,
                    // and after the last it shows 100. The loop body never runs for an empty list,
                    // so Count is never zero here.
                    progressBar.Value = 100 * i / elements.Count;
                    // Pumps pending window messages between elements so the bar can redraw and the
                    // window stays responsive while the loop runs on the UI thread.
                    System.Windows.Forms.Application.DoEvents();
                }
                progressBar.Visibility = Visibility.Hidden;
            }
            catch (FormatException)
            {
                // Unlike the close path, there is nothing to cancel. When the failure comes from
                // parsing the rows, no Function call has run yet, so the document is left
                // unchanged.
                MessageBox.Show("数据格式有误，请检查!");
            }
            catch (Exception ex)
            {
                // The types updated before the failure keep their new sizes.
                progressBar.Visibility = Visibility.Hidden;
                MessageBox.Show(ex.Message);
            }
        }
    }
}
