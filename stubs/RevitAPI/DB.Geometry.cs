// Plain stand-in for the host's API (Autodesk.Revit.DB geometry): only the members the add-in calls,
// computing for real. Lengths are in feet and angles in radians, as in the host.
using System;

namespace Autodesk.Revit.DB
{
	public partial class XYZ
	{
		public static XYZ Zero => new XYZ(0, 0, 0);
		public static XYZ BasisX => new XYZ(1, 0, 0);
		public static XYZ BasisZ => new XYZ(0, 0, 1);

		public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }

		public double X { get; }
		public double Y { get; }
		public double Z { get; }

		internal double DotProduct(XYZ source) => X * source.X + Y * source.Y + Z * source.Z;
		public XYZ Normalize()
		{
			double len = Math.Sqrt(DotProduct(this));
			return len < 1e-9 ? Zero : this / len;
		}

		public static XYZ operator +(XYZ left, XYZ right) => new XYZ(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
		public static XYZ operator -(XYZ left, XYZ right) => left + -right;
		public static XYZ operator -(XYZ source) => source * -1;
		public static XYZ operator *(XYZ left, double value) => new XYZ(left.X * value, left.Y * value, left.Z * value);
		public static XYZ operator *(double value, XYZ right) => right * value;
		public static XYZ operator /(XYZ left, double value) => left * (1 / value);

		public override string ToString() => $"({X:0.000000000}, {Y:0.000000000}, {Z:0.000000000})";
	}

	public partial class Transform
	{
		internal Transform(XYZ origin) { Origin = origin; }
		public XYZ Origin { get; }
	}

	public partial class BoundingBoxXYZ
	{
		public XYZ Min { get; internal set; }
		public XYZ Max { get; internal set; }
	}

	public abstract partial class GeometryObject
	{
	}

	/// <summary>Named by the add-in in a using alias only.</summary>
	public partial class Point : GeometryObject
	{
		private Point() { }
	}

	/// <summary>Named by the add-in in a using alias only.</summary>
	public abstract partial class Curve : GeometryObject
	{
	}

	public partial class Line : Curve
	{
		/// <summary>The host's shortest curve, in feet.</summary>
		private const double ShortCurveTolerance = 0.00256;
		private Line() { }
		public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
		{
			XYZ d = endpoint2 - endpoint1;
			if (Math.Sqrt(d.DotProduct(d)) < ShortCurveTolerance)
				throw new Autodesk.Revit.Exceptions.ArgumentException("Curve length is too small for Revit's tolerance (as identified by Application.ShortCurveTolerance).");
			return new Line { Origin = endpoint1, Direction = d.Normalize() };
		}
		internal XYZ Origin { get; private set; }
		internal XYZ Direction { get; private set; }
	}

	/// <summary>Named by the add-in in a using alias only.</summary>
	public partial class Arc : Curve
	{
		private Arc() { }
	}
}
