/*
 * Names comparison operators; zero, NotComparable, is the value when none is set.
 */
namespace FeatureConfig.Core.Enums {
    public enum Comparator {
        NotComparable = 0,

        Equal = 1,

        GreaterThan = 2,

        LessThan = 3,

        GreaterThanOrEqual = 4,

        LessThanOrEqual = 5
    }
}
