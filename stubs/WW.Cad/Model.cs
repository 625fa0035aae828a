// Stand-in for CadLib's WW.Cad.Model: a drawing holds layers and entities; the entities live in
// Entities.cs.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WW.Cad.Drawing;
using WW.Cad.Drawing.DrawContext;
using WW.Cad.Model.Entities;

namespace WW.Cad.Model
{
    /// <summary>The DXF version a model is written as.</summary>
    public enum DxfVersion
    {
        AutoCad2000
    }

    /// <summary>An entity or layer colour: by layer, or a true RGB colour.</summary>
    public struct EntityColor
    {
        private readonly bool _hasRgb;

        /// <summary>The colour as 0xRRGGBB; 0 when by layer.</summary>
        public int Rgb { get; }

        /// <summary>True when the entity takes its layer's colour (the default).</summary>
        public bool IsByLayer => !_hasRgb;

        public static EntityColor ByLayer => default(EntityColor);

        private EntityColor(int rgb)
        {
            _hasRgb = true;
            Rgb = rgb & 0xFFFFFF;
        }

        /// <summary>A true colour from its components.</summary>
        public static EntityColor CreateFromRgb(byte r, byte g, byte b)
        {
            return new EntityColor((r << 16) | (g << 8) | b);
        }

        internal static EntityColor FromRgb(int rgb)
        {
            return new EntityColor(rgb);
        }
    }

    /// <summary>A named layer with a colour (white unless set).</summary>
    public class DxfLayer
    {
        public string Name { get; set; }

        public EntityColor Color { get; set; } = EntityColor.CreateFromRgb(255, 255, 255);

        public DxfLayer(string name)
        {
            Name = name;
        }
    }

    /// <summary>Layers by name (names compare case-insensitively, as in DXF).</summary>
    public class DxfLayerCollection : KeyedCollection<string, DxfLayer>
    {
        public DxfLayerCollection() : base(System.StringComparer.OrdinalIgnoreCase)
        {
        }

        protected override string GetKeyForItem(DxfLayer item)
        {
            return item.Name;
        }
    }

    /// <summary>The entities of a model; an entity added without a layer goes on layer "0".</summary>
    public class DxfEntityCollection : Collection<DxfEntity>
    {
        private readonly DxfModel _model;

        internal DxfEntityCollection(DxfModel model)
        {
            _model = model;
        }

        public void AddRange(IEnumerable<DxfEntity> entities)
        {
            foreach (var entity in entities)
                Add(entity);
        }

        protected override void InsertItem(int index, DxfEntity item)
        {
            if (item.Layer == null)
                item.Layer = _model.Layers["0"];
            base.InsertItem(index, item);
        }
    }

    /// <summary>A drawing: layers (always holding "0") and entities.</summary>
    public class DxfModel
    {
        public DxfVersion Version { get; set; }

        public DxfLayerCollection Layers { get; } = new DxfLayerCollection();

        public DxfEntityCollection Entities { get; }

        public DxfModel(DxfVersion version)
        {
            Version = version;
            Layers.Add(new DxfLayer("0"));
            Entities = new DxfEntityCollection(this);
        }

        /// <summary>Hands every entity, in order, to the factory as wireframe geometry.</summary>
        public void Draw(Wireframe context, IWireframeGraphicsFactory factory)
        {
            foreach (var entity in Entities)
                entity.Draw(context, factory);
        }
    }
}
