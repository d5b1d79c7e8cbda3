namespace Launcher
{
    partial class Main
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
            this.statusBar = new System.Windows.Forms.ProgressBar();
            this.logoBox = new System.Windows.Forms.PictureBox();
            this.stageLbl = new System.Windows.Forms.Label();
            this.worker = new System.ComponentModel.BackgroundWorker();
            this.stageTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.logoBox)).BeginInit();
            this.SuspendLayout();
            // 
            // statusBar
            // 
            this.statusBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.statusBar.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.statusBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.statusBar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(138)))), ((int)(((byte)(0)))));
            this.statusBar.Location = new System.Drawing.Point(0, 140);
            this.statusBar.MarqueeAnimationSpeed = 10;
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(137, 20);
            this.statusBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.statusBar.TabIndex = 1;
            // 
            // logoBox
            // 
            this.logoBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logoBox.Image = global::Launcher.Properties.Resources.rlt;
            this.logoBox.Location = new System.Drawing.Point(0, 0);
            this.logoBox.Name = "logoBox";
            this.logoBox.Size = new System.Drawing.Size(137, 140);
            this.logoBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.logoBox.TabIndex = 2;
            this.logoBox.TabStop = false;
            // 
            // stageLbl
            // 
            this.stageLbl.Font = new System.Drawing.Font("Arial", 9F);
            this.stageLbl.ForeColor = System.Drawing.Color.White;
            this.stageLbl.Location = new System.Drawing.Point(10, 118);
            this.stageLbl.Name = "stageLbl";
            this.stageLbl.Size = new System.Drawing.Size(117, 20);
            this.stageLbl.TabIndex = 3;
            this.stageLbl.Text = "Loading";
            this.stageLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // worker
            // 
            this.worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.worker_DoWork);
            // 
            // stageTimer
            // 
            this.stageTimer.Enabled = true;
            this.stageTimer.Tick += new System.EventHandler(this.stageTimer_Tick);
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ClientSize = new System.Drawing.Size(137, 160);
            this.Controls.Add(this.stageLbl);
            this.Controls.Add(this.logoBox);
            this.Controls.Add(this.statusBar);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Main";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RuneLite";
            this.Load += new System.EventHandler(this.Main_Load);
            ((System.ComponentModel.ISupportInitialize)(this.logoBox)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.ProgressBar statusBar;
        private System.Windows.Forms.PictureBox logoBox;
        private System.Windows.Forms.Label stageLbl;
        private System.ComponentModel.BackgroundWorker worker;
        private System.Windows.Forms.Timer stageTimer;
    }
}
