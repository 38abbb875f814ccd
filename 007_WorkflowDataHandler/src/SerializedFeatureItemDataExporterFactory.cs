/*
 * Returns a new exporter for the requested FileFormat: xml gives the XML exporter and csv the CSV
 * one. Any other value returns null, so callers must check the result.
 */
namespace WorkflowDataHandler
{
    public static class SerializedFeatureItemDataExporterFactory
    {
        public static ISerializedFeatureItemDataExporter CreateExporter(FileFormat fileFormat)
        {
            ISerializedFeatureItemDataExporter serializedFeatureItemDataExporter = null;

            if (fileFormat == FileFormat.xml)
            {
                serializedFeatureItemDataExporter = new SerializedFeatureItemDataXmlExporter();
            }
            else if (fileFormat == FileFormat.csv)
            {
                serializedFeatureItemDataExporter = new SerializedFeatureItemDataCsvExporter();
            }

            return serializedFeatureItemDataExporter;
        }
    }
}
