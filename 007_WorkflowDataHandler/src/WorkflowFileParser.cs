/*
 * Reads a key=value workflow settings file into the properties inherited from
 * WorkflowFileParserBase. Parse sends each line through ParseLine into the shared _settings
 * dictionary, calls SetDefaultFields, and then runs ParseSettings. ParseSettings copies each
 * recognised key into its property and removes that key from the dictionary. Anything still left
 * is treated as unknown and rejected by CheckInvalidFile, so every key a file may contain must be
 * consumed in ParseSettings. File access errors surface as WorkflowFileParserException, while
 * malformed lines, duplicate keys, bad booleans and unknown keys surface as ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using CommLayerInterface;
using Languages;
using Languages.Resources;

namespace WorkflowDataHandler
{
    public partial class WorkflowFileParser : WorkflowFileParserBase
    {
        // These literals should not be translated
        // Addition should be made also to the ParseWorkflowFile function

        private const string VERIFY = "daliverify";
        /// <summary>
        /// Every key constant here is lowercase because ParseLine lowercases the whole line before
        /// splitting, so a key with capitals would never match.
        /// </summary>
        private const string IDENTIFY_ALWAYS = "daliidentifyalways";
        private const string MULTIPLE_DEVICE_CONFIGURING = "dalimultidevice";
        private const string COMMISSION_ALL = "dalicommissionall";
        private const string CHECK_DEVICE_MODEL = "checkdevicemodel";
        private const string DALI_FACTORY_NEW = "dalifactorynew";
        private const string ECO_FACTORYLINK_OUTPUT_LOCATION = "ecofactorylinkoutputlocation";
        private const string CHECK_DEVICE_PRESENT = "dalicheckdevicepresent";

        /// <summary>
        /// Booleans match only these exact strings, but since lines are lowercased first, True or
        /// TRUE in the file also match.
        /// </summary>
        private const string TRUE = "true";
        private const string FALSE = "false";

        private const string VERSION = "fileversion";

        private const char LINE_DIVIDER = '=';
        private const char COMMENT = '#';

        /// <summary>
        /// Holds key/value pairs from ReadFile until ParseSettings consumes them; after a
        /// successful parse it is empty, since CheckInvalidFile throws on any leftover entry.
        /// </summary>
        private readonly Dictionary<string, string> _settings = new Dictionary<string, string>();

        protected override void Parse(string fileLocation, CommType commType)
        {
            // A null or empty location skips reading entirely, leaving the fields at the values
            // ResetFields gave them.
            if (!string.IsNullOrEmpty(fileLocation))
            {
                ReadFile(fileLocation);
                // Default Fields
                SetDefaultFields(commType);

                // SetDefaultFields has already run at this point, so any value the file supplies
                // is assigned after it.
                ParseSettings();
            }
        }

        private void ParseSettings()
        {
            // The version key is accepted but not used; removing it keeps CheckInvalidFile from
            // reporting it as unknown.
            if (_settings.ContainsKey(VERSION))
            {
                _settings.Remove(VERSION);
            }

            // Optional Fields
            if (_settings.ContainsKey(VERIFY))
            {
                // Each optional key that is present is converted and then removed, so only
                // unrecognised keys remain for the final check.
                WriteAndVerify = ParseBool(_settings[VERIFY]);
                _settings.Remove(VERIFY);
            }
            if (_settings.ContainsKey(IDENTIFY_ALWAYS))
            {
                IdentifyAlways = ParseBool(_settings[IDENTIFY_ALWAYS]);
                _settings.Remove(IDENTIFY_ALWAYS);
            }
            if (_settings.ContainsKey(MULTIPLE_DEVICE_CONFIGURING))
            {
                MultipleDeviceConfiguring = ParseBool(_settings[MULTIPLE_DEVICE_CONFIGURING]);
                _settings.Remove(MULTIPLE_DEVICE_CONFIGURING);
            }
            if (_settings.ContainsKey(COMMISSION_ALL))
            {
                CommissionAll = ParseBool(_settings[COMMISSION_ALL]);
                _settings.Remove(COMMISSION_ALL);
            }
            if (_settings.ContainsKey(CHECK_DEVICE_MODEL))
            {
                CheckDeviceModel = ParseBool(_settings[CHECK_DEVICE_MODEL]);
                _settings.Remove(CHECK_DEVICE_MODEL);
            }
            if (_settings.ContainsKey(DALI_FACTORY_NEW))
            {
                DaliFactoryNew = ParseBool(_settings[DALI_FACTORY_NEW]);
                _settings.Remove(DALI_FACTORY_NEW);
            }
            if (_settings.ContainsKey(ECO_FACTORYLINK_OUTPUT_LOCATION))
            {
                // This key is not a boolean: its presence alone enables the feature, and its
                // value, already lowercased by ParseLine, is stored as the output location.
                EcoFactoryLinkEnabled = true;
                EcoFactoryLinkOutputLocation = _settings[ECO_FACTORYLINK_OUTPUT_LOCATION];
                _settings.Remove(ECO_FACTORYLINK_OUTPUT_LOCATION);
            }
            if (_settings.ContainsKey(CHECK_DEVICE_PRESENT))
            {
                CheckDevicePresent = ParseBool(_settings[CHECK_DEVICE_PRESENT]);
                _settings.Remove(CHECK_DEVICE_PRESENT);
            }

            // Must stay last, after every known key has been removed from _settings.
            CheckInvalidFile();
        }

        /// <summary>
        /// Accepts only the exact strings true or false; anything else, such as yes or 1, throws
        /// ArgumentException naming the raw value.
        /// </summary>
        private bool ParseBool(string boolean)
        {
            if (boolean == TRUE)
                return true;

            if (boolean == FALSE)
                return false;

            throw new ArgumentException(string.Format(WorkflowStrings.WorkflowFileParser_InvalidArguments, boolean));
        }

        private void ReadFile(string fileLocation)
        {
            StreamReader sReader = null;
            // FileNotFoundException and DirectoryNotFoundException derive from IOException, so
            // their handlers must stay ahead of the IOException one to keep their specific
            // messages.
            try
            {
                sReader = new StreamReader(fileLocation);
                string line;

                // ParseLine throws ArgumentException, not IOException, so its errors pass the
                // catch blocks below without being wrapped.
                while ((line = sReader.ReadLine()) != null)
                    ParseLine(line);
            }
            catch (FileNotFoundException ex)
            {
                throw new WorkflowFileParserException(
                    string.Format(Languages.Languages.PrefixWithErrorNumber(WorkflowStrings.WorkflowFileParser_WorkflowFileNotFound), fileLocation), ex);
            }
            catch (DirectoryNotFoundException ex)
            {
                throw new WorkflowFileParserException(
                    string.Format(Languages.Languages.PrefixWithErrorNumber(WorkflowStrings.WorkflowFileParser_WorkflowFilePathNotFound), fileLocation), ex);
            }
            catch (IOException ex)
            {
                throw new WorkflowFileParserException(
                    string.Format(Languages.Languages.PrefixWithErrorNumber(WorkflowStrings.WorkflowCore_WorkflowFileCouldNotBeParsed), fileLocation), ex);
            }
            finally
            {
                // Closes the reader whether reading finished or threw; the reader is still null if
                // the constructor failed.
                if (sReader != null)
                    sReader.Close();
            }
        }

        private void ParseLine(string line)
        {
            // Lowercasing the whole line makes keys and values case-insensitive, e.g. DaliVerify =
            // TRUE becomes daliverify and true.
            string lowerCaseLine = line.ToLower(CultureInfo.InvariantCulture);

            // Only leading spaces are removed here, so a comment marker must be the first
            // non-space character.
            string strLine = lowerCaseLine.TrimStart(' ');

            if (string.IsNullOrEmpty(strLine))
                return;

            if (strLine[0] == COMMENT)
                return;

            // Exactly one '=' is allowed: a=b=c splits into three parts and a line without '='
            // gives one part, and both are rejected below.
            string[] splitLine = strLine.Split(LINE_DIVIDER);

            if (splitLine.Length != 2)
                throw new ArgumentException(string.Format(WorkflowStrings.WorkflowFileParser_InvalidLineInFile, strLine));

            string argument = splitLine[0].Trim();
            string value = splitLine[1].Trim();

            // Whitespace is trimmed before this check, so a line like key = counts as having an
            // empty value.
            if (string.IsNullOrEmpty(argument) || string.IsNullOrEmpty(value))
                throw new ArgumentException(string.Format(WorkflowStrings.WorkflowFileParser_InvalidParameterInFile, strLine));

            // Dictionary.Add throws ArgumentException if the same key appears twice in the file.
            _settings.Add(argument, value);
        }

        private void CheckInvalidFile()
        {
            // Lists every leftover entry as key: value on its own line inside the error message.
            if (_settings.Count > 0)
            {
                StringBuilder unknownFields = new StringBuilder(string.Empty);

                foreach (var keyValue in _settings)
                    unknownFields.Append(string.Format("{0}: {1}{2}", keyValue.Key, keyValue.Value, Environment.NewLine));

                throw new ArgumentException(string.Format(WorkflowStrings.WorkflowFileParser_TooManyFieldsInFile, unknownFields));
            }
        }
    }
}
