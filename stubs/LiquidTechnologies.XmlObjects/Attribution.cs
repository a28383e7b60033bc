// Stand-in for the attribute part of the Liquid Technologies XML Objects runtime: the attributes
// and enums that the generated binding classes carry, read by LxSerializer.
using System;

namespace LiquidTechnologies.XmlObjects.Attribution
{
    public class LxBase
    {
    }

    public enum LxValueType { Value, Enumeration, Enum }

    public enum XsdType
    {
        String, Boolean, Integer, Long, UnsignedInt, Float, Decimal, UnsignedShort, UnsignedLong, UnsignedByte, Enumeration,
        XsdString, XsdBoolean, XsdInteger, XsdUnsignedShort, XsdUnsignedLong, XsdUnsignedByte, Enum
    }

    public enum WhiteSpaceType { Preserve, Replace, Collapse }

    public enum ElementScopeType { Root, Global, GlobalElement, LocalElement }

    [AttributeUsage(AttributeTargets.Class)]
    public class LxSimpleComplexTypeDefinitionAttribute : Attribute
    {
        public LxSimpleComplexTypeDefinitionAttribute(string name, string ns) { Name = name; Namespace = ns; }
        public string Name { get; }
        public string Namespace { get; }
        public bool IsAbstract { get; set; }
    }

    [AttributeUsage(AttributeTargets.Enum)]
    public class LxSimpleTypeDefinitionAttribute : Attribute
    {
        public LxSimpleTypeDefinitionAttribute(string name, string ns) { Name = name; Namespace = ns; }
        public string Name { get; }
        public string Namespace { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class LxSimpleElementDefinitionAttribute : Attribute
    {
        public LxSimpleElementDefinitionAttribute(string name, string ns, ElementScopeType scope) { Name = name; Namespace = ns; Scope = scope; }
        public string Name { get; }
        public string Namespace { get; }
        public ElementScopeType Scope { get; }
    }

    /// <summary>Base of the two element attributes: the position of the element among its siblings.</summary>
    public abstract class LxElementAttribute : Attribute
    {
        protected LxElementAttribute(int order) { Order = order; }
        public int Order { get; }
        public int MinOccurs { get; set; } = 1;
        public int MaxOccurs { get; set; } = 1;
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class LxElementCtAttribute : LxElementAttribute
    {
        public LxElementCtAttribute(int order, string name, string ns) : base(order) { Name = name; Namespace = ns; }
        public string Name { get; }
        public string Namespace { get; }
    }

    /// <summary>The element's name and namespace come from the LxSimpleElementDefinition of the member's type.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class LxElementRefAttribute : LxElementAttribute
    {
        public LxElementRefAttribute(int order) : base(order) { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class LxAttributeAttribute : Attribute
    {
        public LxAttributeAttribute(string name, string ns, LxValueType valueType, XsdType xsdType) { Name = name; Namespace = ns; ValueType = valueType; XsdType = xsdType; }
        public string Name { get; }
        public string Namespace { get; }
        public LxValueType ValueType { get; }
        public XsdType XsdType { get; }
        public bool Required { get; set; }
        public string MinInclusive { get; set; }
        public string MaxInclusive { get; set; }
        public string Pattern { get; set; }
        public string Default { get; set; }
        public WhiteSpaceType WhiteSpace { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class LxEnumValueAttribute : Attribute
    {
        public LxEnumValueAttribute(string value) { Value = value; }
        public string Value { get; }
    }
}
