using System;
using System.Windows.Forms;
using System.Drawing.Imaging;

enum EAddons
{
	eatWeapon,
	eatShield,

	/// <summary>
	/// Count of addon kinds; the values above it are used as indices.
	/// </summary>
	eatMaxArenaAddons,
}

enum EBonus
{
	eBonus=0,
	eBonusStringID,
	eBonusArmour,
	eBonusConcuss,
	eBonusDamage,
	eBonusChanceToHit,
	eBonusAgility,
	eBonusMorale,
	/// <summary>
	/// Formation bonuses are stored per formation type, offset by the formation type times
	/// eFormBonusCount.
	/// </summary>
	eFormationBonus,		// stack bonuses - offset by form type * form bonus count

	eBonusShotDamage,
	eBonusShotArmour,
	eBonusShotConcuss,
	eBonusCriticalShot,	// percentage chance*100 of target sustaining double damage
	/// <summary>
	/// Scaled by 100, so 10000 means +100%.
	/// </summary>
	eBonusHealth,		// Health % boost. 10000 = +100%
	eBonusExperience,
	eBonusShotChanceToHit,
	eBonusOrderCost,		// Subtracted from squad move cost
	eBonusOrderPoints,	// Subtracted from squad max order points
	eBonusOrderGrow,
	eBonusDefendType,		// What sort of attack type this squad can defend against
	eBonusAttackType,		// What sort of attack type this attack is
	eBonusRange,
	eBonusShots,
	eBonusLeaderRadius,
	eBonusTrample,
	eBonusTrampleAvoid,

	// add ability to attack against a specific defendtype - replaces shot damage used for this purpose
	eBonusAttack0,
	eBonusAttack1,
	eBonusAttack2,
	eBonusAttack3,
	eBonusAttack4,
	eBonusAttack5,
	eBonusAttack6,
	eBonusAttack7,
	eBonusAttack8,
	eBonusAttack9,
	eBonusAttack10,
	eBonusAttack11,
	eBonusAttack12,
	eBonusAttack13,
	eBonusAttack14,
	eBonusAttack15,
	// add ability to defend against a specific defendtype - replaces shot armour value used for this purpose
	eBonusDefend0,
	eBonusDefend1,
	eBonusDefend2,
	eBonusDefend3,
	eBonusDefend4,
	eBonusDefend5,
	eBonusDefend6,
	eBonusDefend7,
	eBonusDefend8,
	eBonusDefend9,
	eBonusDefend10,
	eBonusDefend11,
	eBonusDefend12,
	eBonusDefend13,
	eBonusDefend14,
	eBonusDefend15,

	eBonusRequires,
	eBonusReplaces,

	eBonusCost,			// Addon perchase cost in gold.

	/// <summary>
	/// Number of bonus tags; must stay last, as it is the size of the tables indexed by this enum.
	/// </summary>
	eNumberOfBonusTags,
}

enum EFormBonus
{
	eFormBonusChanceToHit,
	eFormBonusArmour,
	eFormBonusDamage,
	eFormBonusOrderCost,
	eFormBonusShotArmour,
	eFormBonusTrample,
	eFormBonusTrampleAvoid,

	/// <summary>
	/// Number of formation bonus kinds, used as the per-formation stride.
	/// </summary>
	eFormBonusCount
}

public struct	TFormation
{
	public int		mWidth,mHeight;
	public int		mTooltipID;
	public string	mName;
	public sbyte[]	mData;
};

public struct TStringEntry
{
	public string	tag;
	public string	text;
}

public struct TBonus
{
	public string	bonusTag;
	public int[]	bonuses;
	public int[]	required;
	public int[]	replaces;
}

public struct TSquadTemplate
{
	public string	name;
	public int		men;
	public int		stringID;	// String ID used for NickName in game
	/// <summary>
	/// Used as a set of bit flags over formation types.
	/// </summary>
	public uint		formations;
	public int		defaultFormation;
	public byte[,]	allowedAddons;
	public int		defaultWeapon;
	public int		defaultShield;
	public int[]	defaultBonuses;
	public CTGA		icon;
};



public struct TAddon
{
	public string	name;
	public string	file;
	public int		index;
}
public struct TParserFileLine
{
	public string	tag;
	public string	line;
	public uint		used;
	public uint		lineNumber;
	public uint		entryCount;
}
