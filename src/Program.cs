/*
 * Starts the main window with one AsyncProtoHandler built from the port in args[0]. Its error,
 * busy-cursor and low-paper callbacks are wired into the UI, and DBDefinition and GenTablas share
 * the same handler. The handler is disposed once the window closes.
 */
using System;
using System.Windows.Forms;
using FiscalProto;
using KinderLink;

namespace MKinderLink
{
    static class Program
    {
        /// <summary>
        /// args[0]: el puerto de la impresora
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            using (AsyncProtoHandler proto = new AsyncProtoHandler(new TargetBag { Puerto = args[0] }))
            {
                proto.ReportError = msg => MessageBox.Show(msg, "MKinderLink", MessageBoxButtons.OK, MessageBoxIcon.Error);
                proto.StartProcessing = () => Cursor.Current = Cursors.WaitCursor;
                proto.EndProcessing = () => Cursor.Current = Cursors.Default;
                DBDefinition.Proto = proto;
                GenTablas.Proto = proto;

                VentanaPrincipal ventana = new VentanaPrincipal();
                // Set after the window is built because the callback writes to its status text:
                // true shows the warning and false clears it.
                proto.LowPaper = bajo => ventana.Papel = bajo ? "Poco papel" : "";
                Application.Run(ventana);
            }
        }
    }
}
