/*
 * A fixed-size, always-on-top pick-list dialog. The public List box lets callers fill it and read
 * the chosen entry. Clear empties it for reuse. The form returns DialogResult.OK either from a
 * double-click on the list or from PickOK, whose DialogResult property is set to OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace Zenvomex
{
	public class CPickList : System.Windows.Forms.Form
	{

		///<summary>
		/// clears the pick list selection box
		///</summary>
		public void Clear(){
			// Only the list items are removed; the Description label keeps its text.
			this.List.Items.Clear();
		}
	    public System.Windows.Forms.ListBox List;
	    private System.Windows.Forms.Label Description;		
	    private System.ComponentModel.Container components = null;
	    public System.Windows.Forms.Button PickOK;

	    public CPickList()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.List = new System.Windows.Forms.ListBox();
			this.Description = new System.Windows.Forms.Label();
			this.PickOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// List
			// 
			this.List.Location = new System.Drawing.Point(8, 8);
			this.List.Name = "List";
			this.List.Size = new System.Drawing.Size(184, 238);
			this.List.TabIndex = 0;
			this.List.SelectedIndexChanged += new System.EventHandler(this.List_SelectedIndexChanged);
			this.List.DoubleClick += new System.EventHandler(this.List_DoubleClick);
			// 
			// Description
			// 
			this.Description.Location = new System.Drawing.Point(8, 264);
			this.Description.Name = "Description";
			this.Description.Size = new System.Drawing.Size(184, 64);
			this.Description.TabIndex = 1;
			this.Description.Text = "Desc.";
			this.Description.Click += new System.EventHandler(this.Description_Click);
			// 
			// PickOK
			// 
			this.PickOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.PickOK.Location = new System.Drawing.Point(63, 336);
			this.PickOK.Name = "PickOK";
			this.PickOK.TabIndex = 2;
			this.PickOK.Text = "Exit";
			this.PickOK.Click += new System.EventHandler(this.PickOK_Click);
			// 
			// CPickList
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(200, 373);
			this.Controls.Add(this.PickOK);
			this.Controls.Add(this.Description);
			this.Controls.Add(this.List);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CPickList";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Double Click To Action...";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.CPickList_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void List_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		private void List_DoubleClick(object sender, System.EventArgs e)
		{
			// When the form is shown with ShowDialog, setting DialogResult closes it, so a
			// double-click acts like pressing PickOK.
			DialogResult = DialogResult.OK;
		}

		private void Description_Click(object sender, System.EventArgs e)
		{
		}

		private void PickOK_Click(object sender, System.EventArgs e)
		{

		}

		private void CPickList_Load(object sender, System.EventArgs e)
		{
		}
	}
}
