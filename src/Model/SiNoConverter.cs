/*
 * Shows booleans as "Si" or "No", and reads text back as true only when it starts with 's' after
 * trimming and lowercasing, so "sí" or "S" give true.
 */
using System;

namespace MKinderLink.Model
{
    class SiNoConverter : System.ComponentModel.BooleanConverter
    {
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (value is bool && destinationType == typeof(string))
            {
                if ((bool)value)
                    return "Si";
                else
                    return "No";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            var s = (value as string).ToLower().Trim();
            // An empty or blank string yields false.
            return s.Length > 0 && s[0] == 's';
        }
    }
}
