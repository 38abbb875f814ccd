using System.Collections.Generic;

namespace FeatureGenerics.ViewModel
{
    /// <summary>
    /// One item of a feature's settings as exported: a leaf holds a value and its unit, a branch
    /// holds its sub-items.
    /// </summary>
    public class SerializedFeatureItemData
    {
        public string ItemName { get; set; }

        public string ItemValue { get; set; }

        public string ItemUnit { get; set; }

        public List<SerializedFeatureItemData> ItemValues { get; set; } = new List<SerializedFeatureItemData>();
    }
}
