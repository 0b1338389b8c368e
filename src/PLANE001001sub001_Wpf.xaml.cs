using System;
using System.Windows;
using System.Windows.Controls;
using MyClass;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace PlaneDe_EB
{
    /// <summary>
    /// PLANE001001sub001_Wpf.xaml 的交互逻辑
    /// </summary>
    public partial class PLANE001001sub001_Wpf : Window
    {
        public Document doc;
        public ExternalCommandData commandData;
        ProjectPub_EB.PLANE001001 plane001001 = new ProjectPub_EB.PLANE001001();
        int index = -1;
        double mid_X = 0;
        double mid_Y = 0;
        public PLANE001001sub001_Wpf(ExternalCommandData CommandData, ProjectPub_EB.PLANE001001 PLANE_001001, int Index)
        {
            InitializeComponent();
            this.commandData = CommandData;
            this.plane001001 = PLANE_001001;
            this.index = Index;
            this.textBox.Text = plane001001.ModelRelate[index].Off_X.ToString();
            this.textBox1.Text = plane001001.ModelRelate[index].Off_Y.ToString();
            this.textBox2.Text = plane001001.ModelRelate[index].Off_Z.ToString();
        }
        private void button1_Click(object sender, RoutedEventArgs e)
        {//取消
            this.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            plane001001.ModelRelate[index].Off_X = Convert.ToDouble(this.textBox.Text);
            plane001001.ModelRelate[index].Off_Y = Convert.ToDouble(this.textBox1.Text);
            plane001001.ModelRelate[index].Off_Z = Convert.ToDouble(this.textBox2.Text);
            // Offsets are rounded to whole millimetres for display, e.g. 12.6, -3.2, 0 gives
            // "(13,-3,0)".
            plane001001.ModelRelate[index].DevVector = "(" + plane001001.ModelRelate[index].Off_X.ToString("f0") + "," + plane001001.ModelRelate[index].Off_Y.ToString("f0") + "," + plane001001.ModelRelate[index].Off_Z.ToString("f0") + ")";
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {//确定
            this.Close();
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {//取消偏移
            // Window_Closing later overwrites these offsets from the text boxes, so the boxes are
            // set to 0 as well.
            this.textBox.Text = "0";
            this.textBox1.Text = "0";
            this.textBox2.Text = "0";
            plane001001.ModelRelate[index].Off_X = 0;
            plane001001.ModelRelate[index].Off_Y = 0;
            plane001001.ModelRelate[index].DevVector = "(0,0,0)";
        }
    }
}
