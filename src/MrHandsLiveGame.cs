/*
 * Runs an audio-driven game with two claws for a launcher: Update advances a screen state machine
 * held in gameMode and reads player one's controller, and Draw renders whatever screen that mode
 * selects, scaling a 600 × 800 layout by the launcher's width and height factors. During play each
 * stick steers a claw whose path is kept as anchor points, and UpdateChain turns those points
 * every frame into a chain of balls bent by the audio's normalized z-score. A trigger reels a
 * chain in, clearing bombs near that arm's base and scoring the ones that match the current color.
 * Initialize reads back the ten-row high-score table that OnExiting writes in Encrypt's letter
 * encoding.
 */
using System;
using System.Reflection;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Jukebox
{
    public partial class MrHandsLiveGame
    {
        /// <summary>
        /// Claw size in layout pixels. ResetGame copies it into each avatar's width and height, and
        /// the clamps in UpdateAvatar use half of it as the margin that keeps the claw's pivot
        /// inside the playfield.
        /// </summary>
        private const int CLAW_WIDTH = 51;
        private const int CLAW_HEIGHT = 51;
        /// <summary>
        /// Size of one chain ball. Half of ARM_WIDTH (11 with integer division) turns a ball's
        /// centre into the top-left corner that the draw call uses. ARM_WIDTH also sets the ball
        /// spacing in UpdateChain, where deltaT = ARM_WIDTH / length places balls 11 px apart along
        /// every segment.
        /// </summary>
        private const int ARM_WIDTH = 22;
        private const int ARM_HEIGHT = 22;
        /// <summary>
        /// Drawn size of the ship. DrawShip places it at a fixed spot, so only these two numbers
        /// and the frame index decide what shows there.
        /// </summary>
        private const int SHIP_WIDTH = 150;
        private const int SHIP_HEIGHT = 149;
        /// <summary>
        /// Equals the 6 × 6 grid that GenerateBombs lays out. The grid loops fill bomb[0] to
        /// bomb[35] in order, so a slot's index fixes its row and column.
        /// </summary>
        private const int MAX_BOMBS = 36;
        /// <summary>
        /// Also sets the grid step, BOMB_WIDTH + BOMB_WIDTH / 2 = 75 px, and the 50 px radius
        /// inside which a finished retraction removes a bomb.
        /// </summary>
        private const int BOMB_WIDTH = 50;
        private const int BOMB_HEIGHT = 50;
        private const int EXPLODE_WIDTH = 76;
        private const int EXPLODE_HEIGHT = 76;
        /// <summary>
        /// Number of digit textures, one per decimal digit 0 to 9. Every number drawn on screen
        /// indexes scoreTexture directly with one digit at a time.
        /// </summary>
        private const int SCORE_FRAMES = 10;
        /// <summary>
        /// Bomb and arm types. EARTH, FIRE and WATER also serve as armColor values and as indices
        /// into the claw, arm, ship and top-bar texture arrays. NONE marks an empty bomb slot, MINE
        /// is a bomb that can never match the arm color, and EXPLODE is only a row of bombTexture.
        /// </summary>
        private const int NONE = -1;
        private const int EARTH = 0;
        private const int FIRE = 1;
        private const int WATER = 2;
        private const int MINE = 3;
        private const int EXPLODE = 4;
        private const int SCROLL_LEFT = 0;
        private const int SCROLL_RIGHT = 1;
        /// <summary>
        /// Seconds placed in each high-score row's pause timer when the high-score screen opens
        /// from the start menu.
        /// </summary>
        private const double SCROLL_PAUSE = 2;

        /// <summary>
        /// Values of gameMode and lastMode. Update and Draw each branch on these, and a mode
        /// without a branch in either method does nothing.
        /// </summary>
        private const int START_SCREEN = 0;
        private const int GAME_PLAY = 2;
        private const int END_SCREEN = 3;
        private const int PAUSE_SCREEN = 4;
        private const int GAME_START = 5;
        private const int HELP_SCREEN = 6;
        private const int CREDIT_SCREEN = 7;
        private const int HI_SCORE_SCREEN = 8;

        /// <summary>
        /// Start menu entries, listed top to bottom. startSelection stays within 0 to
        /// NUM_START_SELECTIONS − 1 because Update refuses moves past either end instead of
        /// wrapping.
        /// </summary>
        private const int NUM_START_SELECTIONS = 5;
        private const int START_PLAY = 0;
        private const int START_HELP = 1;
        private const int START_HI_SCORES = 2;
        private const int START_CREDITS = 3;
        private const int START_EXIT = 4;

        /// <summary>
        /// Pause menu entries. Unlike the start menu, pauseSelection wraps, so stepping past either
        /// end lands on the other.
        /// </summary>
        private const int NUM_PAUSE_SELECTIONS = 4;
        private const int PAUSE_PLAY = 0;
        private const int PAUSE_HELP = 1;
        private const int PAUSE_LOAD = 2;
        private const int PAUSE_EXIT = 3;

        /// <summary>
        /// State of the exit confirmation shared by the start and pause menus. EXIT_HIDE means no
        /// prompt is shown. Any other value makes the stick choose between yes and no, and the menu
        /// cursor stays where it was.
        /// </summary>
        private const int EXIT_HIDE = -1;
        private const int EXIT_NO = 0;
        private const int EXIT_YES = 1;
                
        /// <summary>
        /// The two buttons on the end screen. endSelection keeps its value between rounds because
        /// nothing resets it.
        /// </summary>
        private const int END_PLAY = 0;
        private const int END_EXIT = 1;

        /// <summary>
        /// Seconds of play per round. streamTimer starts here, and the round ends once it drops
        /// below zero while neither arm is retracting.
        /// </summary>
        private const double TIME_TO_STREAM = 300;

        /// <summary>
        /// Pixels per Update call that a claw moves at full stick deflection. The movement isn't
        /// scaled by elapsed time, so claw speed follows the frame rate.
        /// </summary>
        private const int MOVE_SPEED = 4;
        /// <summary>
        /// First index of every per-arm array, for example numAnchors[LEFT] and armBalls[RIGHT, i].
        /// </summary>
        private const int LEFT = 0;
        private const int RIGHT = 1;

        /// <summary>
        /// Anchor slots per arm. A new anchor is written only while numAnchors + 1 &lt; 50, so an
        /// arm uses at most 49 anchors.
        /// </summary>
        private const int MAX_NUM_ANCHORS = 50;
        /// <summary>
        /// Sizes logicalAnchorPoint at (50 − 1) × 10 = 490 points per arm, which gives room for up
        /// to ten subdivision points per anchor segment.
        /// </summary>
        private const int MAX_DEGREE = 10;
        /// <summary>
        /// Ball slots per arm. UpdateChain stops advancing numArmBalls at 4999, so any further
        /// balls in the same frame overwrite the last slot instead of running past the array.
        /// </summary>
        private const int MAX_ARM_BALLS = 5000;
        /// <summary>
        /// Length of one retraction step in seconds. A ball is dropped on every second step, so
        /// reeling in takes 0.02 s per ball, and an arm of 50 balls takes about a second.
        /// </summary>
        private const double TIME_PER_RETRACTION_BALL = .01;
        /// <summary>
        /// Seconds an exploding arm moves outward before UpdateChain puts it back at its base with
        /// an empty chain.
        /// </summary>
        private const double TIME_PER_EXPLOSION = 3;
        
        /// <summary>
        /// The popup score shows for 4 s and fades during its last 2 s. DrawLastScore sets opacity
        /// to the remaining time divided by START_LAST_SCORE_FADE_TIME and caps it at 1.
        /// </summary>
        private const double DISPLAY_LAST_SCORE_TIME = 4;
        private const double START_LAST_SCORE_FADE_TIME = 2;

        /// <summary>
        /// The host. It provides audioObjectLive for streaming and z-scores, Reset for leaving the
        /// game, and the widthFactor and heightFactor that scale every draw call.
        /// </summary>
        Launcher jukebox;

        /// <summary>
        /// One generator shared by mine placement, bomb types and Encrypt's letter choices.
        /// </summary>
        private Random RandomClass = new Random();

        /// <summary>
        /// Frame counts per bomb type, indexed by EARTH, FIRE, WATER, MINE and EXPLODE.
        /// LoadGraphicsContent loads exactly this many frames into each row of bombTexture, whose
        /// second dimension of 6 holds the largest count.
        /// </summary>
        private int[] TOTAL_BOMB_FRAMES = new int[] { 2, 3, 3, 2, 6 };
        private int score = 0;
        /// <summary>
        /// The two claws, indexed by LEFT and RIGHT. baseX and baseY hold the claw's pivot, and x
        /// and y hold the rotated top-left corner that DrawAvatar draws from.
        /// </summary>
        private Sprite[] avatar = new Sprite[2];
        private Sprite ship;
        private Sprite[] bomb = new Sprite[MAX_BOMBS];
        private SpriteBatch spriteBatch;
        /// <summary>
        /// Both are indexed by armColor. TopBarTexture is the fixed 600 × 84 bar at the top, and
        /// TopBarScrollTexture is a strip drawn underneath it whose x position follows timer.
        /// </summary>
        private Texture2D[] TopBarTexture = new Texture2D[3];
        private Texture2D[] TopBarScrollTexture = new Texture2D[3];
        /// <summary>
        /// Indexed [type, frame] and allocated as 5 × 6 in LoadGraphicsContent.
        /// </summary>
        private Texture2D[,] bombTexture;
        private Texture2D BackgroundTexture;
        private Texture2D[] clawTexture = new Texture2D[3];
        private Texture2D[] armTexture = new Texture2D[3];
        /// <summary>
        /// Indexed [armColor, frame] and allocated as 3 × 5 in LoadGraphicsContent.
        /// </summary>
        private Texture2D[,] shipTexture;

        /// <summary>
        /// Start screen images. Each menu entry has a normal and a highlight version, and Draw
        /// picks the highlight for the entry that startSelection names.
        /// </summary>
        private Texture2D gui_SS_baseTexture;
        private Texture2D gui_SS_helpNormalTexture;
        private Texture2D gui_SS_helpHighlightTexture;
        private Texture2D gui_SS_playNormalTexture;
        private Texture2D gui_SS_playHighlightTexture;
        private Texture2D gui_SS_exitNormalTexture;
        private Texture2D gui_SS_exitHighlightTexture;
        private Texture2D gui_SS_creditsNormalTexture;
        private Texture2D gui_SS_creditsHighlightTexture;
        private Texture2D gui_SS_hiScoreNormalTexture;
        private Texture2D gui_SS_hiScoreHighlightTexture;
        private Texture2D gui_SS_startGameTexture;

        /// <summary>
        /// Pause screen images. The you-sure box and the yes and no buttons are also drawn over the
        /// start screen while its exit prompt is open.
        /// </summary>
        private Texture2D gui_PS_exitNormalTexture;
        private Texture2D gui_PS_exitHighlightTexture;
        private Texture2D gui_PS_noNormalTexture;
        private Texture2D gui_PS_noHighlightTexture;
        private Texture2D gui_PS_yesNormalTexture;
        private Texture2D gui_PS_yesHighlightTexture;
        private Texture2D gui_PS_youSureTexture;
        private Texture2D gui_PS_loadNormalTexture;
        private Texture2D gui_PS_loadHighlightTexture;
        private Texture2D gui_PS_baseTexture;
        private Texture2D gui_PS_instructionsNormalTexture;
        private Texture2D gui_PS_instructionsHighlightTexture;
        private Texture2D gui_PS_resumeNormalTexture;
        private Texture2D gui_PS_resumeHighlightTexture;

        /// <summary>
        /// Digit images 0 to 9, used by DrawScore, DrawTime, DrawLastScore and the end-screen
        /// score.
        /// </summary>
        private Texture2D[] scoreTexture = new Texture2D[SCORE_FRAMES];
        private Texture2D[] scoreTextTexture = new Texture2D[1];
        private Texture2D scoreDomeTexture;
        /// <summary>
        /// Drawn by DrawLastScore only when lastScore is negative, in place of digits.
        /// </summary>
        private Texture2D lose1000Texture;
        private Texture2D colonTexture;

        private Texture2D gui_LS_baseTexture;
        private Texture2D gui_LS_loadingTexture;

        /// <summary>
        /// End screen images. boxTexture outlines the initial currently being edited, and
        /// newHiScoreTexture shows whenever newHighScore is set.
        /// </summary>
        private Texture2D gui_ES_baseTexture;
        private Texture2D gui_ES_playNormalTexture;
        private Texture2D gui_ES_playHighlightTexture;
        private Texture2D gui_ES_returnNormalTexture;
        private Texture2D gui_ES_returnHighlightTexture;
        private Texture2D gui_ES_boxTexture;
        private Texture2D gui_ES_newHiScoreTexture;

        /// <summary>
        /// Instructions images. Draw picks the pause or the title version according to lastMode.
        /// </summary>
        private Texture2D gui_HS_helpPauseTexture;
        private Texture2D gui_HS_helpTitleTexture;

        private Texture2D gui_HSS_baseTexture;

        private Texture2D gui_CS_creditTexture;

        /// <summary>
        /// Seconds since the stick last moved a cursor or changed an initial. The start menu, pause
        /// menu and initials entry share it, and a move is accepted only once it reaches
        /// scrollLimitOuter (0.2 s), so a held stick steps about five times a second.
        /// </summary>
        private double timeSinceLastScroll = 0;

        /// <summary>
        /// Scroll state for the ten high-score rows. Choosing the high-score entry on the start
        /// menu resets all three arrays before the screen opens.
        /// </summary>
        private int[] hiScoreScrolling = new int[10];
        private double[] hiScoreScrollOffset = new double[10];
        private double[] hiScoreScrollPauseTimer = new double[10];

        /// <summary>
        /// A parallel ten-row table, highest score first: hiScores[i] belongs to the initials in
        /// hiScoreList[i]. The end-screen insertion keeps the order, and hiScores[9] is the score a
        /// new result must reach.
        /// </summary>
        private string[] hiScoreList = new string[10];
        private int[] hiScores = new int[10];

        private string currentDirectory;
        /// <summary>
        /// Animation rate in frames per second. The claw's frame timer wraps every 1/12 s, and the
        /// ship advances one frame every 3/12 = 0.25 s.
        /// </summary>
        private const double FPS = 12;

        /// <summary>
        /// Pressing a shoulder button while the claw is closer than this to the previous anchor
        /// removes an anchor instead of adding one, as long as the arm has more than two anchors.
        /// </summary>
        private double ANCHOR_REMOVAL_DISTANCE = 30;

        /// <summary>
        /// The current screen. lastMode records whether help was opened from the start screen or
        /// the pause screen, so that A can return there and Draw can pick the matching image.
        /// </summary>
        private int gameMode = START_SCREEN;
        private int lastMode = START_SCREEN;
        private int startSelection = START_PLAY;
        private int pauseSelection = PAUSE_PLAY;
        private int exitSelection = EXIT_HIDE;
        private int endSelection = END_PLAY;

        private bool showLoading = false;
        private bool hasShownLoading = false;

        /// <summary>
        /// Initials entry on the end screen. initials holds three character codes from 'A' to 'Z',
        /// currentInitial is the one being edited (0 to 2), and checkedIn becomes true once A is
        /// pressed on the third initial.
        /// </summary>
        private bool newHighScore = false;
        private int currentInitial = 0;
        private int[] initials = new int[3];
        private bool checkedIn = false;

        /// <summary>
        /// Seconds left in the round. GAME_PLAY counts it down, the triggers stop working once it
        /// is negative, and DrawTime shows it as minutes and seconds, clamped at zero.
        /// </summary>
        private double streamTimer = 0;

        /// <summary>
        /// Ship frames per arm color. LoadGraphicsContent loads this many frames for each color,
        /// and UpdateShip wraps at the current color's count.
        /// </summary>
        private int[] TOTAL_SHIP_FRAMES = { 5, 5, 5 };

        /// <summary>
        /// The path each claw has traced. Index 0 is the fixed base that ResetGame sets. Each
        /// UpdateAvatar call writes the claw's pivot into index numAnchors − 1, and the shoulder
        /// buttons add or remove points between the two.
        /// </summary>
        Vector2[,] anchorPoint = new Vector2[2, MAX_NUM_ANCHORS];
        /// <summary>
        /// anchorPoint split into evenly spaced points. UpdateChain rebuilds it from scratch on
        /// every frame in which the arm is neither exploding nor retracting.
        /// </summary>
        Vector2[,] logicalAnchorPoint = new Vector2[2, (MAX_NUM_ANCHORS - 1) * MAX_DEGREE];
        /// <summary>
        /// Balls drawn along each arm. UpdateChain builds them starting at the claw and moving
        /// toward the base, so ball 0 is nearest the claw and the last ball is nearest the base.
        /// </summary>
        Sprite[,] armBalls = new Sprite[2, MAX_ARM_BALLS];
        int[] numArmBalls = new int[2];
        int[] numAnchors = new int[2];
        int[] numLogicalAnchors = new int[2];
        /// <summary>
        /// Retraction state per arm. retractionBall is the highest ball index still drawn and
        /// counts down as the chain reels in. removeThisTime alternates on each step, so a ball is
        /// removed on every second step.
        /// </summary>
        bool[] isRetracting = new bool[2];
        bool[] isExploding = new bool[2];
        int[] retractionBall = new int[2];
        double[] timeSinceLastRetractionBall = new double[2];
        double[] timeSinceExplosion = new double[2];
        bool[] removeThisTime = new bool[2];
        /// <summary>
        /// Pixels per Update call that an exploding arm's balls and claw move, each along its own
        /// rotation.
        /// </summary>
        int EXPLODE_SPEED = 5;

        /// <summary>
        /// The points from the most recent scoring retraction, and how many seconds remain for
        /// DrawLastScore to show them.
        /// </summary>
        int lastScore = 0;
        double timeToDisplayLastScore = 0;

        /// <summary>
        /// Minimum seconds between repeated stick moves in the menus and in initials entry.
        /// </summary>
        double scrollLimitOuter = .2;
        double scrollLimitInner = .8;

        /// <summary>
        /// Which of EARTH, FIRE or WATER the arms currently are. Only bombs of this type score. It
        /// cycles EARTH, FIRE, WATER and back to EARTH each time energyTotal fills.
        /// </summary>
        int armColor = EARTH;
        /// <summary>
        /// Adds up half of each frame's normalized z-score. Reaching 103 refills the bombs and
        /// advances armColor. Its value also decides how finely UpdateChain subdivides each arm.
        /// </summary>
        double energyTotal = 0;

        /// <summary>
        /// Starts at 103 and falls by twice the z-score every frame. Draw places the scrolling top
        /// strip at x 315 + timer, so the strip slides left as energy builds.
        /// </summary>
        double timer = 103;

        /// <summary>
        /// Stores the launcher and nothing else. The arrays and the score table are set up later,
        /// by Initialize.
        /// </summary>
        public MrHandsLiveGame(Launcher launcher)
        {
            this.jukebox = launcher;
        }

        /// <summary>
        /// Allocates the per-arm and bomb arrays, resets a round, then loads the high-score table.
        /// The file holds twenty encoded lines, a score line followed by an initials line for each
        /// of the ten rows. Without the file, ten default rows are used.
        /// </summary>
        public void Initialize()
        {
            // The fresh arrays have to exist before ResetGame, which writes into avatar, the
            // anchor arrays and every bomb slot.
            bomb = new Sprite[MAX_BOMBS];

            anchorPoint = new Vector2[2, MAX_NUM_ANCHORS];
            logicalAnchorPoint = new Vector2[2, (MAX_NUM_ANCHORS - 1) * MAX_DEGREE];
            armBalls = new Sprite[2, MAX_ARM_BALLS];
            avatar = new Sprite[2];

            ResetGame();

            // The path is relative, so it resolves against the process's current working
            // directory. OnExiting writes to the same relative path.
            if (File.Exists("RepositoryMHL.xml"))
            {
                StreamReader sr = File.OpenText("RepositoryMHL.xml");
                for (int i = 0; i < 10; i++)
                {
                    try
                    {
                        // Decrypt reverses OnExiting's Encrypt. A line that is missing or can't be
                        // decoded or parsed ends up in the catch block, and that row's score
                        // becomes 0.
                        hiScores[i] = Int32.Parse(Decrypt(sr.ReadLine()));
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
                // Default rows in descending order, so the end-screen insertion already works on a
                // sorted table in the first game.
                hiScoreList[0] = "AAA";
                hiScoreList[1] = "BBB";
                hiScoreList[2] = "CCC";
                hiScoreList[3] = "DDD";
                hiScoreList[4] = "EEE";
                hiScoreList[5] = "FFF";
                hiScoreList[6] = "GGG";
                hiScoreList[7] = "HHH";
                hiScoreList[8] = "III";
                hiScoreList[9] = "JJJ";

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
        /// Encodes each character as four letters, one per base-4 digit of its code, least
        /// significant digit first. Digit d becomes a random code from 98 + 6d to 98 + 6d + 5, so
        /// the same text encodes differently each time, yet Decrypt recovers d. Example: '5' is 53
        /// = 1 + 1·4 + 3·16 + 0·64, which gives digits 1, 1, 3, 0 and codes drawn from 104–109,
        /// 104–109, 116–121 and 98–103. The four digits hold character codes 0 to 255.
        /// </summary>
        private string Encrypt(string input)
        {
            string output = null;
            for (int i = 0; i < input.Length; i++)
            {
                char temp = char.Parse(input.Substring(i, 1));
                int tempInt = (int)temp;
                int oct1 = tempInt % 4;
                int oct2 = (tempInt / 4) % 4;
                int oct3 = (tempInt / 16) % 4;
                int oct4 = (tempInt / 64) % 4;


                // Next's upper bound is exclusive, so each digit gets exactly six codes, and the
                // four ranges 98–103, 104–109, 110–115 and 116–121 never overlap.
                char newChar1 = (char)(98 + RandomClass.Next(6 * oct1, 6 * (oct1 + 1)));
                char newChar2 = (char)(98 + RandomClass.Next(6 * oct2, 6 * (oct2 + 1)));
                char newChar3 = (char)(98 + RandomClass.Next(6 * oct3, 6 * (oct3 + 1)));
                char newChar4 = (char)(98 + RandomClass.Next(6 * oct4, 6 * (oct4 + 1)));
                
                output += newChar1.ToString() + newChar2.ToString() + newChar3.ToString() + newChar4.ToString();
            }
            return output;
        }

        /// <summary>
        /// Reverses Encrypt four characters at a time. Each character's code minus 98, divided by 6
        /// with integer division, gives back one base-4 digit, and the digits are recombined least
        /// significant first. Example: codes 106, 107, 119 and 100 give digits 1, 1, 3 and 0, so
        /// the total is 53, which is '5'. A length that isn't a multiple of four makes Substring
        /// throw.
        /// </summary>
        private string Decrypt(string input)
        {
            string output = null;
            for (int i = 0; i < input.Length; i+=4)
            {
                char temp1 = char.Parse(input.Substring(i, 1));
                char temp2 = char.Parse(input.Substring(i+1, 1));
                char temp3 = char.Parse(input.Substring(i+2, 1));
                char temp4 = char.Parse(input.Substring(i+3, 1));
                int oct1 = (temp1 - 98) / 6;
                int oct2 = (temp2 - 98) / 6;
                int oct3 = (temp3 - 98) / 6;
                int oct4 = (temp4 - 98) / 6;

                int total = oct4 * 64 + oct3 * 16 + oct2 * 4 + oct1;

                char newChar = (char)total;
                output += newChar.ToString();
            }

            return output;
        }

        /// <summary>
        /// Rewrites the score file from scratch. The delete comes first because AppendText would
        /// otherwise add after the old lines, and Initialize reads only the first twenty.
        /// File.Delete does nothing when the file is absent. Each row writes its score line before
        /// its initials line, the order Initialize reads them in.
        /// </summary>
        public void OnExiting()
        {
            File.Delete("RepositoryMHL.xml");
            StreamWriter sw = File.AppendText("RepositoryMHL.xml");
            for (int i = 0; i < 10; i++)
            {
                sw.WriteLine(Encrypt(hiScores[i].ToString()));
                sw.WriteLine(Encrypt(hiScoreList[i]));
            }
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Starts a round. It clears the score, puts both arms back at their bases with two anchors
        /// each, refills the bomb grid, and restores the energy, the timer and the arm color. Two
        /// anchors are needed because slot 1 becomes the claw slot that UpdateAvatar writes, and
        /// the shoulder-button check reads the last two anchors.
        /// </summary>
        private void ResetGame()
        {
            score = 0;

            numAnchors[LEFT] = 2;
            // The two fixed base points, 112 px apart and near the bottom of the 800 px layout.
            // Retraction measures the bomb distance from these points.
            anchorPoint[LEFT, 0].X = 245;
            anchorPoint[LEFT, 0].Y = 711;

            numAnchors[RIGHT] = 2;
            anchorPoint[RIGHT, 0].X = 357;
            anchorPoint[RIGHT, 0].Y = 711;

            numArmBalls[LEFT] = 0;
            numArmBalls[RIGHT] = 0;
            isRetracting[LEFT] = false;
            isRetracting[RIGHT] = false;
            isExploding[LEFT] = false;
            isExploding[RIGHT] = false;

            // The claws start on their bases, so the first chain after a reset spans little or
            // nothing, and UpdateChain skips a segment of zero length.
            avatar[LEFT].baseX = (int)anchorPoint[LEFT, 0].X;
            avatar[LEFT].baseY = (int)anchorPoint[LEFT, 0].Y;
            avatar[LEFT].height = CLAW_HEIGHT;
            avatar[LEFT].width = CLAW_WIDTH;
            avatar[RIGHT].baseX = (int)anchorPoint[RIGHT, 0].X;
            avatar[RIGHT].baseY = (int)anchorPoint[RIGHT, 0].Y;
            avatar[RIGHT].height = CLAW_HEIGHT;
            avatar[RIGHT].width = CLAW_WIDTH;

            // Passing true gives every non-mine slot a fresh random type, so a new round doesn't
            // keep the previous round's colors. Mines keep their slots.
            GenerateBombs(true);

            // The same values that Update restores each time energyTotal fills.
            timer = 103;
            energyTotal = 0;
            armColor = EARTH;
        }

        /// <summary>
        /// Loads every image from resources embedded in the executing assembly and creates the
        /// sprite batch that Draw uses. The array sizes here must match the frame tables:
        /// bombTexture is 5 × 6 for TOTAL_BOMB_FRAMES, and shipTexture is 3 × 5 for
        /// TOTAL_SHIP_FRAMES.
        /// </summary>
        public void LoadGraphicsContent(GraphicsDevice device)
        {

            Assembly myAssembly = Assembly.GetExecutingAssembly();

            gui_SS_baseTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.start_screen_base.png"));
            gui_SS_helpNormalTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.instructions_normal.png"));
            gui_SS_helpHighlightTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.instructions_highlight.png"));
            gui_SS_playNormalTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.play_game_normal.png"));
            gui_SS_playHighlightTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.play_game_highlight.png"));
            gui_SS_hiScoreNormalTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.score_normal.png"));
            gui_SS_hiScoreHighlightTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.score_highlight.png"));
            gui_SS_creditsNormalTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.credits_normal.png"));
            gui_SS_creditsHighlightTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.credits_highlight.png"));
            gui_SS_exitNormalTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.exit_normal.png"));
            gui_SS_exitHighlightTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.exit_highlight.png"));
            gui_SS_startGameTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.StartScreen.start_game.png"));

            gui_PS_exitNormalTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.exit_normal.png"));
            gui_PS_exitHighlightTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.exit_highlight.png"));
            gui_PS_noNormalTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.no_normal.png"));
            gui_PS_noHighlightTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.no_highlight.png"));
            gui_PS_yesNormalTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.yes_normal.png"));
            gui_PS_yesHighlightTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.yes_highlight.png"));
            gui_PS_youSureTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.you_sure_box.png"));
            gui_PS_loadNormalTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.load_new_normal.png"));
            gui_PS_loadHighlightTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.load_new_highlight.png"));
            gui_PS_baseTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.pause_base.png"));
            gui_PS_instructionsNormalTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.pause_intructions_normal.png"));
            gui_PS_instructionsHighlightTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.pause_instructions_hightlight.png"));
            gui_PS_resumeNormalTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.resume_normal.png"));
            gui_PS_resumeHighlightTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.PauseScreen.resume_highlight.png"));

            gui_ES_baseTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.ScoreScreen.final_score_base.png"));
            gui_ES_playNormalTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.ScoreScreen.play_another_normal.png"));
            gui_ES_playHighlightTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.ScoreScreen.play_another_highlight.png"));
            gui_ES_returnNormalTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.ScoreScreen.return_normal.png"));
            gui_ES_returnHighlightTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.ScoreScreen.return_highlight.png"));
            gui_ES_boxTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.ScoreScreen.box.png"));
            gui_ES_newHiScoreTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.ScoreScreen.new_high_score.png"));

            gui_LS_baseTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.LoadSong.load_song.png"));
            gui_LS_loadingTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.LoadSong.loading.png"));

            gui_HS_helpPauseTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.Instructions.instructions_from_pause.png"));
            gui_HS_helpTitleTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.Instructions.instructions_from_title.png"));

            gui_HSS_baseTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.HiScoreScreen.hi_score_base.png"));

            gui_CS_creditTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.GUI.Credits.credits.png"));

            // Digit resources are named after the digit they show, so scoreTexture[d] draws digit
            // d, which is what every digit loop in Draw relies on.
            scoreTexture = new Texture2D[SCORE_FRAMES];
            for (int i = 0; i < SCORE_FRAMES; i++)
                scoreTexture[i] = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.font." + i + ".png"));

            scoreTextTexture[0] = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.font.score.png"));
            colonTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.font.colon.png"));

            scoreDomeTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.background.score_bubble.png"));
            lose1000Texture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.font.negative.png"));

            // Indexed by the color constants, so clawTexture[armColor] and armTexture[armColor]
            // follow the current color. Both arms use the same arm texture.
            clawTexture[EARTH] = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.AvatarTextures.Earth_ClawF2.png"));
            clawTexture[FIRE] = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.AvatarTextures.Fire_ClawF2.png"));
            clawTexture[WATER] = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.AvatarTextures.Water_ClawF2.png"));
            armTexture[EARTH] = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.AvatarTextures.Left_Earth.png"));
            armTexture[FIRE] = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.AvatarTextures.Left_Fire.png"));
            armTexture[WATER] = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.AvatarTextures.Left_Water.png"));

            // Frame files are numbered from 1, while the array is indexed from 0, hence the i + 1
            // in each name.
            shipTexture = new Texture2D[3, 5];
            for (int i = 0; i < TOTAL_SHIP_FRAMES[EARTH]; i++)
                shipTexture[EARTH, i] = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.AvatarTextures.Earth_ShipF" + (i + 1) + ".png"));
            for (int i = 0; i < TOTAL_SHIP_FRAMES[FIRE]; i++)
                shipTexture[FIRE, i] = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.AvatarTextures.Fire_ShipF" + (i + 1) + ".png"));
            for (int i = 0; i < TOTAL_SHIP_FRAMES[WATER]; i++)
                shipTexture[WATER, i] = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.AvatarTextures.Water_ShipF" + (i + 1) + ".png"));

            BackgroundTexture = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.background.city_no_windows.png"));

            TopBarTexture[0] = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.background.get_earth.png"));
            TopBarTexture[1] = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.background.get_fire.png"));
            TopBarTexture[2] = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.background.get_water.png"));
            TopBarScrollTexture[0] = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.background.earth_bar.png"));
            TopBarScrollTexture[1] = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.background.fire_bar.png"));
            TopBarScrollTexture[2] = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.background.water_bar.png"));

            // Each row is filled up to its own frame count. Slots past a row's count stay null, so
            // a bomb's currentFrame has to stay below that count.
            bombTexture = new Texture2D[5, 6];
            for (int i = 0; i < TOTAL_BOMB_FRAMES[EARTH]; i++)
                bombTexture[EARTH, i] = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.Bombs.earth_F" + (i + 1) + ".png"));
            for (int i = 0; i < TOTAL_BOMB_FRAMES[FIRE]; i++)
                bombTexture[FIRE, i] = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.Bombs.fire_F" + (i + 1) + ".png"));
            for (int i = 0; i < TOTAL_BOMB_FRAMES[WATER]; i++)
                bombTexture[WATER, i] = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.Bombs.water_F" + (i + 1) + ".png"));
            for (int i = 0; i < TOTAL_BOMB_FRAMES[EXPLODE]; i++)
                bombTexture[EXPLODE, i] = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.Bombs.Explode_F" + (i + 1) + ".png"));
            for (int i = 0; i < TOTAL_BOMB_FRAMES[MINE]; i++)
                bombTexture[MINE, i] = (Texture2D)Texture.FromFile(device, myAssembly.GetManifestResourceStream("Jukebox.MrHands.Bombs.mine_F" + (i + 1) + ".png"));

            // Draw and its helpers share this one batch, so Begin and End are paired around each
            // screen.
            spriteBatch = new SpriteBatch(device);
        }

        /// <summary>
        /// Advances one frame of the state machine. The end-of-round check runs before the mode
        /// branches, so a round that ends this frame is already on the end screen when the branches
        /// run. After that, exactly one branch handles the current mode's input.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Frame time in seconds. Every timer in this class counts in these units.
            double elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // A round ends only when time has run out and neither arm is mid-retraction, so a
            // retraction started before the deadline still finishes and scores. A score equal to
            // the tenth row counts as a new high score because of the >=.
            if (gameMode == GAME_PLAY && isRetracting[LEFT] == false && isRetracting[RIGHT] == false && streamTimer < 0)
            {
                gameMode = END_SCREEN;

                jukebox.audioObjectLive.EndStreaming();
                // Initials entry starts at 'AAA' with the cursor on the first letter, and
                // checkedIn is cleared so the entry phase runs.
                newHighScore = false;
                if (score >= hiScores[9])
                {
                    newHighScore = true;
                    currentInitial = 0;
                    initials[0] = 'A';
                    initials[1] = 'A';
                    initials[2] = 'A';
                    checkedIn = false;
                }
            }

            if (gameMode == START_SCREEN)
            {
                timeSinceLastScroll += elapsed;
                // While the exit prompt is open, stick up picks yes and stick down picks no, with
                // no repeat delay and a 0.75 deflection threshold.
                if (exitSelection != EXIT_HIDE)
                {
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).Y > .75f)
                        exitSelection = EXIT_YES;
                    else if (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -.75f)
                        exitSelection = EXIT_NO;
                }
                else
                {
                    // Stick down moves to the next entry and stick up to the previous one; stick Y
                    // is positive upward. The bounds checks stop the cursor at the first and last
                    // entries instead of wrapping.
                    if (timeSinceLastScroll >= scrollLimitOuter && InputManager.ControllerLeftStick(PlayerIndex.One).Y < -.75f && startSelection + 1 < NUM_START_SELECTIONS)
                    {
                        timeSinceLastScroll = 0;
                        startSelection++;
                    }
                    else if (timeSinceLastScroll >= scrollLimitOuter && InputManager.ControllerLeftStick(PlayerIndex.One).Y > .75f && startSelection > 0)
                    {
                        timeSinceLastScroll = 0;
                        startSelection--;
                    }

                }
                // A acts in priority order: an open exit prompt first, then the highlighted menu
                // entry.
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                {
                    if (exitSelection == EXIT_NO)
                    {
                        exitSelection = EXIT_HIDE;
                    }
                    else if (exitSelection == EXIT_YES)
                    {
                        // Confirming exit restores the menu state for the next visit, then hands
                        // control to the launcher's Reset.
                        exitSelection = EXIT_HIDE;
                        startSelection = START_PLAY;
                        jukebox.Reset();
                    }
                    else if (startSelection == START_PLAY)
                    {
                        // Streaming starts here, but the round itself starts only when GAME_START
                        // sees another A press.
                        jukebox.audioObjectLive.BeginStreaming();
                        gameMode = GAME_START;
                    }
                    else if (startSelection == START_HELP)
                    {
                        gameMode = HELP_SCREEN;
                        lastMode = START_SCREEN;
                    }
                    else if (startSelection == START_HI_SCORES)
                    {
                        // Resets the scroll state of all ten rows before showing the table.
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
            else if (gameMode == GAME_START)
            {
                // Starts the round. The countdown, the audio's z-score state and the board are all
                // reset on the same press.
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                {
                    streamTimer = TIME_TO_STREAM;
                    gameMode = GAME_PLAY;
                    jukebox.audioObjectLive.ResetZScores();
                    ResetGame();
                }

            }
            else if (gameMode == GAME_PLAY)
            {
                // The audio object is updated before its z-score is read, so this frame's energy
                // uses the updated audio.
                streamTimer -= elapsed;

                jukebox.audioObjectLive.Update(elapsed);
                if (timeToDisplayLastScore > 0)
                    timeToDisplayLastScore -= elapsed;

                // Energy rises by half the z-score and timer falls by twice it. Example: a steady
                // z of 0.5 adds 0.25 per frame, so energy reaches 103 after 412 frames, by which
                // time timer has fallen from 103 to −309.
                double zScore = jukebox.audioObjectLive.GetNormalizedZScore();
                energyTotal += zScore / 2;
                timer -= zScore * 2;
                // When energy fills, GenerateBombs(false) refills only empty slots, the arms
                // change to the next color, and both meters restart.
                if (energyTotal >= 103)
                {
                    GenerateBombs();
                    armColor++;
                    energyTotal = 0;
                    timer = 103;
                    if (armColor > WATER) { armColor = 0; }
                }

                // An exploding arm takes no stick input. UpdateChain moves it instead until the
                // explosion ends.
                if (!isExploding[LEFT])
                    UpdateAvatar(LEFT, elapsed);
                if (!isExploding[RIGHT])
                    UpdateAvatar(RIGHT, elapsed);
                // Chains are rebuilt after the claws move, so the balls reach each claw's new
                // anchor in the same frame.
                UpdateBombs(elapsed);
                UpdateShip(elapsed);

                UpdateChain(LEFT, elapsed);
                UpdateChain(RIGHT, elapsed);
                // A shoulder press either removes an anchor or pins a new one where the claw is.
                // The distance is measured from the claw slot to the anchor before it, and
                // Math.Pow with 0.5 is a square root.
                if (InputManager.ControllerLeftShoulderBtnDown(PlayerIndex.One, false))
                {
                    double tempX = anchorPoint[LEFT, numAnchors[LEFT] - 1].X - anchorPoint[LEFT, numAnchors[LEFT] - 2].X;
                    double tempY = anchorPoint[LEFT, numAnchors[LEFT] - 1].Y - anchorPoint[LEFT, numAnchors[LEFT] - 2].Y;
                    double distance = Math.Pow(tempX * tempX + tempY * tempY, .5);
                    // numAnchors > 2 keeps the base and the claw slot. Decrementing makes the
                    // previous anchor the claw slot, and the next UpdateAvatar call overwrites it
                    // with the claw's position, so the nearby anchor disappears.
                    if (numAnchors[LEFT] > 2 && distance < ANCHOR_REMOVAL_DISTANCE)
                    {
                        numAnchors[LEFT]--;
                    }
                    else if (numAnchors[LEFT] + 1 < MAX_NUM_ANCHORS)
                    {
                        // Otherwise the claw's spot is written into the next slot, which becomes
                        // the new claw slot, and the old claw slot stays behind as a fixed anchor.
                        anchorPoint[LEFT, numAnchors[LEFT]].X = (float)avatar[LEFT].baseX;
                        anchorPoint[LEFT, numAnchors[LEFT]].Y = (float)avatar[LEFT].baseY;
                        numAnchors[LEFT]++;
                    }
                }
                // Same as the left shoulder, applied to the right arm.
                if (InputManager.ControllerRightShoulderBtnDown(PlayerIndex.One, false))
                {
                    double tempX = anchorPoint[RIGHT, numAnchors[RIGHT] - 1].X - anchorPoint[RIGHT, numAnchors[RIGHT] - 2].X;
                    double tempY = anchorPoint[RIGHT, numAnchors[RIGHT] - 1].Y - anchorPoint[RIGHT, numAnchors[RIGHT] - 2].Y;
                    double distance = Math.Pow(tempX * tempX + tempY * tempY, .5);
                    if (numAnchors[RIGHT] > 2 && distance < ANCHOR_REMOVAL_DISTANCE)
                    {
                        numAnchors[RIGHT]--;
                    }
                    else if (numAnchors[RIGHT] + 1 < MAX_NUM_ANCHORS)
                    {
                        anchorPoint[RIGHT, numAnchors[RIGHT]].X = (float)avatar[RIGHT].baseX;
                        anchorPoint[RIGHT, numAnchors[RIGHT]].Y = (float)avatar[RIGHT].baseY;
                        numAnchors[RIGHT]++;
                    }
                }
                // Pulling a trigger past halfway starts a retraction, unless time has run out or
                // that arm is already retracting or exploding. Each ball's x and y move to the
                // midpoint between its own corner and the next ball's, and baseX and baseY drop by
                // half a ball, becoming the ball's own corner. Each ball then holds two corners
                // half a spacing apart for UpdateChain to step through.
                if (streamTimer >= 0 && !isRetracting[LEFT] && !isExploding[LEFT] && InputManager.ControllerLeftTrigger(PlayerIndex.One) > .5f)
                {
                    for (int i = 0; i < numArmBalls[LEFT]; i++)
                    {
                        if (i < numArmBalls[LEFT] - 1)
                        {
                            armBalls[LEFT, i].x = (armBalls[LEFT, i].x + armBalls[LEFT, i + 1].x) / 2;
                            armBalls[LEFT, i].y = (armBalls[LEFT, i].y + armBalls[LEFT, i + 1].y) / 2;
                        }
                        armBalls[LEFT, i].baseX -= ARM_WIDTH / 2;
                        armBalls[LEFT, i].baseY -= ARM_HEIGHT / 2;
                    }
                    isRetracting[LEFT] = true;
                    // Retraction starts at the last ball, the one nearest the base. The steps in
                    // UpdateChain leave that ball in place and count this index down.
                    retractionBall[LEFT] = numArmBalls[LEFT] - 1;
                    timeSinceLastRetractionBall[LEFT] = 0;
                    removeThisTime[LEFT] = false;
                }
                if (streamTimer >= 0 && !isRetracting[RIGHT] && !isExploding[RIGHT] && InputManager.ControllerRightTrigger(PlayerIndex.One) > .5f)
                {
                    for (int i = 0; i < numArmBalls[RIGHT]; i++)
                    {
                        if (i < numArmBalls[RIGHT] - 1)
                        {
                            armBalls[RIGHT, i].x = (armBalls[RIGHT, i].x + armBalls[RIGHT, i + 1].x) / 2;
                            armBalls[RIGHT, i].y = (armBalls[RIGHT, i].y + armBalls[RIGHT, i + 1].y) / 2;
                        }
                        armBalls[RIGHT, i].baseX -= ARM_WIDTH / 2;
                        armBalls[RIGHT, i].baseY -= ARM_HEIGHT / 2;
                    }
                    isRetracting[RIGHT] = true;
                    retractionBall[RIGHT] = numArmBalls[RIGHT] - 1;
                    timeSinceLastRetractionBall[RIGHT] = 0;
                    removeThisTime[RIGHT] = false;
                }
                // Start pauses the game: the audio is paused and the pause cursor goes back to
                // Resume.
                if (InputManager.ControllerStartBtnDown(PlayerIndex.One, false))
                {
                    gameMode = PAUSE_SCREEN;
                    pauseSelection = PAUSE_PLAY;
                    timeSinceLastScroll = 0;
                    jukebox.audioObjectLive.PauseSong();
                }
            }
            else if (gameMode == PAUSE_SCREEN)
            {
                // Same structure as the start menu, but with a 0.95 deflection threshold and with
                // the cursor wrapping at both ends.
                timeSinceLastScroll += elapsed;
                if (exitSelection != EXIT_HIDE)
                {
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).Y > .95f)
                        exitSelection = EXIT_YES;
                    else if (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -.95f)
                        exitSelection = EXIT_NO;
                }
                else
                {
                    if (timeSinceLastScroll >= scrollLimitOuter && InputManager.ControllerLeftStick(PlayerIndex.One).Y < -.95f)
                    {
                        pauseSelection++;
                        timeSinceLastScroll = 0;
                    }
                    else if (timeSinceLastScroll >= scrollLimitOuter && InputManager.ControllerLeftStick(PlayerIndex.One).Y > .95f)
                    {
                        pauseSelection--;
                        timeSinceLastScroll = 0;
                    }

                    // The wrap is applied after the move: −1 becomes the last entry (3), and 4
                    // becomes Resume (0).
                    if (pauseSelection == -1)
                        pauseSelection = NUM_PAUSE_SELECTIONS - 1;
                    else if (pauseSelection == NUM_PAUSE_SELECTIONS)
                        pauseSelection = PAUSE_PLAY;

                }
                // A takes priority over Start. Start resumes the game only in a frame where A
                // isn't pressed.
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                {
                    if (exitSelection == EXIT_NO)
                    {
                        exitSelection = EXIT_HIDE;
                    }
                    else if (exitSelection == EXIT_YES)
                    {
                        // Exiting from pause puts the title menu back in its starting state before
                        // handing control to the launcher. The round's score doesn't reach the
                        // high-score table.
                        gameMode = START_SCREEN;
                        exitSelection = EXIT_HIDE;
                        startSelection = START_PLAY;
                        pauseSelection = PAUSE_PLAY;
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
                        // Restarts streaming and waits in GAME_START. The round resets when A is
                        // pressed there.
                        jukebox.audioObjectLive.BeginStreaming();
                        gameMode = GAME_START;
                    }
                    else if (pauseSelection == PAUSE_EXIT)
                    {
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
                // Returns to whichever screen opened help.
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
                // Two phases. While a new high score is waiting for initials, the stick edits
                // them. After that, the stick chooses between playing again and returning, and A
                // records the score.
                if (newHighScore && !checkedIn)
                {
                    timeSinceLastScroll += elapsed;

                    // Stick up moves the letter back and stick down moves it forward, and each
                    // direction wraps between 'A' and 'Z'. Example: 'A' stepped back becomes 'Z'.
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).Y > .95f && timeSinceLastScroll >= scrollLimitOuter)
                    {
                        initials[currentInitial]--;
                        if (initials[currentInitial] < 'A')
                            initials[currentInitial] = 'Z';
                        timeSinceLastScroll = 0;
                    }
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -.95f && timeSinceLastScroll >= scrollLimitOuter)
                    {
                        initials[currentInitial]++;
                        if (initials[currentInitial] > 'Z')
                            initials[currentInitial] = 'A';
                        timeSinceLastScroll = 0;
                    }
                    // Left and right move the cursor, clamped to the first and third initials
                    // rather than wrapping.
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).X > .95f && timeSinceLastScroll >= scrollLimitOuter)
                    {
                        currentInitial++;
                        if (currentInitial > 2)
                            currentInitial = 2;
                        timeSinceLastScroll = 0;
                    }
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).X < -.95f && timeSinceLastScroll >= scrollLimitOuter)
                    {
                        currentInitial--;
                        if (currentInitial < 0)
                            currentInitial = 0;
                        timeSinceLastScroll = 0;
                    }
                    // A moves on to the next initial, and A on the third one finishes entry. B
                    // steps back one initial, but never before the first.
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
                    // Up picks play again and down picks return, with no repeat delay.
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).Y > .95f)
                        endSelection = END_PLAY;
                    else if (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -.95f)
                        endSelection = END_EXIT;

                    // B clears checkedIn. When there is a new high score, that sends the next
                    // frame back into initials entry, so the player can change the initials before
                    // pressing A.
                    if (InputManager.ControllerBBtnDown(PlayerIndex.One, false))
                    {
                        checkedIn = false;
                    }

                    if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                    {
                        // Inserts the score by shifting lower rows down one place, which drops the
                        // old tenth row. The loop stops at the first row whose score isn't below
                        // the new one, so a tie goes after existing equal scores. Example: 30000
                        // against the default table shifts rows 3 to 8 down, drops 100, and lands
                        // at row 3, just below 53600.
                        if (newHighScore)
                        {
                            int i = 9;
                            while (i > 0 && hiScores[i - 1] < score)
                            {
                                hiScores[i] = hiScores[i - 1];
                                hiScoreList[i] = hiScoreList[i - 1];
                                i--;
                            }
                            hiScores[i] = score;
                            hiScoreList[i] = ((char)initials[0]).ToString() + ((char)initials[1]).ToString() + ((char)initials[2]).ToString();
                        }
                        if (endSelection == END_PLAY)
                        {
                            jukebox.audioObjectLive.BeginStreaming();
                            gameMode = GAME_START;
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
        /// Moves one claw by its stick, turns it to face the stick's direction, clamps its pivot to
        /// the playfield and writes that pivot into the arm's claw slot. Stick Y is positive upward
        /// while screen Y grows downward, which is why baseY subtracts and why the direction's Y is
        /// flipped before the angle is taken.
        /// </summary>
        private void UpdateAvatar(int side, double elapsed)
        {
            // The frame timer wraps every 1/12 s. This method changes no frame index.
            avatar[side].timeSinceLastFrame += elapsed;
            if (avatar[side].timeSinceLastFrame > 1 / FPS)
            {
                avatar[side].timeSinceLastFrame -= 1 / FPS;
            }
            float x = 0;
            float y = 0;
            if (side == LEFT)
            {
                x = InputManager.ControllerLeftStick(PlayerIndex.One).X;
                y = InputManager.ControllerLeftStick(PlayerIndex.One).Y;
            }
            else if (side == RIGHT)
            {
                x = InputManager.ControllerRightStick(PlayerIndex.One).X;
                y = InputManager.ControllerRightStick(PlayerIndex.One).Y;
            }


            // A retracting claw is moved by UpdateChain, so stick movement is ignored here, but
            // the claw still turns to follow the stick.
            if (!isRetracting[side])
            {
                avatar[side].baseX += x * MOVE_SPEED;
                avatar[side].baseY -= y * MOVE_SPEED;
            }
            Vector2 vect = new Vector2(x, y);
            // With the stick centred, the previous rotation is kept. Asin returns angles from −π/2
            // to π/2, so leftward directions are mirrored with π − angle. Example: stick straight
            // up gives −π/2, pointing up the screen, and stick up-left gives π − (−π/4) = 5π/4.
            if (vect != new Vector2(0, 0))
            {
                vect.Normalize();
                vect.Y *= -1;

                double angle = Math.Asin(vect.Y);

                if (vect.X >= 0)
                {
                    avatar[side].rotation = angle;
                }
                else if (vect.X < 0)
                {
                    avatar[side].rotation = Math.PI - angle;
                }
            }

            avatar[side].scale = 1;

            // Rotates the offset (−11, −23) about the pivot to find the texture's top-left corner,
            // since the draw call rotates about that corner (origin 0, 0). Example: at rotation 0
            // the corner sits 11 px left of the pivot and 23 px above it.
            double tempX = -ARM_WIDTH / 2 * avatar[side].scale;
            double tempY = -23 * avatar[side].scale;
            double sin = Math.Sin(avatar[side].rotation);
            double cos = Math.Cos(avatar[side].rotation);
            avatar[side].x = (int)(avatar[side].baseX + (tempX * cos - tempY * sin));
            avatar[side].y = (int)(avatar[side].baseY + (tempY * cos + tempX * sin));

            // Keeps the pivot inside the 600 × 800 layout and below the 84 px top bar, with half
            // the claw's size as a margin: roughly x from 25 to 575 and y from 109 to 775 for the
            // 51 px claw.
            if (avatar[side].baseX < (avatar[side].width / 2))
                avatar[side].baseX = (avatar[side].width / 2);
            else if (avatar[side].baseX > (600 - avatar[side].width / 2))
                avatar[side].baseX = (600 - avatar[side].width / 2);

            if (avatar[side].baseY < (84 + avatar[side].height / 2))
                avatar[side].baseY = (84 + avatar[side].height / 2);
            else if (avatar[side].baseY > (800 - avatar[side].height / 2))
                avatar[side].baseY = (800 - avatar[side].height / 2);

            // Writing the clamped pivot into the last anchor slot is what lets the chain reach the
            // claw. Retraction and the shoulder buttons both depend on this slot.
            anchorPoint[side, numAnchors[side] - 1].X = (float)avatar[side].baseX;
            anchorPoint[side, numAnchors[side] - 1].Y = (float)avatar[side].baseY;

        }

        /// <summary>
        /// Refills only empty slots, leaving existing bombs and their types in place.
        /// </summary>
        private void GenerateBombs()
        {
            GenerateBombs(false);
        }

        /// <summary>
        /// First tops the mine count up to five by random slot picks, then lays out all 36 slots as
        /// a 6 × 6 grid. Empty slots, or with overrideType every non-mine slot, get a random EARTH,
        /// FIRE or WATER type. Positions are rewritten on every call: x = 100 + 75·column and y =
        /// 500 − 75·row. Example: slot 8 is row 1, column 2, at (250, 425).
        /// </summary>
        private void GenerateBombs(bool overrideType)
        {
            int x = 100;
            int y = 500;

            int bombNum = 0;
            int numMines = 0;
            for (int i = 0; i < MAX_BOMBS; i++)
            {
                if (bomb[i].type == MINE)
                    numMines++;
            }
            int tries = 0;
            // tries caps the random picks at 1000, so the loop ends even when no slot can take
            // a mine.
            while (numMines < 5 && tries < 1000)
            {
                int slot = RandomClass.Next(MAX_BOMBS);
                // A pick becomes a mine if its slot is empty, or, with overrideType, if it holds
                // any other bomb type. A pick that hits an existing mine just uses up a try.
                if (bomb[slot].type == NONE || (overrideType && bomb[slot].type != MINE))
                {
                    bomb[slot].type = MINE;
                    bomb[slot].currentFrame = 0;
                    numMines++;
                }
                tries++;
            }

            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    if ((overrideType && bomb[bombNum].type != MINE) || bomb[bombNum].type == NONE)
                    {

                        // Next's upper bound is exclusive, so WATER + 1 yields EARTH, FIRE or
                        // WATER but never MINE.
                        bomb[bombNum].type = RandomClass.Next(EARTH, WATER + 1);
                        bomb[bombNum].currentFrame = 0;
                    }
                    bomb[bombNum].baseX = x;
                    bomb[bombNum].baseY = y;
                    bomb[bombNum].scale = 1;
                    bomb[bombNum].height = BOMB_HEIGHT;
                    bomb[bombNum].width = BOMB_WIDTH;

                    bombNum++;
                    x += BOMB_WIDTH + BOMB_WIDTH / 2;
                }
                x = 100;
                // The rows step up the screen, so row 0 is the lowest at y 500 and row 5 the
                // highest at y 125.
                y -= BOMB_HEIGHT + BOMB_HEIGHT / 2;
            }
        }

        /// <summary>
        /// Advances the ship animation one frame every 0.25 s and wraps at the current color's
        /// frame count. All three colors have five frames, so a color change never leaves
        /// currentFrame past the end.
        /// </summary>
        private void UpdateShip(double elapsed)
        {
            ship.timeSinceLastFrame += elapsed;
            if (ship.timeSinceLastFrame > 3 / FPS)
            {
                ship.timeSinceLastFrame -= 3 / FPS;
                ship.currentFrame++;
                if (ship.currentFrame == TOTAL_SHIP_FRAMES[armColor]) ship.currentFrame = 0;
            }
        }

        /// <summary>
        /// Each frame an arm is in one of three states, checked in this order. Exploding: the balls
        /// and claw fly outward for 3 s, then the arm resets to its base. Retracting: the chain
        /// reels in step by step and scores when it finishes. Otherwise the ball chain is rebuilt
        /// from the anchors, each segment bent by the audio's z-score, with the right arm bending
        /// to the opposite side.
        /// </summary>
        private void UpdateChain(int side, double elapsed)
        {
            if (isExploding[side])
            {
                timeSinceExplosion[side] += elapsed;
                // When the explosion ends, the claw goes back to the base with two anchors and no
                // balls. The next UpdateAvatar call writes the claw slot again.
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
                    for (int i = 0; i < numArmBalls[side]; i++)
                    {
                        // Each ball moves EXPLODE_SPEED px along its own rotation, and its drawn
                        // corner is recomputed from the new centre.
                        double sin = Math.Sin(armBalls[side, i].rotation);
                        double cos = Math.Cos(armBalls[side, i].rotation);

                        double tempX = (0 - ARM_WIDTH / 2) * armBalls[side, i].scale;
                        double tempY = (0 - ARM_WIDTH / 2) * armBalls[side, i].scale;

                        armBalls[side, i].baseX += EXPLODE_SPEED * cos;
                        armBalls[side, i].baseY += EXPLODE_SPEED * sin;

                        armBalls[side, i].x = (int)(armBalls[side, i].baseX + (tempX * cos - tempY * sin));
                        armBalls[side, i].y = (int)(armBalls[side, i].baseY + (tempY * cos + tempX * sin));
                    }
                    // The claw flies along its current rotation, the direction it last faced, and
                    // its corner uses the same (−11, −23) offset as UpdateAvatar.
                    double tempX2 = -ARM_WIDTH / 2 * avatar[side].scale;
                    double tempY2 = -23 * avatar[side].scale;
                    double sin2 = Math.Sin(avatar[side].rotation);
                    double cos2 = Math.Cos(avatar[side].rotation);
                    avatar[side].baseX += EXPLODE_SPEED * cos2;
                    avatar[side].baseY += EXPLODE_SPEED * sin2;
                    avatar[side].x = (int)(avatar[side].baseX + (tempX2 * cos2 - tempY2 * sin2));
                    avatar[side].y = (int)(avatar[side].baseY + (tempY2 * cos2 + tempX2 * sin2));
                }
            }
            else
            {
                if (isRetracting[side])
                {
                    // Catches up on elapsed time in fixed 0.01 s steps, so a long frame runs
                    // several steps and a short one may run none.
                    timeSinceLastRetractionBall[side] += elapsed;
                    if (timeSinceLastRetractionBall[side] >= TIME_PER_RETRACTION_BALL)
                    {
                        while (timeSinceLastRetractionBall[side] >= TIME_PER_RETRACTION_BALL)
                        {
                            timeSinceLastRetractionBall[side] -= TIME_PER_RETRACTION_BALL;
                            for (int i = 0; i < retractionBall[side]; i++)
                            {
                                // Each ball takes one half-step. Its pending corner (x, y) becomes
                                // its current corner (base), and its new pending corner is the
                                // next ball's current corner, which is still unchanged because the
                                // loop runs upward. The ball at retractionBall never moves, so the
                                // chain collapses toward it.
                                armBalls[side, i].baseX = armBalls[side, i].x;
                                armBalls[side, i].baseY = armBalls[side, i].y;
                                armBalls[side, i].x = (int)armBalls[side, i + 1].baseX;
                                armBalls[side, i].y = (int)armBalls[side, i + 1].baseY;
                            }
                            // With no balls there is no ball 0 to follow, so the claw stays where
                            // it is.
                            if (numArmBalls[side] > 0)
                            {
                                // The claw moves halfway toward ball 0 on each step. Adding half a
                                // ball turns ball 0's top-left corner back into a centre.
                                avatar[side].baseX = (avatar[side].baseX + armBalls[side, 0].x + ARM_WIDTH / 2) / 2;
                                avatar[side].baseY = (avatar[side].baseY + armBalls[side, 0].y + ARM_HEIGHT / 2) / 2;

                                double tempX = -ARM_WIDTH / 2 * avatar[side].scale;
                                double tempY = -23 * avatar[side].scale;
                                double sin = Math.Sin(avatar[side].rotation);
                                double cos = Math.Cos(avatar[side].rotation);
                                avatar[side].x = (int)(avatar[side].baseX + (tempX * cos - tempY * sin));
                                avatar[side].y = (int)(avatar[side].baseY + (tempY * cos + tempX * sin));
                            }

                            // removeThisTime flips on each step, so retractionBall drops on every
                            // second step. Example: 10 balls start at index 9 and finish after 18
                            // steps, which is 0.18 s.
                            if (removeThisTime[side])
                            {
                                removeThisTime[side] = false;
                                retractionBall[side]--;
                                if (retractionBall[side] <= 0)
                                {
                                    // The chain is cleared back to the base and the claw slot, and
                                    // then bombs around the base point are scored.
                                    int scoreForThis = 0;
                                    isRetracting[side] = false;
                                    numArmBalls[side] = 0;
                                    numAnchors[side] = 2;
                                    int numPopped = 0;
                                    // Every bomb within BOMB_WIDTH (50 px) of the base point is
                                    // removed. A matching type adds one to the count and 200
                                    // points, and any other type, mines included, subtracts one.
                                    // MINE (3) never equals armColor, which cycles from 0 to 2.
                                    for (int i = 0; i < MAX_BOMBS; i++)
                                    {
                                        if (bomb[i].type != NONE)
                                        {

                                            double tempX = anchorPoint[side, 0].X - bomb[i].baseX;
                                            double tempY = anchorPoint[side, 0].Y - bomb[i].baseY;
                                            double distance = Math.Pow(tempX * tempX + tempY * tempY, .5);
                                            if (distance < BOMB_WIDTH)
                                            {
                                                if (bomb[i].type == armColor)
                                                {
                                                    numPopped++;
                                                    scoreForThis += 200;
                                                }
                                                else
                                                {
                                                    numPopped--;
                                                }
                                                bomb[i].type = NONE;
                                            }
                                        }
                                    }
                                    // Each match is worth 200, and a positive net count multiplies
                                    // the sum. Example: 3 matches and 1 miss give 600 × 2 = 1200,
                                    // while 1 match and 2 misses give a net of -1 and stay at 200.
                                    // scoreForThis is never negative, so this step never lowers the
                                    // score.
                                    if (numPopped > 0) scoreForThis *= numPopped;
                                    score += scoreForThis;
                                    // lastScore and the popup timer change only on a positive
                                    // gain, so a retraction that scores nothing leaves the
                                    // previous popup running.
                                    if (scoreForThis > 0)
                                    {
                                        lastScore = scoreForThis;
                                        timeToDisplayLastScore = DISPLAY_LAST_SCORE_TIME;
                                    }
                                }
                            }
                            else
                            {
                                removeThisTime[side] = true;
                            }
                        }
                    }
                }
                else
                {
                    // The number of points per segment shrinks as energy rises: (103 −
                    // energyTotal) / 20 + 2 is 7 at zero energy, 3 at 70, and 2 from 84 up.
                    // Because each bend scales with its sub-segment's length, higher energy gives
                    // fewer, longer bends.
                    double zScore = jukebox.audioObjectLive.GetNormalizedZScore();
                    int pointsBetweenAnchors = (int)((103 - energyTotal) / 20) + 2;
                    // Negating z for the right arm bends it to the opposite side of its segments
                    // from the left arm.
                    if (side == RIGHT)
                        zScore *= -1;

                    // Rebuilt from scratch every frame. Logical point 0 is the base, and each
                    // segment of nonzero length appends pointsBetweenAnchors points.
                    numLogicalAnchors[side] = 1;
                    numArmBalls[side] = 0;

                    logicalAnchorPoint[side, 0].X = anchorPoint[side, 0].X;
                    logicalAnchorPoint[side, 0].Y = anchorPoint[side, 0].Y;

                    for (int i = 1; i < numAnchors[side]; i++)
                    {
                        float xChange = anchorPoint[side, i].X - anchorPoint[side, i - 1].X;
                        float yChange = anchorPoint[side, i].Y - anchorPoint[side, i - 1].Y;

                        Vector2 vect = new Vector2(xChange, yChange);
                        double mag = vect.Length();
                        // A segment of zero length, such as an anchor pinned where the claw
                        // already stood, adds no points. Dividing by its length would give NaN
                        // directions.
                        if (mag == 0)
                        { }
                        else
                        {
                            // Unit direction from anchor i − 1 to anchor i.
                            double mySin = yChange / mag;
                            double myCos = xChange / mag;

                            for (int j = 0; j < pointsBetweenAnchors; j++)
                            {
                                double tempMag = mag * (j + 1) / pointsBetweenAnchors;
                                // Points step out from the previous logical point, which is anchor
                                // i-1, at equal fractions of the segment. With mag 60 and
                                // pointsBetweenAnchors 3 they fall 20, 40 and 60 px along, and the
                                // last one lands on anchor i.
                                logicalAnchorPoint[side, numLogicalAnchors[side] + j].X = (float)(logicalAnchorPoint[side, numLogicalAnchors[side] - 1].X + tempMag * myCos);
                                logicalAnchorPoint[side, numLogicalAnchors[side] + j].Y = (float)(logicalAnchorPoint[side, numLogicalAnchors[side] - 1].Y + tempMag * mySin);
                            }
                            numLogicalAnchors[side] += pointsBetweenAnchors;
                        }
                    }

                    Vector2 prevPosit = new Vector2(-ARM_HEIGHT, 0);

                    // prevT carries the spacing across segment joints. It starts at 0, so the
                    // first ball sits exactly on the claw's logical point.
                    double prevT = 0;
                    // Walks from the claw end back toward the base, which is why balls are
                    // numbered from the claw.
                    for (int i = numLogicalAnchors[side] - 1; i >= 1; i--)
                    {
                        float xChange = logicalAnchorPoint[side, i - 1].X - logicalAnchorPoint[side, i].X;
                        float yChange = logicalAnchorPoint[side, i - 1].Y - logicalAnchorPoint[side, i].Y;

                        double mag = Math.Pow(xChange * xChange + yChange * yChange, .5);
                        if (mag == 0)
                        { }
                        else
                        {

                            // Sets up the segment's frame. newHoriz runs along the direction from
                            // point i toward point i − 1, and newVert runs perpendicular to it,
                            // along (yChange, −xChange) / mag.
                            double mySin = xChange * -1 / mag;
                            double myCos = yChange / mag;

                            // Peak sideways offset of this segment, reached at its midpoint. A 40
                            // px segment with zScore 0.5 bows out 10 px, and the sign of zScore
                            // picks the side.
                            double maxBend = mag * zScore / 2;
                            double length = mag;
                            // Each step of the parameter moves newHoriz by deltaT · length / 2 =
                            // 11 px, so balls are 11 px apart along the segment whatever its
                            // length.
                            double deltaT = ARM_WIDTH / length;
                            // prevT arrives holding the previous segment's overshoot multiplied by
                            // that segment's length. Dividing by this length turns it back into
                            // this segment's parameter units, so ball spacing stays even across
                            // joints.
                            prevT /= length;
                            prevPosit.X = (float)(length - prevPosit.X);
                            // First half of the segment: t runs from 0 to 1 while newHoriz goes
                            // from 0 to length / 2, and the bend follows 3t² − 2t³, which rises
                            // smoothly from 0 with zero slope at both ends.
                            for (; prevT < 1; prevT += deltaT)
                            {
                                double newVert = (3 * Math.Pow(prevT, 2) - 2 * Math.Pow(prevT, 3)) * maxBend;
                                double newHoriz = prevT * length / 2;

                                // The ball's centre is point i plus newHoriz along the segment and
                                // newVert across it. x and y then subtract half a ball to get the
                                // top-left corner that DrawChain draws.
                                armBalls[side, numArmBalls[side]].baseX = (logicalAnchorPoint[side, i].X + (newVert * myCos - newHoriz * mySin));
                                armBalls[side, numArmBalls[side]].baseY = (logicalAnchorPoint[side, i].Y + (newVert * mySin + newHoriz * myCos));

                                armBalls[side, numArmBalls[side]].width = ARM_WIDTH;
                                armBalls[side, numArmBalls[side]].height = ARM_HEIGHT;
                                armBalls[side, numArmBalls[side]].scale = 1;
                                armBalls[side, numArmBalls[side]].rotation = 0;
                                armBalls[side, numArmBalls[side]].x = (int)(armBalls[side, numArmBalls[side]].baseX - ARM_WIDTH / 2);
                                armBalls[side, numArmBalls[side]].y = (int)(armBalls[side, numArmBalls[side]].baseY - ARM_HEIGHT / 2);

                                prevPosit.X = (float)newVert;
                                prevPosit.Y = (float)newHoriz;
                                // At the cap, later balls keep overwriting the last slot instead
                                // of writing past the array.
                                if (numArmBalls[side] + 1 < MAX_ARM_BALLS)
                                    numArmBalls[side]++;

                            }
                            // Reflects the parameter about 1 so the second half keeps the 11 px
                            // spacing. Example: if the first loop stopped at t = 1.25, the second
                            // starts at 0.75, which is 0.25 past the midpoint on the far side, and
                            // the bend there matches by symmetry.
                            prevT = 2 - prevT;
                            prevPosit.X = (float)(length - prevPosit.X);
                            for (; prevT >= 0; prevT -= deltaT)
                            {
                                double newVert = (3 * Math.Pow(prevT, 2) - 2 * Math.Pow(prevT, 3)) * maxBend;
                                // The second half runs from the midpoint (prevT 1 gives length/2)
                                // to point i-1 (prevT 0 gives length).
                                double newHoriz = length - prevT * length / 2;

                                // Placed exactly as in the first half, measured from point i.
                                armBalls[side, numArmBalls[side]].baseX = (logicalAnchorPoint[side, i].X + (newVert * myCos - newHoriz * mySin));
                                armBalls[side, numArmBalls[side]].baseY = (logicalAnchorPoint[side, i].Y + (newVert * mySin + newHoriz * myCos));

                                armBalls[side, numArmBalls[side]].width = ARM_WIDTH;
                                armBalls[side, numArmBalls[side]].height = ARM_HEIGHT;
                                armBalls[side, numArmBalls[side]].scale = 1;
                                armBalls[side, numArmBalls[side]].rotation = 0;
                                armBalls[side, numArmBalls[side]].x = (int)(armBalls[side, numArmBalls[side]].baseX - ARM_WIDTH / 2);
                                armBalls[side, numArmBalls[side]].y = (int)(armBalls[side, numArmBalls[side]].baseY - ARM_HEIGHT / 2);

                                prevPosit.X = (float)newVert;
                                prevPosit.Y = (float)newHoriz;
                                if (numArmBalls[side] + 1 < MAX_ARM_BALLS)
                                    numArmBalls[side]++;
                            }
                            // prevT is now at or below zero, so the overshoot is stored as a
                            // positive value scaled by length. Example: length 44 gives deltaT 0.5
                            // and balls at 0, 11, 22, 33 and 44 px. prevT ends at -0.5 and becomes
                            // 22, so a following 44 px segment starts at parameter 0.5. Its first
                            // ball then lands 11 px in, not on top of the 44 px ball.
                            prevT *= length * -1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renders the current mode. Every rectangle is laid out in a 600 × 800 space shifted 233
        /// px to the right, then multiplied by the launcher's widthFactor and heightFactor. Font
        /// text is drawn in its own Font.Begin and End pass after the sprite batch ends. The pause
        /// overlay is drawn in a second batch after the play field.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            if (gameMode == START_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(gui_SS_baseTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);

                // Each branch draws all five entries with one highlighted. While the exit prompt
                // is open, Exit stays highlighted and the yes/no box appears below it, with the
                // chosen answer highlighted.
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
                spriteBatch.End();

            }
            else if (gameMode == GAME_START)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(gui_SS_startGameTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);
                spriteBatch.End();
            }
            else if (gameMode == GAME_PLAY || gameMode == PAUSE_SCREEN)
            {
                // Draw order sets the layering: background, score popup, ship, bombs, each chain
                // under its own claw, then the top bars, with the score and the clock on top.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(BackgroundTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);

                DrawLastScore();
                DrawShip();
                DrawBombs();

                DrawChain(LEFT);
                DrawAvatar(LEFT);
                DrawChain(RIGHT);
                DrawAvatar(RIGHT);

                // The scrolling strip is drawn first, at x 315 + timer, and the fixed top bar
                // drawn next lies over it.
                spriteBatch.Draw(TopBarScrollTexture[armColor], new Rectangle((int)((315 + (int)timer) * jukebox.widthFactor), (int)(34 * jukebox.heightFactor), (int)(412 * jukebox.widthFactor), (int)(28 * jukebox.heightFactor)), Color.White);
                spriteBatch.Draw(TopBarTexture[armColor], new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(84 * jukebox.heightFactor)), Color.White);

                DrawScore();
                DrawTime();
                spriteBatch.End();
            }
            else if (gameMode == END_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(gui_ES_baseTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);
                // During initials entry neither end button is highlighted, because the stick is
                // editing letters at that point.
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
                // Raises a negative score to 0 before drawing, as DrawScore also does.
                if (score < 0)
                    score = 0;
                int temp = score;
                int i = 0;

                // numDigits centres the digits: the rightmost sits at 483 + 25 × numDigits and each
                // further digit 50 px left, so 1200 draws at 583, 533, 483 and 433. Log10(0) is
                // negative infinity, and the temp < 1 branch keeps that from being used.
                int numDigits = (int)(Math.Floor(Math.Log10(score)) + 1);

                // Zero gets a single centred digit, because the digit loop below would draw
                // nothing for it.
                if (temp < 1)
                    spriteBatch.Draw(scoreTexture[0], new Rectangle((int)(508 * jukebox.widthFactor), (int)(350 * jukebox.heightFactor), (int)(60 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);
                else
                {
                    // Digits come out least significant first and are placed from right to left.
                    while (temp >= 1)
                    {
                        int remainder = temp % 10;
                        spriteBatch.Draw(scoreTexture[remainder], new Rectangle((int)((483 + 25 * numDigits - i * 50) * jukebox.widthFactor), (int)(350 * jukebox.heightFactor), (int)(60 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);
                        i++;
                        temp /= 10;
                    }
                }
                if (newHighScore)
                {
                    spriteBatch.Draw(gui_ES_newHiScoreTexture, new Rectangle((int)(308 * jukebox.widthFactor), (int)(435 * jukebox.heightFactor), (int)(450 * jukebox.widthFactor), (int)(55 * jukebox.heightFactor)), Color.White);
                    if (!checkedIn)
                    {
                        // The box marks the initial being edited, at x = 428 + 70 ·
                        // currentInitial: 428, 498 or 568.
                        spriteBatch.Draw(gui_ES_boxTexture, new Rectangle((int)((428 + 70 * currentInitial) * jukebox.widthFactor), (int)(520 * jukebox.heightFactor), (int)(70 * jukebox.widthFactor), (int)(85 * jukebox.heightFactor)), Color.White);
                    }
                }
                spriteBatch.End();
                // Initials are text, so they are drawn through Font after the sprite batch ends:
                // red once checked in, black while still being edited. Each letter is centred on x
                // 463, 533 or 603, the centres of the three box positions, using its measured
                // width at size 75.
                Font.Begin();
                if (newHighScore && checkedIn)
                {
                    double width1 = Font.GetCharWidth(75, (char)initials[0]);
                    double width2 = Font.GetCharWidth(75, (char)initials[1]);
                    double width3 = Font.GetCharWidth(75, (char)initials[2]);

                    Font.Draw(FontStyle.Text, new Rectangle((int)((463 - width1 / 2) * jukebox.widthFactor), (int)(525 * jukebox.heightFactor), (int)(width1 * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0, ((char)initials[0]).ToString(), new Vector4(1, 0, 0, 1));
                    Font.Draw(FontStyle.Text, new Rectangle((int)((533 - width2 / 2) * jukebox.widthFactor), (int)(525 * jukebox.heightFactor), (int)(width2 * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0, ((char)initials[1]).ToString(), new Vector4(1, 0, 0, 1));
                    Font.Draw(FontStyle.Text, new Rectangle((int)((603 - width3 / 2) * jukebox.widthFactor), (int)(525 * jukebox.heightFactor), (int)(width3 * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0, ((char)initials[2]).ToString(), new Vector4(1, 0, 0, 1));
                }
                if (newHighScore && !checkedIn)
                {
                    double width1 = Font.GetCharWidth(75, (char)initials[0]);
                    double width2 = Font.GetCharWidth(75, (char)initials[1]);
                    double width3 = Font.GetCharWidth(75, (char)initials[2]);

                    Font.Draw(FontStyle.Text, new Rectangle((int)((463 - width1 / 2) * jukebox.widthFactor), (int)(525 * jukebox.heightFactor), (int)(width1 * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0, ((char)initials[0]).ToString(), new Vector4(0, 0, 0, 1));
                    Font.Draw(FontStyle.Text, new Rectangle((int)((533 - width2 / 2) * jukebox.widthFactor), (int)(525 * jukebox.heightFactor), (int)(width2 * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0, ((char)initials[1]).ToString(), new Vector4(0, 0, 0, 1));
                    Font.Draw(FontStyle.Text, new Rectangle((int)((603 - width3 / 2) * jukebox.widthFactor), (int)(525 * jukebox.heightFactor), (int)(width3 * jukebox.widthFactor), (int)(75 * jukebox.heightFactor)), 0, ((char)initials[2]).ToString(), new Vector4(0, 0, 0, 1));
                }
                Font.End();

            }
            else if (gameMode == HELP_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                // Picks the instructions image for the screen help was opened from, which is the
                // screen A returns to.
                if(lastMode == PAUSE_SCREEN)
                    spriteBatch.Draw(gui_HS_helpPauseTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);
                else if (lastMode == START_SCREEN)
                    spriteBatch.Draw(gui_HS_helpTitleTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);

                spriteBatch.End();
            }
            else if (gameMode == CREDIT_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(gui_CS_creditTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);
                spriteBatch.End();
            }
            else if (gameMode == HI_SCORE_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(gui_HSS_baseTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);
                spriteBatch.End();
                Font.Begin();
                // Ten rows, 35 px apart from y 297, each with the score on the left and the first
                // three characters of its initials on the right.
                for (int i = 0; i < 10; i++)
                {
                    Font.Draw(FontStyle.Text, new Rectangle((int)(370 * jukebox.widthFactor), (int)((297 + 35 * i) * jukebox.heightFactor), (int)(140 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), 0, hiScores[i]);
                    Font.Draw(FontStyle.Text, new Rectangle((int)(605 * jukebox.widthFactor), (int)((297 + 35 * i) * jukebox.heightFactor), (int)(76 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), 0, hiScoreList[i].Substring(0, 3));
                }
                Font.End();
            }

            // A separate if rather than an else-if: the GAME_PLAY/PAUSE_SCREEN branch above has
            // already drawn the frozen play field, and this adds the menu over it.
            if (gameMode == PAUSE_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(gui_PS_baseTexture, new Rectangle((int)(236 * jukebox.widthFactor), (int)(221 * jukebox.heightFactor), (int)(595 * jukebox.widthFactor), (int)(357 * jukebox.heightFactor)), Color.White);
                // Same pattern as the start screen, with the yes/no box lower, at y 581, below the
                // pause panel.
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
                spriteBatch.End();

            }

        }


        /// <summary>
        /// Draws balls from the base end toward the claw, so balls nearer the claw land on top.
        /// During retraction, balls past retractionBall are skipped. Positions are top-left corners
        /// plus the 233 px shift, and the scale is multiplied by widthFactor only.
        /// </summary>
        protected void DrawChain(int side)
        {
            for (int i = numArmBalls[side] - 1; i >= 0; i--)
            {
                if (isRetracting[side] && i > retractionBall[side])
                { }
                else
                {
                    spriteBatch.Draw(armTexture[armColor], new Vector2((float)((233 + armBalls[side, i].x) * jukebox.widthFactor), (float)(armBalls[side, i].y * jukebox.heightFactor)), null, Color.White, (float)armBalls[side, i].rotation, new Vector2(), (float)(armBalls[side, i].scale * jukebox.widthFactor), SpriteEffects.None, 0);
                }
            }
        }

        /// <summary>
        /// Draws the claw from the rotated corner computed in UpdateAvatar or UpdateChain, rotating
        /// about that corner, in the current arm color.
        /// </summary>
        protected void DrawAvatar(int side)
        {
            spriteBatch.Draw(clawTexture[armColor], new Vector2((float)((233 + avatar[side].x) * jukebox.widthFactor), (float)(avatar[side].y * jukebox.heightFactor)), null, Color.White, (float)avatar[side].rotation, new Vector2(), (float)(avatar[side].scale * jukebox.widthFactor), SpriteEffects.None, 0);
        }

        /// <summary>
        /// The ship stays at (458, 651) in layout space; only its frame and its color change.
        /// </summary>
        protected void DrawShip()
        {
            spriteBatch.Draw(shipTexture[armColor, ship.currentFrame], new Rectangle((int)(458 * jukebox.widthFactor), (int)(651 * jukebox.heightFactor), (int)(SHIP_WIDTH * jukebox.widthFactor), (int)(SHIP_HEIGHT * jukebox.heightFactor)), Color.White);
        }

        /// <summary>
        /// Skips empty slots. A bomb's type and currentFrame index bombTexture directly, so
        /// currentFrame must stay below that type's frame count.
        /// </summary>
        protected void DrawBombs()
        {
            for (int i = 0; i < MAX_BOMBS; i++)
            {
                if (bomb[i].type == NONE)
                { }
                else
                    spriteBatch.Draw(bombTexture[bomb[i].type, bomb[i].currentFrame], new Vector2((float)((233 + bomb[i].x) * jukebox.widthFactor), (float)(bomb[i].y * jukebox.heightFactor)), null, Color.White, (float)bomb[i].rotation, new Vector2(), (float)(bomb[i].scale * jukebox.widthFactor), SpriteEffects.None, 0);
            }
        }


        /// <summary>
        /// Draws the score label and the score right-aligned, its last digit at x 518 and each
        /// earlier digit 25 px to the left. Example: 1200 draws 0, 0, 2, 1 at 518, 493, 468 and
        /// 443.
        /// </summary>
        protected void DrawScore()
        {
            if (score < 0)
                score = 0;
            int temp = score;
            int i = 0;

            spriteBatch.Draw(scoreTextTexture[0], new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(139 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
            if (temp < 1)
                spriteBatch.Draw(scoreTexture[0], new Rectangle((int)(518 * jukebox.widthFactor), 0, (int)(30 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
            else
            {
                while (temp >= 1)
                {
                    int remainder = temp % 10;
                    spriteBatch.Draw(scoreTexture[remainder], new Rectangle((int)((518 - 25 * i) * jukebox.widthFactor), 0, (int)(30 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    i++;
                    temp /= 10;
                }
            }

        }
        
        /// <summary>
        /// Shows streamTimer as minutes and seconds in the top right corner, clamped at 0:00.
        /// Example: 125.7 s truncates to 125, which gives 2 minutes and 5 seconds, drawn as 2:05.
        /// </summary>
        protected void DrawTime()
        {
            int seconds = (int)streamTimer;
            if (seconds < 0)
            {
                seconds = 0;
            }
            int minutes = seconds / 60;
            seconds %= 60;

            // The tens-of-minutes digit appears only from 10 minutes up, while the seconds always
            // show two digits.
            if (minutes / 10 > 0)
            {
                spriteBatch.Draw(scoreTexture[minutes / 10], new Rectangle((int)(713 * jukebox.widthFactor), 0, (int)(30 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
            }
            spriteBatch.Draw(scoreTexture[minutes % 10], new Rectangle((int)(738 * jukebox.widthFactor), 0, (int)(30 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
            spriteBatch.Draw(colonTexture, new Rectangle((int)(758 * jukebox.widthFactor), 0, (int)(30 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
            spriteBatch.Draw(scoreTexture[seconds / 10], new Rectangle((int)(778 * jukebox.widthFactor), 0, (int)(30 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
            spriteBatch.Draw(scoreTexture[seconds % 10], new Rectangle((int)(803 * jukebox.widthFactor), 0, (int)(30 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
        }

        /// <summary>
        /// Shows the latest retraction score in a bubble and fades it out as timeToDisplayLastScore
        /// runs down. Update lowers that timer only during play, so a paused popup holds its
        /// opacity.
        /// </summary>
        protected void DrawLastScore()
        {
            if (timeToDisplayLastScore <= 0)
                return;

            int temp = lastScore;
            int i = 0;

            // Opacity is the remaining time over 2 s, capped at 1: full during the first 2 s of
            // the 4, then with 1.5 s left it is 0.75, which is alpha 191.
            double scoreOpacity = timeToDisplayLastScore / START_LAST_SCORE_FADE_TIME;
            if (scoreOpacity > 1)
                scoreOpacity = 1;

            if (temp > 0)
            {
                spriteBatch.Draw(scoreDomeTexture, new Rectangle((int)(420 * jukebox.widthFactor), (int)(460 * jukebox.heightFactor), (int)(260 * jukebox.widthFactor), (int)(260 * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, (byte)(255 * scoreOpacity)));

                // Centres the digits: with n digits the rightmost one is at 523 + 12.5 · n.
                // Example: 1200 has 4 digits, so its digits land at 573, 548, 523 and 498.
                int rightmostX = (int)(523 + 12.5 * (1 + Math.Floor(Math.Log10(temp))));
                while (temp >= 1)
                {
                    int remainder = temp % 10;
                    spriteBatch.Draw(scoreTexture[remainder], new Rectangle((int)((rightmostX - 25 * i) * jukebox.widthFactor), (int)(580 * jukebox.heightFactor), (int)(30 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, (byte)(255 * scoreOpacity)));
                    i++;
                    temp /= 10;
                }
            }
            else if (temp < 0)
            {
                // A negative value shows the fixed lose image in the bubble instead of digits.
                spriteBatch.Draw(scoreDomeTexture, new Rectangle((int)(420 * jukebox.widthFactor), (int)(460 * jukebox.heightFactor), (int)(260 * jukebox.widthFactor), (int)(260 * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, (byte)(255 * scoreOpacity)));
                spriteBatch.Draw(lose1000Texture, new Rectangle((int)(468 * jukebox.widthFactor), (int)(580 * jukebox.heightFactor), (int)(139 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, (byte)(255 * scoreOpacity)));
            }
        }
    }

}
