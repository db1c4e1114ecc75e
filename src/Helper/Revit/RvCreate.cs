using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace PCBIM.Helper.Revit
{
    /// <summary>
    /// 族实例的创建、成组与删除
    /// </summary>
    public static class RvCreate
    {
        /// <summary>
        /// 将实例加入构件所在的部件
        /// </summary>
        public static void AddInAssemblyInstance(Document doc, Element elem, FamilyInstance instance)
        {
            AssemblyInstance assemblyInstance = doc.GetElement(elem.AssemblyInstanceId) as AssemblyInstance;
            assemblyInstance.AddMemberIds(new List<ElementId> { instance.Id });
        }

        /// <summary>
        /// 在宿主构件的顶面(faceNormal向上)或底面放置familyName族实例，referenceDirection为实例X方向
        /// </summary>
        public static FamilyInstance CreateInstanceOnFace(Element hostElem, Document doc, string familyName, XYZ location,
            XYZ faceNormal, XYZ referenceDirection)
        {
            FamilySymbol symbol = RvPublic.GetFamilySymbol(doc, familyName);
            FamilyInstanceReferenceType referenceType = faceNormal.Z > 0
                ? FamilyInstanceReferenceType.Top
                : FamilyInstanceReferenceType.Bottom;
            Reference faceReference = ((FamilyInstance)hostElem).GetReferences(referenceType).First();
            return doc.Create.NewFamilyInstance(faceReference, location, referenceDirection, symbol);
        }

        /// <summary>
        /// 删除构件；构件在部件中时连同部件及其全部成员一起删除
        /// </summary>
        public static void DeleteElem(Document doc, Element elem)
        {
            AssemblyInstance assemblyInstance = doc.GetElement(elem.AssemblyInstanceId) as AssemblyInstance;
            if (assemblyInstance == null)
            {
                doc.Delete(elem.Id);
                return;
            }
            List<ElementId> elemIds = assemblyInstance.GetMemberIds().ToList();
            elemIds.Add(assemblyInstance.Id);
            doc.Delete(elemIds);
        }

        public static void DeleteElems(Document doc, List<Element> elems)
        {
            foreach (Element elem in elems)
            {
                DeleteElem(doc, elem);
            }
        }
    }
}
