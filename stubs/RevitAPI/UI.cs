// Plain stand-in for the host's API: Autodesk.Revit.UI (+ .Selection), only the members the add-in calls.
// Nothing here waits for a user: there is none, so every pick is cancelled and every dialog closed; raised
// external events run when the host program calls Autodesk.Revit.StandIn.Host.RunRaisedEvents (see Host.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace Autodesk.Revit.DB
{
	/// <summary>Handed to commands; the add-in does not read it.</summary>
	public partial class ElementSet
	{
	}

	public partial class Reference
	{
		internal Reference(Element element) { ElementId = element.Id; }
		public ElementId ElementId { get; }
	}
}

namespace Autodesk.Revit.UI
{
	public enum Result { Failed = -1, Succeeded = 0 }

	public partial interface IExternalCommand
	{
		Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
	}

	public partial interface IExternalApplication
	{
		Result OnStartup(UIControlledApplication application);
		Result OnShutdown(UIControlledApplication application);
	}

	public partial interface IExternalEventHandler
	{
		void Execute(UIApplication app);
		string GetName();
	}

	public enum ExternalEventRequest { Accepted = 0, Pending = 1, Denied = 2 }

	public partial class ExternalEvent : IDisposable
	{
		/// <summary>
		/// Events raised on this thread, in the order raised; the host program runs them (Host.RunRaisedEvents).
		/// One queue per thread keeps tests that run side by side apart.
		/// </summary>
		internal static Queue<ExternalEvent> Raised => _raised ?? (_raised = new Queue<ExternalEvent>());
		[ThreadStatic] private static Queue<ExternalEvent> _raised;
		private bool _disposed;
		private ExternalEvent(IExternalEventHandler handler) { Handler = handler; }
		internal IExternalEventHandler Handler { get; }
		public static ExternalEvent Create(IExternalEventHandler handler) =>
			new ExternalEvent(handler ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The input argument \"handler\" of function is null."));
		internal bool IsPending { get; set; }
		public ExternalEventRequest Raise()
		{
			if (_disposed) return ExternalEventRequest.Denied;
			if (IsPending) return ExternalEventRequest.Pending;
			IsPending = true;
			Raised.Enqueue(this);
			return ExternalEventRequest.Accepted;
		}
		internal bool Runnable => !_disposed;
		public void Dispose() { _disposed = true; }
	}

	public partial class ExternalCommandData
	{
		internal ExternalCommandData(UIApplication application) { Application = application; }
		public UIApplication Application { get; }
	}

	public partial class UIApplication
	{
		/// <summary>Ribbon tabs and their panels, in the order created.</summary>
		internal readonly List<KeyValuePair<string, List<RibbonPanel>>> Tabs = new List<KeyValuePair<string, List<RibbonPanel>>>();
		internal UIApplication() { }
		public UIDocument ActiveUIDocument { get; internal set; }

		public List<RibbonPanel> GetRibbonPanels(string tabName) => Tab(tabName).ToList();
		internal List<RibbonPanel> Tab(string tabName)
		{
			var tab = Tabs.FirstOrDefault(t => t.Key == tabName);
			if (tab.Key == null)
				throw new Autodesk.Revit.Exceptions.ArgumentException("The tab " + tabName + " does not exist.");
			return tab.Value;
		}
	}

	public partial class UIControlledApplication
	{
		private readonly UIApplication _uiApplication;
		internal UIControlledApplication(UIApplication uiApplication) { _uiApplication = uiApplication; }

		public void CreateRibbonTab(string tabName)
		{
			if (string.IsNullOrEmpty(tabName))
				throw new Autodesk.Revit.Exceptions.ArgumentException("tabName is empty.");
			if (_uiApplication.Tabs.Any(t => t.Key == tabName))
				throw new Autodesk.Revit.Exceptions.ArgumentException("Tab with the same name already exists.");
			if (_uiApplication.Tabs.Count >= 20)
				throw new Autodesk.Revit.Exceptions.InvalidOperationException("The maximum number of custom tabs has been reached.");
			_uiApplication.Tabs.Add(new KeyValuePair<string, List<RibbonPanel>>(tabName, new List<RibbonPanel>()));
		}
		public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
		{
			var panels = _uiApplication.Tab(tabName);
			if (panels.Any(p => p.Name == panelName))
				throw new Autodesk.Revit.Exceptions.ArgumentException("Panel with the same name already exists in the tab.");
			var panel = new RibbonPanel(panelName);
			panels.Add(panel);
			return panel;
		}
		public List<RibbonPanel> GetRibbonPanels(string tabName) => _uiApplication.GetRibbonPanels(tabName);

		/// <summary>Not public in the host either; add-ins reach it by reflection.</summary>
		private UIApplication getUIApplication() => _uiApplication;
	}

	public partial class UIDocument
	{
		internal UIDocument(Document document) { Document = document; Selection = new Autodesk.Revit.UI.Selection.Selection(document); }
		public Document Document { get; }
		public Autodesk.Revit.UI.Selection.Selection Selection { get; }
		public View ActiveView
		{
			get => Document.ActiveViewSlot;
			set
			{
				if (value == null || value.Document != Document || !value.IsValidObject)
					throw new Autodesk.Revit.Exceptions.ArgumentException("The view is not a valid view of this document.");
				if (Document.IsModifiable)
					throw new Autodesk.Revit.Exceptions.InvalidOperationException("Cannot change the active view of a modifiable document.");
				Document.ActiveViewSlot = value;
			}
		}
		/// <summary>The stand-in has no screen to zoom; it checks the elements exist, as the host does.</summary>
		public void ShowElements(ICollection<ElementId> elementIds)
		{
			if (elementIds.Any(id => Document.GetElement(id) == null))
				throw new Autodesk.Revit.Exceptions.ArgumentException("One or more of the elements are not in the document.");
		}
	}

	#region Ribbon
	// Names and images only: the stand-in has no screen to show a button on and no user to press it.
	public abstract partial class RibbonItemData
	{
		protected RibbonItemData(string name) { Name = name; }
		public string Name { get; }
		internal abstract RibbonItem Make();
	}

	public abstract partial class ButtonData : RibbonItemData
	{
		// Images are kept in object fields so the type loads where WPF does not (Mono); only the
		// accessors need WPF.
		internal object ImageValue, LargeImageValue;
		protected ButtonData(string name) : base(name) { }
		public System.Windows.Media.ImageSource Image { get => (System.Windows.Media.ImageSource)ImageValue; set => ImageValue = value; }
		public System.Windows.Media.ImageSource LargeImage { get => (System.Windows.Media.ImageSource)LargeImageValue; set => LargeImageValue = value; }
	}

	public partial class PushButtonData : ButtonData
	{
		public PushButtonData(string name, string text, string assemblyName, string className) : base(name) { }
		internal override RibbonItem Make() => new PushButton();
	}

	public partial class SplitButtonData : ButtonData
	{
		public SplitButtonData(string name, string text) : base(name) { }
		internal override RibbonItem Make() => new SplitButton();
	}

	public abstract partial class RibbonItem
	{
		public bool Visible { get; set; } = true;
	}

	public abstract partial class RibbonButton : RibbonItem
	{
		private object _largeImage;
		public System.Windows.Media.ImageSource LargeImage { get => (System.Windows.Media.ImageSource)_largeImage; set => _largeImage = value; }
	}

	public partial class PushButton : RibbonButton
	{
		internal PushButton() { }
	}

	public partial class SplitButton : RibbonButton
	{
		private readonly List<string> _names = new List<string>();
		internal SplitButton() { }
		public PushButton AddPushButton(PushButtonData buttonData)
		{
			if (_names.Contains(buttonData.Name))
				throw new Autodesk.Revit.Exceptions.ArgumentException("An item with the same name already exists.");
			_names.Add(buttonData.Name);
			return new PushButton();
		}
	}

	public partial class RibbonPanel
	{
		private readonly List<string> _names = new List<string>();
		internal RibbonPanel(string name) { Name = name; }
		public string Name { get; }
		public bool Visible { get; set; } = true;

		public RibbonItem AddItem(RibbonItemData itemData) => Add(itemData);
		public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2) => new List<RibbonItem> { Add(item1), Add(item2) };
		public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2, RibbonItemData item3) =>
			new List<RibbonItem> { Add(item1), Add(item2), Add(item3) };
		private RibbonItem Add(RibbonItemData data)
		{
			if (_names.Contains(data.Name))
				throw new Autodesk.Revit.Exceptions.ArgumentException("An item with the same name already exists in the panel.");
			_names.Add(data.Name);
			return data.Make();
		}
	}
	#endregion

	#region TaskDialog
	public enum TaskDialogResult { Cancel = 2, Close = 8, CommandLink1 = 1001, CommandLink2 = 1002 }

	public enum TaskDialogCommandLinkId { CommandLink1 = 1001, CommandLink2 = 1002 }

	/// <summary>
	/// Writes what it shows to the console. There is no user to choose, so the dialog is backed out of,
	/// not accepted: a dialog with command links is closed (Cancel); the plain message of
	/// Show(title, text) is closed with its only button (Close).
	/// </summary>
	public partial class TaskDialog
	{
		private readonly string _title;
		private readonly List<KeyValuePair<TaskDialogCommandLinkId, string>> _links = new List<KeyValuePair<TaskDialogCommandLinkId, string>>();
		public TaskDialog(string title) { _title = title; }
		public string MainInstruction { get; set; }
		public string MainContent { get; set; }
		public string ExpandedContent { get; set; }
		public void AddCommandLink(TaskDialogCommandLinkId id, string mainContent) => _links.Add(new KeyValuePair<TaskDialogCommandLinkId, string>(id, mainContent));

		public static TaskDialogResult Show(string title, string mainInstruction) =>
			new TaskDialog(title) { MainInstruction = mainInstruction }.Show();

		public TaskDialogResult Show()
		{
			Console.WriteLine("[" + _title + "] " + MainInstruction);
			if (!string.IsNullOrEmpty(MainContent)) Console.WriteLine(MainContent);
			foreach (var link in _links) Console.WriteLine("  " + link.Key + ": " + link.Value);
			TaskDialogResult answer = _links.Count == 0 ? TaskDialogResult.Close : TaskDialogResult.Cancel;
			Console.WriteLine("  -> " + answer);
			return answer;
		}
	}
	#endregion

	#region DoubleClickOptions
	public enum DoubleClickTarget { FamilyElement = 0, Sketch = 1 }
	public enum DoubleClickAction { DoNotEdit = 0, EditFamily = 1, EditSketch = 2 }

	public partial class DoubleClickOptions
	{
		private static DoubleClickOptions Options = new DoubleClickOptions();
		private Dictionary<DoubleClickTarget, DoubleClickAction> _actions = new Dictionary<DoubleClickTarget, DoubleClickAction>
		{
			{ DoubleClickTarget.FamilyElement, DoubleClickAction.EditFamily },
			{ DoubleClickTarget.Sketch, DoubleClickAction.EditSketch },
		};
		private DoubleClickOptions() { }
		/// <summary>A copy of the options in force; SetDoubleClickOptions puts a changed copy in force.</summary>
		public static DoubleClickOptions GetDoubleClickOptions() => new DoubleClickOptions { _actions = new Dictionary<DoubleClickTarget, DoubleClickAction>(Options._actions) };
		public static void SetDoubleClickOptions(DoubleClickOptions options) => Options = options;
		public void SetAction(DoubleClickTarget target, DoubleClickAction action) => _actions[target] = action;
	}
	#endregion
}

namespace Autodesk.Revit.UI.Selection
{
	public enum ObjectType { Element = 1 }

	public partial interface ISelectionFilter
	{
		bool AllowElement(Element elem);
		bool AllowReference(Reference reference, XYZ position);
	}

	/// <summary>
	/// Holds the selected elements. There is no user to pick, so every pick throws
	/// OperationCanceledException, as when the user presses Esc.
	/// </summary>
	public partial class Selection
	{
		private readonly Document _document;
		private List<ElementId> _selected = new List<ElementId>();
		internal Selection(Document document) { _document = document; }

		public ICollection<ElementId> GetElementIds() => _selected.Where(id => _document.GetElement(id) != null).ToList();
		public void SetElementIds(ICollection<ElementId> elementIds) => _selected = new List<ElementId>(elementIds);

		public XYZ PickPoint(string statusPrompt) => throw Cancelled(statusPrompt);
		public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt) => throw Cancelled(statusPrompt);
		public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt) => throw Cancelled(statusPrompt);

		private static Exception Cancelled(string prompt)
		{
			Console.WriteLine("[pick] " + prompt);
			return new Autodesk.Revit.Exceptions.OperationCanceledException("The user aborted the pick operation.");
		}
	}
}
