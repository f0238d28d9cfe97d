/// <summary>
/// Kinds of projectile; appending keeps the numeric values of existing entries.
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
	MageAttack,
	ObjectiveIndicator, Emerald, SpendEmerald, Fireball, Axe, Fast, Normal, Gold, Consume, FlareBurst, FlareBurstCompanion, Mage, Wizard, Line, Thin, Beam, ScytheAttack, Bloom, BloomFire, BloomBlue, RayTop, RayLeft, RayRight, RayBottom
}
