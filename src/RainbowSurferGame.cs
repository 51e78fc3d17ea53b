/*
 * Runs a music-driven surfing minigame inside a host launcher. An integer mode picks which
 * screen's input Update handles and which screen Draw paints each frame. Initialize builds the
 * wave columns, rider, clouds and backdrop tiles and loads the saved score table,
 * LoadGraphicsContent must run before Draw because it creates every texture and the sprite batch,
 * and OnExiting writes the table back. During play, Update recomputes the zoom and then moves the
 * backdrop, samples the wave from the song's audio object, runs the rider's physics and tricks,
 * and moves the foreground clouds and the clovers. Draw stacks those layers with a HUD on top, and
 * it also advances the text-scroll timers that Update resets.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Jukebox
{
    public partial class RainbowSurferGame
    {
        /// <summary>
        /// Shared by cloud placement, clover kinds and Encrypt's random letter choice.
        /// </summary>
        private System.Random RandomClass = new Random();

        /// <summary>
        /// Host object. It supplies the audio object that plays and analyses the chosen song, the
        /// width and height factors that scale the 1280×960 layout to the real screen, and Reset,
        /// which both exit confirmations call.
        /// </summary>
        private Launcher jukebox;

        /// <summary>
        /// One texture per decimal digit, so scoreTexture can be indexed directly by any value from
        /// 0 to 9.
        /// </summary>
        private const int SCORE_FRAMES = 10;
        private SpriteBatch spriteBatch;
        private Texture2D scoreTextTexture;
        private Texture2D timeTextTexture;
        private Texture2D scoreBackgroundTexture;
        private Texture2D colonTexture;
        private Texture2D scoreCloudTexture;
        private Texture2D outerTiltTexture;
        private Texture2D largeCloudTexture;
        private Texture2D smallCloudTexture;
        private Texture2D castleTexture;
        private Texture2D star1Texture;
        private Texture2D star2Texture;
        private Texture2D star3Texture;
        private Texture2D blueSkyTexture;
        /// <summary>
        /// Indexed by digit value. LoadGraphicsContent replaces this array with a new one of the
        /// same size before filling it.
        /// </summary>
        private Texture2D[] scoreTexture = new Texture2D[SCORE_FRAMES];
        /// <summary>
        /// Index 0 is the green light, shown while the rider's tilt is inside ±45°, and index 1 is
        /// the red light; DrawTilt chooses between them.
        /// </summary>
        private Texture2D[] innerTiltTexture = new Texture2D[2];
        /// <summary>
        /// Indexed by the BRONZE, SILVER and GOLD kinds that DrawClovers reads from each clover's
        /// type field.
        /// </summary>
        private Texture2D[] cloverTexture = new Texture2D[3];

        private Texture2D startScreenBGTexture;
        private Texture2D helpHighlightTexture;
        private Texture2D helpNormalTexture;
        private Texture2D playHighlightTexture;
        private Texture2D playNormalTexture;
        private Texture2D exitHighlightTexture;
        private Texture2D exitNormalTexture;
        private Texture2D creditsHighlightTexture;
        private Texture2D creditsNormalTexture;
        private Texture2D hiScoresHighlightTexture;
        private Texture2D hiScoresNormalTexture;
        private Texture2D creditScreenBGTexture;
        private Texture2D finalScoreBGTexture;
        private Texture2D playNewHighlightTexture;
        private Texture2D playNewNormalTexture;
        private Texture2D quitHighlightTexture;
        private Texture2D quitNormalTexture;
        private Texture2D instructionsPauseBGTexture;
        private Texture2D instructionsTitleBGTexture;
        private Texture2D loadSongBGTexture;
        private Texture2D loadingTexture;
        private Texture2D pauseBGTexture;
        private Texture2D exitGameHighlightTexture;
        private Texture2D exitGameNormalTexture;
        private Texture2D instructionsHighlightTexture;
        private Texture2D instructionsNormalTexture;
        private Texture2D loadNewHighlightTexture;
        private Texture2D loadNewNormalTexture;
        private Texture2D resumeHighlightTexture;
        private Texture2D resumeNormalTexture;
        private Texture2D readyTexture;
        private Texture2D gui_HSS_baseTexture;
        private Texture2D gui_ES_newHiScoreTexture;
        private Texture2D gui_ES_boxTexture;
        private Texture2D youSureBG1Texture;
        private Texture2D youSureBG3Texture;
        private Texture2D yesHighlightTexture;
        private Texture2D yesNormalTexture;
        private Texture2D noHighlightTexture;
        private Texture2D noNormalTexture;
        private Texture2D bigYesHighlightTexture;
        private Texture2D bigYesNormalTexture;
        private Texture2D bigNoHighlightTexture;
        private Texture2D bigNoNormalTexture;

        /// <summary>
        /// Values for gameMode. Update and Draw each branch on it once per frame, so a new screen
        /// needs a branch in both.
        /// </summary>
        private const int START_SCREEN = 0;
        private const int LOAD_FILE = 1;
        private const int GAME_PLAY = 2;
        private const int END_SCREEN = 3;
        private const int PAUSE_SCREEN = 4;
        private const int GAME_START = 5;
        private const int HELP_SCREEN = 6;
        private const int CREDIT_SCREEN = 7;
        private const int HI_SCORE_SCREEN = 8;

        /// <summary>
        /// Start-menu entries, top to bottom. startSelection is clamped to
        /// 0..NUM_START_SELECTIONS-1 and does not wrap.
        /// </summary>
        private const int NUM_START_SELECTIONS = 5;        
        private const int START_PLAY = 0;
        private const int START_HELP = 1;
        private const int START_HI_SCORES = 2;
        private const int START_CREDITS = 3;
        private const int START_EXIT = 4;

        /// <summary>
        /// Pause-menu entries, top to bottom. Unlike the start menu, pauseSelection wraps from the
        /// last entry to the first and back.
        /// </summary>
        private const int NUM_PAUSE_SELECTIONS = 4;        
        private const int PAUSE_PLAY = 0;
        private const int PAUSE_HELP = 1;
        private const int PAUSE_LOAD = 2;
        private const int PAUSE_EXIT = 3;
        
        /// <summary>
        /// States of the yes/no confirmation overlay. EXIT_HIDE means no overlay; while it is shown
        /// it takes precedence over the menu beneath it, both for stick and A-button input and for
        /// drawing.
        /// </summary>
        private const int EXIT_HIDE = -1;
        private const int EXIT_NO = 0;
        private const int EXIT_YES = 1;

        /// <summary>
        /// End-screen choices: load another song, or go back to the start screen.
        /// </summary>
        private const int END_PLAY = 0;
        private const int END_EXIT = 1;

        /// <summary>
        /// Starts at START_SCREEN.
        /// </summary>
        private int gameMode = 0;

        private int startSelection = 0;
        private int pauseSelection = 0;
        /// <summary>
        /// Starts at EXIT_HIDE, so no confirmation overlay is shown at launch.
        /// </summary>
        private int exitSelection = -1;
        private int endSelection = 0;
        
        /// <summary>
        /// Directions of the text marquee. SCROLL_LEFT raises the offset while Font.Draw returns a
        /// positive value; SCROLL_RIGHT lowers it back to zero. A pause of SCROLL_PAUSE seconds
        /// separates each turn.
        /// </summary>
        private const int SCROLL_LEFT = 0;
        private const int SCROLL_RIGHT = 1;
        /// <summary>
        /// Marquee speed in pixels per second and pause in seconds.
        /// </summary>
        private const double SCROLL_CONSTANT = 30.0;
        private const double SCROLL_PAUSE = 2.0;

        /// <summary>
        /// Minimum seconds between repeated menu steps: 0.2 for a strong stick push and 0.8 for a
        /// gentle push or a shoulder-button jump in the file browser. The other menus use only the
        /// outer limit.
        /// </summary>
        private double scrollLimitOuter = 0.2;
        private double scrollLimitInner = 0.8;
        
        /// <summary>
        /// Clover pool. numClovers counts the live clovers, and DrawClovers draws only slots 0 to
        /// numClovers-1.
        /// </summary>
        private const int MAX_CLOVERS = 20;
        private const int CLOVER_WIDTH = 50;
        private const int CLOVER_HEIGHT = 50;
        private const int CLOVER_SPEED = 14;
        private const int BRONZE = 0;
        private const int SILVER = 1;
        private const int GOLD = 2;

        private const double TIME_BETWEEN_CLOVER_SPAWNS = 0.5;

        /// <summary>
        /// Parallax strength of the large foreground cloud. The zoom and the screen offsets are
        /// multiplied by this factor, so at 1.3 the cloud moves more than the wave, while the small
        /// clouds (0.7) and the backdrop (0.1) move less. For example, zoomScale 2 gives factors
        /// 2.3, 1.7 and 1.1.
        /// </summary>
        private const double LARGE_CLOUD_FACTOR = 1.3;
        private const int MAX_LARGE_CLOUDS = 1;
        /// <summary>
        /// The cloud's speed is in pixels per update, multiplied by BACKGROUND_SPEED; elapsed time
        /// is not used, so the drift speed follows the update rate.
        /// </summary>
        private const int LARGE_CLOUD_WIDTH = 330;
        private const int LARGE_CLOUD_HEIGHT = 126;
        private const int LARGE_CLOUD_SPEED = 24;

        private const double SMALL_CLOUD_FACTOR = 0.7;
        private const int MAX_SMALL_CLOUDS = 10;
        private const int SMALL_CLOUD_WIDTH = 128;
        private const int SMALL_CLOUD_HEIGHT = 93;
        private const int SMALL_CLOUD_SPEED = 6;

        /// <summary>
        /// Parallax strength of the backdrop tiles; see LARGE_CLOUD_FACTOR.
        /// </summary>
        private const double BG_FACTOR = 0.1;
        /// <summary>
        /// Base pixels per update for the backdrop; the cloud speeds are multiples of it.
        /// </summary>
        private const int BACKGROUND_SPEED = 1;

        /// <summary>
        /// Each wave column is 3 units wide, so 1280 / 3 rounded up gives 427 columns, the last
        /// starting at x 1278.
        /// </summary>
        private const int WAVE_WIDTH = 3;
        /// <summary>
        /// Subtracted from the wave's sample start point, which at zoom 1 makes the first column
        /// sample the curve at -0.75.
        /// </summary>
        private const double WAVE_SPEED = 0.75;

        /// <summary>
        /// Rider size in layout units. Its base position is the sprite's centre, and contact and
        /// clamping work at ±50 around it.
        /// </summary>
        private const int AVATAR_HEIGHT = 100;
        private const int AVATAR_WIDTH = 100;
        /// <summary>
        /// Pixels per update that a full stick push moves the rider along the wave. It is also the
        /// base factor in trick points.
        /// </summary>
        private const double AVATAR_SPEED = 10.0;
        /// <summary>
        /// Gravity per update, eased between these two bounds by takeOffHeight in the airborne
        /// branch of UpdateAvatar.
        /// </summary>
        private const double MIN_FALL_SPEED = 0.05;
        private const double MAX_FALL_SPEED = 0.40;
        /// <summary>
        /// Degrees per update at full deflection: FLIP_SPEED tilts the rider on the wave with the
        /// right stick, and SPIN_SPEED spins it with the triggers while airborne.
        /// </summary>
        private const double FLIP_SPEED = 6.0;
        private const double SPIN_SPEED = 8.0;

        /// <summary>
        /// Rider animation kinds. Each is the first index into avatarTexture and the index into
        /// TOTAL_AVATAR_FRAMES. SWIM is the only non-trick kind on the wave, so any other kind on
        /// contact counts as a landing.
        /// </summary>
        private const int SWIM = 0;
        private const int JUMP = 1;
        private const int TSUNAMI = 2;
        private const int SUPERMAN = 3;
        private const int CORDOVA = 4;
        private const int LAZY = 5;

        private const double ZOOM_SCALE_SPEED = 0.225;
        /// <summary>
        /// Zoom cap, reached when the rider's base y drops to 0 or below. WRECK_TIME is the number
        /// of seconds a wipeout lasts.
        /// </summary>
        private const double MAX_ZOOM_SCALE = 3.5;
        private const double WRECK_TIME = 1.0;

        /// <summary>
        /// Null means the browser is listing drive roots. Otherwise fileList holds this folder's
        /// subfolders and then its mp3 files, all as full paths.
        /// </summary>
        private string currentDirectory = null;
        /// <summary>
        /// Starts as the logical drives. The three per-entry marquee arrays must always match its
        /// length, so every place that replaces fileList reallocates them.
        /// </summary>
        private string[] fileList = Directory.GetLogicalDrives();
        /// <summary>
        /// Index of the highlighted browser entry. It is also the song that is played and the name
        /// shown on the end screen and stored in the score table.
        /// </summary>
        private int currentFile = 0;

        /// <summary>
        /// The rider advances one animation frame every 2 / FPS seconds, which at 12 gives six
        /// frames per second.
        /// </summary>
        private double FPS = 12;

        /// <summary>
        /// Shared repeat timer for all menus and for initials entry. Each step resets it to zero,
        /// so holding the stick repeats at the relevant limit.
        /// </summary>
        private double timeSinceLastScroll = 0.0;

        /// <summary>
        /// Marquee state for the single line at the top of the browser and the end screen: seconds
        /// of pause left, current offset and direction.
        /// </summary>
        private double folderScrollPauseTimer = 0.0;
        private double folderScrollOffset = 0.0;
        private int folderScrolling = 0;
        /// <summary>
        /// Per-entry marquee state for the browser rows. It is sized to the drive list at start and
        /// reallocated whenever fileList is replaced.
        /// </summary>
        private double[] fileScrollPauseTimer = new double[Directory.GetLogicalDrives().Length];
        private double[] fileScrollOffset = new double[Directory.GetLogicalDrives().Length];
        private int[] fileScrolling = new int[Directory.GetLogicalDrives().Length];
        /// <summary>
        /// Score table with ten ranks, index 0 highest. Each hiScoreList entry is three initials, a
        /// separator at index 3 and then the song name; the table screen cuts it at those fixed
        /// positions.
        /// </summary>
        private int[] hiScoreScrolling = new int[10];
        private double[] hiScoreScrollOffset = new double[10];
        private double[] hiScoreScrollPauseTimer = new double[10];
        private string[] hiScoreList = new string[10];
        private int[] hiScores = new int[10];

        /// <summary>
        /// Held as a double so fractional trick points add up; it is cast to int when stored in the
        /// table or drawn.
        /// </summary>
        private double score = 0.0;
        /// <summary>
        /// Trick multiplier. It starts at 1, grows every airborne update with spin and tilt, and
        /// returns to 1 on each landing.
        /// </summary>
        private double spin_flip = 1.0;

        /// <summary>
        /// Trick-duration factor: 1 when a trick pose starts, plus the seconds its button has been
        /// held.
        /// </summary>
        private double trickLength = 1.0;
        /// <summary>
        /// Multiplies the trick points. Each landing resets it to 0, so a landing made while it is
        /// 0 scores nothing.
        /// </summary>
        private int cloverGrab = 0;

        /// <summary>
        /// 1 at normal view, rising towards MAX_ZOOM_SCALE as the rider climbs above base y 384.
        /// </summary>
        private double zoomScale = 1.0;

        /// <summary>
        /// Initials-entry state for the end screen. newHighScore is set when the song ends with a
        /// score at least the tenth-place score; currentInitial picks one of three boxes; checkedIn
        /// becomes true once all three letters are confirmed.
        /// </summary>
        private bool newHighScore = false;
        private int currentInitial = 0;
        private int[] initials = new int[3];
        private bool checkedIn = false;

        // the screen to return to when leaving the help screen
        private int lastMode = 0;

        /// <summary>
        /// Points of the last scoring landing and seconds left to show them. The cloud is opaque
        /// until the final FADE_TRICK_SCORE_TIME seconds, then fades.
        /// </summary>
        private double trickScore = 0.0;
        private double timeToDisplayTrickScore = 0.0;

        /// <summary>
        /// Fixed clover pool. Slots past numClovers are not drawn.
        /// </summary>
        Sprite[] Clover = new Sprite[MAX_CLOVERS];
        int numClovers = 0;
        double timeSinceLastCloverSpawn = 0.0;

        Sprite[] largeCloud = new Sprite[MAX_LARGE_CLOUDS];

        Sprite[] smallCloud = new Sprite[MAX_SMALL_CLOUDS];

        /// <summary>
        /// Three backdrop tiles, 1536 wide and laid edge to edge starting at -1536.
        /// UpdateBackground wraps each by three widths so the row never breaks.
        /// </summary>
        Sprite bg1;
        Sprite bg2;
        Sprite bg3;

        /// <summary>
        /// Wave columns whose top y and height are recomputed every play update from the song
        /// curve. minHeight and maxHeight are the highest and lowest top y.
        /// </summary>
        Sprite[] wave;
        /// <summary>
        /// One-pixel-wide texture stretched over each column's rectangle in DrawWave.
        /// </summary>
        Texture2D rainbowStick;
        int minHeight;
        int maxHeight;
        double lastHermite = 0.0;

        /// <summary>
        /// Frame counts per animation kind, indexed SWIM through LAZY. avatarTexture's second
        /// dimension is 8 to fit the longest.
        /// </summary>
        private int[] TOTAL_AVATAR_FRAMES = { 3, 6, 6, 8, 7, 4 };
        private Sprite avatar;
        private Texture2D[,] avatarTexture;

        /// <summary>
        /// Rotation about the vertical axis in radians. It is shown by narrowing the sprite by
        /// |cos(spin)| and by mirroring it while spin is between π/2 and 3π/2.
        /// </summary>
        private double spin = 0.0;
        /// <summary>
        /// How far the rider's base y is above 160. The clouds are pushed down by it times their
        /// parallax factor.
        /// </summary>
        private int screenJumpOffset = 0;

        /// <summary>
        /// Pixels taken off zoomed world positions so the view follows the rider; both are 0 at
        /// zoom 1.
        /// </summary>
        private int screenZoomXOffset = 0;
        private int screenZoomYOffset = 0;
        /// <summary>
        /// Recomputed by each UpdateAvatar. Update also reads it, so a finished song ends the game
        /// only once the rider is touching the wave.
        /// </summary>
        private bool onTheWave = false;

        /// <summary>
        /// Wipeout state. While it lasts the rider keeps its last velocity without gravity and
        /// turns by wreckRotation radians over WRECK_TIME seconds.
        /// </summary>
        private bool isWrecking = false;

        private double wreckTimer = 0.0;

        private double wreckRotation = 0.0;

        /// <summary>
        /// Rider velocity per update. yDiff is positive upward, because the position update
        /// subtracts it from y.
        /// </summary>
        private double xDiff;
        private double yDiff;

        /// <summary>
        /// Rider position kept in double precision and copied into the sprite's base position every
        /// update while airborne or wrecking.
        /// </summary>
        private double xPos;
        private double yPos;
        /// <summary>
        /// Where on the wave the rider left: 0 when the wave top under it was at maxHeight (lowest)
        /// and 1 at minHeight (highest). It stays fixed for the whole jump.
        /// </summary>
        private double takeOffHeight;

        private const double DISPLAY_TRICK_SCORE_TIME = 2;// seconds
        private const double FADE_TRICK_SCORE_TIME = 1;//seconds

        /// <summary>
        /// Encodes each character as four letters. Its code is split into four base-4 digits,
        /// lowest first, and each digit d becomes a random character from 98 + 6d to 98 + 6d + 5,
        /// so the same text encodes differently each time and Decrypt recovers each digit by
        /// dividing by 6. Four base-4 digits hold codes 0 to 255. For example, code 65 has digits
        /// 1, 0, 0, 1, giving letters from 104–109, 98–103, 98–103 and 104–109. An empty input
        /// returns null, because ret starts null.
        /// </summary>
        private string Encrypt(string input)
        {
            string ret = null;
            for (int i = 0; i < input.Length; i++)
            {
                // Takes the single character at position i.
                char c = char.Parse(input.Substring(i, 1));
                int cInt = (int)c;
                int one = cInt % 4;
                int two = (cInt / 4) % 4;
                int three = (cInt / 16) % 4;
                int four = (cInt / 64) % 4;

                // Random.Next excludes its upper bound, so each digit has exactly six possible
                // letters and none reaches the next digit's band.
                char newChar1 = (char)(98 + RandomClass.Next(6 * one, (6 * one) + 6));
                char newChar2 = (char)(98 + RandomClass.Next(6 * two, (6 * two) + 6));
                char newChar3 = (char)(98 + RandomClass.Next(6 * three, (6 * three) + 6));
                char newChar4 = (char)(98 + RandomClass.Next(6 * four, (6 * four) + 6));

                // Adding to a string that starts null is treated as adding to an empty string, so
                // the first character needs no special case.
                ret += newChar1 + "" + newChar2 + "" + newChar3 + "" + newChar4;
            }

            return ret;
        }

        /// <summary>
        /// Reverses Encrypt by reading four letters per character and mapping each back to a base-4
        /// digit with (code - 98) / 6. An empty input returns null. An input whose length is not a
        /// multiple of four makes Substring throw, and a null input throws on Length; the
        /// score-reading caller in Initialize catches this, but the name-reading caller does not.
        /// </summary>
        private string Decrypt(string input)
        {
            string ret = null;
            for (int i = 0; i < input.Length; i += 4)
            {
                char one = char.Parse(input.Substring(i, 1));
                char two = char.Parse(input.Substring(i + 1, 1));
                char three = char.Parse(input.Substring(i + 2, 1));
                char four = char.Parse(input.Substring(i + 3, 1));

                int oneInt = (((int)one) - 98) / 6;
                int twoInt = (((int)two) - 98) / 6;
                int threeInt = (((int)three) - 98) / 6;
                int fourInt = (((int)four) - 98) / 6;

                // Reassembles the digits, highest weight last. For example, digits 1, 0, 0, 1 give
                // 64 + 1 = 65.
                int resInt = (fourInt * 64) + (threeInt * 16) + (twoInt * 4) + (oneInt * 1);

                char resChar = (char)resInt;

                ret += resChar + "";
            }

            return ret;
        }

        /// <summary>
        /// Only stores the launcher. Initialize and LoadGraphicsContent do the rest of the setup
        /// and must run before Update and Draw.
        /// </summary>
        public RainbowSurferGame(Launcher launcher)
        {
            jukebox = launcher;
        }

        /// <summary>
        /// Builds the play field in 1280×960 layout units and fills the score table, either from
        /// the saved file or from a built-in default.
        /// </summary>
        public void Initialize()
        {
            // 427 columns, with column i at x = 3i. Their heights are filled in later by
            // UpdateWave.
            wave = new Sprite[(int)Math.Ceiling(1280.0 / 3.0)];
            for (int i = 0; i < wave.Length; i++)
            {
                wave[i].x = i * WAVE_WIDTH;
                wave[i].width = WAVE_WIDTH;
                wave[i].scale = 1.0;
            }

            // The rider starts with its centre at (590, 860), horizontally centred and near the
            // bottom, as a swimmer.
            avatar = new Sprite(1280 / 2 - 50, 960 - 100);
            avatar.width = AVATAR_WIDTH;
            avatar.height = AVATAR_HEIGHT;
            avatar.scale = 1.0;
            avatar.rotation = 0.0;
            avatar.type = SWIM;

            for (int i = 0; i < MAX_LARGE_CLOUDS; i++)
            {
                // Clouds are spread evenly across the 1280 width, starting half a cloud width in.
                // The single large cloud starts at x 165, and the small ones at 64, 192, 320 and
                // so on. Heights are random in [-960, 960).
                largeCloud[i].baseX = i * (1280 / MAX_LARGE_CLOUDS) + LARGE_CLOUD_WIDTH / 2;
                largeCloud[i].baseY = RandomClass.Next(-480 * 2, 480 * 2);
                largeCloud[i].scale = 1.0;
            }

            for (int i = 0; i < MAX_SMALL_CLOUDS; i++)
            {
                smallCloud[i].baseX = i * (1280 / MAX_SMALL_CLOUDS) + SMALL_CLOUD_WIDTH / 2;
                smallCloud[i].baseY = RandomClass.Next(-480 * 2, 480 * 2);
                smallCloud[i].scale = 1.0;
            }

            for (int i = 0; i < MAX_CLOVERS; i++)
            {
                // Clover type and position are not set here.
                Clover[i].scale = 1.0;
            }

            // Each tile spans y -192 to 960, so its 1152 height ends at the bottom of the field.
            bg1 = new Sprite(-1536, -192);
            bg1.width = 1536;
            bg1.height = 1152;

            bg2 = new Sprite(0, -192);
            bg2.width = 1536;
            bg2.height = 1152;

            bg3 = new Sprite(1536, -192);
            bg3.width = 1536;
            bg3.height = 1152;

            // The saved file holds plain text lines despite its extension. For each rank there is
            // an encoded score line and then an encoded entry line, twenty lines in all, in the
            // order OnExiting writes them.
            if (File.Exists("RepositoryRS.xml"))
            {
                // init the hi scores from the saved file
                StreamReader streamReader = File.OpenText("RepositoryRS.xml");

                for (int i = 0; i < 10; i++)
                {
                    try
                    {
                        // A score line that fails to decode or parse becomes 0. The entry line is
                        // still read afterwards, so score and entry lines stay paired.
                        hiScores[i] = int.Parse(Decrypt(streamReader.ReadLine()));
                    }
                    catch (Exception)
                    {
                        hiScores[i] = 0;
                    }
                    hiScoreList[i] = Decrypt(streamReader.ReadLine());
                }

                // A file with fewer than twenty lines makes ReadLine return null, which the
                // Decrypt call then throws on.
                streamReader.Close();
            }
            else
            {
                // init hi score list
                // init with default values
                hiScoreList[0] = "AAA|Coldplay - Clocks";
                // The defaults are ordered from high to low score, which the insertion on the end
                // screen relies on.
                hiScoreList[1] = "BBB|Led Zeppelin - Kashmir";
                hiScoreList[2] = "CCC|Dan Deacon - Hey Let's Go For A Ride";
                hiScoreList[3] = "DDD|Fat Pat - Tops Drop";
                hiScoreList[4] = "EEE|Avril Lavigne - Sk8r Boi";
                hiScoreList[5] = "FFF|Gnarls Barkley - Transformer";
                hiScoreList[6] = "GGG|Macho Man Randy Savage - R U Ready";
                hiScoreList[7] = "HHH|Raffi - Bananaphone";
                hiScoreList[8] = "III|Death Cab For Cutie - The Sound Of Settling";
                hiScoreList[9] = "JJJ|Slim Thug - Like A Boss";
                hiScores[0] = 125000;
                hiScores[1] = 99900;
                hiScores[2] = 53600;
                hiScores[3] = 28700;
                hiScores[4] = 20000;
                hiScores[5] = 14000;
                hiScores[6] = 8000;
                hiScores[7] = 2000;
                hiScores[8] = 500;
                hiScores[9] = 100;
            }

            
        }

        /// <summary>
        /// Rewrites the score file from scratch. File.Delete does not throw when the file is
        /// absent, and AppendText then creates a new file, so nothing of an earlier file is left.
        /// </summary>
        public void OnExiting()
        {
            // save all the high scores
            File.Delete("RepositoryRS.xml");

            StreamWriter streamWriter = File.AppendText("RepositoryRS.xml");
            
            for (int i = 0; i < 10; i++)
            {
                // The score is turned into decimal text by string concatenation before encoding,
                // and each rank writes its score line before its entry line, matching Initialize.
                streamWriter.WriteLine(Encrypt(hiScores[i] + ""));
                streamWriter.WriteLine(Encrypt(hiScoreList[i]));
            }
            streamWriter.Flush();
            streamWriter.Close();
        }

        public void LoadGraphicsContent(GraphicsDevice device)
        {
            // Every texture is read from a resource stream embedded in this assembly, looked up by
            // full resource name, and cast to Texture2D.
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            
            startScreenBGTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.StartScreen.start_screen.png"));
            helpHighlightTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.StartScreen.help_highlight.png"));
            helpNormalTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.StartScreen.help_normal.png"));
            playHighlightTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.StartScreen.play_highlight.png"));
            playNormalTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.StartScreen.play_normal.png"));
            exitHighlightTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.StartScreen.exit_highlight.png"));
            exitNormalTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.StartScreen.exit_normal.png"));
            creditsHighlightTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.StartScreen.credits_highlight.png"));
            creditsNormalTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.StartScreen.credits_normal.png"));
            hiScoresHighlightTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.StartScreen.scores_highlight.png"));
            hiScoresNormalTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.StartScreen.scores_normal.png"));
            creditScreenBGTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.Credits.credits.png"));
            finalScoreBGTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.FinalScore.final_score_base.png"));
            playNewHighlightTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.FinalScore.play_new_highlight.png"));
            playNewNormalTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.FinalScore.play_new_normal.png"));
            quitHighlightTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.FinalScore.quit_highlight.png"));
            quitNormalTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.FinalScore.quit_normal.png"));
            instructionsPauseBGTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.Instructions.instructions_from_pause.png"));
            instructionsTitleBGTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.Instructions.instructions_from_title.png"));
            loadSongBGTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.LoadSong.load_song.png"));
            loadingTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.LoadSong.loading.png"));
            pauseBGTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.PauseScreen.pause_base.png"));
            exitGameHighlightTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.PauseScreen.exit_highlight.png"));
            exitGameNormalTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.PauseScreen.exit_normal.png"));
            instructionsHighlightTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.PauseScreen.instructions_highlight.png"));
            instructionsNormalTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.PauseScreen.instructions_normal.png"));
            loadNewHighlightTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.PauseScreen.load_new_highlight.png"));
            loadNewNormalTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.PauseScreen.load_new_normal.png"));
            resumeHighlightTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.PauseScreen.resume_highlight.png"));
            resumeNormalTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.PauseScreen.resume_normal.png"));
            readyTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.ReadyGo.ready.png"));
            gui_HSS_baseTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.HiScores.high_scores.png"));
            gui_ES_newHiScoreTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.FinalScore.new_high_score.png"));
            gui_ES_boxTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.FinalScore.box.png"));
            youSureBG1Texture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.YouSure.you_sure_base.png"));
            youSureBG3Texture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.YouSure.you_sure_base3.png"));
            yesHighlightTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.YouSure.yes_highlight.png"));
            yesNormalTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.YouSure.yes_normal.png"));
            noHighlightTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.YouSure.no_highlight.png"));
            noNormalTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.YouSure.no_normal.png"));
            bigYesHighlightTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.YouSure.big_yes_highlight.png"));
            bigYesNormalTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.YouSure.big_yes_normal.png"));
            bigNoHighlightTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.YouSure.big_no_highlight.png"));
            bigNoNormalTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.YouSure.big_no_normal.png"));

            // Resources font.0 to font.9 are loaded in order, so each array index equals the digit
            // it shows.
            scoreTexture = new Texture2D[SCORE_FRAMES];
            for (int i = 0; i < SCORE_FRAMES; i++)
            {
                scoreTexture[i] = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.font." + i + ".png"));
            }
            scoreTextTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.font.score.png"));
            timeTextTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.font.time.png"));
            scoreBackgroundTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.font.dashboard.png"));
            colonTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.font.colon.png"));

            scoreCloudTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.font.score_cloud.png"));
            outerTiltTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.TiltMeter.ring.png"));
            innerTiltTexture[0] = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.TiltMeter.green_light.png"));
            innerTiltTexture[1] = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.TiltMeter.red_light.png"));

            largeCloudTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.backgrounds.large_cloud.png"));
            smallCloudTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.backgrounds.small_cloud.png"));

            cloverTexture[0] = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.misc.clover_bronze.png"));
            cloverTexture[1] = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.misc.clover_silver.png"));
            cloverTexture[2] = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.misc.clover_gold.png"));
            
            castleTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.backgrounds.castle_clouds.png"));
            star1Texture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.backgrounds.stars1.png"));
            star2Texture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.backgrounds.stars2.png"));
            star3Texture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.backgrounds.stars3.png"));
            blueSkyTexture = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.backgrounds.blueSky.png"));

            // Six kinds by eight frames. Only the first TOTAL_AVATAR_FRAMES[kind] slots of each
            // row are loaded and the rest stay null, so a rider's currentFrame must stay below its
            // kind's count.
            avatarTexture = new Texture2D[6, 8];
            for (int i = 0; i < TOTAL_AVATAR_FRAMES[SWIM]; i++)
            {
                avatarTexture[SWIM, i] = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.Avatar.swim3_F" + (i + 1) + ".png"));
            }

            for (int i = 0; i < TOTAL_AVATAR_FRAMES[JUMP]; i++)
            {
                avatarTexture[JUMP, i] = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.Avatar.jump_F" + (i + 1) + ".png"));
            }

            for (int i = 0; i < TOTAL_AVATAR_FRAMES[TSUNAMI]; i++)
            {
                avatarTexture[TSUNAMI, i] = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.Avatar.tsunami_F" + (i + 1) + ".png"));
            }

            for (int i = 0; i < TOTAL_AVATAR_FRAMES[SUPERMAN]; i++)
            {
                avatarTexture[SUPERMAN, i] = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.Avatar.sprman_F" + (i + 1) + ".png"));
            }

            for (int i = 0; i < TOTAL_AVATAR_FRAMES[CORDOVA]; i++)
            {
                avatarTexture[CORDOVA, i] = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.Avatar.cordova_F" + (i + 1) + ".png"));
            }

            for (int i = 0; i < TOTAL_AVATAR_FRAMES[LAZY]; i++)
            {
                avatarTexture[LAZY, i] = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.Avatar.lzyboy_F" + (i + 1) + ".png"));
            }

            rainbowStick = (Texture2D)Texture.FromFile(device, executingAssembly.GetManifestResourceStream("Jukebox.RainbowSurfer.misc.rainbow_stick1px.png"));

            // Created last. Every sprite pass in Draw and its helpers uses this batch.
            spriteBatch = new SpriteBatch(device);
        }

        /// <summary>
        /// Advances one frame of the game: checks for the song's end, then runs the input and logic
        /// for the current gameMode only. Several branches change gameMode, and the new mode's
        /// logic runs from the next call.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Seconds since the last update, narrowed to float before widening back to double.
            double elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Checked before the mode dispatch, and only while the rider touched the wave in the
            // previous update, so a song that ends mid-jump finishes at the next landing. The
            // folder marquee is reset because the end screen reuses it to show the song name. A
            // score equal to the tenth-place score still qualifies, initials start at AAA, and
            // vibration stops.
            if ((gameMode == GAME_PLAY) && onTheWave && jukebox.audioObject.SongIsOver())
            {
                folderScrolling = 0;
                folderScrollOffset = 0.0;
                folderScrollPauseTimer = SCROLL_PAUSE;
                gameMode = END_SCREEN;
                if (score >= hiScores[9])
                {
                    newHighScore = true;
                    currentInitial = 0;
                    initials[0] = 65;
                    initials[1] = 65;
                    initials[2] = 65;
                    checkedIn = false;
                }
                InputManager.ControllerSetVibration(PlayerIndex.One, 0f, 0f);
            }

            // While the confirmation overlay is shown, the stick picks yes (up) or no (down) with
            // no repeat delay. Otherwise the highlight moves one entry per scrollLimitOuter
            // seconds; a positive Y is up, which lowers the index.
            if (gameMode == START_SCREEN)
            {
                timeSinceLastScroll += elapsed;

                if (exitSelection != EXIT_HIDE)
                {
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.75)
                        exitSelection = EXIT_YES;
                    else if (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.75)
                        exitSelection = EXIT_NO;
                }
                else
                {
                    if (timeSinceLastScroll >= this.scrollLimitOuter && InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.75 && startSelection + 1 < NUM_START_SELECTIONS)
                    {
                        timeSinceLastScroll = 0.0;
                        startSelection++;
                    }
                    else if (timeSinceLastScroll >= this.scrollLimitOuter && InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.75 && startSelection > 0)
                    {
                        timeSinceLastScroll = 0.0;
                        startSelection--;
                    }

                }

                // The overlay is checked first, so A answers the confirmation rather than the menu
                // entry under it. Yes hides the overlay, puts the highlight back on Play and calls
                // the launcher's Reset.
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                {
                    if (exitSelection == EXIT_NO)
                    {
                        exitSelection = EXIT_HIDE;
                    }
                    else if (exitSelection == EXIT_YES)
                    {
                        startSelection = 0;
                        exitSelection = EXIT_HIDE;
                        jukebox.Reset();
                    }
                    else if (startSelection == START_PLAY)
                    {
                        // Enters the browser in whatever folder and entry were last shown. The
                        // marquee offsets are zeroed, but their pause timers are not reset here.
                        gameMode = LOAD_FILE;
                        folderScrollOffset = 0;
                        folderScrolling = 0;

                        for (int i = 0; i < fileList.Length; i++)
                        {
                            fileScrollOffset[i] = 0;
                            fileScrolling[i] = 0;
                        }
                    }
                    else if (startSelection == START_HELP)
                    {
                        gameMode = HELP_SCREEN;
                        // 0 is START_SCREEN, so the help screen returns here and Draw shows the
                        // title version of the instructions.
                        lastMode = 0;
                    }
                    else if (startSelection == START_HI_SCORES)
                    {
                        // Each table row's marquee starts at offset 0 with a full pause before it
                        // scrolls.
                        for (int i = 0; i < 10; i++)
                        {
                            hiScoreScrolling[i] = 0;
                            hiScoreScrollOffset[i] = 0;

                            hiScoreScrollPauseTimer[i] = SCROLL_PAUSE;
                        }
                        gameMode = HI_SCORE_SCREEN;
                    }
                    else if (startSelection == START_CREDITS)
                    {
                        gameMode = CREDIT_SCREEN;
                    }
                    else if (startSelection == START_EXIT)
                    {
                        exitSelection = EXIT_NO;
                    }
                }
            }
            else if (gameMode == LOAD_FILE)
            {
                // Two phases. While showLoading is false the browser takes input. After an mp3 is
                // chosen, input stops until Draw has painted the loading picture and set
                // hasShownLoading, so that picture is on screen before PlayFile runs.
                if (!showLoading)
                {
                    timeSinceLastScroll += elapsed;

                    

                    // Left shoulder jumps to the first entry of the previous letter group, where a
                    // group shares the first letter of the name after the last separator. For
                    // drive roots, where nothing follows the separator, letter 0 is used. The
                    // first pass walks back past the current group and the second past the
                    // previous group, and the final increment lands on that group's first entry.
                    if (InputManager.ControllerLeftShoulderBtnDown(PlayerIndex.One) && timeSinceLastScroll > scrollLimitInner && fileList.Length > 0)
                    {
                        for (int times = 0; times < 2; times++)
                        {
                            // After the first pass walks past index 0, the second pass restarts at
                            // 0, so from inside the first group the selection ends at 0. For
                            // example, with a1, a2, b1, b2, c1 and c1 selected, pass one stops at
                            // 3, pass two stops at 1, and the increment selects b1.
                            if (currentFile == -1)
                                currentFile++;

                            int i = fileList[currentFile].LastIndexOf(Path.DirectorySeparatorChar) + 1;
                            if (i >= fileList[currentFile].Length)
                                i = 0;
                            string c = fileList[currentFile].Substring(i, 1).ToLower();

                            while (currentFile >= 0 && fileList[currentFile].Substring(i, 1).ToLower().CompareTo(c) == 0)
                            {
                                currentFile--;
                                if (currentFile >= 0)
                                {
                                    i = fileList[currentFile].LastIndexOf(Path.DirectorySeparatorChar) + 1;
                                    if (i >= fileList[currentFile].Length)
                                        i = 0;
                                }
                            }
                        }
                        currentFile++;
                        timeSinceLastScroll = 0.0;
                    }
                    else if (InputManager.ControllerRightShoulderBtnDown(PlayerIndex.One) && timeSinceLastScroll > scrollLimitInner && fileList.Length > 0)
                    {
                        int i = fileList[currentFile].LastIndexOf(Path.DirectorySeparatorChar) + 1;
                        if (i >= fileList[currentFile].Length)
                            i = 0;
                        string c = fileList[currentFile].Substring(i, 1).ToLower();

                        while (currentFile < fileList.Length && fileList[currentFile].Substring(i, 1).ToLower().CompareTo(c) == 0)
                        {
                            currentFile++;
                            if (currentFile < fileList.Length)
                            {
                                i = fileList[currentFile].LastIndexOf(Path.DirectorySeparatorChar) + 1;
                                if (i >= fileList[currentFile].Length)
                                    i = 0;
                            }
                        }
                        if (currentFile == fileList.Length)
                            currentFile--;

                        timeSinceLastScroll = 0.0;
                    }

                    // Y leaves the browser for the start screen. The current folder listing is
                    // kept, so Play comes back to the same place.
                    if (InputManager.ControllerYBtnDown(PlayerIndex.One, false))
                    {
                        gameMode = START_SCREEN;
                        folderScrollPauseTimer = SCROLL_PAUSE;
                        folderScrollOffset = 0;
                        folderScrolling = 0;
                        for (int i = 0; i < fileList.Length; i++)
                        {
                            fileScrollPauseTimer[i] = SCROLL_PAUSE;
                            fileScrollOffset[i] = 0;
                            fileScrolling[i] = 0;
                        }
                    }
                    else
                    {
                        // A on a folder opens it; A on an mp3 only starts the loading handshake.
                        // Directory.Exists is true for drive roots too, so they open the same way.
                        if (InputManager.ControllerABtnDown(PlayerIndex.One, false) && fileList.Length > 0)
                        {
                            if (Directory.Exists(fileList[currentFile]))
                            {
                                currentDirectory = fileList[currentFile];
                                folderScrollPauseTimer = SCROLL_PAUSE;
                                folderScrollOffset = 0;
                                folderScrolling = 0;

                                // Subfolders that cannot be listed, because GetFiles throws, are
                                // removed, so the list shows only folders that can be opened. A
                                // removal rebuilds the array without advancing i, so the entry
                                // shifted into slot i is tested next.
                                string[] dirList = Directory.GetDirectories(currentDirectory);

                                for (int i = 0; i < dirList.Length; )
                                {
                                    try
                                    {
                                        Directory.GetFiles(dirList[i]);
                                        i++;
                                    }
                                    catch (Exception)
                                    {
                                        string[] newDirList = new string[dirList.Length - 1];
                                        for (int j = 0; j < i; j++) newDirList[j] = dirList[j];
                                        for (int j = i + 1; j < dirList.Length; j++) newDirList[j - 1] = dirList[j];
                                        dirList = new string[newDirList.Length];
                                        newDirList.CopyTo(dirList, 0);
                                    }
                                }
                                // Selection sort by lower-cased full path using string.CompareTo,
                                // which is culture-aware. Folders and mp3 files are sorted
                                // separately and folders come first.
                                for (int i = 0; i < dirList.Length; i++)
                                {
                                    int minIndex = i;
                                    for (int j = i + 1; j < dirList.Length; j++)
                                        if (dirList[j].ToLower().CompareTo(dirList[minIndex].ToLower()) < 0)
                                            minIndex = j;

                                    string temp = dirList[minIndex];
                                    dirList[minIndex] = dirList[i];
                                    dirList[i] = temp;
                                }

                                string[] mp3List = Directory.GetFiles(currentDirectory, "*.mp3");
                                for (int i = 0; i < mp3List.Length; i++)
                                {
                                    int minIndex = i;
                                    for (int j = i + 1; j < mp3List.Length; j++)
                                        if (mp3List[j].ToLower().CompareTo(mp3List[minIndex].ToLower()) < 0)
                                            minIndex = j;

                                    string temp = mp3List[minIndex];
                                    mp3List[minIndex] = mp3List[i];
                                    mp3List[i] = temp;
                                }

                                // The new list replaces the old one, and the marquee arrays are
                                // reallocated to its length with full pauses, keeping the
                                // invariant that they match fileList.
                                fileList = new string[dirList.Length + mp3List.Length];

                                dirList.CopyTo(fileList, 0);
                                mp3List.CopyTo(fileList, dirList.Length);

                                fileScrollPauseTimer = new double[fileList.Length];
                                fileScrollOffset = new double[fileList.Length];
                                fileScrolling = new int[fileList.Length];

                                for (int i = 0; i < fileList.Length; i++)
                                {
                                    fileScrollPauseTimer[i] = SCROLL_PAUSE;
                                    fileScrollOffset[i] = 0;
                                    fileScrolling[i] = 0;
                                }

                                currentFile = 0;
                            }
                            else if (fileList[currentFile].ToLower().EndsWith(".mp3"))
                            {
                                // Loading is deferred: Draw paints the loading picture and sets
                                // hasShownLoading, and the next update plays the file.
                                showLoading = true;
                            }
                        }

                        // B goes up one folder. Directory.GetParent returns null for a root, so at
                        // a drive root or in the drive list this falls to the else branch, which
                        // shows the drives again.
                        if (InputManager.ControllerBBtnDown(PlayerIndex.One, false))
                        {
                            if (currentDirectory != null && Directory.GetParent(currentDirectory) != null)
                            {
                                string back = currentDirectory;
                                currentDirectory = Directory.GetParent(currentDirectory).FullName;


                                folderScrollPauseTimer = SCROLL_PAUSE;
                                folderScrollOffset = 0;
                                folderScrolling = 0;

                                // Lists the parent the same way as opening a folder: it drops
                                // unreadable subfolders, sorts folders and mp3 files, and puts
                                // folders first.
                                string[] dirList = Directory.GetDirectories(currentDirectory);

                                for (int i = 0; i < dirList.Length; )
                                {
                                    try
                                    {
                                        Directory.GetFiles(dirList[i]);
                                        i++;
                                    }
                                    catch (Exception)
                                    {
                                        string[] newDirList = new string[dirList.Length - 1];
                                        for (int j = 0; j < i; j++) newDirList[j] = dirList[j];
                                        for (int j = i + 1; j < dirList.Length; j++) newDirList[j - 1] = dirList[j];
                                        dirList = new string[newDirList.Length];
                                        newDirList.CopyTo(dirList, 0);
                                    }
                                }
                                for (int i = 0; i < dirList.Length; i++)
                                {
                                    int minIndex = i;
                                    for (int j = i + 1; j < dirList.Length; j++)
                                        if (dirList[j].ToLower().CompareTo(dirList[minIndex].ToLower()) < 0)
                                            minIndex = j;

                                    string temp = dirList[minIndex];
                                    dirList[minIndex] = dirList[i];
                                    dirList[i] = temp;
                                }

                                string[] mp3List = Directory.GetFiles(currentDirectory, "*.mp3");
                                for (int i = 0; i < mp3List.Length; i++)
                                {
                                    int minIndex = i;
                                    for (int j = i + 1; j < mp3List.Length; j++)
                                        if (mp3List[j].ToLower().CompareTo(mp3List[minIndex].ToLower()) < 0)
                                            minIndex = j;

                                    string temp = mp3List[minIndex];
                                    mp3List[minIndex] = mp3List[i];
                                    mp3List[i] = temp;
                                }

                                fileList = new string[dirList.Length + mp3List.Length];

                                dirList.CopyTo(fileList, 0);
                                mp3List.CopyTo(fileList, dirList.Length);

                                fileScrollPauseTimer = new double[fileList.Length];
                                fileScrollOffset = new double[fileList.Length];
                                fileScrolling = new int[fileList.Length];

                                for (int i = 0; i < fileList.Length; i++)
                                {
                                    fileScrollPauseTimer[i] = SCROLL_PAUSE;
                                    fileScrollOffset[i] = 0;
                                    fileScrolling[i] = 0;
                                }

                                currentFile = 0;

                                // Reselects the folder just left by matching its full path, so the
                                // highlight stays on it; if no entry matches, the top entry stays
                                // selected.
                                for (int i = 0; i < fileList.Length; i++)
                                    if (fileList[i] == back)
                                        currentFile = i;
                            }
                            else
                            {
                                fileList = Directory.GetLogicalDrives();
                                currentDirectory = null;
                                currentFile = 0;
                                folderScrollPauseTimer = SCROLL_PAUSE;
                                folderScrollOffset = 0;
                                folderScrolling = 0;
                                fileScrollPauseTimer = new double[fileList.Length];
                                fileScrollOffset = new double[fileList.Length];
                                fileScrolling = new int[fileList.Length];

                                for (int i = 0; i < fileList.Length; i++)
                                {
                                    fileScrollPauseTimer[i] = SCROLL_PAUSE;
                                    fileScrollOffset[i] = 0;
                                    fileScrolling[i] = 0;
                                }
                            }
                        }

                        // A hard push past 0.8 steps every 0.2 s, and a gentle push past 0.4 every
                        // 0.8 s. The timer is reset even when the highlight is already at the end
                        // of the list.
                        if ((InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.8 && timeSinceLastScroll > scrollLimitOuter) ||
                            (InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.4 && timeSinceLastScroll > scrollLimitInner))
                        {
                            if (currentFile > 0)
                                currentFile--;
                            timeSinceLastScroll = 0.0;
                        }
                        if ((InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.8 && timeSinceLastScroll > scrollLimitOuter) ||
                            (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.4 && timeSinceLastScroll > scrollLimitInner))
                        {
                            if (currentFile < fileList.Length - 1)
                                currentFile++;
                            timeSinceLastScroll = 0.0;
                        }
                    }
                }
                else
                {
                    // PlayFile and then PauseSong, so the song waits paused behind the ready
                    // screen until A is pressed.
                    if (hasShownLoading)
                    {
                        jukebox.audioObject.PlayFile(fileList[currentFile]);
                        jukebox.audioObject.PauseSong();
                        gameMode = GAME_START;
                        this.showLoading = false;
                        this.hasShownLoading = false;
                    }
                }
            }
            else if (gameMode == GAME_START)
            {
                // A starts play: the song resumes, the score and trick display are cleared, the
                // rider's centre returns to (590, 860) with its corner at (540, 810), upright and
                // unzoomed.
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                {
                    jukebox.audioObject.UnpauseSong();
                    gameMode = GAME_PLAY;
                    score = 0.0;
                    timeToDisplayTrickScore = 0.0;

                    avatar.baseX = 1280 / 2 - 50;
                    avatar.baseY = 960 - 100;
                    avatar.x = (int)(avatar.baseX - AVATAR_WIDTH / 2);
                    avatar.y = (int)(avatar.baseY - AVATAR_HEIGHT / 2);
                    avatar.rotation = 0.0;

                    zoomScale = 1.0;
                }
            }
            else if (gameMode == GAME_PLAY)
            {
                // The audio object is updated first so the wave sampled below matches the song's
                // current position.
                jukebox.audioObject.Update(elapsed);

                // Above base y 384 the view zooms in linearly and would reach 3.5 at y 0. For
                // example, base y 192 gives 1 + 2.5 × 0.5 = 2.25. The cap only applies when the
                // rider is above y 0.
                if (avatar.baseY <= 384.0)
                {
                    zoomScale = 1.0 + 2.5 * (1.0 - avatar.baseY / 384.0);
                    if (zoomScale > MAX_ZOOM_SCALE)
                        zoomScale = MAX_ZOOM_SCALE;

                    // (zoomScale - 1) / 2.5 is the fraction of full zoom, from 0 to 1. At full
                    // zoom the offsets are baseX × 3.5 - 640 and baseY × 3.5 - 480, which put the
                    // rider at the centre of the screen; for example, base x 640 gives an offset
                    // of 1600 and a screen x of 2240 - 1600 = 640.
                    screenZoomXOffset = (int)((avatar.baseX * MAX_ZOOM_SCALE - 1280 / 2) * ((zoomScale - 1.0) / 2.5));
                    screenZoomYOffset = (int)((avatar.baseY * MAX_ZOOM_SCALE - 960 / 2) * ((zoomScale - 1.0) / 2.5));
                }
                else
                {
                    zoomScale = 1.0;
                    screenZoomXOffset = 0;
                    screenZoomYOffset = 0;
                }

                // Order matters: the wave heights must be fresh before UpdateAvatar tests contact,
                // and UpdateForeground uses the screenJumpOffset that UpdateAvatar has just set.
                // The backdrop and small clouds, updated first, use the value from the previous
                // update.
                UpdateBackground(elapsed);
                UpdateWave(elapsed);
                UpdateAvatar(elapsed);
                UpdateForeground(elapsed);
                UpdateClovers(elapsed);

                // Start pauses the game with Resume highlighted, pauses the song and stops
                // vibration.
                if (InputManager.ControllerStartBtnDown(PlayerIndex.One, false))
                {
                    gameMode = PAUSE_SCREEN;
                    pauseSelection = PAUSE_PLAY;
                    timeSinceLastScroll = 0.0;
                    jukebox.audioObject.PauseSong();
                    InputManager.ControllerSetVibration(PlayerIndex.One, 0f, 0f);
                }
            }
            else if (gameMode == PAUSE_SCREEN)
            {
                // Same overlay rules as the start screen, but every stick threshold here is 0.95,
                // and the menu wraps: stepping above Resume reaches Exit and below Exit reaches
                // Resume.
                timeSinceLastScroll += elapsed;

                if (exitSelection != EXIT_HIDE)
                {
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.95)
                        exitSelection = EXIT_YES;
                    else if (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.95)
                        exitSelection = EXIT_NO;
                }
                else
                {
                    if (timeSinceLastScroll >= scrollLimitOuter && InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.95)
                    {
                        pauseSelection++;
                        timeSinceLastScroll = 0.0;
                    }
                    else if (timeSinceLastScroll >= scrollLimitOuter && InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.95)
                    {
                        pauseSelection--;
                        timeSinceLastScroll = 0.0;
                    }

                    if (pauseSelection == -1)
                        pauseSelection = NUM_PAUSE_SELECTIONS - 1;
                    else if (pauseSelection == NUM_PAUSE_SELECTIONS)
                        pauseSelection = 0;
                }

                // A is checked before Start, so pressing both in one update acts on the menu. Yes
                // on the overlay returns to the start screen with both menus reset and calls the
                // launcher's Reset.
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                {
                    if (exitSelection == EXIT_NO)
                    {
                        exitSelection = EXIT_HIDE;
                    }
                    else if (exitSelection == EXIT_YES)
                    {
                        gameMode = START_SCREEN;
                        startSelection = 0;
                        pauseSelection = 0;
                        exitSelection = EXIT_HIDE;
                        jukebox.Reset();
                    }
                    else if (pauseSelection == PAUSE_PLAY)
                    {
                        gameMode = GAME_PLAY;
                        jukebox.audioObject.UnpauseSong();
                    }
                    else if (pauseSelection == PAUSE_HELP)
                    {
                        // Recording PAUSE_SCREEN makes the help screen return to this menu and
                        // makes Draw show the pause version of the instructions.
                        gameMode = HELP_SCREEN;
                        lastMode = PAUSE_SCREEN;
                    }
                    else if (pauseSelection == PAUSE_LOAD)
                    {
                        // Goes to the browser without resuming the song.
                        gameMode = LOAD_FILE;
                        folderScrollOffset = 0;
                        folderScrolling = 0;

                        for (int i = 0; i < fileList.Length; i++)
                        {
                            fileScrollOffset[i] = 0;
                            fileScrolling[i] = 0;
                        }
                    }
                    else if (pauseSelection == PAUSE_EXIT)
                    {
                        lastMode = PAUSE_SCREEN;
                        exitSelection = EXIT_NO;
                    }
                }
                else if (InputManager.ControllerStartBtnDown(PlayerIndex.One, false))
                {
                    gameMode = GAME_PLAY;
                    jukebox.audioObject.UnpauseSong();
                }
            }
            else if (gameMode == HELP_SCREEN)
            {
                // lastMode is only ever START_SCREEN or PAUSE_SCREEN, so help returns to whichever
                // menu opened it.
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                    gameMode = lastMode;
            }
            else if (gameMode == CREDIT_SCREEN)
            {
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                {
                    gameMode = START_SCREEN;
                }
            }
            else if (gameMode == HI_SCORE_SCREEN)
            {
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                {
                    gameMode = START_SCREEN;
                }
            }
            else if (gameMode == END_SCREEN)
            {
                // Two stages. First the three initials are entered, while newHighScore is set and
                // checkedIn is false; then the Play/Quit menu runs. Up lowers the letter code and
                // wraps from A to Z, and down raises it and wraps from Z to A. Sideways moves the
                // box between the three letters without wrapping.
                if (newHighScore && !checkedIn)
                {
                    timeSinceLastScroll += elapsed;
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.95 && timeSinceLastScroll >= scrollLimitOuter)
                    {
                        initials[currentInitial]--;
                        if (initials[currentInitial] < 65)
                            initials[currentInitial] = 90;
                        timeSinceLastScroll = 0.0;
                    }
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.95 && timeSinceLastScroll >= scrollLimitOuter)
                    {
                        initials[currentInitial]++;
                        if (initials[currentInitial] > 90)
                            initials[currentInitial] = 65;
                        timeSinceLastScroll = 0.0;
                    }
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).X > 0.95 && timeSinceLastScroll >= scrollLimitOuter)
                    {
                        currentInitial++;
                        if (currentInitial > 2)
                            currentInitial = 2;
                        timeSinceLastScroll = 0.0;
                    }
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).X < -0.95 && timeSinceLastScroll >= scrollLimitOuter)
                    {
                        currentInitial--;
                        if (currentInitial < 0)
                            currentInitial = 0;
                        timeSinceLastScroll = 0.0;
                    }

                    // A confirms a letter and moves on; after the third, checkedIn becomes true
                    // and the box returns to the first letter. B steps back one letter but never
                    // before the first.
                    if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                    {
                        currentInitial++;
                        if (currentInitial > 2)
                        {
                            currentInitial = 0;
                            checkedIn = true;
                        }
                    }
                    if (currentInitial > 0 && InputManager.ControllerBBtnDown(PlayerIndex.One, false))
                    {
                        currentInitial--;
                    }
                }
                else
                {
                    // After check-in the stick picks Play or Quit and B reopens initials editing.
                    // Nothing is written to the table until A is pressed here.
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.95)
                        endSelection = END_PLAY;
                    else if (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.95)
                        endSelection = END_EXIT;

                    if (InputManager.ControllerBBtnDown(PlayerIndex.One, false))
                    {
                        checkedIn = false;
                    }

                    if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                    {
                        if (newHighScore)
                        {
                            // Insertion from the bottom. Each lower entry shifts down one rank and
                            // the old tenth entry is dropped. The strict comparison keeps equal
                            // scores above the new one. For example, with 2000, 500 and 100 in the
                            // last three ranks, 600 moves 500 to tenth and takes ninth place, and
                            // 300 simply replaces 100.
                            int index = 9;
                            while (index > 0 && hiScores[index - 1] < score)
                            {
                                hiScores[index] = hiScores[index - 1];
                                hiScoreList[index] = hiScoreList[index - 1];
                                index--;
                            }

                            // Inside a folder, the stored song name drops the directory and the
                            // last four characters. For example, a 10-character path with its last
                            // separator at index 4 keeps Substring(5, 1), the single letter before
                            // the extension.
                            string fileName = fileList[currentFile];
                            if (currentDirectory != null)
                            {
                                int i = fileName.LastIndexOf(Path.DirectorySeparatorChar);
                                if (i < fileName.Length)
                                    fileName = fileName.Substring(i + 1, fileName.Length - i - 5);
                            }
                            hiScores[index] = (int)score;
                            hiScoreList[index] = ((char)initials[0]) + "" + ((char)initials[1]) + "" + ((char)initials[2]) + "|" + fileName;
                            // Cleared so that a second A on this screen does not insert the same
                            // score again.
                            newHighScore = false;
                        }

                        if (endSelection == END_PLAY)
                        {
                            gameMode = LOAD_FILE;
                        }
                        else if (endSelection == END_EXIT)
                            gameMode = START_SCREEN;
                    }
                }
            }
        }
        /// <summary>
        /// Moves the large cloud 24 units left per update. Once its centre is more than half a
        /// width past the left edge, it respawns half a width past the right edge at a new random
        /// height. Its size, and its position measured from the centre, are then scaled by
        /// cloudFactor and shifted by the zoom and jump offsets times LARGE_CLOUD_FACTOR, so it
        /// moves faster than the wave.
        /// </summary>
        protected void UpdateForeground(double elapsed)
        {
            double cloudFactor = ((zoomScale - 1.0) * LARGE_CLOUD_FACTOR) + 1.0;

            for (int i = 0; i < MAX_LARGE_CLOUDS; i++)
            {
                largeCloud[i].baseX -= BACKGROUND_SPEED * LARGE_CLOUD_SPEED;
                if (largeCloud[i].baseX < (LARGE_CLOUD_WIDTH) * largeCloud[i].scale * (-0.5))
                {
                    largeCloud[i].baseX = 1280 + LARGE_CLOUD_WIDTH * largeCloud[i].scale * (0.5);
                    largeCloud[i].baseY = RandomClass.Next(-480 * 2, 480 * 2);
                }

                largeCloud[i].width = (int)(largeCloud[i].scale * LARGE_CLOUD_WIDTH * cloudFactor);
                largeCloud[i].height = (int)(largeCloud[i].scale * LARGE_CLOUD_HEIGHT * cloudFactor);

                largeCloud[i].x = (int)(largeCloud[i].baseX * cloudFactor - (screenZoomXOffset * LARGE_CLOUD_FACTOR) - largeCloud[i].width / 2.0);
                // Adding the jump offset pushes the cloud down as the rider rises above y 160,
                // which makes the view seem to climb with the rider.
                largeCloud[i].y = (int)(largeCloud[i].baseY * cloudFactor - (screenZoomYOffset * LARGE_CLOUD_FACTOR) + (screenJumpOffset * LARGE_CLOUD_FACTOR) - largeCloud[i].height / 2.0);
            }
        }
        /// <summary>
        /// Scrolls the three backdrop tiles one unit left per update and the small clouds six
        /// units, then scales their sizes and positions by their own parallax factors. Tiles are
        /// placed by their top-left corner, while clouds are placed from their centre.
        /// </summary>
        protected void UpdateBackground(double elapsed)
        {
            double bgFactor = ((zoomScale - 1.0) * BG_FACTOR) + 1.0;
            double smallCloudFactor = ((zoomScale - 1.0) * SMALL_CLOUD_FACTOR) + 1.0;

            bg1.baseX -= BACKGROUND_SPEED;
            // Once a tile passes -2304 (one and a half widths off screen), it jumps forward 4608
            // (three widths) to sit behind the other two. For example, after 768 updates the tiles
            // sit at 2304, -768 and 768, still edge to edge.
            if (bg1.baseX <= -2304)
                bg1.baseX += 4608;
            bg1.width = (int)(1536 * bgFactor);
            bg1.height = (int)(1152 * bgFactor);
            bg1.x = (int)(bg1.baseX * bgFactor - (screenZoomXOffset * BG_FACTOR));
            bg1.y = (int)(bg1.baseY * bgFactor - (screenZoomYOffset * BG_FACTOR));

            bg2.baseX -= BACKGROUND_SPEED;
            if (bg2.baseX <= -2304)
                bg2.baseX += 4608;
            bg2.width = (int)(1536 * bgFactor);
            bg2.height = (int)(1152 * bgFactor);
            bg2.x = (int)(bg2.baseX * bgFactor - (screenZoomXOffset * BG_FACTOR));
            bg2.y = (int)(bg2.baseY * bgFactor - (screenZoomYOffset * BG_FACTOR));

            bg3.baseX -= BACKGROUND_SPEED;
            if (bg3.baseX <= -2304)
                bg3.baseX += 4608;
            bg3.width = (int)(1536 * bgFactor);
            bg3.height = (int)(1152 * bgFactor);
            bg3.x = (int)(bg3.baseX * bgFactor - (screenZoomXOffset * BG_FACTOR));
            bg3.y = (int)(bg3.baseY * bgFactor - (screenZoomYOffset * BG_FACTOR));

            // The same respawn rule as the large cloud, with the small cloud's width and speed.
            for (int i = 0; i < MAX_SMALL_CLOUDS; i++)
            {
                smallCloud[i].baseX -= BACKGROUND_SPEED * SMALL_CLOUD_SPEED;
                if (smallCloud[i].baseX < (SMALL_CLOUD_WIDTH) * smallCloud[i].scale * (-0.5))
                {
                    smallCloud[i].baseX = 1280 + SMALL_CLOUD_WIDTH * smallCloud[i].scale * (0.5);
                    smallCloud[i].baseY = RandomClass.Next(-480 * 2, 480 * 2);
                }

                smallCloud[i].width = (int)(smallCloud[i].scale * smallCloudFactor * SMALL_CLOUD_WIDTH);
                smallCloud[i].height = (int)(smallCloud[i].scale * smallCloudFactor * SMALL_CLOUD_HEIGHT);

                smallCloud[i].x = (int)(smallCloud[i].baseX * smallCloudFactor - (screenZoomXOffset * SMALL_CLOUD_FACTOR) - smallCloud[i].width / 2.0);
                smallCloud[i].y = (int)(smallCloud[i].baseY * smallCloudFactor - (screenZoomYOffset * SMALL_CLOUD_FACTOR) + (screenJumpOffset * SMALL_CLOUD_FACTOR) - smallCloud[i].height / 2.0);
            }
        }

        /// <summary>
        /// Sets every column's top from the song curve. The audio object's normalized curve is
        /// sampled once per column, and a result r puts the top at 864 - 288r, so 0 gives 864 and 1
        /// gives 576. Each column then reaches to the bottom of the 960 field, scaled by the zoom.
        /// </summary>
        protected void UpdateWave(double elapsed)
        {
            minHeight = 576;
            maxHeight = 864;
            int range = maxHeight - minHeight;

            // At zoom 1, the samples step by 1.5 × 3 / 1280 from -0.75, so the 427 columns cover
            // about -0.75 to +0.75 of the curve. Under zoom the step shrinks by 1 / zoomScale, so
            // the visible part of the curve narrows.
            double waveOffset = WAVE_WIDTH / (1280.0 * zoomScale);
            double startPoint = 1.5 * screenZoomXOffset * (1.0 - (1.0 / zoomScale)) / (1280.0 * (zoomScale - 1.0)) - WAVE_SPEED;

            // At zoom 1 the start formula divides zero by zero, so the start point is set directly
            // to -WAVE_SPEED.
            if (zoomScale == 1.0)
                startPoint = -0.75;

            for (int i = 0; i < wave.Length; i++)
            {
                double val = startPoint + 1.5 * i * waveOffset;
                double result = jukebox.audioObject.GetNormalizedHermite(val);

                wave[i].baseY = (int)(maxHeight - range * result);

                // Only y and height are zoomed; each column keeps the screen x and width set in
                // Initialize.
                wave[i].y = (int)(wave[i].baseY * zoomScale - screenZoomYOffset);

                wave[i].height = (int)((960 - wave[i].baseY) * zoomScale);
            }
        }
        /// <summary>
        /// Runs one update of rider physics. It tests wave contact, advances the animation, settles
        /// landings, moves the rider (driven by the stick on the wave, by ballistics in the air, by
        /// its last velocity in a wipeout), applies spin and tilt, then clamps the position and
        /// computes the sprite's screen rectangle and the jump offset.
        /// </summary>
        protected void UpdateAvatar(double elapsed)
        {
            onTheWave = false;
            // Contact test over the columns within ±50 of the rider's centre. The rider's bottom
            // is 25 below its centre, and it touches when that bottom is at or below any column's
            // top, since y grows downward. For example, base x 640 checks columns 196 to 229.
            int waveTop = 960;
            int avatarBottom = (int)(avatar.baseY + 25);
            for (int i = (int)((avatar.baseX - 50) / WAVE_WIDTH); i < ((avatar.baseX + 50) / WAVE_WIDTH); i++)
            {
                if (i < 0 || i >= wave.Length)
                    continue;

                if (avatarBottom >= wave[i].baseY)
                    onTheWave = true;

                // waveTop ends as the highest wave top under the rider, or 960 if no column is in
                // range.
                if (waveTop > wave[i].baseY)
                    waveTop = (int)wave[i].baseY;
            }
            // One frame every 2 / FPS seconds. The frame wraps at the current kind's count, so it
            // never indexes a null texture slot.
            avatar.timeSinceLastFrame += elapsed;

            if (avatar.timeSinceLastFrame > 2.0 / FPS)
            {
                avatar.timeSinceLastFrame -= 2.0 / FPS;
                avatar.currentFrame++;
                if (avatar.currentFrame == TOTAL_AVATAR_FRAMES[avatar.type])
                    avatar.currentFrame = 0;
            }

            
            if (timeToDisplayTrickScore > 0)
                timeToDisplayTrickScore -= elapsed;

            if (isWrecking)
            {
                wreckTimer -= elapsed;
                if (wreckTimer < 0.0)
                    isWrecking = false;
            }

            // A landing is contact while the rider is in any pose other than SWIM. Landing within
            // ±45° of upright scores AVATAR_SPEED × spin_flip × trickLength × cloverGrab; for
            // example, 10 × 1.5 × 2 × 3 = 90. Landing at 45° or beyond starts a one-second wipeout
            // that turns the rider by 4π minus its current tilt. In either case the multipliers
            // reset and the rider swims.
            if (onTheWave || isWrecking)
            {
                if (avatar.type != SWIM)
                {
                    double newpoints = 0;
                    if ((avatar.rotation * 180.0 / Math.PI) < 45 && (avatar.rotation * 180.0 / Math.PI) > -45)
                        newpoints = AVATAR_SPEED * spin_flip * trickLength * cloverGrab;
                    else
                    {
                        isWrecking = true;
                        wreckTimer = WRECK_TIME;
                        wreckRotation = (4 * Math.PI) - avatar.rotation;
                    }
                    

                    // Only a positive amount is added and shown, so a zero-clover landing shows no
                    // cloud.
                    if (newpoints > 0)
                    {
                        timeToDisplayTrickScore = DISPLAY_TRICK_SCORE_TIME;
                        trickScore = newpoints;
                        score += newpoints;
                    }

                    spin_flip = 1.0;
                    trickLength = 1.0;
                    cloverGrab = 0;

                    avatar.type = SWIM;
                    avatar.currentFrame = 0;
                }

                // On the wave the stick moves the rider directly, 10 units per update at full
                // push, and the right stick tilts it. The same stick values are kept as the
                // velocity, so leaving the wave carries this motion into the jump.
                if (!isWrecking)
                {
                    avatar.baseX += InputManager.ControllerLeftStick(PlayerIndex.One).X * AVATAR_SPEED;
                    avatar.baseY -= InputManager.ControllerLeftStick(PlayerIndex.One).Y * AVATAR_SPEED;
                    avatar.rotation += FLIP_SPEED * InputManager.ControllerRightStick(PlayerIndex.One).X * Math.PI / 180.0;

                    xDiff = InputManager.ControllerLeftStick(PlayerIndex.One).X * AVATAR_SPEED;
                    yDiff = InputManager.ControllerLeftStick(PlayerIndex.One).Y * AVATAR_SPEED;

                    xPos = avatar.baseX;
                    yPos = avatar.baseY;

                    // The highest wave top under the rider maps to 0 at 864 and 1 at 576. For
                    // example, a top at 720 gives (720 - 864) / (576 - 864) = 0.5.
                    takeOffHeight = (waveTop - maxHeight) / (double)(minHeight - maxHeight);
                }
                else
                {
                    // During a wipeout the rider keeps its stored velocity with no gravity. The
                    // rotation advances by wreckRotation × elapsed / WRECK_TIME, which adds up to
                    // wreckRotation over the full wipeout.
                    xPos += xDiff;
                    yPos -= yDiff;

                    avatar.baseX = xPos;
                    avatar.baseY = yPos;
                    avatar.rotation += wreckRotation * elapsed / WRECK_TIME;
                }

                // The controller rumbles at a quarter strength on both motors while the rider is
                // on the wave or wrecking; the airborne branch below turns it off.
                InputManager.ControllerSetVibration(PlayerIndex.One, 0.25f, 0.25f);

            }
            else
            {

                // Gravity per update eases from 0.40 down to 0.05 the higher the take-off point.
                // Example: takeOffHeight 0.5 gives 0.40 - 0.35 × 0.5 = 0.225. takeOffHeight keeps
                // its last on-wave value for the whole jump.
                yDiff -= (MAX_FALL_SPEED - (MAX_FALL_SPEED - MIN_FALL_SPEED) * takeOffHeight);

                // Because yDiff falls by the gravity step every update, the rider rises, slows and
                // falls, and x keeps its take-off speed.
                xPos += xDiff;
                yPos -= yDiff;

                avatar.baseX = xPos;
                avatar.baseY = yPos;

                // Held buttons choose the trick pose, with A before B, X and Y, and no button
                // selects the plain jump. Switching pose resets the frame and trickLength to 1.
                // Holding adds the elapsed seconds each update, so a 1.5 s hold gives 2.5.
                if (InputManager.ControllerABtnDown(PlayerIndex.One))
                {

                    // When the pose reaches its last frame, it steps back two, so while held the
                    // animation loops over the two frames before the last and the last frame is
                    // not drawn.
                    if (avatar.currentFrame == TOTAL_AVATAR_FRAMES[TSUNAMI] - 1)
                    {
                        avatar.currentFrame = avatar.currentFrame - 2;
                    }


                    if (avatar.type != TSUNAMI)
                    {
                        avatar.type = TSUNAMI;
                        avatar.currentFrame = 0;

                        trickLength = 1.0;
                    }
                    trickLength += elapsed;
                }
                else if (InputManager.ControllerBBtnDown(PlayerIndex.One))
                {
                    if (avatar.currentFrame == TOTAL_AVATAR_FRAMES[SUPERMAN] - 1)
                    {
                        avatar.currentFrame = avatar.currentFrame - 2;
                    }

                    if (avatar.type != SUPERMAN)
                    {
                        avatar.type = SUPERMAN;
                        avatar.currentFrame = 0;

                        trickLength = 1.0;
                    }
                    trickLength += elapsed;
                }
                else if (InputManager.ControllerXBtnDown(PlayerIndex.One))
                {
                    if (avatar.currentFrame == TOTAL_AVATAR_FRAMES[CORDOVA] - 1)
                    {
                        avatar.currentFrame = avatar.currentFrame - 2;
                    }

                    if (avatar.type != CORDOVA)
                    {
                        avatar.type = CORDOVA;
                        avatar.currentFrame = 0;

                        trickLength = 1.0;
                    }
                    trickLength += elapsed;
                }
                else if (InputManager.ControllerYBtnDown(PlayerIndex.One))
                {
                    if (avatar.currentFrame == TOTAL_AVATAR_FRAMES[LAZY] - 1)
                    {
                        avatar.currentFrame = avatar.currentFrame - 2;
                    }

                    if (avatar.type != LAZY)
                    {
                        avatar.type = LAZY;
                        avatar.currentFrame = 0;

                        trickLength = 1.0;
                    }
                    trickLength += elapsed;
                }
                else
                {
                    // With no trick button, trickLength resets only when switching to the jump
                    // pose, so the value from a released trick stays until the next landing.
                    if (avatar.type != JUMP)
                    {
                        avatar.type = JUMP;
                        avatar.currentFrame = 0;

                        trickLength = 1.0;
                    }
                }
            }



            // Keeps the centre 50 units inside each side edge and no lower than y 910. There is no
            // upper limit, which is why the zoom has a cap.
            if (avatar.baseX < 50)
                avatar.baseX = 50;
            else if (avatar.baseX >= 1280 - 50)
                avatar.baseX = 1280 - 50;

            if (avatar.baseY >= 1080 - 170)
                avatar.baseY = 1080 - 170;

            // Brings the spin carried over from the last update back into [0, 2π) before this
            // update adds to it.
            if (spin < 0.0)
                spin += 2.0 * Math.PI;

            if (spin >= 2.0 * Math.PI)
                spin -= 2.0 * Math.PI;

            // Airborne, the triggers spin the rider at 8° per update at full press, left against
            // right. Every airborne update adds 1% of the spin in radians and 1% of |tilt| to
            // spin_flip; for example, spin π with tilt 0.5 adds about 0.031 + 0.005. The right
            // stick tilts at 9° per update here.
            if (!onTheWave)
            {
                spin -= SPIN_SPEED * InputManager.ControllerLeftTrigger(PlayerIndex.One) * Math.PI / 180.0;
                spin += SPIN_SPEED * InputManager.ControllerRightTrigger(PlayerIndex.One) * Math.PI / 180.0;
                
                spin_flip += spin * .01;

                avatar.rotation += 9.0 * InputManager.ControllerRightStick(PlayerIndex.One).X * Math.PI / 180.0;
                spin_flip += Math.Abs(avatar.rotation) * .01;

                InputManager.ControllerSetVibration(PlayerIndex.One, 0f, 0f);
            }
            else
            {
                // On the wave the spin snaps to facing forward (0) or backward (π), whichever is
                // nearer, and outside a wipeout the tilt is held within ±60°.
                if (spin > Math.PI * 0.5 && spin < Math.PI * 1.5)
                    spin = Math.PI;
                else
                    spin = 0.0;

                if (!isWrecking && avatar.rotation > Math.PI * 60.0 / 180.0)
                    avatar.rotation = Math.PI * 60.0 / 180.0;
                else if (!isWrecking && avatar.rotation < -Math.PI * 60.0 / 180.0)
                    avatar.rotation = -Math.PI * 60.0 / 180.0;
            }

            // The width shrinks with |cos(spin)| to show the turn, and is held at 1 or more so the
            // sprite does not vanish when edge-on at 90°.
            double spinCosine = Math.Cos(spin);

            avatar.width = (int)(AVATAR_WIDTH * avatar.scale * zoomScale * Math.Abs(spinCosine));
            avatar.height = (int)(AVATAR_HEIGHT * avatar.scale * zoomScale);

            if (avatar.width == 0)
                avatar.width = 1;

            // Wraps the tilt into [-π, π) so the ±45° landing test and the tilt light see the
            // nearest angle. Each check corrects by at most one turn.
            if (avatar.rotation < -Math.PI)
            {
                avatar.rotation += 2.0 * Math.PI;
            }
            if (avatar.rotation >= Math.PI)
            {
                avatar.rotation -= 2.0 * Math.PI;
            }

            // SpriteBatch rotates the sprite about its top-left corner, as the zero origin in
            // DrawAvatar shows. Rotating the corner offset (-w/2, -h/2) and adding it to the
            // zoomed centre puts the rotated sprite's centre at the rider's screen position.
            double dx = (-avatar.width / 2);
            double dy = (-avatar.height / 2);

            double sine = Math.Sin(avatar.rotation);
            double cosine = Math.Cos(avatar.rotation);

            avatar.x = (int)(avatar.baseX * zoomScale - screenZoomXOffset + (dx * cosine - dy * sine));
            avatar.y = (int)(avatar.baseY * zoomScale - screenZoomYOffset + (dy * cosine + dx * sine));



            // For example, base y 100 gives an offset of 60; anywhere at or below 160 it is 0.
            if (avatar.baseY < 160)
                screenJumpOffset = 160 - (int)avatar.baseY;
            else
                screenJumpOffset = 0;
        }

        /// <summary>
        /// Loading handshake between Update and Draw. Update sets showLoading when an mp3 is
        /// chosen, Draw sets hasShownLoading after painting the loading picture, and Update then
        /// plays the song and clears both.
        /// </summary>
        private bool showLoading = false;
        private bool hasShownLoading = false;

        /// <summary>
        /// Paints the current mode. Layout is in 1280×960 units scaled by the launcher's width and
        /// height factors. Menus draw one highlighted texture and normal textures for the rest. The
        /// pause screen draws the frozen play scene, then adds its panel in a separate step at the
        /// end. The marquee timers advance here, per drawn frame, rather than in Update.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            if (gameMode == START_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(startScreenBGTexture, new Rectangle(0, 0, (int)(1280 * jukebox.widthFactor), (int)(960 * jukebox.heightFactor)), Color.White);

                // The confirmation overlay replaces the menu buttons while shown; exactly one of
                // yes or no is highlighted.
                if (exitSelection == EXIT_YES)
                {
                    spriteBatch.Draw(youSureBG1Texture, new Rectangle(0, 0, (int)(1280 * jukebox.widthFactor), (int)(960 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(noNormalTexture, new Rectangle((int)(448 * jukebox.widthFactor), (int)(542 * jukebox.heightFactor), (int)(124 * jukebox.widthFactor), (int)(81 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(yesHighlightTexture, new Rectangle((int)(421 * jukebox.widthFactor), (int)(402 * jukebox.heightFactor), (int)(179 * jukebox.widthFactor), (int)(83 * jukebox.heightFactor)), Color.White);
                }
                else if (exitSelection == EXIT_NO)
                {
                    spriteBatch.Draw(youSureBG1Texture, new Rectangle(0, 0, (int)(1280 * jukebox.widthFactor), (int)(960 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(noHighlightTexture, new Rectangle((int)(448 * jukebox.widthFactor), (int)(542 * jukebox.heightFactor), (int)(124 * jukebox.widthFactor), (int)(81 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(yesNormalTexture, new Rectangle((int)(421 * jukebox.widthFactor), (int)(402 * jukebox.heightFactor), (int)(179 * jukebox.widthFactor), (int)(83 * jukebox.heightFactor)), Color.White);
                }
                else if (startSelection == START_PLAY)
                {
                    // Each branch draws all five buttons at fixed layout positions and differs
                    // only in which one uses its highlight texture.
                    spriteBatch.Draw(playHighlightTexture, new Rectangle((int)(423 * jukebox.widthFactor), (int)(344 * jukebox.heightFactor), (int)(190 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(helpNormalTexture, new Rectangle((int)(415 * jukebox.widthFactor), (int)(420 * jukebox.heightFactor), (int)(185 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(hiScoresNormalTexture, new Rectangle((int)(257 * jukebox.widthFactor), (int)(491 * jukebox.heightFactor), (int)(499 * jukebox.widthFactor), (int)(59 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(creditsNormalTexture, new Rectangle((int)(359 * jukebox.widthFactor), (int)(573 * jukebox.heightFactor), (int)(296 * jukebox.widthFactor), (int)(59 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(exitNormalTexture, new Rectangle((int)(427 * jukebox.widthFactor), (int)(656 * jukebox.heightFactor), (int)(196 * jukebox.widthFactor), (int)(59 * jukebox.heightFactor)), Color.White);
                }
                else if (startSelection == START_HELP)
                {
                    spriteBatch.Draw(playNormalTexture, new Rectangle((int)(423 * jukebox.widthFactor), (int)(344 * jukebox.heightFactor), (int)(190 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(helpHighlightTexture, new Rectangle((int)(415 * jukebox.widthFactor), (int)(420 * jukebox.heightFactor), (int)(185 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(hiScoresNormalTexture, new Rectangle((int)(257 * jukebox.widthFactor), (int)(491 * jukebox.heightFactor), (int)(499 * jukebox.widthFactor), (int)(59 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(creditsNormalTexture, new Rectangle((int)(359 * jukebox.widthFactor), (int)(573 * jukebox.heightFactor), (int)(296 * jukebox.widthFactor), (int)(59 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(exitNormalTexture, new Rectangle((int)(427 * jukebox.widthFactor), (int)(656 * jukebox.heightFactor), (int)(196 * jukebox.widthFactor), (int)(59 * jukebox.heightFactor)), Color.White);
                }
                else if (startSelection == START_HI_SCORES)
                {
                    spriteBatch.Draw(playNormalTexture, new Rectangle((int)(423 * jukebox.widthFactor), (int)(344 * jukebox.heightFactor), (int)(190 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(helpNormalTexture, new Rectangle((int)(415 * jukebox.widthFactor), (int)(420 * jukebox.heightFactor), (int)(185 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(hiScoresHighlightTexture, new Rectangle((int)(257 * jukebox.widthFactor), (int)(491 * jukebox.heightFactor), (int)(499 * jukebox.widthFactor), (int)(59 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(creditsNormalTexture, new Rectangle((int)(359 * jukebox.widthFactor), (int)(573 * jukebox.heightFactor), (int)(296 * jukebox.widthFactor), (int)(59 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(exitNormalTexture, new Rectangle((int)(427 * jukebox.widthFactor), (int)(656 * jukebox.heightFactor), (int)(196 * jukebox.widthFactor), (int)(59 * jukebox.heightFactor)), Color.White);
                }
                else if (startSelection == START_CREDITS)
                {
                    spriteBatch.Draw(playNormalTexture, new Rectangle((int)(423 * jukebox.widthFactor), (int)(344 * jukebox.heightFactor), (int)(190 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(helpNormalTexture, new Rectangle((int)(415 * jukebox.widthFactor), (int)(420 * jukebox.heightFactor), (int)(185 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(hiScoresNormalTexture, new Rectangle((int)(257 * jukebox.widthFactor), (int)(491 * jukebox.heightFactor), (int)(499 * jukebox.widthFactor), (int)(59 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(creditsHighlightTexture, new Rectangle((int)(359 * jukebox.widthFactor), (int)(573 * jukebox.heightFactor), (int)(296 * jukebox.widthFactor), (int)(59 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(exitNormalTexture, new Rectangle((int)(427 * jukebox.widthFactor), (int)(656 * jukebox.heightFactor), (int)(196 * jukebox.widthFactor), (int)(59 * jukebox.heightFactor)), Color.White);
                }
                else if (startSelection == START_EXIT)
                {
                    spriteBatch.Draw(playNormalTexture, new Rectangle((int)(423 * jukebox.widthFactor), (int)(344 * jukebox.heightFactor), (int)(190 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(helpNormalTexture, new Rectangle((int)(415 * jukebox.widthFactor), (int)(420 * jukebox.heightFactor), (int)(185 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(hiScoresNormalTexture, new Rectangle((int)(257 * jukebox.widthFactor), (int)(491 * jukebox.heightFactor), (int)(499 * jukebox.widthFactor), (int)(59 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(creditsNormalTexture, new Rectangle((int)(359 * jukebox.widthFactor), (int)(573 * jukebox.heightFactor), (int)(296 * jukebox.widthFactor), (int)(59 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(exitHighlightTexture, new Rectangle((int)(427 * jukebox.widthFactor), (int)(656 * jukebox.heightFactor), (int)(196 * jukebox.widthFactor), (int)(59 * jukebox.heightFactor)), Color.White);
                }

                spriteBatch.End();
            }
            else if (gameMode == LOAD_FILE)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(loadSongBGTexture, new Rectangle(0, 0, (int)(1280 * jukebox.widthFactor), (int)(960 * jukebox.heightFactor)), Color.White);
                spriteBatch.End();


                // The sprite batch is ended before text starts, so the text lands on top of the
                // backdrop.
                Font.Begin();

                if (currentDirectory != null)
                {
                    string file = currentDirectory;
                    double length = Font.Draw(FontStyle.Text, new Rectangle((int)(102*jukebox.widthFactor), (int)(130 * jukebox.heightFactor), (int)(546 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), folderScrollOffset, file, new Vector4(1f, 1f, 1f, 1f));

                    // Marquee cycle: wait out the pause, scroll left at 30 units per second while
                    // Font.Draw returns a positive value, then pause and scroll back to 0, then
                    // pause again. The same pattern is repeated for the browser rows, the end
                    // screen and the score table.
                    if (folderScrollPauseTimer > 0.0)
                        folderScrollPauseTimer -= gameTime.ElapsedGameTime.TotalSeconds;
                    else if (length > 0.0 && folderScrolling == SCROLL_LEFT)
                        folderScrollOffset += SCROLL_CONSTANT * gameTime.ElapsedGameTime.TotalSeconds;
                    else if (length <= 0.0 && folderScrolling == SCROLL_LEFT)
                    {
                        folderScrollPauseTimer = SCROLL_PAUSE;
                        folderScrolling = SCROLL_RIGHT;
                    }
                    else if (folderScrollOffset > 0.0 && folderScrolling == SCROLL_RIGHT)
                        folderScrollOffset -= SCROLL_CONSTANT * gameTime.ElapsedGameTime.TotalSeconds;
                    else if (folderScrollOffset <= 0.0 && folderScrolling == SCROLL_RIGHT)
                    {
                        folderScrollOffset = 0.0;
                        folderScrollPauseTimer = SCROLL_PAUSE;
                        folderScrolling = SCROLL_LEFT;
                    }
                }


                // Shows up to 22 rows and keeps the highlight 11 rows from the top where possible.
                // For example, with 30 entries and entry 25 selected, the start of 14 is clamped
                // to 8 so rows 8 to 29 show. Lists shorter than 22 always start at 0.
                int firstShown = currentFile - 11;
                if (firstShown > fileList.Length - 22)
                    firstShown = fileList.Length - 22;
                if (firstShown < 0)
                    firstShown = 0;

                for (int i = 0; i < 22 && firstShown + i < fileList.Length; i++)
                {
                    string file = fileList[firstShown + i];
                    // Inside a folder only the name after the last separator is shown; drive roots
                    // show in full.
                    if (currentDirectory != null)
                    {
                        int fileIndex = file.LastIndexOf(Path.DirectorySeparatorChar);
                        if (fileIndex < file.Length)
                            file = file.Substring(fileIndex + 1);
                    }

                    // The highlighted row is drawn red while loading and green otherwise, and only
                    // it scrolls. Other rows are reset every frame to offset 0, SCROLL_RIGHT and a
                    // full pause, so a newly highlighted row waits 2 s, then flips to SCROLL_LEFT
                    // with another 2 s pause before it moves.
                    if (firstShown + i == currentFile)
                    {
                        double length;

                        if (showLoading)
                            length = Font.Draw(FontStyle.Text, new Rectangle((int)(102 * jukebox.widthFactor), (int)((209 + 30 * i) * jukebox.heightFactor), (int)(546 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), fileScrollOffset[firstShown + i], file, new Vector4(1f, 0f, 0f, 1f));
                        else
                            length = Font.Draw(FontStyle.Text, new Rectangle((int)(102 * jukebox.widthFactor), (int)((209 + 30 * i) * jukebox.heightFactor), (int)(546 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), fileScrollOffset[firstShown + i], file, new Vector4(0f, 1f, 0f, 1f));


                        if (fileScrollPauseTimer[firstShown + i] > 0.0)
                            fileScrollPauseTimer[firstShown + i] -= gameTime.ElapsedGameTime.TotalSeconds;
                        else if (length > 0.0 && fileScrolling[firstShown + i] == SCROLL_LEFT)
                            fileScrollOffset[firstShown + i] += SCROLL_CONSTANT * gameTime.ElapsedGameTime.TotalSeconds;
                        else if (length <= 0.0 && fileScrolling[firstShown + i] == SCROLL_LEFT)
                        {
                            fileScrollPauseTimer[firstShown + i] = SCROLL_PAUSE;
                            fileScrolling[firstShown + i] = SCROLL_RIGHT;
                        }
                        else if (fileScrollOffset[firstShown + i] > 0.0 && fileScrolling[firstShown + i] == SCROLL_RIGHT)
                            fileScrollOffset[firstShown + i] -= SCROLL_CONSTANT * gameTime.ElapsedGameTime.TotalSeconds;
                        else if (fileScrollOffset[firstShown + i] <= 0.0 && fileScrolling[firstShown + i] == SCROLL_RIGHT)
                        {
                            fileScrollOffset[firstShown + i] = 0.0;
                            fileScrollPauseTimer[firstShown + i] = SCROLL_PAUSE;
                            fileScrolling[firstShown + i] = SCROLL_LEFT;
                        }


                    }
                    else
                    {
                        Font.Draw(FontStyle.Text, new Rectangle((int)(102 * jukebox.widthFactor), (int)((209 + 30 * i) * jukebox.heightFactor), (int)(546 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), fileScrollOffset[firstShown + i], file, new Vector4(1f, 1f, 1f, 1f));
                        fileScrollPauseTimer[firstShown + i] = SCROLL_PAUSE;
                        fileScrolling[firstShown + i] = SCROLL_RIGHT;
                        fileScrollOffset[firstShown + i] = 0;
                    }
                }

                Font.End();

                // Set only after the picture has been drawn, so the next Update starts the song
                // with the loading picture already on screen.
                if (showLoading)
                {
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    spriteBatch.Draw(loadingTexture, new Rectangle((int)(688 * jukebox.widthFactor), (int)(370 * jukebox.heightFactor), (int)(566 * jukebox.widthFactor), (int)(523 * jukebox.heightFactor)), Color.White);
                    spriteBatch.End();
                    hasShownLoading = true;
                }
            }
            else if (gameMode == GAME_START)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(readyTexture, new Rectangle(0, 0, (int)(1280 * jukebox.widthFactor), (int)(960 * jukebox.heightFactor)), Color.White);
                spriteBatch.End();
            }
            else if (gameMode == GAME_PLAY || gameMode == PAUSE_SCREEN)
            {
                // Drawn for both play and pause, so the pause panel sits over the frozen scene.
                // Order: backdrop, wave, clovers, rider, foreground cloud, then the score, tilt
                // and time HUD and the trick-score cloud.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                DrawBackground();
                DrawWave();
                DrawClovers();
                DrawAvatar();
                DrawForeground();
                DrawScore();
                DrawTilt();
                DrawTime();
                DrawTrickScore();

                spriteBatch.End();
            }
            else if (gameMode == END_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(finalScoreBGTexture, new Rectangle(0, 0, (int)(1280 * jukebox.widthFactor), (int)(960 * jukebox.heightFactor)), Color.White);

                // Exactly one of the two choices is highlighted, following endSelection.
                if (endSelection == END_PLAY)
                {
                    spriteBatch.Draw(playNewHighlightTexture, new Rectangle((int)(720 * jukebox.widthFactor), (int)(550 * jukebox.heightFactor), (int)(471 * jukebox.widthFactor), (int)(36 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(quitNormalTexture, new Rectangle((int)(740 * jukebox.widthFactor), (int)(650 * jukebox.heightFactor), (int)(413 * jukebox.widthFactor), (int)(34 * jukebox.heightFactor)), Color.White);
                }
                else if (endSelection == END_EXIT)
                {
                    spriteBatch.Draw(playNewNormalTexture, new Rectangle((int)(720 * jukebox.widthFactor), (int)(550 * jukebox.heightFactor), (int)(471 * jukebox.widthFactor), (int)(36 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(quitHighlightTexture, new Rectangle((int)(740 * jukebox.widthFactor), (int)(650 * jukebox.heightFactor), (int)(413 * jukebox.widthFactor), (int)(34 * jukebox.heightFactor)), Color.White);
                }







                // Clamping here also changes the stored score before it can reach the table.
                if (score < 0)
                    score = 0;

                // Digits are drawn from the ones place leftward, 50 apart, starting at 310 + 25 ×
                // digitCount. This centres the number near x 365 at any length; for example, 1234
                // puts its digits at 260, 310, 360 and 410. A score below 1 draws a single 0 at
                // 335, which is also centred at 365.
                int scoreCopy = (int)score;
                int iter = 0;
                int digitCount = (int)(Math.Floor(Math.Log10(score))+1);
                if (scoreCopy < 1)
                    spriteBatch.Draw(scoreTexture[0], new Rectangle((int)(335 * jukebox.widthFactor), (int)(324 * jukebox.heightFactor), (int)(60 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);
                else
                {
                    while (scoreCopy >= 1)
                    {
                        int digit = scoreCopy % 10;

                        spriteBatch.Draw(scoreTexture[digit], new Rectangle((int)((310 + 25 * digitCount - iter * 50) * jukebox.widthFactor), (int)(324 * jukebox.heightFactor), (int)(60 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);
                        
                        iter++;
                        scoreCopy = scoreCopy / 10;
                    }
                }

                
                if (newHighScore)
                {
                    spriteBatch.Draw(gui_ES_newHiScoreTexture, new Rectangle((int)(93 * jukebox.widthFactor), (int)(455 * jukebox.heightFactor), (int)(555 * jukebox.widthFactor), (int)(48 * jukebox.heightFactor)), Color.White);

                    // The selection box sits over the letter being edited, 70 units per letter
                    // from x 255.
                    if (!checkedIn)
                        spriteBatch.Draw(gui_ES_boxTexture, new Rectangle((int)((255 + 70 * currentInitial) * jukebox.widthFactor), (int)(557 * jukebox.heightFactor), (int)(70 * jukebox.widthFactor), (int)(85 * jukebox.heightFactor)), Color.White);
                }

                spriteBatch.End();



                Font.Begin();

                
                
                
                // The end screen reuses the folder marquee state to scroll the song's name, with
                // the path removed inside a folder.
                string file = fileList[currentFile];
                if (currentDirectory != null)
                {
                    int fileIndex = file.LastIndexOf(Path.DirectorySeparatorChar);
                    if (fileIndex < file.Length)
                        file = file.Substring(fileIndex + 1);
                }
                double length = Font.Draw(FontStyle.Text, new Rectangle((int)(102 * jukebox.widthFactor), (int)(130 * jukebox.heightFactor), (int)(546 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), folderScrollOffset, file, new Vector4(1f, 1f, 1f, 1f));

                if (folderScrollPauseTimer > 0.0)
                    folderScrollPauseTimer -= gameTime.ElapsedGameTime.TotalSeconds;
                else if (length > 0.0 && folderScrolling == SCROLL_LEFT)
                    folderScrollOffset += SCROLL_CONSTANT * gameTime.ElapsedGameTime.TotalSeconds;
                else if (length <= 0.0 && folderScrolling == SCROLL_LEFT)
                {
                    folderScrollPauseTimer = SCROLL_PAUSE;
                    folderScrolling = SCROLL_RIGHT;
                }
                else if (folderScrollOffset > 0.0 && folderScrolling == SCROLL_RIGHT)
                    folderScrollOffset -= SCROLL_CONSTANT * gameTime.ElapsedGameTime.TotalSeconds;
                else if (folderScrollOffset <= 0.0 && folderScrolling == SCROLL_RIGHT)
                {
                    folderScrollOffset = 0.0;
                    folderScrollPauseTimer = SCROLL_PAUSE;
                    folderScrolling = SCROLL_LEFT;
                }





                // Each initial is centred on x 290, 360 or 430 using its glyph width at height 75.
                // Confirmed initials are drawn red, and initials still being edited are drawn
                // black.
                if (newHighScore && checkedIn)
                {
                    double width1 = Font.GetCharWidth(75.0, (char)initials[0]);
                    double width2 = Font.GetCharWidth(75.0, (char)initials[1]);
                    double width3 = Font.GetCharWidth(75.0, (char)initials[2]);

                    Font.Draw(FontStyle.Text, new Rectangle((int)((290 - width1 / 2) * jukebox.widthFactor), (int)(562 * jukebox.heightFactor), (int)(width1 * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0.0, ((char)initials[0]) + "", new Vector4(1f, 0f, 0f, 1f));
                    Font.Draw(FontStyle.Text, new Rectangle((int)((360 - width2 / 2) * jukebox.widthFactor), (int)(562 * jukebox.heightFactor), (int)(width2 * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0.0, ((char)initials[1]) + "", new Vector4(1f, 0f, 0f, 1f));
                    Font.Draw(FontStyle.Text, new Rectangle((int)((430 - width3 / 2) * jukebox.widthFactor), (int)(562 * jukebox.heightFactor), (int)(width3 * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0.0, ((char)initials[2]) + "", new Vector4(1f, 0f, 0f, 1f));
                }
                if (newHighScore && !checkedIn)
                {
                    double width1 = Font.GetCharWidth(75.0, (char)initials[0]);
                    double width2 = Font.GetCharWidth(75.0, (char)initials[1]);
                    double width3 = Font.GetCharWidth(75.0, (char)initials[2]);
                    Font.Draw(FontStyle.Text, new Rectangle((int)((290 - width1 / 2) * jukebox.widthFactor), (int)(562 * jukebox.heightFactor), (int)(width1 * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0.0, ((char)initials[0]) + "", new Vector4(0f, 0f, 0f, 1f));
                    Font.Draw(FontStyle.Text, new Rectangle((int)((360 - width2 / 2) * jukebox.widthFactor), (int)(562 * jukebox.heightFactor), (int)(width2 * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0.0, ((char)initials[1]) + "", new Vector4(0f, 0f, 0f, 1f));
                    Font.Draw(FontStyle.Text, new Rectangle((int)((430 - width3 / 2) * jukebox.widthFactor), (int)(562 * jukebox.heightFactor), (int)(width3 * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0.0, ((char)initials[2]) + "", new Vector4(0f, 0f, 0f, 1f));
                }
                Font.End();
            }
            else if (gameMode == HELP_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                // lastMode picks between the title and pause versions of the instructions.
                if (lastMode == START_SCREEN)
                    spriteBatch.Draw(instructionsTitleBGTexture, new Rectangle(0, 0, (int)(1280 * jukebox.widthFactor), (int)(960 * jukebox.heightFactor)), Color.White);
                if (lastMode == PAUSE_SCREEN)
                    spriteBatch.Draw(instructionsPauseBGTexture, new Rectangle(0, 0, (int)(1280 * jukebox.widthFactor), (int)(960 * jukebox.heightFactor)), Color.White);
                spriteBatch.End();
            }
            else if (gameMode == HI_SCORE_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(gui_HSS_baseTexture, new Rectangle(0, 0, (int)(1280 * jukebox.widthFactor), (int)(960 * jukebox.heightFactor)), Color.White);
                spriteBatch.End();

                Font.Begin();

                // Rows are 44 apart from y 259. Each row draws the score, the first three
                // characters of the entry as initials, and the text from index 4 as the song name,
                // which has its own marquee.
                for (int i = 0; i < 10; i++)
                {
                    Font.Draw(FontStyle.Text, new Rectangle((int)(169 * jukebox.widthFactor), (int)((259 + 44 * i) * jukebox.heightFactor), (int)(160 * jukebox.widthFactor), (int)(40 * jukebox.heightFactor)), 0, hiScores[i], new Vector4(0f, 0f, 0f, 1f));
                    Font.Draw(FontStyle.Text, new Rectangle((int)(339 * jukebox.widthFactor), (int)((259 + 44 * i) * jukebox.heightFactor), (int)(100 * jukebox.widthFactor), (int)(40 * jukebox.heightFactor)), 0, hiScoreList[i].Substring(0, 3), new Vector4(0f, 0f, 0f, 1f));

                    double length = Font.Draw(FontStyle.Text, new Rectangle((int)(449 * jukebox.widthFactor), (int)((259 + 44 * i) * jukebox.heightFactor), (int)(380 * jukebox.widthFactor), (int)(40 * jukebox.heightFactor)), hiScoreScrollOffset[i], hiScoreList[i].Substring(4, hiScoreList[i].Length - 4), new Vector4(0f, 0f, 0f, 1f));

                    if (hiScoreScrollPauseTimer[i] > 0.0)
                        hiScoreScrollPauseTimer[i] -= gameTime.ElapsedGameTime.TotalSeconds;
                    else if (length > 0.0 && hiScoreScrolling[i] == SCROLL_LEFT)
                        hiScoreScrollOffset[i] += SCROLL_CONSTANT * gameTime.ElapsedGameTime.TotalSeconds;
                    else if (length <= 0.0 && hiScoreScrolling[i] == SCROLL_LEFT)
                    {
                        hiScoreScrollPauseTimer[i] = SCROLL_PAUSE;
                        hiScoreScrolling[i] = SCROLL_RIGHT;
                    }
                    else if (hiScoreScrollOffset[i] > 0.0 && hiScoreScrolling[i] == SCROLL_RIGHT)
                        hiScoreScrollOffset[i] -= SCROLL_CONSTANT * gameTime.ElapsedGameTime.TotalSeconds;
                    else if (hiScoreScrollOffset[i] <= 0.0 && hiScoreScrolling[i] == SCROLL_RIGHT)
                    {
                        hiScoreScrollOffset[i] = 0.0;
                        hiScoreScrollPauseTimer[i] = SCROLL_PAUSE;
                        hiScoreScrolling[i] = SCROLL_LEFT;
                    }
                }

                Font.End();
            }
            else if (gameMode == CREDIT_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(creditScreenBGTexture, new Rectangle(0, 0, (int)(1280 * jukebox.widthFactor), (int)(960 * jukebox.heightFactor)), Color.White);
                spriteBatch.End();
            }

            // Runs after the mode branch, so the pause panel and its buttons cover the play scene
            // drawn above. The overlay rules match the start screen, at the panel's smaller sizes.
            if (gameMode == PAUSE_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(pauseBGTexture, new Rectangle((int)(230 * jukebox.widthFactor), (int)(129 * jukebox.heightFactor), (int)(821 * jukebox.widthFactor), (int)(702 * jukebox.heightFactor)), Color.White);
                if (exitSelection == EXIT_YES)
                {
                    spriteBatch.Draw(youSureBG3Texture, new Rectangle((int)(230 * jukebox.widthFactor), (int)(129 * jukebox.heightFactor), (int)(821 * jukebox.widthFactor), (int)(702 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(noNormalTexture, new Rectangle((int)(596 * jukebox.widthFactor), (int)(562 * jukebox.heightFactor), (int)(89 * jukebox.widthFactor), (int)(57 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(yesHighlightTexture, new Rectangle((int)(580 * jukebox.widthFactor), (int)(450 * jukebox.heightFactor), (int)(125 * jukebox.widthFactor), (int)(58 * jukebox.heightFactor)), Color.White);
                }
                else if (exitSelection == EXIT_NO)
                {
                    spriteBatch.Draw(youSureBG3Texture, new Rectangle((int)(230 * jukebox.widthFactor), (int)(129 * jukebox.heightFactor), (int)(821 * jukebox.widthFactor), (int)(702 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(noHighlightTexture, new Rectangle((int)(596 * jukebox.widthFactor), (int)(562 * jukebox.heightFactor), (int)(89 * jukebox.widthFactor), (int)(57 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(yesNormalTexture, new Rectangle((int)(580 * jukebox.widthFactor), (int)(450 * jukebox.heightFactor), (int)(125 * jukebox.widthFactor), (int)(58 * jukebox.heightFactor)), Color.White);
                }
                else if (pauseSelection == PAUSE_PLAY)
                {
                    spriteBatch.Draw(resumeHighlightTexture, new Rectangle((int)(335 * jukebox.widthFactor), (int)(308 * jukebox.heightFactor), (int)(541 * jukebox.widthFactor), (int)(59 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(instructionsNormalTexture, new Rectangle((int)(355 * jukebox.widthFactor), (int)(397 * jukebox.heightFactor), (int)(536 * jukebox.widthFactor), (int)(58 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(loadNewNormalTexture, new Rectangle((int)(335 * jukebox.widthFactor), (int)(486 * jukebox.heightFactor), (int)(633 * jukebox.widthFactor), (int)(58 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(exitGameNormalTexture, new Rectangle((int)(375 * jukebox.widthFactor), (int)(575 * jukebox.heightFactor), (int)(458 * jukebox.widthFactor), (int)(57 * jukebox.heightFactor)), Color.White);
                }
                else if (pauseSelection == PAUSE_HELP)
                {
                    spriteBatch.Draw(resumeNormalTexture, new Rectangle((int)(335 * jukebox.widthFactor), (int)(308 * jukebox.heightFactor), (int)(541 * jukebox.widthFactor), (int)(59 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(instructionsHighlightTexture, new Rectangle((int)(355 * jukebox.widthFactor), (int)(397 * jukebox.heightFactor), (int)(536 * jukebox.widthFactor), (int)(58 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(loadNewNormalTexture, new Rectangle((int)(335 * jukebox.widthFactor), (int)(486 * jukebox.heightFactor), (int)(633 * jukebox.widthFactor), (int)(58 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(exitGameNormalTexture, new Rectangle((int)(375 * jukebox.widthFactor), (int)(575 * jukebox.heightFactor), (int)(458 * jukebox.widthFactor), (int)(57 * jukebox.heightFactor)), Color.White);
                }
                else if (pauseSelection == PAUSE_LOAD)
                {
                    spriteBatch.Draw(resumeNormalTexture, new Rectangle((int)(335 * jukebox.widthFactor), (int)(308 * jukebox.heightFactor), (int)(541 * jukebox.widthFactor), (int)(59 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(instructionsNormalTexture, new Rectangle((int)(355 * jukebox.widthFactor), (int)(397 * jukebox.heightFactor), (int)(536 * jukebox.widthFactor), (int)(58 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(loadNewHighlightTexture, new Rectangle((int)(335 * jukebox.widthFactor), (int)(486 * jukebox.heightFactor), (int)(633 * jukebox.widthFactor), (int)(58 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(exitGameNormalTexture, new Rectangle((int)(375 * jukebox.widthFactor), (int)(575 * jukebox.heightFactor), (int)(458 * jukebox.widthFactor), (int)(57 * jukebox.heightFactor)), Color.White);
                }
                else if (pauseSelection == PAUSE_EXIT)
                {
                    spriteBatch.Draw(resumeNormalTexture, new Rectangle((int)(335 * jukebox.widthFactor), (int)(308 * jukebox.heightFactor), (int)(541 * jukebox.widthFactor), (int)(59 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(instructionsNormalTexture, new Rectangle((int)(355 * jukebox.widthFactor), (int)(397 * jukebox.heightFactor), (int)(536 * jukebox.widthFactor), (int)(58 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(loadNewNormalTexture, new Rectangle((int)(335 * jukebox.widthFactor), (int)(486 * jukebox.heightFactor), (int)(633 * jukebox.widthFactor), (int)(58 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(exitGameHighlightTexture, new Rectangle((int)(375 * jukebox.widthFactor), (int)(575 * jukebox.heightFactor), (int)(458 * jukebox.widthFactor), (int)(57 * jukebox.heightFactor)), Color.White);
                }
                spriteBatch.End();
            }
        }

        /// <summary>
        /// ratio is the fraction of the song remaining, 1 at the start and 0 at the end. Star
        /// layers fade in as the song runs out, and the blue sky, whose alpha is 255 × ratio, fades
        /// away. Each star layer's alpha also follows the audio object's normalized value for one
        /// channel; for example, 0.8 halfway through gives 255 × 0.8 × 0.5 = 102.
        /// </summary>
        protected void DrawBackground()
        {
            double ratio = jukebox.audioObject.TimeRemaining() / jukebox.audioObject.TotalTime();

            byte starAlpha1 = (byte)(255 * Math.Pow(jukebox.audioObject.GetChannelNormalizedZScore(4), 1.0) * (1.0 - ratio));
            byte starAlpha2 = (byte)(255 * Math.Pow(jukebox.audioObject.GetChannelNormalizedZScore(128), 1.0) * (1.0 - ratio));
            byte starAlpha3 = (byte)(255 * Math.Pow(jukebox.audioObject.GetChannelNormalizedZScore(384), 1.0) * (1.0 - ratio));

            // The three tiles use the three alphas in rotated order, so neighbouring tiles pulse
            // differently. Every tile is drawn one unit wider, so it overlaps its right neighbour
            // by that unit.
            spriteBatch.Draw(star1Texture, new Rectangle((int)(bg1.x*jukebox.widthFactor), (int)(bg1.y*jukebox.heightFactor), (int)((bg1.width+1) * jukebox.widthFactor), (int)(bg1.height*jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, starAlpha1));
            spriteBatch.Draw(star2Texture, new Rectangle((int)(bg1.x * jukebox.widthFactor), (int)(bg1.y * jukebox.heightFactor), (int)((bg1.width + 1) * jukebox.widthFactor), (int)(bg1.height * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, starAlpha2));
            spriteBatch.Draw(star3Texture, new Rectangle((int)(bg1.x * jukebox.widthFactor), (int)(bg1.y * jukebox.heightFactor), (int)((bg1.width + 1) * jukebox.widthFactor), (int)(bg1.height * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, starAlpha3));

            spriteBatch.Draw(star1Texture, new Rectangle((int)(bg2.x * jukebox.widthFactor), (int)(bg2.y * jukebox.heightFactor), (int)((bg2.width + 1) * jukebox.widthFactor), (int)(bg2.height * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, starAlpha2));
            spriteBatch.Draw(star2Texture, new Rectangle((int)(bg2.x * jukebox.widthFactor), (int)(bg2.y * jukebox.heightFactor), (int)((bg2.width + 1) * jukebox.widthFactor), (int)(bg2.height * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, starAlpha3));
            spriteBatch.Draw(star3Texture, new Rectangle((int)(bg2.x * jukebox.widthFactor), (int)(bg2.y * jukebox.heightFactor), (int)((bg2.width + 1) * jukebox.widthFactor), (int)(bg2.height * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, starAlpha1));

            spriteBatch.Draw(star1Texture, new Rectangle((int)(bg3.x * jukebox.widthFactor), (int)(bg3.y * jukebox.heightFactor), (int)((bg3.width + 1) * jukebox.widthFactor), (int)(bg3.height * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, starAlpha3));
            spriteBatch.Draw(star2Texture, new Rectangle((int)(bg3.x * jukebox.widthFactor), (int)(bg3.y * jukebox.heightFactor), (int)((bg3.width + 1) * jukebox.widthFactor), (int)(bg3.height * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, starAlpha1));
            spriteBatch.Draw(star3Texture, new Rectangle((int)(bg3.x * jukebox.widthFactor), (int)(bg3.y * jukebox.heightFactor), (int)((bg3.width + 1) * jukebox.widthFactor), (int)(bg3.height * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, starAlpha2));


            // The sky is drawn over the stars and full-screen; it does not scroll.
            byte skyAlpha = (byte)(255 * ratio);

            spriteBatch.Draw(blueSkyTexture, new Rectangle(0, 0, (int)(1280 * jukebox.widthFactor), (int)(960 * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, skyAlpha));

            

            // The castle layer is opaque on top of the sky, and the small clouds follow, so both
            // sit behind the wave.
            spriteBatch.Draw(castleTexture, new Rectangle((int)(bg1.x * jukebox.widthFactor), (int)(bg1.y * jukebox.heightFactor), (int)((bg1.width + 1) * jukebox.widthFactor), (int)(bg1.height * jukebox.heightFactor)), Color.White);
            spriteBatch.Draw(castleTexture, new Rectangle((int)(bg2.x * jukebox.widthFactor), (int)(bg2.y * jukebox.heightFactor), (int)((bg2.width + 1) * jukebox.widthFactor), (int)(bg2.height * jukebox.heightFactor)), Color.White);
            spriteBatch.Draw(castleTexture, new Rectangle((int)(bg3.x * jukebox.widthFactor), (int)(bg3.y * jukebox.heightFactor), (int)((bg3.width + 1) * jukebox.widthFactor), (int)(bg3.height * jukebox.heightFactor)), Color.White);

            

            for (int i = 0; i < MAX_SMALL_CLOUDS; i++)
            {
                spriteBatch.Draw(smallCloudTexture, new Rectangle((int)(smallCloud[i].x * jukebox.widthFactor), (int)(smallCloud[i].y * jukebox.heightFactor), (int)(smallCloud[i].width * jukebox.widthFactor), (int)(smallCloud[i].height * jukebox.heightFactor)), null, Color.White, (float)smallCloud[i].rotation, new Vector2(), SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Only live clovers are drawn. Each clover's type picks its texture, and it rotates about
        /// its top-left corner.
        /// </summary>
        protected void DrawClovers()
        {
            for (int i = 0; i < numClovers; i++)
            {
                spriteBatch.Draw(cloverTexture[Clover[i].type], new Rectangle((int)(Clover[i].x * jukebox.widthFactor), (int)(Clover[i].y * jukebox.heightFactor), (int)(Clover[i].width * jukebox.widthFactor), (int)(Clover[i].height * jukebox.heightFactor)), null, Color.White, (float)Clover[i].rotation, new Vector2(), SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// The scaled width and height are rounded up, so 3-unit columns scaled down to fractional
        /// sizes still touch and leave no gaps.
        /// </summary>
        protected void DrawWave()
        {
            for (int i = 0; i < wave.Length; i++)
                spriteBatch.Draw(rainbowStick, new Rectangle((int)(wave[i].x * jukebox.widthFactor), (int)(wave[i].y * jukebox.heightFactor), (int)(Math.Ceiling(wave[i].width * jukebox.widthFactor)), (int)(Math.Ceiling(wave[i].height * jukebox.heightFactor))), Color.White);
        }

        /// <summary>
        /// The rider is mirrored while facing backward, spin between π/2 and 3π/2. It rotates about
        /// the top-left corner, matching the x and y that UpdateAvatar computed for that origin.
        /// </summary>
        protected void DrawAvatar()
        {
            if (spin >= Math.PI * .5 && spin < Math.PI * 1.5)
                spriteBatch.Draw(avatarTexture[avatar.type, avatar.currentFrame], new Rectangle((int)(avatar.x * jukebox.widthFactor), (int)(avatar.y * jukebox.heightFactor), (int)(avatar.width * jukebox.widthFactor), (int)(avatar.height * jukebox.heightFactor)), null, Color.White, (float)avatar.rotation, new Vector2(), SpriteEffects.FlipHorizontally, 0);
            else
                spriteBatch.Draw(avatarTexture[avatar.type, avatar.currentFrame], new Rectangle((int)(avatar.x * jukebox.widthFactor), (int)(avatar.y * jukebox.heightFactor), (int)(avatar.width * jukebox.widthFactor), (int)(avatar.height * jukebox.heightFactor)), null, Color.White, (float)avatar.rotation, new Vector2(), SpriteEffects.None, 0);
        }

        protected void DrawForeground()
        {
            for (int i = 0; i < MAX_LARGE_CLOUDS; i++)
            {
                spriteBatch.Draw(largeCloudTexture, new Rectangle((int)(largeCloud[i].x * jukebox.widthFactor), (int)(largeCloud[i].y * jukebox.heightFactor), (int)(largeCloud[i].width * jukebox.widthFactor), (int)(largeCloud[i].height * jukebox.heightFactor)), null, Color.White, (float)largeCloud[i].rotation, new Vector2(), SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Draws the dashboard and its labels, then the score digits from the ones place leftward,
        /// 25 apart with the ones digit at x 260. A score below 1 draws no digits.
        /// </summary>
        protected void DrawScore()
        {
            int scoreCopy = (int)(score);
            int iter = 0;

            spriteBatch.Draw(scoreBackgroundTexture, new Rectangle(0, 0, (int)(350 * jukebox.widthFactor), (int)(253 * jukebox.heightFactor)), Color.White);
            spriteBatch.Draw(scoreTextTexture, new Rectangle((int)(30 * jukebox.widthFactor), (int)(40 * jukebox.heightFactor), (int)(125 * jukebox.widthFactor), (int)(94 * jukebox.heightFactor)), Color.White);
            spriteBatch.Draw(timeTextTexture, new Rectangle((int)(30 * jukebox.widthFactor), (int)(100 * jukebox.heightFactor), (int)(125 * jukebox.widthFactor), (int)(94 * jukebox.heightFactor)), Color.White);

            while (scoreCopy >= 1)
            {
                int digit = scoreCopy % 10;

                spriteBatch.Draw(scoreTexture[digit], new Rectangle((int)((260-25*iter) * jukebox.widthFactor), (int)(65 * jukebox.heightFactor), (int)(35 * jukebox.widthFactor), (int)(35 * jukebox.heightFactor)), Color.White);

                iter++;
                scoreCopy = scoreCopy / 10;
            }
        }

        /// <summary>
        /// Shows the last trick's points in a cloud above the rider that tracks it through the
        /// zoom. Alpha is 255 × min(1, time left), so it is opaque until the final second; for
        /// example, 0.5 s left gives 127.
        /// </summary>
        protected void DrawTrickScore()
        {
            int scoreCopy = (int)(trickScore);
            int iter = 1;

            if (timeToDisplayTrickScore <= 0)
                return;

            double ratio = timeToDisplayTrickScore / FADE_TRICK_SCORE_TIME;
            if (ratio > 1.0)
                ratio = 1.0;

            int scoreX = (int)(avatar.baseX * zoomScale - screenZoomXOffset);
            int scoreY = (int)(avatar.baseY * zoomScale - screenZoomYOffset);
            spriteBatch.Draw(scoreCloudTexture, new Rectangle((int)((scoreX - 63 * zoomScale) * jukebox.widthFactor), (int)((scoreY - (int)(150 * zoomScale)) * jukebox.heightFactor), (int)(125 * zoomScale * jukebox.widthFactor), (int)(90 * zoomScale * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, (byte)(255 * ratio)));
            // The digit for iteration k, starting at 1, sits at scoreX + (10 × digitCount - 20k) ×
            // zoomScale. For any digit count this centres the number on the rider's screen x.
            int digitCount = (int)(Math.Floor(Math.Log10(scoreCopy)) + 1);
            while (scoreCopy >= 1)
            {
                int digit = scoreCopy % 10;

                spriteBatch.Draw(scoreTexture[digit], new Rectangle((int)((scoreX + (digitCount * 10 - 20 * iter) * zoomScale) * jukebox.widthFactor), (int)((scoreY - 115 * zoomScale) * jukebox.heightFactor), (int)(20 * zoomScale * jukebox.widthFactor), (int)(20 * zoomScale * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, (byte)(255 * ratio)));

                iter++;
                scoreCopy = scoreCopy / 10;
            }
        }

        /// <summary>
        /// The light is green inside ±45° of upright, the same range the landing test uses, and red
        /// otherwise. It turns with the rider: rotating the corner offset (-75, -75) about the
        /// ring's centre (1175, 125) keeps the 150×150 light spinning on the spot inside the ring
        /// drawn at (1100, 50).
        /// </summary>
        protected void DrawTilt()
        {

            int textureNumber = 0;
            if ((avatar.rotation * 180.0 / Math.PI) < 45 && (avatar.rotation * 180.0 / Math.PI) > -45)
                textureNumber = 0;
            else
                textureNumber = 1;

            double dx = -75;
            double dy = -75;

            double sine = Math.Sin(avatar.rotation);
            double cosine = Math.Cos(avatar.rotation);

            double lightX = (int)(1175 + (dx * cosine - dy * sine));
            double lightY = (int)(125 + (dy * cosine + dx * sine));

            spriteBatch.Draw(innerTiltTexture[textureNumber], new Rectangle((int)(lightX * jukebox.widthFactor), (int)(lightY * jukebox.heightFactor), (int)(150 * jukebox.widthFactor), (int)(150 * jukebox.heightFactor)), null, Color.White, (float)avatar.rotation, new Vector2(), SpriteEffects.None, 0);
            spriteBatch.Draw(outerTiltTexture, new Rectangle((int)(1100 * jukebox.widthFactor), (int)(50 * jukebox.heightFactor), (int)(150 * jukebox.widthFactor), (int)(150 * jukebox.heightFactor)), Color.White);
        }

        /// <summary>
        /// Shows the song's remaining time as minutes and two-digit seconds, with negative values
        /// shown as 0; for example, 125 seconds reads 2:05. The tens-of-minutes digit is drawn only
        /// from ten minutes up.
        /// </summary>
        protected void DrawTime()
        {
            int timeRemaining = (int)jukebox.audioObject.TimeRemaining();
            if (timeRemaining < 0)
            {
                timeRemaining = 0;
            }
            int minutes = timeRemaining / 60;
            timeRemaining = timeRemaining % 60;

            if (minutes / 10 > 0)
            {
                spriteBatch.Draw(scoreTexture[minutes / 10], new Rectangle((int)(160 * jukebox.widthFactor), (int)(125 * jukebox.heightFactor), (int)(35 * jukebox.widthFactor), (int)(35 * jukebox.heightFactor)), Color.White);
            }
            spriteBatch.Draw(scoreTexture[minutes % 10], new Rectangle((int)(185 * jukebox.widthFactor), (int)(125 * jukebox.heightFactor), (int)(35 * jukebox.widthFactor), (int)(35 * jukebox.heightFactor)), Color.White);
            spriteBatch.Draw(colonTexture, new Rectangle((int)(210 * jukebox.widthFactor), (int)(125 * jukebox.heightFactor), (int)(35 * jukebox.widthFactor), (int)(35 * jukebox.heightFactor)), Color.White);
            spriteBatch.Draw(scoreTexture[timeRemaining / 10], new Rectangle((int)(235 * jukebox.widthFactor), (int)(125 * jukebox.heightFactor), (int)(35 * jukebox.widthFactor), (int)(35 * jukebox.heightFactor)), Color.White);
            spriteBatch.Draw(scoreTexture[timeRemaining % 10], new Rectangle((int)(260 * jukebox.widthFactor), (int)(125 * jukebox.heightFactor), (int)(35 * jukebox.widthFactor), (int)(35 * jukebox.heightFactor)), Color.White);
        }
    }
}
