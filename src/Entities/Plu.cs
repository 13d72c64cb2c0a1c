/*
 * Holds a product record with two name lines, a price, a unit of measure, sale flags, the code of
 * a container product, three barcodes, a rubro number, a report flag and an IVA rate number, shown
 * in a property grid grouped into data, sale, search, misc and tax categories. SetField parses
 * named text fields into these properties and GetField formats them back, using the invariant
 * culture for the price and lowercase "t"/"f" for the flags. GetField output read back through
 * SetField restores the same values, apart from trimmed text and an Invalido unit. A set of extra
 * keys is accepted by both methods but stores and returns nothing.
 */
using System;
using System.ComponentModel;
using MKinderLink.Model;

namespace MKinderLink.Entities
{
    public class Plu : BaseEntity
    {
        [Category("0- Datos")]
        [DisplayName("Código")]
        [ReadOnlyAttribute(true)]
        [Description("Código del producto. No se puede cambiar una vez dado de alta.")]
        public override int Codigo { get; set; }

        [Category("0- Datos")]
        [DisplayName("Nombre")]
        [Description("Linea 1 del nombre del producto.")]
        public override string Nombre { get; set; }

        [Category("0- Datos")]
        [DisplayName("Nombre (2)")]
        [Description("Linea 2 del nombre del producto.")]
        public string Nombre2 { get; set; }

        /// <summary>
        /// Uses string.Format with the current culture, so a price of 0.01 may appear as
        /// "prec=0.01" or "prec=0,01", unlike GetField, which uses the invariant culture.
        /// </summary>
        [Browsable(false)]
        public override string Observaciones { get { return string.Format("prec={0}", this.Precio); } }

        /// <summary>
        /// Held as a decimal, so the invariant-culture text in SetField and GetField converts
        /// without binary rounding.
        /// </summary>
        [Category("1- Venta")]
        [DisplayName(" Precio")]
        [Description("Precio de Venta.")]
        [TypeConverter(typeof(NumberConverter))]
        public decimal Precio { get; set; }

        [Category("1- Venta")]
        [DisplayName(" Unidad de Medida")]
        [Description("Unidad de medida para la venta de este producto.")]
        public UnidadMedida Medida { get; set; }

        /// <summary>
        /// Stored under the key "al_peso"; PrecioLibre and NombreLibre likewise use "prec_libre"
        /// and "nom_libre".
        /// </summary>
        [Category("1- Venta")]
        [DisplayName("Vta al Peso")]
        [Description("Indica que este articulo se vende al peso (o usando tecla de balanza).")]
        [TypeConverter(typeof(SiNoConverter))]
        public bool AlPeso { get; set; }

        [Category("1- Venta")]
        [DisplayName("Precio Libre")]
        [Description("Indica que el precio unitario de este producto se pide cada vez que se lo vende.")]
        [TypeConverter(typeof(SiNoConverter))]
        public bool PrecioLibre { get; set; }

        [Category("1- Venta")]
        [DisplayName("Envase")]
        [Description("Codigo del producto que codifica a un ENVASE que se vende junto con este producto.")]
        public int Envase { get; set; }

        [Category("1- Venta")]
        [DisplayName("Nombre Libre")]
        [Description("Indica que los nombres de este producto se piden cada vez que se lo vende.")]
        [TypeConverter(typeof(SiNoConverter))]
        public bool NombreLibre { get; set; }

        /// <summary>
        /// The three barcodes are independent free-text fields stored as given; nothing here checks
        /// their format or looks for duplicates.
        /// </summary>
        [Category("Busqueda")]
        [DisplayName("Barra 1")]
        [Description("Indica el primero de los 3 codigos de barra posibles para buscar este producto.")]
        public string Barra1 { get; set; }

        [Category("Busqueda")]
        [DisplayName("Barra 2")]
        [Description("Indica el segundo de los 3 codigos de barra posibles para buscar este producto.")]
        public string Barra2 { get; set; }

        [Category("Busqueda")]
        [DisplayName("Barra 3")]
        [Description("Indica el tercero de los 3 codigos de barra posibles para buscar este producto.")]
        public string Barra3 { get; set; }

        [Category("Varios")]
        [DisplayName("Rubro")]
        [Description("Rubro (o departamento) donde se acumula la venta de este producto.")]
        [TypeConverter(typeof(RubroConverter))]
        public int Rubro { get; set; }

        /// <summary>
        /// Read and written through the "mark" key; the "marca" key is ignored by both SetField and
        /// GetField.
        /// </summary>
        [Category("Varios")]
        [DisplayName("Marca")]
        [Description("Indica si la venta de este producto se debe incluir en el informe diario de venta por articulos.")]
        [TypeConverter(typeof(SiNoConverter))]
        public bool Marca { get; set; }

        /// <summary>
        /// Kept as a plain integer; SetField and GetField move it as its decimal string under the
        /// "iva" key.
        /// </summary>
        [Category("Impuestos")]
        [DisplayName("IVA")]
        [Description("Iva con el que se carga la venta de este articulo.")]
        [TypeConverter(typeof(IvaConverter))]
        public int TasaIva { get; set; }


        public Plu() : base()
        {
            this.Nombre2 = string.Empty;
            // New products start with a price of 0.01, Rubro 1 and TasaIva 1 rather than zeros.
            this.Precio = 0.01M;
            this.Medida = UnidadMedida.Unidad;
            this.AlPeso = false;
            this.PrecioLibre = false;
            this.Envase = 0;
            this.NombreLibre = false;
            this.Barra1 = string.Empty;
            this.Barra2 = string.Empty;
            this.Barra3 = string.Empty;
            this.Rubro = 1;
            this.Marca = false;
            this.TasaIva = 1;
        }

        public override void SetField(string name, string val)
        {
            // Keys must match the exact lowercase names used below; a differently cased name such
            // as "Precio" matches no case and is ignored.
            switch (name)
            {
                case "codigo":
                    this.Codigo = int.Parse(val);
                    break;
                case "precio":
                    // Only digits and a '.' decimal point are allowed, read with the invariant
                    // culture: "12.50" gives 12.50, while "-1", "1,000" or surrounding spaces
                    // throw FormatException.
                    this.Precio = decimal.Parse(val, System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case "mark":
                    // Only the first character is tested, so "f" and "false" clear the flag while
                    // "t" or "true" set it; the value must have at least one character.
                    this.Marca = val[0] != 'f';
                    break;
                case "nombre1":
                    this.Nombre = val;
                    break;
                case "nombre2":
                    this.Nombre2 = val;
                    break;
                // El primero de los 3 codigos de barra posibles
                case "barra1":
                    this.Barra1 = val;
                    break;
                case "barra2":
                    this.Barra2 = val;
                    break;
                case "barra3":
                    this.Barra3 = val;
                    break;
                // Rubro donde se acumula la venta del producto
                case "rubro":
                    // int.Parse throws FormatException on a non-numeric rubro, envase, iva or
                    // codigo value.
                    this.Rubro = int.Parse(val);
                    break;
                case "envase":
                    this.Envase = int.Parse(val);
                    break;
                case "medida":
                    // Codes are lowercased before matching, so "KG" from GetField reads back as
                    // Kilogramo; unrecognised or empty codes become Invalido.
                    switch (val.ToLower())
                    {
                        case "un":
                            this.Medida = UnidadMedida.Unidad;
                            break;
                        case "kg":
                            this.Medida = UnidadMedida.Kilogramo;
                            break;
                        case "mt":
                            this.Medida = UnidadMedida.Metro;
                            break;
                        case "lt":
                            this.Medida = UnidadMedida.Litro;
                            break;
                        case "cc":
                            this.Medida = UnidadMedida.Cm_Cubico;
                            break;
                        default:
                            this.Medida = UnidadMedida.Invalido;
                            break;
                    }
                    break;
                case "iva":
                    this.TasaIva = int.Parse(val);
                    break;
                // Indica que al producto se lo vende al peso
                case "al_peso":
                    // Uses the same first-character test as "mark": any value not starting with
                    // lowercase 'f' sets the flag.
                    this.AlPeso = (val[0] != 'f');
                    break;
                // Indica que al producto se lo vende pidiendo el precio siempre 
                case "prec_libre":
                    this.PrecioLibre = (val[0] != 'f');
                    break;
                case "nom_libre":
                    this.NombreLibre = (val[0] != 'f');
                    break;
                // These keys are accepted and discarded, which has the same effect as an unknown
                // key, since that also falls through the switch without changing anything.
                case "impint_p":
                case "impint_m":
                case "tasa1":
                case "tasa2":
                case "tasa3":
                case "faccion":
                case "marca":
                    break;
            }
        }
        public override string GetField(string name)
        {
            switch (name)
            {
                case "codigo":
                    return this.Codigo.ToString();
                case "precio":
                    // The invariant culture keeps '.' as the separator, so the text parses back in
                    // SetField; a price parsed from "12.50" is written as "12.50" because decimal
                    // keeps its scale.
                    return this.Precio.ToString(System.Globalization.CultureInfo.InvariantCulture);
                case "mark":
                    if (this.Marca)
                        return "t";
                    else
                        return "f";
                case "nombre1":
                    // Names and barcodes are trimmed on output, so padding stored by SetField is
                    // dropped when written.
                    return this.Nombre.Trim();
                case "nombre2":
                    return this.Nombre2.Trim();
                case "barra1":
                    return this.Barra1.Trim();
                case "barra2":
                    return this.Barra2.Trim();
                case "barra3":
                    return this.Barra3.Trim();
                case "rubro":
                    return this.Rubro.ToString();
                case "envase":
                    return this.Envase.ToString();
                case "medida":
                    switch (this.Medida)
                    {
                        case UnidadMedida.Unidad:
                            return "UN";
                        case UnidadMedida.Kilogramo:
                            return "KG";
                        case UnidadMedida.Metro:
                            return "MT";
                        case UnidadMedida.Litro:
                            return "LT";
                        case UnidadMedida.Cm_Cubico:
                            return "CC";
                        default:
                            // Invalido falls to the default and is written as "UN", so it reloads
                            // as Unidad.
                            return "UN";
                    }
                case "iva":
                    return this.TasaIva.ToString();
                case "al_peso":
                    if (this.AlPeso)
                        return "t";
                    else
                        return "f";
                case "prec_libre":
                    if (this.PrecioLibre)
                        return "t";
                    else
                        return "f";
                case "nom_libre":
                    if (this.NombreLibre)
                        return "t";
                    else
                        return "f";
                // The ignored keys return an empty string, matching SetField, which discards them.
                case "tasa1":
                case "tasa2":
                case "tasa3":
                case "faccion":
                case "marca":
                case "impint_p":
                case "impint_m":
                    return "";
            }
            // Any other name also gives an empty string.
            return "";
        }
    }
}
