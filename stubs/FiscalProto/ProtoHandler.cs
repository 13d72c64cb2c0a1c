// Stand-in for the fiscal printer (a device) and its protocol library (FiscalProto), which can't be had.
// The printer's memory is the folder named by TargetBag.Puerto: plu.txt, cliente.txt, cajero.txt, mpago.txt
// and rubro.txt hold the table's structure on their first line and one record a line after it, its key in
// the first field; iva.txt holds the IVA rates. Each change is written back at once. A file named poco_papel
// in the folder means the paper is low.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace FiscalProto
{
    public class TargetBag
    {
        public string Puerto { get; set; }
    }

    public enum FileID { Plus, Clientes, Cajeros, MPagos, Rubros }

    public class ProtoHandler : IDisposable
    {
        readonly TargetBag bag;

        public List<string> Log = new List<string>();
        public Action<bool> LowPaper;
        public string LastError { get; private set; }

        internal Memoria Memoria { get { return new Memoria(bag.Puerto); } }

        public ProtoHandler(TargetBag bag)
        {
            this.bag = bag;
        }

        public MOutput ExchangePacket(CMD_Generic cmd)
        {
            string paquete;
            SHelper.ToHexaCommand(cmd, out paquete);
            Log.Add(paquete);

            MOutput salida = cmd.OutputObject;
            if (!Directory.Exists(bag.Puerto))
            {
                salida.ErrorCodeInt = 1;
                salida.ErrorCode = "No hay impresora en " + bag.Puerto;
                Log.Add(salida.ErrorCode);
                return null;
            }

            try
            {
                cmd.Ejecutar(Memoria);
                Log.Add("OK");
            }
            catch (InvalidOperationException ex)
            {
                salida.ErrorCodeInt = 1;
                salida.ErrorCode = ex.Message;
                Log.Add(ex.Message);
            }

            if (LowPaper != null)
                LowPaper(File.Exists(Path.Combine(bag.Puerto, "poco_papel")));
            return salida;
        }

        public bool ExchangePacket(string paquete)
        {
            CMD_Generic cmd = SHelper.FromHexaCommand(paquete);
            if (cmd == null)
            {
                LastError = "Paquete ilegible: " + paquete;
                return false;
            }

            ExchangePacket(cmd);
            LastError = cmd.OutputObject.ErrorCode;
            return cmd.OutputObject.ErrorCodeInt == 0;
        }

        public void Dispose()
        {
        }
    }

    public static class SHelper
    {
        const char Separador = '\x1c';

        // El paquete: el nombre del comando y los valores de su Input, en hexadecimal
        public static void ToHexaCommand(CMD_Generic cmd, out string paquete)
        {
            object input = cmd.GetType().GetField("Input").GetValue(cmd);
            List<string> partes = new List<string> { cmd.GetType().Name };
            foreach (FieldInfo campo in input.GetType().GetFields())
                partes.Add(Convert.ToString(campo.GetValue(input), CultureInfo.InvariantCulture));

            byte[] bytes = Encoding.UTF8.GetBytes(string.Join(Separador.ToString(), partes));
            paquete = BitConverter.ToString(bytes).Replace("-", "");
        }

        // null cuando el paquete no se puede leer
        internal static CMD_Generic FromHexaCommand(string paquete)
        {
            if (paquete.Length % 2 != 0)
                return null;
            try
            {
                byte[] bytes = new byte[paquete.Length / 2];
                for (int i = 0; i < bytes.Length; i++)
                    bytes[i] = byte.Parse(paquete.Substring(2 * i, 2), NumberStyles.AllowHexSpecifier);

                string[] partes = Encoding.UTF8.GetString(bytes).Split(Separador);
                Type tipo = typeof(Bases_de_Datos).GetNestedType(partes[0]);
                CMD_Generic cmd = (CMD_Generic)Activator.CreateInstance(tipo);
                object input = tipo.GetField("Input").GetValue(cmd);
                FieldInfo[] campos = input.GetType().GetFields();
                for (int i = 0; i < campos.Length; i++)
                {
                    Type t = campos[i].FieldType;
                    campos[i].SetValue(input, t.IsEnum ? Enum.Parse(t, partes[i + 1]) : Convert.ChangeType(partes[i + 1], t, CultureInfo.InvariantCulture));
                }
                return cmd;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public class DBDownloader
    {
        static readonly string[] tablas = { "plu", "cliente", "cajero", "mpago", "rubro" };
        readonly ProtoHandler ph;

        public DBDownloader(ProtoHandler ph)
        {
            this.ph = ph;
        }

        public string Do(FileID tabla)
        {
            return string.Join("\n", ph.Memoria.Leer(tablas[(int)tabla]).Skip(1));
        }
    }

    public static class Tools
    {
        static readonly int[] pesos = { 5, 4, 3, 2, 7, 6, 5, 4, 3, 2 };

        public static bool ValidateCuit(string cuit)
        {
            string digitos = (cuit ?? "").Replace("-", "");
            if (digitos.Length != 11 || !digitos.All(c => c >= '0' && c <= '9'))
                return false;

            int suma = 0;
            for (int i = 0; i < 10; i++)
                suma += (digitos[i] - '0') * pesos[i];
            return (11 - suma % 11) % 11 == digitos[10] - '0';
        }
    }

    // La memoria de la impresora
    internal class Memoria
    {
        readonly string carpeta;

        public Memoria(string carpeta)
        {
            this.carpeta = carpeta;
        }

        string Archivo(string tabla)
        {
            return Path.Combine(carpeta, tabla.ToLower() + ".txt");
        }

        public List<string> Leer(string tabla)
        {
            return File.ReadAllLines(Archivo(tabla), Encoding.UTF8).ToList();
        }

        public static int Clave(string registro)
        {
            return int.Parse(registro.Split(',')[0], CultureInfo.InvariantCulture);
        }

        public int Nuevo(string tabla)
        {
            List<string> lineas = Leer(tabla);
            int clave = lineas.Skip(1).Select(Clave).DefaultIfEmpty(0).Max() + 1;
            lineas.Add(clave.ToString(CultureInfo.InvariantCulture));
            File.WriteAllLines(Archivo(tabla), lineas);
            return clave;
        }

        // registro null: lo borra
        public void Reemplazar(string tabla, int clave, string registro)
        {
            List<string> lineas = Leer(tabla);
            int i = lineas.FindIndex(1, linea => Clave(linea) == clave);
            if (i < 0)
                throw new InvalidOperationException("No existe el registro " + clave);

            if (registro == null)
                lineas.RemoveAt(i);
            else
                lineas[i] = registro;
            File.WriteAllLines(Archivo(tabla), lineas);
        }
    }
}
