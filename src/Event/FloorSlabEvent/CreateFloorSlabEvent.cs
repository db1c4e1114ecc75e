/*
 * Two external-event handlers that build and rebuild a composite floor slab, each inside one Revit
 * transaction. Both read component JSON from ExApp.Subscribe.GlobalWnd, attach an
 * RvFailuresPreprocessor, and pass the JSON to a CreateFloorSlab factory whose Run result decides
 * between commit and rollback. After a successful Run, CutElements[0] acts as the slab body that
 * each later entry cuts, and AssemblyElemIds are grouped into an assembly under that body's
 * category. The modify handler needs ExApp.Subscribe.GlobalElement to be set beforehand; it either
 * rewrites the stored data in place or deletes the slab and recreates it.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using PCBIM.Factory;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.Model.JsonData;
using PCBIM.Service;
using System;
using System.Collections.Generic;
using System.Windows;


namespace PCBIM.Event.FloorSlabEvent
{
    class CreateFloorSlabEvent : BaseEvent
    {
        public override string EventName => "创建叠合楼板";

        protected override void EventExecute()
        {
            //事件外部全局变量传递
            UIDocument uiDoc = _baseApp.ActiveUIDocument;
            Document revitDoc = uiDoc.Document;

            //创建事务开始创建构件
            using (Transaction tran = new Transaction(revitDoc, EventName))
            {
                try
                {
                    tran.Start();
                    //开启隐藏错误警告处理
                    FailureHandlingOptions failOpt = tran.GetFailureHandlingOptions();
                    RvFailuresPreprocessor failurePreprocessor = new RvFailuresPreprocessor();
                    // The preprocessor is attached right after Start, so it covers every change
                    // made in this transaction.
                    failOpt.SetFailuresPreprocessor(failurePreprocessor);
                    tran.SetFailureHandlingOptions(failOpt);

                    //1 获取放置点和构件数据
                    XYZ pos = uiDoc.Selection.PickPoint("请选择放置点(左下角)");
                    // The point is picked while the transaction is already open; cancelling the
                    // pick throws, and the catch below treats that as a silent abort.
                    string jsonStr = ExApp.Subscribe.GlobalWnd.GetJsonString();

                    //2 根据Json字符串创建叠合楼板
                    ComponentFactory componentFactory = new CreateFloorSlab(uiDoc, jsonStr, pos);


                    // Run returns false as soon as any factory stage (data check, form, instance
                    // creation) fails; the transaction is then rolled back with nothing kept.
                    if (componentFactory.Run())
                    {
                        //3.整体与洞口的关联
                        for (int i = 1; i <= componentFactory.CutElements.Count - 1; i++)
                        {
                            // Index 0 is the body, and each later entry is joined to it as a void
                            // cut; with 3 entries, indices 1 and 2 cut index 0, and a single-entry
                            // list adds no cuts.
                            InstanceVoidCutUtils.AddInstanceVoidCut(revitDoc, componentFactory.CutElements[0], componentFactory.CutElements[i]);
                        }
                        //4.叠合楼板构件成组
                        AssemblyInstance assemblyInstance = AssemblyInstance.Create(revitDoc, componentFactory.AssemblyElemIds, componentFactory.CutElements[0].Category.Id);
                        
                        //提交事件
                        tran.Commit();

                        //5.显示信息界面
                        ExApp.Subscribe.GlobalWnd.Show();
                    }
                    else
                    {

                        tran.RollBack();
                    }

                }
                catch (Exception e)
                {
                    // A cancelled point pick is recognised by its exception message text and
                    // produces no message box, while any other failure shows the stack trace; both
                    // paths roll back.
                    if (e.Message.Equals("The user aborted the pick operation."))
                    {

                    }
                    else
                    {
                        MessageBox.Show(EventName + "\n" + e.StackTrace);
                    }

                    tran.RollBack();
                }
            }
        }

    }

    class ModifyFloorSlabEvent : BaseEvent
    {
        public override string EventName => "修改叠合楼板";

        protected override void EventExecute()
        {
            //事件外部全局变量传递
            UIDocument uiDoc = _baseApp.ActiveUIDocument;
            Document revitDoc = uiDoc.Document;
            using (Transaction tran = new Transaction(revitDoc, EventName))
            {
                //事务开始
                try
                {
                    tran.Start();
                    //开启隐藏错误警告处理
                    FailureHandlingOptions failOpt = tran.GetFailureHandlingOptions();
                    RvFailuresPreprocessor failurePreprocessor = new RvFailuresPreprocessor();
                    failOpt.SetFailuresPreprocessor(failurePreprocessor);
                    tran.SetFailureHandlingOptions(failOpt);
                    
                    //1 获取构件数据
                    string jsonStr = ExApp.Subscribe.GlobalWnd.GetJsonString();
                    // GlobalElement is the slab chosen beforehand; when it is null the handler
                    // rolls back the still-empty transaction and returns.
                    if (ExApp.Subscribe.GlobalElement == null) 
                    {
                        MessageBox.Show("请双击构件进行修改操作");
                        tran.RollBack();
                        return;
                    }
                    // The JSON stored on the existing instance under SCHEMADATANAME is read so it
                    // can be compared with the new JSON.
                    string strData = RvModify.ReadDataInInstance(ExApp.Subscribe.GlobalElement, FloorSlabPublic.SCHEMADATANAME);

                    // FloorSlabCommonMode compares the new and old data; true lets the instance
                    // keep its geometry and only take the new data, and false forces a
                    // delete-and-recreate.
                    bool canUpdate = RvPublic.FloorSlabCommonMode(jsonStr, strData);

                    if (!canUpdate) //不满足公用模式
                    {
                        #region 删除文字部分
                        //找到修改的元素的包围盒中心，并根据中心点和配置信息中吊装方式来确定文字
                        //0.根据老元素位置找到文字
                        XYZ center = RvPublic.GetBoundingBoxCenter(revitDoc, ExApp.Subscribe.GlobalElement);

                        List<Element> textList = RvPublic.GetElementsFromDoc(revitDoc, FamilySymbolName.PCTEXT);

                        foreach (var item in textList)
                        {
                            XYZ pos = (item.Location as LocationPoint).Point;

                            // A PC text counts as this slab's label when each coordinate of its
                            // location point is within the tolerance passed as 1 of the slab's
                            // bounding-box centre; only the first match is deleted.
                            if (RvPublic.DoubleEquals(center.X, pos.X, 1) && RvPublic.DoubleEquals(center.Y, pos.Y, 1) && RvPublic.DoubleEquals(center.Z, pos.Z, 1))
                            {
                                //删除构件中心相同的文字
                                revitDoc.Delete(item.Id);
                                break;
                            }
                        }
                        #endregion

                        
                        
                        //1. 记录下原来构件的插入点，旋转角
                        XYZ orgPos = (ExApp.Subscribe.GlobalElement.Location as LocationPoint).Point;
                        // Position and rotation are captured before the element is deleted,
                        // because it no longer exists afterwards; the new slab is created at
                        // orgPos.
                        double rotation = (ExApp.Subscribe.GlobalElement.Location as LocationPoint).Rotation;
                        
                        //3.直接删除原构件
                        RvCreate.DeleteElem(revitDoc, ExApp.Subscribe.GlobalElement);
                        // Clearing the shared reference means a later modify call hits the null
                        // check above rather than using the deleted element.
                        ExApp.Subscribe.GlobalElement = null;
                        

                        //2.创建新的构件
                        ComponentFactory componentFactory = new CreateFloorSlab(uiDoc, jsonStr, orgPos);

                        if (componentFactory.Run())
                        {
                            //3.构件整体与洞口的关联
                            for (int i = 1; i <= componentFactory.CutElements.Count - 1; i++)
                            {
                                InstanceVoidCutUtils.AddInstanceVoidCut(revitDoc, componentFactory.CutElements[0], componentFactory.CutElements[i]);
                            }
                            //4.叠合楼板构件成组
                            AssemblyInstance assemblyInstance = AssemblyInstance.Create(revitDoc, componentFactory.AssemblyElemIds, componentFactory.CutElements[0].Category.Id);
                            //5.新创建的构件，方位跟原来的对应一致
                            if (rotation != 0)
                            {
                                // The axis is a vertical line through the original insertion
                                // point, and its length has no effect on the rotation; rotating
                                // the whole assembly by the saved angle restores the original
                                // orientation about that point.
                                Line line = Line.CreateBound(orgPos, new XYZ(orgPos.X, orgPos.Y, orgPos.Z + 10));
                                ElementTransformUtils.RotateElement(revitDoc, assemblyInstance.Id, line, rotation);
                            }
                            tran.Commit();
                            MessageBox.Show("修改完成");
                        }
                        else
                        {

                            tran.RollBack();
                        }
                    }
                    else
                    {
                        //公用模式直接写入构件数据
                       RvModify.WriteDataInInstance(ExApp.Subscribe.GlobalElement, jsonStr, FloorSlabPublic.SCHEMADATANAME);
                        MessageBox.Show("修改完成");
                        tran.Commit();
                    }
                }
                catch (Exception e)
                {
                    // No pick happens in this handler, so every exception is reported with its
                    // stack trace before rollback.
                    MessageBox.Show(EventName + "\n" + e.StackTrace);
                    tran.RollBack();
                }

            }
        }
        

        

        
    }
}
