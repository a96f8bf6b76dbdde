/*
 * The three Scenario dialogs are driven through Drive and their results read back. CEditor creates
 * each dialog once and reopens the same object, so the values set in one opening must still be
 * there in the next. The rewards test traces how adding and deleting entries map onto the slots of
 * mRewards. The skill test shows that CEditor.SelectRewardSkill writes only to the selected
 * reward. The skirmish test shows that text bound to the data is written back to it.
 */
using System;
using System.Windows.Forms;
using Xunit;
using Zenvomex;

public class ScenarioDialogTests
{
	[Fact]
	public void EnemySideChosenStaysChosen()
	{
		using (CEditor editor = Drive.Editor(false))
		{
			// EMPIRE is the enemy side before any change.
			Assert.Equal("EMPIRE", editor.mScenarioDialog.GetEnemySide());

			Drive.Answer<ScenarioData>(() => Drive.Menu(editor, "&Scenario", "Scenario &Data..."), dialog =>
			{
				// In the test data, list index 1 is BARBARIANS.
				Drive.Get<ListBox>(dialog, "EnemySideList").SelectedIndex = 1;
				Drive.Click(dialog, "SC_OK");
			});
			string shown = null;
			Drive.Answer<ScenarioData>(() => Drive.Menu(editor, "&Scenario", "Scenario &Data..."), dialog =>
			{
				shown = dialog.GetEnemySide();
				Drive.Click(dialog, "SC_OK");
			});
			// The choice survives because the same ScenarioData object is shown again.
			Assert.Equal("BARBARIANS", shown);

			editor.mScenarioDialog.SetEnemySide("undead");
			// SetEnemySide ignores case; GetEnemySide returns upper case.
			Assert.Equal("UNDEAD", editor.mScenarioDialog.GetEnemySide());
		}
	}

	static void Type(Rewards dialog, string box, string text)
	{
		Drive.Get<TextBox>(dialog, box).Text = text;
	}

	static void Select(Rewards dialog, int reward)
	{
		Drive.Get<ListBox>(dialog, "RewardsList").SelectedIndex = reward;
	}

	[Fact]
	public void RewardsAreAddedEditedAndDeletedIntoSlotsOfTheirOwn()
	{
		using (CEditor editor = Drive.Editor(false))
		{
			Drive.Answer<Rewards>(() => Drive.Menu(editor, "&Scenario", "&Rewards..."), dialog =>
			{
				Drive.Click(dialog, "RewardAdd");
				Drive.Click(dialog, "RewardAdd");
				Select(dialog, 0);
				Type(dialog, "RewardGold", "100");
				Select(dialog, 1);
				Type(dialog, "RewardGold", "250");
				Type(dialog, "RewardWeapon", "3");
				Type(dialog, "RewardCard", "CARD1");
				Drive.Get<CheckBox>(dialog, "RewardOnWin").Checked = true;

				// Deleting reward 0 moves reward 1 into its slot; a reward added after gets a slot
				// of its own.
				Select(dialog, 0);
				// Deleting slot 0 moves the 250-gold reward into it. The reward added next takes
				// slot 1 and is given 999, so the count ends at 2.
				Drive.Click(dialog, "RewardDelete");
				Drive.Click(dialog, "RewardAdd");
				Select(dialog, 1);
				Type(dialog, "RewardGold", "999");
				Drive.Click(dialog, "RewardClose");
			});

			Assert.Equal(2, editor.mRewardCount);
			Assert.Equal(250, editor.mRewards[0].mGold);
			Assert.Equal(3, editor.mRewards[0].mWeaponMask);
			Assert.Equal("CARD1", editor.mRewards[0].mCardString);
			Assert.Equal(1, editor.mRewards[0].mOnWin);
			Assert.Equal(999, editor.mRewards[1].mGold);
			// The new reward does not keep the deleted reward's OnWin flag.
			Assert.Equal(0, editor.mRewards[1].mOnWin);

			string gold = null;
			Drive.Answer<Rewards>(() => Drive.Menu(editor, "&Scenario", "&Rewards..."), dialog =>
			{
				Select(dialog, 0);
				gold = Drive.Get<TextBox>(dialog, "RewardGold").Text;
				Drive.Click(dialog, "RewardClose");
			});
			// Reopening the dialog shows the stored gold as text.
			Assert.Equal("250", gold);
		}
	}

	[Fact]
	public void RewardSkillIsPickedForTheSelectedReward()
	{
		using (CEditor editor = Drive.Editor(false))
		{
			string button = null;
			Drive.Answer<Rewards>(() => Drive.Menu(editor, "&Scenario", "&Rewards..."), dialog =>
			{
				Drive.Click(dialog, "RewardAdd");
				Drive.Click(dialog, "RewardAdd");
				Select(dialog, 1);
				// The Skill button runs SelectRewardSkill, and list index 2 is the bonus tag
				// SHIELDWALL.
				Drive.Answer<CPickList>(() => Drive.Click(dialog, "RewardSkill"), pick =>
				{
					pick.List.SelectedIndex = 2;
					pick.PickOK.PerformClick();
				});
				button = Drive.Get<Button>(dialog, "RewardSkill").Text;

				// With no reward selected no list is offered and nothing changes.
				Select(dialog, -1);
				Drive.Answer<CPickList>(() => Drive.Click(dialog, "RewardSkill"), pick =>
				{
					pick.List.SelectedIndex = 0;
					pick.PickOK.PerformClick();
				});
				Drive.Click(dialog, "RewardClose");
			});

			Assert.Equal("SHIELDWALL", button);
			Assert.Equal("SHIELDWALL", editor.mRewards[1].mSkillString);
			// Reward 0 was never selected when a skill was picked, so its string stays empty.
			Assert.Equal("", editor.mRewards[0].mSkillString);
		}
	}

	[Fact]
	public void SkirmishFlagsStayAsSetAndAnEmptyFieldReadsZero()
	{
		using (CEditor editor = Drive.Editor(false))
		{
			Drive.Answer<SkirmishData>(() => Drive.Menu(editor, "&Scenario", "S&kirmish Data..."), dialog =>
			{
				TextBox side0 = Drive.Get<TextBox>(dialog, "SkirmishText0");
				TextBox side1 = Drive.Get<TextBox>(dialog, "SkirmishText1");
				side0.Text = "2";
				// WriteValue pushes the text to the bound data without a change of focus.
				side0.DataBindings[0].WriteValue();
				side1.Text = "3";
				side1.DataBindings[0].WriteValue();
				side1.Text = "";
				// An empty field is written back as zero.
				side1.DataBindings[0].WriteValue();
				Drive.Click(dialog, "SD_OK");
			});

			string[] flags = null;
			Drive.Answer<SkirmishData>(() => Drive.Menu(editor, "&Scenario", "S&kirmish Data..."), dialog =>
			{
				flags = new[] { dialog.Skirmish0, dialog.Skirmish1, Drive.Get<TextBox>(dialog, "SkirmishText0").Text };
				Drive.Click(dialog, "SD_OK");
			});
			// Side 1 reads "0" after it was emptied, and the reopened box still shows side 0's
			// "2".
			Assert.Equal(new[] { "2", "0", "2" }, flags);
		}
	}
}
