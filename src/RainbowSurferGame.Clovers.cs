// PENDING: placeholder until the real UpdateClovers lands.
namespace Jukebox { public partial class RainbowSurferGame { private void UpdateClovers(double elapsed) { } } }
