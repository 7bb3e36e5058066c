/*
 * Keeps the owner at a fixed offset from another entity. Each Update turns the offset with that
 * entity's rotation and adds the result to that entity's position. The owner's own position is
 * overwritten every call.
 */
using Microsoft.Xna.Framework;

namespace _Core
{
  public class CopyEntityPositionAndRotationComponent : Component, IUpdateable
  {
    private readonly Entity entityToCopy;
    private readonly Vector2 offset;

    public override string name()
    {
      return ComponentCommonNames.copyEntityPositionAndRotation;
    }

    public CopyEntityPositionAndRotationComponent(Entity _EntityOwner, Entity _entityToCopy, Vector2 _offset) :
      base(_EntityOwner)
    {
      entityToCopy = _entityToCopy;
      offset = _offset;
    }

    public void Update(GameTime gameTime)
    {
      Vector2 move = Temp.Vector2();
      // The offset is rotated about the origin, not about either entity, so the owner circles the
      // copied entity at the offset's length as that entity turns.
      move = SpatialHelper.Rotated(offset, Vector2.Zero, entityToCopy.Rotation);
      EntityOwner.Position = entityToCopy.Position + move;
    }
  }
}
