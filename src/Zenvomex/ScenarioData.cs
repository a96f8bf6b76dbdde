namespace Zenvomex {
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

	/// <summary>
	/// Summary description for ScenarioData.
	/// </summary>
	public class ScenarioData : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox EnemySideList;
		private System.Windows.Forms.Button SC_OK;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ScenarioData()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			LoadData();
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
			this.EnemySideList = new System.Windows.Forms.ListBox();
			this.SC_OK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// EnemySideList
			// 
			this.EnemySideList.Location = new System.Drawing.Point(32, 24);
			this.EnemySideList.Name = "EnemySideList";
			this.EnemySideList.Size = new System.Drawing.Size(136, 199);
			this.EnemySideList.TabIndex = 0;
			// 
			// SC_OK
			// 
			this.SC_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.SC_OK.Location = new System.Drawing.Point(288, 368);
			this.SC_OK.Name = "SC_OK";
			this.SC_OK.TabIndex = 1;
			this.SC_OK.Text = "Close";
			// 
			// ScenarioData
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(376, 405);
			this.Controls.Add(this.SC_OK);
			this.Controls.Add(this.EnemySideList);
			this.Name = "ScenarioData";
			this.Text = "ScenarioData";
			this.ResumeLayout(false);

		}
		#endregion

		public string GetEnemySide() {
			// This is null when nothing is selected.
			return (string)EnemySideList.SelectedItem;
		}

		public void SetEnemySide(string s) {
			if (s==null) return;
			for (int i=0; i<EnemySideList.Items.Count; i++) {
				// Headers are read upper-cased, so any case matches. The last match wins, and no
				// match leaves the selection as it was.
				if ((string)EnemySideList.Items[i]==s.ToUpper()) {
					EnemySideList.SelectedIndex = i;
				}
			}
		}

		private void LoadData()
		{
			// The path is relative to the working directory, and each chunk header is one side. A
			// missing file is reported and leaves the list empty with nothing selected.
			CParserFile data = new CParserFile("DATA\\SIDES.TXT");

			{
				CParserFileChunk chunk;
				for (int i=0; i<data.GetChunkCount(); i++) {
					chunk = data.GetChunk(i);
					EnemySideList.Items.Add(chunk.Name());
				}
			}

			// select the first item in the lists..
			if (data.GetChunkCount()>0) {
				EnemySideList.SetSelected(0, true);
			}
		}

		public void ScenarioData_Activated(object sender, System.EventArgs e) {
		}
	}
}
