/*
 * A fixed-size dialog that shows one environment variable's name and value and writes them back
 * for one target. Callers set variableName, target and attribute before showing it. On load it
 * fills the boxes from those fields, and OK sets the variable from the boxes and closes.
 */
using System;
using System.Windows.Forms;

namespace EnvironmentEditor
{
    public class VariableEditDialog : Form
    {
        private System.Windows.Forms.TextBox txt_name;
        private System.Windows.Forms.TextBox txt_value;
        private System.Windows.Forms.Button btn_ok;
        public string variableName;
        public EnvironmentVariableTarget target;
        public string attribute;

        private void InitializeComponent()
        {
            this.txt_name = new System.Windows.Forms.TextBox();
            this.txt_value = new System.Windows.Forms.TextBox();
            this.btn_ok = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txt_name
            // 
            this.txt_name.Location = new System.Drawing.Point(12, 12);
            this.txt_name.Name = "txt_name";
            this.txt_name.Size = new System.Drawing.Size(360, 19);
            this.txt_name.TabIndex = 0;
            // 
            // txt_value
            // 
            this.txt_value.Location = new System.Drawing.Point(12, 40);
            this.txt_value.Name = "txt_value";
            this.txt_value.Size = new System.Drawing.Size(360, 19);
            this.txt_value.TabIndex = 1;
            // 
            // btn_ok
            // 
            this.btn_ok.Location = new System.Drawing.Point(308, 68);
            this.btn_ok.Name = "btn_ok";
            this.btn_ok.Size = new System.Drawing.Size(64, 24);
            this.btn_ok.TabIndex = 2;
            this.btn_ok.Text = "OK";
            this.btn_ok.UseVisualStyleBackColor = true;
            this.btn_ok.Click += new System.EventHandler(this.btn_ok_Click);
            // 
            // VariableEditDialog
            // 
            this.AcceptButton = this.btn_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 104);
            this.Controls.Add(this.txt_name);
            this.Controls.Add(this.txt_value);
            this.Controls.Add(this.btn_ok);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VariableEditDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.VariableEditDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public VariableEditDialog()
        {
            InitializeComponent();
        }
        private void VariableEditDialog_Load(object sender, EventArgs e)
        {
            this.Text = attribute;
            txt_name.Text = variableName;
            // With no name there is nothing to look up, so the value box stays blank.
            if (String.IsNullOrEmpty(variableName)) return;
            txt_value.Text = Environment.GetEnvironmentVariable(variableName, target);
        }
        private void btn_ok_Click(object sender, EventArgs e)
        {
            // An empty name sets nothing and leaves the dialog open.
            if (String.IsNullOrEmpty(txt_name.Text)) return;
            // An empty value box removes the variable, which is how SetEnvironmentVariable treats
            // an empty value.
            Environment.SetEnvironmentVariable(txt_name.Text, txt_value.Text, target);
            this.Close();
        }
    }
}
