namespace obdeTor
{
    partial class UpdaterForm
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
            this.lblMessage = new System.Windows.Forms.Label();
            this.pgb = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(12, 9);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(360, 23);
            // 
            // pgb
            // 
            this.pgb.Location = new System.Drawing.Point(12, 35);
            this.pgb.Name = "pgb";
            this.pgb.Size = new System.Drawing.Size(360, 23);
            // 
            // UpdaterForm
            // 
            this.ClientSize = new System.Drawing.Size(384, 70);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.pgb);
            this.Name = "UpdaterForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Updater";
            this.Load += new System.EventHandler(this.UpdaterForm_Load);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.ProgressBar pgb;
    }
}
