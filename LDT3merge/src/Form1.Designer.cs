namespace LDT3merge
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class Form1 : System.Windows.Forms.Form
    {

        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is not null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private global::System.ComponentModel.IContainer components;
        private global::System.Windows.Forms.Button _btnMerge;
        private global::System.Windows.Forms.StatusStrip _StatusStrip1;
        private global::System.Windows.Forms.MenuStrip _MenuStrip1;
        private global::System.Windows.Forms.ToolStripMenuItem _DateiToolStripMenuItem;
        private global::System.Windows.Forms.ToolStripMenuItem _BeendenToolStripMenuItem;
        private global::System.Windows.Forms.ToolStripMenuItem _ToolStripMenuItem1;
        private global::System.Windows.Forms.ToolStripMenuItem _InfoToolStripMenuItem;
        private global::System.Windows.Forms.Label _lblDatInfo;
        private global::System.Windows.Forms.ProgressBar _ProgressBar1;
        private global::System.Windows.Forms.Label _lblAnzahl;
        private global::System.Windows.Forms.Label _lblSeparator;
        private global::System.Windows.Forms.Label _lblAnzDat;
        private global::System.Windows.Forms.Label _lblfertig;
        private global::System.Windows.Forms.Button _btnWebClient;
        private global::System.Windows.Forms.Button _btnSchliessen;

        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            var resources = new global::System.ComponentModel.ComponentResourceManager(typeof(Form1));
            btnMerge = new global::System.Windows.Forms.Button();
            StatusStrip1 = new global::System.Windows.Forms.StatusStrip();
            MenuStrip1 = new global::System.Windows.Forms.MenuStrip();
            DateiToolStripMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            BeendenToolStripMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            ToolStripMenuItem1 = new global::System.Windows.Forms.ToolStripMenuItem();
            InfoToolStripMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            lblDatInfo = new global::System.Windows.Forms.Label();
            ProgressBar1 = new global::System.Windows.Forms.ProgressBar();
            lblAnzahl = new global::System.Windows.Forms.Label();
            lblSeparator = new global::System.Windows.Forms.Label();
            lblAnzDat = new global::System.Windows.Forms.Label();
            lblfertig = new global::System.Windows.Forms.Label();
            btnWebClient = new global::System.Windows.Forms.Button();
            btnSchliessen = new global::System.Windows.Forms.Button();
            MenuStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // btnMerge
            // 
            btnMerge.Enabled = false;
            btnMerge.Location = new global::System.Drawing.Point(121, 148);
            btnMerge.Name = "btnMerge";
            btnMerge.Size = new global::System.Drawing.Size(75, 23);
            btnMerge.TabIndex = 0;
            btnMerge.Text = "Bereitstellen";
            btnMerge.UseVisualStyleBackColor = true;
            // 
            // StatusStrip1
            // 
            StatusStrip1.Location = new global::System.Drawing.Point(0, 199);
            StatusStrip1.Name = "StatusStrip1";
            StatusStrip1.Size = new global::System.Drawing.Size(316, 22);
            StatusStrip1.TabIndex = 2;
            StatusStrip1.Text = "StatusStrip1";
            // 
            // MenuStrip1
            // 
            MenuStrip1.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] { DateiToolStripMenuItem, ToolStripMenuItem1 });
            MenuStrip1.Location = new global::System.Drawing.Point(0, 0);
            MenuStrip1.Name = "MenuStrip1";
            MenuStrip1.Size = new global::System.Drawing.Size(316, 24);
            MenuStrip1.TabIndex = 3;
            MenuStrip1.Text = "MenuStrip1";
            // 
            // DateiToolStripMenuItem
            // 
            DateiToolStripMenuItem.DropDownItems.AddRange(new global::System.Windows.Forms.ToolStripItem[] { BeendenToolStripMenuItem });
            DateiToolStripMenuItem.Name = "DateiToolStripMenuItem";
            DateiToolStripMenuItem.Size = new global::System.Drawing.Size(46, 20);
            DateiToolStripMenuItem.Text = "Datei";
            // 
            // BeendenToolStripMenuItem
            // 
            BeendenToolStripMenuItem.Name = "BeendenToolStripMenuItem";
            BeendenToolStripMenuItem.Size = new global::System.Drawing.Size(120, 22);
            BeendenToolStripMenuItem.Text = "Beenden";
            // 
            // ToolStripMenuItem1
            // 
            ToolStripMenuItem1.DropDownItems.AddRange(new global::System.Windows.Forms.ToolStripItem[] { InfoToolStripMenuItem });
            ToolStripMenuItem1.Name = "ToolStripMenuItem1";
            ToolStripMenuItem1.Size = new global::System.Drawing.Size(24, 20);
            ToolStripMenuItem1.Text = "?";
            // 
            // InfoToolStripMenuItem
            // 
            InfoToolStripMenuItem.Name = "InfoToolStripMenuItem";
            InfoToolStripMenuItem.Size = new global::System.Drawing.Size(95, 22);
            InfoToolStripMenuItem.Text = "Info";
            // 
            // lblDatInfo
            // 
            lblDatInfo.AutoSize = true;
            lblDatInfo.Location = new global::System.Drawing.Point(29, 56);
            lblDatInfo.Name = "lblDatInfo";
            lblDatInfo.Size = new global::System.Drawing.Size(130, 13);
            lblDatInfo.TabIndex = 5;
            lblDatInfo.Text = "Dateien zusammengefügt:";
            // 
            // ProgressBar1
            // 
            ProgressBar1.Location = new global::System.Drawing.Point(26, 83);
            ProgressBar1.Name = "ProgressBar1";
            ProgressBar1.Size = new global::System.Drawing.Size(265, 23);
            ProgressBar1.Style = global::System.Windows.Forms.ProgressBarStyle.Continuous;
            ProgressBar1.TabIndex = 7;
            // 
            // lblAnzahl
            // 
            lblAnzahl.Anchor = (global::System.Windows.Forms.AnchorStyles)(global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Right);
            lblAnzahl.Location = new global::System.Drawing.Point(156, 56);
            lblAnzahl.Name = "lblAnzahl";
            lblAnzahl.Size = new global::System.Drawing.Size(25, 13);
            lblAnzahl.TabIndex = 8;
            lblAnzahl.Text = "0";
            lblAnzahl.TextAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblSeparator
            // 
            lblSeparator.AutoSize = true;
            lblSeparator.Location = new global::System.Drawing.Point(178, 56);
            lblSeparator.Name = "lblSeparator";
            lblSeparator.Size = new global::System.Drawing.Size(12, 13);
            lblSeparator.TabIndex = 9;
            lblSeparator.Text = "/";
            // 
            // lblAnzDat
            // 
            lblAnzDat.Location = new global::System.Drawing.Point(187, 55);
            lblAnzDat.Name = "lblAnzDat";
            lblAnzDat.Size = new global::System.Drawing.Size(32, 14);
            lblAnzDat.TabIndex = 10;
            lblAnzDat.Text = "0";
            lblAnzDat.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblfertig
            // 
            lblfertig.AutoSize = true;
            lblfertig.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 9.75f, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, 0);
            lblfertig.Location = new global::System.Drawing.Point(225, 54);
            lblfertig.Name = "lblfertig";
            lblfertig.Size = new global::System.Drawing.Size(47, 16);
            lblfertig.TabIndex = 11;
            lblfertig.Text = "fertig!";
            lblfertig.Visible = false;
            // 
            // btnWebClient
            // 
            btnWebClient.Location = new global::System.Drawing.Point(26, 148);
            btnWebClient.Name = "btnWebClient";
            btnWebClient.Size = new global::System.Drawing.Size(75, 23);
            btnWebClient.TabIndex = 12;
            btnWebClient.Text = "Abruf";
            btnWebClient.UseVisualStyleBackColor = true;
            // 
            // btnSchliessen
            // 
            btnSchliessen.Location = new global::System.Drawing.Point(216, 148);
            btnSchliessen.Name = "btnSchliessen";
            btnSchliessen.Size = new global::System.Drawing.Size(75, 23);
            btnSchliessen.TabIndex = 13;
            btnSchliessen.Text = "Schließen";
            btnSchliessen.UseVisualStyleBackColor = true;
            // 
            // Form1
            // 
            AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new global::System.Drawing.Size(316, 221);
            Controls.Add(btnSchliessen);
            Controls.Add(btnWebClient);
            Controls.Add(lblfertig);
            Controls.Add(lblAnzDat);
            Controls.Add(lblSeparator);
            Controls.Add(lblAnzahl);
            Controls.Add(ProgressBar1);
            Controls.Add(lblDatInfo);
            Controls.Add(StatusStrip1);
            Controls.Add(MenuStrip1);
            Controls.Add(btnMerge);
            FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
            Icon = (global::System.Drawing.Icon)resources.GetObject("$this.Icon");
            MainMenuStrip = MenuStrip1;
            MaximizeBox = false;
            Name = "Form1";
            Text = "LDT3 merge";
            MenuStrip1.ResumeLayout(false);
            MenuStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        internal virtual global::System.Windows.Forms.Button btnMerge
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _btnMerge;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler handler = btnMerge_Click;
                if (_btnMerge is not null)
                {
                    _btnMerge.Click -= handler;
                }

                _btnMerge = value;
                if (_btnMerge is not null)
                {
                    _btnMerge.Click += handler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.StatusStrip StatusStrip1
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _StatusStrip1;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _StatusStrip1 = value;
            }
        }

        internal virtual global::System.Windows.Forms.MenuStrip MenuStrip1
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _MenuStrip1;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _MenuStrip1 = value;
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripMenuItem DateiToolStripMenuItem
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _DateiToolStripMenuItem;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _DateiToolStripMenuItem = value;
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripMenuItem BeendenToolStripMenuItem
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _BeendenToolStripMenuItem;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler handler = BeendenToolStripMenuItem_Click;
                if (_BeendenToolStripMenuItem is not null)
                {
                    _BeendenToolStripMenuItem.Click -= handler;
                }

                _BeendenToolStripMenuItem = value;
                if (_BeendenToolStripMenuItem is not null)
                {
                    _BeendenToolStripMenuItem.Click += handler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem1
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _ToolStripMenuItem1;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripMenuItem1 = value;
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripMenuItem InfoToolStripMenuItem
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _InfoToolStripMenuItem;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler handler = InfoToolStripMenuItem_Click;
                if (_InfoToolStripMenuItem is not null)
                {
                    _InfoToolStripMenuItem.Click -= handler;
                }

                _InfoToolStripMenuItem = value;
                if (_InfoToolStripMenuItem is not null)
                {
                    _InfoToolStripMenuItem.Click += handler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.Label lblDatInfo
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _lblDatInfo;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lblDatInfo = value;
            }
        }

        internal virtual global::System.Windows.Forms.ProgressBar ProgressBar1
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _ProgressBar1;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _ProgressBar1 = value;
            }
        }

        internal virtual global::System.Windows.Forms.Label lblAnzahl
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _lblAnzahl;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lblAnzahl = value;
            }
        }

        internal virtual global::System.Windows.Forms.Label lblSeparator
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _lblSeparator;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lblSeparator = value;
            }
        }

        internal virtual global::System.Windows.Forms.Label lblAnzDat
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _lblAnzDat;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lblAnzDat = value;
            }
        }

        internal virtual global::System.Windows.Forms.Label lblfertig
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _lblfertig;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lblfertig = value;
            }
        }

        internal virtual global::System.Windows.Forms.Button btnWebClient
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _btnWebClient;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler handler = btnWebClient_ClickAsync;
                if (_btnWebClient is not null)
                {
                    _btnWebClient.Click -= handler;
                }

                _btnWebClient = value;
                if (_btnWebClient is not null)
                {
                    _btnWebClient.Click += handler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.Button btnSchliessen
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _btnSchliessen;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler handler = btnSchliessen_Click;
                if (_btnSchliessen is not null)
                {
                    _btnSchliessen.Click -= handler;
                }

                _btnSchliessen = value;
                if (_btnSchliessen is not null)
                {
                    _btnSchliessen.Click += handler;
                }
            }
        }
    }
}
