// PENDING: placeholder until the real UpdateBombs lands.
namespace Jukebox { public partial class MrHandsLiveGame { private void UpdateBombs(double elapsed) { } } }
