// Stand-in for the fiscal printer's protocol library (FiscalProto), which can't be had: the commands
// of the Bases_de_Datos group that MKinderLink sends, run by the stand-in printer on its memory (ProtoHandler.cs).
namespace FiscalProto
{
    public class MOutput
    {
        public int ErrorCodeInt { get; set; }
        public string ErrorCode { get; set; }
    }

    public abstract class CMD_Generic
    {
        public abstract MOutput OutputObject { get; }

        // Lo que hace la impresora con el comando; InvalidOperationException cuando lo rechaza
        internal abstract void Ejecutar(Memoria memoria);
    }

    public abstract class CMD_Generic<TInput, TOutput> : CMD_Generic
        where TInput : new()
        where TOutput : MOutput, new()
    {
        public TInput Input = new TInput();
        public TOutput Output = new TOutput();

        public override MOutput OutputObject { get { return Output; } }
    }

    public static class Bases_de_Datos
    {
        public enum DBI_Tabla { Plu, Cliente, Cajero, Rubro, Mpago }
        public enum DBNR_Tabla { Plu, Cliente, Cajero, Rubro, Mpago }
        public enum DBU_Tabla { Plu, Cliente, Cajero, Rubro, Mpago }
        public enum DBD_Tabla { Plu, Cliente, Cajero, Rubro, Mpago }
        public enum DBT_Tabla { Iva }

        public class CMD_DBInfo : CMD_Generic<CMD_DBInfo.Entrada, CMD_DBInfo.Salida>
        {
            public class Entrada { public DBI_Tabla Tabla; }
            public class Salida : MOutput { public string estructura; }

            internal override void Ejecutar(Memoria memoria)
            {
                Output.estructura = memoria.Leer(Input.Tabla.ToString())[0];
            }
        }

        public class CMD_DBNewRecord : CMD_Generic<CMD_DBNewRecord.Entrada, CMD_DBNewRecord.Salida>
        {
            public class Entrada { public DBNR_Tabla Tabla; }
            public class Salida : MOutput { public int key; }

            internal override void Ejecutar(Memoria memoria)
            {
                Output.key = memoria.Nuevo(Input.Tabla.ToString());
            }
        }

        public class CMD_DBUpdate : CMD_Generic<CMD_DBUpdate.Entrada, MOutput>
        {
            public class Entrada { public DBU_Tabla Tabla; public string Data; }

            internal override void Ejecutar(Memoria memoria)
            {
                memoria.Reemplazar(Input.Tabla.ToString(), Memoria.Clave(Input.Data), Input.Data);
            }
        }

        public class CMD_DBDelete : CMD_Generic<CMD_DBDelete.Entrada, MOutput>
        {
            public class Entrada { public DBD_Tabla Tabla; public int Key; }

            internal override void Ejecutar(Memoria memoria)
            {
                memoria.Reemplazar(Input.Tabla.ToString(), Input.Key, null);
            }
        }

        public class CMD_DBTabla : CMD_Generic<CMD_DBTabla.Entrada, CMD_DBTabla.Salida>
        {
            public class Entrada { public DBT_Tabla Tabla; }
            public class Salida : MOutput { public string datos; }

            internal override void Ejecutar(Memoria memoria)
            {
                Output.datos = memoria.Leer(Input.Tabla.ToString())[0];
            }
        }
    }
}
