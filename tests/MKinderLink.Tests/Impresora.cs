/*
 * Builds the one printer that all tests share. It copies the memoria folder from the test output
 * into a new temp folder, opens an AsyncProtoHandler on it, collects ReportError messages in
 * Errores, and hooks the handler into DBDefinition and GenTablas. Tests run one at a time because
 * they all share this state and these files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FiscalProto;
using KinderLink;
using MKinderLink;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MKinderLink.Tests
{
    // La impresora de las pruebas: una copia de stubs/memoria, unida al programa como la une Program.Main
    static class Impresora
    {
        /// <summary>
        /// The Guid gives each run its own folder, so tests that write records never change the
        /// source copies.
        /// </summary>
        public static readonly string Memoria = Path.Combine(Path.GetTempPath(), "mkinderlink-" + Guid.NewGuid().ToString("N"));
        public static readonly List<string> Errores = new List<string>();
        public static readonly AsyncProtoHandler Proto;

        static Impresora()
        {
            Directory.CreateDirectory(Memoria);
            foreach (string archivo in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "memoria")))
                File.Copy(archivo, Path.Combine(Memoria, Path.GetFileName(archivo)));

            Proto = new AsyncProtoHandler(new TargetBag { Puerto = Memoria });
            Proto.ReportError = Errores.Add;
            DBDefinition.Proto = Proto;
            GenTablas.Proto = Proto;
        }

        public static string[] Tabla(string nombre)
        {
            // Returns every line of the file, including the first line, which holds the table
            // structure.
            return File.ReadAllLines(Path.Combine(Memoria, nombre + ".txt"));
        }
    }
}
