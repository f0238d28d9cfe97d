/// <summary>
/// Kinds of projectile, covering attacks, buffs, emerald moves and keys.
/// </summary>
public enum ProjectileType {
	Shuriken,
	Arrow,
	WizardBall,
	Objective,
	EnemyBuff,
	EmeraldCollect,
	EmeraldSpend,
	Key,
	WingedKey,
	BossKey,
	RoomKey,
	MageAttack
}
