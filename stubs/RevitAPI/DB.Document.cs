// Plain stand-in for the host's API (Autodesk.Revit.DB model): an in-memory document holding elements by
// ElementId; only the members the add-in calls, with the host's names and signatures.
//
// - Changes to the model (creating, deleting, moving elements, setting parameters, entities and global
//   parameter values) need an open Transaction, as in the host; each change is logged so RollBack of a
//   Transaction or SubTransaction undoes it. Loading a family is allowed outside a transaction.
// - Family definitions are not available: doc.LoadFamily(path, out Family) needs an existing file (its
//   content is not read; a missing file returns false), names the family after the file name without
//   extension and gives it one type (FamilySymbol) of the same name, in the generic model category.
//   A family type's or instance's parameters by name are created on first lookup (LookupParameter);
//   such a parameter reads 0 / null until set, and takes its storage type from the first Set.
// - A family instance's bounding box is the point box at its location (there is no family geometry);
//   an assembly's box spans its members.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
	public partial class ElementId : IEquatable<ElementId>
	{
		public ElementId(int id) { IntegerValue = id; }
		public int IntegerValue { get; }
		public static ElementId InvalidElementId => new ElementId(-1);
		public bool Equals(ElementId other) => !ReferenceEquals(other, null) && other.IntegerValue == IntegerValue;
		public override bool Equals(object obj) => Equals(obj as ElementId);
		public override int GetHashCode() => IntegerValue;
		public static bool operator ==(ElementId a, ElementId b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
		public static bool operator !=(ElementId a, ElementId b) => !(a == b);
		public override string ToString() => IntegerValue.ToString();
	}

	/// <summary>The categories the stand-in gives its elements; the add-in names none.</summary>
	internal enum BuiltInCategory
	{
		OST_GenericModel = -2000151,
		OST_Levels = -2000240,
		OST_Assemblies = -2000267,
		OST_Views = -2000279,
	}

	public partial class Category
	{
		// Names as the host shows them in its Chinese edition, which the add-in compares against.
		private static readonly Dictionary<BuiltInCategory, string> Names = new Dictionary<BuiltInCategory, string>
		{
			{ BuiltInCategory.OST_GenericModel, "常规模型" },
			{ BuiltInCategory.OST_Levels, "标高" },
			{ BuiltInCategory.OST_Assemblies, "部件" },
			{ BuiltInCategory.OST_Views, "视图" },
		};
		private Category(BuiltInCategory id) { Id = new ElementId((int)id); Name = Names[id]; }
		private static readonly Dictionary<BuiltInCategory, Category> Made = new Dictionary<BuiltInCategory, Category>();
		internal static Category Of(BuiltInCategory id)
		{
			lock (Made)
				return Made.TryGetValue(id, out var c) ? c : Made[id] = new Category(id);
		}
		public ElementId Id { get; }
		public string Name { get; }
	}

	public enum BuiltInParameter
	{
		VIEW_DETAIL_LEVEL,
	}

	internal enum StorageType { None, Integer, Double, String }

	public partial class Parameter
	{
		private readonly Element _owner;
		private object _value;
		internal Parameter(Element owner, StorageType storageType, object value = null)
		{
			_owner = owner; StorageType = storageType; _value = value;
		}
		private StorageType StorageType { get; set; }

		public double AsDouble() => _value is double d ? d : _value is int i ? i : 0;
		public int AsInteger() => _value is int i ? i : 0;
		public string AsString() => _value as string;

		public bool Set(double value) => SetValue(StorageType.Double, value);
		public bool Set(int value) => SetValue(StorageType.Integer, value);
		public bool Set(string value) => SetValue(StorageType.String, value);

		private bool SetValue(StorageType type, object value)
		{
			if (StorageType == StorageType.None)
			{
				// A parameter made on first lookup takes its type from the first value set.
				var oldType = StorageType;
				_owner.Document.Change(() => StorageType = oldType);
				StorageType = type;
			}
			// An integer parameter takes no double and the like: the host returns false.
			if (StorageType != type && !(StorageType == StorageType.Double && type == StorageType.Integer))
				return false;
			var old = _value;
			_owner.Document.Change(() => _value = old);
			_value = type == StorageType.Integer && StorageType == StorageType.Double ? (object)(double)(int)value : value;
			return true;
		}
	}

	public abstract partial class Location
	{
		internal Element Owner;
	}

	public partial class LocationPoint : Location
	{
		private XYZ _point;
		private double _rotation;
		internal LocationPoint(XYZ point) { _point = point; }
		/// <summary>
		/// The host's LocationPoint.Point can be set by any caller; here the setter is internal, so
		/// outside code moves an element only through ElementTransformUtils.
		/// </summary>
		public XYZ Point
		{
			get => _point;
			internal set { var old = _point; Owner.Document.Change(() => _point = old); _point = value; }
		}
		/// <summary>Angle in the XY plane about the Z axis, radians.</summary>
		public double Rotation => _rotation;
		internal void Move(XYZ translation) => Point = Point + translation;
		/// <summary>Turns the point about a vertical axis, the only kind the add-in turns about.</summary>
		internal void Rotate(Line axis, double angle)
		{
			double vertical = axis.Direction.Z;
			// The host turns elements about an axis in any direction; this stub throws for every
			// axis that is not vertical, whichever call reaches it.
			if (Math.Abs(Math.Abs(vertical) - 1) > 1e-9)
				throw new Autodesk.Revit.Exceptions.ArgumentException("The stand-in turns elements about vertical axes only.");
			angle *= Math.Sign(vertical);
			double x = Point.X - axis.Origin.X, y = Point.Y - axis.Origin.Y, c = Math.Cos(angle), sin = Math.Sin(angle);
			Point = new XYZ(axis.Origin.X + x * c - y * sin, axis.Origin.Y + x * sin + y * c, Point.Z);
			var old = _rotation;
			Owner.Document.Change(() => _rotation = old);
			_rotation += angle;
		}
	}

	public partial class Element
	{
		private string _name;
		private bool _deleted;
		private readonly Dictionary<string, Parameter> _parameters = new Dictionary<string, Parameter>();
		private readonly Dictionary<BuiltInParameter, Parameter> _builtIn = new Dictionary<BuiltInParameter, Parameter>();
		private readonly Dictionary<Guid, Entity> _entities = new Dictionary<Guid, Entity>();
		private Location _location;

		internal Element(Document document, string name, Category category)
		{
			Document = document; _name = name; Category = category;
		}

		public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
		public Document Document { get; }
		public Category Category { get; }
		internal bool IsValidObject => !_deleted && Document.IsElement(this);
		public virtual string Name
		{
			get { Check(); return _name; }
			set
			{
				Check();
				if (NameTaken(value))
					throw new Autodesk.Revit.Exceptions.ArgumentException("The name entered is already in use. Enter a unique name.");
				var old = _name;
				Document.Change(() => _name = old);
				_name = value;
			}
		}
		/// <summary>Levels, views, families and a family's types need unique names, as in the host.</summary>
		internal virtual bool NameTaken(string name) => false;
		private protected bool NameTakenAmong<T>(string name, Func<T, bool> peer = null) where T : Element =>
			Document.Elements.OfType<T>().Any(e => e != this && e._name == name && (peer == null || peer(e)));
		public Location Location
		{
			get { Check(); return _location; }
			internal set { _location = value; if (value != null) value.Owner = this; }
		}
		public ElementId LevelId { get; internal set; } = ElementId.InvalidElementId;
		public ElementId AssemblyInstanceId { get; internal set; } = ElementId.InvalidElementId;
		internal bool Deleted { set => _deleted = value; }
		/// <summary>Names an element not yet in the document.</summary>
		internal void InitName(string name) => _name = name;

		public virtual ElementId GetTypeId() => ElementId.InvalidElementId;

		public Parameter LookupParameter(string name)
		{
			Check();
			// Unlike the host, where LookupParameter gives null for a name the element does not
			// have, a family type or instance here never gives null: any name makes an empty
			// parameter, so a caller's null check does not fire for a name the family lacks.
			if (!_parameters.TryGetValue(name, out var p) && CreatesParametersOnLookup)
				_parameters[name] = p = new Parameter(this, StorageType.None);
			return p;
		}
		public Parameter get_Parameter(BuiltInParameter parameterId)
		{
			Check();
			_builtIn.TryGetValue(parameterId, out var p);
			return p;
		}
		/// <summary>Family instances have parameters the stand-in cannot know in advance.</summary>
		internal virtual bool CreatesParametersOnLookup => false;
		internal void AddParameter(BuiltInParameter id, StorageType type, object value) =>
			_builtIn[id] = new Parameter(this, type, value);

		public BoundingBoxXYZ get_BoundingBox(View view) { Check(); return GetBox(); }
		internal virtual BoundingBoxXYZ GetBox() =>
			Location is LocationPoint lp ? new BoundingBoxXYZ { Min = lp.Point, Max = lp.Point } : null;

		public Entity GetEntity(Schema schema)
		{
			Check();
			return _entities.TryGetValue(schema.GUID, out var e) ? new Entity(e) : new Entity();
		}
		public void SetEntity(Entity entity)
		{
			Check();
			if (entity == null || !entity.IsValid())
				throw new Autodesk.Revit.Exceptions.ArgumentException("The entity is not valid.");
			Guid guid = entity.Schema.GUID;
			_entities.TryGetValue(guid, out var old);
			Document.Change(() => { if (old == null) _entities.Remove(guid); else _entities[guid] = old; });
			_entities[guid] = new Entity(entity);
		}

		internal void Check()
		{
			// The host throws InvalidObjectException here, a subclass of
			// InvalidOperationException; this stub throws the base type, so only a catch of
			// InvalidOperationException or wider takes it.
			if (!IsValidObject)
				throw new Autodesk.Revit.Exceptions.InvalidOperationException("The referenced object is not valid, possibly because it has been deleted from the database, or its creation was undone.");
		}
		/// <summary>Elements removed, moved and turned along with this one.</summary>
		internal virtual IEnumerable<Element> Dependents() =>
			Document.Elements.Where(e => e is FamilyInstance fi && fi.Host == this);
	}

	public partial class ElementType : Element
	{
		internal ElementType(Document document, string name, Category category) : base(document, name, category) { }
	}

	public partial class Level : Element
	{
		private readonly double _elevation;
		private Level(Document document, double elevation) : base(document, null, Category.Of(BuiltInCategory.OST_Levels))
		{
			_elevation = elevation;
		}
		public double Elevation { get { Check(); return _elevation; } }
		internal override bool NameTaken(string name) => NameTakenAmong<Level>(name);
		/// <summary>Creates a level named after the host's pattern "标高 n".</summary>
		public static Level Create(Document document, double elevation)
		{
			var level = new Level(document, elevation);
			int n = document.Elements.OfType<Level>().Count() + 1;
			while (document.Elements.OfType<Level>().Any(l => l.Name == "标高 " + n)) n++;
			level.InitName("标高 " + n);
			document.Add(level);
			return level;
		}
		internal override IEnumerable<Element> Dependents() =>
			base.Dependents().Concat(Document.Elements.Where(e => e.LevelId == Id || (e is View v && v.GenLevel == this)));
	}

	public enum ViewType { FloorPlan = 1, ThreeD = 4 }

	public enum ViewFamily { ThreeDimensional = 101, FloorPlan = 109 }

	public partial class ViewFamilyType : ElementType
	{
		internal ViewFamilyType(Document document, string name, ViewFamily family) : base(document, name, null)
		{
			ViewFamily = family;
		}
		public ViewFamily ViewFamily { get; }
	}

	public partial class View : Element
	{
		private readonly Dictionary<ElementId, OverrideGraphicSettings> _overrides = new Dictionary<ElementId, OverrideGraphicSettings>();
		private ElementId _typeId;
		internal View(Document document, ViewType viewType, ViewFamilyType type, Level genLevel)
			: base(document, null, Category.Of(BuiltInCategory.OST_Views))
		{
			ViewType = viewType; _typeId = type.Id; GenLevel = genLevel;
			AddParameter(BuiltInParameter.VIEW_DETAIL_LEVEL, StorageType.Integer, 1); // coarse
		}
		public ViewType ViewType { get; }
		internal override bool NameTaken(string name) => NameTakenAmong<View>(name, v => v.ViewType == ViewType);
		public Level GenLevel { get; }
		/// <summary>The stand-in makes no view templates.</summary>
		public bool IsTemplate => false;
		/// <summary>The host's older name of <see cref="Element.Name"/>.</summary>
		public string ViewName => Name;
		public override ElementId GetTypeId() => _typeId;
		/// <summary>Elements hidden for the moment; null when none is isolated.</summary>
		internal ICollection<ElementId> Isolated { get; private set; }
		public void IsolateElementsTemporary(ICollection<ElementId> elementIds) => Isolated = new List<ElementId>(elementIds);
		public OverrideGraphicSettings GetElementOverrides(ElementId elementId) =>
			_overrides.TryGetValue(elementId, out var o) ? new OverrideGraphicSettings(o) : new OverrideGraphicSettings();
		public void SetElementOverrides(ElementId elementId, OverrideGraphicSettings overrideGraphicSettings)
		{
			_overrides.TryGetValue(elementId, out var old);
			Document.Change(() => { if (old == null) _overrides.Remove(elementId); else _overrides[elementId] = old; });
			_overrides[elementId] = new OverrideGraphicSettings(overrideGraphicSettings);
		}
		internal override IEnumerable<Element> Dependents() => Enumerable.Empty<Element>();
	}

	public partial class OverrideGraphicSettings
	{
		/// <summary>
		/// The host's OverrideGraphicSettings has a public parameterless constructor; here it is
		/// internal, so outside code gets one only from View.GetElementOverrides.
		/// </summary>
		internal OverrideGraphicSettings() { }
		internal OverrideGraphicSettings(OverrideGraphicSettings other) { Transparency = other.Transparency; }
		internal int Transparency { get; private set; }
		public OverrideGraphicSettings SetSurfaceTransparency(int transparency)
		{
			if (transparency < 0 || transparency > 100)
				throw new Autodesk.Revit.Exceptions.ArgumentException("The input argument \"transparency\" is out of range.");
			Transparency = transparency;
			return this;
		}
	}

	public partial class ViewPlan : View
	{
		private ViewPlan(Document document, ViewFamilyType type, Level level) : base(document, ViewType.FloorPlan, type, level) { }
		public static ViewPlan Create(Document document, ElementId viewFamilyTypeId, ElementId levelId)
		{
			if (!(document.GetElement(viewFamilyTypeId) is ViewFamilyType type) || type.ViewFamily != ViewFamily.FloorPlan)
				throw new Autodesk.Revit.Exceptions.ArgumentException("viewFamilyTypeId is not a floor plan view family type.");
			if (!(document.GetElement(levelId) is Level level))
				throw new Autodesk.Revit.Exceptions.ArgumentException("levelId is not a level.");
			var view = new ViewPlan(document, type, level);
			view.InitName(document.Elements.OfType<ViewPlan>().Any(v => v.Name == level.Name) ? level.Name + "(1)" : level.Name);
			document.Add(view);
			return view;
		}
	}

	public partial class ViewOrientation3D
	{
		public ViewOrientation3D(XYZ eyePosition, XYZ upDirection, XYZ forwardDirection)
		{
			if (Math.Abs(upDirection.Normalize().DotProduct(forwardDirection.Normalize())) > 1e-9)
				throw new Autodesk.Revit.Exceptions.ArgumentException("The vectors upDirection and forwardDirection are not perpendicular.");
		}
	}

	public partial class View3D : View
	{
		private View3D(Document document, ViewFamilyType type) : base(document, ViewType.ThreeD, type, null) { }
		public static View3D CreateIsometric(Document document, ElementId viewFamilyTypeId)
		{
			if (!(document.GetElement(viewFamilyTypeId) is ViewFamilyType type) || type.ViewFamily != ViewFamily.ThreeDimensional)
				throw new Autodesk.Revit.Exceptions.ArgumentException("viewFamilyTypeId is not a 3D view family type.");
			var view = new View3D(document, type);
			int n = 1;
			while (document.Elements.OfType<View3D>().Any(v => v.Name == "三维视图 " + n)) n++;
			view.InitName("三维视图 " + n);
			document.Add(view);
			return view;
		}
		/// <summary>The stand-in draws no views, so nothing keeps the orientation; changing it needs an open transaction, as in the host.</summary>
		public void SetOrientation(ViewOrientation3D newViewOrientation3D) => Document.Change(() => { });
	}

	public partial class Family : Element
	{
		internal Family(Document document, string name) : base(document, name, null) { }
		internal override bool NameTaken(string name) => NameTakenAmong<Family>(name);
		public ISet<ElementId> GetFamilySymbolIds() =>
			new HashSet<ElementId>(Document.Elements.OfType<FamilySymbol>().Where(s => s.Family == this).Select(s => s.Id));
		internal override IEnumerable<Element> Dependents() =>
			Document.Elements.Where(e => e is FamilySymbol s && s.Family == this);
	}

	public partial class FamilySymbol : ElementType
	{
		private bool _active;
		/// <summary>Family files are not read, so every family is taken as a generic model.</summary>
		internal FamilySymbol(Family family, string name) : base(family.Document, name, Category.Of(BuiltInCategory.OST_GenericModel)) { Family = family; }
		internal Family Family { get; }
		public string FamilyName => Family.Name;
		internal override bool NameTaken(string name) => NameTakenAmong<FamilySymbol>(name, s => s.Family == Family);
		internal override bool CreatesParametersOnLookup => true;
		public bool IsActive => _active;
		public void Activate()
		{
			if (_active) return;
			Document.Change(() => _active = false);
			_active = true;
		}
		internal override IEnumerable<Element> Dependents() =>
			Document.Elements.Where(e => e is FamilyInstance fi && fi.Symbol == this);
	}

	public partial class FamilyInstance : Element
	{
		internal FamilyInstance(FamilySymbol symbol, XYZ location, Level level, Element host)
			: base(symbol.Document, null, symbol.Category)
		{
			Symbol = symbol;
			Host = host;
			Location = new LocationPoint(location);
			if (level != null) LevelId = level.Id;
			else if (host != null) LevelId = host.LevelId;
		}
		/// <summary>An instance is named after its type, as in the host.</summary>
		public override string Name
		{
			get { Check(); return Symbol.Name; }
			set => throw new Autodesk.Revit.Exceptions.InvalidOperationException("The name of a family instance is its type's name and cannot be set.");
		}
		internal FamilySymbol Symbol { get; }
		public Element Host { get; }
		public override ElementId GetTypeId() => Symbol.Id;
		internal override bool CreatesParametersOnLookup => true;
	}

	public partial class AssemblyInstance : Element
	{
		private readonly List<ElementId> _members = new List<ElementId>();
		private AssemblyInstance(Document document) : base(document, null, Category.Of(BuiltInCategory.OST_Assemblies)) { }
		/// <summary>
		/// namingCategoryId is ignored here, while the host uses it as the category the assembly is
		/// named by; this stub always names the assembly with its own numbered pattern.
		/// </summary>
		public static AssemblyInstance Create(Document document, ICollection<ElementId> assemblyMemberIds, ElementId namingCategoryId)
		{
			if (assemblyMemberIds == null || assemblyMemberIds.Count == 0)
				throw new Autodesk.Revit.Exceptions.ArgumentException("assemblyMemberIds is empty.");
			var members = assemblyMemberIds.Select(document.GetElement).ToList();
			if (members.Any(m => m == null || m is AssemblyInstance || m.AssemblyInstanceId != ElementId.InvalidElementId || m is ElementType))
				throw new Autodesk.Revit.Exceptions.ArgumentException("One or more elements cannot be assembled.");
			var assembly = new AssemblyInstance(document);
			int n = 1;
			while (document.Elements.OfType<AssemblyInstance>().Any(a => a.Name == "部件 " + n.ToString("000"))) n++;
			assembly.InitName("部件 " + n.ToString("000"));
			assembly.LevelId = members[0].LevelId;
			document.Add(assembly);
			assembly.AddMemberIds(assemblyMemberIds);
			return assembly;
		}
		public ICollection<ElementId> GetMemberIds() => new List<ElementId>(_members);
		public void AddMemberIds(ICollection<ElementId> memberIds)
		{
			foreach (var id in memberIds)
			{
				Element e = Document.GetElement(id);
				if (e == null || e.AssemblyInstanceId != ElementId.InvalidElementId)
					throw new Autodesk.Revit.Exceptions.ArgumentException("The element cannot be added to the assembly.");
				e.AssemblyInstanceId = Id;
				_members.Add(id);
				Document.Change(() => { e.AssemblyInstanceId = ElementId.InvalidElementId; _members.Remove(id); });
			}
		}
		internal void Release(Element member)
		{
			if (!_members.Remove(member.Id)) return;
			member.AssemblyInstanceId = ElementId.InvalidElementId;
			Document.Change(() => { member.AssemblyInstanceId = Id; _members.Add(member.Id); });
		}
		internal override BoundingBoxXYZ GetBox()
		{
			var boxes = _members.Select(Document.GetElement).Where(e => e != null).Select(e => e.GetBox()).Where(b => b != null).ToList();
			if (boxes.Count == 0) return null;
			return new BoundingBoxXYZ
			{
				Min = new XYZ(boxes.Min(b => b.Min.X), boxes.Min(b => b.Min.Y), boxes.Min(b => b.Min.Z)),
				Max = new XYZ(boxes.Max(b => b.Max.X), boxes.Max(b => b.Max.Y), boxes.Max(b => b.Max.Z)),
			};
		}
		internal override IEnumerable<Element> Dependents() => _members.Select(Document.GetElement).Where(e => e != null);
	}

	public partial class Document
	{
		private readonly Dictionary<ElementId, Element> _elements = new Dictionary<ElementId, Element>();
		private int _nextId = 300000;
		/// <summary>Undo log of the open transaction; null when none is open.</summary>
		internal List<Action> UndoLog;
		internal View ActiveViewSlot;
		internal Document() { Create = new Autodesk.Revit.Creation.Document(this); }

		public Autodesk.Revit.Creation.Document Create { get; }
		/// <summary>The host's new project is not saved yet, so it has no path.</summary>
		public string PathName => "";
		internal bool IsModifiable => UndoLog != null;
		public View ActiveView => ActiveViewSlot;

		internal IEnumerable<Element> Elements => _elements.Values.ToList();
		internal bool IsElement(Element e) => _elements.TryGetValue(e.Id, out var found) && ReferenceEquals(found, e);

		/// <summary>Checks that the model may change now and logs how to undo the change.</summary>
		internal void Change(Action undo)
		{
			if (UndoLog == null)
				throw new Autodesk.Revit.Exceptions.InvalidOperationException("Attempt to modify the model outside of transaction.");
			UndoLog.Add(undo);
		}
		internal T Add<T>(T element) where T : Element
		{
			Change(() => { _elements.Remove(element.Id); element.Deleted = true; });
			AddUnlogged(element);
			return element;
		}
		internal T AddUnlogged<T>(T element) where T : Element
		{
			element.Id = new ElementId(_nextId++);
			_elements[element.Id] = element;
			element.Deleted = false;
			return element;
		}

		public Element GetElement(ElementId id) => id != null && _elements.TryGetValue(id, out var e) ? e : null;

		public ICollection<ElementId> Delete(ElementId elementId)
		{
			Element element = GetElement(elementId);
			if (element == null)
				throw new Autodesk.Revit.Exceptions.ArgumentException("The element does not exist in the document.");
			var deleted = new List<ElementId>();
			Remove(element, deleted);
			return deleted;
		}
		public ICollection<ElementId> Delete(ICollection<ElementId> elementIds)
		{
			var deleted = new List<ElementId>();
			foreach (var id in elementIds)
			{
				Element element = GetElement(id);
				if (element != null) Remove(element, deleted);
				else if (!deleted.Contains(id))
					throw new Autodesk.Revit.Exceptions.ArgumentException("One of the elements does not exist in the document.");
			}
			return deleted;
		}
		private void Remove(Element element, List<ElementId> deleted)
		{
			if (!IsElement(element)) return;
			if (element == ActiveViewSlot)
				throw new Autodesk.Revit.Exceptions.ArgumentException("The active view cannot be deleted.");
			Change(() => { _elements[element.Id] = element; element.Deleted = false; });
			_elements.Remove(element.Id);
			element.Deleted = true;
			deleted.Add(element.Id);
			if (GetElement(element.AssemblyInstanceId) is AssemblyInstance assembly)
				assembly.Release(element);
			foreach (var dependent in element.Dependents().ToList())
				Remove(dependent, deleted);
		}

		public bool LoadFamily(string filename, out Family family)
		{
			family = null;
			if (string.IsNullOrWhiteSpace(filename))
				throw new Autodesk.Revit.Exceptions.ArgumentException("The input argument \"filename\" is an empty string.");
			if (!File.Exists(filename))
				return false;
			string name = Path.GetFileNameWithoutExtension(filename);
			// A family already in the document is not loaded again.
			if (_elements.Values.OfType<Family>().Any(f => f.Name == name))
				return false;
			family = Add(new Family(this, name), UndoLog != null);
			Add(new FamilySymbol(family, name), UndoLog != null);
			return true;
		}
		private T Add<T>(T element, bool logged) where T : Element => logged ? Add(element) : AddUnlogged(element);

		/// <summary>The stand-in keeps no derived geometry: every change is in place at once, so there is nothing to bring up to date.</summary>
		public void Regenerate() { }
	}

	public enum TransactionStatus { Uninitialized = 0, Started = 1, RolledBack = 2, Committed = 3 }

	public partial class FailureHandlingOptions
	{
		/// <summary>The stand-in's model posts no failures, and the host calls a preprocessor only when there are some.</summary>
		public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor) => this;
	}

	public enum FailureProcessingResult { Continue = 0 }

	/// <summary>Handed to a preprocessor only when failures are posted, which the stand-in's model never does.</summary>
	public partial class FailuresAccessor
	{
		private FailuresAccessor() { }
	}

	public partial interface IFailuresPreprocessor
	{
		FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
	}

	public partial class Transaction : IDisposable
	{
		private readonly Document _document;
		private TransactionStatus _status = TransactionStatus.Uninitialized;
		private FailureHandlingOptions _options = new FailureHandlingOptions();
		private readonly string _name;
		public Transaction(Document document, string name) { _document = document; _name = name; }

		public TransactionStatus Start()
		{
			if (_document.UndoLog != null)
				throw new Autodesk.Revit.Exceptions.InvalidOperationException("Starting a new transaction is not permitted. It could be because another transaction already started and has not been completed yet, or the document is in a state in which it cannot start a new transaction (e.g. during failure handling or a read-only mode, which could be either permanent or temporary).");
			if (string.IsNullOrEmpty(_name))
				throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction's name is not set.");
			_document.UndoLog = new List<Action>();
			return _status = TransactionStatus.Started;
		}

		public TransactionStatus Commit()
		{
			CheckStarted();
			_document.UndoLog = null;
			return _status = TransactionStatus.Committed;
		}
		public TransactionStatus RollBack()
		{
			CheckStarted();
			Undo(_document, 0);
			_document.UndoLog = null;
			return _status = TransactionStatus.RolledBack;
		}
		internal static void Undo(Document document, int downTo)
		{
			var log = document.UndoLog;
			for (int i = log.Count - 1; i >= downTo; i--)
				log[i]();
			log.RemoveRange(downTo, log.Count - downTo);
		}
		private void CheckStarted()
		{
			if (_status != TransactionStatus.Started)
				throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started yet (or has been already finished).");
		}
		public FailureHandlingOptions GetFailureHandlingOptions() => _options;
		public void SetFailureHandlingOptions(FailureHandlingOptions options) => _options = options;
		public TransactionStatus GetStatus() => _status;
		/// <summary>A transaction left open is rolled back, as the host does.</summary>
		public void Dispose()
		{
			if (_status == TransactionStatus.Started)
				RollBack();
		}
	}

	public partial class SubTransaction : IDisposable
	{
		private readonly Document _document;
		private TransactionStatus _status = TransactionStatus.Uninitialized;
		private int _mark;
		public SubTransaction(Document document) { _document = document; }
		public TransactionStatus Start()
		{
			if (_document.UndoLog == null)
				throw new Autodesk.Revit.Exceptions.InvalidOperationException("Sub-transaction can only be started inside an open transaction.");
			_mark = _document.UndoLog.Count;
			return _status = TransactionStatus.Started;
		}
		public TransactionStatus Commit()
		{
			CheckStarted();
			return _status = TransactionStatus.Committed;
		}
		public TransactionStatus RollBack()
		{
			CheckStarted();
			Transaction.Undo(_document, _mark);
			return _status = TransactionStatus.RolledBack;
		}
		private void CheckStarted()
		{
			if (_status != TransactionStatus.Started || _document.UndoLog == null)
				throw new Autodesk.Revit.Exceptions.InvalidOperationException("The sub-transaction has not been started yet (or has been already finished).");
		}
		public void Dispose()
		{
			if (_status == TransactionStatus.Started && _document.UndoLog != null)
				RollBack();
		}
	}

	public partial class FilteredElementCollector : IEnumerable<Element>
	{
		private IEnumerable<Element> _elements;
		/// <summary>
		/// The host refuses to iterate or extract from a collector that has no filter applied,
		/// throwing InvalidOperationException; this stub yields every element of the document.
		/// </summary>
		public FilteredElementCollector(Document document) { _elements = document.Elements; }
		private FilteredElementCollector Where(Func<Element, bool> pass) { _elements = _elements.Where(pass).ToList(); return this; }

		/// <summary>
		/// The host's class filter rejects some derived API types (Room, for one) with an
		/// ArgumentException; this stub accepts any type and matches by plain instance test.
		/// </summary>
		public FilteredElementCollector OfClass(Type type) => Where(e => type.IsInstanceOfType(e));
		public IList<Element> ToElements() => _elements.ToList();
		public IEnumerator<Element> GetEnumerator() => _elements.GetEnumerator();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public static partial class ElementTransformUtils
	{
		public static void MoveElements(Document document, ICollection<ElementId> elementsToMove, XYZ translation) =>
			Apply(document, elementsToMove, lp => lp.Move(translation));
		public static void RotateElement(Document document, ElementId elementToRotate, Line axis, double angle) =>
			Apply(document, new[] { elementToRotate }, lp => lp.Rotate(axis, angle));
		/// <summary>Moves each element once, with what follows it (assembly members, hosted instances).</summary>
		private static void Apply(Document document, IEnumerable<ElementId> ids, Action<LocationPoint> act)
		{
			var done = new HashSet<Element>();
			void Visit(Element e)
			{
				if (e == null || !done.Add(e)) return;
				if (e.Location is LocationPoint lp) act(lp);
				foreach (var f in e.Dependents()) Visit(f);
			}
			foreach (var id in ids)
			{
				Element e = document.GetElement(id) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The element does not exist in the document.");
				Visit(e);
			}
		}
	}

	/// <summary>The stand-in has no geometry to cut: it checks the arguments, as the host does.</summary>
	public static partial class InstanceVoidCutUtils
	{
		public static void AddInstanceVoidCut(Document document, Element element, Element cuttingInstance)
		{
			if (!(cuttingInstance is FamilyInstance) || element == null || element == cuttingInstance || !element.IsValidObject || !cuttingInstance.IsValidObject)
				throw new Autodesk.Revit.Exceptions.ArgumentException("The element cannot be cut by the cutting instance.");
		}
	}

	/// <summary>Named by the add-in in a using static only.</summary>
	public enum DisplayUnit { }

	public partial interface IExportContext
	{
	}

	public partial class CustomExporter : IDisposable
	{
		private readonly Document _document;
		public CustomExporter(Document document, IExportContext context) { _document = document; }
		public bool IncludeGeometricObjects { get; set; } = true;
		public bool ShouldStopOnError { get; set; } = true;
		/// <summary>The stand-in has no geometry to walk: exporting a view calls nothing on the context.</summary>
		public void Export(View view)
		{
			if (view == null || view.Document != _document)
				throw new Autodesk.Revit.Exceptions.ArgumentException("The view does not belong to the exporter's document.");
		}
		public void Dispose() { }
	}
}

namespace Autodesk.Revit.Creation
{
	using Autodesk.Revit.DB;
	using Autodesk.Revit.DB.Structure;

	public partial class Document
	{
		private readonly Autodesk.Revit.DB.Document _document;
		internal Document(Autodesk.Revit.DB.Document document) { _document = document; }

		public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType) =>
			Place(symbol, location, level, null);
		public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, StructuralType structuralType) =>
			Place(symbol, location, null, null);

		/// <summary>The structural type is not kept: the stand-in places non-structural families only.</summary>
		private FamilyInstance Place(FamilySymbol symbol, XYZ location, Level level, Element host)
		{
			if (symbol == null || symbol.Document != _document || !symbol.IsValidObject)
				throw new Autodesk.Revit.Exceptions.ArgumentException("The symbol is not in this document.");
			if (!symbol.IsActive)
				throw new Autodesk.Revit.Exceptions.ArgumentException("The symbol is not active.");
			var instance = new FamilyInstance(symbol, location, level, host);
			return _document.Add(instance);
		}
	}
}

namespace Autodesk.Revit.DB
{
	/// <summary>Named by the add-in in a using alias only.</summary>
	public partial class Dimension : Element
	{
		private Dimension(Document document) : base(document, null, null) { }
	}
}

namespace Autodesk.Revit.DB.Analytical
{
	/// <summary>The add-in only imports this namespace.</summary>
	public abstract partial class AnalyticalModel : Element
	{
		private AnalyticalModel(Document document) : base(document, null, null) { }
	}
}
