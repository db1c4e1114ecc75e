// Plain stand-in for the host's API: Autodesk.Revit.Exceptions, .Attributes, .ApplicationServices and
// Autodesk.Windows, only the members the add-in calls.
using System;

namespace Autodesk.Revit.Exceptions
{
	public partial class ArgumentException : System.ApplicationException
	{
		public ArgumentException(string message) : base(message) { }
	}
	public partial class InvalidOperationException : System.ApplicationException
	{
		public InvalidOperationException(string message) : base(message) { }
	}
	public partial class OperationCanceledException : System.ApplicationException
	{
		public OperationCanceledException(string message) : base(message) { }
	}
}

namespace Autodesk.Revit.Attributes
{
	public enum TransactionMode { Automatic = 0, Manual = 1, ReadOnly = 2 }

	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public partial class TransactionAttribute : Attribute
	{
		public TransactionAttribute(TransactionMode mode) { Mode = mode; }
		public TransactionMode Mode { get; }
	}
}

namespace Autodesk.Revit.ApplicationServices
{
	public partial class Application
	{
		internal Application() { }
	}
}

namespace Autodesk.Windows
{
	public static partial class ComponentManager
	{
		/// <summary>The host's main window handle; the stand-in has no window, so it is zero.</summary>
		public static IntPtr ApplicationWindow => IntPtr.Zero;
	}
}
