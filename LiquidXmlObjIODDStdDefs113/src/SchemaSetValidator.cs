using System.Xml;
using System.Xml.Schema;

namespace LiquidXmlObjIODDStdDefs113
{
	/// <summary>
	/// Validates a standard definitions file against the standard definitions schema embedded in this assembly.
	/// </summary>
	public class SchemaSetValidator
	{
		/// <summary>
		/// Reads the whole file; the handler is called once for each schema error or warning.
		/// </summary>
		public void Validate(string path, ValidationEventHandler handler)
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			using (var xsd = typeof(SchemaSetValidator).Assembly.GetManifestResourceStream("IODD-StandardDefinitions1.1.xsd"))
			{
				settings.Schemas.Add(null, XmlReader.Create(xsd));
			}
			settings.ValidationType = ValidationType.Schema;
			// Warnings too: a root element from another namespace raises only a warning.
			settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
			settings.ValidationEventHandler += handler;
			using (XmlReader reader = XmlReader.Create(path, settings))
			{
				while (reader.Read())
				{
				}
			}
		}
	}
}
