/*
 * Runs a music-driven surfing game inside a host launcher, from menus through a timed round to a
 * ten-entry high-score table. Update is a state machine keyed on gameMode. During GAME_PLAY it
 * derives a zoom from the avatar's height, then updates background, wave, avatar, foreground and
 * clovers in that order, since later steps read what earlier ones wrote. The wave's shape comes
 * from the launcher's live audio object, whose stream is begun, paused and ended as modes change.
 * Draw renders the same shared state on a 1280×960 layout scaled by the launcher's factors.
 * Initialize must precede Update, LoadGraphicsContent must precede Draw, and OnExiting saves the
 * scores that Initialize loads.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Jukebox
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class RainbowSurferLiveGame
    {
        /// <summary>
        /// Host object. It supplies audioObjectLive (streaming, wave samples, z-scores), Reset()
        /// for leaving the game, and widthFactor/heightFactor. Every Draw call multiplies its
        /// 1280×960 layout coordinates by these factors to reach screen pixels.
        /// </summary>
        private Launcher jukebox;

        /// <summary>
        /// Shared by cloud placement, clover kinds and the Encrypt digit choice.
        /// </summary>
        private Random RandomClass = new Random();

        /// <summary>
        /// Created at the end of LoadGraphicsContent. Each Draw branch opens and closes its own
        /// Begin/End pair on it, so Draw can only run after graphics content is loaded.
        /// </summary>
        private SpriteBatch spriteBatch;

        /// <summary>
        /// One glyph texture per decimal digit. scoreTexture[d] is the image for digit d, so
        /// DrawScore, DrawTime, DrawTrickScore and the end screen index it directly with a value
        /// from 0 to 9.
        /// </summary>
        private const int SCORE_FRAMES = 10;

        /// <summary>
        /// Allocated here and allocated again in LoadGraphicsContent before it is filled, so only
        /// the second array ever holds textures.
        /// </summary>
        private Texture2D[] scoreTexture = new Texture2D[SCORE_FRAMES];
        private Texture2D scoreTextTexture;
        private Texture2D timeTextTexture;
        private Texture2D scoreBackgroundTexture;
        private Texture2D colonTexture;

        private Texture2D scoreCloudTexture;

        private Texture2D outerTiltTexture;
        /// <summary>
        /// Index 0 is drawn while the avatar's tilt is within ±45 degrees and index 1 otherwise.
        /// This is the same test that decides between scoring and wrecking on landing.
        /// </summary>
        private Texture2D[] innerTiltTexture = new Texture2D[2];

        private Texture2D largeCloudTexture;
        private Texture2D smallCloudTexture;
        /// <summary>
        /// Indexed by a clover's type field, so the BRONZE, SILVER and GOLD constants (0, 1, 2)
        /// must stay within this array's three slots.
        /// </summary>
        private Texture2D[] cloverTexture = new Texture2D[3];
        private Texture2D castleTexture;
        private Texture2D star1Texture;
        private Texture2D star2Texture;
        private Texture2D star3Texture;
        /// <summary>
        /// Drawn over the star layers with an alpha that follows the remaining round time, so it
        /// fades out as the round runs down.
        /// </summary>
        private Texture2D blueSkyTexture;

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
        /// Seconds since the last accepted stick step. The start menu, the pause menu and the
        /// initials entry all share it as a repeat limiter. Each accepted step resets it to 0 and
        /// the next step must wait until it reaches scrollLimitOuter (0.2 s), so holding the stick
        /// moves at most five entries a second.
        /// </summary>
        private double timeSinceLastScroll = 0;

        /// <summary>
        /// Three 1536-unit-wide background tiles placed side by side. UpdateBackground scrolls them
        /// and wraps each one past the others, so together they form an endless strip.
        /// </summary>
        private Sprite bg1;
        private Sprite bg2;
        private Sprite bg3;

        /// <summary>
        /// Vertical columns of the wave, each WAVE_WIDTH units wide and laid edge to edge across
        /// the 1280-unit width. Initialize sizes the array and sets x and width. UpdateWave
        /// rewrites baseY, y and height every frame.
        /// </summary>
        private Sprite[] wave;

        /// <summary>
        /// A one-pixel texture that DrawWave stretches to each wave column's rectangle.
        /// </summary>
        private Texture2D rainbowStick;

        /// <summary>
        /// Crest limits that UpdateWave sets every frame to 576 and 864. Smaller y is higher on
        /// screen, so minHeight is the highest point a column can reach. UpdateAvatar uses both
        /// limits to turn the crest under the avatar into takeOffHeight.
        /// </summary>
        private int minHeight;
        private int maxHeight;

        private Sprite avatar; // current frame
        private Texture2D[,] avatarTexture; // [type][frame]

        // predictions
        private double xDiff;
        /// <summary>
        /// Launch velocity in units per update, captured while the avatar is on the wave. In the
        /// air, xDiff is added to xPos each update and yDiff is subtracted from yPos after gravity
        /// lowers it. Positive yDiff therefore moves the avatar up.
        /// </summary>
        private double yDiff;
        /// <summary>
        /// Running air position. UpdateAvatar copies it into avatar.baseX/baseY every airborne or
        /// wrecking update, so the jump follows these doubles rather than the clamped base
        /// position.
        /// </summary>
        private double xPos;
        private double yPos;
        /// <summary>
        /// Height of the take-off crest, 0 at y 864 and 1 at y 576. The gravity step in
        /// UpdateAvatar scales with it.
        /// </summary>
        private double takeOffHeight;

        /// <summary>
        /// Counts down from WRECK_TIME while isWrecking is set. Once it drops below zero the wreck
        /// ends and steering resumes.
        /// </summary>
        private double wreckTimer;

        /// <summary>
        /// Running total of landed trick scores. It is a double, truncated to int for display and
        /// for the high-score table.
        /// </summary>
        private double score = 0;

        /// <summary>
        /// Trick multipliers. spin_flip grows while airborne from spin and tilt, trickLength grows
        /// while a trick button is held, and cloverGrab is multiplied in as well. All three are
        /// reset on every landing from a non-SWIM type.
        /// </summary>
        private double spin_flip = 1;
        private double trickLength = 1;
        private int cloverGrab = 0;

        /// <summary>
        /// Score of the most recent scoring landing. DrawTrickScore shows it above the avatar while
        /// timeToDisplayTrickScore is positive.
        /// </summary>
        private double trickScore = 0;

        /// <summary>
        /// Seconds left in the round. GAME_START sets it to TIME_TO_STREAM and GAME_PLAY subtracts
        /// elapsed time. The round ends at the first update where it is negative while the avatar
        /// is on the wave.
        /// </summary>
        private double timer = 0;

        /// <summary>
        /// Current screen, one of the mode constants below. lastMode records whether the help
        /// screen was opened from the start screen or the pause screen, so leaving help and
        /// choosing its background both follow it.
        /// </summary>
        private int gameMode = START_SCREEN;
        private int lastMode = START_SCREEN;

        /// <summary>
        /// Highlighted entry on each menu. The start menu stops at its ends, the pause menu wraps
        /// around, and exitSelection is EXIT_HIDE unless the quit confirmation is open.
        /// </summary>
        private int startSelection = START_PLAY;
        private int pauseSelection = PAUSE_PLAY;
        private int exitSelection = EXIT_HIDE;
        private int endSelection = END_PLAY;

        /// <summary>
        /// Minimum seconds between accepted stick steps in the menus and in initials entry.
        /// </summary>
        private double scrollLimitOuter = 0.2;
        private double scrollLimitInner = 0.8;

        /// <summary>
        /// Animation rate base. A new avatar frame is shown every 2 / FPS seconds, which is 1/6 s
        /// at 12.
        /// </summary>
        private double FPS = 12.0;

        /// <summary>
        /// Per-row scroll state for the high-score screen. All ten rows are reset to SCROLL_LEFT,
        /// offset 0 and a SCROLL_PAUSE wait whenever that screen is entered from the start menu.
        /// </summary>
        private int[] hiScoreScrolling = new int[10];
        private double[] hiScoreScrollOffset = new double[10];
        private double[] hiScoreScrollPauseTimer = new double[10];

        /// <summary>
        /// The table holds ten entries ordered from highest score at index 0 to lowest at index 9.
        /// The two arrays stay in step: hiScoreList[i] holds the three initials for hiScores[i].
        /// </summary>
        private string[] hiScoreList = new string[10];
        private int[] hiScores = new int[10];

        /// <summary>
        /// Initials entry state. initials holds three ASCII codes kept between 65 and 90 ('A' to
        /// 'Z'). currentInitial is the slot being edited (0 to 2). checkedIn becomes true once all
        /// three are confirmed.
        /// </summary>
        private bool newHighScore = false;
        private int currentInitial = 0;
        private int[] initials = new int[3];
        private bool checkedIn = false;

        /// <summary>
        /// Count of live clovers. DrawClovers draws only Clover[0] to Clover[numClovers - 1], so
        /// active clovers must be kept packed at the front of the array.
        /// </summary>
        private int numClovers = 0;
        private double timeSinceLastCloverSpawn = 0;

        private double lastHermite = 0;

        private Sprite[] Clover = new Sprite[MAX_CLOVERS];
        private Sprite[] largeCloud = new Sprite[MAX_LARGE_CLOUDS];
        private Sprite[] smallCloud = new Sprite[MAX_SMALL_CLOUDS];
        /// <summary>
        /// Frame counts for SWIM, JUMP, TSUNAMI, SUPERMAN, CORDOVA and LAZY in that order. Their
        /// largest value, 8, must not exceed the second dimension of avatarTexture, and
        /// UpdateAvatar wraps currentFrame at the count for the current type.
        /// </summary>
        private int[] TOTAL_AVATAR_FRAMES = { 3, 6, 6, 8, 7, 4 };

        /// <summary>
        /// Turning angle in radians, pulled back into [0, 2π) each update. The avatar's drawn width
        /// follows |cos(spin)|, and DrawAvatar mirrors the sprite while spin lies in [π/2, 3π/2).
        /// </summary>
        private double spin = 0;

        /// <summary>
        /// Set by UpdateAvatar to 160 − baseY whenever the avatar is above y 160, and to 0
        /// otherwise. Cloud positions add it, scaled by their parallax factor, so clouds slide down
        /// as the avatar jumps high.
        /// </summary>
        private int screenJumpOffset = 0;

        /// <summary>
        /// Zoom state recomputed each GAME_PLAY update. zoomScale runs from 1 to MAX_ZOOM_SCALE,
        /// and the two offsets are the screen shift that keeps the zoomed view centred toward the
        /// avatar.
        /// </summary>
        private int screenZoomXOffset = 0;
        private int screenZoomYOffset = 0;
        private double zoomScale = 1;

        /// <summary>
        /// Recomputed at the start of each UpdateAvatar. Update's round-end check reads it, so a
        /// round never ends while the avatar is in the air.
        /// </summary>
        private bool onTheWave = false;

        /// <summary>
        /// wreckRotation is the total angle the avatar spins through during one wreck. UpdateAvatar
        /// spreads it over WRECK_TIME seconds.
        /// </summary>
        private bool isWrecking = false;
        private double wreckRotation = 0;

        private double timeToDisplayTrickScore = 0;

        /// <summary>
        /// Screen modes stored in gameMode and lastMode. No mode uses the value 1.
        /// </summary>
        private const int START_SCREEN = 0;
        private const int GAME_PLAY = 2;
        private const int END_SCREEN = 3;
        private const int PAUSE_SCREEN = 4;
        private const int GAME_START = 5;
        private const int HELP_SCREEN = 6;
        private const int CREDIT_SCREEN = 7;
        private const int HI_SCORE_SCREEN = 8;

        private const int NUM_START_SELECTIONS = 5;
        private const int START_PLAY = 0;
        private const int START_HELP = 1;
        private const int START_HI_SCORES = 2;
        private const int START_CREDITS = 3;
        private const int START_EXIT = 4;

        private const int NUM_PAUSE_SELECTIONS = 4;
        private const int PAUSE_PLAY = 0;
        private const int PAUSE_HELP = 1;
        private const int PAUSE_LOAD = 2;
        private const int PAUSE_EXIT = 3;

        /// <summary>
        /// Round length in seconds. 300 appears on the timer as 5:00.
        /// </summary>
        private const double TIME_TO_STREAM = 300.0;

        private const int EXIT_HIDE = -1;
        private const int EXIT_NO = 0;
        private const int EXIT_YES = 1;

        private const int END_PLAY = 0;
        private const int END_EXIT = 1;

        private const int SCROLL_LEFT = 0;
        private const int SCROLL_RIGHT = 1;

        private const double SCROLL_PAUSE = 2.0;

        private const int MAX_CLOVERS = 20;
        private const int CLOVER_WIDTH = 50;
        private const int CLOVER_HEIGHT = 50;
        private const int CLOVER_SPEED = 14;

        private const int BRONZE = 0;
        private const int SILVER = 1;
        private const int GOLD = 2;

        private const double TIME_BETWEEN_CLOVER_SPAWNS = 0.5;

        /// <summary>
        /// Parallax factor for the large foreground cloud. Being above 1, it grows and shifts
        /// faster than the world under zoom, so it reads as nearer than the wave. Speeds are in
        /// units per update, not per second.
        /// </summary>
        private const double LARGE_CLOUD_FACTOR = 1.3;
        private const int MAX_LARGE_CLOUDS = 1;
        private const int LARGE_CLOUD_WIDTH = 330;
        private const int LARGE_CLOUD_HEIGHT = 126;
        private const int LARGE_CLOUD_SPEED = 24;

        /// <summary>
        /// Small background clouds use factor 0.7, so under zoom they grow and shift less than the
        /// wave and read as farther away.
        /// </summary>
        private const double SMALL_CLOUD_FACTOR = 0.7;
        private const int MAX_SMALL_CLOUDS = 10;
        private const int SMALL_CLOUD_WIDTH = 128;
        private const int SMALL_CLOUD_HEIGHT = 93;
        private const int SMALL_CLOUD_SPEED = 6;

        /// <summary>
        /// The sky tiles use factor 0.1 and move one unit per update, making them the slowest and
        /// most distant layer.
        /// </summary>
        private const double BG_FACTOR = 0.1;
        private const int BACKGROUND_SPEED = 1;

        /// <summary>
        /// Column width of the wave. Initialize needs ceil(1280 / 3) = 427 columns, and the last
        /// one starts at x 1278.
        /// </summary>
        private const int WAVE_WIDTH = 3;

        /// <summary>
        /// AVATAR_SPEED is the steering distance per update at full stick and also a constant
        /// factor in the trick score. FLIP_SPEED and SPIN_SPEED are degrees per update at full
        /// deflection of the right stick and triggers. MAX_ZOOM_SCALE is 1 plus the 2.5 zoom range
        /// used in Update.
        /// </summary>
        private const int AVATAR_HEIGHT = 100;
        private const int AVATAR_WIDTH = 100;
        private const double AVATAR_SPEED = 10.0;
        private const double MIN_FALL_SPEED = 0.05;
        private const double MAX_FALL_SPEED = 0.40;
        private const double FLIP_SPEED = 6.0;
        private const double SPIN_SPEED = 8.0;
        private const int SWIM = 0;
        private const int JUMP = 1;
        private const int TSUNAMI = 2;
        private const int SUPERMAN = 3;
        private const int CORDOVA = 4;
        private const int LAZY = 5;
        private const double ZOOM_SCALE_SPEED = 0.225;
        private const double MAX_ZOOM_SCALE = 3.5;

        /// <summary>
        /// A wreck lasts this many seconds. During it steering is ignored and the avatar drifts on
        /// its last velocity while spinning.
        /// </summary>
        private const double WRECK_TIME = 1.0;

        /// <summary>
        /// A trick score stays visible for 2 s. DrawTrickScore divides the remaining time by
        /// FADE_TRICK_SCORE_TIME and caps the result at 1, so the score is fully opaque for the
        /// first second and fades out over the last.
        /// </summary>
        private const double DISPLAY_TRICK_SCORE_TIME = 2.0;
        private const double FADE_TRICK_SCORE_TIME = 1.0;

        public RainbowSurferLiveGame(Launcher launcher)
        {
            // Only stores the launcher. Nothing else is set up until Initialize and
            // LoadGraphicsContent run.
            jukebox = launcher;
        }

        /// <summary>
        /// Builds the world geometry and loads the score table. It must run before Update because
        /// the wave array and cloud positions are created here. The score file is read only if it
        /// exists; otherwise a fixed default table is used.
        /// </summary>
        public void Initialize()
        {
            // 1280 / 3 rounded up gives 427 columns, enough for the last column to reach past the
            // right edge at 1281.
            wave = new Sprite[(int)Math.Ceiling(1280.0 / 3.0)];
            for (int i = 0; i < wave.Length; ++i)
            {
                // Array elements are filled field by field. x places columns edge to edge at 0, 3,
                // 6 and so on, and UpdateWave later fills in the vertical fields.
                wave[i].x = i * WAVE_WIDTH;
                wave[i].width = WAVE_WIDTH;
                wave[i].scale = 1.0;
            }

            // Sets the avatar's size and starting pose. GAME_START resets baseX/baseY to 590, 860
            // before each round, so that is the position that counts for play.
            avatar = new Sprite(590, 860);
            avatar.width = AVATAR_WIDTH;
            avatar.height = AVATAR_HEIGHT;
            avatar.scale = 1.0;
            avatar.rotation = 0.0;
            avatar.type = SWIM;

            for (int i = 0; i < MAX_LARGE_CLOUDS; ++i)
            {
                // Spreads clouds evenly across 1280 units, centred in their slots. With one large
                // cloud its baseX is 165. The ten small clouds sit at 64, 192, … 1216. Random.Next
                // excludes its upper bound, so baseY falls in [-960, 959].
                largeCloud[i].baseX = i * (1280 / MAX_LARGE_CLOUDS) + LARGE_CLOUD_WIDTH / 2;
                largeCloud[i].baseY = RandomClass.Next(-960, 960);
                largeCloud[i].scale = 1.0;
            }

            for (int i = 0; i < MAX_SMALL_CLOUDS; ++i)
            {
                smallCloud[i].baseX = i * (1280 / MAX_SMALL_CLOUDS) + SMALL_CLOUD_WIDTH / 2;
                smallCloud[i].baseY = RandomClass.Next(-960, 960);
                smallCloud[i].scale = 1.0;
            }

            for (int i = 0; i < MAX_CLOVERS; ++i)
            {
                Clover[i].scale = 1.0;
            }

            // Three tiles at x −1536, 0 and 1536, each 1536×1152 and lifted 192 units. Their
            // height covers the 960-unit view from y −192 down to 960.
            bg1 = new Sprite(-1536, -192);
            bg1.width = 1536;
            bg1.height = 1152;
            bg2 = new Sprite(0, -192);
            bg2.width = 1536;
            bg2.height = 1152;
            bg3 = new Sprite(1536, -192);
            bg3.width = 1536;
            bg3.height = 1152;

            // The path is relative, so it resolves against the process's current directory. The
            // file holds 20 lines in rank order: the encoded score for an entry, then its encoded
            // initials.
            if (System.IO.File.Exists("RepositoryRSL.xml"))
            {
                System.IO.StreamReader sr = System.IO.File.OpenText("RepositoryRSL.xml");
                for (int i = 0; i < 10; ++i)
                {
                    try
                    {
                        // A score line that decodes to something int.Parse rejects, including a
                        // null from an empty line, leaves that rank at 0 instead of aborting the
                        // load.
                        hiScores[i] = int.Parse((Decrypt(sr.ReadLine())));
                    }
                    catch (System.Exception)
                    {
                        hiScores[i] = 0;
                    }
                    hiScoreList[i] = Decrypt(sr.ReadLine());
                }
                sr.Close();
            }
            else
            {
                // Default table used when no file exists. The scores descend from index 0 to 9, as
                // the insertion in the end screen expects.
                hiScoreList[0] = "JES";
                hiScoreList[1] = "DRW";
                hiScoreList[2] = "BJP";
                hiScoreList[3] = "PAT";
                hiScoreList[4] = "JST";
                hiScoreList[5] = "FRD";
                hiScoreList[6] = "TBD";
                hiScoreList[7] = "DCA";
                hiScoreList[8] = "LMC";
                hiScoreList[9] = "JER";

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
        /// Turns each character into four letters. The character code is split into four base-4
        /// digits, lowest first, and each digit d becomes a random letter between code 98 + 6d and
        /// 98 + 6d + 5. Only the low 8 bits of each code are kept. Because letters are chosen at
        /// random, the same text encodes differently on every save. An empty input returns null.
        /// </summary>
        string Encrypt(string input)
        {
            string newString = null;
            for (int x = 0; x < input.Length; ++x)
            {
                // Takes the single character at position x, so input[x] gives the same value.
                char currentChar = char.Parse(input.Substring(x, 1));

                int ucode = (int)currentChar;
                // Worked example: '7' has code 55 = 0·64 + 3·16 + 1·4 + 3, so c1 = 3, c2 = 1, c3 =
                // 3 and c4 = 0.
                int c1 = ucode % 4;
                int c2 = (ucode / 4) % 4;
                int c3 = (ucode / 16) % 4;
                int c4 = (ucode / 64) % 4;

                // Random.Next excludes the upper bound, so each digit has six possible letters.
                // Digit 0 maps to 'b'–'g', 1 to 'h'–'m', 2 to 'n'–'s' and 3 to 't'–'y'. Decrypt
                // recovers the digit by integer division by 6.
                char newChar1 = (char)(98 + RandomClass.Next(6 * c1, 6 * c1 + 6));
                char newChar2 = (char)(98 + RandomClass.Next(6 * c2, 6 * c2 + 6));
                char newChar3 = (char)(98 + RandomClass.Next(6 * c3, 6 * c3 + 6));
                char newChar4 = (char)(98 + RandomClass.Next(6 * c4, 6 * c4 + 6));

                newString = newString + newChar1 + newChar2 + newChar3 + newChar4;
            }
            return newString;
        }

        /// <summary>
        /// Reverses Encrypt four letters at a time. It expects a length that is a multiple of four,
        /// since a trailing partial group makes Substring throw. An empty input returns null.
        /// </summary>
        string Decrypt(string input)
        {
            string newString = null;
            for (int index = 0; index < input.Length; index = index + 4)
            {
                char currentChar1 = char.Parse(input.Substring(index, 1));
                char currentChar2 = char.Parse(input.Substring(index + 1, 1));
                char currentChar3 = char.Parse(input.Substring(index + 2, 1));
                char currentChar4 = char.Parse(input.Substring(index + 3, 1));

                // Integer division by 6 maps any of the six letters chosen for a digit back to
                // that digit. For example, 't' (116) gives 18 / 6 = 3, and 'y' (121) gives 23 / 6
                // = 3.
                int c1 = ((int)currentChar1 - 98) / 6;
                int c2 = ((int)currentChar2 - 98) / 6;
                int c3 = ((int)currentChar3 - 98) / 6;
                int c4 = ((int)currentChar4 - 98) / 6;

                // Rebuilds the code as 64·c4 + 16·c3 + 4·c2 + c1. Worked example: the groups 3, 1,
                // 3, 0 from Encrypt give 4·(0 + 12 + 1) + 3 = 55, which is '7' again.
                int c5 = 4 * (16 * c4 + 4 * c3 + c2) + c1;

                newString += (char)c5;
            }
            return newString;
        }

        /// <summary>
        /// Writes the score table back in the layout Initialize reads: for each rank, the encoded
        /// score then the encoded initials. File.Delete does nothing when the file is absent, and
        /// AppendText then creates a fresh file, so old entries are never kept alongside new ones.
        /// </summary>
        public void OnExiting()
        {
            System.IO.File.Delete("RepositoryRSL.xml");
            System.IO.StreamWriter sw = System.IO.File.AppendText("RepositoryRSL.xml");
            for (int i = 0; i < 10; ++i)
            {
                sw.WriteLine(Encrypt(hiScores[i].ToString()));
                sw.WriteLine(Encrypt(hiScoreList[i]));
            }
            // Flushes and closes so all 20 lines reach the file before the process ends.
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Loads every texture from resources embedded in the executing assembly. Resource names
        /// follow namespace, folder and file, so renaming a folder or file changes the string
        /// needed here. SpriteBatch is created last, and Draw depends on all of it.
        /// </summary>
        public void LoadGraphicsContent(GraphicsDevice device)
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            startScreenBGTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.StartScreen.start_screen.png"));
            helpHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.StartScreen.help_highlight.png"));
            helpNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.StartScreen.help_normal.png"));
            playHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.StartScreen.play_highlight.png"));
            playNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.StartScreen.play_normal.png"));
            exitHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.StartScreen.exit_highlight.png"));
            exitNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.StartScreen.exit_normal.png"));
            creditsHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.StartScreen.credits_highlight.png"));
            creditsNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.StartScreen.credits_normal.png"));
            hiScoresHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.StartScreen.scores_highlight.png"));
            hiScoresNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.StartScreen.scores_normal.png"));

            creditScreenBGTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.Credits.credits.png"));

            finalScoreBGTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.FinalScore.final_score_base.png"));
            playNewHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.FinalScore.play_new_highlight.png"));
            playNewNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.FinalScore.play_new_normal.png"));
            quitHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.FinalScore.quit_highlight.png"));
            quitNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.FinalScore.quit_normal.png"));

            instructionsPauseBGTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.Instructions.instructions_from_pause.png"));
            instructionsTitleBGTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.Instructions.instructions_from_title.png"));

            loadSongBGTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.LoadSong.load_song.png"));
            loadingTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.LoadSong.loading.png"));

            pauseBGTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.PauseScreen.pause_base.png"));
            exitGameHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.PauseScreen.exit_highlight.png"));
            exitGameNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.PauseScreen.exit_normal.png"));
            instructionsHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.PauseScreen.instructions_highlight.png"));
            instructionsNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.PauseScreen.instructions_normal.png"));
            loadNewHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.PauseScreen.load_new_highlight.png"));
            loadNewNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.PauseScreen.load_new_normal.png"));
            resumeHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.PauseScreen.resume_highlight.png"));
            resumeNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.PauseScreen.resume_normal.png"));

            readyTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.ReadyGo.ready.png"));

            gui_HSS_baseTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.HiScores.high_scores.png"));
            gui_ES_newHiScoreTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.FinalScore.new_high_score.png"));
            gui_ES_boxTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.FinalScore.box.png"));

            youSureBG1Texture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.YouSure.you_sure_base.png"));
            youSureBG3Texture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.YouSure.you_sure_base3.png"));
            yesHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.YouSure.yes_highlight.png"));
            yesNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.YouSure.yes_normal.png"));
            noHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.YouSure.no_highlight.png"));
            noNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.YouSure.no_normal.png"));
            bigYesHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.YouSure.big_yes_highlight.png"));
            bigYesNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.YouSure.big_yes_normal.png"));
            bigNoHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.YouSure.big_no_highlight.png"));
            bigNoNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.YouSure.big_no_normal.png"));

            // Replaces the field's array before filling it. The digit glyphs are resources
            // font.0.png to font.9.png, so slot i holds digit i.
            scoreTexture = new Texture2D[SCORE_FRAMES];
            for (int i = 0; i < SCORE_FRAMES; ++i)
            {
                scoreTexture[i] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.font." + i + ".png"));
            }
            scoreTextTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.font.score.png"));
            timeTextTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.font.time.png"));
            scoreBackgroundTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.font.dashboard.png"));
            colonTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.font.colon.png"));

            scoreCloudTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.font.score_cloud.png"));

            outerTiltTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.TiltMeter.ring.png"));
            innerTiltTexture[0] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.TiltMeter.green_light.png"));
            innerTiltTexture[1] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.GUI.TiltMeter.red_light.png"));

            largeCloudTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.backgrounds.large_cloud.png"));
            smallCloudTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.backgrounds.small_cloud.png"));

            cloverTexture[0] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.misc.clover_bronze.png"));
            cloverTexture[1] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.misc.clover_silver.png"));
            cloverTexture[2] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.misc.clover_gold.png"));

            castleTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.backgrounds.castle_clouds.png"));
            star1Texture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.backgrounds.stars1.png"));
            star2Texture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.backgrounds.stars2.png"));
            star3Texture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.backgrounds.stars3.png"));
            blueSkyTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.backgrounds.blueSky.png"));

            // Six avatar types by up to eight frames. Each loop below fills only the first
            // TOTAL_AVATAR_FRAMES[type] slots of its row.
            avatarTexture = new Texture2D[6, 8];

            for (int i = 0; i < TOTAL_AVATAR_FRAMES[SWIM]; i++)
            {
                // Resource frames are numbered from 1 and array slots from 0, hence i + 1.
                avatarTexture[SWIM, i] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.Avatar.swim3_F" + (i + 1) + ".png"));
            }
            for (int i = 0; i < TOTAL_AVATAR_FRAMES[JUMP]; i++)
            {
                avatarTexture[JUMP, i] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.Avatar.jump_F" + (i + 1) + ".png"));
            }
            for (int i = 0; i < TOTAL_AVATAR_FRAMES[TSUNAMI]; i++)
            {
                avatarTexture[TSUNAMI, i] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.Avatar.tsunami_F" + (i + 1) + ".png"));
            }
            for (int i = 0; i < TOTAL_AVATAR_FRAMES[SUPERMAN]; i++)
            {
                avatarTexture[SUPERMAN, i] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.Avatar.sprman_F" + (i + 1) + ".png"));
            }
            for (int i = 0; i < TOTAL_AVATAR_FRAMES[CORDOVA]; i++)
            {
                avatarTexture[CORDOVA, i] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.Avatar.cordova_F" + (i + 1) + ".png"));
            }
            for (int i = 0; i < TOTAL_AVATAR_FRAMES[LAZY]; i++)
            {
                avatarTexture[LAZY, i] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.Avatar.lzyboy_F" + (i + 1) + ".png"));
            }

            rainbowStick = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.RainbowSurfer.misc.rainbow_stick1px.png"));

            spriteBatch = new SpriteBatch(device);
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public void Update(GameTime gameTime)
        {
            // Frame time in seconds. It passes through float before being stored as double, and
            // every timer in the game is decremented by it.
            double elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Runs before the mode dispatch. A round ends only once the timer is below zero and
            // the avatar is touching the wave, so a jump in progress lands first. A score equal to
            // the lowest table entry also qualifies for entry. All three initials start at 65
            // ('A') and vibration is stopped.
            if (gameMode == GAME_PLAY && onTheWave && timer < 0)
            {
                gameMode = END_SCREEN;
                jukebox.audioObjectLive.EndStreaming();
                if (score >= hiScores[9])
                {
                    newHighScore = true;
                    currentInitial = 0;
                    initials[0] = 65;
                    initials[1] = 65;
                    initials[2] = 65;
                    checkedIn = false;
                }
                InputManager.ControllerSetVibration(PlayerIndex.One, 0.0f, 0.0f);
            }

            if (gameMode == START_SCREEN)
            {
                // The start screen both selects an entry and confirms quitting. The repeat limiter
                // applies only to menu steps, not to the yes/no choice.
                timeSinceLastScroll += elapsed;

                if (exitSelection != EXIT_HIDE)
                {
                    // While the quit confirmation is open, stick up (Y above 0.75) picks yes and
                    // stick down picks no. The choice simply follows the stick, so no repeat limit
                    // is needed.
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.75)
                        exitSelection = EXIT_YES;
                    else if (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.75)
                        exitSelection = EXIT_NO;
                }
                else {
                    // Stick down moves to the next entry. Menu steps stop at both ends: from
                    // START_EXIT (4), moving down does nothing, and from START_PLAY, moving up
                    // does nothing.
                    if (timeSinceLastScroll >= scrollLimitOuter && InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.75 && (startSelection + 1) < NUM_START_SELECTIONS)
                    {
                        timeSinceLastScroll = 0;
                        startSelection += 1;
                    }
                    else if (timeSinceLastScroll >= scrollLimitOuter && InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.75 && startSelection > START_PLAY)
                    {
                        timeSinceLastScroll = 0;
                        startSelection -= 1;
                    }
                }

                // The confirmation is checked first, so while it is open A answers it and never
                // activates a menu entry.
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                {
                    if (exitSelection == EXIT_NO)
                    {
                        exitSelection = EXIT_HIDE;
                    }
                    else if (exitSelection == EXIT_YES)
                    {
                        // Confirming quit resets the menu highlight and hands control back to the
                        // launcher through Reset().
                        startSelection = START_PLAY;
                        exitSelection = EXIT_HIDE;
                        jukebox.Reset();
                    }
                    else if (startSelection == START_PLAY)
                    {
                        // Starts the audio stream and shows the ready screen. The round's timer,
                        // score and avatar are reset only when A is pressed there.
                        jukebox.audioObjectLive.BeginStreaming();

                        // begin the game
                        gameMode = GAME_START;
                    }
                    else if (startSelection == START_HELP)
                    {
                        gameMode = HELP_SCREEN;
                        lastMode = START_SCREEN;
                    }
                    else if (startSelection == START_HI_SCORES)
                    {
                        // reset scrolls
                        for (int i = 0; i < 10; ++i)
                        {
                            hiScoreScrolling[i] = SCROLL_LEFT;
                            hiScoreScrollOffset[i] = 0.0;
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
                        // Opens the quit confirmation with "no" highlighted, so a second A press
                        // closes it again rather than quitting.
                        exitSelection = EXIT_NO;
                    }
                }
            }
            else if (gameMode == GAME_START)
            {
                // after displaying ready? go screen !!!!!!
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                {
                    // reset Song timer
                    timer = TIME_TO_STREAM;

                    // reset score
                    score = 0;
                    // Clears any trick score still on display from the previous round.
                    timeToDisplayTrickScore = 0;

                    // reset avatar
                    avatar.baseX = 590;
                    // Recomputes the top-left screen position from the centre point, 590 − 50 =
                    // 540 and 860 − 50 = 810, so the first drawn frame is already in place.
                    avatar.baseY = 860;
                    avatar.x = (int)(avatar.baseX - AVATAR_WIDTH / 2.0);
                    avatar.y = (int)(avatar.baseY - AVATAR_HEIGHT / 2.0);
                    avatar.rotation = 0.0;

                    // Resets the audio object's z-score state and the zoom before play begins.
                    // DrawBackground's star brightness reads these z-scores.
                    jukebox.audioObjectLive.ResetZScores();
                    zoomScale = 1.0;
                    gameMode = GAME_PLAY;
                }
            }
            else if (gameMode == GAME_PLAY)
            {
                // The round timer and the audio update run only in GAME_PLAY, so pausing freezes
                // both.
                timer -= elapsed;

                jukebox.audioObjectLive.Update(elapsed);

                // Zoom starts once the avatar rises above y 384: zoom = 1 + 2.5·(1 − baseY/384).
                // The offsets grow with (zoom − 1)/2.5 until, at full zoom, the avatar sits at the
                // screen centre (640, 480). Worked example: baseX 590, baseY 192 gives zoom 2.25,
                // x offset (2065 − 640)·0.5 = 712 and y offset (672 − 480)·0.5 = 96. Heights at or
                // above y 0 cap at 3.5.
                if (avatar.baseY <= 384)
                {
                    zoomScale = 1.0 + 2.5 * (1.0 - (avatar.baseY / 384));
                    if (zoomScale > MAX_ZOOM_SCALE) zoomScale = MAX_ZOOM_SCALE;
                    screenZoomXOffset = (int)(((avatar.baseX * MAX_ZOOM_SCALE) - 640) * ((zoomScale - 1) / 2.5));
                    screenZoomYOffset = (int)(((avatar.baseY * MAX_ZOOM_SCALE) - 480) * ((zoomScale - 1) / 2.5));
                }
                else
                {
                    // At or below y 384 there is no zoom and no shift. This matches the zoom
                    // formula at baseY 384, so there is no jump at the boundary.
                    zoomScale = 1.0;

                    screenZoomXOffset = 0;
                    screenZoomYOffset = 0;
                }

                // Order matters. Background and wave use this frame's zoom offsets. UpdateAvatar
                // reads the wave's fresh baseY and sets screenJumpOffset, which UpdateForeground
                // then uses. UpdateBackground runs before the avatar, so its small clouds use the
                // previous frame's jump offset.
                UpdateBackground(elapsed);
                UpdateWave(elapsed);
                UpdateAvatar(elapsed);
                UpdateForeground(elapsed);
                UpdateClovers(elapsed);

                // Pausing highlights Resume, restarts the repeat limiter, pauses the song and
                // stops vibration so the controller is quiet in the menu.
                if (InputManager.ControllerStartBtnDown(PlayerIndex.One, false))
                {
                    gameMode = PAUSE_SCREEN;
                    pauseSelection = PAUSE_PLAY;
                    timeSinceLastScroll = 0;
                    jukebox.audioObjectLive.PauseSong();
                    InputManager.ControllerSetVibration(PlayerIndex.One, 0.0f, 0.0f);
                }
            }
            else if (gameMode == PAUSE_SCREEN)
            {
                // The pause menu needs a stronger deflection (0.95) than the start menu (0.75),
                // and unlike the start menu it wraps.
                timeSinceLastScroll += elapsed;

                if (exitSelection != EXIT_HIDE)
                {
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.95)
                        exitSelection = EXIT_YES;
                    else if (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.95)
                        exitSelection = EXIT_NO;
                }
                else {
                    if (timeSinceLastScroll >= scrollLimitOuter && InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.95)
                    {
                        pauseSelection++;
                        timeSinceLastScroll = 0;
                    }
                    else if (timeSinceLastScroll >= scrollLimitOuter && InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.95)
                    {
                        pauseSelection--;
                        timeSinceLastScroll = 0;
                    }

                    // Wraps the selection. Going up from Resume (0) lands on −1 and becomes the
                    // last entry (3), and going down from the last entry lands on 4 and becomes 0.
                    if (pauseSelection == -1)
                        pauseSelection = NUM_PAUSE_SELECTIONS - 1;
                    else if (pauseSelection == NUM_PAUSE_SELECTIONS)
                        pauseSelection = PAUSE_PLAY;
                }

                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                {
                    if (exitSelection == EXIT_NO)
                    {
                        exitSelection = EXIT_HIDE;
                    }
                    else if (exitSelection == EXIT_YES)
                    {
                        // Quitting from pause returns to the start screen, resets all three
                        // selections and calls the launcher's Reset().
                        gameMode = START_SCREEN;
                        startSelection = START_PLAY;
                        pauseSelection = PAUSE_PLAY;
                        exitSelection = EXIT_HIDE;
                        jukebox.Reset();
                    }
                    else if (pauseSelection == PAUSE_PLAY)
                    {
                        gameMode = GAME_PLAY;
                        jukebox.audioObjectLive.UnpauseSong();
                    }
                    else if (pauseSelection == PAUSE_HELP)
                    {
                        gameMode = HELP_SCREEN;
                        lastMode = PAUSE_SCREEN;
                    }
                    else if (pauseSelection == PAUSE_LOAD)
                    {
                        // Goes to the ready screen, where the next A press restarts the round with
                        // a fresh timer and score.
                        gameMode = GAME_START;
                    }
                    else if (pauseSelection == PAUSE_EXIT)
                    {
                        // Records where the quit confirmation was opened, then opens it with "no"
                        // highlighted.
                        lastMode = PAUSE_SCREEN;
                        exitSelection = EXIT_NO;
                    }
                }
                else if (InputManager.ControllerStartBtnDown(PlayerIndex.One, false))
                {
                    gameMode = GAME_PLAY;
                    jukebox.audioObjectLive.UnpauseSong();
                }
            }
            else if (gameMode == HELP_SCREEN)
            {
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                {
                    // Returns to whichever screen opened help, START_SCREEN or PAUSE_SCREEN.
                    gameMode = lastMode;
                }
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
                // The end screen has two phases. While a qualifying score has unconfirmed
                // initials, the stick and buttons edit the initials. Otherwise they choose between
                // playing again and quitting.
                if (newHighScore && !checkedIn)
                {
                    // inputs for new high score entry
                    timeSinceLastScroll += elapsed;
                    // Stick up steps the current letter backward and stick down steps it forward,
                    // both wrapping within 'A'–'Z'. For example, up on 'A' (65) gives 64, which
                    // becomes 'Z' (90). All four directions share one repeat limiter.
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.95 && timeSinceLastScroll >= scrollLimitOuter)
                    {
                        initials[currentInitial]--;
                        if (initials[currentInitial] < 65) initials[currentInitial] = 90;
                        timeSinceLastScroll = 0;
                    }
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.95 && timeSinceLastScroll >= scrollLimitOuter)
                    {
                        initials[currentInitial]++;
                        if (initials[currentInitial] > 90) initials[currentInitial] = 65;
                        timeSinceLastScroll = 0;
                    }
                    // Left and right move the cursor between the three slots, stopping at slot 0
                    // and slot 2 rather than wrapping.
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).X > 0.95 && timeSinceLastScroll >= scrollLimitOuter)
                    {
                        currentInitial++;
                        if (currentInitial > 2) currentInitial = 2;
                        timeSinceLastScroll = 0;
                    }
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).X < -0.95 && timeSinceLastScroll >= scrollLimitOuter)
                    {
                        currentInitial--;
                        if (currentInitial < 0) currentInitial = 0;
                        timeSinceLastScroll = 0;
                    }
                    // A accepts the current letter and moves on. After the third letter the cursor
                    // returns to 0 and checkedIn ends the editing phase.
                    if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                    {
                        currentInitial++;
                        if (currentInitial > 2)
                        {
                            currentInitial = 0;
                            checkedIn = true;
                        }
                    }
                    // B steps back one slot but never below the first.
                    if (currentInitial > 0 && InputManager.ControllerBBtnDown(PlayerIndex.One, false))
                    {
                        currentInitial--;
                    }
                }
                else
                {
                    // inputs for end screen
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.95) endSelection = END_PLAY;
                    else if (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.95) endSelection = END_EXIT;

                    // After initials are confirmed, B reopens editing. This has an effect only
                    // while newHighScore is still set, since the editing phase requires it.
                    if (InputManager.ControllerBBtnDown(PlayerIndex.One, false))
                    {
                        checkedIn = false;
                    }

                    // A on the second phase first inserts the pending high score, then acts on the
                    // highlighted choice. Clearing newHighScore stops the score being inserted
                    // twice.
                    if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                    {
                        if (newHighScore)
                        {
                            // Insertion sort into the descending table. Entries strictly below the
                            // new score shift down one rank and the old last entry drops off. For
                            // example, with …2000, 500, 100 and a score of 600, the 500 moves to
                            // index 9, the 100 is lost and 600 goes to index 8. An equal score is
                            // placed below the existing one.
                            int order = 9;
                            while (order > 0 && hiScores[order - 1] < score)
                            {
                                hiScores[order] = hiScores[order - 1];
                                hiScoreList[order] = hiScoreList[order - 1];
                                order--;
                            }
                            hiScores[order] = (int)score;
                            // Builds the three-letter name from the stored character codes.
                            hiScoreList[order] = ((char)initials[0]).ToString() + ((char)initials[1]).ToString() + ((char)initials[2]).ToString();
                            newHighScore = false;
                        }

                        if (endSelection == END_PLAY)
                        {
                            // Playing again restarts the stream and shows the ready screen, just
                            // as the start menu does.
                            jukebox.audioObjectLive.BeginStreaming();
                            gameMode = GAME_START;
                        }
                        else if (endSelection == END_EXIT)
                            gameMode = START_SCREEN;
                    }
                }
            }
        }

        /// <summary>
        /// Moves the large foreground cloud and maps it to the screen. Its world position is scaled
        /// about the origin by factor = 1 + (zoom − 1)·1.3, which is 4.25 at full zoom. It is then
        /// shifted by 1.3 times the zoom and jump offsets and centred on its own size.
        /// </summary>
        protected void UpdateForeground(double elapsed)
        {
            double factor = ((zoomScale - 1) * LARGE_CLOUD_FACTOR) + 1.0;

            for (int i = 0; i < MAX_LARGE_CLOUDS; ++i)
            {
                // Moves 24 units per update regardless of frame time. Once the centre passes half
                // a width left of 0 (−165), the cloud reappears half a width right of 1280 (1445)
                // at a new random height.
                largeCloud[i].baseX -= LARGE_CLOUD_SPEED;
                if (largeCloud[i].baseX < LARGE_CLOUD_WIDTH * largeCloud[i].scale * -1 / 2.0)
                {
                    largeCloud[i].baseX = 1280 + LARGE_CLOUD_WIDTH * largeCloud[i].scale * 1 / 2.0;
                    largeCloud[i].baseY = RandomClass.Next(-960, 960);
                }
                largeCloud[i].width = (int)(largeCloud[i].scale * LARGE_CLOUD_WIDTH * factor);
                largeCloud[i].height = (int)(largeCloud[i].scale * LARGE_CLOUD_HEIGHT * factor);
                // Subtracting half the width turns the centre point into the draw rectangle's
                // top-left corner.
                largeCloud[i].x = (int)((largeCloud[i].baseX * factor) - (screenZoomXOffset * LARGE_CLOUD_FACTOR) - (largeCloud[i].width / 2.0));
                largeCloud[i].y = (int)((largeCloud[i].baseY * factor) - (screenZoomYOffset * LARGE_CLOUD_FACTOR) + (screenJumpOffset * LARGE_CLOUD_FACTOR) - (largeCloud[i].height / 2.0));
            }
        }

        /// <summary>
        /// Scrolls the three sky tiles one unit per update and maps them to the screen with the
        /// weak 0.1 parallax factor. It then does the same for the small clouds with factor 0.7.
        /// Unlike the clouds, the tiles do not use the jump offset.
        /// </summary>
        protected void UpdateBackground(double elapsed)
        {
            double factor = ((zoomScale - 1) * BG_FACTOR) + 1.0;

            bg1.baseX -= BACKGROUND_SPEED;
            // A tile that reaches −2304 jumps forward 4608 (three tile widths), which keeps the
            // three tiles 1536 apart. For example, the first tile goes from −2304 to 2304, just
            // right of the one at 768.
            if (bg1.baseX <= -2304) bg1.baseX += 4608;
            bg1.width = (int)(1536.0 * factor);
            bg1.height = (int)(1152.0 * factor);
            bg1.x = (int)((bg1.baseX * factor) - (screenZoomXOffset * BG_FACTOR));
            bg1.y = (int)((bg1.baseY * factor) - (screenZoomYOffset * BG_FACTOR));

            bg2.baseX -= BACKGROUND_SPEED;
            if (bg2.baseX <= -2304) bg2.baseX += 4608;
            bg2.width = (int)(1536.0 * factor);
            bg2.height = (int)(1152.0 * factor);
            bg2.x = (int)((bg2.baseX * factor) - (screenZoomXOffset * BG_FACTOR));
            bg2.y = (int)((bg2.baseY * factor) - (screenZoomYOffset * BG_FACTOR));

            bg3.baseX -= BACKGROUND_SPEED;
            if (bg3.baseX <= -2304) bg3.baseX += 4608;
            bg3.width = (int)(1536.0 * factor);
            bg3.height = (int)(1152.0 * factor);
            bg3.x = (int)((bg3.baseX * factor) - (screenZoomXOffset * BG_FACTOR));
            bg3.y = (int)((bg3.baseY * factor) - (screenZoomYOffset * BG_FACTOR));

            // Small clouds get their own factor, 1 + (zoom − 1)·0.7, which is 2.75 at full zoom.
            factor = ((zoomScale - 1) * SMALL_CLOUD_FACTOR) + 1.0;

            for (int i = 0; i < MAX_SMALL_CLOUDS; ++i)
            {
                smallCloud[i].baseX -= SMALL_CLOUD_SPEED;
                // Wraps like the large cloud: once the centre is 64 units left of 0 it reappears
                // at 1344 with a new random height, at 6 units per update.
                if (smallCloud[i].baseX < SMALL_CLOUD_WIDTH * smallCloud[i].scale * -1 / 2.0)
                {
                    smallCloud[i].baseX = 1280 + (SMALL_CLOUD_WIDTH * smallCloud[i].scale) * (1 / 2.0);
                    smallCloud[i].baseY = RandomClass.Next(-960, 960);
                }
                smallCloud[i].width = (int)(smallCloud[i].scale * factor * SMALL_CLOUD_WIDTH);
                smallCloud[i].height = (int)(smallCloud[i].scale * factor * SMALL_CLOUD_HEIGHT);
                smallCloud[i].x = (int)((smallCloud[i].baseX * factor) - (screenZoomXOffset * SMALL_CLOUD_FACTOR) - (smallCloud[i].width / 2.0));
                smallCloud[i].y = (int)((smallCloud[i].baseY * factor) - (screenZoomYOffset * SMALL_CLOUD_FACTOR) + (screenJumpOffset * SMALL_CLOUD_FACTOR) - (smallCloud[i].height / 2.0));
            }
        }

        /// <summary>
        /// Samples the audio object's curve once per column and turns each value into a column top
        /// between y 864 (value 0) and 576 (value 1). A value of 0.5 gives 720. Each column then
        /// extends down to y 960. Under zoom, the samples cover only the part of the curve that is
        /// on screen.
        /// </summary>
        protected void UpdateWave(double elapsed)
        {
            minHeight = 576;
            maxHeight = 864;
            int range = maxHeight - minHeight;

            // At zoom 1 the 427 columns step 1.5·3/1280 apart in sample space, covering about −1.5
            // up to 0. Higher zoom divides the step by zoomScale, so the same screen width covers
            // less of the curve.
            double deltaX = WAVE_WIDTH / (1280 * zoomScale);
            // (1 − 1/z)/(z − 1) reduces to 1/z, so this is 1.5·xOffset/(1280·z) − 1.5: the
            // screen's left edge mapped back into sample space. For example, zoom 2.25 with x
            // offset 712 gives about −1.129. At zoom 1 the expression divides zero by zero, so the
            // next line sets the start directly.
            double hermiteXInit = (1.5 * (screenZoomXOffset * (1 - (1 / zoomScale)) / (1280 * (zoomScale - 1)))) - 1.5;
            if (zoomScale == 1) hermiteXInit = 0.0 - 1.5;
            for (int i = 0; i < wave.Length; ++i)
            {
                double hermiteXCurr = hermiteXInit + ((1.5) * i * deltaX);
                double hermite = jukebox.audioObjectLive.GetNormalizedHermite(hermiteXCurr);
                wave[i].baseY = (int)(maxHeight - (range * hermite));
                // Screen top is the world y times zoom minus the y offset, matching how the avatar
                // and the trick score are placed.
                wave[i].y = (int)((wave[i].baseY * zoomScale) - screenZoomYOffset);
                wave[i].height = (int)((960 - wave[i].baseY) * zoomScale);
            }
        }

        /// <summary>
        /// Moves the avatar for one update. It tests wave contact, advances the animation, scores
        /// or wrecks on landing, steers on the wave or flies under gravity, handles airborne spins
        /// and tilt, then works out the rotated draw position and the jump offset.
        /// </summary>
        protected void UpdateAvatar(double elapsed)
        {
            onTheWave = false;
            int waveTop = 960;
            // The contact point is a quarter of the sprite height below the centre, so the avatar
            // is "on the wave" before its centre reaches the crest.
            int avatarFeet = (int)(avatar.baseY + (AVATAR_HEIGHT / 4.0));
            // Scans the columns under the sprite's 100-unit width. For baseX 590 these are columns
            // 180 to 213. Contact is true if any column top is at or above the feet, and waveTop
            // keeps the highest crest (smallest y). If no column is in range, waveTop stays 960.
            // Out-of-range indices are skipped at the screen edges.
            for (int i = (int)((avatar.baseX - (AVATAR_WIDTH / 2.0)) / WAVE_WIDTH); i < (avatar.baseX + (AVATAR_WIDTH / 2.0f)) / WAVE_WIDTH; ++i)
            {
                if (i < 0 || i >= wave.Length) continue;
                if (avatarFeet >= wave[i].baseY) onTheWave = true;
                if (waveTop > wave[i].baseY)
                {
                    waveTop = (int)wave[i].baseY;
                }
            }

            avatar.timeSinceLastFrame += elapsed;
            // Advances one frame every 2/FPS seconds. Subtracting the period keeps any leftover
            // time, so the rate does not drift with uneven frames. The frame wraps to 0 at the
            // current type's frame count.
            if (avatar.timeSinceLastFrame > 2.0 / FPS)
            {
                avatar.timeSinceLastFrame -= 2.0 / FPS;

                avatar.currentFrame++;
                if (avatar.currentFrame == TOTAL_AVATAR_FRAMES[avatar.type]) avatar.currentFrame = 0;
            }

            if (timeToDisplayTrickScore > 0) timeToDisplayTrickScore -= elapsed;

            if (isWrecking)
            {
                wreckTimer -= elapsed;
                if (wreckTimer < 0)
                    isWrecking = false;
            }

            // Landing, wave riding and wrecks share this branch. A type other than SWIM means the
            // avatar has just come down from the air, so the trick is settled once and the type
            // returns to SWIM.
            if (onTheWave || isWrecking)
            {
                if (avatar.type != SWIM)
                {
                        double tempScore = 0.0;
                        // A landing within ±45 degrees of upright scores
                        // 10·spin_flip·trickLength·cloverGrab. For example, 1.5, 2.0 and 2 give
                        // 60. Any steeper tilt starts a wreck instead.
                        if (avatar.rotation / Math.PI * 180.0 < 45 && avatar.rotation / Math.PI * 180.0 > -45)
                            tempScore = AVATAR_SPEED * spin_flip * trickLength * cloverGrab;
                        else
                        {
                            // A wreck spins the avatar through 4π minus its current rotation over
                            // WRECK_TIME. For example, a landing at 1.0 rad spins about 11.57 rad
                            // in one second.
                            isWrecking = true;
                            wreckTimer = WRECK_TIME;
                            wreckRotation = 2 * Math.PI * 2 - avatar.rotation;
                        }

                        // The product is zero whenever cloverGrab is 0. Only a positive score is
                        // added and shown.
                        if (tempScore > 0)
                        {
                            timeToDisplayTrickScore = DISPLAY_TRICK_SCORE_TIME;
                            trickScore = tempScore;
                            score += tempScore;
                        }

                    // Clearing the multipliers means each jump starts from 1, 1 and 0 no matter
                    // what happened before.
                    spin_flip = 1.0;
                    trickLength = 1.0;
                    cloverGrab = 0;
                    avatar.type = SWIM;
                    avatar.currentFrame = 0;
                }

                if (!isWrecking)
                {
                    // Full stick moves 10 units per update. Y is subtracted because stick up is
                    // positive and screen y grows downward. The right stick tilts by up to 6
                    // degrees per update.
                    avatar.baseX += InputManager.ControllerLeftStick(PlayerIndex.One).X * AVATAR_SPEED;
                    avatar.baseY -= InputManager.ControllerLeftStick(PlayerIndex.One).Y * AVATAR_SPEED;
                    avatar.rotation += FLIP_SPEED * InputManager.ControllerRightStick(PlayerIndex.One).X * Math.PI / 180;

                    // Stores this update's steering as the launch velocity, so if the avatar
                    // leaves the wave on the next update the jump starts from it.
                    xDiff = InputManager.ControllerLeftStick(PlayerIndex.One).X * AVATAR_SPEED;
                    yDiff = InputManager.ControllerLeftStick(PlayerIndex.One).Y * AVATAR_SPEED;
                    xPos = avatar.baseX;
                    yPos = avatar.baseY;
                    // Normalises the crest under the avatar, 0 at 864 and 1 at 576. A crest at 720
                    // gives 0.5.
                    takeOffHeight = (waveTop - maxHeight) / (double)(minHeight - maxHeight);
                }
                else
                {
                    // While wrecking, the avatar keeps its last velocity with no gravity and spins
                    // by wreckRotation·elapsed/WRECK_TIME each update.
                    xPos += xDiff;
                    yPos -= yDiff;
                    avatar.baseX = xPos;
                    avatar.baseY = yPos;
                    avatar.rotation += wreckRotation * elapsed / WRECK_TIME;
                }
                // The controller vibrates while the avatar is in contact with the wave or
                // wrecking, and stops once it is airborne.
                InputManager.ControllerSetVibration(PlayerIndex.One, 0.25f, 0.25f);
            }
            else
            {
                // This is gravity per update, not per second. It ranges from 0.40 when the jump
                // left a crest at 864 (takeOffHeight 0) down to 0.05 when it left one at 576
                // (takeOffHeight 1), so jumps from high crests float longer. Example: with
                // takeOffHeight 0.5 it is 0.40 - 0.35 * 0.5 = 0.225.
                yDiff -= MAX_FALL_SPEED - ((MAX_FALL_SPEED - MIN_FALL_SPEED) * takeOffHeight);
                // Integrates the position and writes it back, so clamping baseX below also clamps
                // the drawn position without changing xPos.
                xPos += xDiff;
                yPos -= yDiff;
                avatar.baseX = xPos;
                avatar.baseY = yPos;

                // Buttons are checked in the order A, B, X, Y, so holding several picks the first.
                // A button held on the last frame of its animation steps back two frames, so the
                // pose loops over the final frames instead of restarting. Switching type resets
                // the frame and sets trickLength to 1, and holding then adds elapsed seconds each
                // update: 1.5 s held gives 2.5.
                if (InputManager.ControllerABtnDown(PlayerIndex.One))
                {
                    if (avatar.currentFrame == TOTAL_AVATAR_FRAMES[TSUNAMI] - 1)
                        avatar.currentFrame -= 2;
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
                        avatar.currentFrame -= 2;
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
                        avatar.currentFrame -= 2;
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
                        avatar.currentFrame -= 2;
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
                    // With no button held the avatar shows the plain jump. trickLength resets only
                    // when switching into JUMP and does not grow while in it.
                    if (avatar.type != JUMP)
                    {
                        avatar.type = JUMP;
                        avatar.currentFrame = 0;
                        trickLength = 1.0;
                    }
                }
            }

            // Keeps the avatar centre between x 50 and 1230 and no lower than y 910. There is no
            // upper limit, which is what lets zoom and jump offsets grow.
            if (avatar.baseX < 50) avatar.baseX = 50;
            else if (avatar.baseX >= 1280 - 50) avatar.baseX = 1280 - 50;
            if (avatar.baseY >= 960 - AVATAR_HEIGHT / 2) avatar.baseY = 960 - AVATAR_HEIGHT / 2;

            // Pulls spin back into [0, 2π) once. This is enough because each update changes spin
            // by at most 16 degrees.
            if (spin < 0) spin += Math.PI * 2;
            if (spin >= Math.PI * 2) spin -= Math.PI * 2;

            if (!onTheWave)
            {
                // In the air the triggers turn the avatar by up to 8 degrees per update each.
                // spin_flip then grows by 1% of spin and 1% of |rotation| every update, so staying
                // turned or tilted longer raises the multiplier. The right stick tilts 9 degrees
                // per update here.
                spin -= SPIN_SPEED * InputManager.ControllerLeftTrigger(PlayerIndex.One) * Math.PI / 180;
                spin += SPIN_SPEED * InputManager.ControllerRightTrigger(PlayerIndex.One) * Math.PI / 180;
                spin_flip += spin * .01;
                avatar.rotation += 9 * InputManager.ControllerRightStick(PlayerIndex.One).X * Math.PI / 180;
                spin_flip += Math.Abs(avatar.rotation) * .01;
                InputManager.ControllerSetVibration(PlayerIndex.One, 0.0f, 0.0f);
            }
            else
            {
                // On the wave, spin snaps to whichever of 0 or π it is nearer, and tilt is limited
                // to ±60 degrees except during a wreck.
                if (Math.PI / 2 < spin && spin < Math.PI * 3 / 2) spin = Math.PI;
                else spin = 0.0;

                if (!isWrecking && avatar.rotation > Math.PI / 3) avatar.rotation = Math.PI / 3;
                else if (!isWrecking && avatar.rotation < -Math.PI / 3) avatar.rotation = -Math.PI / 3;
            }

            double spinCosine = Math.Cos(spin);

            // Narrowing the width by |cos(spin)| makes the sprite appear to turn. The next check
            // keeps the width at least 1 when spin is near π/2.
            avatar.width = (int)(AVATAR_WIDTH * avatar.scale * zoomScale * Math.Abs(spinCosine));
            avatar.height = (int)(AVATAR_HEIGHT * avatar.scale * zoomScale);

            if (avatar.width == 0) avatar.width = 1;

            // Keeps rotation in [−π, π), so the ±45-degree landing and tilt tests see a signed
            // angle.
            if (avatar.rotation < -Math.PI) avatar.rotation += Math.PI * 2.0;
            if (avatar.rotation >= Math.PI) avatar.rotation -= Math.PI * 2.0;

            // The sprite is drawn with a zero origin, so it rotates about its top-left corner.
            // Rotating the corner's offset from the centre, (−w/2, −h/2), by the same angle places
            // that corner so the sprite's centre stays at the zoomed avatar position.
            double rotationDifferenceX = -avatar.width / 2;
            double rotationDifferenceY = -avatar.height / 2;
            double sin = Math.Sin(avatar.rotation);
            double cos = Math.Cos(avatar.rotation);
            avatar.x = (int)((avatar.baseX * zoomScale) - (screenZoomXOffset) + (rotationDifferenceX * cos - rotationDifferenceY * sin));
            avatar.y = (int)((avatar.baseY * zoomScale) - (screenZoomYOffset) + (rotationDifferenceY * cos + rotationDifferenceX * sin));

            // Above y 160, the offset equals the height gained beyond that line. For example,
            // baseY 100 gives 60.
            if (avatar.baseY < 160) screenJumpOffset = 160 - (int)avatar.baseY;
            else screenJumpOffset = 0;
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public void Draw(GameTime gameTime)
        {
            // Every branch draws in the 1280×960 layout multiplied by the launcher's factors. Each
            // branch opens and closes its own batch, so the pause overlay below can draw on top of
            // the game scene in a second batch.
            if (gameMode == START_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(startScreenBGTexture, new Rectangle(0, 0, (int)(1280 * jukebox.widthFactor), (int)(960 * jukebox.heightFactor)), Color.White);

                // The quit confirmation covers the menu. Its yes and no buttons swap between
                // highlighted and normal textures according to exitSelection.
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
            else if (gameMode == GAME_START)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                // Full-screen image shown until A starts the round.
                spriteBatch.Draw(readyTexture, new Rectangle(0, 0, (int)(1280 * jukebox.widthFactor), (int)(960 * jukebox.heightFactor)), Color.White);
                spriteBatch.End();
            }
            else if (gameMode == GAME_PLAY || gameMode == PAUSE_SCREEN)
            {
                // Layers are drawn back to front: sky, wave, clovers, avatar, the large foreground
                // cloud in front of the avatar, then the dashboard, tilt meter, time and trick
                // score. The paused game keeps drawing here, so the pause panel appears over a
                // frozen scene.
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
                // Play-again and quit buttons. endSelection picks which one is highlighted.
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

                // draw score
                if (score < 0) score = 0;
                int currentScore = (int)score;
                int numDigits = 0;
                // Number of decimal digits in the score. For example, 385 gives floor(2.585) + 1 =
                // 3.
                int digitCount = (int)System.Math.Floor(System.Math.Log10(score)) + 1;

                // A score below 1 shows a single 0 at x 335, the point that the multi-digit layout
                // centres on.
                if (currentScore < 1)
                    spriteBatch.Draw(scoreTexture[0], new Rectangle((int)(335 * jukebox.widthFactor), (int)(324 * jukebox.heightFactor), (int)(60 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);
                else
                {
                    while (currentScore >= 1)
                    {
                        int mod = currentScore % 10;
                        // Digits are drawn right to left, 50 apart, with the rightmost at 310 + 25
                        // * digitCount. This keeps the number centred on x 335, where the lone
                        // zero is drawn. Example: three digits land at 385, 335 and 285.
                        spriteBatch.Draw(scoreTexture[mod], new Rectangle((int)((310 + 25 * digitCount - numDigits * 50) * jukebox.widthFactor), (int)(324 * jukebox.heightFactor), (int)(60 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);
                        numDigits += 1;
                        currentScore /= 10;
                    }
                }

                // For a qualifying score, a banner is drawn. While initials are being edited, a
                // box is drawn at 255 + 70·slot, marking the slot the cursor is on.
                if (newHighScore)
                {
                    spriteBatch.Draw(gui_ES_newHiScoreTexture, new Rectangle((int)(93 * jukebox.widthFactor), (int)(455 * jukebox.heightFactor), (int)(555 * jukebox.widthFactor), (int)(48 * jukebox.heightFactor)), Color.White);
                    if (!checkedIn)
                        spriteBatch.Draw(gui_ES_boxTexture, new Rectangle((int)((255 + (70 * currentInitial)) * jukebox.widthFactor), (int)(557 * jukebox.heightFactor), (int)(70 * jukebox.widthFactor), (int)(85 * jukebox.heightFactor)), Color.White);
                }
                spriteBatch.End();

                // The initials are drawn with the Font helper in a separate pass after the sprite
                // batch ends. Letters are centred on x 290, 360 and 430, the centres of the three
                // box positions. Confirmed initials are drawn red and letters still being edited
                // black.
                Font.Begin();
                if (newHighScore && checkedIn)
                {
                    double letter1Width = Font.GetCharWidth(75.0, (char)initials[0]);
                    double letter2Width = Font.GetCharWidth(75.0, (char)initials[1]);
                    double letter3Width = Font.GetCharWidth(75.0, (char)initials[2]);
                    Font.Draw(FontStyle.Text, new Rectangle((int)((290.0 - letter1Width / 2) * jukebox.widthFactor), (int)(562 * jukebox.heightFactor), (int)(letter1Width * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0, ((char)initials[0]).ToString(), new Vector4(1.0f, 0, 0, 1.0f));
                    Font.Draw(FontStyle.Text, new Rectangle((int)((360.0 - letter2Width / 2) * jukebox.widthFactor), (int)(562 * jukebox.heightFactor), (int)(letter2Width * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0, ((char)initials[1]).ToString(), new Vector4(1.0f, 0, 0, 1.0f));
                    Font.Draw(FontStyle.Text, new Rectangle((int)((430.0 - letter3Width / 2) * jukebox.widthFactor), (int)(562 * jukebox.heightFactor), (int)(letter3Width * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0, ((char)initials[2]).ToString(), new Vector4(1.0f, 0, 0, 1.0f));
                }
                if (newHighScore && !checkedIn)
                {
                    double letter1Width = Font.GetCharWidth(75.0, (char)initials[0]);
                    double letter2Width = Font.GetCharWidth(75.0, (char)initials[1]);
                    double letter3Width = Font.GetCharWidth(75.0, (char)initials[2]);
                    Font.Draw(FontStyle.Text, new Rectangle((int)((290.0 - letter1Width / 2) * jukebox.widthFactor), (int)(562 * jukebox.heightFactor), (int)(letter1Width * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0, ((char)initials[0]).ToString(), new Vector4(0, 0, 0, 1.0f));
                    Font.Draw(FontStyle.Text, new Rectangle((int)((360.0 - letter2Width / 2) * jukebox.widthFactor), (int)(562 * jukebox.heightFactor), (int)(letter2Width * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0, ((char)initials[1]).ToString(), new Vector4(0, 0, 0, 1.0f));
                    Font.Draw(FontStyle.Text, new Rectangle((int)((430.0 - letter3Width / 2) * jukebox.widthFactor), (int)(562 * jukebox.heightFactor), (int)(letter3Width * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0, ((char)initials[2]).ToString(), new Vector4(0, 0, 0, 1.0f));
                }
                Font.End();
            }
            else if (gameMode == HELP_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                // The help image differs depending on whether help was opened from the title or
                // the pause menu.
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

                // Draws the ten table rows 44 units apart from y 259, each with the score at x 169
                // and the initials at x 339.
                Font.Begin();
                for (int i = 0; i < 10; ++i)
                {
                    Font.Draw(FontStyle.Text, new Rectangle((int)(169 * jukebox.widthFactor), (int)((259 + 44 * i) * jukebox.heightFactor), (int)(160 * jukebox.widthFactor), (int)(40 * jukebox.heightFactor)), 0, hiScores[i], new Vector4(0, 0, 0, 1.0f));
                    Font.Draw(FontStyle.Text, new Rectangle((int)(339 * jukebox.widthFactor), (int)((259 + 44 * i) * jukebox.heightFactor), (int)(100 * jukebox.widthFactor), (int)(40 * jukebox.heightFactor)), 0, hiScoreList[i], new Vector4(0, 0, 0, 1.0f));
                }
                Font.End();
            }
            else if (gameMode == CREDIT_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(creditScreenBGTexture, new Rectangle(0, 0, (int)(1280 * jukebox.widthFactor), (int)(960 * jukebox.heightFactor)), Color.White);
                spriteBatch.End();
            }

            // Drawn after the game scene, so the pause panel and its buttons cover the frozen play
            // field.
            if (gameMode == PAUSE_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(pauseBGTexture, new Rectangle((int)(230 * jukebox.widthFactor), (int)(129 * jukebox.heightFactor), (int)(821 * jukebox.widthFactor), (int)(702 * jukebox.heightFactor)), Color.White);

                // The pause menu's quit confirmation uses its own background and smaller yes/no
                // buttons inside the pause panel.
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
        /// Draws the far layers. Three star textures per tile take their brightness from audio
        /// z-scores and the round's progress. A blue sky layer then fades out as the round runs
        /// down, and the castle strip and small clouds go on top.
        /// </summary>
        protected void DrawBackground()
        {
            // 1 at the start of a round and 0 at the end. Stars scale with (1 − percent) and the
            // sky with percent, so the night sky shows through as time passes.
            double percent = timer / TIME_TO_STREAM;

            // Alpha is 255 times the z-score for the given channel times the elapsed fraction. Pow
            // with exponent 1 leaves the value unchanged.
            byte star1Alpha = (byte)(255.0 * Math.Pow(jukebox.audioObjectLive.GetChannelNormalizedZScore(4), 1) * (1.0 - percent));
            byte star2Alpha = (byte)(255.0 * Math.Pow(jukebox.audioObjectLive.GetChannelNormalizedZScore(64), 1) * (1.0 - percent));
            byte star3Alpha = (byte)(255.0 * Math.Pow(jukebox.audioObjectLive.GetChannelNormalizedZScore(192), 1) * (1.0 - percent));

            // Each tile is drawn one unit wider, so neighbouring tiles overlap and rounding leaves
            // no seam.
            spriteBatch.Draw(star1Texture, new Rectangle((int)(bg1.x * jukebox.widthFactor), (int)(bg1.y * jukebox.heightFactor), (int)((bg1.width + 1) * jukebox.widthFactor), (int)(bg1.height * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, star1Alpha));
            spriteBatch.Draw(star2Texture, new Rectangle((int)(bg1.x * jukebox.widthFactor), (int)(bg1.y * jukebox.heightFactor), (int)((bg1.width + 1) * jukebox.widthFactor), (int)(bg1.height * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, star2Alpha));
            spriteBatch.Draw(star3Texture, new Rectangle((int)(bg1.x * jukebox.widthFactor), (int)(bg1.y * jukebox.heightFactor), (int)((bg1.width + 1) * jukebox.widthFactor), (int)(bg1.height * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, star3Alpha));

            // The tiles use the three alphas in rotated order, so neighbouring tiles do not
            // brighten in step.
            spriteBatch.Draw(star1Texture, new Rectangle((int)(bg2.x * jukebox.widthFactor), (int)(bg2.y * jukebox.heightFactor), (int)((bg2.width + 1) * jukebox.widthFactor), (int)(bg2.height * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, star2Alpha));
            spriteBatch.Draw(star2Texture, new Rectangle((int)(bg2.x * jukebox.widthFactor), (int)(bg2.y * jukebox.heightFactor), (int)((bg2.width + 1) * jukebox.widthFactor), (int)(bg2.height * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, star3Alpha));
            spriteBatch.Draw(star3Texture, new Rectangle((int)(bg2.x * jukebox.widthFactor), (int)(bg2.y * jukebox.heightFactor), (int)((bg2.width + 1) * jukebox.widthFactor), (int)(bg2.height * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, star1Alpha));

            spriteBatch.Draw(star1Texture, new Rectangle((int)(bg3.x * jukebox.widthFactor), (int)(bg3.y * jukebox.heightFactor), (int)((bg3.width + 1) * jukebox.widthFactor), (int)(bg3.height * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, star3Alpha));
            spriteBatch.Draw(star2Texture, new Rectangle((int)(bg3.x * jukebox.widthFactor), (int)(bg3.y * jukebox.heightFactor), (int)((bg3.width + 1) * jukebox.widthFactor), (int)(bg3.height * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, star1Alpha));
            spriteBatch.Draw(star3Texture, new Rectangle((int)(bg3.x * jukebox.widthFactor), (int)(bg3.y * jukebox.heightFactor), (int)((bg3.width + 1) * jukebox.widthFactor), (int)(bg3.height * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, star2Alpha));

            byte blueSkyAlpha = (byte)(255.0 * percent);

            // Drawn over the stars, so at the start of a round the opaque sky hides them.
            spriteBatch.Draw(blueSkyTexture, new Rectangle(0, 0, (int)(1280 * jukebox.widthFactor), (int)(960 * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, blueSkyAlpha));

            spriteBatch.Draw(castleTexture, new Rectangle((int)(bg1.x * jukebox.widthFactor), (int)(bg1.y * jukebox.heightFactor), (int)((bg1.width + 1) * jukebox.widthFactor), (int)(bg1.height * jukebox.heightFactor)), Color.White);
            spriteBatch.Draw(castleTexture, new Rectangle((int)(bg2.x * jukebox.widthFactor), (int)(bg2.y * jukebox.heightFactor), (int)((bg2.width + 1) * jukebox.widthFactor), (int)(bg2.height * jukebox.heightFactor)), Color.White);
            spriteBatch.Draw(castleTexture, new Rectangle((int)(bg3.x * jukebox.widthFactor), (int)(bg3.y * jukebox.heightFactor), (int)((bg3.width + 1) * jukebox.widthFactor), (int)(bg3.height * jukebox.heightFactor)), Color.White);

            for (int i = 0; i < MAX_SMALL_CLOUDS; ++i)
            {
                spriteBatch.Draw(smallCloudTexture, new Rectangle((int)(smallCloud[i].x * jukebox.widthFactor), (int)(smallCloud[i].y * jukebox.heightFactor), (int)(smallCloud[i].width * jukebox.widthFactor), (int)(smallCloud[i].height * jukebox.heightFactor)), null, Color.White, (float)smallCloud[i].rotation, new Vector2(), SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Draws only the first numClovers entries, each with the texture for its type and its own
        /// rotation.
        /// </summary>
        protected void DrawClovers()
        {
            for (int i = 0; i < numClovers; ++i)
            {
                spriteBatch.Draw(cloverTexture[Clover[i].type], new Rectangle((int)(Clover[i].x * jukebox.widthFactor), (int)(Clover[i].y * jukebox.heightFactor), (int)(Clover[i].width * jukebox.widthFactor), (int)(Clover[i].height * jukebox.heightFactor)), null, Color.White, (float)Clover[i].rotation, new Vector2(), SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Sizes are rounded up, so scaled columns always touch and the wave has no vertical gaps.
        /// </summary>
        protected void DrawWave()
        {
            for (int i = 0; i < wave.Length; ++i)
                spriteBatch.Draw(rainbowStick, new Rectangle((int)(wave[i].x * jukebox.widthFactor), (int)(wave[i].y * jukebox.heightFactor), (int)(System.Math.Ceiling(wave[i].width * jukebox.widthFactor)), (int)(System.Math.Ceiling(wave[i].height * jukebox.heightFactor))), Color.White);
        }

        /// <summary>
        /// Mirrors the sprite while spin is in [π/2, 3π/2). Together with the |cos(spin)| width,
        /// this makes a full spin look like turning away and back.
        /// </summary>
        protected void DrawAvatar()
        {
            if (Math.PI / 2 <= spin && spin < Math.PI * 3 / 2)
                spriteBatch.Draw(avatarTexture[avatar.type, avatar.currentFrame], new Rectangle((int)(avatar.x * jukebox.widthFactor), (int)(avatar.y * jukebox.heightFactor), (int)(avatar.width * jukebox.widthFactor), (int)(avatar.height * jukebox.heightFactor)), null, Color.White, (float)avatar.rotation, new Vector2(), SpriteEffects.FlipHorizontally, 0);
            else
                spriteBatch.Draw(avatarTexture[avatar.type, avatar.currentFrame], new Rectangle((int)(avatar.x * jukebox.widthFactor), (int)(avatar.y * jukebox.heightFactor), (int)(avatar.width * jukebox.widthFactor), (int)(avatar.height * jukebox.heightFactor)), null, Color.White, (float)avatar.rotation, new Vector2(), SpriteEffects.None, 0);
        }

        /// <summary>
        /// Drawn after the avatar, so the large cloud passes in front of it.
        /// </summary>
        protected void DrawForeground()
        {
            for (int i = 0; i < MAX_LARGE_CLOUDS; ++i)
            {
                spriteBatch.Draw(largeCloudTexture, new Rectangle((int)(largeCloud[i].x * jukebox.widthFactor), (int)(largeCloud[i].y * jukebox.heightFactor), (int)(largeCloud[i].width * jukebox.widthFactor), (int)(largeCloud[i].height * jukebox.heightFactor)), null, Color.White, (float)largeCloud[i].rotation, new Vector2(), SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Draws the dashboard, its labels and the score digits right to left. The ones digit is at
        /// x 260 and each further digit is 25 to the left. A score below 1 draws no digits.
        /// </summary>
        protected void DrawScore()
        {
            int currentScore = (int)score;
            int count = 0;
            spriteBatch.Draw(scoreBackgroundTexture, new Rectangle(0, 0, (int)(350 * jukebox.widthFactor), (int)(253 * jukebox.heightFactor)), Color.White);
            spriteBatch.Draw(scoreTextTexture, new Rectangle((int)(30 * jukebox.widthFactor), (int)(40 * jukebox.heightFactor), (int)(125 * jukebox.widthFactor), (int)(94 * jukebox.heightFactor)), Color.White);
            spriteBatch.Draw(timeTextTexture, new Rectangle((int)(30 * jukebox.widthFactor), (int)(100 * jukebox.heightFactor), (int)(125 * jukebox.widthFactor), (int)(94 * jukebox.heightFactor)), Color.White);
            while (currentScore >= 1)
            {
                int mod = currentScore % 10;
                spriteBatch.Draw(scoreTexture[mod], new Rectangle((int)((260 - 25 * count) * jukebox.widthFactor), (int)(65 * jukebox.heightFactor), (int)(35 * jukebox.widthFactor), (int)(35 * jukebox.heightFactor)), Color.White);
                count += 1;
                currentScore /= 10;
            }
        }

        /// <summary>
        /// Draws the last trick score in a cloud above the avatar while its timer runs, fading over
        /// the final second. count starts at 1, which the existing placement comment relies on.
        /// </summary>
        protected void DrawTrickScore()
        {
            int currentScore = (int)trickScore;
            int count = 1;
            if (timeToDisplayTrickScore <= 0) return;

            // Remaining time divided by 1 s and capped at 1. At 1.5 s left the alpha is 255, and
            // at 0.5 s it is 127.
            double percent = timeToDisplayTrickScore / FADE_TRICK_SCORE_TIME;
            if (percent > 1.0) percent = 1.0;

            // The avatar's centre on screen, found by the same zoom-and-offset mapping as the
            // avatar itself. The cloud and digits scale with zoom around this point.
            int baseX = (int)((avatar.baseX * zoomScale) - screenZoomXOffset);
            int baseY = (int)((avatar.baseY * zoomScale) - screenZoomYOffset);

            spriteBatch.Draw(scoreCloudTexture, new Rectangle((int)((baseX - 63 * zoomScale) * jukebox.widthFactor), (int)((baseY - (int)(150 * zoomScale)) * jukebox.heightFactor), (int)(125 * zoomScale * jukebox.widthFactor), (int)(90 * zoomScale * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, (byte)(255.0 * percent)));

            int digitCount = (int)System.Math.Floor(System.Math.Log10(currentScore)) + 1;
            while (currentScore >= 1)
            {
                int mod = currentScore % 10;
                // The digit step is 20. The digits span -10 * digitCount to +10 * digitCount
                // around the avatar, which centres them. Example: three digits sit at offsets
                // 10, -10 and -30, each 20 wide.
                spriteBatch.Draw(scoreTexture[mod], new Rectangle((int)((baseX + (digitCount * 10 - 20 * count) * zoomScale) * jukebox.widthFactor), (int)((baseY - 115 * zoomScale) * jukebox.heightFactor), (int)(20 * zoomScale * jukebox.widthFactor), (int)(20 * zoomScale * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, (byte)(255.0 * percent)));
                count += 1;
                currentScore /= 10;
            }
        }

        /// <summary>
        /// Draws the tilt meter: a coloured light rotated by the avatar's rotation inside a fixed
        /// ring. Green means a landing now would score and red means it would wreck.
        /// </summary>
        protected void DrawTilt()
        {
            int type = 0;
            if (avatar.rotation / Math.PI * 180.0 < 45 && avatar.rotation / Math.PI * 180.0 > -45)
                type = 0;
            else
                type = 1;

            // The light is 150×150 and drawn with a zero origin, so its top-left corner offset
            // (−75, −75) is rotated about the ring's centre (1175, 125). This keeps the light
            // centred in the ring drawn at 1100, 50.
            double dx = -75;
            double dy = -75;
            double sine = Math.Sin(avatar.rotation);
            double cosine = Math.Cos(avatar.rotation);
            double lightX = (int)(1175 + (dx * cosine - dy * sine));
            double lightY = (int)(125 + (dy * cosine + dx * sine));
            spriteBatch.Draw(innerTiltTexture[type], new Rectangle((int)(lightX * jukebox.widthFactor), (int)(lightY * jukebox.heightFactor), (int)(150 * jukebox.widthFactor), (int)(150 * jukebox.heightFactor)), null, Color.White, (float)avatar.rotation, new Vector2(), SpriteEffects.None, 0);
            spriteBatch.Draw(outerTiltTexture, new Rectangle((int)(1100 * jukebox.widthFactor), (int)(50 * jukebox.heightFactor), (int)(150 * jukebox.widthFactor), (int)(150 * jukebox.heightFactor)), Color.White);
        }

        /// <summary>
        /// Shows the remaining time as m:ss. A negative timer shows 0:00, and the tens-of-minutes
        /// digit appears only from 10 minutes up. For example, 125.7 s shows 2:05 and the starting
        /// 300 s shows 5:00.
        /// </summary>
        protected void DrawTime()
        {
            int currentTime = (int)timer;
            if (currentTime < 0)
            {
                currentTime = 0;
            }
            int minutes = currentTime / 60;
            currentTime %= 60;

            if (minutes / 10 > 0)
            {
                spriteBatch.Draw(scoreTexture[minutes / 10], new Rectangle((int)(160 * jukebox.widthFactor), (int)(125 * jukebox.heightFactor), (int)(35 * jukebox.widthFactor), (int)(35 * jukebox.heightFactor)), Color.White);
            }
            spriteBatch.Draw(scoreTexture[minutes % 10], new Rectangle((int)(185 * jukebox.widthFactor), (int)(125 * jukebox.heightFactor), (int)(35 * jukebox.widthFactor), (int)(35 * jukebox.heightFactor)), Color.White);
            spriteBatch.Draw(colonTexture, new Rectangle((int)(210 * jukebox.widthFactor), (int)(125 * jukebox.heightFactor), (int)(35 * jukebox.widthFactor), (int)(35 * jukebox.heightFactor)), Color.White);
            spriteBatch.Draw(scoreTexture[currentTime / 10], new Rectangle((int)(235 * jukebox.widthFactor), (int)(125 * jukebox.heightFactor), (int)(35 * jukebox.widthFactor), (int)(35 * jukebox.heightFactor)), Color.White);
            spriteBatch.Draw(scoreTexture[currentTime % 10], new Rectangle((int)(260 * jukebox.widthFactor), (int)(125 * jukebox.heightFactor), (int)(35 * jukebox.widthFactor), (int)(35 * jukebox.heightFactor)), Color.White);
        }
    }
}
