/*
 * Adds a glow to the frame. BeginDraw points drawing at a full-size scene target, and Draw then
 * turns that into bloom. Draw takes a bright pass into a half-size target and blurs it through two
 * smaller targets. It then draws the scene to the back buffer and adds the blur on top. Every pass
 * is a single SpriteBatch draw with a chosen blend state. LoadContent must run before BeginDraw,
 * because it creates the targets at the back buffer's size.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace _Core
{
    // Bloom after the XNA BloomPostprocess sample, done with render targets and blend states only:
    // the bright pass subtracts the threshold, the blur is a chain of half-size render targets.
    public class BloomManager
    {
        // Threshold, bloom intensity, base intensity of the sample's presets:
        // Default, Soft, Desaturated, Saturated, Blurry, Subtle
        static readonly float[,] presets =
        {
            { 0.25f, 1.25f, 1f },
            { 0f,    1f,    1f },
            { 0.5f,  2f,    1f },
            { 0.25f, 2f,    1f },
            { 0f,    1f,    0.1f },
            { 0.5f,  1f,    1f },
        };

        /// <summary>
        /// ReverseSubtract computes destination minus source, so drawing a grey of the threshold
        /// darkens every pixel by that amount, clamped at zero. The destination alpha is kept.
        /// </summary>
        readonly BlendState subtractBlend = new BlendState
        {
            ColorBlendFunction = BlendFunction.ReverseSubtract,
            ColorSourceBlend = Blend.One,
            ColorDestinationBlend = Blend.One,
            AlphaSourceBlend = Blend.Zero,
            AlphaDestinationBlend = Blend.One,
        };

        /// <summary>
        /// Plain additive colour that leaves the destination alpha as it is.
        /// </summary>
        readonly BlendState addBlend = new BlendState
        {
            ColorSourceBlend = Blend.One,
            ColorDestinationBlend = Blend.One,
            AlphaSourceBlend = Blend.Zero,
            AlphaDestinationBlend = Blend.One,
        };

        Game game;
        RenderTarget2D sceneRenderTarget;
        /// <summary>
        /// Each target is half the size of the one before; a 1280x720 back buffer gives 640x360,
        /// 320x180 and 160x90.
        /// </summary>
        RenderTarget2D[] blurRenderTargets = new RenderTarget2D[3];
        Texture2D pixel;
        int preset = 0;
        /// <summary>
        /// Set by BeginDraw, so Draw does its work only when the scene really went to
        /// sceneRenderTarget, even if Active changed in between.
        /// </summary>
        bool sceneRedirected = false;

        public bool Active { get; set; }

        public BloomManager(Game game)
        {
            this.game = game;
        }

        /// <summary>
        /// The value selects a row of presets, so it must be 0 to 5; any other value throws when
        /// Draw reads the table.
        /// </summary>
        public void SetBloom(int preset)
        {
            this.preset = preset;
        }

        public void LoadContent(ContentManager content)
        {
            GraphicsDevice device = game.GraphicsDevice;
            PresentationParameters pp = device.PresentationParameters;

            sceneRenderTarget = new RenderTarget2D(device, pp.BackBufferWidth, pp.BackBufferHeight, false,
                                                   pp.BackBufferFormat, pp.DepthStencilFormat);
            int width = pp.BackBufferWidth;
            int height = pp.BackBufferHeight;
            for (int i = 0; i < blurRenderTargets.Length; i++)
            {
                width /= 2;
                height /= 2;
                blurRenderTargets[i] = new RenderTarget2D(device, width, height, false, pp.BackBufferFormat, DepthFormat.None);
            }
            pixel = TextureHelper.CreateTexture(device, 1, 1, Color.White);
        }

        public void UnloadContent()
        {
            sceneRenderTarget.Dispose();
            foreach (RenderTarget2D renderTarget in blurRenderTargets)
                renderTarget.Dispose();
            pixel.Dispose();
        }

        // Draw the scene into our own render target instead of the back buffer
        public void BeginDraw()
        {
            // Captures Active once, at the start of the frame.
            sceneRedirected = Active;
            if (Active)
                game.GraphicsDevice.SetRenderTarget(sceneRenderTarget);
        }

        public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (!sceneRedirected)
                return;
            sceneRedirected = false;

            GraphicsDevice device = game.GraphicsDevice;
            float threshold = presets[preset, 0];

            // Bright pass: scene minus threshold, at half size
            RenderTarget2D target = blurRenderTargets[0];
            device.SetRenderTarget(target);
            // Copies the scene into the half-size target, then subtracts the threshold. For
            // example, a channel of 0.8 with threshold 0.25 becomes 0.55, and anything below 0.25
            // becomes 0.
            DrawTexture(spriteBatch, BlendState.Opaque, sceneRenderTarget, target.Bounds, Color.White);
            DrawTexture(spriteBatch, subtractBlend, pixel, target.Bounds, new Color(threshold, threshold, threshold, 0f));

            // Blur: halve the size again at each step, averaging four copies offset diagonally by one texel
            for (int i = 1; i < blurRenderTargets.Length; i++)
            {
                target = blurRenderTargets[i];
                device.SetRenderTarget(target);
                device.Clear(Color.Black);
                for (int j = 0; j < 4; j++)
                {
                    Rectangle destination = target.Bounds;
                    // With j from 0 to 3 the offsets are (-1,-1), (1,-1), (-1,1) and (1,1). The
                    // four copies are added at a quarter each, so their average is what remains.
                    destination.Offset(j % 2 * 2 - 1, j / 2 * 2 - 1);
                    DrawTexture(spriteBatch, addBlend, blurRenderTargets[i - 1], destination, Color.White * 0.25f);
                }
            }

            // Combine: the scene, then the bloom added on top, scaled back up by 1 / (1 - threshold)
            device.SetRenderTarget(null);
            Rectangle screen = device.Viewport.Bounds;
            // The base intensity scales the scene itself; the Blurry row uses 0.1 and so mostly
            // shows the bloom.
            DrawTexture(spriteBatch, BlendState.Opaque, sceneRenderTarget, screen, Color.White * presets[preset, 2]);
            // A colour multiplier cannot exceed 1, so the blur is added once per whole unit of
            // intensity plus a final partial pass. Default gives 1.25 / 0.75 ≈ 1.67, drawn as 1.0
            // then 0.67. Desaturated gives 2 / 0.5 = 4, drawn as four full passes.
            for (float intensity = presets[preset, 1] / (1f - threshold); intensity > 0f; intensity -= 1f)
                DrawTexture(spriteBatch, addBlend, blurRenderTargets[blurRenderTargets.Length - 1], screen,
                            Color.White * Math.Min(intensity, 1f));
        }

        void DrawTexture(SpriteBatch spriteBatch, BlendState blendState, Texture2D texture, Rectangle destination, Color color)
        {
            // Each draw is its own Begin/End with immediate sorting, so the blend state applies to
            // that draw alone. LinearClamp smooths the small targets when they are stretched,
            // without wrapping at the edges.
            spriteBatch.Begin(SpriteSortMode.Immediate, blendState, SamplerState.LinearClamp, null, null);
            spriteBatch.Draw(texture, destination, color);
            spriteBatch.End();
        }
    }
}
