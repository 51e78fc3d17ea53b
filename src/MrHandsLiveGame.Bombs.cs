namespace Jukebox
{
    public partial class MrHandsLiveGame
    {
        /// <summary>
        /// Animates the bombs and checks them against both claws. A colour bomb a claw touches
        /// follows that claw, so a finished retraction leaves it within BOMB_WIDTH of the base
        /// anchor, where UpdateChain scores it. A mine a claw touches explodes, blows that arm
        /// apart and costs 1000. An exploding arm touches nothing and drops what it carried.
        /// </summary>
        private void UpdateBombs(double elapsed)
        {
            for (int i = 0; i < MAX_BOMBS; i++)
            {
                if (bomb[i].type == NONE)
                    continue;

                // One frame every 1/FPS s. Bombs and mines loop, an explosion plays once and
                // leaves an empty slot for GenerateBombs to refill.
                bomb[i].timeSinceLastFrame += elapsed;
                if (bomb[i].timeSinceLastFrame > 1 / FPS)
                {
                    bomb[i].timeSinceLastFrame -= 1 / FPS;
                    bomb[i].currentFrame++;
                    if (bomb[i].currentFrame == TOTAL_BOMB_FRAMES[bomb[i].type])
                    {
                        bomb[i].currentFrame = 0;
                        if (bomb[i].type == EXPLODE)
                        {
                            bomb[i].type = NONE;
                            continue;
                        }
                    }
                }

                // baseX/baseY is the centre, which the pickup measures. x/y is the top-left draw
                // corner, half the scaled size up and left of it.
                bomb[i].x = (int)(bomb[i].baseX - bomb[i].width * bomb[i].scale / 2);
                bomb[i].y = (int)(bomb[i].baseY - bomb[i].height * bomb[i].scale / 2);

                for (int side = LEFT; side <= RIGHT; side++)
                {
                    if (isExploding[side] || bomb[i].type == EXPLODE)
                        continue;
                    if (!bomb[i].IsCollidingWith(ref avatar[side], ref clawTexture[armColor], ref bombTexture[bomb[i].type, bomb[i].currentFrame]))
                        continue;

                    if (bomb[i].type == MINE)
                    {
                        // The explosion is larger than the mine and starts from its first frame.
                        // UpdateChain drifts the arm apart for TIME_PER_EXPLOSION and rebuilds it.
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
