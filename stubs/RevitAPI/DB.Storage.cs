// Plain stand-in for the host's API: extensible storage (Autodesk.Revit.DB.ExtensibleStorage) and global
// parameters, only the members the add-in calls. Schemas live for the process, as in the host's session;
// entities are copied into the element on SetEntity and out of it on GetEntity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
	public enum AccessLevel { Public = 1, Vendor = 2, Application = 3 }

	public partial class FieldBuilder
	{
		internal FieldBuilder(string name, Type valueType, Type containerType) { Name = name; ValueType = valueType; ContainerType = containerType; }
		internal string Name { get; }
		internal Type ValueType { get; }
		internal Type ContainerType { get; }
	}

	public partial class SchemaBuilder
	{
		private static readonly Type[] Simple = { typeof(bool), typeof(short), typeof(int), typeof(float), typeof(double), typeof(string), typeof(Guid), typeof(ElementId), typeof(XYZ), typeof(UV), typeof(byte) };
		private readonly Guid _guid;
		private readonly List<FieldBuilder> _fields = new List<FieldBuilder>();
		private string _name;
		public SchemaBuilder(Guid guid)
		{
			if (Schema.Lookup(guid) != null)
				throw new Autodesk.Revit.Exceptions.ArgumentException("A Schema with this GUID already exists.");
			_guid = guid;
		}
		public SchemaBuilder SetSchemaName(string schemaName)
		{
			if (!AcceptableName(schemaName))
				throw new Autodesk.Revit.Exceptions.ArgumentException("The schema name is not a valid identifier.");
			_name = schemaName;
			return this;
		}
		public SchemaBuilder SetReadAccessLevel(AccessLevel readAccessLevel) { ReadAccess = readAccessLevel; return this; }
		public SchemaBuilder SetWriteAccessLevel(AccessLevel writeAccessLevel) { WriteAccess = writeAccessLevel; return this; }
		public SchemaBuilder SetVendorId(string vendorId) { VendorId = vendorId; return this; }
		internal AccessLevel ReadAccess { get; private set; } = AccessLevel.Public;
		internal AccessLevel WriteAccess { get; private set; } = AccessLevel.Public;
		internal string VendorId { get; private set; }

		private static bool AcceptableName(string name) => name != null && Regex.IsMatch(name, "^[A-Za-z_][A-Za-z0-9_]*$");

		public FieldBuilder AddSimpleField(string fieldName, Type fieldType) => AddField(fieldName, fieldType, null);
		public FieldBuilder AddArrayField(string fieldName, Type fieldType) => AddField(fieldName, fieldType, typeof(IList<>));
		private FieldBuilder AddField(string fieldName, Type fieldType, Type container)
		{
			if (!AcceptableName(fieldName))
				throw new Autodesk.Revit.Exceptions.ArgumentException("The field name is not a valid identifier.");
			if (_fields.Any(f => f.Name == fieldName))
				throw new Autodesk.Revit.Exceptions.ArgumentException("A field with this name already exists.");
			if (!Simple.Contains(fieldType))
				throw new Autodesk.Revit.Exceptions.ArgumentException("The field type is not supported.");
			var builder = new FieldBuilder(fieldName, fieldType, container);
			_fields.Add(builder);
			return builder;
		}
		public Schema Finish()
		{
			if (_name == null)
				throw new Autodesk.Revit.Exceptions.InvalidOperationException("The schema name is not set.");
			return Schema.Register(new Schema(_guid, _name, this, _fields));
		}
	}

	public partial class Field
	{
		internal Field(Schema schema, FieldBuilder builder)
		{
			Schema = schema; FieldName = builder.Name; ValueType = builder.ValueType; ContainerType = builder.ContainerType;
		}
		public Schema Schema { get; }
		public string FieldName { get; }
		public Type ValueType { get; }
		internal Type ContainerType { get; }
		/// <summary>The type Entity.Get/Set take for this field: T for a simple field, IList&lt;T&gt; for an array.</summary>
		internal Type AccessType => ContainerType == null ? ValueType : typeof(IList<>).MakeGenericType(ValueType);
	}

	public partial class Schema
	{
		private static readonly Dictionary<Guid, Schema> Registry = new Dictionary<Guid, Schema>();
		private readonly List<Field> _fields;
		internal Schema(Guid guid, string name, SchemaBuilder builder, IEnumerable<FieldBuilder> fields)
		{
			GUID = guid; SchemaName = name; ReadAccessLevel = builder.ReadAccess; WriteAccessLevel = builder.WriteAccess;
			VendorId = builder.VendorId;
			_fields = fields.Select(f => new Field(this, f)).ToList();
		}
		internal static Schema Register(Schema schema)
		{
			lock (Registry) Registry.Add(schema.GUID, schema);
			return schema;
		}
		public Guid GUID { get; }
		public string SchemaName { get; }
		public string VendorId { get; }
		public AccessLevel ReadAccessLevel { get; }
		public AccessLevel WriteAccessLevel { get; }
		public static Schema Lookup(Guid guid) { lock (Registry) return Registry.TryGetValue(guid, out var s) ? s : null; }
		public Field GetField(string fieldName) => _fields.FirstOrDefault(f => f.FieldName == fieldName);
	}

	public partial class Entity
	{
		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
		public Entity() { }
		public Entity(Schema schema) { Schema = schema ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException(nameof(schema)); }
		internal Entity(Entity other)
		{
			Schema = other.Schema;
			foreach (var kv in other._values)
				_values[kv.Key] = kv.Value is System.Collections.IList list ? Copy(list) : kv.Value;
		}
		private static object Copy(System.Collections.IList list)
		{
			var copy = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(list.GetType().GetGenericArguments().FirstOrDefault() ?? list.GetType().GetElementType()));
			foreach (var item in list) copy.Add(item);
			return copy;
		}
		public Schema Schema { get; }
		public bool IsValid() => Schema != null;

		public void Set<FieldType>(string fieldName, FieldType value) => Set(FieldOf(fieldName), value);
		public void Set<FieldType>(Field field, FieldType value)
		{
			CheckType<FieldType>(field);
			if (value == null)
				throw new Autodesk.Revit.Exceptions.ArgumentNullException(nameof(value));
			_values[field.FieldName] = value is System.Collections.IList list ? Copy(list) : value;
		}
		public FieldType Get<FieldType>(string fieldName) => Get<FieldType>(FieldOf(fieldName));
		/// <summary>An unset field reads as the host's default: empty string, empty list, zero.</summary>
		public FieldType Get<FieldType>(Field field)
		{
			CheckType<FieldType>(field);
			if (_values.TryGetValue(field.FieldName, out var v))
				return v is System.Collections.IList list ? (FieldType)Copy(list) : (FieldType)v;
			if (typeof(FieldType) == typeof(string)) return (FieldType)(object)"";
			if (field.ContainerType != null) return (FieldType)Activator.CreateInstance(typeof(List<>).MakeGenericType(field.ValueType));
			return default(FieldType);
		}
		private Field FieldOf(string fieldName)
		{
			if (!IsValid())
				throw new Autodesk.Revit.Exceptions.InvalidOperationException("The entity is not valid.");
			return Schema.GetField(fieldName) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The schema has no field named " + fieldName + ".");
		}
		private static void CheckType<FieldType>(Field field)
		{
			if (typeof(FieldType) != field.AccessType)
				throw new Autodesk.Revit.Exceptions.InvalidOperationException("The field's type is " + field.AccessType.Name + ", not " + typeof(FieldType).Name + ".");
		}
	}
}

namespace Autodesk.Revit.DB
{
	public enum ParameterType { Invalid = 0, Text = 1, Integer = 2, Number = 3, Length = 4, YesNo = 10 }

	public abstract partial class ParameterValue
	{
		internal abstract ParameterType Type { get; }
		internal abstract ParameterValue Copy();
	}
	public partial class StringParameterValue : ParameterValue
	{
		public StringParameterValue() { Value = ""; }
		public StringParameterValue(string value) { Value = value; }
		public string Value { get; set; }
		internal override ParameterType Type => ParameterType.Text;
		internal override ParameterValue Copy() => new StringParameterValue(Value);
	}
	public partial class DoubleParameterValue : ParameterValue
	{
		public DoubleParameterValue() { }
		public DoubleParameterValue(double value) { Value = value; }
		public double Value { get; set; }
		internal override ParameterType Type => ParameterType.Number;
		internal override ParameterValue Copy() => new DoubleParameterValue(Value);
	}
	public partial class IntegerParameterValue : ParameterValue
	{
		public IntegerParameterValue() { }
		public IntegerParameterValue(int value) { Value = value; }
		public int Value { get; set; }
		internal override ParameterType Type => ParameterType.Integer;
		internal override ParameterValue Copy() => new IntegerParameterValue(Value);
	}

	public partial class GlobalParameter : Element
	{
		private ParameterValue _value;
		private GlobalParameter(Document document, string name, ParameterType type) : base(document, name, null)
		{
			ParameterType = type;
			_value = type == ParameterType.Text ? new StringParameterValue()
				: type == ParameterType.Integer || type == ParameterType.YesNo ? (ParameterValue)new IntegerParameterValue()
				: new DoubleParameterValue();
		}
		internal ParameterType ParameterType { get; }
		public static GlobalParameter Create(Document document, string name, ParameterType datatype)
		{
			if (!GlobalParametersManager.IsUniqueName(document, name))
				throw new Autodesk.Revit.Exceptions.ArgumentException("A global parameter with this name already exists in the document.");
			return document.Add(new GlobalParameter(document, name, datatype));
		}
		public ParameterValue GetValue() => _value.Copy();
		public void SetValue(ParameterValue value)
		{
			if (value == null || value.Type != _value.Type)
				throw new Autodesk.Revit.Exceptions.ArgumentException("The value's type does not match the global parameter's type.");
			var old = _value;
			Document.Change(() => _value = old);
			_value = value.Copy();
		}
	}

	public static partial class GlobalParametersManager
	{
		public static ElementId FindByName(Document document, string name) =>
			document.Elements.OfType<GlobalParameter>().FirstOrDefault(g => g.Name == name)?.Id ?? ElementId.InvalidElementId;
		public static bool IsUniqueName(Document document, string name) => FindByName(document, name) == ElementId.InvalidElementId;
	}
}

namespace Autodesk.Revit.DB.Structure
{
	public enum StructuralType { NonStructural = 0, Beam = 1, Brace = 2, Column = 3, Footing = 4, UnknownFraming = 5 }
}
