/*
 * Analyses an MP3 with the BASS library and plays it, exposing playback control plus loudness and
 * beat data keyed to the play position. Initialize must run first, because it starts BASS and
 * allocates the FFT buffer that PreProcessStream fills. PlayFile opens a playback stream and a
 * decode-only copy of the same file. PreProcessStream reads that copy end to end, turns
 * per-segment FFTs into z-scores, smooths them with a Hermite spline at PIXEL_SPEED slots per
 * segment and, when beat matching, places colored notes. Update keeps fftArchiveIndex in step with
 * playback, and the getters read the precomputed arrays around that index or around the live
 * position.
 */
using System; 
using System.Runtime.InteropServices;
using Un4seen.Bass;

namespace Jukebox 
{
	public class AudioData
	{ 
		/// <summary>
		/// Segment length in seconds at 44100 Hz; PreProcessStream scales it by 44100 over the
		/// stream's frequency, so a 22050 Hz stream gets 0.05 s segments.
		/// </summary>
		private const double STANDARD_INCREMENT_FFT=.025;
		private const double BEAT_SPACING=.15; //Minimum seconds between beats

		private double incrementFFT;	//This is the amount of time between FFT's
		private double timeSinceLastFFT;
		private float[] newFFT;
		private float[,] fft;
		private int fftArchiveIndex;

		private int[] beatScore;
		/// <summary>
		/// One scan cursor per offsetIndex for StaticGetBeat, so up to ten callers can track notes
		/// independently; cursors start at 1 because the scan reads slot i-1.
		/// </summary>
		private int[] lastOffset= {1,  1, 1, 1, 1, 1, 1, 1, 1, 1};

		private double streamLength;
		private int numSegments;
		private int fftMemory=40; //Keeps two seconds of FFT's  In Bass.net, each FFT slice is just under .01 seconds long (1000/44100)
		private int numFFTs=512; //actually 256 * 2channels = 512 datapoints
		private float[,] fftArchiveData;
		private float[] mean;
		private float[] stanDev;
		
		/// <summary>
		/// Notes per second of song and minimum seconds between notes, both indexed by DIFFICULTY.
		/// </summary>
		private double[] guysPerSecond={.75,1.5,3};
		private double[] gapBetweenGuys={.5,.25,.125};
	
		private long byteLength;
		private double[,] zScoreArchive;
		private double[] zScoreBySegment;
		private double[] maxZScoreByChannel;
		private double[] minZScoreByChannel;
		private double maxZScore=-100;
		private double minZScore=100;
		/// <summary>
		/// Each analysis segment spans PIXEL_SPEED slots in beatScore and hermite, so a segment's
		/// first slot is segment*PIXEL_SPEED.
		/// </summary>
		private int PIXEL_SPEED=6;//How many beat-marks fall per FFT
		private int MAX_COLORS=3;//The number of beats to be processed
		private int BIG_BEAT=5;
		private int DIFFICULTY=1;//0=Easy, 1=Medium, 2=Hard
		private int NUM_BIG_BEATS=0;

		//Hermite Splines Archive
		private int[] value;
		double[] hermite;
	
		private float _gainAmplification = 1f;
		private int _stream = 0;// the music (decoding) stream
		private int _preProcessStream;// a stream to read the fft
		private int _30mslength = 0;
		/// <summary>
		/// Kept in a field so the delegate stays reachable while BASS calls it from native code; a
		/// delegate referenced only by native code can be garbage-collected.
		/// </summary>
		DSPPROC _myDSPAddr = null; 

		private int _deviceLatencyMS = 0;
		private int _deviceLatencyBytes = 0;

		/// <summary>
		/// Must run before PlayFile: PreProcessStream writes each FFT into newFFT, which only
		/// exists after this.
		/// </summary>
		public void Initialize()
		{
			// -1 picks the default output device; the latency flag makes BASS measure the latency
			// read into _deviceLatencyMS below.
			var success = Bass.BASS_Init(-1, 44100, BASSInit.BASS_DEVICE_LATENCY, 0, null);
			if (success)
			{
				BASS_INFO info = new BASS_INFO();
				Bass.BASS_GetInfo(info);

				Console.WriteLine(info.ToString());
				
				_deviceLatencyMS = info.latency;
			}
		
			timeSinceLastFFT=incrementFFT;
			newFFT=new float[numFFTs];
			fft=new float[fftMemory,numFFTs];	    
		}

		/// <summary>
		/// Once more than one segment length has accumulated, it subtracts one segment and resyncs
		/// the index from the real play position, so timing error in elapsed does not build up.
		/// </summary>
		public void Update(double elapsed)
		{	
			timeSinceLastFFT+=elapsed;

			if(timeSinceLastFFT>incrementFFT)
			{
				timeSinceLastFFT-=incrementFFT;
				RedoFFTs();
			}		
		}

		

		public double TimeElapsed()
		{
			return Bass.BASS_ChannelBytes2Seconds(_stream, Bass.BASS_ChannelGetPosition(_stream));
		}

		public double TimeRemaining()
		{		
			return streamLength-Bass.BASS_ChannelBytes2Seconds(_stream, Bass.BASS_ChannelGetPosition(_stream));
		}

		public double TotalTime()
		{
			return streamLength;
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
			//Recalibrates fftArchiveIndex
			long position=Bass.BASS_ChannelGetPosition(_stream);

			// Maps byte position proportionally onto segments: 7201 segments over 10,000,000 bytes
			// at position 5,000,000 gives 3600 after integer truncation.
			fftArchiveIndex=(int)((numSegments*position)/byteLength);
		}	

		public void SetVolume(int newVolume)
		{
			// The -1 frequency and -101 pan arguments leave those attributes as they are, so only
			// volume changes.
			Bass.BASS_ChannelSetAttributes(_stream, -1, newVolume, -101);
		}

		public void SetPan(int newPan)
		{
			Bass.BASS_ChannelSetAttributes(_stream, -1, -1, newPan);
		}
	
		public bool SongIsOver()
		{
			BASSActive active=Bass.BASS_ChannelIsActive(_stream);

			// A paused channel still counts as not over; only stalled or stopped ends the song.
			if(active==BASSActive.BASS_ACTIVE_STALLED || active==BASSActive.BASS_ACTIVE_STOPPED)
				return true;
			return false;
		}

		

		public int GetBeatScore()
		{
			return GetBeatScore(0);
		}

		public int GetBeatScore(double offsetTime)
		{
			// Converts the offset to slots: with 0.025 s segments, 0.5 s ahead is
			// round(0.5*6/0.025)=120 slots past the current segment's first slot. Without beat
			// matching the array is all zeros.
			int offset=fftArchiveIndex*PIXEL_SPEED+(int)Math.Round(offsetTime*PIXEL_SPEED/incrementFFT);
			if(offset<0||offset>=numSegments*PIXEL_SPEED)
				return 0;
			return beatScore[offset];
		}



		public int StaticGetBeat(double offsetTime)
		{
			return StaticGetBeat(offsetTime,0);
		}

		/// <summary>
		/// Reads the position itself rather than fftArchiveIndex, so it works without Update. It
		/// scans from this caller's cursor up to the target slot and returns the first
		/// padding-to-value edge, which is a note number or BIG_BEAT, otherwise 0. The cursor then
		/// jumps to the target, so a second edge inside the same range is passed over.
		/// </summary>
		public int StaticGetBeat(double offsetTime, int offsetIndex)
		{
			long position=Bass.BASS_ChannelGetPosition(_stream);
			int segmentIndex=(int)((numSegments*position)/byteLength);

			int newOffset=segmentIndex*PIXEL_SPEED+(int)(Math.Round(offsetTime*PIXEL_SPEED/incrementFFT));

			// Kept at 1 or more because the scan reads beatScore[i-1].
			if(newOffset<1)
				newOffset=1;
			else if(newOffset>=numSegments*PIXEL_SPEED)
				newOffset=numSegments*PIXEL_SPEED;

			for(int i=lastOffset[offsetIndex];i<newOffset;i++)
			{
				if(beatScore[i]!=MAX_COLORS+1 && beatScore[i-1]==MAX_COLORS+1)
				{
					lastOffset[offsetIndex]=newOffset;
					return beatScore[i];
				}
			}
			
			lastOffset[offsetIndex]=newOffset;
			return 0;
		}
		
		public double GetNormalizedHermite()
		{
			return GetNormalizedHermite(0);
		}

		public double GetNormalizedHermite(double offsetTime)
		{
			// Truncates where GetBeatScore rounds, so the same offset can land one slot earlier
			// here. The result stays in 0..1 because every spline value is a weighted blend of two
			// segment z-scores.
			int offset=fftArchiveIndex*PIXEL_SPEED+(int)(offsetTime*PIXEL_SPEED/incrementFFT);
			if(offset<0||offset>=numSegments*PIXEL_SPEED)
				return 0;
			return (hermite[offset]-minZScore)/(maxZScore-minZScore);
		}

		public double GetNormalizedZScore()
		{
			return GetNormalizedZScore(0, 1, 0);
		}

		public double GetNormalizedZScore(double offsetTime)
		{
			return GetNormalizedZScore(0, 1, offsetTime);
		}

		public double GetNormalizedZScore(double min, double max)
		{
			return GetNormalizedZScore(min, max, 0);
		}
	
		public double GetNormalizedZScore(double min, double max, double offsetTime)
		{
			// Works per segment, not per slot: 0.1 s ahead at 0.025 s segments is 4 segments. With
			// min 0 and max 10, a z-score 30% of the way from minZScore to maxZScore returns 3.
			int offset=fftArchiveIndex+(int)(offsetTime/incrementFFT);
			if(offset<0||offset>=numSegments)
				return min;
			double normalized=(zScoreBySegment[offset]-minZScore)/(maxZScore-minZScore);
			return min+(max-min)*normalized;	
		}

		public double GetChannelNormalizedZScore(int channel)
		{
			return GetChannelNormalizedZScore(channel, 0, 1, 0);
		}

		public double GetChannelNormalizedZScore(int channel, double offsetTime)
		{
			return GetChannelNormalizedZScore(channel, 0, 1, offsetTime);
		}

		public double GetChannelNormalizedZScore(int channel, double min, double max)
		{
			return GetChannelNormalizedZScore(channel, min, max, 0);
		}
	
		/// <summary>
		/// channel is one of the numFFTs FFT data points, normalized against that point's own
		/// extremes over the whole song.
		/// </summary>
		public double GetChannelNormalizedZScore(int channel, double min, double max, double offsetTime)
		{
			int offset=fftArchiveIndex+(int)(offsetTime/incrementFFT);
			if(offset<0||offset>=numSegments)
				return min;
			double normalized=(zScoreArchive[offset, channel]-minZScoreByChannel[channel])/(maxZScoreByChannel[channel]-minZScoreByChannel[channel]);
			return min+(max-min)*normalized;	
		}

		public void PreProcessStream(bool isBeatMatching)
		{
			int freq=0;
			int volume=0;
			int pan=0;
			Bass.BASS_ChannelGetAttributes(_preProcessStream, ref freq, ref volume, ref pan);

			incrementFFT=STANDARD_INCREMENT_FFT*44100/freq;	
			
			byteLength=Bass.BASS_ChannelGetLength(_preProcessStream);
			streamLength=Bass.BASS_ChannelBytes2Seconds(_preProcessStream, byteLength);
			// The +1 covers a trailing partial segment: a 180 s song at 0.025 s gives 7201
			// segments.
			numSegments=(int)(streamLength/incrementFFT)+1;
			
			mean=new float[numFFTs];
			stanDev=new float[numFFTs];

			fftArchiveData=new float[numSegments,numFFTs];
			beatScore=new int[numSegments*PIXEL_SPEED];
			
			byte[] temp=new byte[Bass.BASS_ChannelSeconds2Bytes(_preProcessStream, (float)incrementFFT)];
			
			int segmentBytes=(int)Bass.BASS_ChannelSeconds2Bytes(_preProcessStream, (float)incrementFFT);
			int moveAhead;
			
			for(int i=0;i<numSegments;i++)
			{
				int result=Bass.BASS_ChannelGetData(_preProcessStream, ref newFFT[0], (int)(BASSData.BASS_DATA_FFT512|BASSData.BASS_DATA_FFT_INDIVIDUAL));
				// The FFT call consumes result bytes. Reading moveAhead more bytes into temp skips
				// to the next segment, so segment i starts at i*segmentBytes.
				moveAhead=segmentBytes-result;
				
				for(int j=0;j<numFFTs;j++)
				{
					fftArchiveData[i,j]=newFFT[j];
					mean[j]+=newFFT[j];
				}
			
				Bass.BASS_ChannelGetData(_preProcessStream, ref temp[0], moveAhead);
			}
			
			// Mean and sample standard deviation (dividing by n-1) of each data point across all
			// segments.
			for(int j=0;j<numFFTs;j++)
			{
				mean[j]/=numSegments;
				stanDev[j]=0;
				
				for(int k=0;k<numSegments;k++)
					stanDev[j]+=(float)Math.Pow(fftArchiveData[k,j]-mean[j],2);
				
				stanDev[j]/=numSegments-1;
				stanDev[j]=(float)Math.Pow(stanDev[j],.5);
			}

			//Convert FFT into a Z Score
			zScoreArchive=new double[numSegments, numFFTs];
			zScoreBySegment=new double[numSegments];
			
			maxZScoreByChannel=new double[numFFTs];
			minZScoreByChannel=new double[numFFTs];

			// Extremes are reset here so a second song analysed by the same object starts fresh.
			maxZScore=-100;
			minZScore=100;
			for(int i=0;i<numFFTs;i++)
			{
				maxZScoreByChannel[i]=-100;
				minZScoreByChannel[i]=100;
			}			

			for(int i=0;i<numSegments;i++)
			{
				for(int j=0;j<numFFTs;j++)
				{
					// A data point that never varies gets z 0 instead of a division by zero. A
					// segment's score is the mean of its numFFTs z-scores.
					zScoreArchive[i,j]=stanDev[j]==0?0:(fftArchiveData[i,j]-mean[j])/stanDev[j];
					zScoreBySegment[i]+=zScoreArchive[i,j];

					if(zScoreArchive[i,j]>maxZScoreByChannel[j])
						maxZScoreByChannel[j]=zScoreArchive[i,j];
					if(zScoreArchive[i,j]<minZScoreByChannel[j])
						minZScoreByChannel[j]=zScoreArchive[i,j];
				}
				zScoreBySegment[i]/=numFFTs;

				if(zScoreBySegment[i]<minZScore)
					minZScore=zScoreBySegment[i];
				if(zScoreBySegment[i]>maxZScore)
					maxZScore=zScoreBySegment[i];
			}

			//Hermite Splines
			int trueCount=0;
			value=new int[numSegments];
			// Interior segments get 100 where z passes straight through or is flat on one side.
			// They get 1 at a strict peak, higher than both neighbours, and -1 at a strict trough.
			for(int i=1;i<numSegments-1;i++)
			{
				if((zScoreBySegment[i-1]<=zScoreBySegment[i] && zScoreBySegment[i]<=zScoreBySegment[i+1]) || (zScoreBySegment[i-1]>=zScoreBySegment[i] && zScoreBySegment[i]>=zScoreBySegment[i+1]))
				{
					trueCount++;
					value[i]=100;
				}
				else if(zScoreBySegment[i-1]<zScoreBySegment[i])
				{
					value[i]=1;//Rising
				}
				else if(zScoreBySegment[i-1]>zScoreBySegment[i])
				{
					value[i]=-1;//Falling
				}

			}

			int firstIndex=1;
			while(value[firstIndex]==100)
			{
				firstIndex++;
			}
			if(value[firstIndex]==-1)
				value[0]=1;
			else if(value[firstIndex]==1)
				value[0]=-1;

			int lastIndex=numSegments-2;
			while(value[lastIndex]==100)
			{
				lastIndex--;
			}
			if(value[lastIndex]==-1)
				value[numSegments-1]=1;
			else if(value[lastIndex]==1)
				value[numSegments-1]=-1;

			// Knots go at the first slot of each peak or trough segment, plus the first and last
			// slots; all other slots stay 0 and are filled below. A knot whose z-score is exactly
			// 0 looks like a gap and gets interpolated.
			hermite=new double[numSegments*PIXEL_SPEED];
			for(int i=1;i<numSegments-1;i++)
			{
				if(value[i]==1)//Rising
				{
					hermite[i*PIXEL_SPEED]=zScoreBySegment[i];
				}
				else if(value[i]==-1)//Falling
				{
					hermite[i*PIXEL_SPEED]=zScoreBySegment[i];
				}
			}

			hermite[0]=zScoreBySegment[0];
			hermite[numSegments*PIXEL_SPEED-1]=zScoreBySegment[numSegments-1];

			//Hermite Spline
			int leftIndex=0;
			int rightIndex=0;
			// rightIndex points at the next knot; when i reaches it, that knot becomes left and
			// the search moves on. Gaps use the cubic Hermite basis with zero tangents: at t=0.5
			// both weights are 0.5, giving the midpoint, and the curve flattens at each knot so
			// extremes stay extremes.
			for(int i=0;i<numSegments*PIXEL_SPEED;i++)
			{
				if(hermite[i]!=0)
				{
					leftIndex=rightIndex;					
					rightIndex=rightIndex+1;
					while(rightIndex<numSegments*PIXEL_SPEED && hermite[rightIndex]==0)
						rightIndex++;
				}
				else
				{
					double t=(i-leftIndex)/(double)(rightIndex-leftIndex);

					hermite[i]=hermite[leftIndex]*(2*Math.Pow(t,3)-3*Math.Pow(t,2)+1);
					hermite[i]+=hermite[rightIndex]*(3*Math.Pow(t,2)-2*Math.Pow(t,3));
				}
			}

			// Cursors restart at the beginning of the new song.
			for(int i=0;i<10;i++)
				lastOffset[i]=1;

			if(isBeatMatching)
			{
				// Markers: highInt at spline peaks, lowInt at troughs. Both are negative, so they
				// never collide with note numbers, padding or BIG_BEAT.
				int lowInt=-1;
				int highInt=-100;

				//The stream that is going to be used is the preProcessStream
				//Singling out the bottom beats

				for(int i=1;i<numSegments*PIXEL_SPEED-1;i++)
				{
					if(hermite[i-1]<hermite[i] && hermite[i]>hermite[i+1])
						beatScore[i]=highInt;
					else if(hermite[i-1]>hermite[i] && hermite[i]<hermite[i+1])
						beatScore[i]=lowInt;
				}

				//Cleaning up the edges
				int j=1;
			
				// The ends take the opposite of the nearest marker, keeping peaks and troughs
				// alternating.
				while(beatScore[j]==0)
					j++;
				if(beatScore[j]==lowInt)
					beatScore[0]=highInt;
				else if(beatScore[j]==highInt)
					beatScore[0]=lowInt;

				j=numSegments*PIXEL_SPEED-2;
				while(beatScore[j]==0)
					j--;
				if(beatScore[j]==lowInt)
					beatScore[numSegments*PIXEL_SPEED-1]=highInt;
				else if(beatScore[j]==highInt)
					beatScore[numSegments*PIXEL_SPEED-1]=lowInt;
			

				//Eliminating Duplicates and Frequent Tops/Bottoms
				int zeroCount=0;

				// Merge window of 0.1 s in slots, 24 at 0.025 s segments.
				int hops= (int)(0.1/incrementFFT*PIXEL_SPEED);

				bool loop=false;
				j=0;

				// When a marker has another of the same type within hops slots, the code zeroes
				// beatScore[j], the latest other-type marker the look-ahead saw. It keeps only the
				// more extreme of the pair, then restarts the whole scan until a full pass finds
				// no pair.
				do//Remove beat peeks that are too close (within 0.1 second * PIXEL_SPEED)
				{
					loop=false;

					for(int i=0;i<numSegments*PIXEL_SPEED && !loop;i++)
					{
						if(beatScore[i]!=0)
						{
							//j is the most recently found non-zero index
							//while i is the current spot in the array

							for(int k=i+1;k<i+hops && !loop && k<numSegments*PIXEL_SPEED;k++)
							{
								if(beatScore[k]==beatScore[i])//if (1,2,3) matches use hermite else leave be
								{								
									beatScore[j]=0;//Zero out the one to the left

									//Y axis is reversed!
									if(beatScore[i]==lowInt)//Two lowInts, keep the lowest
									{
										if(hermite[i]<hermite[k])
											beatScore[k]=0;
										else
											beatScore[i]=0;
									}
									else if(beatScore[i]==highInt)//Two highInts, keep the highest
									{
										if(hermite[i]>hermite[k])
											beatScore[k]=0;
										else
											beatScore[i]=0;
									}									

									loop=true;
									zeroCount+=2;
								}
								else if(beatScore[k]!=0)//lets beat peeks be removed from the correct j value even after a remove
									j=k;

							}							
						}
					}

					
				}while(loop);//Need to recheck for missed matches

				int totalGuys=0;
				int largestIndex=0;
				int bigBeatsLeft=NUM_BIG_BEATS;
				int note=1;
				// A 180 s song on medium (1.5 per second) targets 270 notes.
				int totalNotes=(int)(streamLength*guysPerSecond[DIFFICULTY]);

				double largestSum=0;

				// Minimum note spacing in slots; on medium, 6*0.25/0.025 = 60 slots, ten segments.
				int guyDistance=(int)(PIXEL_SPEED*gapBetweenGuys[DIFFICULTY]/incrementFFT);

				//Give each song a set number of total guys to appear
				while(totalGuys<totalNotes)
				{
					largestIndex=-1;
					largestSum=0;

					double left=0;
					double right=0;

					for (int i=0;i<numSegments*PIXEL_SPEED;i++)
					{
						if(beatScore[i]==highInt)
						{
							int nextIndex=i+1;
							while(nextIndex < numSegments*PIXEL_SPEED && beatScore[nextIndex]!=lowInt)
								nextIndex++;
							if(nextIndex==numSegments*PIXEL_SPEED)
								right=0;
							else
								right=hermite[nextIndex];

							double currentSum=2*hermite[i]-left-right;
							if(largestSum<currentSum)
							{
								largestSum=currentSum;
								largestIndex=i;
							}


						}
						else if(beatScore[i]==lowInt)
						{
							left=hermite[i];
						}
					}
					
					// With no positive-scoring peak left, the loop ends with fewer notes than the
					// target.
					if(largestIndex==-1)
					{
						//There are too many notes so forget the rest of the notes
						totalGuys=totalNotes;
					}
					else
					{
						//Bottom Beats
						bool somethingClose=false;
						// Looks guyDistance slots to each side for an existing note. A crowded
						// peak is overwritten with a value that is neither highInt nor a note, so
						// later passes skip it and it never counts toward totalGuys.
						for(int k=(largestIndex-guyDistance);k<largestIndex+guyDistance && !somethingClose;k++)
						{
							if(k<0 || k>=numSegments*PIXEL_SPEED)
								continue;
							if(k!=largestIndex)
							{
								somethingClose=(0<beatScore[k] && (beatScore[k]<=MAX_COLORS || beatScore[k]==BIG_BEAT));
							}
						}
						if(somethingClose)
						{
							beatScore[largestIndex]=24784627;
							continue;
						}
						else
						{
							//Convert the highInt to a key
							if(bigBeatsLeft>0)
							{
								beatScore[largestIndex]=BIG_BEAT;
								bigBeatsLeft--;
							}
							else
							{
								beatScore[largestIndex]=note;
								note++;
								if(note==MAX_COLORS+1)
									note=1;
							}
							totalGuys++;
						}
					}
						
					

				}

				int frameHop=2;
				note=MAX_COLORS+1;
				// Turns note marks into runs. The slots before the first note and each note's own
				// slot become padding (MAX_COLORS+1), and the slots after a note repeat its value.
				// StaticGetBeat relies on this padding-to-value edge.
				for(int i=0;i<numSegments*PIXEL_SPEED;i++)
				{
					if(0<beatScore[i] && (beatScore[i]<=MAX_COLORS || beatScore[i]==BIG_BEAT) )
					{
						frameHop=1;
						note=beatScore[i];
					}

					if(frameHop>0)
					{
						beatScore[i]=MAX_COLORS+1;//Placeholder for padding
						frameHop--;
					}
					else
					{
						beatScore[i]=note;
					}
			
				}
			}

			Bass.BASS_ChannelStop(_preProcessStream);
		}

		public void PlayFile(string fileName)
		{
			PlayFile(fileName, false, 0, 0, 1);
		}

		public void PlayFile(string fileName, bool isBeatMatching, int numColors, int numBigBeats)
		{
			PlayFile(fileName, isBeatMatching, numColors, numBigBeats, 1);
		}

		public void PlayFile(string fileName, bool isBeatMatching, int numColors, int numBigBeats, int difficulty)
		{
			MAX_COLORS=numColors;
			// BIG_BEAT sits two above the color range, clear of the padding value MAX_COLORS+1.
			// The short overloads pass 0 colors.
			BIG_BEAT=MAX_COLORS+2;
			NUM_BIG_BEATS=numBigBeats;
			DIFFICULTY=difficulty;

			// Stops and frees the previous song. Its decode stream was freed when PreProcessStream
			// stopped it, so both handles are cleared and a name that is not an .mp3 plays nothing.
			Bass.BASS_StreamFree(_stream);
			_stream=_preProcessStream=0;
			if (fileName.ToLower().EndsWith(".mp3"))
			{
				_stream = Bass.BASS_StreamCreateFile(fileName, 0, 0, BASSStream.BASS_SAMPLE_FLOAT);
				// A second, decode-only stream of the same file is read to the end during analysis
				// without moving the playback stream's position.
				_preProcessStream = Bass.BASS_StreamCreateFile(fileName, 0, 0, BASSStream.BASS_SAMPLE_FLOAT | BASSStream.BASS_STREAM_AUTOFREE | BASSStream.BASS_STREAM_DECODE);
			}
			if (_stream != 0)
			{
				_30mslength = (int)Bass.BASS_ChannelSeconds2Bytes(_stream, 0.03f); // 30ms window
				_deviceLatencyBytes = (int)Bass.BASS_ChannelSeconds2Bytes(_stream, _deviceLatencyMS / 1000f);

				_myDSPAddr = new DSPPROC(MyDSPGain); 
				// The gain callback sees float samples because the playback stream was opened with
				// BASS_SAMPLE_FLOAT.
				Bass.BASS_ChannelSetDSP(_stream, _myDSPAddr, 0, 2);
			}

			// Analysis finishes before playback starts, so the whole file is decoded and processed
			// before any sound plays.
			if (_preProcessStream != 0)
			{
				PreProcessStream(isBeatMatching);
			}

			// Prints the BASS error name when no stream opened or play failed.
			if (_stream == 0 || !Bass.BASS_ChannelPlay(_stream, true))
			{
				int errorCode = Bass.BASS_ErrorGetCode();
				Console.WriteLine(Enum.GetName(typeof(BASSErrorCode), errorCode));
			}
		}

		private float[] _data;

		private void MyDSPGain(int handle, int channel, IntPtr buffer, int length, int user)
		{
			// amplify
			if (_gainAmplification == 1 || length == 0 || buffer == IntPtr.Zero)
				return;
			int cnt = length / 4; // count = length in bytes / (4 bytes per sample)
			// The scratch buffer only grows and is reused across callbacks; 4096 bytes gives 1024
			// samples.
			if (_data == null || _data.Length < cnt)
				_data = new float[cnt];

			Marshal.Copy(buffer, _data, 0, cnt);
			for (int i = 0; i < cnt; i++)
				_data[i] = _data[i] * _gainAmplification;

			Marshal.Copy(_data, 0, buffer, cnt);
		}





	}
}
