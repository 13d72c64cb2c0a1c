/*
 * Holds a payment method record with a code, a name, a flag for giving change and a payment type,
 * shown in a property grid through the ComponentModel attributes. SetField and GetField convert
 * between the properties and named text fields, with the type stored as one of four two-letter
 * codes ("ef", "tc", "td", "va") and the flag as "t" or "f".
 */
using System;
using System.ComponentModel;
using MKinderLink.Model;

namespace MKinderLink.Entities
{
    public class MPago : BaseEntity
    {
        [Category("0- Datos")]
        [DisplayName("Código")]
        [ReadOnlyAttribute(true)]
        [Description("Código del medio de cobro. No se puede cambiar una vez dado de alta.")]
        public override int Codigo { get; set; }

        [Category("0- Datos")]
        [DisplayName("Nombre")]
        [Description("Nombre descriptivo")]
        public override string Nombre { get; set; }

        [Browsable(false)]
        public override string Observaciones { get { return ""; } }

        [Category("Varios")]
        [DisplayName("Da Vuelto")]
        [Description("Indica si el cajero puede o no dar vuelto de este medio de cobro.")]
        [TypeConverter(typeof(MKinderLink.Model.SiNoConverter))]
        public bool DaVuelto { get; set; }

        [Category("Varios")]
        public MPagoTipo Tipo { get; set; }


        public MPago() : base()
        {
            this.Nombre = string.Empty;
            this.DaVuelto = false;
            // Varios is the starting type, and it stays in place if SetField later receives an
            // unrecognised type code.
            this.Tipo = MPagoTipo.Varios;
        }

        public override void SetField(string name, string val)
        {
            switch (name)
            {
                case "cod":
                    // The key here is "cod", not "codigo" as in Cliente and Plu; int.Parse throws
                    // on non-numeric text.
                    this.Codigo = int.Parse(val);
                    break;
                case "nombre":
                    this.Nombre = val;
                    break;
                case "vlto":
                    // The comparison is exact and case-sensitive, so only "f" clears the flag; any
                    // other value, including "" or "F", sets it.
                    this.DaVuelto = (val != "f");
                    break;
                case "tipo":
                    // Matching ignores case and has no default branch, so an unknown code such as
                    // "xx" leaves Tipo unchanged instead of marking it invalid.
                    switch (val.ToLower())
                    {
                        case "ef":
                            this.Tipo = MPagoTipo.Efectivo;
                            break;
                        case "tc":
                            this.Tipo = MPagoTipo.T_Credito;
                            break;
                        case "td":
                            this.Tipo = MPagoTipo.T_Debito;
                            break;
                        case "va":
                            this.Tipo = MPagoTipo.Varios;
                            break;
                    }
                    break;
            }
        }
        public override string GetField(string name)
        {
            switch (name)
            {
                case "cod":
                    return this.Codigo.ToString();
                case "nombre":
                    return this.Nombre.Trim();
                case "vlto":
                    if (this.DaVuelto)
                        return "t";
                    else
                        return "f";
                case "tipo":
                    switch (this.Tipo)
                    {
                        case MPagoTipo.Efectivo:
                            return "ef";
                        case MPagoTipo.T_Credito:
                            return "tc";
                        case MPagoTipo.T_Debito:
                            return "td";
                        case MPagoTipo.Varios:
                            return "va";
                    }
                    // An enum value outside the four cases breaks out of the switch and reaches
                    // the empty string below.
                    break;
            }
            return "";
        }
    }
}
