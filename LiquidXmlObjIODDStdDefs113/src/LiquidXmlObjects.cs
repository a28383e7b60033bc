/*
 * Maps part of the IODD standard-definitions XML schema onto plain C# classes and enums for the
 * Liquid XML Objects library. The attributes on each class, property and enum member carry the
 * schema metadata: the XML name, the XSD type, whether it is required, how often it may occur, and
 * limits on its value. The data forms a tree: VariableCollectionTCt holds variable references and
 * nested Variable elements, StdVariableRefTCt holds record item references, and UIntegerTCt holds
 * single values and value ranges. Required string properties start as empty strings, and list
 * properties are created with their owner and cannot be replaced, so callers fill them in place.
 */
using System;
using System.Collections.Generic;
using LiquidTechnologies.XmlObjects.Attribution;

namespace LiquidXmlObjIODDStdDefs113.Iodd
{
	#region StdEventRefT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///StdEventRefT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("StdEventRefT", "http://www.io-link.com/IODD/2010/10")]
	public class StdEventRefTCt : LxBase
	{

		#region PropertyDoc
		
		///<summary>
		///<para>
		///code
		///</para>
		///
		///</summary>
		///
		#endregion //PropertyDoc
		///<Attribute/>
		[LxAttributeAttribute("code", "", LxValueType.Value, XsdType.XsdUnsignedShort, Required = true)]
		public System.UInt16 Code
			{
				// Stored as an unsigned 16-bit value to match xs:unsignedShort, so it ranges from
				// 0 to 65535; it is required and has no lower bound beyond that.
				get;set;
				}


	}
	#endregion //StdEventRefT


	#region StdRecordItemRefT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///StdRecordItemRefT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("StdRecordItemRefT", "http://www.io-link.com/IODD/2010/10")]
	public class StdRecordItemRefTCt : StdDataItemRefTCt
	{

		#region PropertyDoc
		
		///<summary>
		///<para>
		///subindex
		///</para>
		///
		///</summary>
		///
		#endregion //PropertyDoc
		///<Attribute/>
		[LxAttributeAttribute("subindex", "", LxValueType.Value, XsdType.XsdUnsignedByte, Required = true, MinInclusive = "1")]
		public System.Byte Subindex
			{
				// Required, and the metadata sets 1 as its lower bound while the byte type caps it
				// at 255, so valid subindexes run from 1 to 255. A new object holds 0 until a
				// caller assigns a value.
				get;set;
				}


	}
	#endregion //StdRecordItemRefT


	#region StdSingleValueRefT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///StdSingleValueRefT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("StdSingleValueRefT", "http://www.io-link.com/IODD/2010/10")]
	public class StdSingleValueRefTCt : LxBase
	{

		#region PropertyDoc
		
		///<summary>
		///<para>
		///value
		///</para>
		///
		///</summary>
		///
		#endregion //PropertyDoc
		///<Attribute/>
		[LxAttributeAttribute("value", "", LxValueType.Value, XsdType.XsdString, Required = true)]
		public System.String Value1
			{
				// Maps to the required XML attribute named value. It starts as an empty string
				// rather than null, so reading it before assignment gives "" instead of throwing.
				get;set;
				} = "";


	}
	#endregion //StdSingleValueRefT


	#region StdVariableRefT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///StdVariableRefT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("StdVariableRefT", "http://www.io-link.com/IODD/2010/10")]
	public class StdVariableRefTCt : StdDataItemRefTCt
	{

		#region PropertyDoc
		
		///<summary>
		///<para>
		///fixedLengthRestriction
		///</para>
		///
		///</summary>
		///
		#endregion //PropertyDoc
		///<Attribute/>
		[LxAttributeAttribute("fixedLengthRestriction", "", LxValueType.Value, XsdType.XsdUnsignedByte, MinInclusive = "1")]
		public System.Nullable<System.Byte> FixedLengthRestriction
			{
				// Nullable because the attribute is optional: null means the attribute is absent.
				// When present, the metadata allows 1 to 255, so 0 is outside the declared range.
				get;set;
				}

		
		#region PropertyDoc
		
		///<summary>
		///<para>
		///id
		///</para>
		///
		///</summary>
		///
		#endregion //PropertyDoc
		///<Attribute/>
		[LxAttributeAttribute("id", "", LxValueType.Value, XsdType.XsdString, Required = true, Pattern = "[A-Za-z][A-Za-z0-9 _-]*[A-Za-z0-9]")]
		public System.String Id
			{
				// Required, and the metadata pattern needs a letter first and a letter or digit
				// last, with letters, digits, spaces, underscores or hyphens between. That makes
				// two characters the minimum: "V_1" and "Ab" match, but "A" and "1x" do not. The
				// initial "" also does not match, so it must be set.
				get;set;
				} = "";

		
		#region PropertyDoc
		
		///<summary>
		///<para>
		///excludedFromDataStorage
		///</para>
		///
		///</summary>
		///
		#endregion //PropertyDoc
		///<Attribute/>
		[LxAttributeAttribute("excludedFromDataStorage", "", LxValueType.Value, XsdType.XsdBoolean, Default = "false")]
		public System.Nullable<System.Boolean> ExcludedFromDataStorage
			{
				// Starts as false rather than null to agree with the declared default of "false",
				// so a new object reports the schema default even though the property type could
				// also hold null.
				get;set;
				} = false;


		///<Element/>
		[LxElementCt(3, "StdRecordItemRef", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 2147483647)]
		public System.Collections.Generic.List<StdRecordItemRefTCt> StdRecordItemRefs
			{
				// Get-only and created with the object, so it is never null and callers add items
				// to it directly. An empty list stands for zero occurrences, which MinOccurs 0
				// allows; MaxOccurs is int.MaxValue, which leaves the count in effect unbounded.
				get;
				} = new System.Collections.Generic.List<StdRecordItemRefTCt>();


	}
	#endregion //StdVariableRefT


	#region StringT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///CharacterEncodingT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	
	#region EnumerationDoc
	///<summary>
	///<para>EnumValue: 'US-ASCII'</para>
	///
	///</summary>
	#endregion //EnumerationDoc
	
	#region EnumerationDoc
	///<summary>
	///<para>EnumValue: 'UTF-8'</para>
	///
	///</summary>
	#endregion //EnumerationDoc
	[LxSimpleTypeDefinition("CharacterEncodingT", "http://www.io-link.com/IODD/2010/10")]
	public enum CharacterEncodingTEnum
	{

		/// <summary>
		/// LxEnumValue links each C# member to its exact XML text, since a hyphen cannot appear in
		/// a C# identifier. UTF_8 is declared first, so it has the value 0 and is the default for
		/// any CharacterEncodingTEnum field that has not been assigned.
		/// </summary>
		[LxEnumValue("UTF-8")]
		UTF_8,
		
		/// <summary>
		/// Maps to the XML text "US-ASCII". Parsing depends on this attribute text, not on the
		/// member name.
		/// </summary>
		[LxEnumValue("US-ASCII")]
		US_ASCII
		
	}
	/// <summary>
	/// A string data type with a required fixed length and a required character encoding. It
	/// inherits its other members from SimpleDatatypeTCt.
	/// </summary>
	[LxSimpleComplexTypeDefinition("StringT", "http://www.io-link.com/IODD/2010/10")]
	public class StringTCt : SimpleDatatypeTCt
	{

		#region PropertyDoc
		
		///<summary>
		///<para>
		///fixedLength
		///</para>
		///
		///</summary>
		///
		#endregion //PropertyDoc
		///<Attribute/>
		[LxAttributeAttribute("fixedLength", "", LxValueType.Value, XsdType.XsdUnsignedByte, Required = true, MaxInclusive = "232", MinInclusive = "1")]
		public System.Byte FixedLength
			{
				// Required, and limited by the metadata to 1 through 232, a tighter bound than the
				// byte type's 255. For example, 233 fits in a byte but falls outside the declared
				// range.
				get;set;
				}

		
		#region PropertyDoc
		
		///<summary>
		///<para>
		///encoding
		///</para>
		///
		///</summary>
		///
		#endregion //PropertyDoc
		///<Attribute/>
		[LxAttributeAttribute("encoding", "", LxValueType.Enum, XsdType.Enum, Required = true, WhiteSpace = WhiteSpaceType.Collapse)]
		public CharacterEncodingTEnum
			Encoding
			{
				// The metadata uses WhiteSpace Collapse, so in the XML, surrounding and repeated
				// whitespace around "UTF-8" or "US-ASCII" is collapsed before the text is matched
				// to the enum. With no initializer, a new StringTCt holds UTF_8, the enum's zero
				// value.
				get;set;
				}


	}
	#endregion //StringT


	#region TextDefinitionT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///TextDefinitionT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("TextDefinitionT", "http://www.io-link.com/IODD/2010/10")]
	public class TextDefinitionTCt : LxBase
	{

		#region PropertyDoc
		
		///<summary>
		///<para>
		///id
		///</para>
		///
		///</summary>
		///
		#endregion //PropertyDoc
		///<Attribute/>
		[LxAttributeAttribute("id", "", LxValueType.Value, XsdType.XsdString, Required = true, Pattern = "[A-Za-z][A-Za-z0-9 _-]*[A-Za-z0-9]")]
		public System.String Id
			{
				// Has the same identifier pattern as the other id and textId attributes, so the
				// text a TextRefTCt.TextId points to has to follow the same shape.
				get;set;
				} = "";

		
		#region PropertyDoc
		
		///<summary>
		///<para>
		///value
		///</para>
		///
		///</summary>
		///
		#endregion //PropertyDoc
		///<Attribute/>
		[LxAttributeAttribute("value", "", LxValueType.Value, XsdType.XsdString, Required = true)]
		public System.String Value1
			{
				// Holds the text content for the id above and is required. There is no pattern, so
				// any string, including an empty one, fits the declared type.
				get;set;
				} = "";


	}
	#endregion //TextDefinitionT


	#region TextRefT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///TextRefT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("TextRefT", "http://www.io-link.com/IODD/2010/10")]
	public class TextRefTCt : LxBase
	{

		#region PropertyDoc
		
		///<summary>
		///<para>
		///textId
		///</para>
		///
		///</summary>
		///
		#endregion //PropertyDoc
		///<Attribute/>
		[LxAttributeAttribute("textId", "", LxValueType.Value, XsdType.XsdString, Required = true, Pattern = "[A-Za-z][A-Za-z0-9 _-]*[A-Za-z0-9]")]
		public System.String TextId
			{
				// The reference side of TextDefinitionTCt.Id. Nothing shown here checks that a
				// matching definition exists; this property only records the identifier string.
				get;set;
				} = "";


	}
	#endregion //TextRefT


	#region TimeSpanT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///TimeSpanT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("TimeSpanT", "http://www.io-link.com/IODD/2010/10")]
	public class TimeSpanTCt : SimpleDatatypeTCt
	{


	}
	#endregion //TimeSpanT


	#region TimeT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///TimeT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("TimeT", "http://www.io-link.com/IODD/2010/10")]
	public class TimeTCt : SimpleDatatypeTCt
	{


	}
	#endregion //TimeT


	#region UIntegerT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///UIntegerT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("UIntegerT", "http://www.io-link.com/IODD/2010/10")]
	public class UIntegerTCt : NumberTCt
	{

		#region PropertyDoc
		
		///<summary>
		///<para>
		///bitLength
		///</para>
		///
		///</summary>
		///
		#endregion //PropertyDoc
		///<Attribute/>
		[LxAttributeAttribute("bitLength", "", LxValueType.Value, XsdType.XsdUnsignedShort, Required = true, MaxInclusive = "64", MinInclusive = "2")]
		public System.UInt16 BitLength
			{
				// Required, and declared as 2 through 64 bits. The upper bound matches the UInt64
				// storage used by UIntegerValueTCt and UIntegerValueRangeTCt, so any declared
				// width fits those values.
				get;set;
				}


		///<Element/>
		[LxElementCt(1, "SingleValue", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 2147483647)]
		public System.Collections.Generic.List<UIntegerValueTCt> SingleValues
			{
				// Lists the allowed discrete values. It is get-only and never null; an empty list
				// means no SingleValue elements are present.
				get;
				} = new System.Collections.Generic.List<UIntegerValueTCt>();

		
		///<Element/>
		[LxElementCt(2, "ValueRange", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 2147483647)]
		public System.Collections.Generic.List<UIntegerValueRangeTCt> ValueRanges
			{
				// Lists the allowed ranges alongside SingleValues. The two lists are separate, so
				// a type can declare both discrete values and ranges.
				get;
				} = new System.Collections.Generic.List<UIntegerValueRangeTCt>();


	}
	#endregion //UIntegerT


	#region UIntegerValueRangeT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///UIntegerValueRangeT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("UIntegerValueRangeT", "http://www.io-link.com/IODD/2010/10")]
	public class UIntegerValueRangeTCt : ValueRangeTCt
	{

		#region PropertyDoc
		
		///<summary>
		///<para>
		///lowerValue
		///</para>
		///
		///</summary>
		///
		#endregion //PropertyDoc
		///<Attribute/>
		[LxAttributeAttribute("lowerValue", "", LxValueType.Value, XsdType.XsdUnsignedLong, Required = true)]
		public System.UInt64 LowerValue
			{
				// Stored as UInt64 to cover xs:unsignedLong, from 0 to 18446744073709551615. It is
				// required, as is the upper bound.
				get;set;
				}

		
		#region PropertyDoc
		
		///<summary>
		///<para>
		///upperValue
		///</para>
		///
		///</summary>
		///
		#endregion //PropertyDoc
		///<Attribute/>
		[LxAttributeAttribute("upperValue", "", LxValueType.Value, XsdType.XsdUnsignedLong, Required = true)]
		public System.UInt64 UpperValue
			{
				// Required and has the same type as LowerValue. The metadata states no ordering
				// between the two bounds.
				get;set;
				}


	}
	#endregion //UIntegerValueRangeT


	#region UIntegerValueT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///UIntegerValueT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("UIntegerValueT", "http://www.io-link.com/IODD/2010/10")]
	public class UIntegerValueTCt : SingleValueTCt
	{

		#region PropertyDoc
		
		///<summary>
		///<para>
		///value
		///</para>
		///
		///</summary>
		///
		#endregion //PropertyDoc
		///<Attribute/>
		[LxAttributeAttribute("value", "", LxValueType.Value, XsdType.XsdUnsignedLong, Required = true)]
		public System.UInt64 Value1
			{
				// Maps to the required value attribute as an unsigned 64-bit number. Its width
				// agrees with UIntegerTCt.BitLength's upper limit of 64.
				get;set;
				}


	}
	#endregion //UIntegerValueT


	#region UnitCollectionT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///UnitCollectionT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("UnitCollectionT", "http://www.io-link.com/IODD/2010/10")]
	public class UnitCollectionTCt : CollectionTCt
	{

		///<Element/>
		[LxElementRef(0, MinOccurs = 0, MaxOccurs = 2147483647)]
		public System.Collections.Generic.List<UnitElm> Units
			{
				// Holds the nested Unit elements, which are declared below with local element
				// scope. This list is the only place they appear in this code; it starts empty and
				// is never null.
				get;
				} = new System.Collections.Generic.List<UnitElm>();


		#region InterfaceDoc
		///<summary>
		///<para>
		///Unit
		///</para>
		///
		///</summary>
		///
		#endregion //InterfaceDoc
		[LxSimpleElementDefinition("Unit", "http://www.io-link.com/IODD/2010/10", ElementScopeType.LocalElement)]
		public class UnitElm : LxBase
		{

			#region PropertyDoc
			
			///<summary>
			///<para>
			///code
			///</para>
			///
			///</summary>
			///
			#endregion //PropertyDoc
			///<Attribute/>
			[LxAttributeAttribute("code", "", LxValueType.Value, XsdType.XsdInteger, Required = true)]
			public System.Numerics.BigInteger Code
				{
					// Uses BigInteger because xs:integer has no size limit, so codes beyond the
					// long range can still be held. A new object holds zero.
					get;set;
					}

			
			#region PropertyDoc
			
			///<summary>
			///<para>
			///abbr
			///</para>
			///
			///</summary>
			///
			#endregion //PropertyDoc
			///<Attribute/>
			[LxAttributeAttribute("abbr", "", LxValueType.Value, XsdType.XsdString, Required = true)]
			public System.String Abbr
				{
					// Required. The metadata gives no pattern or length limit, so an empty
					// abbreviation still fits the declared type.
					get;set;
					} = "";

			
			#region PropertyDoc
			
			///<summary>
			///<para>
			///textId
			///</para>
			///
			///</summary>
			///
			#endregion //PropertyDoc
			///<Attribute/>
			[LxAttributeAttribute("textId", "", LxValueType.Value, XsdType.XsdString, Required = true, Pattern = "[A-Za-z][A-Za-z0-9 _-]*[A-Za-z0-9]")]
			public System.String TextId
				{
					// Has the same identifier pattern as TextRefTCt.TextId: at least two
					// characters, a letter first and a letter or digit last.
					get;set;
					} = "";


		}


	}
	#endregion //UnitCollectionT


	#region ValueRangeT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///Abstract{ValueRangeT}
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("ValueRangeT", "http://www.io-link.com/IODD/2010/10", IsAbstract=true)]
	public class ValueRangeTCt : AbstractValueTCt
	{


	}
	#endregion //ValueRangeT


	#region VariableCollectionT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///VariableCollectionT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("VariableCollectionT", "http://www.io-link.com/IODD/2010/10")]
	public class VariableCollectionTCt : CollectionTCt
	{

		///<Element/>
		[LxElementCt(1, "DirectParameterOverlay", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public AbstractVariableTCt DirectParameterOverlay
			{
				// Optional, with at most one occurrence, and null when absent. It is typed as
				// AbstractVariableTCt, so it can hold a VariableTCt or another subclass. Its
				// sequence number is 1, which places it after the StdVariableRef elements even
				// though it is declared first here.
				get;set;
				}


		///<Element/>
		[LxElementCt(0, "StdVariableRef", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 2147483647)]
		public System.Collections.Generic.List<StdVariableRefTCt> StdVariableRefs
			{
				// The leading numbers on this collection's elements (0 here, 1 for
				// DirectParameterOverlay, 2 for Variable) set their order in the XML, not the
				// order of the property declarations.
				get;
				} = new System.Collections.Generic.List<StdVariableRefTCt>();

		
		///<Element/>
		[LxElementRef(2, MinOccurs = 0, MaxOccurs = 2147483647)]
		public System.Collections.Generic.List<VariableElm> Variables
			{
				// Holds the nested Variable elements, which extend VariableTCt with an optional
				// default value. The list starts empty and is never null.
				get;
				} = new System.Collections.Generic.List<VariableElm>();


		#region InterfaceDoc
		///<summary>
		///<para>
		///Variable
		///</para>
		///
		///</summary>
		///
		#endregion //InterfaceDoc
		[LxSimpleElementDefinition("Variable", "http://www.io-link.com/IODD/2010/10", ElementScopeType.LocalElement)]
		public class VariableElm : VariableTCt
		{

			#region PropertyDoc
			
			///<summary>
			///<para>
			///defaultValue
			///</para>
			///
			///</summary>
			///
			#endregion //PropertyDoc
			///<Attribute/>
			[LxAttributeAttribute("defaultValue", "", LxValueType.Value, XsdType.XsdString)]
			public System.String DefaultValue
				{
					// An optional string with no initializer, so it stays null when the attribute
					// is absent; that sets it apart from the required string properties, which
					// start as "".
					get;set;
					}


		}


	}
	#endregion //VariableCollectionT


	#region VariableT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///AccessRightsT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	
	#region EnumerationDoc
	///<summary>
	///<para>EnumValue: 'ro'</para>
	///
	///</summary>
	#endregion //EnumerationDoc
	
	#region EnumerationDoc
	///<summary>
	///<para>EnumValue: 'rw'</para>
	///
	///</summary>
	#endregion //EnumerationDoc
	
	#region EnumerationDoc
	///<summary>
	///<para>EnumValue: 'wo'</para>
	///
	///</summary>
	#endregion //EnumerationDoc
	[LxSimpleTypeDefinition("AccessRightsT", "http://www.io-link.com/IODD/2010/10")]
	public enum AccessRightsTEnum
	{

		/// <summary>
		/// Maps to the XML text "ro". It is the first member, so it has the value 0 and is the
		/// default for an unassigned AccessRightsTEnum.
		/// </summary>
		[LxEnumValue("ro")]
		Ro,
		
		/// <summary>
		/// Maps to the XML text "rw".
		/// </summary>
		[LxEnumValue("rw")]
		Rw,
		
		/// <summary>
		/// Maps to the XML text "wo". Only these three texts map to members of this enum.
		/// </summary>
		[LxEnumValue("wo")]
		Wo
		
	}
	/// <summary>
	/// Adds a required index to AbstractVariableTCt. VariableCollectionTCt.VariableElm derives from
	/// this class, so nested Variable elements carry an index too.
	/// </summary>
	[LxSimpleComplexTypeDefinition("VariableT", "http://www.io-link.com/IODD/2010/10")]
	public class VariableTCt : AbstractVariableTCt
	{

		#region PropertyDoc
		
		///<summary>
		///<para>
		///index
		///</para>
		///
		///</summary>
		///
		#endregion //PropertyDoc
		///<Attribute/>
		[LxAttributeAttribute("index", "", LxValueType.Value, XsdType.XsdUnsignedShort, Required = true)]
		public System.UInt16 Index
			{
				// Required, and ranges from 0 to 65535 as xs:unsignedShort. A new object holds 0
				// until it is set.
				get;set;
				}


	}
	#endregion //VariableT


}

namespace LiquidXmlObjIODDStdDefs113.Tns
{
	#region space (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///SpaceEnum
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	
	#region EnumerationDoc
	///<summary>
	///<para>EnumValue: 'default'</para>
	///
	///</summary>
	#endregion //EnumerationDoc
	
	#region EnumerationDoc
	///<summary>
	///<para>EnumValue: 'preserve'</para>
	///
	///</summary>
	#endregion //EnumerationDoc
	[LxSimpleTypeDefinition("space", "http://www.w3.org/XML/1998/namespace")]
	public enum SpaceEnum
	{

		/// <summary>
		/// Maps to the text "default" of the xml:space attribute, which belongs to the XML
		/// namespace rather than the IODD namespace used by the other types.
		/// </summary>
		[LxEnumValue("default")]
		Default_,
		
		/// <summary>
		/// Maps to "preserve". Only these two texts map to members of this enum.
		/// </summary>
		[LxEnumValue("preserve")]
		Preserve
		
	}
	#endregion //space


}

namespace LiquidXmlObjIODDStdDefs113.Iodd
{
	#region ExternalTextDocument (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///ExternalTextDocumentT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleElementDefinition("ExternalTextDocument", "http://www.io-link.com/IODD/2010/10", ElementScopeType.GlobalElement)]
	public class ExternalTextDocumentElm : Iodd.ExternalTextDocumentTCt
	{


	}
	#endregion //ExternalTextDocument


	#region IODDStandardDefinitions (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///IODDStandardDefinitionsT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleElementDefinition("IODDStandardDefinitions", "http://www.io-link.com/IODD/2010/10", ElementScopeType.GlobalElement)]
	public class IODDStandardDefinitionsElm : Iodd.IODDStandardDefinitionsTCt
	{


	}
	#endregion //IODDStandardDefinitions


	#region IODDStandardUnitDefinitions (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///IODDStandardUnitDefinitionsT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleElementDefinition("IODDStandardUnitDefinitions", "http://www.io-link.com/IODD/2010/10", ElementScopeType.GlobalElement)]
	public class IODDStandardUnitDefinitionsElm : Iodd.IODDStandardUnitDefinitionsTCt
	{


	}
	#endregion //IODDStandardUnitDefinitions


}
