/*
 * Enumerates 23 particle effect kinds with implicit values 0 to 22, covering ship, rocket,
 * power-up, upgrade, mine and laser events.
 */
namespace DalvaVo
{
    /// <summary>
    /// Types of particle effects
    /// </summary>
    public enum ParticleEffectType
    {
        ShipSpawn,
        ShipExplosion,
        RocketTrail,
        ShipEnginesBasic,
        ShipEnginesBoost,
        RocketExplosion,
        /// <summary>
        /// PowerUpCollected and its variants take values 6 through 13 in declaration order.
        /// </summary>
        PowerUpCollected,
        PowerUpCollectedDoubleLaser,
        PowerUpCollectedTripleLaser,
        PowerUpCollectedTwoWayLaser,
        PowerUpCollectedThreeWayLaser,
        PowerUpCollectedGhost,
        PowerUpCollectedRocket,
        PowerUpCollectedSpeedBoost,
        ShipUpgradeParticlePoints,
        ShipUpgradeKiller,
        ShipUpgradeSuperMines,
        ShipUpgradeSuperShields,
        ShipUpgradeWeaponBoost,
        MineExplosion,
        SuperMineExplosion,
        LaserExplosion,
        /// <summary>
        /// Inserting a member anywhere above this one shifts the values of every member below it.
        /// </summary>
        LaserTrail
    };
}
