/*
 * Declares a KML object model for XmlSerializer: feature, overlay, container and update classes
 * whose public properties map to KML elements. Constructors pre-fill fields either with new child
 * objects or with the same values named in DefaultValue attributes, so an untouched object omits
 * those defaulted simple elements while its pre-created child objects still appear. XmlInclude
 * attributes list concrete subclasses so properties typed as an abstract base, such as
 * KmlType.Item or the Items1 lists, can hold any of them. Choice identifiers let one property be
 * written under several element names.
 */
using System.Xml.Serialization;
using System.ComponentModel;
using System.Xml;
using System.Collections.Generic;

namespace Core.Utils.NetTopologySuite.IO.KML
{
	/// <summary>
	/// XmlInclude lets the serializer accept any of these subclasses wherever FeatureType is the
	/// declared type, writing an xsi:type to mark the concrete class.
	/// </summary>
	[XmlInclude( typeof( FolderType ) )]
	[XmlInclude( typeof( DocumentType ) )]
	[XmlInclude( typeof( OverlayType ) )]
	[XmlInclude( typeof( ScreenOverlayType ) )]
	[XmlInclude( typeof( GroundOverlayType ) )]
	[XmlInclude( typeof( NetworkLinkType ) )]
	[XmlInclude( typeof( PlacemarkType ) )]
	[XmlInclude( typeof( ContainerType ) )]
	public abstract class FeatureType : ObjectType
	{
		private string nameField;
		private bool visibilityField;
		private bool openField;
		private string addressField;
		private string phoneNumberField;
		private SnippetType snippetField;
		private string descriptionField;
		private LookAtType lookAtField;
		private TimePrimitiveType itemField;
		private string styleUrlField;
		private List<StyleSelectorType> itemsField;
		private RegionType regionField;
		private XmlElement metadataField;

		/// <summary>
		/// Region, LookAt and Snippet start as new objects rather than null, so they are written as
		/// elements unless set to null; visibility and open start true, matching their
		/// DefaultValue, so they are omitted until set false.
		/// </summary>
		public FeatureType()
		{
			this.regionField = new RegionType();
			this.itemsField = new List<StyleSelectorType>();
			this.lookAtField = new LookAtType();
			this.snippetField = new SnippetType();
			this.visibilityField = true;
			this.openField = true;
		}

		public string name
		{
			get { return this.nameField; }
			set { this.nameField = value; }
		}

		/// <summary>
		/// XmlSerializer skips this element while the value equals DefaultValue; keep the attribute
		/// and the constructor value in step, or an untouched object starts writing it.
		/// </summary>
		[DefaultValue( true )]
		public bool visibility
		{
			get { return this.visibilityField; }
			set { this.visibilityField = value; }
		}
        
		[DefaultValue( true )]
		public bool open
		{
			get { return this.openField; }
			set { this.openField = value; }
		}
            
		public string address
		{
			get { return this.addressField; }
			set { this.addressField = value; }
		}
            
		public string phoneNumber
		{
			get { return this.phoneNumberField; }
			set { this.phoneNumberField = value; }
		}

		public SnippetType Snippet
		{
			get { return this.snippetField; }
			set { this.snippetField = value; }
		}

		public string description
		{
			get { return this.descriptionField; }
			set { this.descriptionField = value; }
		}

		public LookAtType LookAt
		{
			get { return this.lookAtField; }
			set { this.lookAtField = value; }
		}

		/// <summary>
		/// Not set by the constructor, so no time element is written until one is assigned.
		/// </summary>
		public TimePrimitiveType Item
		{
			get { return this.itemField; }
			set { this.itemField = value; }
		}

		public string styleUrl
		{
			get { return this.styleUrlField; }
			set { this.styleUrlField = value; }
		}
        
		public List<StyleSelectorType> Items
		{
			get { return this.itemsField; }
			set { this.itemsField = value; }
		}

		public RegionType Region
		{
			get { return this.regionField; }
			set { this.regionField = value; }
		}

		public XmlElement Metadata
		{
			get { return this.metadataField; }
			set { this.metadataField = value; }
		}
		
	}
    

	[XmlInclude( typeof( ScreenOverlayType ) )]
	[XmlInclude( typeof( GroundOverlayType ) )]
	public abstract class OverlayType : FeatureType
	{
		private byte[] colorField;
		private int drawOrderField;
		private LinkType iconField;

		/// <summary>
		/// drawOrder starts at its DefaultValue of 0 and Icon as a new LinkType, so a fresh overlay
		/// writes an Icon element but no drawOrder.
		/// </summary>
		public OverlayType()
		{
			this.iconField = new LinkType();
			this.drawOrderField = 0;
		}

		/// <summary>
		/// hexBinary writes two hex digits per byte, e.g. bytes 0xFF, 0x00, 0x00, 0xFF become
		/// FF0000FF; a null array writes no element.
		/// </summary>
		[XmlElement( DataType = "hexBinary" )]
		public byte[] color
		{
			get { return this.colorField; }
			set { this.colorField = value; }
		}
        
		[DefaultValue( 0 )]
		public int drawOrder
		{
			get { return this.drawOrderField; }
			set { this.drawOrderField = value; }
		}

		public LinkType Icon
		{
			get { return this.iconField; }
			set { this.iconField = value; }
		}
		
	}
    

	public class ScreenOverlayType : OverlayType
	{
		private vec2Type overlayXYField;
		private vec2Type screenXYField;
		private vec2Type rotationXYField;
		private vec2Type sizeField;
		private float rotationField;

		/// <summary>
		/// All four vec2Type positions are created up front, so each is written as an element;
		/// rotation starts at its default 0 and is omitted until changed.
		/// </summary>
		public ScreenOverlayType()
		{
			this.sizeField = new vec2Type();
			this.rotationXYField = new vec2Type();
			this.screenXYField = new vec2Type();
			this.overlayXYField = new vec2Type();
			this.rotationField = 0F;
		}

		public vec2Type overlayXY
		{
			get { return this.overlayXYField; }
			set { this.overlayXYField = value; }
		}

		public vec2Type screenXY
		{
			get { return this.screenXYField; }
			set { this.screenXYField = value; }
		}

		public vec2Type rotationXY
		{
			get { return this.rotationXYField; }
			set { this.rotationXYField = value; }
		}

		public vec2Type size
		{
			get { return this.sizeField; }
			set { this.sizeField = value; }
		}

		[DefaultValue( typeof( float ), "0" )]
		public float rotation
		{
			get { return this.rotationField; }
			set { this.rotationField = value; }
		}
		
	}
    

	public class GroundOverlayType : OverlayType
	{
		private double altitudeField;
		private altitudeModeEnum altitudeModeField;
		private LatLonBoxType latLonBoxField;

		/// <summary>
		/// Starts at altitude 0 clamped to the ground, with a new LatLonBox that is written as a
		/// child element.
		/// </summary>
		public GroundOverlayType()
		{
			this.latLonBoxField = new LatLonBoxType();
			this.altitudeField = 0D;
			this.altitudeModeField = altitudeModeEnum.clampToGround;
		}

		[DefaultValue( 0 )]
		public double altitude
		{
			get { return this.altitudeField; }
			set { this.altitudeField = value; }
		}

		[DefaultValue( altitudeModeEnum.clampToGround )]
		public altitudeModeEnum altitudeMode
		{
			get { return this.altitudeModeField; }
			set { this.altitudeModeField = value; }
		}

		public LatLonBoxType LatLonBox
		{
			get { return this.latLonBoxField; }
			set { this.latLonBoxField = value; }
		}
		
	}
    

	public class NetworkLinkType : FeatureType
	{
		private bool refreshVisibilityField;
		private bool flyToViewField;
		private LinkType item1Field;
		private Item1ChoiceType item1ElementNameField;

		/// <summary>
		/// Item1 starts as a new LinkType, so a NetworkLink carries a link child unless Item1 is
		/// set to null; both flags start false and are omitted while false.
		/// </summary>
		public NetworkLinkType()
		{
			this.item1Field = new LinkType();
			this.refreshVisibilityField = false;
			this.flyToViewField = false;
		}

		[DefaultValue( false )]
		public bool refreshVisibility
		{
			get { return this.refreshVisibilityField; }
			set { this.refreshVisibilityField = value; }
		}

		[DefaultValue( false )]
		public bool flyToView
		{
			get { return this.flyToViewField; }
			set { this.flyToViewField = value; }
		}

		/// <summary>
		/// Both element names map to LinkType, so the serializer picks Link or Url from
		/// Item1ElementName when writing and records which name it met when reading.
		/// </summary>
		[XmlElement( "Link", typeof( LinkType ) )]
		[XmlElement( "Url", typeof( LinkType ) )]
		[XmlChoiceIdentifier( "Item1ElementName" )]
		public LinkType Item1
		{
			get { return this.item1Field; }
			set { this.item1Field = value; }
		}
        
		/// <summary>
		/// XmlIgnore keeps the selector itself out of the XML; its value must name one of the
		/// choices listed on Item1.
		/// </summary>
		[XmlIgnore]
		public Item1ChoiceType Item1ElementName
		{
			get { return this.item1ElementNameField; }
			set { this.item1ElementNameField = value; }
		}
		
	}

	public class PlacemarkType : FeatureType
	{
		private GeometryType item1Field;

		/// <summary>
		/// Null until assigned, so a Placemark without geometry writes no geometry element.
		/// </summary>
		public GeometryType Item1
		{
			get { return this.item1Field; }
			set { this.item1Field = value; }
		}
		
	}

	[XmlInclude( typeof( DocumentType ) )]
	[XmlInclude( typeof( FolderType ) )]
	public abstract class ContainerType : FeatureType
	{
		
		/// <summary>
		/// Abstract with an empty protected constructor; the subclasses named in its XmlInclude
		/// list each add their own Items1 list.
		/// </summary>
		protected ContainerType()
		{
		}
	}

	public class FolderType : ContainerType
	{
		private List<FeatureType> items1Field;

		public FolderType()
		{
			this.items1Field = new List<FeatureType>();
		}

		/// <summary>
		/// Typing the list as FeatureType lets a folder nest folders, documents, placemarks and
		/// overlays, each written with its concrete type through the XmlInclude list on
		/// FeatureType.
		/// </summary>
		public List<FeatureType> Items1
		{
			get { return this.items1Field; }
			set { this.items1Field = value; }
		}
		
	}

	public class DocumentType : ContainerType
	{
		private List<FeatureType> items1Field;

		public DocumentType()
		{
			this.items1Field = new List<FeatureType>();
		}

		public List<FeatureType> Items1
		{
			get { return this.items1Field; }
			set { this.items1Field = value; }
		}
		
	}

	public class KmlType
	{
		private NetworkLinkControlType networkLinkControlField;
		private FeatureType itemField;

		/// <summary>
		/// NetworkLinkControl is created eagerly and so is written by default, while the top-level
		/// Item feature starts null.
		/// </summary>
		public KmlType()
		{
			this.networkLinkControlField = new NetworkLinkControlType();
		}

		public NetworkLinkControlType NetworkLinkControl
		{
			get { return this.networkLinkControlField; }
			set { this.networkLinkControlField = value; }
		}

		public FeatureType Item
		{
			get { return this.itemField; }
			set { this.itemField = value; }
		}
		
	}

	public class UpdateType
	{
		private string targetHrefField;

		private List<object> itemsField;

		public UpdateType()
		{
			this.itemsField = new List<object>();
		}

		public string targetHref
		{
			get { return this.targetHrefField; }
			set { this.targetHrefField = value; }
		}

		public List<object> Items
		{
			get { return this.itemsField; }
			set { this.itemsField = value; }
		}
		
	}

	/// <summary>
	/// ItemsElementName runs parallel to Items: entry i names the element for Items[i], so both
	/// arrays need the same count and order.
	/// </summary>
	public class ChangeType
	{
		private ObjectType[] itemsField;
		private ItemsChoiceType[] itemsElementNameField;

		/// <summary>
		/// Both arrays start empty, so their parallel counts match at zero; grow them together when
		/// adding items.
		/// </summary>
		public ChangeType()
		{
			this.itemsElementNameField = new ItemsChoiceType[0];
			this.itemsField = new ObjectType[0];
		}

		/// <summary>
		/// Each attribute pairs an element name with the concrete type it holds; the name actually
		/// written for Items[i] comes from ItemsElementName[i].
		/// </summary>
		[XmlElement( "Document", typeof( DocumentType ) )]
		[XmlElement( "Folder", typeof( FolderType ) )]
		[XmlElement( "GroundOverlay", typeof( GroundOverlayType ) )]
		[XmlElement( "LatLonBox", typeof( LatLonBoxType ) )]
		[XmlElement( "Link", typeof( LinkType ) )]
		[XmlElement( "LookAt", typeof( LookAtType ) )]
		[XmlElement( "NetworkLink", typeof( NetworkLinkType ) )]
		[XmlElement( "Placemark", typeof( PlacemarkType ) )]
		[XmlElement( "Region", typeof( RegionType ) )]
		[XmlElement( "ScreenOverlay", typeof( ScreenOverlayType ) )]
		[XmlChoiceIdentifier( "ItemsElementName" )]
		public ObjectType[] Items
		{
			get { return this.itemsField; }
			set { this.itemsField = value; }
		}

		[XmlIgnore]
		public ItemsChoiceType[] ItemsElementName
		{
			get { return this.itemsElementNameField; }
			set { this.itemsElementNameField = value; }
		}
		
	}

	public class CreateType
	{
		private FolderType folderField;

		/// <summary>
		/// The Folder is pre-created, so a Create element carries a Folder child unless it is
		/// replaced with null.
		/// </summary>
		public CreateType()
		{
			this.folderField = new FolderType();
		}

		public FolderType Folder
		{
			get { return this.folderField; }
			set { this.folderField = value; }
		}
		
	}

	public class DeleteType
	{
		private List<FeatureType> itemsField;

		public DeleteType()
		{
			this.itemsField = new List<FeatureType>();
		}

		public List<FeatureType> Items
		{
			get { return this.itemsField; }
			set { this.itemsField = value; }
		}

	}

	public class ReplaceType
	{
		private FeatureType itemField;

		/// <summary>
		/// Starts null, so nothing is written for it until a feature is assigned.
		/// </summary>
		public FeatureType Item
		{
			get { return this.itemField; }
			set { this.itemField = value; }
		}

	}

}
