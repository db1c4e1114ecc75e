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
	public enum TransactionMode { Manual = 1 }

	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public partial class TransactionAttribute : Attribute
	{
		/// <summary>The stand-in's commands all run as the add-in's do: they open their own transactions.</summary>
		public TransactionAttribute(TransactionMode mode) { }
	}
}

namespace Autodesk.Revit.ApplicationServices
{
	/// <summary>Named by the add-in in using aliases only.</summary>
	public partial class Application
	{
		private Application() { }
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
