/*
 * Declares one enum whose sixteen members are numbered implicitly from 0 in declaration order, so
 * inserting or reordering members changes the values of later ones.
 */
namespace FeatureDali209
{
    /// <summary>
    /// The homogenous DALI 20.9 configurations that have defaults.
    /// </summary>
    public enum Dali209Configs
    {
        G280OPTIC52,
        G280OPTIC54,
        S280OPTIC59,
        SL300OPTIC59,
        L500OPTIC58,
        G160OPTIC49,
        G160OPTIC51,
        G200OPTIC50,
        L240OPTIC53,
        M200OPTIC57,
        S225SHARP211,
        SL300SHARP212,
        L500SHARP213,
        G280SHARP210,
        L240SHARP214,
        M200OPTIC56
    }
}
