/// <summary>
/// Hero identifiers numbered from 0, with None set apart at 999.
/// </summary>
public enum HeroType
{
	Orc = 0,
	Paladin,
	Soultaker,
	SandQueen,
	MindEater,
	Sunbird,
	PillBug,
	RedStorm,
	GhostEmperor,
	ShadeCountess,
	None = 999
}
