// Plain stand-in for the host's API: extensible storage (Autodesk.Revit.DB.ExtensibleStorage) and global
// parameters, only the members the add-in calls. Schemas live for the process, as in the host's session;
// entities are copied into the element on SetEntity and out of it on GetEntity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
	public enum AccessLevel { Public = 1 }

	public partial class FieldBuilder
	{
		internal FieldBuilder(string name, Type valueType) { Name = name; ValueType = valueType; }
		internal string Name { get; }
		internal Type ValueType { get; }
	}

	public partial class SchemaBuilder
	{
		private static readonly Type[] Simple = { typeof(bool), typeof(short), typeof(int), typeof(float), typeof(double), typeof(string), typeof(Guid), typeof(ElementId), typeof(XYZ), typeof(byte) };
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
		/// <summary>Access levels keep other add-ins out; the stand-in runs only this one, so they change nothing.</summary>
		public SchemaBuilder SetReadAccessLevel(AccessLevel readAccessLevel) => this;
		public SchemaBuilder SetWriteAccessLevel(AccessLevel writeAccessLevel) => this;

		private static bool AcceptableName(string name) => name != null && Regex.IsMatch(name, "^[A-Za-z_][A-Za-z0-9_]*$");

		public FieldBuilder AddSimpleField(string fieldName, Type fieldType)
		{
			if (!AcceptableName(fieldName))
				throw new Autodesk.Revit.Exceptions.ArgumentException("The field name is not a valid identifier.");
			if (_fields.Any(f => f.Name == fieldName))
				throw new Autodesk.Revit.Exceptions.ArgumentException("A field with this name already exists.");
			if (!Simple.Contains(fieldType))
				throw new Autodesk.Revit.Exceptions.ArgumentException("The field type is not supported.");
			var builder = new FieldBuilder(fieldName, fieldType);
			_fields.Add(builder);
			return builder;
		}
		public Schema Finish()
		{
			if (_name == null)
				throw new Autodesk.Revit.Exceptions.InvalidOperationException("The schema name is not set.");
			return Schema.Register(new Schema(_guid, _fields));
		}
	}

	public partial class Schema
	{
		private static readonly Dictionary<Guid, Schema> Registry = new Dictionary<Guid, Schema>();
		private readonly List<FieldBuilder> _fields;
		internal Schema(Guid guid, IEnumerable<FieldBuilder> fields)
		{
			GUID = guid;
			_fields = fields.ToList();
		}
		internal static Schema Register(Schema schema)
		{
			lock (Registry) Registry.Add(schema.GUID, schema);
			return schema;
		}
		public Guid GUID { get; }
		public static Schema Lookup(Guid guid) { lock (Registry) return Registry.TryGetValue(guid, out var s) ? s : null; }
		internal FieldBuilder GetField(string fieldName) => _fields.FirstOrDefault(f => f.Name == fieldName);
	}

	public partial class Entity
	{
		private readonly Dictionary<string, object> _values;
		public Entity() { }
		public Entity(Schema schema)
		{
			Schema = schema ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The input argument \"schema\" of function is null.");
			_values = new Dictionary<string, object>();
		}
		/// <summary>Field values are simple values, so a copy of the table is a full copy.</summary>
		internal Entity(Entity other) { Schema = other.Schema; _values = new Dictionary<string, object>(other._values); }
		public Schema Schema { get; }
		public bool IsValid() => Schema != null;

		public void Set<FieldType>(string fieldName, FieldType value)
		{
			CheckType<FieldType>(fieldName);
			if (value == null)
				throw new Autodesk.Revit.Exceptions.ArgumentException("The input argument \"value\" of function is null.");
			_values[fieldName] = value;
		}
		/// <summary>An unset field reads as the host's default: empty string, zero.</summary>
		public FieldType Get<FieldType>(string fieldName)
		{
			CheckType<FieldType>(fieldName);
			if (_values.TryGetValue(fieldName, out var v))
				return (FieldType)v;
			return typeof(FieldType) == typeof(string) ? (FieldType)(object)"" : default(FieldType);
		}
		private void CheckType<FieldType>(string fieldName)
		{
			if (!IsValid())
				throw new Autodesk.Revit.Exceptions.InvalidOperationException("The entity is not valid.");
			FieldBuilder field = Schema.GetField(fieldName) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The schema has no field named " + fieldName + ".");
			if (typeof(FieldType) != field.ValueType)
				throw new Autodesk.Revit.Exceptions.InvalidOperationException("The field's type is " + field.ValueType.Name + ", not " + typeof(FieldType).Name + ".");
		}
	}
}

namespace Autodesk.Revit.DB
{
	public enum ParameterType { Text = 1 }

	public abstract partial class ParameterValue
	{
	}
	public partial class StringParameterValue : ParameterValue
	{
		public StringParameterValue(string value) { Value = value; }
		public string Value { get; }
	}

	/// <summary>A text global parameter, the only kind the add-in makes.</summary>
	public partial class GlobalParameter : Element
	{
		private string _value = "";
		private GlobalParameter(Document document, string name) : base(document, name, null) { }
		/// <summary>
		/// The datatype argument is ignored: every global parameter this stub creates holds text,
		/// whereas the host creates a parameter of the type it is given.
		/// </summary>
		public static GlobalParameter Create(Document document, string name, ParameterType datatype)
		{
			if (GlobalParametersManager.FindByName(document, name) != ElementId.InvalidElementId)
				throw new Autodesk.Revit.Exceptions.ArgumentException("A global parameter with this name already exists in the document.");
			return document.Add(new GlobalParameter(document, name));
		}
		public ParameterValue GetValue() => new StringParameterValue(_value);
		public void SetValue(ParameterValue value)
		{
			if (!(value is StringParameterValue text))
				throw new Autodesk.Revit.Exceptions.ArgumentException("The value's type does not match the global parameter's type.");
			var old = _value;
			Document.Change(() => _value = old);
			_value = text.Value;
		}
	}

	public static partial class GlobalParametersManager
	{
		public static ElementId FindByName(Document document, string name) =>
			document.Elements.OfType<GlobalParameter>().FirstOrDefault(g => g.Name == name)?.Id ?? ElementId.InvalidElementId;
	}
}

namespace Autodesk.Revit.DB.Structure
{
	public enum StructuralType { NonStructural = 0 }
}
