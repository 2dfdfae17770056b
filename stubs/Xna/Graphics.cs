// Plain stand-in for Microsoft.Xna.Framework.Graphics (XNA Framework 3.1), 2D side: Color, GraphicsDevice state,
// Viewport, display modes, SpriteBatch, SpriteFont and textures. It keeps the state the game sets and draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Color
    {
        private byte r, g, b, a;

        public Color(byte r, byte g, byte b, byte a)
        {
            this.r = r; this.g = g; this.b = b; this.a = a;
        }

        // Components from 0..1, clamped and rounded to bytes.
        public Color(float r, float g, float b, float a) : this(ToByte(r), ToByte(g), ToByte(b), ToByte(a)) { }

        private static byte ToByte(float value)
        {
            return (byte)MathF.Round(Math.Clamp(value, 0f, 1f) * 255f);
        }

        public byte R { get { return r; } set { r = value; } }
        public byte G { get { return g; } set { g = value; } }
        public byte B { get { return b; } set { b = value; } }
        public byte A { get { return a; } set { a = value; } }

        public Vector3 ToVector3() { return new Vector3(r / 255f, g / 255f, b / 255f); }
        public Vector4 ToVector4() { return new Vector4(r / 255f, g / 255f, b / 255f, a / 255f); }

        public static Color Lerp(Color value1, Color value2, float amount)
        {
            amount = Math.Clamp(amount, 0f, 1f);
            return new Color((byte)(value1.r + (value2.r - value1.r) * amount), (byte)(value1.g + (value2.g - value1.g) * amount),
                (byte)(value1.b + (value2.b - value1.b) * amount), (byte)(value1.a + (value2.a - value1.a) * amount));
        }

        public static Color Beige { get { return new Color(245, 245, 220, 255); } }
        public static Color Black { get { return new Color(0, 0, 0, 255); } }
        public static Color BlueViolet { get { return new Color(138, 43, 226, 255); } }
        public static Color Brown { get { return new Color(165, 42, 42, 255); } }
        public static Color Coral { get { return new Color(255, 127, 80, 255); } }
        public static Color CornflowerBlue { get { return new Color(100, 149, 237, 255); } }
        public static Color Cornsilk { get { return new Color(255, 248, 220, 255); } }
        public static Color Crimson { get { return new Color(220, 20, 60, 255); } }
        public static Color DarkGoldenrod { get { return new Color(184, 134, 11, 255); } }
        public static Color DarkGray { get { return new Color(169, 169, 169, 255); } }
        public static Color DarkOrange { get { return new Color(255, 140, 0, 255); } }
        public static Color DeepPink { get { return new Color(255, 20, 147, 255); } }
        public static Color Gold { get { return new Color(255, 215, 0, 255); } }
        public static Color Gray { get { return new Color(128, 128, 128, 255); } }
        public static Color Green { get { return new Color(0, 128, 0, 255); } }
        public static Color LightBlue { get { return new Color(173, 216, 230, 255); } }
        public static Color LightGray { get { return new Color(211, 211, 211, 255); } }
        public static Color Orange { get { return new Color(255, 165, 0, 255); } }
        public static Color OrangeRed { get { return new Color(255, 69, 0, 255); } }
        public static Color Purple { get { return new Color(128, 0, 128, 255); } }
        public static Color Red { get { return new Color(255, 0, 0, 255); } }
        public static Color White { get { return new Color(255, 255, 255, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0, 255); } }
    }

    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    [Flags]
    public enum ClearOptions { Target = 1, DepthBuffer = 2 }

    public enum SurfaceFormat { Bgr32, Bgr24 }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public bool IsFullScreen { get; set; }
    }

    public partial class GraphicsDevice
    {
        private PresentationParameters presentationParameters = new PresentationParameters();

        internal GraphicsDevice() { }

        public PresentationParameters PresentationParameters { get { return presentationParameters; } }
        public Viewport Viewport { get; set; }

        /// <summary>
        /// Clear and Present do nothing here; in XNA, Clear fills the render target and Present
        /// shows the back buffer.
        /// </summary>
        public void Clear(Color color) { }
        public void Clear(ClearOptions options, Color color, float depth, int stencil) { }
        public void Present() { }
    }

    public struct Viewport
    {
        // A device viewport spans depths 0..1; a new Viewport starts that way too.
        public Viewport()
        {
            MaxDepth = 1f;
        }

        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public float MinDepth { get; set; }
        public float MaxDepth { get; set; }

        /// <summary>
        /// Gives the whole viewport; XNA on Xbox 360 gives a smaller inner area here, and the whole
        /// viewport only on Windows.
        /// </summary>
        public Rectangle TitleSafeArea { get { return new Rectangle(X, Y, Width, Height); } }

        // Screen position (pixels, depth MinDepth..MaxDepth) back to world space.
        public Vector3 Unproject(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix inverse = Matrix.Invert(world * view * projection);
            source.X = (source.X - X) / Width * 2f - 1f;
            source.Y = -((source.Y - Y) / Height * 2f - 1f);
            source.Z = (source.Z - MinDepth) / (MaxDepth - MinDepth);
            Vector3 result = Vector3.Transform(source, inverse);
            float w = source.X * inverse.M14 + source.Y * inverse.M24 + source.Z * inverse.M34 + inverse.M44;
            return result / w;
        }
    }

    public struct DisplayMode
    {
        internal DisplayMode(int width, int height, int refreshRate, SurfaceFormat format)
        {
            Width = width; Height = height; RefreshRate = refreshRate; Format = format;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public int RefreshRate { get; private set; }
        public SurfaceFormat Format { get; private set; }
    }

    public class DisplayModeCollection : IEnumerable<DisplayMode>
    {
        private List<DisplayMode> modes = new List<DisplayMode>();

        internal DisplayModeCollection(IEnumerable<DisplayMode> modes) { this.modes.AddRange(modes); }

        public IEnumerator<DisplayMode> GetEnumerator() { return modes.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return modes.GetEnumerator(); }
    }

    public sealed class GraphicsAdapter
    {
        private static GraphicsAdapter defaultAdapter = new GraphicsAdapter();

        private GraphicsAdapter() { }

        public static GraphicsAdapter DefaultAdapter { get { return defaultAdapter; } }

        // A few ordinary modes; this machine has no display to ask.
        public DisplayModeCollection SupportedDisplayModes
        {
            get
            {
                return new DisplayModeCollection(new DisplayMode[]
                {
                    new DisplayMode(1024, 768, 60, SurfaceFormat.Bgr32),
                    new DisplayMode(1280, 720, 60, SurfaceFormat.Bgr32),
                    new DisplayMode(1280, 960, 60, SurfaceFormat.Bgr32),
                    new DisplayMode(1920, 1080, 60, SurfaceFormat.Bgr32),
                });
            }
        }
    }

    public abstract class Texture
    {
    }

    public class Texture2D : Texture
    {
        private int width, height;

        /// <summary>
        /// No pixel storage is made and the device is ignored; in XNA the texture is created on
        /// that device.
        /// </summary>
        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int Width { get { return width; } }
        public int Height { get { return height; } }
    }

    // Fixed metrics: every character is 10 px wide, every line 20 px high.
    public class SpriteFont
    {
        private const int CharWidth = 10;

        internal SpriteFont()
        {
            LineSpacing = 20;
        }

        public int LineSpacing { get; set; }

        /// <summary>
        /// A null text throws NullReferenceException here, where XNA throws ArgumentNullException;
        /// characters the font lacks are measured like any other, where XNA throws
        /// ArgumentException unless the font has a default character.
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            if (text.Length == 0)
                return Vector2.Zero;
            int lines = 1, longest = 0, current = 0;
            foreach (char c in text)
            {
                if (c == '\n')
                {
                    lines++;
                    current = 0;
                }
                else if (c != '\r')
                {
                    current++;
                    longest = Math.Max(longest, current);
                }
            }
            return new Vector2(longest * CharWidth, lines * LineSpacing);
        }
    }

    public enum SpriteBlendMode { None, AlphaBlend, Additive }

    public enum SpriteSortMode { Deferred, Immediate, Texture, BackToFront, FrontToBack }

    public enum SaveStateMode { None, SaveState }

    [Flags]
    public enum SpriteEffects { None = 0, FlipHorizontally = 1, FlipVertically = 2 }

    // Draws nothing, but checks Begin/End pairing as XNA does.
    public class SpriteBatch : IDisposable
    {
        private bool inBeginEndPair;

        /// <summary>
        /// The device is neither kept nor checked; XNA throws ArgumentNullException for a null
        /// device.
        /// </summary>
        public SpriteBatch(GraphicsDevice graphicsDevice) { }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode, Matrix transformMatrix)
        {
            if (inBeginEndPair)
                throw new InvalidOperationException("End must be called before Begin can be called again.");
            inBeginEndPair = true;
        }

        public void End()
        {
            if (!inBeginEndPair)
                throw new InvalidOperationException("Begin must be called before End can be called.");
            inBeginEndPair = false;
        }

        private void CheckBegun()
        {
            if (!inBeginEndPair)
                throw new InvalidOperationException("Begin must be called successfully before a Draw can be called.");
        }

        /// <summary>
        /// No Draw overload checks its arguments; XNA throws ArgumentNullException for a null
        /// texture, and DrawString does so for a null font or text.
        /// </summary>
        public void Draw(Texture2D texture, Vector2 position, Color color) { CheckBegun(); }
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color) { CheckBegun(); }
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color) { CheckBegun(); }
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color) { CheckBegun(); }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation,
            Vector2 origin, SpriteEffects effects, float layerDepth) { CheckBegun(); }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation,
            Vector2 origin, float scale, SpriteEffects effects, float layerDepth) { CheckBegun(); }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation,
            Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth) { CheckBegun(); }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color) { CheckBegun(); }

        /// <summary>
        /// Dispose does nothing here, so the batch keeps working afterwards, unlike XNA, which
        /// throws ObjectDisposedException on later use.
        /// </summary>
        public void Dispose() { }
    }
}
