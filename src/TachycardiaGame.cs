/*
 * Runs a rhythm game inside a host launcher as a state machine over screens. Update reads
 * controller input and advances whichever screen gameMode names. Draw renders that same screen
 * through one SpriteBatch, using layout coordinates multiplied by the launcher's width and height
 * factors. A session goes from the start menu to the difficulty picker, then a drive and folder
 * browser that opens an mp3 through the launcher's audio object, then a ready screen and play,
 * with pause, help, credits and a graded end screen around it. During play, the fraction of the
 * song elapsed decides whether cells travel toward three valves that must be held with X, Y or B,
 * or walkers cross the panel to be cut by the stretching arm's open claw. Initialize and
 * LoadGraphicsContent must both run before Draw, because the sprite batch and every texture exist
 * only after LoadGraphicsContent.
 */
using System;
using System.Reflection;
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
    /// <summary>
    /// Holds all game state in fields that Update, the Update helpers and the Draw helpers share.
    /// Apart from the elapsed time, nothing is passed between these methods, so each helper reads
    /// fields that an earlier step wrote in the same frame. Update always runs before Draw in a
    /// frame, and some handshakes rely on that order.
    /// </summary>
    public class TachycardiaGame
    {
        /// <summary>
        /// One generator serves every walker spawn. Next(0, 314) gives start and target rows from 0
        /// to 313 inclusive.
        /// </summary>
        private Random RandomClass = new Random();

        /// <summary>
        /// Number of digit images, one for each decimal digit 0 to 9. DrawScore and DrawTime index
        /// it with a single digit.
        /// </summary>
        private const int SCORE_FRAMES = 10;

        /// <summary>
        /// Indices into feedbackTexture, stored per valve in feedbackNumber: a missed cell, a catch
        /// outside the timing sweet spot, and a catch inside it.
        /// </summary>
        private const int FB_MISS = 0;
        private const int FB_OK = 1;
        private const int FB_GOOD = 2;

        /// <summary>
        /// Difficulty values double as indices into every three-entry per-difficulty table below,
        /// so they must stay 0, 1 and 2 in this order.
        /// </summary>
        private const int EASY = 0;
        private const int MEDIUM = 1;
        private const int HARD = 2;

        /// <summary>
        /// Largest fraction by which the breathing backdrop grows, so breathFactor stays between
        /// 1.0 and 1.05.
        /// </summary>
        private const double MAX_BREATH_EXPANSION = .05;

        /// <summary>
        /// Separator that DrawTime places between minutes and seconds.
        /// </summary>
        private Texture2D colonTexture;

        /// <summary>
        /// Three versions of the breathing backdrop: base1 behind the start menu, base3 behind
        /// play, pause and ready, and base2 behind every other screen.
        /// </summary>
        private Texture2D gui_PB_base1Texture;
        private Texture2D gui_PB_base2Texture;
        private Texture2D gui_PB_base3Texture;

        /// <summary>
        /// Start menu images. Each item has a normal and a highlight version, and Draw picks one
        /// per item from startSelection or from the exit prompt state.
        /// </summary>
        private Texture2D gui_SS_baseTexture;
        private Texture2D gui_SS_playNormalTexture;
        private Texture2D gui_SS_playHighlightTexture;
        private Texture2D gui_SS_helpNormalTexture;
        private Texture2D gui_SS_helpHighlightTexture;
        private Texture2D gui_SS_creditsNormalTexture;
        private Texture2D gui_SS_creditsHighlightTexture;
        private Texture2D gui_SS_exitNormalTexture;
        private Texture2D gui_SS_exitHighlightTexture;
        /// <summary>
        /// Image laid over the play scene in GAME_START until A starts the song.
        /// </summary>
        private Texture2D gui_SS_startGameTexture;

        /// <summary>
        /// Difficulty screen images. The item matching the current difficulty is drawn highlighted.
        /// </summary>
        private Texture2D gui_DS_baseTexture;
        private Texture2D gui_DS_easyNormalTexture;
        private Texture2D gui_DS_easyHighlightTexture;
        private Texture2D gui_DS_mediumNormalTexture;
        private Texture2D gui_DS_mediumHighlightTexture;
        private Texture2D gui_DS_hardNormalTexture;
        private Texture2D gui_DS_hardHighlightTexture;

        /// <summary>
        /// Exit confirmation prompt shared by the start and pause screens. Each screen draws it at
        /// its own height.
        /// </summary>
        private Texture2D gui_YS_youSureTexture;
        private Texture2D gui_YS_yesNormalTexture;
        private Texture2D gui_YS_yesHighlightTexture;
        private Texture2D gui_YS_noNormalTexture;
        private Texture2D gui_YS_noHighlightTexture;

        /// <summary>
        /// Pause menu images, with a normal and a highlight version for Resume, Instructions, Load
        /// new and Exit.
        /// </summary>
        private Texture2D gui_PS_baseTexture;
        private Texture2D gui_PS_resumeNormalTexture;
        private Texture2D gui_PS_resumeHighlightTexture;
        private Texture2D gui_PS_instructionsNormalTexture;
        private Texture2D gui_PS_instructionsHighlightTexture;
        private Texture2D gui_PS_loadNormalTexture;
        private Texture2D gui_PS_loadHighlightTexture;
        private Texture2D gui_PS_exitNormalTexture;
        private Texture2D gui_PS_exitHighlightTexture;

        /// <summary>
        /// Song browser backdrop, and the loading overlay drawn while the chosen mp3 is being
        /// opened.
        /// </summary>
        private Texture2D gui_LS_baseTexture;
        private Texture2D gui_LS_loadingTexture;

        /// <summary>
        /// End screen images. Its two choices reuse the normal and highlight pattern of the menus.
        /// </summary>
        private Texture2D gui_ES_baseTexture;
        private Texture2D gui_ES_playNormalTexture;
        private Texture2D gui_ES_playHighlightTexture;
        private Texture2D gui_ES_exitNormalTexture;
        private Texture2D gui_ES_exitHighlightTexture;
        /// <summary>
        /// Letter grade images indexed by the A_PLUS to F_MINUS constants, fifteen in all.
        /// </summary>
        private Texture2D[] gui_ES_finalScore = new Texture2D[15];

        private Texture2D[] scoreTexture = new Texture2D[SCORE_FRAMES];
        /// <summary>
        /// One image per feedback kind, indexed by FB_MISS, FB_OK and FB_GOOD.
        /// </summary>
        private Texture2D[] feedbackTexture = new Texture2D[3];

        /// <summary>
        /// Instructions shown from the start menu or from pause. Draw picks the image by lastMode.
        /// </summary>
        Texture2D gui_HS_helpTitleTexture;
        Texture2D gui_HS_helpPauseTexture;

        Texture2D gui_CS_creditTexture;

        /// <summary>
        /// In-game dashboard layers: a dark backing, the pulsing heart, a score bar in three
        /// colours, and the song progress bar with its fixed ribs.
        /// </summary>
        Texture2D gui_IG_dashboardTexture;
        Texture2D gui_IG_blackoutTexture;
        Texture2D gui_IG_heartTexture;
        Texture2D gui_IG_greenBarTexture;
        Texture2D gui_IG_yellowBarTexture;
        Texture2D gui_IG_redBarTexture;
        Texture2D gui_IG_songTimerBarTexture;
        Texture2D gui_IG_songTimerRibTexture;

        Texture2D timeTexture;

        Texture2D backgroundTexture;
        Texture2D foregroundTexture;

        /// <summary>
        /// Cell colours per valve: blue for X, yellow for Y and red for B, as chosen in DrawCells.
        /// </summary>
        Texture2D blueCellTexture;
        Texture2D yellowCellTexture;
        Texture2D redCellTexture;

        /// <summary>
        /// Valve arm overlays. DrawValves draws only the one for the valve currently held.
        /// </summary>
        Texture2D leftArmTexture;
        Texture2D middleArmTexture;
        Texture2D rightArmTexture;

        /// <summary>
        /// Avatar pieces: the nub at the pivot, the blood splat shown on missed valves, the
        /// stretching arm, and its claw head in the open and closed states indexed by knifeStatus.
        /// </summary>
        Texture2D nubTexture;
        Texture2D bloodTexture;
        Texture2D stretchArmTexture;
        Texture2D[] knifeTexture = new Texture2D[2];

        /// <summary>
        /// Walker images: the living head and claw, and the two bloodied halves drawn after a cut.
        /// </summary>
        Texture2D enemyHeadTexture;
        Texture2D enemyClawTexture;
        Texture2D enemyDyingHeadTexture;
        Texture2D enemyDyingBodyTexture;

        //Game Variables---------------------------------------------------------------
        private Launcher jukebox;
        /// <summary>
        /// Created only in LoadGraphicsContent. Each Draw branch begins and ends its own batch on
        /// it, and the Draw helpers assume a batch is already open.
        /// </summary>
        private SpriteBatch spriteBatch;
        /// <summary>
        /// Health-like score. ResetGame sets it to 100, Update clamps it to 0..100 after each play
        /// frame, and the end screen turns it into a grade.
        /// </summary>
        private double score = 0;
        /// <summary>
        /// Count of consecutive caught cells. Any missed cell sets it back to 0.
        /// </summary>
        private int combo = 0;
        /// <summary>
        /// Per-difficulty scoring tables indexed by difficulty. With the values set here, a missed
        /// cell costs 2 and a cut walker earns 0.2. A caught cell earns 0.5 only once combo exceeds
        /// COMBO_NUM. Escaping walkers and plain catches leave the score unchanged.
        /// </summary>
        private double[] MISS_ENEMY_PENALTY = new double[] { 0, 0, 0 };
        private double[] HIT_ENEMY_SCORE = new double[] { .2, .2, .2 };
        private double[] MISS_CELL_PENALTY = new double[] { 2, 2, 2 };
        private double[] CATCH_CELL_SCORE = new double[] { 0, 0, 0 };
        private double[] COMBO_SCORE = new double[] { .5, .5, .5 };
        /// <summary>
        /// Combo length that must be exceeded before catches earn COMBO_SCORE. On MEDIUM the 6th
        /// consecutive catch is the first to pay 0.5, and each later catch pays again until a miss.
        /// </summary>
        private int[] COMBO_NUM = new int[] { 3, 5, 10 };
        /// <summary>
        /// Chosen on the difficulty screen and kept between songs. It indexes every per-difficulty
        /// table and is passed to the audio object when a song opens.
        /// </summary>
        private int difficulty = MEDIUM;

        //Breathe Cycle
        private double breathFactor = 1.0;
        /// <summary>
        /// Seconds into the current breath. Update wraps it into 0..BREATH_CYCLE[difficulty].
        /// </summary>
        private double breathTimer = 0.0;
        /// <summary>
        /// Length of a full breath in seconds per difficulty. Each step halves it, so the
        /// difficulty screen halves or doubles breathTimer to keep the same phase.
        /// </summary>
        private double[] BREATH_CYCLE = new double[] { 12, 6, 3 };
        private double beatScale;

        //Button Press Varieties
        private bool guitarHeroMode = true;				//True if the wave gives input commands
        /// <summary>
        /// Seconds since X, Y or B was last pressed. It decides both when the hold on a valve
        /// lapses and whether a catch rates FB_GOOD.
        /// </summary>
        private double timeSinceLastButtonPress = 0;
        /// <summary>
        /// Hold window per difficulty. Once timeSinceLastButtonPress exceeds it, attachedTo returns
        /// to NONE; on MEDIUM a press holds for 0.3 s.
        /// </summary>
        private double[] BUTTON_PRESS_TIME = new double[] { .33, .3, .273 };

        //Enemy Destroying Variables
        private bool fightEnemiesMode = false;			//Is the scoreMeter saying you should be fighting enemies?
        /// <summary>
        /// Seconds since a walker last spawned. It advances only while fightEnemiesMode is on.
        /// </summary>
        private double timeSinceEnemySpawn = 0;
        /// <summary>
        /// At most one walker spawns every half second, alternating sides, while fewer than
        /// MAX_ENEMIES are alive.
        /// </summary>
        private const double ENEMY_SPAWN_TIME = .5;
        private const int MAX_ENEMIES = 60;
        private const int MAX_MINES = 40;
        /// <summary>
        /// Walker type codes. LEFT_SIDE walkers enter at the right edge and move left; RIGHT_SIDE
        /// walkers enter at the left edge and move right. A cut adds SPLITTING_DIFFERENCE, turning
        /// 1 into 3 and 2 into 4. So type below DYING means alive, and the parity of type still
        /// gives the direction.
        /// </summary>
        private const int LEFT_SIDE = 1;
        private const int RIGHT_SIDE = 2;
        private const int DYING = 3;
        private const int SPLITTING_DIFFERENCE = 2;
        /// <summary>
        /// Speed in pixels per second at which a cut walker's halves separate: the body falls and
        /// the head rises. Half a second after the cut each has moved 100 px.
        /// </summary>
        private const double BLOOD_SPEED = 200;
        /// <summary>
        /// Side of the most recent spawn. The next spawn takes the other side.
        /// </summary>
        private int lastEnemyType = LEFT_SIDE;

        //Format Scroll Variables
        private int numEnemies = 0;
        /// <summary>
        /// Live walkers occupy enemy[0..numEnemies-1]. A removal copies the last live walker into
        /// the freed slot, so order is not kept.
        /// </summary>
        private Sprite[] enemy = new Sprite[MAX_ENEMIES];
        private Sprite[] mines = new Sprite[MAX_MINES];
        /// <summary>
        /// States of the scrolling text for long names. SCROLL_LEFT advances the offset while text
        /// remains hidden, and SCROLL_RIGHT brings it back to 0.
        /// </summary>
        private const int SCROLL_LEFT = 0;
        private const int SCROLL_RIGHT = 1;
        private const double SCROLL_CONSTANT = 30; //pixels per second
        private const double SCROLL_PAUSE = 2; //seconds per pause
        /// <summary>
        /// Minimum seconds between menu moves for a full stick push. The browser uses
        /// scrollLimitInner for half pushes and for the shoulder-button letter jumps.
        /// </summary>
        private double scrollLimitOuter = .2;
        private double scrollLimitInner = .8;

        //List of Files
        private string[] fileList = Directory.GetLogicalDrives();
        /// <summary>
        /// fileList holds the browser entries: the logical drives at first and after backing out of
        /// a root, otherwise the sorted subfolders then the sorted mp3 files of currentDirectory.
        /// currentDirectory is null while drives are listed, and that null also makes names print
        /// untrimmed.
        /// </summary>
        private string currentDirectory;
        /// <summary>
        /// Index of the highlighted entry in fileList. After a song loads it still names that song,
        /// which the end screen prints.
        /// </summary>
        private int currentFile = 0;
        /// <summary>
        /// Scroll state for the folder title line. The end screen reuses it for the song name.
        /// </summary>
        private double folderScrollPauseTimer = 0;
        private double folderScrollOffset = 0;
        private int folderScrolling = 0;
        /// <summary>
        /// Per-entry scroll state, kept parallel to fileList. Every place that replaces fileList
        /// reallocates these three arrays at the new length, so index i always has its own state.
        /// </summary>
        private double[] fileScrollPauseTimer = new double[Directory.GetLogicalDrives().Length];
        private double[] fileScrollOffset = new double[Directory.GetLogicalDrives().Length];
        private int[] fileScrolling = new int[Directory.GetLogicalDrives().Length];

        //GUI
        private bool hasShownLoading = false;
        /// <summary>
        /// Two-step loading handshake. Choosing an mp3 sets showLoading. Draw then paints the
        /// loading overlay and sets hasShownLoading. Only the next Update opens the song, so the
        /// overlay is already on screen when the load starts.
        /// </summary>
        private bool showLoading = false;

        /// <summary>
        /// Seconds a feedback mark stays visible after a cell is judged.
        /// </summary>
        private const double FEEDBACK_TIME = .5;
        /// <summary>
        /// Walking animation rate: a living walker flips its frame every 1/12 s.
        /// </summary>
        private double FPS = 12;
        /// <summary>
        /// Per-valve feedback slots indexed by valve value minus one, so X is 0, Y is 1 and B is 2.
        /// </summary>
        private double[] feedbackTime = new double[] { 0, 0, 0 };
        private int[] feedbackNumber = new int[] { 0, 0, 0 };
        /// <summary>
        /// Heart shrink per play frame by difficulty. From the 1.25 set on a catch, MEDIUM returns
        /// to 1 after 25 frames.
        /// </summary>
        private double[] heartDecay = new double[] { .02, .01, .005 };
        private double heartScale;

        /// <summary>
        /// Values of gameMode. Update and Draw each branch on it, and lastMode records which screen
        /// the help screen returns to.
        /// </summary>
        private const int START_SCREEN = 0;
        private const int LOAD_FILE = 1;
        private const int GAME_PLAY = 2;
        private const int END_SCREEN = 3;
        private const int PAUSE_SCREEN = 4;
        private const int GAME_START = 5;
        private const int HELP_SCREEN = 6;
        private const int CREDIT_SCREEN = 7;
        private const int DIFFICULTY_SCREEN = 8;

        private int gameMode = START_SCREEN;
        private int lastMode = START_SCREEN;

        /// <summary>
        /// Start menu items from top to bottom. The stick moves between them without wrapping.
        /// </summary>
        private const int NUM_START_SELECTIONS = 4;
        private const int START_PLAY = 0;
        private const int START_HELP = 1;
        private const int START_CREDITS = 2;
        private const int START_EXIT = 3;
        private int startSelection = START_PLAY;

        /// <summary>
        /// Pause menu items. Unlike the start menu, moving past either end wraps around.
        /// </summary>
        private const int NUM_PAUSE_SELECTIONS = 4;
        private const int PAUSE_PLAY = 0;
        private const int PAUSE_HELP = 1;
        private const int PAUSE_LOAD = 2;
        private const int PAUSE_EXIT = 3;
        private int pauseSelection = PAUSE_PLAY;

        /// <summary>
        /// State of the exit confirmation. EXIT_HIDE means no prompt. Otherwise the prompt is shown
        /// with No or Yes highlighted, and A acts on the prompt instead of the menu.
        /// </summary>
        private const int EXIT_HIDE = -1;
        private const int EXIT_NO = 0;
        private const int EXIT_YES = 1;
        private int exitSelection = EXIT_HIDE;

        /// <summary>
        /// End screen choice: play another song through the browser, or return to the start menu.
        /// </summary>
        private const int END_PLAY = 0;
        private const int END_EXIT = 1;
        private int endSelection = END_PLAY;

        /// <summary>
        /// Which valve the nub is held on. The values equal the cell types, so UpdateCells compares
        /// the two directly when a cell arrives.
        /// </summary>
        private const int NONE = 0;
        private const int VALVE_X = 1;
        private const int VALVE_Y = 2;
        private const int VALVE_B = 3;
        private int attachedTo = NONE;

        /// <summary>
        /// Heart centre on the layout. It is drawn centred at x = HEART_WIDTH + HEART_BASE_X = 513
        /// and y = 750. HEART_WIDTH is also added to every sprite x, and its value equals the 233
        /// px left edge at which the 600 px panels are drawn.
        /// </summary>
        private const int HEART_BASE_X = 280;
        private const int HEART_BASE_Y = 750;
        private const int HEART_WIDTH = 233;
        private const int HEART_HEIGHT = 200;
        private const double MAX_STRETCH = 10; //pixels per second
        /// <summary>
        /// Nub angle in degrees for each valve. UpdateAvatar turns the arm to this angle minus
        /// NUB_BASE_ANGLE, e.g. 107 - 158 = -51 degrees for X.
        /// </summary>
        private double NUB_ANGLE_X = 151.0 - 44.0;
        private double NUB_ANGLE_Y = 178.0 - 44.0;
        private double NUB_ANGLE_B = 211.0 - 44.0;

        /// <summary>
        /// Pivot shared by the nub and the arm on the layout. NUB_BASE_ANGLE is the nub's resting
        /// angle in degrees, added to the arm angle to get the nub angle.
        /// </summary>
        private const int NUB_BASE_X = 415;
        private const int NUB_BASE_Y = 624;
        private const double NUB_BASE_ANGLE = 158.0;
        private Sprite nub;

        private Sprite arm;

        /// <summary>
        /// Indices into knifeTexture. Only an open claw cuts walkers.
        /// </summary>
        private const int KNIFE_OPEN = 0;
        private const int KNIFE_CLOSED = 1;
        private int knifeStatus = KNIFE_OPEN;
        private Sprite knife;

        /// <summary>
        /// Walker step in pixels per update, not per second. The heading angle splits it into x and
        /// y parts.
        /// </summary>
        private const double ENEMY_SPEED = 10;

        /// <summary>
        /// Walker size; also the width used as the off-screen margin for spawn and removal.
        /// </summary>
        private const int ENEMY_HEIGHT = 101;
        private const int ENEMY_WIDTH = 62;

        //Track Game Variables--------------------------------------------------
        private const int MAX_CELLS = 20;
        /// <summary>
        /// Valve returned by this frame's beat query, or NONE when no cell should spawn.
        /// </summary>
        private int currentDelayValve = VALVE_X;
        private int currentValve;
        private int numCells = 0;
        /// <summary>
        /// Live cells occupy cell[0..numCells-1]. The browser also uses MAX_CELLS for its row count
        /// and its 20 px row spacing.
        /// </summary>
        private Sprite[] cell = new Sprite[MAX_CELLS];
        /// <summary>
        /// Seconds a cell takes from spawn to judgement, per difficulty. The beat query is given
        /// the same value.
        /// </summary>
        private double[] WAVE_TIME = new double[] { 2.2, 2.0, 1.82 };

        private const int VALVE_X_X = 507;
        private const int VALVE_X_Y = 605;
        private const int VALVE_Y_X = 513;
        private const int VALVE_Y_Y = 625;
        private const int VALVE_B_X = 519;
        private const int VALVE_B_Y = 645;
        private const double VALVE_ALPHA = .7;
        private const double VALVE_SCALE = 1.3;

        /// <summary>
        /// Seconds since the last menu move. Every menu screen shares it to limit repeats.
        /// </summary>
        private double timeSinceLastScroll;
        /// <summary>
        /// Seconds a blood splat stays on a valve after a miss. DrawInGameGUI also uses it as the
        /// point below which feedback marks fade.
        /// </summary>
        private const double SPLAT_TIME = .25;
        /// <summary>
        /// Splat positions and remaining times, indexed by valve value 1 to 3. Slot 0 is unused.
        /// </summary>
        Sprite[] splat = new Sprite[4];
        double[] showSplat = new double[] { 0, 0, 0, 0 };

        /// <summary>
        /// Indices into gui_ES_finalScore, from best to worst.
        /// </summary>
        private const int A_PLUS = 0;
        private const int A = 1;
        private const int A_MINUS = 2;
        private const int B_PLUS = 3;
        private const int B = 4;
        private const int B_MINUS = 5;
        private const int C_PLUS = 6;
        private const int C = 7;
        private const int C_MINUS = 8;
        private const int D_PLUS = 9;
        private const int D = 10;
        private const int D_MINUS = 11;
        private const int F_PLUS = 12;
        private const int F = 13;
        private const int F_MINUS = 14;

        //----------------------------------------------------------------------

        public TachycardiaGame(Launcher launcher)
        {
            // Kept to reach the launcher's audio object, its screen scale factors and its Reset
            // method.
            jukebox = launcher;
        }

        /// <summary>
        /// Resets play state, then starts the sound effects system. LoadGraphicsContent must also
        /// run before the first Draw.
        /// </summary>
        public void Initialize()
        {
            ResetGame();
            Sound.Initialize();
        }

        /// <summary>
        /// Restores the start-of-song state: full score, no combo, avatar at its pivot, splats
        /// hidden, heart at normal size, and no walkers or cells. Update calls it when A starts
        /// play from the ready screen and when the end screen leads to another song.
        /// </summary>
        private void ResetGame()
        {
            score = 100;
            combo = 0;

            //Set Nub With Respect To Heart
            {
                // The arm starts pointing left (rotation pi) from the shared pivot. Its width is
                // overwritten every play frame from the audio curve.
                arm.baseX = NUB_BASE_X;
                arm.baseY = NUB_BASE_Y;
                arm.width = 150;
                arm.height = 35;
                arm.scale = 1;
                arm.rotation = Math.PI;

                nub.baseX = NUB_BASE_X;
                nub.baseY = NUB_BASE_Y;
                nub.width = 155;
                nub.height = 132;
                nub.scale = 1;
                // The nub starts at 2*pi minus (180 - 158) degrees, i.e. 338 degrees. That equals
                // the base angle 158 plus the arm's 180, the same relation UpdateAvatar keeps.
                nub.rotation = Math.PI * 2 - Math.PI * (180 - NUB_BASE_ANGLE) / 180;
            }

            // Splats are indexed by valve value. A time of zero hides them until a miss sets
            // SPLAT_TIME.
            showSplat[VALVE_X] = 0;
            splat[VALVE_X].x = 157;
            splat[VALVE_X].y = 461;
            splat[VALVE_X].width = 98;
            splat[VALVE_X].height = 105;

            showSplat[VALVE_Y] = 0;
            splat[VALVE_Y].x = 255;
            splat[VALVE_Y].y = 431;
            splat[VALVE_Y].width = 98;
            splat[VALVE_Y].height = 105;

            showSplat[VALVE_B] = 0;
            splat[VALVE_B].x = 355;
            splat[VALVE_B].y = 401;
            splat[VALVE_B].width = 98;
            splat[VALVE_B].height = 105;

            heartScale = 1;

            // Zeroing the counts discards every walker and cell without clearing the arrays. Every
            // loop here stops at the counts, so old entries beyond them are never read.
            numEnemies = 0;
            numCells = 0;
        }

        /// <summary>
        /// Reads every image from resources embedded in the executing assembly, so each name must
        /// match an embedded resource exactly. It finishes by creating the sprite batch that all
        /// drawing uses.
        /// </summary>
        public void LoadGraphicsContent(GraphicsDevice device)
        {
            //Stream load texture
            Assembly assembly = Assembly.GetExecutingAssembly();
            gui_PB_base1Texture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.BGPulse.base.png"));
            gui_PB_base2Texture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.BGPulse.base2.png"));
            gui_PB_base3Texture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.BGPulse.base3.png"));

            gui_SS_baseTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.StartScreen.start_base.png"));
            gui_SS_playNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.StartScreen.play_normal.png"));
            gui_SS_playHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.StartScreen.play_highlight.png"));
            gui_SS_helpNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.StartScreen.instructions_normal.png"));
            gui_SS_helpHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.StartScreen.instructions_highlight.png"));
            gui_SS_creditsNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.StartScreen.credits_normal.png"));
            gui_SS_creditsHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.StartScreen.credits_highlight.png"));
            gui_SS_exitNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.StartScreen.exit_normal.png"));
            gui_SS_exitHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.StartScreen.exit_highlight.png"));
            gui_SS_startGameTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.Ready.ready.png"));

            gui_DS_baseTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.Difficulty.difficulty_base.png"));
            gui_DS_easyNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.Difficulty.easy_normal.png"));
            gui_DS_easyHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.Difficulty.easy_highlight.png"));
            gui_DS_mediumNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.Difficulty.medium_normal.png"));
            gui_DS_mediumHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.Difficulty.medium_highlight.png"));
            gui_DS_hardNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.Difficulty.hard_normal.png"));
            gui_DS_hardHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.Difficulty.hard_highlight.png"));

            gui_YS_youSureTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.YouSure.you_sure.png"));
            gui_YS_yesNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.YouSure.yes_normal.png"));
            gui_YS_yesHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.YouSure.yes_highlight.png"));
            gui_YS_noNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.YouSure.no_normal.png"));
            gui_YS_noHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.YouSure.no_highlight.png"));

            gui_PS_baseTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.PauseScreen.pause_screen_base.png"));
            gui_PS_resumeNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.PauseScreen.resume_normal.png"));
            gui_PS_resumeHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.PauseScreen.resume_highlight.png"));
            gui_PS_instructionsNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.PauseScreen.instructions_normal.png"));
            gui_PS_instructionsHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.PauseScreen.instructions_highlight.png"));
            gui_PS_loadNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.PauseScreen.load_new_normal.png"));
            gui_PS_loadHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.PauseScreen.load_new_highlight.png"));
            gui_PS_exitNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.PauseScreen.exit_normal.png"));
            gui_PS_exitHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.PauseScreen.exit_highlight.png"));

            gui_LS_baseTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.LoadSong.load_song.png"));
            gui_LS_loadingTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.LoadSong.loading.png"));

            gui_ES_baseTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.FinalScore.final_score_base.png"));
            gui_ES_exitNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.FinalScore.return_normal.png"));
            gui_ES_exitHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.FinalScore.return_highlight.png"));
            gui_ES_playNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.FinalScore.load_new_normal.png"));
            gui_ES_playHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.FinalScore.load_new_highlight.png"));
            gui_ES_finalScore[A_PLUS] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.FinalScore.A_Plus.png"));
            gui_ES_finalScore[A] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.FinalScore.A.png"));
            gui_ES_finalScore[A_MINUS] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.FinalScore.A_Minus.png"));
            gui_ES_finalScore[B_PLUS] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.FinalScore.B_Plus.png"));
            gui_ES_finalScore[B] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.FinalScore.B.png"));
            gui_ES_finalScore[B_MINUS] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.FinalScore.B_Minus.png"));
            gui_ES_finalScore[C_PLUS] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.FinalScore.C_Plus.png"));
            gui_ES_finalScore[C] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.FinalScore.C.png"));
            gui_ES_finalScore[C_MINUS] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.FinalScore.C_Minus.png"));
            gui_ES_finalScore[D_PLUS] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.FinalScore.D_Plus.png"));
            gui_ES_finalScore[D] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.FinalScore.D.png"));
            gui_ES_finalScore[D_MINUS] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.FinalScore.D_Minus.png"));
            gui_ES_finalScore[F_PLUS] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.FinalScore.F_Plus.png"));
            gui_ES_finalScore[F] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.FinalScore.F.png"));
            gui_ES_finalScore[F_MINUS] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.FinalScore.F_Minus.png"));

            gui_HS_helpTitleTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.Instructions.instructions_from_title.png"));
            gui_HS_helpPauseTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.Instructions.instructions_from_game.png"));

            gui_CS_creditTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.Credits.credits.png"));

            gui_IG_dashboardTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.InGame.dash_board.png"));
            gui_IG_blackoutTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.InGame.black_backing.png"));
            gui_IG_heartTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.NubArms.heart.png"));
            gui_IG_greenBarTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.InGame.green_bar.png"));
            gui_IG_yellowBarTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.InGame.yellow_bar.png"));
            gui_IG_redBarTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.InGame.red_bar.png"));
            gui_IG_songTimerBarTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.InGame.gameplay_meter_bar.png"));
            gui_IG_songTimerRibTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.InGame.game_change_rib.png"));
            feedbackTexture[FB_MISS] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.InGame.red_x.png"));
            feedbackTexture[FB_OK] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.InGame.yellow_check.png"));
            feedbackTexture[FB_GOOD] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.InGame.green_check.png"));
            // Digit images are named after their digit, so index i loads the image for digit i.
            scoreTexture = new Texture2D[SCORE_FRAMES];
            for (int index = 0; index < SCORE_FRAMES; index++)
                scoreTexture[index] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.InGame." + index + ".png"));
            timeTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.InGame.time.png"));
            colonTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.GUI.InGame.colon.png"));

            blueCellTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.Cells.blue_cell.png"));
            yellowCellTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.Cells.yellow_cell.png"));
            redCellTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.Cells.red_cell.png"));

            leftArmTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.NubArms.left_arm.png"));
            middleArmTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.NubArms.middle_arm.png"));
            rightArmTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.NubArms.right_arm.png"));

            nubTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.NubArms.nub.png"));
            bloodTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.NubArms.blood_splatter.png"));

            stretchArmTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.NubArms.claw_arm_only.png"));
            knifeTexture[KNIFE_OPEN] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.NubArms.claw_head_opened.png"));
            knifeTexture[KNIFE_CLOSED] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.NubArms.claw_head_closed.png"));

            backgroundTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.BackGround.BG_3_colors.png"));
            foregroundTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.Tubes.tubes_3_colors.png"));

            enemyHeadTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.NubArms.zombie_head_body.png"));
            enemyClawTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.NubArms.zombie_claw.png"));
            enemyDyingHeadTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.NubArms.zombie_head_with_blood.png"));
            enemyDyingBodyTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Tachycardia.NubArms.zombie_body_with_blood.png"));

            spriteBatch = new SpriteBatch(device);
        }

        /// <summary>
        /// Advances one frame in this order: end-of-song check, backdrop breathing, the logic of
        /// the current screen, then sound effects. A screen change made here is already seen by the
        /// same frame's Draw.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Frame time in seconds. It is passed to every helper and added to the per-screen
            // timers.
            double elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Ends play as soon as the song finishes. This runs before the screen branches, so the
            // end screen logic already runs this frame.
            if (gameMode == GAME_PLAY && jukebox.audioObject.SongIsOver())
            {
                gameMode = END_SCREEN;
            }

            //Pulse and Breathe.
            {
                // Breathing runs on every screen. With a 6 s cycle, 1.5 s gives percent 0.5 and
                // factor 1.025, and 4.5 s gives 1 - (9 - 6) / 6 = 0.5 again. The pulse grows for
                // the first half of the cycle and shrinks for the second.
                breathTimer += gameTime.ElapsedGameTime.TotalSeconds;
                // Subtracting the cycle instead of zeroing keeps the leftover time, so cycles keep
                // their length on average.
                if (breathTimer >= BREATH_CYCLE[difficulty])
                    breathTimer -= BREATH_CYCLE[difficulty];
                double percent = 0;
                if (breathTimer <= BREATH_CYCLE[difficulty] / 2)//breathing in
                    percent = breathTimer * 2 / BREATH_CYCLE[difficulty];
                else //breathing out
                    percent = 1 - (breathTimer * 2 - BREATH_CYCLE[difficulty]) / BREATH_CYCLE[difficulty];
                breathFactor = 1 + MAX_BREATH_EXPANSION * percent;
            }

            ////////////////////////////////////////
            // BEGINNING OF GAME MODE LOGIC BELOW //
            ////////////////////////////////////////

            if (gameMode == START_SCREEN)
            {
                // Start menu: the stick moves the highlight or answers the exit prompt, and A acts
                // on the choice.
                timeSinceLastScroll += elapsed;

                // While the exit prompt is up, the stick only picks Yes (up) or No (down), and the
                // menu highlight does not move.
                if (exitSelection != EXIT_HIDE)
                {
                    if (InputManager.ControllerLeftStick().Y > 0.75)
                        exitSelection = EXIT_YES;
                    else if (InputManager.ControllerLeftStick().Y < -0.75)
                        exitSelection = EXIT_NO;
                }
                else
                {
                    // Stick down moves one item lower and stick up one higher, at most once every
                    // scrollLimitOuter seconds, clamped to the four items.
                    if (timeSinceLastScroll >= scrollLimitOuter && InputManager.ControllerLeftStick().Y < -0.75 && startSelection + 1 < NUM_START_SELECTIONS)
                    {
                        timeSinceLastScroll = 0;
                        startSelection++;
                    }
                    else if (timeSinceLastScroll >= scrollLimitOuter && InputManager.ControllerLeftStick().Y > 0.75 && startSelection > 0)
                    {
                        timeSinceLastScroll = 0;
                        startSelection--;
                    }
                }

                // A first answers the prompt if it is shown. Yes resets the selection and calls
                // the launcher's Reset; No just hides the prompt. Without a prompt, A opens the
                // highlighted item, and Exit only raises the prompt.
                if (InputManager.ControllerABtnDown())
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
                        gameMode = DIFFICULTY_SCREEN;
                    }
                    else if (startSelection == START_HELP)
                    {
                        gameMode = HELP_SCREEN;
                        lastMode = START_SCREEN;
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
            else if (gameMode == DIFFICULTY_SCREEN)
            {
                // Difficulty screen: the stick moves between the three levels, and each step
                // rescales the breath timer.
                timeSinceLastScroll += elapsed;
                if (timeSinceLastScroll >= scrollLimitOuter && InputManager.ControllerLeftStick().Y < -0.75 && difficulty < HARD)
                {
                    timeSinceLastScroll = 0;
                    // Halving the timer along with the halved cycle keeps the breath at the same
                    // phase. 4.5 s of a 6 s cycle becomes 2.25 s of a 3 s cycle, both three
                    // quarters through.
                    breathTimer /= 2;
                    difficulty++;
                }
                else if (timeSinceLastScroll >= scrollLimitOuter && InputManager.ControllerLeftStick().Y > 0.75 && difficulty > EASY)
                {
                    timeSinceLastScroll = 0;
                    breathTimer *= 2;
                    difficulty--;
                }

                // A goes straight to the browser. The chosen difficulty is handed to the song when
                // it opens.
                if (InputManager.ControllerABtnDown())
                {
                    gameMode = LOAD_FILE;
                }
            }
            else if (gameMode == LOAD_FILE)
            {
                // In the loading state, browser input is ignored. The song opens only after Draw
                // has shown the overlay once.
                if (showLoading)
                {
                    if (hasShownLoading)
                    {
                        // Opens the highlighted mp3 with the chosen difficulty, then pauses it so
                        // the ready screen can wait for A before the music runs.
                        jukebox.audioObject.PlayFile(fileList[currentFile], true, 3, 0, difficulty);
                        jukebox.audioObject.PauseSong();
                        gameMode = GAME_START;
                        showLoading = false;
                        hasShownLoading = false;
                    }
                }
                else
                {
                    // Song browser. The shoulder buttons jump by first letter, the stick moves one
                    // entry, A enters a folder or picks a song, B goes up a level and Y leaves.
                    timeSinceLastScroll += elapsed;
                    // Left shoulder jumps back to the first entry of the previous first-letter
                    // group. Pass one walks back over the current group, pass two over the group
                    // before it. With [apple, avocado, banana, berry, cherry] from cherry, pass
                    // one stops at berry (3), pass two stops at avocado (1), and adding 1 lands on
                    // banana (2).
                    if (fileList.Length > 0 && InputManager.ControllerLeftShoulderBtnDown() && timeSinceLastScroll > scrollLimitInner)
                    {
                        for (int i = 0; i < 2; i++)
                        {
                            // If the first pass ran past the top, restart at 0 so the second pass
                            // has an entry to read. From apple both passes end at -1, and the
                            // result is 0.
                            if (currentFile == -1)
                                currentFile++;
                            // Entries are compared by the first character after the last
                            // separator. A name that ends in the separator has nothing after it,
                            // so its own first character is used instead.
                            int index = fileList[currentFile].LastIndexOf(Path.DirectorySeparatorChar) + 1;
                            if (index >= fileList[currentFile].Length)
                                index = 0;
                            string character = fileList[currentFile].Substring(index, 1).ToLower();
                            while (currentFile >= 0 && fileList[currentFile].Substring(index, 1).ToLower().CompareTo(character) == 0)
                            {
                                currentFile--;
                                if (currentFile >= 0)
                                {
                                    index = fileList[currentFile].LastIndexOf(Path.DirectorySeparatorChar) + 1;
                                    if (index >= fileList[currentFile].Length)
                                        index = 0;
                                }
                            }
                        }
                        currentFile = currentFile + 1;
                        timeSinceLastScroll = 0;
                    }
                    else if (fileList.Length > 0 && InputManager.ControllerRightShoulderBtnDown() && timeSinceLastScroll > scrollLimitInner)
                    {
                        // Right shoulder skips forward past every entry that shares the current
                        // first letter. From the last group it runs off the end and is pulled back
                        // to the final entry rather than a group start.
                        int index = fileList[currentFile].LastIndexOf(Path.DirectorySeparatorChar) + 1;
                        if (index >= fileList[currentFile].Length)
                            index = 0;

                        string character = fileList[currentFile].Substring(index, 1).ToLower();
                        while (currentFile < fileList.Length && fileList[currentFile].Substring(index, 1).ToLower().CompareTo(character) == 0)
                        {
                            currentFile++;
                            if (currentFile < fileList.Length)
                            {
                                index = fileList[currentFile].LastIndexOf(Path.DirectorySeparatorChar) + 1;
                                if (index >= fileList[currentFile].Length)
                                    index = 0;
                            }
                        }
                        if (currentFile == fileList.Length)
                            currentFile--;
                        timeSinceLastScroll = 0;
                    }

                    // Y leaves the browser for the start menu and restarts every name's scroll
                    // from 0 behind a 2 s pause. Returning here skips the rest of this frame's
                    // browser handling.
                    if (InputManager.ControllerYBtnDown())
                    {
                        gameMode = START_SCREEN;
                        folderScrollPauseTimer = 2;
                        folderScrollOffset = 0;
                        folderScrolling = 0;
                        for (int i = 0; i < fileList.Length; i++)
                        {
                            fileScrollPauseTimer[i] = 2;
                            fileScrollOffset[i] = 0;
                            fileScrolling[i] = 0;
                        }

                        return;
                    }
                    else if (fileList.Length > 0 && InputManager.ControllerABtnDown())
                    {
                        //if its a directory
                        if (Directory.Exists(fileList[currentFile]))
                        {
                            // Entering a folder rebuilds fileList from its subfolders and mp3
                            // files, resets the title scroll and the per-entry scroll arrays, and
                            // highlights the first entry.
                            currentDirectory = fileList[currentFile];
                            folderScrollPauseTimer = 2;
                            folderScrollOffset = 0;
                            folderScrolling = 0;

                            string[] folders;
                            folders = Directory.GetDirectories(currentDirectory);
                            // Each subfolder is probed by listing its files. Any exception removes
                            // it from the array, and i is not advanced, so the entry that slides
                            // into slot i is probed next.
                            for (int i = 0; i < folders.Length; )
                            {
                                try
                                {
                                    Directory.GetFiles(folders[i]);
                                    i++;
                                }
                                catch (Exception e)
                                {
                                    //if its a shortcut for networking or any other restricted folder then remove it
                                    string[] remaining = new string[folders.Length - 1];
                                    for (int j = 0; j < i; j++)
                                        remaining[j] = folders[j];
                                    for (int j = i + 1; j < folders.Length; j++)
                                        remaining[j - 1] = folders[j];
                                    folders = new string[remaining.Length];
                                    remaining.CopyTo(folders, 0);
                                }
                            }
                            //selection sort directories
                            for (int i = 0; i < folders.Length; i++)
                            {
                                // Case-insensitive ascending order by full path. All entries share
                                // one parent, so this orders them by folder name.
                                int smallestSoFar = i;
                                for (int j = i + 1; j < folders.Length; j++)
                                    if (folders[j].ToLower().CompareTo(folders[smallestSoFar].ToLower()) < 0)
                                        smallestSoFar = j;
                                string tempString = folders[smallestSoFar];
                                folders[smallestSoFar] = folders[i];
                                folders[i] = tempString;
                            }

                            // Files matching *.mp3 go after all folders and are sorted the same
                            // way. Selecting one still requires its name to end in .mp3.
                            string[] songs = Directory.GetFiles(currentDirectory, "*.mp3");

                            //selection sort songs
                            for (int i = 0; i < songs.Length; i++)
                            {
                                int smallestSoFar = i;
                                for (int j = i + 1; j < songs.Length; j++)
                                    if (songs[j].ToLower().CompareTo(songs[smallestSoFar].ToLower()) < 0)
                                        smallestSoFar = j;
                                string tempString = songs[smallestSoFar];
                                songs[smallestSoFar] = songs[i];
                                songs[i] = tempString;
                            }

                            // Folders first, then songs, in one array. The parallel scroll arrays
                            // are rebuilt at the same length, each entry paused for 2 s at offset
                            // 0.
                            fileList = new string[folders.Length + songs.Length];
                            folders.CopyTo(fileList, 0);
                            songs.CopyTo(fileList, folders.Length);

                            fileScrollPauseTimer = new double[fileList.Length];
                            fileScrollOffset = new double[fileList.Length];
                            fileScrolling = new int[fileList.Length];
                            for (int i = 0; i < fileList.Length; i++)
                            {
                                fileScrollPauseTimer[i] = 2;
                                fileScrollOffset[i] = 0;
                                fileScrolling[i] = 0;
                            }

                            currentFile = 0;
                        }
                        else if (fileList[currentFile].ToLower().EndsWith(".mp3"))
                        {
                            // Picking a song only requests the loading overlay; the actual load
                            // waits for the handshake noted at showLoading. Entries that are
                            // neither folders nor .mp3 names do nothing.
                            showLoading = true;
                        }
                    }

                    // B goes up one level. Directory.GetParent returns null at a root, and the
                    // else branch then shows the drive list again.
                    if (InputManager.ControllerBBtnDown())
                    {
                        if (currentDirectory != null && Directory.GetParent(currentDirectory) != null)
                        {
                            // Remembers the folder being left so it can be highlighted in the
                            // parent's listing.
                            string folderLeft = currentDirectory;
                            currentDirectory = Directory.GetParent(currentDirectory).FullName;
                            folderScrollPauseTimer = 2;
                            folderScrollOffset = 0;
                            folderScrolling = 0;

                            string[] folders;
                            // Same probing, sorting and list building as when entering a folder,
                            // now for the parent.
                            folders = Directory.GetDirectories(currentDirectory);
                            for (int i = 0; i < folders.Length; )
                            {
                                try
                                {
                                    Directory.GetFiles(folders[i]);
                                    i++;
                                }
                                catch (Exception e)
                                {
                                    //if its a shortcut for networking or any other restricted folder then remove it
                                    string[] remaining = new string[folders.Length - 1];
                                    for (int j = 0; j < i; j++)
                                        remaining[j] = folders[j];
                                    for (int j = i + 1; j < folders.Length; j++)
                                        remaining[j - 1] = folders[j];
                                    folders = new string[remaining.Length];
                                    remaining.CopyTo(folders, 0);
                                }
                            }
                            //selection sort directories
                            for (int i = 0; i < folders.Length; i++)
                            {
                                int smallestSoFar = i;
                                for (int j = i + 1; j < folders.Length; j++)
                                    if (folders[j].ToLower().CompareTo(folders[smallestSoFar].ToLower()) < 0)
                                        smallestSoFar = j;
                                string tempString = folders[smallestSoFar];
                                folders[smallestSoFar] = folders[i];
                                folders[i] = tempString;
                            }
                            string[] songs = Directory.GetFiles(currentDirectory, "*.mp3");

                            //selection sort songs
                            for (int i = 0; i < songs.Length; i++)
                            {
                                int smallestSoFar = i;
                                for (int j = i + 1; j < songs.Length; j++)
                                    if (songs[j].ToLower().CompareTo(songs[smallestSoFar].ToLower()) < 0)
                                        smallestSoFar = j;
                                string tempString = songs[smallestSoFar];
                                songs[smallestSoFar] = songs[i];
                                songs[i] = tempString;
                            }

                            fileList = new string[folders.Length + songs.Length];
                            folders.CopyTo(fileList, 0);
                            songs.CopyTo(fileList, folders.Length);

                            fileScrollPauseTimer = new double[fileList.Length];
                            fileScrollOffset = new double[fileList.Length];
                            fileScrolling = new int[fileList.Length];
                            for (int i = 0; i < fileList.Length; i++)
                            {
                                fileScrollPauseTimer[i] = 2;
                                fileScrollOffset[i] = 0;
                                fileScrolling[i] = 0;
                            }

                            // Highlights the folder just left by exact path match. If it was
                            // filtered out, the first entry stays highlighted.
                            currentFile = 0;
                            for (int i = 0; i < fileList.Length; i++)
                                if (fileList[i] == folderLeft)
                                    currentFile = i;
                        }
                        else
                        {
                            // At the top, the list becomes the logical drives again, and
                            // currentDirectory is cleared so names print in full.
                            fileList = Directory.GetLogicalDrives();
                            currentDirectory = null;
                            currentFile = 0;
                            folderScrollPauseTimer = 2;
                            folderScrollOffset = 0;
                            folderScrolling = 0;
                            fileScrollPauseTimer = new double[fileList.Length];
                            fileScrollOffset = new double[fileList.Length];
                            fileScrolling = new int[fileList.Length];
                            for (int i = 0; i < fileList.Length; i++)
                            {
                                fileScrollPauseTimer[i] = 2;
                                fileScrollOffset[i] = 0;
                                fileScrolling[i] = 0;
                            }
                        }
                    }

                    // Stick up moves the highlight one entry. A push above 0.8 repeats every
                    // scrollLimitOuter (0.2 s), a push above 0.4 only every scrollLimitInner (0.8
                    // s). The newly highlighted entry's text restarts at offset 0 behind a 2 s
                    // pause.
                    if ((InputManager.ControllerLeftStick().Y > 0.8 && timeSinceLastScroll > scrollLimitOuter) || (InputManager.ControllerLeftStick().Y > 0.4 && timeSinceLastScroll > scrollLimitInner))
                    {
                        if (currentFile > 0)
                        {
                            currentFile--;
                            fileScrollPauseTimer[currentFile] = 2;
                            fileScrollOffset[currentFile] = 0;
                        }
                        // The timer resets even at the first entry, so holding against the edge
                        // still waits out the limit.
                        timeSinceLastScroll = 0;
                    }
                    // Stick down mirrors the move above, toward the last entry.
                    if ((InputManager.ControllerLeftStick().Y < -0.8 && timeSinceLastScroll > scrollLimitOuter) || (InputManager.ControllerLeftStick().Y < -0.4 && timeSinceLastScroll > scrollLimitInner))
                    {
                        if (currentFile < fileList.Length - 1)
                        {
                            currentFile++;
                            fileScrollPauseTimer[currentFile] = 2;
                            fileScrollOffset[currentFile] = 0;
                        }
                        timeSinceLastScroll = 0;
                    }
                }
            }
            else if (gameMode == GAME_START)
            {
                //This is the game's "press start to play" screen. Game begins on
                //pressing this button. This is to allow the jukebox to change the
                //visualization during the pre-game song selection, and have a more
                //natural flowing song.

                if (InputManager.ControllerABtnDown())
                {
                    // Unpauses the song and resets play state in the same step, so score, avatar,
                    // walkers and cells start fresh together with the music.
                    jukebox.audioObject.UnpauseSong();
                    gameMode = GAME_PLAY;
                    ResetGame();
                }
            }
            else if (gameMode == GAME_PLAY)
            {
                //Heart shrinks back to normal size
                if (heartScale > 1)
                {
                    // The heart shrinks by a fixed step per play frame, not scaled by elapsed
                    // time. The floor at 1 stops it going below normal size.
                    heartScale -= heartDecay[difficulty];
                    if (heartScale < 1)
                        heartScale = 1;
                }

                {
                    // The song position as a fraction of its length picks the phase: cells alone
                    // below 0.3 and from 0.4 to 0.7, walkers alone from 0.3 to 0.4 and from 0.7 to
                    // 0.8, and both from 0.8 to the end. Only spawning is gated, so cells and
                    // walkers already on screen keep moving.
                    double percentThroughSong = jukebox.audioObject.TimeElapsed() / jukebox.audioObject.TotalTime();

                    //toggle guitar hero mode

                    if (percentThroughSong < .3 || (.4 <= percentThroughSong && percentThroughSong < .7) || .8 <= percentThroughSong)
                    {
                        guitarHeroMode = true;
                    }
                    else
                    {
                        guitarHeroMode = false;
                    }

                    //toggle fighting enemies mode
                    if ((.3 <= percentThroughSong && percentThroughSong < .4) || .7 <= percentThroughSong)
                    {
                        fightEnemiesMode = true;
                    }
                    else
                    {
                        fightEnemiesMode = false;
                    }
                }

                //Determine current beat
                currentValve = jukebox.audioObject.GetBeatScore();
                // The press timer runs every play frame, and the hold on a valve lapses once it
                // passes the difficulty's window.
                timeSinceLastButtonPress += elapsed;
                if (beatScale < 1)
                    beatScale += MAX_BREATH_EXPANSION;

                if (timeSinceLastButtonPress > BUTTON_PRESS_TIME[difficulty])
                    attachedTo = NONE;

                // Feedback timers count down per valve. DrawInGameGUI shows a mark while its timer
                // is positive.
                for (int index = 0; index < 3; index++)
                    if (feedbackTime[index] > 0)
                        feedbackTime[index] -= elapsed;

                if (fightEnemiesMode)
                {
                    // Spawns alternate sides. After a RIGHT_SIDE walker comes a LEFT_SIDE one
                    // starting at x 662 and heading for x -62, and the reverse. Start and target
                    // rows are drawn separately, so walkers cross at a slant.
                    timeSinceEnemySpawn += elapsed;
                    if (timeSinceEnemySpawn >= ENEMY_SPAWN_TIME && numEnemies < MAX_ENEMIES)
                    {
                        timeSinceEnemySpawn = 0;

                        if (lastEnemyType == RIGHT_SIDE)
                        {
                            enemy[numEnemies].x = 662;
                            enemy[numEnemies].y = RandomClass.Next(0, 314);
                            enemy[numEnemies].baseX = -ENEMY_WIDTH;
                            enemy[numEnemies].baseY = RandomClass.Next(0, 314);
                            enemy[numEnemies].type = LEFT_SIDE;
                            enemy[numEnemies].timeSinceLastFrame = 0;
                        }
                        else if (lastEnemyType == LEFT_SIDE)
                        {
                            enemy[numEnemies].x = -ENEMY_WIDTH;
                            enemy[numEnemies].y = RandomClass.Next(0, 314);
                            enemy[numEnemies].baseX = 662;
                            enemy[numEnemies].baseY = RandomClass.Next(0, 314);
                            enemy[numEnemies].type = RIGHT_SIDE;
                            enemy[numEnemies].timeSinceLastFrame = 0;
                        }
                        // Records the side just used so the next spawn takes the other.
                        lastEnemyType = enemy[numEnemies].type;
                        enemy[numEnemies].height = ENEMY_HEIGHT;
                        enemy[numEnemies].width = ENEMY_WIDTH;
                        enemy[numEnemies].scale = 1;
                        numEnemies++;
                    }
                }


                // The audio object is advanced only in this play branch, so it receives no updates
                // while paused or on other screens.
                jukebox.audioObject.Update(elapsed);

                // Start opens the pause menu with Resume highlighted, restarts the menu timer and
                // pauses the song.
                if (InputManager.ControllerStartBtnDown())
                {
                    //Pause
                    gameMode = PAUSE_SCREEN;
                    pauseSelection = 0;
                    timeSinceLastScroll = 0;
                    jukebox.audioObject.PauseSong();
                }

                // Order matters. The avatar is placed first, so the claw's open state and position
                // are current when walkers are tested against it, and cells are judged against a
                // hold already updated this frame.
                UpdateAvatar(elapsed);
                UpdateEnemies(elapsed);
                UpdateCells(elapsed);

                // The clamp comes after all three updates, so scoring inside them can briefly
                // leave 0..100.
                if (score > 100)
                    score = 100;
                if (score < 0)
                    score = 0;
            }
            else if (gameMode == PAUSE_SCREEN)
            {
                // Pause menu: the stick moves the highlight with wrap-around or answers the exit
                // prompt, and A or Start act on it.
                timeSinceLastScroll += elapsed;
                if (exitSelection != EXIT_HIDE)
                {

                    // The pause screen needs a 0.95 stick push, stricter than the start menu's
                    // 0.75.
                    if (InputManager.ControllerLeftStick().Y > 0.95)
                        exitSelection = EXIT_YES;
                    else if (InputManager.ControllerLeftStick().Y < -0.95)
                        exitSelection = EXIT_NO;
                }
                else
                {
                    // Moving down past Exit returns to Resume, and moving up past Resume goes to
                    // Exit.
                    if (timeSinceLastScroll >= scrollLimitOuter && InputManager.ControllerLeftStick().Y < -0.95)
                    {
                        pauseSelection++;
                        timeSinceLastScroll = 0;
                    }
                    else if (timeSinceLastScroll >= scrollLimitOuter && InputManager.ControllerLeftStick().Y > 0.95)
                    {
                        pauseSelection--;
                        timeSinceLastScroll = 0;
                    }

                    if (pauseSelection == -1)
                        pauseSelection = NUM_PAUSE_SELECTIONS - 1;
                    else if (pauseSelection == NUM_PAUSE_SELECTIONS)
                        pauseSelection = PAUSE_PLAY;
                }
                // A on Yes abandons the song and returns to a fresh start menu after calling the
                // launcher's Reset. Load new enters the browser without unpausing. Start resumes
                // exactly as Resume does.
                if (InputManager.ControllerABtnDown())
                {
                    if (exitSelection == EXIT_NO)
                    {
                        exitSelection = EXIT_HIDE;
                    }
                    else if (exitSelection == EXIT_YES)
                    {
                        gameMode = START_SCREEN;
                        startSelection = START_PLAY;
                        pauseSelection = PAUSE_PLAY;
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
                        gameMode = HELP_SCREEN;
                        lastMode = PAUSE_SCREEN;
                    }
                    else if (pauseSelection == PAUSE_LOAD)
                    {
                        gameMode = LOAD_FILE;
                    }
                    else if (pauseSelection == PAUSE_EXIT)
                    {
                        exitSelection = EXIT_NO;
                    }
                }
                else if (InputManager.ControllerStartBtnDown())
                {
                    gameMode = GAME_PLAY;
                    jukebox.audioObject.UnpauseSong();
                }
            }
            else if (gameMode == HELP_SCREEN)
            {
                // Returns to whichever screen opened help, as recorded in lastMode.
                if (InputManager.ControllerABtnDown())
                    gameMode = lastMode;
            }
            else if (gameMode == CREDIT_SCREEN)
            {
                if (InputManager.ControllerABtnDown())
                {
                    gameMode = START_SCREEN;
                }
            }
            else if (gameMode == END_SCREEN)
            {
                // Stick up selects play again and stick down selects exit. The choice is not
                // reset, so it carries over to the next end screen.
                if (InputManager.ControllerLeftStick().Y > 0.95)
                    endSelection = END_PLAY;
                else if (InputManager.ControllerLeftStick().Y < -0.95)
                    endSelection = END_EXIT;

                if (InputManager.ControllerABtnDown())
                {
                    // Play again returns to the browser with the same folder and highlight, and
                    // resets play state now as well.
                    if (endSelection == END_PLAY)
                    {
                        gameMode = LOAD_FILE;
                        ResetGame();
                    }
                    else if (endSelection == END_EXIT)
                        gameMode = START_SCREEN;
                }
            }
            // Sound effects are updated at the end of every frame that reaches this point.
            Sound.Update();
        }

        /// <summary>
        /// Places the nub, arm and claw for this frame. X, Y or B hold the nub on a valve and
        /// restart the press timer; otherwise, with no hold, the left stick aims the arm. The arm
        /// length then follows the audio curve, and each sprite's corner is computed so it turns
        /// about the shared pivot.
        /// </summary>
        private void UpdateAvatar(double elapsed)
        {
            {
                // Only one face button counts per frame, checked in the order X, Y, B.
                if (InputManager.ControllerXBtnDown())
                {
                    attachedTo = VALVE_X;
                    timeSinceLastButtonPress = 0;
                }
                else if (InputManager.ControllerYBtnDown())
                {
                    attachedTo = VALVE_Y;
                    timeSinceLastButtonPress = 0;
                }
                else if (InputManager.ControllerBBtnDown())
                {
                    attachedTo = VALVE_B;
                    timeSinceLastButtonPress = 0;
                }
                else if (attachedTo == NONE)
                {
                    //Set Nub Related to Controller 
                    if (InputManager.ControllerLeftStick().Y >= 0 && (InputManager.ControllerLeftStick().X != 0 || InputManager.ControllerLeftStick().Y != 0))
                    {
                        // Stick Y is negated because screen y grows downward, so pushing straight
                        // up gives atan2(-1, 0) = -pi/2, an arm pointing up. Only positions in the
                        // upper half of the stick aim, and a centred stick keeps the last aim.
                        nub.rotation = Math.PI * NUB_BASE_ANGLE / 180 + Math.Atan2(-InputManager.ControllerLeftStick().Y, InputManager.ControllerLeftStick().X);
                        arm.rotation = Math.Atan2(-InputManager.ControllerLeftStick().Y, InputManager.ControllerLeftStick().X);
                    }
                }
            }

            //set stretching arm and nub
            knife.width = 153;
            // The claw head is 153 by 88 and unscaled. Arm length is 50 plus 450 times the curve
            // value, so a value of 0.5 gives 275 px.
            double percent = jukebox.audioObject.GetNormalizedHermite();
            int armWidth = (int)(50 + 50 * 9 * percent);

            // The claw is open while the arm grows and closed while it holds or shrinks, so
            // walkers are cut only on the outward stroke.
            if (arm.width < armWidth)
                knifeStatus = KNIFE_OPEN;
            else
                knifeStatus = KNIFE_CLOSED;
            arm.width = armWidth;



            //Keep nub attached
            if (attachedTo == VALVE_X)
            {
                // A held valve fixes both angles so that the nub angle equals the arm angle plus
                // NUB_BASE_ANGLE, the same relation as stick aiming. For X the arm turns to -51
                // degrees.
                arm.rotation = Math.PI * (NUB_ANGLE_X - NUB_BASE_ANGLE) / 180;
                nub.rotation = Math.PI * NUB_ANGLE_X / 180;
            }
            else if (attachedTo == VALVE_Y)
            {
                arm.rotation = Math.PI * (NUB_ANGLE_Y - NUB_BASE_ANGLE) / 180;
                nub.rotation = Math.PI * NUB_ANGLE_Y / 180;
            }
            else if (attachedTo == VALVE_B)
            {
                arm.rotation = Math.PI * (NUB_ANGLE_B - NUB_BASE_ANGLE) / 180;
                nub.rotation = Math.PI * NUB_ANGLE_B / 180;
            }

            //Offset nub from its base point
            double diffX = nub.scale * -75;
            double diffY = nub.scale * -60;
            double sin = Math.Sin(nub.rotation);
            double cos = Math.Cos(nub.rotation);
            nub.x = (int)(nub.baseX + (diffX * cos - diffY * sin));
            nub.y = (int)(nub.baseY + (diffY * cos + diffX * sin));

            //Offset arm from its base point
            diffX = arm.scale * 65;
            diffY = arm.scale * -22;
            sin = Math.Sin(arm.rotation);
            cos = Math.Cos(arm.rotation);
            arm.x = (int)(arm.baseX + (diffX * cos - diffY * sin));
            arm.y = (int)(arm.baseY + (diffY * cos + diffX * sin));

            //Attach knife to end of arm
            knife.baseX = arm.baseX + (57 + arm.width) * Math.Cos(arm.rotation);
            knife.baseY = arm.baseY + (57 + arm.width) * Math.Sin(arm.rotation);
            knife.x = (int)(knife.baseX - sin * -48);
            knife.y = (int)(knife.baseY + cos * -48);

            knife.height = 88;
            knife.scale = 1;
            knife.rotation = arm.rotation;
        }

        /// <summary>
        /// Cuts, animates and moves every live walker, and drops those that leave the panel. The
        /// loop uses a manual index because a removal moves the last walker into the current slot,
        /// and that slot must be handled again without advancing.
        /// </summary>
        private void UpdateEnemies(double elapsed)
        {
            //For all the enemies
            int index = 0;
            while (index < numEnemies)
            {
                //Collide enemy into knife
                if (knifeStatus == KNIFE_OPEN && enemy[index].type < DYING && enemy[index].IsCollidingWith(ref knife, ref knifeTexture[knifeStatus], ref enemyHeadTexture))
                {
                    // When IsCollidingWith reports the open claw touching a living walker, the
                    // score rises and the type gains 2. That marks the walker dying while its
                    // parity, and so its direction, stays the same.
                    score += HIT_ENEMY_SCORE[difficulty];
                    enemy[index].type += SPLITTING_DIFFERENCE;
                    // Set to -elapsed so that the add below brings it to exactly 0. The split
                    // animation then measures time since the cut.
                    enemy[index].timeSinceLastFrame = -elapsed;
                    Sound.Play("slice");
                }

                enemy[index].timeSinceLastFrame += elapsed;

                //Walking animation
                if (enemy[index].type < DYING)
                {
                    // Living walkers toggle between frames 0 and 1 every 1/FPS seconds, carrying
                    // any leftover time into the next frame.
                    if (enemy[index].timeSinceLastFrame > 1 / FPS)
                    {
                        enemy[index].timeSinceLastFrame -= 1 / FPS;
                        enemy[index].currentFrame++;
                        if (enemy[index].currentFrame > 1)
                            enemy[index].currentFrame = 0;
                    }
                }

                //Movement Algorithm
                double angle = Math.Abs(Math.Atan((enemy[index].baseY - enemy[index].y) / (enemy[index].baseX - enemy[index].x)));
                // Even types move right and odd types move left, for living and dying walkers
                // alike.
                if (enemy[index].type % 2 == 0)
                {
                    enemy[index].x += (int)(ENEMY_SPEED * Math.Abs(Math.Cos(angle)));
                    if (enemy[index].y <= enemy[index].baseY)
                        enemy[index].y += (int)(ENEMY_SPEED * Math.Abs(Math.Sin(angle)));
                    else if (enemy[index].y > enemy[index].baseY)
                        enemy[index].y -= (int)(ENEMY_SPEED * Math.Abs(Math.Sin(angle)));

                    //off screen
                    if (enemy[index].x >= 662)
                    {
                        // Leaving the panel costs MISS_ENEMY_PENALTY even for a walker already
                        // cut. The walker is then removed by copying in the last one.
                        score -= MISS_ENEMY_PENALTY[difficulty];
                        numEnemies--;
                        enemy[index].Copy(ref enemy[numEnemies]);
                        continue;
                    }
                }
                else if (enemy[index].type % 2 == 1)
                {
                    enemy[index].x -= (int)(ENEMY_SPEED * Math.Abs(Math.Cos(angle)));
                    if (enemy[index].y <= enemy[index].baseY)
                        enemy[index].y += (int)(ENEMY_SPEED * Math.Abs(Math.Sin(angle)));
                    else if (enemy[index].y > enemy[index].baseY)
                        enemy[index].y -= (int)(ENEMY_SPEED * Math.Abs(Math.Sin(angle)));

                    //off screen
                    if (enemy[index].x <= -ENEMY_WIDTH)
                    {
                        score -= MISS_ENEMY_PENALTY[difficulty];
                        numEnemies--;
                        enemy[index].Copy(ref enemy[numEnemies]);
                        continue;
                    }
                }
                index++;
            }
        }

        /// <summary>
        /// Counts down splats and spawns cells on beats while guitarHeroMode is on. Each cell moves
        /// along two straight segments toward its valve and is judged once WAVE_TIME has passed,
        /// comparing its valve with the one held at that moment.
        /// </summary>
        private void UpdateCells(double elapsed)
        {
            //Calculate Which Cells
            {
                // Path points per valve in panel coordinates. ORIGIN to END is the first segment,
                // END to MID_BEGIN the second.
                const int VALVE_1_ORIGIN_X = -85;
                const int VALVE_1_ORIGIN_Y = 28;
                const int VALVE_1_END_X = 76;
                const int VALVE_1_END_Y = 125;
                const int VALVE_1_MID_BEGIN_X = 180;
                const int VALVE_1_MID_BEGIN_Y = 470;

                const int VALVE_2_ORIGIN_X = 119;
                const int VALVE_2_ORIGIN_Y = -87;
                const int VALVE_2_END_X = 176;
                const int VALVE_2_END_Y = 95;
                const int VALVE_2_MID_BEGIN_X = 280;
                const int VALVE_2_MID_BEGIN_Y = 440;

                const int VALVE_3_ORIGIN_X = 354;
                const int VALVE_3_ORIGIN_Y = -109;
                const int VALVE_3_END_X = 276;
                const int VALVE_3_END_Y = 65;
                const int VALVE_3_MID_BEGIN_X = 380;
                const int VALVE_3_MID_BEGIN_Y = 410;

                //split of the wave time between the two path segments
                double TOTAL_TIME1 = 190;
                double TOTAL_TIME2 = TOTAL_TIME1 + 360;
                TOTAL_TIME1 *= 2;
                TOTAL_TIME2 *= 2;
                {
                    // Splat timers count down every play frame, in every phase.
                    if ((showSplat[VALVE_X]) > 0)
                        showSplat[VALVE_X] -= elapsed;
                    if ((showSplat[VALVE_Y]) > 0)
                        showSplat[VALVE_Y] -= elapsed;
                    if ((showSplat[VALVE_B]) > 0)
                        showSplat[VALVE_B] -= elapsed;
                    if (guitarHeroMode)
                    {
                        // The beat query is given the travel time. A result other than NONE names
                        // the valve whose cell spawns now; when MAX_CELLS cells are alive, the
                        // beat spawns nothing.
                        currentDelayValve = jukebox.audioObject.StaticGetBeat(WAVE_TIME[difficulty]);
                        if (currentDelayValve != NONE && numCells < MAX_CELLS)
                        {
                            // A cell's type is its valve, 1 to 3. It selects the path, the colour,
                            // the feedback slot (type - 1) and the splat slot (type).
                            cell[numCells].type = currentDelayValve;
                            // Draw uses these starting rotations as radians. On the second segment
                            // every cell is set to the Y value.
                            if (currentDelayValve == VALVE_X)
                                cell[numCells].rotation = 58.59;
                            else if (currentDelayValve == VALVE_Y)
                                cell[numCells].rotation = 72.91;
                            else if (currentDelayValve == VALVE_B)
                                cell[numCells].rotation = -66.29;
                            cell[numCells].scale = 1;
                            cell[numCells].width = 50;
                            cell[numCells].height = 50;
                            cell[numCells].timeSinceLastFrame = 0;
                            numCells++;
                        }
                    }

                    //go through the wave cells
                    int index = 0;
                    while (index < numCells)
                    {
                        {
                            // Age since spawn. This is the full travel clock, not a per-frame
                            // animation timer as for walkers.
                            cell[index].timeSinceLastFrame += elapsed;
                        }

                        //move cell
                        {
                            double firstSegmentTime = WAVE_TIME[difficulty] * TOTAL_TIME1 / TOTAL_TIME2;
                            if (cell[index].timeSinceLastFrame < firstSegmentTime)
                            {
                                // Linear interpolation along the first segment. Halfway along
                                // valve X's path, x = -85 + 161 * 0.5 = -4.5 and y = 28 + 97 * 0.5
                                // = 76.5.
                                double percent = cell[index].timeSinceLastFrame / firstSegmentTime;
                                if (cell[index].type == VALVE_X)
                                {
                                    cell[index].baseX = VALVE_1_ORIGIN_X + (VALVE_1_END_X - VALVE_1_ORIGIN_X) * (percent);
                                    cell[index].baseY = VALVE_1_ORIGIN_Y + (VALVE_1_END_Y - VALVE_1_ORIGIN_Y) * (percent);
                                }
                                else if (cell[index].type == VALVE_Y)
                                {
                                    cell[index].baseX = VALVE_2_ORIGIN_X + (VALVE_2_END_X - VALVE_2_ORIGIN_X) * (percent);
                                    cell[index].baseY = VALVE_2_ORIGIN_Y + (VALVE_2_END_Y - VALVE_2_ORIGIN_Y) * (percent);
                                }
                                else if (cell[index].type == VALVE_B)
                                {
                                    cell[index].baseX = VALVE_3_ORIGIN_X + (VALVE_3_END_X - VALVE_3_ORIGIN_X) * (percent);
                                    cell[index].baseY = VALVE_3_ORIGIN_Y + (VALVE_3_END_Y - VALVE_3_ORIGIN_Y) * (percent);
                                }
                            }
                            else if (cell[index].timeSinceLastFrame < WAVE_TIME[difficulty])
                            {
                                // On the second segment percent starts again at 0, running from
                                // END to MID_BEGIN over the remaining travel time.
                                double percent = (cell[index].timeSinceLastFrame - firstSegmentTime) / (WAVE_TIME[difficulty] - firstSegmentTime);
                                if (cell[index].type == VALVE_X)
                                {
                                    cell[index].baseX = VALVE_1_END_X + (VALVE_1_MID_BEGIN_X - VALVE_1_END_X) * (percent);
                                    cell[index].baseY = VALVE_1_END_Y + (VALVE_1_MID_BEGIN_Y - VALVE_1_END_Y) * (percent);
                                }
                                else if (cell[index].type == VALVE_Y)
                                {
                                    cell[index].baseX = VALVE_2_END_X + (VALVE_2_MID_BEGIN_X - VALVE_2_END_X) * (percent);
                                    cell[index].baseY = VALVE_2_END_Y + (VALVE_2_MID_BEGIN_Y - VALVE_2_END_Y) * (percent);
                                }
                                else if (cell[index].type == VALVE_B)
                                {
                                    cell[index].baseX = VALVE_3_END_X + (VALVE_3_MID_BEGIN_X - VALVE_3_END_X) * (percent);
                                    cell[index].baseY = VALVE_3_END_Y + (VALVE_3_MID_BEGIN_Y - VALVE_3_END_Y) * (percent);
                                }
                                cell[index].rotation = 72.91;
                            }
                            else
                            {
                                //Cell success determination

                                if (attachedTo != cell[index].type)
                                {
                                    // A miss means the nub is not held on this cell's valve when
                                    // the cell arrives. It shows a red mark and a blood splat,
                                    // costs MISS_CELL_PENALTY, plays a sound and breaks the combo.
                                    feedbackNumber[cell[index].type - 1] = FB_MISS;
                                    feedbackTime[cell[index].type - 1] = FEEDBACK_TIME;

                                    showSplat[cell[index].type] = SPLAT_TIME;
                                    score -= MISS_CELL_PENALTY[difficulty];
                                    Sound.Play("splat");
                                    combo = 0;
                                }
                                else
                                {
                                    // A catch rates OK, or GOOD when the press fell in the middle
                                    // third of the window; on MEDIUM that is 0.1 to 0.2 s after
                                    // the press. It also pumps the heart to 1.25 and may add the
                                    // combo bonus.
                                    feedbackNumber[cell[index].type - 1] = FB_OK;
                                    feedbackTime[cell[index].type - 1] = FEEDBACK_TIME;
                                    if (BUTTON_PRESS_TIME[difficulty] / 3 < timeSinceLastButtonPress && timeSinceLastButtonPress < BUTTON_PRESS_TIME[difficulty] * 2 / 3)
                                        feedbackNumber[cell[index].type - 1] = FB_GOOD;
                                    score += CATCH_CELL_SCORE[difficulty];
                                    combo++;

                                    heartScale = 1.25;

                                    if (combo > COMBO_NUM[difficulty])
                                        score += COMBO_SCORE[difficulty];
                                }
                                // Removes the cell by moving the last one into this slot. Continue
                                // re-examines the slot without advancing.
                                numCells--;
                                cell[index].Copy(ref cell[numCells]);

                                continue;
                            }

                            //======================================================================================
                            // this attaches the image to the core of the object
                            //======================================================================================
                            double offsetX = -25;
                            // Draw rotates about the corner, so the corner is the base point plus
                            // the rotated (-25, -25). That keeps the 50 px cell centred on its
                            // path point at any rotation.
                            double offsetY = -25;

                            double sin = Math.Sin(cell[index].rotation);
                            double cos = Math.Cos(cell[index].rotation);
                            cell[index].x = (int)(cell[index].baseX + (offsetX * cos - offsetY * sin));
                            cell[index].y = (int)(cell[index].baseY + (offsetY * cos + offsetX * sin));
                        }
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Renders the current screen. Most screens draw the breathing backdrop, then a 600 by 800
        /// panel at x 233, all in layout units scaled by the launcher factors. A second check after
        /// the main branches lays the pause menu or the ready image over the play scene.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            if (gameMode == START_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                // The backdrop grows about (533, 400). With breathFactor 1.05 it spans x 218 to
                // 848 and y -20 to 820 before scaling.
                spriteBatch.Draw(gui_PB_base1Texture, new Rectangle((int)((533 - 300 * breathFactor) * jukebox.widthFactor), (int)((400 - 400 * breathFactor) * jukebox.heightFactor), (int)(600 * breathFactor * jukebox.widthFactor), (int)(800 * breathFactor * jukebox.heightFactor)), Color.White);
                spriteBatch.Draw(gui_SS_baseTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);
                // While the exit prompt is up, no menu item is highlighted, and the Exit item is
                // replaced by the prompt with No or Yes highlighted.
                if (exitSelection == EXIT_YES)
                {
                    spriteBatch.Draw(gui_SS_playNormalTexture, new Rectangle((int)(348 * jukebox.widthFactor), (int)(206 * jukebox.heightFactor), (int)(370 * jukebox.widthFactor), (int)(140 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_helpNormalTexture, new Rectangle((int)(329 * jukebox.widthFactor), (int)(351 * jukebox.heightFactor), (int)(408 * jukebox.widthFactor), (int)(90 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_creditsNormalTexture, new Rectangle((int)(413 * jukebox.widthFactor), (int)(455 * jukebox.heightFactor), (int)(240 * jukebox.widthFactor), (int)(90 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_YS_youSureTexture, new Rectangle((int)(455 * jukebox.widthFactor), (int)(558 * jukebox.heightFactor), (int)(155 * jukebox.widthFactor), (int)(125 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_YS_noNormalTexture, new Rectangle((int)(513 * jukebox.widthFactor), (int)(639 * jukebox.heightFactor), (int)(35 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_YS_yesHighlightTexture, new Rectangle((int)(507 * jukebox.widthFactor), (int)(605 * jukebox.heightFactor), (int)(45 * jukebox.widthFactor), (int)(35 * jukebox.heightFactor)), Color.White);
                }
                else if (exitSelection == EXIT_NO)
                {
                    spriteBatch.Draw(gui_SS_playNormalTexture, new Rectangle((int)(348 * jukebox.widthFactor), (int)(206 * jukebox.heightFactor), (int)(370 * jukebox.widthFactor), (int)(140 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_helpNormalTexture, new Rectangle((int)(329 * jukebox.widthFactor), (int)(351 * jukebox.heightFactor), (int)(408 * jukebox.widthFactor), (int)(90 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_creditsNormalTexture, new Rectangle((int)(413 * jukebox.widthFactor), (int)(455 * jukebox.heightFactor), (int)(240 * jukebox.widthFactor), (int)(90 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_YS_youSureTexture, new Rectangle((int)(455 * jukebox.widthFactor), (int)(558 * jukebox.heightFactor), (int)(155 * jukebox.widthFactor), (int)(125 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_YS_noHighlightTexture, new Rectangle((int)(513 * jukebox.widthFactor), (int)(639 * jukebox.heightFactor), (int)(35 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_YS_yesNormalTexture, new Rectangle((int)(507 * jukebox.widthFactor), (int)(605 * jukebox.heightFactor), (int)(45 * jukebox.widthFactor), (int)(35 * jukebox.heightFactor)), Color.White);
                }
                else if (startSelection == START_PLAY)
                {
                    // Without a prompt, only the item named by startSelection uses its highlight
                    // image.
                    spriteBatch.Draw(gui_SS_playHighlightTexture, new Rectangle((int)(348 * jukebox.widthFactor), (int)(206 * jukebox.heightFactor), (int)(370 * jukebox.widthFactor), (int)(140 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_helpNormalTexture, new Rectangle((int)(329 * jukebox.widthFactor), (int)(351 * jukebox.heightFactor), (int)(408 * jukebox.widthFactor), (int)(90 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_creditsNormalTexture, new Rectangle((int)(413 * jukebox.widthFactor), (int)(455 * jukebox.heightFactor), (int)(240 * jukebox.widthFactor), (int)(90 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_exitNormalTexture, new Rectangle((int)(460 * jukebox.widthFactor), (int)(564 * jukebox.heightFactor), (int)(145 * jukebox.widthFactor), (int)(80 * jukebox.heightFactor)), Color.White);
                }
                else if (startSelection == START_HELP)
                {
                    spriteBatch.Draw(gui_SS_playNormalTexture, new Rectangle((int)(348 * jukebox.widthFactor), (int)(206 * jukebox.heightFactor), (int)(370 * jukebox.widthFactor), (int)(140 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_helpHighlightTexture, new Rectangle((int)(329 * jukebox.widthFactor), (int)(351 * jukebox.heightFactor), (int)(408 * jukebox.widthFactor), (int)(90 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_creditsNormalTexture, new Rectangle((int)(413 * jukebox.widthFactor), (int)(455 * jukebox.heightFactor), (int)(240 * jukebox.widthFactor), (int)(90 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_exitNormalTexture, new Rectangle((int)(460 * jukebox.widthFactor), (int)(564 * jukebox.heightFactor), (int)(145 * jukebox.widthFactor), (int)(80 * jukebox.heightFactor)), Color.White);
                }
                else if (startSelection == START_CREDITS)
                {
                    spriteBatch.Draw(gui_SS_playNormalTexture, new Rectangle((int)(348 * jukebox.widthFactor), (int)(206 * jukebox.heightFactor), (int)(370 * jukebox.widthFactor), (int)(140 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_helpNormalTexture, new Rectangle((int)(329 * jukebox.widthFactor), (int)(351 * jukebox.heightFactor), (int)(408 * jukebox.widthFactor), (int)(90 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_creditsHighlightTexture, new Rectangle((int)(413 * jukebox.widthFactor), (int)(455 * jukebox.heightFactor), (int)(240 * jukebox.widthFactor), (int)(90 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_exitNormalTexture, new Rectangle((int)(460 * jukebox.widthFactor), (int)(564 * jukebox.heightFactor), (int)(145 * jukebox.widthFactor), (int)(80 * jukebox.heightFactor)), Color.White);
                }
                else if (startSelection == START_EXIT)
                {
                    spriteBatch.Draw(gui_SS_playNormalTexture, new Rectangle((int)(348 * jukebox.widthFactor), (int)(206 * jukebox.heightFactor), (int)(370 * jukebox.widthFactor), (int)(140 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_helpNormalTexture, new Rectangle((int)(329 * jukebox.widthFactor), (int)(351 * jukebox.heightFactor), (int)(408 * jukebox.widthFactor), (int)(90 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_creditsNormalTexture, new Rectangle((int)(413 * jukebox.widthFactor), (int)(455 * jukebox.heightFactor), (int)(240 * jukebox.widthFactor), (int)(90 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_exitHighlightTexture, new Rectangle((int)(460 * jukebox.widthFactor), (int)(564 * jukebox.heightFactor), (int)(145 * jukebox.widthFactor), (int)(80 * jukebox.heightFactor)), Color.White);
                }
                spriteBatch.End();
            }
            else if (gameMode == DIFFICULTY_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(gui_PB_base2Texture, new Rectangle((int)((533 - 300 * breathFactor) * jukebox.widthFactor), (int)((400 - 400 * breathFactor) * jukebox.heightFactor), (int)(600 * breathFactor * jukebox.widthFactor), (int)(800 * breathFactor * jukebox.heightFactor)), Color.White);
                spriteBatch.Draw(gui_DS_baseTexture, new Rectangle((int)(233 * jukebox.widthFactor), (int)(3 * jukebox.heightFactor), (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);
                // Only the current difficulty's item is highlighted; the other two use their
                // normal images.
                if (difficulty == EASY)
                {
                    spriteBatch.Draw(gui_DS_easyHighlightTexture, new Rectangle((int)(451 * jukebox.widthFactor), (int)(234 * jukebox.heightFactor), (int)(166 * jukebox.widthFactor), (int)(103 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_DS_mediumNormalTexture, new Rectangle((int)(388 * jukebox.widthFactor), (int)(349 * jukebox.heightFactor), (int)(288 * jukebox.widthFactor), (int)(80 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_DS_hardNormalTexture, new Rectangle((int)(450 * jukebox.widthFactor), (int)(448 * jukebox.heightFactor), (int)(163 * jukebox.widthFactor), (int)(77 * jukebox.heightFactor)), Color.White);
                }
                else if (difficulty == MEDIUM)
                {
                    spriteBatch.Draw(gui_DS_easyNormalTexture, new Rectangle((int)(451 * jukebox.widthFactor), (int)(234 * jukebox.heightFactor), (int)(166 * jukebox.widthFactor), (int)(103 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_DS_mediumHighlightTexture, new Rectangle((int)(388 * jukebox.widthFactor), (int)(349 * jukebox.heightFactor), (int)(288 * jukebox.widthFactor), (int)(80 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_DS_hardNormalTexture, new Rectangle((int)(450 * jukebox.widthFactor), (int)(448 * jukebox.heightFactor), (int)(163 * jukebox.widthFactor), (int)(77 * jukebox.heightFactor)), Color.White);
                }
                else if (difficulty == HARD)
                {
                    spriteBatch.Draw(gui_DS_easyNormalTexture, new Rectangle((int)(451 * jukebox.widthFactor), (int)(234 * jukebox.heightFactor), (int)(166 * jukebox.widthFactor), (int)(103 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_DS_mediumNormalTexture, new Rectangle((int)(388 * jukebox.widthFactor), (int)(349 * jukebox.heightFactor), (int)(288 * jukebox.widthFactor), (int)(80 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_DS_hardHighlightTexture, new Rectangle((int)(450 * jukebox.widthFactor), (int)(448 * jukebox.heightFactor), (int)(163 * jukebox.widthFactor), (int)(77 * jukebox.heightFactor)), Color.White);
                }
                spriteBatch.End();
            }
            else if (gameMode == LOAD_FILE)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(gui_PB_base2Texture, new Rectangle((int)((533 - 300 * breathFactor) * jukebox.widthFactor), (int)((400 - 400 * breathFactor) * jukebox.heightFactor), (int)(600 * breathFactor * jukebox.widthFactor), (int)(800 * breathFactor * jukebox.heightFactor)), Color.White);
                spriteBatch.Draw(gui_LS_baseTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);
                spriteBatch.End();

                //glyphs
                Font.Begin();
                // The folder title scrolls long paths. After its pause, the offset grows by 30 px
                // per second while Font.Draw returns a positive value. It then pauses 2 s, slides
                // back to 0 and pauses again. This timer advances here in Draw, not in Update.
                if (currentDirectory != null)
                {
                    double directoryLong = Font.Draw(FontStyle.Text, new Rectangle((int)(363 * jukebox.widthFactor), (int)(153 * jukebox.heightFactor), (int)(343 * jukebox.widthFactor), (int)(20 * jukebox.heightFactor)), folderScrollOffset, currentDirectory, new Vector4(1, 1, 1, 1));
                    //scrolling countdown

                    if (folderScrollPauseTimer > 0)
                        folderScrollPauseTimer -= gameTime.ElapsedGameTime.TotalSeconds;
                    else if (directoryLong > 0 && folderScrolling == SCROLL_LEFT)
                        folderScrollOffset += SCROLL_CONSTANT * gameTime.ElapsedGameTime.TotalSeconds;
                    else if (directoryLong <= 0 && folderScrolling == SCROLL_LEFT)
                    {
                        folderScrollPauseTimer = SCROLL_PAUSE;
                        folderScrolling = SCROLL_RIGHT;
                    }
                    else if (folderScrollOffset > 0 && folderScrolling == SCROLL_RIGHT)
                        folderScrollOffset -= SCROLL_CONSTANT * gameTime.ElapsedGameTime.TotalSeconds;
                    else if (folderScrollOffset <= 0 && folderScrolling == SCROLL_RIGHT)
                    {
                        folderScrollOffset = 0;
                        folderScrollPauseTimer = SCROLL_PAUSE;
                        folderScrolling = SCROLL_LEFT;
                    }
                }

                // Up to 20 rows are shown around the highlight, clamped to the list. With 50
                // entries and the highlight at 45, rows 30 to 49 are shown; with 12 entries, rows
                // 0 to 11.
                int directorySlot = currentFile - MAX_CELLS / 2;
                if (directorySlot > fileList.Length - MAX_CELLS)
                    directorySlot = fileList.Length - MAX_CELLS;
                if (directorySlot < 0)
                    directorySlot = 0;
                for (int index = 0; index < MAX_CELLS && directorySlot + index < fileList.Length; index++)
                {
                    string stringToWrite = fileList[directorySlot + index];
                    // Inside a folder only the part after the last separator is shown. LastIndexOf
                    // returns at most Length - 1, so the test always passes, and a name without a
                    // separator prints whole.
                    if (currentDirectory != null)
                    {
                        int indexBegin = stringToWrite.LastIndexOf(Path.DirectorySeparatorChar);
                        if (indexBegin < stringToWrite.Length)
                            stringToWrite = stringToWrite.Substring(indexBegin + 1);
                    }
                    // The highlighted row is green, or red while loading, and it is the only row
                    // whose scroll state advances.
                    if (directorySlot + index == currentFile)
                    {
                        double directoryLong;
                        if (showLoading)
                            directoryLong = Font.Draw(FontStyle.Text, new Rectangle((int)(363 * jukebox.widthFactor), (int)((210 + index * MAX_CELLS) * jukebox.heightFactor), (int)(343 * jukebox.widthFactor), (int)(20 * jukebox.heightFactor)), fileScrollOffset[directorySlot + index], stringToWrite, new Vector4(1, 0, 0, 1));
                        else
                            directoryLong = Font.Draw(FontStyle.Text, new Rectangle((int)(363 * jukebox.widthFactor), (int)((210 + index * MAX_CELLS) * jukebox.heightFactor), (int)(343 * jukebox.widthFactor), (int)(20 * jukebox.heightFactor)), fileScrollOffset[directorySlot + index], stringToWrite, new Vector4(0, 1, 0, 1));
                        //scrolling countdown
                        if (fileScrollPauseTimer[directorySlot + index] > 0)
                            fileScrollPauseTimer[directorySlot + index] -= gameTime.ElapsedGameTime.TotalSeconds;
                        else if (directoryLong > 0 && fileScrolling[directorySlot + index] == SCROLL_LEFT)
                            fileScrollOffset[directorySlot + index] += SCROLL_CONSTANT * gameTime.ElapsedGameTime.TotalSeconds;
                        else if (directoryLong <= 0 && fileScrolling[directorySlot + index] == SCROLL_LEFT)
                        {
                            fileScrollPauseTimer[directorySlot + index] = SCROLL_PAUSE;
                            fileScrolling[directorySlot + index] = SCROLL_RIGHT;
                        }
                        else if (fileScrollOffset[directorySlot + index] > 0 && fileScrolling[directorySlot + index] == SCROLL_RIGHT)
                            fileScrollOffset[directorySlot + index] -= SCROLL_CONSTANT * gameTime.ElapsedGameTime.TotalSeconds;
                        else if (fileScrollOffset[directorySlot + index] <= 0 && fileScrolling[directorySlot + index] == SCROLL_RIGHT)
                        {
                            fileScrollOffset[directorySlot + index] = 0;
                            fileScrollPauseTimer[directorySlot + index] = SCROLL_PAUSE;
                            fileScrolling[directorySlot + index] = SCROLL_LEFT;
                        }
                    }
                    else
                    {
                        // Other rows print from offset 0 and wait in SCROLL_RIGHT with a full
                        // pause. A newly highlighted row therefore waits out its pause, pauses
                        // once more while switching to SCROLL_LEFT, and only then starts
                        // scrolling.
                        Font.Draw(FontStyle.Text, new Rectangle((int)(363 * jukebox.widthFactor), (int)((210 + index * MAX_CELLS) * jukebox.heightFactor), (int)(343 * jukebox.widthFactor), (int)(20 * jukebox.heightFactor)), fileScrollOffset[directorySlot + index], stringToWrite, new Vector4(1, 1, 1, 1));

                        fileScrollPauseTimer[directorySlot + index] = SCROLL_PAUSE;
                        fileScrolling[directorySlot + index] = SCROLL_RIGHT;
                        fileScrollOffset[directorySlot + index] = 0;
                    }
                }
                Font.End();

                // Drawing the overlay sets hasShownLoading, which lets the next Update open the
                // song.
                if (showLoading)
                {
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    spriteBatch.Draw(gui_LS_loadingTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);
                    spriteBatch.End();
                    hasShownLoading = true;
                }
            }
            else if (gameMode == GAME_PLAY || gameMode == PAUSE_SCREEN || gameMode == GAME_START)
            {
                // Layer order for play, pause and ready: backdrop, background, cells, held valve
                // arm, tubes over the cells, walkers, dashboard, avatar, then the clock.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(gui_PB_base3Texture, new Rectangle((int)((533 - 300 * breathFactor) * jukebox.widthFactor), (int)((400 - 400 * breathFactor) * jukebox.heightFactor), (int)(600 * breathFactor * jukebox.widthFactor), (int)(800 * breathFactor * jukebox.heightFactor)), Color.White);
                spriteBatch.Draw(backgroundTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);
                DrawCells();
                DrawValves();
                spriteBatch.Draw(foregroundTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);
                DrawEnemies();
                DrawInGameGUI();
                DrawAvatar();
                DrawTime();

                spriteBatch.End();
            }
            else if (gameMode == END_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(gui_PB_base2Texture, new Rectangle((int)((533 - 300 * breathFactor) * jukebox.widthFactor), (int)((400 - 400 * breathFactor) * jukebox.heightFactor), (int)(600 * breathFactor * jukebox.widthFactor), (int)(800 * breathFactor * jukebox.heightFactor)), Color.White);
                spriteBatch.Draw(gui_ES_baseTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);
                if (endSelection == END_PLAY)
                {
                    spriteBatch.Draw(gui_ES_playHighlightTexture, new Rectangle((int)(413 * jukebox.widthFactor), (int)(670 * jukebox.heightFactor), (int)(240 * jukebox.widthFactor), (int)(55 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_ES_exitNormalTexture, new Rectangle((int)(438 * jukebox.widthFactor), (int)(717 * jukebox.heightFactor), (int)(190 * jukebox.widthFactor), (int)(55 * jukebox.heightFactor)), Color.White);
                }
                else if (endSelection == END_EXIT)
                {
                    spriteBatch.Draw(gui_ES_playNormalTexture, new Rectangle((int)(413 * jukebox.widthFactor), (int)(670 * jukebox.heightFactor), (int)(240 * jukebox.widthFactor), (int)(55 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_ES_exitHighlightTexture, new Rectangle((int)(438 * jukebox.widthFactor), (int)(717 * jukebox.heightFactor), (int)(190 * jukebox.widthFactor), (int)(55 * jukebox.heightFactor)), Color.White);
                }

                //Draw Score
                {
                    // Letter grade from the clamped score. Below 60 there are three 20-point F
                    // bands. Each letter from D to A then takes 10 points, split 3, 4 and 3 into
                    // minus, plain and plus, and 97 or more is A plus. A score of 85 gives B.
                    double totalScore = score;
                    int scoreLetter = C;

                    if (totalScore < 20)
                        scoreLetter = F_MINUS;
                    else if (20 <= totalScore && totalScore < 40)
                        scoreLetter = F;
                    else if (40 <= totalScore && totalScore < 60)
                        scoreLetter = F_PLUS;

                    else if (60 <= totalScore && totalScore < 63)
                        scoreLetter = D_MINUS;
                    else if (63 <= totalScore && totalScore < 67)
                        scoreLetter = D;
                    else if (67 <= totalScore && totalScore < 70)
                        scoreLetter = D_PLUS;
                    else if (70 <= totalScore && totalScore < 73)
                        scoreLetter = C_MINUS;
                    else if (73 <= totalScore && totalScore < 77)
                        scoreLetter = C;
                    else if (77 <= totalScore && totalScore < 80)
                        scoreLetter = C_PLUS;
                    else if (80 <= totalScore && totalScore < 83)
                        scoreLetter = B_MINUS;
                    else if (83 <= totalScore && totalScore < 87)
                        scoreLetter = B;
                    else if (87 <= totalScore && totalScore < 90)
                        scoreLetter = B_PLUS;
                    else if (90 <= totalScore && totalScore < 93)
                        scoreLetter = A_MINUS;
                    else if (93 <= totalScore && totalScore < 97)
                        scoreLetter = A;
                    else if (97 <= totalScore)
                        scoreLetter = A_PLUS;

                    // The grade image sits in a 150 px square near the panel centre.
                    spriteBatch.Draw(gui_ES_finalScore[scoreLetter], new Rectangle((int)(468 * jukebox.widthFactor), (int)(346 * jukebox.heightFactor), (int)(150 * jukebox.widthFactor), (int)(150 * jukebox.heightFactor)), Color.White);
                }

                spriteBatch.End();

                //Write Song Name
                Font.Begin();
                // fileList and currentFile still point at the song just played, so its name is
                // shown trimmed as in the browser, scrolling with the folder title's state.
                string lastSelectedFile = fileList[currentFile];
                if (currentDirectory != null)
                {
                    int indexBegin = lastSelectedFile.LastIndexOf(Path.DirectorySeparatorChar);
                    if (indexBegin < lastSelectedFile.Length)
                        lastSelectedFile = lastSelectedFile.Substring(indexBegin + 1);
                }
                double directoryLong = Font.Draw(FontStyle.Text, new Rectangle((int)(363 * jukebox.widthFactor), (int)(153 * jukebox.heightFactor), (int)(343 * jukebox.widthFactor), (int)(20 * jukebox.heightFactor)), folderScrollOffset, lastSelectedFile, new Vector4(1, 1, 1, 1));
                //scrolling countdown

                if (folderScrollPauseTimer > 0)
                    folderScrollPauseTimer -= gameTime.ElapsedGameTime.TotalSeconds;
                else if (directoryLong > 0 && folderScrolling == SCROLL_LEFT)
                    folderScrollOffset += SCROLL_CONSTANT * gameTime.ElapsedGameTime.TotalSeconds;
                else if (directoryLong <= 0 && folderScrolling == SCROLL_LEFT)
                {
                    folderScrollPauseTimer = SCROLL_PAUSE;
                    folderScrolling = SCROLL_RIGHT;
                }
                else if (folderScrollOffset > 0 && folderScrolling == SCROLL_RIGHT)
                    folderScrollOffset -= SCROLL_CONSTANT * gameTime.ElapsedGameTime.TotalSeconds;
                else if (folderScrollOffset <= 0 && folderScrolling == SCROLL_RIGHT)
                {
                    folderScrollOffset = 0;
                    folderScrollPauseTimer = SCROLL_PAUSE;
                    folderScrolling = SCROLL_LEFT;
                }

                Font.End();
            }
            else if (gameMode == HELP_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(gui_PB_base2Texture, new Rectangle((int)((533 - 300 * breathFactor) * jukebox.widthFactor), (int)((400 - 400 * breathFactor) * jukebox.heightFactor), (int)(600 * breathFactor * jukebox.widthFactor), (int)(800 * breathFactor * jukebox.heightFactor)), Color.White);
                // Picks the help image that matches the screen help was opened from.
                if (lastMode == START_SCREEN)
                    spriteBatch.Draw(gui_HS_helpTitleTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);
                else if (lastMode == PAUSE_SCREEN)
                    spriteBatch.Draw(gui_HS_helpPauseTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);
                spriteBatch.End();
            }
            else if (gameMode == CREDIT_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(gui_PB_base2Texture, new Rectangle((int)((533 - 300 * breathFactor) * jukebox.widthFactor), (int)((400 - 400 * breathFactor) * jukebox.heightFactor), (int)(600 * breathFactor * jukebox.widthFactor), (int)(800 * breathFactor * jukebox.heightFactor)), Color.White);
                spriteBatch.Draw(gui_CS_creditTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);
                spriteBatch.End();
            }
            // This is a separate check, so these overlays land on top of the play scene drawn
            // above.
            if (gameMode == PAUSE_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(gui_PS_baseTexture, new Rectangle((int)(233 * jukebox.widthFactor), 0, (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);
                // With the prompt up, Exit stays highlighted and the prompt appears below the
                // menu.
                if (exitSelection == EXIT_YES)
                {
                    spriteBatch.Draw(gui_PS_resumeNormalTexture, new Rectangle((int)(378 * jukebox.widthFactor), (int)(169 * jukebox.heightFactor), (int)(310 * jukebox.widthFactor), (int)(70 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_instructionsNormalTexture, new Rectangle((int)(398 * jukebox.widthFactor), (int)(247 * jukebox.heightFactor), (int)(270 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_loadNormalTexture, new Rectangle((int)(363 * jukebox.widthFactor), (int)(312 * jukebox.heightFactor), (int)(340 * jukebox.widthFactor), (int)(90 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_exitHighlightTexture, new Rectangle((int)(418 * jukebox.widthFactor), (int)(417 * jukebox.heightFactor), (int)(230 * jukebox.widthFactor), (int)(61 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_YS_youSureTexture, new Rectangle((int)(455 * jukebox.widthFactor), (int)(510 * jukebox.heightFactor), (int)(155 * jukebox.widthFactor), (int)(125 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_YS_noNormalTexture, new Rectangle((int)(513 * jukebox.widthFactor), (int)(591 * jukebox.heightFactor), (int)(35 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_YS_yesHighlightTexture, new Rectangle((int)(507 * jukebox.widthFactor), (int)(557 * jukebox.heightFactor), (int)(45 * jukebox.widthFactor), (int)(35 * jukebox.heightFactor)), Color.White);
                }
                else if (exitSelection == EXIT_NO)
                {
                    spriteBatch.Draw(gui_PS_resumeNormalTexture, new Rectangle((int)(378 * jukebox.widthFactor), (int)(169 * jukebox.heightFactor), (int)(310 * jukebox.widthFactor), (int)(70 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_instructionsNormalTexture, new Rectangle((int)(398 * jukebox.widthFactor), (int)(247 * jukebox.heightFactor), (int)(270 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_loadNormalTexture, new Rectangle((int)(363 * jukebox.widthFactor), (int)(312 * jukebox.heightFactor), (int)(340 * jukebox.widthFactor), (int)(90 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_exitHighlightTexture, new Rectangle((int)(418 * jukebox.widthFactor), (int)(417 * jukebox.heightFactor), (int)(230 * jukebox.widthFactor), (int)(61 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_YS_youSureTexture, new Rectangle((int)(455 * jukebox.widthFactor), (int)(510 * jukebox.heightFactor), (int)(155 * jukebox.widthFactor), (int)(125 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_YS_noHighlightTexture, new Rectangle((int)(513 * jukebox.widthFactor), (int)(591 * jukebox.heightFactor), (int)(35 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_YS_yesNormalTexture, new Rectangle((int)(507 * jukebox.widthFactor), (int)(557 * jukebox.heightFactor), (int)(45 * jukebox.widthFactor), (int)(35 * jukebox.heightFactor)), Color.White);
                }
                else if (pauseSelection == PAUSE_PLAY)
                {
                    spriteBatch.Draw(gui_PS_resumeHighlightTexture, new Rectangle((int)(378 * jukebox.widthFactor), (int)(169 * jukebox.heightFactor), (int)(310 * jukebox.widthFactor), (int)(70 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_instructionsNormalTexture, new Rectangle((int)(398 * jukebox.widthFactor), (int)(247 * jukebox.heightFactor), (int)(270 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_loadNormalTexture, new Rectangle((int)(363 * jukebox.widthFactor), (int)(312 * jukebox.heightFactor), (int)(340 * jukebox.widthFactor), (int)(90 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_exitNormalTexture, new Rectangle((int)(418 * jukebox.widthFactor), (int)(417 * jukebox.heightFactor), (int)(230 * jukebox.widthFactor), (int)(61 * jukebox.heightFactor)), Color.White);
                }
                else if (pauseSelection == PAUSE_HELP)
                {
                    spriteBatch.Draw(gui_PS_resumeNormalTexture, new Rectangle((int)(378 * jukebox.widthFactor), (int)(169 * jukebox.heightFactor), (int)(310 * jukebox.widthFactor), (int)(70 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_instructionsHighlightTexture, new Rectangle((int)(398 * jukebox.widthFactor), (int)(247 * jukebox.heightFactor), (int)(270 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_loadNormalTexture, new Rectangle((int)(363 * jukebox.widthFactor), (int)(312 * jukebox.heightFactor), (int)(340 * jukebox.widthFactor), (int)(90 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_exitNormalTexture, new Rectangle((int)(418 * jukebox.widthFactor), (int)(417 * jukebox.heightFactor), (int)(230 * jukebox.widthFactor), (int)(61 * jukebox.heightFactor)), Color.White);
                }
                else if (pauseSelection == PAUSE_LOAD)
                {
                    spriteBatch.Draw(gui_PS_resumeNormalTexture, new Rectangle((int)(378 * jukebox.widthFactor), (int)(169 * jukebox.heightFactor), (int)(310 * jukebox.widthFactor), (int)(70 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_instructionsNormalTexture, new Rectangle((int)(398 * jukebox.widthFactor), (int)(247 * jukebox.heightFactor), (int)(270 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_loadHighlightTexture, new Rectangle((int)(363 * jukebox.widthFactor), (int)(312 * jukebox.heightFactor), (int)(340 * jukebox.widthFactor), (int)(90 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_exitNormalTexture, new Rectangle((int)(418 * jukebox.widthFactor), (int)(417 * jukebox.heightFactor), (int)(230 * jukebox.widthFactor), (int)(61 * jukebox.heightFactor)), Color.White);
                }
                else if (pauseSelection == PAUSE_EXIT)
                {
                    spriteBatch.Draw(gui_PS_resumeNormalTexture, new Rectangle((int)(378 * jukebox.widthFactor), (int)(169 * jukebox.heightFactor), (int)(310 * jukebox.widthFactor), (int)(70 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_instructionsNormalTexture, new Rectangle((int)(398 * jukebox.widthFactor), (int)(247 * jukebox.heightFactor), (int)(270 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_loadNormalTexture, new Rectangle((int)(363 * jukebox.widthFactor), (int)(312 * jukebox.heightFactor), (int)(340 * jukebox.widthFactor), (int)(90 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_exitHighlightTexture, new Rectangle((int)(418 * jukebox.widthFactor), (int)(417 * jukebox.heightFactor), (int)(230 * jukebox.widthFactor), (int)(61 * jukebox.heightFactor)), Color.White);
                }
                spriteBatch.End();
            }
            else if (gameMode == GAME_START)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                // The ready image covers the panel over the frozen play scene until A is pressed.
                spriteBatch.Draw(gui_SS_startGameTexture, new Rectangle((int)(233 * jukebox.widthFactor), (int)(0 * jukebox.heightFactor), (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);
                spriteBatch.End();
            }
        }

        /// <summary>
        /// Draws the dashboard into the batch that Draw has already begun: song progress, score
        /// bar, heart and per-valve feedback marks.
        /// </summary>
        protected void DrawInGameGUI()
        {
            {
                spriteBatch.Draw(gui_IG_blackoutTexture, new Rectangle((int)(233 * jukebox.widthFactor), (int)(0 * jukebox.heightFactor), (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);

                // The progress bar slides from x 410 at the start of the song to x 600 at its end.
                double percent = jukebox.audioObject.TimeElapsed() / jukebox.audioObject.TotalTime();
                spriteBatch.Draw(gui_IG_songTimerBarTexture, new Rectangle((int)((410 + 190 * percent) * jukebox.widthFactor), (int)(702 * jukebox.heightFactor), (int)(216 * jukebox.widthFactor), (int)(40 * jukebox.heightFactor)), Color.White);

                // The bar rises with the score: y = 790 - 83 * score / 100, so 100 puts it at 707
                // and 0 at 790. It is green from 80, yellow from 60 and red below.
                if (score >= 80)
                    spriteBatch.Draw(gui_IG_greenBarTexture, new Rectangle((int)(275 * jukebox.widthFactor), (int)((790 - 83 * score / 100) * jukebox.heightFactor), (int)(134 * jukebox.widthFactor), (int)(99 * jukebox.heightFactor)), Color.White);
                else if (score >= 60)
                    spriteBatch.Draw(gui_IG_yellowBarTexture, new Rectangle((int)(275 * jukebox.widthFactor), (int)((790 - 83 * score / 100) * jukebox.heightFactor), (int)(134 * jukebox.widthFactor), (int)(99 * jukebox.heightFactor)), Color.White);
                else
                    spriteBatch.Draw(gui_IG_redBarTexture, new Rectangle((int)(275 * jukebox.widthFactor), (int)((790 - 83 * score / 100) * jukebox.heightFactor), (int)(134 * jukebox.widthFactor), (int)(99 * jukebox.heightFactor)), Color.White);

                spriteBatch.Draw(gui_IG_dashboardTexture, new Rectangle((int)(233 * jukebox.widthFactor), (int)(0 * jukebox.heightFactor), (int)(600 * jukebox.widthFactor), (int)(800 * jukebox.heightFactor)), Color.White);

                spriteBatch.Draw(gui_IG_songTimerRibTexture, new Rectangle((int)(676 * jukebox.widthFactor), (int)(705 * jukebox.heightFactor), (int)(10 * jukebox.widthFactor), (int)(38 * jukebox.heightFactor)), Color.White);
                spriteBatch.Draw(gui_IG_songTimerRibTexture, new Rectangle((int)(695 * jukebox.widthFactor), (int)(705 * jukebox.heightFactor), (int)(10 * jukebox.widthFactor), (int)(38 * jukebox.heightFactor)), Color.White);
                spriteBatch.Draw(gui_IG_songTimerRibTexture, new Rectangle((int)(751 * jukebox.widthFactor), (int)(705 * jukebox.heightFactor), (int)(10 * jukebox.widthFactor), (int)(38 * jukebox.heightFactor)), Color.White);
                spriteBatch.Draw(gui_IG_songTimerRibTexture, new Rectangle((int)(770 * jukebox.widthFactor), (int)(705 * jukebox.heightFactor), (int)(10 * jukebox.widthFactor), (int)(38 * jukebox.heightFactor)), Color.White);

                // The heart grows about its centre (513, 750). At scale 1.25 it is 291 by 250.
                spriteBatch.Draw(gui_IG_heartTexture, new Rectangle((int)((HEART_WIDTH + HEART_BASE_X - HEART_WIDTH * heartScale / 2) * jukebox.widthFactor), (int)((HEART_BASE_Y - HEART_HEIGHT * heartScale / 2) * jukebox.heightFactor), (int)(HEART_WIDTH * heartScale * jukebox.widthFactor), (int)(HEART_HEIGHT * heartScale * jukebox.heightFactor)), Color.White);

                //draw feedback
                byte alpha;
                // Marks show at full opacity, then fade over their last 0.25 s as alpha = 510 * t
                // / 0.5. That gives 255 at t = 0.25 and 127 at t = 0.125.
                if (feedbackTime[VALVE_X - 1] > 0)
                {
                    alpha = 255;
                    if (feedbackTime[VALVE_X - 1] < SPLAT_TIME)
                        alpha = (byte)(510.0 * feedbackTime[VALVE_X - 1] / FEEDBACK_TIME);
                    spriteBatch.Draw(feedbackTexture[feedbackNumber[VALVE_X - 1]], new Rectangle((int)(363 * jukebox.widthFactor), (int)(390 * jukebox.heightFactor), (int)(85 * jukebox.widthFactor), (int)(85 * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, alpha));
                }
                if (feedbackTime[VALVE_Y - 1] > 0)
                {
                    alpha = 255;
                    if (feedbackTime[VALVE_Y - 1] < SPLAT_TIME)
                        alpha = (byte)(510.0 * feedbackTime[VALVE_Y - 1] / FEEDBACK_TIME);
                    spriteBatch.Draw(feedbackTexture[feedbackNumber[VALVE_Y - 1]], new Rectangle((int)(458 * jukebox.widthFactor), (int)(357 * jukebox.heightFactor), (int)(85 * jukebox.widthFactor), (int)(85 * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, alpha));
                }
                if (feedbackTime[VALVE_B - 1] > 0)
                {
                    alpha = 255;
                    if (feedbackTime[VALVE_B - 1] < SPLAT_TIME)
                        alpha = (byte)(510.0 * feedbackTime[VALVE_B - 1] / FEEDBACK_TIME);
                    spriteBatch.Draw(feedbackTexture[feedbackNumber[VALVE_B - 1]], new Rectangle((int)(558 * jukebox.widthFactor), (int)(326 * jukebox.heightFactor), (int)(85 * jukebox.widthFactor), (int)(85 * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, alpha));
                }
            }
        }

        /// <summary>
        /// Draws the arm and claw only during walker phases, and the nub always, each rotated about
        /// the corner UpdateAvatar computed and shifted by the panel offset.
        /// </summary>
        protected void DrawAvatar()
        {
            //draw the Nub claws
            {
                //Stretching Arm
                if (fightEnemiesMode)
                {
                    // The claw is drawn after the arm so it sits above it, and its image is picked
                    // by the open or closed state.
                    spriteBatch.Draw(stretchArmTexture, new Rectangle((int)(((HEART_WIDTH) + arm.x) * jukebox.widthFactor), (int)(arm.y * jukebox.heightFactor), (int)(arm.width * jukebox.widthFactor), (int)(arm.height * jukebox.heightFactor)), null, Color.White, (float)arm.rotation, new Vector2(), SpriteEffects.None, 0f);
                    //Draw Knife Above Stretching Arm
                    spriteBatch.Draw(knifeTexture[knifeStatus], new Rectangle((int)(((HEART_WIDTH) + knife.x) * jukebox.widthFactor), (int)(knife.y * jukebox.heightFactor), (int)(knife.width * jukebox.widthFactor), (int)(knife.height * jukebox.heightFactor)), null, Color.White, (float)knife.rotation, new Vector2(), SpriteEffects.None, 0f);
                }
                //Draw Nub
                spriteBatch.Draw(nubTexture, new Rectangle((int)(((HEART_WIDTH) + nub.x) * jukebox.widthFactor), (int)(nub.y * jukebox.heightFactor), (int)(nub.width * jukebox.widthFactor), (int)(nub.height * jukebox.heightFactor)), null, Color.White, (float)nub.rotation, new Vector2(), SpriteEffects.None, 0f);
            }
        }

        /// <summary>
        /// Draws all walker bodies and claws first and all heads second, so every head overlaps
        /// every claw.
        /// </summary>
        protected void DrawEnemies()
        {
            //Draw Bodies
            for (int i = 0; i < numEnemies; i++)
            {
                if (enemy[i].type < DYING)
                {
                    // Living walkers tilt by +3 or -3 degrees with their walking frame, and the
                    // claw turns by the opposite angle.
                    double angle = 0;
                    if (enemy[i].currentFrame == 0)
                        angle = Math.PI * 3 / 180;
                    else if (enemy[i].currentFrame == 1)
                        angle = -Math.PI * 3 / 180;

                    double diffX = enemy[i].scale * -22;
                    double diffY = enemy[i].scale * 20;
                    double sin = Math.Sin(-angle);
                    double cos = Math.Cos(-angle);

                    // Right-moving walkers mirror the x offset and the sine and use a different
                    // anchor (-16 instead of 48 past x), so their claw sits on the other side.
                    if (enemy[i].type % 2 == 0)
                    {
                        diffX = enemy[i].scale * 22;
                        sin *= -1;
                    }

                    int clawX = (int)(enemy[i].x + 48 + (diffX * cos - diffY * sin));
                    if (enemy[i].type == RIGHT_SIDE)
                        clawX = (int)(enemy[i].x - 16 + (diffX * cos - diffY * sin));
                    int clawY = (int)(enemy[i].y + 73 + (diffY * cos + diffX * sin));
                    // Parity picks the horizontal flip, so the claw faces the walking direction.
                    if (enemy[i].type % 2 == 1)
                    {
                        spriteBatch.Draw(enemyClawTexture, new Rectangle((int)(((HEART_WIDTH) + clawX) * jukebox.widthFactor), (int)(clawY * jukebox.heightFactor), (int)(32 * jukebox.widthFactor), (int)(67 * jukebox.heightFactor)), null, Color.White, (float)-angle, new Vector2(), SpriteEffects.None, 0f);
                    }
                    else if (enemy[i].type % 2 == 0)
                    {
                        spriteBatch.Draw(enemyClawTexture, new Rectangle((int)(((HEART_WIDTH) + clawX) * jukebox.widthFactor), (int)(clawY * jukebox.heightFactor), (int)(32 * jukebox.widthFactor), (int)(67 * jukebox.heightFactor)), null, Color.White, (float)-angle, new Vector2(), SpriteEffects.FlipHorizontally, 0f);
                    }
                }
                else
                {
                    // Cut walkers draw the bloodied body sliding down by BLOOD_SPEED times the
                    // time since the cut, flipped by parity.
                    if (enemy[i].type % 2 == 1)
                    {
                        spriteBatch.Draw(enemyDyingBodyTexture, new Rectangle((int)(((HEART_WIDTH) + enemy[i].x) * jukebox.widthFactor), (int)((enemy[i].y + BLOOD_SPEED * enemy[i].timeSinceLastFrame) * jukebox.heightFactor), (int)(63 * jukebox.widthFactor), (int)(156 * jukebox.heightFactor)), null, Color.White, 0f, new Vector2(), SpriteEffects.None, 0f);
                    }
                    if (enemy[i].type % 2 == 0)
                    {
                        spriteBatch.Draw(enemyDyingBodyTexture, new Rectangle((int)(((HEART_WIDTH) + enemy[i].x) * jukebox.widthFactor), (int)((enemy[i].y + BLOOD_SPEED * enemy[i].timeSinceLastFrame) * jukebox.heightFactor), (int)(63 * jukebox.widthFactor), (int)(156 * jukebox.heightFactor)), null, Color.White, 0f, new Vector2(), SpriteEffects.FlipHorizontally, 0f);
                    }
                }
            }

            //Draw Heads
            for (int i = 0; i < numEnemies; i++)
            {
                if (enemy[i].type < DYING)
                {
                    double angle = 0;
                    if (enemy[i].currentFrame == 0)
                        angle = Math.PI * 3 / 180;
                    else if (enemy[i].currentFrame == 1)
                        angle = -Math.PI * 3 / 180;

                    // The head turns about a pivot offset (48, 73) from its corner, mirrored for
                    // right-movers. At angle 0 the corner is exactly (x, y).
                    double diffX = enemy[i].scale * -48;
                    double diffY = enemy[i].scale * -73;
                    double sin = Math.Sin(angle);
                    double cos = Math.Cos(angle);

                    if (enemy[i].type == RIGHT_SIDE)
                    {
                        diffX = enemy[i].scale * 48;
                        sin *= -1;
                    }
                    int headX = (int)(enemy[i].x - diffX + (diffX * cos - diffY * sin));
                    int headY = (int)(enemy[i].y - diffY + (diffY * cos + diffX * sin));

                    if (enemy[i].type == LEFT_SIDE)
                    {
                        spriteBatch.Draw(enemyHeadTexture, new Rectangle((int)(((HEART_WIDTH) + headX) * jukebox.widthFactor), (int)(headY * jukebox.heightFactor), (int)(enemy[i].width * jukebox.widthFactor), (int)(enemy[i].height * jukebox.heightFactor)), null, Color.White, (float)angle, new Vector2(), SpriteEffects.None, 0f);
                    }
                    else if (enemy[i].type == RIGHT_SIDE)
                    {
                        spriteBatch.Draw(enemyHeadTexture, new Rectangle((int)(((HEART_WIDTH) + headX) * jukebox.widthFactor), (int)(headY * jukebox.heightFactor), (int)(enemy[i].width * jukebox.widthFactor), (int)(enemy[i].height * jukebox.heightFactor)), null, Color.White, (float)angle, new Vector2(), SpriteEffects.FlipHorizontally, 0f);
                    }
                }
                else
                {
                    // Cut heads rise at the same speed at which the bodies fall.
                    if (enemy[i].type % 2 == 1)
                    {
                        spriteBatch.Draw(enemyDyingHeadTexture, new Rectangle((int)(((HEART_WIDTH) + enemy[i].x) * jukebox.widthFactor), (int)((enemy[i].y - BLOOD_SPEED * enemy[i].timeSinceLastFrame) * jukebox.heightFactor), (int)(62 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), null, Color.White, 0f, new Vector2(), SpriteEffects.None, 0f);
                    }
                    else if (enemy[i].type % 2 == 0)
                    {
                        spriteBatch.Draw(enemyDyingHeadTexture, new Rectangle((int)(((HEART_WIDTH) + enemy[i].x) * jukebox.widthFactor), (int)((enemy[i].y - BLOOD_SPEED * enemy[i].timeSinceLastFrame) * jukebox.heightFactor), (int)(62 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor)), null, Color.White, 0f, new Vector2(), SpriteEffects.FlipHorizontally, 0f);
                    }
                }
            }

        }

        /// <summary>
        /// Shows the arm image of the held valve, if any, between the cells and the tubes.
        /// </summary>
        protected void DrawValves()
        {
            if (attachedTo == VALVE_X)
                spriteBatch.Draw(leftArmTexture, new Rectangle((int)(385 * jukebox.widthFactor), (int)(458 * jukebox.heightFactor), (int)(210 * jukebox.widthFactor), (int)(158 * jukebox.heightFactor)), Color.White);
            else if (attachedTo == VALVE_Y)
                spriteBatch.Draw(middleArmTexture, new Rectangle((int)(486 * jukebox.widthFactor), (int)(430 * jukebox.heightFactor), (int)(147 * jukebox.widthFactor), (int)(174 * jukebox.heightFactor)), Color.White);
            else if (attachedTo == VALVE_B)
                spriteBatch.Draw(rightArmTexture, new Rectangle((int)(588 * jukebox.widthFactor), (int)(396 * jukebox.heightFactor), (int)(68 * jukebox.widthFactor), (int)(196 * jukebox.heightFactor)), Color.White);
        }

        /// <summary>
        /// Draws the score as digits from the right: 57 puts 7 at x 733 and 5 at x 683. A score
        /// below 1 draws a single 0 at x 683. A negative score is first set to 0 in the field
        /// itself.
        /// </summary>
        protected void DrawScore()
        {
            if (score < 0)
                score = 0;
            int scoreTemp = (int)(score);
            int scoreOffset = 0;
            if (scoreTemp < 1)
                spriteBatch.Draw(scoreTexture[0], new Rectangle((int)((683 - 50 * scoreOffset) * jukebox.widthFactor), (int)(0 * jukebox.heightFactor), (int)(50 * jukebox.widthFactor), (int)(50 * jukebox.heightFactor)), Color.White);
            else
            {
                while (scoreTemp >= 1)
                {
                    int digit = scoreTemp % 10;
                    spriteBatch.Draw(scoreTexture[digit], new Rectangle((int)((733 - 50 * scoreOffset) * jukebox.widthFactor), (int)(0 * jukebox.heightFactor), (int)(50 * jukebox.widthFactor), (int)(50 * jukebox.heightFactor)), Color.White);
                    scoreOffset++;
                    scoreTemp /= 10;
                }
            }
        }

        /// <summary>
        /// Draws the remaining time as M:SS, adding a tens-of-minutes digit only from 10 minutes
        /// up. 125 s gives 2:05.
        /// </summary>
        protected void DrawTime()
        {
            // The remaining time is truncated to whole seconds before being split into minutes and
            // seconds.
            int time = (int)jukebox.audioObject.TimeRemaining();
            int min = time / 60;
            time %= 60;
            spriteBatch.Draw(timeTexture, new Rectangle((int)(648 * jukebox.widthFactor), (int)(765 * jukebox.heightFactor), (int)(47 * jukebox.widthFactor), (int)(15 * jukebox.heightFactor)), Color.White);
            if ((min / 10) > 0)
            {
                spriteBatch.Draw(scoreTexture[min / 10], new Rectangle((int)(708 * jukebox.widthFactor), (int)(765 * jukebox.heightFactor), (int)(11 * jukebox.widthFactor), (int)(18 * jukebox.heightFactor)), Color.White);
            }
            spriteBatch.Draw(scoreTexture[min % 10], new Rectangle((int)(723 * jukebox.widthFactor), (int)(765 * jukebox.heightFactor), (int)(11 * jukebox.widthFactor), (int)(18 * jukebox.heightFactor)), Color.White);
            spriteBatch.Draw(colonTexture, new Rectangle((int)(738 * jukebox.widthFactor), (int)(765 * jukebox.heightFactor), (int)(6 * jukebox.widthFactor), (int)(18 * jukebox.heightFactor)), Color.White);
            spriteBatch.Draw(scoreTexture[time / 10], new Rectangle((int)(748 * jukebox.widthFactor), (int)(765 * jukebox.heightFactor), (int)(11 * jukebox.widthFactor), (int)(18 * jukebox.heightFactor)), Color.White);
            spriteBatch.Draw(scoreTexture[time % 10], new Rectangle((int)(763 * jukebox.widthFactor), (int)(765 * jukebox.heightFactor), (int)(11 * jukebox.widthFactor), (int)(18 * jukebox.heightFactor)), Color.White);
        }

        /// <summary>
        /// Draws the live cells in their valve colours, each rotated about its corner, then a blood
        /// splat on each valve whose splat timer is still running.
        /// </summary>
        protected void DrawCells()
        {
            {
                for (int index = 0; index < numCells; index++)
                {
                    if (cell[index].type == VALVE_X)
                        spriteBatch.Draw(blueCellTexture, new Rectangle((int)(((HEART_WIDTH) + cell[index].x) * jukebox.widthFactor), (int)(cell[index].y * jukebox.heightFactor), (int)(cell[index].width * jukebox.widthFactor), (int)(cell[index].height * jukebox.heightFactor)), null, Color.White, (float)cell[index].rotation, new Vector2(), SpriteEffects.None, 0f);
                    else if (cell[index].type == VALVE_Y)
                        spriteBatch.Draw(yellowCellTexture, new Rectangle((int)(((HEART_WIDTH) + cell[index].x) * jukebox.widthFactor), (int)(cell[index].y * jukebox.heightFactor), (int)(cell[index].width * jukebox.widthFactor), (int)(cell[index].height * jukebox.heightFactor)), null, Color.White, (float)cell[index].rotation, new Vector2(), SpriteEffects.None, 0f);
                    else if (cell[index].type == VALVE_B)
                        spriteBatch.Draw(redCellTexture, new Rectangle((int)(((HEART_WIDTH) + cell[index].x) * jukebox.widthFactor), (int)(cell[index].y * jukebox.heightFactor), (int)(cell[index].width * jukebox.widthFactor), (int)(cell[index].height * jukebox.heightFactor)), null, Color.White, (float)cell[index].rotation, new Vector2(), SpriteEffects.None, 0f);
                }

                // draw splat on valves that have just been missed

                if (showSplat[VALVE_X] > 0)
                    spriteBatch.Draw(bloodTexture, new Rectangle((int)(((HEART_WIDTH) + splat[VALVE_X].x) * jukebox.widthFactor), (int)(splat[VALVE_X].y * jukebox.heightFactor), (int)(splat[VALVE_X].width * jukebox.widthFactor), (int)(splat[VALVE_X].height * jukebox.heightFactor)), Color.White);
                if (showSplat[VALVE_Y] > 0)
                    spriteBatch.Draw(bloodTexture, new Rectangle((int)(((HEART_WIDTH) + splat[VALVE_Y].x) * jukebox.widthFactor), (int)(splat[VALVE_Y].y * jukebox.heightFactor), (int)(splat[VALVE_Y].width * jukebox.widthFactor), (int)(splat[VALVE_Y].height * jukebox.heightFactor)), Color.White);
                if (showSplat[VALVE_B] > 0)
                    spriteBatch.Draw(bloodTexture, new Rectangle((int)(((HEART_WIDTH) + splat[VALVE_B].x) * jukebox.widthFactor), (int)(splat[VALVE_B].y * jukebox.heightFactor), (int)(splat[VALVE_B].width * jukebox.widthFactor), (int)(splat[VALVE_B].height * jukebox.heightFactor)), Color.White);
            }
        }
    }
}
