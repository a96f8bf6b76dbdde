/*
 * Edits the scenario's reward entries, which are held in CEditor.mInstance as mRewards, with
 * mRewardCount of them in use. The list shows one index per entry, and it is rebuilt each time the
 * form is shown. Picking an entry copies its fields into the controls while mNoChange is set.
 * After that, any edit writes every field of the selected entry back at once. Delete and the skill
 * button finish by re-running the selection handler, so the controls match the stored data.
 */
namespace Zenvomex {
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

	/// <summary>
	/// Summary description for Rewards.
	/// </summary>
	public class Rewards : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox RewardGold;
		private System.Windows.Forms.TextBox RewardShield;
		private System.Windows.Forms.TextBox RewardWeapon;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button RewardSkill;
		private System.Windows.Forms.ListBox RewardsList;
		private System.Windows.Forms.Button RewardDelete;
		private System.Windows.Forms.Button RewardAdd;
		private System.Windows.Forms.Button RewardClose;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox RewardStringID;
		private System.Windows.Forms.CheckBox RewardOnWin;
		/// <summary>
		/// Set only while RewardsList_SelectedIndexChanged fills the controls, so the change events
		/// raised by that filling do not write a half-loaded set of fields back over the reward
		/// being shown.
		/// </summary>
		private bool					mNoChange;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox RewardUpgrade;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox RewardCard;
		private System.Windows.Forms.CheckBox RewardOnce;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Rewards()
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
            this.RewardGold = new System.Windows.Forms.TextBox();
            this.RewardShield = new System.Windows.Forms.TextBox();
            this.RewardWeapon = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.RewardSkill = new System.Windows.Forms.Button();
            this.RewardsList = new System.Windows.Forms.ListBox();
            this.RewardDelete = new System.Windows.Forms.Button();
            this.RewardAdd = new System.Windows.Forms.Button();
            this.RewardClose = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.RewardStringID = new System.Windows.Forms.TextBox();
            this.RewardOnWin = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.RewardUpgrade = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.RewardCard = new System.Windows.Forms.TextBox();
            this.RewardOnce = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // RewardGold
            // 
            this.RewardGold.Location = new System.Drawing.Point(312, 24);
            this.RewardGold.Name = "RewardGold";
            this.RewardGold.Size = new System.Drawing.Size(88, 20);
            this.RewardGold.TabIndex = 0;
            this.RewardGold.Text = "";
            this.RewardGold.TextChanged += new System.EventHandler(this.RewardValueChanged);
            // 
            // RewardShield
            // 
            this.RewardShield.Location = new System.Drawing.Point(312, 96);
            this.RewardShield.Name = "RewardShield";
            this.RewardShield.Size = new System.Drawing.Size(88, 20);
            this.RewardShield.TabIndex = 2;
            this.RewardShield.Text = "";
            this.RewardShield.TextChanged += new System.EventHandler(this.RewardValueChanged);
            // 
            // RewardWeapon
            // 
            this.RewardWeapon.Location = new System.Drawing.Point(312, 64);
            this.RewardWeapon.Name = "RewardWeapon";
            this.RewardWeapon.Size = new System.Drawing.Size(88, 20);
            this.RewardWeapon.TabIndex = 1;
            this.RewardWeapon.Text = "";
            this.RewardWeapon.TextChanged += new System.EventHandler(this.RewardValueChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(224, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 16);
            this.label1.TabIndex = 3;
            this.label1.Text = "Gold";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(224, 96);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 16);
            this.label2.TabIndex = 4;
            this.label2.Text = "Shield Mask";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(224, 64);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 16);
            this.label3.TabIndex = 5;
            this.label3.Text = "Weapon Mask";
            // 
            // RewardSkill
            // 
            this.RewardSkill.Location = new System.Drawing.Point(264, 272);
            this.RewardSkill.Name = "RewardSkill";
            this.RewardSkill.Size = new System.Drawing.Size(176, 24);
            this.RewardSkill.TabIndex = 6;
            this.RewardSkill.Text = "<No Skill>";
            this.RewardSkill.Click += new System.EventHandler(this.RewardSkill_Click);
            // 
            // RewardsList
            // 
            this.RewardsList.Location = new System.Drawing.Point(24, 32);
            this.RewardsList.Name = "RewardsList";
            this.RewardsList.Size = new System.Drawing.Size(184, 251);
            this.RewardsList.TabIndex = 8;
            this.RewardsList.SelectedIndexChanged += new System.EventHandler(this.RewardsList_SelectedIndexChanged);
            // 
            // RewardDelete
            // 
            this.RewardDelete.Location = new System.Drawing.Point(448, 24);
            this.RewardDelete.Name = "RewardDelete";
            this.RewardDelete.TabIndex = 10;
            this.RewardDelete.Text = "Delete";
            this.RewardDelete.Click += new System.EventHandler(this.RewardDelete_Click);
            // 
            // RewardAdd
            // 
            this.RewardAdd.Location = new System.Drawing.Point(80, 296);
            this.RewardAdd.Name = "RewardAdd";
            this.RewardAdd.TabIndex = 11;
            this.RewardAdd.Text = "Add";
            this.RewardAdd.Click += new System.EventHandler(this.RewardAdd_Click);
            // 
            // RewardClose
            // 
            this.RewardClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.RewardClose.Location = new System.Drawing.Point(24, 472);
            this.RewardClose.Name = "RewardClose";
            this.RewardClose.TabIndex = 12;
            this.RewardClose.Text = "Close";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(224, 160);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(80, 16);
            this.label4.TabIndex = 14;
            this.label4.Text = "String ID";
            // 
            // RewardStringID
            // 
            this.RewardStringID.Location = new System.Drawing.Point(312, 160);
            this.RewardStringID.Name = "RewardStringID";
            this.RewardStringID.Size = new System.Drawing.Size(88, 20);
            this.RewardStringID.TabIndex = 3;
            this.RewardStringID.Text = "";
            this.RewardStringID.TextChanged += new System.EventHandler(this.RewardValueChanged);
            // 
            // RewardOnWin
            // 
            this.RewardOnWin.Location = new System.Drawing.Point(216, 232);
            this.RewardOnWin.Name = "RewardOnWin";
            this.RewardOnWin.TabIndex = 4;
            this.RewardOnWin.Text = "Award on Win";
            this.RewardOnWin.CheckStateChanged += new System.EventHandler(this.RewardValueChanged);
            this.RewardOnWin.CheckedChanged += new System.EventHandler(this.RewardValueChanged);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(224, 128);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 16);
            this.label5.TabIndex = 16;
            this.label5.Text = "Upgrade Mask";
            // 
            // RewardUpgrade
            // 
            this.RewardUpgrade.Location = new System.Drawing.Point(312, 128);
            this.RewardUpgrade.Name = "RewardUpgrade";
            this.RewardUpgrade.Size = new System.Drawing.Size(88, 20);
            this.RewardUpgrade.TabIndex = 15;
            this.RewardUpgrade.Text = "";
            this.RewardUpgrade.TextChanged += new System.EventHandler(this.RewardValueChanged);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(224, 192);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(80, 16);
            this.label6.TabIndex = 18;
            this.label6.Text = "Card Name";
            // 
            // RewardCard
            // 
            this.RewardCard.Location = new System.Drawing.Point(312, 192);
            this.RewardCard.Name = "RewardCard";
            this.RewardCard.Size = new System.Drawing.Size(88, 20);
            this.RewardCard.TabIndex = 17;
            this.RewardCard.Text = "";
            this.RewardCard.TextChanged += new System.EventHandler(this.RewardValueChanged);
            // 
            // RewardOnce
            // 
            this.RewardOnce.Location = new System.Drawing.Point(352, 232);
            this.RewardOnce.Name = "RewardOnce";
            this.RewardOnce.TabIndex = 19;
            this.RewardOnce.Text = "Win Once";
            this.RewardOnce.CheckStateChanged += new System.EventHandler(this.RewardValueChanged);
            this.RewardOnce.CheckedChanged += new System.EventHandler(this.RewardValueChanged);
            // 
            // Rewards
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(536, 517);
            this.Controls.Add(this.RewardOnce);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.RewardCard);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.RewardUpgrade);
            this.Controls.Add(this.RewardOnWin);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.RewardStringID);
            this.Controls.Add(this.RewardClose);
            this.Controls.Add(this.RewardAdd);
            this.Controls.Add(this.RewardDelete);
            this.Controls.Add(this.RewardsList);
            this.Controls.Add(this.RewardSkill);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.RewardWeapon);
            this.Controls.Add(this.RewardShield);
            this.Controls.Add(this.RewardGold);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Name = "Rewards";
            this.Text = "Rewards";
            this.VisibleChanged += new System.EventHandler(this.Rewards_VisibleChanged);
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// The delays are in milliseconds: a tip appears 50 ms after hovering and hides after five
		/// seconds. ShowAlways lets tips show even when this form is not the active window.
		/// </summary>
		public void SetTooltips() {
			ToolTip tips	= new ToolTip();
			tips.AutoPopDelay = 5000;
			tips.InitialDelay = 50;
			tips.ReshowDelay = 50;
			tips.ShowAlways = true;

			// Set up the ToolTip text for the control
			tips.SetToolTip(this.RewardGold, "Gold amount");
			tips.SetToolTip(this.RewardWeapon, "A weapon group value for awarded weapons");
			tips.SetToolTip(this.RewardUpgrade, "A group value for upgrades");
			tips.SetToolTip(this.RewardShield, "A shield group value for awarded offhand addons");
			tips.SetToolTip(this.RewardStringID, "Index into the reward strings to display for this reward");
			tips.SetToolTip(this.RewardOnWin, "Is this reward automatically rewarded when the mission is won?");
			tips.SetToolTip(this.RewardOnce, "Only use this reward the 1st time you win the scenario");
			tips.SetToolTip(this.RewardSkill, "Skill rewarded to general");
			tips.SetToolTip(this.RewardCard, "Name of the card to be rewarded (must be entered manually as we don't always know which campaign we should be looking in...");
		}

		/// <summary>
		/// Each item's text is its own index, so list position i is reward i and SelectedIndex can
		/// index mRewards directly.
		/// </summary>
		private void FillRewardsList() {
			RewardsList.Items.Clear();
			for (int i=0; i<CEditor.mInstance.mRewardCount; i++) {
				RewardsList.Items.Add(Convert.ToString(i));
			}
		}

		/// <summary>
		/// The boxes are blanked first, so a selection of -1 or past mRewardCount shows nothing.
		/// The checkboxes are only set inside the range check.
		/// </summary>
		private void RewardsList_SelectedIndexChanged(object sender, System.EventArgs e)	{
			mNoChange = true;
			RewardGold.Text		= "";
			RewardWeapon.Text	= "";
			RewardUpgrade.Text	= "";
			RewardShield.Text	= "";
			RewardStringID.Text	= "";
			RewardSkill.Text	= "";
			RewardCard.Text		= "";
			int index = RewardsList.SelectedIndex;
			if (index>=0 && index<CEditor.mInstance.mRewardCount) {
				RewardGold.Text				= Convert.ToString(CEditor.mInstance.mRewards[index].mGold);
				RewardWeapon.Text			= Convert.ToString(CEditor.mInstance.mRewards[index].mWeaponMask);
				RewardShield.Text			= Convert.ToString(CEditor.mInstance.mRewards[index].mShieldMask);
				RewardUpgrade.Text			= Convert.ToString(CEditor.mInstance.mRewards[index].mUpgradeMask);
				RewardStringID.Text			= Convert.ToString(CEditor.mInstance.mRewards[index].mStringID);
				RewardCard.Text				= CEditor.mInstance.mRewards[index].mCardString;
				string s			= CEditor.mInstance.mRewards[index].mSkillString;
				if (s.Length==0) {
					s = "<No Skill>";
				}
				RewardSkill.Text	= s;
				// Flags are stored as ints, and only exactly 1 ticks the box.
				RewardOnWin.Checked	= CEditor.mInstance.mRewards[index].mOnWin==1 ? true : false;
				RewardOnce.Checked	= CEditor.mInstance.mRewards[index].mOnce==1 ? true : false;
			}
			mNoChange = false;
		}

		private void RewardAdd_Click(object sender, System.EventArgs e)	{
			// Add only raises the count, to at most 4. The new last index shows whatever mRewards
			// already holds in that slot, so the array needs room for four entries.
			if (CEditor.mInstance.mRewardCount<4) {
				CEditor.mInstance.mRewardCount++;				// add to the end
				FillRewardsList();
				Refresh();
			}
		}

		/// <summary>
		/// This is wired to the form's VisibleChanged event, so the list is rebuilt each time the
		/// dialog opens.
		/// </summary>
		public void Rewards_VisibleChanged(object sender, System.EventArgs e) {
			FillRewardsList();
		}

		/// <summary>
		/// Returns -1 when nothing is selected; otherwise the reward index.
		/// </summary>
		public int GetCurrentReward() {
			return RewardsList.SelectedIndex;
		}

		private void RewardDelete_Click(object sender, System.EventArgs e)	{
			// Example: with three rewards and index 0 selected, slot 0 takes the old slot 2, the
			// count drops to 2 and slot 2 gets a fresh CReward. The handler is then called
			// directly so the controls follow the rebuilt list.
			int index = RewardsList.SelectedIndex;
			if (index>=0 && index<CEditor.mInstance.mRewardCount) {
				// The last reward is moved into the deleted slot, so order is not kept, and the
				// freed last slot gets a CReward of its own so no two slots share one.
				CEditor.mInstance.mRewards[index] = CEditor.mInstance.mRewards[CEditor.mInstance.mRewardCount-1];
				CEditor.mInstance.mRewardCount--;
				CEditor.mInstance.mRewards[CEditor.mInstance.mRewardCount] = new CReward();
			}
			FillRewardsList();
			RewardsList_SelectedIndexChanged(sender, e);
		}

		private void RewardSkill_Click(object sender, System.EventArgs e) {
			// The skill change is left to SelectRewardSkill. Re-running the selection handler then
			// puts the stored skill string, or the placeholder, on this button.
			CEditor.mInstance.SelectRewardSkill();
			RewardsList_SelectedIndexChanged(sender, e);
		}

		/// <summary>
		/// Every field is rebuilt from the controls on each event, not only the one that changed.
		/// The checkboxes are wired to both CheckStateChanged and CheckedChanged, so one click runs
		/// this twice and writes the same values both times.
		/// </summary>
		private void RewardValueChanged(object sender, System.EventArgs e) {
			if (!mNoChange) {
				int index = RewardsList.SelectedIndex;
				if (index>=0 && index<CEditor.mInstance.mRewardCount) {
					CEditor.mInstance.mRewards[index].mGold		= CUtils.atoi(RewardGold.Text);
					CEditor.mInstance.mRewards[index].mWeaponMask	= CUtils.atoi(RewardWeapon.Text);
					CEditor.mInstance.mRewards[index].mUpgradeMask	= CUtils.atoi(RewardUpgrade.Text);
					CEditor.mInstance.mRewards[index].mShieldMask	= CUtils.atoi(RewardShield.Text);
					CEditor.mInstance.mRewards[index].mStringID	= CUtils.atoi(RewardStringID.Text);
					CEditor.mInstance.mRewards[index].mCardString	= RewardCard.Text;
					// Resetting to 0 first means an unticked box stores 0 and a ticked one stores
					// 1, the encoding the selection handler reads back.
					CEditor.mInstance.mRewards[index].mOnWin		= 0;
					if (RewardOnWin.Checked) {
						CEditor.mInstance.mRewards[index].mOnWin	= 1;
					}
					CEditor.mInstance.mRewards[index].mOnce		= 0;
					if (RewardOnce.Checked) {
						CEditor.mInstance.mRewards[index].mOnce	= 1;
					}
				}
			}
		}
	}
}
