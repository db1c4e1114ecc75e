// Plain stand-in for the host's API (Autodesk.Revit.DB geometry): only the members the add-in calls,
// computing for real. Lengths are in feet and angles in radians, as in the host.
using System;

namespace Autodesk.Revit.DB
{
	public partial class XYZ
	{
		public static XYZ Zero => new XYZ(0, 0, 0);
		public static XYZ BasisX => new XYZ(1, 0, 0);
		public static XYZ BasisY => new XYZ(0, 1, 0);
		public static XYZ BasisZ => new XYZ(0, 0, 1);

		public XYZ() { }
		public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }

		public double X { get; }
		public double Y { get; }
		public double Z { get; }

		public XYZ Add(XYZ source) => new XYZ(X + source.X, Y + source.Y, Z + source.Z);
		public XYZ Subtract(XYZ source) => new XYZ(X - source.X, Y - source.Y, Z - source.Z);
		public XYZ Multiply(double value) => new XYZ(X * value, Y * value, Z * value);
		public XYZ Divide(double value) => new XYZ(X / value, Y / value, Z / value);
		public XYZ Negate() => new XYZ(-X, -Y, -Z);
		public double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);
		public double DistanceTo(XYZ source) => Subtract(source).GetLength();
		public double DotProduct(XYZ source) => X * source.X + Y * source.Y + Z * source.Z;
		public XYZ CrossProduct(XYZ source) =>
			new XYZ(Y * source.Z - Z * source.Y, Z * source.X - X * source.Z, X * source.Y - Y * source.X);
		public XYZ Normalize()
		{
			double len = GetLength();
			return len < 1e-9 ? new XYZ(0, 0, 0) : Divide(len);
		}
		public bool IsZeroLength() => GetLength() < 1e-9;
		public bool IsAlmostEqualTo(XYZ source) => IsAlmostEqualTo(source, 1e-9);
		public bool IsAlmostEqualTo(XYZ source, double tolerance) => DistanceTo(source) <= tolerance;

		public static XYZ operator +(XYZ left, XYZ right) => left.Add(right);
		public static XYZ operator -(XYZ left, XYZ right) => left.Subtract(right);
		public static XYZ operator -(XYZ source) => source.Negate();
		public static XYZ operator *(XYZ left, double value) => left.Multiply(value);
		public static XYZ operator *(double value, XYZ right) => right.Multiply(value);
		public static XYZ operator /(XYZ left, double value) => left.Divide(value);

		public override string ToString() => $"({X:0.000000000}, {Y:0.000000000}, {Z:0.000000000})";
	}

	public partial class UV
	{
		public UV() { }
		public UV(double u, double v) { U = u; V = v; }
		public double U { get; }
		public double V { get; }
		public override string ToString() => $"({U:0.000000000}, {V:0.000000000})";
	}

	public partial class Transform
	{
		public Transform(Transform source)
		{
			Origin = source.Origin; BasisX = source.BasisX; BasisY = source.BasisY; BasisZ = source.BasisZ;
		}
		private Transform() { }

		public XYZ Origin { get; set; } = XYZ.Zero;
		public XYZ BasisX { get; set; } = XYZ.BasisX;
		public XYZ BasisY { get; set; } = XYZ.BasisY;
		public XYZ BasisZ { get; set; } = XYZ.BasisZ;

		public static Transform Identity => new Transform();
		public static Transform CreateTranslation(XYZ vector) => new Transform { Origin = vector };
		/// <summary>Rotation about an axis through the origin, right-handed.</summary>
		public static Transform CreateRotation(XYZ axis, double angle) => CreateRotationAtPoint(axis, angle, XYZ.Zero);
		public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ origin)
		{
			XYZ k = axis.Normalize();
			double c = Math.Cos(angle), s = Math.Sin(angle);
			// Rodrigues' formula applied to each basis vector.
			XYZ Rot(XYZ v) => v * c + k.CrossProduct(v) * s + k * (k.DotProduct(v) * (1 - c));
			var t = new Transform { BasisX = Rot(XYZ.BasisX), BasisY = Rot(XYZ.BasisY), BasisZ = Rot(XYZ.BasisZ) };
			t.Origin = origin - t.OfVector(origin);
			return t;
		}

		public XYZ OfVector(XYZ vec) => BasisX * vec.X + BasisY * vec.Y + BasisZ * vec.Z;
		public XYZ OfPoint(XYZ point) => Origin + OfVector(point);
		public Transform Inverse
		{
			get
			{
				// The 3x3 part is inverted through cross products, then the origin is carried back.
				XYZ a = BasisX, b = BasisY, c = BasisZ;
				double det = a.DotProduct(b.CrossProduct(c));
				if (Math.Abs(det) < 1e-12) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transform is not invertible.");
				XYZ r0 = b.CrossProduct(c) / det, r1 = c.CrossProduct(a) / det, r2 = a.CrossProduct(b) / det;
				var inv = new Transform { BasisX = new XYZ(r0.X, r1.X, r2.X), BasisY = new XYZ(r0.Y, r1.Y, r2.Y), BasisZ = new XYZ(r0.Z, r1.Z, r2.Z) };
				inv.Origin = -inv.OfVector(Origin);
				return inv;
			}
		}
	}

	public partial class BoundingBoxXYZ
	{
		public XYZ Min { get; set; } = XYZ.Zero;
		public XYZ Max { get; set; } = XYZ.Zero;
		public Transform Transform { get; set; } = Transform.Identity;
	}

	public abstract partial class GeometryObject
	{
	}

	/// <summary>Named by the add-in in a using alias only.</summary>
	public partial class Point : GeometryObject
	{
		private Point() { }
	}

	public abstract partial class Curve : GeometryObject
	{
		/// <summary>The host's shortest curve, in feet.</summary>
		internal const double ShortCurveTolerance = 0.00256;
		private protected XYZ _end0, _end1;
		public XYZ GetEndPoint(int index) =>
			index == 0 ? _end0 : index == 1 ? _end1 : throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException(nameof(index));
		public double Length => _end0.DistanceTo(_end1);
	}

	public partial class Line : Curve
	{
		private Line() { }
		public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
		{
			if (endpoint1.DistanceTo(endpoint2) < ShortCurveTolerance)
				throw new Autodesk.Revit.Exceptions.ArgumentsInconsistentException("Curve length is too small for Revit's tolerance (as identified by Application.ShortCurveTolerance).");
			return new Line { _end0 = endpoint1, _end1 = endpoint2 };
		}
		public XYZ Origin => _end0;
		public XYZ Direction => (_end1 - _end0).Normalize();
	}

	/// <summary>Named by the add-in in a using alias only.</summary>
	public partial class Arc : Curve
	{
		private Arc() { }
	}
}
