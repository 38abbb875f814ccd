using System.Collections.Generic;
using PrivilegesWrapper;

namespace MultiOneWorkflowGUI.Privileges
{
    /// <summary>
    /// Collects operations on features and asks the licence to activate them.
    /// </summary>
    public class DebugLicenseController
    {
        private readonly List<(FeatureOperation Operation, Feature Feature)> _operations = new List<(FeatureOperation, Feature)>();

        public void AddOperationOnFeature(FeatureOperation operation, Feature feature)
        {
            _operations.Add((operation, feature));
        }

        /// <summary>
        /// Tells whether the licence activated every operation collected.
        /// </summary>
        public bool Activate()
        {
            var licence = new PrivilegesAdapter();
            return _operations.TrueForAll(pair => licence.Activate(pair.Operation, pair.Feature));
        }
    }
}
