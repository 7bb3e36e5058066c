/*
 * Power-up kinds; Max comes last, its value equals the eight before it.
 */
namespace _Game
{
    public enum PowerUp
    {
        RapidFire,
        TripleFire,
        LaserFire,
        RocketFire,
        BigShot,
        Invincible,
        SmartBomb,
        ExtraLife,
        Max,
    }
}
