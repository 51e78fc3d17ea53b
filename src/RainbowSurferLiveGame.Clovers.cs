// PENDING: placeholder until the real UpdateClovers lands.
namespace Jukebox { public partial class RainbowSurferLiveGame { private void UpdateClovers(double elapsed) { } } }
