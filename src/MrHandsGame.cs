/*
 * Runs a music-driven arcade mini-game inside a launcher, as a state machine keyed on gameMode:
 * Update reads controller input and advances the current mode, and Draw renders the same mode.
 * Each mode is one of the title, help, credits and high-score menus, the song browser, the round
 * itself, the pause overlay or the end screen. During play the left and right sticks steer two
 * claws whose arms run through anchors the player drops, and the arms bend with the audio object's
 * normalized z-score. Pulling a trigger reels an arm in, and the bombs near its base anchor are
 * then scored against armColor. High scores are read and encoded in Initialize and written back in
 * OnExiting. The expected order of calls is the constructor, Initialize (which needs the sprite
 * arrays it allocates before ResetGame writes into them), LoadGraphicsContent before any Draw,
 * then Update and Draw every frame.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace Jukebox
{
    public partial class MrHandsGame
    {
        /// <summary>
        /// One generator shared by Encrypt, which uses it to pick each output character within its
        /// band, and by GenerateBombs, which uses it for mine slots and bomb types.
        /// </summary>
        Random RandomClass = new Random();
        /// <summary>
        /// Host object that this game reaches for everything outside itself: audioObject for
        /// playback and analysis, widthFactor and heightFactor for scaling every draw call, and
        /// Reset when the player quits to the launcher.
        /// </summary>
        Launcher jukebox;

        // The avatar and their arms
        Sprite[] avatar = new Sprite[2];
        /// <summary>
        /// Only the ship's animation timer and currentFrame are used; DrawShip places it at a fixed
        /// spot at the bottom of the field.
        /// </summary>
        Sprite ship;

        // CONSTANTS
        // Avatars
        const int CLAW_WIDTH = 51;
        /// <summary>
        /// Claw size is copied into avatar width and height by ResetGame, and UpdateAvatar uses
        /// half of each to keep the claw inside the field.
        /// </summary>
        const int CLAW_HEIGHT = 51;
        // Arms
        const int ARM_WIDTH = 22;
        const int ARM_HEIGHT = 22;
        // Ship
        const int SHIP_WIDTH = 150;
        /// <summary>
        /// Ship size in design pixels; DrawShip puts its top edge at 800 minus this height so the
        /// ship sits on the bottom edge.
        /// </summary>
        const int SHIP_HEIGHT = 149;
        // Bombs
        int[] TOTAL_BOMB_FRAMES = { 2, 3, 3, 2, 6 };
        /// <summary>
        /// Thirty-six slots match the 6 by 6 grid that GenerateBombs lays out, and MAX_BOMBS / 12 =
        /// 3 gives the random colour range 0 to 2. TOTAL_BOMB_FRAMES is indexed by the type codes
        /// below (EARTH, FIRE, WATER, MINE, EXPLODE) and limits the frames loaded per row of
        /// bombTexture.
        /// </summary>
        const int MAX_BOMBS = 36;
        const int BOMB_WIDTH = 50;
        const int BOMB_HEIGHT = 50;
        /// <summary>
        /// Size constants for the explosion frames, kept alongside the bomb size.
        /// </summary>
        const int EXPLODE_WIDTH = 76;
        const int EXPLODE_HEIGHT = 76;
        // Score
        const int SCORE_FRAMES = 10;
        // Top Bar
        Texture2D[] TopBarTexture = new Texture2D[3];
        /// <summary>
        /// Both top-bar arrays are indexed by armColor; the scroll strip is drawn behind the bar
        /// frame and slides with timer.
        /// </summary>
        Texture2D[] TopBarScrollTexture = new Texture2D[3];
        // Colors
        Texture2D[] clawTexture = new Texture2D[3];
        /// <summary>
        /// Claw and arm textures are picked by armColor, so the whole avatar changes look when the
        /// colour cycles.
        /// </summary>
        Texture2D[] armTexture = new Texture2D[3];
        /// <summary>
        /// Current target colour, 0 to 2, matching the EARTH, FIRE and WATER codes. Retracted bombs
        /// of this type score and others cost. It also indexes the claw, arm, ship and top-bar
        /// textures.
        /// </summary>
        int armColor = 0;
        /// <summary>
        /// Rises by half the z-score each play frame; when it reaches 103 the board refills and
        /// armColor moves on. It also sets arm smoothness through pointsBetweenAnchors in
        /// UpdateChain.
        /// </summary>
        double energyTotal = 0;
        /// <summary>
        /// Bomb type codes. NONE marks an empty slot that is skipped by drawing and scoring. The
        /// three colour codes double as armColor values, MINE can never match armColor, and each
        /// code is a row of bombTexture.
        /// </summary>
        const int NONE = -1;
        const int EARTH = 0;
        const int FIRE = 1;
        const int WATER = 2;
        const int MINE = 3;
        const int EXPLODE = 4;
        /// <summary>
        /// Horizontal offset of the top scroll strip, reset to 103 with energyTotal and reduced by
        /// twice the z-score each frame, so the strip slides left as energy builds.
        /// </summary>
        double timer = 103;
        /// <summary>
        /// Frames per ship colour; UpdateShip wraps currentFrame at the entry for the current
        /// armColor.
        /// </summary>
        int[] TOTAL_SHIP_FRAMES = { 5, 5, 5};

        // Scroll Bar Constants
        const int SCROLL_LEFT = 0;
        /// <summary>
        /// Scroll direction values; the per-row scrolling arrays actually store 0 for forward and 1
        /// for back.
        /// </summary>
        const int SCROLL_RIGHT = 1;
        /// <summary>
        /// Speed, in offset units per second, at which over-long names are scrolled in the load,
        /// end and high-score screens.
        /// </summary>
        const double SCROLL_CONSTANT = 30;
        /// <summary>
        /// Seconds a scrolling name is held still at each end before it turns round.
        /// </summary>
        const double SCROLL_PAUSE = 2;
        /// <summary>
        /// Minimum seconds between menu steps for a full stick push, stored in timeSinceLastScroll.
        /// The inner limit, 0.8 s, is the slower repeat used for letter jumps and gentle stick
        /// tilts in the song browser.
        /// </summary>
        double scrollLimitOuter = 0.20;
        double scrollLimitInner = 0.80;

        // Gamemodes
        const int START_SCREEN = 0;
        /// <summary>
        /// Mode codes held in gameMode; Update and Draw each branch on them, and PAUSE_SCREEN also
        /// draws the game scene underneath.
        /// </summary>
        const int LOAD_FILE = 1;
        const int GAME_PLAY = 2;
        const int END_SCREEN = 3;
        const int PAUSE_SCREEN = 4;
        const int GAME_START = 5;
        const int HELP_SCREEN = 6;
        const int CREDIT_SCREEN = 7;
        const int HI_SCORE_SCREEN = 8;

        /// <summary>
        /// Title menu entries, top to bottom; startSelection stays in 0 to NUM_START_SELECTIONS - 1
        /// and does not wrap.
        /// </summary>
        const int NUM_START_SELECTIONS = 5;
        const int START_PLAY = 0;
        const int START_HELP = 1;
        const int START_HI_SCORES = 2;
        const int START_CREDITS = 3;
        const int START_EXIT = 4;
        /// <summary>
        /// Pause menu entries; unlike the title menu, pauseSelection wraps from the last entry to
        /// the first and back.
        /// </summary>
        const int NUM_PAUSE_SELECTIONS = 4;
        const int PAUSE_PLAY = 0;
        const int PAUSE_HELP = 1;
        const int PAUSE_LOAD = 2;
        const int PAUSE_EXIT = 3;

        /// <summary>
        /// Confirm-quit dialog state shared by the title and pause menus. EXIT_HIDE means no dialog
        /// is shown; the other two show it with No or Yes highlighted.
        /// </summary>
        const int EXIT_HIDE = -1;
        const int EXIT_NO = 0;
        const int EXIT_YES = 1;

        /// <summary>
        /// End-screen choices: play another song or return to the title screen.
        /// </summary>
        const int END_PLAY = 0;
        const int END_EXIT = 1;

        // LOAD_SCREEN
        string[] fileList = Directory.GetLogicalDrives();
        /// <summary>
        /// Index into fileList of the highlighted entry. fileList starts as the logical drives and
        /// is replaced whenever the browser changes folder.
        /// </summary>
        int currentFile = 0;
        /// <summary>
        /// Scroll state for the single header line: the current folder on the load screen and the
        /// track name on the end screen.
        /// </summary>
        double folderScrollPauseTimer = 0;
        double folderScrollOffset = 0;
        int folderScrolling = 0;
        /// <summary>
        /// Per-row scroll state; each array must stay as long as fileList, so every place that
        /// replaces fileList also reallocates these three.
        /// </summary>
        double[] fileScrollPauseTimer = new double[Directory.GetLogicalDrives().Length];
        double[] fileScrollOffset = new double[Directory.GetLogicalDrives().Length];
        int[] fileScrolling = new int[Directory.GetLogicalDrives().Length];
        /// <summary>
        /// Null while the drive list is shown. When it is set, displayed names drop everything up
        /// to the last path separator.
        /// </summary>
        string currentDirectory = null;

        // GAME_PLAY
        double FPS = 12;
        /// <summary>
        /// Pixels per frame a claw moves at full stick tilt; the value is not scaled by elapsed
        /// time.
        /// </summary>
        const int MOVE_SPEED = 4;
        const int LEFT = 0;
        const int RIGHT = 1;
        /// <summary>
        /// Capacity of each arm's anchor list; the add logic stops one short, so an arm holds at
        /// most 49 anchors.
        /// </summary>
        const int MAX_NUM_ANCHORS = 50;

        /// <summary>
        /// logicalAnchorPoint is sized for up to MAX_DEGREE + 1 points per anchor.
        /// pointsBetweenAnchors in UpdateChain is 7 when energyTotal is 0 and falls to 2 as energy
        /// nears 103.
        /// </summary>
        const int MAX_DEGREE = 10;
        /// <summary>
        /// Per-arm ball capacity; UpdateChain stops counting at one below this.
        /// </summary>
        const int MAX_ARM_BALLS = 5000;
        /// <summary>
        /// A shoulder press with the claw closer than this to the previous anchor removes the last
        /// anchor instead of dropping a new one.
        /// </summary>
        double ANCHOR_REMOVAL_DISTANCE = 30;

        // constants defining intervals in seconds
        const double TIME_PER_RETRACTION_BALL = 0.01;
        /// <summary>
        /// Each retraction step takes 0.01 s, and a ball is hidden every second step, so a 100-ball
        /// arm takes about 2 s to reel in.
        /// </summary>
        const double TIME_PER_EXPLOSION = 3;
        /// <summary>
        /// The gained-points bubble shows for 4 s. Its opacity is remaining time / 2 capped at 1,
        /// so it is solid for 2 s and then fades out over the last 2.
        /// </summary>
        const double DISPLAY_LAST_SCORE_TIME = 4;
        const double START_LAST_SCORE_FADE_TIME = 2;

        /// <summary>
        /// Current screen; lastMode records whether help was opened from the title or the pause
        /// menu so A can return there.
        /// </summary>
        int gameMode = START_SCREEN;
        int lastMode = START_SCREEN;
        int startSelection = 0;
        int pauseSelection = 0;
        /// <summary>
        /// Starts hidden; choosing Exit sets EXIT_NO so the dialog opens with the safe choice
        /// highlighted.
        /// </summary>
        int exitSelection = EXIT_HIDE;
        int endSelection = END_PLAY;
        /// <summary>
        /// Loading handshake between Update and Draw. Update sets showLoading, Draw paints the
        /// overlay and sets hasShownLoading, and only on the next Update is the song opened, so the
        /// overlay is on screen before PlayFile runs.
        /// </summary>
        bool showLoading = false;
        bool hasShownLoading = false;
        /// <summary>
        /// Seconds since the last accepted menu step, shared by every menu that throttles stick
        /// input.
        /// </summary>
        double timeSinceLastScroll;

        // Hi Scores
        bool newHighScore = false;
        /// <summary>
        /// Which of the three initials is being edited, 0 to 2. The initials hold character codes
        /// 65 to 90, the letters A to Z.
        /// </summary>
        int currentInitial = 0;
        int[] initials = new int[3];
        /// <summary>
        /// True once the third initial has been confirmed; B on the end screen clears it to edit
        /// again.
        /// </summary>
        bool checkedIn = false;
        /// <summary>
        /// Ping-pong scroll state for each of the ten track names on the high-score screen, reset
        /// before the screen opens.
        /// </summary>
        int[] hiScoreScrolling = new int[10];
        double[] hiScoreScrollOffset = new double[10];
        double[] hiScoreScrollPauseTimer = new double[10];
        /// <summary>
        /// Each entry is three initials, a bar, then the track name; the high-score screen reads
        /// Substring(0, 3) and Substring(4), so every entry must be at least four characters.
        /// </summary>
        string[] hiScoreList = new string[10];
        /// <summary>
        /// Kept in descending order; the insertion on the end screen relies on this and drops the
        /// last entry.
        /// </summary>
        int[] hiScores = new int[10];

        // Score
        Texture2D[] scoreTexture = new Texture2D[SCORE_FRAMES];
        /// <summary>
        /// Ten digit glyphs indexed by digit value, used for the score, the clock and the
        /// gained-points bubble; scoreTextTexture holds the label drawn beside the score.
        /// </summary>
        Texture2D[] scoreTextTexture = new Texture2D[1];

        // The anchorPoints to make the arms. Entry 0 is the avatar's position, the rest are anchors
        Vector2[,] anchorPoint = new Vector2[2, MAX_NUM_ANCHORS];
        /// <summary>
        /// Points expanded between anchors each frame; entry 0 is a copy of the base anchor, and
        /// the arm's balls are laid along these points.
        /// </summary>
        Vector2[,] logicalAnchorPoint = new Vector2[2, MAX_NUM_ANCHORS * (MAX_DEGREE + 1)];

        // These hold the balls that make up each of the arms
        Sprite[,] armBalls = new Sprite[2, MAX_ARM_BALLS];

        // The number of balls that really make up each arm
        int[] numArmBalls = new int[2];

        // numAnchors is how many items are in anchorPoint. Towards the end of the game this is 2, being the claws current position, and the anchor at main position
        // numLogicalAnchors is the number of anchorPoints to draw, that is as opposed to the number of anchorPoints that there are
        int[] numAnchors = new int[2];
        /// <summary>
        /// Count of valid entries in logicalAnchorPoint, rebuilt from 1 every non-retracting frame.
        /// </summary>
        int[] numLogicalAnchors = new int[2];
        
        /// <summary>
        /// Per-arm flags. A retracting arm ignores stick movement and rebuilds nothing; an
        /// exploding arm skips UpdateAvatar and is pushed outwards by UpdateChain.
        /// </summary>
        bool[] isRetracting = new bool[2];
        bool[] isExploding = new bool[2];

        // retractionBall is what array we are on for arming
        int[] retractionBall = new int[2];

        // so we know how to fade in, fade out
        double[] timeSinceLastRetractionBall = new double[2];
        /// <summary>
        /// Seconds since an explosion began; at TIME_PER_EXPLOSION the arm is reset to its base.
        /// </summary>
        double[] timeSinceExplosion = new double[2];
        /// <summary>
        /// Toggled every retraction step, so retractionBall drops on every second step only.
        /// </summary>
        bool[] removeThisTime = new bool[2];

        /// <summary>
        /// Pixels per frame that exploding balls and the claw move along their rotation.
        /// </summary>
        int EXPLODE_SPEED = 5;

        /// <summary>
        /// Running total for the round. lastScore and timeToDisplayLastScore drive the bubble drawn
        /// by DrawLastScore.
        /// </summary>
        int score = 0;
        int lastScore = 0;
        double timeToDisplayLastScore = 0;

        // The bombs, these are the objects you need to hit with the arm
        Sprite[] bomb = new Sprite[MAX_BOMBS];

        /// <summary>
        /// Created at the end of LoadGraphicsContent; Draw must not run before that.
        /// </summary>
        SpriteBatch spriteBatch;

        // The background
        Texture2D BackgroundTexture;
        /// <summary>
        /// Indexed [type, frame] with 5 rows and 6 columns, enough for the longest entry of
        /// TOTAL_BOMB_FRAMES.
        /// </summary>
        Texture2D[,] bombTexture;        
        /// <summary>
        /// Indexed [armColor, frame] with 3 rows and 5 frames each.
        /// </summary>
        Texture2D[,] shipTexture;

        // Design elements
        Texture2D gui_SS_baseTexture, gui_SS_helpNormalTexture, gui_SS_helpHighlightTexture, gui_SS_playNormalTexture, gui_SS_playHighlightTexture, gui_SS_exitNormalTexture, gui_SS_exitHighlightTexture, gui_SS_creditsNormalTexture, gui_SS_creditsHighlightTexture, gui_SS_hiScoreNormalTexture, gui_SS_hiScoreHighlightTexture, gui_SS_startGameTexture;
        Texture2D gui_PS_exitNormalTexture, gui_PS_exitHighlightTexture, gui_PS_noNormalTexture, gui_PS_noHighlightTexture, gui_PS_yesNormalTexture, gui_PS_yesHighlightTexture, gui_PS_youSureTexture, gui_PS_loadNormalTexture, gui_PS_loadHighlightTexture, gui_PS_baseTexture, gui_PS_instructionsNormalTexture, gui_PS_instructionsHighlightTexture, gui_PS_resumeNormalTexture, gui_PS_resumeHighlightTexture;
        Texture2D scoreDomeTexture, lose1000Texture;

        Texture2D colonTexture;

        Texture2D gui_LS_baseTexture, gui_LS_loadingTexture;

        Texture2D gui_ES_baseTexture, gui_ES_playNormalTexture, gui_ES_playHighlightTexture, gui_ES_returnNormalTexture, gui_ES_returnHighlightTexture, gui_ES_boxTexture, gui_ES_newHiScoreTexture;
        Texture2D gui_HS_helpPauseTexture, gui_HS_helpTitleTexture;
        Texture2D gui_HSS_baseTexture;
        Texture2D gui_CS_creditTexture;

        /// <summary>
        /// Only keeps the launcher; Initialize and LoadGraphicsContent must be called before the
        /// game can update or draw.
        /// </summary>
        public MrHandsGame(Launcher launcher)
        {

            jukebox = launcher;
        }

        /// <summary>
        /// Rebuilds per-round arrays, resets the round and loads the high-score table from disk, or
        /// fills it with built-in defaults when the file is absent.
        /// </summary>
        public void Initialize()
        {
            // Fresh arrays are allocated before ResetGame, which writes straight into avatar and
            // bomb entries, so calling Initialize again starts from cleared sprites.
            bomb = new Sprite[MAX_BOMBS];
            anchorPoint = new Vector2[2, MAX_NUM_ANCHORS];
            logicalAnchorPoint = new Vector2[2, MAX_NUM_ANCHORS * (MAX_DEGREE + 1)];
            armBalls = new Sprite[2, MAX_ARM_BALLS];
            avatar = new Sprite[2];

            // Puts both arms at their base, sets score and timers to their start values and lays
            // out a fresh bomb grid.
            ResetGame();

            // The file holds 20 encoded lines: for each of the ten places, a score line and then
            // an entry line in the initials|track format.
            if (File.Exists("RepositoryMH.xml"))
            {
                StreamReader sr = File.OpenText("RepositoryMH.xml");
                
                for (int i = 0; i < 10; i++)
                {
                    // A score line that fails to decode or parse becomes 0. The entry line is
                    // still read afterwards, so later score and entry pairs stay aligned.
                    try
                    {
                        hiScores[i] = int.Parse(Decrypt(sr.ReadLine()));
                    }
                    catch (Exception)
                    {
                        hiScores[i] = 0;
                    }
                    hiScoreList[i] = Decrypt(sr.ReadLine());
                }

                sr.Close();
            }
            else
            {
                // Default table used when no file exists; the scores are already in descending
                // order, as the insertion code expects.
                hiScoreList[0] = "JES|Coldplay - Clocks";
                hiScoreList[1] = "DRW|Led Zeppelin - Kashmir";
                hiScoreList[2] = "BJP|Dan Deacon - Hey Let's Go For A Ride";
                hiScoreList[3] = "PAT|Fat Pat - Tops Drop";
                hiScoreList[4] = "JST|Avril Lavigne - Sk8r Boi";
                hiScoreList[5] = "FRD|Gnarls Barkley - Transformer";
                hiScoreList[6] = "TBD|Macho Man Randy Savage - R U Ready";
                hiScoreList[7] = "DCA|Raffi - Bananaphone";
                hiScoreList[8] = "LMC|Death Cab For Cutie - The Sound Of Settling";
                hiScoreList[9] = "JER|Slim Thug - Like A Boss";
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
        /// Encodes each character as four letters, one per base-4 digit of its code, lowest digit
        /// first. Digit d becomes a random character in the band 98 + 6d to 98 + 6d + 5, so the
        /// same input gives different output each time. Example: '7' is code 55 = 3 + 1·4 + 3·16 +
        /// 0·64, giving digits 3, 1, 3, 0 and characters from bands 116–121, 104–109, 116–121 and
        /// 98–103. Only the low eight bits of each code survive.
        /// </summary>
        private string Encrypt(string input)
        {
            // Starts as null, so an empty input returns null rather than an empty string.
            string returnString = null;
            for (int i = 0; i < input.Length; i++)
            {
                char inputChar = char.Parse(input.Substring(i, 1));

                int inputInt = inputChar;

                // Splits the code into four 2-bit digits; anything above 255 is dropped by the
                // final % 4.
                int first = inputInt % 4;
                int second = (inputInt / 4) % 4;
                int third = (inputInt / 16) % 4;
                int fourth = (inputInt / 64) % 4;

                // Random.Next excludes its upper bound, so each digit has exactly six possible
                // characters and the bands never overlap.
                char firstChar = (char)(98 + RandomClass.Next(6 * first, 6 * (first + 1)));
                char secondChar = (char)(98 + RandomClass.Next(6 * second, 6 * (second + 1)));
                char thirdChar = (char)(98 + RandomClass.Next(6 * third, 6 * (third + 1)));
                char fourthChar = (char)(98 + RandomClass.Next(6 * fourth, 6 * (fourth + 1)));

                // Four output characters per input character, so the result is always four times
                // the input length.
                returnString = returnString + firstChar + secondChar + thirdChar + fourthChar;

            }
            return returnString;
        }

        /// <summary>
        /// Reverses Encrypt by reading the input in groups of four. Each character's band is (c -
        /// 98) / 6, and the bands are reassembled as base-4 digits, lowest first. Example:
        /// characters with codes 118, 107, 119, 100 give bands 3, 1, 3, 0, and 3 + 4 + 48 + 0 = 55,
        /// which is '7'. The input length must be a multiple of four.
        /// </summary>
        private string Decrypt(string input)
        {
            string returnString = null;
            // Steps four characters at a time to match the four digits Encrypt writes per
            // character.
            for (int i = 0; i < input.Length; i += 4)
            {
                char firstChar = char.Parse(input.Substring(i, 1));
                char secondChar = char.Parse(input.Substring(i+1, 1));
                char thirdChar = char.Parse(input.Substring(i+2, 1));
                char fourthChar = char.Parse(input.Substring(i+3, 1));

                // Integer division maps any of the six characters in a band back to the same
                // digit, which removes Encrypt's randomness.
                int first = (firstChar - 98)/6;
                int second = (secondChar - 98) / 6;
                int third = (thirdChar - 98) / 6;
                int fourth = (fourthChar - 98) / 6;

                // Rebuilds the code with weights 1, 4, 16 and 64, the inverse of the divisions in
                // Encrypt.
                int ret = 64 * fourth + 16 * third + 4 * second + first;

                char retChar = (char)ret;

                returnString = returnString + retChar;

            }
            return returnString;
        }

        /// <summary>
        /// Rewrites the high-score file from scratch: the old file is deleted and a new one is
        /// built with the same score-line, entry-line layout that Initialize reads.
        /// </summary>
        public void OnExiting()
        {
            // File.Delete does nothing when the file is missing, so the first save works;
            // AppendText then creates the file fresh.
            File.Delete("RepositoryMH.xml");
            StreamWriter sr = File.AppendText("RepositoryMH.xml");

            for (int i = 0; i < 10; i++)
            {
                // Scores are stored as their decimal text, and Initialize parses them back with
                // int.Parse.
                sr.WriteLine(Encrypt(hiScores[i].ToString()));
                sr.WriteLine(Encrypt(hiScoreList[i]));
            }

            sr.Flush();
            sr.Close();
        }

        /// <summary>
        /// Restores the start-of-round state for both arms, the bombs, the score and the energy
        /// values.
        /// </summary>
        private void ResetGame()
        {
            score = 0;

            // Two anchors per arm: entry 0 is the fixed base at the bottom of the field, and entry
            // 1 is the top anchor that UpdateAvatar keeps on the claw.
            numAnchors[0] = 2;
            anchorPoint[0, 0].X = 245; anchorPoint[0, 0].Y = 711;

            numAnchors[1] = 2;
            anchorPoint[1, 0].X = 357; anchorPoint[1, 0].Y = 711;

            // With zero balls, DrawChain draws nothing until UpdateChain rebuilds the arm on the
            // next play frame.
            numArmBalls[0] = 0;
            numArmBalls[1] = 0;

            isRetracting[0] = false;
            isRetracting[1] = false;

            isExploding[0] = false;
            isExploding[1] = false;

            // Each claw starts on its base anchor, so the arm begins with zero length.
            avatar[0].baseX = (int)anchorPoint[0,0].X;
            avatar[0].baseY = (int)anchorPoint[0,0].Y;
            avatar[0].height = CLAW_HEIGHT;
            avatar[0].width = CLAW_WIDTH;

            avatar[1].baseX = (int)anchorPoint[1,0].X;
            avatar[1].baseY = (int)anchorPoint[1,0].Y;
            avatar[1].height = CLAW_HEIGHT;
            avatar[1].width = CLAW_WIDTH;

            // With the override on, every slot that is not a mine gets a new random colour, and
            // mines are topped up to at least five.
            GenerateBombs(true);

            timer = 103;
            energyTotal = 0;
            armColor = 0;
        }

        /// <summary>
        /// Loads every texture from resources embedded in the assembly, so each name string must
        /// match a manifest resource name exactly. Ends by creating the SpriteBatch that Draw uses.
        /// </summary>
        public void LoadGraphicsContent(GraphicsDevice device)
        {
            // The assembly holding the embedded images; its GetManifestResourceStream supplies
            // every stream below.
            System.Reflection.Assembly theAssembly = System.Reflection.Assembly.GetExecutingAssembly();

            gui_SS_baseTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.start_screen_base.png")) as Texture2D;
            gui_SS_helpNormalTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.instructions_normal.png")) as Texture2D;
            gui_SS_helpHighlightTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.instructions_highlight.png")) as Texture2D;
            gui_SS_playNormalTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.play_game_normal.png")) as Texture2D;
            gui_SS_playHighlightTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.play_game_highlight.png")) as Texture2D;
            gui_SS_hiScoreNormalTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.score_normal.png")) as Texture2D;
            gui_SS_hiScoreHighlightTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.score_highlight.png")) as Texture2D;
            gui_SS_creditsNormalTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.credits_normal.png")) as Texture2D;
            gui_SS_creditsHighlightTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.credits_highlight.png")) as Texture2D;
            gui_SS_exitNormalTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.exit_normal.png")) as Texture2D;
            gui_SS_exitHighlightTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.exit_highlight.png")) as Texture2D;
            gui_SS_startGameTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.start_game.png")) as Texture2D;
            gui_PS_exitNormalTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.exit_normal.png")) as Texture2D;
            gui_PS_exitHighlightTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.exit_highlight.png")) as Texture2D;
            gui_PS_noNormalTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.no_normal.png")) as Texture2D;
            gui_PS_noHighlightTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.no_highlight.png")) as Texture2D;
            gui_PS_yesNormalTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.yes_normal.png")) as Texture2D;
            gui_PS_yesHighlightTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.yes_highlight.png")) as Texture2D;
            gui_PS_youSureTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.you_sure_box.png")) as Texture2D;
            gui_PS_loadNormalTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.load_new_normal.png")) as Texture2D;
            gui_PS_loadHighlightTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.load_new_highlight.png")) as Texture2D;
            gui_PS_baseTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.pause_base.png")) as Texture2D;
            gui_PS_instructionsNormalTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.pause_intructions_normal.png")) as Texture2D;
            gui_PS_instructionsHighlightTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.pause_instructions_hightlight.png")) as Texture2D;
            gui_PS_resumeNormalTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.resume_normal.png")) as Texture2D;
            gui_PS_resumeHighlightTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.resume_highlight.png")) as Texture2D;
            gui_ES_baseTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.ScoreScreen.final_score_base.png")) as Texture2D;
            gui_ES_playNormalTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.ScoreScreen.play_another_normal.png")) as Texture2D;
            gui_ES_playHighlightTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.ScoreScreen.play_another_highlight.png")) as Texture2D;
            gui_ES_returnNormalTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.ScoreScreen.return_normal.png")) as Texture2D;
            gui_ES_returnHighlightTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.ScoreScreen.return_highlight.png")) as Texture2D;
            gui_ES_boxTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.ScoreScreen.box.png")) as Texture2D;
            gui_ES_newHiScoreTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.ScoreScreen.new_high_score.png")) as Texture2D;
            gui_LS_baseTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.LoadSong.load_song.png")) as Texture2D;
            gui_LS_loadingTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.LoadSong.loading.png")) as Texture2D;
            gui_HS_helpPauseTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.Instructions.instructions_from_pause.png")) as Texture2D;
            gui_HS_helpTitleTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.Instructions.instructions_from_title.png")) as Texture2D;
            gui_HSS_baseTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.HiScoreScreen.hi_score_base.png")) as Texture2D;
            gui_CS_creditTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.Credits.credits.png")) as Texture2D;


            // Loading font for the scoring system
            scoreTexture = new Texture2D[SCORE_FRAMES];
            // Digit glyphs are loaded by value, so scoreTexture[d] is the picture of digit d.
            for (int i = 0; i < SCORE_FRAMES; i++)
            {
                scoreTexture[i] = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.font." + i + ".png")) as Texture2D;
            }

            scoreTextTexture[0] = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.font.score.png")) as Texture2D;
            colonTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.font.colon.png")) as Texture2D;
            scoreDomeTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.background.score_bubble.png")) as Texture2D;
            lose1000Texture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.font.negative.png")) as Texture2D;

            // Loading the textures we are using
            clawTexture[0] = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.AvatarTextures.Earth_ClawF2.png")) as Texture2D;
            clawTexture[1] = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.AvatarTextures.Fire_ClawF2.png")) as Texture2D;
            clawTexture[2] = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.AvatarTextures.Water_ClawF2.png")) as Texture2D;

            armTexture[0] = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.AvatarTextures.Left_Earth.png")) as Texture2D;
            armTexture[1] = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.AvatarTextures.Left_Fire.png")) as Texture2D;
            armTexture[2] = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.AvatarTextures.Left_Water.png")) as Texture2D;

            // Load the spinning ship
            shipTexture = new Texture2D[3, 5];
            for (int i = 0; i < TOTAL_SHIP_FRAMES[0]; i++)
            { shipTexture[0, i] = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.AvatarTextures.Earth_ShipF" + (i + 1) + ".png")) as Texture2D; }
            for (int i = 0; i < TOTAL_SHIP_FRAMES[1]; i++)
            { shipTexture[1, i] = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.AvatarTextures.Fire_ShipF" + (i + 1) + ".png")) as Texture2D; }
            for (int i = 0; i < TOTAL_SHIP_FRAMES[2]; i++)
            { shipTexture[2, i] = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.AvatarTextures.Water_ShipF" + (i + 1) + ".png")) as Texture2D; }

            // Load background
            BackgroundTexture = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.background.city_no_windows.png")) as Texture2D;
            TopBarTexture[0] = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.background.get_earth.png")) as Texture2D;
            TopBarTexture[1] = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.background.get_fire.png")) as Texture2D;
            TopBarTexture[2] = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.background.get_water.png")) as Texture2D;
            TopBarScrollTexture[0] = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.background.earth_bar.png")) as Texture2D;
            TopBarScrollTexture[1] = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.background.fire_bar.png")) as Texture2D;
            TopBarScrollTexture[2] = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.background.water_bar.png")) as Texture2D;

            // Load bombs
            bombTexture = new Texture2D[5, 6];
            for (int i = 0; i < TOTAL_BOMB_FRAMES[0]; i++)
            { bombTexture[0, i] = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.Bombs.earth_F" + (i + 1) + ".png")) as Texture2D; }
            for (int i = 0; i < TOTAL_BOMB_FRAMES[1]; i++)
            { bombTexture[1, i] = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.Bombs.fire_F" + (i + 1) + ".png")) as Texture2D; }
            for (int i = 0; i < TOTAL_BOMB_FRAMES[2]; i++)
            { bombTexture[2, i] = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.Bombs.water_F" + (i + 1) + ".png")) as Texture2D; }
            for (int i = 0; i < TOTAL_BOMB_FRAMES[4]; i++)
            { bombTexture[4, i] = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.Bombs.Explode_F" + (i + 1) + ".png")) as Texture2D; }
            for (int i = 0; i < TOTAL_BOMB_FRAMES[3]; i++)
            { bombTexture[3, i] = Texture.FromFile(device, theAssembly.GetManifestResourceStream("Jukebox.MrHands.Bombs.mine_F" + (i + 1) + ".png")) as Texture2D; }

            // Created last; Draw depends on it for every mode.
            spriteBatch = new SpriteBatch(device);
        }


        /// <summary>
        /// Advances the current mode by one frame from controller input; only the branch matching
        /// gameMode runs, apart from the song-end check before it.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Frame time in seconds, used by every timer below.
            double elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // See if the song just ended. If so, and they are supposed to be playing, update it
            if (gameMode == GAME_PLAY && !isRetracting[0] && !isRetracting[1])
            {
                if (jukebox.audioObject.SongIsOver() == true)
                {
                    folderScrolling = 0; folderScrollOffset = 0; folderScrollPauseTimer = SCROLL_PAUSE;

                    gameMode = END_SCREEN;

                    newHighScore = false;
                    // Qualifies when the score at least ties the tenth entry; the initials start
                    // as A, A, A with the cursor on the first letter.
                    if (score >= hiScores[9])
                    {
                        newHighScore = true;
                        currentInitial = 0;
                        initials[0] = 65;
                        initials[1] = 65;
                        initials[2] = 65;
                        checkedIn = false;
                    }
                }
            }

            // The game menu
            if (gameMode == START_SCREEN)
            {
                // Accumulates time so stick steps repeat at most every scrollLimitOuter seconds.
                timeSinceLastScroll += elapsed;

                // While the quit dialog is open, a firm stick push up selects Yes and a push down
                // selects No; the menu cursor stays put.
                if (exitSelection != EXIT_HIDE)
                {
                    if ((InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.75f))
                    {
                        exitSelection = EXIT_YES;
                    }
                    else if ((InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.75f))
                    {
                        exitSelection = EXIT_NO;
                    }
                }
                else
                {
                    // Stick down (negative Y) moves to the next entry and up to the previous one,
                    // with no wrap-around at either end.
                    if (timeSinceLastScroll >= scrollLimitOuter && (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.75f) && (startSelection + 1 < NUM_START_SELECTIONS))
                    {
                        timeSinceLastScroll = 0;
                        startSelection++;
                    }
                    else if (timeSinceLastScroll >= scrollLimitOuter && (InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.75f) && (startSelection > 0))
                    {
                        timeSinceLastScroll = 0;
                        startSelection--;
                    }

                }

                // A acts on the dialog first if it is open, and otherwise on the highlighted menu
                // entry.
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                {
                    if (exitSelection == EXIT_NO)
                    {
                        exitSelection = EXIT_HIDE;
                    }
                    else if (exitSelection == EXIT_YES)
                    {
                        exitSelection = EXIT_HIDE;
                        startSelection = START_PLAY;
                        // Confirmed quit: the dialog is hidden, the cursor returns to Play and the
                        // launcher's Reset is called.
                        jukebox.Reset();
                    }
                    else if (startSelection == START_PLAY)
                    {
                        // Entering the browser clears scroll offsets for the current listing but
                        // keeps the folder and cursor from last time.
                        gameMode = LOAD_FILE;
                        folderScrollOffset = 0; folderScrolling = 0;
                        for (int i = 0; i < fileList.Length; i++)
                        {
                            fileScrollOffset[i] = 0; fileScrolling[i] = 0;
                        }
                    }
                    else if (startSelection == START_HELP)
                    {
                        gameMode = HELP_SCREEN;
                        lastMode = START_SCREEN;
                    }
                    else if (startSelection == START_HI_SCORES)
                    {
                        // Each high-score row starts still, holds for SCROLL_PAUSE, then begins
                        // scrolling if it is too long.
                        for (int i = 0; i < 10; i++) { hiScoreScrolling[i] = 0; hiScoreScrollOffset[i] = 0;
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
                // While a song is loading, browser input is ignored and the branch only waits for
                // Draw to report that the overlay has been shown.
                if (showLoading == true)
                {
                    // Once the overlay has been drawn, the chosen file is opened and paused at
                    // once, so the song waits on GAME_START until the player presses A.
                    if (hasShownLoading == true)
                    {
                        // Start playing the song that was selected.
                        jukebox.audioObject.PlayFile(fileList[currentFile]); jukebox.audioObject.PauseSong();

                        gameMode = GAME_START;
                        showLoading = false;
                        hasShownLoading = false;
                    }
                }
                else
                {
                    // The browser throttles both shoulder jumps and stick scrolling on this timer.
                    timeSinceLastScroll += elapsed;

                    // Change directories an alphabet at a time
                    if (InputManager.ControllerLeftShoulderBtnDown(PlayerIndex.One) && timeSinceLastScroll > scrollLimitInner && fileList.Length > 0)
                    {
                        // Left shoulder jumps back to the first entry of the previous first-letter
                        // group. Each pass walks back past one group, and the final +1 steps onto
                        // its first entry. Example with entries a1, a2, b1, b2 and the cursor on
                        // b2: pass one stops at a2, pass two runs off the front to -1, and the
                        // result is a1.
                        for (int i = 0; i < 2; i++)
                        {
                            // A previous pass may leave the cursor at -1; it is moved back to 0
                            // before indexing.
                            if (currentFile == -1) { currentFile++; }
                            // The first letter is read after the last path separator. For names
                            // ending in a separator, such as drive roots, the letter is read from
                            // the start of the string instead.
                            int lastSlash = fileList[currentFile].LastIndexOf(Path.DirectorySeparatorChar) + 1;
                            if (lastSlash < fileList[currentFile].Length) { lastSlash = fileList[currentFile].LastIndexOf(Path.DirectorySeparatorChar) + 1; } else { lastSlash = 0; }
                            // Letters are compared case-insensitively so mixed-case names fall
                            // into the same group.
                            string firstLetter = fileList[currentFile].Substring(lastSlash, 1).ToLower();
                            // Walks back while the first letter still matches, recomputing the
                            // separator position for each entry.
                            while (currentFile >= 0 && fileList[currentFile].Substring(lastSlash, 1).ToLower().CompareTo(firstLetter) == 0)
                            {
                                currentFile = currentFile - 1;
                                if (currentFile >= 0)
                                {
                                    lastSlash = fileList[currentFile].LastIndexOf(Path.DirectorySeparatorChar) + 1;
                                    if (lastSlash < fileList[currentFile].Length) { } else { lastSlash = 0; }
                                }
                            }
                        }
                        // Undoes the final overshoot so the cursor lands on the first entry of the
                        // group.
                        currentFile = currentFile + 1;
                        timeSinceLastScroll = 0;
                    }
                    else if (InputManager.ControllerRightShoulderBtnDown(PlayerIndex.One) && timeSinceLastScroll > scrollLimitInner && fileList.Length > 0)
                    {
                        // Right shoulder moves forward to the first entry whose first letter
                        // differs. Example: a1, a2, b1 with the cursor on a1 ends on b1.
                        int lastSlash = fileList[currentFile].LastIndexOf(Path.DirectorySeparatorChar) + 1;
                        if (lastSlash < fileList[currentFile].Length) { } else { lastSlash = 0; }
                        string firstLetter = fileList[currentFile].Substring(lastSlash, 1).ToLower();
                        while (currentFile < fileList.Length && fileList[currentFile].Substring(lastSlash, 1).ToLower().CompareTo(firstLetter) == 0)
                        {
                            currentFile = currentFile + 1;
                            if (currentFile < fileList.Length)
                            {
                                lastSlash = fileList[currentFile].LastIndexOf(Path.DirectorySeparatorChar) + 1;
                                if (lastSlash < fileList[currentFile].Length) { } else { lastSlash = 0; }
                            }
                        }
                        // If the last group was already current, the walk runs off the end and is
                        // pulled back to the final entry.
                        if (currentFile == fileList.Length) { currentFile = currentFile - 1; }
                        timeSinceLastScroll = 0;
                    }

                    // Back to the start menu
                    if (InputManager.ControllerYBtnDown(PlayerIndex.One, false))
                    {
                        // Y returns to the title; the scroll state is reset so the browser opens
                        // cleanly next time.
                        gameMode = START_SCREEN;

                        folderScrollPauseTimer = SCROLL_PAUSE; folderScrollOffset = 0; folderScrolling = 0;
                        for (int i = 0; i < fileList.Length; i++)
                        {
                            fileScrollPauseTimer[i] = SCROLL_PAUSE; fileScrollOffset[i] = 0; fileScrolling[i] = 0;
                        }
                    }
                    else
                    {
                        // A either opens a folder or, for an .mp3 entry, starts the loading
                        // handshake; other files do nothing.
                        if (InputManager.ControllerABtnDown(PlayerIndex.One, false) && fileList.Length > 0)
                        {
                            // Directory.Exists separates folders from files, because both kinds
                            // share fileList.
                            if (Directory.Exists(fileList[currentFile])) // Selected a directory
                            {
                                // Select directory, change current list to files in it
                                currentDirectory = fileList[currentFile];

                                folderScrollPauseTimer = SCROLL_PAUSE; folderScrollOffset = 0; folderScrolling = 0;

                                // Subfolders are listed, and any that cannot be read are filtered
                                // out before display.
                                string[] dirList = Directory.GetDirectories(currentDirectory);
                                // The index advances only on success. When an entry is removed,
                                // the entry shifted into its place is checked next, so every
                                // subfolder is tested exactly once.
                                for (int i = 0; i < dirList.Length; )
                                {
                                    try
                                    {
                                        // See if we are allowed to go into the directory
                                        string[] verify = Directory.GetFiles(dirList[i]);
                                        // A readable folder stays; a throwing GetFiles falls
                                        // through to the catch, which rebuilds the array without
                                        // entry i.
                                        i++;
                                    }
                                    catch (Exception ne)
                                    {
                                        // Access denied to that directory in combination with which user we are using
                                        string[] tempList = new string[dirList.Length - 1];

                                        // Copies the entries before the failing one, then those
                                        // after it, one place lower, into an array one shorter.
                                        for (int j = 0; j < i; j++)
                                        {
                                            tempList[j] = dirList[j];
                                        }

                                        for (int j = i + 1; j < dirList.Length; j++)
                                        {
                                            tempList[j - 1] = dirList[j];
                                        }

                                        dirList = new string[tempList.Length];
                                        tempList.CopyTo(dirList, 0);
                                    }
                                }

                                // Concerning the directories, sort so that we can find it easier
                                for (int i = 0; i < dirList.Length; i++)
                                {
                                    // Selection sort on lower-cased full paths, ascending, so
                                    // folders appear alphabetically regardless of case.
                                    int lowIndex = i;
                                    for (int j = i + 1; j < dirList.Length; j++)
                                    {
                                        if ((dirList[j].ToLower()).CompareTo(dirList[lowIndex].ToLower()) < 0)
                                            lowIndex = j;
                                    }
                                    string temp = dirList[lowIndex];
                                    dirList[lowIndex] = dirList[i];
                                    dirList[i] = temp;
                                }

                                // Only load mp3 files
                                string[] itemList = Directory.GetFiles(currentDirectory, "*.mp3");

                                // Sort the songs so that they are easier to find
                                for (int i = 0; i < itemList.Length; i++)
                                {
                                    // Same case-insensitive selection sort for the .mp3 files.
                                    int lowIndex = i;
                                    for (int j = i + 1; j < itemList.Length; j++)
                                    {
                                        if ((itemList[j].ToLower()).CompareTo(itemList[lowIndex].ToLower()) < 0)
                                            lowIndex = j;
                                    }
                                    string temp = itemList[lowIndex];
                                    itemList[lowIndex] = itemList[i];
                                    itemList[i] = temp;
                                }

                                // Push all of the elements onto the list
                                fileList = new string[dirList.Length + itemList.Length];
                                // Folders come first, then songs, so the letter-jump logic sees
                                // two separate alphabetical runs.
                                dirList.CopyTo(fileList, 0);
                                itemList.CopyTo(fileList, dirList.Length);

                                // The per-row scroll arrays are resized to match the new listing,
                                // and every row starts held at its start position.
                                fileScrollPauseTimer = new double[fileList.Length];
                                fileScrollOffset = new double[fileList.Length];
                                fileScrolling = new int[fileList.Length];

                                for (int i = 0; i < fileList.Length; i++)
                                {
                                    fileScrollPauseTimer[i] = SCROLL_PAUSE; fileScrollOffset[i] = 0; fileScrolling[i] = 0;
                                }

                                // The cursor starts on the first entry of the newly opened folder.
                                currentFile = 0;
                            }
                            else if (fileList[currentFile].ToLower().EndsWith(".mp3")) // Selected a song file, process it
                            {
                                // Only flags the load; the file is opened on a later Update, after
                                // Draw has shown the overlay.
                                showLoading = true;
                            }
                        }
                        // B goes up one level. From a drive root, or from the drive list itself,
                        // it shows the drive list.
                        if (InputManager.ControllerBBtnDown(PlayerIndex.One, false))
                        {
                            // Move up one level in the directory
                            if (currentDirectory != null && Directory.GetParent(currentDirectory) != null)
                            {
                                // The folder being left is remembered so the cursor can be placed
                                // back on it in the parent listing.
                                string currentDirectoryBackup = currentDirectory;

                                // The parent's full path becomes the folder that is listed and
                                // shown in the header.
                                currentDirectory = Directory.GetParent(currentDirectory).FullName;

                                folderScrollPauseTimer = SCROLL_PAUSE; folderScrollOffset = 0; folderScrolling = 0;

                                // The parent listing is built with the same unreadable-folder
                                // filter, sorts and folder-then-song order used when opening a
                                // folder.
                                string[] dirList = Directory.GetDirectories(currentDirectory);
                                for (int i = 0; i < dirList.Length; )
                                {
                                    try
                                    {
                                        string[] verify = Directory.GetFiles(dirList[i]);
                                        i++;
                                    }
                                    catch (Exception ne)
                                    {
                                        // You don not have access to this directory, based on your user, don't display it
                                        string[] tempList = new string[dirList.Length - 1];

                                        for (int j = 0; j < i; j++)
                                        {
                                            tempList[j] = dirList[j];
                                        }

                                        for (int j = i + 1; j < dirList.Length; j++)
                                        {
                                            tempList[j - 1] = dirList[j];
                                        }

                                        dirList = new string[tempList.Length];
                                        tempList.CopyTo(dirList, 0);
                                    }
                                }

                                for (int i = 0; i < dirList.Length; i++)
                                {
                                    int lowIndex = i;
                                    for (int j = i + 1; j < dirList.Length; j++)
                                    {
                                        if ((dirList[j].ToLower()).CompareTo(dirList[lowIndex].ToLower()) < 0)
                                            lowIndex = j;
                                    }
                                    string temp = dirList[lowIndex];
                                    dirList[lowIndex] = dirList[i];
                                    dirList[i] = temp;
                                }

                                // Only .mp3 files are listed in the parent as well.
                                string[] itemList = Directory.GetFiles(currentDirectory, "*.mp3");

                                for (int i = 0; i < itemList.Length; i++)
                                {
                                    int lowIndex = i;
                                    for (int j = i + 1; j < itemList.Length; j++)
                                    {
                                        if ((itemList[j].ToLower()).CompareTo(itemList[lowIndex].ToLower()) < 0)
                                            lowIndex = j;
                                    }
                                    string temp = itemList[lowIndex];
                                    itemList[lowIndex] = itemList[i];
                                    itemList[i] = temp;
                                }

                                // The combined listing replaces fileList, and the scroll arrays
                                // are reallocated to its length straight after.
                                fileList = new string[dirList.Length + itemList.Length];
                                dirList.CopyTo(fileList, 0);
                                itemList.CopyTo(fileList, dirList.Length);

                                fileScrollPauseTimer = new double[fileList.Length];
                                fileScrollOffset = new double[fileList.Length];
                                fileScrolling = new int[fileList.Length];

                                for (int i = 0; i < fileList.Length; i++)
                                {
                                    fileScrollPauseTimer[i] = SCROLL_PAUSE; fileScrollOffset[i] = 0; fileScrolling[i] = 0;
                                }

                                // Defaults to the top, then moves onto the folder just left if it
                                // is in the listing.
                                currentFile = 0;

                                // Exact string match against the remembered full path, which works
                                // because both come from the same directory APIs.
                                for (int i = 0; i < fileList.Length; i++)
                                {
                                    if (fileList[i] == currentDirectoryBackup)
                                        currentFile = i;
                                }
                            }
                            else // Move up to the logical drives list
                            {
                                // Leaving the top level restores the drive list and clears
                                // currentDirectory, so names are shown in full again.
                                fileList = Directory.GetLogicalDrives();
                                currentDirectory = null;
                                currentFile = 0;

                                folderScrollPauseTimer = SCROLL_PAUSE; folderScrollOffset = 0; folderScrolling = 0;

                                fileScrollPauseTimer = new double[fileList.Length];
                                fileScrollOffset = new double[fileList.Length];
                                fileScrolling = new int[fileList.Length];

                                for (int i = 0; i < fileList.Length; i++)
                                {
                                    fileScrollPauseTimer[i] = SCROLL_PAUSE; fileScrollOffset[i] = 0; fileScrolling[i] = 0;
                                }
                            }
                        }

                        // Scroll through the song files
                        if ((InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.8) && timeSinceLastScroll > scrollLimitOuter || (InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.4) && timeSinceLastScroll > scrollLimitInner)
                        {
                            // A strong upward tilt (over 0.8) steps every scrollLimitOuter seconds
                            // and a gentle one (over 0.4) every scrollLimitInner. The timer resets
                            // even at the top of the list, so holding there builds up no backlog.
                            if (currentFile > 0)
                            {
                                currentFile--;
                                fileScrollPauseTimer[currentFile] = SCROLL_PAUSE;
                                fileScrollOffset[currentFile] = 0;
                            }
                            // The newly highlighted row gets a fresh pause so its name is readable
                            // before it starts scrolling.
                            timeSinceLastScroll = 0;
                        }

                        if ((InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.8) && timeSinceLastScroll > scrollLimitOuter || (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.4) && timeSinceLastScroll > scrollLimitInner)
                        {
                            // Downward tilt works the same way; the cursor stops at the last
                            // entry.
                            if (currentFile < fileList.Length - 1)
                            {
                                currentFile++;
                                fileScrollPauseTimer[currentFile] = SCROLL_PAUSE;
                                fileScrollOffset[currentFile] = 0;
                            }
                            timeSinceLastScroll = 0;
                        }
                    }
                }
            }
            else if (gameMode == GAME_START)
            {
                // A unpauses the song opened during loading and starts a fresh round.
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                {
                    jukebox.audioObject.UnpauseSong();
                    gameMode = GAME_PLAY;
                    ResetGame();
                }
            }
            else if (gameMode == GAME_PLAY)
            {
                // Lets the audio object advance its analysis before the z-score is read below.
                jukebox.audioObject.Update(elapsed);  // Time and elapsed may be the same thing by now

                // Hook called every play frame; its body is empty.
                ProcessSoundInfo();

                // Counts down the gained-points bubble; DrawLastScore hides it once this is no
                // longer positive.
                if (timeToDisplayLastScore > 0) timeToDisplayLastScore -= elapsed;

                // One audio reading per frame drives both the level energy and the scroll bar.
                // Example: a z-score of 0.5 adds 0.25 to energyTotal and takes 1 from timer, so a
                // level change takes 412 frames at that level.
                double zScore = jukebox.audioObject.GetNormalizedZScore();
                energyTotal += zScore / 2;
                timer -= zScore * 2;


                // Level change: fill cleared slots with new bombs while keeping survivors, move to
                // the next colour (0, 1, 2, then back to 0), and restart energy and the scroll
                // bar.
                if (energyTotal >= 103)
                {
                    // No override here, so only NONE slots get new types and surviving bombs keep
                    // their colour.
                    GenerateBombs();
                    armColor++;
                    energyTotal = 0;
                    timer = 103;
                    if (armColor > 2) { armColor = 0; }
                }


                // Update the avatar's position from user input
                if (!isExploding[0]) UpdateAvatar(0, elapsed);
                // Claws move before UpdateChain so each arm is rebuilt from this frame's claw
                // position; exploding claws are moved by UpdateChain instead.
                if (!isExploding[1]) UpdateAvatar(1, elapsed);

                // Update bombs and logic for hitting
                UpdateBombs(elapsed);
                // Advances the ship animation; UpdateBombs, called just before it, handles bomb
                // frames.
                UpdateShip(elapsed);

                // Update chains and logic for flashes and such
                UpdateChain(0, elapsed);
                // Rebuilds, retracts or explodes each arm depending on its flags.
                UpdateChain(1, elapsed);

                // If the user decides to place another anchor point, do so
                if (InputManager.ControllerLeftShoulderBtnDown(PlayerIndex.One, false))
                {
                    // Measures from the top anchor, which is the claw, back to the anchor before
                    // it; numAnchors is always at least 2, so both indexes are valid.
                    double aX = anchorPoint[0, numAnchors[0] - 1].X - anchorPoint[0, numAnchors[0] - 2].X;
                    double aY = anchorPoint[0, numAnchors[0] - 1].Y - anchorPoint[0, numAnchors[0] - 2].Y;

                    // Math.Pow with 0.5 is a square root, giving the straight-line distance.
                    double dist = Math.Pow((aX * aX + aY * aY), 0.5);

                    // Near the previous anchor, a press removes the top anchor so the claw takes
                    // over the previous one. The base and the claw-following anchor are never
                    // removed.
                    if (numAnchors[0] > 2 && dist < ANCHOR_REMOVAL_DISTANCE)
                    {
                        numAnchors[0]--;
                    }
                    else
                    {
                        // A new anchor is placed at the claw. The old top entry stays where it
                        // was, now fixed, and the new top entry follows the claw from here on.
                        if (numAnchors[0] + 1 < MAX_NUM_ANCHORS)
                        {
                            // Written into the next free slot before the count grows, so it
                            // becomes the new last entry, which UpdateAvatar keeps on the claw.
                            anchorPoint[0, numAnchors[0]].X = (float)avatar[0].baseX;
                            anchorPoint[0, numAnchors[0]].Y = (float)avatar[0].baseY;
                            numAnchors[0]++;
                        }
                    }
                }
                // Right shoulder does the same for the right arm.
                if (InputManager.ControllerRightShoulderBtnDown(PlayerIndex.One, false))
                {
                    double aX = anchorPoint[1, numAnchors[1] - 1].X - anchorPoint[1, numAnchors[1] - 2].X;
                    double aY = anchorPoint[1, numAnchors[1] - 1].Y - anchorPoint[1, numAnchors[1] - 2].Y;

                    double dist = Math.Pow((aX * aX + aY * aY), 0.5);

                    if (numAnchors[1] > 2 && dist < ANCHOR_REMOVAL_DISTANCE)
                    {
                        numAnchors[1]--;
                    }
                    else
                    {
                        if (numAnchors[1] + 1 < MAX_NUM_ANCHORS)
                        {
                            anchorPoint[1, numAnchors[1]].X = (float)avatar[1].baseX;
                            anchorPoint[1, numAnchors[1]].Y = (float)avatar[1].baseY;
                            numAnchors[1]++;
                        }
                    }
                }

                // The following defines what happens when they decide to retract their arms
                if ((!jukebox.audioObject.SongIsOver() && !isRetracting[0] && !isExploding[0]) && InputManager.ControllerLeftTrigger(PlayerIndex.One) > .5)
                {
                    // Before reeling in, each ball is moved halfway towards the next one and its
                    // base is shifted by half a ball, 11 px each way. The retraction steps then
                    // read base and x/y in the same top-left frame.
                    for (int i = 0; i < numArmBalls[0]; i++)
                    {
                        // The last ball has no successor, so only its base is shifted.
                        if (i < numArmBalls[0] - 1)
                        {
                            armBalls[0, i].x = (armBalls[0, i].x + armBalls[0, i + 1].x) / 2;
                            armBalls[0, i].y = (armBalls[0, i].y + armBalls[0, i + 1].y) / 2;
                        }
                        armBalls[0, i].baseX -= (ARM_WIDTH / 2);
                        armBalls[0, i].baseY -= (ARM_HEIGHT / 2);
                    }

                    // Retraction starts from the last ball, the one nearest the base; DrawChain
                    // hides balls beyond retractionBall.
                    isRetracting[0] = true;
                    // With zero balls this is -1, and the first removal step in UpdateChain ends
                    // the retraction at once.
                    retractionBall[0] = numArmBalls[0] - 1;
                    timeSinceLastRetractionBall[0] = 0;
                    removeThisTime[0] = false;
                }

                // Right trigger starts the same retraction for the right arm; neither can start
                // after the song has ended or while that arm is exploding.
                if ((!jukebox.audioObject.SongIsOver() && !isRetracting[1] && !isExploding[1]) && InputManager.ControllerRightTrigger(PlayerIndex.One) > .5)
                {
                    for (int i = 0; i < numArmBalls[1]; i++)
                    {
                        if (i < numArmBalls[1] - 1)
                        {
                            armBalls[1, i].x = (armBalls[1, i].x + armBalls[1, i + 1].x) / 2;
                            armBalls[1, i].y = (armBalls[1, i].y + armBalls[1, i + 1].y) / 2;
                        }
                        armBalls[1, i].baseX -= (ARM_WIDTH / 2);
                        armBalls[1, i].baseY -= (ARM_HEIGHT / 2);
                    }

                    isRetracting[1] = true;
                    retractionBall[1] = numArmBalls[1] - 1;
                    timeSinceLastRetractionBall[1] = 0;
                    removeThisTime[1] = false;
                }

                // Start pauses the song and opens the pause menu with Resume highlighted.
                if (InputManager.ControllerStartBtnDown(PlayerIndex.One, false))
                {
                    // PAUSE_SCREEN also draws the frozen game scene under the menu, because Draw
                    // handles it together with GAME_PLAY.
                    gameMode = PAUSE_SCREEN;
                    pauseSelection = PAUSE_PLAY;
                    timeSinceLastScroll = 0;
                    jukebox.audioObject.PauseSong();
                }
            }
            else if (gameMode == PAUSE_SCREEN)
            {
                // The pause menu uses a firmer 0.95 stick threshold than the title menu.
                timeSinceLastScroll += elapsed;

                // While the quit dialog is open, up selects Yes and down selects No.
                if (exitSelection != EXIT_HIDE)
                {
                    if ((InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.95f))
                    {
                        exitSelection = EXIT_YES;
                    }
                    else if ((InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.95f))
                    {
                        exitSelection = EXIT_NO;
                    }
                }
                else
                {
                    // Down moves forward and up moves back; the range is fixed just below.
                    if (timeSinceLastScroll >= scrollLimitOuter && (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.95f))
                    {
                        pauseSelection++;
                        timeSinceLastScroll = 0;
                    }
                    else if (timeSinceLastScroll >= scrollLimitOuter && (InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.95f))
                    {
                        pauseSelection--;
                        timeSinceLastScroll = 0;
                    }

                    // Wraps -1 to the last entry and NUM_PAUSE_SELECTIONS to 0, so the cursor
                    // cycles through all four.
                    if (pauseSelection == -1) pauseSelection = NUM_PAUSE_SELECTIONS - 1;
                    else if (pauseSelection == NUM_PAUSE_SELECTIONS) pauseSelection = 0;
                }

                // Perform action
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                {
                    // A answers the dialog first when it is open, then acts on the highlighted
                    // entry.
                    if (exitSelection == EXIT_NO)
                    {
                        exitSelection = EXIT_HIDE;
                    }
                    else if (exitSelection == EXIT_YES)
                    {
                        // Confirmed quit returns to the title with both menus reset and calls the
                        // launcher's Reset.
                        gameMode = START_SCREEN;
                        exitSelection = EXIT_HIDE;
                        startSelection = START_PLAY;
                        pauseSelection = PAUSE_PLAY;
                        // The song stays paused; the launcher's Reset is the only other step taken
                        // on quitting.
                        jukebox.Reset();
                    }
                    else if (pauseSelection == PAUSE_PLAY)
                    {
                        // Resume returns to play and continues the song from where it paused.
                        gameMode = GAME_PLAY;
                        jukebox.audioObject.UnpauseSong();
                    }
                    else if (pauseSelection == PAUSE_HELP)
                    {
                        // Help remembers the pause menu so A returns here and Draw shows the
                        // pause-menu version of the help screen.
                        gameMode = HELP_SCREEN;
                        lastMode = PAUSE_SCREEN;
                    }
                    else if (pauseSelection == PAUSE_LOAD)
                    {
                        // Load new song keeps the browser's current folder and only resets the
                        // scroll offsets.
                        gameMode = LOAD_FILE;

                        folderScrollOffset = 0; folderScrolling = 0;
                        for (int i = 0; i < fileList.Length; i++)
                        {
                            fileScrollOffset[i] = 0; fileScrolling[i] = 0;
                        }
                    }
                    else if (pauseSelection == PAUSE_EXIT)
                    {
                        // Exit opens the confirm dialog with No highlighted.
                        exitSelection = EXIT_NO;
                    }
                }
                else if (InputManager.ControllerStartBtnDown(PlayerIndex.One, false))
                {
                    // Start also resumes, but only when A was not pressed in the same frame.
                    gameMode = GAME_PLAY;
                    jukebox.audioObject.UnpauseSong();
                }

            }
            else if (gameMode == HELP_SCREEN)
            {
                // Returns to whichever screen opened help.
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                    gameMode = lastMode;
            }
            else if (gameMode == CREDIT_SCREEN)
            {
                // Any A press leaves the credits for the title screen.
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                {
                    gameMode = START_SCREEN;
                }
            }
            else if (gameMode == HI_SCORE_SCREEN)
            {
                // Same for the high-score screen.
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                {
                    gameMode = START_SCREEN;
                }
            }
            else if (gameMode == END_SCREEN)
            {
                // Initials entry comes first for a new high score. Until it is confirmed, the
                // Play/Return choice cannot be used.
                if (newHighScore && !checkedIn)
                {
                    // Throttles letter changes and cursor moves to one per scrollLimitOuter
                    // seconds.
                    timeSinceLastScroll += elapsed;
                    // Stick up steps the current letter back through the alphabet.
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.95f && timeSinceLastScroll >= scrollLimitOuter)
                    {
                        initials[currentInitial]--;
                        // Stepping below A wraps to Z, and stepping past Z (below) wraps to A.
                        if (initials[currentInitial] < 65) initials[currentInitial] = 90;
                        timeSinceLastScroll = 0;
                    }
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.95f && timeSinceLastScroll >= scrollLimitOuter)
                    {
                        initials[currentInitial]++;
                        if (initials[currentInitial] > 90) initials[currentInitial] = 65;
                        timeSinceLastScroll = 0;
                    }
                    // Left and right move between the three letters, clamped at both ends without
                    // wrapping.
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).X > 0.95f && timeSinceLastScroll >= scrollLimitOuter)
                    {
                        currentInitial++;
                        if (currentInitial > 2) currentInitial = 2;
                        timeSinceLastScroll = 0;
                    }
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).X < -0.95f && timeSinceLastScroll >= scrollLimitOuter)
                    {
                        currentInitial--;
                        if (currentInitial < 0) currentInitial = 0;
                        timeSinceLastScroll = 0;
                    }
                    // A confirms the current letter and moves right; confirming the third sets
                    // checkedIn and returns the cursor to the first letter.
                    if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                    {
                        // The cursor is moved before the check, so the third press pushes it to 3
                        // and triggers check-in.
                        currentInitial++;
                        if (currentInitial > 2)
                        {
                            currentInitial = 0;
                            checkedIn = true;
                        }
                    }
                    // B steps back one letter; it does nothing on the first letter.
                    if (currentInitial > 0 && InputManager.ControllerBBtnDown(PlayerIndex.One, false))
                    {
                        currentInitial--;
                    }
                }
                else
                {
                    // After check-in, stick up chooses Play Another and down chooses Return.
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.95f)
                        endSelection = END_PLAY;
                    else if (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.95f)
                        endSelection = END_EXIT;

                    // B clears checkedIn, reopening the initials editor before anything is saved.
                    if (InputManager.ControllerBBtnDown(PlayerIndex.One, false))
                    {
                        checkedIn = false;
                    }
                    // A records the high score, if there is one, and then leaves according to
                    // endSelection.
                    if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                    {
                        // The entry is inserted only here, so backing out with B before pressing A
                        // saves nothing.
                        if (newHighScore)
                        {
                            // Insertion sort step: entries below the new score move down one
                            // place, and the old tenth entry falls off.
                            int place = 9;

                            // Strictly lower entries move down, so an equal score stays above the
                            // new one. Example: with 500 and 100 in the last two places, a score
                            // of 600 moves 500 into tenth place and lands in ninth, above it.
                            while ((place > 0) && hiScores[place - 1] < score)
                            {
                                hiScores[place] = hiScores[place - 1];
                                hiScoreList[place] = hiScoreList[place - 1];
                                place--;
                            }

                            // The track label is built from the name still highlighted in the
                            // browser.
                            string track = fileList[currentFile];
                            // Inside a folder the label drops the path and the last four
                            // characters, the ".mp3" extension. Example: "C:\m\song.mp3" has its
                            // last separator at 4, giving Substring(5, 13 - 4 - 5) = "song".
                            if (currentDirectory != null)
                            {
                                int lastSlash = track.LastIndexOf(Path.DirectorySeparatorChar);
                                // The length passed is the name length after the separator minus
                                // four.
                                if (lastSlash < track.Length) track = track.Substring(lastSlash + 1, track.Length - lastSlash - 5);
                            }

                            // place is where the shifting stopped, the first slot whose entry is
                            // not lower than the score.
                            hiScores[place] = score;
                            // Builds the stored entry as three initials, a bar, then the track
                            // label, matching the layout the high-score screen splits.
                            hiScoreList[place] = ((char)initials[0]).ToString() + ((char)initials[1]).ToString() + ((char)initials[2]).ToString() + '|' + track;
                        }

                        // Play Another goes back to the browser with a reset round, so the next
                        // song starts from zero.
                        if (endSelection == END_PLAY)
                        {
                            // ResetGame runs again on GAME_START, so the round is reset twice on
                            // this path.
                            gameMode = LOAD_FILE;
                            ResetGame();
                        }
                        else if (endSelection == END_EXIT)
                        {
                            gameMode = START_SCREEN;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves one claw from its stick, points the claw along the stick, works out the rotated
        /// draw position, clamps it to the field and pins the arm's top anchor to it.
        /// </summary>
        private void UpdateAvatar(int side, double elapsed)
        {
            // Handle the animations
            avatar[side].timeSinceLastFrame += elapsed;
            // Keeps the animation timer below one frame period, 1/12 s, carrying over any excess.
            if (avatar[side].timeSinceLastFrame > 1 / FPS)
            {
                avatar[side].timeSinceLastFrame -= 1 / FPS;
            }

            // Making the avatar move left and right
            float moveX = 0;
            // Stick values run from -1 to 1; positive Y is up on the stick.
            float moveY = 0;

            // Side 0 reads the left stick and side 1 the right stick.
            if(side == 0)
            {
                moveX = InputManager.ControllerLeftStick(PlayerIndex.One).X;
                moveY = InputManager.ControllerLeftStick(PlayerIndex.One).Y;
            }
            else if(side == 1)
            {
                moveX = InputManager.ControllerRightStick(PlayerIndex.One).X;
                moveY = InputManager.ControllerRightStick(PlayerIndex.One).Y;
            }

            // A reeling arm keeps its claw still against the stick; UpdateChain moves it instead.
            if (!isRetracting[side])
            {
                avatar[side].baseX += moveX * MOVE_SPEED;

                // Subtracted because screen Y grows downwards while stick Y grows upwards.
                avatar[side].baseY -= moveY * MOVE_SPEED;
            }

            // Calculate the angle to display the avatar's arm at
            Vector2 directionVector = new Vector2(moveX, moveY);

            // With the stick centred the rotation is kept, so the claw holds its last heading.
            if (directionVector != new Vector2(0, 0))
            {
                // Normalize the result and check into a legal range
                directionVector.Normalize();
                // Flips to screen orientation before taking the angle.
                directionVector.Y *= -1;

                // Asin gives an angle from -π/2 to π/2, which only covers rightward headings.
                // Example: stick straight up gives Y = -1 after the flip, so the rotation is -π/2,
                // pointing up on screen.
                double rotationSin = Math.Asin(directionVector.Y);

                // Rightward or vertical headings use the angle as is.
                if (directionVector.X >= 0)
                {
                    avatar[side].rotation = rotationSin;
                }
                else if (directionVector.X < 0)
                {
                    // Leftward headings are mirrored. Example: stick fully left gives Y = 0, so
                    // rotation = π.
                    avatar[side].rotation = Math.PI - rotationSin;
                }
            }

            // Calculate the transformed position
            avatar[side].scale = 1;

            // Offset from the claw's pivot to the texture's top-left corner, (-11, -23) at scale
            // 1. DrawAvatar rotates about the top-left, so this offset is rotated with the claw to
            // keep the pivot fixed.
            double transX = -1 * ARM_WIDTH / 2 * avatar[side].scale;
            double transY = -23 * avatar[side].scale;

            // Standard 2-D rotation of (transX, transY). At rotation 0 the draw corner is simply
            // baseX - 11, baseY - 23.
            double sin = Math.Sin(avatar[side].rotation);
            double cos = Math.Cos(avatar[side].rotation);

            // Truncated to whole pixels for drawing.
            avatar[side].x = (int)(avatar[side].baseX + (transX * cos - transY * sin));
            avatar[side].y = (int)(avatar[side].baseY + (transY * cos + transX * sin));

            // If they move to the screen edge, clamp it
            if (avatar[side].baseX < avatar[side].width / 2) avatar[side].baseX = avatar[side].width / 2;
            else if (avatar[side].baseX > 600 - avatar[side].width / 2) avatar[side].baseX = 600 - avatar[side].width / 2;
            // The play area is 600 wide and runs from y = 84, below the top bar, to 800; half the
            // claw size keeps the claw inside it.
            if (avatar[side].baseY < 84 + avatar[side].height / 2) avatar[side].baseY = 84 + avatar[side].height / 2;
            else if (avatar[side].baseY > 800 - avatar[side].height / 2) avatar[side].baseY = 800 - avatar[side].height / 2;

            // Update the top anchor
            anchorPoint[side, numAnchors[side] - 1].X = (float)avatar[side].baseX;
            // The last anchor always tracks the claw, so the arm ends where the claw is.
            anchorPoint[side, numAnchors[side] - 1].Y = (float)avatar[side].baseY;
        }

        // Generates the bombs, handles logic between level changes and such
        private void GenerateBombs()
        {
            // Refill without overriding: surviving bombs keep their type and only empty slots get
            // new ones.
            GenerateBombs(false);
        }

        /// <summary>
        /// Tops up mines to at least five, then lays all 36 slots out on a 6 by 6 grid and gives
        /// new random colours to empty slots, or to every slot that is not a mine when overrideType
        /// is set.
        /// </summary>
        private void GenerateBombs(bool overrideType)
        {
            // Generate bombs
            int curX = 100;
            // The grid starts at (100, 500) and steps 75 px right and 75 px up, so columns run
            // from x = 100 to 475 and rows from y = 500 to 125.
            int curY = 500;
            int currentBomb = 0;

            // see how many Mines we have
            int numMines = 0;
            // Mines kept from earlier levels count towards the minimum of five.
            for (int i = 0; i < MAX_BOMBS; i++)
            { if (bomb[i].type == MINE) numMines++; }

            // Generate a few more mines if we don't have enough
            int tries = 0;
            // Random slots are tried at most 1000 times. Without the override only empty slots can
            // become mines, so a full board may end below five.
            while (numMines < 5 && tries < 1000)
            {
                int slot = RandomClass.Next(MAX_BOMBS);

                // With the override, a slot holding a coloured bomb can also be turned into a
                // mine.
                if (bomb[slot].type == NONE || (overrideType && bomb[slot].type != MINE))
                {
                    bomb[slot].type = MINE;
                    bomb[slot].currentFrame = 0;
                    numMines++;
                }
                tries++;
            }

            // Set up the bombs
            for (int i = 0; i < 6; i++)
            {
                // Slots are filled row by row, left to right, so slot index 6·row + column maps to
                // one fixed grid cell.
                for (int j = 0; j < 6; j++)
                {
                    // If we aren't supposed to overwrite it to a mine, and they aren't currently mines, give them new types
                    if ((overrideType && bomb[currentBomb].type != MINE) || bomb[currentBomb].type == NONE)
                    {
                        // Next with bounds 0 and 3 gives EARTH, FIRE or WATER; new bombs are never
                        // mines here.
                        bomb[currentBomb].type = RandomClass.Next(0, MAX_BOMBS / 12);
                        bomb[currentBomb].currentFrame = 0;
                    }

                    // Position and size are reset for every slot, cleared or not.
                    bomb[currentBomb].baseX = curX;
                    bomb[currentBomb].baseY = curY;
                    bomb[currentBomb].scale = 1;
                    bomb[currentBomb].height = BOMB_HEIGHT;
                    bomb[currentBomb].width = BOMB_WIDTH;

                    currentBomb++;
                    curX += 75;
                }
                // Back to the left column and one row up.
                curX = 100;
                curY -= 75;
            }
        }

        /// <summary>
        /// Steps the ship animation every 3/FPS = 0.25 s, wrapping at the frame count for the
        /// current colour.
        /// </summary>
        private void UpdateShip(double elapsed)
        {
            // Handle the animations
            ship.timeSinceLastFrame += elapsed;
            // Subtracting the period rather than zeroing keeps the frame rate steady when frames
            // are long.
            if (ship.timeSinceLastFrame > 3 / FPS)
            {
                ship.timeSinceLastFrame -= 3 / FPS;
                ship.currentFrame++;
                // Wraps exactly at the frame count for the current colour.
                if (ship.currentFrame == TOTAL_SHIP_FRAMES[armColor]) ship.currentFrame = 0;

            }
        }

        /// <summary>
        /// Per-arm state machine. An exploding arm spreads out and later resets, a retracting arm
        /// slides towards its base and scores when done, and otherwise the ball chain is rebuilt
        /// from the anchors and the current audio.
        /// </summary>
        private void UpdateChain(int side, double elapsed)
        {
            // Explosion takes precedence over retraction for this arm.
            if (isExploding[side])
            {
                timeSinceExplosion[side] += elapsed;
                // After three seconds the arm is reset: claw on the base anchor, two anchors, no
                // balls.
                if (timeSinceExplosion[side] >= TIME_PER_EXPLOSION)
                {
                    isExploding[side] = false;
                    avatar[side].baseX = anchorPoint[side, 0].X;
                    avatar[side].baseY = anchorPoint[side, 0].Y;
                    numAnchors[side] = 2;
                    numArmBalls[side] = 0;
                }
                else
                {
                    // Spread out
                    for (int i = 0; i < numArmBalls[side]; i++)
                    {
                        // Each ball moves along its own rotation by EXPLODE_SPEED px per frame,
                        // independent of frame time.
                        double sin = Math.Sin(armBalls[side, i].rotation);
                        double cos = Math.Cos(armBalls[side, i].rotation);

                        // The draw corner is offset by half a ball on both axes and rotated like
                        // the ball.
                        double transX = -1 * ARM_HEIGHT / 2 * armBalls[side, i].scale;

                        armBalls[side, i].baseX += EXPLODE_SPEED * cos;
                        armBalls[side, i].baseY += EXPLODE_SPEED * sin;

                        armBalls[side, i].x = (int)(armBalls[side, i].baseX + (transX * cos - transX * sin));
                        armBalls[side, i].y = (int)(armBalls[side, i].baseY + (transX * cos + transX * sin));
                    }

                    // Spread out the claw
                    {
                        // The claw flies off along its heading using the same pivot offset as
                        // UpdateAvatar.
                        double transX = -1 * ARM_WIDTH / 2 * avatar[side].scale;
                        double transY = -23 * avatar[side].scale;

                        double sin = Math.Sin(avatar[side].rotation);
                        double cos = Math.Cos(avatar[side].rotation);

                        avatar[side].baseX += EXPLODE_SPEED * cos;
                        avatar[side].baseY += EXPLODE_SPEED * sin;

                        avatar[side].x = (int)(avatar[side].baseX + (transX * cos - transY * sin));
                        avatar[side].y = (int)(avatar[side].baseY + (transY * cos + transX * sin));
                    }
                }
            }
            else
            {
                if (isRetracting[side])
                {
                    // Elapsed time is spent in fixed 0.01 s steps, so a long frame performs
                    // several steps.
                    timeSinceLastRetractionBall[side] += elapsed;
                    if (timeSinceLastRetractionBall[side] >= TIME_PER_RETRACTION_BALL)
                    {
                        // Example: at 60 frames per second, 0.0167 s gives one step per frame with
                        // the remainder carried over, and about every third frame gets two steps.
                        while (timeSinceLastRetractionBall[side] >= TIME_PER_RETRACTION_BALL)
                        {
                            // Each step consumes one interval from the stored time.
                            timeSinceLastRetractionBall[side] -= TIME_PER_RETRACTION_BALL;
                            // Push them transitions
                            for (int i = 0; i < retractionBall[side]; i++)
                            {
                                // Every visible ball takes the position of the next ball towards
                                // the base, and its base records where it was. The chain slides
                                // one slot towards the base each step.
                                armBalls[side, i].baseX = armBalls[side, i].x;
                                armBalls[side, i].baseY = armBalls[side, i].y;
                                armBalls[side, i].x = (int)(armBalls[side, i + 1].baseX);
                                armBalls[side, i].y = (int)(armBalls[side, i + 1].baseY);
                            }

                            // The claw is pulled halfway towards the centre of ball 0 (its corner
                            // plus 11 px) each step, so it follows the shrinking arm.
                            if (numArmBalls[side] > 0)
                            {
                                // Averaging old and target positions closes half the gap per step.
                                avatar[side].baseX = (avatar[side].baseX + armBalls[side, 0].x + (ARM_WIDTH / 2)) / 2;
                                avatar[side].baseY = (avatar[side].baseY + armBalls[side, 0].y + (ARM_HEIGHT / 2)) / 2;

                                // The claw's draw corner is recomputed with the same rotated
                                // offset as UpdateAvatar.
                                double transX = -1 * ARM_WIDTH / 2 * avatar[side].scale;
                                double transY = -23 * avatar[side].scale;

                                double sin = Math.Sin(avatar[side].rotation);
                                double cos = Math.Cos(avatar[side].rotation);

                                avatar[side].x = (int)(avatar[side].baseX + (transX * cos - transY * sin));
                                avatar[side].y = (int)(avatar[side].baseY + (transY * cos + transX * sin));
                            }

                            // Processing removing them, ugly logic

                            if (removeThisTime[side] == true)
                            {
                                // A ball is removed every second step; removeThisTime alternates
                                // to enforce this.
                                removeThisTime[side] = false;
                                // Lowering retractionBall hides one more ball at the base end,
                                // since DrawChain draws only balls up to it.
                                retractionBall[side]--;
                                // Retraction ends when no hidden balls remain beyond the first;
                                // the arm is then cleared and scored.
                                if (retractionBall[side] <= 0) // The retraction is done
                                {
                                    // scoreForThis collects 200 per matching bomb; bombcount adds
                                    // one per match and takes one per mismatch.
                                    int scoreForThis = 0;
                                    int scorecount = 0;
                                    isRetracting[side] = false;
                                    numArmBalls[side] = 0;
                                    numAnchors[side] = 2;
                                    int bombcount = 0;
                                    // Every live bomb within BOMB_WIDTH (50 px) of this arm's base
                                    // anchor is scored and removed.
                                    for (int i = 0; i < MAX_BOMBS; i++)
                                    {
                                        // Empty slots are skipped; they are refilled later by
                                        // GenerateBombs.
                                        if (bomb[i].type == NONE) continue;
                                        // Distance runs from the base anchor to the bomb's base
                                        // position.
                                        double aX = anchorPoint[side, 0].X - bomb[i].baseX;
                                        double aY = anchorPoint[side, 0].Y - bomb[i].baseY;

                                        // Square root by power 0.5, compared below against the
                                        // bomb width.
                                        double dist = Math.Pow((aX * aX + aY * aY), 0.5);

                                        // If they are touching, do stuff
                                        if (dist < BOMB_WIDTH)
                                        {
                                            // Only a bomb of the current colour counts; mines
                                            // (type 3) can never equal armColor.
                                            if (bomb[i].type == armColor)
                                            {
                                                bombcount++;
                                                scoreForThis += 200;
                                            }
                                            else
                                            {
                                                // Wrong colours and mines lower the multiplier but
                                                // do not subtract points directly.
                                                bombcount--;
                                            }
                                            // Every touched bomb is removed, matching or not.
                                            bomb[i].type = NONE;
                                        }
                                        else
                                        {
                                        }

                                    }

                                    // A positive net count multiplies the total. Example: three
                                    // matches and one mine give 600 points with a count of 2, so
                                    // 1200. Two matches and three others give a count of -1, so
                                    // the 400 stays unmultiplied.
                                    if (bombcount > 0) scoreForThis *= bombcount;

                                    // Points are added once per finished retraction.
                                    score += scoreForThis;

                                    // Only positive gains start the bubble, which then shows for
                                    // DISPLAY_LAST_SCORE_TIME seconds.
                                    if (scoreForThis > 0) { lastScore = scoreForThis; timeToDisplayLastScore = DISPLAY_LAST_SCORE_TIME; }
                                }
                            }
                            else
                            {
                                // On the other steps only the flag flips, so the removal happens
                                // on the next step.
                                removeThisTime[side] = true;
                            }
                        }
                    }

                }// Still logical work otherwise
                else
                {
                    // The same normalized z-score that drives the energy also sets how far the arm
                    // bulges this frame.
                    double zScore = jukebox.audioObject.GetNormalizedZScore();

                    // Nothing needs to be considered higher in precedence
                    int pointsBetweenAnchors = (int)((103 - energyTotal) / 20) + 2;

                    // Negated for the right arm, so the two arms bend in mirror image.
                    if (side == 1) zScore *= -1;

                    // Generate the arm balls as numArmBalls
                    numLogicalAnchors[side] = 1;
                    // The arm is rebuilt from scratch every frame from the anchors; no ball
                    // positions carry over.
                    numArmBalls[side] = 0;
                    // The expanded point list starts at the base anchor.
                    logicalAnchorPoint[side, 0].X = anchorPoint[side, 0].X;
                    logicalAnchorPoint[side, 0].Y = anchorPoint[side, 0].Y;

                    // We need to create intermediate anchor points based on bezier curves or whatever we end up using
                    for (int i = 1; i < numAnchors[side]; i++)
                    {
                        // Segment vector from one anchor to the next, running from the base
                        // towards the claw.
                        float vectorX = anchorPoint[side, i].X - anchorPoint[side, i - 1].X;
                        float vectorY = anchorPoint[side, i].Y - anchorPoint[side, i - 1].Y;

                        Vector2 findOffset = new Vector2(vectorX, vectorY);

                        // Segment length in pixels, used to space the points evenly.
                        double length = findOffset.Length();

                        // Anchors on top of each other add no points.
                        if (length == 0) continue;

                        // The names are crossed: normalY is vectorX / length and normalX is
                        // vectorY / length, so t·normalY and t·normalX step along the segment
                        // itself.
                        double normalX = vectorY / length;
                        double normalY = vectorX / length;

                        // Points are placed at equal fractions of the segment, ending exactly on
                        // the next anchor. Example: a 70 px vertical segment with 7 points gets
                        // one every 10 px.
                        for (int j = 0; j < pointsBetweenAnchors; j++)
                        {
                            // t runs from length / points up to length.
                            double t = (length * (j + 1)) / (pointsBetweenAnchors);

                            // Each point is measured from the last point written before this
                            // segment, which sits on the previous anchor.
                            logicalAnchorPoint[side, numLogicalAnchors[side] + j].X = (float)(logicalAnchorPoint[side, numLogicalAnchors[side] - 1].X + t * normalY);
                            logicalAnchorPoint[side, numLogicalAnchors[side] + j].Y = (float)(logicalAnchorPoint[side, numLogicalAnchors[side] - 1].Y + t * normalX);
                        }

                        // The count grows by the points added, and the next segment starts from
                        // its last point.
                        numLogicalAnchors[side] += pointsBetweenAnchors;
                    }

                    // We can use the positions to make arm balls,
                    // So first we need to make a couple calculations
                    Vector2 prevBallVector = new Vector2(-1 * ARM_HEIGHT, 0); // So that rotation is zero
                    // Carries the distance already travelled past the end of one segment into the
                    // next, so ball spacing stays even across segment joins.
                    double prevT = 0;

                    // Starting from the 2nd to last anchor
                    for (int i = numLogicalAnchors[side] - 1; i >= 1; i--)
                    {
                        // Walks from the claw end back towards the base; each segment points from
                        // point i to point i - 1.
                        float vectorX = logicalAnchorPoint[side, i - 1].X - logicalAnchorPoint[side, i].X;
                        float vectorY = logicalAnchorPoint[side, i - 1].Y - logicalAnchorPoint[side, i].Y;

                        // Segment length; zero-length segments are skipped on the next line.
                        double length = Math.Pow((vectorX * vectorX + vectorY * vectorY), 0.5);

                        if (length == 0) continue;

                        // Together with the placement formula below, offsetFromLineY moves along
                        // the segment and offsetFromLineX moves perpendicular to it.
                        double normalX = vectorX * -1 / length;
                        double normalY = vectorY / length;

                        // Calculate the arm balls - bezier curve to put the control points
                        // The control points should be perpendicular to the direction we are shooting from the
                        // They each need to be (length * offset * zScore) away
                        double controlNormalization = (length * zScore / 2);
                        // The peak sideways offset is length · zScore / 2, so longer segments and
                        // louder moments bend more.
                        double lengthFromStart = length;
                        // deltaT = 22 / length. Because offsetFromLineY is t · length / 2, balls
                        // land 11 px apart along the segment.
                        double deltaT = 22 / lengthFromStart;
                        
                        // The carried distance is turned into a fraction of this segment.
                        prevT = prevT / lengthFromStart; // change the representation

                        // Changing signs so that the node is always placed correctly
                        prevBallVector.X = (float)(lengthFromStart - prevBallVector.X);

                        // First half of the segment. The smoothstep 3t² - 2t³ swings the offset
                        // from 0 to its peak while the position along the segment covers half its
                        // length.
                        while (prevT < 1)
                        {
                            // Smoothstep weight times the peak offset; it is 0 at t = 0 and the
                            // full peak at t = 1.
                            double offsetFromLineX = (3 * Math.Pow(prevT, 2) - 2 * Math.Pow(prevT, 3)) * controlNormalization;
                            // Progress along the segment; it reaches half the length as t
                            // approaches 1.
                            double offsetFromLineY = prevT * lengthFromStart / 2;

                            // The ball centre is the logical point plus the along-segment and
                            // sideways offsets.
                            armBalls[side, numArmBalls[side]].baseX = logicalAnchorPoint[side, i].X + (offsetFromLineX * normalY - offsetFromLineY * normalX);
                            armBalls[side, numArmBalls[side]].baseY = logicalAnchorPoint[side, i].Y + (offsetFromLineX * normalX + offsetFromLineY * normalY);
                            armBalls[side, numArmBalls[side]].width = ARM_WIDTH;
                            armBalls[side, numArmBalls[side]].height = ARM_HEIGHT;
                            armBalls[side, numArmBalls[side]].scale = 1;
                            armBalls[side, numArmBalls[side]].rotation = 0;
                            // Draw corner is centre minus half the ball size, 11 px on each axis.
                            armBalls[side, numArmBalls[side]].x = (int)(armBalls[side, numArmBalls[side]].baseX - ARM_WIDTH / 2);
                            armBalls[side, numArmBalls[side]].y = (int)(armBalls[side, numArmBalls[side]].baseY - ARM_HEIGHT / 2);
                            // Records the last placed offset as the loop advances.
                            prevBallVector.X = (float)offsetFromLineX;
                            prevBallVector.Y = (float)offsetFromLineY;
                            // The count stops growing at MAX_ARM_BALLS - 1, so later balls
                            // overwrite the final slot.
                            if (numArmBalls[side] + 1 < MAX_ARM_BALLS) numArmBalls[side]= numArmBalls[side] + 1;
                            // Advance by one ball spacing.
                            prevT += deltaT;
                        }


                        //Back down to the starting!
                        prevT = 2 - prevT;
                        // The second half mirrors the first: t is folded as 2 - t, and the
                        // position runs from mid-segment to the far end while the offset falls
                        // back to 0. Example: a 44 px segment with zScore 0.4 has a peak of 8.8
                        // and gives balls at 0, 11, 22, 33 and 44 px along, 0, 4.4, 8.8, 4.4 and 0
                        // px to the side.
                        prevBallVector.X = (float)(lengthFromStart - prevBallVector.X);
                        // Stops once t drops below 0. The overshoot, -0.5 in the example, is then
                        // turned into 22 px of carried distance for the next segment.
                        while (prevT >= 0)
                        {
                            double offsetFromLineX = (3 * Math.Pow(prevT, 2) - 2 * Math.Pow(prevT, 3)) * controlNormalization;
                            // Position along the segment for the second half, measured from its
                            // far end.
                            double offsetFromLineY = lengthFromStart - prevT * lengthFromStart / 2;

                            // Same placement as the first half, so the bump is symmetric about the
                            // segment's middle.
                            armBalls[side, numArmBalls[side]].baseX = logicalAnchorPoint[side, i].X + (offsetFromLineX * normalY - offsetFromLineY * normalX);
                            armBalls[side, numArmBalls[side]].baseY = logicalAnchorPoint[side, i].Y + (offsetFromLineX * normalX + offsetFromLineY * normalY);
                            armBalls[side, numArmBalls[side]].width = ARM_WIDTH;
                            armBalls[side, numArmBalls[side]].height = ARM_HEIGHT;
                            armBalls[side, numArmBalls[side]].scale = 1;
                            armBalls[side, numArmBalls[side]].rotation = 0;
                            armBalls[side, numArmBalls[side]].x = (int)(armBalls[side, numArmBalls[side]].baseX - ARM_WIDTH / 2);
                            armBalls[side, numArmBalls[side]].y = (int)(armBalls[side, numArmBalls[side]].baseY - ARM_HEIGHT / 2);
                            prevBallVector.X = (float)offsetFromLineX;
                            prevBallVector.Y = (float)offsetFromLineY;
                            // Same capped count as in the first half.
                            if (numArmBalls[side] + 1 < MAX_ARM_BALLS) numArmBalls[side] = numArmBalls[side] + 1;
                            // Each step moves the ball one spacing further along the segment,
                            // towards its far end.
                            prevT -= deltaT;
                        }
                        
                        // Still representing prevT so it's continious the next time around
                        prevT *= -1 * lengthFromStart;
                    }
                }
            }
        }

        /// <summary>
        /// Renders the current mode. All layout is in a 600 by 800 design space, shifted right by
        /// 233 and scaled by the launcher's width and height factors.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            // Draw the various screens for each mode
            if (gameMode == START_SCREEN)
            {
                // Draw the Start Screen
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                // Full-screen title background; each menu state below redraws all five entries
                // with only one highlighted.
                spriteBatch.Draw(gui_SS_baseTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);

                // With the quit dialog open, Exit is highlighted and the Yes/No box is drawn below
                // the menu.
                if (exitSelection == EXIT_YES)
                {
                    spriteBatch.Draw(gui_SS_playNormalTexture, new Rectangle((int)(283 * jukebox.widthFactor), (int)(206 * jukebox.heightFactor), (int)(500 * jukebox.widthFactor), (int)(100 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_helpNormalTexture, new Rectangle((int)(233 * jukebox.widthFactor), (int)(293 * jukebox.heightFactor), (int)(600 * jukebox.widthFactor), (int)(100 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_hiScoreNormalTexture, new Rectangle((int)(269 * jukebox.widthFactor), (int)(389 * jukebox.heightFactor), (int)(522 * jukebox.widthFactor), (int)(80 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_creditsNormalTexture, new Rectangle((int)(346 * jukebox.widthFactor), (int)(483 * jukebox.heightFactor), (int)(363 * jukebox.widthFactor), (int)(80 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_exitHighlightTexture, new Rectangle((int)(429 * jukebox.widthFactor), (int)(575 * jukebox.heightFactor), (int)(185 * jukebox.widthFactor), (int)(72 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_youSureTexture, new Rectangle((int)(427 * jukebox.widthFactor), (int)(665 * jukebox.heightFactor), (int)(212 * jukebox.widthFactor), (int)(124 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_noNormalTexture, new Rectangle((int)(503 * jukebox.widthFactor), (int)(742 * jukebox.heightFactor), (int)(60 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_yesHighlightTexture, new Rectangle((int)(503 * jukebox.widthFactor), (int)(707 * jukebox.heightFactor), (int)(60 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                }
                else if (exitSelection == EXIT_NO)
                {
                    // Same layout with No highlighted.
                    spriteBatch.Draw(gui_SS_playNormalTexture, new Rectangle((int)(283 * jukebox.widthFactor), (int)(206 * jukebox.heightFactor), (int)(500 * jukebox.widthFactor), (int)(100 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_helpNormalTexture, new Rectangle((int)(233 * jukebox.widthFactor), (int)(293 * jukebox.heightFactor), (int)(600 * jukebox.widthFactor), (int)(100 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_hiScoreNormalTexture, new Rectangle((int)(269 * jukebox.widthFactor), (int)(389 * jukebox.heightFactor), (int)(522 * jukebox.widthFactor), (int)(80 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_creditsNormalTexture, new Rectangle((int)(346 * jukebox.widthFactor), (int)(483 * jukebox.heightFactor), (int)(363 * jukebox.widthFactor), (int)(80 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_exitHighlightTexture, new Rectangle((int)(429 * jukebox.widthFactor), (int)(575 * jukebox.heightFactor), (int)(185 * jukebox.widthFactor), (int)(72 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_youSureTexture, new Rectangle((int)(427 * jukebox.widthFactor), (int)(665 * jukebox.heightFactor), (int)(212 * jukebox.widthFactor), (int)(124 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_noHighlightTexture, new Rectangle((int)(503 * jukebox.widthFactor), (int)(742 * jukebox.heightFactor), (int)(60 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_yesNormalTexture, new Rectangle((int)(503 * jukebox.widthFactor), (int)(707 * jukebox.heightFactor), (int)(60 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                }
                else if (startSelection == START_PLAY)
                {
                    // The Play highlight uses a slightly different rectangle from its normal
                    // image.
                    spriteBatch.Draw(gui_SS_playHighlightTexture, new Rectangle((int)(287 * jukebox.widthFactor), (int)(217 * jukebox.heightFactor), (int)(494 * jukebox.widthFactor), (int)(80 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_helpNormalTexture, new Rectangle((int)(233 * jukebox.widthFactor), (int)(293 * jukebox.heightFactor), (int)(600 * jukebox.widthFactor), (int)(100 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_hiScoreNormalTexture, new Rectangle((int)(269 * jukebox.widthFactor), (int)(389 * jukebox.heightFactor), (int)(522 * jukebox.widthFactor), (int)(80 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_creditsNormalTexture, new Rectangle((int)(346 * jukebox.widthFactor), (int)(483 * jukebox.heightFactor), (int)(363 * jukebox.widthFactor), (int)(80 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_exitNormalTexture, new Rectangle((int)(429 * jukebox.widthFactor), (int)(575 * jukebox.heightFactor), (int)(185 * jukebox.widthFactor), (int)(72 * jukebox.heightFactor)), Color.White);
                }
                else if (startSelection == START_HELP)
                {
                    spriteBatch.Draw(gui_SS_playNormalTexture, new Rectangle((int)(283 * jukebox.widthFactor), (int)(206 * jukebox.heightFactor), (int)(500 * jukebox.widthFactor), (int)(100 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_helpHighlightTexture, new Rectangle((int)(233 * jukebox.widthFactor), (int)(293 * jukebox.heightFactor), (int)(600 * jukebox.widthFactor), (int)(100 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_hiScoreNormalTexture, new Rectangle((int)(269 * jukebox.widthFactor), (int)(389 * jukebox.heightFactor), (int)(522 * jukebox.widthFactor), (int)(80 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_creditsNormalTexture, new Rectangle((int)(346 * jukebox.widthFactor), (int)(483 * jukebox.heightFactor), (int)(363 * jukebox.widthFactor), (int)(80 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_exitNormalTexture, new Rectangle((int)(429 * jukebox.widthFactor), (int)(575 * jukebox.heightFactor), (int)(185 * jukebox.widthFactor), (int)(72 * jukebox.heightFactor)), Color.White);
                }
                else if (startSelection == START_HI_SCORES)
                {
                    spriteBatch.Draw(gui_SS_playNormalTexture, new Rectangle((int)(283 * jukebox.widthFactor), (int)(206 * jukebox.heightFactor), (int)(500 * jukebox.widthFactor), (int)(100 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_helpNormalTexture, new Rectangle((int)(233 * jukebox.widthFactor), (int)(293 * jukebox.heightFactor), (int)(600 * jukebox.widthFactor), (int)(100 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_hiScoreHighlightTexture, new Rectangle((int)(269 * jukebox.widthFactor), (int)(389 * jukebox.heightFactor), (int)(522 * jukebox.widthFactor), (int)(80 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_creditsNormalTexture, new Rectangle((int)(346 * jukebox.widthFactor), (int)(483 * jukebox.heightFactor), (int)(363 * jukebox.widthFactor), (int)(80 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_exitNormalTexture, new Rectangle((int)(429 * jukebox.widthFactor), (int)(575 * jukebox.heightFactor), (int)(185 * jukebox.widthFactor), (int)(72 * jukebox.heightFactor)), Color.White);
                }
                else if (startSelection == START_CREDITS)
                {
                    spriteBatch.Draw(gui_SS_playNormalTexture, new Rectangle((int)(283 * jukebox.widthFactor), (int)(206 * jukebox.heightFactor), (int)(500 * jukebox.widthFactor), (int)(100 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_helpNormalTexture, new Rectangle((int)(233 * jukebox.widthFactor), (int)(293 * jukebox.heightFactor), (int)(600 * jukebox.widthFactor), (int)(100 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_hiScoreNormalTexture, new Rectangle((int)(269 * jukebox.widthFactor), (int)(389 * jukebox.heightFactor), (int)(522 * jukebox.widthFactor), (int)(80 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_creditsHighlightTexture, new Rectangle((int)(346 * jukebox.widthFactor), (int)(483 * jukebox.heightFactor), (int)(363 * jukebox.widthFactor), (int)(80 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_exitNormalTexture, new Rectangle((int)(429 * jukebox.widthFactor), (int)(575 * jukebox.heightFactor), (int)(185 * jukebox.widthFactor), (int)(72 * jukebox.heightFactor)), Color.White);
                }
                else if (startSelection == START_EXIT)
                {
                    spriteBatch.Draw(gui_SS_playNormalTexture, new Rectangle((int)(283 * jukebox.widthFactor), (int)(206 * jukebox.heightFactor), (int)(500 * jukebox.widthFactor), (int)(100 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_helpNormalTexture, new Rectangle((int)(233 * jukebox.widthFactor), (int)(293 * jukebox.heightFactor), (int)(600 * jukebox.widthFactor), (int)(100 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_hiScoreNormalTexture, new Rectangle((int)(269 * jukebox.widthFactor), (int)(389 * jukebox.heightFactor), (int)(522 * jukebox.widthFactor), (int)(80 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_creditsNormalTexture, new Rectangle((int)(346 * jukebox.widthFactor), (int)(483 * jukebox.heightFactor), (int)(363 * jukebox.widthFactor), (int)(80 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_exitHighlightTexture, new Rectangle((int)(429 * jukebox.widthFactor), (int)(575 * jukebox.heightFactor), (int)(185 * jukebox.widthFactor), (int)(72 * jukebox.heightFactor)), Color.White);
                }

                // Each screen ends its own batch; the load and end screens also open Font passes.
                spriteBatch.End();
            }
            else if (gameMode == LOAD_FILE)
            {
                // Draw the load song screen
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                // Background is drawn in its own batch before the Font pass that lists the files.
                spriteBatch.Draw(gui_LS_baseTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);

                // The sprite batch is closed before Font.Begin starts the text pass.
                spriteBatch.End();

                // Draw the list of files
                Font.Begin();

                // Shared between the list rows below.
                int i;
                // The folder header is shown only inside a folder, not on the drive list.
                if (currentDirectory != null)
                {
                    string str = currentDirectory;
                    // The value returned by Font.Draw steers the ping-pong scroll below.
                    double x = Font.Draw(FontStyle.Text, new Rectangle((int)(310 * jukebox.widthFactor), (int)(100 * jukebox.heightFactor), (int)(446 * jukebox.widthFactor), (int)(25 * jukebox.heightFactor)), folderScrollOffset, str, new Vector4(1, 1, 1, 1));

                    // Four-state scroll. The pause timer counts down first; then, while the
                    // returned value is positive, the offset grows by 30 per second; at a
                    // non-positive value it pauses and reverses; and back at zero it pauses and
                    // goes forward again.
                    if (folderScrollPauseTimer > 0) folderScrollPauseTimer -= gameTime.ElapsedGameTime.TotalSeconds;
                    else if (x > 0 && folderScrolling == 0) folderScrollOffset += SCROLL_CONSTANT * gameTime.ElapsedGameTime.TotalSeconds;
                    else if (x <= 0 && folderScrolling == 0) { folderScrollPauseTimer = SCROLL_PAUSE; folderScrolling = 1; }
                    else if (folderScrollOffset > 0 && folderScrolling == 1) folderScrollOffset -= SCROLL_CONSTANT * gameTime.ElapsedGameTime.TotalSeconds;
                    else if (folderScrollOffset <= 0 && folderScrolling == 1) { folderScrollOffset = 0; folderScrollPauseTimer = SCROLL_PAUSE; folderScrolling = 0; }
                }

                // Shows 19 rows with the cursor on the tenth where possible. Example: 30 entries
                // with the cursor on 25 gives first = 16, clamped to 11, so rows 11 to 29 are
                // shown.
                int first = currentFile - 9;

                // Clamping the window to the list end first, then to 0, handles lists shorter than
                // 19.
                if (first > fileList.Length - 19) first = fileList.Length - 19;
                if (first < 0) first = 0;

                // Stops early when the list has fewer than 19 rows left.
                for (int row = 0; row < 19 && first + row < fileList.Length; row++)
                {
                    i = first + row;

                    // Full path from fileList; only the displayed text is shortened.
                    string myStr = fileList[i];
                    // Inside a folder only the part after the last separator is shown; drive names
                    // are shown in full.
                    if (currentDirectory != null)
                    {
                        int lastSlash = myStr.LastIndexOf(Path.DirectorySeparatorChar);
                        if (lastSlash < myStr.Length) myStr = myStr.Substring(lastSlash + 1);
                    }

                    // Only the highlighted row scrolls. It is green normally and red while its
                    // song is loading.
                    if (i == currentFile)
                    {
                        double x;
                        if (showLoading)
                            x = Font.Draw(FontStyle.Text, new Rectangle((int)(310 * jukebox.widthFactor), (int)((157 + row * 25) * jukebox.heightFactor), (int)(446 * jukebox.widthFactor), (int)(25 * jukebox.heightFactor)), fileScrollOffset[i], myStr, new Vector4(1, 0, 0, 1));
                        else
                            x = Font.Draw(FontStyle.Text, new Rectangle((int)(310 * jukebox.widthFactor), (int)((157 + row * 25) * jukebox.heightFactor), (int)(446 * jukebox.widthFactor), (int)(25 * jukebox.heightFactor)), fileScrollOffset[i], myStr, new Vector4(0, 1, 0, 1));

                        // Same four-state scroll as the header. A row that has just become
                        // selected starts in the back state at offset 0, so it waits out two
                        // pauses before it first moves.
                        if (fileScrollPauseTimer[i] > 0) fileScrollPauseTimer[i] -= gameTime.ElapsedGameTime.TotalSeconds;
                        else if (x > 0 && fileScrolling[i] == 0) fileScrollOffset[i] += SCROLL_CONSTANT * gameTime.ElapsedGameTime.TotalSeconds;
                        else if (x <= 0 && fileScrolling[i] == 0) { fileScrollPauseTimer[i] = SCROLL_PAUSE; fileScrolling[i] = 1; }
                        else if (fileScrollOffset[i] > 0 && fileScrolling[i] == 1) fileScrollOffset[i] -= SCROLL_CONSTANT * gameTime.ElapsedGameTime.TotalSeconds;
                        else if (fileScrollOffset[i] <= 0 && fileScrolling[i] == 1) { fileScrollOffset[i] = 0; fileScrollPauseTimer[i] = SCROLL_PAUSE; fileScrolling[i] = 0; }
                    }
                    else
                    {
                        // Rows that are not highlighted are drawn in white from their start.
                        Font.Draw(FontStyle.Text, new Rectangle((int)(310 * jukebox.widthFactor), (int)((157 + row * 25) * jukebox.heightFactor), (int)(446 * jukebox.widthFactor), (int)(25 * jukebox.heightFactor)), fileScrollOffset[i], myStr, new Vector4(1, 1, 1, 1));
                        // Their scroll state is reset every frame, so a row always starts from its
                        // beginning when highlighted.
                        fileScrollPauseTimer[i] = SCROLL_PAUSE; fileScrolling[i] = 1; fileScrollOffset[i] = 0;
                    }
                }

                // Closes the text pass before the loading overlay is drawn above it.
                Font.End();

                // The overlay is drawn on top of the list after the text pass.
                if (showLoading)
                {
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                    spriteBatch.Draw(gui_LS_loadingTexture, new Rectangle((int)(237 * jukebox.widthFactor), (int)(222 * jukebox.heightFactor), (int)(592 * jukebox.widthFactor), (int)(355 * jukebox.heightFactor)), Color.White);

                    spriteBatch.End();

                    // Tells Update the overlay has reached the screen, so the next Update may open
                    // the file.
                    hasShownLoading = true;
                }
            }
            else if (gameMode == GAME_START)
            {
                // Draw the start game screen
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                // A single full-screen prompt; Update waits for A on this screen.
                spriteBatch.Draw(gui_SS_startGameTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);

                spriteBatch.End();
            }
            else if (gameMode == GAME_PLAY || gameMode == PAUSE_SCREEN)
            {
                // Draw whatever the game data is
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                // Draw background first
                spriteBatch.Draw(BackgroundTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);

                // Draw score bubble
                DrawLastScore();

                // Draw the ship
                DrawShip();

                // Draw the bombs
                DrawBombs();

                // Draw everything
                DrawChain(0);
                // Each arm is drawn before its own claw, so claws sit on top of their arms; the
                // right arm and claw are drawn over the left pair.
                DrawAvatar(0);
                DrawChain(1);
                DrawAvatar(1);
                // The scroll strip sits at x = 315 + timer, 418 when timer is 103, and slides left
                // as timer falls. It is drawn before the bar frame so the frame covers its edges.
                spriteBatch.Draw(TopBarScrollTexture[armColor], new Rectangle((int)((315 + (int)(timer)) * jukebox.widthFactor), (int)(34 * jukebox.heightFactor), (int)(412 * jukebox.widthFactor), (int)(28 * jukebox.heightFactor)), Color.White);
                // Top bar frame for the current colour, the top 84 design pixels.
                spriteBatch.Draw(TopBarTexture[armColor], new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(84 * jukebox.heightFactor)), Color.White);

                // Draw the score and time
                DrawScore();
                // Score and clock are drawn last in the game batch so they stay above everything
                // else.
                DrawTime();

                // The pause overlay is drawn after this batch closes, in its own batch.
                spriteBatch.End();
            }
            else if (gameMode == END_SCREEN)
            {
                // Draw the final score screen
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                // End-screen background, followed by the two buttons in their current highlight
                // state.
                spriteBatch.Draw(gui_ES_baseTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);
                // While initials are being entered, neither button is highlighted, because neither
                // can be chosen yet.
                if (newHighScore && !checkedIn)
                {
                    spriteBatch.Draw(gui_ES_playNormalTexture, new Rectangle((int)(322 * jukebox.widthFactor), (int)(685 * jukebox.heightFactor), (int)(422 * jukebox.widthFactor), (int)(45 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_ES_returnNormalTexture, new Rectangle((int)(358 * jukebox.widthFactor), (int)(740 * jukebox.heightFactor), (int)(350 * jukebox.widthFactor), (int)(45 * jukebox.heightFactor)), Color.White);
                }
                else if (endSelection == END_PLAY)
                {
                    spriteBatch.Draw(gui_ES_playHighlightTexture, new Rectangle((int)(322 * jukebox.widthFactor), (int)(685 * jukebox.heightFactor), (int)(422 * jukebox.widthFactor), (int)(45 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_ES_returnNormalTexture, new Rectangle((int)(358 * jukebox.widthFactor), (int)(740 * jukebox.heightFactor), (int)(350 * jukebox.widthFactor), (int)(45 * jukebox.heightFactor)), Color.White);
                }
                else if (endSelection == END_EXIT)
                {
                    spriteBatch.Draw(gui_ES_playNormalTexture, new Rectangle((int)(322 * jukebox.widthFactor), (int)(685 * jukebox.heightFactor), (int)(422 * jukebox.widthFactor), (int)(45 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_ES_returnHighlightTexture, new Rectangle((int)(358 * jukebox.widthFactor), (int)(740 * jukebox.heightFactor), (int)(350 * jukebox.widthFactor), (int)(45 * jukebox.heightFactor)), Color.White);
                }

                // Negative scores are clamped to 0 before drawing, which also changes the stored
                // score.
                if (score < 0) score = 0;
                int num = score;
                int place = 0;

                // Digits are centred: the rightmost sits at 483 + 25 * numDigits and each earlier
                // digit 50 px further left. Example: 1800 has 4 digits, drawn at 433, 483, 533 and
                // 583. When score is 0, numDigits goes unused and a single 0 is drawn at 508.
                int numDigits = (int)(Math.Floor(Math.Log10(score))+1);
                
                // Zero has no digits for the loop below, so a single 0 is drawn in the centre.
                if(num < 1) spriteBatch.Draw(scoreTexture[0], new Rectangle((int)(508 * jukebox.widthFactor), (int)(350 * jukebox.heightFactor), (int)(60 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);

                // Peels off the lowest digit each pass and draws right to left.
                while (num >= 1)
                {
                    int remainder = num % 10;
                    spriteBatch.Draw(scoreTexture[remainder], new Rectangle((int)((483 + 25*numDigits - place*50) * jukebox.widthFactor), (int)(350 * jukebox.heightFactor), (int)(60 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);
                    place++;
                    num = num / 10;

                }

                // The new-high-score banner stays up after check-in; the input box is only shown
                // while editing.
                if (newHighScore)
                {
                    spriteBatch.Draw(gui_ES_newHiScoreTexture, new Rectangle((int)(308 * jukebox.widthFactor), (int)(435 * jukebox.heightFactor), (int)(450 * jukebox.widthFactor), (int)(55 * jukebox.heightFactor)), Color.White);
                    // The box sits under the letter being edited, moving 70 px per position from
                    // 428.
                    if (!checkedIn)
                        spriteBatch.Draw(gui_ES_boxTexture, new Rectangle((int)((428 + 70 * currentInitial) * jukebox.widthFactor), (int)(520 * jukebox.heightFactor), (int)(70 * jukebox.widthFactor), (int)(85 * jukebox.heightFactor)), Color.White);
                }

                spriteBatch.End();

                // Text pass for the track name and the initials.
                Font.Begin();

                {

                    // The track shown is the browser's highlighted entry, shortened to its name
                    // when inside a folder.
                    string str = fileList[currentFile];
                    if (currentDirectory != null)
                    {
                        int lastSlash = str.LastIndexOf(Path.DirectorySeparatorChar);
                        if (lastSlash < str.Length) str = str.Substring(lastSlash + 1);
                    }

                    // Uses the header scroll state, which was reset when the end screen opened.
                    double x = Font.Draw(FontStyle.Text, new Rectangle((int)(310 * jukebox.widthFactor), (int)(100 * jukebox.heightFactor), (int)(446 * jukebox.widthFactor), (int)(25 * jukebox.heightFactor)), folderScrollOffset, str, new Vector4(1, 1, 1, 1));

                    // Same four-state ping-pong scroll as the load screen header.
                    if (folderScrollPauseTimer > 0) folderScrollPauseTimer -= gameTime.ElapsedGameTime.TotalSeconds;
                    else if (x > 0 && folderScrolling == 0) folderScrollOffset += SCROLL_CONSTANT * gameTime.ElapsedGameTime.TotalSeconds;
                    else if (x <= 0 && folderScrolling == 0) { folderScrollPauseTimer = SCROLL_PAUSE; folderScrolling = 1; }
                    else if (folderScrollOffset > 0 && folderScrolling == 1) folderScrollOffset -= SCROLL_CONSTANT * gameTime.ElapsedGameTime.TotalSeconds;
                    else if (folderScrollOffset <= 0 && folderScrolling == 1) { folderScrollOffset = 0; folderScrollPauseTimer = SCROLL_PAUSE; folderScrolling = 0; }

                    // Confirmed initials are drawn in red.
                    if (newHighScore && checkedIn)
                    {
                        // Each letter is measured at size 75 and centred on x = 463, 533 and 603.
                        double len1 = Font.GetCharWidth(75, (char)initials[0]);
                        double len2 = Font.GetCharWidth(75, (char)initials[1]);
                        double len3 = Font.GetCharWidth(75, (char)initials[2]);
                        Font.Draw(FontStyle.Text, new Rectangle((int)((463 - len1 / 2) * jukebox.widthFactor), (int)(525 * jukebox.heightFactor), (int)(len1 * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0, ((char)initials[0]).ToString(), new Vector4(1, 0, 0, 1));
                        Font.Draw(FontStyle.Text, new Rectangle((int)((533 - len2 / 2) * jukebox.widthFactor), (int)(525 * jukebox.heightFactor), (int)(len2 * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0, ((char)initials[1]).ToString(), new Vector4(1, 0, 0, 1));
                        Font.Draw(FontStyle.Text, new Rectangle((int)((603 - len3 / 2) * jukebox.widthFactor), (int)(525 * jukebox.heightFactor), (int)(len3 * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0, ((char)initials[2]).ToString(), new Vector4(1, 0, 0, 1));                    
                    }

                    // Initials still being edited are drawn in black.
                    if (newHighScore && !checkedIn)
                    {
                        double len1 = Font.GetCharWidth(75, (char)initials[0]);
                        double len2 = Font.GetCharWidth(75, (char)initials[1]);
                        double len3 = Font.GetCharWidth(75, (char)initials[2]);
                        Font.Draw(FontStyle.Text, new Rectangle((int)((463 - len1/2) * jukebox.widthFactor), (int)(525 * jukebox.heightFactor), (int)(len1 * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0, ((char)initials[0]).ToString(), new Vector4(0, 0, 0, 1));
                        Font.Draw(FontStyle.Text, new Rectangle((int)((533 - len2/2) * jukebox.widthFactor), (int)(525 * jukebox.heightFactor), (int)(len2 * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0, ((char)initials[1]).ToString(), new Vector4(0, 0, 0, 1));
                        Font.Draw(FontStyle.Text, new Rectangle((int)((603 - len3/2) * jukebox.widthFactor), (int)(525 * jukebox.heightFactor), (int)(len3 * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0, ((char)initials[2]).ToString(), new Vector4(0, 0, 0, 1));
                    }

                    Font.End();
                }

            }
            else if (gameMode == HELP_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                // The help image depends on where help was opened from.
                if (lastMode == PAUSE_SCREEN)
                    spriteBatch.Draw(gui_HS_helpPauseTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);
                else if (lastMode == START_SCREEN)
                    spriteBatch.Draw(gui_HS_helpTitleTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);

                spriteBatch.End();
            }
            else if (gameMode == CREDIT_SCREEN)
            {
                // One full-screen credits image.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                spriteBatch.Draw(gui_CS_creditTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);

                spriteBatch.End();
            }
            else if (gameMode == HI_SCORE_SCREEN)
            {
                // Background first, then a text pass for the ten rows.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                spriteBatch.Draw(gui_HSS_baseTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);

                spriteBatch.End();

                Font.Begin();

                // Rows are 35 px apart starting at y = 297.
                for (int i = 0; i < 10; i++)
                {

                    // Score column, drawn from the integer with no scrolling.
                    Font.Draw(FontStyle.Text, new Rectangle((int)(245 * jukebox.widthFactor), (int)((297 + 35 * i) * jukebox.heightFactor), (int)(140 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), 0, hiScores[i]);
                    // The first three characters of the entry are the initials.
                    Font.Draw(FontStyle.Text, new Rectangle((int)(395 * jukebox.widthFactor), (int)((297 + 35 * i) * jukebox.heightFactor), (int)(76 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), 0, hiScoreList[i].Substring(0, 3));

                    // Everything after the bar is the track name.
                    string str = hiScoreList[i].Substring(4, hiScoreList[i].Length-4);

                    // Track names use the same ping-pong scroll as the browser, with per-row
                    // state.
                    double x = Font.Draw(FontStyle.Text, new Rectangle((int)(481 * jukebox.widthFactor), (int)((297 + 35 * i) * jukebox.heightFactor), (int)(340 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), hiScoreScrollOffset[i], str, new Vector4(1, 1, 1, 1));

                    if (hiScoreScrollPauseTimer[i] > 0) hiScoreScrollPauseTimer[i] -= gameTime.ElapsedGameTime.TotalSeconds;
                    else if (x > 0 && hiScoreScrolling[i] == 0) hiScoreScrollOffset[i] += SCROLL_CONSTANT * gameTime.ElapsedGameTime.TotalSeconds;
                    else if (x <= 0 && hiScoreScrolling[i] == 0) { hiScoreScrollPauseTimer[i] = SCROLL_PAUSE; hiScoreScrolling[i] = 1; }
                    else if (hiScoreScrollOffset[i] > 0 && hiScoreScrolling[i] == 1) hiScoreScrollOffset[i] -= SCROLL_CONSTANT * gameTime.ElapsedGameTime.TotalSeconds;
                    else if (hiScoreScrollOffset[i] <= 0 && hiScoreScrolling[i] == 1) { hiScoreScrollOffset[i] = 0; hiScoreScrollPauseTimer[i] = SCROLL_PAUSE; hiScoreScrolling[i] = 0; }
                }

                Font.End();
            }

            // Runs after the game scene has been drawn above, so the menu appears over the frozen
            // game.
            if (gameMode == PAUSE_SCREEN)
            {
                // Draw the pause menu over the game
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                // Menu panel in the middle of the field, then the four entries, plus the quit
                // dialog when it is open.
                spriteBatch.Draw(gui_PS_baseTexture, new Rectangle((int)(236 * jukebox.widthFactor), (int)(221 * jukebox.heightFactor), (int)(595 * jukebox.widthFactor), (int)(357 * jukebox.heightFactor)), Color.White);

                // With the dialog open, Exit stays highlighted and Yes or No is highlighted in the
                // box below.
                if (exitSelection == EXIT_YES)
                {
                    spriteBatch.Draw(gui_PS_resumeNormalTexture, new Rectangle((int)(338 * jukebox.widthFactor), (int)(238 * jukebox.heightFactor), (int)(390 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_instructionsNormalTexture, new Rectangle((int)(349 * jukebox.widthFactor), (int)(327 * jukebox.heightFactor), (int)(367 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_loadNormalTexture, new Rectangle((int)(308 * jukebox.widthFactor), (int)(416 * jukebox.heightFactor), (int)(450 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_exitHighlightTexture, new Rectangle((int)(381 * jukebox.widthFactor), (int)(505 * jukebox.heightFactor), (int)(305 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_youSureTexture, new Rectangle((int)(427 * jukebox.widthFactor), (int)(581 * jukebox.heightFactor), (int)(212 * jukebox.widthFactor), (int)(124 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_noNormalTexture, new Rectangle((int)(503 * jukebox.widthFactor), (int)(658 * jukebox.heightFactor), (int)(60 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_yesHighlightTexture, new Rectangle((int)(503 * jukebox.widthFactor), (int)(623 * jukebox.heightFactor), (int)(60 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                }
                else if (exitSelection == EXIT_NO)
                {
                    spriteBatch.Draw(gui_PS_resumeNormalTexture, new Rectangle((int)(338 * jukebox.widthFactor), (int)(238 * jukebox.heightFactor), (int)(390 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_instructionsNormalTexture, new Rectangle((int)(349 * jukebox.widthFactor), (int)(327 * jukebox.heightFactor), (int)(367 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_loadNormalTexture, new Rectangle((int)(308 * jukebox.widthFactor), (int)(416 * jukebox.heightFactor), (int)(450 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_exitHighlightTexture, new Rectangle((int)(381 * jukebox.widthFactor), (int)(505 * jukebox.heightFactor), (int)(305 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_youSureTexture, new Rectangle((int)(427 * jukebox.widthFactor), (int)(581 * jukebox.heightFactor), (int)(212 * jukebox.widthFactor), (int)(124 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_noHighlightTexture, new Rectangle((int)(503 * jukebox.widthFactor), (int)(658 * jukebox.heightFactor), (int)(60 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_yesNormalTexture, new Rectangle((int)(503 * jukebox.widthFactor), (int)(623 * jukebox.heightFactor), (int)(60 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                }
                else if (pauseSelection == PAUSE_PLAY)
                {
                    // Without the dialog, exactly one of the four entries is highlighted.
                    spriteBatch.Draw(gui_PS_resumeHighlightTexture, new Rectangle((int)(338 * jukebox.widthFactor), (int)(238 * jukebox.heightFactor), (int)(390 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_instructionsNormalTexture, new Rectangle((int)(349 * jukebox.widthFactor), (int)(327 * jukebox.heightFactor), (int)(367 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_loadNormalTexture, new Rectangle((int)(308 * jukebox.widthFactor), (int)(416 * jukebox.heightFactor), (int)(450 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_exitNormalTexture, new Rectangle((int)(381 * jukebox.widthFactor), (int)(505 * jukebox.heightFactor), (int)(305 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                }
                else if (pauseSelection == PAUSE_HELP)
                {
                    spriteBatch.Draw(gui_PS_resumeNormalTexture, new Rectangle((int)(338 * jukebox.widthFactor), (int)(238 * jukebox.heightFactor), (int)(390 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_instructionsHighlightTexture, new Rectangle((int)(349 * jukebox.widthFactor), (int)(327 * jukebox.heightFactor), (int)(367 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_loadNormalTexture, new Rectangle((int)(308 * jukebox.widthFactor), (int)(416 * jukebox.heightFactor), (int)(450 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_exitNormalTexture, new Rectangle((int)(381 * jukebox.widthFactor), (int)(505 * jukebox.heightFactor), (int)(305 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                }
                else if (pauseSelection == PAUSE_LOAD)
                {
                    spriteBatch.Draw(gui_PS_resumeNormalTexture, new Rectangle((int)(338 * jukebox.widthFactor), (int)(238 * jukebox.heightFactor), (int)(390 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_instructionsNormalTexture, new Rectangle((int)(349 * jukebox.widthFactor), (int)(327 * jukebox.heightFactor), (int)(367 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_loadHighlightTexture, new Rectangle((int)(308 * jukebox.widthFactor), (int)(416 * jukebox.heightFactor), (int)(450 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_exitNormalTexture, new Rectangle((int)(381 * jukebox.widthFactor), (int)(505 * jukebox.heightFactor), (int)(305 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                }
                else if (pauseSelection == PAUSE_EXIT)
                {
                    spriteBatch.Draw(gui_PS_resumeNormalTexture, new Rectangle((int)(338 * jukebox.widthFactor), (int)(238 * jukebox.heightFactor), (int)(390 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_instructionsNormalTexture, new Rectangle((int)(349 * jukebox.widthFactor), (int)(327 * jukebox.heightFactor), (int)(367 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_loadNormalTexture, new Rectangle((int)(308 * jukebox.widthFactor), (int)(416 * jukebox.heightFactor), (int)(450 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_exitHighlightTexture, new Rectangle((int)(381 * jukebox.widthFactor), (int)(505 * jukebox.heightFactor), (int)(305 * jukebox.widthFactor), (int)(56 * jukebox.heightFactor)), Color.White);
                }

                // Closes the overlay batch.
                spriteBatch.End();
            }
        }

        /// <summary>
        /// Called once per play frame after the audio update; its body is empty.
        /// </summary>
        protected void ProcessSoundInfo()
        {
        }

        /// <summary>
        /// Draws one arm's balls from the base end to the claw end. While retracting, balls beyond
        /// retractionBall are hidden.
        /// </summary>
        protected void DrawChain(int side)
        {
            // Drawing in reverse index order puts balls near the claw on top of those further
            // down.
            for (int i = numArmBalls[side]-1; i >=0; i--)
            {
                // Outside retraction every ball is drawn; during it only indexes up to
                // retractionBall are drawn.
                if (!isRetracting[side] || i <= retractionBall[side])
                    spriteBatch.Draw(armTexture[armColor], new Vector2((float)((233 + armBalls[side, i].x) * jukebox.widthFactor), (float)(armBalls[side, i].y * jukebox.heightFactor)), null, Color.White, (float)armBalls[side, i].rotation, new Vector2(0f, 0f), (float)(armBalls[side, i].scale * jukebox.widthFactor), SpriteEffects.None, 0f);
            }
        }

        protected void DrawAvatar(int side)
        {
            // Rotates about the texture's top-left corner (origin 0,0); UpdateAvatar pre-rotates x
            // and y to make the claw turn about its pivot instead. Scale uses the width factor on
            // both axes.
            spriteBatch.Draw(clawTexture[armColor], new Vector2((float)((233 + avatar[side].x) * jukebox.widthFactor), (float)(avatar[side].y * jukebox.heightFactor)), null, Color.White, (float)avatar[side].rotation, new Vector2(0f, 0f), (float)(avatar[side].scale * jukebox.widthFactor), SpriteEffects.None, 0f);
        }

        protected void DrawShip()
        {
            // Fixed at x = 225 in the field, resting on the bottom edge; the frame comes from the
            // colour row.
            spriteBatch.Draw(shipTexture[armColor, ship.currentFrame], new Rectangle((int)((233 + 225) * jukebox.widthFactor), (int)((800 - SHIP_HEIGHT) * jukebox.heightFactor), (int)(SHIP_WIDTH * jukebox.widthFactor), (int)(SHIP_HEIGHT * jukebox.heightFactor)), Color.White);
        }

        protected void DrawBombs()
        {
            // Walks every slot, including ones emptied by scoring.
            for (int i = 0; i < MAX_BOMBS; i++)
            {
                // Empty slots are skipped because NONE (-1) is not a texture row.
                if (bomb[i].type == NONE) continue;
                else spriteBatch.Draw(bombTexture[bomb[i].type, bomb[i].currentFrame], new Vector2((float)((233 + bomb[i].x) * jukebox.widthFactor), (float)(bomb[i].y * jukebox.heightFactor)), null, Color.White, (float)bomb[i].rotation, new Vector2(0f, 0f), (float)(bomb[i].scale * jukebox.widthFactor), SpriteEffects.None, 0f);

            }
        }

        /// <summary>
        /// Draws the label and then the score right-aligned, with the last digit at x = 518 and
        /// each earlier digit 25 px to the left. Example: 1800 draws 0 at 518, 0 at 493, 8 at 468
        /// and 1 at 443.
        /// </summary>
        protected void DrawScore()
        {
            // Clamps the stored score to zero before drawing, as the end screen does.
            if (score < 0) score = 0;
            int num = score;
            int place = 0;

            // The score label in the top-left corner of the bar.
            spriteBatch.Draw(scoreTextTexture[0], new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(139 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
            
            // A zero score has no digits, so one 0 is drawn in the last position.
            if (num < 1) spriteBatch.Draw(scoreTexture[0], new Rectangle((int)(518 * jukebox.widthFactor), 0, (int)(30 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);

            // Lowest digit first, moving left one place each pass.
            while (num >= 1)
            {
                int remainder = num % 10;
                spriteBatch.Draw(scoreTexture[remainder], new Rectangle((int)((518 - 25 * place) * jukebox.widthFactor), 0, (int)(30 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                place++;
                num = num / 10;

            }
        }

        /// <summary>
        /// Shows remaining song time as minutes and seconds in the top-right corner, with the
        /// tens-of-minutes digit only when it is non-zero.
        /// </summary>
        protected void DrawTime()
        {
            // Whole seconds; negative remainders show as 0:00.
            int seconds = (int)(jukebox.audioObject.TimeRemaining());
            if (seconds < 0)
            {
                seconds = 0;
            }
            // Example: 125 s gives 2 minutes and 5 seconds, drawn as 2 at 738, the colon at 758, 0
            // at 778 and 5 at 803.
            int minutes = seconds / 60;
            seconds = seconds % 60;

            // The tens-of-minutes digit appears only from 10 minutes up.
            if(minutes/10 > 0)
            {
                spriteBatch.Draw(scoreTexture[minutes/10], new Rectangle((int)(713 * jukebox.widthFactor), 0, (int)(30 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
            }
            // Seconds always show two digits, so 5 s reads as 05.
            spriteBatch.Draw(scoreTexture[minutes % 10], new Rectangle((int)(738 * jukebox.widthFactor), 0, (int)(30 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
            spriteBatch.Draw(colonTexture, new Rectangle((int)(758 * jukebox.widthFactor), 0, (int)(30 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
            spriteBatch.Draw(scoreTexture[seconds / 10], new Rectangle((int)(778 * jukebox.widthFactor), 0, (int)(30 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
            spriteBatch.Draw(scoreTexture[seconds % 10], new Rectangle((int)(803 * jukebox.widthFactor), 0, (int)(30 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
        }

        /// <summary>
        /// Shows the points from the last retraction in a bubble in the middle of the field and
        /// fades it out as timeToDisplayLastScore runs down.
        /// </summary>
        protected void DrawLastScore()
        {
            // Nothing is drawn once the display time has run out.
            if (timeToDisplayLastScore > 0)
            {
                int num = lastScore;
                int place = 0;

                // Opacity is remaining time over 2 s, capped at 1. Example: 1 s left gives 0.5, an
                // alpha of 127.
                double scoreOpacity = timeToDisplayLastScore / START_LAST_SCORE_FADE_TIME;
                if (scoreOpacity > 1) scoreOpacity = 1;
                // Positive amounts are drawn as digits; a negative amount uses the loss image
                // instead.
                if (num > 0)
                {
                    spriteBatch.Draw(scoreDomeTexture, new Rectangle((int)(420 * jukebox.widthFactor), (int)(460 * jukebox.heightFactor), (int)(260 * jukebox.widthFactor), (int)(260 * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, (byte)(255f * scoreOpacity)));
                    // Centres the digits on about 523. Example: 600 has 3 digits, so rightmostX =
                    // (int)(523 + 37.5) = 560, and the digits land at 560, 535 and 510.
                    int rightmostX = (int)(523 + 12.5*(1 + Math.Floor(Math.Log10(num))));
                    while (num >= 1)
                    {
                        int remainder = num % 10;
                        // The digits share the bubble's fading alpha.
                        spriteBatch.Draw(scoreTexture[remainder], new Rectangle((int)((rightmostX - 25 * place) * jukebox.widthFactor), (int)(580 * jukebox.heightFactor), (int)(30 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, (byte)(255f * scoreOpacity)));
                        place++;
                        num = num / 10;

                    }
                }
                else if (num < 0)
                {
                    // The loss case draws the bubble and the loss image with the same fade.
                    spriteBatch.Draw(scoreDomeTexture, new Rectangle((int)(420 * jukebox.widthFactor), (int)(460 * jukebox.heightFactor), (int)(260 * jukebox.widthFactor), (int)(260 * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, (byte)(255f * scoreOpacity)));
                    spriteBatch.Draw(lose1000Texture, new Rectangle((int)(468 * jukebox.widthFactor), (int)(580 * jukebox.heightFactor), (int)(139 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, (byte)(255f * scoreOpacity)));
                }
            }
        }
    }
}
