/*
 * Holds the family type names the plug-in matches by exact string. FLOORSLAB identifies slab
 * instances for FloorSlabSelectionFilter and for the bulk fitting placement, and PCTEXT identifies
 * the label deleted when a slab is rebuilt. The remaining fields name holes, trusses, hoist rings
 * and chamfers. The fields are static and writable, so any assignment changes every later lookup.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace PCBIM.Helper.Public
{
    class FamilySymbolName
    {
        public static string FLOORSLAB = "叠合楼板";

        public static string PCTEXT = "PC文字";

        public static string RECTTANGLEHOLE = "矩形洞口";

        public static string CIRCLEHOLE = "圆形洞口";

        public static string TRIANGLEHOLE = "三角形洞口";

        public static string Truss_3000 = "楼板桁架3000";

        public static string Truss_4000 = "楼板桁架4000";

        public static string Truss_5000 = "楼板桁架5000";

        public static string Truss_6000 = "楼板桁架6000";

        public static string Truss_8000 = "楼板桁架8000";

        public static string Truss_10000 = "楼板桁架10000";

        public static string HoistRing = "吊环";

        public static string ChamferFrontViewLeftB = "倒角正视图左B";

        public static string ChamferFrontViewLeftC = "倒角正视图左C";

        public static string ChamferFrontViewRightB = "倒角正视图右B";

        public static string ChamferFrontViewRightC = "倒角正视图右C";

        public static string ChamferLeftViewLeftB = "倒角左视图左B";

        public static string ChamferLeftViewLeftC = "倒角左视图左C";

        public static string ChamferLeftViewRightB = "倒角左视图右B";

        public static string ChamferLeftViewRightC = "倒角左视图右C";

        public static string ChamferLeft = "倒角左";

        /// <summary>
        /// Unlike the single names above, this field holds several rebar type names in one list.
        /// </summary>
        public static List<string> REBARFAMILYSYMBOLlIST = new List<string>() { "楼板底筋", "预应力钢筋" };
    }

    
}
