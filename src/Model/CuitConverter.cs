/*
 * Converts a CUIT/CUIL between its stored form of digits only and the grid's XX-XXXXXXXX-X form.
 * Reading from a string strips every non-digit. Writing to a string formats only values with
 * exactly 11 digits.
 */
using System;
using System.Linq;

namespace MKinderLink.Model
{
    /// <summary>
    /// Conversor de CUIT/CUIL <-> XX-XXXXXXXX-X
    /// </summary>
    class CuitConverter : System.ComponentModel.TypeConverter
    {
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // A value that isn't a string counts as having no digits, so it goes to the base
            // converter. For example, "20123456786" becomes "20-12345678-6", while the 8 digits of
            // "28123456" fall to the base, which gives the value's own text.
            string digitos = SoloDigitos(value as string ?? "");
            if (digitos.Length == 11 && destinationType == typeof(string))
                return string.Format("{0}-{1}-{2}", digitos.Substring(0, 2), digitos.Substring(2, 8), digitos.Substring(10));

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
                return SoloDigitos((string)value);

            return base.ConvertFrom(context, culture, value);
        }

        private static string SoloDigitos(string s)
        {
            // char.IsDigit also accepts non-ASCII decimal digits, not only 0-9.
            return new string(s.Where(char.IsDigit).ToArray());
        }
    }
}
