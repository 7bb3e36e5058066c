using Microsoft.Xna.Framework;

namespace _Core
{
    public class Resolution
    {
        // Virtual resolution the games are laid out in
        public static readonly int Width = 1280;
        public static readonly int Height = 720;
        public static readonly int WidthHalf = Width / 2;
        public static readonly int HeightHalf = Height / 2;

        // Title safe area: 10% in from each edge
        public static readonly int SafeAreaXOffset = Width / 10;
        public static readonly int SafeAreaYOffset = Height / 10;

        public static readonly Rectangle Bounds = new Rectangle(0, 0, Width, Height);
        public static readonly Rectangle DoubleBounds = new Rectangle(-WidthHalf, -HeightHalf, Width * 2, Height * 2);

        GraphicsDeviceManager graphics;
        Color backgroundColor;

        public static Vector2 Centre()
        {
            return new Vector2(WidthHalf, HeightHalf);
        }

        public Resolution(ref GraphicsDeviceManager graphics, int width, int height, bool fullScreen, Color backgroundColor)
        {
            this.graphics = graphics;
            this.backgroundColor = backgroundColor;

            graphics.PreferredBackBufferWidth = width;
            graphics.PreferredBackBufferHeight = height;
            // fullScreen is not applied: the games run in a window of width x height. Fullscreen on
            // DesktopGL takes the display's size for the back buffer (1280x1024 under xvfb-run's default screen).
            graphics.IsFullScreen = false;
        }

        public float DrawWidthScale()
        {
            return (float)graphics.PreferredBackBufferWidth / Width;
        }

        public float DrawHeightScale()
        {
            return (float)graphics.PreferredBackBufferHeight / Height;
        }

        public void SetBackgroundColor(Color color)
        {
            backgroundColor = color;
        }

        public Matrix getTransformationMatrix()
        {
            return Matrix.CreateScale(DrawWidthScale(), DrawHeightScale(), 1f);
        }
    }
}
