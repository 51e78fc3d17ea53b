using Xunit;

namespace Jukebox.Tests
{
    public class FontTests
    {
        // 'a' is 19 pixels on the 42-pixel sheet; characters not on the sheet measure 0.
        [Fact]
        public void CharWidthScalesWithHeight()
        {
            Assert.Equal(38, Font.GetCharWidth(84, 'a'));
            Assert.Equal(0, Font.GetCharWidth(84, ' '));
        }
    }
}
