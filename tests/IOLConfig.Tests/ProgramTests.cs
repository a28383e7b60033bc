/*
 * Exercises the program's non-WPF code: IODD validation and loading into Model, and the CRC
 * checksum on saved configs. It also covers an IOLConfigElm save and load through the Liquid XML
 * serializer, the PortConfigData byte layout, ScanVM's name decoding and the SaveLoadVM dialog
 * state. Input files come from XmlBindingTests' DataFile and InstallFile helpers. Written files go
 * to fresh GUID-named paths in the system temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LiquidTechnologies.XmlObjects;
using LiquidXmlObjects.SaveLoadConfig.Tns;
using Xunit;

namespace IOLConfig.Tests
{
    /// <summary>Tests through the program's own WPF-free code.</summary>
    public class ProgramTests
    {
        [Fact]
        public void ValidatedIoddFileDeserializesIntoTheModel()
        {
            var model = new Model();
            // ValidateIODDFile returns "Success" or "Fail" first, followed by any messages, and
            // sets IODDFile_Valid. SerializeIODDFile then loads the file into IODDFILE.
            List<string> result = Utils.ValidateIODDFile(XmlBindingTests.DataFile(XmlBindingTests.IoddFile), model);
            Assert.Equal(new[] { "Success" }, result);
            Assert.True(model.IODDFile_Valid);

            Utils.SerializeIODDFile(XmlBindingTests.DataFile(XmlBindingTests.IoddFile), model);
            Assert.Equal(8388612u, model.IODDFILE.ProfileBody.DeviceIdentity.DeviceId);
        }

        [Fact]
        public void InvalidIoddFileFailsWithItsErrors()
        {
            var model = new Model();
            List<string> result = Utils.ValidateIODDFile(XmlBindingTests.IoddWithout("ProfileBody"), model);
            // On failure, the messages follow "Fail", and the first names the removed element.
            // IODDFILE stays null.
            Assert.Equal("Fail", result[0]);
            Assert.Contains("ProfileBody", result[1]);
            Assert.False(model.IODDFile_Valid);
            Assert.Null(model.IODDFILE);

            // A root from another namespace raises only a warning, and is refused as well.
            string otherXml = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(otherXml, "<IODevice xmlns=\"http://www.io-link.com/IODD/2009/11\"/>");
            result = Utils.ValidateIODDFile(otherXml, model);
            Assert.Equal("Fail", result[0]);
            // A warning alone is enough to make the result "Fail".
            Assert.StartsWith("Warning", result[1]);

            // A valid file after a failure is valid again.
            Assert.Equal("Success", Utils.ValidateIODDFile(XmlBindingTests.DataFile(XmlBindingTests.IoddFile), model)[0]);
        }

        [Fact]
        public void ChecksumIsCrc16AndItsWhitespaceModesDiffer()
        {
            // The check value 0x4B37 for "123456789" and the start value 0xFFFF for an empty
            // string match CRC-16/MODBUS. The string form wraps lowercase hex in an XML comment.
            Assert.Equal(0x4B37, Utils.GenerateChecksum("123456789", false));
            Assert.Equal("<!--0x4b37-->", Utils.GetChecksumString("123456789", false));
            Assert.Equal(0xFFFF, Utils.GenerateChecksum("", false));

            // The text has a double space, a quoted space, a CRLF and a comment, so each mode
            // drops a different set of characters.
            const string text = "<a  b=\"x y\"/>\r\n<!--note-->";
            // true drops every whitespace character, even inside quotes.
            Assert.Equal(Utils.GenerateChecksum("<ab=\"xy\"/><!--note-->", false), Utils.GenerateChecksum(text, true));
            // null drops comments and the whitespace outside quotes only.
            Assert.Equal(Utils.GenerateChecksum("<ab=\"x y\"/>", false), Utils.GenerateChecksum(text, null));
            // Mode false keeps every character, so its sum differs from mode null, which removes
            // the comment and the line break.
            Assert.NotEqual(Utils.GenerateChecksum(text, false), Utils.GenerateChecksum(text, null));
        }

        [Fact]
        public void ConfigTemplateFilledSavesAndLoadsWithChecksumLine()
        {
            var serializer = new LxSerializer<IOLConfigElm>();
            // The template holds eight ports and eight parameter sets, numbered from 0, so
            // Ports[7] is the eighth port.
            IOLConfigElm config = serializer.Deserialize(XmlBindingTests.InstallFile("IOLinkTemplateConfig.config"));
            Assert.Equal(8, config.PortSetup.Ports.Count);
            Assert.Equal(8, config.Parameters.PortParameters.Count);
            Assert.Equal(7, config.PortSetup.Ports[7].PortNumber);

            config.DeviceConfig.FirmwareID.Value1 = 123456;
            config.DeviceConfig.FirmwareVersion.Value1 = (short)3;
            config.SaveFlags.SaveParameters = true;
            config.Timestamp = LxDateTime.Now;
            config.Author = "tester";
            config.PortSetup.Ports[2].DeviceID = 8388612;
            config.PortSetup.Ports[2].D1InvertInput = true;
            config.Parameters.PortParameters[2].Parameters.Add(new IOLConfigElm.ParametersElm.PortParametersElm.ParameterElm { Name = "Setpoint", Value1 = "10.5" });

            // The save job's steps: serialize, drop line [1], append the checksum line.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config");
            serializer.Serialize(path, config, null, null);
            List<string> lines = File.ReadLines(path).ToList();
            lines.Remove(lines[1]);
            // The sum covers the kept lines joined by CRLF with a final CRLF. It is then added as
            // the last line, outside the text it covers.
            lines.Add(Utils.GetChecksumString(string.Join("\r\n", lines) + "\r\n", false));
            File.WriteAllLines(path, lines);
            Assert.Matches(new Regex("^<!--0x[0-9a-f]{1,4}-->$"), File.ReadLines(path).Last());

            // Every reader error is turned into an exception, so any schema problem fails the
            // load. Passing shows that the trailing checksum comment and the edited values are
            // accepted.
            var settings = new LxReaderSettings { ErrorHandler = (msg, severity, code, location, target) => throw new LxSerializationException(msg, severity, code, location, target) };
            IOLConfigElm loaded = serializer.Deserialize(path, settings);
            Assert.Equal(123456, loaded.DeviceConfig.FirmwareID.Value1);
            Assert.Equal(3, loaded.DeviceConfig.FirmwareVersion.Value1);
            Assert.True(loaded.SaveFlags.SaveParameters);
            // SavePortSetup was never set here, and it reads back false.
            Assert.False(loaded.SaveFlags.SavePortSetup);
            Assert.Equal("tester", loaded.Author);
            Assert.Equal(8388612u, loaded.PortSetup.Ports[2].DeviceID);
            Assert.True(loaded.PortSetup.Ports[2].D1InvertInput);
            var parameter = loaded.Parameters.PortParameters[2].Parameters.Single();
            Assert.Equal(("Setpoint", "10.5"), (parameter.Name, parameter.Value1));
        }

        [Fact]
        public void PortConfigBytesRoundTrip()
        {
            // Port mode 3, cycle time 0x0A, vendor 0x0123, device 0x00800004, backup 2, IO behavior 1,
            // pin 4 input 1, pin 4 output 2, pin 2 input 1, invert on, diagnosis off.
            var bytes = new List<byte> { 0, 3, 0, 0x0A, 0x01, 0x23, 0x00, 0x80, 0x00, 0x04, 0, 2, 0, 1, 1, 2, 1, 0x01 };
            // Bytes 0..5 hold three big-endian 16-bit fields. DeviceID takes four bytes at 6..9,
            // and 10..13 hold two more 16-bit fields. Bytes 14..16 are the pin types, one byte
            // each. Byte 17 packs invert into bit 0 and diagnosis into bit 1.
            var data = new PortConfigData(bytes);
            Assert.Equal(3, data.PortMode);
            Assert.Equal(10, data.CycleTime);
            Assert.Equal(0x0123, data.VendorID);
            Assert.Equal(0x00800004u, data.DeviceID);
            Assert.Equal(2, data.ValidBackup);
            Assert.Equal(1, data.IOBehavior);
            Assert.Equal((1, 2, 1), (data.Pin4InputType, data.Pin4OutputType, data.Pin2InputType));
            Assert.Equal((1, 0), (data.Pin4InvertInput, data.Pin4DiagMode));
            // GetBytes rebuilds the same 18 bytes, so parsing and building are inverse for this
            // input.
            Assert.Equal(bytes, data.GetBytes());

            data.Pin4DiagMode = 1;
            data.DeviceID = 0x00FFFFFF;
            Assert.Equal(new PortConfigData(data.GetBytes()).GetBytes(), data.GetBytes());
            // With diagnosis now 1 and invert still 1, byte 17 becomes 0x01 | 0x02 = 0x03.
            Assert.Equal(0x03, data.GetBytes()[17]);
        }

        [Fact]
        public void ScanTurnsDecimalBytesIntoTheModelName()
        {
            // The codes up to the ending 0, namely 68, 88 and 77, give "DXM".
            Assert.Equal("DXM", new ScanVM().GetModelName("68,88,77,0"));
        }

        [Fact]
        public void SaveLoadDialogOffersSectionsForSavingAndLoading()
        {
            var model = new Model();
            var vm = new SaveLoadVM { TheModel = model };
            model.IOLinkConfig.SavingConfig = true;
            // The loaded command reads SavingConfig and the section flags from the model, so each
            // Execute reflects the model as set just before it.
            vm.SaveLoadDlgLoadedCmd.Execute(null);
            Assert.Equal("Save Config", vm.TitleText);
            Assert.True(vm.PortSetupChecked && vm.PortSetupEnabled && vm.ParametersEnabled);
            // When saving, port setup is checked and enabled, and parameters are enabled but
            // unchecked.
            Assert.False(vm.ParametersChecked);

            model.IOLinkConfig.SavingConfig = false;
            model.IOLinkConfig.PortSetupFlag = false;
            model.IOLinkConfig.ParametersFlag = true;
            vm.SaveLoadDlgLoadedCmd.Execute(null);
            Assert.Equal("Load Config", vm.TitleText);
            // When loading, each section's check and enable follow PortSetupFlag and
            // ParametersFlag.
            Assert.False(vm.PortSetupChecked || vm.PortSetupEnabled);
            Assert.True(vm.ParametersChecked && vm.ParametersEnabled);
        }
    }
}
