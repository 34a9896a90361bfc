/*
 * Shows the environment variables of a chosen scope in a read-only grid and lets the user edit,
 * add or delete them through dialogs. The target combo picks the EnvironmentVariableTarget via
 * GetTargetType, and changing it calls refreshForm, which refills both the variable combo and the
 * grid. Choosing a variable calls updateEnvironmentVariable, which narrows the grid to that
 * variable. A right-click stores its cell event in m_data; the context-menu handlers read that row
 * later and then reload the grid for the current combo choice.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EnvironmentEditor
{
    public class EnvironmentVariablesForm : Form
    {
        /// <summary>
        /// Owns the context menu strip, so disposing it in Dispose also releases the menu.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView grid;
        private System.Windows.Forms.Button refresh;
        private System.Windows.Forms.ComboBox EnvironmentVariables;
        private System.Windows.Forms.Button btn_exit;
        private System.Windows.Forms.ComboBox EnvironmentTargetList;
        private System.Windows.Forms.Button btn_open;
        private System.Windows.Forms.ContextMenuStrip ContextMenuStrip_;
        private System.Windows.Forms.ToolStripMenuItem changeEnvironmentalVariablesasNoneToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem changeEnvironmentalVariablesasValueToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteEnvironmentalVariablesToolStripMenuItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn keyColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn valueColumn;
        /// <summary>
        /// Last right-click event on a value cell. The menu handlers read its RowIndex, so it must
        /// be set before any of them runs; it stays null until the first such click.
        /// </summary>
        private DataGridViewCellMouseEventArgs m_data;

        /// <summary>
        /// Key/value pair used as a combo item. ToString returns Value, so the combos display Value
        /// and SelectedItem.ToString() yields it.
        /// </summary>
        public class EnvironmentEntry
        {
            private string m_key = string.Empty;
            private string m_value = string.Empty;

            public EnvironmentEntry(string key, string value) { m_key = key; m_value = value; }
            public override string ToString() { return m_value; }

            public string Key
            {
                get { return m_key; }
                set { m_key = value; }
            }
            public string Value
            {
                get { return m_value; }
                set { m_value = value; }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnvironmentVariablesForm));
            this.grid = new System.Windows.Forms.DataGridView();
            this.keyColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.valueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ContextMenuStrip_ = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.changeEnvironmentalVariablesasValueToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.changeEnvironmentalVariablesasNoneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteEnvironmentalVariablesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refresh = new System.Windows.Forms.Button();
            this.EnvironmentVariables = new System.Windows.Forms.ComboBox();
            this.btn_exit = new System.Windows.Forms.Button();
            this.EnvironmentTargetList = new System.Windows.Forms.ComboBox();
            this.btn_open = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.ContextMenuStrip_.SuspendLayout();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToOrderColumns = true;
            this.grid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.keyColumn,
            this.valueColumn});
            this.grid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.grid.Location = new System.Drawing.Point(17, 12);
            this.grid.MultiSelect = false;
            this.grid.Name = TextHelper.GetText("");
            this.grid.ReadOnly = true;
            this.grid.RowHeadersWidth = 24;
            this.grid.RowTemplate.Height = 23;
            this.grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grid.Size = new System.Drawing.Size(543, 310);
            this.grid.TabIndex = 0;
            this.grid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid_CellDoubleClick);
            this.grid.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.grid_CellMouseDown);
            // 
            // keyColumn
            // 
            this.keyColumn.FillWeight = 138F;
            this.keyColumn.Frozen = true;
            this.keyColumn.HeaderText = TextHelper.GetText("");
            this.keyColumn.Name = TextHelper.GetText("");
            this.keyColumn.ReadOnly = true;
            this.keyColumn.ToolTipText = TextHelper.GetText("");
            this.keyColumn.Width = 132;
            // 
            // valueColumn
            // 
            this.valueColumn.FillWeight = 128F;
            this.valueColumn.HeaderText = TextHelper.GetText("");
            this.valueColumn.Name = TextHelper.GetText("");
            this.valueColumn.ReadOnly = true;
            this.valueColumn.ToolTipText = TextHelper.GetText("");
            this.valueColumn.Width = 90;
            // 
            // ContextMenuStrip_
            // 
            this.ContextMenuStrip_.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.changeEnvironmentalVariablesasNoneToolStripMenuItem,
            this.changeEnvironmentalVariablesasValueToolStripMenuItem,
            this.deleteEnvironmentalVariablesToolStripMenuItem});
            this.ContextMenuStrip_.Name = TextHelper.GetText("");
            this.ContextMenuStrip_.ShowImageMargin = false;
            this.ContextMenuStrip_.Size = new System.Drawing.Size(214, 70);
            // 
            // changeEnvironmentalVariablesasValueToolStripMenuItem
            // 
            this.changeEnvironmentalVariablesasValueToolStripMenuItem.Name = TextHelper.GetText("");
            this.changeEnvironmentalVariablesasValueToolStripMenuItem.Size = new System.Drawing.Size(213, 22);
            this.changeEnvironmentalVariablesasValueToolStripMenuItem.Text = TextHelper.GetText("");
            this.changeEnvironmentalVariablesasValueToolStripMenuItem.Click += new System.EventHandler(this.changeEnvironmentalVariablesasValueToolStripMenuItem_Click);
            // 
            // changeEnvironmentalVariablesasNoneToolStripMenuItem
            // 
            this.changeEnvironmentalVariablesasNoneToolStripMenuItem.Name = TextHelper.GetText("");
            this.changeEnvironmentalVariablesasNoneToolStripMenuItem.Size = new System.Drawing.Size(213, 22);
            this.changeEnvironmentalVariablesasNoneToolStripMenuItem.Text = TextHelper.GetText("");
            this.changeEnvironmentalVariablesasNoneToolStripMenuItem.Click += new System.EventHandler(this.changeEnvironmentalVariablesasNoneToolStripMenuItem_Click);
            // 
            // deleteEnvironmentalVariablesToolStripMenuItem
            // 
            this.deleteEnvironmentalVariablesToolStripMenuItem.Name = TextHelper.GetText("");
            this.deleteEnvironmentalVariablesToolStripMenuItem.Size = new System.Drawing.Size(213, 22);
            this.deleteEnvironmentalVariablesToolStripMenuItem.Text = TextHelper.GetText("");
            this.deleteEnvironmentalVariablesToolStripMenuItem.Click += new System.EventHandler(this.deleteEnvironmentalVariablesToolStripMenuItem_Click);
            // 
            // refresh
            // 
            this.refresh.Location = new System.Drawing.Point(581, 51);
            this.refresh.Name = TextHelper.GetText("");
            this.refresh.Size = new System.Drawing.Size(121, 24);
            this.refresh.TabIndex = 1;
            this.refresh.Text = TextHelper.GetText("");
            this.refresh.UseVisualStyleBackColor = true;
            this.refresh.Click += new System.EventHandler(this.refresh_Click);
            // 
            // EnvironmentVariables
            // 
            this.EnvironmentVariables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.EnvironmentVariables.FormattingEnabled = true;
            this.EnvironmentVariables.Location = new System.Drawing.Point(566, 97);
            this.EnvironmentVariables.Name = TextHelper.GetText("");
            this.EnvironmentVariables.Size = new System.Drawing.Size(136, 20);
            this.EnvironmentVariables.Sorted = true;
            this.EnvironmentVariables.TabIndex = 3;
            this.EnvironmentVariables.SelectedIndexChanged += new System.EventHandler(this.EnvironmentVariables_SelectedIndexChanged);
            // 
            // btn_exit
            // 
            this.btn_exit.Location = new System.Drawing.Point(638, 298);
            this.btn_exit.Name = TextHelper.GetText("");
            this.btn_exit.Size = new System.Drawing.Size(64, 24);
            this.btn_exit.TabIndex = 4;
            this.btn_exit.Text = TextHelper.GetText("");
            this.btn_exit.UseVisualStyleBackColor = true;
            this.btn_exit.Click += new System.EventHandler(this.btn_exit_Click);
            // 
            // EnvironmentTargetList
            // 
            this.EnvironmentTargetList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.EnvironmentTargetList.Location = new System.Drawing.Point(566, 12);
            this.EnvironmentTargetList.Name = TextHelper.GetText("");
            this.EnvironmentTargetList.Size = new System.Drawing.Size(136, 20);
            this.EnvironmentTargetList.TabIndex = 5;
            this.EnvironmentTargetList.SelectedIndexChanged += new System.EventHandler(this.EnvironmentTargetList_SelectedIndexChanged);
            // 
            // btn_open
            // 
            this.btn_open.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_open.Location = new System.Drawing.Point(566, 298);
            this.btn_open.Name = TextHelper.GetText("");
            this.btn_open.Size = new System.Drawing.Size(64, 24);
            this.btn_open.TabIndex = 6;
            this.btn_open.Text = TextHelper.GetText("");
            this.btn_open.UseVisualStyleBackColor = true;
            this.btn_open.Click += new System.EventHandler(this.btn_open_Click);
            // 
            // EnvironmentVariablesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(714, 335);
            this.Controls.Add(this.EnvironmentTargetList);
            this.Controls.Add(this.btn_open);
            this.Controls.Add(this.btn_exit);
            this.Controls.Add(this.EnvironmentVariables);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.refresh);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(TextHelper.GetText(""))));
            this.MaximizeBox = false;
            this.Name = TextHelper.GetText("");
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = TextHelper.GetText("");
            this.Load += new System.EventHandler(this.Main_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ContextMenuStrip_.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public EnvironmentVariablesForm()
        {
            InitializeComponent();
            // Setting SelectedIndex below fires EnvironmentTargetList_SelectedIndexChanged,
            // because that handler is already attached in InitializeComponent. This means
            // refreshForm first runs during construction, and Main_Load runs it again.
            EnvironmentTargetList.Items.Add(new EnvironmentEntry(TextHelper.GetText("@\u00198 \u000e0\u001b\u0002 \v?U&\u001f;\u0001!U&I2\u0004"), TextHelper.GetText("P\u00020 |\u0019*\u00012\u001f")));
            // Inserted at index 0, so it becomes the default selection. Its key is the same
            // literal GetTargetType maps to Process.
            EnvironmentTargetList.Items.Insert(0, new EnvironmentEntry(TextHelper.GetText("q%00=>.)?H\u0006&/<)>>;'/?0"), TextHelper.GetText("\u0010?Q)M=%+M\u0004")));
            EnvironmentTargetList.DisplayMember = TextHelper.GetText("T\u0010(");
            EnvironmentTargetList.ValueMember = TextHelper.GetText("1\u001f\u001e");
            EnvironmentTargetList.SelectedIndex = 0;
        }
        /// <summary>
        /// Ends the whole application, not only this form.
        /// </summary>
        private void btn_exit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }
        private void Main_Load(object sender, EventArgs e)
        {
            refreshForm();
            if (EnvironmentVariables.Items.Count > 0)
                EnvironmentVariables.SelectedIndex = 0;
        }

        private void refresh_Click(object sender, EventArgs e)
        {
            refreshForm();
            if (EnvironmentVariables.Items.Count > 0)
                EnvironmentVariables.SelectedIndex = 0;
        }
        /// <summary>
        /// Maps the selected target entry's key to a scope. Any key that matches none of the three
        /// literals, including the other entry added in the constructor, falls back to User.
        /// </summary>
        private EnvironmentVariableTarget GetTargetType() 
        {
            String key = ((EnvironmentEntry)EnvironmentTargetList.SelectedItem).Key;

            if (key == TextHelper.GetText("q%00=>.)?H\u0006&/<)>>;'/?0")) return EnvironmentVariableTarget.Process;
            if (key == TextHelper.GetText("\u0003$ =<")) return EnvironmentVariableTarget.User;
            if (key == TextHelper.GetText("I,\u0019:9")) return EnvironmentVariableTarget.Machine;
            return EnvironmentVariableTarget.User;    
        }

        private void EnvironmentVariables_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateEnvironmentVariable(EnvironmentVariables.SelectedItem.ToString());
        }
        private void EnvironmentTargetList_SelectedIndexChanged(object sender, EventArgs e)
        {
            refreshForm();
            if (EnvironmentVariables.Items.Count > 0)
                EnvironmentVariables.SelectedIndex = 0;
        }
        private void refreshForm() 
        {
            String key = ((EnvironmentEntry)EnvironmentTargetList.SelectedItem).Key;
            // An empty key leaves the combo and grid as they were.
            if (String.IsNullOrEmpty(key)) return;

            EnvironmentVariables.Items.Clear();
            grid.Rows.Clear();
            // Both lists are cleared first so a scope change never mixes rows from two targets.
            foreach ( System.Collections.DictionaryEntry de in Environment.GetEnvironmentVariables(GetTargetType()))
            {
                // Key and value are swapped on purpose: the variable name becomes Value, so
                // ToString shows the name and updateEnvironmentVariable receives it.
                EnvironmentVariables.Items.Add(new EnvironmentEntry(de.Value.ToString(), de.Key.ToString()));
                grid.Rows.Add(de.Key, de.Value);
            }
            // Its Value is the same literal that updateEnvironmentVariable tests for, so selecting
            // this entry lists every variable.
            EnvironmentVariables.Items.Insert(0, new EnvironmentEntry(TextHelper.GetText("ZHH"), TextHelper.GetText("OL8O6B")));
        }
        /// <summary>
        /// Rebuilds the grid from the live environment rather than from the combo's cached values.
        /// For a single variable, it shows one row per ';'-separated part.
        /// </summary>
        private void updateEnvironmentVariable(String envvar) 
        {
            grid.Rows.Clear();

            if (envvar == TextHelper.GetText("OL8O6B")) 
            {
                foreach (System.Collections.DictionaryEntry de in Environment.GetEnvironmentVariables(GetTargetType()))
                {
                    grid.Rows.Add(de.Key, de.Value);
                }
            }
            else 
            {
                // Example: a value of "A;B" gives two rows, (name, "A") and (name, "B"). An unset
                // variable leaves the grid empty.
                string value = Environment.GetEnvironmentVariable(envvar, GetTargetType());
                if (value == null) return;
                foreach (String part in value.Split(';'))
                     grid.Rows.Add(envvar, part);
            }
        }
        private void grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores header clicks (-1) and the final row index.
            if (e.RowIndex == -1 || e.RowIndex >= grid.Rows.Count - 1 ) return;
            VariableEditDialog dialog = new VariableEditDialog();
            dialog.variableName = grid.Rows[e.RowIndex].Cells[0].Value.ToString();
            dialog.target  = GetTargetType();    
            dialog.attribute = TextHelper.GetText("8 ?O6BA4\u0012\u0016/?I6H");
            dialog.ShowDialog();
            dialog.Dispose();
            // Reloads with the current combo choice so the edit shows up.
            updateEnvironmentVariable(EnvironmentVariables.SelectedItem.ToString());
        }
        private void btn_open_Click(object sender, EventArgs e)
        {
            // The grid is not reloaded afterwards; the refresh button does that.
            AddVariableDialog dialog = new AddVariableDialog();
            dialog.ShowDialog();
            dialog.Dispose();
        }
        private void grid_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {

            // Only right-clicks on a data row outside the key column (index 0) open the menu. The
            // row is selected so the user sees which variable the menu acts on.
            if ((e.Button == MouseButtons.Right) && (e.RowIndex >= 0) && (e.ColumnIndex > 0))
            {
                grid.ClearSelection();
                grid.Rows[e.RowIndex].Selected = true;
                grid.CurrentCell = grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
                m_data = e;
                // Uses screen coordinates of the cursor, not the cell position.
                this.ContextMenuStrip_.Show((Control.MousePosition.X), (Control.MousePosition.Y));
            }
        }
        private void changeEnvironmentalVariablesasNoneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            changeEnvironmentalVariable(TextHelper.GetText("\u0003$ =<"));
        }
        private void changeEnvironmentalVariablesasValueToolStripMenuItem_Click(object sender, EventArgs e)
        {
            changeEnvironmentalVariable(TextHelper.GetText("l:/?H2>= "));
        }

        private void deleteEnvironmentalVariablesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Guards against using the menu before any right-click, against the header, and
            // against the final row.
            if (m_data == null) return;
            if (m_data.RowIndex == -1) return;
            if (m_data.RowIndex >= grid.Rows.Count - 1) return;

            string env_name = grid.Rows[m_data.RowIndex].Cells[0].Value.ToString();

            // Button2 makes No the default, so pressing Enter does not delete.
            DialogResult result = MessageBox.Show( 
                 TextHelper.GetText("B#&'<=&B#\u0003 )<h=)\u001c4)0&h=)\u0016%\u0015'\u0010\\")
               + env_name 
               + TextHelper.GetText("\u00128 B$ /)\u0016?\u0015)\u0010?&>=&#\u0016<&>#4\"'$%'$9\u0015 >1$\u0010?&>= B$/)#  =<)<\u00128 B$ 0#?%)#") 
               + env_name + TextHelper.GetText("?"), TextHelper.GetText("8?O6BE0&>&\u0015?<&91"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

            if (result == DialogResult.No)
                return;

            EnvironmentVariableTarget envt = GetTargetType();
            // The same target as the listing is used, so the variable is removed from the scope
            // the user is viewing.
            Environment.SetEnvironmentVariable(env_name, TextHelper.GetText(""), envt);

            // check if we really deleted it
            string str = Environment.GetEnvironmentVariable(env_name, envt);
            // If the variable can still be read, no message is shown and the grid is left
            // unchanged.
            if (str == null)
            {
                MessageBox.Show(TextHelper.GetText("=,7'^\u0002<+'9Rw"));
                // refresh the gui
                updateEnvironmentVariable(EnvironmentVariables.SelectedItem.ToString());
            }
        }

        private void changeEnvironmentalVariable(String _attribute)
        {
            // Relies on m_data having been set by grid_CellMouseDown.
            if (m_data.RowIndex == -1) return; // nothing has been selected
            if (m_data.RowIndex >= grid.Rows.Count - 1) return;

            VariableEditDialog dialog = new VariableEditDialog();
            dialog.target = GetTargetType();
            dialog.attribute = _attribute;
            // The "None" menu item passes this same literal, so only that path sends no variable
            // name. Every other attribute takes the name from column 0 of the clicked row.
            if (_attribute == TextHelper.GetText("\u0003$ =<"))
            {
                dialog.variableName = TextHelper.GetText("");
            }
            else
            {
                dialog.variableName = grid.Rows[m_data.RowIndex].Cells[0].Value.ToString();
            }

            dialog.ShowDialog();
            dialog.Dispose();
            updateEnvironmentVariable(EnvironmentVariables.SelectedItem.ToString());
        }
    }
}
