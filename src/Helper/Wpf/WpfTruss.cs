/*
 * Draws truss reinforcement as WPF Path shapes for three drawing views: a plan view along a
 * horizontal or vertical run, a side elevation that can be mirrored and rotated, and a cross
 * section made of circles. Each Create method traces a single PathFigure step by step with
 * LineSegment and ArcSegment objects. Segments built with isStroked false act as pen-up jumps
 * between the separate outlines. The figure is then wrapped in a green Path and appended to the
 * instance's TrussPaths list, which this class only ever appends to. Bar sizes and truss height
 * come from a TrussGradeConfig passed in each call, and the plan view also records a TrussGeom in
 * a caller-owned dictionary keyed by the new Path. A static helper lists the grade names held in a
 * JSON config file.
 */
using Newtonsoft.Json.Linq;
using PCBIM.Config;
using PCBIM.Model.JsonData;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace PCBIM.Helper.Wpf
{
    /// <summary>
    /// 创建桁架钢筋类
    /// </summary>
    class WpfTruss
    {
        public const int TRUSS_PATH_WIDTH = 2;

        //普通桁架线路的Path列表
        public List<Path> TrussPaths { get; set; }

        //获取所有桁架钢筋的名称
        public static List<string> GetTrussGradeList()
        {
            // Collects the "Type" value of every element of the config array, in file order.
            // Duplicates are kept and nothing is cached, so each call reads the file from disk
            // again.
            List<string> lstTrussGradeName = new List<string>();
            // The file is looked up under App.Instance.ConfigPath. File.ReadAllText throws if the
            // file is missing or unreadable, and nothing here catches that, so the exception
            // reaches the caller.
            var trussGradeContent = System.IO.File.ReadAllText(System.IO.Path.Combine(App.Instance.ConfigPath, "TrussGradeConfig.json"));
            // JArray.Parse requires the JSON root to be an array and throws otherwise. An empty
            // array yields an empty list.
            JArray jarrTrussGradesConfig = JArray.Parse(trussGradeContent);
            for (int i = 0; i < jarrTrussGradesConfig.Count; i++)
            {
                lstTrussGradeName.Add(jarrTrussGradesConfig[i]["Type"].ToString());
            }
            return lstTrussGradeName;
        }

        /// <summary>
        /// Creating the list here lets every Create method append to it without a null check. One
        /// instance accumulates the Paths of all its calls, and nothing in this class clears or
        /// removes them.
        /// </summary>
        public WpfTruss()
        {
            TrussPaths = new List<Path>();
        }
        //为顶视图创建桁架线路
        public void CreateTopViewTruss(Dictionary<Path, TrussGeom> trussGeoms,System.Windows.Point startPt, System.Windows.Point endPt,TrussGradeConfig trussGradeConfig,Direction dir)
        {
            // Builds one Path holding five outlines: two lower chords at a fixed 40 units either
            // side of the start line, one upper chord centred on that line, and two zig-zag web
            // bands. Each web band runs from the inner edge of a lower chord to the edge of the
            // upper chord. Every outline is traced out and back, so a bar of diameter D becomes a
            // closed strip D wide rather than a single line.
            Path trussPath = new Path();
            PathGeometry myPathGeometry = new PathGeometry();
            PathFigure myPathFigure = new PathFigure();
            PathSegmentCollection myPathSegmentCollection = new PathSegmentCollection();

            // The TrussGeom takes the endpoints, grade and direction now. Length is set inside the
            // switch, so for a direction the switch does not handle, Length keeps its default.
            TrussGeom geom = new TrussGeom();
            geom.StartPt = startPt;
            geom.EndPt = endPt;
            geom.Grade = trussGradeConfig.Grade;
            geom.TrussDir = dir;
            

            // Only U and V are handled: U lays the truss along positive X from startPt, and V lays
            // it toward smaller Y. Any other Direction adds no segments, which leaves an empty
            // figure whose Path is still stored in both collections.
            switch (dir)
            {
                //向右
                case Direction.U:
                    // For U only the X coordinates matter: endPt.Y is ignored and every outline is
                    // laid out around startPt.Y. The length is negative when endPt lies left of
                    // startPt.
                    double length = endPt.X - startPt.X;
                    geom.Length = length;

                    // The first lower chord is a rectangle from startPt.Y - 40 to startPt.Y - 40 +
                    // DownRebarDiameter. The trace starts on the edge nearer the centre line, goes
                    // round all four sides and ends back at that start corner, which is exactly
                    // where the first web band begins.
                    System.Windows.Point tmpPoint1 = new System.Windows.Point(startPt.X, startPt.Y - 40 + trussGradeConfig.DownRebarDiameter);
                    myPathFigure.StartPoint = tmpPoint1;
                    tmpPoint1 = new System.Windows.Point(tmpPoint1.X, tmpPoint1.Y- trussGradeConfig.DownRebarDiameter);
                    LineSegment downRebarV = new LineSegment(tmpPoint1, true);
                    myPathSegmentCollection.Add(downRebarV);
                    tmpPoint1 = new System.Windows.Point(tmpPoint1.X+length, tmpPoint1.Y);
                    downRebarV = new LineSegment(tmpPoint1, true);
                    myPathSegmentCollection.Add(downRebarV);
                    tmpPoint1 = new System.Windows.Point(tmpPoint1.X, tmpPoint1.Y + trussGradeConfig.DownRebarDiameter);
                    downRebarV = new LineSegment(tmpPoint1, true);
                    myPathSegmentCollection.Add(downRebarV);
                    tmpPoint1 = new System.Windows.Point(tmpPoint1.X - length, tmpPoint1.Y);
                    downRebarV = new LineSegment(tmpPoint1, true);
                    myPathSegmentCollection.Add(downRebarV);

                    // n counts 200-unit zig-zag periods as a fraction, not an integer, and s is
                    // the leftover length. For length 1050, n = 5.25 and s = 50; for length 1000,
                    // n = 5 and s = 0. For any positive length, the loops and tail branches below
                    // together advance exactly length in X.
                    double n = length / 200;
                    double s = length % 200;
                    // d is the zig-zag amplitude. From the inner edge of the lower chord, a
                    // forward crest reaches startPt.Y - UpRebarDiameter/2 - WebMemberDiameter, one
                    // web diameter short of the upper chord. The return edge, offset by one web
                    // diameter, touches the chord. For example, diameters 10 (lower), 8 (upper)
                    // and 6 (web) give d = 40 - 10 - 4 - 6 = 20.
                    double d = 40 - trussGradeConfig.DownRebarDiameter - trussGradeConfig.UpRebarDiameter / 2 - trussGradeConfig.WebMemberDiameter;
                    downRebarV = new LineSegment(tmpPoint1, true);
                    myPathSegmentCollection.Add(downRebarV);
                    // Because n is a double, the loop runs once for every integer below n - 1.
                    // That is 5 passes for n = 5.25 (1000 units) but only 4 for n = 5 (800 units),
                    // which leaves the final period to the else branch. Each pass moves d toward
                    // the centre line over 100 units and comes back over the next 100.
                    for (int i = 0; i < n - 1; i++)
                    {
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X + 100, tmpPoint1.Y + d);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X + 100, tmpPoint1.Y - d);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                    }
                    // A tail of up to 100 units is a partial climb with the same slope as a full
                    // half-period. For s = 50 and d = 20 it moves 10 toward the centre line, so
                    // the band's far end is cut off mid-slope.
                    if (s > 0 && s <= 100)
                    {
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X + s, tmpPoint1.Y + d * s * 2 / 200);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        // Stepping WebMemberDiameter further toward the centre line turns the
                        // trace round. Everything drawn after this is the band's second edge,
                        // parallel to the first and offset by one web diameter; the other two tail
                        // branches turn the same way.
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X, tmpPoint1.Y + trussGradeConfig.WebMemberDiameter);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X - s, tmpPoint1.Y - d * s * 2 / 200);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                    }
                    else if (s > 100 && s <= 200)
                    {
                        // A tail between 100 and 200 units first completes a full climb to the
                        // crest and then descends over the remaining s - 100 units. For length
                        // 1150 (s = 150, d = 20) that is 100 units across by 20, then 50 units
                        // across by 10 back, ending at X = 1150.
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X + 100, tmpPoint1.Y + d);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        // s is reduced in place here, which is why it is recomputed from length
                        // before the second web band is drawn.
                        s = s - 100;
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X + s, tmpPoint1.Y - d * s * 2 / 200);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X, tmpPoint1.Y + trussGradeConfig.WebMemberDiameter);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X - s, tmpPoint1.Y + d * s * 2 / 200);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X - 100, tmpPoint1.Y - d);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                    }
                    else
                    {
                        // This branch is reached when s is 0, meaning length is a whole number of
                        // periods. For length 1000 the loop drew 800 units, and this branch adds
                        // the last full 200-unit period before turning, so the band still ends at
                        // X = 1000.
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X + 100, tmpPoint1.Y + d);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X + 100, tmpPoint1.Y - d);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X, tmpPoint1.Y + trussGradeConfig.WebMemberDiameter);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X - 100, tmpPoint1.Y + d);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X - 100, tmpPoint1.Y - d);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                    }
                    // The return loop repeats the forward loop's count with X reversed, which
                    // brings the second edge back to startPt.X.
                    for (int i = 0; i < n - 1; i++)
                    {
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X - 100, tmpPoint1.Y + d);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X - 100, tmpPoint1.Y - d);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                    }
                    // Stepping back by WebMemberDiameter closes the band where it began, on the
                    // inner edge of the first lower chord.
                    tmpPoint1 = new System.Windows.Point(tmpPoint1.X, tmpPoint1.Y - trussGradeConfig.WebMemberDiameter);
                    downRebarV = new LineSegment(tmpPoint1, true);
                    myPathSegmentCollection.Add(downRebarV);
                    //跳回起点
                    tmpPoint1 = new System.Windows.Point(startPt.X, startPt.Y+trussGradeConfig.UpRebarDiameter/2);
                    // This segment has isStroked false, so it moves the pen without drawing. The
                    // upper chord is then traced as a strip centred on startPt.Y, spanning
                    // startPt.Y - UpRebarDiameter/2 to startPt.Y + UpRebarDiameter/2 over the full
                    // length.
                    downRebarV = new LineSegment(tmpPoint1, false);
                    myPathSegmentCollection.Add(downRebarV);
                    //-直线-上弦杆定位线
                    tmpPoint1 = new System.Windows.Point(tmpPoint1.X, tmpPoint1.Y - trussGradeConfig.UpRebarDiameter);
                    downRebarV = new LineSegment(tmpPoint1, true);
                    myPathSegmentCollection.Add(downRebarV);
                    tmpPoint1 = new System.Windows.Point(tmpPoint1.X + length, tmpPoint1.Y);
                    downRebarV = new LineSegment(tmpPoint1, true);
                    myPathSegmentCollection.Add(downRebarV);
                    tmpPoint1 = new System.Windows.Point(tmpPoint1.X, tmpPoint1.Y + trussGradeConfig.UpRebarDiameter);
                    downRebarV = new LineSegment(tmpPoint1, true);
                    myPathSegmentCollection.Add(downRebarV);
                    tmpPoint1 = new System.Windows.Point(tmpPoint1.X - length, tmpPoint1.Y);
                    downRebarV = new LineSegment(tmpPoint1, true);
                    myPathSegmentCollection.Add(downRebarV);
                    tmpPoint1 = new System.Windows.Point(tmpPoint1.X, tmpPoint1.Y - trussGradeConfig.UpRebarDiameter);
                    downRebarV = new LineSegment(tmpPoint1, true);
                    myPathSegmentCollection.Add(downRebarV);
                    //跳回起点
                    tmpPoint1 = new System.Windows.Point(startPt.X, startPt.Y + 40);
                    // This is another pen-up jump, to the second lower chord, which is the mirror
                    // image of the first about startPt.Y. It spans startPt.Y + 40 -
                    // DownRebarDiameter to startPt.Y + 40, and its trace ends on the inner edge,
                    // where the second web band starts.
                    downRebarV = new LineSegment(tmpPoint1, false);
                    myPathSegmentCollection.Add(downRebarV);
                    //-直线-下弦杆定位线
                    tmpPoint1 = new System.Windows.Point(tmpPoint1.X, tmpPoint1.Y - trussGradeConfig.DownRebarDiameter);
                    downRebarV = new LineSegment(tmpPoint1, true);
                    myPathSegmentCollection.Add(downRebarV);
                    tmpPoint1 = new System.Windows.Point(tmpPoint1.X + length, tmpPoint1.Y);
                    downRebarV = new LineSegment(tmpPoint1, true);
                    myPathSegmentCollection.Add(downRebarV);
                    tmpPoint1 = new System.Windows.Point(tmpPoint1.X, tmpPoint1.Y + trussGradeConfig.DownRebarDiameter);
                    downRebarV = new LineSegment(tmpPoint1, true);
                    myPathSegmentCollection.Add(downRebarV);
                    tmpPoint1 = new System.Windows.Point(tmpPoint1.X - length, tmpPoint1.Y);
                    downRebarV = new LineSegment(tmpPoint1, true);
                    myPathSegmentCollection.Add(downRebarV);
                    tmpPoint1 = new System.Windows.Point(tmpPoint1.X, tmpPoint1.Y - trussGradeConfig.DownRebarDiameter);
                    downRebarV = new LineSegment(tmpPoint1, true);
                    myPathSegmentCollection.Add(downRebarV);

                    // s must be recomputed because the 100-to-200 branch of the first band
                    // subtracted 100 from it. n was never changed and is reused as it is.
                    s = length % 200;
                    // The second band repeats the first with every Y step negated, so it zig-zags
                    // from the second lower chord toward the centre. With the example sizes, its
                    // crests reach startPt.Y + 10 on the forward pass and startPt.Y + 4, the upper
                    // chord's edge, on the return.
                    for (int i = 0; i < n - 1; i++)
                    {
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X + 100, tmpPoint1.Y - d);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X + 100, tmpPoint1.Y + d);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                    }
                    // The tail cases mirror those of the first band, with the vertical offsets and
                    // the WebMemberDiameter turn reversed.
                    if (s > 0 && s <= 100)
                    {
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X + s, tmpPoint1.Y - d * s * 2 / 200);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X, tmpPoint1.Y - trussGradeConfig.WebMemberDiameter);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X - s, tmpPoint1.Y + d * s * 2 / 200);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                    }
                    else if (s > 100 && s <= 200)
                    {
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X + 100, tmpPoint1.Y - d);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        s = s - 100;
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X + s, tmpPoint1.Y + d * s * 2 / 200);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X, tmpPoint1.Y - trussGradeConfig.WebMemberDiameter);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X - s, tmpPoint1.Y - d * s * 2 / 200);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X - 100, tmpPoint1.Y + d);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                    }
                    else
                    {
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X + 100, tmpPoint1.Y - d);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X + 100, tmpPoint1.Y + d);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X, tmpPoint1.Y - trussGradeConfig.WebMemberDiameter);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X - 100, tmpPoint1.Y - d);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X - 100, tmpPoint1.Y + d);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                    }
                    for (int i = 0; i < n - 1; i++)
                    {
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X - 100, tmpPoint1.Y - d);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                        tmpPoint1 = new System.Windows.Point(tmpPoint1.X - 100, tmpPoint1.Y + d);
                        downRebarV = new LineSegment(tmpPoint1, true);
                        myPathSegmentCollection.Add(downRebarV);
                    }
                    // Closes the second band at its starting point, mirroring the last step of the
                    // first band.
                    tmpPoint1 = new System.Windows.Point(tmpPoint1.X, tmpPoint1.Y + trussGradeConfig.WebMemberDiameter);
                    downRebarV = new LineSegment(tmpPoint1, true);
                    myPathSegmentCollection.Add(downRebarV);
                    break;
                //向上
                case Direction.V:
                    // For V the truss runs upward on screen, where WPF Y decreases, so the length
                    // is startPt.Y - endPt.Y. A start at Y 900 and an end at Y 300 give 600. Only
                    // Y coordinates are used, and endPt.X is ignored.
                    double length2 = startPt.Y - endPt.Y;
                    geom.Length = length2;

                    // The V case repeats the U layout with the axes swapped. The chords are offset
                    // in X around startPt.X: lower chords at startPt.X - 40 and startPt.X + 40,
                    // and the upper chord centred. The truss extends toward smaller Y.
                    System.Windows.Point tmpPoint2 = new System.Windows.Point( startPt.X-40+trussGradeConfig.DownRebarDiameter,startPt.Y);
                    myPathFigure.StartPoint = tmpPoint2;
                    tmpPoint2 = new System.Windows.Point(tmpPoint2.X - trussGradeConfig.DownRebarDiameter,tmpPoint2.Y);
                    LineSegment downRebarH = new LineSegment(tmpPoint2, true);
                    myPathSegmentCollection.Add(downRebarH);
                    tmpPoint2 = new System.Windows.Point(tmpPoint2.X, tmpPoint2.Y - length2);
                    downRebarH = new LineSegment(tmpPoint2, true);
                    myPathSegmentCollection.Add(downRebarH);
                    tmpPoint2 = new System.Windows.Point(tmpPoint2.X + trussGradeConfig.DownRebarDiameter, tmpPoint2.Y);
                    downRebarH = new LineSegment(tmpPoint2, true);
                    myPathSegmentCollection.Add(downRebarH);
                    tmpPoint2 = new System.Windows.Point(tmpPoint2.X, tmpPoint2.Y+length2);
                    downRebarH = new LineSegment(tmpPoint2, true);
                    myPathSegmentCollection.Add(downRebarH);

                    // These are the same period count, remainder and amplitude as in the U case. A
                    // length of 600 gives n2 = 3 and s2 = 0, so the loop draws two periods and the
                    // else branch draws the third.
                    double n2 = length2 / 200;
                    double s2 = length2 % 200;
                    double d2 = 40 - trussGradeConfig.DownRebarDiameter - trussGradeConfig.UpRebarDiameter / 2 - trussGradeConfig.WebMemberDiameter;
                    downRebarH = new LineSegment(tmpPoint2, true);
                    myPathSegmentCollection.Add(downRebarH);
                    // Each pass moves d2 in X toward the centre line while travelling 100 units
                    // up, then moves back over the next 100.
                    for (int i = 0; i < n2 - 1; i++)
                    {
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X + d2, tmpPoint2.Y - 100);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X - d2, tmpPoint2.Y - 100);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                    }
                    // This is the partial tail of up to 100 units, sloped like a full half-period,
                    // followed by the WebMemberDiameter turn in X and the way back.
                    if (s2 > 0 && s2 <= 100)
                    {
                        
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X + d2*s2*2/200, tmpPoint2.Y - s2);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X + trussGradeConfig.WebMemberDiameter, tmpPoint2.Y);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X - d2 * s2 * 2 / 200, tmpPoint2.Y + s2);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                    }
                    else if (s2 > 100 && s2 <= 200)
                    {
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X + d2, tmpPoint2.Y - 100);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        // s2 is reduced here, so it is recomputed from length2 before the second
                        // web band.
                        s2 = s2 - 100;
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X - d2 * s2 * 2 / 200, tmpPoint2.Y - s2);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X + trussGradeConfig.WebMemberDiameter, tmpPoint2.Y);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X + d2 * s2 * 2 / 200, tmpPoint2.Y + s2);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X - d2, tmpPoint2.Y + 100);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                    }
                    else
                    {
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X + d2, tmpPoint2.Y - 100);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X - d2, tmpPoint2.Y - 100);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X + trussGradeConfig.WebMemberDiameter, tmpPoint2.Y);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X + d2, tmpPoint2.Y + 100);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X - d2, tmpPoint2.Y + 100);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                    }
                    for (int i = 0; i < n2 - 1; i++)
                    {

                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X + d2, tmpPoint2.Y + 100);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X - d2, tmpPoint2.Y + 100);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                    }
                    // The closing step of the first vertical band returns to the inner edge of the
                    // lower chord, at startPt.X - 40 + DownRebarDiameter.
                    tmpPoint2 = new System.Windows.Point(tmpPoint2.X - trussGradeConfig.WebMemberDiameter, tmpPoint2.Y);
                    downRebarH = new LineSegment(tmpPoint2, true);
                    myPathSegmentCollection.Add(downRebarH);
                    //跳回起点

                    tmpPoint2 = new System.Windows.Point(startPt.X + trussGradeConfig.UpRebarDiameter/2, startPt.Y);
                    // A pen-up jump to the upper chord, which is traced as a strip UpRebarDiameter
                    // wide centred on startPt.X.
                    downRebarH = new LineSegment(tmpPoint2, false);
                    myPathSegmentCollection.Add(downRebarH);
                    //-直线-上弦杆定位线
                    tmpPoint2 = new System.Windows.Point(tmpPoint2.X - trussGradeConfig.UpRebarDiameter, tmpPoint2.Y);
                    downRebarH = new LineSegment(tmpPoint2, true);
                    myPathSegmentCollection.Add(downRebarH);
                    tmpPoint2 = new System.Windows.Point(tmpPoint2.X, tmpPoint2.Y - length2);
                    downRebarH = new LineSegment(tmpPoint2, true);
                    myPathSegmentCollection.Add(downRebarH);
                    tmpPoint2 = new System.Windows.Point(tmpPoint2.X + trussGradeConfig.UpRebarDiameter, tmpPoint2.Y);
                    downRebarH = new LineSegment(tmpPoint2, true);
                    myPathSegmentCollection.Add(downRebarH);
                    tmpPoint2 = new System.Windows.Point(tmpPoint2.X, tmpPoint2.Y + length2);
                    downRebarH = new LineSegment(tmpPoint2, true);
                    myPathSegmentCollection.Add(downRebarH);
                    tmpPoint2 = new System.Windows.Point(tmpPoint2.X - trussGradeConfig.UpRebarDiameter, tmpPoint2.Y);
                    downRebarH = new LineSegment(tmpPoint2, true);
                    myPathSegmentCollection.Add(downRebarH);
                    //跳回起点
                    tmpPoint2 = new System.Windows.Point(startPt.X+40, startPt.Y);
                    // A pen-up jump to the second lower chord at startPt.X + 40. It is traced like
                    // the first and ends on its inner edge, at startPt.X + 40 - DownRebarDiameter.
                    downRebarH = new LineSegment(tmpPoint2, false);
                    myPathSegmentCollection.Add(downRebarH);
                    ////-直线-下弦杆定位线
                    tmpPoint2 = new System.Windows.Point(tmpPoint2.X - trussGradeConfig.DownRebarDiameter, tmpPoint2.Y);
                    downRebarH = new LineSegment(tmpPoint2, true);
                    myPathSegmentCollection.Add(downRebarH);
                    tmpPoint2 = new System.Windows.Point(tmpPoint2.X, tmpPoint2.Y - length2);
                    downRebarH = new LineSegment(tmpPoint2, true);
                    myPathSegmentCollection.Add(downRebarH);
                    tmpPoint2 = new System.Windows.Point(tmpPoint2.X + trussGradeConfig.DownRebarDiameter, tmpPoint2.Y);
                    downRebarH = new LineSegment(tmpPoint2, true);
                    myPathSegmentCollection.Add(downRebarH);
                    tmpPoint2 = new System.Windows.Point(tmpPoint2.X, tmpPoint2.Y + length2);
                    downRebarH = new LineSegment(tmpPoint2, true);
                    myPathSegmentCollection.Add(downRebarH);
                    tmpPoint2 = new System.Windows.Point(tmpPoint2.X - trussGradeConfig.DownRebarDiameter, tmpPoint2.Y);
                    downRebarH = new LineSegment(tmpPoint2, true);
                    myPathSegmentCollection.Add(downRebarH);

                    // The reset is needed because the middle tail branch of the first band altered
                    // s2.
                    s2 = length2 % 200;
                    // The second vertical band uses the first band's pattern with every X offset
                    // negated, so it zig-zags leftward from the second lower chord.
                    for (int i = 0; i < n2 - 1; i++)
                    {
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X - d2, tmpPoint2.Y - 100);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X + d2, tmpPoint2.Y - 100);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                    }
                    if (s2 > 0 && s2 <= 100)
                    {

                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X - d2 * s2 * 2 / 200, tmpPoint2.Y - s2);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X - trussGradeConfig.WebMemberDiameter, tmpPoint2.Y);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X + d2 * s2 * 2 / 200, tmpPoint2.Y + s2);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                    }
                    else if (s2 > 100 && s2 <= 200)
                    {
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X - d2, tmpPoint2.Y - 100);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        s2 = s2 - 100;
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X + d2 * s2 * 2 / 200, tmpPoint2.Y - s2);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X - trussGradeConfig.WebMemberDiameter, tmpPoint2.Y);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X - d2 * s2 * 2 / 200, tmpPoint2.Y + s2);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X + d2, tmpPoint2.Y + 100);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                    }
                    else
                    {
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X - d2, tmpPoint2.Y - 100);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X + d2, tmpPoint2.Y - 100);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X - trussGradeConfig.WebMemberDiameter, tmpPoint2.Y);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X - d2, tmpPoint2.Y + 100);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X + d2, tmpPoint2.Y + 100);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                    }
                    for (int i = 0; i < n2 - 1; i++)
                    {
                        
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X - d2, tmpPoint2.Y + 100);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                        tmpPoint2 = new System.Windows.Point(tmpPoint2.X + d2, tmpPoint2.Y + 100);
                        downRebarH = new LineSegment(tmpPoint2, true);
                        myPathSegmentCollection.Add(downRebarH);
                    }
                    // Closes the second vertical band at its starting point.
                    tmpPoint2 = new System.Windows.Point(tmpPoint2.X + trussGradeConfig.WebMemberDiameter, tmpPoint2.Y);
                    downRebarH = new LineSegment(tmpPoint2, true);
                    myPathSegmentCollection.Add(downRebarH);
                    
                    break;
            }
            // All outlines share this single figure. The unstroked jumps keep the outlines
            // visually separate, while the whole truss stays one Path that can be stored and
            // looked up as a unit.
            myPathFigure.Segments = myPathSegmentCollection;
            PathFigureCollection myPathFigureCollection = new PathFigureCollection();
            myPathFigureCollection.Add(myPathFigure);
            myPathGeometry.Figures = myPathFigureCollection;

            // A Transparent fill, unlike a null Fill, makes the enclosed areas count for WPF hit
            // testing, so clicks inside the outlines reach this Path. The stroke width here is a
            // literal 2.
            trussPath.Stroke = System.Windows.Media.Brushes.Green;
            trussPath.StrokeThickness = 2;
            trussPath.Data = myPathGeometry;
            trussPath.Fill = System.Windows.Media.Brushes.Transparent;
            // The caller's dictionary gains an entry that maps the drawn Path to its TrussGeom, so
            // the data can be found from the shape. Dictionary.Add cannot meet a duplicate key
            // here because trussPath was created in this call.
            trussGeoms.Add(trussPath, geom);
            TrussPaths.Add(trussPath);
        }
        //为侧视图2栏筋创建桁架线路
        public void CreateSideViewTruss(System.Windows.Point point,double trussLength, TrussGradeConfig trussGradeConfig,double rotateAngle,bool mirror=false)
        {
            // Builds an elevation of the truss in a local frame: a lower chord strip just above
            // point, an upper chord strip whose top edge is Height above point, and one zig-zag
            // web band between them. Everything extends in positive X from point. Mirroring and
            // rotation are applied afterwards as a render transform around point, so the geometry
            // itself stays in the local frame.
            Path trussPath = new Path();
            PathGeometry myPathGeometry = new PathGeometry();
            PathFigure myPathFigure = new PathFigure();
            PathSegmentCollection myPathSegmentCollection = new PathSegmentCollection();

            // The lower chord is traced from point up by DownRebarDiameter, along trussLength and
            // back. After retracing its left edge, the trace ends at (point.X, point.Y -
            // DownRebarDiameter).
            System.Windows.Point tmpPoint = point;
            myPathFigure.StartPoint = tmpPoint;
            tmpPoint = new System.Windows.Point(tmpPoint.X, tmpPoint.Y- trussGradeConfig.DownRebarDiameter);
            LineSegment bar = new LineSegment(tmpPoint,true);
            myPathSegmentCollection.Add(bar);
            tmpPoint = new System.Windows.Point(tmpPoint.X+trussLength, tmpPoint.Y);
            bar = new LineSegment(tmpPoint, true);
            myPathSegmentCollection.Add(bar);
            tmpPoint = new System.Windows.Point(tmpPoint.X, tmpPoint.Y + trussGradeConfig.DownRebarDiameter);
            bar = new LineSegment(tmpPoint, true);
            myPathSegmentCollection.Add(bar);
            tmpPoint = new System.Windows.Point(tmpPoint.X -trussLength, tmpPoint.Y);
            bar = new LineSegment(tmpPoint, true);
            myPathSegmentCollection.Add(bar);
            tmpPoint = new System.Windows.Point(tmpPoint.X, tmpPoint.Y - trussGradeConfig.DownRebarDiameter);
            bar = new LineSegment(tmpPoint, true);
            myPathSegmentCollection.Add(bar);
            //-直线-上栏筋定位线
            tmpPoint = new System.Windows.Point(point.X, point.Y-trussGradeConfig.Height+trussGradeConfig.UpRebarDiameter);
            // A pen-up jump to the upper chord, which spans point.Y - Height to point.Y - Height +
            // UpRebarDiameter. Height is therefore measured from point to the top edge of the
            // upper chord.
            bar = new LineSegment(tmpPoint, false);
            myPathSegmentCollection.Add(bar);
            tmpPoint = new System.Windows.Point(tmpPoint.X, tmpPoint.Y- trussGradeConfig.UpRebarDiameter);
            bar = new LineSegment(tmpPoint, true);
            myPathSegmentCollection.Add(bar);
            tmpPoint = new System.Windows.Point(tmpPoint.X + trussLength, tmpPoint.Y );
            bar = new LineSegment(tmpPoint, true);
            myPathSegmentCollection.Add(bar);
            tmpPoint = new System.Windows.Point(tmpPoint.X, tmpPoint.Y + trussGradeConfig.UpRebarDiameter);
            bar = new LineSegment(tmpPoint, true);
            myPathSegmentCollection.Add(bar);
            tmpPoint = new System.Windows.Point(tmpPoint.X - trussLength, tmpPoint.Y);
            bar = new LineSegment(tmpPoint, true);
            myPathSegmentCollection.Add(bar);
            tmpPoint = new System.Windows.Point(tmpPoint.X, tmpPoint.Y - trussGradeConfig.UpRebarDiameter);
            bar = new LineSegment(tmpPoint, true);
            myPathSegmentCollection.Add(bar);
            //-直线-返回下弦杆起点
            tmpPoint = new System.Windows.Point(point.X, point.Y);
            // A pen-up return to point, the bottom-left corner of the lower chord, where the web
            // band starts.
            bar = new LineSegment(tmpPoint, false);
            myPathSegmentCollection.Add(bar);
            //-直线-腹杆
            //  腹杆方向纵坐标区域全在下弦杆纵坐标和上弦杆纵坐标内部
            double n = trussLength / 200;
            // Periods are counted as in the plan view, but the amplitude is Height -
            // WebMemberDiameter. With Height 70 and web 6, d = 64: forward crests reach point.Y -
            // 64, and the return edge, one web diameter higher, reaches point.Y - 70, the top of
            // the upper chord. A trussLength of 450 gives n = 2.25 and s = 50, which is two full
            // periods and a 50-unit tail.
            double s = trussLength % 200;
            double d = trussGradeConfig.Height - trussGradeConfig.WebMemberDiameter;
            for (int i = 0; i < n - 1; i++)
            {
                tmpPoint = new System.Windows.Point(tmpPoint.X + 100, tmpPoint.Y - d);
                bar = new LineSegment(tmpPoint, true);
                myPathSegmentCollection.Add(bar);
                tmpPoint = new System.Windows.Point(tmpPoint.X + 100, tmpPoint.Y + d);
                bar = new LineSegment(tmpPoint, true);
                myPathSegmentCollection.Add(bar);
            }
            if (s>0 && s <= 100)
            {
                // The partial tail climbs d*s/100 over s units, which is 32 for s = 50 and d = 64.
                // It then turns up by WebMemberDiameter and comes back down the same slope.
                tmpPoint = new System.Windows.Point(tmpPoint.X + s, tmpPoint.Y-d*s*2/200);
                bar = new LineSegment(tmpPoint, true);
                myPathSegmentCollection.Add(bar);
                tmpPoint = new System.Windows.Point(tmpPoint.X, tmpPoint.Y-trussGradeConfig.WebMemberDiameter);
                bar = new LineSegment(tmpPoint, true);
                myPathSegmentCollection.Add(bar);
                tmpPoint = new System.Windows.Point(tmpPoint.X - s, tmpPoint.Y+d * s * 2 / 200);
                bar = new LineSegment(tmpPoint, true);
                myPathSegmentCollection.Add(bar);
            }
            else if (s > 100 && s <= 200)
            {
                // A tail over 100 units makes a full climb to the crest, then a partial descent
                // over s - 100 units, the turn, and the mirror of both steps on the way back. s is
                // reduced in place but is not read again afterwards.
                tmpPoint = new System.Windows.Point(tmpPoint.X + 100, tmpPoint.Y - d);
                bar = new LineSegment(tmpPoint, true);
                myPathSegmentCollection.Add(bar);
                s = s - 100;
                tmpPoint = new System.Windows.Point(tmpPoint.X+s, tmpPoint.Y+d * s * 2 / 200);
                bar = new LineSegment(tmpPoint, true);
                myPathSegmentCollection.Add(bar);
                tmpPoint = new System.Windows.Point(tmpPoint.X, tmpPoint.Y- trussGradeConfig.WebMemberDiameter);
                bar = new LineSegment(tmpPoint, true);
                myPathSegmentCollection.Add(bar);
                tmpPoint = new System.Windows.Point(tmpPoint.X - s, tmpPoint.Y-d*s*2/200);
                bar = new LineSegment(tmpPoint, true);
                myPathSegmentCollection.Add(bar);
                tmpPoint = new System.Windows.Point(tmpPoint.X-100, tmpPoint.Y+d);
                bar = new LineSegment(tmpPoint, true);
                myPathSegmentCollection.Add(bar);
            }
            else
            {
                // s is 0 when trussLength is a multiple of 200. The loop stopped one period short,
                // so this branch draws the last full period before turning.
                tmpPoint = new System.Windows.Point(tmpPoint.X +100, tmpPoint.Y - d);
                bar = new LineSegment(tmpPoint, true);
                myPathSegmentCollection.Add(bar);
                tmpPoint = new System.Windows.Point(tmpPoint.X+100, tmpPoint.Y+d);
                bar = new LineSegment(tmpPoint, true);
                myPathSegmentCollection.Add(bar);
                tmpPoint = new System.Windows.Point(tmpPoint.X, tmpPoint.Y - trussGradeConfig.WebMemberDiameter);
                bar = new LineSegment(tmpPoint, true);
                myPathSegmentCollection.Add(bar);
                tmpPoint = new System.Windows.Point(tmpPoint.X - 100, tmpPoint.Y - d);
                bar = new LineSegment(tmpPoint, true);
                myPathSegmentCollection.Add(bar);
                tmpPoint = new System.Windows.Point(tmpPoint.X-100, tmpPoint.Y+d);
                bar = new LineSegment(tmpPoint, true);
                myPathSegmentCollection.Add(bar);
            }
            // The return loop walks the band's second edge back to point.X, one web diameter above
            // the forward edge.
            for (int i = 0; i < n - 1; i++)
            {
                tmpPoint = new System.Windows.Point(tmpPoint.X- 100, tmpPoint.Y - d);
                bar = new LineSegment(tmpPoint, true);
                myPathSegmentCollection.Add(bar);
                tmpPoint = new System.Windows.Point(tmpPoint.X - 100, tmpPoint.Y + d);
                bar = new LineSegment(tmpPoint, true);
                myPathSegmentCollection.Add(bar);
            }
            myPathFigure.Segments = myPathSegmentCollection;
            PathFigureCollection myPathFigureCollection = new PathFigureCollection();
            myPathFigureCollection.Add(myPathFigure);
            myPathGeometry.Figures = myPathFigureCollection;

            trussPath.Stroke = System.Windows.Media.Brushes.Green;
            trussPath.StrokeThickness = 2;
            trussPath.Data = myPathGeometry;

            // Matrix(1, 0, 0, -1, 0, 2*point.Y) maps y to 2*point.Y - y, which reflects about the
            // horizontal line through point. With point at (100, 500), the vertex (300, 430) goes
            // to (300, 570), so the truss hangs below point instead of above. RotateAt appends its
            // rotation to the matrix, so the reflection is applied first and the rotation about
            // point second. Point stays fixed under both.
            if (mirror)
            {
                System.Windows.Media.Matrix matrix = new System.Windows.Media.Matrix(1, 0, 0, -1, 0, 2*point.Y);
                if (rotateAngle!=0)
                {
                    matrix.RotateAt(rotateAngle, point.X, point.Y);
                }
                MatrixTransform matrixTransform = new MatrixTransform(matrix);
                trussPath.RenderTransform = matrixTransform;
            }
            else
            {
                // Without mirroring, only a non-zero angle sets a RenderTransform. WPF angles are
                // in degrees, and positive values turn clockwise on screen. A RenderTransform
                // changes only rendering, not the layout bounds of the Path.
                if (rotateAngle != 0)
                {
                    RotateTransform rotateTransform = new RotateTransform(rotateAngle, point.X, point.Y);
                    trussPath.RenderTransform = rotateTransform;
                }
            }
            // Unlike the plan view, the side view records no TrussGeom and sets no Fill, so only
            // the stroked lines take part in hit testing.
            TrussPaths.Add(trussPath);
        }

        //绘制2栏筋截面图形
        public void CreateSectionViewTruss(System.Windows.Point point,TrussGradeConfig trussGradeConfig,double rotateAngle=0)
        {            
            // Draws the cross section as circles and bands. There is a lower chord circle on each
            // side, a web circle beside each, a sloped web band rising from each web circle, and
            // the upper chord circle centred over point. The bottoms of the lower chord and web
            // circles all lie on point.Y.
            double downBarRadius = trussGradeConfig.DownRebarDiameter / 2;
            double upBarRadius = trussGradeConfig.UpRebarDiameter / 2;
            double trussbarRadius = trussGradeConfig.WebMemberDiameter / 2;
            Path trussPath = new Path();
            PathGeometry myPathGeometry = new PathGeometry();
            PathFigure myPathFigure = new PathFigure();
            PathSegmentCollection myPathSegmentCollection = new PathSegmentCollection();

            System.Windows.Point tmpPoint = point;
            // Each circle is two ArcSegments, bottom to top and back, using the circle's radius.
            // The left lower chord circle therefore spans point.X - 40 to point.X - 40 +
            // DownRebarDiameter horizontally.
            myPathFigure.StartPoint = new System.Windows.Point(tmpPoint.X - 40+ downBarRadius, tmpPoint.Y);
            tmpPoint = new System.Windows.Point(tmpPoint.X - 40+ downBarRadius, tmpPoint.Y- trussGradeConfig.DownRebarDiameter);
            ArcSegment arcBar = new ArcSegment(tmpPoint,new System.Windows.Size(downBarRadius, downBarRadius),0,false,SweepDirection.Clockwise,true);            
            myPathSegmentCollection.Add(arcBar);
            tmpPoint = new System.Windows.Point(tmpPoint.X, tmpPoint.Y+ trussGradeConfig.DownRebarDiameter);
            arcBar = new ArcSegment(tmpPoint, new System.Windows.Size(downBarRadius, downBarRadius), 0, false, SweepDirection.Clockwise, true);
            myPathSegmentCollection.Add(arcBar);
            // A pen-up move from the bottom of the lower chord circle to the bottom of the web
            // circle, sqrt((rD + rW)^2 + (rD - rW)^2) to the right. With diameters 10 and 6 (rD =
            // 5, rW = 3), that is sqrt(64 + 4), about 8.25.
            tmpPoint = new System.Windows.Point(tmpPoint.X+Math.Sqrt(Math.Pow(downBarRadius+ trussbarRadius, 2)+ Math.Pow(downBarRadius- trussbarRadius, 2)), tmpPoint.Y);
            LineSegment bar = new LineSegment(tmpPoint,false);
            myPathSegmentCollection.Add(bar);
            // The web circle has its bottom on point.Y and its centre WebMemberDiameter/2 above
            // it.
            tmpPoint = new System.Windows.Point(tmpPoint.X, tmpPoint.Y- trussGradeConfig.WebMemberDiameter);
            arcBar = new ArcSegment(tmpPoint, new System.Windows.Size(trussbarRadius, trussbarRadius), 0, false, SweepDirection.Clockwise, true);
            myPathSegmentCollection.Add(arcBar);
            tmpPoint = new System.Windows.Point(tmpPoint.X, tmpPoint.Y + trussGradeConfig.WebMemberDiameter);
            arcBar = new ArcSegment(tmpPoint, new System.Windows.Size(trussbarRadius, trussbarRadius), 0, false, SweepDirection.Clockwise, true);
            myPathSegmentCollection.Add(arcBar);
            // Moves to the rightmost point of the web circle, level with its centre, where the
            // sloped band's right edge begins.
            tmpPoint = new System.Windows.Point(tmpPoint.X+ trussbarRadius, tmpPoint.Y- trussbarRadius);
            bar = new LineSegment(tmpPoint, false);
            myPathSegmentCollection.Add(bar);
            // d1 is the horizontal run of the sloped web. The line rises Height -
            // WebMemberDiameter, so it ends at point.Y - Height + WebMemberDiameter/2. With lower
            // 10, web 6, upper 8 and Height 70, d1 = 40 - 10 - 6 - 4 = 20, and the line rises 64
            // while moving 20 right.
            double d1 = 40 - trussGradeConfig.DownRebarDiameter - trussGradeConfig.WebMemberDiameter - upBarRadius;
            tmpPoint = new System.Windows.Point(tmpPoint.X + d1, tmpPoint.Y-trussGradeConfig.Height+ trussGradeConfig.WebMemberDiameter);
            bar = new LineSegment(tmpPoint, true);
            myPathSegmentCollection.Add(bar);
            // A counterclockwise half-circle from the right end to the left end bulges upward and
            // rounds the top of the band. Its top reaches point.Y - Height, level with the top of
            // the upper chord circle.
            tmpPoint = new System.Windows.Point(tmpPoint.X - trussGradeConfig.WebMemberDiameter, tmpPoint.Y);
            arcBar = new ArcSegment(tmpPoint, new System.Windows.Size(trussbarRadius, trussbarRadius), 0, false, SweepDirection.Counterclockwise, true);
            myPathSegmentCollection.Add(arcBar);
            // The band's left edge runs back down parallel to the right edge and ends at the
            // leftmost point of the web circle, so the band is one web diameter wide.
            tmpPoint = new System.Windows.Point(tmpPoint.X - d1, tmpPoint.Y + trussGradeConfig.Height - trussGradeConfig.WebMemberDiameter);
            bar = new LineSegment(tmpPoint, true);
            myPathSegmentCollection.Add(bar);
            // tmpPoint.Y is point.Y - WebMemberDiameter/2 at this point, so the jump lands at
            // (point.X, point.Y - Height). That is the top of the upper chord circle, which is
            // then drawn top to bottom and back.
            tmpPoint = new System.Windows.Point(point.X, tmpPoint.Y- trussGradeConfig.Height + trussbarRadius);
            bar = new LineSegment(tmpPoint, false);
            myPathSegmentCollection.Add(bar);
            tmpPoint = new System.Windows.Point(tmpPoint.X, tmpPoint.Y+ trussGradeConfig.UpRebarDiameter);
            arcBar = new ArcSegment(tmpPoint, new System.Windows.Size(upBarRadius, upBarRadius), 0, false, SweepDirection.Clockwise, true);
            myPathSegmentCollection.Add(arcBar);
            tmpPoint = new System.Windows.Point(tmpPoint.X, tmpPoint.Y - trussGradeConfig.UpRebarDiameter);
            arcBar = new ArcSegment(tmpPoint, new System.Windows.Size(upBarRadius, upBarRadius), 0, false, SweepDirection.Clockwise, true);
            myPathSegmentCollection.Add(arcBar);
            // A pen-up jump to the right lower chord circle, the mirror of the left one about
            // point.X. It spans point.X + 40 - DownRebarDiameter to point.X + 40.
            tmpPoint = new System.Windows.Point(point.X+40- downBarRadius, point.Y);
            bar = new LineSegment(tmpPoint, false);
            myPathSegmentCollection.Add(bar);
            tmpPoint = new System.Windows.Point(tmpPoint.X, tmpPoint.Y- trussGradeConfig.DownRebarDiameter);
            arcBar = new ArcSegment(tmpPoint, new System.Windows.Size(downBarRadius, downBarRadius), 0, false, SweepDirection.Clockwise, true);
            myPathSegmentCollection.Add(arcBar);
            tmpPoint = new System.Windows.Point(tmpPoint.X, tmpPoint.Y+ trussGradeConfig.DownRebarDiameter);
            arcBar = new ArcSegment(tmpPoint, new System.Windows.Size(downBarRadius, downBarRadius), 0, false, SweepDirection.Clockwise, true);
            myPathSegmentCollection.Add(arcBar);
            // The same offset as on the left is now subtracted, which places the right web circle
            // to the left of the right lower chord circle.
            tmpPoint = new System.Windows.Point(tmpPoint.X - Math.Sqrt(Math.Pow(downBarRadius + trussbarRadius, 2) + Math.Pow(downBarRadius - trussbarRadius, 2)), tmpPoint.Y);
            bar = new LineSegment(tmpPoint, false);
            myPathSegmentCollection.Add(bar);
            tmpPoint = new System.Windows.Point(tmpPoint.X, tmpPoint.Y- trussGradeConfig.WebMemberDiameter);
            arcBar = new ArcSegment(tmpPoint, new System.Windows.Size(trussbarRadius, trussbarRadius), 0, false, SweepDirection.Clockwise, true);
            myPathSegmentCollection.Add(arcBar);
            tmpPoint = new System.Windows.Point(tmpPoint.X, tmpPoint.Y+ trussGradeConfig.WebMemberDiameter);
            arcBar = new ArcSegment(tmpPoint, new System.Windows.Size(trussbarRadius, trussbarRadius), 0, false, SweepDirection.Clockwise, true);
            myPathSegmentCollection.Add(arcBar);
            // This is the leftmost point of the right web circle. The band then rises up and left
            // by d1, and the cap is drawn clockwise because it now runs left to right, so it also
            // bulges upward.
            tmpPoint = new System.Windows.Point(tmpPoint.X- trussbarRadius, tmpPoint.Y- trussbarRadius);
            bar = new LineSegment(tmpPoint, false);
            myPathSegmentCollection.Add(bar);
            tmpPoint = new System.Windows.Point(tmpPoint.X- d1, tmpPoint.Y- trussGradeConfig.Height + trussGradeConfig.WebMemberDiameter);
            bar = new LineSegment(tmpPoint, true);
            myPathSegmentCollection.Add(bar);
            tmpPoint = new System.Windows.Point(tmpPoint.X + trussGradeConfig.WebMemberDiameter, tmpPoint.Y);
            arcBar = new ArcSegment(tmpPoint, new System.Windows.Size(trussbarRadius, trussbarRadius), 0, false, SweepDirection.Clockwise, true);
            myPathSegmentCollection.Add(arcBar);
            tmpPoint = new System.Windows.Point(tmpPoint.X + d1, tmpPoint.Y + trussGradeConfig.Height - trussGradeConfig.WebMemberDiameter);
            bar = new LineSegment(tmpPoint, true);
            myPathSegmentCollection.Add(bar);



            myPathFigure.Segments = myPathSegmentCollection;
            PathFigureCollection myPathFigureCollection = new PathFigureCollection();
            myPathFigureCollection.Add(myPathFigure);
            myPathGeometry.Figures = myPathFigureCollection;

            trussPath.Stroke = System.Windows.Media.Brushes.Green;
            trussPath.StrokeThickness = 2;
            trussPath.Data = myPathGeometry;
            // Rotation about point is applied only when the angle is non-zero, in degrees and
            // clockwise on screen for positive values. The section has no mirror option.
            if (rotateAngle != 0)
            {
                RotateTransform rotateTransform = new RotateTransform(rotateAngle, point.X, point.Y);
                trussPath.RenderTransform = rotateTransform;
            }
            TrussPaths.Add(trussPath);
        }
        
    }
}
