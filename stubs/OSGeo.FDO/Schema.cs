// Stand-in for OSGeo FDO: schemas, classes and property definitions.
using System;
using System.Collections.ObjectModel;

namespace OSGeo.FDO.Schema
{
    /// <summary>
    /// Data type of a data property.
    /// </summary>
    public enum DataType
    {
        DataType_Boolean,
        DataType_Byte,
        DataType_DateTime,
        DataType_Decimal,
        DataType_Double,
        DataType_Int16,
        DataType_Int32,
        DataType_Int64,
        DataType_Single,
        DataType_String,
        DataType_BLOB,
        DataType_CLOB
    }

    /// <summary>
    /// Kind of a class definition.
    /// </summary>
    public enum ClassType
    {
        ClassType_Class,
        ClassType_FeatureClass
    }

    /// <summary>
    /// Geometry kinds of a geometric property; <see cref="GeometricPropertyDefinition.GeometryTypes"/> holds a bitwise or of them.
    /// </summary>
    public enum GeometricType
    {
        GeometricType_Point = 1,
        GeometricType_Curve = 2,
        GeometricType_Surface = 4
    }

    /// <summary>
    /// Base of every named schema element.
    /// </summary>
    public abstract class SchemaElement
    {
        protected SchemaElement(string name, string description)
        {
            Name = name;
            Description = description;
        }

        /// <summary>
        /// The element name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The element description.
        /// </summary>
        public string Description { get; set; }
    }

    /// <summary>
    /// A list of schema elements that can also be searched by name.
    /// </summary>
    public class SchemaElementCollection<T> : Collection<T> where T : SchemaElement
    {
        /// <summary>
        /// Index of the element with this name, or -1.
        /// </summary>
        public int IndexOf(string name)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name == name)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// A feature schema: a named set of classes.
    /// </summary>
    public class FeatureSchema : SchemaElement
    {
        /// <summary>
        /// Creates an empty schema.
        /// </summary>
        public FeatureSchema(string name, string description)
            : base(name, description)
        {
            Classes = new ClassCollection();
        }

        /// <summary>
        /// The classes of the schema.
        /// </summary>
        public ClassCollection Classes { get; private set; }
    }

    /// <summary>
    /// The schemas of a data store.
    /// </summary>
    public class FeatureSchemaCollection : SchemaElementCollection<FeatureSchema>
    {
    }

    /// <summary>
    /// The classes of a schema.
    /// </summary>
    public class ClassCollection : SchemaElementCollection<ClassDefinition>
    {
    }

    /// <summary>
    /// Properties of a class.
    /// </summary>
    public class PropertyDefinitionCollection : SchemaElementCollection<PropertyDefinition>
    {
    }

    /// <summary>
    /// Data properties of a class, e.g. its identity.
    /// </summary>
    public class DataPropertyDefinitionCollection : SchemaElementCollection<DataPropertyDefinition>
    {
    }

    /// <summary>
    /// A class: its properties and identity.
    /// </summary>
    public abstract class ClassDefinition : SchemaElement
    {
        protected ClassDefinition(string name, string description)
            : base(name, description)
        {
            Properties = new PropertyDefinitionCollection();
            IdentityProperties = new DataPropertyDefinitionCollection();
        }

        /// <summary>
        /// The kind of class.
        /// </summary>
        public abstract ClassType ClassType { get; }

        /// <summary>
        /// All properties, identity and geometry included.
        /// </summary>
        public PropertyDefinitionCollection Properties { get; private set; }

        /// <summary>
        /// The properties that identify an instance (also listed in <see cref="Properties"/>).
        /// </summary>
        public DataPropertyDefinitionCollection IdentityProperties { get; private set; }
    }

    /// <summary>
    /// A class whose instances have a geometry.
    /// </summary>
    public class FeatureClass : ClassDefinition
    {
        /// <summary>
        /// Creates an empty feature class.
        /// </summary>
        public FeatureClass(string name, string description)
            : base(name, description)
        {
        }

        /// <summary>
        /// Always <see cref="ClassType.ClassType_FeatureClass"/>.
        /// </summary>
        public override ClassType ClassType
        {
            get { return ClassType.ClassType_FeatureClass; }
        }

        /// <summary>
        /// The main geometry property (also listed in <see cref="ClassDefinition.Properties"/>).
        /// </summary>
        public GeometricPropertyDefinition GeometryProperty { get; set; }
    }

    /// <summary>
    /// Base of property definitions.
    /// </summary>
    public abstract class PropertyDefinition : SchemaElement
    {
        protected PropertyDefinition(string name, string description)
            : base(name, description)
        {
        }
    }

    /// <summary>
    /// A property holding a value of a <see cref="Schema.DataType"/>.
    /// </summary>
    public class DataPropertyDefinition : PropertyDefinition
    {
        /// <summary>
        /// Creates a string property.
        /// </summary>
        public DataPropertyDefinition(string name, string description)
            : base(name, description)
        {
            DataType = DataType.DataType_String;
            Nullable = true;
        }

        /// <summary>
        /// The value type.
        /// </summary>
        public DataType DataType { get; set; }

        /// <summary>
        /// Maximum length of a string value; 0 for the provider's default.
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// Whether a value may be null.
        /// </summary>
        public bool Nullable { get; set; }

        /// <summary>
        /// Whether the provider makes the value (e.g. a feature id).
        /// </summary>
        public bool IsAutoGenerated { get; set; }

        /// <summary>
        /// Whether the value can't be written.
        /// </summary>
        public bool ReadOnly { get; set; }
    }

    /// <summary>
    /// A property holding a geometry.
    /// </summary>
    public class GeometricPropertyDefinition : PropertyDefinition
    {
        /// <summary>
        /// Creates a geometry property that accepts points, curves and surfaces.
        /// </summary>
        public GeometricPropertyDefinition(string name, string description)
            : base(name, description)
        {
            GeometryTypes = (int)(GeometricType.GeometricType_Point | GeometricType.GeometricType_Curve | GeometricType.GeometricType_Surface);
        }

        /// <summary>
        /// Bitwise or of <see cref="GeometricType"/> values.
        /// </summary>
        public int GeometryTypes { get; set; }

        /// <summary>
        /// Whether the geometry has Z values.
        /// </summary>
        public bool HasElevation { get; set; }

        /// <summary>
        /// Name of the spatial context; the stand-in's shapefile provider names it "EPSG:code".
        /// </summary>
        public string SpatialContextAssociation { get; set; }
    }
}
