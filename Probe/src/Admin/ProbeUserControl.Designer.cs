namespace Probe.Admin
{
    partial class ProbeUserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelIPAddress = new System.Windows.Forms.Label();
            this.textBoxIPAddress = new System.Windows.Forms.TextBox();
            this.labelPortAddress = new System.Windows.Forms.Label();
            this.textBoxPortAddress = new System.Windows.Forms.TextBox();
            this.labelUser = new System.Windows.Forms.Label();
            this.textBoxUser = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.labelPressureHigh = new System.Windows.Forms.Label();
            this.textBoxPressureHigh = new System.Windows.Forms.TextBox();
            this.labelPressureLow = new System.Windows.Forms.Label();
            this.textBoxPressureLow = new System.Windows.Forms.TextBox();
            this.labelTemperatureHigh = new System.Windows.Forms.Label();
            this.textBoxTemperatureHigh = new System.Windows.Forms.TextBox();
            this.labelTemperatureLow = new System.Windows.Forms.Label();
            this.textBoxTemperatureLow = new System.Windows.Forms.TextBox();
            this.labelHumidityHigh = new System.Windows.Forms.Label();
            this.textBoxHumidityHigh = new System.Windows.Forms.TextBox();
            this.labelHumidityLow = new System.Windows.Forms.Label();
            this.textBoxHumidityLow = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(12, 15);
            this.labelName.Name = "labelName";
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Name:";
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(160, 12);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(200, 20);
            this.textBoxName.TabIndex = 1;
            this.textBoxName.TextChanged += new System.EventHandler(this.OnUserChange);
            // 
            // labelIPAddress
            // 
            this.labelIPAddress.AutoSize = true;
            this.labelIPAddress.Location = new System.Drawing.Point(12, 43);
            this.labelIPAddress.Name = "labelIPAddress";
            this.labelIPAddress.TabIndex = 2;
            this.labelIPAddress.Text = "IP address:";
            // 
            // textBoxIPAddress
            // 
            this.textBoxIPAddress.Location = new System.Drawing.Point(160, 40);
            this.textBoxIPAddress.Name = "textBoxIPAddress";
            this.textBoxIPAddress.Size = new System.Drawing.Size(200, 20);
            this.textBoxIPAddress.TabIndex = 3;
            this.textBoxIPAddress.TextChanged += new System.EventHandler(this.OnUserChange);
            // 
            // labelPortAddress
            // 
            this.labelPortAddress.AutoSize = true;
            this.labelPortAddress.Location = new System.Drawing.Point(12, 71);
            this.labelPortAddress.Name = "labelPortAddress";
            this.labelPortAddress.TabIndex = 4;
            this.labelPortAddress.Text = "Port:";
            // 
            // textBoxPortAddress
            // 
            this.textBoxPortAddress.Location = new System.Drawing.Point(160, 68);
            this.textBoxPortAddress.Name = "textBoxPortAddress";
            this.textBoxPortAddress.Size = new System.Drawing.Size(200, 20);
            this.textBoxPortAddress.TabIndex = 5;
            this.textBoxPortAddress.TextChanged += new System.EventHandler(this.OnUserChange);
            // 
            // labelUser
            // 
            this.labelUser.AutoSize = true;
            this.labelUser.Location = new System.Drawing.Point(12, 99);
            this.labelUser.Name = "labelUser";
            this.labelUser.TabIndex = 6;
            this.labelUser.Text = "User:";
            // 
            // textBoxUser
            // 
            this.textBoxUser.Location = new System.Drawing.Point(160, 96);
            this.textBoxUser.Name = "textBoxUser";
            this.textBoxUser.Size = new System.Drawing.Size(200, 20);
            this.textBoxUser.TabIndex = 7;
            this.textBoxUser.TextChanged += new System.EventHandler(this.OnUserChange);
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(12, 127);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.TabIndex = 8;
            this.labelPassword.Text = "Password:";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(160, 124);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.Size = new System.Drawing.Size(200, 20);
            this.textBoxPassword.TabIndex = 9;
            this.textBoxPassword.UseSystemPasswordChar = true;
            this.textBoxPassword.TextChanged += new System.EventHandler(this.OnUserChange);
            // 
            // labelPressureHigh
            // 
            this.labelPressureHigh.AutoSize = true;
            this.labelPressureHigh.Location = new System.Drawing.Point(12, 155);
            this.labelPressureHigh.Name = "labelPressureHigh";
            this.labelPressureHigh.TabIndex = 10;
            this.labelPressureHigh.Text = "Pressure high (hPa):";
            // 
            // textBoxPressureHigh
            // 
            this.textBoxPressureHigh.Location = new System.Drawing.Point(160, 152);
            this.textBoxPressureHigh.Name = "textBoxPressureHigh";
            this.textBoxPressureHigh.Size = new System.Drawing.Size(200, 20);
            this.textBoxPressureHigh.TabIndex = 11;
            this.textBoxPressureHigh.TextChanged += new System.EventHandler(this.OnUserChange);
            // 
            // labelPressureLow
            // 
            this.labelPressureLow.AutoSize = true;
            this.labelPressureLow.Location = new System.Drawing.Point(12, 183);
            this.labelPressureLow.Name = "labelPressureLow";
            this.labelPressureLow.TabIndex = 12;
            this.labelPressureLow.Text = "Pressure low (hPa):";
            // 
            // textBoxPressureLow
            // 
            this.textBoxPressureLow.Location = new System.Drawing.Point(160, 180);
            this.textBoxPressureLow.Name = "textBoxPressureLow";
            this.textBoxPressureLow.Size = new System.Drawing.Size(200, 20);
            this.textBoxPressureLow.TabIndex = 13;
            this.textBoxPressureLow.TextChanged += new System.EventHandler(this.OnUserChange);
            // 
            // labelTemperatureHigh
            // 
            this.labelTemperatureHigh.AutoSize = true;
            this.labelTemperatureHigh.Location = new System.Drawing.Point(12, 211);
            this.labelTemperatureHigh.Name = "labelTemperatureHigh";
            this.labelTemperatureHigh.TabIndex = 14;
            this.labelTemperatureHigh.Text = "Temperature high (ºC):";
            // 
            // textBoxTemperatureHigh
            // 
            this.textBoxTemperatureHigh.Location = new System.Drawing.Point(160, 208);
            this.textBoxTemperatureHigh.Name = "textBoxTemperatureHigh";
            this.textBoxTemperatureHigh.Size = new System.Drawing.Size(200, 20);
            this.textBoxTemperatureHigh.TabIndex = 15;
            this.textBoxTemperatureHigh.TextChanged += new System.EventHandler(this.OnUserChange);
            // 
            // labelTemperatureLow
            // 
            this.labelTemperatureLow.AutoSize = true;
            this.labelTemperatureLow.Location = new System.Drawing.Point(12, 239);
            this.labelTemperatureLow.Name = "labelTemperatureLow";
            this.labelTemperatureLow.TabIndex = 16;
            this.labelTemperatureLow.Text = "Temperature low (ºC):";
            // 
            // textBoxTemperatureLow
            // 
            this.textBoxTemperatureLow.Location = new System.Drawing.Point(160, 236);
            this.textBoxTemperatureLow.Name = "textBoxTemperatureLow";
            this.textBoxTemperatureLow.Size = new System.Drawing.Size(200, 20);
            this.textBoxTemperatureLow.TabIndex = 17;
            this.textBoxTemperatureLow.TextChanged += new System.EventHandler(this.OnUserChange);
            // 
            // labelHumidityHigh
            // 
            this.labelHumidityHigh.AutoSize = true;
            this.labelHumidityHigh.Location = new System.Drawing.Point(12, 267);
            this.labelHumidityHigh.Name = "labelHumidityHigh";
            this.labelHumidityHigh.TabIndex = 18;
            this.labelHumidityHigh.Text = "Humidity high (%):";
            // 
            // textBoxHumidityHigh
            // 
            this.textBoxHumidityHigh.Location = new System.Drawing.Point(160, 264);
            this.textBoxHumidityHigh.Name = "textBoxHumidityHigh";
            this.textBoxHumidityHigh.Size = new System.Drawing.Size(200, 20);
            this.textBoxHumidityHigh.TabIndex = 19;
            this.textBoxHumidityHigh.TextChanged += new System.EventHandler(this.OnUserChange);
            // 
            // labelHumidityLow
            // 
            this.labelHumidityLow.AutoSize = true;
            this.labelHumidityLow.Location = new System.Drawing.Point(12, 295);
            this.labelHumidityLow.Name = "labelHumidityLow";
            this.labelHumidityLow.TabIndex = 20;
            this.labelHumidityLow.Text = "Humidity low (%):";
            // 
            // textBoxHumidityLow
            // 
            this.textBoxHumidityLow.Location = new System.Drawing.Point(160, 292);
            this.textBoxHumidityLow.Name = "textBoxHumidityLow";
            this.textBoxHumidityLow.Size = new System.Drawing.Size(200, 20);
            this.textBoxHumidityLow.TabIndex = 21;
            this.textBoxHumidityLow.TextChanged += new System.EventHandler(this.OnUserChange);
            // 
            // ProbeUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.labelIPAddress);
            this.Controls.Add(this.textBoxIPAddress);
            this.Controls.Add(this.labelPortAddress);
            this.Controls.Add(this.textBoxPortAddress);
            this.Controls.Add(this.labelUser);
            this.Controls.Add(this.textBoxUser);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.labelPressureHigh);
            this.Controls.Add(this.textBoxPressureHigh);
            this.Controls.Add(this.labelPressureLow);
            this.Controls.Add(this.textBoxPressureLow);
            this.Controls.Add(this.labelTemperatureHigh);
            this.Controls.Add(this.textBoxTemperatureHigh);
            this.Controls.Add(this.labelTemperatureLow);
            this.Controls.Add(this.textBoxTemperatureLow);
            this.Controls.Add(this.labelHumidityHigh);
            this.Controls.Add(this.textBoxHumidityHigh);
            this.Controls.Add(this.labelHumidityLow);
            this.Controls.Add(this.textBoxHumidityLow);
            this.Name = "ProbeUserControl";
            this.Size = new System.Drawing.Size(380, 328);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelIPAddress;
        private System.Windows.Forms.TextBox textBoxIPAddress;
        private System.Windows.Forms.Label labelPortAddress;
        private System.Windows.Forms.TextBox textBoxPortAddress;
        private System.Windows.Forms.Label labelUser;
        private System.Windows.Forms.TextBox textBoxUser;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.Label labelPressureHigh;
        private System.Windows.Forms.TextBox textBoxPressureHigh;
        private System.Windows.Forms.Label labelPressureLow;
        private System.Windows.Forms.TextBox textBoxPressureLow;
        private System.Windows.Forms.Label labelTemperatureHigh;
        private System.Windows.Forms.TextBox textBoxTemperatureHigh;
        private System.Windows.Forms.Label labelTemperatureLow;
        private System.Windows.Forms.TextBox textBoxTemperatureLow;
        private System.Windows.Forms.Label labelHumidityHigh;
        private System.Windows.Forms.TextBox textBoxHumidityHigh;
        private System.Windows.Forms.Label labelHumidityLow;
        private System.Windows.Forms.TextBox textBoxHumidityLow;
    }
}
