/*
 * Maps a text value back to the enum member whose Description attribute equals it. Each public
 * field of the enum type is scanned and the first exact match is returned, with the type's zero
 * value as the fallback.
 */
using System;
using System.Linq;
using System.Reflection;

namespace FeatureConfig.Core.Helpers {
    public static class EnumExtensions {
        public static T GetEnumValueByDescription<T>(this string description) {
            Type enumType = typeof(T);

            // T has no enum constraint, so a non-enum type is rejected here at run time.
            if (!enumType.IsEnum) {
                throw new InvalidOperationException();
            }

            foreach (FieldInfo fi in enumType.GetFields()) {
                // The exact type check skips attributes derived from DescriptionAttribute.
                var att = fi.GetCustomAttributes(false)
                    .OfType<System.ComponentModel.DescriptionAttribute>()
                    .FirstOrDefault(a => a.GetType() == typeof(System.ComponentModel.DescriptionAttribute));
                // Matching is case-sensitive: "x64" gives X64, "X64" does not. Fields without a
                // Description, such as NotSupported, are never matched.
                if (att != null && att.Description.Equals(description))
                    return (T)fi.GetValue(null);
            }

            // No match returns the zero member, for example NotSupported.
            return default(T);
        }
    }
}
