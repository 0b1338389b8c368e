/*
 * Keeps a list of family file paths in a grid and lets the user add and remove rows, pick an .rfa
 * file for the selected row, and place that family through Function.PlaceText. The list is loaded
 * from history in the constructor and saved again when the window closes.
 */
using ProjectPub_EB;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MyFunction;
using System.Windows.Forms;

namespace PlaneDe_EB
{
    /// <summary>
    /// PLANE003001_Wpf.xaml 的交互逻辑
    /// </summary>
    public partial class PLANE003001_Wpf : Window
    {

        public Document doc;
        public UIDocument uidoc;
        private ExternalCommandData commandData;
        public PLANE003001 Plane003001=new PLANE003001();
        public PLANE003001_Wpf(Document Doc, UIDocument Uidoc, ExternalCommandData CommandData)
        {
            InitializeComponent();
            doc = Doc;
            uidoc = Uidoc;
            commandData = CommandData;

            //读取历史记录
            Plane003001.LoadData(commandData);

            //使窗体数据显示
            dataGrid.DataContext = Plane003001.TextInfoList;
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            //保存历史记录
            Plane003001.SaveData(commandData);
        }

        /// <summary>
        /// The dialog result is compared by its enum name, so only "OK" stores the chosen path;
        /// cancelling leaves the row unchanged.
        /// </summary>
        private void mybutton_Click(object sender, RoutedEventArgs e)
        {
            int selIndex = dataGrid.SelectedIndex;
            if (selIndex >= 0)
            {
                //打开对话框
                OpenFileDialog fileDialog = new OpenFileDialog();
                fileDialog.Title = "指定族文件路径";
                fileDialog.Filter = "rfa文件|*.rfa";
                fileDialog.FileName = "请选择族文件！";
                string operaType = fileDialog.ShowDialog().ToString();
                if (operaType == "OK")
                {
                    Plane003001.TextInfoList[selIndex].TextPath = fileDialog.FileName;
                }
            }
        }

        /// <summary>
        /// Close also raises Window_Closing, so the list is saved before the selected row's path is
        /// handed to PlaceText; with no row selected nothing happens.
        /// </summary>
        private void mybutton_Click_1(object sender, RoutedEventArgs e)
        {
            int selIndex = dataGrid.SelectedIndex;
            if (selIndex >= 0)
            {
                this.Close();
                Function.PlaceText(doc, uidoc, Plane003001.TextInfoList[selIndex].TextPath);
            }
        }

        /// <summary>
        /// The new row starts with both values null and is selected so the user can fill it in at
        /// once.
        /// </summary>
        private void button11_Click(object sender, RoutedEventArgs e)
        {
            Plane003001.TextInfoList.Add(new CSimTextInfo(null, null));
            dataGrid.SelectedIndex = (Plane003001.TextInfoList.Count) - 1;
            dataGrid.Focus();
        }

        private void button12_Click(object sender, RoutedEventArgs e)
        {
            int selIndex = dataGrid.SelectedIndex;
            if (selIndex >= 0)
            {
                Plane003001.TextInfoList.RemoveAt(selIndex);
                // After removal the same index points at the next row; when the removed row was
                // last, selection moves to the new last row, so removing index 2 of 3 rows selects
                // index 1, and removing the only row leaves no selection.
                if (selIndex > (Plane003001.TextInfoList.Count - 1))
                {
                    if ((Plane003001.TextInfoList.Count - 1) >= 0)
                    {
                        dataGrid.SelectedIndex = (Plane003001.TextInfoList.Count - 1);
                    }
                    dataGrid.Focus();
                }
                else
                {
                    dataGrid.SelectedIndex = selIndex;
                    dataGrid.Focus();
                }
            }
            else
            {
                System.Windows.MessageBox.Show("请先选中需要删除的项!");
            }
        }          

        private void button13_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

    }
}
