/*
 * A serializable direction that is either the U or V axis or one of four diagonals.
 */
using System;

namespace PCBIM.Helper.Wpf
{
    [Serializable]
    public enum Direction
    {
        U,
        V,
        LeftUp,
        LeftDown,
        RightUp,
        RightDown,
    }
}
