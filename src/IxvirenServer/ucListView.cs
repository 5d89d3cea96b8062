using System;
using System.Windows.Forms;

namespace IxvirenServer
{
    public partial class ucListView : UserControl
    {
        public ucListView()
        {
            InitializeComponent();
            Core.SetDoubleBuffered(this.lstControl);
            this.lstControl.Dock = DockStyle.Fill;
            lstControl.Columns.Add("", 170);
            lstControl.Columns.Add("", 50);
            lstControl.BackColor = System.Drawing.Color.Black;
            lstControl.ForeColor = System.Drawing.Color.White;
            lstControl.View = System.Windows.Forms.View.Details;
        }
        // base UI
        public object Lock_lstControl = new object();
        public object Lock_txtControl = new object();
        private delegate void EmptyDelegate();
        public string StatusMessage;
        public bool AutoSizeCoulums = true;

        //usercontrol functions
        public void SetStatus(string text)
        {
            this.StatusMessage = text;
            UpdateCount();
        }

        //update user count label.
        public void UpdateCount()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    this.UpdateCount();
                }
                    ));
                return;
            }
            this.txtControl.Text = string.Format("{0} ({1})", StatusMessage, lstControl.Items.Count);
            if (this.AutoSizeCoulums)
            {
                foreach (ColumnHeader CH in lstControl.Columns)
                {
                    CH.Width = -2;// -1 = largest item , -2 largest header
                }
            }
        }

        //insert item
        public void InsertItem(ListViewItem item, int index)
        {
            if (lstControl.InvokeRequired)
            {
                lstControl.Invoke(new MethodInvoker(delegate
                {
                    this.InsertItem(item, index);
                }));
                return;
            }
            ListViewItem i2 = this.FindItem(item.Name);
            if (i2 != null)
                lstControl.Items.Remove(i2);
            if (lstControl.Items.Count < index)
                index = lstControl.Items.Count;
            this.lstControl.Items.Insert(index, item);
            UpdateCount();
        }

        //add item
        public void AddItem(ListViewItem item)
        {
            if (lstControl.InvokeRequired)
            {
                lstControl.Invoke(new MethodInvoker(delegate
                {
                    this.AddItem(item);
                }));
                return;
            }
            ListViewItem i2 = this.FindItem(item.Name);
            if (i2 != null)
                lstControl.Items.Remove(i2);
            this.lstControl.Items.Add(item);
            UpdateCount();
        }

        //remove item
        public void RemoveItem(string name)
        {
            if (this.lstControl.InvokeRequired)
            {
                lstControl.Invoke(new MethodInvoker(delegate
                {
                    this.RemoveItem(name);
                }));
                return;
            }
            ListViewItem i = this.FindItem(name);
            if (i != null)
                this.lstControl.Items.Remove(i);
            UpdateCount();
        }

        //find item with name
        public ListViewItem FindItem(string name)
        {
            foreach (ListViewItem i in this.lstControl.Items)
            {
                if (i.Name == name)
                    return i;
            }
            return null;
        }

        //remove all items from list
        public void ClearList()
        {
            if (lstControl.InvokeRequired)
            {
                EmptyDelegate ed = new EmptyDelegate(delegate
                {
                    this.ClearList();
                }
                );
                lstControl.Invoke(ed);
                return;
            }
            lstControl.Items.Clear();
            this.UpdateCount();
        }

        //update item by replacing
        public void UpdateItem(ListViewItem item)
        {
            if (lstControl.InvokeRequired)
            {
                lstControl.Invoke(new MethodInvoker(delegate
                {
                    this.UpdateItem(item);
                }));
                return;
            }
            int i = 0;
            ListViewItem i2 = this.FindItem(item.Name);
            if (i2 != null)
                i = lstControl.Items.IndexOf(i2);
            else
                return;
            this.lstControl.Items[i] = item;
        }

        //update item with index;
        public void UpdateItem(ListViewItem item, int index)
        {
            if (lstControl.InvokeRequired)
            {
                lstControl.Invoke(new MethodInvoker(delegate
                {
                    this.UpdateItem(item, index);
                }));
                return;
            }
            ListViewItem i = this.FindItem(item.Name);
            if (i == null)
                return;
            index = this.lstControl.Items.IndexOf(i);
            lstControl.Items.Remove(i);
            this.InsertItem(item, index);
        }

        public ListView lstView
        {
            set
            {
                lock (this.Lock_lstControl)
                {
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new MethodInvoker(delegate
                        {
                            this.lstControl = value;
                        }
                        ));
                        return;
                    }
                    lstControl = value;
                }
            }
            get
            {
                return lstControl;
            }
        }

        public TextBox txtBox
        {
            set
            {
                lock (this.Lock_txtControl)
                {
                    this.txtControl = value;
                }
            }
            get { return this.txtControl; }
        }

        private void ucListView_Load(object sender, EventArgs e)
        {

        }
    }
}
