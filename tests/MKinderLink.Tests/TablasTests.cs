/*
 * Tests the DBDefinition tables, the entity rules and the grid converters against the copied
 * printer memory. Several tests write to that memory, so the expected values depend on the
 * starting files and on what other tests change. Each test starts with Errores cleared.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using MKinderLink.Entities;
using Xunit;

namespace MKinderLink.Tests
{
    public class TablasTests
    {
        public TablasTests()
        {
            Impresora.Errores.Clear();
        }

        [Fact]
        public void Todos_DaLosRegistrosDeLaMemoria()
        {
            Plu cafe = (Plu)DBDefinition.Plus.Todos[0];
            Assert.Equal("Café molido", cafe.Nombre);
            Assert.Equal("Paquete \"La Virginia\"", cafe.Nombre2);
            Assert.Equal(1250.5m, cafe.Precio);
            Assert.True(cafe.Marca);

            Cliente pena = (Cliente)DBDefinition.Clientes.Todos[0];
            Assert.Equal("30-71234567-1", pena.NumeroDocum);
            Assert.Equal(CliTipoResp.Inscripto, pena.Responsabilidad);
            Assert.Equal("Ana Muñoz", ((Cajero)DBDefinition.Cajeros.Todos[1]).Nombre);

            // Sin impresora la descarga falla; al volver, los medios de pago llegan todos
            DBDefinition mpagos = DBDefinition.MPagos;
            // Moving the folder away takes the printer out. The finally block puts it back even if
            // the assert fails, so later tests still have a printer.
            Directory.Move(Impresora.Memoria, Impresora.Memoria + ".fuera");
            try
            {
                Assert.ThrowsAny<IOException>(() => mpagos.Todos);
            }
            finally
            {
                Directory.Move(Impresora.Memoria + ".fuera", Impresora.Memoria);
            }
            // This needs a fresh read after the failed one, so the failure must not be kept as an
            // empty table.
            Assert.Equal(MPagoTipo.T_Credito, ((MPago)mpagos.Todos[1]).Tipo);
            Assert.True(((Rubro)DBDefinition.Rubros.Todos[1]).Balanza);
        }

        [Fact]
        public void Save_EscribeElRegistroEnLaMemoria()
        {
            Cajero ana = (Cajero)DBDefinition.Cajeros.Todos[1];
            ana.Clave = 4321;
            ana.Supervisor = true;
            // Modified is set by hand here, and Save is expected to clear it.
            ana.Modified = true;

            DBDefinition.Cajeros.Save(ana);

            // The fields are code, name, clave, and supervisor written as t.
            Assert.Contains("2,Ana Muñoz,4321,t", Impresora.Tabla("cajero"));
            Assert.False(ana.Modified);

            Cajero supervisor = (Cajero)DBDefinition.Cajeros.Todos[0];
            supervisor.Nombre = "Pérez, Juan \"Supervisor\"";
            DBDefinition.Cajeros.Save(supervisor);
            Cajero leido = (Cajero)DBDefinition.Cajeros.Serializer.Get(Impresora.Tabla("cajero")[1]);
            Assert.Equal(supervisor.Nombre, leido.Nombre);
            Assert.Equal(1234, leido.Clave);
        }

        [Fact]
        public void AddNew_PideLaClaveSiguienteALaImpresora()
        {
            // In the stub, the new key is the highest key in mpago.txt plus one. With records up
            // to 3 that gives 4, and a line holding only "4" is appended.
            BaseEntity nuevo = DBDefinition.MPagos.AddNew();

            Assert.Equal(4, nuevo.Codigo);
            Assert.Equal("Cobro nro 4", nuevo.Nombre);
            Assert.True(nuevo.Modified);
            Assert.Equal("4", Impresora.Tabla("mpago").Last());
        }

        [Fact]
        public void Remove_BorraDeLaMemoria_YElQueFaltaLlegaAReportError()
        {
            // Only the code is needed to find the record to remove.
            Cliente maria = new Cliente { Codigo = 3 };

            DBDefinition.Clientes.Remove(maria);
            Assert.DoesNotContain(Impresora.Tabla("cliente"), linea => linea.StartsWith("3,"));
            Assert.Empty(Impresora.Errores);

            // The second removal finds no record 3. The stub's error must reach ReportError
            // exactly once instead of being thrown.
            DBDefinition.Clientes.Remove(maria);
            Assert.Equal(new[] { "No existe el registro 3" }, Impresora.Errores);
        }

        /// <summary>
        /// Under the usual CUIT mod-11 check with weights 5,4,3,2,7,6,5,4,3,2, the digits
        /// 3071234567 sum to 142. 142 mod 11 is 10, so the check digit is 11 - 10 = 1. That makes
        /// ...-2 fail and 30712345671 pass.
        /// </summary>
        [Theory]
        [InlineData(CliTipoResp.Inscripto, CliTipoDoc.DNI, "28123456", "El documento debe ser CUIT")]
        [InlineData(CliTipoResp.Inscripto, CliTipoDoc.Cuit, "30-71234567-2", "CUIT/CUIL Invalido")]
        [InlineData(CliTipoResp.ConsFinal, CliTipoDoc.DNI, "999999", "Numero de documento invalido")]
        [InlineData(CliTipoResp.Monotributo, CliTipoDoc.Cuit, "30712345671", null)]
        public void Cliente_Validate(CliTipoResp responsabilidad, CliTipoDoc tipo, string numero, string mensaje)
        {
            Cliente cliente = new Cliente { Responsabilidad = responsabilidad, TipoDocum = tipo, NumeroDocum = numero };

            Assert.Equal(mensaje, cliente.Validate());
        }

        // Los conversores como los toma la grilla de propiedades
        static TypeConverter Conversor<T>(string propiedad)
        {
            // This gives the converter named by the property's TypeConverter attribute, the same
            // one the grid uses.
            return TypeDescriptor.GetProperties(typeof(T))[propiedad].Converter;
        }

        [Fact]
        public void IvaConverter_NombraLasTasasDeLaImpresora()
        {
            TypeConverter iva = Conversor<Plu>("TasaIva");

            Assert.Equal(new[] { "Exento", "21%", "10.5%", "27%", "10%" }, iva.GetStandardValues().Cast<string>());
            // As these asserts expect, the codes are 1-based positions in the printer's rate list
            // 21,10.5,27,0,10: 2 is 10.5, 3 is 27 and 5 is 10.
            Assert.Equal("10.5%", iva.ConvertToString(2));
            Assert.Equal(3, iva.ConvertFromString("27%"));
            Assert.Equal(5, iva.ConvertFromString("10%"));
        }

        [Fact]
        public void RubroConverter_NombraLosRubrosDeLaImpresora()
        {
            TypeConverter rubro = Conversor<Plu>("Rubro");

            Assert.Contains("2- Fiambrería", rubro.GetStandardValues().Cast<string>());
            Assert.Equal("2- Fiambrería", rubro.ConvertToString(2));
            // A code with no matching rubro gives "[Invalido]" instead of an error.
            Assert.Equal("[Invalido]", rubro.ConvertToString(99));
            Assert.Equal(3, rubro.ConvertFromString("3- Panadería"));
        }

        [Fact]
        public void SiNoNumberYCuitConverter()
        {
            Assert.Equal("Si", Conversor<Plu>("AlPeso").ConvertToString(true));
            Assert.Equal(false, Conversor<Plu>("AlPeso").ConvertFromString("No"));
            // The price converter accepts a comma on input but writes a point.
            Assert.Equal(12.5m, Conversor<Plu>("Precio").ConvertFromString("12,5"));
            Assert.Equal("12.5", Conversor<Plu>("Precio").ConvertToString(12.5m));
            Assert.Equal("20-12345678-6", Conversor<Cliente>("NumeroDocum").ConvertToString("20123456786"));
            Assert.Equal("20123456786", Conversor<Cliente>("NumeroDocum").ConvertFromString("20-12345678-6"));
            // With 8 digits, CuitConverter leaves the value unformatted.
            Assert.Equal("28123456", Conversor<Cliente>("NumeroDocum").ConvertToString("28123456"));
        }
    }
}
