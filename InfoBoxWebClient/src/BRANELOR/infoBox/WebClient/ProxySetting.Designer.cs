using System.Drawing;

namespace BRANELOR.infoBox.WebClient {
    public partial class ProxySetting {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button btnPrxyAbbr;

        private System.Windows.Forms.Button btnPrxySave;

        private System.Windows.Forms.CheckBox checkBoxDefaultProxy;

        private System.Windows.Forms.TextBox textBoxProxyAdress;

        private System.Windows.Forms.ComboBox comboBoxModus;
        private System.Windows.Forms.ComboBox comboBoxType;

        private System.Windows.Forms.Label lblProxyAdress;
        private System.Windows.Forms.Label lblModus;
        private System.Windows.Forms.Label lblType;

        private System.Windows.Forms.GroupBox groupBoxProxy;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProxySetting));
            this.btnPrxyAbbr = new System.Windows.Forms.Button();
            this.btnPrxySave = new System.Windows.Forms.Button();
            this.checkBoxDefaultProxy = new System.Windows.Forms.CheckBox();
            this.textBoxProxyAdress = new System.Windows.Forms.TextBox();
            this.comboBoxModus = new System.Windows.Forms.ComboBox();
            this.comboBoxType = new System.Windows.Forms.ComboBox();
            this.lblProxyAdress = new System.Windows.Forms.Label();
            this.lblModus = new System.Windows.Forms.Label();
            this.lblType = new System.Windows.Forms.Label();
            this.groupBoxProxy = new System.Windows.Forms.GroupBox();
            this.groupBoxProxy.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnPrxyAbbr
            // 
            this.btnPrxyAbbr.Location = new System.Drawing.Point(211, 140);
            this.btnPrxyAbbr.Name = "btnPrxyAbbr";
            this.btnPrxyAbbr.Size = new System.Drawing.Size(75, 23);
            this.btnPrxyAbbr.TabIndex = 0;
            this.btnPrxyAbbr.Text = "Abbrechen";
            this.btnPrxyAbbr.UseVisualStyleBackColor = true;
            this.btnPrxyAbbr.Click += new System.EventHandler(this.btnPrxyAbbr_Click);
            // 
            // btnPrxySave
            // 
            this.btnPrxySave.Location = new System.Drawing.Point(130, 140);
            this.btnPrxySave.Name = "btnPrxySave";
            this.btnPrxySave.Size = new System.Drawing.Size(75, 23);
            this.btnPrxySave.TabIndex = 1;
            this.btnPrxySave.Text = "Speichern";
            this.btnPrxySave.UseVisualStyleBackColor = true;
            this.btnPrxySave.Click += new System.EventHandler(this.btnPrxySave_Click);
            // 
            // checkBoxDefaultProxy
            // 
            this.checkBoxDefaultProxy.AutoSize = true;
            this.checkBoxDefaultProxy.Location = new System.Drawing.Point(147, 104);
            this.checkBoxDefaultProxy.Name = "checkBoxDefaultProxy";
            this.checkBoxDefaultProxy.Size = new System.Drawing.Size(121, 17);
            this.checkBoxDefaultProxy.TabIndex = 2;
            this.checkBoxDefaultProxy.Text = "Standard WebProxy";
            this.checkBoxDefaultProxy.UseVisualStyleBackColor = true;
            // 
            // textBoxProxyAdress
            // 
            this.textBoxProxyAdress.Location = new System.Drawing.Point(93, 20);
            this.textBoxProxyAdress.Name = "textBoxProxyAdress";
            this.textBoxProxyAdress.Size = new System.Drawing.Size(172, 20);
            this.textBoxProxyAdress.TabIndex = 3;
            this.textBoxProxyAdress.TextChanged += new System.EventHandler(this.textBoxProxyAdress_TextChanged);
            // 
            // comboBoxModus
            // 
            this.comboBoxModus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxModus.FormattingEnabled = true;
            this.comboBoxModus.Location = new System.Drawing.Point(93, 46);
            this.comboBoxModus.Name = "comboBoxModus";
            this.comboBoxModus.Size = new System.Drawing.Size(172, 21);
            this.comboBoxModus.TabIndex = 4;
            this.comboBoxModus.SelectionChangeCommitted += new System.EventHandler(this.comboBoxModus_SelectionChangeCommitted);
            // 
            // comboBoxType
            // 
            this.comboBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxType.FormattingEnabled = true;
            this.comboBoxType.Location = new System.Drawing.Point(93, 73);
            this.comboBoxType.Name = "comboBoxType";
            this.comboBoxType.Size = new System.Drawing.Size(172, 21);
            this.comboBoxType.TabIndex = 5;
            this.comboBoxType.SelectionChangeCommitted += new System.EventHandler(this.comboBoxType_SelectionChangeCommitted);
            // 
            // lblProxyAdress
            // 
            this.lblProxyAdress.AutoSize = true;
            this.lblProxyAdress.Location = new System.Drawing.Point(6, 24);
            this.lblProxyAdress.Name = "lblProxyAdress";
            this.lblProxyAdress.Size = new System.Drawing.Size(74, 13);
            this.lblProxyAdress.TabIndex = 6;
            this.lblProxyAdress.Text = "Proxy Adresse";
            // 
            // lblModus
            // 
            this.lblModus.AutoSize = true;
            this.lblModus.Location = new System.Drawing.Point(6, 49);
            this.lblModus.Name = "lblModus";
            this.lblModus.Size = new System.Drawing.Size(39, 13);
            this.lblModus.TabIndex = 7;
            this.lblModus.Text = "Modus";
            // 
            // lblType
            // 
            this.lblType.AutoSize = true;
            this.lblType.Location = new System.Drawing.Point(6, 76);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(81, 13);
            this.lblType.TabIndex = 8;
            this.lblType.Text = "Credential Type";
            // 
            // groupBoxProxy
            // 
            this.groupBoxProxy.Controls.Add(this.comboBoxType);
            this.groupBoxProxy.Controls.Add(this.lblType);
            this.groupBoxProxy.Controls.Add(this.lblModus);
            this.groupBoxProxy.Controls.Add(this.lblProxyAdress);
            this.groupBoxProxy.Controls.Add(this.checkBoxDefaultProxy);
            this.groupBoxProxy.Controls.Add(this.textBoxProxyAdress);
            this.groupBoxProxy.Controls.Add(this.comboBoxModus);
            this.groupBoxProxy.Location = new System.Drawing.Point(12, 5);
            this.groupBoxProxy.Name = "groupBoxProxy";
            this.groupBoxProxy.Size = new System.Drawing.Size(274, 129);
            this.groupBoxProxy.TabIndex = 9;
            this.groupBoxProxy.TabStop = false;
            // 
            // form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(293, 171);
            this.Controls.Add(this.groupBoxProxy);
            this.Controls.Add(this.btnPrxySave);
            this.Controls.Add(this.btnPrxyAbbr);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProxySetting";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Proxy Konfiguration";
            this.groupBoxProxy.ResumeLayout(false);
            this.groupBoxProxy.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
