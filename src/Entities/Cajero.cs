/*
 * Holds a cashier record with a code, a name, a numeric password and a supervisor flag, and shows
 * the first three in a property grid through the ComponentModel attributes. SetField and GetField
 * convert between these typed properties and named text fields ("cod", "nombre", "clave",
 * "essuperv"), so values written by GetField can be read back through SetField.
 */
using System;
using System.ComponentModel;

namespace MKinderLink.Entities
{
    public class Cajero : BaseEntity
    {
        [Category("0- Datos")]
        [DisplayName("Código")]
        [ReadOnlyAttribute(true)]
        [Description("Código del cajero. No se puede cambiar una vez dado de alta.")]
        public override int Codigo { get; set; }

        [Category("0- Datos")]
        [DisplayName("Nombre")]
        [Description("Nombre descriptivo")]
        public override string Nombre { get; set; }

        [Browsable(false)]
        public override string Observaciones { get { return ""; } }

        [Category("Varios")]
        [DisplayName("Password")]
        [Description("Clave de acceso o password")]
        public int Clave { get; set; }

        [Browsable(false)]
        public bool Supervisor { get; set; }


        public Cajero() : base()
        {
            this.Nombre = string.Empty;
            this.Clave = 1234;
            this.Supervisor = false;
        }

        public override void SetField(string name, string val)
        {
            switch (name)
            {
                case "cod":
                    // int.Parse throws FormatException on non-numeric text, so a bad code or
                    // password stops the load here.
                    this.Codigo = int.Parse(val);
                    break;
                case "nombre":
                    this.Nombre = val;
                    break;
                case "clave":
                    this.Clave = int.Parse(val);
                    break;
                case "essuperv":
                    // The comparison is case-sensitive, so only lowercase "f" clears the flag;
                    // "t", "F" or an empty string all set it.
                    this.Supervisor = (val != "f");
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
                case "clave":
                    return this.Clave.ToString();
                case "essuperv":
                    if (this.Supervisor)
                        return "t";
                    else
                        return "f";
            }
            // Unknown names give an empty string rather than an error.
            return "";
        }
    }
}
