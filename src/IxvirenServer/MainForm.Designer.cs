namespace IxvirenServer
{
    partial class MainForm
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
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.rtbControl1 = new IxvirenServer.RTBControl();
            this.ucListView1 = new IxvirenServer.ucListView();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.rtbControl1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.ucListView1);
            this.splitContainer1.Size = new System.Drawing.Size(895, 495);
            this.splitContainer1.SplitterDistance = 664;
            this.splitContainer1.TabIndex = 2;
            // 
            // rtbControl1
            // 
            this.rtbControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtbControl1.LineLimit = 100;
            this.rtbControl1.Location = new System.Drawing.Point(0, 0);
            this.rtbControl1.Name = "rtbControl1";
            this.rtbControl1.Size = new System.Drawing.Size(664, 495);
            this.rtbControl1.TabIndex = 3;
            // 
            // ucListView1
            // 
            this.ucListView1.BackColor = System.Drawing.Color.Black;
            this.ucListView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucListView1.Location = new System.Drawing.Point(0, 0);
            this.ucListView1.Name = "ucListView1";
            this.ucListView1.Size = new System.Drawing.Size(227, 495);
            this.ucListView1.TabIndex = 2;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(895, 495);
            this.Controls.Add(this.splitContainer1);
            this.Name = "MainForm";
            this.Text = "Form1";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private RTBControl rtbControl1;
        private ucListView ucListView1;
    }
}
