// Plain stand-in for Gma.System.MouseKeyHook: only the members the add-in calls. The real library hooks
// the operating system's keyboard and mouse; this one is a device with no input: its events never fire.
using System;
using System.Windows.Forms;

namespace Gma.System.MouseKeyHook
{
	public partial class MouseEventExtArgs : MouseEventArgs
	{
		// Never made: no input reaches the stand-in.
		private MouseEventExtArgs() : base(MouseButtons.None, 0, 0, 0, 0) { }
	}

	public partial interface IKeyboardMouseEvents : IDisposable
	{
		event KeyEventHandler KeyUp;
		event MouseEventHandler MouseDoubleClick;
		event EventHandler<MouseEventExtArgs> MouseUpExt;
	}

	public static partial class Hook
	{
		/// <summary>Input events of this application's own windows.</summary>
		public static IKeyboardMouseEvents AppEvents() => new Events();

		private sealed partial class Events : IKeyboardMouseEvents
		{
			// No input reaches the stand-in, so handlers are accepted and never called.
			public event KeyEventHandler KeyUp { add { } remove { } }
			public event MouseEventHandler MouseDoubleClick { add { } remove { } }
			public event EventHandler<MouseEventExtArgs> MouseUpExt { add { } remove { } }
			public void Dispose() { }
		}
	}
}
