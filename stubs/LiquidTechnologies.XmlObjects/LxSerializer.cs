// Stand-in for the serializer part of the Liquid Technologies XML Objects runtime. It reads and
// writes XML by reflection over the attributes on the generated binding classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using LiquidTechnologies.XmlObjects.Attribution;

namespace LiquidTechnologies.XmlObjects
{
    public enum LxErrorSeverity { Warning, Error }

    public enum LxErrorCode { InvalidValue, MissingAttribute, UnknownType, UnexpectedElement }

    public class TextLocation
    {
        public TextLocation(int lineNumber, int linePosition) { LineNumber = lineNumber; LinePosition = linePosition; }
        public int LineNumber { get; }
        public int LinePosition { get; }
        public override string ToString() { return $"({LineNumber},{LinePosition})"; }
    }

    public delegate void LxErrorHandler(string msg, LxErrorSeverity severity, LxErrorCode errorCode, TextLocation location, object targetObject);

    public class LxReaderSettings
    {
        /// <summary>Receives every reading error; when null, an Error throws LxSerializationException.</summary>
        public LxErrorHandler ErrorHandler { get; set; }
    }

    public class LxSerializationException : Exception
    {
        public LxSerializationException(string msg, LxErrorSeverity severity, LxErrorCode errorCode, TextLocation location, object targetObject)
            : base($"{severity}:{errorCode}:{location} {msg}")
        {
            Severity = severity; ErrorCode = errorCode; Location = location; TargetObject = targetObject;
        }
        public LxErrorSeverity Severity { get; }
        public LxErrorCode ErrorCode { get; }
        public TextLocation Location { get; }
        public object TargetObject { get; }
    }

    /// <summary>An xs:dateTime value.</summary>
    public class LxDateTime
    {
        public LxDateTime(DateTime value) { Value = value; }
        public DateTime Value { get; }
        public static LxDateTime Now { get { return new LxDateTime(DateTime.Now); } }
        public static LxDateTime Parse(string text) { return new LxDateTime(XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind)); }
        public override string ToString() { return XmlConvert.ToString(Value, XmlDateTimeSerializationMode.RoundtripKind); }
    }

    public class LxSerializer<T> where T : class
    {
        static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";

        public T Deserialize(string path)
        {
            return Deserialize(path, new LxReaderSettings());
        }

        public T Deserialize(string path, LxReaderSettings settings)
        {
            XDocument doc = XDocument.Load(path, LoadOptions.SetLineInfo);
            XName rootName = ElementName(typeof(T));
            if (doc.Root.Name != rootName)
            {
                Report(settings, doc.Root, LxErrorSeverity.Error, LxErrorCode.UnexpectedElement, $"Expected root element {rootName}, found {doc.Root.Name}", null);
            }
            return (T)ReadElement(doc.Root, typeof(T), settings);
        }

        /// <summary>Writes the XML declaration, a comment line, then the document.</summary>
        public void Serialize(string path, T obj, XmlWriterSettings settings, Encoding encoding)
        {
            settings = settings?.Clone() ?? new XmlWriterSettings { Indent = true, IndentChars = "  " };
            settings.Encoding = encoding ?? settings.Encoding;
            using (XmlWriter writer = XmlWriter.Create(path, settings))
            {
                writer.WriteStartDocument();
                writer.WriteComment(" Written by LxSerializer ");
                WriteElement(writer, obj, ElementName(typeof(T)), typeof(T));
                writer.WriteEndDocument();
            }
        }

        #region Reading
        static object ReadElement(XElement element, Type declared, LxReaderSettings settings)
        {
            Type type = declared;
            XAttribute xsiType = element.Attribute(Xsi + "type");
            if (xsiType != null)
            {
                type = ResolveXsiType(element, xsiType.Value, declared);
                if (type == null)
                {
                    // Only the types the program reads are bound; others are read as the declared type.
                    Report(settings, element, LxErrorSeverity.Warning, LxErrorCode.UnknownType, $"Unknown xsi:type '{xsiType.Value}' for {element.Name.LocalName}", null);
                    type = declared;
                }
            }
            if (IsSimple(type))
            {
                return ParseValue(element.Value, type, settings, element, null);
            }
            object obj = Activator.CreateInstance(type);
            foreach (var (property, attribute) in AttributeMembers(type))
            {
                XAttribute xml = element.Attribute(XName.Get(attribute.Name, attribute.Namespace ?? ""));
                if (xml == null)
                {
                    if (attribute.Required)
                    {
                        Report(settings, element, LxErrorSeverity.Error, LxErrorCode.MissingAttribute, $"Required attribute '{attribute.Name}' missing on {element.Name.LocalName}", obj);
                    }
                    continue;
                }
                object value = ParseValue(xml.Value, property.PropertyType, settings, element, obj);
                if (value != null)
                {
                    property.SetValue(obj, value);
                }
            }
            List<ElementMember> members = ElementMembers(type);
            foreach (XElement child in element.Elements())
            {
                ElementMember member = members.FirstOrDefault(m => m.Name == child.Name);
                if (member == null)
                {
                    continue;
                }
                object value = ReadElement(child, member.ItemType, settings);
                if (member.IsList)
                {
                    IList list = (IList)member.Property.GetValue(obj);
                    if (list == null)
                    {
                        list = (IList)Activator.CreateInstance(member.Property.PropertyType);
                        member.Property.SetValue(obj, list);
                    }
                    list.Add(value);
                }
                else
                {
                    member.Property.SetValue(obj, value);
                }
            }
            return obj;
        }

        static Type ResolveXsiType(XElement element, string qname, Type declared)
        {
            int colon = qname.IndexOf(':');
            string local = qname.Substring(colon + 1);
            XNamespace ns = colon < 0 ? element.GetDefaultNamespace() : element.GetNamespaceOfPrefix(qname.Substring(0, colon));
            return declared.Assembly.GetTypes().FirstOrDefault(t =>
            {
                var def = t.GetCustomAttribute<LxSimpleComplexTypeDefinitionAttribute>(false);
                return def != null && def.Name == local && def.Namespace == ns?.NamespaceName && declared.IsAssignableFrom(t);
            });
        }

        static object ParseValue(string text, Type type, LxReaderSettings settings, XElement element, object target)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (type == typeof(string))
                {
                    return text;
                }
                string trimmed = string.Join(" ", text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
                if (type.IsArray)
                {
                    Type itemType = type.GetElementType();
                    string[] parts = trimmed.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Array array = Array.CreateInstance(itemType, parts.Length);
                    for (int i = 0; i < parts.Length; i++)
                    {
                        array.SetValue(ParseValue(parts[i], itemType, settings, element, target), i);
                    }
                    return array;
                }
                if (type.IsEnum)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
                    {
                        if (field.GetCustomAttribute<LxEnumValueAttribute>()?.Value == trimmed)
                        {
                            return field.GetValue(null);
                        }
                    }
                    throw new FormatException($"'{trimmed}' is not a value of {type.Name}");
                }
                if (type == typeof(bool)) return XmlConvert.ToBoolean(trimmed);
                if (type == typeof(float)) return XmlConvert.ToSingle(trimmed);
                if (type == typeof(double)) return XmlConvert.ToDouble(trimmed);
                if (type == typeof(decimal)) return XmlConvert.ToDecimal(trimmed);
                if (type == typeof(BigInteger)) return BigInteger.Parse(trimmed, CultureInfo.InvariantCulture);
                if (type == typeof(LxDateTime)) return LxDateTime.Parse(trimmed);
                return Convert.ChangeType(trimmed, type, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException)
            {
                Report(settings, element, LxErrorSeverity.Error, LxErrorCode.InvalidValue, $"Invalid {type.Name} value '{text}' in {element.Name.LocalName}: {e.Message}", target);
                return null;
            }
        }

        static void Report(LxReaderSettings settings, XElement element, LxErrorSeverity severity, LxErrorCode code, string msg, object target)
        {
            IXmlLineInfo info = element;
            TextLocation location = new TextLocation(info.LineNumber, info.LinePosition);
            if (settings?.ErrorHandler != null)
            {
                settings.ErrorHandler(msg, severity, code, location, target);
            }
            else if (severity == LxErrorSeverity.Error)
            {
                throw new LxSerializationException(msg, severity, code, location, target);
            }
        }
        #endregion

        #region Writing
        static void WriteElement(XmlWriter writer, object obj, XName name, Type declared)
        {
            writer.WriteStartElement(name.LocalName, name.NamespaceName);
            Type type = obj.GetType();
            if (IsSimple(type))
            {
                writer.WriteString(FormatValue(obj));
                writer.WriteEndElement();
                return;
            }
            var definition = type.GetCustomAttribute<LxSimpleComplexTypeDefinitionAttribute>(false);
            if (type != declared && definition != null)
            {
                string prefix = writer.LookupPrefix(definition.Namespace);
                writer.WriteAttributeString("xsi", "type", Xsi.NamespaceName, string.IsNullOrEmpty(prefix) ? definition.Name : prefix + ":" + definition.Name);
            }
            foreach (var (property, attribute) in AttributeMembers(type))
            {
                object value = property.GetValue(obj);
                if (value != null)
                {
                    writer.WriteAttributeString(attribute.Name, attribute.Namespace ?? "", FormatValue(value));
                }
            }
            foreach (ElementMember member in ElementMembers(type))
            {
                object value = member.Property.GetValue(obj);
                if (value == null)
                {
                    continue;
                }
                IEnumerable items = member.IsList ? (IEnumerable)value : new[] { value };
                foreach (object item in items)
                {
                    WriteElement(writer, item, member.Name, member.ItemType);
                }
            }
            writer.WriteEndElement();
        }

        static string FormatValue(object value)
        {
            switch (value)
            {
                case bool b: return b ? "true" : "false";
                case Enum e: return e.GetType().GetField(e.ToString()).GetCustomAttribute<LxEnumValueAttribute>()?.Value ?? e.ToString();
                case Array a: return string.Join(" ", a.Cast<object>().Select(FormatValue));
                case float f: return XmlConvert.ToString(f);
                case double d: return XmlConvert.ToString(d);
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return value.ToString();
            }
        }
        #endregion

        #region Mapping
        class ElementMember
        {
            public PropertyInfo Property;
            public XName Name;
            public Type ItemType;
            public bool IsList;
        }

        static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(BigInteger) || type == typeof(LxDateTime);
        }

        static XName ElementName(Type type)
        {
            var def = type.GetCustomAttribute<LxSimpleElementDefinitionAttribute>(false);
            return XName.Get(def.Name, def.Namespace);
        }

        /// <summary>Properties in declaration order, base classes first.</summary>
        static IEnumerable<PropertyInfo> Properties(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            return chain.SelectMany(t => t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly));
        }

        static IEnumerable<(PropertyInfo, LxAttributeAttribute)> AttributeMembers(Type type)
        {
            foreach (PropertyInfo p in Properties(type))
            {
                var a = p.GetCustomAttribute<LxAttributeAttribute>();
                if (a != null) yield return (p, a);
            }
        }

        static List<ElementMember> ElementMembers(Type type)
        {
            var members = new List<ElementMember>();
            foreach (PropertyInfo p in Properties(type))
            {
                var a = p.GetCustomAttribute<LxElementAttribute>();
                if (a == null) continue;
                bool isList = p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(List<>);
                Type itemType = isList ? p.PropertyType.GetGenericArguments()[0] : p.PropertyType;
                XName name = a is LxElementCtAttribute ct ? XName.Get(ct.Name, ct.Namespace) : ElementName(itemType);
                members.Add(new ElementMember { Property = p, Name = name, ItemType = itemType, IsList = isList });
            }
            return members.OrderBy(m => Depth(m.Property.DeclaringType)).ThenBy(m => m.Property.GetCustomAttribute<LxElementAttribute>().Order).ToList();
        }

        static int Depth(Type type)
        {
            int depth = 0;
            for (Type t = type; t != null; t = t.BaseType) depth++;
            return depth;
        }
        #endregion
    }
}
