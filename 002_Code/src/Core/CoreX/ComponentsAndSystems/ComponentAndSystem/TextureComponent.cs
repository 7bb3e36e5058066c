using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace _Core
{
    public abstract class Texture2DBaseComponent : Component
    {
        public override String name()
        {
            return ComponentCommonNames.texture;
        }

        /// <summary>
        /// Some constructors would optionally set texture and origin - we want all descendants with those constructors to
        /// do so - this is the best place to do that.
        /// </summary>
        public Texture2DBaseComponent(Entity _EntityOwner)
            : base(_EntityOwner)
        {}

        public virtual void SetTexture(String textureName)
        {
            throw new ArgumentNullException("Texture2DBaseComponent:SetTexture(string) : unsupported context");
        }
        public virtual void SetTexture(Texture2D texture)
        {
            throw new ArgumentNullException("Texture2DBaseComponent:SetTexture(Texture2D) : unsupported context");
        }

        protected void Draw(SpriteBatch spriteBatch, Texture2D texture, Vector2 position, Rectangle sourceRectangle, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            // don't draw anything not visible.  On-screen is relatively CPU cheap, where drawing things off-screen
            // can be costly (of course it will depend on the game and the level and how many entities are off-screen,
            // etc. However, if nothing else, it's simple and easy and probably fine to add a quick on-screen check
            Rectangle screenBounds = EntityOwner.screenBounds();

            if ( SpatialHelper.IsOnScreen( screenBounds ) )
            {
                spriteBatch.Draw(texture, position, sourceRectangle, color, rotation, origin, scale, effects, layerDepth);
            }
        }

        protected void Draw(SpriteBatch spriteBatch, Texture2D texture, Rectangle destinationRectangle, Rectangle sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            // don't draw anything not visible.  On-screen is relatively CPU cheap, where drawing things off-screen
            // can be costly (of course it will depend on the game and the level and how many entities are off-screen,
            // etc. However, if nothing else, it's simple and easy and probably fine to add a quick on-screen check
            Rectangle screenBounds = EntityOwner.screenBounds();

            if (SpatialHelper.IsOnScreen(screenBounds))
            {
                spriteBatch.Draw(texture, destinationRectangle, sourceRectangle, color, rotation, origin, effects, layerDepth);
            }
        }
    }

    public class Texture2DSubTextureComponent : Texture2DBaseComponent, iDrawableSpriteBatch
    {
        protected Texture2D texture;
        private Rectangle sourceRectangle;

        public Texture2DSubTextureComponent(Entity _EntityOwner, Texture2D _texture, Vector2 origin, Rectangle _sourceRectangle)
            : base ( _EntityOwner )
        {
            texture = _texture;
            sourceRectangle = _sourceRectangle;
            EntityOwner.Origin = origin;
            EntityOwner.TextureSize = Temp.Vector2(sourceRectangle.Width, sourceRectangle.Height);
        }

        /*
         * Depending on the situation some components (cursors that are pixel perfect for collision detection)
         * scale, others (backgrounds that should aways fill the screen cover) scale, others (bg music note muting icon)
         * don't scale. Since the time we need to use scale is for the former, we'll let them handle setting the scale.
         */
        public virtual void Draw(SpriteBatch spriteBatch)
        {
            float tempScale = EntityOwner.Scale;
            Draw(spriteBatch, texture, EntityOwner.screenPosition(), sourceRectangle,
                       EntityOwner.Color * EntityOwner.Alpha, EntityOwner.Rotation,
                       EntityOwner.Origin, Temp.Vector2(tempScale, tempScale), EntityOwner.SpriteEffects, 0.0f);
        }
    }

    public class Texture2DComponent : Texture2DBaseComponent, iDrawableSpriteBatch
    {
        protected Texture2D texture;

        public Texture2DComponent(Entity _EntityOwner, Texture2D _texture, Vector2 origin)
            : base(_EntityOwner)
        {
            SetTexture(_texture);
            EntityOwner.Origin = origin;
        }

        public override void SetTexture( Texture2D _texture )
        {
            texture = _texture;
            EntityOwner.TextureSize = Temp.Vector2(texture.Width, texture.Height);
        }

        /*
         * Depending on the situation some components (cursors that are pixel perfect for collision detection)
         * scale, others (backgrounds that should aways fill the screen cover) scale, others (bg music note muting icon)
         * don't scale. Since the time we need to use scale is for the former, we'll let them handle setting the scale.
         */
        public virtual void Draw(SpriteBatch spriteBatch)
        {
            float tempScale = EntityOwner.Scale;
            Draw(spriteBatch, texture, EntityOwner.screenPosition(), Temp.Rectangle(0, 0, texture.Width, texture.Height),
                       EntityOwner.Color * EntityOwner.Alpha, EntityOwner.Rotation,
                       EntityOwner.Origin, Temp.Vector2(tempScale, tempScale), EntityOwner.SpriteEffects, 0.0f);
        }
    }

    /// <summary>
    /// Uses a spritesheet to render any of its subtextures by name (ie "marine_01"). 
    /// </summary>
    public class Texture2DSpriteSheetComponent : Texture2DBaseComponent, iDrawableSpriteBatch
    {
        protected SpriteSheet spriteSheet;

        protected Rectangle sourceRectangle;

        public Texture2DSpriteSheetComponent(Entity _EntityOwner, SpriteSheet _spriteSheet)
            : base(_EntityOwner)
        {
            spriteSheet = _spriteSheet;
        }

        public Texture2DSpriteSheetComponent(Entity _EntityOwner, SpriteSheet _spriteSheet, String name)
            : this(_EntityOwner, _spriteSheet)
        {
            SetTexture(name);
        }

        public override void SetTexture(String textureName)
        {
            sourceRectangle = spriteSheet.SourceRectangle(textureName);
            EntityOwner.TextureSize = Temp.Vector2(sourceRectangle.Width, sourceRectangle.Height);
        }

        /*
         * Depending on the situation some components (cursors that are pixel perfect for collision detection)
         * scale, others (backgrounds that should aways fill the screen cover) scale, others (bg music note muting icon)
         * don't scale. Since the time we need to use scale is for the former, we'll let them handle setting the scale.
         */
        public virtual void Draw(SpriteBatch spriteBatch)
        {
            float tempScale = EntityOwner.Scale;

            Vector2 topLeft = EntityOwner.screenPosition();
            Rectangle destinationRectangle = Temp.Rectangle((int)topLeft.X, (int)topLeft.Y,
                (int)(sourceRectangle.Width * tempScale),
                (int)(sourceRectangle.Height * tempScale));

            Draw(spriteBatch, spriteSheet.Texture, destinationRectangle, sourceRectangle,
                       EntityOwner.Color * EntityOwner.Alpha, EntityOwner.Rotation,
                       EntityOwner.Origin, EntityOwner.SpriteEffects, 0.0f);
        }
    }

    public class Texture2DProgressBarComponent : Component, iDrawableSpriteBatch
    {
        readonly Rectangle renderRectangle;
        readonly Texture2D texture;
        float currentProgress;
        readonly Color bottomColor;
        readonly Color topColor;

        public override String name()
        {
            return ComponentCommonNames.progressBar;
        }

        public Texture2DProgressBarComponent(Entity _EntityOwner, Rectangle _renderRectangle)
            : this( _EntityOwner, _renderRectangle, 0.0f, Color.Red, Color.Green )
        { }

        public Texture2DProgressBarComponent(Entity _EntityOwner, Rectangle _renderRectangle, float _currentProgress, Color _bottomColor, Color _topColor)
            : base(_EntityOwner)
        {
            renderRectangle = _renderRectangle;
            currentProgress = _currentProgress;
            bottomColor = _bottomColor;
            topColor = _topColor;

            texture = TextureHelper.CreateTexture(GameBase.ptr.GraphicsDevice, renderRectangle.Width, renderRectangle.Height, Color.White);
        }

        public void SetProgress( float progress )
        {
            progress = MathHelper.Clamp(progress, 0.0f, 1.0f);
            currentProgress = progress;
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            // don't draw anything not visible.  On-screen is relatively CPU cheap, where drawing things off-screen
            // can be costly (of course it will depend on the game and the level and how many entities are off-screen,
            // etc. However, if nothing else, it's simple and easy and probably fine to add a quick on-screen check
            if (!SpatialHelper.IsOnScreen(renderRectangle) || currentProgress <= 0.0f)
            {
                return; 
            }

            Vector2 topLeft = EntityOwner.screenPosition();
            spriteBatch.Draw(texture, Temp.Rectangle((int)(topLeft.X + renderRectangle.X), (int)(topLeft.Y + renderRectangle.Y), 
                                                          (int)(renderRectangle.Width * EntityOwner.Scale), (int)(renderRectangle.Height * EntityOwner.Scale)),
                                   renderRectangle, bottomColor, EntityOwner.Rotation, EntityOwner.Origin, EntityOwner.SpriteEffects, 0.0f);

            spriteBatch.Draw(texture, Temp.Rectangle((int)(topLeft.X + renderRectangle.X), (int)(topLeft.Y + renderRectangle.Y),
                                                          (int)(renderRectangle.Width * EntityOwner.Scale * currentProgress), (int)(renderRectangle.Height * EntityOwner.Scale)),
                                   renderRectangle, topColor, EntityOwner.Rotation, EntityOwner.Origin, EntityOwner.SpriteEffects, 0.0f);
        }
    }
}
