using System;
using System.Collections.Generic;
using LiquidTechnologies.XmlObjects.Attribution;

namespace LiquidXmlObjectsIODD113.Iodd
{
	#region Complex Type Content Holders
	/// <summary>
	/// Schema definition of type "CollectionT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("CollectionT", "http://www.io-link.com/IODD/2010/10")]
	public class CollectionTCt : LxBase 
	{
		/// <summary>
		/// The base of every collection type; the collections add their own items.
		/// </summary>
		public CollectionTCt()
		{
		}


	}

	/// <summary>
	/// Schema definition of type "ExternalTextDocumentT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("ExternalTextDocumentT", "http://www.io-link.com/IODD/2010/10")]
	public class ExternalTextDocumentTCt : LxBase 
	{
		/// <summary>
		/// Root content of a separate text document; no member of it is read.
		/// </summary>
		public ExternalTextDocumentTCt()
		{
		}


	}

	/// <summary>
	/// Schema definition of type "DocumentInfoT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("DocumentInfoT", "http://www.io-link.com/IODD/2010/10")]
	public class DocumentInfoTCt : LxBase 
	{
		/// <summary>
		/// The document information; no member of it is read.
		/// </summary>
		public DocumentInfoTCt()
		{
		}


	}

	/// <summary>
	/// Schema definition of type "ProfileHeaderT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("ProfileHeaderT", "http://www.io-link.com/IODD/2010/10")]
	public class ProfileHeaderTCt : LxBase 
	{
		/// <summary>
		/// The profile header; no member of it is read.
		/// </summary>
		public ProfileHeaderTCt()
		{
		}


	}

	/// <summary>
	/// Schema definition of type "CommNetworkProfileT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("CommNetworkProfileT", "http://www.io-link.com/IODD/2010/10")]
	public class CommNetworkProfileTCt : LxBase 
	{
		/// <summary>
		/// The communication profile; no member of it is read.
		/// </summary>
		public CommNetworkProfileTCt()
		{
		}


	}

	/// <summary>
	/// Schema definition of type "StampT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("StampT", "http://www.io-link.com/IODD/2010/10")]
	public class StampTCt : LxBase 
	{
		/// <summary>
		/// The checker's stamp; no member of it is read.
		/// </summary>
		public StampTCt()
		{
		}


	}

	/// <summary>
	/// Schema definition of type "ProcessDataRefCollectionT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("ProcessDataRefCollectionT", "http://www.io-link.com/IODD/2010/10")]
	public class ProcessDataRefCollectionTCt : CollectionTCt 
	{
		/// <summary>
		/// Process data display references; no member of it is read.
		/// </summary>
		public ProcessDataRefCollectionTCt()
		{
		}


	}

	/// <summary>
	/// Schema definition of type "TextRefT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("TextRefT", "http://www.io-link.com/IODD/2010/10")]
	public class TextRefTCt : LxBase 
	{
		/// <summary>
		/// A reference to a text of the ExternalTextCollection by its id.
		/// </summary>
		public TextRefTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required textId attribute (schema definition of type 'string')
		/// </summary>
		[LxAttribute("textId", "", LxValueType.Value, XsdType.String, Required = true)]
		public string TextId { get; set; }

	}

	/// <summary>
	/// Schema definition of type "TextDefinitionT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("TextDefinitionT", "http://www.io-link.com/IODD/2010/10")]
	public class TextDefinitionTCt : LxBase 
	{
		/// <summary>
		/// One text: its id and its value in the language of the collection.
		/// </summary>
		public TextDefinitionTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required id attribute (schema definition of type 'string')
		/// </summary>
		[LxAttribute("id", "", LxValueType.Value, XsdType.String, Required = true)]
		public string Id { get; set; }
		/// <summary>
		/// Gets or sets the required value attribute (schema definition of type 'string')
		/// </summary>
		[LxAttribute("value", "", LxValueType.Value, XsdType.String, Required = true)]
		public string Value1 { get; set; }

	}

	/// <summary>
	/// Schema definition of type "ExternalTextCollectionT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("ExternalTextCollectionT", "http://www.io-link.com/IODD/2010/10")]
	public class ExternalTextCollectionTCt : CollectionTCt 
	{
		#region Local Element Content Holders
		/// <summary>
		/// Schema definition of element 'PrimaryLanguage'
		/// </summary>
		[LxSimpleElementDefinition("PrimaryLanguage", "http://www.io-link.com/IODD/2010/10", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.Global)]
		public class PrimaryLanguageElm : LxBase
		{
			/// <summary>
			/// The texts of the primary language.
			/// </summary>
			public PrimaryLanguageElm()
			{
			}

			private System.Collections.Generic.List<TextDefinitionTCt> _Texts = new System.Collections.Generic.List<TextDefinitionTCt>();

			/// <summary>
			/// The list of zero or more Text items (type 'TextDefinitionT').
			/// </summary>
			[LxElementCt(0, "Text", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = int.MaxValue)]
			public System.Collections.Generic.List<TextDefinitionTCt> Texts
			{
				get{ return this._Texts; }
			}
		}

		#endregion

		/// <summary>
		/// Holds the texts of the primary language; other languages are not read.
		/// </summary>
		public ExternalTextCollectionTCt()
		{
		}

		private PrimaryLanguageElm _PrimaryLanguage = new PrimaryLanguageElm();

		/// <summary>
		/// Gets or sets the required PrimaryLanguage element (schema definition of type 'PrimaryLanguageElm')
		/// </summary>
		[LxElementCt(0, "PrimaryLanguage", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public PrimaryLanguageElm PrimaryLanguage
		{
			get{ return this._PrimaryLanguage; }
			set{  this._PrimaryLanguage = value; }
		}

	}

	/// <summary>
	/// Schema definition of type "ProfileBodyT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("ProfileBodyT", "http://www.io-link.com/IODD/2010/10")]
	public class ProfileBodyTCt : LxBase 
	{
		/// <summary>
		/// The device's identity and its function.
		/// </summary>
		public ProfileBodyTCt()
		{
		}

		private DeviceIdentityTCt _DeviceIdentity = new DeviceIdentityTCt();

		/// <summary>
		/// Gets or sets the required DeviceIdentity element (schema definition of type 'DeviceIdentityT')
		/// </summary>
		[LxElementCt(0, "DeviceIdentity", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public DeviceIdentityTCt DeviceIdentity
		{
			get{ return this._DeviceIdentity; }
			set{  this._DeviceIdentity = value; }
		}
		private DeviceFunctionTCt _DeviceFunction = new DeviceFunctionTCt();

		/// <summary>
		/// Gets or sets the required DeviceFunction element (schema definition of type 'DeviceFunctionT')
		/// </summary>
		[LxElementCt(1, "DeviceFunction", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public DeviceFunctionTCt DeviceFunction
		{
			get{ return this._DeviceFunction; }
			set{  this._DeviceFunction = value; }
		}

	}

	/// <summary>
	/// Schema definition of type "DeviceIdentityT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("DeviceIdentityT", "http://www.io-link.com/IODD/2010/10")]
	public class DeviceIdentityTCt : LxBase 
	{
		#region Local Element Content Holders
		/// <summary>
		/// Schema definition of element 'VendorLogo'
		/// </summary>
		[LxSimpleElementDefinition("VendorLogo", "http://www.io-link.com/IODD/2010/10", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.Global)]
		public class VendorLogoElm : LxBase
		{
			/// <summary>
			/// The file name of the vendor's logo.
			/// </summary>
			public VendorLogoElm()
			{
			}

			/// <summary>
			/// Gets or sets the required name attribute (schema definition of type 'string')
			/// </summary>
			[LxAttribute("name", "", LxValueType.Value, XsdType.String, Required = true)]
			public string Name { get; set; }
		}

		#endregion

		/// <summary>
		/// Vendor and device ids, the optional vendor logo and the device variants.
		/// </summary>
		public DeviceIdentityTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required vendorId attribute (schema definition of type 'uint16')
		/// </summary>
		[LxAttribute("vendorId", "", LxValueType.Value, XsdType.UnsignedShort, Required = true)]
		public ushort VendorId { get; set; }
		/// <summary>
		/// Gets or sets the required deviceId attribute (schema definition of type 'uint32')
		/// </summary>
		[LxAttribute("deviceId", "", LxValueType.Value, XsdType.UnsignedInt, Required = true)]
		public uint DeviceId { get; set; }
		/// <summary>
		/// Gets or sets the optional VendorLogo element (schema definition of type 'VendorLogoElm')
		/// </summary>
		[LxElementCt(0, "VendorLogo", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public VendorLogoElm VendorLogo { get; set; }
		private DeviceVariantCollectionTCt _DeviceVariantCollection = new DeviceVariantCollectionTCt();

		/// <summary>
		/// Gets or sets the required DeviceVariantCollection element (schema definition of type 'DeviceVariantCollectionT')
		/// </summary>
		[LxElementCt(1, "DeviceVariantCollection", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public DeviceVariantCollectionTCt DeviceVariantCollection
		{
			get{ return this._DeviceVariantCollection; }
			set{  this._DeviceVariantCollection = value; }
		}

	}

	/// <summary>
	/// Schema definition of type "DeviceVariantCollectionT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("DeviceVariantCollectionT", "http://www.io-link.com/IODD/2010/10")]
	public class DeviceVariantCollectionTCt : CollectionTCt 
	{
		/// <summary>
		/// One or more device variants.
		/// </summary>
		public DeviceVariantCollectionTCt()
		{
		}

		private System.Collections.Generic.List<DeviceVariantTCt> _DeviceVariants = new System.Collections.Generic.List<DeviceVariantTCt>();

		/// <summary>
		/// The list of one or more DeviceVariant items (type 'DeviceVariantT').
		/// </summary>
		[LxElementCt(0, "DeviceVariant", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = int.MaxValue)]
		public System.Collections.Generic.List<DeviceVariantTCt> DeviceVariants
		{
			get{ return this._DeviceVariants; }
		}

	}

	/// <summary>
	/// Schema definition of type "DeviceVariantT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("DeviceVariantT", "http://www.io-link.com/IODD/2010/10")]
	public class DeviceVariantTCt : LxBase 
	{
		/// <summary>
		/// One variant of the device with its product id and pictures.
		/// </summary>
		public DeviceVariantTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required productId attribute (schema definition of type 'string')
		/// </summary>
		[LxAttribute("productId", "", LxValueType.Value, XsdType.String, Required = true)]
		public string ProductId { get; set; }
		/// <summary>
		/// Gets or sets the optional deviceSymbol attribute (schema definition of type 'string')
		/// </summary>
		[LxAttribute("deviceSymbol", "", LxValueType.Value, XsdType.String)]
		public string DeviceSymbol { get; set; }
		/// <summary>
		/// Gets or sets the optional deviceIcon attribute (schema definition of type 'string')
		/// </summary>
		[LxAttribute("deviceIcon", "", LxValueType.Value, XsdType.String)]
		public string DeviceIcon { get; set; }

	}

	/// <summary>
	/// Schema definition of type "DeviceFunctionT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("DeviceFunctionT", "http://www.io-link.com/IODD/2010/10")]
	public class DeviceFunctionTCt : LxBase 
	{
		/// <summary>
		/// Features, datatypes, variables, process data and user interface of the device.
		/// </summary>
		public DeviceFunctionTCt()
		{
		}

		private FeaturesTCt _Features = new FeaturesTCt();

		/// <summary>
		/// Gets or sets the required Features element (schema definition of type 'FeaturesT')
		/// </summary>
		[LxElementCt(0, "Features", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public FeaturesTCt Features
		{
			get{ return this._Features; }
			set{  this._Features = value; }
		}
		/// <summary>
		/// Gets or sets the optional DatatypeCollection element (schema definition of type 'DatatypeCollectionT')
		/// </summary>
		[LxElementCt(1, "DatatypeCollection", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public DatatypeCollectionTCt DatatypeCollection { get; set; }
		private VariableCollectionTCt _VariableCollection = new VariableCollectionTCt();

		/// <summary>
		/// Gets or sets the required VariableCollection element (schema definition of type 'VariableCollectionT')
		/// </summary>
		[LxElementCt(2, "VariableCollection", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public VariableCollectionTCt VariableCollection
		{
			get{ return this._VariableCollection; }
			set{  this._VariableCollection = value; }
		}
		/// <summary>
		/// Gets or sets the optional ProcessDataCollection element (schema definition of type 'ProcessDataCollectionT')
		/// </summary>
		[LxElementCt(3, "ProcessDataCollection", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public ProcessDataCollectionTCt ProcessDataCollection { get; set; }
		private UserInterfaceTCt _UserInterface = new UserInterfaceTCt();

		/// <summary>
		/// Gets or sets the required UserInterface element (schema definition of type 'UserInterfaceT')
		/// </summary>
		[LxElementCt(4, "UserInterface", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public UserInterfaceTCt UserInterface
		{
			get{ return this._UserInterface; }
			set{  this._UserInterface = value; }
		}

	}

	/// <summary>
	/// Schema definition of type "FeaturesT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("FeaturesT", "http://www.io-link.com/IODD/2010/10")]
	public class FeaturesTCt : LxBase 
	{
		/// <summary>
		/// The device's features; the profile characteristic is a list of uint16 values.
		/// </summary>
		public FeaturesTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required blockParameter attribute (schema definition of type 'boolean')
		/// </summary>
		[LxAttribute("blockParameter", "", LxValueType.Value, XsdType.Boolean, Required = true)]
		public bool BlockParameter { get; set; }
		/// <summary>
		/// Gets or sets the required dataStorage attribute (schema definition of type 'boolean')
		/// </summary>
		[LxAttribute("dataStorage", "", LxValueType.Value, XsdType.Boolean, Required = true)]
		public bool DataStorage { get; set; }
		/// <summary>
		/// Gets or sets the optional profileCharacteristic attribute (schema definition of type 'list of uint16')
		/// </summary>
		[LxAttribute("profileCharacteristic", "", LxValueType.Value, XsdType.UnsignedShort)]
		public ushort[] ProfileCharacteristic { get; set; }
		/// <summary>
		/// Gets or sets the optional SupportedAccessLocks element (schema definition of type 'SupportedAccessLocksT')
		/// </summary>
		[LxElementCt(0, "SupportedAccessLocks", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public SupportedAccessLocksTCt SupportedAccessLocks { get; set; }

	}

	/// <summary>
	/// Schema definition of type "SupportedAccessLocksT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("SupportedAccessLocksT", "http://www.io-link.com/IODD/2010/10")]
	public class SupportedAccessLocksTCt : LxBase 
	{
		/// <summary>
		/// Which access locks the device supports.
		/// </summary>
		public SupportedAccessLocksTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required parameter attribute (schema definition of type 'boolean')
		/// </summary>
		[LxAttribute("parameter", "", LxValueType.Value, XsdType.Boolean, Required = true)]
		public bool Parameter { get; set; }
		/// <summary>
		/// Gets or sets the required dataStorage attribute (schema definition of type 'boolean')
		/// </summary>
		[LxAttribute("dataStorage", "", LxValueType.Value, XsdType.Boolean, Required = true)]
		public bool DataStorage { get; set; }
		/// <summary>
		/// Gets or sets the required localParameterization attribute (schema definition of type 'boolean')
		/// </summary>
		[LxAttribute("localParameterization", "", LxValueType.Value, XsdType.Boolean, Required = true)]
		public bool LocalParameterization { get; set; }
		/// <summary>
		/// Gets or sets the required localUserInterface attribute (schema definition of type 'boolean')
		/// </summary>
		[LxAttribute("localUserInterface", "", LxValueType.Value, XsdType.Boolean, Required = true)]
		public bool LocalUserInterface { get; set; }

	}

	/// <summary>
	/// Schema definition of type "DatatypeCollectionT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("DatatypeCollectionT", "http://www.io-link.com/IODD/2010/10")]
	public class DatatypeCollectionTCt : CollectionTCt 
	{
		/// <summary>
		/// The named datatypes; each item's class is picked by its xsi:type.
		/// </summary>
		public DatatypeCollectionTCt()
		{
		}

		private System.Collections.Generic.List<DatatypeTCt> _Datatypes = new System.Collections.Generic.List<DatatypeTCt>();

		/// <summary>
		/// The list of one or more Datatype items (type 'DatatypeT').
		/// </summary>
		[LxElementCt(0, "Datatype", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = int.MaxValue)]
		public System.Collections.Generic.List<DatatypeTCt> Datatypes
		{
			get{ return this._Datatypes; }
		}

	}

	/// <summary>
	/// Schema definition of type "DatatypeT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("DatatypeT", "http://www.io-link.com/IODD/2010/10", IsAbstract = true)]
	public class DatatypeTCt : LxBase 
	{
		/// <summary>
		/// The base of every datatype. Documents name a derived type with xsi:type.
		/// </summary>
		public DatatypeTCt()
		{
		}

		/// <summary>
		/// Gets or sets the optional id attribute (schema definition of type 'string')
		/// </summary>
		[LxAttribute("id", "", LxValueType.Value, XsdType.String)]
		public string Id { get; set; }

	}

	/// <summary>
	/// Schema definition of type "SimpleDatatypeT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("SimpleDatatypeT", "http://www.io-link.com/IODD/2010/10", IsAbstract = true)]
	public class SimpleDatatypeTCt : DatatypeTCt 
	{
		/// <summary>
		/// The base of the simple datatypes.
		/// </summary>
		public SimpleDatatypeTCt()
		{
		}


	}

	/// <summary>
	/// Schema definition of type "ComplexDatatypeT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("ComplexDatatypeT", "http://www.io-link.com/IODD/2010/10", IsAbstract = true)]
	public class ComplexDatatypeTCt : DatatypeTCt 
	{
		/// <summary>
		/// The base of the record and array datatypes.
		/// </summary>
		public ComplexDatatypeTCt()
		{
		}

		/// <summary>
		/// Gets or sets the optional subindexAccessSupported attribute (schema definition of type 'boolean')
		/// </summary>
		[LxAttribute("subindexAccessSupported", "", LxValueType.Value, XsdType.Boolean, Default = "true")]
		public bool? SubindexAccessSupported { get; set; } = true;

	}

	/// <summary>
	/// Schema definition of type "NumberT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("NumberT", "http://www.io-link.com/IODD/2010/10", IsAbstract = true)]
	public class NumberTCt : SimpleDatatypeTCt 
	{
		/// <summary>
		/// The base of the number datatypes.
		/// </summary>
		public NumberTCt()
		{
		}


	}

	/// <summary>
	/// Schema definition of type "RecordT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("RecordT", "http://www.io-link.com/IODD/2010/10")]
	public class RecordTCt : ComplexDatatypeTCt 
	{
		/// <summary>
		/// A record of items placed by bit offset.
		/// </summary>
		public RecordTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required bitLength attribute (schema definition of type 'uint16')
		/// </summary>
		[LxAttribute("bitLength", "", LxValueType.Value, XsdType.UnsignedShort, Required = true)]
		public ushort BitLength { get; set; }
		private System.Collections.Generic.List<RecordItemTCt> _RecordItems = new System.Collections.Generic.List<RecordItemTCt>();

		/// <summary>
		/// The list of one or more RecordItem items (type 'RecordItemT').
		/// </summary>
		[LxElementCt(0, "RecordItem", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = int.MaxValue)]
		public System.Collections.Generic.List<RecordItemTCt> RecordItems
		{
			get{ return this._RecordItems; }
		}

	}

	/// <summary>
	/// Schema definition of type "RecordItemT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("RecordItemT", "http://www.io-link.com/IODD/2010/10")]
	public class RecordItemTCt : LxBase 
	{
		/// <summary>
		/// One item of a record: its subindex, bit offset, datatype and texts.
		/// </summary>
		public RecordItemTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required subindex attribute (schema definition of type 'unsignedByte')
		/// </summary>
		[LxAttribute("subindex", "", LxValueType.Value, XsdType.UnsignedByte, Required = true)]
		public byte Subindex { get; set; }
		/// <summary>
		/// Gets or sets the required bitOffset attribute (schema definition of type 'uint16')
		/// </summary>
		[LxAttribute("bitOffset", "", LxValueType.Value, XsdType.UnsignedShort, Required = true)]
		public ushort BitOffset { get; set; }
		/// <summary>
		/// Gets or sets the optional accessRightRestriction attribute (schema definition of type 'AccessRightsT')
		/// </summary>
		[LxAttribute("accessRightRestriction", "", LxValueType.Enumeration, XsdType.Enumeration, WhiteSpace = WhiteSpaceType.Collapse)]
		public AccessRightsTEnum? AccessRightRestriction { get; set; }
		/// <summary>
		/// Gets or sets the optional DatatypeRef element (schema definition of type 'DatatypeRefT')
		/// </summary>
		[LxElementCt(0, "DatatypeRef", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public DatatypeRefTCt DatatypeRef { get; set; }
		/// <summary>
		/// Gets or sets the optional SimpleDatatype element (schema definition of type 'SimpleDatatypeT')
		/// </summary>
		[LxElementCt(1, "SimpleDatatype", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public SimpleDatatypeTCt SimpleDatatype { get; set; }
		private TextRefTCt _Name = new TextRefTCt();

		/// <summary>
		/// Gets or sets the required Name element (schema definition of type 'TextRefT')
		/// </summary>
		[LxElementCt(2, "Name", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public TextRefTCt Name
		{
			get{ return this._Name; }
			set{  this._Name = value; }
		}
		/// <summary>
		/// Gets or sets the optional Description element (schema definition of type 'TextRefT')
		/// </summary>
		[LxElementCt(3, "Description", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public TextRefTCt Description { get; set; }

	}

	/// <summary>
	/// Schema definition of type "DatatypeRefT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("DatatypeRefT", "http://www.io-link.com/IODD/2010/10")]
	public class DatatypeRefTCt : LxBase 
	{
		/// <summary>
		/// A reference to a datatype of the DatatypeCollection by its id.
		/// </summary>
		public DatatypeRefTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required datatypeId attribute (schema definition of type 'string')
		/// </summary>
		[LxAttribute("datatypeId", "", LxValueType.Value, XsdType.String, Required = true)]
		public string DatatypeId { get; set; }

	}

	/// <summary>
	/// Schema definition of type "IntegerT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("IntegerT", "http://www.io-link.com/IODD/2010/10")]
	public class IntegerTCt : NumberTCt 
	{
		/// <summary>
		/// A signed integer with its single values and ranges.
		/// </summary>
		public IntegerTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required bitLength attribute (schema definition of type 'uint16')
		/// </summary>
		[LxAttribute("bitLength", "", LxValueType.Value, XsdType.UnsignedShort, Required = true)]
		public ushort BitLength { get; set; }
		private System.Collections.Generic.List<IntegerValueTCt> _SingleValues = new System.Collections.Generic.List<IntegerValueTCt>();

		/// <summary>
		/// The list of zero or more SingleValue items (type 'IntegerValueT').
		/// </summary>
		[LxElementCt(1, "SingleValue", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = int.MaxValue)]
		public System.Collections.Generic.List<IntegerValueTCt> SingleValues
		{
			get{ return this._SingleValues; }
		}
		private System.Collections.Generic.List<IntegerValueRangeTCt> _ValueRanges = new System.Collections.Generic.List<IntegerValueRangeTCt>();

		/// <summary>
		/// The list of zero or more ValueRange items (type 'IntegerValueRangeT').
		/// </summary>
		[LxElementCt(2, "ValueRange", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = int.MaxValue)]
		public System.Collections.Generic.List<IntegerValueRangeTCt> ValueRanges
		{
			get{ return this._ValueRanges; }
		}

	}

	/// <summary>
	/// Schema definition of type "IntegerValueT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("IntegerValueT", "http://www.io-link.com/IODD/2010/10")]
	public class IntegerValueTCt : SingleValueTCt 
	{
		/// <summary>
		/// A single value of a signed integer.
		/// </summary>
		public IntegerValueTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required value attribute (schema definition of type 'int64')
		/// </summary>
		[LxAttribute("value", "", LxValueType.Value, XsdType.Long, Required = true)]
		public long Value1 { get; set; }

	}

	/// <summary>
	/// Schema definition of type "IntegerValueRangeT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("IntegerValueRangeT", "http://www.io-link.com/IODD/2010/10")]
	public class IntegerValueRangeTCt : ValueRangeTCt 
	{
		/// <summary>
		/// A range of signed integer values.
		/// </summary>
		public IntegerValueRangeTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required lowerValue attribute (schema definition of type 'int64')
		/// </summary>
		[LxAttribute("lowerValue", "", LxValueType.Value, XsdType.Long, Required = true)]
		public long LowerValue { get; set; }
		/// <summary>
		/// Gets or sets the required upperValue attribute (schema definition of type 'int64')
		/// </summary>
		[LxAttribute("upperValue", "", LxValueType.Value, XsdType.Long, Required = true)]
		public long UpperValue { get; set; }

	}

	/// <summary>
	/// Schema definition of type "BooleanT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("BooleanT", "http://www.io-link.com/IODD/2010/10")]
	public class BooleanTCt : SimpleDatatypeTCt 
	{
		/// <summary>
		/// A boolean with its single values.
		/// </summary>
		public BooleanTCt()
		{
		}

		private System.Collections.Generic.List<BooleanValueTCt> _SingleValues = new System.Collections.Generic.List<BooleanValueTCt>();

		/// <summary>
		/// The list of zero or more SingleValue items (type 'BooleanValueT').
		/// </summary>
		[LxElementCt(1, "SingleValue", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = int.MaxValue)]
		public System.Collections.Generic.List<BooleanValueTCt> SingleValues
		{
			get{ return this._SingleValues; }
		}

	}

	/// <summary>
	/// Schema definition of type "BooleanValueT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("BooleanValueT", "http://www.io-link.com/IODD/2010/10")]
	public class BooleanValueTCt : SingleValueTCt 
	{
		/// <summary>
		/// A single value of a boolean.
		/// </summary>
		public BooleanValueTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required value attribute (schema definition of type 'boolean')
		/// </summary>
		[LxAttribute("value", "", LxValueType.Value, XsdType.Boolean, Required = true)]
		public bool Value1 { get; set; }

	}

	/// <summary>
	/// Schema definition of type "StringT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("StringT", "http://www.io-link.com/IODD/2010/10")]
	public class StringTCt : SimpleDatatypeTCt 
	{
		/// <summary>
		/// A string of fixed length in the given encoding.
		/// </summary>
		public StringTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required fixedLength attribute (schema definition of type 'unsignedByte')
		/// </summary>
		[LxAttribute("fixedLength", "", LxValueType.Value, XsdType.UnsignedByte, Required = true)]
		public byte FixedLength { get; set; }
		/// <summary>
		/// Gets or sets the required encoding attribute (schema definition of type 'CharacterEncodingT')
		/// </summary>
		[LxAttribute("encoding", "", LxValueType.Enumeration, XsdType.Enumeration, Required = true, WhiteSpace = WhiteSpaceType.Collapse)]
		public CharacterEncodingTEnum Encoding { get; set; }

	}

	/// <summary>
	/// Schema definition of type "Float32T"
	/// </summary>
	[LxSimpleComplexTypeDefinition("Float32T", "http://www.io-link.com/IODD/2010/10")]
	public class Float32TCt : NumberTCt 
	{
		/// <summary>
		/// A 32-bit float with its single values and ranges.
		/// </summary>
		public Float32TCt()
		{
		}

		private System.Collections.Generic.List<Float32ValueTCt> _SingleValues = new System.Collections.Generic.List<Float32ValueTCt>();

		/// <summary>
		/// The list of zero or more SingleValue items (type 'Float32ValueT').
		/// </summary>
		[LxElementCt(1, "SingleValue", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = int.MaxValue)]
		public System.Collections.Generic.List<Float32ValueTCt> SingleValues
		{
			get{ return this._SingleValues; }
		}
		private System.Collections.Generic.List<Float32ValueRangeTCt> _ValueRanges = new System.Collections.Generic.List<Float32ValueRangeTCt>();

		/// <summary>
		/// The list of zero or more ValueRange items (type 'Float32ValueRangeT').
		/// </summary>
		[LxElementCt(2, "ValueRange", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = int.MaxValue)]
		public System.Collections.Generic.List<Float32ValueRangeTCt> ValueRanges
		{
			get{ return this._ValueRanges; }
		}

	}

	/// <summary>
	/// Schema definition of type "Float32ValueT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("Float32ValueT", "http://www.io-link.com/IODD/2010/10")]
	public class Float32ValueTCt : SingleValueTCt 
	{
		/// <summary>
		/// A single value of a 32-bit float.
		/// </summary>
		public Float32ValueTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required value attribute (schema definition of type 'float32')
		/// </summary>
		[LxAttribute("value", "", LxValueType.Value, XsdType.Float, Required = true)]
		public float Value1 { get; set; }

	}

	/// <summary>
	/// Schema definition of type "Float32ValueRangeT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("Float32ValueRangeT", "http://www.io-link.com/IODD/2010/10")]
	public class Float32ValueRangeTCt : ValueRangeTCt 
	{
		/// <summary>
		/// A range of 32-bit float values.
		/// </summary>
		public Float32ValueRangeTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required lowerValue attribute (schema definition of type 'float32')
		/// </summary>
		[LxAttribute("lowerValue", "", LxValueType.Value, XsdType.Float, Required = true)]
		public float LowerValue { get; set; }
		/// <summary>
		/// Gets or sets the required upperValue attribute (schema definition of type 'float32')
		/// </summary>
		[LxAttribute("upperValue", "", LxValueType.Value, XsdType.Float, Required = true)]
		public float UpperValue { get; set; }

	}

	/// <summary>
	/// Schema definition of type "AbstractValueT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("AbstractValueT", "http://www.io-link.com/IODD/2010/10", IsAbstract = true)]
	public class AbstractValueTCt : LxBase 
	{
		/// <summary>
		/// The base of single values and ranges: the optional name.
		/// </summary>
		public AbstractValueTCt()
		{
		}

		/// <summary>
		/// Gets or sets the optional Name element (schema definition of type 'TextRefT')
		/// </summary>
		[LxElementCt(0, "Name", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public TextRefTCt Name { get; set; }

	}

	/// <summary>
	/// Schema definition of type "SingleValueT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("SingleValueT", "http://www.io-link.com/IODD/2010/10", IsAbstract = true)]
	public class SingleValueTCt : AbstractValueTCt 
	{
		/// <summary>
		/// The base of the single values.
		/// </summary>
		public SingleValueTCt()
		{
		}


	}

	/// <summary>
	/// Schema definition of type "ProcessDataCollectionT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("ProcessDataCollectionT", "http://www.io-link.com/IODD/2010/10")]
	public class ProcessDataCollectionTCt : CollectionTCt 
	{
		/// <summary>
		/// The process data layouts, each under an optional condition.
		/// </summary>
		public ProcessDataCollectionTCt()
		{
		}

		private System.Collections.Generic.List<ProcessDataTCt> _ProcessData = new System.Collections.Generic.List<ProcessDataTCt>();

		/// <summary>
		/// The list of one or more ProcessData items (type 'ProcessDataT').
		/// </summary>
		[LxElementCt(0, "ProcessData", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = int.MaxValue)]
		public System.Collections.Generic.List<ProcessDataTCt> ProcessData
		{
			get{ return this._ProcessData; }
		}

	}

	/// <summary>
	/// Schema definition of type "ProcessDataT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("ProcessDataT", "http://www.io-link.com/IODD/2010/10")]
	public class ProcessDataTCt : LxBase 
	{
		/// <summary>
		/// One process data layout: its condition and its input and output items.
		/// </summary>
		public ProcessDataTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required id attribute (schema definition of type 'string')
		/// </summary>
		[LxAttribute("id", "", LxValueType.Value, XsdType.String, Required = true)]
		public string Id { get; set; }
		/// <summary>
		/// Gets or sets the optional Condition element (schema definition of type 'ConditionT')
		/// </summary>
		[LxElementCt(0, "Condition", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public ConditionTCt Condition { get; set; }
		/// <summary>
		/// Gets or sets the optional ProcessDataIn element (schema definition of type 'ProcessDataItemT')
		/// </summary>
		[LxElementCt(1, "ProcessDataIn", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public ProcessDataItemTCt ProcessDataIn { get; set; }
		/// <summary>
		/// Gets or sets the optional ProcessDataOut element (schema definition of type 'ProcessDataItemT')
		/// </summary>
		[LxElementCt(2, "ProcessDataOut", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public ProcessDataItemTCt ProcessDataOut { get; set; }

	}

	/// <summary>
	/// Schema definition of type "ProcessDataItemT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("ProcessDataItemT", "http://www.io-link.com/IODD/2010/10")]
	public class ProcessDataItemTCt : LxBase 
	{
		/// <summary>
		/// The process data of one direction: its bit length, datatype and name.
		/// </summary>
		public ProcessDataItemTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required bitLength attribute (schema definition of type 'uint16')
		/// </summary>
		[LxAttribute("bitLength", "", LxValueType.Value, XsdType.UnsignedShort, Required = true)]
		public ushort BitLength { get; set; }
		/// <summary>
		/// Gets or sets the optional Datatype element (schema definition of type 'DatatypeT')
		/// </summary>
		[LxElementCt(0, "Datatype", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public DatatypeTCt Datatype { get; set; }
		/// <summary>
		/// Gets or sets the optional DatatypeRef element (schema definition of type 'DatatypeRefT')
		/// </summary>
		[LxElementCt(1, "DatatypeRef", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public DatatypeRefTCt DatatypeRef { get; set; }
		private TextRefTCt _Name = new TextRefTCt();

		/// <summary>
		/// Gets or sets the required Name element (schema definition of type 'TextRefT')
		/// </summary>
		[LxElementCt(2, "Name", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public TextRefTCt Name
		{
			get{ return this._Name; }
			set{  this._Name = value; }
		}

	}

	/// <summary>
	/// Schema definition of type "ConditionT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("ConditionT", "http://www.io-link.com/IODD/2010/10")]
	public class ConditionTCt : LxBase 
	{
		/// <summary>
		/// Applies when the variable (or its subindex) holds the value.
		/// </summary>
		public ConditionTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required variableId attribute (schema definition of type 'string')
		/// </summary>
		[LxAttribute("variableId", "", LxValueType.Value, XsdType.String, Required = true)]
		public string VariableId { get; set; }
		/// <summary>
		/// Gets or sets the optional subindex attribute (schema definition of type 'unsignedByte')
		/// </summary>
		[LxAttribute("subindex", "", LxValueType.Value, XsdType.UnsignedByte)]
		public byte? Subindex { get; set; }
		/// <summary>
		/// Gets or sets the required value attribute (schema definition of type 'unsignedByte')
		/// </summary>
		[LxAttribute("value", "", LxValueType.Value, XsdType.UnsignedByte, Required = true)]
		public byte Value1 { get; set; }

	}

	/// <summary>
	/// Schema definition of type "AbstractVariableT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("AbstractVariableT", "http://www.io-link.com/IODD/2010/10", IsAbstract = true)]
	public class AbstractVariableTCt : LxBase 
	{
		/// <summary>
		/// The base of the variables: id, access rights, datatype, record item infos and texts.
		/// </summary>
		public AbstractVariableTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required id attribute (schema definition of type 'string')
		/// </summary>
		[LxAttribute("id", "", LxValueType.Value, XsdType.String, Required = true)]
		public string Id { get; set; }
		/// <summary>
		/// Gets or sets the required accessRights attribute (schema definition of type 'AccessRightsT')
		/// </summary>
		[LxAttribute("accessRights", "", LxValueType.Enumeration, XsdType.Enumeration, Required = true, WhiteSpace = WhiteSpaceType.Collapse)]
		public AccessRightsTEnum AccessRights { get; set; }
		/// <summary>
		/// Gets or sets the optional excludedFromDataStorage attribute (schema definition of type 'boolean')
		/// </summary>
		[LxAttribute("excludedFromDataStorage", "", LxValueType.Value, XsdType.Boolean, Default = "false")]
		public bool? ExcludedFromDataStorage { get; set; } = false;
		/// <summary>
		/// Gets or sets the optional Datatype element (schema definition of type 'DatatypeT')
		/// </summary>
		[LxElementCt(0, "Datatype", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public DatatypeTCt Datatype { get; set; }
		/// <summary>
		/// Gets or sets the optional DatatypeRef element (schema definition of type 'DatatypeRefT')
		/// </summary>
		[LxElementCt(1, "DatatypeRef", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public DatatypeRefTCt DatatypeRef { get; set; }
		private System.Collections.Generic.List<RecordItemInfoTCt> _RecordItemInfos = new System.Collections.Generic.List<RecordItemInfoTCt>();

		/// <summary>
		/// The list of zero or more RecordItemInfo items (type 'RecordItemInfoT').
		/// </summary>
		[LxElementCt(2, "RecordItemInfo", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = int.MaxValue)]
		public System.Collections.Generic.List<RecordItemInfoTCt> RecordItemInfos
		{
			get{ return this._RecordItemInfos; }
		}
		private TextRefTCt _Name = new TextRefTCt();

		/// <summary>
		/// Gets or sets the required Name element (schema definition of type 'TextRefT')
		/// </summary>
		[LxElementCt(3, "Name", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public TextRefTCt Name
		{
			get{ return this._Name; }
			set{  this._Name = value; }
		}
		/// <summary>
		/// Gets or sets the optional Description element (schema definition of type 'TextRefT')
		/// </summary>
		[LxElementCt(4, "Description", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public TextRefTCt Description { get; set; }

	}

	/// <summary>
	/// Schema definition of type "RecordItemInfoT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("RecordItemInfoT", "http://www.io-link.com/IODD/2010/10")]
	public class RecordItemInfoTCt : LxBase 
	{
		/// <summary>
		/// Default value and storage flags of one record item.
		/// </summary>
		public RecordItemInfoTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required subindex attribute (schema definition of type 'unsignedByte')
		/// </summary>
		[LxAttribute("subindex", "", LxValueType.Value, XsdType.UnsignedByte, Required = true)]
		public byte Subindex { get; set; }
		/// <summary>
		/// Gets or sets the optional defaultValue attribute (schema definition of type 'string')
		/// </summary>
		[LxAttribute("defaultValue", "", LxValueType.Value, XsdType.String)]
		public string DefaultValue { get; set; }
		/// <summary>
		/// Gets or sets the optional modifiesOtherVariables attribute (schema definition of type 'boolean')
		/// </summary>
		[LxAttribute("modifiesOtherVariables", "", LxValueType.Value, XsdType.Boolean, Default = "false")]
		public bool? ModifiesOtherVariables { get; set; } = false;
		/// <summary>
		/// Gets or sets the optional excludedFromDataStorage attribute (schema definition of type 'boolean')
		/// </summary>
		[LxAttribute("excludedFromDataStorage", "", LxValueType.Value, XsdType.Boolean, Default = "false")]
		public bool? ExcludedFromDataStorage { get; set; } = false;

	}

	/// <summary>
	/// Schema definition of type "StdDataItemRefT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("StdDataItemRefT", "http://www.io-link.com/IODD/2010/10", IsAbstract = true)]
	public class StdDataItemRefTCt : LxBase 
	{
		#region Local Element Content Holders
		/// <summary>
		/// Schema definition of element 'SingleValue'
		/// </summary>
		[LxSimpleElementDefinition("SingleValue", "http://www.io-link.com/IODD/2010/10", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.Global)]
		public class SingleValueElm : SingleValueTCt
		{
			/// <summary>
			/// A single value given as text; its type comes from the referenced variable.
			/// </summary>
			public SingleValueElm()
			{
			}

			/// <summary>
			/// Gets or sets the required value attribute (schema definition of type 'string')
			/// </summary>
			[LxAttribute("value", "", LxValueType.Value, XsdType.String, Required = true)]
			public string Value1 { get; set; }
		}

		/// <summary>
		/// Schema definition of element 'ValueRange'
		/// </summary>
		[LxSimpleElementDefinition("ValueRange", "http://www.io-link.com/IODD/2010/10", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.Global)]
		public class ValueRangeElm : ValueRangeTCt
		{
			/// <summary>
			/// A range given as text; its type comes from the referenced variable.
			/// </summary>
			public ValueRangeElm()
			{
			}

			/// <summary>
			/// Gets or sets the required lowerValue attribute (schema definition of type 'string')
			/// </summary>
			[LxAttribute("lowerValue", "", LxValueType.Value, XsdType.String, Required = true)]
			public string LowerValue { get; set; }
			/// <summary>
			/// Gets or sets the required upperValue attribute (schema definition of type 'string')
			/// </summary>
			[LxAttribute("upperValue", "", LxValueType.Value, XsdType.String, Required = true)]
			public string UpperValue { get; set; }
		}

		#endregion

		/// <summary>
		/// The base of the references to standard variables and record items.
		/// </summary>
		public StdDataItemRefTCt()
		{
		}

		/// <summary>
		/// Gets or sets the optional defaultValue attribute (schema definition of type 'string')
		/// </summary>
		[LxAttribute("defaultValue", "", LxValueType.Value, XsdType.String)]
		public string DefaultValue { get; set; }
		private System.Collections.Generic.List<StdSingleValueRefTCt> _StdSingleValueRefs = new System.Collections.Generic.List<StdSingleValueRefTCt>();

		/// <summary>
		/// The list of zero or more StdSingleValueRef items (type 'StdSingleValueRefT').
		/// </summary>
		[LxElementCt(0, "StdSingleValueRef", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = int.MaxValue)]
		public System.Collections.Generic.List<StdSingleValueRefTCt> StdSingleValueRefs
		{
			get{ return this._StdSingleValueRefs; }
		}
		private System.Collections.Generic.List<SingleValueElm> _SingleValues = new System.Collections.Generic.List<SingleValueElm>();

		/// <summary>
		/// The list of zero or more SingleValue items (type 'SingleValueElm').
		/// </summary>
		[LxElementCt(1, "SingleValue", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = int.MaxValue)]
		public System.Collections.Generic.List<SingleValueElm> SingleValues
		{
			get{ return this._SingleValues; }
		}
		private System.Collections.Generic.List<ValueRangeElm> _ValueRanges = new System.Collections.Generic.List<ValueRangeElm>();

		/// <summary>
		/// The list of zero or more ValueRange items (type 'ValueRangeElm').
		/// </summary>
		[LxElementCt(2, "ValueRange", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = int.MaxValue)]
		public System.Collections.Generic.List<ValueRangeElm> ValueRanges
		{
			get{ return this._ValueRanges; }
		}

	}

	/// <summary>
	/// Schema definition of type "StdVariableRefT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("StdVariableRefT", "http://www.io-link.com/IODD/2010/10")]
	public class StdVariableRefTCt : StdDataItemRefTCt 
	{
		/// <summary>
		/// A reference to a standard variable by its id.
		/// </summary>
		public StdVariableRefTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required id attribute (schema definition of type 'string')
		/// </summary>
		[LxAttribute("id", "", LxValueType.Value, XsdType.String, Required = true)]
		public string Id { get; set; }
		/// <summary>
		/// Gets or sets the optional fixedLengthRestriction attribute (schema definition of type 'unsignedByte')
		/// </summary>
		[LxAttribute("fixedLengthRestriction", "", LxValueType.Value, XsdType.UnsignedByte)]
		public byte? FixedLengthRestriction { get; set; }
		/// <summary>
		/// Gets or sets the optional excludedFromDataStorage attribute (schema definition of type 'boolean')
		/// </summary>
		[LxAttribute("excludedFromDataStorage", "", LxValueType.Value, XsdType.Boolean, Default = "false")]
		public bool? ExcludedFromDataStorage { get; set; } = false;
		private System.Collections.Generic.List<StdRecordItemRefTCt> _StdRecordItemRefs = new System.Collections.Generic.List<StdRecordItemRefTCt>();

		/// <summary>
		/// The list of zero or more StdRecordItemRef items (type 'StdRecordItemRefT').
		/// </summary>
		[LxElementCt(3, "StdRecordItemRef", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = int.MaxValue)]
		public System.Collections.Generic.List<StdRecordItemRefTCt> StdRecordItemRefs
		{
			get{ return this._StdRecordItemRefs; }
		}

	}

	/// <summary>
	/// Schema definition of type "StdRecordItemRefT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("StdRecordItemRefT", "http://www.io-link.com/IODD/2010/10")]
	public class StdRecordItemRefTCt : StdDataItemRefTCt 
	{
		/// <summary>
		/// A reference to one record item of a standard variable.
		/// </summary>
		public StdRecordItemRefTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required subindex attribute (schema definition of type 'unsignedByte')
		/// </summary>
		[LxAttribute("subindex", "", LxValueType.Value, XsdType.UnsignedByte, Required = true)]
		public byte Subindex { get; set; }

	}

	/// <summary>
	/// Schema definition of type "StdSingleValueRefT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("StdSingleValueRefT", "http://www.io-link.com/IODD/2010/10")]
	public class StdSingleValueRefTCt : LxBase 
	{
		/// <summary>
		/// A reference to a single value of the standard definitions.
		/// </summary>
		public StdSingleValueRefTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required value attribute (schema definition of type 'string')
		/// </summary>
		[LxAttribute("value", "", LxValueType.Value, XsdType.String, Required = true)]
		public string Value1 { get; set; }

	}

	/// <summary>
	/// Schema definition of type "MenuCollectionT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("MenuCollectionT", "http://www.io-link.com/IODD/2010/10")]
	public class MenuCollectionTCt : CollectionTCt 
	{
		/// <summary>
		/// The menus of the user interface.
		/// </summary>
		public MenuCollectionTCt()
		{
		}

		private System.Collections.Generic.List<MenuTCt> _Menus = new System.Collections.Generic.List<MenuTCt>();

		/// <summary>
		/// The list of one or more Menu items (type 'MenuT').
		/// </summary>
		[LxElementCt(0, "Menu", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = int.MaxValue)]
		public System.Collections.Generic.List<MenuTCt> Menus
		{
			get{ return this._Menus; }
		}

	}

	/// <summary>
	/// Schema definition of type "MenuT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("MenuT", "http://www.io-link.com/IODD/2010/10")]
	public class MenuTCt : LxBase 
	{
		/// <summary>
		/// One menu: its name and its variable, record item and menu references.
		/// </summary>
		public MenuTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required id attribute (schema definition of type 'string')
		/// </summary>
		[LxAttribute("id", "", LxValueType.Value, XsdType.String, Required = true)]
		public string Id { get; set; }
		/// <summary>
		/// Gets or sets the optional Name element (schema definition of type 'TextRefT')
		/// </summary>
		[LxElementCt(0, "Name", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public TextRefTCt Name { get; set; }
		private System.Collections.Generic.List<UIVariableRefTCt> _VariableRefs = new System.Collections.Generic.List<UIVariableRefTCt>();

		/// <summary>
		/// The list of zero or more VariableRef items (type 'UIVariableRefT').
		/// </summary>
		[LxElementCt(1, "VariableRef", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = int.MaxValue)]
		public System.Collections.Generic.List<UIVariableRefTCt> VariableRefs
		{
			get{ return this._VariableRefs; }
		}
		private System.Collections.Generic.List<UIRecordItemRefTCt> _RecordItemRefs = new System.Collections.Generic.List<UIRecordItemRefTCt>();

		/// <summary>
		/// The list of zero or more RecordItemRef items (type 'UIRecordItemRefT').
		/// </summary>
		[LxElementCt(2, "RecordItemRef", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = int.MaxValue)]
		public System.Collections.Generic.List<UIRecordItemRefTCt> RecordItemRefs
		{
			get{ return this._RecordItemRefs; }
		}
		private System.Collections.Generic.List<UIMenuRefTCt> _MenuRefs = new System.Collections.Generic.List<UIMenuRefTCt>();

		/// <summary>
		/// The list of zero or more MenuRef items (type 'UIMenuRefT').
		/// </summary>
		[LxElementCt(3, "MenuRef", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = int.MaxValue)]
		public System.Collections.Generic.List<UIMenuRefTCt> MenuRefs
		{
			get{ return this._MenuRefs; }
		}

	}

	/// <summary>
	/// Schema definition of type "MenuSetT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("MenuSetT", "http://www.io-link.com/IODD/2010/10")]
	public class MenuSetTCt : LxBase 
	{
		/// <summary>
		/// The menus of one user role.
		/// </summary>
		public MenuSetTCt()
		{
		}

		private UIMenuRefSimpleTCt _IdentificationMenu = new UIMenuRefSimpleTCt();

		/// <summary>
		/// Gets or sets the required IdentificationMenu element (schema definition of type 'UIMenuRefSimpleT')
		/// </summary>
		[LxElementCt(0, "IdentificationMenu", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public UIMenuRefSimpleTCt IdentificationMenu
		{
			get{ return this._IdentificationMenu; }
			set{  this._IdentificationMenu = value; }
		}
		/// <summary>
		/// Gets or sets the optional ParameterMenu element (schema definition of type 'UIMenuRefSimpleT')
		/// </summary>
		[LxElementCt(1, "ParameterMenu", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public UIMenuRefSimpleTCt ParameterMenu { get; set; }
		/// <summary>
		/// Gets or sets the optional ObservationMenu element (schema definition of type 'UIMenuRefSimpleT')
		/// </summary>
		[LxElementCt(2, "ObservationMenu", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public UIMenuRefSimpleTCt ObservationMenu { get; set; }
		/// <summary>
		/// Gets or sets the optional DiagnosisMenu element (schema definition of type 'UIMenuRefSimpleT')
		/// </summary>
		[LxElementCt(3, "DiagnosisMenu", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public UIMenuRefSimpleTCt DiagnosisMenu { get; set; }

	}

	/// <summary>
	/// Schema definition of type "UIMenuRefSimpleT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("UIMenuRefSimpleT", "http://www.io-link.com/IODD/2010/10")]
	public class UIMenuRefSimpleTCt : LxBase 
	{
		/// <summary>
		/// A reference to a menu by its id.
		/// </summary>
		public UIMenuRefSimpleTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required menuId attribute (schema definition of type 'string')
		/// </summary>
		[LxAttribute("menuId", "", LxValueType.Value, XsdType.String, Required = true)]
		public string MenuId { get; set; }

	}

	/// <summary>
	/// Schema definition of type "UIMenuRefT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("UIMenuRefT", "http://www.io-link.com/IODD/2010/10")]
	public class UIMenuRefTCt : UIMenuRefSimpleTCt 
	{
		/// <summary>
		/// A menu reference shown only under its optional condition.
		/// </summary>
		public UIMenuRefTCt()
		{
		}

		/// <summary>
		/// Gets or sets the optional Condition element (schema definition of type 'ConditionT')
		/// </summary>
		[LxElementCt(0, "Condition", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public ConditionTCt Condition { get; set; }

	}

	/// <summary>
	/// Schema definition of type "UIDataItemRefT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("UIDataItemRefT", "http://www.io-link.com/IODD/2010/10", IsAbstract = true)]
	public class UIDataItemRefTCt : LxBase 
	{
		/// <summary>
		/// The base of the variable and record item references of a menu.
		/// </summary>
		public UIDataItemRefTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required variableId attribute (schema definition of type 'string')
		/// </summary>
		[LxAttribute("variableId", "", LxValueType.Value, XsdType.String, Required = true)]
		public string VariableId { get; set; }
		/// <summary>
		/// Gets or sets the optional gradient attribute (schema definition of type 'decimal')
		/// </summary>
		[LxAttribute("gradient", "", LxValueType.Value, XsdType.Decimal)]
		public decimal? Gradient { get; set; }
		/// <summary>
		/// Gets or sets the optional unitCode attribute (schema definition of type 'uint16')
		/// </summary>
		[LxAttribute("unitCode", "", LxValueType.Value, XsdType.UnsignedShort)]
		public ushort? UnitCode { get; set; }
		/// <summary>
		/// Gets or sets the optional Button element (schema definition of type 'ButtonT')
		/// </summary>
		[LxElementCt(0, "Button", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public ButtonTCt Button { get; set; }

	}

	/// <summary>
	/// Schema definition of type "ButtonT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("ButtonT", "http://www.io-link.com/IODD/2010/10")]
	public class ButtonTCt : LxBase 
	{
		/// <summary>
		/// A button that writes its value to the variable.
		/// </summary>
		public ButtonTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required buttonValue attribute (schema definition of type 'string')
		/// </summary>
		[LxAttribute("buttonValue", "", LxValueType.Value, XsdType.String, Required = true)]
		public string ButtonValue { get; set; }
		/// <summary>
		/// Gets or sets the optional Description element (schema definition of type 'TextRefT')
		/// </summary>
		[LxElementCt(0, "Description", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public TextRefTCt Description { get; set; }
		/// <summary>
		/// Gets or sets the optional ActionStartedMessage element (schema definition of type 'TextRefT')
		/// </summary>
		[LxElementCt(1, "ActionStartedMessage", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public TextRefTCt ActionStartedMessage { get; set; }

	}

	#endregion
}
