/*
 * Loads the scenario editor's reference data and holds its per-squad model. CSideData's
 * constructor reads formations, then skills, then hands the weapon and shield files to ReadAddons,
 * and only then parses the squad CSV, whose FORMATION, WEAPON, SHIELD and DEFAULTBONUSES columns
 * are resolved by name against those earlier tables. CSquad keeps one placed squad and its
 * waypoint array, growing or shrinking it one element at a time, and CalcRoute turns two waypoints
 * into a grid path of unit steps. CStringStore merges up to 64 text files into one tag-to-text
 * table, and two small dialogs edit the skirmish flags and a single string.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

public class CReward
{
	public int				mGold;
	public int				mWeaponMask;
	public int				mShieldMask;
	public int				mUpgradeMask;
	public String 			mSkillString;
	public String			mCardString;
	public int				mStringID;
	public int				mOnWin;
	public int				mOnce;

	/// <summary>
	/// Only mSkillString and mStringID get values here; mCardString is left null and the integer
	/// fields start at zero.
	/// </summary>
	public CReward()
	{
		mSkillString	= "";
		mStringID		= -1;
	}
};

namespace Zenvomex
{
	public partial class CSideData
	{
		 public const int	MAX_SQUAD_TEMPLATES = 128;
		 public const int	MAX_FORMATIONS = 32;
		 public const int	MAX_ARENA_BONUSES = 256;
		 public const int	MAX_ATTACK_TYPES = 16;
		 public const int	MAX_BONUS_TAG = 63;
		 public const int	MAX_BONUS_REQUIREMENTS = 4;

		 public const int	BONUS_NONE = -1;

		 public const int	BONUS_FLAG_EQUIPMENT = 1;
		 public const int	MAX_BONUS_LEVELS = 32;
		 public const int	MAX_ARENA_ADDONS = 255;

		 /// <summary>
		 /// Column tags for the skills file; a tag's position here is its slot number, and
		 /// IdentifyString can map a name to such a position without regard to case.
		 /// </summary>
		 string[]			sBonusFileTags = 
		 { 
			"BONUS",
			"STRING",
			"ARMOUR",
			"CONCUSS",
			"DAMAGE",
			"CHANCETOHIT",
			"AGILITY",
			"MORALE",
			"FORMATION",
			"SHOTDAMAGE",
			"SHOTARMOUR",
			"SHOTCONCUSS",
			"CRITICALHIT",
			"HEALTH",
			"EXPERIENCE",
			"SHOTCHANCETOHIT",
			"ORDERCOST",
			"ORDERPOINTS",
			"ORDERGROW",
			"DEFENDTYPE",
			"ATTACKTYPE",
			"RANGE",
			"SHOTS",
			"LEADERRADIUS",
			"TRAMPLE",
			"TRAMPLEAVOID",
			"A0",
			"A1",
			"A2",
			"A3",
			"A4",
			"A5",
			"A6",
			"A7",
			"A8",
			"A9",
			"A10",
			"A11",
			"A12",
			"A13",
			"A14",
			"A15",
			"DA0",
			"DA1",
			"DA2",
			"DA3",
			"DA4",
			"DA5",
			"DA6",
			"DA7",
			"DA8",
			"DA9",
			"DA10",
			"DA11",
			"DA12",
			"DA13",
			"DA14",
			"DA15",
			"REQUIRES",
			"REPLACES",
			"COST" };

		public int					mSquadCount;
		public TSquadTemplate[]		mSquads;
		
		public TFormation[]			mFormations;
		public int					mNumFormations;

		// addons
		public int[]				mAddonCount;
		/// <summary>
		/// The first index is an EAddons type and the second an addon slot; only the first
		/// mAddonCount[type] slots of a row are searched by FindAddon.
		/// </summary>
		public TAddon[,]			mAddons;	

		// bonuses
		public TBonus[]				mBonus;
		public int					mBonusCount;

		/// <summary>
		/// The order of steps matters: squad rows look up formations, bonuses and addons by name,
		/// so those tables must be filled before SQUADS.CSV is read.
		/// </summary>
		public CSideData()
		{
			// Every field is set so the struct is definitely assigned before it is passed by ref
			// to FindAddon.
			TAddon	addon;
			addon.index = 0;
			addon.file  = "";
			addon.name  = "";

			 mAddonCount = new int[(int)EAddons.eatMaxArenaAddons];
			 mAddons	 = new TAddon[(int)EAddons.eatMaxArenaAddons,MAX_ARENA_ADDONS];

			LoadFormations();
			LoadBonuses();

			ReadAddons((int)EAddons.eatWeapon, "DATA\\WEAPONS.TXT");
			ReadAddons((int)EAddons.eatShield, "DATA\\SHIELDS.TXT");
			 
			mSquads = new TSquadTemplate[MAX_SQUAD_TEMPLATES];

			for (int sq = 0 ; sq < CSideData.MAX_SQUAD_TEMPLATES ; sq++)
			{
				// MAX_FORMATIONS is above every formation index, so the first FORMATION column
				// always lowers it. The default ends up as the lowest-numbered formation listed. A
				// squad with no FORMATION column keeps MAX_FORMATIONS.
				mSquads[sq].defaultFormation = MAX_FORMATIONS;
				mSquads[sq].men				 = 48;

				// A 1 at [type, index] marks that addon as allowed for this template; everything
				// else stays 0.
				mSquads[sq].allowedAddons	 = new byte[(int)EAddons.eatMaxArenaAddons,CSideData.MAX_ARENA_ADDONS];
				mSquads[sq].defaultBonuses	 = new int[MAX_BONUS_LEVELS];
			}


			StreamReader r = null;
			try
			{
				r = new StreamReader("DATA\\SQUADS.CSV");

				String line;
				String[] oldtokens;
				String[] tokens;

				String command;

				// Each data row after the tag line becomes the next template in file order. Its
				// cells are matched to tags by column position, up to the shorter of the two rows.
				line = CUtils.GetLine(r);

				// skip the first line, the second holds the tags

				line = CUtils.GetLine(r);
				if (line == null)
				{
					MessageBox.Show("Failed to load the tag line in the squad file", "Error", 
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
					
				oldtokens = CUtils.CSVTokens(line);
				CUtils.StripCSVFromStrings(oldtokens);

				while ((line = CUtils.GetLine(r)) != null)
				{
					tokens = CUtils.CSVTokens(line);
					CUtils.StripCSVFromStrings(tokens);

					for (int t=0 ; t<oldtokens.GetLength(0) && t<tokens.GetLength(0) ; t++)
					{
						command = oldtokens[t];

						if (command=="NAME") // name
						{
							// Stored upper case, which is what GetSquadFromName relies on when it
							// upper-cases its query.
							mSquads[mSquadCount].name = tokens[t].ToUpper();

							Console.WriteLine("{0}",mSquads[mSquadCount].name);
						}
						
						if (command=="MEN")
						{
							mSquads[mSquadCount].men = Convert.ToInt32(tokens[t]);
						}
						
						if (command=="ID")
						{
							mSquads[mSquadCount].stringID = Convert.ToInt32(tokens[t]);
						}
						
						if (command=="ICONID")
						{
							String filename = String.Format( @"DATA\UI\TEXTURES\ICONS\{0}.TGA",tokens[t] );
							mSquads[mSquadCount].icon = new CTGA( filename );
						}

						if (command=="FORMATION")
						{
							// An unknown name gives 0, so it sets bit 0 rather than failing.
							int form = GetFormationFromName(tokens[t]);

							// Example: FORMATION cells naming formations 3 and 1 give formations =
							// 0b1010 = 10 and defaultFormation = 1.
							mSquads[mSquadCount].formations |= (uint)(1<<form);

							if (form < mSquads[mSquadCount].defaultFormation)
							{
								mSquads[mSquadCount].defaultFormation = form;
							}
						}
						
						if (command=="WEAPON" && tokens[t].Length!=0)
						{
							// A leading '*' is removed before lookup, so "*X" and "X" allow the
							// same addon.
							if (tokens[t][0]=='*')
								tokens[t] = tokens[t].Substring(1);

							if (FindAddon((int)EAddons.eatWeapon,tokens[t],ref addon)==true)
							{
								mSquads[mSquadCount].allowedAddons[(int)EAddons.eatWeapon,addon.index] = 1;
							}
							else
							{
								MessageBox.Show("Failed to find weapon in squads file " + tokens[t],"Warning", 
									MessageBoxButtons.OK, MessageBoxIcon.Warning);								
							}
						}

						if (command=="SHIELD" && tokens[t].Length!=0)
						{
							if (tokens[t][0]=='*')
								tokens[t] = tokens[t].Substring(1);

							if (FindAddon((int)EAddons.eatShield,tokens[t],ref addon)==true)
							{
								mSquads[mSquadCount].allowedAddons[(int)EAddons.eatShield,addon.index] = 1;
							}
							else
							{
								MessageBox.Show("Failed to find shield in squads file " + tokens[t],"Warning", 
									MessageBoxButtons.OK, MessageBoxIcon.Warning);								
							}
						}



						if (command=="DEFAULTBONUSES")
						{
							int b;
							String[]	names = CUtils.Tokens(tokens[t]);
							int count = names.GetLength(0);

							// Capping at MAX_BONUS_LEVELS-1 (31) leaves at least the last entry of
							// defaultBonuses at 0.
							if (count>MAX_BONUS_LEVELS-1)
								count = MAX_BONUS_LEVELS-1;
							
							for (int n=0 ; n<count ; n++)
							{
								b = GetBonus(names[n]);

								if (b==CSideData.BONUS_NONE)
								{
									MessageBox.Show("Failed to find DEFAULTBONUSES " + names[n],"Warning", 
										MessageBoxButtons.OK, MessageBoxIcon.Warning);								
								}

								// 0 therefore means an empty slot; a bonus at index 4 is stored as
								// 5, and a missing name (BONUS_NONE, -1) is stored as 0.
								mSquads[mSquadCount].defaultBonuses[n] = b+1;	// one-based here.
							}
						}
					}

					// Counted only after the whole row is read, so a row that throws partway is
					// not counted, though rows before it are kept.
					mSquadCount++;
				}
			}
			catch
			{
				// Any exception, such as a non-numeric MEN or ID cell, ends the load here with one
				// message.
				MessageBox.Show("Failed to load the Squad file", "Error", 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				if (r!=null)	r.Close();
			}


			for (int sq = 0 ; sq < mSquadCount ; sq++)
			{
				Console.WriteLine("{0}",mSquads[sq].name);
			}
		}

		#region DATA FUNCTIONS
		public void LoadFormations()
		{
			mFormations = new TFormation[MAX_FORMATIONS];

			StreamReader r = null;
			try
			{
				r = new StreamReader("DATA\\FORMATIONS.CSV");

				String			line;
				String[]		tokens;
				int i, j;

				// Each CUtils.GetInt call takes the next value from the reader, so the reads below
				// must follow the file's layout exactly.
				mNumFormations = CUtils.GetInt(r);	// number of formations

				for (int f=0 ; f<mNumFormations ; f++)
				{
					int width	= CUtils.GetInt(r);
					int height	= CUtils.GetInt(r);
					mFormations[f].mWidth = width;
					mFormations[f].mHeight = height;

					int defOffset = CUtils.GetInt(r);

					// A -1 is followed by seven more integers; reading them keeps the reader
					// aligned with the next field.
					if (defOffset==-1)	// fixed def.
					{
						for (j=0 ; j<7 ; j++)
						{
							defOffset = CUtils.GetInt(r);
						}
					}

					CUtils.GetInt(r);	// old attribute

					mFormations[f].mTooltipID = CUtils.GetInt(r);	// string ref for tool tip.

					mFormations[f].mName = CUtils.GetLine(r).TrimEnd(new Char[]{','});

					mFormations[f].mData = new sbyte[width*height];

					for (j=0 ; j<height ; j++)
					{
						line = CUtils.GetLine(r);
						tokens = CUtils.Tokens(line);

						for (i=0 ; i<width ; i++)
						{
							// Row-major layout: with width 3, cell (x=2, y=1) lands at index 5.
							mFormations[f].mData[i+j*width] = Convert.ToSByte(tokens[i]);
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				Console.WriteLine("Exception" +ex.StackTrace);
				MessageBox.Show("Failed to load the Formations file", "Error", 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}		
			finally
			{
				if (r!=null)	r.Close();
			}
		}


		/// <summary>
		/// Exact, case-sensitive match on the trimmed name; an unknown name returns 0, the first
		/// formation, not an error value.
		/// </summary>
		public int GetFormationFromName(String name)
		{
			for (int f=0 ; f<mNumFormations ; f++)
			{
				if (mFormations[f].mName==name)
					return f;
			}

			return 0;
		}


		/// <summary>
		/// Finds the bounding box of the cells whose value is below men. Example: a 2x2 grid
		/// holding 0,1 / 2,3 with men 2 fills only the top row, giving a 2x1 size. Any value below
		/// men counts, negative ones included.
		/// </summary>
		public Rectangle CalcFormationSize(int formation, int men)
		{
			int x,y;
			int xsize = 0;
			int ysize = 0;

			int width = mFormations[formation].mWidth;
			int height = mFormations[formation].mHeight;

			int minx,miny;
			int maxx,maxy;

			minx = 10000;		// make certain will be min
			miny = 10000;

			maxx = -10000;
			maxy = -10000;


			int i=0;
			for (y=0 ; y<height ; y++)
			{
				for (x=0 ; x<width ; x++)
				{
					if (mFormations[formation].mData[i++] < men)
					{
						if (x<minx)
							minx = x;

						if (x>maxx)
							maxx = x;
				
						if (y<miny)
							miny = y;

						if (y>maxy)
							maxy = y;
					}
				}
			}
		
			// When no cell qualifies the sentinels stay in place, so a positive size needs at
			// least one qualifying cell.
			xsize = maxx-minx+1;
			ysize = maxy-miny+1;

			// The origin is always 0,0; only the width and height carry the result.
			Rectangle	ret = new Rectangle(0,0,xsize,ysize);

			return ret;
		}


		/// <summary>
		/// Returns the index of the first entry equal to command ignoring case, or -1 if none
		/// matches.
		/// </summary>
		public int IdentifyString(String command, String[] check)
		{
			for (int n=0 ; n<check.GetLength(0) ; n++)
			{
				if (command.ToUpper() == check[n].ToUpper())
					return n;
			}
			
			return -1;
		}

		/// <summary>
		/// Uses the same scheme as the squad file, skipped first line then a tag row, but acts only
		/// on the BONUS column.
		/// </summary>
		void LoadBonuses()
		{
			String		line;
			String[]	oldtokens;
			String[]	tokens;

			String command;

			int			b = -1;

			mBonusCount = 0;

			mBonus = new TBonus[MAX_ARENA_BONUSES];

			for (int i=0 ; i<MAX_ARENA_BONUSES ; i++)
			{
				// One slot per entry of sBonusFileTags.
				mBonus[i].bonuses		= new int[(int)EBonus.eNumberOfBonusTags];
				mBonus[i].required		= new int[CSideData.MAX_BONUS_REQUIREMENTS];
				mBonus[i].replaces		= new int[CSideData.MAX_BONUS_REQUIREMENTS];
			}

			StreamReader r = null;
			try
			{
				int	n;

				r = new StreamReader("DATA\\SKILLS.CSV");

				line = CUtils.GetLine(r);

				// skip the first line, the second holds the tags

				line = CUtils.GetLine(r);
				if (line == null)
				{
					MessageBox.Show("Failed to load the tag line in the skills file", "Error", 
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
					
				oldtokens = CUtils.CSVTokens(line);
				CUtils.StripCSVFromStrings(oldtokens);

				while ((line = CUtils.GetLine(r)) != null)
				{
					tokens = CUtils.CSVTokens(line);
					CUtils.StripCSVFromStrings(tokens);

					for (int t=0 ; t<oldtokens.GetLength(0) && t<tokens.GetLength(0) ; t++)
					{
						command = oldtokens[t];

						// Each BONUS cell starts a new entry, so with b starting at -1 the first
						// entry is index 0.
						if (command=="BONUS") // name
						{
							mBonusCount = b;
							b++;		// next bonus.

							String[] det = CUtils.Tokens(tokens[t]);

							// Only the first token of the cell is kept as the tag, and it is
							// stored without case change.
							mBonus[b].bonusTag = det[0];

							// clear the link to the requirement just in case there isn't one.

							for (n=0 ; n<CSideData.MAX_BONUS_REQUIREMENTS ; n++)
							{
								mBonus[b].required[n] = CSideData.BONUS_NONE;
								mBonus[b].replaces[n] = CSideData.BONUS_NONE;
							}

							// A cell with exactly two tokens sets the eBonus slot of the new entry
							// to 1.
							if (det.GetLength(0)==2)
							{
								mBonus[b].bonuses[(int)EBonus.eBonus] = 1;
							}
						}
					}
				}

				// Example: three BONUS cells leave b at 2, giving a count of 3.
				mBonusCount = b+1;
			}
			catch
			{
				MessageBox.Show("Failed to load the the skills file", "Error", 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				if (r!=null)	r.Close();
			}
		}


		/// <summary>
		/// Only the query is upper-cased, so a match needs the stored tag to already be upper case;
		/// the first match wins.
		/// </summary>
		public int GetBonus(String name)
		{
			for (int n=0 ; n<mBonusCount ; n++)
			{
				if (name.ToUpper() == mBonus[n].bonusTag)
					return n;
			}

			return CSideData.BONUS_NONE;
		}


		/// <summary>
		/// Compares names ignoring case and copies the matching entry into addon; on a miss addon
		/// is left as it was.
		/// </summary>
		public bool FindAddon(int type, String name, ref TAddon addon)
		{			
			for (int n=0 ; n<mAddonCount[type] ; n++)
			{
				if (name.ToUpper()==mAddons[type,n].name.ToUpper())
				{
					addon = mAddons[type,n];
					return true;	
				}
			}

			return false;
		}
		#endregion

		/// <summary>
		/// Returns the index of the first template with that name ignoring case, or -1.
		/// </summary>
		public int GetSquadFromName(String name)
		{
			name = name.ToUpper();

			for (int n=0 ; n<mSquadCount ; n++)
			{
				if (name==mSquads[n].name)
					return n;
			}

			return -1;
		}
	}


	public class SkirmishData : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox SkirmishText0;
		private System.Windows.Forms.Button SD_OK;
		private System.Windows.Forms.TextBox SkirmishText1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;

		/// <summary>
		/// Backing values for the Skirmish0 and Skirmish1 properties that the text boxes are bound
		/// to.
		/// </summary>
		private int			mSkirmishData0 = 0;
		private int			mSkirmishData1 = 0;

		private System.ComponentModel.Container components = null;

		public SkirmishData()
		{
			InitializeComponent();

			// Binding goes through the string properties below, which parse with CUtils.atoi.
			// Per the dialog's note, 0 means match the player's army size, and 1 to 3 pick small,
			// medium or large.
			SkirmishText0.DataBindings.Add("Text",this,"Skirmish0");
			SkirmishText1.DataBindings.Add("Text",this,"Skirmish1");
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
			this.SkirmishText0 = new System.Windows.Forms.TextBox();
			this.SD_OK = new System.Windows.Forms.Button();
			this.SkirmishText1 = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// SkirmishText0
			// 
			this.SkirmishText0.Location = new System.Drawing.Point(176, 64);
			this.SkirmishText0.Name = "SkirmishText0";
			this.SkirmishText0.Size = new System.Drawing.Size(152, 20);
			this.SkirmishText0.TabIndex = 0;
			this.SkirmishText0.Tag = "";
			this.SkirmishText0.Text = "0";
			// 
			// SD_OK
			// 
			this.SD_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.SD_OK.Location = new System.Drawing.Point(296, 352);
			this.SD_OK.Name = "SD_OK";
			this.SD_OK.Size = new System.Drawing.Size(80, 32);
			this.SD_OK.TabIndex = 1;
			this.SD_OK.Text = "OK";
			// 
			// SkirmishText1
			// 
			this.SkirmishText1.Location = new System.Drawing.Point(176, 104);
			this.SkirmishText1.Name = "SkirmishText1";
			this.SkirmishText1.Size = new System.Drawing.Size(152, 20);
			this.SkirmishText1.TabIndex = 2;
			this.SkirmishText1.Tag = "";
			this.SkirmishText1.Text = "0";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(72, 64);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "Side 0 Flags";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(72, 104);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(96, 16);
			this.label2.TabIndex = 4;
			this.label2.Text = "Side 1 Flags";
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.SystemColors.Info;
			this.label3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.label3.Location = new System.Drawing.Point(48, 152);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(296, 152);
			this.label3.TabIndex = 5;
			this.label3.Text = "The values for the flags are 0 for matching the user choice from the UI (i.e. the" +
				" AI will match the army size of the player).  Any value denotes a specific army si" +
				"ze (1 = small, 2 = med, 3 = large).   NOTE:  To have no \'created\' AI army, just d" +
				"on\'t give them any deploy spots.";
			this.label3.Click += new System.EventHandler(this.label3_Click);
			// 
			// SkirmishData
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 413);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.SkirmishText1);
			this.Controls.Add(this.SD_OK);
			this.Controls.Add(this.SkirmishText0);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "SkirmishData";
			this.Text = "SkirmishData";
			this.Load += new System.EventHandler(this.SkirmishData_Load);
			this.Activated += new System.EventHandler(this.SkirmishData_Activated);
			this.ResumeLayout(false);

		}
		#endregion

		private void SkirmishData_Load(object sender, System.EventArgs e)
		{
		}

		public void SkirmishData_Activated(object sender, System.EventArgs e)
		{
		}
		
		/// <summary>
		/// The get side turns the stored number back into text, so the box shows the parsed value,
		/// for example 0 after a non-numeric entry.
		/// </summary>
		public String Skirmish0
		{
			get
			{
				return mSkirmishData0.ToString();
			}

			set
			{
				// CUtils.atoi gives 0 for an empty or non-numeric field, so a mistyped flag
				// reads as 0 rather than blocking the dialog.
				mSkirmishData0 = CUtils.atoi(value);
			}
		}

		public String Skirmish1
		{
			get
			{
				return mSkirmishData1.ToString();
			}

			set
			{
				mSkirmishData1 = CUtils.atoi(value);
			}
		}



		private void label3_Click(object sender, System.EventArgs e)
		{
		
		}
	}

	// route is just a list of points ready to go (though not part of formation)
	public class TRoute
	{
		/// <summary>
		/// Values compared with CWaypoint.mFacing in CSquad.CalcRoute.
		/// </summary>
		public const int	ORDER_TARGET_TOP		= 1;
		public const int	ORDER_TARGET_LEFT		= 2;
		public const int	ORDER_TARGET_BOTTOM		= 3;
		public const int	ORDER_TARGET_RIGHT		= 4;

		public System.Drawing.Point[] route;

		public TRoute()
		{
			route = new System.Drawing.Point[0];
		}

		/// <summary>
		/// Each call allocates a new array one longer and copies the old points across, so building
		/// n points costs n copies.
		/// </summary>
		public void AddPoint(int x, int y)
		{
			int num = route.GetLength(0);

			System.Drawing.Point[] newptr = new System.Drawing.Point[num+1];

			System.Array.Copy(route,newptr,num);

			newptr[num] = new System.Drawing.Point();
			newptr[num].X = x;
			newptr[num].Y = y;

			route = newptr;
		}
	}
	

	public class CWaypoint
	{
		public int mIndex;		// index into the squad.  Just done to make easier when copying route.
		public int mX,mY;
		public int mFormation;
		public int mOrders;
		public int mFacing;

		public bool mSelected;

		// used for drag.  Set to current way point mX and mY when dragging,
		// set them back when over another point.
		public int	mDragX;
		public int	mDragY;

		public CWaypoint(int index)
		{
			mIndex = index;
			
			mSelected = false;

			mX = 0;
			mY = 0;
			mFormation = 0;
			mOrders = 0;
			mFacing = 0;
		}

		/// <summary>
		/// Clears mSelected instead of copying it, so copied waypoints start unselected.
		/// </summary>
		public void Copy(CWaypoint w)
		{
			mX			= w.mX;
			mY			= w.mY;
			mFormation	= w.mFormation;
			mOrders		= w.mOrders;
			mFacing		= w.mFacing;
			mIndex		= w.mIndex;

			mSelected	= false;
		}
	}
	
	public class CSquad
	{
		/// <summary>
		/// Size of mBonuses; entries are indexed by bonus index in CSideData, and nonzero means the
		/// squad has that bonus.
		/// </summary>
		public const int	MAX_ARENA_BONUSES = 256;
		public const int	MAX_ORDERS_IN_SQUAD=32;

		public bool		mDeployed;

		public int		mSquadType;
		public int		mIndexInArmy;

		public int		mNameID;
		public int		mLevel;
		public int		mAggression;

		public int		mWait;			// move from order.
		public int		mSide;
		public int		mRun;
		public int		mDecor;
		public int		mCanControl;


		public String	mWeaponName;
		public String	mShieldName;

		public int		mMen;
		public int[]	mAddons; 
		public int[]	mBonuses;

		public CWaypoint[]	mWaypoints;

		public CSquad()
		{
			mSide			= 1;			// evil

			mDecor			= -1;
			mAggression		= 1;			// set it to medium
			mRun			= 0;
			mWait			= 0;
			mCanControl		= 0;
			mSquadType		= -1;
			mIndexInArmy	= -1;
			mNameID			=  0;
			mLevel			= -1;
			mBonuses		= new int[MAX_ARENA_BONUSES];
			// A squad always starts with one waypoint at index 0.
			mWaypoints		= new CWaypoint[1];
			mWaypoints[0]	= new CWaypoint(0);

			mWeaponName		= "#";
			mShieldName		= "#";

			mDeployed		= false;

			mAddons			= new int[(int)EAddons.eatMaxArenaAddons];
		}


		/// <summary>
		/// Returns false when any other bonus the squad holds lists this one in its replaces array;
		/// the shared side data supplies the bonus table.
		/// </summary>
		public bool ShouldShowBonus(int bonus)
		{
			// if we have a bonus which replaces this bonus return false
			for (int b=0 ; b<CEditor.mSideData.mBonusCount ; b++)
			{
				// does this squad have this bonus
				if (b != bonus && mBonuses[b] !=0)
				{
					// find out if this bonus replaces this bonus
					for (int r=0 ; r<CSideData.MAX_BONUS_REQUIREMENTS ; r++)
					{
						if (CEditor.mSideData.mBonus[b].replaces[r] != CSideData.BONUS_NONE && CEditor.mSideData.mBonus[b].replaces[r]==bonus)
							return false;
					}
				}
			}

			return true;
		}


		/// <summary>
		/// Waypoints are rebuilt as new objects, so editing the copy's waypoints leaves the
		/// source's alone. Each keeps the source's mIndex and starts unselected.
		/// </summary>
		public void Copy(CSquad squad)
		{
			mSquadType		= squad.mSquadType;
			mDeployed		= squad.mDeployed;
			mIndexInArmy	= squad.mIndexInArmy;
			mNameID			= squad.mNameID;
			mLevel			= squad.mLevel;
			mAggression		= squad.mAggression;
			mWait			= squad.mWait;
			mRun			= squad.mRun;
			mDecor			= squad.mDecor;
			mSide			= squad.mSide;
			mCanControl		= squad.mCanControl;

			for (int i=0 ; i<CSquad.MAX_ARENA_BONUSES ; i++)
			{
				mBonuses[i] = squad.mBonuses[i];
			}

			mWaypoints	= new CWaypoint[squad.mWaypoints.GetLength(0)];

			for (int w=0 ; w<squad.mWaypoints.GetLength(0) ; w++)
			{
				mWaypoints[w]	= new CWaypoint(w);
				mWaypoints[w].Copy(squad.mWaypoints[w]);
			}

			mWeaponName = squad.mWeaponName;
			mShieldName = squad.mShieldName;

			mMen		= squad.mMen;

			for (int a=0 ; a<(int)EAddons.eatMaxArenaAddons ; a++)
			{
				mAddons[a] = squad.mAddons[a];
			}
		}


		/// <summary>
		/// Returns false once the array holds MAX_ORDERS_IN_SQUAD (32) waypoints. The new one gets
		/// mIndex equal to its position.
		/// </summary>
		public bool AddWaypoint()
		{
			// first find out how many way points we are using
			int num = mWaypoints.GetLength(0);

			if (num==MAX_ORDERS_IN_SQUAD)
				return false;

			// create new array with an extra element.
			CWaypoint[]	newptr = new CWaypoint[num+1];

			// copy the old ones accross.
			System.Array.Copy(mWaypoints,newptr,num);

			// init new one.
			newptr[num] = new CWaypoint(num);

			mWaypoints = newptr;
				
			return true;
		}


		/// <summary>
		/// An index past the end does nothing. The waypoints after the removed one move down a
		/// place but keep their old mIndex values.
		/// </summary>
		public void DeleteWaypoint(int index)
		{
			if (index < mWaypoints.GetLength(0))
			{
				int num = mWaypoints.GetLength(0);

				CWaypoint[]	newptr = new CWaypoint[num-1];

				int j=0;

				for (int i=0 ; i<num ; i++)
				{
					if (i!=index)
					{
						newptr[j]= mWaypoints[i];
						j++;
					}
				}

				mWaypoints = newptr;
			}
		}


		/// <summary>
		/// Builds a path of unit steps that includes both ends; equal points give an empty route.
		/// Example: (2,5) to (2,2) yields (2,5),(2,4),(2,3),(2,2).
		/// </summary>
		public TRoute CalcRoute(CWaypoint start, CWaypoint end)
		{
			System.Drawing.Point e,f,st;
			int inc;

			TRoute	route = new TRoute();

			f = new System.Drawing.Point();
			st = new System.Drawing.Point();

			f.X = end.mX;
			f.Y = end.mY;

			st.X = start.mX;
			st.Y = start.mY;

			if (st == f) 
				return route;

			e =new System.Drawing.Point(st.X,st.Y);
			
			if (start.mX == end.mX)			// X axis same - vertical
			{
				inc = 1;
				if (end.mY < start.mY)
					inc = -1;

				do 
				{
					route.AddPoint(e.X,e.Y);

					e.Y += inc;

				} while (e!= f);
			}
			else if (start.mY == end.mY)		// Y axis same - horizontal
			{
				inc = 1;
				if (end.mX < start.mX)
					inc = -1;

				do 
				{
					route.AddPoint(e.X,e.Y);

					e.X += inc;
				} while (e!= f);
			}
			else
			{
				// the facing at the goal decides whether to go across then down, or down then across.

				if ((end.mFacing==TRoute.ORDER_TARGET_LEFT) | (end.mFacing==TRoute.ORDER_TARGET_RIGHT))
				{
					inc = 1;
					if (end.mX <  start.mX)
						inc = -1;

					do 
					{
						route.AddPoint(e.X,e.Y);					

						e.X += inc;
					} while (e.X!=end.mX);

					inc = 1;
					if (end.mY  < start.mY)
						inc = -1;

					do 
					{
						route.AddPoint(e.X,e.Y);

						e.Y += inc;
					} while (e.Y!=end.mY);
				}
				else
				{
					inc = 1;
					if (end.mY  < start.mY)
						inc = -1;

					do 
					{
						route.AddPoint(e.X,e.Y);					

						e.Y += inc;
					} while (e.Y!=end.mY);

					inc = 1;
					if (end.mX <  start.mX)
						inc = -1;

					do 
					{
						route.AddPoint(e.X,e.Y);					

						e.X += inc;
					} while (e.X!=end.mX);
				}
			}

			// Every loop stops before adding the end point, so it is added once here.
			route.AddPoint(f.X,f.Y);

			return route;
		}
	}

	public class CStringStore
	{
		private	ArrayList	mStrings;

		public CStringStore()
		{
			mStrings = new ArrayList();

			// Files load in numeric order, and a tag seen again in a later file replaces the
			// earlier text.
			for (int n=0 ; n<64 ; n++)
			{
				string fullpath = "DATA\\TEXT\\TEXT" + n + ".TXT";

				LoadStringFile(fullpath);
			}
		}

		private void LoadStringFile(String filename)
		{
			char[]	delim = {' ','\t',','};
			TStringEntry		s;
			StreamReader		r;
			String		line;
			String		tag;
			String		str;
			int			n;
			
			try
			{
				r = new StreamReader(filename);
			}
			catch
			{
				// most text files are optional, so a missing one is not reported.
				return;				
			}

			try
			{
				// The first two lines are skipped; each later line without a double quote is
				// ignored.
				r.ReadLine();	// first line should be the tags as a guide
				r.ReadLine();

				while ((line = r.ReadLine())!=null)
				{
					tag = line;				

					n = tag.IndexOf("\"");

					if (n != -1)
					{
						// Example: the line HELLO, "Hi there", gives the tag HELLO and the text Hi
						// there, after trimming spaces, tabs, commas and the closing quote.
						tag = tag.Substring(0,n);

						tag = tag.Trim();
						tag = tag.TrimEnd(delim);

						
						str = line.Substring(n+1);
						str = str.TrimEnd(delim);
						str = str.TrimEnd(new Char[]{'"'});

						s.tag = tag.ToUpper();
						s.text = str;

						bool	bAdd	= false;
		
						// The check keeps one entry per tag, since additions only happen when no
						// entry matches.
						for (int i=0; i< mStrings.Count ; i++)
						{
							if ( ((TStringEntry)(mStrings[i])).tag == s.tag )
							{
								TStringEntry t = ((TStringEntry)(mStrings[i]));						
								t.text = str;

								// put it back in the list.
								mStrings[i] = t;
								bAdd = true;
							}
						}

						if (!bAdd)
						{
							mStrings.Add(s);	
						}
					}
				}
			}
			catch
			{
				MessageBox.Show("Failed to load strings file", "Error", 
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			finally
			{
				r.Close();
			}
		}

		/// <summary>
		/// Case-insensitive lookup; an unknown tag returns a visible "&lt;Unknown: TAG&gt;" text
		/// instead of null.
		/// </summary>
		public String	GetString(String tag)
		{
			tag = tag.ToUpper();

			for (int i=0; i<mStrings.Count; i++)
			{
				if (tag == ((TStringEntry)(mStrings[i])).tag )
					return ((TStringEntry)(mStrings[i])).text;
			}	
			
			return "<Unknown: " + tag +">";
		}
	}


	public class TextEntryBox : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button OK;
		private System.Windows.Forms.Button Cancel;
		private System.Windows.Forms.TextBox TextBox;
		public   String	mString;

		/// <summary>
		/// Call before showing the dialog; Cancel leaves mString at this value, and OK replaces it
		/// with whatever is in the box.
		/// </summary>
		public void Set(String str)
		{
			mString = str;
			TextBox.Text = str;
		}


		private System.ComponentModel.Container components = null;
		public TextEntryBox()
		{
			InitializeComponent();
		}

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
		private void InitializeComponent()
		{
			this.TextBox = new System.Windows.Forms.TextBox();
			this.OK = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// TextBox
			// 
			this.TextBox.Location = new System.Drawing.Point(24, 24);
			this.TextBox.Name = "TextBox";
			this.TextBox.Size = new System.Drawing.Size(248, 20);
			this.TextBox.TabIndex = 0;
			this.TextBox.Text = "";
			// 
			// OK
			// 
			this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OK.Location = new System.Drawing.Point(120, 64);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(80, 24);
			this.OK.TabIndex = 1;
			this.OK.Text = "OK";
			this.OK.Click += new System.EventHandler(this.OK_Click);
			// 
			// Cancel
			// 
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.Location = new System.Drawing.Point(208, 64);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(80, 24);
			this.Cancel.TabIndex = 2;
			this.Cancel.Text = "Cancel";
			// 
			// TextEntryBox
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 93);
			this.ControlBox = false;
			this.Controls.Add(this.Cancel);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.TextBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TextEntryBox";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);

		}
		#endregion

		private void OK_Click(object sender, System.EventArgs e)
		{
			mString = TextBox.Text;
		}
	}
}
