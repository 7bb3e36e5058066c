namespace _Core {

    public enum WeaponUpgrade {
        Damage,
        Ammo_Capacity,
        Rate_Of_Fire,
        Reload_Time,
        DAMAGE,
        AMMO_CAPACITY,
        RATE_OF_FIRE,
        RELOAD_TIME,
        Capacity,
        ReloadSpeed,
        ShotSpeed,
        Spread
    }
}
