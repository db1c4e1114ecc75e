/*
 * Groups a slab's openings into three lists by shape; each item holds two defining points in mm
 * and its avoid flags.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PCBIM.Model.JsonData
{
	/// <summary>
	/// Openings of a slab by shape.
	/// </summary>
	public class HolesData
	{
		[JsonProperty("rectangleHoles")]
		public List<HoleInfoData> RectangleHoles { get; set; }
		[JsonProperty("circleHoles")]
		public List<HoleInfoData> CircleHoles { get; set; }
		/// <summary>
		/// The key is the singular "triangleHole", and stored data is read back by that exact key.
		/// </summary>
		[JsonProperty("triangleHole")]
		public List<HoleInfoData> TriangleHole { get; set; }
	}
}
