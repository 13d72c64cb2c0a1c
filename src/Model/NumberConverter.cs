/*
 * Shows decimal and integer values as invariant text, and parses edited text back to a decimal,
 * accepting a comma or a dot as separator and falling back to zero.
 */
using MKinderLink.Entities;
using System;

namespace MKinderLink.Model
{
    /// <summary>
    /// Conversor de valor <-> etiqueta deescriptiva
    /// </summary>
    class NumberConverter : System.ComponentModel.TypeConverter
    {
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (value is decimal)
            {
                // At most two decimals with a dot separator: 3.456m shows as "3.46" and 5.00m as
                // "5".
                return ((decimal)value).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (value is int)
            {
                return value.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                decimal retval;
                // Commas become dots, so "1,5" and "1.5" both parse to 1.5m; "1.000,5" turns into
                // "1.000.5", which fails and gives 0.
                string s = (value as string).Trim().Replace(",", ".");
                // Only a decimal point is allowed, so text with a sign, such as "-3", fails to
                // parse and becomes 0m.
                if (decimal.TryParse(s, System.Globalization.NumberStyles.AllowDecimalPoint,
                                     System.Globalization.CultureInfo.InvariantCulture, out retval))
                    return retval;
                else
                    return 0m;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
