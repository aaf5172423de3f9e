/// <summary>
/// Player sound effects. 0..30 are SoundController's 31 keys, one AudioSource each.
/// DamageCollision plays SwordAttackLight1 + 0..2 on a hit and SwordClash1 + 0..2 on a clash:
/// those are the flesh and hard impact sounds, so they name the same sources. PlayWooshSound plays
/// 16 + 0..2: the three Woosh sounds stand there.
/// </summary>
public enum PlayerSoundEffects
{
    AttackShort1,
    AttackShort2,
    AttackShort3,
    CastMagic,
    ConsumeItem,
    Death,
    EquipHeavy,
    EquipLight,
    EquipMedium,
    FleshImpact1,
    SwordAttackLight1 = FleshImpact1,
    FleshImpact2,
    SwordAttackLight2 = FleshImpact2,
    FleshImpact3,
    SwordAttackLight3 = FleshImpact3,
    FleshImpact4,
    HardImpact1,
    SwordClash1 = HardImpact1,
    HardImpact2,
    SwordClash2 = HardImpact2,
    HardImpact3,
    SwordClash3 = HardImpact3,
    Woosh1,
    Woosh2,
    Woosh3,
    HardImpact4,
    Hurt1,
    Hurt2,
    Hurt3,
    Jump,
    LevelUp,
    OpenChest,
    PavementWalk,
    PickupCoins,
    Roll,
    SandWalk,
    WoodWalk
}
