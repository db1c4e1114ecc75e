/*
 * Serializable extension kinds: none, hook, bend, then start and end values for the front, left
 * and right sides.
 */
using System;

namespace PCBIM.Helper.Wpf
{
    [Serializable]
    public enum ExtendType
    {
        None,
        ExtendHook,
        ExtendBend,
        FrontStartU,
        FrontEndU,
        LeftStartV,
        LeftEndV,
        RightStartV,
        RightEndV
    }
}
