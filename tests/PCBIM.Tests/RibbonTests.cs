/*
 * Exercises the add-in's ribbon and command plumbing inside a test host application: the type
 * panel switch, the ribbon configuration file, the common mode highlight command run outside a
 * floor plan, and the failure path of commands built on CmdBase. Host.CommandData wraps an
 * application so that each command's Execute can be called directly, and the ribbon panels are
 * created through a controlled application tied to the same application object.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.StandIn;
using Autodesk.Revit.UI;
using PCBIM.Cmd;
using PCBIM.Cmd.CodeAndExportDwg;
using PCBIM.Cmd.RibbonSwitch;
using Xunit;

namespace PCBIM.Tests
{
    public class RibbonTests
    {
        /// <summary>
        /// Panels are looked up by this tab name, and the configuration test also requires it as
        /// the file's only tab entry.
        /// </summary>
        private const string Tab = "筑友PCBIM";

        [Fact]
        public void SwitchShowsTheChosenTypePanelAndHidesTheOtherTypePanels()
        {
            UIApplication app = Host.NewApplication();
            UIControlledApplication ribbon = Host.ControlledApplication(app);
            ribbon.CreateRibbonTab(Tab);
            foreach (var name in new[] { "用户", "叠合楼板类型", "梁类型", "柱类型", "编号" })
                ribbon.CreateRibbonPanel(Tab, name);
            // The beam panel starts hidden, so the test shows that the switch turns its own panel
            // on, not merely that it leaves it alone.
            ribbon.GetRibbonPanels(Tab).Single(p => p.Name == "梁类型").Visible = false;

            string message = "";
            Result result = new CmdBeamSwitch().Execute(Host.CommandData(app), ref message, new ElementSet());

            Assert.Equal(Result.Succeeded, result);
            var shown = app.GetRibbonPanels(Tab).Where(p => p.Visible).Select(p => p.Name);
            // The slab and column type panels end up hidden, while the user and numbering panels,
            // which are not type panels, stay visible.
            Assert.Equal(new[] { "用户", "梁类型", "编号" }, shown);
        }

        [Fact]
        public void EveryRibbonButtonNamesACommandOfTheAddIn()
        {
            TestInstall.Ensure();
            var tabs = Newtonsoft.Json.Linq.JArray.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(App.Instance.ConfigPath, "RibbonConfig.json")));
            var panels = tabs.Single()["RibbonPanel"];
            Assert.Equal(Tab, tabs.Single()["RibbonTab"].ToString());
            foreach (var type in new[] { "叠合楼板类型", "梁类型", "柱类型", "墙类型", "楼梯类型", "阳台/空调板类型" })
                Assert.Contains(panels, p => p["Name"].ToString() == type);
            // Each ClassName must resolve in the add-in assembly to an IExternalCommand; the name
            // is passed as the assertion message so that a failure points to the button.
            foreach (var button in panels.SelectMany(p => p["PushButton"]))
            {
                var command = typeof(App).Assembly.GetType(button["ClassName"].ToString());
                Assert.True(command != null && typeof(IExternalCommand).IsAssignableFrom(command), button["ClassName"].ToString());
            }
        }

        [Fact]
        public void CommonModeCommand_OutsideAFloorPlanRaisesNothing()
        {
            UIApplication app = Host.NewApplication();
            Document doc = app.ActiveUIDocument.Document;
            View3D view;
            // An isometric 3D view is created in its own committed transaction and then made
            // active, so the command runs with no floor plan active.
            using (var t = new Transaction(doc, "三维视图"))
            {
                t.Start();
                var type = new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>()
                    .First(v => v.ViewFamily == ViewFamily.ThreeDimensional);
                view = View3D.CreateIsometric(doc, type.Id);
                t.Commit();
            }
            app.ActiveUIDocument.ActiveView = view;
            string message = "";

            Result result = new CmdHightlightCommonMode().Execute(Host.CommandData(app), ref message, new ElementSet());

            Assert.Equal(Result.Succeeded, result);
            // Zero raised events shows that the command reported success without starting any
            // work.
            Assert.Equal(0, Host.RunRaisedEvents(app));
        }

        /// <summary>
        /// CmdExecute throws, and Ended records whether CmdExecuteEnd still ran afterwards.
        /// </summary>
        private class FailingCommand : CmdBase
        {
            public bool Ended;
            public override string CommandName => "失败";
            protected override void CmdExecute() { throw new InvalidOperationException("坏了"); }
            protected override void CmdExecuteEnd() { Ended = true; }
        }

        [Fact]
        public void AFailingCommandReportsFailedWithItsMessageAndStillEnds()
        {
            var command = new FailingCommand();
            string message = "";

            // The base class Execute has to turn the exception into Result.Failed, copy its text
            // into message, and still call CmdExecuteEnd.
            Result result = command.Execute(Host.CommandData(Host.NewApplication()), ref message, new ElementSet());

            Assert.Equal(Result.Failed, result);
            Assert.Equal("坏了", message);
            Assert.True(command.Ended);
        }
    }
}
