/*
 * Tests the workflow-file parser, the per-protocol validators and the CSV and XML exporters for
 * serialized feature items. Each test instance works in its own temporary folder, created in the
 * constructor and deleted recursively in Dispose. Parser tests write a small workflow.txt and
 * parse it for a given CommType. Validator tests set a WorkflowConfiguration by hand and read back
 * IsValid, ErrorMessage and any option the validator changed. Exporter tests share one item tree
 * whose names and values carry the cases each format has to handle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CommLayerInterface;
using FeatureGenerics.ViewModel;
using WorkflowDataHandler;
using Xunit;

namespace Tests
{
    public class WorkflowDataTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps parallel tests from sharing files.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "wfdata-" + Guid.NewGuid().ToString("N"));

        public WorkflowDataTests() => Directory.CreateDirectory(_folder);

        public void Dispose() => Directory.Delete(_folder, true);

        /// <summary>
        /// Always writes the same file name, so each call replaces what the previous call wrote.
        /// </summary>
        private string WriteFile(params string[] lines)
        {
            var path = Path.Combine(_folder, "workflow.txt");
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public void ParserReadsTheKeysOfAGoodFile()
        {
            // Covers a '#' comment line, mixed-case keys and values, and spaces around keys;
            // setting EcoFactoryLinkOutputLocation also turns EcoFactoryLinkEnabled on, and its
            // value comes back lower-cased.
            var path = WriteFile("# settings", "FileVersion=1", "DaliVerify = TRUE", "  DaliMultiDevice=false",
                "DaliCommissionAll=true", "EcoFactoryLinkOutputLocation=" + _folder);
            var parser = new WorkflowFileParser();

            parser.ParseWorkflowFile(path, CommType.CommTypeDali);

            Assert.True(parser.WriteAndVerify);
            Assert.True(parser.CommissionAll);
            Assert.False(parser.MultipleDeviceConfiguring);
            Assert.False(parser.IdentifyAlways);
            Assert.True(parser.EcoFactoryLinkEnabled);
            Assert.Equal(_folder.ToLowerInvariant(), parser.EcoFactoryLinkOutputLocation);
        }

        [Fact]
        public void ParserTakesTheProtocolDefaultsForKeysTheFileLeavesOut()
        {
            var path = WriteFile("DaliCommissionAll=false");
            var parser = new WorkflowFileParser();

            // Keys missing from the file take the defaults of the CommType passed in: NFC turns
            // verify and identify on, Dali leaves them off.
            parser.ParseWorkflowFile(path, CommType.CommTypeNfcGs1);
            Assert.True(parser.WriteAndVerify);
            Assert.True(parser.IdentifyAlways);

            // Parsing again with the same parser replaces the earlier values instead of keeping
            // them.
            parser.ParseWorkflowFile(path, CommType.CommTypeDali);
            Assert.False(parser.WriteAndVerify);
            Assert.False(parser.IdentifyAlways);
        }

        [Fact]
        public void ParserRejectsUnknownKeysBadLinesAndBadValues()
        {
            // The message names only the unknown key, lower-cased with its value as "colour: red",
            // and not the valid key before it.
            var unknown = Assert.Throws<ArgumentException>(() =>
                new WorkflowFileParser().ParseWorkflowFile(WriteFile("DaliVerify=true", "Colour=red"), CommType.CommTypeDali));
            Assert.Contains("colour: red", unknown.Message);
            Assert.DoesNotContain("daliverify", unknown.Message);

            // A line without '=' is rejected.
            Assert.Throws<ArgumentException>(() => new WorkflowFileParser().ParseWorkflowFile(WriteFile("DaliVerify"), CommType.CommTypeDali));
            var badValue = Assert.Throws<ArgumentException>(() =>
                new WorkflowFileParser().ParseWorkflowFile(WriteFile("DaliVerify=yes"), CommType.CommTypeDali));
            Assert.Equal("Invalid value 'yes': only true or false is allowed.", badValue.Message);
        }

        [Fact]
        public void ParserReportsAMissingFileWithItsErrorNumber()
        {
            var path = Path.Combine(_folder, "missing.txt");

            // A missing file is wrapped in WorkflowFileParserException with code E1201, keeping
            // the FileNotFoundException as the inner exception.
            var error = Assert.Throws<WorkflowFileParserException>(() => new WorkflowFileParser().ParseWorkflowFile(path, CommType.CommTypeDali));

            Assert.Equal("E1201: The workflow file '" + path + "' was not found.", error.Message);
            Assert.IsType<FileNotFoundException>(error.InnerException);
        }

        [Fact]
        public void DaliValidatorRejectsConflictingOptions()
        {
            // The validator writes its verdict into the configuration; ErrorMessage is the empty
            // string when the configuration is valid.
            var validator = WorkflowFileValidatorStrategy.GetWorkflowFileValidator(CommType.CommTypeDali);
            var configuration = new WorkflowConfiguration { WriteAndVerify = true, MultipleDeviceConfiguring = true, CommissionAll = true };

            validator.ValidateWorkflowFileForProtocol(configuration);
            Assert.True(configuration.IsValid);
            Assert.Equal(string.Empty, configuration.ErrorMessage);

            // Adding DaliFactoryNew to the same options makes the configuration invalid on
            // revalidation.
            configuration.DaliFactoryNew = true;
            validator.ValidateWorkflowFileForProtocol(configuration);
            Assert.False(configuration.IsValid);
        }

        [Fact]
        public void NfcValidatorChecksTheOutputFolderAndForcesSingleDeviceOptions()
        {
            // Even when the configuration is invalid, the NFC validator forces verify and identify
            // on and multi-device and commission-all off; a missing output folder fails with
            // E1104.
            var validator = WorkflowFileValidatorStrategy.GetWorkflowFileValidator(CommType.CommTypeNfcGs1);
            var missing = Path.Combine(_folder, "absent");
            var configuration = new WorkflowConfiguration { EcoFactoryLinkEnabled = true, EcoFactoryLinkOutputLocation = missing, MultipleDeviceConfiguring = true, CommissionAll = true };

            validator.ValidateWorkflowFileForProtocol(configuration);

            Assert.False(configuration.IsValid);
            Assert.Equal("E1104: The EcoFactoryLink output folder '" + missing + "' does not exist.", configuration.ErrorMessage);
            Assert.True(configuration.WriteAndVerify);
            Assert.True(configuration.IdentifyAlways);
            Assert.False(configuration.MultipleDeviceConfiguring);
            Assert.False(configuration.CommissionAll);

            // Revalidating the same object after the folder exists sets IsValid back to true.
            configuration.EcoFactoryLinkOutputLocation = _folder;
            validator.ValidateWorkflowFileForProtocol(configuration);
            Assert.True(configuration.IsValid);
        }

        /// <summary>
        /// Builds an item whose child list is never null, even when no children are given.
        /// </summary>
        private static SerializedFeatureItemData Item(string name, string value, string unit = null, params SerializedFeatureItemData[] children) =>
            new SerializedFeatureItemData { ItemName = name, ItemValue = value, ItemUnit = unit, ItemValues = new List<SerializedFeatureItemData>(children) };

        /// <summary>
        /// One group holding three children: a value with trailing NUL characters, a name with a
        /// dot, and an Identifier with no unit.
        /// </summary>
        private static List<SerializedFeatureItemData> Items() => new List<SerializedFeatureItemData>
        {
            Item("Colour temperature", null, null,
                Item("Identifier", "209"),
                Item("Physical warmest", "2700\0\0", "K"),
                Item("scene.0 level", "3000", "K"))
        };

        [Fact]
        public void CsvExporterWritesNamesUnitsAndValuesInLine()
        {
            // The CSV file gets ".csv" appended and has three rows, each ending in a comma: "group
            // child" names, then units (empty for Identifier), then values with the NULs left in.
            // Exporting without a path is not supported.
            var exporter = SerializedFeatureItemDataExporterFactory.CreateExporter(FileFormat.csv);
            var path = Path.Combine(_folder, "export");

            exporter.Export(Items(), path);

            var rows = File.ReadAllLines(path + ".csv");
            Assert.Equal(new[]
            {
                "Colour temperature Identifier,Colour temperature Physical warmest,Colour temperature scene.0 level,",
                ",K,K,",
                "209,2700\0\0,3000,"
            }, rows);
            Assert.Throws<NotSupportedException>(() => exporter.Export(Items()));
        }

        [Fact]
        public void XmlExporterWritesTheTreeAndReturnsItWithoutIdentifiers()
        {
            var exporter = SerializedFeatureItemDataExporterFactory.CreateExporter(FileFormat.xml);
            // The "out" folder does not exist yet; the save and load below only succeed if the
            // exporter creates it.
            var path = Path.Combine(_folder, "out", "settings");

            exporter.Export(Items(), path);

            // Names become element names with spaces removed, each word capitalised and the dot
            // turned into an underscore; the trailing NULs are dropped and the tree sits under
            // Root.
            var saved = new System.Xml.XmlDocument { PreserveWhitespace = false };
            saved.Load(path + ".xml");
            Assert.Equal(
                "<Root><ColourTemperature><Identifier>209</Identifier><PhysicalWarmest>2700</PhysicalWarmest>" +
                "<Scene_0Level>3000</Scene_0Level></ColourTemperature></Root>",
                saved.DocumentElement.OuterXml);
            // The in-memory export returns one node per top-level item and leaves out the
            // Identifier element.
            var nodes = exporter.Export(Items());
            Assert.Equal(1, nodes.Count);
            Assert.Equal("<ColourTemperature><PhysicalWarmest>2700</PhysicalWarmest><Scene_0Level>3000</Scene_0Level></ColourTemperature>", nodes[0].OuterXml);
            // An empty path is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => exporter.Export(Items(), ""));
        }
    }
}
