/*
 * Drives a set of CAD-matching operations in Revit: each button checks the active view and an idle
 * state, stores an operation code and its inputs on a MatchCADEvent handler, and raises an
 * ExternalEvent so the handler runs inside Revit's API context. Text values live in the handler's
 * boxStr, which four text boxes share as data context. Three of these values are read from
 * matchCAD.dat under the BIMI path at start and written back on closing, while the fourth starts
 * from the active view's CAD link path.
 */
using MyClass;
using ProjectPub_EB;
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MyFunction;

namespace PlaneDe_EB
{
    /// <summary>
    /// PLANE003002_Wpf.xaml 的交互逻辑
    /// </summary>
    public partial class PLANE003002_Wpf : Window
    {
        /// <summary>
        /// The window writes OperaType, boxStr, maxDist and maxAng on this object before each
        /// Raise.
        /// </summary>
        MatchCADEvent MatchCADEvent = null;
        /// <summary>
        /// Created from MatchCADEvent in the constructor; Raise only queues a request that Revit
        /// runs later, so the click handlers return before the operation executes.
        /// </summary>
        ExternalEvent eventHandler = null;
        public Document doc;
        public ExternalCommandData commandData;
        public PLANE003002_Wpf(Document Doc, ExternalCommandData CommandData, Rectangle Rec)
        {
            InitializeComponent();
            doc = Doc;
            commandData = CommandData;

            //注册匹配cad事件
            MatchCADEvent = new MatchCADEvent(CommandData, Doc);
            eventHandler = ExternalEvent.Create(MatchCADEvent);

            //给boxStr赋值
            MatchCADEvent.boxStr.Str4 = Function.GetActiveViewCADLinkPath(Doc);

            // Places the window's top-left corner at Rec's Top and Left.
            this.Top = Rec.Top;
            this.Left = Rec.Left;
            // A missing file leaves Str1 to Str3 as the handler set them; any exception while
            // reading is ignored, so a partly read file keeps the lines read before the failure.
            try
            {
                string bimipath = Function.GetBIMIPath(commandData);
                if (System.IO.File.Exists(bimipath + "\\matchCAD.dat"))
                {
                    StreamReader streamReader = new System.IO.StreamReader(bimipath + "\\matchCAD.dat", Encoding.Default);
                    MatchCADEvent.boxStr.Str1 = streamReader.ReadLine();
                    MatchCADEvent.boxStr.Str2 = streamReader.ReadLine();
                    MatchCADEvent.boxStr.Str3 = streamReader.ReadLine();

                    // "null" is the marker Window_Closing writes for an empty box, so it is turned
                    // back into a real null; a line missing at the end of the file already reads
                    // as null from ReadLine.
                    if (MatchCADEvent.boxStr.Str1 == "null")
                    {
                        MatchCADEvent.boxStr.Str1 = null;
                    }
                    if (MatchCADEvent.boxStr.Str2 == "null")
                    {
                        MatchCADEvent.boxStr.Str2 = null;
                    }
                    if (MatchCADEvent.boxStr.Str3 == "null")
                    {
                        MatchCADEvent.boxStr.Str3 = null;
                    }

                    streamReader.Close();
                }
            }
            catch
            {
                ;
            }
            // Set after the file is read so the boxes show the loaded values.
            textBox.DataContext = MatchCADEvent.boxStr;
            textBox1.DataContext = MatchCADEvent.boxStr;
            textBox2.DataContext = MatchCADEvent.boxStr;
            textBox3.DataContext = MatchCADEvent.boxStr;
        }

        /// <summary>
        /// Writes textBox1 to textBox3 as three lines in the order and encoding the constructor
        /// reads, with "null" for an empty box; File.Create overwrites any earlier file, and the
        /// path in textBox is not saved.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            string bimipath = Function.GetBIMIPath(commandData);
            FileStream fs = System.IO.File.Create(bimipath + "\\matchCAD.dat");
            StreamWriter streamWriter = new System.IO.StreamWriter(fs, Encoding.Default);
            if (textBox1.Text != null && textBox1.Text != "")
            {
                streamWriter.Write(textBox1.Text + "\r\n");
            }
            else
            {
                streamWriter.Write("null" + "\r\n");
            }
            if (textBox2.Text != null && textBox2.Text != "")
            {
                streamWriter.Write(textBox2.Text + "\r\n");
            }
            else
            {
                streamWriter.Write("null" + "\r\n");
            }
            if (textBox3.Text != null && textBox3.Text != "")
            {
                // The last value gets no line break, so the file has no trailing newline; ReadLine
                // still returns it as the third line.
                streamWriter.Write(textBox3.Text);
            }
            else
            {
                streamWriter.Write("null");
            }
            streamWriter.Close();
            fs.Close();
        }

        /// <summary>
        /// Only puts a chosen .dwg path into textBox; it reaches boxStr.Str4 when an operation that
        /// copies textBox.Text is started, and browsing is refused while OperaType is nonzero.
        /// </summary>
        private void button_Click(object sender, RoutedEventArgs e)
        {
            if (MatchCADEvent.OperaType == 0)
            {
                //打开对话框
                OpenFileDialog fileDialog = new OpenFileDialog();
                fileDialog.Title = "确定链接文件路径";
                fileDialog.Filter = "dwg文件|*.dwg";
                fileDialog.FileName = "请选择链接文件！";
                string operaType = fileDialog.ShowDialog().ToString();
                if (operaType == "OK")
                {
                    textBox.Text = fileDialog.FileName;
                }
            }
            else
            {
                System.Windows.MessageBox.Show("在切换操作之前请先按Esc退出当前操作！");
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // GenLevel is null for views not tied to a level, which the message treats as no
            // usable active plan view; every operation button makes this check.
            if (doc.ActiveView.GenLevel != null)
            {
                // OperaType 0 is the idle state here; any other value blocks a new operation, and
                // the message asks the user to press Esc first.
                if (MatchCADEvent.OperaType == 0)
                {
                    // Codes set by this window: button4 1, button6 2, button1 3, button2 4,
                    // button3 5, button7 6, button5 7; buttons 1 to 3 do not refresh Str4 from
                    // textBox, so they use whatever Str4 already holds.
                    MatchCADEvent.OperaType = 3;
                    //事件触发
                    eventHandler.Raise();
                }
                else
                {
                    System.Windows.MessageBox.Show("在切换操作之前请先按Esc退出当前操作！");
                }
            }
            else
            {
                System.Windows.MessageBox.Show("当前视图未激活(或不是可用视图)，请在平面视图中央点击以激活当前视图！");
            }
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            if (doc.ActiveView.GenLevel != null)
            {
                if (MatchCADEvent.OperaType == 0)
                {
                    MatchCADEvent.OperaType = 4;
                    //事件触发
                    eventHandler.Raise();
                }
                else
                {
                    System.Windows.MessageBox.Show("在切换操作之前请先按Esc退出当前操作！");
                }
            }
            else
            {
                System.Windows.MessageBox.Show("当前视图未激活(或不是可用视图)，请在平面视图中央点击以激活当前视图！");
            }
        }
        private void button3_Click(object sender, RoutedEventArgs e)
        {
            if (doc.ActiveView.GenLevel != null)
            {
                if (MatchCADEvent.OperaType == 0)
                {
                    MatchCADEvent.OperaType = 5;
                    //事件触发
                    eventHandler.Raise();
                }
                else
                {
                    System.Windows.MessageBox.Show("在切换操作之前请先按Esc退出当前操作！");
                }
            }
            else
            {
                System.Windows.MessageBox.Show("当前视图未激活(或不是可用视图)，请在平面视图中央点击以激活当前视图！");
            }
        }
        private void button4_Click(object sender, RoutedEventArgs e)
        {
            if (doc.ActiveView.GenLevel != null)
            {
                if (MatchCADEvent.OperaType == 0)
                {
                    MatchCADEvent.OperaType = 1;
                    //必须要拿到textBox.Text否则是用是旧值
                    MatchCADEvent.boxStr.Str4 = textBox.Text;
                    //事件触发
                    eventHandler.Raise();
                }
                else
                {
                    System.Windows.MessageBox.Show("在切换操作之前请先按Esc退出当前操作！");
                }
            }
            else
            {
                System.Windows.MessageBox.Show("当前视图未激活(或不是可用视图)，请在平面视图中央点击以激活当前视图！");
            }
        }

        private void button6_Click(object sender, RoutedEventArgs e)
        {
            if (doc.ActiveView.GenLevel != null)
            {
                if (MatchCADEvent.OperaType == 0)
                {
                    MatchCADEvent.OperaType = 2;
                    // Like button4, copies the current path text into Str4 before raising, so the
                    // handler sees edits made since the window opened.
                    MatchCADEvent.boxStr.Str4 = textBox.Text;
                    //事件触发
                    eventHandler.Raise();
                }
                else
                {
                    System.Windows.MessageBox.Show("在切换操作之前请先按Esc退出当前操作！");
                }
            }
            else
            {
                System.Windows.MessageBox.Show("当前视图未激活(或不是可用视图)，请在平面视图中央点击以激活当前视图！");
            }
        }

        private void button7_Click(object sender, RoutedEventArgs e)
        {
            if (doc.ActiveView.GenLevel != null)
            {
                if (MatchCADEvent.OperaType == 0)
                {
                    MatchCADEvent.OperaType = 6;
                    MatchCADEvent.boxStr.Str4 = textBox.Text;
                    eventHandler.Raise();
                }
                else
                {
                    System.Windows.MessageBox.Show("在切换操作之前请先按Esc退出当前操作！");
                }
            }
            else
            {
                System.Windows.MessageBox.Show("当前视图未激活(或不是可用视图)，请在平面视图中央点击以激活当前视图！");
            }
        }

        private void button5_Click(object sender, RoutedEventArgs e)
        {
            if (doc.ActiveView.GenLevel != null)
            {
                if (MatchCADEvent.OperaType == 0)
                {
                    // Both limits are parsed before the operation code is set, so empty or
                    // non-numeric text throws while the window is still idle.
                    MatchCADEvent.maxDist = Convert.ToDouble(textBox4.Text);
                    MatchCADEvent.maxAng = Convert.ToDouble(textBox5.Text);
                    MatchCADEvent.OperaType = 7;
                    MatchCADEvent.boxStr.Str4 = textBox.Text;
                    eventHandler.Raise();
                }
                else
                {
                    System.Windows.MessageBox.Show("在切换操作之前请先按Esc退出当前操作！");
                }
            }
            else
            {
                System.Windows.MessageBox.Show("当前视图未激活(或不是可用视图)，请在平面视图中央点击以激活当前视图！");
            }
        }

    }
}
