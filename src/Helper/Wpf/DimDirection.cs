namespace PCBIM.Helper.Wpf
{
    /// <summary>
    /// Four side directions, then four corners.
    /// </summary>
    public enum DimDirection
    {
        Left,
        Up,
        Right,
        Down,
        LT,//左上
        LB,//左下
        RT,//右上
        RB//右下
    }
}
