using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Jukebox
{
    /// <summary>
    /// Position, size, scale and rotation used by the collision tests. As a value type, assigning
    /// it or passing it without ref copies every field.
    /// </summary>
    struct Sprite
    {
        public int x;   // the current x position
        public int y;   // the current y position
        public double baseX;    // base x position
        public double baseY;    // base y position

        public int currentFrame;    // the current frame to display
        public int type;            // the type of sprite this is
        public double timeSinceLastFrame; // the time since the last frame was shown
        public int height;  // height of the image
        public int width;   // width of the image
        public double scale;    // the scale to draw the current sprite
        public double rotation; // the amount of rotation to draw this sprite

        public Sprite(int xPos, int yPos)
        {
            baseX = xPos;
            baseY = yPos;
            x = xPos;   // initialize xPos to the parameter xPos
            y = yPos;   // initialize yPos to the parameter yPos

            currentFrame = 0;   // set the current frame to 0
            type = 0;   // initialize type to 0
            timeSinceLastFrame = 0; // no time has passed since the last frame (because there is no last frame)
            height = 1; // give default values for height and width
            width = 1;
            scale = 1;  // set the scale to 100%
            rotation = -Math.PI/2; // make it not rotated
        }

        /// <summary>
        /// Overwrites every field of this sprite with those of copy. copy is passed by ref only to
        /// avoid copying the struct and is not changed.
        /// </summary>
        public void Copy(ref Sprite copy)
        {
            x = copy.x;
            y = copy.y;
            baseX = copy.baseX;
            baseY = copy.baseY;
            currentFrame = copy.currentFrame;
            type = copy.type;
            timeSinceLastFrame = copy.timeSinceLastFrame;
            scale = copy.scale;
            height = copy.height;
            width = copy.width;
            rotation = copy.rotation;
        }
        public bool IsCollidingWith(ref Sprite test, ref Texture2D testTex, ref Texture2D myTex)
        {
            // Box-only test; the textures are not read.
            return IsCollidingWith(ref test, ref testTex, ref myTex, false);
        }
        /// <summary>
        /// Tests the rotated bounding boxes first. With perPixel set, a hit also needs a point
        /// opaque in both textures.
        /// </summary>
        public bool IsCollidingWith(ref Sprite test, ref Texture2D testTex, ref Texture2D myTex, bool perPixel)
        {
            // This also protects the per-pixel step, which divides by scale.
            if (scale == 0 || test.scale == 0) return false; // if there is no scale right now, it can't collide
            // the "left" and "right" points of a sprite are determined by the rotation
            double rotationCosThis = Math.Cos(rotation);
            double rotationSinThis = Math.Sin(rotation);
            int leftXThis = 0;
            int leftYThis = 0;
            int rightXThis = 0;
            int rightYThis = 0;
            // The four branches pick the sine/cosine quadrant and give the axis-aligned box around
            // the rotated rectangle, which has a corner at (x, y). Example: width 10, height 20,
            // scale 1, rotation 0 gives x..x+10 by y..y+20. At the default -PI/2 the cosine is a
            // tiny positive number, so the last branch gives x..x+20 by y-10..y.
            if (rotationSinThis >= 0 && rotationCosThis >= 0)
            {
                // Casts truncate toward zero, so box edges can be off by a pixel.
                leftXThis = (int)(x - height * scale * rotationSinThis);
                rightXThis = (int)(x + width * scale * rotationCosThis);
                leftYThis = y;
                rightYThis = (int)(y + height * scale * rotationCosThis + width * scale * rotationSinThis);
            }
            else if (rotationSinThis >= 0 && rotationCosThis < 0)
            {
                leftXThis = (int)(x + width * scale * rotationCosThis - height * scale * rotationSinThis);
                rightXThis = x;
                leftYThis = (int)(y + height * scale * rotationCosThis);
                rightYThis = (int)(y + width * scale * rotationSinThis);
            }
            else if (rotationSinThis < 0 && rotationCosThis < 0)
            {
                leftXThis = (int)(x + width * scale * rotationCosThis);
                rightXThis = (int)(x - height * scale * rotationSinThis);
                leftYThis = (int)(y + width * scale * rotationSinThis + height * scale * rotationCosThis);
                rightYThis = y;
            }
            else if (rotationSinThis < 0 && rotationCosThis >= 0)
            {
                leftXThis = x;
                rightXThis = (int)(x + width * scale * rotationCosThis - height * scale * rotationSinThis);
                leftYThis = (int)(y + width * scale * rotationSinThis);
                rightYThis = (int)(y + height * scale * rotationCosThis);
            }

            // Same quadrant rules as above, applied to test.
            double rotationCosThat = Math.Cos(test.rotation);
            double rotationSinThat = Math.Sin(test.rotation);
            int leftXThat = 0;
            int leftYThat = 0;
            int rightXThat = 0;
            int rightYThat = 0;
            if (rotationSinThat >= 0 && rotationCosThat >= 0)
            {
                leftXThat = (int)(test.x - test.height * test.scale * rotationSinThat);
                rightXThat = (int)(test.x + test.width * test.scale * rotationCosThat);
                leftYThat = test.y;
                rightYThat = (int)(test.y + test.height * test.scale * rotationCosThat + test.width * test.scale * rotationSinThat);
            }
            else if (rotationSinThat >= 0 && rotationCosThat < 0)
            {
                leftXThat = (int)(test.x + test.width * test.scale * rotationCosThat - test.height * test.scale * rotationSinThat);
                rightXThat = test.x;
                leftYThat = (int)(test.y + test.height * test.scale * rotationCosThat);
                rightYThat = (int)(test.y + test.width * test.scale * rotationSinThat);
            }
            else if (rotationSinThat < 0 && rotationCosThat < 0)
            {
                leftXThat = (int)(test.x + test.width * test.scale * rotationCosThat);
                rightXThat = (int)(test.x - test.height * test.scale * rotationSinThat);
                leftYThat = (int)(test.y + test.width * test.scale * rotationSinThat + test.height * test.scale * rotationCosThat);
                rightYThat = test.y;
            }
            else if (rotationSinThat < 0 && rotationCosThat >= 0)
            {
                leftXThat = test.x;
                rightXThat = (int)(test.x + test.width * test.scale * rotationCosThat - test.height * test.scale * rotationSinThat);
                leftYThat = (int)(test.y + test.width * test.scale * rotationSinThat);
                rightYThat = (int)(test.y + test.height * test.scale * rotationCosThat);
            }


            // Edges are inclusive, so boxes that only touch count as overlapping.
            if (leftXThis <= rightXThat && rightXThis >= leftXThat && leftYThis <= rightYThat && rightYThis >= leftYThat) // if there's overlap,
            {
                if (!perPixel) return true; // if per pixel collision isn't on, this is all it takes

                // else, we need to loop through the overlapping region to see if any pixels that were overlapping are equal to something other than zero for both
                int overlapLeftX = (leftXThat < leftXThis) ? leftXThis : leftXThat; // take the maximum of the lefts
                int overlapLeftY;
                int overlapRightX = (rightXThat < rightXThis) ? rightXThat : rightXThis; // take the minimum of the rights
                overlapLeftY = (leftYThat < leftYThis) ? leftYThis : leftYThat; // take the maximum of the lefts
                int overlapRightY = (rightYThat < rightYThis) ? rightYThat : rightYThis; // take the minimum of the rights

                // Step between sampled pixels. A larger step is faster, but thin opaque areas can
                // fall between samples.
                int resolution = 1; // how many pixels to check at a time

                // Assumes 4 bytes per pixel, as in the Color surface format. Both whole textures
                // are read on every per-pixel call, so the cost follows texture size, not overlap
                // size.
                byte[] thisTexture = new byte[4 * myTex.Width * myTex.Height];
                byte[] thatTexture = new byte[4 * testTex.Width * testTex.Height];
                myTex.GetData(thisTexture);
                testTex.GetData(thatTexture);

                // Upper bounds are exclusive, so the last row and column of the overlap box are
                // never sampled.
                for (int y2 = overlapLeftY; y2 < overlapRightY; y2 += resolution)
                {
                    for (int x2 = overlapLeftX; x2 < overlapRightX; x2 += resolution)
                    {
                        int trueXThis = (x2 - x); // x of the current pixel (relative to the center)
                        int trueYThis = (y2 - y); // y (same as above)

                        // Rotating the screen offset back by the sprite's rotation and dividing by
                        // scale gives texture coordinates. With rotation 0 and scale 2, an offset
                        // of (6, 4) maps to texel (3, 2).
                        int trueXThisRot = (int)((trueXThis * rotationCosThis + trueYThis * rotationSinThis) / scale); 
                        int trueYThisRot = (int)((trueYThis * rotationCosThis - trueXThis  * rotationSinThis) / scale); // apply the rotation (ASSUMPTION: CENTER IS ROTATION POINT)
                        
                        int trueXThat = (x2 - test.x); // x of the current pixel (relative to the center)
                        int trueYThat = (y2 - test.y); // y (same as above)

                        int trueXThatRot = (int)((trueXThat * rotationCosThat + trueYThat * rotationSinThat) / test.scale); 
                        int trueYThatRot = (int)((trueYThat * rotationCosThat - trueXThat * rotationSinThat) / test.scale); // apply the rotation (ASSUMPTION: CENTER IS ROTATION POINT)
                        

                        // if all of the overlap criteria are met per-pixel, return true
                        if (0 <= trueXThisRot && trueXThisRot < myTex.Width && 0 <= trueYThisRot && trueYThisRot < myTex.Height
                            && thisTexture[(trueYThisRot * myTex.Width + trueXThisRot) * 4 + 3] != 0
                            && 0 <= trueXThatRot && trueXThatRot < testTex.Width && 0 <= trueYThatRot && trueYThatRot < testTex.Height
                            && thatTexture[(trueYThatRot * testTex.Width + trueXThatRot) * 4 + 3] != 0)
                        {
                            // Reached only when the point lies inside both textures and both alpha
                            // bytes are nonzero. The alpha byte sits at offset 3 of each 4-byte
                            // pixel.
                            return true;
                        }
                    }
                }

            }

            // Also reached when the boxes do not overlap at all.
            return false; // we've gone through everything, so it's not colliding
        }
    }
}
