/*
 * Shared constants for floor slab data, plus two serialization binders. SCHEMADATANAME is the key
 * under which the event handlers read and write slab JSON on instances through RvModify.
 * TRUSSGRADEANDWEIGHT is a lookup keyed by grade string, and suffixed keys such as A75_1 are
 * separate entries from A75; indexing it with an absent key throws KeyNotFoundException. The
 * binders map a stored type name to a Type during SerializationBinder-based deserialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;

namespace PCBIM.Helper.Public
{
    public class FloorSlabPublic
    {
        //新建的参数名
        public static string SCHEMADATANAME = "FloorSlabParam";

        public static string DRAWDATANAME = "DrawFloorSlabParam";

        /// <summary>
        /// 桁架配置的钢筋强度等级和单重
        /// </summary>
        public static Dictionary<string, double> TRUSSGRADEANDWEIGHT = new Dictionary<string, double>
                                                                            {
                                                                                {"A70",1.74},
                                                                                {"A75",1.75},
                                                                                {"A75_1",1.97},
                                                                                {"A80",1.76},
                                                                                {"A90",1.67},
                                                                                {"A90_1",1.79},
                                                                                {"A100",1.82},
                                                                                {"B70",1.96},
                                                                                {"B75",1.97},
                                                                                {"B80",1.98},
                                                                                {"B90",2.01},
                                                                                {"B100",2.04},
                                                                                {"B80_1",1.98},
                                                                                {"B80_2",1.44}
                                                                            };

    }

    class UBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            System.Reflection.Assembly thisAssem = System.Reflection.Assembly.GetExecutingAssembly();
            // assemblyName is ignored, and typeName is looked up only in the executing assembly;
            // Assembly.GetType returns null for an unknown name.
            return thisAssem.GetType(typeName);
        }
    }

    sealed class CustomizedBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // assemblyName is again ignored; Type.GetType resolves a name without an assembly
            // qualifier only from the calling assembly and the core library, and returns null when
            // nothing matches.
            return Type.GetType(typeName);
        }
    }
}
