/*
 * Captures sound from the default recording device through BASS, takes an FFT every 25 ms and
 * turns each one into per-bin and averaged z-scores for display. Initialize sets up BASS and the
 * buffers, and BeginStreaming opens the recording channel whose handle RedoFFTs, PauseSong and
 * UnpauseSong share; after that, Update drives RedoFFTs from elapsed frame time. Each refresh
 * writes one slot of an 80-slot ring, updates per-bin means and spreads, scores the new slot, and
 * rebuilds a 480-sample smoothed curve through the local extremes of the averaged scores. The
 * getters read the newest slot, or one offset from it, scaled against the extremes seen so far,
 * and ResetZScores restarts those statistics.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Un4seen.Bass;

namespace Jukebox
{
    public class AudioDataLive
    {
        /// <summary>
        /// Seconds between refreshes; it also converts offsetTime values into slot counts in the
        /// getters.
        /// </summary>
        double incrementFFT = 25.0/1000.0;
        /// <summary>
        /// Starts at -1 so the first RedoFFTs advances it onto slot 0; it always names the newest
        /// ring slot.
        /// </summary>
        int fftArchiveIndex = -1;
        int fftMemory = 40;
        const double HISTORY_SECONDS = 2;
        const double BEAT_SPACING = 0.15;
        int numFFTs = 256;
        /// <summary>
        /// Accumulated seconds since the last refresh, carried over between Update calls.
        /// </summary>
        double timeSinceLastFFT;
        /// <summary>
        /// Refreshes since the last reset; it serves as the divisor of the running per-bin mean.
        /// </summary>
        int numTimesCalled = 0;
        float[] newFFT;
        float[,] fft;
        int numSegments;
        float[,] fftArchiveData;
        float[] mean;
        float[] stanDev;
        double[,] zScoreArchive;
        double[] zScoreBySegment;
        double[] maxZScoreByChannel;
        double[] minZScoreByChannel;
        /// <summary>
        /// Curve buffer with PIXEL_SPEED samples per ring slot, where -100 marks a sample that is
        /// neither a knot nor filled in yet.
        /// </summary>
        double[] hermite;
        /// <summary>
        /// Start outside any real average, so the first refresh sets both extremes to its own value
        /// and the normalizing getters return their low end until the range widens.
        /// </summary>
        double maxZScore = -100;
        double minZScore = 100;
        int PIXEL_SPEED = 6;

        public void Initialize()
        {
            if (Bass.BASS_Init(-1, 44100, BASSInit.BASS_DEVICE_LATENCY, 0, null))
            {
                BASS_INFO info = new BASS_INFO();
                Bass.BASS_GetInfo(info);
                Console.WriteLine(info.ToString());
            }

            // Starting the counter at one interval makes the first Update with any positive
            // elapsed time refresh at once.
            timeSinceLastFFT = incrementFFT;
            newFFT = new float[numFFTs];
            fft = new float[fftMemory, numFFTs];

            // 2 / 0.025 gives 80 ring slots, so hermite gets 80 * 6 = 480 samples.
            numSegments = (int)Math.Round(HISTORY_SECONDS / incrementFFT);
            mean = new float[numFFTs];
            stanDev = new float[numFFTs];
            fftArchiveData = new float[numSegments, numFFTs];
            zScoreArchive = new double[numSegments, numFFTs];
            zScoreBySegment = new double[numSegments];
            maxZScoreByChannel = new double[numFFTs];
            minZScoreByChannel = new double[numFFTs];
            hermite = new double[numSegments * PIXEL_SPEED];

            for (int i = 0; i < numSegments; i++)
            {
                mean[i] = 0;  // need to initialize the mean so that the first call to RedoFFTs() doesn't freak
                for (int j = 0; j < numFFTs; j++)
                {
                    fftArchiveData[i, j] = 0;
                    zScoreArchive[i, j] = 0;
                }
            }

            for (int j = 0; j < numFFTs; j++)
            {
                maxZScoreByChannel[j] = 0.0;
                minZScoreByChannel[j] = 0.0;
            }
        }

        public void Update(double elapsed)
        {
            timeSinceLastFFT += elapsed;
            // At most one refresh per call; any time beyond one interval stays in the counter for
            // later calls.
            if (timeSinceLastFFT > incrementFFT)
            {
                timeSinceLastFFT -= incrementFFT;
                RedoFFTs();
            }
        }

        public void PauseSong()
        {
            Bass.BASS_ChannelPause(_stream);
        }

        public void UnpauseSong()
        {
            Bass.BASS_ChannelPlay(_stream, false);
        }

        public void RedoFFTs()
        {
            // Resumes a paused recording channel before reading data from it.
            if (Bass.BASS_ChannelIsActive(_stream) != BASSActive.BASS_ACTIVE_PLAYING)
                UnpauseSong();

            // The slot after the newest is the oldest, so this overwrites the data from 80
            // refreshes ago.
            fftArchiveIndex = (fftArchiveIndex + 1) % numSegments;
            Bass.BASS_ChannelGetData(_stream, ref newFFT[0], (int)(BASSData.BASS_DATA_FFT256 | BASSData.BASS_DATA_FFT_INDIVIDUAL)); // all data we'll need for FFT
            for (int i = 0; i < numFFTs; i++)
                fftArchiveData[fftArchiveIndex, i] = newFFT[i];
            numTimesCalled ++;

            for (int i = 0; i < numFFTs; i++)
            {
                // Cumulative running mean over every refresh since reset, not just the ring: with
                // mean 2 after two calls and a new value 5, it becomes (2*2+5)/3 = 3.
                mean[i] *= (numTimesCalled - 1);
                mean[i] += fftArchiveData[fftArchiveIndex, i];
                mean[i] /= numTimesCalled;
                stanDev[i] = 0;
                // The spread measures all 80 archived slots against that cumulative mean and
                // divides by 79.
                for (int j = 0; j < numSegments; j++)
                    stanDev[i] += (float)Math.Pow(fftArchiveData[j, i] - mean[i], 2);
                stanDev[i] /= (numSegments - 1);
                stanDev[i] = (float)Math.Pow(stanDev[i], .5);
            }

            zScoreBySegment[fftArchiveIndex] = 0.0;
            for (int i = 0; i < numFFTs; i++)
            {
                // A bin with zero spread scores 0 instead of dividing by zero.
                zScoreArchive[fftArchiveIndex, i] = stanDev[i] == 0 ? 0 : (fftArchiveData[fftArchiveIndex, i] - mean[i]) / stanDev[i];
                zScoreBySegment[fftArchiveIndex] += zScoreArchive[fftArchiveIndex, i];

                if (zScoreArchive[fftArchiveIndex, i] < minZScoreByChannel[i])
                    minZScoreByChannel[i] = zScoreArchive[fftArchiveIndex, i];
                if (zScoreArchive[fftArchiveIndex, i] > maxZScoreByChannel[i])
                    maxZScoreByChannel[i] = zScoreArchive[fftArchiveIndex, i];
            }
            // The segment score is the mean z-score over all 256 bins.
            zScoreBySegment[fftArchiveIndex] /= numFFTs;

            if (zScoreBySegment[fftArchiveIndex] < minZScore)
                minZScore = zScoreBySegment[fftArchiveIndex];
            if (zScoreBySegment[fftArchiveIndex] > maxZScore)
                maxZScore = zScoreBySegment[fftArchiveIndex];

            for (int i = 0; i < numSegments * PIXEL_SPEED; i++)
                hermite[i] = -100.0;

            int index_i, index_j, index_k;

            // i runs from the oldest slot forward, and a slot becomes a knot when it is a local
            // peak or trough of its neighbours; at i = 1 the left neighbour is the newest slot,
            // because the ring wraps.
            for (int i = 1; i < numSegments - 1; i++)
            {
                index_i = (fftArchiveIndex + i - 1) % numSegments;
                index_j = (fftArchiveIndex + i + 0) % numSegments;
                index_k = (fftArchiveIndex + i + 1) % numSegments;
                if ((zScoreBySegment[index_i] <= zScoreBySegment[index_j])
                    && (zScoreBySegment[index_j] >= zScoreBySegment[index_k])
                    || (zScoreBySegment[index_i] >= zScoreBySegment[index_j])
                    && (zScoreBySegment[index_j] <= zScoreBySegment[index_k]))
                {
                    {
                        hermite[index_j * PIXEL_SPEED] = zScoreBySegment[index_j];
                    }
                }
            }
            // The newest value is always a knot, and the sample just before it takes the previous
            // slot's value, wrapping to the buffer's last sample when the index is 0.
            hermite[fftArchiveIndex * PIXEL_SPEED] = zScoreBySegment[fftArchiveIndex];
            if (fftArchiveIndex != 0)
                hermite[fftArchiveIndex * PIXEL_SPEED - 1] = zScoreBySegment[fftArchiveIndex - 1];
            else
                hermite[numSegments * PIXEL_SPEED - 1] = zScoreBySegment[numSegments - 1];

            double t;
            int index_p = 0;
            int index_q = 0;
            // The scan starts at the newest knot, so index_p and index_q count samples from there,
            // not from buffer position 0.
            int leftKnotIndex = (fftArchiveIndex * PIXEL_SPEED) % (numSegments * PIXEL_SPEED);
            int rightKnotIndex = (fftArchiveIndex * PIXEL_SPEED) % (numSegments * PIXEL_SPEED);

            for (int i = 0; i < numSegments * PIXEL_SPEED; i++)
            {
                index_j = ((fftArchiveIndex * PIXEL_SPEED) + i) % (numSegments * PIXEL_SPEED);
                if (hermite[index_j] != -100.0)
                {
                    // When i reaches a knot, index_q already equals i, so the left end becomes
                    // this knot and the loop below finds the next knot as the right end.
                    index_p = index_q;
                    leftKnotIndex = ((fftArchiveIndex * PIXEL_SPEED) + index_p) % (numSegments * PIXEL_SPEED);
                    index_q += 1;
                    rightKnotIndex = ((fftArchiveIndex * PIXEL_SPEED) + index_q) % (numSegments * PIXEL_SPEED);

                    // Each knot is joined to the next one found scanning forward; if none remains,
                    // index_q stops at numSegments * PIXEL_SPEED and rightKnotIndex wraps back to
                    // the newest knot.
                    while (index_q < (numSegments * PIXEL_SPEED) && hermite[rightKnotIndex] == -100.0)
                    {
                        index_q += 1;
                        rightKnotIndex = ((fftArchiveIndex * PIXEL_SPEED) + index_q) % (numSegments * PIXEL_SPEED);
                    }
                }
                else
                {
                    // t is the fraction of the way from the left knot to the right one, e.g. 3
                    // samples into a 6-sample gap gives 0.5.
                    t = ((double)(i - index_p)) / ((double)(index_q - index_p));
                    // Cubic Hermite blend with zero slopes at both knots: at t = 0.5 each weight
                    // is 0.5, so the sample is the knots' average, and the curve flattens as it
                    // reaches each knot.
                    hermite[index_j] = hermite[leftKnotIndex] * ((2 * Math.Pow(t, 3)) - (3 * Math.Pow(t, 2)) + 1);
                    hermite[index_j] += hermite[rightKnotIndex] * ((3 * Math.Pow(t, 2)) - (2 * Math.Pow(t, 3)));
                }
            }
        }

        public double GetNormalizedHermite()
        {
            return GetNormalizedHermite(0);
        }

        public double GetNormalizedHermite(double offsetTime)
        {
            // An offset in seconds becomes samples at 6 / 0.025 = 240 per second, so -0.5 s is 120
            // samples back from the newest knot, with negative results wrapped into the buffer.
            int hermiteIndex = (fftArchiveIndex * PIXEL_SPEED) + (int)(offsetTime * PIXEL_SPEED / incrementFFT);
            while (hermiteIndex < 0)
                hermiteIndex += numSegments * PIXEL_SPEED;
            hermiteIndex = hermiteIndex % (numSegments * PIXEL_SPEED);
            if (maxZScore > minZScore)
            {
                // Scales by the extremes of the averaged scores seen so far and clamps to 0..1.
                double retVal = ((hermite[hermiteIndex] - minZScore) / (maxZScore - minZScore));
                if (0 <= retVal && retVal <= 1)
                    return retVal;
                else if (retVal > 1)
                    return 1.0;
                else
                    return 0.0;
            }
            else
                return 0.0;
        }

        public double GetNormalizedZScore()
        {
            return GetNormalizedZScore(0.0, 1.0 , 0);
        }

        public double GetNormalizedZScore(double offsetTime)
        {
            return GetNormalizedZScore(0.0, 1.0, offsetTime);
        }

        public double GetNormalizedZScore(double min, double max)
        {
            return GetNormalizedZScore(min, max, 0);
        }

        public double GetNormalizedZScore(double min, double max, double offsetTime)
        {
            // This index does not wrap: with the newest slot at 10, an offset of -0.1 s reads slot
            // 6, while -0.3 s gives -2 and returns min.
            int index = fftArchiveIndex + (int)(offsetTime / incrementFFT);
            if (index < 0 || index >= numSegments)
                return min;
            double retVal = 0.0;
            if (maxZScore > minZScore)
            {
                retVal = ((zScoreBySegment[index] - minZScore) / (maxZScore - minZScore));
                if (0 <= retVal && retVal <= 1)
                    return min + ((max - min) * retVal);
                if (retVal > 1)
                    return max;
            }
            return min;
        }

        public double GetChannelNormalizedZScore(int channel)
        {
            return GetChannelNormalizedZScore(channel, 0.0, 1.0, 0);
        }

        public double GetChannelNormalizedZScore(int channel, double offsetTime)
        {
            return GetChannelNormalizedZScore(channel, 0.0, 1.0, offsetTime);
        }

        public double GetChannelNormalizedZScore(int channel, double min, double max)
        {
            return GetChannelNormalizedZScore(channel, min, max, 0);
        }

        /// <summary>
        /// channel indexes the 256 FFT bins, and each bin is scaled by its own extremes.
        /// </summary>
        public double GetChannelNormalizedZScore(int channel, double min, double max, double offsetTime)
        {
            int index = fftArchiveIndex + (int)(offsetTime / incrementFFT);
            if (index < 0 || index >= numSegments)
                return min;
            double retVal = 0.0;
            if (maxZScoreByChannel[channel] > minZScoreByChannel[channel])
            {
                retVal = ((zScoreArchive[index, channel] - minZScoreByChannel[channel]) / (maxZScoreByChannel[channel] - minZScoreByChannel[channel]));
                if (0 <= retVal && retVal <= 1)
                    return min + ((max - min) * retVal);
                if (retVal > 1)
                    return max;
            }
            return min;
        }

        int _stream = 0;
        public void BeginStreaming()
        {
            Bass.BASS_RecordInit(-1);
            // Records at 44100 Hz in two channels with no callback; the returned handle is the
            // channel that every other BASS call here uses.
            _stream = Bass.BASS_RecordStart(44100, 2, 0 , null, 0);
        }

        public void EndStreaming()
        {
            // Stops the recording channel before freeing the recording device.
            Bass.BASS_ChannelStop(_stream);
            Bass.BASS_RecordFree();
        }
        public void ResetZScores()
        {
            for (int i = 0; i < numSegments; i++)
            {
                // Zeroing the mean with numTimesCalled = 0 makes the next refresh's mean equal to
                // its own value.
                mean[i] = 0;  // need to initialize so that the first call to RedoFFTs() doesn't freak
                for (int j = 0; j < numFFTs; j++)
                {
                    fftArchiveData[i, j] = 0;
                    zScoreArchive[i, j] = 0;
                }
                zScoreBySegment[i] = 0.0;
            }

            for (int j = 0; j < numFFTs; j++)
            {
                maxZScoreByChannel[j] = 0.0;
                minZScoreByChannel[j] = 0.0;
            }
            // Extremes restart at 0, so after a reset the range always includes 0, while
            // fftArchiveIndex and hermite keep their state.
            maxZScore = 0.0;
            minZScore = 0.0;
            numTimesCalled = 0;
            // The next Update with any positive elapsed time refreshes at once.
            timeSinceLastFFT = incrementFFT;
        }
    }
}
