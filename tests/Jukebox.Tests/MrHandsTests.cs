using System.Reflection;
using Xunit;

namespace Jukebox.Tests
{
    public class MrHandsBombTests
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        private static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, Private | BindingFlags.Public).GetValue(owner);
        }

        // Sprite is a struct: change a boxed copy, then put it back in its array.
        private static void SetSprite(Array sprites, int index, params (string Name, object Value)[] values)
        {
            object sprite = sprites.GetValue(index);
            foreach ((string name, object value) in values)
                sprite.GetType().GetField(name).SetValue(sprite, value);
            sprites.SetValue(sprite, index);
        }

        // A claw over a mine: the mine explodes, blows that arm apart and costs 1000; the
        // explosion plays its six frames once and leaves the slot empty.
        [Fact]
        public void MineTouchedByClawExplodesOnce()
        {
            MrHandsGame game = new MrHandsGame(null);
            game.Initialize();
            MethodInfo updateBombs = typeof(MrHandsGame).GetMethod("UpdateBombs", Private);
            Array bomb = (Array)Field(game, "bomb");
            Array avatar = (Array)Field(game, "avatar");
            // Textures come with the graphics device; the box test never reads them.
            FieldInfo bombTexture = typeof(MrHandsGame).GetField("bombTexture", Private);
            bombTexture.SetValue(game, Array.CreateInstance(bombTexture.FieldType.GetElementType(), 5, 6));

            // bomb[0] lies at (100, 500); the claw's box covers (80, 480) to (131, 531).
            SetSprite(bomb, 0, ("type", 3));
            SetSprite(avatar, 0, ("x", 80), ("y", 480), ("scale", 1.0), ("rotation", 0.0));
            updateBombs.Invoke(game, new object[] { 0.01 });

            Assert.Equal(4, Field(bomb.GetValue(0), "type"));
            Assert.Equal(62, Field(bomb.GetValue(0), "x"));
            Assert.True(((bool[])Field(game, "isExploding"))[0]);
            Assert.False(((bool[])Field(game, "isExploding"))[1]);
            Assert.Equal(-1000, Field(game, "score"));
            Assert.Equal(-1000, Field(game, "lastScore"));

            for (int frame = 0; frame < 5; frame++)
            {
                updateBombs.Invoke(game, new object[] { 0.1 });
                Assert.Equal(4, Field(bomb.GetValue(0), "type"));
            }
            updateBombs.Invoke(game, new object[] { 0.1 });
            Assert.Equal(-1, Field(bomb.GetValue(0), "type"));
            Assert.Equal(-1000, Field(game, "score"));
        }
    }
}
