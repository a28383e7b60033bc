using System;
using System.Collections.Generic;
using LiquidTechnologies.XmlObjects.Attribution;

namespace LiquidXmlObjectsIODD113
{
	#region schema idm110

namespace Iodd
{
	#region Complex Type Content Holders
	/// <summary>
	/// Schema definition of type "UIntegerT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("UIntegerT", "http://www.io-link.com/IODD/2010/10")]
	public class UIntegerTCt : NumberTCt 
	{
		/// <summary>
		/// BitLength must lie between 2 and 64 inclusive. A ushort starts at 0, which is outside
		/// that range, so it has to be set before the object passes the schema facets.
		/// </summary>
		public UIntegerTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required bitLength attribute (schema definition of type 'uint16')
		/// </summary>
		[LxAttribute("bitLength", "", LxValueType.Value, XsdType.UnsignedShort, Required = true, MaxInclusive = "64", MinInclusive = "2")]
		public ushort BitLength { get; set; }
		/// <summary>
		/// This list has no setter and is created with the object, so callers add to it and never
		/// null-check it. An empty list writes no SingleValue elements, which MinOccurs 0 allows.
		/// </summary>
		private System.Collections.Generic.List<UIntegerValueTCt> _SingleValues = new System.Collections.Generic.List<UIntegerValueTCt>();

		/// <summary>
		/// The list of zero or more SingleValue items (type 'UIntegerValueT').
		/// </summary>
		[LxElementCt(1, "SingleValue", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = int.MaxValue)]
		public System.Collections.Generic.List<UIntegerValueTCt> SingleValues
		{
			get{ return this._SingleValues; }
		}
		/// <summary>
		/// Same rule as SingleValues. Range items at order 2 follow the single values at order 1,
		/// whatever the order in which callers fill the lists.
		/// </summary>
		private System.Collections.Generic.List<UIntegerValueRangeTCt> _ValueRanges = new System.Collections.Generic.List<UIntegerValueRangeTCt>();

		/// <summary>
		/// The list of zero or more ValueRange items (type 'UIntegerValueRangeT').
		/// </summary>
		[LxElementCt(2, "ValueRange", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = int.MaxValue)]
		public System.Collections.Generic.List<UIntegerValueRangeTCt> ValueRanges
		{
			get{ return this._ValueRanges; }
		}

	}

	/// <summary>
	/// Schema definition of type "UIntegerValueRangeT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("UIntegerValueRangeT", "http://www.io-link.com/IODD/2010/10")]
	public class UIntegerValueRangeTCt : ValueRangeTCt 
	{
		/// <summary>
		/// Both bounds are required ulong attributes. Being value types, they always have a value
		/// and default to 0 when not assigned, so an untouched range covers only 0 to 0.
		/// </summary>
		public UIntegerValueRangeTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required lowerValue attribute (schema definition of type 'uint64')
		/// </summary>
		[LxAttribute("lowerValue", "", LxValueType.Value, XsdType.UnsignedLong, Required = true)]
		public ulong LowerValue { get; set; }
		/// <summary>
		/// Gets or sets the required upperValue attribute (schema definition of type 'uint64')
		/// </summary>
		[LxAttribute("upperValue", "", LxValueType.Value, XsdType.UnsignedLong, Required = true)]
		public ulong UpperValue { get; set; }

	}

	/// <summary>
	/// Schema definition of type "UIntegerValueT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("UIntegerValueT", "http://www.io-link.com/IODD/2010/10")]
	public class UIntegerValueTCt : SingleValueTCt 
	{
		/// <summary>
		/// Value1 maps to the required value attribute. Being a ulong, it is written as 0 when
		/// never set.
		/// </summary>
		public UIntegerValueTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required value attribute (schema definition of type 'uint64')
		/// </summary>
		[LxAttribute("value", "", LxValueType.Value, XsdType.UnsignedLong, Required = true)]
		public ulong Value1 { get; set; }

	}

	/// <summary>
	/// Schema definition of type "UIRecordItemRefT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("UIRecordItemRefT", "http://www.io-link.com/IODD/2010/10")]
	public class UIRecordItemRefTCt : UIDataItemRefTCt 
	{
		/// <summary>
		/// Subindex has MinInclusive 1, so the default byte value 0 falls outside the allowed
		/// range. It must be assigned a value from 1 to 255.
		/// </summary>
		public UIRecordItemRefTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required subindex attribute (schema definition of type 'unsignedByte')
		/// </summary>
		[LxAttribute("subindex", "", LxValueType.Value, XsdType.UnsignedByte, Required = true, MinInclusive = "1")]
		public byte Subindex { get; set; }

	}

	/// <summary>
	/// Schema definition of type "UIVariableRefT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("UIVariableRefT", "http://www.io-link.com/IODD/2010/10")]
	public class UIVariableRefTCt : UIDataItemRefTCt 
	{
		/// <summary>
		/// UIVariableRefT adds no members and takes all of its content from UIDataItemRefTCt.
		/// </summary>
		public UIVariableRefTCt()
		{
		}

	}

	/// <summary>
	/// Schema definition of type "UserInterfaceT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("UserInterfaceT", "http://www.io-link.com/IODD/2010/10")]
	public class UserInterfaceTCt : LxBase 
	{
		/// <summary>
		/// ProcessDataRefCollection at order 0 is optional and starts null. The menu collection and
		/// the three role menu sets are required, so each is created up front, and each role gets
		/// its own MenuSetTCt instance.
		/// </summary>
		public UserInterfaceTCt()
		{
		}

		/// <summary>
		/// Gets or sets the optional ProcessDataRefCollection element (schema definition of type 'ProcessDataRefCollectionT')
		/// </summary>
		[LxElementCt(0, "ProcessDataRefCollection", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public ProcessDataRefCollectionTCt ProcessDataRefCollection { get; set; }
		private MenuCollectionTCt _MenuCollection = new MenuCollectionTCt();

		/// <summary>
		/// Gets or sets the required MenuCollection element (schema definition of type 'MenuCollectionT')
		/// </summary>
		[LxElementCt(1, "MenuCollection", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public MenuCollectionTCt MenuCollection
		{
			get{ return this._MenuCollection; }
			// The setter replaces the instance created at construction. Any reference to the old
			// MenuCollection no longer reaches this object.
			set{  this._MenuCollection = value; }
		}
		/// <summary>
		/// The observer, maintenance and specialist sets must stay in this order (2, 3, 4) in the
		/// written XML.
		/// </summary>
		private MenuSetTCt _ObserverRoleMenuSet = new MenuSetTCt();

		/// <summary>
		/// Gets or sets the required ObserverRoleMenuSet element (schema definition of type 'MenuSetT')
		/// </summary>
		[LxElementCt(2, "ObserverRoleMenuSet", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public MenuSetTCt ObserverRoleMenuSet
		{
			get{ return this._ObserverRoleMenuSet; }
			set{  this._ObserverRoleMenuSet = value; }
		}
		private MenuSetTCt _MaintenanceRoleMenuSet = new MenuSetTCt();

		/// <summary>
		/// Gets or sets the required MaintenanceRoleMenuSet element (schema definition of type 'MenuSetT')
		/// </summary>
		[LxElementCt(3, "MaintenanceRoleMenuSet", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public MenuSetTCt MaintenanceRoleMenuSet
		{
			get{ return this._MaintenanceRoleMenuSet; }
			set{  this._MaintenanceRoleMenuSet = value; }
		}
		private MenuSetTCt _SpecialistRoleMenuSet = new MenuSetTCt();

		/// <summary>
		/// Gets or sets the required SpecialistRoleMenuSet element (schema definition of type 'MenuSetT')
		/// </summary>
		[LxElementCt(4, "SpecialistRoleMenuSet", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public MenuSetTCt SpecialistRoleMenuSet
		{
			get{ return this._SpecialistRoleMenuSet; }
			set{  this._SpecialistRoleMenuSet = value; }
		}

	}

	/// <summary>
	/// Schema definition of type "ValueRangeT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("ValueRangeT", "http://www.io-link.com/IODD/2010/10", IsAbstract = true)]
	public class ValueRangeTCt : AbstractValueTCt 
	{
		/// <summary>
		/// The schema marks ValueRangeT as abstract, so documents use a derived range type such as
		/// UIntegerValueRangeT in its place. The C# class itself still has a public constructor.
		/// </summary>
		public ValueRangeTCt()
		{
		}

	}

	/// <summary>
	/// Schema definition of type "VariableCollectionT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("VariableCollectionT", "http://www.io-link.com/IODD/2010/10")]
	public class VariableCollectionTCt : CollectionTCt 
	{
		#region Global Element Content Holders
		/// <summary>
		/// Schema definition of element 'Variable'
		/// </summary>
		[LxSimpleElementDefinition("Variable", "http://www.io-link.com/IODD/2010/10", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.Global)]
		public class VariableElm : VariableTCt
		{
			/// <summary>
			/// A null DefaultValue means the optional defaultValue attribute is absent. An empty
			/// string is still a value.
			/// </summary>
			public VariableElm()
			{
			}

			/// <summary>
			/// Gets or sets the optional defaultValue attribute (schema definition of type 'string')
			/// </summary>
			[LxAttribute("defaultValue", "", LxValueType.Value, XsdType.String)]
			public string DefaultValue { get; set; }
		}

		#endregion

		/// <summary>
		/// Variable is declared as a nested global element, so the Variables list carries
		/// VariableElm items. Each item adds the optional defaultValue attribute on top of
		/// VariableTCt.
		/// </summary>
		public VariableCollectionTCt()
		{
		}

		/// <summary>
		/// This field has no initializer, so a new collection has no overlay. A null value stands
		/// for the optional element being absent (MinOccurs 0).
		/// </summary>
		private AbstractVariableTCt _DirectParameterOverlay;

		/// <summary>
		/// Gets or sets the optional DirectParameterOverlay element (schema definition of type 'AbstractVariableT')
		/// </summary>
		[LxElementCt(1, "DirectParameterOverlay", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public AbstractVariableTCt DirectParameterOverlay
		{
			get{ return this._DirectParameterOverlay; }
			set{  this._DirectParameterOverlay = value; }
		}
		/// <summary>
		/// The list is created here and has no setter, so it is never null. An empty list means no
		/// StdVariableRef elements.
		/// </summary>
		private System.Collections.Generic.List<StdVariableRefTCt> _StdVariableRefs = new System.Collections.Generic.List<StdVariableRefTCt>();

		/// <summary>
		/// Gets the list of zero or more StdVariableRef items (type 'StdVariableRefT').
		/// </summary>
		[LxElementCt(0, "StdVariableRef", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = int.MaxValue)]
		public System.Collections.Generic.List<StdVariableRefTCt> StdVariableRefs
		{
			get{ return this._StdVariableRefs; }
		}
		/// <summary>
		/// Variables is bound through LxElementRef rather than LxElementCt, so it takes its element
		/// name and namespace from the global Variable definition on VariableElm. Its order index 2
		/// puts Variable elements after StdVariableRef (0) and DirectParameterOverlay (1). The
		/// index sets the element order, not the order in which the fields are declared.
		/// </summary>
		private System.Collections.Generic.List<Iodd.VariableCollectionTCt.VariableElm> _Variables = new System.Collections.Generic.List<Iodd.VariableCollectionTCt.VariableElm>();

		/// <summary>
		/// The list of zero or more Variable elements.
		/// </summary>
		[LxElementRef(2, MinOccurs = 0, MaxOccurs = int.MaxValue)]
		public System.Collections.Generic.List<Iodd.VariableCollectionTCt.VariableElm> Variables
		{
			get{ return this._Variables; }
		}

	}

	/// <summary>
	/// Schema definition of type "VariableT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("VariableT", "http://www.io-link.com/IODD/2010/10")]
	public class VariableTCt : AbstractVariableTCt 
	{
		/// <summary>
		/// Index is a required ushort with no range facet, so any value from 0 to 65535 is
		/// accepted. It defaults to 0 when not assigned.
		/// </summary>
		public VariableTCt()
		{
		}

		/// <summary>
		/// Gets or sets the required index attribute (schema definition of type 'uint16')
		/// </summary>
		[LxAttribute("index", "", LxValueType.Value, XsdType.UnsignedShort, Required = true)]
		public ushort Index { get; set; }

	}

	/// <summary>
	/// Schema definition of type "Wire1T"
	/// </summary>
	[LxSimpleComplexTypeDefinition("Wire1T", "http://www.io-link.com/IODD/2010/10")]
	public class Wire1TCt : WireTCt 
	{
		/// <summary>
		/// Wire1T adds nothing to WireT. The distinct type keeps it a separate schema type, apart
		/// from the other wire variants.
		/// </summary>
		public Wire1TCt()
		{
		}

	}

	/// <summary>
	/// Schema definition of type "Wire3T"
	/// </summary>
	[LxSimpleComplexTypeDefinition("Wire3T", "http://www.io-link.com/IODD/2010/10")]
	public class Wire3TCt : WireTCt 
	{
		/// <summary>
		/// Wire3T only names a separate schema type. Its color, function and name all come from
		/// WireTCt.
		/// </summary>
		public Wire3TCt()
		{
		}

	}

	/// <summary>
	/// Schema definition of type "Wire4T"
	/// </summary>
	[LxSimpleComplexTypeDefinition("Wire4T", "http://www.io-link.com/IODD/2010/10")]
	public class Wire4TCt : WireTCt 
	{
		/// <summary>
		/// Wire4T only names a separate schema type. Its color, function and name all come from
		/// WireTCt.
		/// </summary>
		public Wire4TCt()
		{
		}

	}

	/// <summary>
	/// Schema definition of type "WireAnyT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("WireAnyT", "http://www.io-link.com/IODD/2010/10")]
	public class WireAnyTCt : WireTCt 
	{
		/// <summary>
		/// WireAnyT only names a separate schema type. Its color, function and name all come from
		/// WireTCt.
		/// </summary>
		public WireAnyTCt()
		{
		}

	}

	/// <summary>
	/// Schema definition of type "WireT"
	/// </summary>
	[LxSimpleComplexTypeDefinition("WireT", "http://www.io-link.com/IODD/2010/10")]
	public class WireTCt : LxBase 
	{
		/// <summary>
		/// Color and Function are nullable, so null leaves the attribute absent. When present,
		/// their whitespace is collapsed before matching an enum value. Name is element order 2 and
		/// starts null because it is optional.
		/// </summary>
		public WireTCt()
		{
		}

		/// <summary>
		/// Gets or sets the optional color attribute (schema definition of type 'WireColorT')
		/// </summary>
		[LxAttribute("color", "", LxValueType.Enumeration, XsdType.Enumeration, WhiteSpace = WhiteSpaceType.Collapse)]
		public WireColorTEnum? Color { get; set; }
		/// <summary>
		/// Gets or sets the optional function attribute (schema definition of type 'WireFunctionT')
		/// </summary>
		[LxAttribute("function", "", LxValueType.Enumeration, XsdType.Enumeration, WhiteSpace = WhiteSpaceType.Collapse)]
		public WireFunctionTEnum? Function { get; set; }
		/// <summary>
		/// Gets or sets the optional Name element (schema definition of type 'TextRefT')
		/// </summary>
		[LxElementCt(2, "Name", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public TextRefTCt Name { get; set; }

	}
	#endregion

	#region Global Element Content Holders
	/// <summary>
	/// Schema definition of element 'ExternalTextDocument'
	/// </summary>
	[LxSimpleElementDefinition("ExternalTextDocument", "http://www.io-link.com/IODD/2010/10", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.Root)]
	public class ExternalTextDocumentElm : ExternalTextDocumentTCt
	{
		/// <summary>
		/// ExternalTextDocument is a second root element. A file holds either this or IODevice at
		/// its top level.
		/// </summary>
		public ExternalTextDocumentElm()
		{
		}
	}

	/// <summary>
	/// Schema definition of element 'IODevice'
	/// </summary>
	[LxSimpleElementDefinition("IODevice", "http://www.io-link.com/IODD/2010/10", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.Root)]
	public class IODeviceElm : LxBase
	{
		/// <summary>
		/// This is the root element of a device description. Its six children are written in order
		/// 0 to 5: DocumentInfo, ProfileHeader, ProfileBody, CommNetworkProfile,
		/// ExternalTextCollection, Stamp.
		/// </summary>
		public IODeviceElm()
		{
		}

		/// <summary>
		/// Required children are created up front, so a new IODeviceElm already holds empty
		/// instances to fill in.
		/// </summary>
		private DocumentInfoTCt _DocumentInfo = new DocumentInfoTCt();

		/// <summary>
		/// Gets or sets the required DocumentInfo element (schema definition of type 'DocumentInfoT')
		/// </summary>
		[LxElementCt(0, "DocumentInfo", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public DocumentInfoTCt DocumentInfo
		{
			get{ return this._DocumentInfo; }
			set{  this._DocumentInfo = value; }
		}
		private ProfileHeaderTCt _ProfileHeader = new ProfileHeaderTCt();

		/// <summary>
		/// Gets or sets the required ProfileHeader element (schema definition of type 'ProfileHeaderT')
		/// </summary>
		[LxElementCt(1, "ProfileHeader", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public ProfileHeaderTCt ProfileHeader
		{
			get{ return this._ProfileHeader; }
			set{  this._ProfileHeader = value; }
		}
		/// <summary>
		/// ProfileBody is order 2, and CommNetworkProfile follows it at order 3.
		/// </summary>
		private ProfileBodyTCt _ProfileBody = new ProfileBodyTCt();

		/// <summary>
		/// Gets or sets the required ProfileBody element (schema definition of type 'ProfileBodyT')
		/// </summary>
		[LxElementCt(2, "ProfileBody", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public ProfileBodyTCt ProfileBody
		{
			get{ return this._ProfileBody; }
			set{  this._ProfileBody = value; }
		}
		private CommNetworkProfileTCt _CommNetworkProfile = new CommNetworkProfileTCt();

		/// <summary>
		/// Gets or sets the required CommNetworkProfile element (schema definition of type 'CommNetworkProfileT')
		/// </summary>
		[LxElementCt(3, "CommNetworkProfile", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public CommNetworkProfileTCt CommNetworkProfile
		{
			get{ return this._CommNetworkProfile; }
			set{  this._CommNetworkProfile = value; }
		}
		private ExternalTextCollectionTCt _ExternalTextCollection = new ExternalTextCollectionTCt();

		/// <summary>
		/// Gets or sets the required ExternalTextCollection element (schema definition of type 'ExternalTextCollectionT')
		/// </summary>
		[LxElementCt(4, "ExternalTextCollection", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public ExternalTextCollectionTCt ExternalTextCollection
		{
			get{ return this._ExternalTextCollection; }
			set{  this._ExternalTextCollection = value; }
		}
		/// <summary>
		/// Stamp is order 5 and the last child of IODevice.
		/// </summary>
		private StampTCt _Stamp = new StampTCt();

		/// <summary>
		/// Gets or sets the required Stamp element (schema definition of type 'StampT')
		/// </summary>
		[LxElementCt(5, "Stamp", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public StampTCt Stamp
		{
			get{ return this._Stamp; }
			set{  this._Stamp = value; }
		}

	}
	#endregion

	#region Enums
	#region Enum AccessRightsTEnum
	/// <summary>
	/// Schema definition of Simple Type <see cref="AccessRightsTEnum"/>
	/// based on xsd base type 'NMTOKEN'
	/// </summary>
	[LxSimpleTypeDefinition("AccessRightsT", "http://www.io-link.com/IODD/2010/10")]
	public enum AccessRightsTEnum
	{
		/// <summary>
		/// Schema enumeration value = 'ro'
		/// </summary>
		[LxEnumValue("ro")]
		Ro,
		/// <summary>
		/// Schema enumeration value = 'rw'
		/// </summary>
		[LxEnumValue("rw")]
		Rw,
		/// <summary>
		/// Schema enumeration value = 'wo'
		/// </summary>
		[LxEnumValue("wo")]
		Wo
	}
	#endregion
	#region Enum CharacterEncodingTEnum
	/// <summary>
	/// Schema definition of Simple Type <see cref="CharacterEncodingTEnum"/>
	/// based on xsd base type 'string'
	/// </summary>
	[LxSimpleTypeDefinition("CharacterEncodingT", "http://www.io-link.com/IODD/2010/10")]
	public enum CharacterEncodingTEnum
	{
		/// <summary>
		/// Schema enumeration value = 'UTF-8'
		/// </summary>
		[LxEnumValue("UTF-8")]
		UTF_8,
		/// <summary>
		/// Schema enumeration value = 'US-ASCII'
		/// </summary>
		[LxEnumValue("US-ASCII")]
		US_ASCII
	}
	#endregion
	#region Enum WireColorTEnum
	/// <summary>
	/// Schema definition of Simple Type <see cref="WireColorTEnum"/>
	/// based on xsd base type 'NMTOKEN'
	/// </summary>
	[LxSimpleTypeDefinition("WireColorT", "http://www.io-link.com/IODD/2010/10")]
	public enum WireColorTEnum
	{
		/// <summary>
		/// Schema enumeration value = 'BK'
		/// </summary>
		[LxEnumValue("BK")]
		BK,
		/// <summary>
		/// Schema enumeration value = 'BN'
		/// </summary>
		[LxEnumValue("BN")]
		BN,
		/// <summary>
		/// Schema enumeration value = 'RD'
		/// </summary>
		[LxEnumValue("RD")]
		RD,
		/// <summary>
		/// Schema enumeration value = 'OG'
		/// </summary>
		[LxEnumValue("OG")]
		OG,
		/// <summary>
		/// Schema enumeration value = 'YE'
		/// </summary>
		[LxEnumValue("YE")]
		YE,
		/// <summary>
		/// Schema enumeration value = 'GN'
		/// </summary>
		[LxEnumValue("GN")]
		GN,
		/// <summary>
		/// Schema enumeration value = 'BU'
		/// </summary>
		[LxEnumValue("BU")]
		BU,
		/// <summary>
		/// Schema enumeration value = 'VT'
		/// </summary>
		[LxEnumValue("VT")]
		VT,
		/// <summary>
		/// Schema enumeration value = 'GY'
		/// </summary>
		[LxEnumValue("GY")]
		GY,
		/// <summary>
		/// Schema enumeration value = 'WH'
		/// </summary>
		[LxEnumValue("WH")]
		WH,
		/// <summary>
		/// Schema enumeration value = 'PK'
		/// </summary>
		[LxEnumValue("PK")]
		PK,
		/// <summary>
		/// Schema enumeration value = 'GD'
		/// </summary>
		[LxEnumValue("GD")]
		GD,
		/// <summary>
		/// Schema enumeration value = 'TQ'
		/// </summary>
		[LxEnumValue("TQ")]
		TQ,
		/// <summary>
		/// Schema enumeration value = 'SR'
		/// </summary>
		[LxEnumValue("SR")]
		SR
	}
	#endregion
	#region Enum WireFunctionTEnum
	/// <summary>
	/// Schema definition of Simple Type <see cref="WireFunctionTEnum"/>
	/// based on xsd base type 'NMTOKEN'
	/// </summary>
	[LxSimpleTypeDefinition("WireFunctionT", "http://www.io-link.com/IODD/2010/10")]
	public enum WireFunctionTEnum
	{
		/// <summary>
		/// Schema enumeration value = 'NC'
		/// </summary>
		[LxEnumValue("NC")]
		NC,
		/// <summary>
		/// Schema enumeration value = 'L+'
		/// </summary>
		[LxEnumValue("L+")]
		L_,
		/// <summary>
		/// Schema enumeration value = 'L-'
		/// </summary>
		[LxEnumValue("L-")]
		L_1,
		/// <summary>
		/// Schema enumeration value = 'P24'
		/// </summary>
		[LxEnumValue("P24")]
		P24,
		/// <summary>
		/// Schema enumeration value = 'N24'
		/// </summary>
		[LxEnumValue("N24")]
		N24,
		/// <summary>
		/// Schema enumeration value = 'Other'
		/// </summary>
		[LxEnumValue("Other")]
		Other,
		/// <summary>
		/// Schema enumeration value = 'C/Q'
		/// </summary>
		[LxEnumValue("C/Q")]
		C_Q
	}
	#endregion
	#endregion
}
#endregion
	#region schema 4646208462.xsd

namespace Xml
{
	#region Enums
	#region Enum SpaceEnum
	/// <summary>
	/// Schema definition of Simple Type <see cref="SpaceEnum"/>
	/// based on the xml attribute global definition type 'xml:space'
	/// </summary>
	[LxSimpleTypeDefinition("space", "http://www.w3.org/XML/1998/namespace")]
	public enum SpaceEnum
	{
		/// <summary>
		/// Schema enumeration value = 'default'
		/// </summary>
		[LxEnumValue("default")]
		Default_,
		/// <summary>
		/// Schema enumeration value = 'preserve'
		/// </summary>
		[LxEnumValue("preserve")]
		Preserve
	}
	#endregion
	#endregion
}
#endregion
}
