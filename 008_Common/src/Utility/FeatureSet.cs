using FeatureGenerics.Interfaces;

namespace Utility
{
    /// <summary>
    /// The names of each feature: its id, the name of its device data, and the keys of its
    /// settings, which also name the tables and columns of its feature file.
    /// </summary>
    public class FeatureSet
    {
        public static readonly Dali209Features Dali209 = new Dali209Features();

        /// <summary>
        /// The short name of the feature with the id; an unknown id stands for itself.
        /// </summary>
        public static string GetShortNameByFeatureId(string featureId) => featureId == Dali209.FeatureId ? Dali209.ShortName : featureId;

        public class Dali209Features : IFeatures
        {
            public string FeatureId => "Dali209";
            public string ShortName => "DALI 209";
            public string Values => "Dali209Values";
            public string CCTCoolest => nameof(CCTCoolest);
            public string CCTWarmest => nameof(CCTWarmest);
            public string CCTStep => nameof(CCTStep);
            public string PowerOnCCTDali209 => nameof(PowerOnCCTDali209);
            public string SystemFailureCCT => nameof(SystemFailureCCT);
            public string Scene0Dali209 => nameof(Scene0Dali209);
            public string Scene1Dali209 => nameof(Scene1Dali209);
            public string Scene2Dali209 => nameof(Scene2Dali209);
            public string Scene3Dali209 => nameof(Scene3Dali209);
            public string Scene4Dali209 => nameof(Scene4Dali209);
            public string Scene5Dali209 => nameof(Scene5Dali209);
            public string Scene6Dali209 => nameof(Scene6Dali209);
            public string Scene7Dali209 => nameof(Scene7Dali209);
            public string Scene8Dali209 => nameof(Scene8Dali209);
            public string Scene9Dali209 => nameof(Scene9Dali209);
            public string Scene10Dali209 => nameof(Scene10Dali209);
            public string Scene11Dali209 => nameof(Scene11Dali209);
            public string Scene12Dali209 => nameof(Scene12Dali209);
            public string Scene13Dali209 => nameof(Scene13Dali209);
            public string Scene14Dali209 => nameof(Scene14Dali209);
            public string Scene15Dali209 => nameof(Scene15Dali209);
        }
    }
}
