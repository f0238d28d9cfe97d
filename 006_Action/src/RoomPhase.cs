/// <summary>
/// Room phases, with Pre as value zero and Main as one.
/// </summary>
public enum RoomPhase {
	Pre, 
	Main
}
