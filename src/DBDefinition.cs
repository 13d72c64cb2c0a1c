using FiscalProto;
using MKinderLink.Entities;
using System;
using System.Collections;
namespace MKinderLink
{
    public class DBDefinition
    {
        /// <summary>
        /// Shared by every instance and used by the constructor, so it must be assigned before any
        /// table property is first read, or the constructor's ExecuteSync call throws on null.
        /// </summary>
        public static KinderLink.AsyncProtoHandler Proto { get; set; }

        public static DBDefinition Plus
        {
            get
            {
                // Built on first read and reused afterwards; that first read costs a device round
                // trip inside the constructor.
                return plus ?? (plus = new DBDefinition(FiscalProto.FileID.Plus));
            }
        }

        public static DBDefinition Clientes
        {
            get
            {
                return clientes ?? (clientes = new DBDefinition(FiscalProto.FileID.Clientes));
            }
        }

        public static DBDefinition Cajeros
        {
            get
            {
                return cajeros ?? (cajeros = new DBDefinition(FiscalProto.FileID.Cajeros));
            }
        }

        public static DBDefinition MPagos
        {
            get
            {
                return mpagos ?? (mpagos = new DBDefinition(FiscalProto.FileID.MPagos));
            }
        }
        public static DBDefinition Rubros
        {
            get
            {
                return rubros ?? (rubros = new DBDefinition(FiscalProto.FileID.Rubros));
            }
        }

        public FileID DBType { get; private set; }

        public int RecordCount { get { return Todos.Count; } }
        public string Structure { get; private set; }

        public Entities.Serializer Serializer { get; private set; }
        private static DBDefinition plus, clientes, cajeros, mpagos, rubros;

        private DBDefinition(FileID dbt)
        {
            DBType = dbt;
            FiscalProto.Bases_de_Datos.CMD_DBInfo nfo = new FiscalProto.Bases_de_Datos.CMD_DBInfo();

            // Only these five tables are accepted; any other FileID throws before a command is
            // sent.
            switch (dbt)
            {
                case FileID.Plus:
                    nfo.Input.Tabla = Bases_de_Datos.DBI_Tabla.Plu;
                    break;
                case FileID.Clientes:
                    nfo.Input.Tabla = Bases_de_Datos.DBI_Tabla.Cliente;
                    break;
                case FileID.Cajeros:
                    nfo.Input.Tabla = Bases_de_Datos.DBI_Tabla.Cajero;
                    break;
                case FileID.Rubros:
                    nfo.Input.Tabla = Bases_de_Datos.DBI_Tabla.Rubro;
                    break;
                case FileID.MPagos:
                    nfo.Input.Tabla = Bases_de_Datos.DBI_Tabla.Mpago;
                    break;
                default:
                    throw new NotImplementedException();
            }

            // Runs synchronously so that Structure is already filled in when the Serializer is
            // built from it.
            Proto.ExecuteSync(nfo);

            Structure = nfo.Output.estructura;
            Serializer = new Serializer(dbt, Structure);
        }

        public void Save(BaseEntity data)
        {
            Bases_de_Datos.CMD_DBUpdate p = new Bases_de_Datos.CMD_DBUpdate();

            // Unlike the other methods, an unknown DBType makes Save return quietly, sending
            // nothing and leaving Modified as it was.
            switch (DBType)
            {
                case FileID.Plus:
                    p.Input.Tabla = Bases_de_Datos.DBU_Tabla.Plu;
                    break;
                case FileID.Clientes:
                    p.Input.Tabla = Bases_de_Datos.DBU_Tabla.Cliente;
                    break;
                case FileID.Cajeros:
                    p.Input.Tabla = Bases_de_Datos.DBU_Tabla.Cajero;
                    break;
                case FileID.Rubros:
                    p.Input.Tabla = Bases_de_Datos.DBU_Tabla.Rubro;
                    break;
                case FileID.MPagos:
                    p.Input.Tabla = Bases_de_Datos.DBU_Tabla.Mpago;
                    break;
                default:
                    return;
            }

            p.Input.Data = Serializer.Set(data);
            Proto.ExecuteSync(p);

            // Reached only if ExecuteSync returns; if it throws, the entity stays marked as
            // modified.
            data.Modified = false;
        }

        private ArrayList todos;

        public ArrayList Todos
        {
            get
            {
                lock (locker)
                {
                    // The download runs once per instance under the lock. Later reads return the
                    // same cached list, which Save, AddNew and Remove do not update.
                    if (todos == null)
                    {
                        ArrayList lista = new ArrayList();
                        // The downloaded text holds one record per line. For example, "a\nb\n"
                        // splits into "a", "b" and "", and the length check skips the empty last
                        // element.
                        string[] regs = new DBDownloader(Proto.Proto).Do(DBType).Split('\n');
                        foreach (string sz in regs)
                        {
                            if (sz.Length > 0)
                            {
                                lista.Add(Serializer.Get(sz));
                            }
                        }
                        todos = lista;
                    }
                }
                return todos;
            }
        }
        object locker = new object();

        public Entities.BaseEntity AddNew()
        {
            Bases_de_Datos.CMD_DBNewRecord p = new Bases_de_Datos.CMD_DBNewRecord();

            BaseEntity data;
            switch (DBType)
            {
                case FileID.Plus:
                    p.Input.Tabla = Bases_de_Datos.DBNR_Tabla.Plu;
                    data = new Plu
                    {
                        Nombre = "Plu nro "
                    };
                    break;
                case FileID.Clientes:
                    p.Input.Tabla = Bases_de_Datos.DBNR_Tabla.Cliente;
                    data = new Cliente
                    {
                        Nombre = "Cliente nro "
                    };
                    break;
                case FileID.Cajeros:
                    p.Input.Tabla = Bases_de_Datos.DBNR_Tabla.Cajero;
                    data = new Cajero
                    {
                        Nombre = "Cajero nro "
                    };
                    break;
                case FileID.Rubros:
                    p.Input.Tabla = Bases_de_Datos.DBNR_Tabla.Rubro;
                    data = new Rubro
                    {
                        Nombre = "Rubro nro "
                    };
                    break;
                case FileID.MPagos:
                    p.Input.Tabla = Bases_de_Datos.DBNR_Tabla.Mpago;
                    data = new MPago
                    {
                        Nombre = "Cobro nro "
                    };
                    break;
                default:
                    throw new NotImplementedException();
            }

            // The device chooses the new record's key, so Codigo is only known after this call.
            Proto.ExecuteSync(p);

            data.Codigo = p.Output.key;
            // For a Plu whose key is 5, the name becomes "Plu nro 5".
            data.Nombre += data.Codigo.ToString();

            // The name built here has not been sent to the device; a later Save sends it and
            // clears this flag.
            data.Modified = true;
            return data;
        }

        public void Remove(Entities.BaseEntity entity)
        {
            Bases_de_Datos.CMD_DBDelete p = new Bases_de_Datos.CMD_DBDelete();
            switch (DBType)
            {
                case FileID.Plus:
                    p.Input.Tabla = Bases_de_Datos.DBD_Tabla.Plu;
                    break;
                case FileID.Clientes:
                    p.Input.Tabla = Bases_de_Datos.DBD_Tabla.Cliente;
                    break;
                case FileID.Cajeros:
                    p.Input.Tabla = Bases_de_Datos.DBD_Tabla.Cajero;
                    break;
                case FileID.Rubros:
                    p.Input.Tabla = Bases_de_Datos.DBD_Tabla.Rubro;
                    break;
                case FileID.MPagos:
                    p.Input.Tabla = Bases_de_Datos.DBD_Tabla.Mpago;
                    break;
                default:
                    throw new NotImplementedException();
            }
            p.Input.Key = entity.Codigo;
            Proto.ExecuteSync(p);
        }
    }
}
