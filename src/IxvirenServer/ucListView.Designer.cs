namespace IxvirenServer
{
    partial class ucListView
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
            this.txtControl = new System.Windows.Forms.TextBox();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.lstControl = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // txtControl
            // 
            this.txtControl.BackColor = System.Drawing.Color.Black;
            this.txtControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtControl.ForeColor = System.Drawing.Color.DeepSkyBlue;
            this.txtControl.Location = new System.Drawing.Point(0, 0);
            this.txtControl.Name = "txtControl";
            this.txtControl.ReadOnly = true;
            this.txtControl.Size = new System.Drawing.Size(247, 22);
            this.txtControl.TabIndex = 2;
            this.txtControl.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // columnHeader1
            // 
            this.columnHeader1.DisplayIndex = 0;
            this.columnHeader1.Text = "User";
            this.columnHeader1.Width = 175;
            // 
            // columnHeader2
            // 
            this.columnHeader2.DisplayIndex = 1;
            this.columnHeader2.Text = "Info";
            this.columnHeader2.Width = 54;
            // 
            // lstControl
            // 
            this.lstControl.Location = new System.Drawing.Point(3, 28);
            this.lstControl.Name = "lstControl";
            this.lstControl.Size = new System.Drawing.Size(241, 346);
            this.lstControl.TabIndex = 3;
            this.lstControl.UseCompatibleStateImageBehavior = false;
            // 
            // ucListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.lstControl);
            this.Controls.Add(this.txtControl);
            this.Name = "ucListView";
            this.Size = new System.Drawing.Size(247, 377);
            this.Load += new System.EventHandler(this.ucListView_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox txtControl;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ListView lstControl;
    }
}
