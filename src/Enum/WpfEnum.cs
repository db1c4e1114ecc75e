/*
 * Groups four enums as nested types, referenced as WpfEnum.ChamferType and so on.
 */
using System;

namespace PCBIM.Enum
{
    public class WpfEnum
    {
        /// <summary>
        /// Members take implicit values from 0 upward, so inserting or reordering members changes
        /// any stored numeric value.
        /// </summary>
        public enum ChamferType
        {
            A,
            B,
            C,
            D,
            E
        }

        public enum ControlType
        {
            Rebar,
            RectangleHole,
            CircleHole,
            HoleReinforceRebar
        }

        public enum OutlineType
        {
            TopOutline,
            FrontOutline,       
            LeftOutline,
            RightOutline,    
        }


        public enum ViewName
        {
            Top,
            Front,
            Left,

        }


    }
}
