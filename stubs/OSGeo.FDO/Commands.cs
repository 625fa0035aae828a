// Stand-in for OSGeo FDO: command types, the select, insert and schema commands and the feature reader.
using System;
using System.Collections.ObjectModel;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Schema;

namespace OSGeo.FDO.Commands
{
    /// <summary>
    /// Kind of command made by <see cref="Connections.IConnection.CreateCommand"/>.
    /// </summary>
    public enum CommandType
    {
        CommandType_Select,
        CommandType_Insert,
        CommandType_DescribeSchema,
        CommandType_ApplySchema
    }

    /// <summary>
    /// Base of all commands.
    /// </summary>
    public interface ICommand : IDisposable
    {
    }

    /// <summary>
    /// A property name with the value to write.
    /// </summary>
    public class PropertyValue
    {
        /// <summary>
        /// Pairs a property name with a value.
        /// </summary>
        public PropertyValue(string name, ValueExpression value)
        {
            Name = new Identifier(name);
            Value = value;
        }

        /// <summary>
        /// The property.
        /// </summary>
        public Identifier Name { get; set; }

        /// <summary>
        /// The value; null writes a null.
        /// </summary>
        public ValueExpression Value { get; set; }
    }

    /// <summary>
    /// The values of an insert.
    /// </summary>
    public class PropertyValueCollection : Collection<PropertyValue>
    {
    }
}

namespace OSGeo.FDO.Commands.Feature
{
    /// <summary>
    /// Reads features one by one; the getters read the current feature.
    /// </summary>
    public interface IFeatureReader : IDisposable
    {
        /// <summary>
        /// Moves to the next feature; false at the end.
        /// </summary>
        bool ReadNext();

        /// <summary>
        /// Whether the property has no value.
        /// </summary>
        bool IsNull(string name);

        /// <summary>
        /// The geometry as FGF bytes (WKB in this stand-in).
        /// </summary>
        byte[] GetGeometry(string name);

        /// <summary>The value of a data property; throws when it is null.</summary>
        bool GetBoolean(string name);

        /// <summary>The value of a data property.</summary>
        byte GetByte(string name);

        /// <summary>The value of a data property.</summary>
        DateTime GetDateTime(string name);

        /// <summary>The value of a data property.</summary>
        double GetDouble(string name);

        /// <summary>The value of a data property.</summary>
        short GetInt16(string name);

        /// <summary>The value of a data property.</summary>
        int GetInt32(string name);

        /// <summary>The value of a data property.</summary>
        long GetInt64(string name);

        /// <summary>The value of a data property.</summary>
        float GetSingle(string name);

        /// <summary>The value of a data property.</summary>
        string GetString(string name);

        /// <summary>
        /// A BLOB or CLOB value.
        /// </summary>
        LOBValue GetLOB(string name);

        /// <summary>
        /// Releases the reader.
        /// </summary>
        void Close();
    }

    /// <summary>
    /// Selects the features of one class.
    /// </summary>
    public interface ISelect : ICommand
    {
        /// <summary>
        /// Names the class to read.
        /// </summary>
        void SetFeatureClassName(string value);

        /// <summary>
        /// Restricts the features read; null reads all.
        /// </summary>
        Filter.Filter Filter { get; set; }

        /// <summary>
        /// Properties to read; empty reads all.
        /// </summary>
        IdentifierCollection PropertyNames { get; }

        /// <summary>
        /// Runs the select.
        /// </summary>
        IFeatureReader Execute();
    }

    /// <summary>
    /// Adds one feature to a class.
    /// </summary>
    public interface IInsert : ICommand
    {
        /// <summary>
        /// Names the class to write to.
        /// </summary>
        void SetFeatureClassName(string value);

        /// <summary>
        /// The values of the new feature.
        /// </summary>
        PropertyValueCollection PropertyValues { get; }

        /// <summary>
        /// Writes the feature; the reader holds its identity.
        /// </summary>
        IFeatureReader Execute();
    }
}

namespace OSGeo.FDO.Commands.Schema
{
    /// <summary>
    /// Reads the schemas of the data store.
    /// </summary>
    public interface IDescribeSchema : ICommand
    {
        /// <summary>
        /// Describes the store.
        /// </summary>
        FeatureSchemaCollection Execute();
    }

    /// <summary>
    /// Creates the classes of a schema in the data store.
    /// </summary>
    public interface IApplySchema : ICommand
    {
        /// <summary>
        /// The schema to apply.
        /// </summary>
        FeatureSchema FeatureSchema { get; set; }

        /// <summary>
        /// Applies the schema.
        /// </summary>
        void Execute();
    }
}
