/*
 * Static unit and string conversions: millimetres to feet at 304.8 mm per foot, degrees to radians
 * and back, and string parsing that maps null or empty to zero and strips a degree sign. Feet2MM
 * is an extension method, so it can be called as value.Feet2MM().
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using System;
using System.Linq;

namespace PCBIM.Helper.Revit
{
    public static class RvTransform
    {
        public static double MM2Feet(double num) => num / 304.8;

        public static double Feet2MM(this double num) => num * 304.8;

        public static double Angle2Rad(double angle) => angle * Math.PI / 180.0;

        public static double Rad2Angle(double rad) => rad * 180.0 / Math.PI;

        public static double String2Double(string inputStr)
        {
            if (string.IsNullOrEmpty(inputStr))
            {
                return 0d;
            }
            if (inputStr.Contains("°"))
            {
                inputStr = inputStr.Replace("°", "");
            }
            return double.Parse(inputStr);
            
        }

        public static int Stringt2Int(string inputStr)
        {
            if (string.IsNullOrEmpty(inputStr))
                return 0;
            return int.Parse(inputStr);
        }

        public static double MM2M(double num, int decimals = 2) => Math.Round(num * 0.001, decimals);

        /// <summary>
        /// Raises a value to the next number ending in 0 or 5: 12 becomes 15 and 17 becomes 20,
        /// while 10 and 15 are returned unchanged.
        /// </summary>
        public static double ZeroFiveInteger(double num)
        {
            if (num % 10 == 0)
            {
                return num;
            }
            if(num % 10 < 5)
            {
                return num - num % 10 + 5;
            }
            if (num % 10 > 5)
            {
                return num + (10 - num % 10);
            }
            return num;
            
        }

        public static double M2MM(double num) => num * 1000;
    }
}
