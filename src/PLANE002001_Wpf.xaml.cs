/*
 * Lets the user edit a three-part sub-discipline value (front, middle, back) per grid row and
 * pushes each edit onto every Revit view whose "子规程" parameter holds the row's previous full
 * value. Rows are loaded from PLANE002001 at construction and saved on closing, each only when
 * GetRevitModelPath returns true. Each text-change handler rebuilds the old full value from the
 * previous copy of its own part plus the current copies of the other two, and collects the
 * matching views. It then either rewrites them in one transaction or, if a matching parameter is
 * read-only, shows a message and restores its part.
 */
using ProjectPub_EB;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows.Forms;

namespace PlaneDe_EB
{
    /// <summary>
    /// PLANE002001_Wpf.xaml 的交互逻辑
    /// </summary>
    public partial class PLANE002001_Wpf : Window
    {

        /// <summary>
        /// Revit document searched for views and modified by the text-change handlers; set once in
        /// the constructor.
        /// </summary>
        public Document doc;
        /// <summary>
        /// Passed to GetRevitModelPath on load and on save; the handlers never use it directly.
        /// </summary>
        public ExternalCommandData commandData;
        /// <summary>
        /// Holds the grid rows; created with the window so LoadData can fill it before anything is
        /// bound.
        /// </summary>
        public PLANE002001 plane_002001 = new PLANE002001();

        /// <summary>
        /// Binding comes after the load attempt so the window and grid see loaded rows; when
        /// GetRevitModelPath returns false the rows stay as a new PLANE002001 leaves them and the
        /// window still opens.
        /// </summary>
        public PLANE002001_Wpf(Document Doc, ExternalCommandData CommandData)                             
        {
            InitializeComponent();
            doc = Doc;
            commandData = CommandData;

            // The third argument is true here and false in Window_Closing; LoadData runs only when
            // this call returns true.
            if (plane_002001.GetRevitModelPath(doc, commandData, true))
            {
                plane_002001.LoadData();
            }

            this.DataContext = plane_002001;
            // The grid gets SeedRegulationList itself while the window gets the PLANE002001
            // object, so grid bindings resolve against the list and the other controls against the
            // object.
            dataGrid.DataContext = plane_002001.SeedRegulationList;
        }

        /// <summary>
        /// Saving is skipped without notice when GetRevitModelPath returns false; closing is never
        /// cancelled.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (plane_002001.GetRevitModelPath(doc, commandData, false))
            {
                plane_002001.SaveData();
            }
        }

        /// <summary>
        /// Handles edits to the middle part. The old full value is SeedRegulation_F +
        /// seedRegulation_Old + SeedRegulation_B and the new one is SeedRegulation_F +
        /// SeedRegulation + SeedRegulation_B; for example F "A", old middle "01" and B "-1" match
        /// views whose parameter is "A01-1", and typing "02" rewrites them to "A02-1".
        /// </summary>
        private void textBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // With no grid row selected (index -1) the edit touches no view.
            int selIndex = dataGrid.SelectedIndex;
            if (selIndex >= 0)
            {
                // Collects every element in the view category, including views without a "子规程"
                // parameter, which the loop skips.
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                ElementCategoryFilter filter = new ElementCategoryFilter(BuiltInCategory.OST_Views);
                IList<Element> eles = collector.WherePasses(filter).ToElements();

                // Null parts are skipped, and appending to a null string yields just the appended
                // text, so if all three parts are null rulestr stays null and matches only a
                // parameter whose AsString returns null.
                string rulestr = null;//规则字符串
                if (plane_002001.SeedRegulationList[selIndex].SeedRegulation_F != null)
                {
                    rulestr += plane_002001.SeedRegulationList[selIndex].SeedRegulation_F;
                }
                if (plane_002001.SeedRegulationList[selIndex].seedRegulation_Old != null)
                {
                    rulestr += plane_002001.SeedRegulationList[selIndex].seedRegulation_Old;
                }
                if (plane_002001.SeedRegulationList[selIndex].SeedRegulation_B != null)
                {
                    rulestr += plane_002001.SeedRegulationList[selIndex].SeedRegulation_B;
                }

                List<Parameter> parlist = new List<Parameter>();

                // Becomes false on the first matching read-only parameter; the loop then stops, so
                // nothing collected so far is written and the edit is refused as a whole.
                bool IsRead = true;
                foreach (Element ele in eles)
                {
                    // A view without a "子规程" parameter is passed over.
                    Parameter par = ele.GetParameters("子规程").FirstOrDefault<Parameter>();
                    if (par == null)
                    {
                        continue;
                    }
                    string paramstr = par.AsString();

                    // Plain ordinal string equality: case-sensitive, and a value differing only by
                    // spaces does not match.
                    if (rulestr == paramstr)
                    {
                        if (par.IsReadOnly)
                        {
                            IsRead = false;
                            break;
                        }
                        else
                        {
                            parlist.Add(par);
                        }
                    }
                }

                if (IsRead)
                {
                    // All matching parameters change inside this one transaction; an exception
                    // before Commit leaves it uncommitted, and Revit rolls it back when it is
                    // disposed.
                    using (Transaction trans = new Transaction(doc, "修正子规程"))
                    {
                        trans.Start();
                       
                        // Built from the current values of all three parts, the edited one
                        // included; null parts are dropped the same way as in rulestr.
                        string xiugairules = null;
                        if (plane_002001.SeedRegulationList[selIndex].SeedRegulation_F != null)
                        {
                            xiugairules += plane_002001.SeedRegulationList[selIndex].SeedRegulation_F;
                        }
                        if (plane_002001.SeedRegulationList[selIndex].SeedRegulation != null)
                        {
                            xiugairules += plane_002001.SeedRegulationList[selIndex].SeedRegulation;
                        }
                        if (plane_002001.SeedRegulationList[selIndex].SeedRegulation_B != null)
                        {
                            xiugairules += plane_002001.SeedRegulationList[selIndex].SeedRegulation_B;
                        }

                        //修改
                        for (int i = 0; i < parlist.Count; i++)
                        {
                            // When no view matched, the list is empty and the transaction commits
                            // with no changes.
                            parlist[i].Set(xiugairules);
                        }

                        trans.Commit();
                    }
                }
                else
                {
                    // Reached only when a matched parameter is read-only; the message text ties
                    // this to view templates on the affected views.
                    System.Windows.Forms.MessageBox.Show("该视图分类部分或全部视图已指定视图样板，在全部取消视图样板之前不能更改！");

                    //还原
                    if (plane_002001.SeedRegulationList[selIndex].seedRegulation_Old != null)
                    {
                        // Puts the middle part back to its saved old value, or to null when none
                        // was saved, so the row again matches what the views hold.
                        plane_002001.SeedRegulationList[selIndex].SeedRegulation = plane_002001.SeedRegulationList[selIndex].seedRegulation_Old;
                    }
                    else
                    {
                        plane_002001.SeedRegulationList[selIndex].SeedRegulation = null;
                    }
                }
            }
        }
        /// <summary>
        /// Same procedure for the front part: the search value uses seedRegulation_F_Old in place
        /// of SeedRegulation_F, the new value uses the current SeedRegulation_F, and a refusal
        /// restores SeedRegulation_F.
        /// </summary>
        private void textBox0_TextChanged(object sender, TextChangedEventArgs e)
        {
            int selIndex = dataGrid.SelectedIndex;
            if (selIndex >= 0)
            {
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                ElementCategoryFilter filter = new ElementCategoryFilter(BuiltInCategory.OST_Views);
                IList<Element> eles = collector.WherePasses(filter).ToElements();

                string rulestr = null;//规则字符串
                // The previous front part is used here so the search finds views still holding the
                // value from before this edit.
                if (plane_002001.SeedRegulationList[selIndex].seedRegulation_F_Old != null)
                {
                    rulestr += plane_002001.SeedRegulationList[selIndex].seedRegulation_F_Old;
                }
                if (plane_002001.SeedRegulationList[selIndex].SeedRegulation != null)
                {
                    rulestr += plane_002001.SeedRegulationList[selIndex].SeedRegulation;
                }
                if (plane_002001.SeedRegulationList[selIndex].SeedRegulation_B != null)
                {
                    rulestr += plane_002001.SeedRegulationList[selIndex].SeedRegulation_B;
                }

                List<Parameter> parlist = new List<Parameter>();

                bool IsRead = true;
                foreach (Element ele in eles)
                {
                    Parameter par = ele.GetParameters("子规程").FirstOrDefault<Parameter>();
                    if (par == null)
                    {
                        continue;
                    }
                    string paramstr = par.AsString();

                    if (rulestr == paramstr)
                    {
                        if (par.IsReadOnly)
                        {
                            IsRead = false;
                            break;
                        }
                        else
                        {
                            parlist.Add(par);
                        }
                    }
                }

                if (IsRead)
                {
                    using (Transaction trans = new Transaction(doc, "修正子规程"))
                    {
                        trans.Start();
                       
                        string xiugairules = null;
                        if (plane_002001.SeedRegulationList[selIndex].SeedRegulation_F != null)
                        {
                            xiugairules += plane_002001.SeedRegulationList[selIndex].SeedRegulation_F;
                        }
                        if (plane_002001.SeedRegulationList[selIndex].SeedRegulation != null)
                        {
                            xiugairules += plane_002001.SeedRegulationList[selIndex].SeedRegulation;
                        }
                        if (plane_002001.SeedRegulationList[selIndex].SeedRegulation_B != null)
                        {
                            xiugairules += plane_002001.SeedRegulationList[selIndex].SeedRegulation_B;
                        }

                        //修改
                        for (int i = 0; i < parlist.Count; i++)
                        {
                            parlist[i].Set(xiugairules);
                        }

                        trans.Commit();
                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("该视图分类部分或全部视图已指定视图样板，在全部取消视图样板之前不能更改！");

                    //还原
                    if (plane_002001.SeedRegulationList[selIndex].seedRegulation_F_Old != null)
                    {
                        plane_002001.SeedRegulationList[selIndex].SeedRegulation_F = plane_002001.SeedRegulationList[selIndex].seedRegulation_F_Old;
                    }
                    else
                    {
                        plane_002001.SeedRegulationList[selIndex].SeedRegulation_F = null;
                    }
                }
            }
        }

        /// <summary>
        /// Same procedure for the back part: seedRegulation_B_Old replaces SeedRegulation_B in the
        /// search value, and a refusal restores SeedRegulation_B.
        /// </summary>
        private void textBox2_TextChanged(object sender, TextChangedEventArgs e)
        {
            int selIndex = dataGrid.SelectedIndex;
            if (selIndex >= 0)
            {
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                ElementCategoryFilter filter = new ElementCategoryFilter(BuiltInCategory.OST_Views);
                IList<Element> eles = collector.WherePasses(filter).ToElements();

                string rulestr = null;//规则字符串
                if (plane_002001.SeedRegulationList[selIndex].SeedRegulation_F != null)
                {
                    rulestr += plane_002001.SeedRegulationList[selIndex].SeedRegulation_F;
                }
                if (plane_002001.SeedRegulationList[selIndex].SeedRegulation != null)
                {
                    rulestr += plane_002001.SeedRegulationList[selIndex].SeedRegulation;
                }
                // Only this term differs from the new value built below, so each view found here
                // is rewritten with just the back part changed.
                if (plane_002001.SeedRegulationList[selIndex].seedRegulation_B_Old != null)
                {
                    rulestr += plane_002001.SeedRegulationList[selIndex].seedRegulation_B_Old;
                }

                List<Parameter> parlist = new List<Parameter>();

                bool IsRead = true;
                foreach (Element ele in eles)
                {
                    Parameter par = ele.GetParameters("子规程").FirstOrDefault<Parameter>();
                    if (par == null)
                    {
                        continue;
                    }
                    string paramstr = par.AsString();

                    if (rulestr == paramstr)
                    {
                        if (par.IsReadOnly)
                        {
                            IsRead = false;
                            break;
                        }
                        else
                        {
                            parlist.Add(par);
                        }
                    }
                }

                if (IsRead)
                {
                    using (Transaction trans = new Transaction(doc, "修正子规程"))
                    {
                        trans.Start();
                       
                        string xiugairules = null;
                        if (plane_002001.SeedRegulationList[selIndex].SeedRegulation_F != null)
                        {
                            xiugairules += plane_002001.SeedRegulationList[selIndex].SeedRegulation_F;
                        }
                        if (plane_002001.SeedRegulationList[selIndex].SeedRegulation != null)
                        {
                            xiugairules += plane_002001.SeedRegulationList[selIndex].SeedRegulation;
                        }
                        if (plane_002001.SeedRegulationList[selIndex].SeedRegulation_B != null)
                        {
                            xiugairules += plane_002001.SeedRegulationList[selIndex].SeedRegulation_B;
                        }

                        //修改
                        for (int i = 0; i < parlist.Count; i++)
                        {
                            parlist[i].Set(xiugairules);
                        }

                        trans.Commit();
                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("该视图分类部分或全部视图已指定视图样板，在全部取消视图样板之前不能更改！");

                    //还原
                    if (plane_002001.SeedRegulationList[selIndex].seedRegulation_B_Old != null)
                    {
                        plane_002001.SeedRegulationList[selIndex].SeedRegulation_B = plane_002001.SeedRegulationList[selIndex].seedRegulation_B_Old;
                    }
                    else
                    {
                        plane_002001.SeedRegulationList[selIndex].SeedRegulation_B = null;
                    }
                }
            }
        }
    }
}
