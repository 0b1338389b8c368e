/*
 * Keeps a Revit model path and a CAD drawing path, saves them to Axis.dat between sessions, and
 * uses them to link, reload, remove, check or synchronise grids against a linked file. Each action
 * handler first closes the window, which runs Window_Closing and stores both paths, then reaches
 * the active document through the stored ExternalCommandData. The grid handlers find the placed
 * link whose absolute path equals the text box and gather its axes in coordinates of the current
 * model. They then pair each current grid with at most one link axis, using parallel distance for
 * straight axes or radius and centre for arcs, and remove each paired index from a CDataContainer
 * pool. Check handlers turn leftover grids and axes, plus any name changes, into
 * ErrorOrWarningInfo entries shown in a list window, while sync handlers rename, delete and create
 * grids in one transaction. When the link is missing, each grid handler offers to link the file
 * and then stops, so the action has to be started again.
 */
using MyClass;
using PlaneDe_EB;
using ProjectPub_EB;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Forms;
using MyMath;
using MyFunction;



namespace PlaneDe_EB
{
    /// <summary>
    /// PLANE005001_Wpf.xaml 的交互逻辑
    /// </summary>
    public partial class PLANE005001_Wpf : Window
    {
        UIApplication uiApp;
        /// <summary>
        /// Set once in the constructor; every handler gets the active document, the Revit
        /// application and the BIMI folder from it, so the window has to be built with a live
        /// ExternalCommandData.
        /// </summary>
        ExternalCommandData commandData;
        /// <summary>
        /// Restores the last paths: the first line of Axis.dat fills the Revit model box and the
        /// second fills the CAD drawing box, the order Window_Closing writes them in. Any failure,
        /// such as the file not existing yet, is swallowed and leaves the boxes as the XAML sets
        /// them.
        /// </summary>
        public PLANE005001_Wpf(ExternalCommandData CommandData, UIApplication uiAPP)
        {
            InitializeComponent();
            this.commandData = CommandData;
            this.uiApp = uiAPP;

            try
            {
                // GetBIMIPath gives the folder Axis.dat lives in; Window_Closing asks for the same
                // folder, so reading and writing always use one file.
                string path = Function.GetBIMIPath(commandData);
                // Encoding.Default is the system ANSI code page, the same encoding Window_Closing
                // writes with, so both sides store the path characters the same way.
                StreamReader infoRead = new StreamReader(path + "\\Axis.dat", System.Text.Encoding.Default);
                this.textBox.Text = infoRead.ReadLine();
                this.textBox1.Text = infoRead.ReadLine();
                infoRead.Close();
            }
            catch { }
        }

        /// <summary>
        /// Runs on every Close, including the one each action handler calls first, so the typed
        /// paths are on disk before the action starts. File.Create truncates any earlier Axis.dat.
        /// The Revit path goes on line one followed by CRLF, and the CAD path on line two without a
        /// newline, which matches the two ReadLine calls in the constructor.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string path = Function.GetBIMIPath(commandData);
            FileStream fs = File.Create(path + "\\Axis.dat");
            StreamWriter infoWrite = new StreamWriter(fs, System.Text.Encoding.Default);
            infoWrite.Write(this.textBox.Text + "\r\n");
            infoWrite.Write(this.textBox1.Text);
            infoWrite.Close();
            fs.Close();
        }

        /// <summary>
        /// Links the Revit model named in textBox or, when a placed link already has that exact
        /// path, reloads its type from the same path. Any exception ends in a single message box;
        /// an uncommitted transaction is rolled back when its using block disposes it.
        /// </summary>
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            // Close runs first and triggers Window_Closing, which saves the paths; the text box
            // contents stay readable for the rest of the handler.
            this.Close();
            try
            {
                UIDocument uiDoc = commandData.Application.ActiveUIDocument;
                Document doc = uiDoc.Document;
                string link = this.textBox.Text;
                RevitLinkType revitLink = null;
                // Scans placed link instances rather than link types, so a link type with no
                // placed instance is never found here.
                FilteredElementCollector collector1 = new FilteredElementCollector(doc);
                collector1 = collector1.OfClass(typeof(RevitLinkInstance));
                foreach (Element element in collector1)
                {
                    // GetTypeId of an instance gives its RevitLinkType. Its absolute external
                    // path, made user-visible, is compared with the box text by exact,
                    // case-sensitive string equality, so 'c:\m.rvt' and 'C:\m.rvt' count as
                    // different links.
                    revitLink = doc.GetElement(element.GetTypeId()) as RevitLinkType;
                    string linkPath = ModelPathUtils.ConvertModelPathToUserVisiblePath(revitLink.GetExternalFileReference().GetAbsolutePath());
                    if (linkPath == link)
                    {
                        ElementId elementId = element.GetTypeId();
                        revitLink = doc.GetElement(elementId) as RevitLinkType;
                        break;
                    }
                    else
                    {
                        // Resetting on each miss means revitLink is non-null after the loop only
                        // when the loop broke on a match; otherwise the last type examined would
                        // be taken as the target.
                        revitLink = null;
                    }
                }
                // No match: the link type is created from the path and one instance of it is
                // placed, both inside a transaction because both change the document.
                if (revitLink == null)
                {
                    using (Transaction t = new Transaction(doc, "载入Revit链接"))
                    {
                        t.Start();
                        ModelPath modelPath = ModelPathUtils.ConvertUserVisiblePathToModelPath(link);
                        // The true argument asks Revit to store the link path relative to the host
                        // model.
                        RevitLinkOptions options = new RevitLinkOptions(true);
                        RevitLinkLoadResult result = RevitLinkType.Create(doc, modelPath, options);
                        RevitLinkInstance instance = RevitLinkInstance.Create(doc, result.ElementId);
                        t.Commit();
                    }
                }
                else
                {
                    // Match found: the existing type is reloaded from the typed path, with null
                    // passed for the workset configuration.
                    ModelPath modelPath = ModelPathUtils.ConvertUserVisiblePathToModelPath(link);
                    revitLink.LoadFrom(modelPath, null);
                }
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("载入Revit链接失败，请检查Revit链接路径是否正确！");
            }
        }

        /// <summary>
        /// Compares the current grids with the axes of the linked Revit model and only reports
        /// differences: renamed, deleted and new axes, each marked at the axis start point in the
        /// active view. The model is changed only when the link is missing and the user chooses to
        /// link it.
        /// </summary>
        private void button4_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            try
            {
                UIDocument uiDoc = commandData.Application.ActiveUIDocument;
                Document curDoc = uiDoc.Document;
                Autodesk.Revit.ApplicationServices.Application app = commandData.Application.Application;
                string link = this.textBox.Text;
                // The file name without folder and extension is later compared with the linked
                // document's Title; for 'X:\p\Arch.rvt', LastIndexOf finds the last backslash and
                // nameLink becomes 'Arch'. Replace removes every '.rvt' in the name, not only one
                // at the end.
                string nameLink = link.Substring(link.LastIndexOf("\\") + 1);
                if (nameLink.Contains(".rvt"))
                {
                    nameLink = nameLink.Replace(".rvt", "");
                }
                RevitLinkType revitLink = null;
                RevitLinkInstance revitLinkIns = null;
                FilteredElementCollector collector1 = new FilteredElementCollector(curDoc);
                collector1 = collector1.OfClass(typeof(RevitLinkInstance));
                foreach (Element element in collector1)
                {
                    revitLink = curDoc.GetElement(element.GetTypeId()) as RevitLinkType;
                    string linkPath = ModelPathUtils.ConvertModelPathToUserVisiblePath(revitLink.GetExternalFileReference().GetAbsolutePath());
                    if (linkPath == link)
                    {
                        // The instance is kept along with its type because the instance's
                        // transform places the link in this model.
                        revitLinkIns = element as RevitLinkInstance;
                        ElementId elementId = element.GetTypeId();
                        revitLink = curDoc.GetElement(elementId) as RevitLinkType;
                        break;
                    }
                    else
                    {
                        revitLink = null;
                    }
                }
                // Only a link already placed with the exact path is processed; otherwise the
                // dialog in the else branch offers to link it.
                if (revitLink != null)
                {
                    ModelPath modelPath = ModelPathUtils.ConvertUserVisiblePathToModelPath(link);
                    revitLink.LoadFrom(modelPath, null);
                    // GetTransform maps coordinates in the linked file to coordinates of this
                    // model, so moving or rotating the placed link changes where its axes land for
                    // the comparison.
                    Autodesk.Revit.DB.Transform t = revitLinkIns.GetTransform();
                    CSimProject_Rev linkProject = new CSimProject_Rev(commandData);
                    // The linked model is reached through the application's open documents: each
                    // linked document whose Title minus '.rvt' equals nameLink has its axes read
                    // into linkProject. Only the file name takes part in this test, not the
                    // folder.
                    foreach (Document tempDoc in app.Documents)
                    {
                        if (tempDoc.IsLinked)
                        {
                            if (tempDoc.Title.Replace(".rvt", "") == nameLink)
                            {
                                linkProject.GetAxisInfo_Rev(tempDoc);
                            }
                        }
                    }
                    // Axis_Rev is read from 1 to AxisNum_Rev inclusive. Each point is converted to
                    // an XYZ, moved by the link transform, and written back multiplied by 304.8,
                    // the number of millimetres in one foot, Revit's internal length unit. Only X
                    // and Y are stored. For example, a start point that the transform maps to X =
                    // 10 ft is stored as Stx = 3048.
                    for (int i = 1; i <= linkProject.AxisNum_Rev; i++)
                    {
                        XYZ stPt = t.OfPoint(linkProject.Axis_Rev[i].Axis.GetPoint(true).ToXYZ());
                        XYZ endPt = t.OfPoint(linkProject.Axis_Rev[i].Axis.GetPoint(false).ToXYZ());
                        // PtOnArc is moved as well, even for straight axes, so arcs keep their
                        // third defining point in the same coordinates as their ends.
                        XYZ ptOnArc = t.OfPoint(linkProject.Axis_Rev[i].PtOnArc.ToXYZ());
                        linkProject.Axis_Rev[i].Axis.Stx = stPt.X * 304.8;
                        linkProject.Axis_Rev[i].Axis.Sty = stPt.Y * 304.8;
                        linkProject.Axis_Rev[i].Axis.Endx = endPt.X * 304.8;
                        linkProject.Axis_Rev[i].Axis.Endy = endPt.Y * 304.8;
                        linkProject.Axis_Rev[i].PtOnArc.x = ptOnArc.X * 304.8;
                        linkProject.Axis_Rev[i].PtOnArc.y = ptOnArc.Y * 304.8;
                    }

                    // The current model's grids go into a separate project object and are not
                    // transformed, since they are already in this model's coordinates.
                    CSimProject_Rev curProject = new CSimProject_Rev(commandData);
                    curProject.GetAxisInfo_Rev(curDoc);
                    // With no grids here there is nothing to compare, so only a message is shown
                    // and no report is built.
                    if (curProject.AxisNum_Rev == 0)
                    {
                        System.Windows.Forms.MessageBox.Show("当前项目中无轴线！");
                    }
                    else
                    {
                        // The pool holds the link axis indexes that are still unpaired. It is
                        // built from 1 and the link axis count, the same 1-based range used for
                        // linkProject.Axis_Rev, and each index it hands out is used to index that
                        // array.
                        CDataContainer dataPool = new CDataContainer(1, linkProject.AxisNum_Rev);
                        // Greedy pairing: current grids are visited in order and each takes the
                        // first still-unpaired link axis that fits, so a link axis paired with an
                        // earlier grid is no longer offered to later ones.
                        for (int i = 1; i <= curProject.AxisNum_Rev; i++)
                        {
                            if (!curProject.Axis_Rev[i].IsCurved)
                            {
                                // Straight grids are tested only against straight link axes. A
                                // pair needs MathCal.IfParallel to return true with tolerance 0.01
                                // and MathCal.CalDist to return less than 0.01.
                                for (int j = 0; j < dataPool.Content; j++)
                                {
                                    // m comes from the pool, so it is a 1-based index into
                                    // linkProject.Axis_Rev.
                                    int m = dataPool.ShowData();
                                    {
                                        if (!linkProject.Axis_Rev[m].IsCurved)
                                        {
                                            if (MathCal.IfParallel(curProject.Axis_Rev[i].Axis, linkProject.Axis_Rev[m].Axis, 0.01))
                                            {
                                                if (MathCal.CalDist(curProject.Axis_Rev[i].Axis, linkProject.Axis_Rev[m].Axis, 0.001) < 0.01)
                                                {
                                                    // The grid takes the link axis name as its intended
                                                    // name, and DataDecrease removes m from the pool so
                                                    // no later grid can claim the same link axis.
                                                    curProject.Axis_Rev[i].newAxisName = linkProject.Axis_Rev[m].AxisName;
                                                    dataPool.DataDecrease(m);
                                                    // Pushing j past Content stops the inner loop after
                                                    // the first pair, and j stays past Content even
                                                    // though DataDecrease may have just reduced it.
                                                    j = dataPool.Content + 2;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Arc grids are tested only against arc link axes.
                                // GetRadiusAndCenter is called on both before a test that needs
                                // radii equal within 0.01 and centres closer than 0.01. The arc
                                // ends play no part, so two arcs on the same circle over different
                                // spans still pair.
                                for (int j = 0; j < dataPool.Content; j++)
                                {
                                    int m = dataPool.ShowData();
                                    {
                                        if (linkProject.Axis_Rev[m].IsCurved)
                                        {
                                            curProject.Axis_Rev[i].GetRadiusAndCenter();
                                            linkProject.Axis_Rev[m].GetRadiusAndCenter();
                                            if (MathCal.IsNumAlmostEqual(curProject.Axis_Rev[i].Radius, linkProject.Axis_Rev[m].Radius, 0.01) && MathCal.CalDist(curProject.Axis_Rev[i].Center, linkProject.Axis_Rev[m].Center) < 0.01)
                                            {
                                                curProject.Axis_Rev[i].newAxisName = linkProject.Axis_Rev[m].AxisName;
                                                dataPool.DataDecrease(m);
                                                j = dataPool.Content + 2;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Report pass over the current grids: a grid whose intended name differs
                        // from its present name is reported as renamed, and a grid with a null
                        // newAxisName is reported as deleted, both at the grid's start point.
                        for (int i = 1; i <= curProject.AxisNum_Rev; i++)
                        {
                            if (curProject.Axis_Rev[i].newAxisName != null)
                            {
                                if (curProject.Axis_Rev[i].newAxisName != curProject.Axis_Rev[i].AxisName)
                                {
                                    ErrorOrWarningInfo errorInfo = new ErrorOrWarningInfo("同步轴网", "轴线名称变更", curProject.Axis_Rev[i].Axis.GetPoint(true).ToXYZ(), curDoc.ActiveView, 2.5);
                                    curProject.ImportErrorInfo.Add(errorInfo);
                                }
                            }
                            else
                            {
                                ErrorOrWarningInfo errorInfo = new ErrorOrWarningInfo("同步轴网", "轴线已删除", curProject.Axis_Rev[i].Axis.GetPoint(true).ToXYZ(), curDoc.ActiveView, 2.5);
                                curProject.ImportErrorInfo.Add(errorInfo);
                            }
                        }
                        // Indexes still in the pool are link axes that no grid took. Each is
                        // reported as a new axis at its start point, which the transform loop has
                        // already moved into this model's coordinates.
                        for (int i = 0; i < dataPool.Content; i++)
                        {
                            int j = dataPool.Data[i];
                            ErrorOrWarningInfo errorInfo = new ErrorOrWarningInfo("同步轴网", "新增轴线", linkProject.Axis_Rev[j].Axis.GetPoint(true).ToXYZ(), curDoc.ActiveView, 2.5);
                            curProject.ImportErrorInfo.Add(errorInfo);
                        }

                        // The list is shown in a TheWindows instance sized from the Revit window
                        // rectangle and owned by Revit's main window through WindowWrapper.
                        Rectangle rec = Function.GetWindowRectangle(commandData);
                        curProject.MyWinPro = new TheWindows(rec);
                        IntPtr pWnd = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
                        WindowWrapper wp = new WindowWrapper(pWnd);
                        curProject.MyWinPro.Show(wp);
                        // The list window is closed whether ShowImportErrorInfo returns or throws.
                        try
                        {
                            curProject.ShowImportErrorInfo(curDoc, "轴网变更列表", rec, "");
                            curProject.MyWinPro.Close();
                        }
                        catch
                        {
                            curProject.MyWinPro.Close();
                        }
                        // The list is checked only after the window has closed; an empty list
                        // means every grid paired under its own name and no link axis was left
                        // over.
                        if (curProject.ImportErrorInfo.Count == 0)
                        {
                            System.Windows.Forms.MessageBox.Show("已对全部轴线进行检查，未发现轴线变化！");
                        }
                    }
                }
                else
                {
                    // No placed link has this path, so a dialog offers to link it. Choosing the
                    // first command link creates the type and one instance and ends the handler;
                    // the comparison does not run until the action is chosen again.
                    TaskDialog mainDialog = new TaskDialog("消息提醒");
                    mainDialog.MainContent = "Revit链接未载入，请先载入链接并调整好位置后再执行该操作";
                    mainDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "【载入Revit链接】");
                    mainDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "【取消并退出】");
                    var res = mainDialog.Show();
                    if (res == TaskDialogResult.CommandLink1)
                    {
                        using (Transaction t = new Transaction(curDoc, "载入Revit链接"))
                        {
                            t.Start();
                            ModelPath modelPath = ModelPathUtils.ConvertUserVisiblePathToModelPath(link);
                            RevitLinkOptions options = new RevitLinkOptions(true);
                            RevitLinkLoadResult result = RevitLinkType.Create(curDoc, modelPath, options);
                            RevitLinkInstance instance = RevitLinkInstance.Create(curDoc, result.ElementId);
                            t.Commit();
                        }
                    }
                }
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("同步轴网失败，请检查Revit链接路径是否正确！");
            }
        }

        /// <summary>
        /// Does the same pairing as the check, then changes the model to follow the link: paired
        /// grids take the link axis names, unpaired grids are deleted, and leftover link axes
        /// become new grids, all in one transaction. If this model has no grids yet, the whole link
        /// axis set is passed to CreateAxis_Rev instead.
        /// </summary>
        private void button5_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            try
            {
                UIDocument uiDoc = commandData.Application.ActiveUIDocument;
                // All reading, pairing and editing apply to the document the user has open; the
                // linked model is only read.
                Document curDoc = uiDoc.Document;
                Autodesk.Revit.ApplicationServices.Application app = commandData.Application.Application;
                string link = this.textBox.Text;
                // For example, a box holding 'X:\m\Tower.rvt' gives 'Tower', which has to equal a
                // linked document's Title once '.rvt' is removed from it.
                string nameLink = link.Substring(link.LastIndexOf("\\") + 1);
                if (nameLink.Contains(".rvt"))
                {
                    nameLink = nameLink.Replace(".rvt", "");
                }
                RevitLinkType revitLink = null;
                RevitLinkInstance revitLinkIns = null;
                FilteredElementCollector collector1 = new FilteredElementCollector(curDoc);
                collector1 = collector1.OfClass(typeof(RevitLinkInstance));
                foreach (Element element in collector1)
                {
                    revitLink = curDoc.GetElement(element.GetTypeId()) as RevitLinkType;
                    string linkPath = ModelPathUtils.ConvertModelPathToUserVisiblePath(revitLink.GetExternalFileReference().GetAbsolutePath());
                    if (linkPath == link)
                    {
                        revitLinkIns = element as RevitLinkInstance;
                        ElementId elementId = element.GetTypeId();
                        revitLink = curDoc.GetElement(elementId) as RevitLinkType;
                        break;
                    }
                    else
                    {
                        revitLink = null;
                    }
                }
                if (revitLink != null)
                {
                    ModelPath modelPath = ModelPathUtils.ConvertUserVisiblePathToModelPath(link);
                    // The link is reloaded from the box path before its axes are read, so pairing
                    // uses the file's current contents.
                    revitLink.LoadFrom(modelPath, null);
                    Autodesk.Revit.DB.Transform t = revitLinkIns.GetTransform();
                    CSimProject_Rev linkProject = new CSimProject_Rev(commandData);
                    // Which open document is the link is decided by name alone. GetAxisInfo_Rev
                    // fills its Axis_Rev entries, and the next loop moves them through the
                    // instance transform.
                    foreach (Document tempDoc in app.Documents)
                    {
                        if (tempDoc.IsLinked)
                        {
                            if (tempDoc.Title.Replace(".rvt", "") == nameLink)
                            {
                                linkProject.GetAxisInfo_Rev(tempDoc);
                            }
                        }
                    }
                    // This is the same move as in the check, so a point at 2 ft after the
                    // transform is kept as 609.6.
                    for (int i = 1; i <= linkProject.AxisNum_Rev; i++)
                    {
                        XYZ stPt = t.OfPoint(linkProject.Axis_Rev[i].Axis.GetPoint(true).ToXYZ());
                        XYZ endPt = t.OfPoint(linkProject.Axis_Rev[i].Axis.GetPoint(false).ToXYZ());
                        XYZ ptOnArc = t.OfPoint(linkProject.Axis_Rev[i].PtOnArc.ToXYZ());
                        linkProject.Axis_Rev[i].Axis.Stx = stPt.X * 304.8;
                        linkProject.Axis_Rev[i].Axis.Sty = stPt.Y * 304.8;
                        linkProject.Axis_Rev[i].Axis.Endx = endPt.X * 304.8;
                        linkProject.Axis_Rev[i].Axis.Endy = endPt.Y * 304.8;
                        linkProject.Axis_Rev[i].PtOnArc.x = ptOnArc.X * 304.8;
                        linkProject.Axis_Rev[i].PtOnArc.y = ptOnArc.Y * 304.8;
                    }

                    CSimProject_Rev curProject = new CSimProject_Rev(commandData);
                    curProject.GetAxisInfo_Rev(curDoc);
                    // When the model is empty, pairing is skipped and the link axes go to
                    // CreateAxis_Rev with the flag true; the CAD sync passes false with its own
                    // axis list.
                    if (curProject.AxisNum_Rev == 0)
                    {
                        curProject.CreateAxis_Rev(curDoc, linkProject.Axis_Rev, true);
                    }
                    else
                    {
                        // The pool and greedy pairing work as in the check, with the link axis
                        // names as the grid's intended names.
                        CDataContainer dataPool = new CDataContainer(1, linkProject.AxisNum_Rev);
                        for (int i = 1; i <= curProject.AxisNum_Rev; i++)
                        {
                            if (!curProject.Axis_Rev[i].IsCurved)
                            {
                                for (int j = 0; j < dataPool.Content; j++)
                                {
                                    int m = dataPool.ShowData();
                                    {
                                        if (!linkProject.Axis_Rev[m].IsCurved)
                                        {
                                            // The tolerances match the check, so both actions pair
                                            // the same grids.
                                            if (MathCal.IfParallel(curProject.Axis_Rev[i].Axis, linkProject.Axis_Rev[m].Axis, 0.01))
                                            {
                                                if (MathCal.CalDist(curProject.Axis_Rev[i].Axis, linkProject.Axis_Rev[m].Axis, 0.001) < 0.01)
                                                {
                                                    // The grid's target name is the link axis name; the
                                                    // two rename passes below act on it.
                                                    curProject.Axis_Rev[i].newAxisName = linkProject.Axis_Rev[m].AxisName;
                                                    dataPool.DataDecrease(m);
                                                    j = dataPool.Content + 2;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                for (int j = 0; j < dataPool.Content; j++)
                                {
                                    int m = dataPool.ShowData();
                                    {
                                        if (linkProject.Axis_Rev[m].IsCurved)
                                        {
                                            curProject.Axis_Rev[i].GetRadiusAndCenter();
                                            linkProject.Axis_Rev[m].GetRadiusAndCenter();
                                            if (MathCal.IsNumAlmostEqual(curProject.Axis_Rev[i].Radius, linkProject.Axis_Rev[m].Radius, 0.01) && MathCal.CalDist(curProject.Axis_Rev[i].Center, linkProject.Axis_Rev[m].Center) < 0.01)
                                            {
                                                curProject.Axis_Rev[i].newAxisName = linkProject.Axis_Rev[m].AxisName;
                                                dataPool.DataDecrease(m);
                                                j = dataPool.Content + 2;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // All renames, deletions and creations run in one transaction, so an
                        // exception before Commit leaves the model unchanged once the using block
                        // disposes the transaction. MyFailuresPreProcessor is attached for
                        // failures raised at commit, and SetClearAfterRollback(true) clears
                        // failures if the transaction rolls back.
                        using (Transaction trans = new Transaction(curDoc, "同步轴网"))
                        {
                            FailureHandlingOptions fOptions = trans.GetFailureHandlingOptions();
                            MyFailuresPreProcessor preprocessor = new MyFailuresPreProcessor();
                            fOptions.SetFailuresPreprocessor(preprocessor);
                            fOptions.SetClearAfterRollback(true);
                            trans.SetFailureHandlingOptions(fOptions);
                            trans.Start();
                            // First pass: each renamed grid gets its target name plus 'BIMI', and
                            // unpaired grids are deleted. Grid names must be unique in a Revit
                            // document, so the temporary names keep swaps from colliding. Grids
                            // named 1 and 2 whose link names are 2 and 1 become 2BIMI and 1BIMI
                            // here, then 2 and 1 in the second pass; assigning 2 directly would
                            // clash with the grid still named 2.
                            for (int i = 1; i <= curProject.AxisNum_Rev; i++)
                            {
                                if (curProject.Axis_Rev[i].newAxisName != null)
                                {
                                    if (curProject.Axis_Rev[i].newAxisName != curProject.Axis_Rev[i].AxisName)
                                    {
                                        curProject.Axis_Rev[i].grid.Name = curProject.Axis_Rev[i].newAxisName + "BIMI";
                                    }
                                }
                                else
                                {
                                    // The grid is deleted by its stored element id; the second
                                    // pass skips it because its newAxisName is null.
                                    curDoc.Delete(curProject.Axis_Rev[i].AxisId);
                                }
                            }
                            // Second pass: the suffix is dropped by assigning the plain link name
                            // to each renamed grid. Grids that kept their name are not touched in
                            // either pass.
                            for (int i = 1; i <= curProject.AxisNum_Rev; i++)
                            {
                                if (curProject.Axis_Rev[i].newAxisName != null)
                                {
                                    if (curProject.Axis_Rev[i].newAxisName != curProject.Axis_Rev[i].AxisName)
                                    {
                                        curProject.Axis_Rev[i].grid.Name = curProject.Axis_Rev[i].newAxisName;
                                    }
                                }
                            }
                            // Leftover link axes become new grids, and levels are gathered only
                            // when there is something to create.
                            if (dataPool.Content > 0)
                            {
                                List<Level> levelList = new List<Level>();
                                FilteredElementCollector lvlCurCollector = new FilteredElementCollector(curDoc);
                                IList<Element> lvlCur = lvlCurCollector.OfClass(typeof(Level)).ToElements();
                                foreach (Element element in lvlCur)
                                {
                                    levelList.Add(element as Level);
                                }
                                // Sorting by elevation makes First the lowest level and Last the
                                // highest.
                                levelList.Sort((Level a, Level b) => a.Elevation.CompareTo(b.Elevation));
                                for (int i = 0; i < dataPool.Content; i++)
                                {
                                    int m = dataPool.Data[i];
                                    if (!linkProject.Axis_Rev[m].IsCurved)
                                    {
                                        // Straight axes become line grids through Axis.ToLine,
                                        // already in this model's coordinates, and take the link
                                        // axis name. The vertical extent runs from the lowest
                                        // level to the highest; with one level it runs from that
                                        // level up one foot. With no levels, First throws and the
                                        // transaction rolls back, ending in the failure message.
                                        Autodesk.Revit.DB.Grid grid = Autodesk.Revit.DB.Grid.Create(curDoc, linkProject.Axis_Rev[m].Axis.ToLine(0));
                                        grid.Name = linkProject.Axis_Rev[m].AxisName;
                                        if (levelList.Count > 1)
                                        {
                                            grid.SetVerticalExtents(levelList.First().Elevation, levelList.Last().Elevation);
                                        }
                                        else
                                        {
                                            grid.SetVerticalExtents(levelList.First().Elevation, levelList.First().Elevation + 1);
                                        }
                                    }
                                    else
                                    {
                                        // Arc axes are rebuilt with Arc.Create from the start
                                        // point, the end point and the stored point on the arc;
                                        // the third point fixes which of the possible arcs through
                                        // the two ends is meant.
                                        Autodesk.Revit.DB.Arc arc = Autodesk.Revit.DB.Arc.Create(linkProject.Axis_Rev[m].Axis.GetPoint(true).ToXYZ(), linkProject.Axis_Rev[m].Axis.GetPoint(false).ToXYZ(), linkProject.Axis_Rev[m].PtOnArc.ToXYZ());
                                        Autodesk.Revit.DB.Grid grid = Autodesk.Revit.DB.Grid.Create(curDoc, arc);
                                        grid.Name = linkProject.Axis_Rev[m].AxisName;
                                        if (levelList.Count > 1)
                                        {
                                            grid.SetVerticalExtents(levelList.First().Elevation, levelList.Last().Elevation);
                                        }
                                        else
                                        {
                                            grid.SetVerticalExtents(levelList.First().Elevation, levelList.First().Elevation + 1);
                                        }
                                    }
                                }
                            }
                            // At commit, the failures preprocessor receives any warnings or errors
                            // from the renames, deletions and new grids.
                            trans.Commit();
                        }
                    }
                }
                else
                {
                    TaskDialog mainDialog = new TaskDialog("消息提醒");
                    mainDialog.MainContent = "Revit链接未载入，请先载入链接并调整好位置后再执行该操作";
                    mainDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "【载入Revit链接】");
                    mainDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "【取消并退出】");
                    var res = mainDialog.Show();
                    // If the user links the file here, the sync itself is not run; it has to be
                    // started again once the link is in position.
                    if (res == TaskDialogResult.CommandLink1)
                    {
                        using (Transaction t = new Transaction(curDoc, "载入Revit链接"))
                        {
                            t.Start();
                            ModelPath modelPath = ModelPathUtils.ConvertUserVisiblePathToModelPath(link);
                            RevitLinkOptions options = new RevitLinkOptions(true);
                            RevitLinkLoadResult result = RevitLinkType.Create(curDoc, modelPath, options);
                            RevitLinkInstance instance = RevitLinkInstance.Create(curDoc, result.ElementId);
                            t.Commit();
                        }
                    }
                }
            }
            catch
            {
                // Any exception from the lookup, reload, pairing or transaction ends here with the
                // link path message.
                System.Windows.Forms.MessageBox.Show("同步轴网失败，请检查Revit链接路径是否正确！");
            }
        }
        /// <summary>
        /// Links the drawing at the CAD path through Function.LinkCAD. Unlike the other actions,
        /// this handler leaves the window open, so Window_Closing has not saved the paths yet.
        /// </summary>
        private void button6_Click(object sender, RoutedEventArgs e)
        {
            Function.LinkCAD(commandData, this.textBox1.Text, null);
        }

        /// <summary>
        /// Checks the current grids against curves on one layer of a linked CAD drawing and reports
        /// deleted and new axes. CAD curves carry no axis names, so a paired grid keeps its own
        /// name and no rename is ever reported.
        /// </summary>
        private void button8_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            try
            {
                UIDocument uiDoc = commandData.Application.ActiveUIDocument;
                Document doc = uiDoc.Document;
                // The CAD path from textBox1 is compared with the link path of each placed
                // drawing.
                string link = this.textBox1.Text;
                bool draw = false;
                CADLinkType CADLink = null;
                FilteredElementCollector collector1 = new FilteredElementCollector(doc);
                collector1 = collector1.OfClass(typeof(ImportInstance));
                foreach (Element element in collector1)
                {
                    CADLink = doc.GetElement(element.GetTypeId()) as CADLinkType;
                    // An imported drawing keeps no file reference, so only links are compared.
                    if (!CADLink.IsExternalFileReference())
                    {
                        continue;
                    }
                    string linkPath = ModelPathUtils.ConvertModelPathToUserVisiblePath(CADLink.GetExternalFileReference().GetAbsolutePath());
                    if (link == linkPath)
                    {
                        draw = true;
                        break;
                    }
                }
                // draw is true only when a CAD link with exactly the box path is placed; the user
                // is then asked to confirm the link's position before picking.
                if (draw)
                {
                    TaskDialog mainDialog = new TaskDialog("消息提醒");
                    mainDialog.MainContent = "          请确定CAD链接已放置到正确位置";
                    mainDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "【拾取CAD链接文件中的轴线开始复制】");
                    mainDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "【取消并退出】");
                    var res = mainDialog.Show();
                    if (res == TaskDialogResult.CommandLink1)
                    {
                        // linkAxis collects one CSimAxis_Rev for each usable curve on the picked
                        // layer, in the order the geometry lists them; the pool hands out indexes
                        // into this list.
                        List<CSimAxis_Rev> linkAxis = new List<CSimAxis_Rev>();
                        // PointOnElement lets the user pick a single curve inside the link; that
                        // curve's layer decides which curves are read as axes.
                        Reference objAxis = uiDoc.Selection.PickObject(ObjectType.PointOnElement, "选择轴线所在图层");
                        // A pick off the CAD link, such as on a grid drawn over it, leaves axis
                        // null and ends in the catch message rather than in an empty list.
                        Element axis = doc.GetElement(objAxis) as ImportInstance;
                        GeometryElement axisGEle = axis.get_Geometry(new Options());
                        // GetGeometryObjectFromReference turns the pick into the single curve
                        // under the cursor, and that curve's graphics style identifies the layer.
                        GeometryObject pickedObj = axis.GetGeometryObjectFromReference(objAxis);
                        ElementId layerStyleId = null;
                        // If the picked object has no graphics style, layerStyleId stays null and
                        // the layer comparison below throws, which ends in the catch message.
                        if (pickedObj.GraphicsStyleId != ElementId.InvalidElementId)
                        {
                            layerStyleId = pickedObj.GraphicsStyleId;
                        }
                        // Only GeometryInstance objects are opened; the drawing's curves are
                        // inside them, and anything lying directly in the element geometry is not
                        // examined.
                        foreach (GeometryObject obj in axisGEle)
                        {
                            GeometryInstance geoIns = obj as GeometryInstance;
                            if (geoIns != null)
                            {
                                // SymbolGeometry is given in the drawing's own coordinates, so
                                // each point is moved by the instance transform t before it is
                                // stored.
                                Autodesk.Revit.DB.Transform t = geoIns.Transform;
                                foreach (GeometryObject o in geoIns.SymbolGeometry)
                                {
                                    // A curve is kept only when its graphics style, which for an
                                    // imported drawing is its layer, has the same integer id as
                                    // the picked one.
                                    if (o.GraphicsStyleId.IntegerValue == layerStyleId.IntegerValue)
                                    {
                                        // Curve types are chosen by full type name. NurbSpline has
                                        // an empty branch, so splines on the axis layer produce no
                                        // axis, and neither does any curve type not listed here.
                                        if (o.GetType().ToString() == "Autodesk.Revit.DB.NurbSpline")
                                        {
                                        }
                                        else if (o.GetType().ToString() == "Autodesk.Revit.DB.Line")
                                        {
                                            Autodesk.Revit.DB.Line curve = o as Autodesk.Revit.DB.Line;
                                            CSimAxis_Rev tempAxis = new CSimAxis_Rev();
                                            // GetEndPoint(0) and GetEndPoint(1) are the start and
                                            // end points; after the transform they are stored
                                            // times 304.8, so X = 10 ft becomes 3048.
                                            XYZ stPt = t.OfPoint(curve.GetEndPoint(0));
                                            XYZ endPt = t.OfPoint(curve.GetEndPoint(1));
                                            tempAxis.Axis.Stx = stPt.X * 304.8;
                                            tempAxis.Axis.Sty = stPt.Y * 304.8;
                                            tempAxis.Axis.Endx = endPt.X * 304.8;
                                            tempAxis.Axis.Endy = endPt.Y * 304.8;
                                            // IsCurved false sends this entry to the straight-line
                                            // test during pairing.
                                            tempAxis.IsCurved = false;
                                            linkAxis.Add(tempAxis);
                                        }
                                        else if (o.GetType().ToString() == "Autodesk.Revit.DB.Arc")
                                        {
                                            Autodesk.Revit.DB.Arc curve = o as Autodesk.Revit.DB.Arc;
                                            CSimAxis_Rev tempAxis = new CSimAxis_Rev();
                                            XYZ stPt = t.OfPoint(curve.GetEndPoint(0));
                                            XYZ endPt = t.OfPoint(curve.GetEndPoint(1));
                                            // Evaluate(0.5, true) uses the normalized parameter,
                                            // so it gives the point halfway along the arc; it is
                                            // stored as PtOnArc, the third point that fixes the
                                            // arc together with its ends.
                                            XYZ ptOnArc = t.OfPoint(curve.Evaluate(0.5, true));
                                            tempAxis.Axis.Stx = stPt.X * 304.8;
                                            tempAxis.Axis.Sty = stPt.Y * 304.8;
                                            tempAxis.Axis.Endx = endPt.X * 304.8;
                                            tempAxis.Axis.Endy = endPt.Y * 304.8;
                                            tempAxis.PtOnArc.x = ptOnArc.X * 304.8;
                                            tempAxis.PtOnArc.y = ptOnArc.Y * 304.8;
                                            // IsCurved true sends this entry to the
                                            // radius-and-centre test during pairing.
                                            tempAxis.IsCurved = true;
                                            linkAxis.Add(tempAxis);
                                        }
                                        else if (o.GetType().ToString() == "Autodesk.Revit.DB.PolyLine")
                                        {
                                            // As in the sync, a polyline counts as a straight
                                            // grid from its first point to its last.
                                            Autodesk.Revit.DB.PolyLine polyLines = o as Autodesk.Revit.DB.PolyLine;
                                            IList<XYZ> Points = polyLines.GetCoordinates();
                                            CSimAxis_Rev tempAxis = new CSimAxis_Rev();
                                            XYZ stPt = t.OfPoint(Points.First());
                                            XYZ endPt = t.OfPoint(Points.Last());
                                            tempAxis.Axis.Stx = stPt.X * 304.8;
                                            tempAxis.Axis.Sty = stPt.Y * 304.8;
                                            tempAxis.Axis.Endx = endPt.X * 304.8;
                                            tempAxis.Axis.Endy = endPt.Y * 304.8;
                                            tempAxis.IsCurved = false;
                                            linkAxis.Add(tempAxis);
                                        }
                                    }
                                }
                            }
                        }
                        // The model's grids are read only after the CAD curves are collected, so
                        // an empty layer still reaches the pairing below.
                        CSimProject_Rev curProject = new CSimProject_Rev(commandData);
                        curProject.GetAxisInfo_Rev(doc);
                        if (curProject.AxisNum_Rev == 0)
                        {
                            System.Windows.Forms.MessageBox.Show("当前项目中无轴线！");
                        }
                        else
                        {
                            // The pool starts at 0 here because linkAxis is a List indexed from 0,
                            // unlike the 1-based Axis_Rev of a Revit link.
                            CDataContainer dataPool = new CDataContainer(0, linkAxis.Count);
                            for (int i = 1; i <= curProject.AxisNum_Rev; i++)
                            {
                                if (!curProject.Axis_Rev[i].IsCurved)
                                {
                                    for (int j = 0; j < dataPool.Content; j++)
                                    {
                                        int m = dataPool.ShowData();
                                        {
                                            if (!linkAxis[m].IsCurved)
                                            {
                                                if (MathCal.IfParallel(curProject.Axis_Rev[i].Axis, linkAxis[m].Axis, 0.01))
                                                {
                                                    if (MathCal.CalDist(curProject.Axis_Rev[i].Axis, linkAxis[m].Axis, 0.001) < 0.01)
                                                    {
                                                        // A paired grid gets its own name as newAxisName;
                                                        // here the name only marks the grid as matched for
                                                        // the report below.
                                                        curProject.Axis_Rev[i].newAxisName = curProject.Axis_Rev[i].AxisName;
                                                        dataPool.DataDecrease(m);
                                                        j = dataPool.Content + 2;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    for (int j = 0; j < dataPool.Content; j++)
                                    {
                                        int m = dataPool.ShowData();
                                        {
                                            if (linkAxis[m].IsCurved)
                                            {
                                                curProject.Axis_Rev[i].GetRadiusAndCenter();
                                                linkAxis[m].GetRadiusAndCenter();
                                                if (MathCal.IsNumAlmostEqual(curProject.Axis_Rev[i].Radius, linkAxis[m].Radius, 0.01) && MathCal.CalDist(curProject.Axis_Rev[i].Center, linkAxis[m].Center) < 0.01)
                                                {
                                                    curProject.Axis_Rev[i].newAxisName = curProject.Axis_Rev[i].AxisName;
                                                    dataPool.DataDecrease(m);
                                                    j = dataPool.Content + 2;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Only deletions are reported from the grid side, because no name
                            // changes here.
                            for (int i = 1; i <= curProject.AxisNum_Rev; i++)
                            {
                                if (curProject.Axis_Rev[i].newAxisName == null)
                                {
                                    ErrorOrWarningInfo errorInfo = new ErrorOrWarningInfo("同步轴网", "轴线已删除", curProject.Axis_Rev[i].Axis.GetPoint(true).ToXYZ(), doc.ActiveView, 2.5);
                                    curProject.ImportErrorInfo.Add(errorInfo);
                                }
                            }
                            // Leftover CAD curves are reported as new axes at their start points;
                            // here each index comes from ShowData, while the Revit check reads
                            // Data[i].
                            if (dataPool.Content > 0)
                            {
                                for (int i = 0; i < dataPool.Content; i++)
                                {
                                    int m = dataPool.ShowData();
                                    ErrorOrWarningInfo errorInfo = new ErrorOrWarningInfo("同步轴网", "新增轴线", linkAxis[m].Axis.GetPoint(true).ToXYZ(), doc.ActiveView, 2.5);
                                    curProject.ImportErrorInfo.Add(errorInfo);
                                }
                            }
                            // The list window is handled as in the Revit check: it is shown over
                            // Revit's main window and closed on both success and failure.
                            Rectangle rec = Function.GetWindowRectangle(commandData);
                            curProject.MyWinPro = new TheWindows(rec);
                            IntPtr pWnd = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
                            WindowWrapper wp = new WindowWrapper(pWnd);
                            curProject.MyWinPro.Show(wp);
                            try
                            {
                                curProject.ShowImportErrorInfo(doc, "轴网变更列表", rec, "");
                                curProject.MyWinPro.Close();
                            }
                            catch
                            {
                                curProject.MyWinPro.Close();
                            }
                            if (curProject.ImportErrorInfo.Count == 0)
                            {
                                System.Windows.Forms.MessageBox.Show("已对全部轴线进行检查，未发现轴线变化！");
                            }
                        }
                    }
                }
                else
                {
                    // No CAD link with this path is placed, so the user may link it into the
                    // active view. The drawing is left unpinned, so it can be moved into place
                    // before the check is run again.
                    TaskDialog mainDialog = new TaskDialog("消息提醒");
                    mainDialog.MainContent = "CAD链接未载入，请先载入链接并调整好位置后再执行该操作";
                    mainDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "【载入CAD链接】");
                    mainDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "【取消并退出】");
                    var res = mainDialog.Show();
                    if (res == TaskDialogResult.CommandLink1)
                    {
                        using (Transaction t = new Transaction(doc, "载入CAD链接"))
                        {
                            t.Start();
                            string path = this.textBox1.Text;//关键
                                                             //建立DWG_Import选项
                            DWGImportOptions option = new DWGImportOptions();
                            // AutoCorrectAlmostVHLines straightens lines that are nearly
                            // horizontal or vertical during the import.
                            option.AutoCorrectAlmostVHLines = true;
                            ElementId Id_link = null;
                            // Document.Link places the drawing in the active view and returns the
                            // new ImportInstance id through Id_link; the third cause in the catch
                            // message refers to this view.
                            doc.Link(path, option, doc.ActiveView, out Id_link);
                            ImportInstance importLink = doc.GetElement(Id_link) as ImportInstance;
                            importLink.Pinned = false;
                            t.Commit();
                        }
                    }
                }
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("同步轴网失败，可能的原因包括：\n 1:CAD链接文件路径错误\n 2:未正确拾取CAD链接文件的图元\n 3:需要载入图形的视图不是当前活动视图");
            }
        }

        /// <summary>
        /// CAD sync: pairs as the CAD check does, then deletes unpaired grids and adds grids for
        /// leftover curves in one transaction; paired grids are left as they are. With no grids in
        /// the model, every collected curve is passed to CreateAxis_Rev.
        /// </summary>
        private void button9_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            try
            {
                UIDocument uiDoc = commandData.Application.ActiveUIDocument;
                Document doc = uiDoc.Document;
                string link = this.textBox1.Text;
                bool draw = false;
                CADLinkType CADLink = null;
                FilteredElementCollector collector1 = new FilteredElementCollector(doc);
                collector1 = collector1.OfClass(typeof(ImportInstance));
                foreach (Element element in collector1)
                {
                    CADLink = doc.GetElement(element.GetTypeId()) as CADLinkType;
                    // An imported drawing keeps no file reference, so only links are compared.
                    if (!CADLink.IsExternalFileReference())
                    {
                        continue;
                    }
                    string linkPath = ModelPathUtils.ConvertModelPathToUserVisiblePath(CADLink.GetExternalFileReference().GetAbsolutePath());
                    if (link == linkPath)
                    {
                        draw = true;
                        break;
                    }
                }
                // As in the check, the sync runs only when a CAD link with this exact path is
                // placed.
                if (draw)
                {
                    TaskDialog mainDialog = new TaskDialog("消息提醒");
                    mainDialog.MainContent = "          请确定CAD链接已放置到正确位置";
                    mainDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "【拾取CAD链接文件中的轴线开始复制】");
                    mainDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "【取消并退出】");
                    var res = mainDialog.Show();
                    if (res == TaskDialogResult.CommandLink1)
                    {
                        List<CSimAxis_Rev> linkAxis = new List<CSimAxis_Rev>();
                        Reference objAxis = uiDoc.Selection.PickObject(ObjectType.PointOnElement, "选择轴线所在图层");
                        // A pick off the CAD link, such as on a grid drawn over it, leaves axis
                        // null and ends in the catch message rather than in an empty list.
                        Element axis = doc.GetElement(objAxis) as ImportInstance;
                        GeometryElement axisGEle = axis.get_Geometry(new Options());
                        GeometryObject pickedObj = axis.GetGeometryObjectFromReference(objAxis);
                        ElementId layerStyleId = null;
                        if (pickedObj.GraphicsStyleId != ElementId.InvalidElementId)
                        {
                            layerStyleId = pickedObj.GraphicsStyleId;
                        }
                        foreach (GeometryObject obj in axisGEle)
                        {
                            GeometryInstance geoIns = obj as GeometryInstance;
                            if (geoIns != null)
                            {
                                Autodesk.Revit.DB.Transform t = geoIns.Transform;
                                // Each curve in the drawing's symbol geometry is tested against
                                // the picked layer, and its points are moved by the instance
                                // transform t before being stored.
                                foreach (GeometryObject o in geoIns.SymbolGeometry)
                                {
                                    if (o.GraphicsStyleId.IntegerValue == layerStyleId.IntegerValue)
                                    {
                                        // Splines produce no axis; only lines, arcs and polylines
                                        // do.
                                        if (o.GetType().ToString() == "Autodesk.Revit.DB.NurbSpline")
                                        {
                                        }
                                        else if (o.GetType().ToString() == "Autodesk.Revit.DB.Line")
                                        {
                                            Autodesk.Revit.DB.Line curve = o as Autodesk.Revit.DB.Line;
                                            CSimAxis_Rev tempAxis = new CSimAxis_Rev();
                                            XYZ stPt = t.OfPoint(curve.GetEndPoint(0));
                                            XYZ endPt = t.OfPoint(curve.GetEndPoint(1));
                                            tempAxis.Axis.Stx = stPt.X * 304.8;
                                            tempAxis.Axis.Sty = stPt.Y * 304.8;
                                            tempAxis.Axis.Endx = endPt.X * 304.8;
                                            tempAxis.Axis.Endy = endPt.Y * 304.8;
                                            tempAxis.IsCurved = false;
                                            linkAxis.Add(tempAxis);
                                        }
                                        else if (o.GetType().ToString() == "Autodesk.Revit.DB.Arc")
                                        {
                                            Autodesk.Revit.DB.Arc curve = o as Autodesk.Revit.DB.Arc;
                                            CSimAxis_Rev tempAxis = new CSimAxis_Rev();
                                            XYZ stPt = t.OfPoint(curve.GetEndPoint(0));
                                            XYZ endPt = t.OfPoint(curve.GetEndPoint(1));
                                            // This is the point halfway along the arc; if the
                                            // curve is left over after pairing, it becomes the
                                            // third argument of Arc.Create.
                                            XYZ ptOnArc = t.OfPoint(curve.Evaluate(0.5, true));
                                            tempAxis.Axis.Stx = stPt.X * 304.8;
                                            tempAxis.Axis.Sty = stPt.Y * 304.8;
                                            tempAxis.Axis.Endx = endPt.X * 304.8;
                                            tempAxis.Axis.Endy = endPt.Y * 304.8;
                                            tempAxis.PtOnArc.x = ptOnArc.X * 304.8;
                                            tempAxis.PtOnArc.y = ptOnArc.Y * 304.8;
                                            tempAxis.IsCurved = true;
                                            linkAxis.Add(tempAxis);
                                        }
                                        else if (o.GetType().ToString() == "Autodesk.Revit.DB.PolyLine")
                                        {
                                            // Only the first and last polyline vertices are used,
                                            // so a polyline bent in the middle becomes one
                                            // straight grid along its chord.
                                            Autodesk.Revit.DB.PolyLine polyLines = o as Autodesk.Revit.DB.PolyLine;
                                            IList<XYZ> Points = polyLines.GetCoordinates();
                                            CSimAxis_Rev tempAxis=new CSimAxis_Rev();
                                            XYZ stPt = t.OfPoint(Points.First());
                                            XYZ endPt = t.OfPoint(Points.Last());
                                            tempAxis.Axis.Stx = stPt.X * 304.8;
                                            tempAxis.Axis.Sty = stPt.Y * 304.8;
                                            tempAxis.Axis.Endx = endPt.X * 304.8;
                                            tempAxis.Axis.Endy = endPt.Y * 304.8;
                                            tempAxis.IsCurved = false;
                                            linkAxis.Add(tempAxis);
                                        }
                                    }
                                }
                            }
                        }
                        // The current grids are read after the curves, so both sets are ready for
                        // pairing.
                        CSimProject_Rev curProject = new CSimProject_Rev(commandData);
                        curProject.GetAxisInfo_Rev(doc);
                        if (curProject.AxisNum_Rev == 0)
                        {
                            // In an empty model, all collected curves go to CreateAxis_Rev with
                            // the flag false; no pairing or transaction is set up in this handler.
                            curProject.CreateAxis_Rev(doc, linkAxis, false);
                        }
                        else
                        {
                            // The pool is 0-based over linkAxis. Pairing marks a grid by giving it
                            // its own name, as in the CAD check, and removes the curve's index
                            // from the pool.
                            CDataContainer dataPool = new CDataContainer(0, linkAxis.Count);
                            for (int i = 1; i <= curProject.AxisNum_Rev; i++)
                            {
                                if (!curProject.Axis_Rev[i].IsCurved)
                                {
                                    for (int j = 0; j < dataPool.Content; j++)
                                    {
                                        int m = dataPool.ShowData();
                                        {
                                            if (!linkAxis[m].IsCurved)
                                            {
                                                if (MathCal.IfParallel(curProject.Axis_Rev[i].Axis, linkAxis[m].Axis, 0.01))
                                                {
                                                    if (MathCal.CalDist(curProject.Axis_Rev[i].Axis, linkAxis[m].Axis, 0.001) < 0.01)
                                                    {
                                                        // A grid marked with its own name is kept by the
                                                        // deletion pass below.
                                                        curProject.Axis_Rev[i].newAxisName = curProject.Axis_Rev[i].AxisName;
                                                        dataPool.DataDecrease(m);
                                                        j = dataPool.Content + 2;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    for (int j = 0; j < dataPool.Content; j++)
                                    {
                                        int m = dataPool.ShowData();
                                        {
                                            if (linkAxis[m].IsCurved)
                                            {
                                                curProject.Axis_Rev[i].GetRadiusAndCenter();
                                                linkAxis[m].GetRadiusAndCenter();
                                                if (MathCal.IsNumAlmostEqual(curProject.Axis_Rev[i].Radius, linkAxis[m].Radius, 0.01) && MathCal.CalDist(curProject.Axis_Rev[i].Center, linkAxis[m].Center) < 0.01)
                                                {
                                                    curProject.Axis_Rev[i].newAxisName = curProject.Axis_Rev[i].AxisName;
                                                    dataPool.DataDecrease(m);
                                                    j = dataPool.Content + 2;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // One transaction with the same failure handling as the Revit sync;
                            // there is no rename pass because CAD curves carry no names.
                            using (Transaction t = new Transaction(doc, "同步轴网"))
                            {
                                FailureHandlingOptions fOptions = t.GetFailureHandlingOptions();
                                MyFailuresPreProcessor preprocessor = new MyFailuresPreProcessor();
                                fOptions.SetFailuresPreprocessor(preprocessor);
                                fOptions.SetClearAfterRollback(true);
                                t.SetFailureHandlingOptions(fOptions);
                                t.Start();
                                // Grids left unpaired are deleted by id.
                                for (int i = 1; i <= curProject.AxisNum_Rev; i++)
                                {
                                    if (curProject.Axis_Rev[i].newAxisName == null)
                                    {
                                        doc.Delete(curProject.Axis_Rev[i].AxisId);
                                    }
                                }
                                // Leftover curves become grids that keep whatever names
                                // Grid.Create gives them, since no name is set here. As in the
                                // Revit sync, levels sorted by elevation set the vertical extent:
                                // lowest to highest, or one foot above a single level.
                                if (dataPool.Content > 0)
                                {
                                    List<Level> levelList = new List<Level>();
                                    FilteredElementCollector lvlCurCollector = new FilteredElementCollector(doc);
                                    IList<Element> lvlCur = lvlCurCollector.OfClass(typeof(Level)).ToElements();
                                    foreach (Element element in lvlCur)
                                    {
                                        levelList.Add(element as Level);
                                    }
                                    levelList.Sort((Level a, Level b) => a.Elevation.CompareTo(b.Elevation));
                                    for (int i = 0; i < dataPool.Content; i++)
                                    {
                                        int m = dataPool.Data[i];
                                        if (!linkAxis[m].IsCurved)
                                        {
                                            // The new straight grid comes from the curve's stored
                                            // line, already in model coordinates through the
                                            // instance transform.
                                            Autodesk.Revit.DB.Grid grid = Autodesk.Revit.DB.Grid.Create(doc, linkAxis[m].Axis.ToLine(0));
                                            if (levelList.Count > 1)
                                            {
                                                grid.SetVerticalExtents(levelList.First().Elevation, levelList.Last().Elevation);
                                            }
                                            else
                                            {
                                                grid.SetVerticalExtents(levelList.First().Elevation, levelList.First().Elevation + 1);
                                            }
                                        }
                                        else
                                        {
                                            // The arc is rebuilt from its two ends and the stored
                                            // halfway point.
                                            Autodesk.Revit.DB.Arc arc = Autodesk.Revit.DB.Arc.Create(linkAxis[m].Axis.GetPoint(true).ToXYZ(), linkAxis[m].Axis.GetPoint(false).ToXYZ(), linkAxis[m].PtOnArc.ToXYZ());
                                            Autodesk.Revit.DB.Grid grid = Autodesk.Revit.DB.Grid.Create(doc, arc);
                                            if (levelList.Count > 1)
                                            {
                                                grid.SetVerticalExtents(levelList.First().Elevation, levelList.Last().Elevation);
                                            }
                                            else
                                            {
                                                grid.SetVerticalExtents(levelList.First().Elevation, levelList.First().Elevation + 1);
                                            }
                                        }
                                    }
                                }
                                // Commit runs MyFailuresPreProcessor over any failures from the
                                // deletions and new grids.
                                t.Commit();
                            }
                        }
                    }
                }
                else
                {
                    TaskDialog mainDialog = new TaskDialog("消息提醒");
                    mainDialog.MainContent = "CAD链接未载入，请先载入链接并调整好位置后再执行该操作";
                    mainDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "【载入CAD链接】");
                    mainDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "【取消并退出】");
                    var res = mainDialog.Show();
                    if (res == TaskDialogResult.CommandLink1)
                    {
                        using (Transaction t = new Transaction(doc, "载入CAD链接"))
                        {
                            t.Start();
                            string path = this.textBox1.Text;//关键
                            //建立DWG_Import选项
                            DWGImportOptions option = new DWGImportOptions();
                            option.AutoCorrectAlmostVHLines = true;
                            ElementId Id_link = null;
                            doc.Link(path, option, doc.ActiveView, out Id_link);
                            ImportInstance importLink = doc.GetElement(Id_link) as ImportInstance;
                            importLink.Pinned = false;
                            t.Commit();
                        }
                    }
                }
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("同步轴网失败，可能的原因包括：\n 1:CAD链接文件路径错误\n 2:未正确拾取CAD链接文件的图元\n 3:需要载入图形的视图不是当前活动视图");
            }
        }
        /// <summary>
        /// Browses for the Revit model path; the chosen file fills textBox, which all Revit actions
        /// read. Cancelling leaves the box as it was.
        /// </summary>
        private void button_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog Dialog = new System.Windows.Forms.OpenFileDialog();
            Dialog.Title = "确定链接文件路径";
            Dialog.Filter = "rvt文件|*.rvt";
            // FileName is preset to a prompt shown in the dialog's name field, not to a real file.
            Dialog.FileName = "请选择链接文件！";
            // The DialogResult is compared by its enum name, so only OK takes the chosen file.
            if (Dialog.ShowDialog().ToString() == "OK")//如果对话框返回的值是ok
            {
                this.textBox.Text = Dialog.FileName;
            }
        }
        /// <summary>
        /// Same browse for the CAD drawing, with a .dwg filter, filling textBox1 for the CAD
        /// actions.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog Dialog = new System.Windows.Forms.OpenFileDialog();
            Dialog.Title = "确定链接文件路径";
            Dialog.Filter = "dwg文件|*.dwg";
            Dialog.FileName = "请选择链接文件！";
            if (Dialog.ShowDialog().ToString() == "OK")//如果对话框返回的值是ok
            {
                this.textBox1.Text = Dialog.FileName;
            }
        }
        /// <summary>
        /// Removes the placed Revit link whose type path equals textBox by deleting the first
        /// matching instance in its own transaction. No match gives a 'does not exist' message, and
        /// any exception gives the failure message.
        /// </summary>
        private void button3_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            try
            {
                UIDocument uiDoc = commandData.Application.ActiveUIDocument;
                Document curDoc = uiDoc.Document;
                string link = this.textBox.Text;
                RevitLinkType revitLink = null;
                RevitLinkInstance revitLinkIns = null;
                FilteredElementCollector collector1 = new FilteredElementCollector(curDoc);
                collector1 = collector1.OfClass(typeof(RevitLinkInstance));
                foreach (Element element in collector1)
                {
                    revitLink = curDoc.GetElement(element.GetTypeId()) as RevitLinkType;
                    string linkPath = ModelPathUtils.ConvertModelPathToUserVisiblePath(revitLink.GetExternalFileReference().GetAbsolutePath());
                    // No reset on a miss is needed here, because only revitLinkIns, which is set
                    // only on a match, decides the outcome.
                    if (linkPath == link)
                    {
                        revitLinkIns = element as RevitLinkInstance;
                        break;
                    }
                }
                if (revitLinkIns != null)
                {
                    using (Transaction t = new Transaction(curDoc, "移除Revit链接"))
                    {
                        t.Start();
                        // Only the instance element is passed to Delete.
                        curDoc.Delete(revitLinkIns.Id);
                        t.Commit();
                    }
                    System.Windows.Forms.MessageBox.Show("Reivit链接已成功移除！");
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Revit链接不存在或已被移除！");
                }
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("操作失败，请检查Revit链接路径是否有误！");
            }
        }

        /// <summary>
        /// Closes the window, which saves both paths, then passes the CAD path to
        /// Function.ReMoveCAD.
        /// </summary>
        private void button7_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            Function.ReMoveCAD(commandData, this.textBox1.Text);
        }
    }
}
