namespace Jukebox
{
    public partial class MrHandsGame
    {
        /// <summary>
        /// Animates the bombs and lets the claws touch them. A colour bomb a claw touches moves
        /// with that claw, so a retraction brings it within BOMB_WIDTH of the base and it scores.
        /// A mine a claw touches explodes, blows that arm apart and costs 1000. An exploding arm
        /// touches nothing, and drops what it was carrying.
        /// </summary>
        private void UpdateBombs(double elapsed)
        {
            for (int i = 0; i < MAX_BOMBS; i++)
            {
                if (bomb[i].type == NONE) continue;

                // Handle the animations
                bomb[i].timeSinceLastFrame += elapsed;
                if (bomb[i].timeSinceLastFrame > 1 / FPS)
                {
                    bomb[i].timeSinceLastFrame -= 1 / FPS;
                    bomb[i].currentFrame++;
                    if (bomb[i].currentFrame == TOTAL_BOMB_FRAMES[bomb[i].type])
                    {
                        bomb[i].currentFrame = 0;
                        // An explosion plays once. The empty slot is refilled by GenerateBombs.
                        if (bomb[i].type == EXPLODE) { bomb[i].type = NONE; continue; }
                    }
                }

                // x, y is the top-left corner DrawBombs uses, baseX, baseY the centre the pickup
                // measures.
                bomb[i].x = (int)(bomb[i].baseX - bomb[i].width * bomb[i].scale / 2);
                bomb[i].y = (int)(bomb[i].baseY - bomb[i].height * bomb[i].scale / 2);

                for (int side = 0; side < 2; side++)
                {
                    if (isExploding[side] || bomb[i].type == EXPLODE) continue;
                    if (!bomb[i].IsCollidingWith(ref avatar[side], ref clawTexture[armColor], ref bombTexture[bomb[i].type, bomb[i].currentFrame])) continue;

                    if (bomb[i].type == MINE)
                    {
                        // The mine turns into the larger explosion from its first frame, and
                        // UpdateChain blows the arm apart for TIME_PER_EXPLOSION.
                        bomb[i].type = EXPLODE;
                        bomb[i].currentFrame = 0;
                        bomb[i].timeSinceLastFrame = 0;
                        bomb[i].width = EXPLODE_WIDTH;
                        bomb[i].height = EXPLODE_HEIGHT;

                        isExploding[side] = true;
                        timeSinceExplosion[side] = 0;

                        score -= 1000;
                        lastScore = -1000;
                        timeToDisplayLastScore = DISPLAY_LAST_SCORE_TIME;
                    }
                    else
                    {
                        // The claw carries the bomb, centre on centre
                        bomb[i].baseX = avatar[side].baseX;
                        bomb[i].baseY = avatar[side].baseY;
                    }

                    bomb[i].x = (int)(bomb[i].baseX - bomb[i].width * bomb[i].scale / 2);
                    bomb[i].y = (int)(bomb[i].baseY - bomb[i].height * bomb[i].scale / 2);
                }
            }
        }
    }
}
