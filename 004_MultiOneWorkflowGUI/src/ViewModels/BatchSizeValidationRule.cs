using System.Globalization;
using System.Windows.Controls;
using Languages.Resources;

namespace MultiOneWorkflowGUI.ViewModels
{
    /// <summary>
    /// Validation rule for batch size.
    /// </summary>
    public class BatchSizeValidationRule : ValidationRule
    {
        /// <summary>
        /// Gets or sets the minimum allowed value for the batch size.
        /// </summary>
        public uint MinimumBatchSize { get; set; }

        /// <summary>
        /// Gets or sets the maximum allowed value for the batch size.
        /// </summary>
        public uint MaximumBatchSize { get; set; }

        /// <summary>
        /// When overridden in a derived class, performs validation checks on a value.
        /// </summary>
        /// <param name="value">The value from the binding target to check.</param>
        /// <param name="cultureInfo">The culture to use in this rule.</param>
        /// <returns>Returns a valid result if the value lies between the minimum and maximum batch size, otherwise an invalid result.</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Null, empty, non numeric and out of range input all give the same range message.
            ValidationResult result;
            string batchSizeString = string.Empty;

            if (value != null)
            {
                batchSizeString = value.ToString();
            }

            // Parses as int, so negative numbers parse and then fail the minimum check against the
            // uint bounds.
            if (string.IsNullOrEmpty(batchSizeString) ||
                !int.TryParse(batchSizeString, out int batchSize) ||
                batchSize < MinimumBatchSize ||
                batchSize > MaximumBatchSize)
            {
                // Example: minimum 1 and maximum 100 give a message stating the range from 1 to
                // 100.
                string errorMessage = string.Format(
                    WorkflowStrings.BatchSizeValidationRule_EnterValueBetween,
                    MinimumBatchSize,
                    MaximumBatchSize);

                result = new ValidationResult(false, errorMessage);
            }
            else
            {
                result = new ValidationResult(true, null);
            }

            return result;
        }
    }
}
