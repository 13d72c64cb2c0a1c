/*
 * Holds a customer record with a name, three address lines and fiscal data (document type,
 * document number and tax responsibility), shown in a property grid grouped by the Category
 * attributes. Validate checks that the fiscal fields agree with each other and returns the first
 * problem it finds as a message, or null when the record passes. SetField and GetField map the
 * properties to and from named text fields and turn the two enums into one-letter codes in both
 * directions. GetField output read back through SetField restores the same values for every enum
 * value except Invalido.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace MKinderLink.Entities
{
    public class Cliente : BaseEntity
    {
        /// <summary>
        /// Read-only only in the grid; SetField still assigns it through the "codigo" key.
        /// </summary>
        [Category("0- Datos")]
        [DisplayName("Código")]
        [ReadOnlyAttribute(true)]
        [Description("Código del cliente. No se puede cambiar una vez dado de alta.")]
        public override int Codigo { get; set; }

        [Category("0- Datos")]
        [DisplayName("Nombre")]
        [Description("Nombre o Razon Social")]
        public override string Nombre { get; set; }

        [Browsable(false)]
        public override string Observaciones { get { return "doc="+this.NumeroDocum; } }

        [Category("Domicilio")]
        [DisplayName("Direccion 1")]
        [Description("Linea 1 de la dirección del cliente")]
        public string Domicilio1 { get; set; }

        [Category("Domicilio")]
        [DisplayName("Direccion 2")]
        [Description("Linea 2 de la dirección del cliente")]
        public string Domicilio2 { get; set; }

        [Category("Domicilio")]
        [DisplayName("Direccion 3")]
        [Description("Linea 1 de la dirección del cliente")]
        public string Domicilio3 { get; set; }

        [Category("Fiscal")]
        [DisplayName("Tipo Documento")]
        [Description("Elija el tipo de documento para el cliente. "+
            "Si en 'Responsabilidad' se indica Inscripto o Monotributo, debera ser CUIT.")]
        public CliTipoDoc TipoDocum { get; set; }

        [Category("Fiscal")]
        [DisplayName("Número Documento")]
        [Description("Número de documento o CUIT del cliente.")]
        [TypeConverter(typeof(MKinderLink.Model.CuitConverter))]
        public string NumeroDocum { get; set; }

        [Category("Fiscal")]
        [Description("Responsabilidad del cliente ante la AFIP.")]
        public CliTipoResp Responsabilidad { get; set; }


        public Cliente() : base()
        {
            this.Nombre = string.Empty;
            this.Domicilio1 = string.Empty;
            this.Domicilio2 = string.Empty;
            this.Domicilio3 = string.Empty;
            // Both enums start as Invalido, which passes every check in Validate until a type is
            // chosen, while GetField would still write them as "D" and "F".
            this.TipoDocum = CliTipoDoc.Invalido;
            this.NumeroDocum = string.Empty;
            this.Responsabilidad = CliTipoResp.Invalido;
        }

        public override string Validate()
        {
            // Checks run in a fixed order and the first failure returns; for example, Inscripto
            // with a DNI returns the CUIT message before the number is looked at.
            if (this.Responsabilidad == CliTipoResp.Monotributo || this.Responsabilidad == CliTipoResp.Inscripto)
            {
                if (this.TipoDocum != CliTipoDoc.Cuit)
                    return "El documento debe ser CUIT";
            }

            // CUIT and CUIL numbers go through the same checker in FiscalProto.Tools; any other
            // type skips this step.
            if (this.TipoDocum == CliTipoDoc.Cuit || this.TipoDocum == CliTipoDoc.Cuil)
            {
                if (!FiscalProto.Tools.ValidateCuit(this.NumeroDocum))
                    return "CUIT/CUIL Invalido";
            }

            if (this.TipoDocum == CliTipoDoc.DNI)
            {
                bool docOk = false;
                int dni;
                // Only 7- and 8-digit values pass, from 1000000 through 99999999: "999999" and
                // "100000000" are rejected, and so is any text that int.TryParse cannot read.
                if (int.TryParse(this.NumeroDocum, out dni))
                    docOk = dni > 999999 && dni <= 99999999;
                if (!docOk)
                    return "Numero de documento invalido";
            }

            // Null means the record is valid; a non-null string is the message to show.
            return null;
        }

        public override void SetField(string name, string val)
        {
            switch (name)
            {
                case "codigo":
                    // int.Parse throws on a non-numeric code; every text field is stored as given,
                    // untrimmed.
                    this.Codigo = int.Parse(val);
                    break;
                case "nombre":
                    this.Nombre = val;
                    break;
                case "domic1":
                    this.Domicilio1 = val;
                    break;
                case "domic2":
                    this.Domicilio2 = val;
                    break;
                case "domic3":
                    this.Domicilio3 = val;
                    break;
                case "nrodoc":
                    this.NumeroDocum = val;
                    break;
                case "tipodoc":
                    // Codes are lowercased first, so "T" as written by GetField reads back as
                    // Cuit; anything unrecognised, including an empty string, becomes Invalido.
                    switch (val.ToLower())
                    {
                        case "t":
                            this.TipoDocum = CliTipoDoc.Cuit;
                            break;
                        case "l":
                            this.TipoDocum = CliTipoDoc.Cuil;
                            break;
                        case "d":
                            this.TipoDocum = CliTipoDoc.DNI;
                            break;
                        default:
                            this.TipoDocum = CliTipoDoc.Invalido;
                            break;
                    }
                    break;
                case "tiporesp":
                    // Uses the same lowercase matching as the document type; an unknown letter
                    // gives Invalido, which Validate does not reject on its own.
                    switch (val.ToLower())
                    {
                        case "f":
                            this.Responsabilidad = CliTipoResp.ConsFinal;
                            break;
                        case "i":
                            this.Responsabilidad = CliTipoResp.Inscripto;
                            break;
                        case "m":
                            this.Responsabilidad = CliTipoResp.Monotributo;
                            break;
                        case "e":
                            this.Responsabilidad = CliTipoResp.Exento;
                            break;
                        case "n":
                            this.Responsabilidad = CliTipoResp.NoCategorizado;
                            break;
                        default:
                            this.Responsabilidad = CliTipoResp.Invalido;
                            break;
                    }
                    break;
            }
        }
        public override string GetField(string name)
        {
            switch (name)
            {
                case "codigo":
                    return this.Codigo.ToString();
                case "nombre":
                    // Text fields are trimmed on output, so leading or trailing spaces stored by
                    // SetField are not written back.
                    return this.Nombre.Trim();
                case "domic1":
                    return this.Domicilio1.Trim();
                case "domic2":
                    return this.Domicilio2.Trim();
                case "domic3":
                    return this.Domicilio3.Trim();
                case "nrodoc":
                    return this.NumeroDocum.Trim();
                case "tipodoc":
                    switch (this.TipoDocum)
                    {
                        case CliTipoDoc.Cuit:
                            return "T";
                        case CliTipoDoc.Cuil:
                            return "L";
                        default:
                            // DNI and Invalido both write "D", so an Invalido type reloads as DNI
                            // and then has to pass the DNI number check.
                            return "D";
                    }
                case "tiporesp":
                    switch (this.Responsabilidad)
                    {
                        case CliTipoResp.ConsFinal:
                            return "F";
                        case CliTipoResp.Inscripto:
                            return "I";
                        case CliTipoResp.Monotributo:
                            return "M";
                        case CliTipoResp.Exento:
                            return "E";
                        case CliTipoResp.NoCategorizado:
                            return "N";
                        default:
                            // Invalido writes "F", the same letter as ConsFinal, so it reloads as
                            // ConsFinal.
                            return "F";
                    }
            }
            // Names not handled above give an empty string.
            return "";
        }
    }
}
