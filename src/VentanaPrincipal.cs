using System;
using System.Windows.Forms;
using MKinderLink.Entities;

namespace MKinderLink
{
    public class VentanaPrincipal : Form
    {
        /// <summary>
        /// Indexed by the combo box's SelectedIndex, so this order must match the names added to
        /// tablas. The lambdas delay reading each DBDefinition property until that table is chosen.
        /// </summary>
        private static readonly Func<DBDefinition>[] definiciones =
        {
            () => DBDefinition.Plus, () => DBDefinition.Clientes, () => DBDefinition.Cajeros, () => DBDefinition.MPagos, () => DBDefinition.Rubros
        };

        private DBDefinition tabla;
        private ComboBox tablas = new ComboBox { Name = "tablas", DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        private ListView lista = new ListView { Name = "lista", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
        private PropertyGrid propiedades = new PropertyGrid { Name = "propiedades", Dock = DockStyle.Fill };
        private ToolStripStatusLabel registros = new ToolStripStatusLabel { Spring = true, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        private ToolStripStatusLabel papel = new ToolStripStatusLabel();

        public string Papel { set { this.papel.Text = value; } }

        public VentanaPrincipal()
        {
            this.Text = "MKinderLink";
            this.Size = new System.Drawing.Size(900, 600);

            this.tablas.Items.AddRange(new object[] { "Plus", "Clientes", "Cajeros", "Medios de Pago", "Rubros" });
            this.tablas.SelectedIndexChanged += (s, e) => { this.tabla = definiciones[this.tablas.SelectedIndex](); this.Listar(null); };

            FlowLayoutPanel botones = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            botones.Controls.Add(this.tablas);
            botones.Controls.Add(this.Boton("nuevo", "Nuevo", this.Nuevo));
            botones.Controls.Add(this.Boton("guardar", "Guardar", this.Guardar));
            botones.Controls.Add(this.Boton("borrar", "Borrar", this.Borrar));

            this.lista.Columns.Add("Código", 70);
            this.lista.Columns.Add("Nombre", 220);
            this.lista.Columns.Add("Observaciones", 160);
            this.lista.SelectedIndexChanged += (s, e) => this.propiedades.SelectedObject = this.Seleccionado;
            // Flags the edited entity so that Guardar validates and saves it.
            this.propiedades.PropertyValueChanged += (s, e) => ((BaseEntity)this.propiedades.SelectedObject).Modified = true;

            SplitContainer division = new SplitContainer { Dock = DockStyle.Fill };
            division.Panel1.Controls.Add(this.lista);
            division.Panel2.Controls.Add(this.propiedades);

            StatusStrip estado = new StatusStrip();
            estado.Items.Add(this.registros);
            estado.Items.Add(this.papel);

            // WinForms docks the last-added control first, so the fill-docked division is placed
            // last and gets only the space the buttons and status strip leave.
            this.Controls.Add(division);
            this.Controls.Add(botones);
            this.Controls.Add(estado);
            division.SplitterDistance = 460;
            // Setting the index fires SelectedIndexChanged, which loads the first table; tabla is
            // null until then.
            this.Load += (s, e) => this.tablas.SelectedIndex = 0;
        }

        private Button Boton(string nombre, string texto, Action accion)
        {
            Button boton = new Button { Name = nombre, Text = texto, AutoSize = true };
            boton.Click += (s, e) => accion();
            return boton;
        }

        private BaseEntity Seleccionado
        {
            get { return this.lista.SelectedItems.Count > 0 ? (BaseEntity)this.lista.SelectedItems[0].Tag : null; }
        }

        private void Listar(BaseEntity seleccion)
        {
            this.lista.BeginUpdate();
            this.lista.Items.Clear();
            foreach (BaseEntity registro in this.tabla.Todos)
            {
                ListViewItem item = this.lista.Items.Add(registro.Codigo.ToString());
                item.SubItems.Add(registro.Nombre);
                item.SubItems.Add(registro.Observaciones);
                item.Tag = registro;
                if (registro == seleccion)
                {
                    item.Selected = true;
                    item.EnsureVisible();
                }
            }
            this.lista.EndUpdate();
            this.propiedades.SelectedObject = seleccion;
            this.registros.Text = string.Format("{0} registros", this.tabla.RecordCount);
        }

        private void Nuevo()
        {
            BaseEntity nuevo = this.tabla.AddNew();
            this.tabla.Todos.Add(nuevo);
            this.Listar(nuevo);
        }

        private void Guardar()
        {
            // Holds the last record that fails validation so it ends up selected for correction;
            // otherwise the current selection stays. Failed records keep their Modified flag and
            // are tried again on the next save.
            BaseEntity invalido = null;
            foreach (BaseEntity registro in this.tabla.Todos)
            {
                if (!registro.Modified)
                    continue;

                // A null message means the record is valid; any text is shown and that record is
                // not saved.
                string mensaje = registro.Validate();
                if (mensaje == null)
                    this.tabla.Save(registro);
                else
                {
                    MessageBox.Show(mensaje, registro.Nombre, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    invalido = registro;
                }
            }
            this.Listar(invalido ?? this.Seleccionado);
        }

        private void Borrar()
        {
            BaseEntity registro = this.Seleccionado;
            if (registro == null)
                return;

            this.tabla.Remove(registro);
            this.tabla.Todos.Remove(registro);
            this.Listar(null);
        }
    }
}
