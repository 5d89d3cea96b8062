using System;
using System.Drawing;
using System.Windows.Forms;


namespace IxvirenServer
{
    public partial class RTBControl : UserControl
    {
        object lockthis = new object();
        private int _LineLimit = 100;
        public string TimeStampFormat = "{0} >> ";

        public RTBControl()
        {
            InitializeComponent();
        }

        public int LineLimit
        {
            set
            {
                _LineLimit = value;
                LineProcess();
            }
            get
            {
                return _LineLimit;
            }
        }

        private void LineProcess()
        {
            if (this.rtbMain.InvokeRequired)
            {
                this.rtbMain.Invoke(new MethodInvoker(delegate
                {
                    this.LineProcess();
                }
                ));
                return;
            }

            if (this.rtbMain.Lines.Length > this.LineLimit)
            {
                int Diff = this.rtbMain.Lines.Length - this.LineLimit;
                if (Diff <= 0)
                    return;
                for (int i = 1; i < Diff; i++)
                {
                    int LastLine = this.rtbMain.Text.IndexOf('\n') + 2;
                    this.rtbMain.SelectionStart = 0;
                    this.rtbMain.SelectionLength = LastLine;
                    this.rtbMain.SelectedText = rtbMain.SelectedText.Substring(LastLine - 1);
                }

            }
        }

        public RichTextBox rtb
        {
            set
            {

                lock (this.lockthis)
                {
                    this.rtbMain = value;
                }
            }
            get
            {
                return this.rtbMain;
            }
        }

        public void rtbADD(params object[] o)
        {
            try
            {
                if (this.rtbMain.InvokeRequired)
                {
                    this.rtbMain.Invoke(new MethodInvoker(delegate
                    {
                        this.rtbADD(o);
                    }
                    ));
                    return;
                }

                lock (this.lockthis)
                {
                    string TempFormat = string.Format(TimeStampFormat, DateTime.Now.ToLongTimeString());
                    this.rtbMain.SelectionStart = this.rtbMain.TextLength;
                    this.rtbMain.SelectionColor = Color.White;
                    this.rtbMain.AppendText(TempFormat);

                    for (int i = 0; i <= o.Length - 1; i += 2)
                    {
                        this.rtbMain.SelectionStart = this.rtbMain.TextLength;
                        this.rtbMain.SelectionColor = (Color)o[i];
                        if (i + 2 == o.Length)// last entry so add next line
                        {
                            this.rtbMain.SelectedText = (string)o[i + 1] + Environment.NewLine;
                        }
                        else
                        {
                            this.rtbMain.SelectedText = (string)o[i + 1];
                        }
                    }

                    while (this.rtbMain.Lines.Length >= this.LineLimit)
                    {
                        int LastLine = this.rtbMain.Text.IndexOf('\n') + 2;
                        this.rtbMain.SelectionStart = 0;
                        this.rtbMain.SelectionLength = LastLine;
                        this.rtbMain.SelectedText = rtbMain.SelectedText.Substring(LastLine - 1);
                    }
                    this.rtbMain.SelectionStart = this.rtbMain.TextLength;
                    this.rtbMain.ScrollToCaret();
                }
            }
            catch { }
        }

        public void rtbADDNoTS(params object[] o)
        {
            try
            {
                if (this.rtbMain.InvokeRequired)
                {
                    this.rtbMain.Invoke(new MethodInvoker(delegate
                    {
                        this.rtbADDNoTS(o);
                    }
                    ));
                    return;
                }

                lock (this.lockthis)
                {
                    for (int i = 0; i <= o.Length - 1; i += 2)
                    {
                        this.rtbMain.SelectionStart = this.rtbMain.TextLength;
                        this.rtbMain.SelectionColor = (Color)o[i];
                        if (i + 2 == o.Length)// last entry so add next line
                        {
                            this.rtbMain.SelectedText = (string)o[i + 1] + Environment.NewLine;
                        }
                        else
                        {
                            this.rtbMain.SelectedText = (string)o[i + 1];
                        }
                    }

                    if (this.rtbMain.Lines.Length >= this.LineLimit)
                    {
                        int LastLine = this.rtbMain.Text.IndexOf('\n') + 2;
                        this.rtbMain.SelectionStart = 0;
                        this.rtbMain.SelectionLength = LastLine;
                        this.rtbMain.SelectedText = rtbMain.SelectedText.Substring(LastLine - 1);
                    }
                    this.rtbMain.SelectionStart = this.rtbMain.TextLength;
                    this.rtbMain.ScrollToCaret();

                }
            }
            catch { }
        }

        private bool rtbclicked = false;
        private void ucRichTextBox_Load(object sender, EventArgs e)
        {
            this.rtbMain.LinkClicked += new LinkClickedEventHandler(rtbMain_LinkClicked);
            this.rtbMain.MouseUp += new MouseEventHandler(rtbMain_MouseUp);
            this.rtbMain.MouseDown += new MouseEventHandler(rtbMain_MouseDown);
        }

        private void rtbMain_MouseDown(object sender, MouseEventArgs e)
        {
            this.rtbclicked = true;
        }

        private void rtbMain_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                lock (this.lockthis)
                {
                    if (this.rtbclicked == true && this.rtbMain.SelectedText.Length > 1)
                    {
                        Clipboard.Clear();
                        Clipboard.SetText(this.rtbMain.SelectedText);
                        this.rtbclicked = false;
                    }
                }
            }
            catch { }
        }

        private void rtbMain_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(e.LinkText);
        }

        private void rtbMain_TextChanged(object sender, EventArgs e)
        {

        }

        private delegate void emptydelegate();
    }
}
