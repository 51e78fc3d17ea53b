namespace Jukebox
{
    public partial class RainbowSurferLiveGame
    {
        protected void UpdateClovers(double elapsed)
        {
            // A new clover every half second while a slot is free. It appears centred on the
            // right edge, x 1280, resting on the wave there. UpdateWave samples the curve at -1.5
            // + 1.5 * x / 1280 at any zoom, so the right edge shows the newest moment, offset 0.
            timeSinceLastCloverSpawn += elapsed;
            if (timeSinceLastCloverSpawn >= TIME_BETWEEN_CLOVER_SPAWNS && numClovers < MAX_CLOVERS)
            {
                timeSinceLastCloverSpawn = 0;

                lastHermite = jukebox.audioObjectLive.GetNormalizedHermite(0.0);

                Clover[numClovers].baseX = 1280;
                Clover[numClovers].baseY = (int)(maxHeight - ((maxHeight - minHeight) * lastHermite)) - (CLOVER_HEIGHT / 2);
                Clover[numClovers].type = RandomClass.Next(BRONZE, GOLD + 1);
                ++numClovers;
            }

            int i = 0;
            while (i < numClovers)
            {
                // Moves a fixed 14 units per update, like the clouds. At 60 updates a second that
                // is about the 853 units per second the wave scrolls (1280 units per 1.5 s), so a
                // clover stays over the moment it was placed on.
                Clover[i].baseX -= CLOVER_SPEED;

                // Clover positions are centres; the same zoom transform as the wave and the avatar
                // gives the drawing corner and size.
                Clover[i].width = (int)(Clover[i].scale * CLOVER_WIDTH * zoomScale);
                Clover[i].height = (int)(Clover[i].scale * CLOVER_HEIGHT * zoomScale);
                Clover[i].x = (int)((Clover[i].baseX * zoomScale) - screenZoomXOffset - (Clover[i].width / 2.0));
                Clover[i].y = (int)((Clover[i].baseY * zoomScale) - screenZoomYOffset - (Clover[i].height / 2.0));

                // Each clover touched adds one to the multiplier of the next landing.
                bool grabbed = Clover[i].IsCollidingWith(ref avatar, ref avatarTexture[avatar.type, avatar.currentFrame], ref cloverTexture[Clover[i].type]);
                if (grabbed)
                    ++cloverGrab;

                // A grabbed clover, or one fully past the left edge, is replaced by the last live
                // clover, which is then handled in this slot.
                if (grabbed || Clover[i].baseX < CLOVER_WIDTH * Clover[i].scale * -1 / 2.0)
                {
                    --numClovers;
                    Clover[i].Copy(ref Clover[numClovers]);
                }
                else
                    ++i;
            }
        }
    }
}
