using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Xunit;

namespace PlaneDe_EB.Tests
{
    public class StartTests
    {
        [Fact]
        public void The_manifest_names_a_manual_command_for_each_window()
        {
            Assembly addin = typeof(PlaneFunc).Assembly;
            XDocument manifest = XDocument.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PlaneDe_EB.addin"));
            string[] names = manifest.Descendants("FullClassName").Select(e => e.Value).ToArray();
            Assert.Equal(9, names.Length);
            foreach (string name in names)
            {
                Type command = addin.GetType(name, true);
                Assert.True(typeof(IExternalCommand).IsAssignableFrom(command));
                Assert.Equal(TransactionMode.Manual, command.GetCustomAttribute<TransactionAttribute>().Mode);
            }
        }
    }
}
