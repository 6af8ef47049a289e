namespace AutoUpdater
{
    partial class mainForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(mainForm));
            this.tHeadText = new System.Windows.Forms.Label();
            this.tVersionText = new System.Windows.Forms.Label();
            this.tStatusText = new System.Windows.Forms.Label();
            this.bDownload = new System.Windows.Forms.Button();
            this.tProgress = new System.Windows.Forms.Label();
            this.tFileName = new System.Windows.Forms.Label();
            this.tProgressBar = new System.Windows.Forms.Label();
            this.tFileByteProgress = new System.Windows.Forms.Label();
            this.tTimer = new System.Windows.Forms.Timer(this.components);
            this.b800 = new System.Windows.Forms.Button();
            this.b1024 = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.pbProgress = new System.Windows.Forms.ProgressBar();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.bCheckUpdate = new System.Windows.Forms.Button();
            this.b1280 = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tHeadText
            // 
            this.tHeadText.BackColor = System.Drawing.Color.Transparent;
            this.tHeadText.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tHeadText.Location = new System.Drawing.Point(50, 24);
            this.tHeadText.Name = "tHeadText";
            this.tHeadText.Size = new System.Drawing.Size(554, 51);
            this.tHeadText.TabIndex = 0;
            this.tHeadText.Text = "label1";
            // 
            // tVersionText
            // 
            this.tVersionText.AutoSize = true;
            this.tVersionText.BackColor = System.Drawing.Color.Transparent;
            this.tVersionText.Location = new System.Drawing.Point(458, 62);
            this.tVersionText.Name = "tVersionText";
            this.tVersionText.Size = new System.Drawing.Size(35, 13);
            this.tVersionText.TabIndex = 1;
            this.tVersionText.Text = "label1";
            this.tVersionText.Visible = false;
            // 
            // tStatusText
            // 
            this.tStatusText.BackColor = System.Drawing.Color.Transparent;
            this.tStatusText.Location = new System.Drawing.Point(56, 123);
            this.tStatusText.Name = "tStatusText";
            this.tStatusText.Size = new System.Drawing.Size(218, 32);
            this.tStatusText.TabIndex = 2;
            this.tStatusText.Text = "label1";
            this.tStatusText.Visible = false;
            // 
            // bDownload
            // 
            this.bDownload.Location = new System.Drawing.Point(201, 122);
            this.bDownload.Name = "bDownload";
            this.bDownload.Size = new System.Drawing.Size(75, 23);
            this.bDownload.TabIndex = 3;
            this.bDownload.Text = "Download!";
            this.bDownload.UseVisualStyleBackColor = true;
            this.bDownload.Visible = false;
            this.bDownload.Click += new System.EventHandler(this.bDownload_Click);
            // 
            // tProgress
            // 
            this.tProgress.BackColor = System.Drawing.Color.Transparent;
            this.tProgress.Location = new System.Drawing.Point(8, 16);
            this.tProgress.Name = "tProgress";
            this.tProgress.Size = new System.Drawing.Size(230, 23);
            this.tProgress.TabIndex = 4;
            this.tProgress.Text = "label1";
            this.tProgress.Visible = false;
            // 
            // tFileName
            // 
            this.tFileName.BackColor = System.Drawing.Color.Transparent;
            this.tFileName.Location = new System.Drawing.Point(5, 100);
            this.tFileName.Name = "tFileName";
            this.tFileName.Size = new System.Drawing.Size(187, 23);
            this.tFileName.TabIndex = 5;
            this.tFileName.Text = "filename: ";
            this.tFileName.Visible = false;
            // 
            // tProgressBar
            // 
            this.tProgressBar.BackColor = System.Drawing.Color.Transparent;
            this.tProgressBar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tProgressBar.ForeColor = System.Drawing.Color.White;
            this.tProgressBar.Location = new System.Drawing.Point(192, 98);
            this.tProgressBar.Name = "tProgressBar";
            this.tProgressBar.Size = new System.Drawing.Size(36, 23);
            this.tProgressBar.TabIndex = 0;
            this.tProgressBar.Text = "%";
            this.tProgressBar.Visible = false;
            // 
            // tFileByteProgress
            // 
            this.tFileByteProgress.BackColor = System.Drawing.Color.Transparent;
            this.tFileByteProgress.Location = new System.Drawing.Point(8, 40);
            this.tFileByteProgress.Name = "tFileByteProgress";
            this.tFileByteProgress.Size = new System.Drawing.Size(230, 43);
            this.tFileByteProgress.TabIndex = 7;
            this.tFileByteProgress.Text = "label1";
            this.tFileByteProgress.Visible = false;
            // 
            // tTimer
            // 
            this.tTimer.Tick += new System.EventHandler(this.tTimer_Tick);
            // 
            // b800
            // 
            this.b800.Location = new System.Drawing.Point(34, 246);
            this.b800.Name = "b800";
            this.b800.Size = new System.Drawing.Size(93, 41);
            this.b800.TabIndex = 9;
            this.b800.Text = "Launch 800x600";
            this.b800.UseVisualStyleBackColor = true;
            this.b800.Click += new System.EventHandler(this.b800_Click);
            // 
            // b1024
            // 
            this.b1024.Location = new System.Drawing.Point(133, 246);
            this.b1024.Name = "b1024";
            this.b1024.Size = new System.Drawing.Size(98, 41);
            this.b1024.TabIndex = 10;
            this.b1024.Text = "Launch 1024x768";
            this.b1024.UseVisualStyleBackColor = true;
            this.b1024.Click += new System.EventHandler(this.b1024_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.pbProgress);
            this.groupBox1.Controls.Add(this.tProgressBar);
            this.groupBox1.Controls.Add(this.tFileName);
            this.groupBox1.Controls.Add(this.tProgress);
            this.groupBox1.Controls.Add(this.tFileByteProgress);
            this.groupBox1.Location = new System.Drawing.Point(370, 122);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(234, 165);
            this.groupBox1.TabIndex = 11;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Statistics for geeks";
            this.groupBox1.Visible = false;
            // 
            // pbProgress
            // 
            this.pbProgress.Location = new System.Drawing.Point(11, 136);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Size = new System.Drawing.Size(217, 23);
            this.pbProgress.TabIndex = 9;
            // 
            // timer1
            // 
            this.timer1.Interval = 1;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // bCheckUpdate
            // 
            this.bCheckUpdate.Location = new System.Drawing.Point(167, 122);
            this.bCheckUpdate.Name = "bCheckUpdate";
            this.bCheckUpdate.Size = new System.Drawing.Size(107, 23);
            this.bCheckUpdate.TabIndex = 12;
            this.bCheckUpdate.Text = "Check for updates";
            this.bCheckUpdate.UseVisualStyleBackColor = true;
            this.bCheckUpdate.Click += new System.EventHandler(this.bCheckUpdate_Click);
            // 
            // b1280
            // 
            this.b1280.Location = new System.Drawing.Point(237, 246);
            this.b1280.Name = "b1280";
            this.b1280.Size = new System.Drawing.Size(98, 41);
            this.b1280.TabIndex = 13;
            this.b1280.Text = "Launch 1280x720";
            this.b1280.UseVisualStyleBackColor = true;
            this.b1280.Click += new System.EventHandler(this.b1280_Click);
            // 
            // mainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::AutoUpdater.Properties.Resources.background;
            this.ClientSize = new System.Drawing.Size(670, 316);
            this.Controls.Add(this.b1280);
            this.Controls.Add(this.bDownload);
            this.Controls.Add(this.bCheckUpdate);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.b1024);
            this.Controls.Add(this.b800);
            this.Controls.Add(this.tStatusText);
            this.Controls.Add(this.tVersionText);
            this.Controls.Add(this.tHeadText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "mainForm";
            this.Text = "Launcher";
            this.Load += new System.EventHandler(this.mainForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label tHeadText;
        private System.Windows.Forms.Label tVersionText;
        private System.Windows.Forms.Label tStatusText;
        private System.Windows.Forms.Button bDownload;
        private System.Windows.Forms.Label tProgress;
        private System.Windows.Forms.Label tFileName;
        private System.Windows.Forms.Label tProgressBar;
        private System.Windows.Forms.Label tFileByteProgress;
        private System.Windows.Forms.Timer tTimer;
        private System.Windows.Forms.Button b800;
        private System.Windows.Forms.Button b1024;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.ProgressBar pbProgress;
        private System.Windows.Forms.Button bCheckUpdate;
        private System.Windows.Forms.Button b1280;
    }
}
