/*
 * Fetches the device's Iva rate table on the first read of Ivas and keeps it for all later
 * callers; Proto must be set before that read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MKinderLink
{
    public static class GenTablas
    {
        public static KinderLink.AsyncProtoHandler Proto { get; set; }

        static object locker = new object();
        static List<double> ivas = null;
        public static List<double> Ivas
        {
            get
            {
                lock (locker)
                {
                    if (ivas == null)
                    {
                        FiscalProto.Bases_de_Datos.CMD_DBTabla p = new FiscalProto.Bases_de_Datos.CMD_DBTabla();
                        p.Input.Tabla = FiscalProto.Bases_de_Datos.DBT_Tabla.Iva;
                        Proto.ExecuteSync(p);
                        ivas = new List<double>();
                        // A null reply falls back to the single rate 21. Parsing uses the
                        // invariant culture, so "10.5,21" yields 10.5 and 21, but a space or an
                        // empty entry makes Parse throw.
                        foreach (string sz in (p.Output.datos ?? "21").Split(','))
                        {
                            ivas.Add(double.Parse(sz, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture));
                        }

                    }

                }
                return ivas;
            }
        }
    }
}
