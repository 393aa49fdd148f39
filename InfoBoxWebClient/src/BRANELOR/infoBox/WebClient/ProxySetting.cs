/*
 * A dialog that edits the proxy values held in InfoBoxWebClientConfig. The constructor binds both
 * combo boxes to the config's option lists and preloads the stored values. Editing the address or
 * either combo sets frmChanged. Save writes the values back, saves the config and restarts the
 * application, but only after the user confirms. Declining or cancelling closes the dialog.
 */
using System;
using System.Windows.Forms;
using Tordelor.InfoBoxWebClient.Helpers.Tools;

namespace BRANELOR.infoBox.WebClient {
    public partial class ProxySetting : Form {
        /// <summary>
        /// The client settings the proxy values are read from and saved to.
        /// </summary>
        private InfoBoxWebClientConfig form;
        /// <summary>
        /// Set by the change handlers of the address box and the two combo boxes. The checkbox is
        /// not tracked here; Save compares its state with the stored value instead.
        /// </summary>
        private bool frmChanged;
        public ProxySetting(InfoBoxWebClientConfig f) {
            InitializeComponent();
            this.form = f;
            // The data sources are assigned before SelectedItem below, so the stored strings can
            // be selected from the bound lists.
            this.comboBoxModus.DataSource = form.ProxyTransportTypeList;
            this.comboBoxType.DataSource = form.ProxyCredentialTypeList;

            //Setzte die Konfigurationswerte
            if(form.ProxyUseDefault)
                checkBoxDefaultProxy.CheckState = CheckState.Checked;

            textBoxProxyAdress.Text = form.ProxyAdress;
            comboBoxModus.SelectedItem = form.ProxyTransportMode;
            comboBoxType.SelectedItem = form.ProxyCredentialType;


        }
        private bool defaultPrxyBool() {
            if(checkBoxDefaultProxy.CheckState==CheckState.Checked)
                return true;
            else
                return false;
        }

        private void btnPrxyAbbr_Click(object sender, EventArgs e) {
            // Disposing the form closes it without writing anything to the config.
            this.Dispose(true);
        }

        private void btnPrxySave_Click(object sender, EventArgs e) {
            string proxyAdress = textBoxProxyAdress.Text;
            // If nothing changed, Save does nothing and the dialog stays open.
            if(frmChanged || form.ProxyUseDefault != defaultPrxyBool()) {
                DialogResult d = MessageBox.Show("Achtung ! Sobald Sie die Proxy-Einstellungen verändern, muss das Programm neu gestartet werden. Änderung sichern und das Programm neu starten ?", "Speichern...", MessageBoxButtons.YesNo);
                if(d == DialogResult.Yes) {
                    
                    if(!string.IsNullOrEmpty(proxyAdress)&& !proxyAdress.StartsWith("http://") && !proxyAdress.StartsWith("https://")) {
                        proxyAdress = "http://"+proxyAdress;
                    }

                    form.ProxyAdress = proxyAdress;
                    form.ProxyTransportMode = (string)comboBoxModus.SelectedItem;
                    form.ProxyCredentialType = (string)comboBoxType.SelectedItem;
                    form.ProxyUseDefault = defaultPrxyBool();
                    form.SaveConfig();
                    // Writes a closing banner to the log before Application.Restart ends the
                    // running process.
                    ClientToolbox.Logger.Info(prepareFormatedLogLine("Programmende", '=', 80, 15)+"\n");
                    Application.Restart();
                }
                else {
                    this.Dispose(true);
                }
            }
            
        }
        private void textBoxProxyAdress_TextChanged(object sender, EventArgs e) {
            frmChanged = true;
        }

        private void comboBoxModus_SelectionChangeCommitted(object sender, EventArgs e) {
            frmChanged = true;
        }

        private void comboBoxType_SelectionChangeCommitted(object sender, EventArgs e) {
            frmChanged = true;
        }

        private string prepareFormatedLogLine(string outputString, char fillChar = '#', int length = 80, int leadLength = 15) {
            //Berechnet eine Überschrift für eine Logging Kopfzeile
            string _outputString = "";

                _outputString += " " + outputString + " ";
                // Worked example: " Programmende " is 14 characters, so padding to 15 + 14 = 29
                // puts 15 '=' in front of it.
                _outputString = _outputString.PadLeft(leadLength + _outputString.Length, fillChar);
                // Continuing the example: the line is then filled with '=' up to 80 characters.
                // Text longer than length - leadLength is not cut and comes out longer than 80.
                _outputString = _outputString.PadRight(length, fillChar);

            return _outputString;
        }
    }
}
