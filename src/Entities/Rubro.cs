/*
 * Rubro is the product-category record that the property grid edits. SetField and GetField
 * translate it to and from the printer's named fields "cod", "nombre" and "balanza", with Balanza
 * stored as "t" or "f". The attributes control what the grid shows: the code is read-only,
 * Observaciones is hidden, and Balanza is shown through SiNoConverter.
 */
using System;
using System.ComponentModel;
using MKinderLink.Model;

namespace MKinderLink.Entities
{
    public class Rubro : BaseEntity
    {
        [Category("0- Datos")]
        [DisplayName("Código")]
        [ReadOnly(true)]
        [Description("Código del rubro. No se puede cambiar una vez dado de alta.")]
        public override int Codigo { get; set; }

        [Category("0- Datos")]
        [DisplayName("Nombre")]
        [Description("Nombre descriptivo")]
        public override string Nombre { get; set; }

        /// <summary>
        /// Observaciones always reads as an empty string and is kept out of the grid.
        /// </summary>
        [Browsable(false)]
        public override string Observaciones { get { return ""; } }


        [Category("Varios")]
        [DisplayName("Usa Balanza")]
        [Description("Indica si los artículos que reportan a este rubro se pueden o no vender usando la tecla de 'balanza'. El artículo tiene que estar configurado como de venta al peso.")]
        [TypeConverter(typeof(SiNoConverter))]
        public bool Balanza { get; set; }

        public Rubro()
        {
            // Starting Nombre as empty keeps GetField's Trim from failing on a fresh, unsaved
            // Rubro.
            Nombre = string.Empty;
            Balanza = false;
        }

        public override void SetField(string name, string val)
        {
            switch (name)
            {
                // Int32.Parse throws on text that isn't a number, such as an empty field.
                case "cod": Codigo = Int32.Parse(val); break;
                case "nombre": Nombre = val; break;
                // Only "f" gives false, so "t", "x" and even "" all give true.
                case "balanza": Balanza = (val != "f"); break;
                default: break;
            }
        }

        public override string GetField(string name)
        {
            switch (name)
            {
                case "cod": return Codigo.ToString();
                case "nombre": return Nombre.Trim();
                case "balanza": return (Balanza ? "t" : "f");
            }
            // Unknown names fall through to an empty string, just as SetField ignores them.
            return "";
        }

    }
}
