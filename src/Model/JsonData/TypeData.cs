/*
 * Type name and code pair, read from the JSON keys typeName and typeCode.
 */
using Newtonsoft.Json;
using System;

namespace PCBIM.Model.JsonData
{
	[Serializable]
	public class TypeData
	{
		[JsonProperty("typeName")]
		public string Name { get; set; }
		[JsonProperty("typeCode")]
		public string Code { get; set; }
	}
}
