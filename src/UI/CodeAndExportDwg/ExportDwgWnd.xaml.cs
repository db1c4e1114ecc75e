  /*
   * Builds the top view of a floor slab's rebar for drawing and DWG export. The slab's rebar and
   * truss geometry is deep-copied, and each local point is placed relative to corner 3 of the
   * outline. When the outline's Width exceeds its Length, points are also rotated 90° about pos, U
   * and V are exchanged, and for U rebars the start and end extension data are exchanged. Each
   * rebar becomes a WPF Path that goes into elements.Rebars, and onto _canvas when _draw is set.
   * Dimensions come from records saved in _dWGDatabase under _currentSnCode when the matching
   * viewport holds any, and are computed from the transformed copies otherwise.
   */
  using Autodesk.Revit.DB;
  using Autodesk.Revit.DB.Structure;
  using Autodesk.Revit.UI;
  using Autodesk.Revit.UI.Selection;
  using Gma.System.MouseKeyHook;
  using Microsoft.Win32;
  using Newtonsoft.Json;
  using PCBIM.Helper.Wpf;
  using PCBIM.Model;
  using PCBIM.Model.ExportDWG;
  using PCBIM.Model.JsonData;
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Drawing;
  using System.IO;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Media;
  using System.Windows.Media.Animation;
  using System.Windows.Shapes;
  using System.Windows.Threading;
  using altelor.pcbim;
  using altelor.pcbim.common;
  using Point = System.Windows.Point;
  using Path = System.Windows.Shapes.Path;
  using Window = System.Windows.Window;
  using Color = System.Windows.Media.Color;
  using RebarType = PCBIM.Helper.Wpf.RebarType;
  using Direction = PCBIM.Helper.Wpf.Direction;
  namespace PCBIM.UI.CodeAndExportDwg
  {
      /// <summary>
      /// ExportDwgWnd.xaml 的交互逻辑
      /// </summary>
      public partial class ExportDwgWnd : frmBase, IWnd
      {
          /// <summary>
          /// 将顶部钢筋图元及尺寸添加到wpf上，同时赋值到_elements上供导出使用
          /// </summary>
          /// <param name="wpfBox"></param>
          /// <param name="data"></param>
          /// <param name="topViewOutlinePts"></param>
          /// <param name="pos">获取向左旋转90°坐标信息</param>
          /// <param name="elements"></param>
          /// <param name="isDim">是否添加钢筋尺寸标注</param>
          /// <param name="rectangleHoles"></param>
          /// <param name="circleHoles"></param>
          private void CreateTopViewRebar(WpfBox wpfBox, FloorSlabInfoData data, List<Point> topViewOutlinePts, Point pos, ViewElements elements, bool isDim, bool isPlan, List<RectangleHoleComponent> rectangleHoles, List<CircleHoleComponent> circleHoles)
          {
              // The steps below change RebarDir, LocationPts and extension data, so they work on
              // binary deep copies and leave data.RebarGeoms and data.TrussGeoms as they were.
              List<RebarGeom> rebarp = new List<RebarGeom>();
              List<TrussGeom> trussp = new List<TrussGeom>();
              foreach (RebarGeom r in data.RebarGeoms)
              {
                  rebarp.Add(r.DeepCopyByBinary<RebarGeom>());//深拷贝
              }
              foreach (TrussGeom r in data.TrussGeoms)
              {
                  trussp.Add(r.DeepCopyByBinary<TrussGeom>());
              }
              WpfRebar rebar = new WpfRebar();
              List<Point> topPts = new List<Point>();
              topPts.AddRange(topViewOutlinePts);
              // This is the same list object as elements.RebarBoundingBox, so the reordering after
              // the loops changes the bounding box held by elements.
              List<Point> rebarBoundingBoxNewPts = elements.RebarBoundingBox;
              for (int ii = 0; ii <= rebarp.Count - 1; ii++)
              {
                  //坐标系相同时是不需要偏移的，建模时都是在左上角位置生成，但是坐标系不同时插入的时候依旧是左上角位置插入，
                  //所以需要偏移对应的距离。偏移之后平移旋转，与外边界相同
                  Point start = rebarp[ii].LocationPts.FirstOrDefault();
                  Point end = rebarp[ii].LocationPts.LastOrDefault();
                  // Local X is added to and local Y subtracted from the corner at index 3, so a
                  // larger local Y lands higher on the WPF canvas. For example, corner (100,500)
                  // and local (20,30) give (120,470).
                  start = new Point(topViewOutlinePts[3].X + start.X, topViewOutlinePts[3].Y - start.Y);
                  end = new Point(topViewOutlinePts[3].X + end.X, topViewOutlinePts[3].Y - end.Y);
                  Direction dir = rebarp[ii].RebarDir;
  
                  double dia = rebarp[ii].RebarDia;
                  RebarType type = rebarp[ii].RebarType;
                  RebarExtendData rebarExtendData = rebarp[ii].RebarExtendData;
                  // The view is turned only when Width is strictly greater than Length. For
                  // example, 3000 by 2000 rotates, while a square outline does not.
                  if (data.Outline.Width > data.Outline.Length)
                  {
                      if (dir == Direction.U)
                      {
                          rebarp[ii].RebarDir = Direction.V;
  
                          //如果外围线为长边长，短边宽的情况需要将原始数据旋转90°
                          //钢筋数据时，方向值与实际情况并不统一（算法要求），需要对应修改弯钩方向：左边为起始点一侧
                          RebarExtendData tl = rebarp[ii].RebarExtendData.DeepCopyByBinary<RebarExtendData>();
                          string tlc = JsonConvert.SerializeObject(tl);
  
                          //标注起始点一侧的数据
                          rebarp[ii].RebarExtendData.RebarEndBend = tl.RebarStartBend;
                          rebarp[ii].RebarExtendData.RebarEndBendLaLen = tl.RebarStartBendLaLen;
                          rebarp[ii].RebarExtendData.RebarEndExtend = tl.RebarStartExtend;
                          rebarp[ii].RebarExtendData.RebarEndExtendLen = tl.RebarStartExtendLen;
                          rebarp[ii].RebarExtendData.RebarEndHook = tl.RebarStartHook;
                          rebarp[ii].RebarExtendData.RebarEndHookAng = tl.RebarStartHookAng;
                          rebarp[ii].RebarExtendData.RebarEndHookDiameter = tl.RebarStartHookDiameter;
                          rebarp[ii].RebarExtendData.RebarEndHookLen = tl.RebarStartHookLen;
                          rebarp[ii].RebarExtendData.RebarEndBendHeight = tl.RebarStartBendHeight;
                          rebarp[ii].RebarExtendData.RebarEndBendWidth = tl.RebarStartBendWidth;
                          //标注终点一侧的数据
                          rebarp[ii].RebarExtendData.RebarStartBend = tl.RebarEndBend;
                          rebarp[ii].RebarExtendData.RebarStartBendLaLen = tl.RebarEndBendLaLen;
                          rebarp[ii].RebarExtendData.RebarStartExtend = tl.RebarEndExtend;
                          rebarp[ii].RebarExtendData.RebarStartExtendLen = tl.RebarEndExtendLen;
                          rebarp[ii].RebarExtendData.RebarStartHook = tl.RebarEndHook;
                          rebarp[ii].RebarExtendData.RebarStartHookAng = tl.RebarEndHookAng;
                          rebarp[ii].RebarExtendData.RebarStartHookDiameter = tl.RebarEndHookDiameter;
                          rebarp[ii].RebarExtendData.RebarStartHookLen = tl.RebarEndHookLen;
                          rebarp[ii].RebarExtendData.RebarStartBendHeight = tl.RebarEndBendHeight;
                          rebarp[ii].RebarExtendData.RebarStartBendWidth = tl.RebarEndBendWidth;
  
                          // The endpoints are exchanged as well as rotated, to match the exchanged
                          // hook, bend and extend data. tem keeps the old end because end is
                          // reassigned first.
                          Point tem = new Point(end.X, end.Y);
                          end = WpfPublicHelper.RotatesPoint(start, pos, 90d);
                          start = WpfPublicHelper.RotatesPoint(tem, pos, 90d);
                          //将中间弯起一段的数据改为起始点起始值
                          rebarp[ii].RebarExtendData.RebarMidBendStartLen = Math.Abs(end.Y - start.Y) - rebarp[ii].RebarExtendData.RebarMidBendStartLen - rebarp[ii].RebarExtendData.RebarMidBendWidth * 2 - rebarp[ii].RebarExtendData.RebarMidBendMidLen;
  
                      }
                      else if (dir == Direction.V)
                      {
                          // V rebars become U and both points are rotated in place, with no
                          // exchange of start and end data.
                          rebarp[ii].RebarDir = Direction.U;
                          start = WpfPublicHelper.RotatesPoint(start, pos, 90d);
                          end = WpfPublicHelper.RotatesPoint(end, pos, 90d);
                      }
                      // rebarExtendData is the copy's own object, so this quarter turn (左→上→右→下→左)
                      // reaches CreateSingleRebar. Any other direction string is left unchanged.
                      if (rebarExtendData.RebarMidBend)
                      {
                          if (rebarExtendData.RebarMidBendDir.Equals("左"))
                          {
                              rebarExtendData.RebarMidBendDir = "上";
                          }
                          else if (rebarExtendData.RebarMidBendDir.Equals("上"))
                          {
                              rebarExtendData.RebarMidBendDir = "右";
                          }
                          else if (rebarExtendData.RebarMidBendDir.Equals("右"))
                          {
                              rebarExtendData.RebarMidBendDir = "下";
                          }
                          else if (rebarExtendData.RebarMidBendDir.Equals("下"))
                          {
                              rebarExtendData.RebarMidBendDir = "左";
                          }
                      }
                  }
                  // Only two-point rebars get the transformed points written back for
                  // dimensioning. Others keep their stored LocationPts, and the drawing uses only
                  // start and end.
                  if (rebarp[ii].LocationPts.Count == 2)
                  {
                      rebarp[ii].LocationPts[0] = start;
                      rebarp[ii].LocationPts[1] = end;
                  }
  
                  Path dxfRebar = new Path();
                  //创建对象
                  if (rebarp[ii].RebarDir == Direction.U)
                  {
                      dxfRebar = rebar.CreateSingleRebar(start, end, dia, rebarp[ii].RebarDir, type, rebarp[ii].RebarExtendData);
                  }
                  else if (rebarp[ii].RebarDir == Direction.V)
                  {
                      dxfRebar = rebar.CreateSingleRebar(start, end, dia, rebarp[ii].RebarDir, type, rebarp[ii].RebarExtendData);
                  }
                  elements.Rebars.Add(dxfRebar);
                  // _draw only controls display on the canvas; the path is added to
                  // elements.Rebars for export either way.
                  if (this._draw)
                  {
                      this._canvas.Children.Add(dxfRebar);
                  }
              }
              //添加桁架钢筋
              for (int ii = 0; ii < trussp.Count; ii++)
              {
                  // Trusses get the same corner mapping and rotation, but their endpoints are not
                  // exchanged. They are not drawn here; the updated copies feed only the
                  // dimensioning.
                  Point start = trussp[ii].StartPt;
                  Point end = trussp[ii].EndPt;
                  start = new Point(topViewOutlinePts[3].X + start.X, topViewOutlinePts[3].Y - start.Y);
                  end = new Point(topViewOutlinePts[3].X + end.X, topViewOutlinePts[3].Y - end.Y);
                  Direction dir = trussp[ii].TrussDir;
                  if (data.Outline.Width > data.Outline.Length)
                  {
                      // Any direction other than U becomes U.
                      if (dir == Direction.U)
                      {
                          dir = Direction.V;
                      }
                      else
                      {
                          dir = Direction.U;
                      }
                      start = WpfPublicHelper.RotatesPoint(start, pos, 90d);
                      end = WpfPublicHelper.RotatesPoint(end, pos, 90d);
                  }
                  //创建对象
                  trussp[ii].StartPt = start;
                  trussp[ii].EndPt = end;
                  trussp[ii].TrussDir = dir;
              }
              if (data.Outline.Width > data.Outline.Length)
              {
                  // After rotation the outline is cycled so the old last point comes first:
                  // [a,b,c,d] becomes [d,a,b,c]. This relies on at least four points.
                  topPts = WpfPublicHelper.RotatesPoint(topPts, pos, 90d);
                  topPts.Insert(0, topPts[3]);
                  topPts.RemoveAt(4);
                  // The bounding box is cycled the other way: rotated [r0,r1,r2,r3] is written
                  // back as [r1,r2,r3,r0], directly into elements.RebarBoundingBox.
                  List<Point> startPts = WpfPublicHelper.RotatesPoint(rebarBoundingBoxNewPts, pos, 90d);
                  rebarBoundingBoxNewPts[0] = startPts[1];
                  rebarBoundingBoxNewPts[1] = startPts[2];
                  rebarBoundingBoxNewPts[2] = startPts[3];
                  rebarBoundingBoxNewPts[3] = startPts[0];
              }
              // fromDb becomes true only when the first viewport record whose id equals
              // elements.ParentID has a non-empty "dim" list. An empty list still falls back to
              // computed dimensions.
              bool fromDb = false;
              if (_dWGDatabase.ContainsKey(_currentSnCode))
              {
                  // These direct casts throw if the stored objects are not exactly
                  // List<Hashtable>.
                  var viewportData = (List<Hashtable>)_dWGDatabase[_currentSnCode]["viewportData"];
                  for (int j = 0; j < viewportData.Count; j++)
                  {
                      string id = (string)viewportData[j]["id"];
                      if (id == elements.ParentID)
                      {
                          List<Hashtable> dims = (List<Hashtable>)viewportData[j]["dim"];
                          if (dims.Count > 0)
                          {
                              fromDb = true;
                              CreateDimByDB(elements, dims);
                          }
                          break;
                      }
                  }
              }
              if (!fromDb)
              {
                  // Computed dimensions replace elements.Dim, whereas saved dimensions are
                  // appended to it.
                  elements.Dim = CreateRebarDim(rebarp, trussp, topPts, rebarBoundingBoxNewPts, pos, rectangleHoles, circleHoles);
                  CreateTopViewRebarDim(rebarp, topPts, rebarBoundingBoxNewPts, elements);
              }
              // _elements refers to the same ViewElements object the caller passed in, now holding
              // rebars, the bounding box and dimensions.
              _elements = elements;
          }
  
          /// <summary>
          /// 创建对应的尺寸标注集合
          /// </summary>
          /// <param name="elements">视图图元集合</param>
          /// <param name="dims">尺寸信息</param>
          private void CreateDimByDB(ViewElements elements,List<Hashtable> dims)
          {
              // Each saved record is rebuilt according to its "type". AlignDim and LeadLineDim are
              // handled, and records of any other type are skipped.
              foreach (Hashtable dim in dims)
              {
                  if (dim["type"].ToString().Equals("AlignDim"))
                  {
                      List<Point> p = (List<Point>)dim["pts"];
                      // An unboxing cast, which needs the stored value to be a boxed double; a
                      // boxed int would throw.
                      double offset = (double)dim["offset"];
                      string tag = (string)dim["tag"];
                      // The direction stays Up when the stored string matches none of the four
                      // names.
                      DimDirection d = DimDirection.Up;
                      if (dim["dir"].ToString().Equals("Down"))
                      {
                          d = DimDirection.Down;
                      }
                      else if (dim["dir"].ToString().Equals("Up"))
                      {
                          d = DimDirection.Up;
                      }               
                      else if (dim["dir"].ToString().Equals("Left"))
                      {
                          d = DimDirection.Left;
                      }          
                      else if (dim["dir"].ToString().Equals("Right"))
                      {
                          d = DimDirection.Right;
                      }
                      List<string> s=(List<string>)dim["text"];
                      // The aligned dimension is rebuilt from its points, direction, offset and
                      // tag, with a null brush.
                      elements.Dim.Add(CreateDim(p, d, offset, tag, (System.Windows.Media.Brush)null));
                  }
                  if (dim["type"].ToString().Equals("LeadLineDim"))
                  {
                      List<Point> p = (List<Point>)dim["pts"];
                      string tag = (string)dim["tag"];
                      // The label position is unboxed from the record. It is separate from the
                      // rotation pivot used for the top view.
                      Point pos = (Point)dim["pos"];
                      string s = (string)dim["text"];
                      // The leader-line dimension is rebuilt from its points, label position,
                      // single text string and tag.
                      elements.Dim.Add(CreateDim(p, pos, s, tag));
                  }
              }
          }
      }
  }
