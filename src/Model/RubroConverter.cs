using MKinderLink.Entities;
using System;
using System.Collections.Generic;

namespace MKinderLink.Model
{
    // Conversor de valor <-> etiqueta deescriptiva
    class RubroConverter : System.ComponentModel.TypeConverter 
    {
        /// <summary>
        /// Filled only once, so categories added after the first instance is built get no label.
        /// </summary>
        private static Dictionary<int, string> rubros;

        public RubroConverter() : base()
        {
            // The lock makes the first fill happen once, even if two instances are built at the
            // same time.
            lock (this.GetType())
            {
                if (rubros == null)
                {
                    // Rellena un diccionario con los codigos y los nombres legibles
                    rubros = new Dictionary<int, string>();
                    foreach (Rubro r in DBDefinition.Rubros.Todos)
                        rubros[r.Codigo] = string.Format("{0}- {1}", r.Codigo, r.Nombre);
                }
            }
        }

        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;
            else if (sourceType == typeof(int))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            string v;
            if (value is string)
                v = (string)value;
            else
                // **** OJO **** Puede fallar la conversión y el cast
                v = ((int)value).ToString();

            // The leading digits form the code, so 12 and "12- Pan" both give 12; text that starts
            // with a non-digit gives 0, and a code with no label shows "[Invalido]".
            int cod = 0;
            // Recupera el codigo de rubro
            foreach (char ch in v)
            {
                if (!char.IsDigit(ch))
                    break;

                cod = cod * 10 + (ch - '0');
            }

            if (rubros.ContainsKey(cod))
                return rubros[cod];
            else
                return "[Invalido]";
        }

        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // **** OJO **** Puede fallar la conversión y el cast
            string v = (string)value;

            // Same digit scan without a table lookup, so a typed number comes back even if no
            // category has it.
            int cod = 0;
            // Recupera el codigo de rubro
            foreach (char ch in v)
            {
                if (!char.IsDigit(ch))
                    break;

                cod = cod * 10 + (ch - '0');
            }

            return cod;
        }

        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
        {
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(rubros.Values);
        }
    }
}
