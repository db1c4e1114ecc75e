/*
 * Six commands switch which component-type panel is visible on the add-in's ribbon tab, and they
 * differ only in the panel name they reveal and their CommandName. Each opens a transaction on the
 * active document and fetches the tab's panels through the command's UIApplication. It shows the
 * panel whose name equals its target, hides every other panel whose name contains "类型", and leaves
 * panels without that substring as they are. The Equals test must come before the Contains test,
 * because every target name also contains "类型" and would otherwise be hidden.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PCBIM.Cmd.RibbonSwitch
{
    /// <summary>
    /// Reveals the balcony / air-conditioner slab type panel. Given panels 阳台/空调板类型, 梁类型 and one
    /// whose name lacks 类型, the loop makes the first visible, hides the second and leaves the third
    /// unchanged.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class CmdBalconyAndAirConditionerSlab : CmdBase
    {
        public override string CommandName
        {
            get
            {
                return "阳台/空调板菜单切换";
            }
        }

        protected override void CmdExecute()
        {
            // The transaction is committed only after the loop; if a panel lookup throws first,
            // disposing the uncommitted transaction rolls it back and CmdBase reports the failure.
            using (Transaction trans = new Transaction(_document, "RibbonSwitch"))
            {
                trans.Start();
                //将菜单显示改为选择阳台/空调板类型
                List<RibbonPanel> ribbonpanel = _commandData.Application.GetRibbonPanels("筑友PCBIM");
                // Matching is ordinal and case-sensitive; if no panel name equals the target, the
                // loop simply hides every type panel.
                foreach (var t in ribbonpanel)
                {
                    if (t.Name.Equals("阳台/空调板类型"))
                    {
                        t.Visible = true;
                    }
                    else if (t.Name.Contains("类型"))
                    {
                        t.Visible = false;
                    }

                }

                trans.Commit();
            }
        }

        protected override void CmdExecuteEnd()
        {
            
        }
    }

    /// <summary>
    /// Reveals only the beam type panel; switching here from any other type command hides that
    /// command's panel, because its name contains 类型.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class CmdBeamSwitch : CmdBase
    {
        public override string CommandName
        {
            get
            {
                return "梁菜单切换";
            }
        }

        protected override void CmdExecute()
        {
            // The same visibility rule runs every time, so repeating this command leaves the
            // ribbon in the same state.
            using (Transaction trans = new Transaction(_document, "RibbonSwitch"))
            {
                trans.Start();
                //将菜单显示改为选择梁类型
                List<RibbonPanel> ribbonpanel = _commandData.Application.GetRibbonPanels("筑友PCBIM");
                foreach (var t in ribbonpanel)
                {
                    if (t.Name.Equals("梁类型"))
                    {
                        t.Visible = true;
                    }
                    else if (t.Name.Contains("类型"))
                    {
                        t.Visible = false;
                    }

                }

                trans.Commit();
            }
        }

        protected override void CmdExecuteEnd()
        {
            
        }
    }

    /// <summary>
    /// Reveals the column type panel and hides the other type panels.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class CmdColumnSwitch : CmdBase
    {
        public override string CommandName
        {
            get
            {
                return "柱菜单切换";
            }
        }

        protected override void CmdExecute()
        {
            using (Transaction trans = new Transaction(_document, "RibbonSwitch"))
            {
                trans.Start();
                //将菜单显示改为选择柱类型
                List<RibbonPanel> ribbonpanel = _commandData.Application.GetRibbonPanels("筑友PCBIM");
                foreach (var t in ribbonpanel)
                {
                    if (t.Name.Equals("柱类型"))
                    {
                        t.Visible = true;
                    }
                    else if (t.Name.Contains("类型"))
                    {
                        t.Visible = false;
                    }

                }

                trans.Commit();
            }
        }

        protected override void CmdExecuteEnd()
        {
            
        }
    }

    /// <summary>
    /// Reveals the composite floor slab type panel; the match is on the full name, so a panel that
    /// merely contains 叠合楼板类型 inside a longer name is hidden instead.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class CmdFloorSlabSwitch : CmdBase
    {
        public override string CommandName
        {
            get
            {
                return "叠合楼板菜单切换";
            }
        }

        protected override void CmdExecute()
        {
            using (Transaction trans = new Transaction(_document, "RibbonSwitch"))
            {
                trans.Start();
                //将菜单显示改为选择叠合楼板类型
                List<RibbonPanel> ribbonpanel = _commandData.Application.GetRibbonPanels("筑友PCBIM");
                foreach (var t in ribbonpanel)
                {
                    if (t.Name.Equals("叠合楼板类型"))
                    {
                        t.Visible = true;
                    }
                    else if (t.Name.Contains("类型"))
                    {
                        t.Visible = false;
                    }

                }

                trans.Commit();
            }
        }

        protected override void CmdExecuteEnd()
        {
           
        }
    }

    /// <summary>
    /// Reveals the stair type panel and hides the other type panels.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class CmdStairSwitch : CmdBase
    {
        public override string CommandName
        {
            get
            {
                return "楼梯菜单切换";
            }
        }

        protected override void CmdExecute()
        {
            using (Transaction trans = new Transaction(_document, "RibbonSwitch"))
            {
                trans.Start();
                //将菜单显示改为选择楼梯类型
                List<RibbonPanel> ribbonpanel = _commandData.Application.GetRibbonPanels("筑友PCBIM");
                foreach (var t in ribbonpanel)
                {
                    if (t.Name.Equals("楼梯类型"))
                    {
                        t.Visible = true;
                    }
                    else if (t.Name.Contains("类型"))
                    {
                        t.Visible = false;
                    }

                }

                trans.Commit();
            }
        }

        protected override void CmdExecuteEnd()
        {
            
        }
    }

    /// <summary>
    /// Reveals the wall type panel and hides the other type panels.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class CmdWallSwitch : CmdBase
    {
        public override string CommandName
        {
            get
            {
                return "墙菜单切换";
            }
        }

        protected override void CmdExecute()
        {
            using (Transaction trans = new Transaction(_document, "RibbonSwitch"))
            {
                trans.Start();
                //将菜单显示改为选择墙类型
                List<RibbonPanel> ribbonpanel = _commandData.Application.GetRibbonPanels("筑友PCBIM");
                foreach (var t in ribbonpanel)
                {
                    if (t.Name.Equals("墙类型"))
                    {
                        t.Visible = true;
                    }
                    else if (t.Name.Contains("类型"))
                    {
                        t.Visible = false;
                    }

                }

                trans.Commit();
            }
        }

        protected override void CmdExecuteEnd()
        {
            
        }
    }
}
