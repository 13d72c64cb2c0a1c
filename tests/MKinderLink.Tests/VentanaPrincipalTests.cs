/*
 * Drives the main window through its named controls. The test picks table 4 (rubros), adds a
 * record, renames it, saves it and deletes it, then checks rubro.txt and that no error was
 * reported.
 */
using System.Windows.Forms;
using MKinderLink.Entities;
using Xunit;

namespace MKinderLink.Tests
{
    public class VentanaPrincipalTests
    {
        [Fact]
        public void Rubros_NuevoGuardarYBorrar()
        {
            Impresora.Errores.Clear();
            using (VentanaPrincipal ventana = new VentanaPrincipal())
            {
                ventana.Show();
                ((ComboBox)ventana.Controls.Find("tablas", true)[0]).SelectedIndex = 4;

                ((Button)ventana.Controls.Find("nuevo", true)[0]).PerformClick();
                // The new record is expected to show up as the grid's selected object.
                Rubro nuevo = (Rubro)((PropertyGrid)ventana.Controls.Find("propiedades", true)[0]).SelectedObject;
                nuevo.Nombre = "Verdulería";
                ((Button)ventana.Controls.Find("guardar", true)[0]).PerformClick();
                // A new Rubro keeps Balanza false, so GetField writes "f".
                Assert.Contains(nuevo.Codigo + ",Verdulería,f", Impresora.Tabla("rubro"));

                ((Button)ventana.Controls.Find("borrar", true)[0]).PerformClick();
                Assert.DoesNotContain(Impresora.Tabla("rubro"), linea => linea.StartsWith(nuevo.Codigo + ","));
                Assert.Empty(Impresora.Errores);
            }
        }
    }
}
