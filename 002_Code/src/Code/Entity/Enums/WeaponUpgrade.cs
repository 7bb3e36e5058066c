/*
 * Lists the weapon stats that can be upgraded, numbered 0 to 3.
 */
namespace _Core {

    public enum WeaponUpgrade {
        Damage,
        Ammo_Capacity,
        Rate_Of_Fire,
        Reload_Time
    }
}
