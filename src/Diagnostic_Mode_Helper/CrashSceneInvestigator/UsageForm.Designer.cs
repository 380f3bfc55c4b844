namespace CrashSceneInvestigator
{
	partial class UsageForm
	{
		private System.ComponentModel.IContainer components = null;

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UsageForm));
			this.introLabel = new System.Windows.Forms.Label();
			this.commandLineLabel = new System.Windows.Forms.Label();
			this.productLabel = new System.Windows.Forms.Label();
			this.productDescriptionLabel = new System.Windows.Forms.Label();
			this.diagnosticModeLabel = new System.Windows.Forms.Label();
			this.diagnosticModeDescriptionLabel = new System.Windows.Forms.Label();
			this.regPathLabel = new System.Windows.Forms.Label();
			this.regPathDescriptionLabel = new System.Windows.Forms.Label();
			this.eventsLabel = new System.Windows.Forms.Label();
			this.eventsDescriptionLabel = new System.Windows.Forms.Label();
			this.helpLabel = new System.Windows.Forms.Label();
			this.helpDescriptionLabel = new System.Windows.Forms.Label();
			this.closeButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// introLabel
			// 
			this.introLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.introLabel.Location = new System.Drawing.Point(13, 13);
			this.introLabel.Name = "introLabel";
			this.introLabel.Size = new System.Drawing.Size(506, 26);
			this.introLabel.TabIndex = 0;
			this.introLabel.Text = "Product version and description goes here.";
			// 
			// commandLineLabel
			// 
			this.commandLineLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.commandLineLabel.Font = new System.Drawing.Font("Lucida Console", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.commandLineLabel.Location = new System.Drawing.Point(12, 43);
			this.commandLineLabel.Name = "commandLineLabel";
			this.commandLineLabel.Size = new System.Drawing.Size(507, 39);
			this.commandLineLabel.TabIndex = 1;
			this.commandLineLabel.Text = "    CSI [--product name] [--diagnostic] [--reg-path path] [--no-events]\r\nor  CSI [--help]";
			// 
			// productLabel
			// 
			this.productLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.productLabel.AutoSize = true;
			this.productLabel.Font = new System.Drawing.Font("Lucida Console", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.productLabel.Location = new System.Drawing.Point(27, 82);
			this.productLabel.Name = "productLabel";
			this.productLabel.Size = new System.Drawing.Size(68, 11);
			this.productLabel.TabIndex = 2;
			this.productLabel.Text = "--product";
			// 
			// productDescriptionLabel
			// 
			this.productDescriptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.productDescriptionLabel.Location = new System.Drawing.Point(122, 80);
			this.productDescriptionLabel.Name = "productDescriptionLabel";
			this.productDescriptionLabel.Size = new System.Drawing.Size(397, 13);
			this.productDescriptionLabel.TabIndex = 3;
			this.productDescriptionLabel.Text = "name is set as the name of the product (/p)";
			// 
			// diagnosticModeLabel
			// 
			this.diagnosticModeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.diagnosticModeLabel.AutoSize = true;
			this.diagnosticModeLabel.Font = new System.Drawing.Font("Lucida Console", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.diagnosticModeLabel.Location = new System.Drawing.Point(27, 104);
			this.diagnosticModeLabel.Name = "diagnosticModeLabel";
			this.diagnosticModeLabel.Size = new System.Drawing.Size(89, 11);
			this.diagnosticModeLabel.TabIndex = 4;
			this.diagnosticModeLabel.Text = "--diagnostic";
			// 
			// diagnosticModeDescriptionLabel
			// 
			this.diagnosticModeDescriptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.diagnosticModeDescriptionLabel.Location = new System.Drawing.Point(122, 102);
			this.diagnosticModeDescriptionLabel.Name = "diagnosticModeDescriptionLabel";
			this.diagnosticModeDescriptionLabel.Size = new System.Drawing.Size(397, 26);
			this.diagnosticModeDescriptionLabel.TabIndex = 5;
			this.diagnosticModeDescriptionLabel.Text = "Run in diagnostic mode (/d)\r\n\t\tRequires the product name to be set with --product";
			// 
			// regPathLabel
			// 
			this.regPathLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.regPathLabel.AutoSize = true;
			this.regPathLabel.Font = new System.Drawing.Font("Lucida Console", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.regPathLabel.Location = new System.Drawing.Point(27, 139);
			this.regPathLabel.Name = "regPathLabel";
			this.regPathLabel.Size = new System.Drawing.Size(75, 11);
			this.regPathLabel.TabIndex = 6;
			this.regPathLabel.Text = "--reg-path";
			// 
			// regPathDescriptionLabel
			// 
			this.regPathDescriptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.regPathDescriptionLabel.Location = new System.Drawing.Point(122, 137);
			this.regPathDescriptionLabel.Name = "regPathDescriptionLabel";
			this.regPathDescriptionLabel.Size = new System.Drawing.Size(397, 39);
			this.regPathDescriptionLabel.TabIndex = 7;
			this.regPathDescriptionLabel.Text = "Raise logging level while in diagnostic mode (/l)\r\npath is the registry path to the logging level value\r\nNo effect unless run in diagnostic mode with --diagnostic";
			// 
			// eventsLabel
			// 
			this.eventsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.eventsLabel.AutoSize = true;
			this.eventsLabel.Font = new System.Drawing.Font("Lucida Console", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.eventsLabel.Location = new System.Drawing.Point(27, 187);
			this.eventsLabel.Name = "eventsLabel";
			this.eventsLabel.Size = new System.Drawing.Size(82, 11);
			this.eventsLabel.TabIndex = 8;
			this.eventsLabel.Text = "--no-events";
			// 
			// eventsDescriptionLabel
			// 
			this.eventsDescriptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.eventsDescriptionLabel.Location = new System.Drawing.Point(122, 185);
			this.eventsDescriptionLabel.Name = "eventsDescriptionLabel";
			this.eventsDescriptionLabel.Size = new System.Drawing.Size(397, 13);
			this.eventsDescriptionLabel.TabIndex = 9;
			this.eventsDescriptionLabel.Text = "Do not collect Windows application log events (/-e)";
			// 
			// helpLabel
			// 
			this.helpLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.helpLabel.AutoSize = true;
			this.helpLabel.Font = new System.Drawing.Font("Lucida Console", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.helpLabel.Location = new System.Drawing.Point(27, 209);
			this.helpLabel.Name = "helpLabel";
			this.helpLabel.Size = new System.Drawing.Size(47, 11);
			this.helpLabel.TabIndex = 10;
			this.helpLabel.Text = "--help";
			// 
			// helpDescriptionLabel
			// 
			this.helpDescriptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.helpDescriptionLabel.Location = new System.Drawing.Point(122, 207);
			this.helpDescriptionLabel.Name = "helpDescriptionLabel";
			this.helpDescriptionLabel.Size = new System.Drawing.Size(397, 13);
			this.helpDescriptionLabel.TabIndex = 11;
			this.helpDescriptionLabel.Text = "Displays this message (/?)";
			// 
			// closeButton
			// 
			this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.closeButton.Location = new System.Drawing.Point(443, 254);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(75, 23);
			this.closeButton.TabIndex = 12;
			this.closeButton.Text = "&Close";
			this.closeButton.UseVisualStyleBackColor = true;
			// 
			// UsageForm
			// 
			this.AcceptButton = this.closeButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.closeButton;
			this.ClientSize = new System.Drawing.Size(531, 289);
			this.Controls.Add(this.closeButton);
			this.Controls.Add(this.regPathDescriptionLabel);
			this.Controls.Add(this.diagnosticModeDescriptionLabel);
			this.Controls.Add(this.helpDescriptionLabel);
			this.Controls.Add(this.eventsDescriptionLabel);
			this.Controls.Add(this.productDescriptionLabel);
			this.Controls.Add(this.regPathLabel);
			this.Controls.Add(this.diagnosticModeLabel);
			this.Controls.Add(this.helpLabel);
			this.Controls.Add(this.eventsLabel);
			this.Controls.Add(this.productLabel);
			this.Controls.Add(this.commandLineLabel);
			this.Controls.Add(this.introLabel);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UsageForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Diagnostic Mode Helper Command-line Usage";
			this.Load += new System.EventHandler(this.UsageForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label introLabel;
		private System.Windows.Forms.Label commandLineLabel;
		private System.Windows.Forms.Label productLabel;
		private System.Windows.Forms.Label productDescriptionLabel;
		private System.Windows.Forms.Label diagnosticModeLabel;
		private System.Windows.Forms.Label diagnosticModeDescriptionLabel;
		private System.Windows.Forms.Label regPathLabel;
		private System.Windows.Forms.Label regPathDescriptionLabel;
		private System.Windows.Forms.Label eventsLabel;
		private System.Windows.Forms.Label eventsDescriptionLabel;
		private System.Windows.Forms.Label helpLabel;
		private System.Windows.Forms.Label helpDescriptionLabel;
		private System.Windows.Forms.Button closeButton;
	}
}
