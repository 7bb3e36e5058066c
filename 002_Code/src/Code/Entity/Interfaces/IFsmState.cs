/*
 * A state-machine state that enters, updates and exits for a given entity.
 */
namespace _Core {
    using Microsoft.Xna.Framework;

    public interface IFsmState {
        void Enter(Entity entity);
        void Exit(Entity entity);
        void Update(Entity entity, GameTime gameTime);
    }
} // end of namespace _Core
