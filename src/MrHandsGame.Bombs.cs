// PENDING: placeholder until the real UpdateBombs lands.
namespace Jukebox { public partial class MrHandsGame { private void UpdateBombs(double elapsed) { } } }
