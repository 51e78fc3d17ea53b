/*
 * Runs a two-player music battle as a state machine: Update changes gameMode from controller
 * input, and Draw renders the matching screen in an 800×600 layout scaled by the launcher's
 * factors. In the load screen each player browses drives, folders and .mp3 files on their own
 * half. Once both confirmed picks have been painted red, both songs load paused and start together
 * when both players are ready. During play each song's beats drop ammo that players fire as
 * coloured bombs at each other. Landings shift audioBalance, which sets both songs' volume and pan
 * and weights the per-frame score; when either song ends, scores become percentages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;


namespace Jukebox
{
    public class JukebotsGame
    {
        /// <summary>
        /// Player indices used as the first subscript of every per-player array (score, avatar,
        /// ammo, inTheAir, currentFile, timeSinceLastScroll and the rest); PLAYER_ONE pairs with
        /// PlayerIndex.One and audioObject, PLAYER_TWO with PlayerIndex.Two and audioObject2.
        /// </summary>
        private const int PLAYER_ONE = 0;
        private const int PLAYER_TWO =  1;
        /// <summary>
        /// Number of digit textures: scoreTexture[d] holds the image for decimal digit d, so the
        /// end screen indexes it directly with s % 10.
        /// </summary>
        private const int SCORE_FRAMES =  10;

        /// <summary>
        /// Avatar states, which are also column indices into avatarTexture[player, frame]. Idle
        /// alternates frames 0 and 1, shoot uses frame 2 and hit uses frame 3, so these values must
        /// stay in step with the texture order loaded in LoadGraphicsContent.
        /// </summary>
        private const int AVATAR_IDLE = 0;
        private const int AVATAR_SHOOT = 2;
        private const int AVATAR_HIT = 3;

        /// <summary>
        /// Seconds the hit or shoot pose is held before UpdateAvatar returns the avatar to idle,
        /// measured on the avatar's timeSinceLastFrame.
        /// </summary>
        private const double AVATAR_HIT_TIMER = 0.5;
        private const double AVATAR_SHOOT_TIMER = 0.5;

        /// <summary>
        /// Direction states of the load-screen marquee for long names: SCROLL_LEFT means the offset
        /// is growing so the text slides left to reveal its end, SCROLL_RIGHT means the offset is
        /// shrinking back to zero.
        /// </summary>
        private const int SCROLL_LEFT = 0;
        private const int SCROLL_RIGHT = 1;

        /// <summary>
        /// text scrolls at 30 px/s.
        /// </summary>
        private const double SCROLL_CONSTANT = 30.0;
        /// <summary>
        /// Seconds the marquee holds still at either end before reversing; every reset of a folder
        /// or file marquee also loads this value into its pause timer.
        /// </summary>
        private const double SCROLL_PAUSE = 2.0;
        private const double BUTTON_PRESS_TIME = 0.1;
        /// <summary>
        /// Amount audioBalance moves back toward zero on each GAME_PLAY Update call, not per
        /// second; at 60 calls a second, the 0.3 swing from a ring-0 hit fades out in 120 calls,
        /// about 2 seconds.
        /// </summary>
        private const double AUDIO_DECAY = 0.0025;

        /// <summary>
        /// Background ship speeds in layout pixels per Update call along each ship's heading; they
        /// are not multiplied by elapsed time, so ship speed follows the frame rate.
        /// </summary>
        private const double SS1_SPEED = 4.0;
        private const double SS2_SPEED = 2.0;
        private const double SS3_SPEED = 6.0;

        /// <summary>
        /// A feedback badge stays at full opacity until its timer drops under the fade time, then
        /// DrawBombFeedback scales alpha by remaining / 0.5, so a 1 s badge is solid for 0.5 s and
        /// fades over the last 0.5 s.
        /// </summary>
        private const double DISPLAY_TRICK_SCORE_TIME = 1.0; //in seconds
        private const double FADE_TRICK_SCORE_TIME = 0.5; //in seconds

        //game modes
        private const int START_SCREEN = 0;
        /// <summary>
        /// Values held by gameMode and lastMode; Update and Draw each branch on them, and Draw
        /// paints the pause overlay in a separate check on top of the play scene.
        /// </summary>
        private const int LOAD_FILE = 1;
        private const int GAME_PLAY = 2;
        private const int END_SCREEN = 3;
        private const int PAUSE_SCREEN = 4;
        private const int GAME_START = 5;
        private const int HELP_SCREEN = 6;
        private const int CREDIT_SCREEN = 7;

        //start selections
        private const int NUM_START_SELECTIONS = 4;
        /// <summary>
        /// Start menu items in top-to-bottom order; stick navigation clamps to
        /// 0..NUM_START_SELECTIONS−1 without wrapping.
        /// </summary>
        private const int START_PLAY = 0;
        private const int START_HELP = 1;
        private const int START_CREDITS = 2;
        private const int START_EXIT = 3;

        //pause selections
        private const int NUM_PAUSE_SELECTIONS = 4;
        /// <summary>
        /// Pause menu items top to bottom; unlike the start menu, navigation wraps, so moving up
        /// from PAUSE_PLAY lands on PAUSE_EXIT.
        /// </summary>
        private const int PAUSE_PLAY = 0;
        private const int PAUSE_HELP = 1;
        private const int PAUSE_LOAD = 2;
        private const int PAUSE_EXIT = 3;

        //exit selections
        private const int EXIT_HIDE = -1;
        /// <summary>
        /// exitSelection is shared by the start and pause screens: EXIT_HIDE (−1) means no
        /// confirmation dialog, while EXIT_NO or EXIT_YES means the dialog is up with that answer
        /// highlighted. The dialog always opens on EXIT_NO.
        /// </summary>
        private const int EXIT_NO = 0;
        private const int EXIT_YES = 1;

        //end selections
        private const int END_PLAY = 0;
        /// <summary>
        /// End-screen choices: END_PLAY goes back to the load screen for new songs and END_EXIT to
        /// the start screen. endSelection is never reset, so the last choice stays highlighted for
        /// the next match.
        /// </summary>
        private const int END_EXIT = 1;

        //Sizes
        private const int AVATAR_WIDTH = 108;
        /// <summary>
        /// Sprite sizes in the 800×600 layout. Sprites keep a centre (baseX, baseY) and a top-left
        /// (x, y) that is the centre minus half the size, e.g. 35 for the 70-pixel ammo.
        /// </summary>
        private const int AVATAR_HEIGHT = 120;
        private const int AMMO_HEIGHT = 70;
        private const int AMMO_WIDTH = 70;
        private const double WAVE_TIME = 1.0;

        //maximum number of bombs on the screen at once
        private const int MAX_AMMO = 20;

        //bomb colors
        private const int BLUE_0 = 0;
        /// <summary>
        /// Ammo type codes are ring level × 4 + colour, with colour 0 blue, 1 yellow, 2 green and 3
        /// red, so type % 4 is the colour and type / 4 the ring level; e.g. GREEN_1 = 1 × 4 + 2 =
        /// 6. These codes index orbTexture directly.
        /// </summary>
        private const int YELLOW_0 = 1;
        private const int GREEN_0 = 2;
        private const int RED_0 = 3;
        private const int BLUE_1 = 4;
        private const int YELLOW_1 = 5;
        private const int GREEN_1 = 6;
        private const int RED_1 = 7;
        private const int BLUE_2 = 8;
        private const int YELLOW_2 = 9;
        private const int GREEN_2 = 10;
        private const int RED_2 = 11;

        //plain bombs
        private const int BLUE_0_PLAIN = 12;
        /// <summary>
        /// Plain variants sit 12 above their ringed ones and are the types of bombs in flight.
        /// orbTexture continues past them with explosion frames at 24 + 4 × frame + colour for
        /// frames 0–7, ending at 55, which is why it has 56 slots. Ammo type 66 marks the big bomb
        /// and has no orbTexture slot.
        /// </summary>
        private const int YELLOW_0_PLAIN = 13;
        private const int GREEN_0_PLAIN = 14;
        private const int RED_0_PLAIN = 15;
        private const int BLUE_1_PLAIN = 16;
        private const int YELLOW_1_PLAIN = 17;
        private const int GREEN_1_PLAIN = 18;
        private const int RED_1_PLAIN = 19;
        private const int BLUE_2_PLAIN = 20;
        private const int YELLOW_2_PLAIN = 21;
        private const int GREEN_2_PLAIN = 22;
        private const int RED_2_PLAIN = 23;
        
        //bomb durations
        private const double ONE_RING_TIME = 1.0;
        /// <summary>
        /// Thresholds on the seconds since the player's previous ammo spawn: a gap of at least 1 s
        /// raises the new ammo to ring 1, 3 s to ring 2, and 5 s turns it into the big bomb.
        /// </summary>
        private const double TWO_RING_TIME = 3.0;
        private const double BIG_BEAT_TIME = 5.0;

        //max number of bombs in flight
        private const int MAX_FLYING = 20;

        //time in seconds necessary for bomb to pass
        private const double FLIGHT_LENGTH = 3.0;

        /// <summary>
        /// Shared by ResetGame and the ship respawn code for every random position and heading.
        /// </summary>
        private Random RandomClass = new Random();

        /// <summary>
        /// Owner of this game: its audioObject and audioObject2 play player one's and player two's
        /// songs, widthFactor and heightFactor scale the 800×600 layout to the screen, and Reset is
        /// called when a player confirms exit.
        /// </summary>
        private Launcher jukebox;

        /// <summary>
        /// Created in LoadGraphicsContent and used by every Draw branch, each of which opens and
        /// closes its own batch.
        /// </summary>
        private SpriteBatch spriteBatch;

        //I'll have an array of 10 of these for the numbers in your score.
        //The array's indices will correspond to the 0-9 number index.
        private Texture2D[] scoreTexture = new Texture2D[SCORE_FRAMES];
        /// <summary>
        /// Drawn after each player's percentage on the end screen.
        /// </summary>
        private Texture2D percentTexture;

       

        /// <summary>
        /// Start-screen textures: a full-screen base plus a normal and a highlighted image for each
        /// of the four menu items; Draw picks one variant per item from startSelection.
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
        /// Entries in each player's browser, player one in fileList1 and player two in fileList2.
        /// They start as the drive roots; entering a folder replaces them with its sorted
        /// subfolders followed by its sorted .mp3 files, all as full paths.
        /// </summary>
        private string[] fileList1 = Directory.GetLogicalDrives();
        private string[] fileList2 = Directory.GetLogicalDrives();
        /// <summary>
        /// Index of each player's highlighted entry in their list; it is reset to 0 whenever the
        /// list is rebuilt.
        /// </summary>
        private int[] currentFile = new int[2];
        /// <summary>
        /// True once the player pressed A on an .mp3 entry; while it is set, only B (cancel) is
        /// read from that player in the load screen.
        /// </summary>
        private bool[] fileSelected = new bool[2];
        /// <summary>
        /// Set by Draw when it first paints the confirmed entry in red. Update loads the songs only
        /// when both flags are true, so the loading overlay is drawn in the frame before the loads
        /// run.
        /// </summary>
        private bool[] turnedRed = new bool[2];

        /// <summary>
        /// Ready-screen base plus one overlay per player, each drawn while that player has not yet
        /// pressed A.
        /// </summary>
        private Texture2D gui_RS_baseTexture;
        private Texture2D gui_RS_player1Texture;
        private Texture2D gui_RS_player2Texture;

        /// <summary>
        /// Exit confirmation dialog textures, used over both the start and the pause screen.
        /// </summary>
        private Texture2D gui_PS_youSureTexture;
        private Texture2D gui_PS_noNormalTexture;
        private Texture2D gui_PS_noHighlightTexture;
        private Texture2D gui_PS_yesNormalTexture;
        private Texture2D gui_PS_yesHighlightTexture;

        /// <summary>
        /// Pause menu textures, a normal and a highlighted image per item.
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
        /// Load-screen background and the overlay shown once both songs are confirmed.
        /// </summary>
        private Texture2D gui_LS_baseTexture;
        private Texture2D gui_LS_loadingTexture;

        /// <summary>
        /// End-screen base, its two options in both states, and the two winner badges.
        /// </summary>
        private Texture2D gui_ES_baseTexture;
        private Texture2D gui_ES_playNormalTexture;
        private Texture2D gui_ES_playHighlightTexture;
        private Texture2D gui_ES_exitNormalTexture;
        private Texture2D gui_ES_exitHighlightTexture;
        private Texture2D gui_ES_p1Texture;
        private Texture2D gui_ES_p2Texture;

        /// <summary>
        /// Help images for the two ways into the help screen; Draw chooses by lastMode.
        /// </summary>
        private Texture2D gui_HS_helpFromTitleTexture;
        private Texture2D gui_HS_helpFromPauseTexture;

        private Texture2D gui_CS_creditTexture;

        //current folder that each player is looking at
        private string[] currentDirectory = new string[2];

        //scrolling timers for different portions of the GUI
        private double[] timeSinceLastScroll = new double[2];
        /// <summary>
        /// Repeat delays in seconds for held inputs: a hard stick push (beyond 0.8) or a menu step
        /// may repeat after scrollLimitOuter, a gentle push (beyond 0.4) or a shoulder jump after
        /// scrollLimitInner. They are checked against timeSinceLastScroll, which is per player in
        /// the load screen, while index 0 alone serves the start and pause menus and counts down on
        /// the end screen.
        /// </summary>
        private double scrollLimitOuter = 0.2;
        private double scrollLimitInner = 0.8;

        //scrolling parameters for directory text
        private double[] folderScrollPauseTimer = new double[2];
        /// <summary>
        /// Marquee state for the folder caption above each player's list: pause timer, pixel offset
        /// and direction, indexed by player. The caption exists only while that player's
        /// currentDirectory is non-null, that is, inside a folder rather than at the drive list.
        /// </summary>
        private double[] folderScrollOffset = new double[2];
        private int[] folderScrolling = new int[2];

        //scrolling parameters for file text
        private double[] fileScrollPauseTimerP1 = new double[Directory.GetLogicalDrives().Length];
        /// <summary>
        /// Marquee state per list entry, for player one here and player two below, indexed by the
        /// same position as fileList1 and fileList2. They start sized to the drive count and are
        /// reallocated every time a list is rebuilt, so their length must always match the list
        /// they shadow.
        /// </summary>
        private double[] fileScrollOffsetP1 = new double[Directory.GetLogicalDrives().Length];
        private int[] fileScrollingP1 = new int[Directory.GetLogicalDrives().Length];
        
        private double[] fileScrollPauseTimerP2 = new double[Directory.GetLogicalDrives().Length];
        private double[] fileScrollOffsetP2 = new double[Directory.GetLogicalDrives().Length];
        private int[] fileScrollingP2 = new int[Directory.GetLogicalDrives().Length];

        /// <summary>
        /// Idle animation rate: at 6 frames a second the avatar toggles between its two idle frames
        /// every 1/6 s.
        /// </summary>
        private double FPS = 6.0;

        private Texture2D sliderBaseTexture;
        private Texture2D sliderTexture;
        /// <summary>
        /// Each player's running score during play, replaced by a rounded percentage of the
        /// combined total when a song ends.
        /// </summary>
        private double[] score = new double[2];
        /// <summary>
        /// Tug-of-war value. Hits by player one push it up and hits by player two push it down. It
        /// decays toward 0 each frame and is clamped to [−1, 1] after the flying bombs are updated.
        /// A positive value favours player one in both score and loudness.
        /// </summary>
        private double audioBalance = 0.0;
        /// <summary>
        /// Which audio object's progress moves the space station: 1 when the first song is at least
        /// as long as the second, otherwise 0, so it selects the song that ends first.
        /// </summary>
        private int shorterSong = 0;

        private Texture2D planetTexture;
        private Texture2D platformTexture;
        private Texture2D tubeTexture;
        private Texture2D spaceStationTexture;
        private Texture2D spaceship1Texture;
        private Texture2D spaceship2Texture;
        private Texture2D spaceship3Texture;

        /// <summary>
        /// Space station centre, moved along an arc by song progress during play.
        /// </summary>
        private double stationX = 0;
        private double stationY = 0;

        /// <summary>
        /// Background ship positions. Their headings below are in radians, and y grows downward, so
        /// a heading between 0 and π moves a ship down the screen.
        /// </summary>
        private double ss1X = 0;
        private double ss1Y = 0;
        private double ss2X = 0;
        private double ss2Y = 0;
        private double ss3X = 0;
        private double ss3Y = 0;

        private double ss1Direc = 0;
        private double ss2Direc = 0;
        private double ss3Direc = 0;

        /// <summary>
        /// Seconds left on each player's feedback badge; counted down during play, with the badge
        /// drawn only while the value is positive.
        /// </summary>
        private double timeToDisplayTrickScore = 0;
        private double timeToDisplayTrickScore2 = 0;
        /// <summary>
        /// Badge images indexed 0 yellow, 1 red, 2 green, 3 blue, 4 all colours; feedbackColor1 and
        /// feedbackColor2 hold the index chosen by the last matched shot or big bomb.
        /// </summary>
        private Texture2D[] feedbackTexture = new Texture2D[5];
        private int feedbackColor1 = 0;
        private int feedbackColor2 = 0;

        /// <summary>
        /// orbTexture holds the 56 bomb images in the layout given at the colour constants;
        /// avatarTexture[player, frame] holds 4 frames per robot.
        /// </summary>
        private Texture2D[] orbTexture = new Texture2D[56];
        private Texture2D[,] avatarTexture = new Texture2D[2, 4];
        /// <summary>
        /// Latched when a player presses A on the ready screen; LoadFile clears both.
        /// </summary>
        private bool[] playerIsReady = new bool[2];

        private Texture2D bigBombTexture;

        //current game mode (start screen, pause screen, etc...)
        private int gameMode = START_SCREEN;
        /// <summary>
        /// lastMode records whether the help screen was opened from the start screen or the pause
        /// screen, so A returns there and Draw picks the matching help image.
        /// </summary>
        private int lastMode = START_SCREEN;

        //selections for different game modes
        private int startSelection = START_PLAY;
        private int pauseSelection = PAUSE_PLAY;
        private int exitSelection = EXIT_HIDE;
        private int endSelection = END_PLAY;

        //the avatars, the ammo, and the bombs in flight
        private Sprite[] avatar = new Sprite[2];
        /// <summary>
        /// Live ammo and flying bombs are packed at the front of each player's row, and numAmmo and
        /// numInTheAir count them. Removal moves the last live entry into the freed slot, so the
        /// order within a row is not kept.
        /// </summary>
        private int[] numAmmo = new int[2];
        private Sprite[,] ammo = new Sprite[2, MAX_AMMO];
        /// <summary>
        /// Seconds since the player's last ammo spawn, which decides the ring level of the next
        /// one.
        /// </summary>
        private double[] timeSinceLastAmmo = new double[2];
        private int[] numInTheAir = new int[2];
        private Sprite[,] inTheAir = new Sprite[2, MAX_FLYING];

        //constructor, stores the launcher
        public JukebotsGame(Launcher launcher)
        {
            // Only stores the launcher; Initialize and LoadGraphicsContent must still run before
            // Update and Draw are used.
            jukebox = launcher;
        }

        //resets the game values
        public void Initialize()
        {
            // ResetGame reads both songs' lengths, so the launcher's audio objects must exist
            // before this is called.
            ResetGame();
        }

        //resets values for gameplay
        private void ResetGame()
        {
            //sets the beginning score for this game (stored separately to 
            //keep balance between player 1 and player 2
            score[PLAYER_ONE] = 0.0;
            score[PLAYER_TWO] = 0.0;
            // A zero balance plays both songs at full volume, each panned hard to its own side.
            audioBalance = 0.0;

            //no bombs ready to play
            numAmmo[PLAYER_ONE] = 0;
            numAmmo[PLAYER_TWO] = 0;
            timeSinceLastAmmo[PLAYER_ONE] = 0.0;
            timeSinceLastAmmo[PLAYER_TWO] = 0.0;

            //no bombs in the air
            numInTheAir[PLAYER_ONE] = 0;
            numInTheAir[PLAYER_TWO] = 0;

            //resets player one avatar
            avatar[PLAYER_ONE].baseX = 140.0;
            avatar[PLAYER_ONE].baseY = 512.0;
            // Top-left is the centre minus half the avatar size: 140 − 108/2 = 86 and 512 − 120/2
            // = 452. Flying bombs travel between these centres, so moving an avatar moves the
            // bombs' arcs too.
            avatar[PLAYER_ONE].x = 86;
            avatar[PLAYER_ONE].y = 452;
            avatar[PLAYER_ONE].currentFrame = 0;
            avatar[PLAYER_ONE].scale = 1.0;
            avatar[PLAYER_ONE].rotation = 0.0;
            avatar[PLAYER_ONE].width = AVATAR_WIDTH;
            avatar[PLAYER_ONE].height = AVATAR_HEIGHT;
            avatar[PLAYER_ONE].timeSinceLastFrame = 0.0;
            avatar[PLAYER_ONE].type = AVATAR_IDLE;
               
            //resets player two avatar
            avatar[PLAYER_TWO].baseX = 660.0;
            avatar[PLAYER_TWO].baseY = 512.0;
            // Same layout on the right side: 660 − 54 = 606.
            avatar[PLAYER_TWO].x = 606;
            avatar[PLAYER_TWO].y = 452;
            avatar[PLAYER_TWO].currentFrame = 0;
            avatar[PLAYER_TWO].scale = 1.0;
            avatar[PLAYER_TWO].rotation = 0.0;
            avatar[PLAYER_TWO].width = AVATAR_WIDTH;
            avatar[PLAYER_TWO].height = AVATAR_HEIGHT;
            avatar[PLAYER_TWO].timeSinceLastFrame = 0.0;
            avatar[PLAYER_TWO].type = AVATAR_IDLE;

            // Recomputed on every reset because the ready screen calls ResetGame after new songs
            // are loaded; equal lengths select the second song.
            if (jukebox.audioObject.TotalTime() >= jukebox.audioObject2.TotalTime()) shorterSong = 1;
            else shorterSong = 0;

            // The station starts at the left edge on its arc's baseline, y = 366.
            stationX = 0;
            stationY = 366.0;

            //places the trick avatars in random places on the screen
            ss1X = RandomClass.Next(0, 800);
            // Next(0, 800) and Next(0, 600) return 0–799 and 0–599, so each ship starts somewhere
            // inside the layout.
            ss1Y = RandomClass.Next(0, 600);
            ss2X = RandomClass.Next(0, 800);
            ss2Y = RandomClass.Next(0, 600);
            ss3X = RandomClass.Next(0, 800);
            ss3Y = RandomClass.Next(0, 600);

            //gives them a random direction to start moving in
            ss1Direc = RandomClass.Next(360) * Math.PI/180.0;
            // Whole degrees 0–359 are converted to radians, the unit taken by Math.Cos, Math.Sin
            // and the sprite rotation in Draw.
            ss2Direc = RandomClass.Next(360) * Math.PI/180.0;
            ss3Direc = RandomClass.Next(360) * Math.PI/180.0;
        }

        /// <summary>
        /// Enters the load screen with both players unconfirmed and not ready. The file lists,
        /// highlighted entries and current folders are left as they were, so each browser reopens
        /// where its player left it.
        /// </summary>
        private void LoadFile()
        {
            //switches to the load file game mode
            gameMode = LOAD_FILE;

            //resets the players' selections to nothing chosen
            fileSelected[PLAYER_ONE] = false;
            fileSelected[PLAYER_TWO] = false;
            turnedRed[PLAYER_ONE] = false;
            turnedRed[PLAYER_TWO] = false;
            playerIsReady[PLAYER_ONE] = false;
            playerIsReady[PLAYER_TWO] = false;
        }

        //loads graphics and sound for all states of the game
        public void LoadGraphicsContent(GraphicsDevice device)
        {
            //gets the executing assembly so we can get the graphics
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();

            //loads graphics for the start screen
            gui_SS_baseTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Startscreen.start_screen_base.png"));
            gui_SS_playNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Startscreen.battle_normal.png"));
            gui_SS_playHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Startscreen.battle_highlight.png"));
            gui_SS_helpNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Startscreen.how_to_normal.png"));
            gui_SS_helpHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Startscreen.how_to_highlight.png"));
            gui_SS_creditsNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Startscreen.credits_normal.png"));
            gui_SS_creditsHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Startscreen.credits_highlight.png"));
            gui_SS_exitNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Startscreen.exit_normal.png"));
            gui_SS_exitHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Startscreen.exit_highlight.png"));

            //loads graphics for the ready screen
            gui_RS_baseTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Readyscreen.ready_base.png"));
            gui_RS_player1Texture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Readyscreen.p1_ready.png"));
            gui_RS_player2Texture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Readyscreen.p2_ready.png"));

            //loads graphics for the "are you sure?" section of the exit confirmation:
            gui_PS_youSureTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Yousure.you_sure_base.png"));
            gui_PS_noNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Yousure.no_normal.png"));
            gui_PS_noHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Yousure.no_highlight.png"));
            gui_PS_yesNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Yousure.yes_normal.png"));
            gui_PS_yesHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Yousure.yes_highlight.png"));

            //loads graphics for the pause screen
            gui_PS_baseTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Pausescreen.pause_base.png"));
            gui_PS_resumeNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Pausescreen.resume_normal.png"));
            gui_PS_resumeHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Pausescreen.resume_highlight.png"));
            gui_PS_instructionsNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Pausescreen.how_to_normal.png"));
            gui_PS_instructionsHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Pausescreen.how_to_highlight.png"));
            gui_PS_loadNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Pausescreen.load_normal.png"));
            gui_PS_loadHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Pausescreen.load_highlight.png"));
            gui_PS_exitNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Pausescreen.exit_normal.png"));
            gui_PS_exitHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Pausescreen.exit_highlight.png"));

            //loads graphics for the end screen
            gui_ES_baseTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Finalscore.score_screen_base.png"));
            gui_ES_playNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Finalscore.load_new_normal.png"));
            gui_ES_playHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Finalscore.load_new_highlight.png"));
            gui_ES_exitNormalTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Finalscore.return_normal.png"));
            gui_ES_exitHighlightTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Finalscore.return_highlight.png"));
            gui_ES_p1Texture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Finalscore.P1.png"));
            gui_ES_p2Texture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Finalscore.P2.png"));

            //loads graphics for the load file screen
            gui_LS_baseTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Loadscreen.load_song.png"));
            gui_LS_loadingTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Loadscreen.loading.png"));

            //loads graphics for the help screens
            gui_HS_helpFromTitleTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Instructions.instructions_from_title.png"));
            gui_HS_helpFromPauseTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Instructions.instructions_from_pause.png"));

            //loads graphics for the credits screen
            gui_CS_creditTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.Credits.credits.png"));

            //loads graphics for the audio slider
            sliderBaseTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.slider_base.png"));
            sliderTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.GUI.slider.png"));

            //loads the graphics for the numbers at the end of the game
            scoreTexture = new Texture2D[SCORE_FRAMES];
            for (int i = 0; i < SCORE_FRAMES; i++)
            {
                scoreTexture[i] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.font." + i + ".png"));
            }
            percentTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.font.percent.png"));

            

            //loads graphics for the avatars
            avatarTexture[0, 0] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Avatar.blue_robot_idle1.png"));
            // One row per player, one column per frame: idle1, idle2, shoot, hit, matching the
            // avatar state values.
            avatarTexture[0, 1] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Avatar.blue_robot_idle2.png"));
            avatarTexture[0, 2] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Avatar.blue_robot_shoot.png"));
            avatarTexture[0, 3] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Avatar.blue_robot_hit.png"));
            avatarTexture[1, 0] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Avatar.brown_robot_idle1.png"));
            avatarTexture[1, 1] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Avatar.brown_robot_idle2.png"));
            avatarTexture[1, 2] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Avatar.brown_robot_shoot.png"));
            avatarTexture[1, 3] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Avatar.brown_robot_hit.png"));

            //loads graphics for the various bombs you'll see floating around
            orbTexture[BLUE_0] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.blue_orb1.png"));
            // Each orb goes into the slot named by its type constant, so an ammo or bomb type can
            // index orbTexture directly.
            orbTexture[YELLOW_0] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.yellow_orb1.png"));
            orbTexture[GREEN_0] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.green_orb1.png"));
            orbTexture[RED_0] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.red_orb1.png"));
            orbTexture[BLUE_1] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.blue_orb2.png"));
            orbTexture[YELLOW_1] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.yellow_orb2.png"));
            orbTexture[GREEN_1] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.green_orb2.png"));
            orbTexture[RED_1] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.red_orb2.png"));
            orbTexture[BLUE_2] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.blue_orb3.png"));
            orbTexture[YELLOW_2] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.yellow_orb3.png"));
            orbTexture[GREEN_2] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.green_orb3.png"));
            orbTexture[RED_2] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.red_orb3.png"));
            orbTexture[BLUE_0_PLAIN] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.blue_orb1_plain.png"));
            orbTexture[YELLOW_0_PLAIN] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.yellow_orb1_plain.png"));
            orbTexture[GREEN_0_PLAIN] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.green_orb1_plain.png"));
            orbTexture[RED_0_PLAIN] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.red_orb1_plain.png"));
            orbTexture[BLUE_1_PLAIN] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.blue_orb2_plain.png"));
            orbTexture[YELLOW_1_PLAIN] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.yellow_orb2_plain.png"));
            orbTexture[GREEN_1_PLAIN] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.green_orb2_plain.png"));
            orbTexture[RED_1_PLAIN] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.red_orb2_plain.png"));
            orbTexture[BLUE_2_PLAIN] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.blue_orb3_plain.png"));
            orbTexture[YELLOW_2_PLAIN] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.yellow_orb3_plain.png"));
            orbTexture[GREEN_2_PLAIN] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.green_orb3_plain.png"));
            orbTexture[RED_2_PLAIN] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.red_orb3_plain.png"));

            //loads graphic for the various explosions
            bigBombTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.mega_bomb.png"));
            // Eight explosion frames per colour fill slots 24–55 at 24 + 4 × frame + colour; e.g.
            // the fourth green frame (file number 4) lands in 24 + 12 + 2 = 38. UpdateFlyingAmmo
            // steps a bomb's type by 4 to advance one frame and frees it at 56.
            for (int i = 0; i < 8; i++)
            {
                orbTexture[24 + 4 * i] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.blue_orb_explosion" + (i + 1) + ".png"));
                orbTexture[25 + 4 * i] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.yellow_orb_explosion" + (i + 1) + ".png"));
                orbTexture[26 + 4 * i] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.green_orb_explosion" + (i + 1) + ".png"));
                orbTexture[27 + 4 * i] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Orbs.red_orb_explosion" + (i + 1) + ".png"));
            }

            //loads graphics for the background panoramas
            planetTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Backgrounds.planet_stars_background.png"));
            platformTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Backgrounds.platform_backtubes.png"));
            tubeTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Backgrounds.front_tubes.png"));
            spaceStationTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Backgrounds.spacestation.png"));
            spaceship1Texture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Backgrounds.tiny_spaceship1.png"));
            spaceship2Texture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Backgrounds.tiny_spaceship2.png"));
            spaceship3Texture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Backgrounds.tiny_spaceship3.png"));

            //loads graphics for the score feedback
            feedbackTexture[0] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Backgrounds.yellow_feedback.png"));
            // The order yellow, red, green, blue, all must match the feedbackColor values set when
            // bombs are fired: Y sets 0, B 1, A 2, X 3 and the big bomb 4.
            feedbackTexture[1] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Backgrounds.red_feedback.png"));
            feedbackTexture[2] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Backgrounds.green_feedback.png"));
            feedbackTexture[3] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Backgrounds.blue_feedback.png"));
            feedbackTexture[4] = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.Jukebots.Backgrounds.all_feedback.png"));

            //initializes the sprite batch to be used to render graphics
            spriteBatch = new SpriteBatch(device);
        }

        //updates game logic
        public void Update(GameTime gameTime)
        {
            // Frame time in seconds. It drives the menu timers, song playback, ammo, bombs and
            // avatars, while ship movement and balance decay advance per call instead.
            double elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            double totalScore;

            // Checked before the mode dispatch, so a finished song ends the match in the same
            // frame. Both songs pause, the end screen's input lock starts at SCROLL_PAUSE seconds,
            // and each score becomes its rounded share of the total.
            if (gameMode == GAME_PLAY && (jukebox.audioObject.SongIsOver() || jukebox.audioObject2.SongIsOver()))
            {
                jukebox.audioObject.PauseSong();
                jukebox.audioObject2.PauseSong();
                timeSinceLastScroll[0] = SCROLL_PAUSE;
                gameMode = END_SCREEN;

                // Every play frame adds 1 + b to one score and 1 − b to the other, so the total
                // grows by exactly 2 per frame and equals twice the number of play frames.
                totalScore = score[PLAYER_ONE] + score[PLAYER_TWO];

                // Example: 3000 and 1000 give 75 and 25. Math.Round rounds halves to even, so
                // shares of 50.5 and 49.5 both show as 50.
                score[PLAYER_ONE] = Math.Round(score[PLAYER_ONE] * 100f / totalScore);
                score[PLAYER_TWO] = Math.Round(score[PLAYER_TWO] * 100f / totalScore);
            }

            //direct Update code here
            if (gameMode == START_SCREEN)
            {
                //updates the start selection
                timeSinceLastScroll[0] += elapsedSeconds;

                // While the exit dialog is up, the stick only chooses the answer: past 0.75 upward
                // highlights Yes (drawn above No) and past 0.75 downward highlights No. No repeat
                // delay applies because the choice is absolute rather than a step.
                if (exitSelection != EXIT_HIDE)
                {
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.75 || InputManager.ControllerLeftStick(PlayerIndex.Two).Y > 0.75)
                        exitSelection = EXIT_YES;
                    else if (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.75 || InputManager.ControllerLeftStick(PlayerIndex.Two).Y < -0.75)
                        exitSelection = EXIT_NO;
                }
                else
                {
                    // A menu step needs the stick past 0.75 and 0.2 s since the last step; down
                    // moves to the next item and stops at Exit, up stops at Play. Either
                    // controller can drive the menu.
                    if ((timeSinceLastScroll[0] >= scrollLimitOuter) && (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.75 || InputManager.ControllerLeftStick(PlayerIndex.Two).Y < -0.75) && (startSelection + 1 < NUM_START_SELECTIONS))
                    {
                        timeSinceLastScroll[0] = 0.0;
                        startSelection++;
                    }
                    else if ((timeSinceLastScroll[0] >= scrollLimitOuter) && (InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.75 || InputManager.ControllerLeftStick(PlayerIndex.Two).Y > 0.75) && (startSelection > 0))
                    {
                        timeSinceLastScroll[0] = 0.0;
                        startSelection--;
                    }
                }

                //if a player selects
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false) || InputManager.ControllerABtnDown(PlayerIndex.Two, false))
                {
                    // The dialog answer is checked before the menu item, so A inside the dialog
                    // never triggers the highlighted menu entry.
                    if (exitSelection == EXIT_NO) //we're hiding the exit screen
                    {
                        exitSelection = EXIT_HIDE;
                    }
                    else if (exitSelection == EXIT_YES) //we're at the start screen
                    {
                        // Resets the menu and hands control to the launcher's Reset.
                        startSelection = START_PLAY;
                        exitSelection = EXIT_HIDE;
                        jukebox.Reset();
                    }
                    else if (startSelection == START_PLAY) //player has chosen to play
                    {
                        LoadFile();
                    }
                    else if (startSelection == START_HELP) //player has chosen to visit the help screen
                    {
                        gameMode = HELP_SCREEN;
                        // Remembered so the help screen returns here and shows the title-screen
                        // variant.
                        lastMode = START_SCREEN;
                    }
                    else if (startSelection == START_CREDITS) //player has chosen to visit the credit screen
                    {
                        gameMode = CREDIT_SCREEN;
                    }
                    else if (startSelection == START_EXIT) //player has chosen to exit the game
                    {
                        // Opens the confirmation with No highlighted, so a second A press only
                        // closes it again.
                        exitSelection = EXIT_NO;
                    } 
                }
            }
            else if (gameMode == LOAD_FILE)
            {
                // Each player's repeat timer runs separately, so both players can browse at the
                // same time.
                timeSinceLastScroll[0] += elapsedSeconds;
                timeSinceLastScroll[1] += elapsedSeconds;

                // Both confirmations have been painted red by Draw, which also showed the loading
                // overlay, so the songs load now. Each is paused right after loading so the two
                // start together when the ready screen unpauses them.
                if (turnedRed[0] && turnedRed[1])
                {
                    jukebox.audioObject.PlayFile(fileList1[currentFile[0]], true, 4, 3);
                    jukebox.audioObject.PauseSong();

                    jukebox.audioObject2.PlayFile(fileList2[currentFile[1]], true, 4, 3);
                    jukebox.audioObject2.PauseSong();

                    gameMode = GAME_START;
                }

                //we're focused on confirming file
                if (fileSelected[PLAYER_ONE])
                {
                    //make sure they player wants to load this file
                    if (InputManager.ControllerBBtnDown(PlayerIndex.One, false))
                    {
                        // B withdraws the confirmation; clearing turnedRed means Draw must paint
                        // the entry red again before loading can start.
                        fileSelected[PLAYER_ONE] = false;
                        turnedRed[PLAYER_ONE] = false;
                    }
                }
                else //we're moving through our selections in the load menu:
                {
                    //back to the game
                    if (InputManager.ControllerYBtnDown(PlayerIndex.One, false))
                    {
                        // Y leaves the load screen for the start screen and rewinds every marquee
                        // for both players.
                        gameMode = START_SCREEN;

                        folderScrollPauseTimer[PLAYER_ONE] = SCROLL_PAUSE;
                        folderScrollOffset[PLAYER_ONE] = 0;
                        folderScrolling[PLAYER_ONE] = SCROLL_LEFT;

                        folderScrollPauseTimer[PLAYER_TWO] = SCROLL_PAUSE;
                        folderScrollOffset[PLAYER_TWO] = 0;
                        folderScrolling[PLAYER_TWO] = SCROLL_LEFT;

                        for (int i = 0; i < fileList1.Length; i++)
                        {
                            fileScrollPauseTimerP1[i] = SCROLL_PAUSE;
                            fileScrollOffsetP1[i] = 0;
                            fileScrollingP1[i] = SCROLL_LEFT;
                        }

                        for (int i = 0; i < fileList2.Length; i++)
                        {
                            fileScrollPauseTimerP2[i] = SCROLL_PAUSE;
                            fileScrollOffsetP2[i] = 0;
                            fileScrollingP2[i] = SCROLL_LEFT;
                        }

                        // Returning here skips player two's input for this frame.
                        return;
                    }

                    // Left shoulder jumps back by initial letter, at most once per 0.8 s. Each
                    // pass below walks back over a run of entries sharing a first letter; two
                    // passes cross the current run and then the previous one, and the final
                    // increment lands on the first entry of that previous run. Example with apple,
                    // avocado, banana, berry, cherry: from berry, pass one stops on avocado and
                    // pass two on −1, so the result is apple. From apple both passes end at −1 and
                    // the result stays 0.
                    if ((InputManager.ControllerLeftShoulderBtnDown(PlayerIndex.One)) && (timeSinceLastScroll[0] > scrollLimitInner) && (fileList1.Length > 0))
                    {
                        //this double loop is so we're guaranteed to sort to the end of the folder. 
                        //Some files may not include valid ID3 headers, so we have to do this twice
                        //to stay efficient.

                        for (int i = 0; i < 2; i++)
                        {
                            // Only happens after the first pass walked off the front of the list;
                            // the second pass then starts from entry 0.
                            if (currentFile[0] == -1)
                                currentFile[0]++;

                            // Names are compared from just after the last directory separator. A
                            // path ending in a separator, such as a drive root, leaves nothing
                            // after it, so start falls back to 0.
                            int start = fileList1[currentFile[0]].LastIndexOf(Path.DirectorySeparatorChar) + 1;
                            if (start >= fileList1[currentFile[0]].Length)
                                start = 0;
                            // Case-insensitive first letter of the name, the key that defines a
                            // run.
                            string currentChar = fileList1[currentFile[0]].Substring(start, 1).ToLower();

                            // The index may reach −1; start is only recomputed for valid indices.
                            while (currentFile[0] >= 0 && fileList1[currentFile[0]].Substring(start, 1).ToLower().CompareTo(currentChar) == 0)
                            {
                                currentFile[0]--;
                                if (currentFile[0] >= 0)
                                {
                                    start = fileList1[currentFile[0]].LastIndexOf(Path.DirectorySeparatorChar) + 1;
                                    if (start >= fileList1[currentFile[0]].Length)
                                        start = 0;
                                }
                            }
                        }

                        // Steps from the entry before the run onto the run's first entry.
                        currentFile[0]++;

                        timeSinceLastScroll[0] = 0.0;

                    }
                    else if ((InputManager.ControllerRightShoulderBtnDown(PlayerIndex.One)) && (timeSinceLastScroll[0] > scrollLimitInner) && (fileList1.Length > 0))
                    {
                        int start = fileList1[currentFile[0]].LastIndexOf(Path.DirectorySeparatorChar) + 1;
                        if (start >= fileList1[currentFile[0]].Length)
                            start = 0;
                        string currentChar = fileList1[currentFile[0]].Substring(start, 1).ToLower();

                        while (currentFile[0] < fileList1.Length && fileList1[currentFile[0]].Substring(start, 1).ToLower().CompareTo(currentChar) == 0)
                        {
                            currentFile[0]++;
                            if (currentFile[0] < fileList1.Length)
                            {
                                start = fileList1[currentFile[0]].LastIndexOf(Path.DirectorySeparatorChar) + 1;
                                if (start >= fileList1[currentFile[0]].Length)
                                    start = 0;
                            }
                        }

                        // Clamp for when the last run reached the end of the list.
                        if (currentFile[0] == fileList1.Length)
                            currentFile[0]--;

                        timeSinceLastScroll[0] = 0.0;
                    }

                    //"A" Button: Open Item
                    if (InputManager.ControllerABtnDown(PlayerIndex.One, false) && (fileList1.Length > 0))
                    {
                        // A on a folder opens it, A on an entry ending in .mp3 (in any case)
                        // confirms it, and anything else is ignored. The length check just before
                        // keeps an empty list from being indexed.
                        if (Directory.Exists(fileList1[currentFile[0]]))
                        {
                            currentDirectory[0] = fileList1[currentFile[0]];
                            folderScrollPauseTimer[0] = SCROLL_PAUSE;
                            folderScrollOffset[0] = 0;
                            folderScrolling[0] = SCROLL_LEFT;

                            // Subfolders whose files cannot be listed are removed. When GetFiles
                            // throws, that folder is cut out by copying the rest into a
                            // one-shorter array, and i is not advanced, so the folder that slid
                            // into slot i is tested next. Example: with a, b, c and b failing, the
                            // list becomes a, c, and c is tested at index 1.
                            string[] tempFolders = Directory.GetDirectories(currentDirectory[0]);
                            
                            for (int i = 0; i < tempFolders.Length; )
                            {
                                try
                                {
                                    String[] tempFiles = Directory.GetFiles(tempFolders[i]);
                                    i++;
                                }
                                catch (Exception e)
                                {
                                    string[] tempFolder = new string[tempFolders.Length - 1];

                                    for (int j = 0; j < i; j++)
                                        tempFolder[j] = tempFolders[j];

                                    for (int j = i + 1; j < tempFolders.Length; j++)
                                        tempFolder[j - 1] = tempFolders[j];

                                    tempFolders = new string[tempFolder.Length];
                                    tempFolder.CopyTo(tempFolders, 0);
                                }
                            }

                            // Selection sort on lowercased full paths; because every entry shares
                            // the parent path, this orders the folders by name.
                            for (int i = 0; i < tempFolders.Length; i++)
                            {
                                int j, local = i;
                                string temp;
                                for (j = i + 1; j < tempFolders.Length; j++)
                                    if (tempFolders[j].ToLower().CompareTo(tempFolders[local].ToLower())<0)
                                        local = j;
                                temp = tempFolders[local];
                                tempFolders[local] = tempFolders[i];
                                tempFolders[i] = temp;
                            }

                            // Only files matching *.mp3 are listed, sorted the same way.
                            String[] tempMusic = Directory.GetFiles(currentDirectory[0], "*.mp3");

                            for (int i = 0; i < tempMusic.Length; i++)
                            {
                                int j, local = i;
                                string temp;
                                for (j = i + 1; j < tempMusic.Length; j++)
                                    if (tempMusic[j].ToLower().CompareTo(tempMusic[local].ToLower()) < 0)
                                        local = j;
                                temp = tempMusic[local];
                                tempMusic[local] = tempMusic[i];
                                tempMusic[i] = temp;
                            }

                            // Folders come first, then music, so letter jumps treat the two blocks
                            // as separate sequences of runs.
                            fileList1 = new string[tempFolders.Length + tempMusic.Length];

                            tempFolders.CopyTo(fileList1, 0);
                            tempMusic.CopyTo(fileList1, tempFolders.Length);

                            // Marquee arrays are rebuilt to the new length so they stay
                            // index-aligned with fileList1.
                            fileScrollPauseTimerP1 = new double[fileList1.Length];
                            fileScrollOffsetP1 = new double[fileList1.Length];
                            fileScrollingP1 = new int[fileList1.Length];

                            for (int i = 0; i < fileList1.Length; i++)
                            {
                                fileScrollPauseTimerP1[i] = SCROLL_PAUSE;
                                fileScrollOffsetP1[i] = 0;
                                fileScrollingP1[i] = SCROLL_LEFT;
                            }

                            // The highlight starts at the top of the new folder.
                            currentFile[0] = 0;
                        }
                        else if (fileList1[currentFile[0]].ToLower().EndsWith(".mp3"))
                        {
                            fileSelected[PLAYER_ONE] = true;
                        }
                    }

                    //"B" button: Move back a folder
                    if (InputManager.ControllerBBtnDown(PlayerIndex.One, false))
                    {
                        // B climbs one level. If the folder has a parent, the parent is listed and
                        // the folder just left is highlighted again. At a drive root, or when
                        // already at the drive list (null folder), the drive list is shown.
                        if (currentDirectory[0] != null && Directory.GetParent(currentDirectory[0]) != null)
                        {
                            // Kept to find and highlight again the folder being left.
                            String temp = currentDirectory[0];
                            currentDirectory[0] = Directory.GetParent(currentDirectory[0]).FullName;
                            folderScrollPauseTimer[0] = SCROLL_PAUSE;
                            folderScrollOffset[0] = 0;
                            folderScrolling[0] = SCROLL_LEFT;

                            string[] tempFolders = Directory.GetDirectories(currentDirectory[0]);

                            for (int i = 0; i < tempFolders.Length; )
                            {
                                try
                                {
                                    String[] tempFiles = Directory.GetFiles(tempFolders[i]);
                                    i++;
                                }
                                catch (Exception e)
                                {
                                    string[] tempFolder = new string[tempFolders.Length - 1];

                                    for (int j = 0; j < i; j++)
                                        tempFolder[j] = tempFolders[j];

                                    for (int j = i + 1; j < tempFolders.Length; j++)
                                        tempFolder[j - 1] = tempFolders[j];

                                    tempFolders = new string[tempFolder.Length];
                                    tempFolder.CopyTo(tempFolders, 0);
                                }
                            }

                            for (int i = 0; i < tempFolders.Length; i++)
                            {
                                int j, local = i;
                                string temp2;
                                for (j = i + 1; j < tempFolders.Length; j++)
                                    if (tempFolders[j].ToLower().CompareTo(tempFolders[local].ToLower()) < 0)
                                        local = j;
                                temp2 = tempFolders[local];
                                tempFolders[local] = tempFolders[i];
                                tempFolders[i] = temp2;
                            }

                            String[] tempMusic = Directory.GetFiles(currentDirectory[0], "*.mp3");

                            for (int i = 0; i < tempMusic.Length; i++)
                            {
                                int j, local = i;
                                string temp2;
                                for (j = i + 1; j < tempMusic.Length; j++)
                                    if (tempMusic[j].ToLower().CompareTo(tempMusic[local].ToLower()) < 0)
                                        local = j;
                                temp2 = tempMusic[local];
                                tempMusic[local] = tempMusic[i];
                                tempMusic[i] = temp2;
                            }

                            fileList1 = new string[tempFolders.Length + tempMusic.Length];

                            tempFolders.CopyTo(fileList1, 0);
                            tempMusic.CopyTo(fileList1, tempFolders.Length);

                            fileScrollPauseTimerP1 = new double[fileList1.Length];
                            fileScrollOffsetP1 = new double[fileList1.Length];
                            fileScrollingP1 = new int[fileList1.Length];

                            for (int i = 0; i < fileList1.Length; i++)
                            {
                                fileScrollPauseTimerP1[i] = SCROLL_PAUSE;
                                fileScrollOffsetP1[i] = 0;
                                fileScrollingP1[i] = SCROLL_LEFT;
                            }

                            currentFile[0] = 0;

                            // Matching is by exact string; if no entry equals the old folder path,
                            // the highlight stays on entry 0.
                            for (int i = 0; i < fileList1.Length; i++)
                                if (fileList1[i] == temp)
                                    currentFile[0] = i;
                        }
                        else
                        {
                            // Back at the drive list, a null folder hides the caption in Draw and
                            // makes the rows show full root paths.
                            fileList1 = Directory.GetLogicalDrives();
                            currentDirectory[0] = null;
                            currentFile[0] = 0;

                            folderScrollPauseTimer[0] = SCROLL_PAUSE;
                            folderScrollOffset[0] = 0;
                            folderScrolling[0] = SCROLL_LEFT;

                            fileScrollPauseTimerP1 = new double[fileList1.Length];
                            fileScrollOffsetP1 = new double[fileList1.Length];
                            fileScrollingP1 = new int[fileList1.Length];

                            for (int i = 0; i < fileList1.Length; i++)
                            {
                                fileScrollPauseTimerP1[i] = SCROLL_PAUSE;
                                fileScrollOffsetP1[i] = 0;
                                fileScrollingP1[i] = SCROLL_LEFT;
                            }
                        }
                    }

                    //Left stick ups and downs: Highlight items above and below
                    if ((InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.8 && timeSinceLastScroll[0] > scrollLimitOuter) || (InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.4 && timeSinceLastScroll[0] > scrollLimitInner))
                    {
                        // Stick up moves the highlight one row: a hard push repeats every 0.2 s, a
                        // gentle one every 0.8 s. The newly highlighted row's marquee is rewound
                        // and paused, and the timer is reset even when already on the top row.
                        if (currentFile[0] > 0)
                        {
                            currentFile[0]--;
                            fileScrollPauseTimerP1[currentFile[0]] = SCROLL_PAUSE;
                            fileScrollOffsetP1[currentFile[0]] = 0;
                        }
                        timeSinceLastScroll[0] = 0;
                    }
                    if ((InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.8 && timeSinceLastScroll[0] > scrollLimitOuter) || (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.4 && timeSinceLastScroll[0] > scrollLimitInner))
                    {
                        // Stick down works the same way, stopping at the last entry.
                        if (currentFile[0] < fileList1.Length - 1)
                        {
                            currentFile[0]++;
                            fileScrollPauseTimerP1[currentFile[0]] = SCROLL_PAUSE;
                            fileScrollOffsetP1[currentFile[0]] = 0;
                        }
                        timeSinceLastScroll[0] = 0;
                    }
                }



                //we're focused on confirming file
                if (fileSelected[PLAYER_TWO] == true)
                {

                    //make sure they player wants to load this file
                    if (InputManager.ControllerBBtnDown(PlayerIndex.Two, false))
                    {
                        // Player two's browser repeats player one's logic with PlayerIndex.Two,
                        // fileList2, currentFile[1], timeSinceLastScroll[1] and the P2 marquee
                        // arrays, so any change to one side has to be made to both. B here cancels
                        // the confirmation and clears the red flag.
                        fileSelected[PLAYER_TWO] = false;
                        turnedRed[PLAYER_TWO] = false;
                    }
                }
                else //we're moving through our selections in the load menu:
                {
                    //back to the game
                    if (InputManager.ControllerYBtnDown(PlayerIndex.Two, false))
                    {
                        // Y returns to the start screen and rewinds every marquee; here the rest
                        // of player two's input sits in the else branch instead of after a return.
                        gameMode = START_SCREEN;

                        folderScrollPauseTimer[0] = SCROLL_PAUSE;
                        folderScrollOffset[0] = 0;
                        folderScrolling[0] = SCROLL_LEFT;

                        folderScrollPauseTimer[1] = SCROLL_PAUSE;
                        folderScrollOffset[1] = 0;
                        folderScrolling[1] = SCROLL_LEFT;

                        for (int i = 0; i < fileList1.Length; i++)
                        {
                            fileScrollPauseTimerP1[i] = SCROLL_PAUSE;
                            fileScrollOffsetP1[i] = 0;
                            fileScrollingP1[i] = SCROLL_LEFT;
                        }
                        for (int i = 0; i < fileList2.Length; i++)
                        {
                            fileScrollPauseTimerP2[i] = SCROLL_PAUSE;
                            fileScrollOffsetP2[i] = 0;
                            fileScrollingP2[i] = SCROLL_LEFT;
                        }
                    }
                    else
                    {
                        // Left shoulder jumps back to the first entry of the previous first-letter
                        // run, traced the same way as for player one.
                        if ((InputManager.ControllerLeftShoulderBtnDown(PlayerIndex.Two)) && (timeSinceLastScroll[1] > scrollLimitInner) && (fileList2.Length > 0))
                        {
                            //this double loop is so we're guaranteed to sort to the end of the folder. 
                            //Some files may not include valid ID3 headers, so we have to do this twice
                            //to stay efficient.

                            for (int i = 0; i < 2; i++)
                            {
                                if (currentFile[1] == -1)
                                    currentFile[1]++;

                                int start = fileList2[currentFile[1]].LastIndexOf(Path.DirectorySeparatorChar) + 1;
                                if (start >= fileList2[currentFile[1]].Length)
                                    start = 0;
                                string currentChar = fileList2[currentFile[1]].Substring(start, 1).ToLower();

                                while (currentFile[1] >= 0 && fileList2[currentFile[1]].Substring(start, 1).ToLower().CompareTo(currentChar) == 0)
                                {
                                    currentFile[1]--;
                                    if (currentFile[1] >= 0)
                                    {
                                        start = fileList2[currentFile[1]].LastIndexOf(Path.DirectorySeparatorChar) + 1;
                                        if (start >= fileList2[currentFile[1]].Length)
                                            start = 0;
                                    }
                                }
                            }

                            currentFile[1]++;

                            timeSinceLastScroll[1] = 0.0;

                        }
                        else if ((InputManager.ControllerRightShoulderBtnDown(PlayerIndex.Two)) && (timeSinceLastScroll[1] > scrollLimitInner) && (fileList2.Length > 0))
                        {
                            // Right shoulder jumps forward to the first entry of the next run,
                            // clamped to the last entry.
                            int start = fileList2[currentFile[1]].LastIndexOf(Path.DirectorySeparatorChar) + 1;
                            if (start >= fileList2[currentFile[1]].Length)
                                start = 0;
                            string currentChar = fileList2[currentFile[1]].Substring(start, 1).ToLower();

                            while (currentFile[1] < fileList2.Length && fileList2[currentFile[1]].Substring(start, 1).ToLower().CompareTo(currentChar) == 0)
                            {
                                currentFile[1]++;
                                if (currentFile[1] < fileList2.Length)
                                {
                                    start = fileList2[currentFile[1]].LastIndexOf(Path.DirectorySeparatorChar) + 1;
                                    if (start >= fileList2[currentFile[1]].Length)
                                        start = 0;
                                }
                            }

                            if (currentFile[1] == fileList2.Length)
                                currentFile[1]--;

                            timeSinceLastScroll[1] = 0.0;
                        }

                        //"A" Button: Open Item
                        if (InputManager.ControllerABtnDown(PlayerIndex.Two, false) && (fileList2.Length > 0))
                        {
                            // Opening a folder or confirming an .mp3 follows the same steps as for
                            // player one.
                            if (Directory.Exists(fileList2[currentFile[1]]))
                            {
                                currentDirectory[1] = fileList2[currentFile[1]];
                                folderScrollPauseTimer[1] = SCROLL_PAUSE;
                                folderScrollOffset[1] = 0;
                                folderScrolling[1] = SCROLL_LEFT;

                                string[] tempFolders = Directory.GetDirectories(currentDirectory[1]);

                                for (int i = 0; i < tempFolders.Length; )
                                {
                                    try
                                    {
                                        String[] tempFiles = Directory.GetFiles(tempFolders[i]);
                                        i++;
                                    }
                                    catch (Exception e)
                                    {
                                        string[] tempFolder = new string[tempFolders.Length - 1];

                                        for (int j = 0; j < i; j++)
                                            tempFolder[j] = tempFolders[j];

                                        for (int j = i + 1; j < tempFolders.Length; j++)
                                            tempFolder[j - 1] = tempFolders[j];

                                        tempFolders = new string[tempFolder.Length];
                                        tempFolder.CopyTo(tempFolders, 0);
                                    }
                                }

                                for (int i = 0; i < tempFolders.Length; i++)
                                {
                                    int j, local = i;
                                    string temp;
                                    for (j = i + 1; j < tempFolders.Length; j++)
                                        if (tempFolders[j].ToLower().CompareTo(tempFolders[local].ToLower()) < 0)
                                            local = j;
                                    temp = tempFolders[local];
                                    tempFolders[local] = tempFolders[i];
                                    tempFolders[i] = temp;
                                }

                                String[] tempMusic = Directory.GetFiles(currentDirectory[1], "*.mp3");

                                for (int i = 0; i < tempMusic.Length; i++)
                                {
                                    int j, local = i;
                                    string temp;
                                    for (j = i + 1; j < tempMusic.Length; j++)
                                        if (tempMusic[j].ToLower().CompareTo(tempMusic[local].ToLower()) < 0)
                                            local = j;
                                    temp = tempMusic[local];
                                    tempMusic[local] = tempMusic[i];
                                    tempMusic[i] = temp;
                                }

                                fileList2 = new string[tempFolders.Length + tempMusic.Length];

                                tempFolders.CopyTo(fileList2, 0);
                                tempMusic.CopyTo(fileList2, tempFolders.Length);

                                // Player two's marquee arrays are resized to fileList2 here; they
                                // must never lag behind the list, since Draw and the stick code
                                // index them by list position.
                                fileScrollPauseTimerP2 = new double[fileList2.Length];
                                fileScrollOffsetP2 = new double[fileList2.Length];
                                fileScrollingP2 = new int[fileList2.Length];

                                for (int i = 0; i < fileList2.Length; i++)
                                {
                                    fileScrollPauseTimerP2[i] = SCROLL_PAUSE;
                                    fileScrollOffsetP2[i] = 0;
                                    fileScrollingP2[i] = SCROLL_LEFT;
                                }

                                currentFile[1] = 0;
                            }
                            else if (fileList2[currentFile[1]].ToLower().EndsWith(".mp3"))
                            {
                                fileSelected[PLAYER_TWO] = true;
                            }
                        }

                        //"B" button: Move back a folder
                        if (InputManager.ControllerBBtnDown(PlayerIndex.Two, false))
                        {
                            // Climbing a level highlights the folder left behind again, or falls
                            // back to the drive list.
                            if (currentDirectory[1] != null && Directory.GetParent(currentDirectory[1]) != null)
                            {
                                String temp = currentDirectory[1];
                                currentDirectory[1] = Directory.GetParent(currentDirectory[1]).FullName;
                                folderScrollPauseTimer[1] = SCROLL_PAUSE;
                                folderScrollOffset[1] = 0;
                                folderScrolling[1] = SCROLL_LEFT;

                                string[] tempFolders = Directory.GetDirectories(currentDirectory[1]);

                                for (int i = 0; i < tempFolders.Length; )
                                {
                                    try
                                    {
                                        String[] tempFiles = Directory.GetFiles(tempFolders[i]);
                                        i++;
                                    }
                                    catch (Exception e)
                                    {
                                        string[] tempFolder = new string[tempFolders.Length - 1];

                                        for (int j = 0; j < i; j++)
                                            tempFolder[j] = tempFolders[j];

                                        for (int j = i + 1; j < tempFolders.Length; j++)
                                            tempFolder[j - 1] = tempFolders[j];

                                        tempFolders = new string[tempFolder.Length];
                                        tempFolder.CopyTo(tempFolders, 0);
                                    }
                                }

                                for (int i = 0; i < tempFolders.Length; i++)
                                {
                                    int j, local = i;
                                    string temp2;
                                    for (j = i + 1; j < tempFolders.Length; j++)
                                        if (tempFolders[j].ToLower().CompareTo(tempFolders[local].ToLower()) < 0)
                                            local = j;
                                    temp2 = tempFolders[local];
                                    tempFolders[local] = tempFolders[i];
                                    tempFolders[i] = temp2;
                                }

                                String[] tempMusic = Directory.GetFiles(currentDirectory[1], "*.mp3");

                                for (int i = 0; i < tempMusic.Length; i++)
                                {
                                    int j, local = i;
                                    string temp2;
                                    for (j = i + 1; j < tempMusic.Length; j++)
                                        if (tempMusic[j].ToLower().CompareTo(tempMusic[local].ToLower()) < 0)
                                            local = j;
                                    temp2 = tempMusic[local];
                                    tempMusic[local] = tempMusic[i];
                                    tempMusic[i] = temp2;
                                }

                                fileList2 = new string[tempFolders.Length + tempMusic.Length];

                                tempFolders.CopyTo(fileList2, 0);
                                tempMusic.CopyTo(fileList2, tempFolders.Length);

                                fileScrollPauseTimerP2 = new double[fileList2.Length];
                                fileScrollOffsetP2 = new double[fileList2.Length];
                                fileScrollingP2 = new int[fileList2.Length];

                                for (int i = 0; i < fileList2.Length; i++)
                                {
                                    fileScrollPauseTimerP2[i] = SCROLL_PAUSE;
                                    fileScrollOffsetP2[i] = 0;
                                    fileScrollingP2[i] = SCROLL_LEFT;
                                }

                                currentFile[1] = 0;

                                for (int i = 0; i < fileList2.Length; i++)
                                    if (fileList2[i] == temp)
                                        currentFile[1] = i;
                            }
                            else
                            {
                                fileList2 = Directory.GetLogicalDrives();
                                currentDirectory[1] = null;
                                currentFile[1] = 0;

                                folderScrollPauseTimer[1] = SCROLL_PAUSE;
                                folderScrollOffset[1] = 0;
                                folderScrolling[1] = SCROLL_LEFT;

                                fileScrollPauseTimerP2 = new double[fileList2.Length];
                                fileScrollOffsetP2 = new double[fileList2.Length];
                                fileScrollingP2 = new int[fileList2.Length];

                                for (int i = 0; i < fileList2.Length; i++)
                                {
                                    fileScrollPauseTimerP2[i] = SCROLL_PAUSE;
                                    fileScrollOffsetP2[i] = 0;
                                    fileScrollingP2[i] = SCROLL_LEFT;
                                }
                            }
                        }

                        //Left stick ups and downs: Highlight items above and below
                        if ((InputManager.ControllerLeftStick(PlayerIndex.Two).Y > 0.8 && timeSinceLastScroll[1] > scrollLimitOuter) || (InputManager.ControllerLeftStick(PlayerIndex.Two).Y > 0.4 && timeSinceLastScroll[1] > scrollLimitInner))
                        {
                            // Stick up and down use the same hard and gentle repeat delays, on
                            // player two's own timer.
                            if (currentFile[1] > 0)
                            {
                                currentFile[1]--;
                                fileScrollPauseTimerP2[currentFile[1]] = SCROLL_PAUSE;
                                fileScrollOffsetP2[currentFile[1]] = 0;
                            }
                            timeSinceLastScroll[1] = 0;
                        }
                        if ((InputManager.ControllerLeftStick(PlayerIndex.Two).Y < -0.8 && timeSinceLastScroll[1] > scrollLimitOuter) || (InputManager.ControllerLeftStick(PlayerIndex.Two).Y < -0.4 && timeSinceLastScroll[1] > scrollLimitInner))
                        {
                            if (currentFile[1] < fileList2.Length - 1)
                            {
                                currentFile[1]++;
                                fileScrollPauseTimerP2[currentFile[1]] = SCROLL_PAUSE;
                                fileScrollOffsetP2[currentFile[1]] = 0;
                            }
                            timeSinceLastScroll[1] = 0;
                        }
                    }
                }
            }
            else if (gameMode == GAME_START)
            {
                //player 1 presses A, he's ready to play
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                    playerIsReady[PLAYER_ONE] = true;

                //player 2 presses A, he's ready to play
                if (InputManager.ControllerABtnDown(PlayerIndex.Two, false))
                    playerIsReady[PLAYER_TWO] = true;

                //both players are ready to start
                if ((playerIsReady[PLAYER_ONE] == true) && (playerIsReady[PLAYER_TWO] == true))
                {
                    // Both songs start in the same frame, and each is then advanced by the same
                    // elapsed time every play frame.
                    jukebox.audioObject.UnpauseSong();
                    jukebox.audioObject2.UnpauseSong();

                    gameMode = GAME_PLAY;
                    // ResetGame runs after the new songs were loaded, so shorterSong reflects
                    // them. It also clears the previous match's score, ammo, bombs and avatar
                    // poses and scatters the ships again.
                    ResetGame();

                    // Feedback badges left over from the previous match are hidden.
                    timeToDisplayTrickScore = 0.0;
                    timeToDisplayTrickScore2 = 0.0;
                }
            }
            else if (gameMode == GAME_PLAY)
            {
                //moves the background music forward
                jukebox.audioObject.Update(elapsedSeconds);
                jukebox.audioObject2.Update(elapsedSeconds);

                // Decay toward zero by AUDIO_DECAY per frame without overshooting: −0.001 would
                // become +0.0015 and is clamped to 0 instead.
                if (audioBalance < 0)
                {
                    audioBalance += AUDIO_DECAY;
                    if (audioBalance > 0)
                        audioBalance = 0.0;
                }
                else if (audioBalance > 0)
                {
                    audioBalance -= AUDIO_DECAY;
                    if (audioBalance < 0)
                        audioBalance = 0.0;
                }

                // Per-frame score, using the balance from before this frame's landings: at b = 0.5
                // player one gains 1.5 and player two 0.5. Since b lies in [−1, 1] here, neither
                // gain is negative.
                score[PLAYER_ONE] += 1 + audioBalance;
                score[PLAYER_TWO] += 1 - audioBalance;

                // Fraction of the shorter song played, from 0 to 1. Because the match ends as soon
                // as either song ends, the station reaches the right edge as the match ends.
                double progress;
                if (shorterSong == 0)
                    progress = jukebox.audioObject.TimeElapsed() / jukebox.audioObject.TotalTime();
                else
                    progress = jukebox.audioObject2.TimeElapsed() / jukebox.audioObject2.TotalTime();

                // x runs from 0 to 800 across the match, and y follows an arc 80 px tall above the
                // baseline 366. At progress 0 or 1, y is 366; at 0.5 it is 286; at 0.25, (2 ×
                // 0.25)² = 0.25 gives 366 − 80 × 0.75 = 306.
                stationX = 800 * progress;
                stationY = 366 - 80 * (1 - Math.Pow(Math.Abs(0.5 - progress) * 2, 2.0));

                // Ship 1 advances 4 px per frame along its heading.
                ss1X += Math.Cos(ss1Direc) * SS1_SPEED;
                ss1Y += Math.Sin(ss1Direc) * SS1_SPEED;

                // A ship that leaves the box from −150 to 950 across or −150 to 750 down respawns
                // just off an edge. Leaving sideways puts it at a random x on the top edge (y −75)
                // heading 0–179°, which is downward since y grows down, or on the bottom edge (y
                // 675) heading 180–359°, upward, so it comes back onto the screen.
                if (ss1X < -150 || 950 < ss1X)
                {
                    ss1X = RandomClass.Next(800);
                    if (RandomClass.Next(2) == 0)
                    {
                        ss1Y = -75;
                        ss1Direc = RandomClass.Next(180) * Math.PI / 180.0;
                    }
                    else
                    {
                        ss1Y = 675;
                        ss1Direc = (180 + RandomClass.Next(180)) * Math.PI / 180.0;
                    }
                }
                else if (ss1Y < -150 || 750 < ss1Y)
                {
                    // Leaving vertically puts it at a random y on the left edge (x −75) heading
                    // 270–449°, where cosine is not negative so it moves right, or on the right
                    // edge (x 875) heading 90–269°, so it moves left.
                    ss1Y = RandomClass.Next(600);
                    if (RandomClass.Next(2) == 0)
                    {
                        ss1X = -75;
                        ss1Direc = (270 + RandomClass.Next(180)) * Math.PI / 180.0;
                    }
                    else
                    {
                        ss1X = 875;
                        ss1Direc = (90 + RandomClass.Next(180)) * Math.PI / 180.0;
                    }
                }

                // Ship 2 follows the same rules at 2 px per frame.
                ss2X += Math.Cos(ss2Direc) * SS2_SPEED;
                ss2Y += Math.Sin(ss2Direc) * SS2_SPEED;

                if (ss2X < -150 || 950 < ss2X)
                {
                    ss2X = RandomClass.Next(800);
                    if (RandomClass.Next(2) == 0)
                    {
                        ss2Y = -75;
                        ss2Direc = RandomClass.Next(180) * Math.PI / 180.0;
                    }
                    else
                    {
                        ss2Y = 675;
                        ss2Direc = (180 + RandomClass.Next(180)) * Math.PI / 180.0;
                    }
                }
                else if (ss2Y < -150 || 750 < ss2Y)
                {
                    ss2Y = RandomClass.Next(600);
                    if (RandomClass.Next(2) == 0)
                    {
                        ss2X = -75;
                        ss2Direc = (270 + RandomClass.Next(180)) * Math.PI / 180.0;
                    }
                    else
                    {
                        ss2X = 875;
                        ss2Direc = (90 + RandomClass.Next(180)) * Math.PI / 180.0;
                    }
                }

                // Ship 3 follows them at 6 px per frame.
                ss3X += Math.Cos(ss3Direc) * SS3_SPEED;
                ss3Y += Math.Sin(ss3Direc) * SS3_SPEED;

                if (ss3X < -150 || 950 < ss3X)
                {
                    ss3X = RandomClass.Next(800);
                    if (RandomClass.Next(2) == 0)
                    {
                        ss3Y = -75;
                        ss3Direc = RandomClass.Next(180) * Math.PI / 180.0;
                    }
                    else
                    {
                        ss3Y = 675;
                        ss3Direc = (180 + RandomClass.Next(180)) * Math.PI / 180.0;
                    }
                }
                else if (ss3Y < -150 || 750 < ss3Y)
                {
                    ss3Y = RandomClass.Next(600);
                    if (RandomClass.Next(2) == 0)
                    {
                        ss3X = -75;
                        ss3Direc = (270 + RandomClass.Next(180)) * Math.PI / 180.0;
                    }
                    else
                    {
                        ss3X = 875;
                        ss3Direc = (90 + RandomClass.Next(180)) * Math.PI / 180.0;
                    }
                }

                // Volume and pan are set from the balance before this frame's landings, which
                // UpdateFlyingAmmo applies later, so a hit is heard from the next frame on.
                ProcessSoundInfo();

                // Badge timers count down each frame, and Draw stops showing a badge once its
                // timer is no longer positive.
                if (timeToDisplayTrickScore > 0.0)
                    timeToDisplayTrickScore -= elapsedSeconds;

                if (timeToDisplayTrickScore2 > 0.0)
                    timeToDisplayTrickScore2 -= elapsedSeconds;

                //firing player one's bombs
                if (InputManager.ControllerXBtnDown(PlayerIndex.One, false))
                {
                    // Player one's X fires the first live ammo, in array order, whose centre lies
                    // within 436.5–563.5. That is a 127 px window, which the 335 px/s fall crosses
                    // in about 0.38 s. Setting i to numAmmo ends the loop after one shot, so each
                    // button fires at most one ammo per frame, though different buttons in the
                    // same frame can each fire one.
                    double min = 436.5, max = 563.5;
                    for (int i = 0; i < numAmmo[PLAYER_ONE]; i++)
                    {
                        if (min <= ammo[PLAYER_ONE, i].baseY && ammo[PLAYER_ONE, i].baseY <= max && numInTheAir[PLAYER_ONE] < MAX_FLYING)
                        {
                            // A big bomb (type 66) releases one ring-2 plain bomb of each colour,
                            // types 20–23, from the avatar's centre. It releases as many as
                            // MAX_FLYING leaves room for and shows the all-colour badge.
                            if (ammo[PLAYER_ONE, i].type == 66)
                            {
                                for (int j = 0; j < 4 && numInTheAir[PLAYER_ONE] < MAX_FLYING; j++)
                                {
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].Copy(ref ammo[PLAYER_ONE, i]);
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].baseX = avatar[PLAYER_ONE].baseX;
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].baseY = avatar[PLAYER_ONE].baseY;
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].x = (int)avatar[PLAYER_ONE].baseX - 35;
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].y = (int)avatar[PLAYER_ONE].baseY - 35;
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].type = BLUE_2_PLAIN + j;
                                    timeToDisplayTrickScore = DISPLAY_TRICK_SCORE_TIME;
                                    feedbackColor1 = 4;

                                    numInTheAir[PLAYER_ONE]++;
                                }
                            }
                            else
                            {
                                // Any ammo can be fired with any button; the fired bomb starts at
                                // a fixed point, with its top-left 35 px up and left of the
                                // centre.
                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].Copy(ref ammo[PLAYER_ONE, i]);
                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].baseX = 101.0;
                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].baseY = 350.0;
                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].x = 66;
                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].y = 315;

                                // Adding 12 turns the falling ammo type into its plain in-flight
                                // variant, e.g. BLUE_1 (4) becomes BLUE_1_PLAIN (16).
                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].type += BLUE_0_PLAIN;
                                // When the button colour matches a ring-0 or ring-1 ammo, the bomb
                                // gains a ring (+4) and the badge for that colour shows. A matched
                                // ring-2 bomb stays at ring 2, and a mismatched bomb flies
                                // unchanged without a badge.
                                if (inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].type == BLUE_0_PLAIN || inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].type == BLUE_1_PLAIN)
                                {
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].type += 4;
                                    timeToDisplayTrickScore = DISPLAY_TRICK_SCORE_TIME;
                                    feedbackColor1 = 3;
                                }
                                numInTheAir[PLAYER_ONE]++;
                            }
                            // The shoot pose reverts in UpdateAvatar; the ammo slot is then freed
                            // by moving the last live ammo into it.
                            avatar[PLAYER_ONE].type = AVATAR_SHOOT;
                            numAmmo[PLAYER_ONE]--;
                            ammo[PLAYER_ONE, i].Copy(ref ammo[PLAYER_ONE, numAmmo[PLAYER_ONE]]);
                            i = numAmmo[PLAYER_ONE];
                        }
                    }
                }
                // Y does the same for yellow: YELLOW_0 (1) fired with Y becomes 1 + 12 + 4 = 17,
                // YELLOW_1_PLAIN, with badge 0.
                if (InputManager.ControllerYBtnDown(PlayerIndex.One, false))
                {
                    double min = 436.5, max = 563.5;
                    for (int i = 0; i < numAmmo[PLAYER_ONE]; i++)
                    {
                        if (min <= ammo[PLAYER_ONE, i].baseY && ammo[PLAYER_ONE, i].baseY <= max && numInTheAir[PLAYER_ONE] < MAX_FLYING)
                        {
                            if (ammo[PLAYER_ONE, i].type == 66)
                            {
                                for (int j = 0; j < 4 && numInTheAir[PLAYER_ONE] < MAX_FLYING; j++)
                                {
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].Copy(ref ammo[PLAYER_ONE, i]);
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].baseX = avatar[PLAYER_ONE].baseX;
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].baseY = avatar[PLAYER_ONE].baseY;
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].x = (int)avatar[PLAYER_ONE].baseX - 35;
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].y = (int)avatar[PLAYER_ONE].baseY - 35;
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].type = BLUE_2_PLAIN + j;
                                    timeToDisplayTrickScore = DISPLAY_TRICK_SCORE_TIME;
                                    feedbackColor1 = 4;

                                    numInTheAir[PLAYER_ONE]++;
                                }
                            }
                            else
                            {
                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].Copy(ref ammo[PLAYER_ONE, i]);
                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].baseX = 101.0;
                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].baseY = 350.0;
                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].x = 66;
                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].y = 315;

                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].type += BLUE_0_PLAIN;
                                if (inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].type == YELLOW_0_PLAIN || inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].type == YELLOW_1_PLAIN)
                                {
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].type += 4;
                                    timeToDisplayTrickScore = DISPLAY_TRICK_SCORE_TIME;
                                    feedbackColor1 = 0;
                                }
                                numInTheAir[PLAYER_ONE]++;
                            }
                            avatar[PLAYER_ONE].type = AVATAR_SHOOT;
                            numAmmo[PLAYER_ONE]--;
                            ammo[PLAYER_ONE, i].Copy(ref ammo[PLAYER_ONE, numAmmo[PLAYER_ONE]]);
                            i = numAmmo[PLAYER_ONE];
                        }
                    }
                }
                // A does the same for green, with badge 2.
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                {
                    double min = 436.5, max = 563.5;
                    for (int i = 0; i < numAmmo[PLAYER_ONE]; i++)
                    {
                        if (min <= ammo[PLAYER_ONE, i].baseY && ammo[PLAYER_ONE, i].baseY <= max && numInTheAir[PLAYER_ONE] < MAX_FLYING)
                        {
                            if (ammo[PLAYER_ONE, i].type == 66)
                            {
                                for (int j = 0; j < 4 && numInTheAir[PLAYER_ONE] < MAX_FLYING; j++)
                                {
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].Copy(ref ammo[PLAYER_ONE, i]);
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].baseX = avatar[PLAYER_ONE].baseX;
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].baseY = avatar[PLAYER_ONE].baseY;
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].x = (int)avatar[PLAYER_ONE].baseX - 35;
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].y = (int)avatar[PLAYER_ONE].baseY - 35;
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].type = BLUE_2_PLAIN + j;
                                    timeToDisplayTrickScore = DISPLAY_TRICK_SCORE_TIME;
                                    feedbackColor1 = 4;

                                    numInTheAir[PLAYER_ONE]++;
                                }
                            }
                            else
                            {
                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].Copy(ref ammo[PLAYER_ONE, i]);
                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].baseX = 101.0;
                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].baseY = 350.0;
                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].x = 66;
                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].y = 315;

                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].type += BLUE_0_PLAIN;
                                if (inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].type == GREEN_0_PLAIN || inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].type == GREEN_1_PLAIN)
                                {
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].type += 4;
                                    timeToDisplayTrickScore = DISPLAY_TRICK_SCORE_TIME;
                                    feedbackColor1 = 2;
                                }
                                numInTheAir[PLAYER_ONE]++;
                            }
                            avatar[PLAYER_ONE].type = AVATAR_SHOOT;
                            numAmmo[PLAYER_ONE]--;
                            ammo[PLAYER_ONE, i].Copy(ref ammo[PLAYER_ONE, numAmmo[PLAYER_ONE]]);
                            i = numAmmo[PLAYER_ONE];
                        }
                    }
                }
                // B does the same for red, with badge 1.
                if (InputManager.ControllerBBtnDown(PlayerIndex.One, false))
                {
                    double min = 436.5, max = 563.5;
                    for (int i = 0; i < numAmmo[PLAYER_ONE]; i++)
                    {
                        if (min <= ammo[PLAYER_ONE, i].baseY && ammo[PLAYER_ONE, i].baseY <= max && numInTheAir[PLAYER_ONE] < MAX_FLYING)
                        {
                            if (ammo[PLAYER_ONE, i].type == 66)
                            {
                                for (int j = 0; j < 4 && numInTheAir[PLAYER_ONE] < MAX_FLYING; j++)
                                {
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].Copy(ref ammo[PLAYER_ONE, i]);
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].baseX = avatar[PLAYER_ONE].baseX;
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].baseY = avatar[PLAYER_ONE].baseY;
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].x = (int)avatar[PLAYER_ONE].baseX - 35;
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].y = (int)avatar[PLAYER_ONE].baseY - 35;
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].type = BLUE_2_PLAIN + j;
                                    timeToDisplayTrickScore = DISPLAY_TRICK_SCORE_TIME;
                                    feedbackColor1 = 4;

                                    numInTheAir[PLAYER_ONE]++;
                                }
                            }
                            else
                            {
                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].Copy(ref ammo[PLAYER_ONE, i]);
                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].baseX = 101.0;
                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].baseY = 350.0;
                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].x = 66;
                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].y = 315;

                                inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].type += BLUE_0_PLAIN;
                                if (inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].type == RED_0_PLAIN || inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].type == RED_1_PLAIN)
                                {
                                    inTheAir[PLAYER_ONE, numInTheAir[PLAYER_ONE]].type += 4;
                                    timeToDisplayTrickScore = DISPLAY_TRICK_SCORE_TIME;
                                    feedbackColor1 = 1;
                                }
                                numInTheAir[PLAYER_ONE]++;
                            }
                            avatar[PLAYER_ONE].type = AVATAR_SHOOT;
                            numAmmo[PLAYER_ONE]--;
                            ammo[PLAYER_ONE, i].Copy(ref ammo[PLAYER_ONE, numAmmo[PLAYER_ONE]]);
                            i = numAmmo[PLAYER_ONE];
                        }
                    }
                }

                //firing player two's bombs
                if (InputManager.ControllerXBtnDown(PlayerIndex.Two, false))
                {
                    // Player two's four buttons mirror player one's, with the same hit window,
                    // colour matches and fixed starting point. They set timeToDisplayTrickScore2
                    // and feedbackColor2, so the badge appears on the right.
                    double min = 436.5, max = 563.5;
                    for (int i = 0; i < numAmmo[PLAYER_TWO]; i++)
                    {
                        if (min <= ammo[PLAYER_TWO, i].baseY && ammo[PLAYER_TWO, i].baseY <= max && numInTheAir[PLAYER_TWO] < MAX_FLYING)
                        {
                            if (ammo[PLAYER_TWO, i].type == 66)
                            {
                                for (int j = 0; j < 4 && numInTheAir[PLAYER_TWO] < MAX_FLYING; j++)
                                {
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].Copy(ref ammo[PLAYER_TWO, i]);
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].baseX = avatar[PLAYER_TWO].baseX;
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].baseY = avatar[PLAYER_TWO].baseY;
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].x = (int)avatar[PLAYER_TWO].baseX - 35;
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].y = (int)avatar[PLAYER_TWO].baseY - 35;
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].type = BLUE_2_PLAIN + j;
                                    timeToDisplayTrickScore2 = DISPLAY_TRICK_SCORE_TIME;
                                    feedbackColor2 = 4;

                                    numInTheAir[PLAYER_TWO]++;
                                }
                            }
                            else
                            {
                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].Copy(ref ammo[PLAYER_TWO, i]);
                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].baseX = 101.0;
                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].baseY = 350.0;
                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].x = 66;
                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].y = 315;

                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].type += BLUE_0_PLAIN;
                                if (inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].type == BLUE_0_PLAIN || inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].type == BLUE_1_PLAIN)
                                {
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].type += 4;
                                    timeToDisplayTrickScore2 = DISPLAY_TRICK_SCORE_TIME;
                                    feedbackColor2 = 3;
                                }
                                numInTheAir[PLAYER_TWO]++;
                            }
                            avatar[PLAYER_TWO].type = AVATAR_SHOOT;
                            numAmmo[PLAYER_TWO]--;
                            ammo[PLAYER_TWO, i].Copy(ref ammo[PLAYER_TWO, numAmmo[PLAYER_TWO]]);
                            i = numAmmo[PLAYER_TWO];
                        }
                    }
                }
                if (InputManager.ControllerYBtnDown(PlayerIndex.Two, false))
                {
                    double min = 436.5, max = 563.5;
                    for (int i = 0; i < numAmmo[PLAYER_TWO]; i++)
                    {
                        if (min <= ammo[PLAYER_TWO, i].baseY && ammo[PLAYER_TWO, i].baseY <= max && numInTheAir[PLAYER_TWO] < MAX_FLYING)
                        {
                            if (ammo[PLAYER_TWO, i].type == 66)
                            {
                                for (int j = 0; j < 4 && numInTheAir[PLAYER_TWO] < MAX_FLYING; j++)
                                {
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].Copy(ref ammo[PLAYER_TWO, i]);
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].baseX = avatar[PLAYER_TWO].baseX;
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].baseY = avatar[PLAYER_TWO].baseY;
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].x = (int)avatar[PLAYER_TWO].baseX - 35;
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].y = (int)avatar[PLAYER_TWO].baseY - 35;
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].type = BLUE_2_PLAIN + j;
                                    timeToDisplayTrickScore2 = DISPLAY_TRICK_SCORE_TIME;
                                    feedbackColor2 = 4;

                                    numInTheAir[PLAYER_TWO]++;
                                }
                            }
                            else
                            {
                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].Copy(ref ammo[PLAYER_TWO, i]);
                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].baseX = 101.0;
                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].baseY = 350.0;
                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].x = 66;
                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].y = 315;

                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].type += BLUE_0_PLAIN;
                                if (inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].type == YELLOW_0_PLAIN || inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].type == YELLOW_1_PLAIN)
                                {
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].type += 4;
                                    timeToDisplayTrickScore2 = DISPLAY_TRICK_SCORE_TIME;
                                    feedbackColor2 = 0;
                                }
                                numInTheAir[PLAYER_TWO]++;
                            }
                            avatar[PLAYER_TWO].type = AVATAR_SHOOT;
                            numAmmo[PLAYER_TWO]--;
                            ammo[PLAYER_TWO, i].Copy(ref ammo[PLAYER_TWO, numAmmo[PLAYER_TWO]]);
                            i = numAmmo[PLAYER_TWO];
                        }
                    }
                }
                if (InputManager.ControllerABtnDown(PlayerIndex.Two, false))
                {
                    double min = 436.5, max = 563.5;
                    for (int i = 0; i < numAmmo[PLAYER_TWO]; i++)
                    {
                        if (min <= ammo[PLAYER_TWO, i].baseY && ammo[PLAYER_TWO, i].baseY <= max && numInTheAir[PLAYER_TWO] < MAX_FLYING)
                        {
                            if (ammo[PLAYER_TWO, i].type == 66)
                            {
                                for (int j = 0; j < 4 && numInTheAir[PLAYER_TWO] < MAX_FLYING; j++)
                                {
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].Copy(ref ammo[PLAYER_TWO, i]);
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].baseX = avatar[PLAYER_TWO].baseX;
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].baseY = avatar[PLAYER_TWO].baseY;
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].x = (int)avatar[PLAYER_TWO].baseX - 35;
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].y = (int)avatar[PLAYER_TWO].baseY - 35;
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].type = BLUE_2_PLAIN + j;
                                    timeToDisplayTrickScore2 = DISPLAY_TRICK_SCORE_TIME;
                                    feedbackColor2 = 4;

                                    numInTheAir[PLAYER_TWO]++;
                                }
                            }
                            else
                            {
                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].Copy(ref ammo[PLAYER_TWO, i]);
                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].baseX = 101.0;
                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].baseY = 350.0;
                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].x = 66;
                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].y = 315;

                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].type += BLUE_0_PLAIN;
                                if (inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].type == GREEN_0_PLAIN || inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].type == GREEN_1_PLAIN)
                                {
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].type += 4;
                                    timeToDisplayTrickScore2 = DISPLAY_TRICK_SCORE_TIME;
                                    feedbackColor2 = 2;
                                }
                                numInTheAir[PLAYER_TWO]++;
                            }
                            avatar[PLAYER_TWO].type = AVATAR_SHOOT;
                            numAmmo[PLAYER_TWO]--;
                            ammo[PLAYER_TWO, i].Copy(ref ammo[PLAYER_TWO, numAmmo[PLAYER_TWO]]);
                            i = numAmmo[PLAYER_TWO];
                        }
                    }
                }
                if (InputManager.ControllerBBtnDown(PlayerIndex.Two, false))
                {
                    double min = 436.5, max = 563.5;
                    for (int i = 0; i < numAmmo[PLAYER_TWO]; i++)
                    {
                        if (min <= ammo[PLAYER_TWO, i].baseY && ammo[PLAYER_TWO, i].baseY <= max && numInTheAir[PLAYER_TWO] < MAX_FLYING)
                        {
                            if (ammo[PLAYER_TWO, i].type == 66)
                            {
                                for (int j = 0; j < 4 && numInTheAir[PLAYER_TWO] < MAX_FLYING; j++)
                                {
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].Copy(ref ammo[PLAYER_TWO, i]);
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].baseX = avatar[PLAYER_TWO].baseX;
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].baseY = avatar[PLAYER_TWO].baseY;
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].x = (int)avatar[PLAYER_TWO].baseX - 35;
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].y = (int)avatar[PLAYER_TWO].baseY - 35;
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].type = BLUE_2_PLAIN + j;
                                    timeToDisplayTrickScore2 = DISPLAY_TRICK_SCORE_TIME;
                                    feedbackColor2 = 4;

                                    numInTheAir[PLAYER_TWO]++;
                                }
                            }
                            else
                            {
                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].Copy(ref ammo[PLAYER_TWO, i]);
                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].baseX = 101.0;
                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].baseY = 350.0;
                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].x = 66;
                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].y = 315;

                                inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].type += BLUE_0_PLAIN;
                                if (inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].type == RED_0_PLAIN || inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].type == RED_1_PLAIN)
                                {
                                    inTheAir[PLAYER_TWO, numInTheAir[PLAYER_TWO]].type += 4;
                                    timeToDisplayTrickScore2 = DISPLAY_TRICK_SCORE_TIME;
                                    feedbackColor2 = 1;
                                }
                                numInTheAir[PLAYER_TWO]++;
                            }
                            avatar[PLAYER_TWO].type = AVATAR_SHOOT;
                            numAmmo[PLAYER_TWO]--;
                            ammo[PLAYER_TWO, i].Copy(ref ammo[PLAYER_TWO, numAmmo[PLAYER_TWO]]);
                            i = numAmmo[PLAYER_TWO];
                        }
                    }
                }

                // Avatars are updated first, then falling ammo moves and spawns, then flying bombs
                // move, collide and land; the landings are where audioBalance and the hit poses
                // change.
                UpdateAvatar(PLAYER_ONE, elapsedSeconds);
                UpdateAvatar(PLAYER_TWO, elapsedSeconds);

                UpdateAmmo(PLAYER_ONE, elapsedSeconds);
                UpdateAmmo(PLAYER_TWO, elapsedSeconds);

                UpdateFlyingAmmo(PLAYER_ONE, elapsedSeconds);
                UpdateFlyingAmmo(PLAYER_TWO, elapsedSeconds);

                // A ring-2 landing adds or subtracts 2.0, so the balance is clamped back into [−1,
                // 1] here, after all landings for the frame.
                if (audioBalance < -1)
                    audioBalance = -1;
                else if (audioBalance > 1)
                    audioBalance = 1;

                // Start on either controller pauses the game: both songs stop, the menu opens on
                // Resume, and the menu timer restarts so the first step waits 0.2 s.
                if (InputManager.ControllerStartBtnDown(PlayerIndex.One, false) || InputManager.ControllerStartBtnDown(PlayerIndex.Two, false))
                { 
                    gameMode = PAUSE_SCREEN;
                    pauseSelection = PAUSE_PLAY;
                    timeSinceLastScroll[PLAYER_ONE] = 0;
                    timeSinceLastScroll[PLAYER_TWO] = 0;
                    jukebox.audioObject.PauseSong();
                    jukebox.audioObject2.PauseSong();
                }
            }
            else if (gameMode == PAUSE_SCREEN)
            {
                //updates the pause selection
                timeSinceLastScroll[0] += elapsedSeconds;

                // The dialog answer is picked by the stick, which needs a push past 0.95 here
                // rather than the start screen's 0.75.
                if (exitSelection != EXIT_HIDE)
                {
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.95 || InputManager.ControllerLeftStick(PlayerIndex.Two).Y > 0.95)
                        exitSelection = EXIT_YES;
                    else if (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.95 || InputManager.ControllerLeftStick(PlayerIndex.Two).Y < -0.95)
                        exitSelection = EXIT_NO;
                }
                else
                {
                    // Menu steps need a push past 0.95 and 0.2 s since the last step.
                    if ((timeSinceLastScroll[0] >= scrollLimitOuter) && (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.95 || InputManager.ControllerLeftStick(PlayerIndex.Two).Y < -0.95))
                    {
                        pauseSelection++;
                        timeSinceLastScroll[0] = 0;
                    }
                    else if ((timeSinceLastScroll[0] >= scrollLimitOuter) && (InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.95 || InputManager.ControllerLeftStick(PlayerIndex.Two).Y > 0.95))
                    {
                        pauseSelection--;
                        timeSinceLastScroll[0] = 0;
                    }

                    // Wrap-around: stepping up from Resume gives −1 and becomes Exit, and stepping
                    // down from Exit gives 4 and becomes Resume.
                    if (pauseSelection == -1)
                        pauseSelection = PAUSE_EXIT;
                    else if (pauseSelection == NUM_PAUSE_SELECTIONS)
                        pauseSelection = PAUSE_PLAY;
                }

                //if a player selects
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false) || InputManager.ControllerABtnDown(PlayerIndex.Two, false))
                {
                    // As on the start screen, an open dialog takes precedence over the highlighted
                    // menu item.
                    if (exitSelection == EXIT_NO)
                    {
                        exitSelection = EXIT_HIDE;
                    }
                    else if (exitSelection == EXIT_YES)
                    {
                        // A confirmed exit returns to the start screen with all menus reset and
                        // calls the launcher's Reset; the songs stay paused.
                        gameMode = START_SCREEN;
                        startSelection = START_PLAY;
                        pauseSelection = PAUSE_PLAY;
                        exitSelection = EXIT_HIDE;
                        jukebox.Reset();
                    }
                    else if (pauseSelection == PAUSE_PLAY) //player has chosen to start playing again
                    {
                        gameMode = GAME_PLAY;
                        jukebox.audioObject.UnpauseSong();
                        jukebox.audioObject2.UnpauseSong();
                    }
                    else if (pauseSelection == PAUSE_HELP) //player has chosen to visit the help screen
                    {
                        gameMode = HELP_SCREEN;
                        // Help returns to the pause screen, with the songs still paused.
                        lastMode = PAUSE_SCREEN;
                    }
                    else if (pauseSelection == PAUSE_LOAD) //player has chosen to load a new file
                        LoadFile();
                    else if (pauseSelection == PAUSE_EXIT) //player has chosen to exit to start screen
                        exitSelection = EXIT_NO;
                }
                else if (InputManager.ControllerStartBtnDown(PlayerIndex.One, false) || InputManager.ControllerStartBtnDown(PlayerIndex.Two, false))
                { 
                    // Start resumes play directly, but only in a frame where A was not also read.
                    gameMode = GAME_PLAY;
                    jukebox.audioObject.UnpauseSong();
                    jukebox.audioObject2.UnpauseSong();
                }
            }
            else if (gameMode == HELP_SCREEN)
            {
                // A on either controller returns to whichever screen opened help.
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false) || InputManager.ControllerABtnDown(PlayerIndex.Two, false))
                    gameMode = lastMode;
            }
            else if (gameMode == CREDIT_SCREEN)
            {
                // Credits are only reachable from the start screen, so A always returns there.
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false) || InputManager.ControllerABtnDown(PlayerIndex.Two, false))
                {
                    gameMode = START_SCREEN;
                }
            }
            else if (gameMode == END_SCREEN)
            {
                //updates the end selection
                if (timeSinceLastScroll[0] >= 0)
                {
                    // The end screen starts with this timer at SCROLL_PAUSE and ignores input
                    // until it counts below zero, about 2 s.
                    timeSinceLastScroll[0] -= elapsedSeconds;
                }
                else
                {
                    // Up highlights the new-songs option and down the return option, each needing
                    // a push past 0.95 on either controller.
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.95 || InputManager.ControllerLeftStick(PlayerIndex.Two).Y > 0.95)
                        endSelection = END_PLAY;
                    else if (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.95 || InputManager.ControllerLeftStick(PlayerIndex.Two).Y < -0.95)
                        endSelection = END_EXIT;

                    //if a player selects
                    if (InputManager.ControllerABtnDown(PlayerIndex.One, false) || InputManager.ControllerABtnDown(PlayerIndex.Two, false))
                    {
                        // New songs reopen the load screen with both browsers where they were
                        // left; return goes to the start screen.
                        if (endSelection == END_PLAY) //player has chosen to play
                        {
                            LoadFile();
                        }
                        else if (endSelection == END_EXIT) //player has chosen to exit game
                            gameMode = START_SCREEN;
                    }
                }
            }
        }

        //draws game view
        public void Draw(GameTime gameTime)
        {

            // Each branch lays out its screen in 800×600 coordinates multiplied by the launcher's
            // widthFactor and heightFactor, and opens and closes its own sprite batch. The pause
            // overlay at the end is a separate check, so it lands on top of the frozen play scene.
            if (gameMode == START_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(gui_SS_baseTexture, new Rectangle(0, 0, (int)(800 * jukebox.widthFactor), (int)(600 * jukebox.heightFactor)), Color.White);
                // With the exit dialog up, only the base and the dialog are drawn; the menu items
                // are hidden until the dialog closes.
                if (exitSelection == EXIT_YES)
                {
                    spriteBatch.Draw(gui_PS_youSureTexture, new Rectangle((int)(230 * jukebox.widthFactor), (int)(219 * jukebox.heightFactor), (int)(340 * jukebox.widthFactor), (int)(162 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_noNormalTexture, new Rectangle((int)(355 * jukebox.widthFactor), (int)(324 * jukebox.heightFactor), (int)(76 * jukebox.widthFactor), (int)(32 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_yesHighlightTexture, new Rectangle((int)(336 * jukebox.widthFactor), (int)(272 * jukebox.heightFactor), (int)(110 * jukebox.widthFactor), (int)(40 * jukebox.heightFactor)), Color.White);
                } 
                else if (exitSelection == EXIT_NO)
                {
                    spriteBatch.Draw(gui_PS_youSureTexture, new Rectangle((int)(230 * jukebox.widthFactor), (int)(219 * jukebox.heightFactor), (int)(340 * jukebox.widthFactor), (int)(162 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_noHighlightTexture, new Rectangle((int)(355 * jukebox.widthFactor), (int)(324 * jukebox.heightFactor), (int)(76 * jukebox.widthFactor), (int)(32 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_yesNormalTexture, new Rectangle((int)(336 * jukebox.widthFactor), (int)(272 * jukebox.heightFactor), (int)(110 * jukebox.widthFactor), (int)(40 * jukebox.heightFactor)), Color.White);
                }
                else if (startSelection == START_PLAY)
                {
                    // Exactly one item uses its highlight texture, matching startSelection; the
                    // rest use their normal textures at the same rectangles.
                    spriteBatch.Draw(gui_SS_playHighlightTexture, new Rectangle((int)(235 * jukebox.widthFactor), (int)(190 * jukebox.heightFactor), (int)(324 * jukebox.widthFactor), (int)(54 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_helpNormalTexture, new Rectangle((int)(135 * jukebox.widthFactor), (int)(262 * jukebox.heightFactor), (int)(540 * jukebox.widthFactor), (int)(54 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_creditsNormalTexture, new Rectangle((int)(210 * jukebox.widthFactor), (int)(337 * jukebox.heightFactor), (int)(366 * jukebox.widthFactor), (int)(54 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_exitNormalTexture, new Rectangle((int)(299 * jukebox.widthFactor), (int)(406 * jukebox.heightFactor), (int)(207 * jukebox.widthFactor), (int)(54 * jukebox.heightFactor)), Color.White);
                }
                else if (startSelection == START_HELP)
                {
                    spriteBatch.Draw(gui_SS_playNormalTexture, new Rectangle((int)(235 * jukebox.widthFactor), (int)(190 * jukebox.heightFactor), (int)(324 * jukebox.widthFactor), (int)(54 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_helpHighlightTexture, new Rectangle((int)(135 * jukebox.widthFactor), (int)(262 * jukebox.heightFactor), (int)(540 * jukebox.widthFactor), (int)(54 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_creditsNormalTexture, new Rectangle((int)(210 * jukebox.widthFactor), (int)(337 * jukebox.heightFactor), (int)(366 * jukebox.widthFactor), (int)(54 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_exitNormalTexture, new Rectangle((int)(299 * jukebox.widthFactor), (int)(406 * jukebox.heightFactor), (int)(207 * jukebox.widthFactor), (int)(54 * jukebox.heightFactor)), Color.White);
                }
                else if (startSelection == START_CREDITS)
                {
                    spriteBatch.Draw(gui_SS_playNormalTexture, new Rectangle((int)(235 * jukebox.widthFactor), (int)(190 * jukebox.heightFactor), (int)(324 * jukebox.widthFactor), (int)(54 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_helpNormalTexture, new Rectangle((int)(135 * jukebox.widthFactor), (int)(262 * jukebox.heightFactor), (int)(540 * jukebox.widthFactor), (int)(54 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_creditsHighlightTexture, new Rectangle((int)(210 * jukebox.widthFactor), (int)(337 * jukebox.heightFactor), (int)(366 * jukebox.widthFactor), (int)(54 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_exitNormalTexture, new Rectangle((int)(299 * jukebox.widthFactor), (int)(406 * jukebox.heightFactor), (int)(207 * jukebox.widthFactor), (int)(54 * jukebox.heightFactor)), Color.White);
                }
                else if (startSelection == START_EXIT)
                {
                    spriteBatch.Draw(gui_SS_playNormalTexture, new Rectangle((int)(235 * jukebox.widthFactor), (int)(190 * jukebox.heightFactor), (int)(324 * jukebox.widthFactor), (int)(54 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_helpNormalTexture, new Rectangle((int)(135 * jukebox.widthFactor), (int)(262 * jukebox.heightFactor), (int)(540 * jukebox.widthFactor), (int)(54 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_creditsNormalTexture, new Rectangle((int)(210 * jukebox.widthFactor), (int)(337 * jukebox.heightFactor), (int)(366 * jukebox.widthFactor), (int)(54 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_SS_exitHighlightTexture, new Rectangle((int)(299 * jukebox.widthFactor), (int)(406 * jukebox.heightFactor), (int)(207 * jukebox.widthFactor), (int)(54 * jukebox.heightFactor)), Color.White);
                }
                spriteBatch.End();
            }
            else if (gameMode == LOAD_FILE)
            {
                // The background is drawn in a sprite batch, then each player's text between
                // Font.Begin and Font.End.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(gui_LS_baseTexture, new Rectangle(0, 0, (int)(800 * jukebox.widthFactor), (int)(600 * jukebox.heightFactor)), Color.White);
                spriteBatch.End();
                Font.Begin();
                // The folder caption only exists inside a folder; at the drive list
                // currentDirectory is null.
                if (currentDirectory[0] != null)
                {
                    string folder = currentDirectory[0];

                    // The code treats Font.Draw's result as the pixels still hidden past the box
                    // at the current offset, with a positive value meaning there is more to
                    // reveal. The chain below cycles: wait SCROLL_PAUSE, scroll left at 30 px/s
                    // until nothing is hidden, wait again, scroll back until the offset is 0, snap
                    // to 0 and start over. A caption 60 px too wide takes 2 + 2 + 2 + 2 = 8 s per
                    // cycle.
                    double pixelsNeeded = Font.Draw(FontStyle.Text, new Rectangle((int)(41 * jukebox.widthFactor), (int)(87 * jukebox.heightFactor), (int)(334 * jukebox.widthFactor), (int)(20 * jukebox.heightFactor)), folderScrollOffset[0], folder, new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
                    // Marquee timing is advanced here in Draw, on the draw clock, not in Update.
                    if (folderScrollPauseTimer[0] > 0)
                        folderScrollPauseTimer[0] -= gameTime.ElapsedGameTime.TotalSeconds;
                    else if (pixelsNeeded > 0 && folderScrolling[0] == SCROLL_LEFT)
                        folderScrollOffset[0] += (SCROLL_CONSTANT) * gameTime.ElapsedGameTime.TotalSeconds;
                    else if (pixelsNeeded <= 0 && folderScrolling[0] == SCROLL_LEFT)
                    {
                        folderScrollPauseTimer[0] = SCROLL_PAUSE;
                        folderScrolling[0] = SCROLL_RIGHT;
                    }
                    else if (folderScrollOffset[0] > 0 && folderScrolling[0] == SCROLL_RIGHT)
                        folderScrollOffset[0] -= (SCROLL_CONSTANT) * gameTime.ElapsedGameTime.TotalSeconds;
                    else if (folderScrollOffset[0] <= 0 && folderScrolling[0] == SCROLL_RIGHT)
                    {
                        folderScrollOffset[0] = 0;
                        folderScrollPauseTimer[0] = SCROLL_PAUSE;
                        folderScrolling[0] = SCROLL_LEFT;
                    }
                }
                // An 18-row window keeps the highlight on row 9 where possible: offset = current −
                // 9, clamped to 0..length − 18. Example: 30 entries with entry 25 highlighted
                // gives 16, clamped to 12, so the rows show entries 12–29 with the highlight on
                // row 13. With fewer than 18 entries the offset is 0.
                int offset = currentFile[0] - 9;
                if (offset > fileList1.Length - 18)
                    offset = fileList1.Length - 18;
                if (offset < 0)
                    offset = 0;

                for (int j = 0; j < 18 && offset + j < fileList1.Length; j++)
                {
                    string file = fileList1[offset + j];

                    // Inside a folder the rows show names only; LastIndexOf gives −1 when there is
                    // no separator, so Substring(0) keeps the whole string. At the drive list the
                    // full root path is shown.
                    if (currentDirectory[0] != null)
                    {
                        int dirStart = file.LastIndexOf(Path.DirectorySeparatorChar);
                        if (dirStart < file.Length)
                            file = file.Substring(dirStart + 1);
                    }

                    // The highlighted row is red once confirmed and green otherwise; rows are 20
                    // px apart, starting at y 129.
                    if (offset + j == currentFile[0])
                    {
                        double pixelsNeeded;
                        if (fileSelected[0])
                        {
                            pixelsNeeded = Font.Draw(FontStyle.Text, new Rectangle((int)(41 * jukebox.widthFactor), (int)((129 + j * 20) * jukebox.heightFactor), (int)(334 * jukebox.widthFactor), (int)(20 * jukebox.heightFactor)), fileScrollOffsetP1[offset + j], file, new Vector4(1.0f, 0f, 0f, 1.0f));
                            // The first red paint raises turnedRed, the flag Update waits on for
                            // both players before loading the songs.
                            if (!turnedRed[0])
                                turnedRed[0] = true;
                        }
                        else
                            pixelsNeeded = Font.Draw(FontStyle.Text, new Rectangle((int)(41 * jukebox.widthFactor), (int)((129 + j * 20) * jukebox.heightFactor), (int)(334 * jukebox.widthFactor), (int)(20 * jukebox.heightFactor)), fileScrollOffsetP1[offset + j], file, new Vector4(0f, 1.0f, 0f, 1.0f));

                        // Same marquee cycle as the folder caption, kept per entry.
                        if (fileScrollPauseTimerP1[offset + j] > 0)
                            fileScrollPauseTimerP1[offset + j] -= gameTime.ElapsedGameTime.TotalSeconds;
                        else if (pixelsNeeded > 0 && fileScrollingP1[offset + j] == SCROLL_LEFT)
                            fileScrollOffsetP1[offset + j] += (SCROLL_CONSTANT) * gameTime.ElapsedGameTime.TotalSeconds;
                        else if (pixelsNeeded <= 0 && fileScrollingP1[offset + j] == SCROLL_LEFT)
                        {
                            fileScrollPauseTimerP1[offset + j] = SCROLL_PAUSE;
                            fileScrollingP1[offset + j] = SCROLL_RIGHT;
                        }
                        else if (fileScrollOffsetP1[offset + j] > 0 && fileScrollingP1[offset + j] == SCROLL_RIGHT)
                            fileScrollOffsetP1[offset + j] -= (SCROLL_CONSTANT) * gameTime.ElapsedGameTime.TotalSeconds;
                        else if (fileScrollOffsetP1[offset + j] <= 0 && fileScrollingP1[offset + j] == SCROLL_RIGHT)
                        {
                            fileScrollOffsetP1[offset + j] = 0;
                            fileScrollPauseTimerP1[offset + j] = SCROLL_PAUSE;
                            fileScrollingP1[offset + j] = SCROLL_LEFT;
                        }
                    }
                    else
                    {
                        // Other rows draw at offset 0 and have their marquee parked: paused,
                        // offset 0, direction RIGHT. When such a row becomes highlighted it waits
                        // SCROLL_PAUSE; the RIGHT-at-zero branch then restarts the pause with
                        // direction LEFT, so scrolling begins after about 4 s.
                        Font.Draw(FontStyle.Text, new Rectangle((int)(41 * jukebox.widthFactor), (int)((129 + j * 20) * jukebox.heightFactor), (int)(334 * jukebox.widthFactor), (int)(20 * jukebox.heightFactor)), fileScrollOffsetP1[offset + j], file, new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
                        fileScrollPauseTimerP1[offset + j] = SCROLL_PAUSE;
                        fileScrollingP1[offset + j] = SCROLL_RIGHT;
                        fileScrollOffsetP1[offset + j] = 0;
                    }
                }
                Font.End();

                // Player two's column repeats player one's at x 425, with its own folder, list and
                // marquee state.
                Font.Begin();
                if (currentDirectory[1] != null)
                {
                    string folder = currentDirectory[1];

                    double pixelsNeeded = Font.Draw(FontStyle.Text, new Rectangle((int)(425 * jukebox.widthFactor), (int)(87 * jukebox.heightFactor), (int)(334 * jukebox.widthFactor), (int)(20 * jukebox.heightFactor)), folderScrollOffset[1], folder, new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
                    if (folderScrollPauseTimer[1] > 0)
                        folderScrollPauseTimer[1] -= gameTime.ElapsedGameTime.TotalSeconds;
                    else if (pixelsNeeded > 0 && folderScrolling[1] == SCROLL_LEFT)
                        folderScrollOffset[1] += (SCROLL_CONSTANT) * gameTime.ElapsedGameTime.TotalSeconds;
                    else if (pixelsNeeded <= 0 && folderScrolling[1] == SCROLL_LEFT)
                    {
                        folderScrollPauseTimer[1] = SCROLL_PAUSE;
                        folderScrolling[1] = SCROLL_RIGHT;
                    }
                    else if (folderScrollOffset[1] > 0 && folderScrolling[1] == SCROLL_RIGHT)
                        folderScrollOffset[1] -= (SCROLL_CONSTANT) * gameTime.ElapsedGameTime.TotalSeconds;
                    else if (folderScrollOffset[1] <= 0 && folderScrolling[1] == SCROLL_RIGHT)
                    {
                        folderScrollOffset[1] = 0;
                        folderScrollPauseTimer[1] = SCROLL_PAUSE;
                        folderScrolling[1] = SCROLL_LEFT;
                    }
                }

                // Same 18-row window for player two's list.
                offset = currentFile[1] - 9;
                if (offset > fileList2.Length - 18)
                    offset = fileList2.Length - 18;
                if (offset < 0)
                    offset = 0;

                for (int j = 0; j < 18 && offset + j < fileList2.Length; j++)
                {
                    string file = fileList2[offset + j];

                    if (currentDirectory[1] != null)
                    {
                        int dirStart = file.LastIndexOf(Path.DirectorySeparatorChar);
                        if (dirStart < file.Length)
                            file = file.Substring(dirStart + 1);
                    }

                    if (offset + j == currentFile[1])
                    {
                        double pixelsNeeded;
                        if (fileSelected[1])
                        {
                            pixelsNeeded = Font.Draw(FontStyle.Text, new Rectangle((int)(425 * jukebox.widthFactor), (int)((129 + j * 20) * jukebox.heightFactor), (int)(334 * jukebox.widthFactor), (int)(20 * jukebox.heightFactor)), fileScrollOffsetP2[offset + j], file, new Vector4(1.0f, 0f, 0f, 1.0f));
                            if (!turnedRed[1])
                                turnedRed[1] = true;
                        }
                        else
                            pixelsNeeded = Font.Draw(FontStyle.Text, new Rectangle((int)(425 * jukebox.widthFactor), (int)((129 + j * 20) * jukebox.heightFactor), (int)(334 * jukebox.widthFactor), (int)(20 * jukebox.heightFactor)), fileScrollOffsetP2[offset + j], file, new Vector4(0f, 1.0f, 0f, 1.0f));

                        if (fileScrollPauseTimerP2[offset + j] > 0)
                            fileScrollPauseTimerP2[offset + j] -= gameTime.ElapsedGameTime.TotalSeconds;
                        else if (pixelsNeeded > 0 && fileScrollingP2[offset + j] == SCROLL_LEFT)
                            fileScrollOffsetP2[offset + j] += (SCROLL_CONSTANT) * gameTime.ElapsedGameTime.TotalSeconds;
                        else if (pixelsNeeded <= 0 && fileScrollingP2[offset + j] == SCROLL_LEFT)
                        {
                            fileScrollPauseTimerP2[offset + j] = SCROLL_PAUSE;
                            fileScrollingP2[offset + j] = SCROLL_RIGHT;
                        }
                        else if (fileScrollOffsetP2[offset + j] > 0 && fileScrollingP2[offset + j] == SCROLL_RIGHT)
                            fileScrollOffsetP2[offset + j] -= (SCROLL_CONSTANT) * gameTime.ElapsedGameTime.TotalSeconds;
                        else if (fileScrollOffsetP2[offset + j] <= 0 && fileScrollingP2[offset + j] == SCROLL_RIGHT)
                        {
                            fileScrollOffsetP2[offset + j] = 0;
                            fileScrollPauseTimerP2[offset + j] = SCROLL_PAUSE;
                            fileScrollingP2[offset + j] = SCROLL_LEFT;
                        }
                    }
                    else
                    {
                        Font.Draw(FontStyle.Text, new Rectangle((int)(425 * jukebox.widthFactor), (int)((129 + j * 20) * jukebox.heightFactor), (int)(334 * jukebox.widthFactor), (int)(20 * jukebox.heightFactor)), fileScrollOffsetP2[offset + j], file, new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
                        fileScrollPauseTimerP2[offset + j] = SCROLL_PAUSE;
                        fileScrollingP2[offset + j] = SCROLL_RIGHT;
                        fileScrollOffsetP2[offset + j] = 0;
                    }
                }
                Font.End();

                // Shown once both picks are red; the next Update loads the songs, so this overlay
                // is the last frame shown before loading.
                if (turnedRed[PLAYER_ONE] && turnedRed[PLAYER_TWO])
                {
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    spriteBatch.Draw(gui_LS_loadingTexture, new Rectangle((int)(149 * jukebox.widthFactor), (int)(142 * jukebox.heightFactor), (int)(501 * jukebox.widthFactor), (int)(315 * jukebox.heightFactor)), Color.White);
                    spriteBatch.End();
                }
            }
            else if (gameMode == GAME_START)
            {
                // Each player's overlay stays until that player presses A.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(gui_RS_baseTexture, new Rectangle(0, 0, (int)(800 * jukebox.widthFactor), (int)(600 * jukebox.heightFactor)), Color.White);
                if (!playerIsReady[PLAYER_ONE])
                    spriteBatch.Draw(gui_RS_player1Texture, new Rectangle(0, 0, (int)(800 * jukebox.widthFactor), (int)(600 * jukebox.heightFactor)), Color.White);
                if (!playerIsReady[PLAYER_TWO])
                    spriteBatch.Draw(gui_RS_player2Texture, new Rectangle(0, 0, (int)(800 * jukebox.widthFactor), (int)(600 * jukebox.heightFactor)), Color.White);
                spriteBatch.End();
            }
            else if (gameMode == GAME_PLAY || gameMode == PAUSE_SCREEN)
            {
                // Layers back to front: planet, station, ships, platform, balance slider, avatars,
                // ammo and bombs, badges, and finally the front tubes over everything.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(planetTexture, new Rectangle(0, 0, (int)(800 * jukebox.widthFactor), (int)(600 * jukebox.heightFactor)), Color.White);

                // The station texture is 236×272 and is offset by (108, 136) from its centre
                // point.
                spriteBatch.Draw(spaceStationTexture, new Rectangle((int)((stationX - 108) * jukebox.widthFactor), (int)((stationY - 136) * jukebox.heightFactor), (int)(236 * jukebox.widthFactor), (int)(272 * jukebox.heightFactor)), Color.White);

                // Ships rotate by their heading about the texture's top-left corner (a zero
                // origin), with a null source rectangle, which draws the whole texture.
                spriteBatch.Draw(spaceship1Texture, new Rectangle((int)(ss1X * jukebox.widthFactor), (int)(ss1Y * jukebox.heightFactor), (int)(36 * jukebox.widthFactor), (int)(49 * jukebox.heightFactor)), null, Color.White, (float)ss1Direc, new Vector2(), SpriteEffects.None, 0);
                spriteBatch.Draw(spaceship2Texture, new Rectangle((int)(ss2X * jukebox.widthFactor), (int)(ss2Y * jukebox.heightFactor), (int)(74 * jukebox.widthFactor), (int)(31 * jukebox.heightFactor)), null, Color.White, (float)ss2Direc, new Vector2(), SpriteEffects.None, 0);
                spriteBatch.Draw(spaceship3Texture, new Rectangle((int)(ss3X * jukebox.widthFactor), (int)(ss3Y * jukebox.heightFactor), (int)(38 * jukebox.widthFactor), (int)(20 * jukebox.heightFactor)), null, Color.White, (float)ss3Direc, new Vector2(), SpriteEffects.None, 0);

                spriteBatch.Draw(platformTexture, new Rectangle(0, 0, (int)(800 * jukebox.widthFactor), (int)(600 * jukebox.heightFactor)), Color.White);

                spriteBatch.Draw(sliderBaseTexture, new Rectangle((int)(78 * jukebox.widthFactor), (int)(0 * jukebox.heightFactor), (int)(647 * jukebox.widthFactor), (int)(136 * jukebox.heightFactor)), Color.White);
                // The knob's x moves opposite to the balance, with a different span on each side.
                // At −1 it is 367 + 313 = 680, at 0 it is 367, and at +1 it is 367 − 289 = 78, so
                // a lead for player one moves it left.
                if (audioBalance <= 0)
                    spriteBatch.Draw(sliderTexture, new Rectangle((int)((367 - (int)(313*audioBalance)) * jukebox.widthFactor), (int)(7 * jukebox.heightFactor), (int)(44 * jukebox.widthFactor), (int)(86 * jukebox.heightFactor)), Color.White);
                else
                    spriteBatch.Draw(sliderTexture, new Rectangle((int)((367 - (int)(289*audioBalance)) * jukebox.widthFactor), (int)(7 * jukebox.heightFactor), (int)(44 * jukebox.widthFactor), (int)(86 * jukebox.heightFactor)), Color.White);

                // Avatars are drawn before the bombs, so bombs pass in front of the robots.
                DrawAvatar(PLAYER_ONE);
                DrawAvatar(PLAYER_TWO);
                DrawAmmo(PLAYER_ONE);
                DrawAmmo(PLAYER_TWO);

                DrawBombFeedback();
                DrawBombFeedback2();

                spriteBatch.Draw(tubeTexture, new Rectangle(0, 0, (int)(800 * jukebox.widthFactor), (int)(600 * jukebox.heightFactor)), Color.White);
                spriteBatch.End();
            }
            else if (gameMode == END_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(gui_ES_baseTexture, new Rectangle(0, 0, (int)(800 * jukebox.widthFactor), (int)(600 * jukebox.heightFactor)), Color.White);
                // Only the highlighted option uses its highlight texture.
                if (endSelection == END_PLAY)
                {
                    spriteBatch.Draw(gui_ES_playHighlightTexture, new Rectangle((int)(95 * jukebox.widthFactor), (int)(490 * jukebox.heightFactor), (int)(610 * jukebox.widthFactor), (int)(44 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_ES_exitNormalTexture, new Rectangle((int)(86 * jukebox.widthFactor), (int)(545 * jukebox.heightFactor), (int)(627 * jukebox.widthFactor), (int)(44 * jukebox.heightFactor)), Color.White);
                }
                else if (endSelection == END_EXIT)
                {
                    spriteBatch.Draw(gui_ES_playNormalTexture, new Rectangle((int)(95 * jukebox.widthFactor), (int)(490 * jukebox.heightFactor), (int)(610 * jukebox.widthFactor), (int)(44 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_ES_exitHighlightTexture, new Rectangle((int)(86 * jukebox.widthFactor), (int)(545 * jukebox.heightFactor), (int)(627 * jukebox.widthFactor), (int)(44 * jukebox.heightFactor)), Color.White);
                }
                // Negative scores are clamped to 0 before drawing.
                if (score[PLAYER_ONE] < 0)
                    score[PLAYER_ONE] = 0;

                // Digits are drawn from the right: the units digit at x 257 and each further digit
                // 46 px to the left. Example: 75 draws 5 at 257 and 7 at 211; 100 draws 0, 0 and 1
                // at 257, 211 and 165. A score below 1 draws a single 0.
                int s = (int)score[PLAYER_ONE];
                int digit = 0;

                if (s < 1)
                    spriteBatch.Draw(scoreTexture[0], new Rectangle((int)(257 * jukebox.widthFactor), (int)(124 * jukebox.heightFactor), (int)(42 * jukebox.widthFactor), (int)(36 * jukebox.heightFactor)), Color.White);
                else
                    while (s >= 1)
                    {
                        int temp = s % 10;
                        spriteBatch.Draw(scoreTexture[temp], new Rectangle((int)((257 - digit * 46) * jukebox.widthFactor), (int)(124 * jukebox.heightFactor), (int)(42 * jukebox.widthFactor), (int)(36 * jukebox.heightFactor)), Color.White);
                        digit++;
                        s /= 10;
                    }
                // The percent sign follows the units digit at x 303.
                spriteBatch.Draw(percentTexture, new Rectangle((int)(303 * jukebox.widthFactor), (int)(124 * jukebox.heightFactor), (int)(56 * jukebox.widthFactor), (int)(36 * jukebox.heightFactor)), Color.White);

                if (score[PLAYER_TWO] < 0)
                    score[PLAYER_TWO] = 0;

                // Player two's percentage uses the same right-to-left digits, with the units at x
                // 655 and the sign at 701.
                s = (int)score[PLAYER_TWO];
                digit = 0;

                if (s < 1)
                    spriteBatch.Draw(scoreTexture[0], new Rectangle((int)(655 * jukebox.widthFactor), (int)(124 * jukebox.heightFactor), (int)(42 * jukebox.widthFactor), (int)(36 * jukebox.heightFactor)), Color.White);
                else
                    while (s >= 1)
                    {
                        int temp = s % 10;
                        spriteBatch.Draw(scoreTexture[temp], new Rectangle((int)((655 - digit * 46) * jukebox.widthFactor), (int)(124 * jukebox.heightFactor), (int)(42 * jukebox.widthFactor), (int)(36 * jukebox.heightFactor)), Color.White);
                        digit++;
                        s /= 10;
                    }
                spriteBatch.Draw(percentTexture, new Rectangle((int)(701 * jukebox.widthFactor), (int)(124 * jukebox.heightFactor), (int)(56 * jukebox.widthFactor), (int)(36 * jukebox.heightFactor)), Color.White);


                // The higher percentage gets its player's badge; equal percentages draw no badge.
                if (score[PLAYER_ONE] > score[PLAYER_TWO])
                    spriteBatch.Draw(gui_ES_p1Texture, new Rectangle((int)(305 * jukebox.widthFactor), (int)(308 * jukebox.heightFactor), (int)(190 * jukebox.widthFactor), (int)(86 * jukebox.heightFactor)), Color.White);
                else if (score[PLAYER_ONE] < score[PLAYER_TWO])
                    spriteBatch.Draw(gui_ES_p2Texture, new Rectangle((int)(305 * jukebox.widthFactor), (int)(308 * jukebox.heightFactor), (int)(190 * jukebox.widthFactor), (int)(86 * jukebox.heightFactor)), Color.White);

                spriteBatch.End();
            }
            else if (gameMode == HELP_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                // lastMode selects the help image for the screen help was opened from.
                if (lastMode == START_SCREEN)
                    spriteBatch.Draw(gui_HS_helpFromTitleTexture, new Rectangle(0,0, (int)(800 * jukebox.widthFactor), (int)(600 * jukebox.heightFactor)), Color.White);
                else if (lastMode == PAUSE_SCREEN)
                    spriteBatch.Draw(gui_HS_helpFromPauseTexture, new Rectangle(0, 0, (int)(800 * jukebox.widthFactor), (int)(600 * jukebox.heightFactor)), Color.White);
                spriteBatch.End();
            }
            else if (gameMode == CREDIT_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(gui_CS_creditTexture, new Rectangle(0, 0, (int)(800 * jukebox.widthFactor), (int)(600 * jukebox.heightFactor)), Color.White);
                spriteBatch.End();
            }
            // Drawn after the play scene, so the pause panel sits on top of it.
            if (gameMode == PAUSE_SCREEN)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(gui_PS_baseTexture, new Rectangle((int)(147 * jukebox.widthFactor), (int)(140 * jukebox.heightFactor), (int)(506 * jukebox.widthFactor), (int)(320 * jukebox.heightFactor)), Color.White);
                // With the dialog up, Exit stays highlighted behind it, and the dialog shows the
                // current answer highlighted.
                if (exitSelection == EXIT_YES)
                {
                    spriteBatch.Draw(gui_PS_resumeNormalTexture, new Rectangle((int)(212 * jukebox.widthFactor), (int)(166 * jukebox.heightFactor), (int)(378 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_instructionsNormalTexture, new Rectangle((int)(221 * jukebox.widthFactor), (int)(242 * jukebox.heightFactor), (int)(357 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_loadNormalTexture, new Rectangle((int)(166 * jukebox.widthFactor), (int)(316 * jukebox.heightFactor), (int)(464 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_exitHighlightTexture, new Rectangle((int)(254 * jukebox.widthFactor), (int)(386 * jukebox.heightFactor), (int)(294 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_youSureTexture, new Rectangle((int)(230 * jukebox.widthFactor), (int)(219 * jukebox.heightFactor), (int)(340 * jukebox.widthFactor), (int)(162 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_noNormalTexture, new Rectangle((int)(355 * jukebox.widthFactor), (int)(324 * jukebox.heightFactor), (int)(76 * jukebox.widthFactor), (int)(32 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_yesHighlightTexture, new Rectangle((int)(336 * jukebox.widthFactor), (int)(272 * jukebox.heightFactor), (int)(110 * jukebox.widthFactor), (int)(40 * jukebox.heightFactor)), Color.White);
                }
                else if (exitSelection == EXIT_NO)
                {
                    spriteBatch.Draw(gui_PS_resumeNormalTexture, new Rectangle((int)(212 * jukebox.widthFactor), (int)(166 * jukebox.heightFactor), (int)(378 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_instructionsNormalTexture, new Rectangle((int)(221 * jukebox.widthFactor), (int)(242 * jukebox.heightFactor), (int)(357 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_loadNormalTexture, new Rectangle((int)(166 * jukebox.widthFactor), (int)(316 * jukebox.heightFactor), (int)(464 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_exitHighlightTexture, new Rectangle((int)(254 * jukebox.widthFactor), (int)(386 * jukebox.heightFactor), (int)(294 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_youSureTexture, new Rectangle((int)(230 * jukebox.widthFactor), (int)(219 * jukebox.heightFactor), (int)(340 * jukebox.widthFactor), (int)(162 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_noHighlightTexture, new Rectangle((int)(355 * jukebox.widthFactor), (int)(324 * jukebox.heightFactor), (int)(76 * jukebox.widthFactor), (int)(32 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_yesNormalTexture, new Rectangle((int)(336 * jukebox.widthFactor), (int)(272 * jukebox.heightFactor), (int)(110 * jukebox.widthFactor), (int)(40 * jukebox.heightFactor)), Color.White);
                }
                else if (pauseSelection == PAUSE_PLAY)
                {
                    // Without the dialog, exactly one pause item is highlighted, following
                    // pauseSelection.
                    spriteBatch.Draw(gui_PS_resumeHighlightTexture, new Rectangle((int)(212 * jukebox.widthFactor), (int)(166 * jukebox.heightFactor), (int)(378 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_instructionsNormalTexture, new Rectangle((int)(221 * jukebox.widthFactor), (int)(242 * jukebox.heightFactor), (int)(357 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_loadNormalTexture, new Rectangle((int)(166 * jukebox.widthFactor), (int)(316 * jukebox.heightFactor), (int)(464 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_exitNormalTexture, new Rectangle((int)(254 * jukebox.widthFactor), (int)(386 * jukebox.heightFactor), (int)(294 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                }
                else if (pauseSelection == PAUSE_HELP)
                {
                    spriteBatch.Draw(gui_PS_resumeNormalTexture, new Rectangle((int)(212 * jukebox.widthFactor), (int)(166 * jukebox.heightFactor), (int)(378 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_instructionsHighlightTexture, new Rectangle((int)(221 * jukebox.widthFactor), (int)(242 * jukebox.heightFactor), (int)(357 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_loadNormalTexture, new Rectangle((int)(166 * jukebox.widthFactor), (int)(316 * jukebox.heightFactor), (int)(464 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_exitNormalTexture, new Rectangle((int)(254 * jukebox.widthFactor), (int)(386 * jukebox.heightFactor), (int)(294 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                }
                else if (pauseSelection == PAUSE_LOAD)
                {
                    spriteBatch.Draw(gui_PS_resumeNormalTexture, new Rectangle((int)(212 * jukebox.widthFactor), (int)(166 * jukebox.heightFactor), (int)(378 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_instructionsNormalTexture, new Rectangle((int)(221 * jukebox.widthFactor), (int)(242 * jukebox.heightFactor), (int)(357 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_loadHighlightTexture, new Rectangle((int)(166 * jukebox.widthFactor), (int)(316 * jukebox.heightFactor), (int)(464 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_exitNormalTexture, new Rectangle((int)(254 * jukebox.widthFactor), (int)(386 * jukebox.heightFactor), (int)(294 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                }
                else if (pauseSelection == PAUSE_EXIT)
                {
                    spriteBatch.Draw(gui_PS_resumeNormalTexture, new Rectangle((int)(212 * jukebox.widthFactor), (int)(166 * jukebox.heightFactor), (int)(378 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_instructionsNormalTexture, new Rectangle((int)(221 * jukebox.widthFactor), (int)(242 * jukebox.heightFactor), (int)(357 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_loadNormalTexture, new Rectangle((int)(166 * jukebox.widthFactor), (int)(316 * jukebox.heightFactor), (int)(464 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                    spriteBatch.Draw(gui_PS_exitHighlightTexture, new Rectangle((int)(254 * jukebox.widthFactor), (int)(386 * jukebox.heightFactor), (int)(294 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), Color.White);
                }
                spriteBatch.End();
            }
        }

        //sets the volume and pan of both songs from the audio balance
        protected void ProcessSoundInfo()
        {
            // A balance at or below 0 favours player two. Player one's song is turned down by the
            // deficit and kept hard left, while player two's song stays at full volume and its pan
            // moves from hard right toward centre. Example b = −0.5: song one at volume 50 and pan
            // −100, song two at volume 100 and pan 50; at b = −1 song one is silent and song two
            // is centred.
            if (audioBalance <= 0)
            {
                jukebox.audioObject.SetVolume((int)(100 * (audioBalance + 1)));
                jukebox.audioObject.SetPan(-100);
                jukebox.audioObject2.SetVolume(100);
                jukebox.audioObject2.SetPan((int)(100 * (1 + audioBalance)));
            }
            else
            {
                // A positive balance mirrors this: b = 0.5 gives song one volume 100 and pan −50,
                // and song two volume 50 and pan 100. With b in [−1, 1], volumes stay within 0–100
                // and pans within −100–100.
                jukebox.audioObject.SetVolume(100);
                jukebox.audioObject.SetPan((int)(-100 * (1 - audioBalance)));
                jukebox.audioObject2.SetVolume((int)(100 * (1 - audioBalance)));
                jukebox.audioObject2.SetPan(100);
            }
        }

        //updates the ammo on the screen
        private void UpdateAmmo(int player, double elapsed)
        {
            //updates time since we've spawned new ammo for big bomb
            timeSinceLastAmmo[player] += elapsed;

            //updates positions of existing ammo
            int i = 0;
            // Each ammo falls 670 × elapsed / 2, i.e. 335 px/s, from its spawn at y −35 to removal
            // at 635, so the 670 px trip takes 2 s. A removed slot is filled from the end and i is
            // not advanced, so the moved ammo is updated in the same pass.
            while (i < numAmmo[player])
            {
                //updates velocity of ammo (top to bottom over 2 seconds)
                ammo[player, i].baseY += 670.0 * (elapsed / 2.0);

                //deletes ammo that has left the screen
                if (ammo[player, i].baseY >= 635)
                {
                    numAmmo[player]--;
                    ammo[player, i].Copy(ref ammo[player, numAmmo[player]]);
                }
                else i++;
            }

            //handles adding ammo
            double songSpeed = 0.7985074626865671;
            // The beat query reads the player's own song, with the constant above doubled. A
            // result of 0 means no new ammo this frame, and a nonzero value picks the ammo to
            // spawn.
            int beat = 0;
            if (player == 0)
                beat = jukebox.audioObject.StaticGetBeat(songSpeed * 2);
            else if (player == 1)
                beat = jukebox.audioObject2.StaticGetBeat(songSpeed * 2);

            // A beat that arrives while the column already holds MAX_AMMO spawns nothing, and the
            // gap timer keeps growing.
            if (beat != 0 && numAmmo[player] < MAX_AMMO)
            {
                // Player one's column is centred at x 38 and player two's at 762, both starting
                // just above the top at y −35.
                if (player == 0)
                    ammo[player, numAmmo[player]].baseX = 38.0;
                else if (player == 1)
                    ammo[player, numAmmo[player]].baseX = 762.0;

                ammo[player, numAmmo[player]].baseY = -35.0;
                ammo[player, numAmmo[player]].width = AMMO_WIDTH;
                ammo[player, numAmmo[player]].height = AMMO_HEIGHT;
                ammo[player, numAmmo[player]].scale = 1.0;
                // Beat values 1–4 map to colours 0–3 (blue, yellow, green, red) at ring 0.
                ammo[player, numAmmo[player]].type = beat - 1;
                // DrawAmmo draws in-flight bombs only when currentFrame is 1.
                ammo[player, numAmmo[player]].currentFrame = 1;

                // Beat 6, or a gap of at least 5 s since the last spawn, makes the big bomb;
                // otherwise the gap adds rings. Example: beat 2 after a 3.5 s gap gives 1 + 8 = 9,
                // YELLOW_2, while after a 0.6 s gap it stays YELLOW_0. The gap then restarts from
                // 0.
                if (beat == 6 || timeSinceLastAmmo[player] >= BIG_BEAT_TIME)
                    ammo[player, numAmmo[player]].type = 66;
                else if (timeSinceLastAmmo[player] >= TWO_RING_TIME)
                    ammo[player, numAmmo[player]].type += 2 * 4;
                else if (timeSinceLastAmmo[player] >= ONE_RING_TIME)
                    ammo[player, numAmmo[player]].type += 1 * 4;

                timeSinceLastAmmo[player] = 0.0;

                numAmmo[player]++;
            }

            // Top-left is refreshed for every live ammo after moving and spawning: the centre
            // minus 35, half the 70 px size.
            for (int j = 0; j < numAmmo[player]; j++)
            {
                ammo[player, j].x = (int)(ammo[player, j].baseX - 35.0);
                ammo[player, j].y = (int)(ammo[player, j].baseY - 35.0);
            }
        }

        /// <summary>
        /// Advances every bomb the player has in flight through its explosion frames, collisions
        /// with the opponent's bombs, movement along the arc and landing. The loop index only
        /// advances at the end of a normal pass, so a bomb that explodes in a collision or lands is
        /// revisited at the same index and handled by the explosion branch in this same call.
        /// </summary>
        private void UpdateFlyingAmmo(int player, double elapsed)
        {
            int i = 0;

            while (i < numInTheAir[player])
            {
                //1.6666.. is the number of beats per second
                if (inTheAir[player, i].type >= 24)
                {
                    // For explosions the rotation field serves as the frame timer. Each (5/3)/20 =
                    // 1/12 s adds 4 to the type, one frame on in the same colour, and at 56 the
                    // eight-frame animation is over and the slot is freed from the end. A full
                    // explosion from frame 0 lasts 8/12 ≈ 0.67 s.
                    inTheAir[player, i].rotation += elapsed;
                    if (inTheAir[player, i].rotation >= (5.0/3) / 20.0)
                    {
                        inTheAir[player, i].rotation -= (5.0/3) / 20.0;
                        inTheAir[player, i].type += 4;
                        if (inTheAir[player, i].type >= 56)
                        {
                            numInTheAir[player]--;
                            inTheAir[player, i].Copy(ref inTheAir[player, numInTheAir[player]]);
                        }
                    }
                }

                // otherPlayer doubles as a flag: −1 marks that this bomb exploded in a collision
                // during this pass.
                int otherPlayer = 1;
                if (player == 1)
                    otherPlayer = 0;
                int j = 0;
                while (otherPlayer != -1 && j < numInTheAir[otherPlayer])
                {
                    // Only two in-flight bombs (type below 24) of the same colour (equal type % 4)
                    // can collide, and both are tested with the blue ring-0 plain texture passed
                    // in. Same-coloured bombs follow the same arc in opposite directions, so a
                    // pair launched together meets at mid-screen.
                    if (inTheAir[player, i].type < 24 && inTheAir[otherPlayer, j].type < 24 && inTheAir[player, i].type%4 == inTheAir[otherPlayer, j].type%4 && inTheAir[player, i].IsCollidingWith(ref inTheAir[otherPlayer, j], ref orbTexture[BLUE_0_PLAIN], ref orbTexture[BLUE_0_PLAIN]))
                    {
                        // Both bombs lose a ring per step until one falls below 12. For example,
                        // ring 2 against ring 0 takes one step, leaving the ring-2 bomb at ring 1
                        // and dropping the other to 8–11; equal rings both drop.
                        while (inTheAir[player, i].type >= BLUE_0_PLAIN && inTheAir[otherPlayer, j].type >= BLUE_0_PLAIN)
                        {
                            inTheAir[player, i].type -= 4;
                            inTheAir[otherPlayer, j].type -= 4;
                        }

                        // A bomb pushed below 12 lands on 8–11, and adding 16 gives 24–27,
                        // explosion frame 0 in its own colour; its frame timer restarts and it
                        // shrinks to 55 px.
                        if (inTheAir[otherPlayer, j].type < BLUE_0_PLAIN)
                        {
                            inTheAir[otherPlayer, j].type += BLUE_1_PLAIN;
                            inTheAir[otherPlayer, j].rotation = 0;
                            inTheAir[otherPlayer, j].height = 55;
                            inTheAir[otherPlayer, j].width = 55;
                        }
                        else
                        {
                            // j only moves on when the other bomb survived; an exploded one now
                            // has type 24 or more and is skipped on the next check.
                            j++;
                        }

                        // When this bomb is destroyed, the collision scan stops for it.
                        if (inTheAir[player, i].type < BLUE_0_PLAIN)
                        {
                            inTheAir[player, i].type += BLUE_1_PLAIN;
                            inTheAir[player, i].rotation = 0;
                            inTheAir[player, i].height = 55;
                            inTheAir[player, i].width = 55;
                            otherPlayer = -1;
                        }
                    }
                    else
                    {
                        j++;
                    }
                }

                if (otherPlayer == -1)
                {
                    //this ring exploded at collision, so it gets checked again
                }
                else
                {
                    // A negative flight clock means the bomb is waiting to launch; in the frame it
                    // crosses zero, the shooter takes the shoot pose.
                    bool wasWaiting = inTheAir[player, i].timeSinceLastFrame < 0;
                    inTheAir[player, i].timeSinceLastFrame += elapsed;
                    if (wasWaiting && inTheAir[player, i].timeSinceLastFrame >= 0)
                    {
                        avatar[player].timeSinceLastFrame = 0.0;
                        avatar[player].type = AVATAR_SHOOT;
                        avatar[player].currentFrame = AVATAR_SHOOT;
                    }

                    double t;
                    
                    // t is the fraction of the 3 s flight done: 0 at launch, 1 on arrival.
                    t = (inTheAir[player, i].timeSinceLastFrame) / FLIGHT_LENGTH;

                    if (inTheAir[player, i].type >= 24)
                    {
                        //do nothing, animations handled separately
                    }
                    else if (t >= 0 && t < 1)
                    {
                        //This is when the ring is still floating through the air
                        if (inTheAir[player, i].currentFrame == 0 && t >= 0.03)
                            inTheAir[player, i].currentFrame = 1;

                        // A bomb still on frame 0 becomes drawable once t reaches 0.03, 0.09 s
                        // into the flight. Peak height above the avatar baseline depends only on
                        // colour: blue 150, yellow 250, green 350 and red 450 px, so each colour
                        // has its own arc.
                        int height = -100;
                        if (inTheAir[player, i].type % 4 == 0)
                            height = 150;
                        else if (inTheAir[player, i].type % 4 == 1)
                            height = 250;
                        else if (inTheAir[player, i].type % 4 == 2)
                            height = 350;
                        else if (inTheAir[player, i].type % 4 == 3)
                            height = 450;
                        
                        // x moves linearly from the shooter's avatar centre to the opponent's,
                        // regardless of the launch point set when firing.
                        if (player == 0)
                            inTheAir[player, i].baseX = avatar[0].baseX + ((avatar[1].baseX - avatar[0].baseX) * t); //Player1 Shot, Player2 Path
                        else if (player == 1)
                            inTheAir[player, i].baseX = avatar[1].baseX + ((avatar[0].baseX - avatar[1].baseX) * t); //Player2 Shot, Player1 Path
                        
                        // y is the baseline minus an arc that is 0 at both ends and the full
                        // height at t = 0.5; e.g. a red bomb at t = 0.25 is at 512 − 450 × 0.75 =
                        // 174.5.
                        inTheAir[player, i].baseY = avatar[0].baseY - height * (1 - Math.Pow(Math.Abs(0.5 - t) * 2, 2.0));
                        // Top-left is worked out from the centre using the bomb's own width and
                        // height.
                        inTheAir[player, i].x = (int)(inTheAir[player, i].baseX - inTheAir[player, i].width / 2);
                        inTheAir[player, i].y = (int)(inTheAir[player, i].baseY - inTheAir[player, i].height / 2);

                    }
                    else if (t >= 1)
                    {
                        //this is when the ring has hit the player
                        double audioBoom = 0;
                        // A landing swings the balance by ring: 0.3 for ring 0, 0.8 for ring 1 and
                        // 2.0 for ring 2, which on its own is enough to carry the balance to the
                        // end of the range.
                        if (BLUE_0_PLAIN <= inTheAir[player, i].type && inTheAir[player, i].type < BLUE_1_PLAIN)
                            audioBoom = 0.3;
                        else if (BLUE_1_PLAIN <= inTheAir[player, i].type && inTheAir[player, i].type < BLUE_2_PLAIN)
                            audioBoom = 0.8;
                        else if (BLUE_2_PLAIN <= inTheAir[player, i].type && inTheAir[player, i].type < 24)
                            audioBoom = 2.0;

                        // Player one's hits raise the balance and player two's lower it.
                        if (player == 0)
                            audioBalance += audioBoom;
                        else if (player == 1)
                            audioBalance -= audioBoom;

                        // The target robot takes the hit pose, drawn with frame 3, for
                        // AVATAR_HIT_TIMER.
                        avatar[otherPlayer].currentFrame = AVATAR_HIT;
                        avatar[otherPlayer].timeSinceLastFrame = 0.0;
                        avatar[otherPlayer].type = AVATAR_HIT;

                        // Adding 12 turns the landed bomb into an explosion. Ring 0 types 12–15
                        // start at frame 0 (24–27), ring 1 at frame 1 (28–31) and ring 2 at frame
                        // 2 (32–35), so stronger bombs play a shorter explosion. continue revisits
                        // the slot without i++.
                        inTheAir[player, i].type += BLUE_0_PLAIN;
                        continue;
                    }
                    i++;
                }
            }
        }

        //updates the avatars
        private void UpdateAvatar(int player, double elapsed)
        {
            // The clock runs in every state. Idle frames toggle between 0 and 1 every 1/FPS, and
            // the period is subtracted to keep the remainder. Shoot or hit return to idle on frame
            // 0 once their timer has run out.
            avatar[player].timeSinceLastFrame += elapsed;
            //idle animation
            if (avatar[player].type == AVATAR_IDLE && avatar[player].timeSinceLastFrame >= 1.0 / FPS)
            {
                avatar[player].timeSinceLastFrame -= 1.0 / FPS;
                avatar[player].currentFrame++;
                if (avatar[player].currentFrame >= 2)
                    avatar[player].currentFrame = 0;
            }

            //throw and hit animation
            if (avatar[player].type == AVATAR_SHOOT && avatar[player].timeSinceLastFrame >= AVATAR_SHOOT_TIMER ||
                avatar[player].type == AVATAR_HIT && avatar[player].timeSinceLastFrame >= AVATAR_HIT_TIMER)
            {
                avatar[player].type = AVATAR_IDLE;
                avatar[player].timeSinceLastFrame = 0.0;
                avatar[player].currentFrame = 0;
            }
        }

        //draw functions
        protected void DrawAmmo(int player)
        {
            // Falling ammo draws with orbTexture[type] (ringed types 0–11), or with the big-bomb
            // texture for type 66. In-flight and exploding bombs draw with orbTexture[type] over
            // 12–55, but only once their currentFrame is 1.
            for (int i = 0; i < numAmmo[player]; i++)
            {
                if (ammo[player, i].type != 66)
                    spriteBatch.Draw(orbTexture[ammo[player, i].type], new Rectangle((int)(ammo[player, i].x * jukebox.widthFactor), (int)(ammo[player, i].y * jukebox.heightFactor), (int)(ammo[player, i].width * jukebox.widthFactor), (int)(ammo[player, i].height * jukebox.heightFactor)), Color.White);
                else
                    spriteBatch.Draw(bigBombTexture, new Rectangle((int)(ammo[player, i].x * jukebox.widthFactor), (int)(ammo[player, i].y * jukebox.heightFactor), (int)(ammo[player, i].width * jukebox.widthFactor), (int)(ammo[player, i].height * jukebox.heightFactor)), Color.White);
            }
            for (int i = 0; i < numInTheAir[player]; i++)
                if (inTheAir[player, i].currentFrame == 1)
                    spriteBatch.Draw(orbTexture[inTheAir[player, i].type], new Rectangle((int)(inTheAir[player, i].x * jukebox.widthFactor), (int)(inTheAir[player, i].y * jukebox.heightFactor), (int)(inTheAir[player, i].width * jukebox.widthFactor), (int)(inTheAir[player, i].height * jukebox.heightFactor)), Color.White);
        }
        
        /// <summary>
        /// Draws the robot frame chosen by currentFrame: 0 and 1 idle, 2 shoot, 3 hit.
        /// </summary>
        protected void DrawAvatar(int player)
        {
            spriteBatch.Draw(avatarTexture[player, avatar[player].currentFrame], new Rectangle((int)(avatar[player].x * jukebox.widthFactor), (int)(avatar[player].y * jukebox.heightFactor), (int)(avatar[player].width * jukebox.widthFactor), (int)(avatar[player].height * jukebox.heightFactor)), Color.White);
        }

        //displays the score for player one
        protected void DrawBombFeedback()
        {
            // Nothing is drawn once the timer has run out.
            if (timeToDisplayTrickScore <= 0.0)
                return;

            // Alpha is 255 × min(1, remaining / 0.5): full for the first 0.5 s of the 1 s badge,
            // then fading, so with 0.25 s left it is 127. Player one's badge sits at the left
            // edge, 85×92 from y 452.
            double fadeOut = timeToDisplayTrickScore / FADE_TRICK_SCORE_TIME;
            if (fadeOut > 1.0)
                fadeOut = 1.0;

            spriteBatch.Draw(feedbackTexture[feedbackColor1], new Rectangle(0, (int)(452 * jukebox.heightFactor), (int)(85 * jukebox.widthFactor), (int)(92 * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, (byte)(255.0 * fadeOut)));
        }

        //displays the score for player two
        protected void DrawBombFeedback2()
        {
            if (timeToDisplayTrickScore2 <= 0.0)
                return;

            // Player two's badge fades the same way and sits at x 720.
            double fadeOut = timeToDisplayTrickScore2 / FADE_TRICK_SCORE_TIME;
            if (fadeOut > 1.0)
                fadeOut = 1.0;

            spriteBatch.Draw(feedbackTexture[feedbackColor2], new Rectangle((int)(720 * jukebox.widthFactor), (int)(452 * jukebox.heightFactor), (int)(85 * jukebox.widthFactor), (int)(92 * jukebox.heightFactor)), new Color((byte)255, (byte)255, (byte)255, (byte)(255.0 * fadeOut)));
        }
    }
}
