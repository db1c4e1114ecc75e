/*
 * Twenty rebar shapes, each pairing end treatment by side with an optional middle bend.
 */
namespace PCBIM.Enum
{
    public enum RebarShapeType
    {
        NoneExtend,
        LeftExtend,
        RightExtend,
        BothExtend,
        LeftHook,
        RightHook,
        BothHook,
        LeftBend,
        RightBend,
        BothBend,
        /// <summary>
        /// These repeat the first ten entries with MidBend added, so adding ten gives the variant,
        /// e.g. LeftHook 4 becomes LeftHookMidBend 14.
        /// </summary>
        NoneExtendMidBend,
        LeftExtendMidBend,
        RightExtendMidBend,
        BothExtendMidBend,
        LeftHookMidBend,
        RightHookMidBend,
        BothHookMidBend,
        LeftBendMidBend,
        RightBendMidBend,
        BothBendMidBend
    }
}
