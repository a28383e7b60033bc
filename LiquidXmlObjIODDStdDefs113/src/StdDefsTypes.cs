/*
 * Maps the IO-Link IODD standard-definitions XML schema onto C# classes for the Liquid XML Objects
 * runtime. Each class names its schema type and namespace in LxSimpleComplexTypeDefinition. Each
 * property tells, through LxElementCt or LxAttributeAttribute, which child element or attribute it
 * holds, in what sibling order, and how often it may occur. The two top types,
 * IODDStandardDefinitionsTCt and IODDStandardUnitDefinitionsTCt, hold collections, and those hold
 * datatypes, variables and texts. One rule runs through all the classes: a child with MinOccurs 1
 * is created in its initializer, an optional child starts as null, and a repeated child is a
 * get-only list that starts empty. A list can therefore be added to at once but never swapped for
 * another instance.
 */
using System;
using System.Collections.Generic;
using LiquidTechnologies.XmlObjects.Attribution;

namespace LiquidXmlObjIODDStdDefs113.Iodd
{
	#region CollectionT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///CollectionT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("CollectionT", "http://www.io-link.com/IODD/2010/10")]
	public class CollectionTCt : LxBase
	{

	}
	#endregion //CollectionT


	#region ExternalTextDocumentT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///ExternalTextDocumentT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("ExternalTextDocumentT", "http://www.io-link.com/IODD/2010/10")]
	public class ExternalTextDocumentTCt : LxBase
	{

	}
	#endregion //ExternalTextDocumentT


	#region IODDStandardDefinitionsT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///IODDStandardDefinitionsT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("IODDStandardDefinitionsT", "http://www.io-link.com/IODD/2010/10")]
	public class IODDStandardDefinitionsTCt : LxBase
	{

		///<Element/>
		[LxElementCt(0, "DatatypeCollection", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public DatatypeCollectionTCt DatatypeCollection
			{
				// Optional (MinOccurs 0), so it has no initializer and stays null until set; check
				// for null before walking its Datatypes.
				get;set;
				}

		///<Element/>
		[LxElementCt(1, "VariableCollection", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public VariableCollectionTCt VariableCollection
			{
				// Required exactly once, so an empty VariableCollectionTCt exists from
				// construction; position 1 places it after DatatypeCollection in element order.
				get;set;
				} = new VariableCollectionTCt();

		///<Element/>
		[LxElementCt(2, "ExternalTextCollection", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public ExternalTextCollectionTCt ExternalTextCollection
			{
				// Also required; position 2 puts the text collection last, after the datatypes and
				// the variables.
				get;set;
				} = new ExternalTextCollectionTCt();

	}
	#endregion //IODDStandardDefinitionsT


	#region IODDStandardUnitDefinitionsT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///IODDStandardUnitDefinitionsT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("IODDStandardUnitDefinitionsT", "http://www.io-link.com/IODD/2010/10")]
	public class IODDStandardUnitDefinitionsTCt : LxBase
	{

		///<Element/>
		[LxElementCt(0, "UnitCollection", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public UnitCollectionTCt UnitCollection
			{
				// The unit document has the same shape as IODDStandardDefinitionsTCt, but it
				// carries units at position 0 in place of datatypes and variables; both of its
				// children are required and built up front.
				get;set;
				} = new UnitCollectionTCt();

		///<Element/>
		[LxElementCt(1, "ExternalTextCollection", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public ExternalTextCollectionTCt ExternalTextCollection
			{
				// This is the same ExternalTextCollectionTCt type as in
				// IODDStandardDefinitionsTCt, so code that handles texts can take either
				// document's collection.
				get;set;
				} = new ExternalTextCollectionTCt();

	}
	#endregion //IODDStandardUnitDefinitionsT


	#region ExternalTextCollectionT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///ExternalTextCollectionT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("ExternalTextCollectionT", "http://www.io-link.com/IODD/2010/10")]
	public class ExternalTextCollectionTCt : CollectionTCt
	{

		///<Element/>
		[LxElementCt(0, "PrimaryLanguage", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public PrimaryLanguageElm PrimaryLanguage
			{
				// PrimaryLanguage is a local element declared inside this class as
				// PrimaryLanguageElm rather than a separate schema type. It is required, so a
				// fresh collection already holds one, with an empty Texts list.
				get;set;
				} = new PrimaryLanguageElm();

		#region InterfaceDoc
		///<summary>
		///<para>
		///PrimaryLanguage
		///</para>
		///
		///</summary>
		///
		#endregion //InterfaceDoc
		[LxSimpleElementDefinition("PrimaryLanguage", "http://www.io-link.com/IODD/2010/10", ElementScopeType.LocalElement)]
		public class PrimaryLanguageElm : LxBase
		{

			///<Element/>
			[LxElementCt(0, "Text", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 2147483647)]
			public System.Collections.Generic.List<TextDefinitionTCt> Texts
				{
					// MaxOccurs is int.MaxValue, so any number of Text entries is allowed, none
					// included. The list is get-only, so the same List instance lives as long as
					// its PrimaryLanguageElm.
					get;
					} = new System.Collections.Generic.List<TextDefinitionTCt>();

		}

	}
	#endregion //ExternalTextCollectionT


	#region DatatypeCollectionT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///DatatypeCollectionT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("DatatypeCollectionT", "http://www.io-link.com/IODD/2010/10")]
	public class DatatypeCollectionTCt : CollectionTCt
	{

		///<Element/>
		[LxElementCt(0, "Datatype", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 2147483647)]
		public System.Collections.Generic.List<DatatypeTCt> Datatypes
			{
				// Unlike Texts, at least one Datatype is required (MinOccurs 1), yet the list
				// starts empty, so an object built in code meets that minimum only once a datatype
				// is added. The item type is the base DatatypeTCt, so the list can hold any
				// subclass, such as RecordTCt or BooleanTCt.
				get;
				} = new System.Collections.Generic.List<DatatypeTCt>();

	}
	#endregion //DatatypeCollectionT


	#region DatatypeT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///Abstract{DatatypeT}
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("DatatypeT", "http://www.io-link.com/IODD/2010/10", IsAbstract=true)]
	public class DatatypeTCt : LxBase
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
		[LxAttributeAttribute("id", "", LxValueType.Value, XsdType.XsdString)]
		public System.String Id
			{
				// Not required and without an initializer, so Id is null when the attribute is
				// absent. The class is marked IsAbstract only in its attribute; C# still lets it
				// be constructed directly.
				get;set;
				}

	}
	#endregion //DatatypeT


	#region SimpleDatatypeT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///Abstract{SimpleDatatypeT}
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("SimpleDatatypeT", "http://www.io-link.com/IODD/2010/10", IsAbstract=true)]
	public class SimpleDatatypeTCt : DatatypeTCt
	{

	}
	#endregion //SimpleDatatypeT


	#region ComplexDatatypeT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///Abstract{ComplexDatatypeT}
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("ComplexDatatypeT", "http://www.io-link.com/IODD/2010/10", IsAbstract=true)]
	public class ComplexDatatypeTCt : DatatypeTCt
	{

		#region PropertyDoc
		
		///<summary>
		///<para>
		///subindexAccessSupported
		///</para>
		///
		///</summary>
		///
		#endregion //PropertyDoc
		///<Attribute/>
		[LxAttributeAttribute("subindexAccessSupported", "", LxValueType.Value, XsdType.XsdBoolean, Default = "true")]
		public System.Nullable<System.Boolean> SubindexAccessSupported
			{
				// Nullable, so that an unset value can be told apart from false. The initializer
				// matches the attribute's Default of "true", so a newly built RecordTCt or other
				// complex type reports true until changed.
				get;set;
				} = true;

	}
	#endregion //ComplexDatatypeT


	#region NumberT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///Abstract{NumberT}
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("NumberT", "http://www.io-link.com/IODD/2010/10", IsAbstract=true)]
	public class NumberTCt : SimpleDatatypeTCt
	{

	}
	#endregion //NumberT


	#region RecordT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///RecordT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("RecordT", "http://www.io-link.com/IODD/2010/10")]
	public class RecordTCt : ComplexDatatypeTCt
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
		[LxAttributeAttribute("bitLength", "", LxValueType.Value, XsdType.XsdUnsignedShort, Required = true)]
		public System.UInt16 BitLength
			{
				// A required unsigned short, so the value ranges from 0 to 65535; being a value
				// type, it reads 0 when never set.
				get;set;
				}

		///<Element/>
		[LxElementCt(0, "RecordItem", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 2147483647)]
		public System.Collections.Generic.List<RecordItemTCt> RecordItems
			{
				// At least one RecordItem is required, and items stay in the order they are added.
				// BitLength is stored as given here, not computed from the items' Subindex or
				// BitOffset.
				get;
				} = new System.Collections.Generic.List<RecordItemTCt>();

	}
	#endregion //RecordT


	#region RecordItemT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///RecordItemT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("RecordItemT", "http://www.io-link.com/IODD/2010/10")]
	public class RecordItemTCt : LxBase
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
		[LxAttributeAttribute("subindex", "", LxValueType.Value, XsdType.XsdUnsignedByte, Required = true)]
		public System.Byte Subindex
			{
				// A byte, so a subindex lies in 0 to 255; it is required, and an object built in
				// code holds 0 until it is set.
				get;set;
				}

		#region PropertyDoc
		
		///<summary>
		///<para>
		///bitOffset
		///</para>
		///
		///</summary>
		///
		#endregion //PropertyDoc
		///<Attribute/>
		[LxAttributeAttribute("bitOffset", "", LxValueType.Value, XsdType.XsdUnsignedShort, Required = true)]
		public System.UInt16 BitOffset
			{
				// Uses ushort, the same type and 0 to 65535 range as RecordTCt.BitLength.
				get;set;
				}

		///<Element/>
		[LxElementCt(0, "DatatypeRef", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public DatatypeRefTCt DatatypeRef
			{
				// DatatypeRef and SimpleDatatype are separate optional properties. This class lets
				// either, both or neither be set, so code reading an item should test each one for
				// null.
				get;set;
				}

		///<Element/>
		[LxElementCt(1, "SimpleDatatype", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public SimpleDatatypeTCt SimpleDatatype
			{
				// Declared as SimpleDatatypeTCt, so it can hold BooleanTCt, NumberTCt or another
				// simple subclass, but never a ComplexDatatypeTCt such as RecordTCt.
				get;set;
				}

		///<Element/>
		[LxElementCt(2, "Name", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public TextRefTCt Name
			{
				// Name is the one required child of an item and exists from construction;
				// Description, at position 3, is optional and stays null.
				get;set;
				} = new TextRefTCt();

		///<Element/>
		[LxElementCt(3, "Description", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public TextRefTCt Description
			{
				get;set;
				}

	}
	#endregion //RecordItemT


	#region DatatypeRefT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///DatatypeRefT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("DatatypeRefT", "http://www.io-link.com/IODD/2010/10")]
	public class DatatypeRefTCt : LxBase
	{

		#region PropertyDoc
		
		///<summary>
		///<para>
		///datatypeId
		///</para>
		///
		///</summary>
		///
		#endregion //PropertyDoc
		///<Attribute/>
		[LxAttributeAttribute("datatypeId", "", LxValueType.Value, XsdType.XsdString, Required = true)]
		public System.String DatatypeId
			{
				// A required attribute initialized to an empty string, so DatatypeId is never null
				// on a new object, even before it is set.
				get;set;
				} = "";

	}
	#endregion //DatatypeRefT


	#region AbstractValueT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///Abstract{AbstractValueT}
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("AbstractValueT", "http://www.io-link.com/IODD/2010/10", IsAbstract=true)]
	public class AbstractValueTCt : LxBase
	{

		///<Element/>
		[LxElementCt(0, "Name", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public TextRefTCt Name
			{
				// Optional here, unlike the required Name of RecordItemTCt and
				// AbstractVariableTCt, so it stays null until set.
				get;set;
				}

	}
	#endregion //AbstractValueT


	#region SingleValueT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///Abstract{SingleValueT}
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("SingleValueT", "http://www.io-link.com/IODD/2010/10", IsAbstract=true)]
	public class SingleValueTCt : AbstractValueTCt
	{

	}
	#endregion //SingleValueT


	#region BooleanT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///BooleanT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("BooleanT", "http://www.io-link.com/IODD/2010/10")]
	public class BooleanTCt : SimpleDatatypeTCt
	{

		///<Element/>
		[LxElementCt(1, "SingleValue", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 2147483647)]
		public System.Collections.Generic.List<BooleanValueTCt> SingleValues
			{
				// Holds any number of entries. Each is a BooleanValueTCt, which pairs Value1 with
				// the optional Name it inherits through SingleValueTCt from AbstractValueTCt.
				get;
				} = new System.Collections.Generic.List<BooleanValueTCt>();

	}
	#endregion //BooleanT


	#region BooleanValueT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///BooleanValueT
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("BooleanValueT", "http://www.io-link.com/IODD/2010/10")]
	public class BooleanValueTCt : SingleValueTCt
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
		[LxAttributeAttribute("value", "", LxValueType.Value, XsdType.XsdBoolean, Required = true)]
		public System.Boolean Value1
			{
				// Maps the XML attribute named value; it is required, and as a plain bool it reads
				// false when never set.
				get;set;
				}

	}
	#endregion //BooleanValueT


	#region AbstractVariableT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///Abstract{AbstractVariableT}
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("AbstractVariableT", "http://www.io-link.com/IODD/2010/10", IsAbstract=true)]
	public class AbstractVariableTCt : LxBase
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
		[LxAttributeAttribute("id", "", LxValueType.Value, XsdType.XsdString, Required = true)]
		public System.String Id
			{
				// Required, and starts as an empty string rather than null; compare
				// DatatypeTCt.Id, which is optional and starts as null.
				get;set;
				} = "";

		#region PropertyDoc
		
		///<summary>
		///<para>
		///accessRights
		///</para>
		///
		///</summary>
		///
		#endregion //PropertyDoc
		///<Attribute/>
		[LxAttributeAttribute("accessRights", "", LxValueType.Enum, XsdType.Enum, Required = true, WhiteSpace = WhiteSpaceType.Collapse)]
		public AccessRightsTEnum AccessRights
			{
				// The attribute asks for collapsed whitespace. Being required and a value type,
				// AccessRights holds the enum's zero value until set.
				get;set;
				}

		///<Element/>
		[LxElementCt(0, "Datatype", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public DatatypeTCt Datatype
			{
				// Datatype and DatatypeRef are both optional. Datatype is declared as the base
				// DatatypeTCt, so an inline definition of any subclass fits here, while
				// DatatypeRef carries only a DatatypeId.
				get;set;
				}

		///<Element/>
		[LxElementCt(1, "DatatypeRef", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public DatatypeRefTCt DatatypeRef
			{
				get;set;
				}

		///<Element/>
		[LxElementCt(3, "Name", "http://www.io-link.com/IODD/2010/10", MinOccurs = 1, MaxOccurs = 1)]
		public TextRefTCt Name
			{
				// Orders in this class run 0, 1, 3, 4, so Name follows the two datatype members.
				// It is required and created up front, while Description stays null.
				get;set;
				} = new TextRefTCt();

		///<Element/>
		[LxElementCt(4, "Description", "http://www.io-link.com/IODD/2010/10", MinOccurs = 0, MaxOccurs = 1)]
		public TextRefTCt Description
			{
				get;set;
				}

	}
	#endregion //AbstractVariableT


	#region StdDataItemRefT (C#)
	
	#region InterfaceDoc
	///<summary>
	///<para>
	///Abstract{StdDataItemRefT}
	///</para>
	///
	///</summary>
	///
	#endregion //InterfaceDoc
	[LxSimpleComplexTypeDefinition("StdDataItemRefT", "http://www.io-link.com/IODD/2010/10", IsAbstract=true)]
	public class StdDataItemRefTCt : LxBase
	{

	}
	#endregion //StdDataItemRefT


}
