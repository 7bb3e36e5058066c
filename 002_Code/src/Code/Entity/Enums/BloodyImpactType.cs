namespace _Core {

    /// <summary>
    /// Size of a blood splatter: the value is the size in the sprite name "blood_splatter_{size}_{0|1}".
    /// </summary>
    public enum BloodyImpactType {
        Nohit = 0,
        Alive = 1,
        Dead = 2
    }
} // end of namespace _Core
