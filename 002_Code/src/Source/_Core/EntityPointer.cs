namespace _Core
{
    /// <summary>
    /// A handle to an entity; the owner can point it at another entity.
    /// </summary>
    public class EntityPointer
    {
        public Entity e;

        public EntityPointer(Entity _e)
        {
            e = _e;
        }
    }
}
