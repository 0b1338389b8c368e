using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using PubConflict;
using MyClass;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace PlaneDe_EB
{
    /// <summary>
    /// PLANE001002_Wpf.xaml 的交互逻辑
    /// </summary>
    public partial class PLANE001002_Wpf : Window
    {
        public Document doc;
        public ExternalCommandData commandData;
        /// <summary>
        /// Finds beams, columns, walls and floors on the active view's level whose 更新关闭_BIMI value
        /// is 1, colours them in the view and hands them to memReNewEvent. Rec only positions the
        /// window.
        /// </summary>
        public PLANE001002_Wpf(Document Doc, ExternalCommandData CommandData, Autodesk.Revit.DB.Rectangle Rec)
        {
            // The event objects are created before the element scan because the override loop
            // below adds to memReNewEvent.EleList.
            InitializeComponent();
            this.doc = Doc;
            this.commandData = CommandData;
            memReNewEvent = new MyClass.MemReNewEvent(doc);
            // Raise only queues the request. MemReNewEvent runs later in Revit's API context and
            // reads the fields that were set before Raise.
            eventHandler = Autodesk.Revit.UI.ExternalEvent.Create(memReNewEvent);
            this.Top = Rec.Top;
            this.Left = Rec.Left;
            List<Element> ele = new List<Element>();

            FilteredElementCollector colle1 = new FilteredElementCollector(Doc);
            ElementClassFilter classFilter1 = new ElementClassFilter(typeof(FamilyInstance));
            ElementCategoryFilter catFilter1 = new ElementCategoryFilter(BuiltInCategory.OST_StructuralFraming);
            LogicalAndFilter classAndcat1 = new LogicalAndFilter(classFilter1, catFilter1);
            IList<Element> beams = colle1.WherePasses(classAndcat1).ToElements();
            foreach (Element e in beams)
            {
                // Beams are matched by reference level, columns by base level, walls by base
                // constraint and floors by ElementLevelFilter. The active view must have a
                // GenLevel, because it is null for views without a level.
                Autodesk.Revit.DB.Parameter p = e.get_Parameter(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM);
                if (p.AsElementId().Equals(doc.ActiveView.GenLevel.Id))//是指定标高
                {
                    // First() throws if an element lacks 更新关闭_BIMI, so every element in these
                    // categories must carry that parameter. Only a value of 1 is collected.
                    if (e.GetParameters("更新关闭_BIMI").First().AsInteger() == 1)
                    {
                        ele.Add(e);
                        
                    }
                }
            }
            // This is read before the overrides below are applied, so it holds the first beam's
            // prior override, whatever its level. With no beams, ogs is not set here.
            if(beams.Count > 0)
            {
                //获取选中构件的图元替代
                memReNewEvent.ogs = doc.ActiveView.GetElementOverrides(beams.First().Id);
            }
            

            FilteredElementCollector colle = new FilteredElementCollector(Doc);
            ElementClassFilter classFilter = new ElementClassFilter(typeof(FamilyInstance));
            ElementCategoryFilter catFilter = new ElementCategoryFilter(BuiltInCategory.OST_StructuralColumns);
            LogicalAndFilter classAndcat = new LogicalAndFilter(classFilter, catFilter);
            IList<Element> elements = colle.WherePasses(classAndcat).ToElements();
            foreach (Element e in elements)
            {
                Autodesk.Revit.DB.Parameter p = e.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM);
                if (p.AsElementId().Equals(doc.ActiveView.GenLevel.Id))
                {
                    if (e.GetParameters("更新关闭_BIMI").First().AsInteger() == 1)
                    {
                        ele.Add(e);
                        
                    }
                }
            }

            colle = new FilteredElementCollector(Doc);
            elements = colle.OfClass(typeof(Wall)).ToElements();
            foreach (Element e in elements)
            {
                Autodesk.Revit.DB.Parameter p = e.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT);
                if (p.AsElementId().Equals(doc.ActiveView.GenLevel.Id))
                {
                    if (e.GetParameters("更新关闭_BIMI").First().AsInteger() == 1)
                    {
                        ele.Add(e);
                        
                    }
                }
            }

            //楼板
            colle = new FilteredElementCollector(Doc);
            ElementClassFilter filter = new ElementClassFilter(typeof(Floor));
            ElementLevelFilter filterTwo = new ElementLevelFilter(doc.ActiveView.GenLevel.Id);
            LogicalAndFilter filterThr = new LogicalAndFilter(filter, filterTwo);
            elements = colle.WherePasses(filterThr).ToElements();
            foreach (Element e in elements)
            {
                if (e.GetParameters("更新关闭_BIMI").First().AsInteger() == 1)
                {
                    ele.Add(e);
                    
                }
            }

            // RGB 255,0,255 is used for both projection lines and cut fill.
            OverrideGraphicSettings og = new OverrideGraphicSettings();//图元替代对象
            Autodesk.Revit.DB.Color color = new Autodesk.Revit.DB.Color(255, 0, 255);
            og.SetProjectionLineColor(color);
            PubMathMethod2.SetCutFillColor(color,ref og);

            // SetElementOverrides changes the document and needs an open transaction. EleList is
            // filled in the same loop, so it matches exactly the elements that were recoloured.
            Transaction transA = new Transaction(Doc);
            transA.Start("修改颜色");//修改视图中对象的替代显示
            foreach (Element e in ele)
            {
                Doc.ActiveView.SetElementOverrides(e.Id, og);
                memReNewEvent.EleList.Add(e);
            }
            transA.Commit();
            
        }
        //订阅事件
        MyClass.MemReNewEvent memReNewEvent = null;
        Autodesk.Revit.UI.ExternalEvent eventHandler = null;

        private void button_Click(object sender, RoutedEventArgs e)
        {
            // OperaType 0 means no run is pending. Any other value blocks new settings until it
            // returns to 0, as the message asks the user to press Esc.
            if(memReNewEvent.OperaType == 0)
            {
                // All four flags are copied again so they match the boxes at the moment of Raise.
                if (checkBox.IsChecked == true)
                {
                    memReNewEvent.ifbeam = true;
                }
                else
                {
                    memReNewEvent.ifbeam = false;
                }
                if (checkBox1.IsChecked == true)
                {
                    memReNewEvent.ifplate = true;
                }
                else
                {
                    memReNewEvent.ifplate = false;
                }
                if (checkBox2.IsChecked == true)
                {
                    memReNewEvent.ifcolumn = true;
                }
                else
                {
                    memReNewEvent.ifcolumn = false;
                }
                if (checkBox3.IsChecked == true)
                {
                    memReNewEvent.ifwall = true;
                }
                else
                {
                    memReNewEvent.ifwall = false;
                }
                memReNewEvent.OperaType = 1;
                eventHandler.Raise();
            }
            else
            {
                MessageBox.Show("在切换操作之前请先按Esc退出当前操作！");
            }


        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Sets 2 and raises on every close, even during a run, replacing the current value.
            memReNewEvent.OperaType = 2;
            eventHandler.Raise();
        }

        private void checkBox2_Click(object sender, RoutedEventArgs e)
        {
            if (memReNewEvent.OperaType == 0)
            {
                if (checkBox2.IsChecked == true)
                {
                    memReNewEvent.ifcolumn = true;
                }
                else
                {
                    memReNewEvent.ifcolumn = false;
                }
            }
            else
            {
                // Click fires after WPF has already toggled IsChecked, so flipping it back
                // restores the state from before the click.
                if (checkBox2.IsChecked == true)
                {
                    checkBox2.IsChecked = false;
                }
                else
                {
                    checkBox2.IsChecked = true;
                }
                MessageBox.Show("在切换操作之前请先按Esc退出当前操作！");
            }

        }

        private void checkBox_Click(object sender, RoutedEventArgs e)
        {
            if(memReNewEvent.OperaType == 0)
            {
                if (checkBox.IsChecked == true)
                {
                    memReNewEvent.ifbeam = true;
                }
                else
                {
                    memReNewEvent.ifbeam = false;
                }
            }
            else
            {
                if (checkBox.IsChecked == true)
                {
                    checkBox.IsChecked = false;
                }
                else
                {
                    checkBox.IsChecked = true;
                }
                MessageBox.Show("在切换操作之前请先按Esc退出当前操作！");
            }

        }

        private void checkBox1_Click(object sender, RoutedEventArgs e)
        {
            if(memReNewEvent.OperaType == 0)
            {
                if (checkBox1.IsChecked == true)
                {
                    memReNewEvent.ifplate = true;
                }
                else
                {
                    memReNewEvent.ifplate = false;
                }
            }
            else
            {
                if (checkBox1.IsChecked == true)
                {
                    checkBox1.IsChecked = false;
                }
                else
                {
                    checkBox1.IsChecked = true;
                }
                MessageBox.Show("在切换操作之前请先按Esc退出当前操作！");
            }

        }

        private void checkBox3_Click(object sender, RoutedEventArgs e)
        {
            if(memReNewEvent.OperaType == 0)
            {
                if (checkBox3.IsChecked == true)
                {
                    memReNewEvent.ifwall = true;
                }
                else
                {
                    memReNewEvent.ifwall = false;
                }
            }
            else
            {
                if (checkBox3.IsChecked == true)
                {
                    checkBox3.IsChecked = false;
                }
                else
                {
                    checkBox3.IsChecked = true;
                }
                MessageBox.Show("在切换操作之前请先按Esc退出当前操作！");
            }

        }

        private void radioButton_Click(object sender, RoutedEventArgs e)
        {
            if(memReNewEvent.OperaType == 0)
            {
                // SelectType is false for radioButton and true for radioButton1.
                if (radioButton.IsChecked == true)
                {
                    memReNewEvent.SelectType = false;
                }
                else
                {
                    memReNewEvent.SelectType = true;
                }
            }
            else
            {
                // When Click fires, WPF has already checked this button and unchecked its partner,
                // so the stored SelectType restores the previous choice.
                if (memReNewEvent.SelectType)
                {
                    radioButton.IsChecked = false;
                    radioButton1.IsChecked = true;
                }
                else
                {
                    radioButton.IsChecked = true;
                    radioButton1.IsChecked = false;
                }
                MessageBox.Show("在切换操作之前请先按Esc退出当前操作！");
            }


        }

        private void radioButton1_Click(object sender, RoutedEventArgs e)
        {
            if(memReNewEvent.OperaType == 0)
            {
                if (radioButton1.IsChecked == true)
                {
                    memReNewEvent.SelectType = true;
                }
                else
                {
                    memReNewEvent.SelectType = false;
                }
            }
            else
            {
                if (!memReNewEvent.SelectType)
                {
                    radioButton1.IsChecked = false;
                    radioButton.IsChecked = true;
                }
                else
                {
                    radioButton1.IsChecked = true;
                    radioButton.IsChecked = false;
                }
                MessageBox.Show("在切换操作之前请先按Esc退出当前操作！");
            }

        }
    }
}
