/*
 * Builds the WPF dimension annotations that label rebar and truss codes on a component outline
 * drawn on a canvas. CreateRebarDim first lays candidate X and Y grid lines every 160 units inside
 * the outline. For each rebar code, in the order SortDict gives, it collects the matching U and V
 * bars and snaps each label point onto a grid line. Points that share a line are grouped into one
 * dimension placed beyond the nearer side of the outline. Truss codes from _trussCodeToLength are
 * matched by length and labelled the same way, and used grid lines are removed so later codes tend
 * to land elsewhere. Extended reinforce bars are gathered per edge and, with the outline ends,
 * give up to four chain dimensions along the edges.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using log4net;
using Newtonsoft.Json;
using PCBIM.Helper.Wpf;
using PCBIM.Model;
using PCBIM.Model.JsonData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Point = System.Windows.Point;
using System.Windows;
using altelor.pcbim;
using Line = System.Windows.Shapes.Line;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace PCBIM.UI.CodeAndExportDwg
{
    /// <summary>
    /// ExportDwgWnd.xaml 的交互逻辑
    /// </summary>
    public partial class ExportDwgWnd : frmBase, IWnd
    {
        /// <summary>
        /// 标注编号
        /// </summary>
        private List<WpfDim> CreateRebarDim(List<RebarGeom> rebarGeoms, List<TrussGeom> trussGeoms,
            List<Point> boxPts, List<Point> boxRebarPts, Point pos,
            List<RectangleHoleComponent> rectangleHoles, List<CircleHoleComponent> circleHoles)
        {
            // distance is how far label dimensions sit outside boxRebarPts, segmentLength is the
            // grid pitch and lenth is the offset handed to the edge chain dimensions; offset is
            // zero, so it changes neither grid loop.
            double distance = 120;
            double offset = 0.0;
            double segmentLength = 160.0;
            double lenth = 300;
            List<WpfDim> results = new List<WpfDim>();
            // hLine holds Y values and vLine X values of the grid lines that label points snap to;
            // both lists shrink as lines get used, so order of processing matters.
            List<double> hLine = new List<double>();
            List<double> vLine = new List<double>();
            // rebarPts1 to rebarPts4 collect points of extended reinforce bars on the left, right,
            // top and bottom edges, as filled below.
            List<Point> rebarPts1 = new List<Point>();
            List<Point> rebarPts2 = new List<Point>();
            List<Point> rebarPts3 = new List<Point>();
            List<Point> rebarPts4 = new List<Point>();
            // These remember the grid line most recently snapped to, so it can be removed after
            // the code's dimensions are made; they are not reset between codes.
            double preVLine = 0;
            double preHLine = 0;
            List<RebarGeom> boxRebarUs = new List<RebarGeom>();
            List<RebarGeom> boxRebarVs = new List<RebarGeom>();
            // Example: boxPts[0].X = 0, boxPts[1].X = boxPts[2].X = 1000 gives i = 1..6, x =
            // 160..960, and the cap of 1000 - 160 = 840 keeps 160, 320, 480, 640, 800.
            for (int i = 1; i < Math.Abs((boxPts[1].X - boxPts[0].X - offset * 2) / segmentLength); i++)
            {
                var x = boxPts[0].X + segmentLength * i;
                if (x <= boxPts[2].X - segmentLength)
                {
                    vLine.Add(x);
                }
            }
            // Same grid along Y, with the count taken from boxPts[1].Y - boxPts[3].Y and lines
            // kept only up to boxPts[3].Y - 160.
            for (int i = 1; i < Math.Abs((boxPts[1].Y - boxPts[3].Y - offset * 2) / segmentLength); i++)
            {
                var y = boxPts[0].Y + segmentLength * i;
                if (y <= boxPts[3].Y - segmentLength)
                {
                    hLine.Add(y);
                }
            }
            // Bars in neither U nor V direction get no code label.
            foreach (var rebarGeom in rebarGeoms)
            {
                if (rebarGeom.RebarDir == Direction.U)
                {
                    boxRebarUs.Add(rebarGeom);
                }
                else if (rebarGeom.RebarDir == Direction.V)
                {
                    boxRebarVs.Add(rebarGeom);
                }
            }
            // GroupBy then SelectMany makes bars of one type contiguous, with groups in order of
            // first appearance and the original order kept inside each group.
            boxRebarUs = boxRebarUs.GroupBy(x => new { x.RebarType }).SelectMany(g => g).ToList();
            boxRebarVs = boxRebarVs.GroupBy(x => new { x.RebarType }).SelectMany(g => g).ToList();
            // ToList makes a new list, so the bubble sort in SortDict reorders that copy and not
            // the field.
            var sortDict = SortDict(_rebarCodeToId.ToList());
            foreach (var value in sortDict)
            {
                var list = new List<Point>();
                var dimUPt = new Point();
                string type = "";
                foreach (var boxRebarU in boxRebarUs)
                {
                    // Only the ID list of the first entry of the code's inner dictionary is
                    // searched; an empty inner dictionary makes ToList()[0] throw.
                    foreach (var data in value.Value.ToList()[0].Key)
                    {
                        if (boxRebarU.ID.ToString().Equals(data))
                        {
                            // type ends up as the type of the last matched bar and is passed to
                            // CreateDim for every U dimension of this code.
                            type = boxRebarU.RebarType.ToString();
                            var x = boxRebarU.LocationPts.FirstOrDefault().X + (boxRebarU.LocationPts.LastOrDefault().X - boxRebarU.LocationPts.FirstOrDefault().X) / 2;
                            // Reinforce bars are recognised by the type name containing
                            // "Reinforce"; an extension at either end puts the bar's first Y on
                            // the left or right edge list, chosen by its midpoint against pos.X.
                            if (boxRebarU.RebarType.ToString().Contains("Reinforce") &&
                                (boxRebarU.RebarExtendData.RebarEndExtend ||
                                boxRebarU.RebarExtendData.RebarStartExtend))
                            {
                                if (x < pos.X)
                                {
                                    rebarPts1.Add(new Point(boxRebarPts[0].X, boxRebarU.LocationPts.FirstOrDefault().Y));
                                }
                                else if (x >= pos.X)
                                {
                                    rebarPts2.Add(new Point(boxRebarPts[2].X, boxRebarU.LocationPts.FirstOrDefault().Y));
                                }
                            }

                            var findTag = false;
                            for (int i = 0; i < vLine.Count; i++)
                            {
                                if (x < vLine[i] && vLine[i] < boxRebarU.LocationPts.LastOrDefault().X)
                                {
                                    x = vLine[i];
                                    preVLine = x;
                                    findTag = true;
                                    break;
                                }
                            }
                            if (!findTag)
                            {
                                // Fallback takes the largest grid line between the bar's first X
                                // and the midpoint. A bar from 200 to 250 finds no line either way
                                // and keeps x = 225.
                                for (int i = vLine.Count - 1; i >= 0; i--)
                                {

                                    if (x > vLine[i] && vLine[i] > boxRebarU.LocationPts.FirstOrDefault().X)
                                    {
                                        x = vLine[i];
                                        preVLine = x;
                                        findTag = true;
                                        break;
                                    }
                                }
                            }

                            list.Add(new Point(x, boxRebarU.LocationPts.FirstOrDefault().Y));
                            // Leaving the ID loop here means one bar adds at most one point.
                            break;
                        }
                    }
                    //吊筋项目中只标注首尾吊筋，排除中间的吊筋
                    if (boxRebarU.RebarType == RebarType.HoistReinforceRebar && list.Count == 2)
                    {
                        // Both collected points get their X moved to 1/1.2 of the current bar's
                        // span; for a span from 0 to 600 that is 500. The following break stops
                        // the scan of U bars for this code.
                        for (int m = list.Count - 1; m >= 0; m--)
                        {
                            list[m] = new Point(boxRebarU.LocationPts.FirstOrDefault().X +
                                (boxRebarU.LocationPts.LastOrDefault().X - boxRebarU.LocationPts.FirstOrDefault().X) / 1.2,
                                list[m].Y);
                        }
                        break;
                    }

                }
                if (list.Count > 0)
                {
                    // After sorting by Y, points are split into columns of exactly equal X, in
                    // order of first appearance. Example: (480,10), (320,20), (480,30) give
                    // columns {(480,10),(480,30)} and {(320,20)}.
                    list = list.OrderBy(p => p.Y).ToList();
                    var results1 = new List<List<Point>>();
                    var listNumX = new List<double>();
                    foreach (var temp in list)
                    {
                        if (!listNumX.Contains(temp.X))
                        {
                            listNumX.Add(temp.X);
                        }
                    }
                    foreach (var numY in listNumX)
                    {
                        var abss = new List<Point>();
                        foreach (var temp in list)
                        {
                            if (temp.X == numY)
                            {
                                abss.Add(temp);
                            }
                        }
                        results1.Add(abss);
                    }
                    foreach (var rebarPts in results1)
                    {
                        // The label goes on whichever outline side, boxPts[0].Y or boxPts[2].Y, is
                        // closer to the column's end points, offset by distance past boxRebarPts;
                        // ties go to the boxPts[0] side.
                        if (rebarPts[0].Y - boxPts[0].Y <= boxPts[2].Y - rebarPts[rebarPts.Count - 1].Y)
                        {
                            dimUPt = new Point(rebarPts[0].X, boxRebarPts[0].Y - distance);
                        }
                        else
                        {
                            dimUPt = new Point(rebarPts[0].X, boxRebarPts[2].Y + distance);
                        }
                        results.Add(CreateDim(rebarPts, dimUPt, value.Key.ToString(), type));
                        // Drops the last snapped grid line so later codes pick another line; if it
                        // is not in the list, nothing changes.
                        vLine.Remove(preVLine);

                    }
                }

                var listV = new List<Point>();
                var dimVPt = new Point();
                string typeV = "";
                foreach (var boxRebarV in boxRebarVs)
                {
                    foreach (var data in value.Value.ToList()[0].Key)
                    {
                        if (boxRebarV.ID.ToString().Equals(data))
                        {
                            typeV = boxRebarV.RebarType.ToString();
                            // Label Y starts at the midpoint of the V bar.
                            var y = boxRebarV.LocationPts.FirstOrDefault().Y + (boxRebarV.LocationPts.LastOrDefault().Y - boxRebarV.LocationPts.FirstOrDefault().Y) / 2;
                            if (boxRebarV.RebarType == RebarType.HoistReinforceRebar)
                            {
                                // Hoist bars instead use 1/1.2 of the span from the first point,
                                // which already places the two kept hoist labels.
                                y = boxRebarV.LocationPts.FirstOrDefault().Y + (boxRebarV.LocationPts.LastOrDefault().Y - boxRebarV.LocationPts.FirstOrDefault().Y) / 1.2;
                            }

                            if (boxRebarV.RebarType.ToString().Contains("Reinforce") &&
                                (boxRebarV.RebarExtendData.RebarEndExtend ||
                                boxRebarV.RebarExtendData.RebarStartExtend))
                            {
                                // The top or bottom edge choice uses the possibly hoist-adjusted y
                                // against pos.Y.
                                if (y < pos.Y)
                                {
                                    rebarPts3.Add(new Point(boxRebarV.LocationPts.FirstOrDefault().X, boxRebarPts[0].Y));
                                }
                                else if (y >= pos.Y)
                                {
                                    rebarPts4.Add(new Point(boxRebarV.LocationPts.FirstOrDefault().X, boxRebarPts[2].Y));
                                }
                            }

                            var findTag = false;
                            for (int i = 0; i < hLine.Count; i++)
                            {
                                if (y < hLine[i] && hLine[i] < boxRebarV.LocationPts.LastOrDefault().Y)
                                {
                                    y = hLine[i];
                                    preHLine = y;
                                    findTag = true;
                                    break;
                                }
                            }
                            if (!findTag)
                            {
                                for (int i = hLine.Count - 1; i >= 0; i--)
                                {

                                    // This pass compares with the last point's Y, so it can only
                                    // match when the bar runs toward smaller Y.
                                    if (y > hLine[i] && hLine[i] > boxRebarV.LocationPts.LastOrDefault().Y)
                                    {
                                        y = hLine[i];
                                        preHLine = y;
                                        findTag = true;
                                        break;
                                    }
                                }
                            }

                            listV.Add(new Point(boxRebarV.LocationPts.FirstOrDefault().X, y));
                            break;
                        }

                    }
                    //吊筋项目中只标注首尾吊筋，排除中间的吊筋
                    if (boxRebarV.RebarType == RebarType.HoistReinforceRebar && listV.Count == 2)
                    {
                        // Stops after two hoist points; their Y was already set at the 1/1.2
                        // position, so no rewrite is needed.
                        break;
                    }
                    

                }
                if (listV.Count > 0)
                { 
                    // Points sorted by X are grouped into rows of exactly equal Y, like the U
                    // columns above.
                    listV = listV.OrderBy(p => p.X).ToList();
                    var results1 = new List<List<Point>>();
                    var listNumY = new List<double>();
                    foreach (var temp in listV)
                    {
                        if (!listNumY.Contains(temp.Y))
                        {
                            listNumY.Add(temp.Y);
                        }
                    }
                    foreach (var numY in listNumY)
                    {
                        var abss = new List<Point>();
                        foreach (var temp in listV)
                        {
                            if (temp.Y == numY)
                            {
                                abss.Add(temp);
                            }
                        }
                        results1.Add(abss);
                    }
                    foreach (var rebarPts in results1)
                    {
                        // Left or right side is picked by which of boxPts[0].X and boxPts[2].X is
                        // nearer the row's ends, ties going to the boxPts[0] side.
                        if (rebarPts[0].X - boxPts[0].X <= boxPts[2].X - rebarPts[rebarPts.Count - 1].X)
                        {
                            dimVPt = new Point(boxRebarPts[0].X - distance, rebarPts[0].Y);
                        }
                        else
                        {
                            dimVPt = new Point(boxRebarPts[2].X + distance, rebarPts[0].Y);
                        }
                        results.Add(CreateDim(rebarPts, dimVPt, value.Key.ToString(), typeV));
                        hLine.Remove(preHLine);
                    }
                }

            }
            var boxTrussUs = new List<TrussGeom>();
            var boxTrussVs = new List<TrussGeom>();
            // Every truss that is not U is treated as V.
            foreach (var trussGeom in trussGeoms)
            {
                if (trussGeom.TrussDir == Direction.U)
                {
                    boxTrussUs.Add(trussGeom);
                }
                else
                {
                    boxTrussVs.Add(trussGeom);
                }
            }
            foreach (var value in _trussCodeToLength)
            {
                var list = new List<Point>();
                var list2 = new List<Point>();
                foreach (var boxRebarU in boxTrussUs)
                {
                    // A truss belongs to a code when its length rounded to a whole number equals
                    // the code's value.
                    if (Math.Round(boxRebarU.Length).Equals(value.Value))
                    {
                        list.Add(new Point(boxRebarU.StartPt.X, boxRebarU.StartPt.Y));
                    }
                }
                foreach (var boxRebarV in boxTrussVs)
                {
                    if (Math.Round(boxRebarV.Length).Equals(value.Value))
                    {
                        // A V truss runs up from its start, or down when the view is turned, so
                        // its top end is taken.
                        list2.Add(new Point(boxRebarV.StartPt.X, Math.Min(boxRebarV.StartPt.Y, boxRebarV.EndPt.Y)));
                    }
                }

                for (int i = 0; i < list.Count; i++)
                {
                    for (int j = vLine.Count - 1; j >= 0; j--)
                    {
                        if (list[i].X + value.Value > vLine[j] && vLine[j] >= list[i].X)
                        {
                            list[i] = new Point(vLine[j], list[i].Y);
                            break;
                        }
                    }
                }

                for (int i = 0; i < list2.Count; i++)
                {
                    for (int j = hLine.Count - 1; j >= 0; j--)
                    {
                        // V trusses snap the same way within [top Y, top Y + length) on the Y
                        // grid.
                        if (list2[i].Y + value.Value > hLine[j] && hLine[j] >= list2[i].Y)
                        {
                            list2[i] = new Point(list2[i].X, hLine[j]);
                            break;
                        }
                    }
                }

                list = list.OrderBy(p => p.Y).ToList();
                list2 = list2.OrderBy(p => p.X).ToList();

                var results2 = new List<List<Point>>();
                var results21 = new List<List<Point>>();
                var listNumYs = new List<double>();
                var dimUPt = new Point();
                foreach (var temp in list2)
                {
                    if (!listNumYs.Contains(temp.Y))
                    {
                        listNumYs.Add(temp.Y);
                        // Each Y used is removed from hLine, which only changes it when the Y was
                        // snapped onto a grid line.
                        hLine.Remove(temp.Y);
                    }
                }
                foreach (var numY in listNumYs)
                {
                    var abss = new List<Point>();
                    foreach (var temp in list2)
                    {
                        if (temp.Y == numY)
                        {
                            abss.Add(temp);
                        }
                    }
                    results2.Add(abss);
                }
                //标注V方向箍筋|
                foreach (var rebarPts in results2)
                {

                    // Same nearer-side rule as for V rebars, labelled with type "trussV".
                    if (rebarPts[0].X - boxPts[0].X <= boxPts[2].X - rebarPts[rebarPts.Count - 1].X)
                    {
                        dimUPt = new Point(boxRebarPts[0].X - distance,
                            rebarPts[0].Y);
                    }
                    else
                    {
                        dimUPt = new Point(boxRebarPts[2].X + distance,
                            rebarPts[0].Y);
                    }
                    results.Add(CreateDim(rebarPts, dimUPt, value.Key.ToString(), "trussV"));

                }
                var listNumXs = new List<double>();
                var dimVPt = new Point();
                foreach (var temp in list)
                {
                    if (!listNumXs.Contains(temp.X))
                    {
                        listNumXs.Add(temp.X);
                        // U truss X positions are removed from vLine in the same way.
                        vLine.Remove(temp.X);
                    }
                }
                foreach (var numY in listNumXs)
                {
                    var abss = new List<Point>();
                    foreach (var temp in list)
                    {
                        if (temp.X == numY)
                        {
                            abss.Add(temp);
                        }
                    }
                    results21.Add(abss);
                }
                //横向箍筋—
                foreach (var rebarPts in results21)
                {
                    // Same nearer-side rule as for U rebars, labelled with type "trussU".
                    if (rebarPts[0].Y - boxPts[0].Y <=
                        boxPts[2].Y - rebarPts[rebarPts.Count - 1].Y)
                    {
                        dimVPt = new Point(rebarPts[0].X,
                            boxRebarPts[0].Y - distance);
                    }
                    else
                    {
                        dimVPt = new Point(rebarPts[0].X,
                            boxRebarPts[2].Y + distance);
                    }
                    results.Add(CreateDim(rebarPts, dimVPt, value.Key.ToString(), "trussU"));

                }

            }
            // Each edge list gets two end points built from boxPts and boxRebarPts, in addition to
            // any extended bar points collected above.
            rebarPts3.Add(new Point(boxPts[0].X, boxRebarPts[0].Y));
            rebarPts3.Add(new Point(boxPts[1].X, boxRebarPts[3].Y));
            rebarPts1.Add(new Point(boxRebarPts[0].X, boxPts[0].Y));
            rebarPts1.Add(new Point(boxRebarPts[1].X, boxPts[3].Y));
            rebarPts2.Add(new Point(boxRebarPts[3].X, boxPts[1].Y));
            rebarPts2.Add(new Point(boxRebarPts[2].X, boxPts[2].Y));
            rebarPts4.Add(new Point(boxPts[1].X, boxRebarPts[2].Y));
            rebarPts4.Add(new Point(boxPts[3].X, boxRebarPts[1].Y));

            // The flag is true for the two lists whose points share one Y and run along X, and
            // false for the two that run along Y.
            rebarPts3 = SortListPoints(rebarPts3, true);
            rebarPts1 = SortListPoints(rebarPts1, false);
            rebarPts2 = SortListPoints(rebarPts2, false);
            rebarPts4 = SortListPoints(rebarPts4, true);
            // Since two end points are always added, a chain is only made when at least one
            // extended reinforce bar lies on that edge.
            if (rebarPts3.Count > 2)
            {
                results.Add(CreateDim(rebarPts3, DimDirection.Up, lenth, "top_reinforce_rebar"));
            }
            if (rebarPts1.Count > 2)
            {
                results.Add(CreateDim(rebarPts1, DimDirection.Left, lenth, "left_reinforce_rebar"));
            }
            if (rebarPts2.Count > 2)
            {
                results.Add(CreateDim(rebarPts2, DimDirection.Right, lenth, "right_reinforce_rebar"));
            }
            if (rebarPts4.Count > 2)
            {
                results.Add(CreateDim(rebarPts4, DimDirection.Down, lenth, "bottom_reinforce_rebar"));
            }

            return results;
        }

        /// <summary>
        /// Bubble sorts the pairs in place, ascending by the value of each inner dictionary's first
        /// entry, and returns the same list. Values 30, 10, 20 become 10, 20, 30; equal values keep
        /// their order, and an empty inner dictionary throws.
        /// </summary>
        private List<KeyValuePair<int, Dictionary<List<string>, double>>> SortDict(List<KeyValuePair<int, Dictionary<List<string>, double>>> dic)
        {
            for (var i = 0; i < dic.Count - 1; i++)
            {
                for (var j = 0; j < dic.Count - 1 - i; j++)
                {
                    if (dic[j].Value.ToList()[0].Value > dic[j + 1].Value.ToList()[0].Value)
                    {
                        var temp = dic[j + 1];
                        dic[j + 1] = dic[j];
                        dic[j] = temp;
                    }
                }
            }
            return dic;
        }
    }
}
