/// <summary>
/// Four hero room states, from staying in the room to a boss phase change.
/// </summary>
public enum HeroRoomState
{
	InRoom,
	ExitRoom,
	ExitFloor,
	BossPhaseChange,
}
