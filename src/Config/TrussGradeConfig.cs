/*
 * Loads the dimensions for one truss grade from TrussGradeConfig.json in the app's config folder.
 * The constructor parses the file as a JSON array and copies the four numeric fields of the first
 * entry whose Type equals the given grade.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;

namespace PCBIM.Config
{
    [Serializable]
    class TrussGradeConfig
    {
        public TrussGradeConfig(string trussGrade)
        {
            string jsonStr = System.IO.File.ReadAllText(Path.Combine(App.Instance.ConfigPath, "TrussGradeConfig.json"));
            JArray jArry = JArray.Parse(jsonStr);
            foreach (var j in jArry)
            {
                // If no entry matches, all four numbers stay 0 and Grade stays null; an entry
                // without a Type key makes ToString throw on the null token.
                if(j["Type"].ToString().Equals(trussGrade))
                {
                    UpRebarDiameter = double.Parse(j["UpRebarDiameter"].ToString());
                    DownRebarDiameter = double.Parse(j["DownRebarDiameter"].ToString());
                    WebMemberDiameter = double.Parse(j["WebMemberDiameter"].ToString());
                    Height = double.Parse(j["Height"].ToString());
                    Grade = trussGrade;
                    break;
                }
            }
        }

        public double UpRebarDiameter { get; set; }

        public double DownRebarDiameter { get; set; }

        public double WebMemberDiameter { get; set; }

        public double Height { get; set; }

        public string Grade
        {
            get; set;
        }
    }
}
