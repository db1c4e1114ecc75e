/*
 * Draws the hoist-point reinforcement or hoist-ring shapes for a slab's top view, and builds the
 * dimension chains for hoist positions and rebar spacing. Each shape goes into elements.Hoist, and
 * is also placed on _canvas only when _draw is set. Each dimension goes into elements.Dim through
 * CreateDim, or through MergeDim, which joins runs of equal gaps into one "gap x count" label.
 * CreateTopViewRebarDim moves its chains outward for each side that already has a dimension in
 * elements.Dim, so hoist dimensions added to the same elements before it are stepped around.
 */
using PCBIM.Config;
using PCBIM.Helper;
using PCBIM.Helper.Wpf;
using PCBIM.Model;
using PCBIM.Model.ExportDWG;
using PCBIM.Model.JsonData;
using PCBIM.UI.CodeAndExportDwg;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using altelor.pcbim;
using altelor.pcbim.common;

namespace PCBIM.UI.CodeAndExportDwg
{
  public partial class ExportDwgWnd : frmBase, IWnd
  {
    /// <summary>
    /// Adds the truss hoist-point reinforcement paths, then, if isdim is set, dimensions each
    /// outline edge at the hoist positions nearest to it; outline corners are read as 0-1 top, 1-2
    /// right, 3-2 bottom, 0-3 left.
    /// </summary>
    private void CreateHoistPointDimAndPath(FloorSlabInfoData data, List<Point> hoistPoints, List<Point> _topViewOutlinePts, ViewElements elements, bool isdim)
    {
      var truss = WpfPublicHelper.String2List(data.Truss.TrussPlaceDisList);
      // Midpoint of the diagonal from corner 0 to corner 2; it decides which edge each hoist point
      // is measured from.
      var center = new Point(_topViewOutlinePts[0].X + (_topViewOutlinePts[2].X - _topViewOutlinePts[0].X) / 2,
                                 _topViewOutlinePts[0].Y + (_topViewOutlinePts[2].Y - _topViewOutlinePts[0].Y) / 2);
      var trussMax = truss.LastOrDefault();
      var trussPlaceMax = truss.LastOrDefault();
      var trussMin = truss.FirstOrDefault();
      var trussPlaceMin = truss.FirstOrDefault();
      double rebarDiameter = data.Hoist.ReinforceRebarDiameter;
      double rebarLength = data.Hoist.ReinforceRebarLength;

      #region   /*吊点加强筋创建*/
      var orientation = data.Hoist.HoistPoints;
      var trussDir = data.Truss.TrussDir;
      // When the outline is wider than it is long the truss direction is swapped, "U" to "V" or
      // "V" to "U"; any other value passes through unchanged.
      if (data.Outline.Width > data.Outline.Length)
      {
        if (trussDir.Contains("U"))
        {
          trussDir = "V";
        }
        else if (trussDir.Contains("V"))
        {
          trussDir = "U";
        }
      }
      var trussLen = data.Outline.Length;
      var trussWid = data.Outline.Width;
      // 创建吊点
      foreach (var hoistPoint in hoistPoints)
      {
        var hoist = new WpfTrussHoistPoint();
        var rebarPaths = hoist.CreatePath(_rebarPathGeoms, "HPB400", trussDir, rebarDiameter, rebarLength, hoistPoint);
        foreach (var rebarPath in rebarPaths)
        {
          // Paths are always recorded in elements.Hoist, but are only put on the canvas when
          // drawing is enabled.
          if (_draw)
          {
            _canvas.Children.Add(rebarPath);
          }
          elements.Hoist.Add(rebarPath);
        }
      }
      #endregion

      if (isdim)
      {
        List<Point> topPts = new List<Point>();
        List<Point> leftPts = new List<Point>();
        List<Point> rightPts = new List<Point>();
        List<Point> bottomPts = new List<Point>();
        foreach (var hoistPoint in hoistPoints)
        {
          // Each hoist point is projected onto exactly one vertical edge and one horizontal edge,
          // whichever side of the centre it lies on; a point exactly on a centre line goes right
          // or bottom.
          if (hoistPoint.X < center.X)
          {
            leftPts.Add(new Point(_topViewOutlinePts[0].X, hoistPoint.Y));
          }
          else
          {
            rightPts.Add(new Point(_topViewOutlinePts[1].X, hoistPoint.Y));
          }

          if (hoistPoint.Y < center.Y)
          {
            topPts.Add(new Point(hoistPoint.X, _topViewOutlinePts[0].Y));
          }
          else
          {
            bottomPts.Add(new Point(hoistPoint.X, _topViewOutlinePts[3].Y));
          }
        }


        // If every bottom X already appears on the top edge, the bottom chain would repeat the top
        // one and is cleared; the same test then clears the right chain against the left. Example:
        // outline 0..4000 by 0..2000 with hoists at X 1000/3000 and Y 500/1500 leaves only a top
        // chain 0,1000,3000,4000 and a left chain 0,500,1500,2000.
        bool right = true;
        List<double> uList = new List<double>();
        for (int i = topPts.Count - 1; i >= 0; i--)
        {
          if (!uList.Contains(topPts[i].X))
          {
            uList.Add(topPts[i].X);
          }
        }
        for (int i = bottomPts.Count - 1; i >= 0; i--)
        {
          if (!uList.Contains(bottomPts[i].X))
          {
            right = false;
            break;
          }
        }
        if (right)
        {
          bottomPts.Clear();
        }

        right = true;
        List<double> vList = new List<double>();
        for (int i = leftPts.Count - 1; i >= 0; i--)
        {
          if (!vList.Contains(leftPts[i].Y))
          {
            vList.Add(leftPts[i].Y);
          }
        }
        for (int i = rightPts.Count - 1; i >= 0; i--)
        {
          if (!vList.Contains(rightPts[i].Y))
          {
            right = false;
            break;
          }
        }
        if (right)
        {
          rightPts.Clear();
        }

        // Corners close each chain at both ends; Distinct then drops exact repeats, such as two
        // hoists sharing an X on the same edge.
        topPts.Add(_topViewOutlinePts[0]);
        leftPts.Add(_topViewOutlinePts[0]);
        rightPts.Add(_topViewOutlinePts[1]);
        bottomPts.Add(_topViewOutlinePts[3]);
        topPts.Add(_topViewOutlinePts[1]);
        leftPts.Add(_topViewOutlinePts[3]);
        rightPts.Add(_topViewOutlinePts[2]);
        bottomPts.Add(_topViewOutlinePts[2]);
        topPts = topPts.Distinct().ToList();
        leftPts = leftPts.Distinct().ToList();
        rightPts = rightPts.Distinct().ToList();
        bottomPts = bottomPts.Distinct().ToList();

        topPts = topPts.OrderBy(p => p.X).ToList();
        leftPts = leftPts.OrderBy(p => p.Y).ToList();
        rightPts = rightPts.OrderBy(p => p.Y).ToList();
        bottomPts = bottomPts.OrderBy(p => p.X).ToList();

        // Two points are just the bare corners, so a side gets a dimension only when at least one
        // hoist position lies on it.
        if (topPts.Count > 2)
        {
          elements.Dim.Add(CreateDim(topPts, DimDirection.Up, 300, "top_hoist"));
        }
        if (leftPts.Count > 2)
        {
          elements.Dim.Add(CreateDim(leftPts, DimDirection.Left, 300, "left_hoist"));
        }
        if (rightPts.Count > 2)
        {
          elements.Dim.Add(CreateDim(rightPts, DimDirection.Right, 300, "right_hoist"));
        }
        if (bottomPts.Count > 2)
        {
          elements.Dim.Add(CreateDim(bottomPts, DimDirection.Down, 300, "bottom_hoist"));
        }
      }
    }

    /// <summary>
    /// Same layout as the hoist-point version but for hoist rings; here no Distinct is applied and
    /// no mirrored side is suppressed, so every side that received a point gets its own chain,
    /// repeats included.
    /// </summary>
    private void CreateHoistRingDimAndPath(FloorSlabInfoData data, List<Point> hoistPoints, List<Point> _topViewOutlinePts, ViewElements elements, bool isDim)
    {
      var center = new Point(_topViewOutlinePts[0].X + (_topViewOutlinePts[2].X - _topViewOutlinePts[0].X) / 2,
                                 _topViewOutlinePts[0].Y + (_topViewOutlinePts[2].Y - _topViewOutlinePts[0].Y) / 2);
      bool isCenter = data.Rebar.RebarU.IsRebarUBottom;
      var hoistType = data.Hoist.Type;
      double thickness = data.Outline.PrefabricateThickness;

      #region   /*吊点加强筋创建*/
      foreach (var hoistPoint in hoistPoints)
      {
        double centerDis = 0;
        // When the U rebar is not at the bottom, the ring is built with a 90 offset passed to
        // CreatePath; otherwise 0.
        if (!isCenter)
        {
          centerDis = 90;
        }
        var hoist = new WpfHoistRing();
        var rebarPaths = hoist.CreatePath(hoistType, thickness, hoistPoint, centerDis);
        foreach (var rebarPath in rebarPaths)
        {
          if (_draw)
          {
            _canvas.Children.Add(rebarPath);
          }
          elements.Hoist.Add(rebarPath);
        }
      }
      #endregion

      if (isDim)
      {
        // Each chain starts at its first corner and is closed with the opposite corner after the
        // hoist projections are added.
        List<Point> topPts = new List<Point>();
        topPts.Add(_topViewOutlinePts[0]);
        List<Point> leftPts = new List<Point>();
        leftPts.Add(_topViewOutlinePts[0]);
        List<Point> rightPts = new List<Point>();
        rightPts.Add(_topViewOutlinePts[1]);
        List<Point> bottomPts = new List<Point>();
        bottomPts.Add(_topViewOutlinePts[3]);
        foreach (var hoistPoint in hoistPoints)
        {
          if (hoistPoint.X < center.X)
          {
            leftPts.Add(new Point(_topViewOutlinePts[0].X, hoistPoint.Y));
          }
          else
          {
            rightPts.Add(new Point(_topViewOutlinePts[1].X, hoistPoint.Y));
          }

          if (hoistPoint.Y < center.Y)
          {
            topPts.Add(new Point(hoistPoint.X, _topViewOutlinePts[0].Y));
          }
          else
          {
            bottomPts.Add(new Point(hoistPoint.X, _topViewOutlinePts[3].Y));
          }
        }
        topPts.Add(_topViewOutlinePts[1]);
        leftPts.Add(_topViewOutlinePts[3]);
        rightPts.Add(_topViewOutlinePts[2]);
        bottomPts.Add(_topViewOutlinePts[2]);

        topPts = topPts.OrderBy(p => p.X).ToList();
        leftPts = leftPts.OrderBy(p => p.Y).ToList();
        rightPts = rightPts.OrderBy(p => p.Y).ToList();
        bottomPts = bottomPts.OrderBy(p => p.X).ToList();

        if (topPts.Count > 2)
        {
          elements.Dim.Add(CreateDim(topPts, DimDirection.Up, 300, "top_hoist"));
        }
        if (leftPts.Count > 2)
        {
          elements.Dim.Add(CreateDim(leftPts, DimDirection.Left, 300, "left_hoist"));
        }
        if (rightPts.Count > 2)
        {
          elements.Dim.Add(CreateDim(rightPts, DimDirection.Right, 300, "right_hoist"));
        }
        if (bottomPts.Count > 2)
        {
          elements.Dim.Add(CreateDim(bottomPts, DimDirection.Down, 300, "bottom_hoist"));
        }
      }
    }

    /// <summary>
    /// Builds spacing chains for the distributed rebars: U bars are measured along a vertical line
    /// at rebarBoxPts[2].X, and V bars along a horizontal line at rebarBoxPts[2].Y. Prestress bars
    /// get one further chain.
    /// </summary>
    private void CreateTopViewRebarDim(List<RebarGeom> rebarGeoms, List<Point> boxPts, List<Point> rebarBoxPts, ViewElements elements)
    {
      List<RebarGeom> uRebars = new List<RebarGeom>();
      List<RebarGeom> vRebars = new List<RebarGeom>();

      // Each chain starts with the rebar-box corners plus the outer box extents on the same line,
      // so the cover to the slab edge is measured as well.
      List<Point> leftPts = new List<Point>();
      List<Point> bottomPts = new List<Point>();
      List<Point> topPts = new List<Point>();
      List<Point> rightPts = new List<Point>();
      bool prestress = false; //是否有预应力钢筋

      //筋位线
      leftPts.Add(rebarBoxPts[2]);
      leftPts.Add(rebarBoxPts[3]);
      leftPts.Add(new Point(rebarBoxPts[2].X, boxPts[2].Y));
      leftPts.Add(new Point(rebarBoxPts[2].X, boxPts[0].Y));

      bottomPts.Add(rebarBoxPts[2]);
      bottomPts.Add(rebarBoxPts[1]);
      bottomPts.Add(new Point(boxPts[0].X, rebarBoxPts[2].Y));
      bottomPts.Add(new Point(boxPts[2].X, rebarBoxPts[2].Y));

      topPts.Add(rebarBoxPts[0]);
      topPts.Add(rebarBoxPts[1]);
      topPts.Add(new Point(rebarBoxPts[0].X, boxPts[2].Y));
      topPts.Add(new Point(rebarBoxPts[0].X, boxPts[0].Y));

      rightPts.Add(rebarBoxPts[0]);
      rightPts.Add(rebarBoxPts[3]);
      rightPts.Add(new Point(boxPts[0].X, rebarBoxPts[0].Y));
      rightPts.Add(new Point(boxPts[2].X, rebarBoxPts[0].Y));

      // 避免贴近
      double leftOffset = 300;
      double bottomOffset = 300;
      double topOffset = 300;
      double rightOffset = 300;
      // Each existing dimension moves one side out by 150, judged by the first text tag that names
      // a side. Tags name the direction drawn, so "right" pushes leftOffset and "left" pushes
      // rightOffset, matching the leftPts chain drawn Right and the topPts chain drawn Left.
      // Example: top_hoist and left_hoist present gives topOffset 450 and rightOffset 450.
      foreach (var d in elements.Dim)
      {
        foreach (var tb in d.DimNums)
        {
          if (tb.Tag.ToString().Contains("bottom"))
          {
            bottomOffset += 150;
            break;
          }
          else if (tb.Tag.ToString().Contains("right"))
          {
            leftOffset += 150;
            break;
          }
          else if (tb.Tag.ToString().Contains("left"))
          {
            rightOffset += 150;
            break;
          }
          else if (tb.Tag.ToString().Contains("top"))
          {
            topOffset += 150;
            break;
          }
        }
      }

      foreach (var rebar in rebarGeoms)
      {
        // Any rebar whose type name contains "Reinforce" is left out of every chain.
        if (!rebar.RebarType.ToString().Contains("Reinforce"))
        {
          // Prestress bars go into the separate top/right lists, projected onto rebarBoxPts[0],
          // instead of joining the ordinary U/V chains.
          if (rebar.RebarType == RebarType.PrestressRebar)
          {
            prestress = true;
            if (rebar.RebarDir == Direction.U)
            {
              topPts.Add(new Point(rebarBoxPts[0].X, rebar.LocationPts.FirstOrDefault().Y));
            }
            else
            {
              rightPts.Add(new Point(rebar.LocationPts.FirstOrDefault().X, rebarBoxPts[0].Y));
            }
          }
          else 
          {
            if (rebar.RebarDir == Direction.U)
            {
              uRebars.Add(rebar);
            }
            else if (rebar.RebarDir == Direction.V)
            {
              vRebars.Add(rebar);
            }
          }
        }
      }

      // Only the first location point of each bar is used as its position.
      foreach (var rebar in vRebars)
      {
        bottomPts.Add(new Point(rebar.LocationPts.FirstOrDefault().X, rebarBoxPts[1].Y));
      }
      foreach (var rebar in uRebars)
      {
        leftPts.Add(new Point(rebarBoxPts[2].X, rebar.LocationPts.FirstOrDefault().Y));
      }

      leftPts = leftPts.Distinct().ToList();
      bottomPts = bottomPts.Distinct().ToList();
      leftPts = leftPts.OrderBy(p => p.Y).ToList();
      bottomPts = bottomPts.OrderBy(p => p.X).ToList();

      // The two ordinary chains are always emitted, even when only the box points are present.
      elements.Dim.Add(MergeDim(leftPts, DimDirection.Right, leftOffset, "right_rebar"));
      elements.Dim.Add(MergeDim(bottomPts, DimDirection.Down, bottomOffset, "bottom_rebar"));

      // At most one prestress chain is drawn: the U chain if it has more than two points,
      // otherwise the V chain if that does.
      if (prestress)
      {
        topPts = topPts.Distinct().ToList();
        rightPts = rightPts.Distinct().ToList();
        topPts = topPts.OrderBy(p => p.Y).ToList();
        rightPts = rightPts.OrderBy(p => p.X).ToList();
        if (topPts.Count > 2)
        {
          elements.Dim.Add(MergeDim(topPts, DimDirection.Left, rightOffset, "left_rebar_prestress"));
        }
        else
        {
          if(rightPts.Count>2)
           elements.Dim.Add(MergeDim(rightPts, DimDirection.Up, topOffset, "top_rebar_prestress"));
        }
      }
    }

    /// <summary>
    /// Measures the gaps between consecutive points (Y for Left/Right, X otherwise) and encodes
    /// runs of equal gaps as "gap" or "gapxN". It removes the inner points of each run from pts,
    /// which is the caller's list, then passes the rest to CreateDim. Gaps are compared with exact
    /// double equality.
    /// </summary>
    private WpfDim MergeDim(List<Point> pts, DimDirection dir, double offset, string tag)
    {
      List<double> spaceList = new List<double>();
      if (dir == DimDirection.Left || dir == DimDirection.Right)
      {
        for (int i = 0; i < pts.Count - 1; i++)
        {
          var space = Math.Abs(pts[i].Y - pts[i + 1].Y);
          spaceList.Add(space);
        }
      }
      else
      {
        for (int i = 0; i < pts.Count - 1; i++)
        {
          spaceList.Add(Math.Abs(pts[i].X - pts[i + 1].X));
        }
      }

      List<string> spaceTextList = new List<string>();
      // Scans gaps from the end, counting each run of equal neighbours; the inner loop also steps
      // i past the run. Example: gaps 50,200,200,200,50 give "50","200x3","50", stored last gap
      // first.
      for (int i = spaceList.Count - 1; i >= 0; i--)
      {
        int count = 1;
        for (int j = i - 1; j >= 0; j--)
        {
          if (spaceList[i] == spaceList[j])
          {
            count++;
            i--;
          }
          else
          {
            break;
          }
        }
        if (count == 1)
        {
          spaceTextList.Add(spaceList[i].ToString());
        }
        else
        {
          spaceTextList.Add(spaceList[i].ToString() + "x" + count);
        }
      }

      if (dir == DimDirection.Left || dir == DimDirection.Right)
      {
        // For each gap, removes the earlier points that close an equal gap, stopping at the first
        // unequal one; index 1 is never removed. Example: X 0,50,250,450,650,700 becomes
        // 0,50,650,700.
        for (int i = pts.Count - 1; i > 0; i--)
        {
          var space = Math.Abs(pts[i].Y - pts[i - 1].Y);
          for (int j = i - 1; j > 1; j--)
          {
            var sPace = Math.Abs(pts[j].Y - pts[j - 1].Y);
            if (space == sPace)
            {
              pts.Remove(pts[j]); ;
              i--;
            }
            else
            {
              break;
            }
          }
        }
      }
      else
      {
        for (int i = pts.Count - 1; i > 0; i--)
        {
          var space = Math.Abs(pts[i].X - pts[i - 1].X);
          for (int j = i - 1; j > 1; j--)
          {
            var sPace = Math.Abs(pts[j].X - pts[j - 1].X);
            if (space == sPace)
            {
              pts.Remove(pts[j]); ;
              i--;
            }
            else
            {
              break;
            }
          }
        }
      }

      var dim = CreateDim(pts, dir, offset, tag);

      // Labels are replaced only when the number of texts equals the number CreateDim produced;
      // they are written in reverse to undo the back-to-front order above. Otherwise CreateDim's
      // own texts stay.
      if (spaceTextList.Count == dim.DimNums.Count)
      {
        for (int i = dim.DimNums.Count - 1; i >= 0; i--)
        {
          dim.DimNums[i].Text = spaceTextList[spaceTextList.Count - 1 - i];
        }
      }
      return dim;
    }

    /// <summary>
    /// Wraps WpfDim.CreateEquation and makes the resulting text box read-only.
    /// </summary>
    private TextBox CreateEquation(Point pt1, Point pt2, string dimText, double offset, double rebarSpace, DimDirection dir)
    {
      var textBox = WpfDim.CreateEquation(pt1, pt2, dimText, offset, rebarSpace, dir);
      textBox.IsReadOnly = true;
      return textBox;
    }
  }
}
