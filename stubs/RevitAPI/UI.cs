// Plain stand-in for the host's API: Autodesk.Revit.UI (+ .Selection), only the members the add-in calls.
// Nothing here waits for a user: picks and dialog answers come from what the host program queued through
// Autodesk.Revit.StandIn.Host (see Host.cs), and raised external events run when the host program calls
// Host.RunRaisedEvents.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace Autodesk.Revit.DB
{
	public partial class ElementSet : System.Collections.IEnumerable
	{
		private readonly List<Element> _elements = new List<Element>();
		public System.Collections.IEnumerator GetEnumerator() => _elements.GetEnumerator();
	}

	public partial class Reference
	{
		public Reference(Element element) { ElementId = element.Id; }
		public ElementId ElementId { get; }
	}
}

namespace Autodesk.Revit.UI
{
	public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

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

	public enum ExternalEventRequest { Accepted = 0, Pending = 1, Denied = 2, TimedOut = 3 }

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
			new ExternalEvent(handler ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException(nameof(handler)));
		public bool IsPending { get; internal set; }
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
		public UIApplication(Autodesk.Revit.ApplicationServices.Application application) { Application = application; }
		public Autodesk.Revit.ApplicationServices.Application Application { get; }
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
		public UIDocument(Document document) { Document = document; Selection = new Autodesk.Revit.UI.Selection.Selection(document); }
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
	public abstract partial class RibbonItemData
	{
		protected RibbonItemData(string name, string text) { Name = name; Text = text; }
		public string Name { get; }
		public string Text { get; set; }
		internal abstract RibbonItem Make();
	}

	public abstract partial class ButtonData : RibbonItemData
	{
		// Images are kept in object fields so the type loads where WPF does not (Mono); only the
		// accessors need WPF.
		internal object ImageValue, LargeImageValue;
		protected ButtonData(string name, string text) : base(name, text) { }
		public System.Windows.Media.ImageSource Image { get => (System.Windows.Media.ImageSource)ImageValue; set => ImageValue = value; }
		public System.Windows.Media.ImageSource LargeImage { get => (System.Windows.Media.ImageSource)LargeImageValue; set => LargeImageValue = value; }
	}

	public partial class PushButtonData : ButtonData
	{
		public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
		{
			AssemblyName = assemblyName; ClassName = className;
		}
		public string AssemblyName { get; set; }
		public string ClassName { get; set; }
		internal override RibbonItem Make() => new PushButton(this);
	}

	public partial class PulldownButtonData : ButtonData
	{
		public PulldownButtonData(string name, string text) : base(name, text) { }
		internal override RibbonItem Make() => new PulldownButton(this);
	}

	public partial class SplitButtonData : PulldownButtonData
	{
		public SplitButtonData(string name, string text) : base(name, text) { }
		internal override RibbonItem Make() => new SplitButton(this);
	}

	public abstract partial class RibbonItem
	{
		protected RibbonItem(RibbonItemData data) { Name = data.Name; ItemText = data.Text; }
		public string Name { get; }
		public string ItemText { get; set; }
		public bool Visible { get; set; } = true;
	}

	public abstract partial class RibbonButton : RibbonItem
	{
		private object _image, _largeImage;
		protected RibbonButton(ButtonData data) : base(data) { _image = data.ImageValue; _largeImage = data.LargeImageValue; }
		public System.Windows.Media.ImageSource Image { get => (System.Windows.Media.ImageSource)_image; set => _image = value; }
		public System.Windows.Media.ImageSource LargeImage { get => (System.Windows.Media.ImageSource)_largeImage; set => _largeImage = value; }
	}

	public partial class PushButton : RibbonButton
	{
		internal PushButton(PushButtonData data) : base(data) { AssemblyName = data.AssemblyName; ClassName = data.ClassName; }
		public string AssemblyName { get; }
		public string ClassName { get; }
	}

	public partial class PulldownButton : RibbonButton
	{
		private readonly List<PushButton> _items = new List<PushButton>();
		internal PulldownButton(PulldownButtonData data) : base(data) { }
		public PushButton AddPushButton(PushButtonData buttonData)
		{
			if (_items.Any(i => i.Name == buttonData.Name))
				throw new Autodesk.Revit.Exceptions.ArgumentException("An item with the same name already exists.");
			var button = new PushButton(buttonData);
			_items.Add(button);
			return button;
		}
		public IList<PushButton> GetItems() => _items.ToList();
	}

	public partial class SplitButton : PulldownButton
	{
		internal SplitButton(SplitButtonData data) : base(data) { }
	}

	public partial class RibbonPanel
	{
		private readonly List<RibbonItem> _items = new List<RibbonItem>();
		internal RibbonPanel(string name) { Name = name; }
		public string Name { get; }
		public bool Visible { get; set; } = true;

		public RibbonItem AddItem(RibbonItemData itemData) => Add(itemData);
		public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2) => new List<RibbonItem> { Add(item1), Add(item2) };
		public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2, RibbonItemData item3) =>
			new List<RibbonItem> { Add(item1), Add(item2), Add(item3) };
		/// <summary>Items in the order added; stacked items follow one another.</summary>
		public IList<RibbonItem> GetItems() => _items.ToList();
		private RibbonItem Add(RibbonItemData data)
		{
			if (_items.Any(i => i.Name == data.Name))
				throw new Autodesk.Revit.Exceptions.ArgumentException("An item with the same name already exists in the panel.");
			var item = data.Make();
			_items.Add(item);
			return item;
		}
	}
	#endregion

	#region TaskDialog
	public enum TaskDialogResult { None = 0, Ok = 1, Cancel = 2, Retry = 4, Yes = 6, No = 7, Close = 8, CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }

	public enum TaskDialogCommandLinkId { CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }

	/// <summary>
	/// Writes what it shows to the console. The answer is the next one the host program queued
	/// (Host.QueueDialogAnswer), which must be one the dialog offers. With none queued the user is taken
	/// to back out, not to accept: a dialog with command links is closed (Cancel); the plain message
	/// of Show(title, text) is closed with its only button (Close).
	/// </summary>
	public partial class TaskDialog
	{
		/// <summary>Answers queued on this thread, as for raised events.</summary>
		internal static Queue<TaskDialogResult> Answers => _answers ?? (_answers = new Queue<TaskDialogResult>());
		[ThreadStatic] private static Queue<TaskDialogResult> _answers;
		private readonly List<KeyValuePair<TaskDialogCommandLinkId, string>> _links = new List<KeyValuePair<TaskDialogCommandLinkId, string>>();
		public TaskDialog(string title) { Title = title; }
		public string Title { get; }
		public string MainInstruction { get; set; }
		public string MainContent { get; set; }
		public string ExpandedContent { get; set; }
		public void AddCommandLink(TaskDialogCommandLinkId id, string mainContent) => _links.Add(new KeyValuePair<TaskDialogCommandLinkId, string>(id, mainContent));

		public static TaskDialogResult Show(string title, string mainInstruction) =>
			new TaskDialog(title) { MainInstruction = mainInstruction }.Show();

		public TaskDialogResult Show()
		{
			Console.WriteLine("[" + Title + "] " + MainInstruction);
			if (!string.IsNullOrEmpty(MainContent)) Console.WriteLine(MainContent);
			foreach (var link in _links) Console.WriteLine("  " + link.Key + ": " + link.Value);

			var offered = _links.Count == 0
				? new List<TaskDialogResult> { TaskDialogResult.Close }
				: _links.Select(l => (TaskDialogResult)(int)l.Key).Concat(new[] { TaskDialogResult.Cancel }).ToList();
			TaskDialogResult answer = Answers.Count > 0 ? Answers.Dequeue() : offered.Last();
			if (!offered.Contains(answer))
				throw new System.InvalidOperationException("The queued dialog answer " + answer + " is not among the choices of \"" + Title + "\".");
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
		private static readonly DoubleClickOptions Options = new DoubleClickOptions();
		private readonly Dictionary<DoubleClickTarget, DoubleClickAction> _actions = new Dictionary<DoubleClickTarget, DoubleClickAction>
		{
			{ DoubleClickTarget.FamilyElement, DoubleClickAction.EditFamily },
			{ DoubleClickTarget.Sketch, DoubleClickAction.EditSketch },
		};
		private DoubleClickOptions() { }
		public static DoubleClickOptions GetDoubleClickOptions() => Options;
		public void SetAction(DoubleClickTarget target, DoubleClickAction action) => _actions[target] = action;
	}
	#endregion
}

namespace Autodesk.Revit.UI.Selection
{
	public enum ObjectType { Nothing = 0, Element = 1, PointOnElement = 2, Edge = 3, Face = 4, LinkedElement = 5, Subelement = 6 }

	public partial interface ISelectionFilter
	{
		bool AllowElement(Element elem);
		bool AllowReference(Reference reference, XYZ position);
	}

	/// <summary>
	/// Answers picks from what the host program queued (Host.QueuePoint, Host.QueuePick), one queued
	/// answer per pick call; with nothing queued a pick throws OperationCanceledException, as when the
	/// user presses Esc.
	/// </summary>
	public partial class Selection
	{
		private readonly Document _document;
		private List<ElementId> _selected = new List<ElementId>();
		internal readonly Queue<object> Picks = new Queue<object>();
		internal Selection(Document document) { _document = document; }

		public ICollection<ElementId> GetElementIds() => _selected.Where(id => _document.GetElement(id) != null).ToList();
		public void SetElementIds(ICollection<ElementId> elementIds) => _selected = new List<ElementId>(elementIds);

		public XYZ PickPoint() => PickPoint("");
		public XYZ PickPoint(string statusPrompt) => Next<XYZ>(statusPrompt);

		public Reference PickObject(ObjectType objectType, string statusPrompt) => PickObject(objectType, null, statusPrompt);
		public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
		{
			var ids = Next<IList<ElementId>>(statusPrompt);
			if (ids.Count != 1)
				throw new System.InvalidOperationException("A single pick was asked for but " + ids.Count + " elements were queued.");
			var picked = Allowed(ids, selectionFilter);
			if (picked.Count == 0)
				throw new System.InvalidOperationException("The queued element cannot be picked: it is missing or the selection filter refuses it.");
			return picked[0];
		}

		public IList<Reference> PickObjects(ObjectType objectType, string statusPrompt) => PickObjects(objectType, null, statusPrompt);
		/// <summary>Queued elements the filter refuses are left out, as a user's window selection skips them.</summary>
		public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt) =>
			Allowed(Next<IList<ElementId>>(statusPrompt), selectionFilter);

		private IList<Reference> Allowed(IEnumerable<ElementId> ids, ISelectionFilter filter) =>
			ids.Select(_document.GetElement)
				.Where(e => e != null && (filter == null || filter.AllowElement(e)))
				.Select(e => new Reference(e))
				.ToList();

		private T Next<T>(string prompt) where T : class
		{
			Console.WriteLine("[pick] " + prompt);
			if (Picks.Count == 0)
				throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user aborted the pick operation.");
			if (!(Picks.Peek() is T answer))
				throw new System.InvalidOperationException("The next queued pick is a " + Picks.Peek().GetType().Name + ", not what this pick asks for.");
			Picks.Dequeue();
			return answer;
		}
	}
}
