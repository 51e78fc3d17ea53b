using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Jukebox
{
    /// <summary>
    /// The XNA 1.0 members the games call that MonoGame does not have, written on top of
    /// MonoGame's own. XNA 1.0's AlphaBlend did not premultiply, so it maps to NonPremultiplied.
    /// </summary>
    public enum SpriteBlendMode { None, AlphaBlend, Additive }

    public enum SaveStateMode { None, SaveState }

    public static class TextureFromFile
    {
        extension(Texture)
        {
            public static Texture FromFile(GraphicsDevice device, Stream stream) => Texture2D.FromStream(device, stream);
        }
    }

    public static class Texture2DFromFile
    {
        extension(Texture2D)
        {
            public static Texture2D FromFile(GraphicsDevice device, Stream stream) => Texture2D.FromStream(device, stream);
        }
    }

    public static class SpriteBatchBegin
    {
        extension(SpriteBatch batch)
        {
            public void Begin(SpriteBlendMode blendMode) => batch.Begin(SpriteSortMode.Deferred, BlendStateOf(blendMode));

            public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) => batch.Begin(sortMode, BlendStateOf(blendMode));
        }

        private static BlendState BlendStateOf(SpriteBlendMode blendMode)
        {
            return blendMode == SpriteBlendMode.AlphaBlend ? BlendState.NonPremultiplied : blendMode == SpriteBlendMode.Additive ? BlendState.Additive : BlendState.Opaque;
        }
    }
}
