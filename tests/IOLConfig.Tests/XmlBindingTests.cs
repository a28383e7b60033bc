/*
 * Checks the generated Liquid XML bindings for IODD 1.1 device files and the standard definition
 * files, against both the schemas and known content of the shipped samples. Helpers resolve files
 * copied beside the test assembly: Data holds sample IODDs and Install holds files shipped with
 * the program. IoddWithout also builds invalid variants for ProgramTests. Each test loads through
 * LxSerializer and walks the generated members, checking concrete subclasses, nullable optional
 * values and text lookups by TextId.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;
using LiquidTechnologies.XmlObjects;
using LiquidXmlObjectsIODD113.Iodd;
using Std = LiquidXmlObjIODDStdDefs113.Iodd;
using Xunit;

namespace IOLConfig.Tests
{
    public class XmlBindingTests
    {
        /// <summary>
        /// Paths are resolved from the test assembly's folder, so the files must be copied to the
        /// output under Data and Install.
        /// </summary>
        public static string DataFile(string name) => Path.Combine(AppContext.BaseDirectory, "Data", name);
        public static string InstallFile(string name) => Path.Combine(AppContext.BaseDirectory, "Install", name);
        public const string IoddFile = "TestDevice-IODD1.1.xml";

        static IODeviceElm LoadIodd() => new LxSerializer<IODeviceElm>().Deserialize(DataFile(IoddFile));

        /// <summary>Writes a copy of the test IODD with one element removed and returns its path.</summary>
        public static string IoddWithout(string elementName)
        {
            XDocument doc = XDocument.Load(DataFile(IoddFile));
            // Only a direct child of the root is removed, the first with that local name, and
            // First throws if none matches. Each call writes its own GUID-named temp file.
            doc.Root.Elements().First(e => e.Name.LocalName == elementName).Remove();
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            doc.Save(path);
            return path;
        }

        [Fact]
        public void IoddFileLoadsIntoGeneratedMembers()
        {
            IODeviceElm iodd = LoadIodd();
            DeviceIdentityTCt identity = iodd.ProfileBody.DeviceIdentity;
            Assert.Equal(26, identity.VendorId);
            Assert.Equal(8388612u, identity.DeviceId);
            Assert.Equal("Test-logo.png", identity.VendorLogo.Name);
            Assert.Equal("TST-100", identity.DeviceVariantCollection.DeviceVariants.Single().ProductId);

            DeviceFunctionTCt function = iodd.ProfileBody.DeviceFunction;
            Assert.True(function.Features.DataStorage);
            Assert.Equal(new ushort[] { 1, 32768 }, function.Features.ProfileCharacteristic);
            Assert.True(function.Features.SupportedAccessLocks.LocalParameterization);
            Assert.False(function.Features.SupportedAccessLocks.Parameter);

            // Datatypes holds the schema's derived types, so the test checks the concrete class
            // before reading its members.
            var record = Assert.IsType<RecordTCt>(function.DatatypeCollection.Datatypes[0]);
            Assert.Equal(16, record.BitLength);
            Assert.True(record.SubindexAccessSupported);
            Assert.Equal(8, record.RecordItems[0].BitOffset);
            Assert.IsType<UIntegerTCt>(record.RecordItems[0].SimpleDatatype);
            Assert.Equal(AccessRightsTEnum.Ro, record.RecordItems[1].AccessRightRestriction);
            // An absent optional attribute without a schema default reads as null.
            Assert.Null(record.RecordItems[0].AccessRightRestriction);
            Assert.Equal("D_Std_Switch", record.RecordItems[1].DatatypeRef.DatatypeId);
            var integer = Assert.IsType<IntegerTCt>(function.DatatypeCollection.Datatypes[1]);
            // SingleValues and ValueRanges keep a signed type, so -1 and -100 come back negative.
            Assert.Equal(-1, integer.SingleValues[0].Value1);
            Assert.Equal(-100, integer.ValueRanges[0].LowerValue);

            VariableCollectionTCt variables = function.VariableCollection;
            Assert.Equal(new[] { "V_VendorName", "V_SystemCommand" }, variables.StdVariableRefs.Select(v => v.Id));
            // Values on standard variable refs stay strings, here "130".
            Assert.Equal("130", variables.StdVariableRefs[1].StdSingleValueRefs[0].Value1);
            var setpoint = variables.Variables[0];
            Assert.Equal(64, setpoint.Index);
            Assert.Equal("10", setpoint.DefaultValue);
            Assert.Equal(AccessRightsTEnum.Rw, setpoint.AccessRights);
            Assert.Equal(100f, Assert.IsType<Float32TCt>(setpoint.Datatype).ValueRanges[0].UpperValue);
            Assert.Equal(CharacterEncodingTEnum.UTF_8, Assert.IsType<StringTCt>(variables.Variables[1].Datatype).Encoding);
            var status = variables.Variables[2];
            Assert.True(status.ExcludedFromDataStorage);
            // RecordItemInfos give per-item defaults, which are also kept as strings.
            Assert.Equal("3", status.RecordItemInfos.Single().DefaultValue);
            // Absent optional attributes take the schema's defaults, which the program reads with .Value.
            Assert.False(setpoint.ExcludedFromDataStorage);
            Assert.False(status.RecordItemInfos.Single().ModifiesOtherVariables);

            List<ProcessDataTCt> layouts = function.ProcessDataCollection.ProcessData;
            // A condition without a Subindex leaves it null, while layouts[1] gives subindex 1 as
            // a byte.
            Assert.Equal(0, layouts[0].Condition.Value1);
            Assert.Null(layouts[0].Condition.Subindex);
            Assert.Equal(1, layouts[1].Condition.Value1);
            Assert.Equal((byte)1, layouts[1].Condition.Subindex);
            // The first layout has no output data, so ProcessDataOut is null rather than empty.
            Assert.Null(layouts[0].ProcessDataOut);
            Assert.IsType<BooleanTCt>(layouts[1].ProcessDataOut.Datatype);
            Assert.Equal("DT_Status", layouts[0].ProcessDataIn.DatatypeRef.DatatypeId);

            UserInterfaceTCt ui = function.UserInterface;
            MenuTCt param = ui.MenuCollection.Menus[1];
            Assert.Equal((ushort)1001, param.VariableRefs[0].UnitCode);
            Assert.Equal("130", param.VariableRefs[1].Button.ButtonValue);
            // Gradient is a decimal, so 0.5 compares exactly.
            Assert.Equal(0.5m, param.RecordItemRefs[0].Gradient);
            Assert.Equal(1, param.RecordItemRefs[0].Subindex);
            Assert.Equal("M_Ident", param.MenuRefs[0].MenuId);
            Assert.Equal("V_Mode", param.MenuRefs[0].Condition.VariableId);
            Assert.Equal("M_Param", ui.MaintenanceRoleMenuSet.ParameterMenu.MenuId);
            // A menu set may omit its parameter menu, and the observer set here does.
            Assert.Null(ui.ObserverRoleMenuSet.ParameterMenu);

            // Names hold a TextId, which the primary language's text collection maps to the
            // displayed string.
            var texts = iodd.ExternalTextCollection.PrimaryLanguage.Texts.ToDictionary(t => t.Id, t => t.Value1);
            Assert.Equal("Setpoint", texts[setpoint.Name.TextId]);
        }

        [Fact]
        public void IoddValidatorAcceptsTheFileAndReportsAMissingElement()
        {
            var errors = new List<ValidationEventArgs>();
            var validator = new LiquidXmlObjectsIODD113.SchemaSetValidator();
            // The callback collects every validation event, and an empty list means the file is
            // valid.
            validator.Validate(DataFile(IoddFile), (s, e) => errors.Add(e));
            Assert.Empty(errors);

            validator.Validate(IoddWithout("Stamp"), (s, e) => errors.Add(e));
            // The list was empty after the first run, so Single shows that removing Stamp yields
            // exactly one event.
            Assert.Single(errors);

            // A new document holds its required CommNetworkProfile child, as it holds the others.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            // Serializing a freshly built root shows that the generated constructor creates its
            // required children.
            new LxSerializer<IODeviceElm>().Serialize(path, new IODeviceElm(), null, null);
            Assert.Contains(XDocument.Load(path).Root.Elements(), e => e.Name.LocalName == "CommNetworkProfile");
        }

        [Fact]
        public void StandardDefinitionFilesValidateAndLoad()
        {
            var errors = new List<ValidationEventArgs>();
            var validator = new LiquidXmlObjIODDStdDefs113.SchemaSetValidator();
            // Both standard files share one error list, and it must stay empty.
            validator.Validate(InstallFile("IODD-StandardDefinitions1.1.xml"), (s, e) => errors.Add(e));
            validator.Validate(InstallFile("IODD-StandardUnitDefinitions1.1.xml"), (s, e) => errors.Add(e));
            Assert.Empty(errors);

            var stdDefs = new LxSerializer<Std.IODDStandardDefinitionsElm>().Deserialize(InstallFile("IODD-StandardDefinitions1.1.xml"));
            var stdTexts = stdDefs.ExternalTextCollection.PrimaryLanguage.Texts.ToDictionary(t => t.Id, t => t.Value1);
            var vendorName = stdDefs.VariableCollection.Variables.Single(v => v.Id == "V_VendorName");
            // V_VendorName is a string of fixed length 64.
            Assert.Equal(64, Assert.IsType<Std.StringTCt>(vendorName.Datatype).FixedLength);
            Assert.Equal("Vendor Name", stdTexts[vendorName.Name.TextId]);
            var command = stdDefs.VariableCollection.Variables.Single(v => v.Id == "V_SystemCommand");
            // The command's datatype is found by its DatatypeRef id, and its single value 130
            // leads to the text.
            var commandType = Assert.IsType<Std.UIntegerTCt>(stdDefs.DatatypeCollection.Datatypes.Single(d => d.Id == command.DatatypeRef.DatatypeId));
            Assert.Equal("Restore factory settings", stdTexts[commandType.SingleValues.Single(v => v.Value1 == 130).Name.TextId]);
            // Exactly one boolean datatype exists, and its true value's text is "On".
            var switchType = stdDefs.DatatypeCollection.Datatypes.OfType<Std.BooleanTCt>().Single();
            Assert.Equal("On", stdTexts[switchType.SingleValues.Single(v => v.Value1).Name.TextId]);

            var units = new LxSerializer<Std.IODDStandardUnitDefinitionsElm>().Deserialize(InstallFile("IODD-StandardUnitDefinitions1.1.xml"));
            var unitTexts = units.ExternalTextCollection.PrimaryLanguage.Texts.ToDictionary(t => t.Id, t => t.Value1);
            Assert.NotEmpty(units.UnitCollection.Units);
            // Every unit's TextId must resolve within the unit file's own primary texts.
            Assert.All(units.UnitCollection.Units, u => Assert.True(unitTexts.ContainsKey(u.TextId)));
            Assert.Equal("°C", units.UnitCollection.Units.Single(u => u.Code == 1001).Abbr);
        }
    }
}
