/*
 * Draws text with a bitmap font by cutting glyphs out of one strip texture, loaded from an
 * embedded resource, using per-character offset and width tables, and scaling them to the height
 * of a target rectangle. Init must run first with the game, so that the static texture and
 * SpriteBatch exist. Device-creation handlers rebuild them later. Callers put Draw calls between
 * Begin and End, which share the single static SpriteBatch. Draw shifts text left by an offset and
 * clips it at the rectangle's left edge. It returns how far the text ran past the right edge.
 * GetCharWidth measures one character at a given height from the same tables.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Reflection;

namespace Jukebox
{
    public static class Font
    {
        /// <summary>
        /// Kept so the handlers and Begin can look up the graphics service again; they dereference
        /// it, so Init must have run before any of them.
        /// </summary>
        static Microsoft.Xna.Framework.Game thisGame;
        /// <summary>
        /// Shared by Begin, Draw and End. It is null before Init and after Dispose, and Begin
        /// recreates it in that case.
        /// </summary>
        static SpriteBatch batch = null;

        static Texture2D fontTexture;

        #region Font Construction

        /// <summary>
        /// Characters[i] matches CharacterOffset[i] and CharacterWidth[i], the glyph's x position
        /// and width in texture pixels. Each offset is the previous offset plus the previous width,
        /// e.g. 'a' starts at 0 with width 19, so 'b' starts at 19 with width 20. The arrays must
        /// stay aligned with Characters.
        /// </summary>
        private struct FontInfo
        {
            public string Filename;
            public string Characters;
            public int[] CharacterOffset;
            public int[] CharacterWidth;
            public int CharacterHeight;

            public FontInfo(
                string fileName,
                string characters,
                int[] characterOffset,
                int[] characterWidth,
                int characterHeight
            )
            {
                Filename = fileName;
                Characters = characters;
                CharacterHeight = characterHeight;
                CharacterOffset = characterOffset;
                CharacterWidth = characterWidth;
            }
        }

        // Info for the different fonts
        private static FontInfo[] _fontInfo = new FontInfo[]{
        //  filename                offset stuff/size
        new FontInfo("Jukebox.superFont.png",      // FontStyle.Text
            "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789" +
            "-_=+`~[{]}\\|;:'\",<.>/?!@#$%^&*()",
                new int[] {                 0,
                           19,              39, 57, 77, 97, 111, 131,
                           150, 158, 172, 192, 199, 230, 249, 271,
                           291, 312, 327, 346, 362, 381, 402, 429,
                           450, 470, 488, 512, 534, 559, 583, 603,
                           622, 649, 672, 686, 702, 725, 744, 770,
                           793, 821, 841, 869, 892, 915, 938, 959,
                           983, 1016, 1039, 1062, 1084, 1105, 1123, 1144,
                           1165, 1188, 1208, 1230, 1250, 1271, 1293, 1308,
                           1332, 1356, 1381, 1392, 1418, 1431, 1452, 1466,
                           1486, 1504, 1512, 1524, 1535, 1544, 1559, 1571,
                           1594, 1604, 1627, 1646, 1665, 1675, 1708, 1734,
                           1756, 1792, 1817, 1845, 1864, 1878},
                new int[] {  19,
                             20, 18, 20, 20, 14, 20, 19,
                             8, 14, 20, 7, 31, 19, 22,
                             20, 21, 15, 19, 16, 19, 21,
                             27, 21, 20, 18, 24, 22, 25,
                             24, 20, 19, 27, 23, 14, 16,
                             23, 19, 26, 23, 28, 20, 28,
                             23, 23, 23, 21, 24, 33, 23,
                             23, 22, 21, 18, 21, 21, 23,
                             20, 22, 20, 21, 22, 15, 24,
                             24, 25, 11, 26, 13, 21, 14,
                             20, 18, 8, 12, 11, 9, 15,
                             12, 23, 10, 23, 19, 19, 10,
                             33, 26, 22, 36, 25, 28, 19,
                             14, 14},
                42)};

        #endregion

        /// <summary>
        /// Loads the strip texture from the executing assembly's manifest resource and hooks
        /// DeviceCreated so the texture and batch are rebuilt when a new device appears.
        /// </summary>
        public static void Init(Microsoft.Xna.Framework.Game game)
        {
            
            //Create the texture for the font
            thisGame = game;
            IGraphicsDeviceService graphicsService = (IGraphicsDeviceService)thisGame.Services.GetService(typeof(IGraphicsDeviceService));
            Assembly assembly = Assembly.GetExecutingAssembly();
            fontTexture = (Texture2D)Texture.FromFile(graphicsService.GraphicsDevice, assembly.GetManifestResourceStream("Jukebox.superFont.png"));

            // Register an event handler for DeviceCreated.
            graphicsService.DeviceCreated += new EventHandler<EventArgs>(graphicsService_DeviceCreated);

            // An existing batch is kept rather than replaced.
            if (batch == null)
                batch = new SpriteBatch(graphicsService.GraphicsDevice);
        }

        /// <summary>
        /// Only the batch is released; setting it to null lets Begin create a fresh one later. The
        /// texture is left alone.
        /// </summary>
        public static void Dispose()
        {
            if (batch != null)
            {
                batch.Dispose();
                batch = null;
            }
        }

        /// <summary>
        /// A new device invalidates the old texture and batch, so both are rebuilt against the new
        /// device.
        /// </summary>
        public static void graphicsService_DeviceCreated(object sender, EventArgs e)
        {
            // When the device is created, create the SpriteBatch.
            IGraphicsDeviceService graphicsService = (IGraphicsDeviceService)thisGame.Services.GetService(typeof(IGraphicsDeviceService));
            Assembly assembly = Assembly.GetExecutingAssembly();
            fontTexture = (Texture2D)Texture.FromFile(graphicsService.GraphicsDevice, assembly.GetManifestResourceStream("Jukebox.superFont.png"));
            batch = new SpriteBatch(graphicsService.GraphicsDevice);
        }

        /// <summary>
        /// Recreates only the batch; the texture from Init or the DeviceCreated handler stays in
        /// use.
        /// </summary>
        public static void OnCreateDevice()
        {
            // When the device is created, create the SpriteBatch.
            // Don't load textures here because all managed resources
            // have been deleted from their system memory copies.
            IGraphicsDeviceService graphicsService = (IGraphicsDeviceService)thisGame.Services.GetService(typeof(IGraphicsDeviceService));
            batch = new SpriteBatch(graphicsService.GraphicsDevice);
        }

        /// <summary>
        /// Creates the batch on demand if Dispose or nothing else has created it yet.
        /// </summary>
        public static void Begin()
        {
            if (batch == null)
            {
                IGraphicsDeviceService graphicsService = (IGraphicsDeviceService)thisGame.Services.GetService(typeof(IGraphicsDeviceService));
                batch = new SpriteBatch(graphicsService.GraphicsDevice);
            }

            // We sort by texture and disable save state, so we don't have to Begin/End inbetween every
            // draw call.  We control everything.
            batch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Texture, SaveStateMode.None);
        }

        /// <summary>
        /// Does nothing when no batch exists.
        /// </summary>
        public static void End()
        {
            if (batch != null)
                batch.End();
        }


       
        /// <summary>
        /// Numbers are drawn from their ToString text; overloads without a colour use opaque white.
        /// </summary>
        public static double Draw(FontStyle fontStyle, Rectangle rect, double offset, int number, Vector4 color)
        {
           return Draw(fontStyle,rect,offset,number.ToString(),color);
        }

        public static double Draw(FontStyle fontStyle, Rectangle rect, double offset, int number)
        {
           return Draw(fontStyle, rect, offset, number.ToString(), new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
        }
         
        public static double Draw(FontStyle fontStyle, Rectangle rect, double offset, string digits)
        {
            return Draw(fontStyle, rect, offset, digits, new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
        }
        public static double Draw(FontStyle fontStyle, Rectangle rect, double offset, string digits, Vector4 color)
        {
            // left corner of string, can go off rect as we are only using offset to determine whether or not we draw
            double startX = rect.Left - offset;
           

            // Setup scale
            FontInfo f = _fontInfo[(int)fontStyle];
            // The glyph height is scaled to fill the rectangle, e.g. a rectangle 84 high gives
            // Scale 84 / 42 = 2.
            double Scale = (double)rect.Height / f.CharacterHeight;

            for (int digitPos = 0; digitPos < digits.Length; digitPos++)
            {
                // A space keeps index 0, draws nothing and still advances by the width of 'a'.
                int glyphIndex = 0;

                if (digits[digitPos] != ' ')
                {
                    glyphIndex = f.Characters.IndexOf(digits[digitPos]);

                    // Characters missing from the font are drawn as '?'.
                    if (glyphIndex == -1)
                        glyphIndex = f.Characters.IndexOf('?');

                    double clipleft = 0d;
                    double clipwidth = f.CharacterWidth[glyphIndex] * Scale;

                    // see if we are clipped on the left
                    if (startX < rect.Left)
                    {
                        // Example at Scale 2 with offset 10: 'a' is 38 wide on screen, clipleft is
                        // 10 and clipwidth 28. The destination therefore starts at rect.Left, and
                        // the source starts at 0 + 10 / 2 = 5 with width 14.
                        clipleft = rect.Left - startX;
                        clipwidth = clipwidth - clipleft;

                        // A glyph wholly left of the rectangle gets zero width but still advances
                        // the pen.
                        if (clipwidth < 0)
                            clipwidth = 0;
                    }
                    else if (startX + clipwidth > rect.Right)
                        clipwidth = rect.Right - startX;

                    batch.Draw(fontTexture,

                        new Rectangle(
                                    (int)(startX + clipleft),
                                    rect.Top,
                                      (int)clipwidth,
                                      (int)(f.CharacterHeight * Scale)
                                      ),

                         new Rectangle((int)(f.CharacterOffset[glyphIndex] + clipleft / Scale),
                                                0,
                                    (int)(clipwidth / Scale),
                                    f.CharacterHeight),

                                    new Color(color)

                                   );
                }

                // The advance is truncated to whole pixels to match the integer destination
                // rectangles, e.g. width 19 at Scale 1.5 moves 28, not 28.5. After the loop,
                // startX minus rect.Right is positive when the text overflows the right edge and
                // negative for the space left over.
                startX += (int)(f.CharacterWidth[glyphIndex] * Scale);
            }

            // return the number of pixels that we go off right of the rect
            return startX - rect.Right;
        }

        /// <summary>
        /// Scales the width of the entry 0 glyph to the given height. Characters not in the table,
        /// including space, return 0, unlike Draw, which advances by the width of 'a' for a space
        /// and by the width of '?' for unknown characters.
        /// </summary>
        public static double GetCharWidth(double height, char thisChar)
        {
            FontInfo f = _fontInfo[0];
            
            // Setup scale
            double Scale = height / f.CharacterHeight;

            int glyphIndex = f.Characters.IndexOf(thisChar);

            if (glyphIndex != -1)
                return f.CharacterWidth[glyphIndex] * Scale;
            else
                return 0;
        }
    }
}
