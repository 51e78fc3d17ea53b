using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Jukebox.Tests
{
    public class SpriteTests
    {
        // The box test never reads the textures.
        static Texture2D none;

        // A point: a sprite of no size.
        static Sprite Point(int x, int y)
        {
            return new Sprite(x, y) { width = 0, height = 0, rotation = 0 };
        }

        // Checks both ways, so the "this" and the "test" halves agree.
        static bool Hits(Sprite s, int x, int y)
        {
            Sprite p = Point(x, y);
            bool hit = s.IsCollidingWith(ref p, ref none, ref none);
            Assert.Equal(hit, p.IsCollidingWith(ref s, ref none, ref none));
            return hit;
        }

        // One rotation per sine/cosine quadrant; a 10x20 sprite with its corner at (100, 100).
        // Edges are inclusive: the box's corners hit, one pixel beyond misses.
        [Theory]
        [InlineData(0, 100, 100, 110, 120)]
        [InlineData(3 * Math.PI / 4, 78, 85, 100, 107)]
        [InlineData(-3 * Math.PI / 4, 92, 78, 114, 100)]
        [InlineData(-Math.PI / 2, 100, 90, 120, 100)]
        public void RotationPicksTheBoundingBox(double rotation, int left, int top, int right, int bottom)
        {
            Sprite s = new Sprite(100, 100) { width = 10, height = 20, rotation = rotation };
            Assert.True(Hits(s, left, top) && Hits(s, right, bottom));
            Assert.False(Hits(s, left - 1, top) || Hits(s, left, top - 1) || Hits(s, right + 1, bottom) || Hits(s, right, bottom + 1));
        }

        [Fact]
        public void ZeroScaleNeverCollides()
        {
            Sprite s = new Sprite(100, 100) { width = 10, height = 20, scale = 0 };
            Assert.False(Hits(s, 100, 100));
        }
    }
}
