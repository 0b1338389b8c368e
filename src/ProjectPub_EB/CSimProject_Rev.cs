/*
 * Copies a project's grids into CSimAxis_Rev records in millimetres, recreates grids in a document
 * from such records, and lists import problems in a window. GetAxisInfo_Rev appends to Axis_Rev
 * and AxisNum_Rev, so calling it twice on one object records every grid twice. CreateAxis_Rev
 * takes any axis list, and its ifRevit flag must match how that list was built, because the flag
 * decides whether index 0 is skipped. ShowImportErrorInfo only displays ImportErrorInfo and
 * returns at once when it is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MyClass;

namespace ProjectPub_EB
{
    public class CSimProject_Rev
    {
        public ExternalCommandData commandData;
        public List<CSimAxis_Rev> Axis_Rev = new List<CSimAxis_Rev>();
        /// <summary>
        /// Counts the grids read, so it equals Axis_Rev.Count − 1 while only GetAxisInfo_Rev fills
        /// the list.
        /// </summary>
        public int AxisNum_Rev = 0;
        public List<ErrorOrWarningInfo> ImportErrorInfo = new List<ErrorOrWarningInfo>();
        public TheWindows MyWinPro = null;

        public CSimProject_Rev(ExternalCommandData CommandData)
        {
            commandData = CommandData;
        }

        /// <summary>
        /// Appends every grid of doc, in millimetres. Axis_Rev is counted from 1, so index 0 holds
        /// an unused axis, added once.
        /// </summary>
        public void GetAxisInfo_Rev(Document doc)
        {
            if (Axis_Rev.Count == 0)
            {
                Axis_Rev.Add(new CSimAxis_Rev());
            }
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            foreach (Element element in collector.OfClass(typeof(Grid)))
            {
                Grid grid = element as Grid;
                Curve curve = grid.Curve;
                CSimAxis_Rev tempAxis = new CSimAxis_Rev();
                // The factor 304.8 turns Revit's internal feet into millimetres and Z is dropped;
                // for example, an end at (10, 0) ft is stored as (3048, 0). For an arc grid, these
                // are its two ends.
                tempAxis.Axis.Stx = curve.GetEndPoint(0).X * 304.8;
                tempAxis.Axis.Sty = curve.GetEndPoint(0).Y * 304.8;
                tempAxis.Axis.Endx = curve.GetEndPoint(1).X * 304.8;
                tempAxis.Axis.Endy = curve.GetEndPoint(1).Y * 304.8;
                if (grid.IsCurved)
                {
                    // the arc's midpoint, to rebuild it from three points
                    XYZ ptOnArc = curve.Evaluate(0.5, true);
                    // Evaluate with a normalized parameter of 0.5 gives the point halfway along
                    // the arc's parameter range.
                    tempAxis.PtOnArc.x = ptOnArc.X * 304.8;
                    tempAxis.PtOnArc.y = ptOnArc.Y * 304.8;
                    tempAxis.IsCurved = true;
                }
                tempAxis.AxisName = grid.Name;
                // The live Grid and its Id are kept alongside the copied numbers, and they belong
                // to doc.
                tempAxis.AxisId = grid.Id;
                tempAxis.grid = grid;
                Axis_Rev.Add(tempAxis);
                AxisNum_Rev++;
            }
        }

        /// <summary>
        /// Lists ImportErrorInfo in a window inside rec; double-clicking an entry zooms its view
        /// onto its point.
        /// </summary>
        public void ShowImportErrorInfo(Document doc, string title, Rectangle rec, string remark)
        {
            if (ImportErrorInfo.Count == 0)
            {
                return;
            }
            System.Windows.Forms.Form form = new System.Windows.Forms.Form();
            form.Text = title;
            form.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            // The window is placed 330 in from rec's right edge and 150 below its top, 300 wide
            // and half rec's height. For example, with right 1920, top 0 and bottom 800, it gets
            // left 1590, top 150 and height 400.
            form.SetBounds(rec.Right - 330, rec.Top + 150, 300, (rec.Bottom - rec.Top) / 2);
            System.Windows.Forms.ListBox list = new System.Windows.Forms.ListBox();
            list.Dock = System.Windows.Forms.DockStyle.Fill;
            for (int i = 0; i < ImportErrorInfo.Count; i++)
            {
                // Entries are numbered from 1 for display, while SelectedIndex below stays 0-based
                // and indexes ImportErrorInfo directly.
                list.Items.Add((i + 1) + "  " + ImportErrorInfo[i].Module + "：" + ImportErrorInfo[i].Info);
            }
            list.DoubleClick += (object sender, EventArgs e) =>
            {
                // A double-click with no entry selected gives −1.
                if (list.SelectedIndex < 0)
                {
                    return;
                }
                ErrorOrWarningInfo info = ImportErrorInfo[list.SelectedIndex];
                // Size acts as a half-width around the point in both plan directions; the Z offset
                // is 0, so both corners keep the point's elevation.
                XYZ size = new XYZ(info.Size, info.Size, 0);
                UIDocument uiDoc = new UIDocument(doc);
                foreach (UIView uiView in uiDoc.GetOpenUIViews())
                {
                    // Only a view open in the UI can be zoomed, so an entry whose view is closed
                    // does nothing.
                    if (uiView.ViewId == info.View.Id)
                    {
                        uiView.ZoomAndCenterRectangle(info.Point - size, info.Point + size);
                    }
                }
            };
            // the list is added first, so the remark docks above it
            form.Controls.Add(list);
            if (!string.IsNullOrEmpty(remark))
            {
                System.Windows.Forms.Label label = new System.Windows.Forms.Label();
                label.Text = remark;
                label.Dock = System.Windows.Forms.DockStyle.Top;
                form.Controls.Add(label);
            }
            // ShowDialog blocks until the window closes, so zooming from double-clicks happens
            // while the caller is still waiting.
            form.ShowDialog(new WindowWrapper(commandData.Application.MainWindowHandle));
        }

        /// <summary>
        /// Creates a grid per axis, from the lowest level to the highest: a Revit link's axes from
        /// index 1 with their names, CAD lines from index 0 with Revit's default names.
        /// </summary>
        public void CreateAxis_Rev(Document doc, List<CSimAxis_Rev> axes, bool ifRevit)
        {
            List<Level> levelList = new List<Level>();
            FilteredElementCollector lvlCurCollector = new FilteredElementCollector(doc);
            foreach (Element element in lvlCurCollector.OfClass(typeof(Level)))
            {
                levelList.Add(element as Level);
            }
            levelList.Sort((Level a, Level b) => a.Elevation.CompareTo(b.Elevation));
            // All grids share one transaction, so an exception rolls back every grid created so
            // far.
            using (Transaction t = new Transaction(doc, "同步轴网"))
            {
                t.Start();
                for (int i = ifRevit ? 1 : 0; i < axes.Count; i++)
                {
                    Grid grid = null;
                    if (!axes[i].IsCurved)
                    {
                        grid = Grid.Create(doc, axes[i].Axis.ToLine(0));
                    }
                    else
                    {
                        // Arc.Create takes the two ends and then a point on the arc, so PtOnArc
                        // must lie off the chord between them.
                        Arc arc = Arc.Create(axes[i].Axis.GetPoint(true).ToXYZ(), axes[i].Axis.GetPoint(false).ToXYZ(), axes[i].PtOnArc.ToXYZ());
                        grid = Grid.Create(doc, arc);
                    }
                    if (ifRevit)
                    {
                        // Grid names must be unique in doc, or this assignment fails.
                        grid.Name = axes[i].AxisName;
                    }
                    // At least one level must exist. With exactly one, the grids span from it to 1
                    // internal unit (1 ft) above it.
                    if (levelList.Count > 1)
                    {
                        grid.SetVerticalExtents(levelList.First().Elevation, levelList.Last().Elevation);
                    }
                    else
                    {
                        grid.SetVerticalExtents(levelList.First().Elevation, levelList.First().Elevation + 1);
                    }
                }
                t.Commit();
            }
        }
    }
}
