/*
 * The editor's main window builds the state that the map view, the dialogs and the tests reach
 * through static fields: side data, strings, the tooltip, the loaded map and the squad list. The
 * constructor resets that state and creates the scenario, rewards and skirmish dialogs, and each
 * of them is reused for every opening. Menu handlers then act on the shared state. Load Map
 * replaces mBattleMap only after a load succeeds. Add Squad copies a side-data template into a new
 * CSquad and appends it. The toggles flip flags that the view reads when it repaints.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace Zenvomex
{
	/// <summary>
	/// The editor's main window: holds the loaded game data, the map and the squads, and shows the
	/// map view.
	/// </summary>
	public class CEditor : System.Windows.Forms.Form
	{
		/// <summary>
		/// Static, so every new CEditor overwrites these; the tests rely on this to start each case
		/// without a map or squads.
		/// </summary>
		public static CSideData		mSideData;
		public static CStringStore	mStringStore;
		public static ToolTip		mTooltip;
		public static CBattleMap	mBattleMap;
		public static CSquad[]		mSquadList;
		public static bool			mShowDeploy;

		/// <summary>
		/// Points at the most recently constructed editor.
		/// </summary>
		public static CEditor		mInstance;

		public bool					mSkirmishMap;
		public CReward[]			mRewards;
		public int					mRewardCount;
		public ScenarioData			mScenarioDialog;
		/// <summary>
		/// -1 means no squad is selected; SelectSquad sets it to an index into mSquadList.
		/// </summary>
		public int					mCurrentSquad = -1;
		private Rewards				mRewardsDialog;
		private SkirmishData		mSkirmishDialog;

		const string				DEFAULT_MAP = "DATA\\MAPS\\VALLEY";

		private UserControl1 mMapView;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuLoadMap;
		private System.Windows.Forms.MenuItem menuExit;
		private System.Windows.Forms.MenuItem menuEdit;
		private System.Windows.Forms.MenuItem menuAddSquad;
		private System.Windows.Forms.MenuItem menuShowDeploy;
		private System.Windows.Forms.MenuItem menuSkirmishMap;
		private System.Windows.Forms.MenuItem menuScenario;
		private System.Windows.Forms.MenuItem menuScenarioData;
		private System.Windows.Forms.MenuItem menuRewards;
		private System.Windows.Forms.MenuItem menuSkirmishData;
		private System.ComponentModel.Container components = null;

		public CEditor()
		{
			mInstance		= this;

			mSideData		= new CSideData();
			mStringStore	= new CStringStore();
			mTooltip		= new ToolTip();
			mBattleMap		= null;
			// An empty array rather than null, so that Length and CopyTo in menuAddSquad work
			// before any squad is added.
			mSquadList		= new CSquad[0];
			mShowDeploy		= false;

			// Four reward slots exist from the start, each with a CReward already in it;
			// mRewardCount starts at 0.
			mRewards		= new CReward[4];
			for (int r=0 ; r<4 ; r++)
			{
				mRewards[r]	= new CReward();
			}

			mScenarioDialog	= new ScenarioData();
			mRewardsDialog	= new Rewards();
			mRewardsDialog.SetTooltips();
			mSkirmishDialog	= new SkirmishData();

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
			this.mMapView = new Zenvomex.UserControl1();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuLoadMap = new System.Windows.Forms.MenuItem();
			this.menuExit = new System.Windows.Forms.MenuItem();
			this.menuEdit = new System.Windows.Forms.MenuItem();
			this.menuAddSquad = new System.Windows.Forms.MenuItem();
			this.menuShowDeploy = new System.Windows.Forms.MenuItem();
			this.menuSkirmishMap = new System.Windows.Forms.MenuItem();
			this.menuScenario = new System.Windows.Forms.MenuItem();
			this.menuScenarioData = new System.Windows.Forms.MenuItem();
			this.menuRewards = new System.Windows.Forms.MenuItem();
			this.menuSkirmishData = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// mMapView
			// 
			this.mMapView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mMapView.Name = "mMapView";
			this.mMapView.TabIndex = 0;
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuFile,
				this.menuEdit,
				this.menuScenario});
			// 
			// menuFile
			// 
			this.menuFile.Index = 0;
			this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuLoadMap,
				this.menuExit});
			this.menuFile.Text = "&File";
			// 
			// menuLoadMap
			// 
			this.menuLoadMap.Index = 0;
			this.menuLoadMap.Text = "&Load Map...";
			this.menuLoadMap.Click += new System.EventHandler(this.menuLoadMap_Click);
			// 
			// menuExit
			// 
			this.menuExit.Index = 1;
			this.menuExit.Text = "E&xit";
			this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
			// 
			// menuEdit
			// 
			this.menuEdit.Index = 1;
			this.menuEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuAddSquad,
				this.menuShowDeploy,
				this.menuSkirmishMap});
			this.menuEdit.Text = "&Edit";
			// 
			// menuAddSquad
			// 
			this.menuAddSquad.Index = 0;
			this.menuAddSquad.Text = "&Add Squad...";
			this.menuAddSquad.Click += new System.EventHandler(this.menuAddSquad_Click);
			// 
			// menuShowDeploy
			// 
			this.menuShowDeploy.Index = 1;
			this.menuShowDeploy.Text = "Show &Deployment";
			this.menuShowDeploy.Click += new System.EventHandler(this.menuShowDeploy_Click);
			// 
			// menuSkirmishMap
			// 
			this.menuSkirmishMap.Index = 2;
			this.menuSkirmishMap.Text = "&Skirmish Map";
			this.menuSkirmishMap.Click += new System.EventHandler(this.menuSkirmishMap_Click);
			// 
			// menuScenario
			// 
			this.menuScenario.Index = 2;
			this.menuScenario.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuScenarioData,
				this.menuRewards,
				this.menuSkirmishData});
			this.menuScenario.Text = "&Scenario";
			// 
			// menuScenarioData
			// 
			this.menuScenarioData.Index = 0;
			this.menuScenarioData.Text = "Scenario &Data...";
			this.menuScenarioData.Click += new System.EventHandler(this.menuScenarioData_Click);
			// 
			// menuRewards
			// 
			this.menuRewards.Index = 1;
			this.menuRewards.Text = "&Rewards...";
			this.menuRewards.Click += new System.EventHandler(this.menuRewards_Click);
			// 
			// menuSkirmishData
			// 
			this.menuSkirmishData.Index = 2;
			this.menuSkirmishData.Text = "S&kirmish Data...";
			this.menuSkirmishData.Click += new System.EventHandler(this.menuSkirmishData_Click);
			// 
			// CEditor
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(800, 560);
			this.Controls.Add(this.mMapView);
			this.Menu = this.mainMenu;
			this.Name = "CEditor";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Scenario Editor";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new CEditor());
		}

		// The deployment grid leaves out the map's 64-pixel border and uses 8-pixel tiles, as
		// CBattleMap.Load sizes mDeployment.
		public static int GetOrderTileWidth()
		{
			// Integer division drops any part tile: a 512 by 384 map gives (512-128)/8 = 48
			// columns and (384-128)/8 = 32 rows.
			return (mBattleMap==null) ? 0 : (mBattleMap.mWidth-128)/8;
		}

		public static int GetOrderTileHeight()
		{
			return (mBattleMap==null) ? 0 : (mBattleMap.mHeight-128)/8;
		}

		public static bool IsValidTile(int x, int y)
		{
			// With no map both sizes are 0, so every tile is invalid and mouse edits on the grid
			// do nothing.
			return (x>=0)&&(y>=0)&&(x<GetOrderTileWidth())&&(y<GetOrderTileHeight());
		}

		/// <summary>
		/// Only Ctrl (Keys.ControlKey) is tracked; any other key reads as up.
		/// </summary>
		public static bool IsKeyDown(int key)
		{
			// Control.ModifierKeys reads the keyboard state at the moment of the call, not at the
			// time of any mouse event.
			return (key==(int)Keys.ControlKey)&&((Control.ModifierKeys & Keys.Control)!=0);
		}

		private void menuLoadMap_Click(object sender, System.EventArgs e)
		{
			TextEntryBox box = new TextEntryBox();
			box.Text = "Map name (no extension)";
			// The box is prefilled with the current map's name, or with the default map when none
			// is loaded yet.
			box.Set((mBattleMap!=null) ? mBattleMap.mMapName : DEFAULT_MAP);

			if (box.ShowDialog(this)==DialogResult.OK)
			{
				CBattleMap map = new CBattleMap();
				try
				{
					map.Load(box.mString);
					// Assigned only after Load returns, so a load that throws leaves the previous
					// map in place.
					mBattleMap = map;
					// Rescales the view to the new map's size, which can differ from the last one.
					mMapView.UserControl1_Resize(this, e);
				}
				catch (FileNotFoundException)
				{
					// CPalettePCX has told the user; the previous map stays.
				}
			}
			// Closing a form shown with ShowDialog does not dispose it, so it is disposed here on
			// both OK and Cancel.
			box.Dispose();
		}

		private void menuExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Shows the pick list; returns the item double-clicked, or selected when Exit is
		/// pressed, or null.
		/// </summary>
		private object Pick(CPickList pick)
		{
			object item = null;
			if (pick.ShowDialog(this)==DialogResult.OK)
			{
				item = pick.List.SelectedItem;
			}
			pick.Dispose();
			return item;
		}

		private void menuAddSquad_Click(object sender, System.EventArgs e)
		{
			if (mBattleMap==null)	return;

			CPickList pick = new CPickList();
			// Each item keeps its template index in mData, so the pick maps straight back to
			// mSideData.mSquads.
			for (int n=0 ; n<mSideData.mSquadCount ; n++)
			{
				CListItem item = new CListItem();
				item.mString = mSideData.mSquads[n].name;
				item.mData = n;
				pick.List.Items.Add(item);
			}

			CListItem picked = (CListItem)Pick(pick);
			if (picked==null)	return;

			TSquadTemplate template = mSideData.mSquads[picked.mData];
			CSquad squad = new CSquad();
			squad.mSquadType = picked.mData;
			squad.mMen = template.men;
			squad.mNameID = template.stringID;
			squad.mWaypoints[0].mFormation = template.defaultFormation;
			squad.mDeployed = true;
			// Moves the first waypoint inside the map border and onto the tile grid for the
			// squad's size; a new squad lands at (64,64).
			mMapView.Limit(ref squad.mWaypoints[0], squad.mMen);

			// Grows the array by one, so code that still holds the old array does not see the new
			// squad.
			CSquad[] list = new CSquad[mSquadList.Length+1];
			mSquadList.CopyTo(list, 0);
			list[mSquadList.Length] = squad;
			mSquadList = list;
			mMapView.Invalidate();
		}

		public void SelectSquad(int squad)
		{
			mCurrentSquad = squad;
			// The title shows the list index and the template name, for example "(1) ARCHERS", and
			// not the string-store name.
			Text = "(" + squad + ") " + mSideData.mSquads[mSquadList[squad].mSquadType].name;
		}

		private void menuShowDeploy_Click(object sender, System.EventArgs e)
		{
			// The chained assignment keeps the menu check mark and the flag in step.
			mShowDeploy = menuShowDeploy.Checked = !mShowDeploy;
			mMapView.Invalidate();
		}

		private void menuSkirmishMap_Click(object sender, System.EventArgs e)
		{
			// Only the flag and the check mark change; nothing is repainted.
			mSkirmishMap = menuSkirmishMap.Checked = !mSkirmishMap;
		}

		private void menuScenarioData_Click(object sender, System.EventArgs e)
		{
			mScenarioDialog.ShowDialog(this);
			mMapView.Invalidate();
		}

		private void menuRewards_Click(object sender, System.EventArgs e)
		{
			mRewardsDialog.ShowDialog(this);
		}

		/// <summary>
		/// Picks a skill for the reward selected in the Rewards dialog; with none selected nothing
		/// changes.
		/// </summary>
		public void SelectRewardSkill()
		{
			// A negative value means no reward is selected in the dialog.
			int reward = mRewardsDialog.GetCurrentReward();
			if (reward<0)	return;

			CPickList pick = new CPickList();
			for (int n=0 ; n<mSideData.mBonusCount ; n++)
			{
				// The items are the bonus tag strings themselves, so Pick's result can be cast
				// straight to string.
				pick.List.Items.Add(mSideData.mBonus[n].bonusTag);
			}

			string skill = (string)Pick(pick);
			if (skill!=null)
			{
				// Cancel returns null and leaves the reward's current skill unchanged.
				mRewards[reward].mSkillString = skill;
			}
		}

		private void menuSkirmishData_Click(object sender, System.EventArgs e)
		{
			mSkirmishDialog.ShowDialog(this);
		}
	}
}
