/*
 * Maps VAT codes to readable labels and back, so a property grid can show an integer code as a
 * rate such as "21%". The constructor builds the code-to-label table from GenTablas.Ivas.
 * ConvertTo and ConvertFrom look codes or labels up in that table, and GetStandardValues offers
 * its labels as a drop-down list. Codes or labels that are not found resolve to code 2.
 */
using MKinderLink.Entities;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MKinderLink.Model
{
    // Conversor de valor <-> etiqueta deescriptiva
    public class IvaConverter : System.ComponentModel.TypeConverter 
    {
        /// <summary>
        /// Code-to-label table: key 0 is "Exento", and every other key is a rate's 1-based position
        /// in the rate list.
        /// </summary>
        private Dictionary<int, string> ivas;
        private List<double> tasas;

        public IvaConverter() : base()
        {
            // Tracks rates that already have a label, so a repeated rate gets no second entry.
            Dictionary<double, bool> used = new Dictionary<double, bool>();
            // Rellena un diccionario con los codigos y los nombres legibles
            this.ivas = new Dictionary<int, string>();
            this.ivas.Add(0, "Exento");
            this.tasas = GenTablas.Ivas;
            // Advances on every rate, skipped ones included, so each code stays its rate's
            // position plus one; e.g. rates {0, 21, 21, 10.5} give 2→"21%" and 4→"10.5%", with no
            // keys 1 or 3.
            int ndx = 1;
            this.tasas.ForEach(tasa => 
            {
                if (tasa > 0 && !used.ContainsKey(tasa))
                {
                    used[tasa] = true;
                    // Invariant culture keeps a dot separator and at most three decimals, so 21.0
                    // becomes "21" and 10.5 becomes "10.5".
                    string s = tasa.ToString("0.###", CultureInfo.InvariantCulture);
                    while (s.Contains(".") && s.EndsWith("0"))
                        s = s.Substring(0, s.Length - 1);
                    if (s.EndsWith("."))
                        s = s.Substring(0, s.Length - 1);
                    this.ivas.Add(ndx, s+"%");
                }
                ++ndx;
            });
        }

        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is int && destinationType == typeof(string))
            {
                // Devuelve el nombre asociado al código de iva
                int codigo = (int)value;
                string retval;
                if (!this.ivas.TryGetValue(codigo, out retval))
                    retval = this.ivas[2];
                return retval;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Busca el codigo de iva asociado a ese nombre
                string n = (value as string).ToLower();
                // Case-insensitive match against each label; unmatched text yields code 2 rather
                // than an error.
                foreach (KeyValuePair<int, string> r in this.ivas)
                {
                    if (r.Value.ToLower() == n)
                        return r.Key;
                }
                return 2;
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
        {
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(this.ivas.Values);
        }
    }

}
