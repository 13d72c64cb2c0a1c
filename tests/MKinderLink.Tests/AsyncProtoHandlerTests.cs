/*
 * Tests AsyncProtoHandler over the shared test printer. The tests cover Dispatch with a callback,
 * Dispatch of a hex packet string, errors reaching ReportError, the masist.log trace and LowPaper
 * notifications. The commands run against the stub printer's files in Impresora.Memoria, so some
 * tests change state that other tests see.
 */
using System.Collections.Generic;
using System.IO;
using FiscalProto;
using KinderLink;
using Xunit;

namespace MKinderLink.Tests
{
    public class AsyncProtoHandlerTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this clears the shared static error list
        /// before every test.
        /// </summary>
        public AsyncProtoHandlerTests()
        {
            Impresora.Errores.Clear();
        }

        static Bases_de_Datos.CMD_DBInfo Info()
        {
            Bases_de_Datos.CMD_DBInfo info = new Bases_de_Datos.CMD_DBInfo();
            info.Input.Tabla = Bases_de_Datos.DBI_Tabla.Cajero;
            return info;
        }

        [Fact]
        public void Dispatch_EntregaLaRespuestaAlCallback()
        {
            Bases_de_Datos.CMD_DBTabla tabla = new Bases_de_Datos.CMD_DBTabla();
            tabla.Input.Tabla = Bases_de_Datos.DBT_Tabla.Iva;
            MOutput respuesta = null;

            // The assert reads respuesta as soon as Dispatch returns, so the test needs the
            // callback to have run by then.
            Impresora.Proto.Dispatch(tabla, r => respuesta = r);

            // The stub's CMD_DBTabla returns the first line of iva.txt from the copied memory.
            Assert.Equal("21,10.5,27,0,10", ((Bases_de_Datos.CMD_DBTabla.Salida)respuesta).datos);
        }

        [Fact]
        public void DispatchTexto_CorreElPaquete_YReportaElIlegible()
        {
            Bases_de_Datos.CMD_DBUpdate update = new Bases_de_Datos.CMD_DBUpdate();
            update.Input.Tabla = Bases_de_Datos.DBU_Tabla.Rubro;
            update.Input.Data = "1,Almacén y Despensa,f";
            string paquete;
            // This builds the same hex form that the string overload of
            // ProtoHandler.ExchangePacket parses back into a command.
            SHelper.ToHexaCommand(update, out paquete);

            Impresora.Proto.Dispatch(paquete);
            // The update replaces the rubro.txt line whose first field is 1.
            Assert.Contains("1,Almacén y Despensa,f", Impresora.Tabla("rubro"));
            Assert.Empty(Impresora.Errores);

            // This text is not hex, so the stub cannot read it, and exactly one error must reach
            // ReportError.
            Impresora.Proto.Dispatch("no es un paquete");
            Assert.Single(Impresora.Errores);
        }

        [Fact]
        public void SinImpresora_LlegaAReportError()
        {
            string error = null;
            // A folder that doesn't exist makes the stub answer with an error that names the path.
            // The using block disposes this separate handler.
            using (AsyncProtoHandler proto = new AsyncProtoHandler(new TargetBag { Puerto = Path.Combine(Impresora.Memoria, "no-existe") }))
            {
                proto.ReportError = e => error = e;
                proto.ExecuteSync(Info());
            }

            Assert.Contains("no-existe", error);
        }

        [Fact]
        public void LaTrazaVaAMasistLog()
        {
            Bases_de_Datos.CMD_DBInfo info = Info();
            string paquete;
            SHelper.ToHexaCommand(info, out paquete);
            // Deleting the log first leaves only this command's lines in it. The stub logs the
            // packet and then "OK" for a command that succeeds.
            File.Delete("masist.log");

            Impresora.Proto.ExecuteSync(info);

            Assert.Equal(new[] { paquete, "OK" }, File.ReadAllLines("masist.log"));
        }

        [Fact]
        public void LowPaper_ReportaElEstadoDelPapel()
        {
            List<bool> estados = new List<bool>();
            string pocoPapel = Path.Combine(Impresora.Memoria, "poco_papel");
            // LowPaper gets whether poco_papel exists after each command. The finally block
            // removes the file and the handler so later tests using the shared Proto are
            // unaffected.
            Impresora.Proto.LowPaper = estados.Add;
            try
            {
                Impresora.Proto.ExecuteSync(Info());
                File.WriteAllText(pocoPapel, "");
                Impresora.Proto.ExecuteSync(Info());
            }
            finally
            {
                File.Delete(pocoPapel);
                Impresora.Proto.LowPaper = null;
            }

            // The first call runs without the file and the second runs with it.
            Assert.Equal(new[] { false, true }, estados);
        }
    }
}
