using System;
using System.Reflection;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Jukebox
{
    /// <summary>
    /// Minigame driven by gameMode. Notes taken ahead from the song fall in four lanes, one per
    /// button (A, B, X, Y), and score when their button is pressed as they reach the line.
    /// Positions are in an 800x600 layout, scaled by the launcher's widthFactor and heightFactor.
    /// </summary>
    public class TempleOfBoomGame
    {
        private Texture2D backgroundTexture;
        private Texture2D lineTexture;
        private Texture2D noteTexture;

        //Game Variables---------------------------------------------------------------
        private Launcher jukebox;
        private SpriteBatch spriteBatch;
        private int score = 0;

        private const int START_SCREEN = 0;
        private const int LOAD_FILE = 1;
        private const int GAME_PLAY = 2;
        private const int END_SCREEN = 3;
        private const int PAUSE_SCREEN = 4;
        private const int GAME_START = 5;
        private int gameMode = START_SCREEN;

        private const int NUM_START_SELECTIONS = 2;
        private const int START_PLAY = 0;
        private const int START_EXIT = 1;
        private int startSelection = START_PLAY;

        private const int EXIT_HIDE = -1;
        private const int EXIT_NO = 0;
        private const int EXIT_YES = 1;
        private int exitSelection = EXIT_HIDE;

        private double timeSinceLastScroll;
        private const double SCROLL_LIMIT = .2;

        //List of Files
        private string[] fileList = Directory.GetLogicalDrives();
        private string currentDirectory;
        private int currentFile = 0;
        private const int FILE_ROWS = 20;

        //Track Game Variables--------------------------------------------------
        /// <summary>
        /// StaticGetBeat gives 1 to 4 for a note, 0 for none. Minus one, a note indexes the lane
        /// tables and timeSincePress.
        /// </summary>
        private const int NONE = 0;
        private const int NOTE_A = 1;
        private const int NOTE_B = 2;
        private const int NOTE_X = 3;
        private const int NOTE_Y = 4;
        private string[] LANE_NAME = new string[] { "A", "B", "X", "Y" };
        private int[] LANE_X = new int[] { 250, 350, 450, 550 };
        private Color[] LANE_COLOR = new Color[] { Color.Green, Color.Red, Color.Blue, Color.Yellow };

        private const int MAX_NOTES = 20;
        private const int NOTE_SIZE = 60;
        private const int LINE_Y = 500;
        /// <summary>
        /// Seconds for a note to fall from above the screen to the line. Notes are taken this far
        /// ahead of the song, so each reaches the line as the song gets to it.
        /// </summary>
        private const double NOTE_TIME = 2.0;
        /// <summary>
        /// A press counts for a note that reaches the line within this many seconds after it.
        /// </summary>
        private const double PRESS_TIME = .3;
        private double[] timeSincePress = new double[4];
        private int numNotes = 0;
        private Sprite[] note = new Sprite[MAX_NOTES];

        //----------------------------------------------------------------------

        public TempleOfBoomGame(Launcher launcher)
        {
            jukebox = launcher;
        }

        public void Initialize()
        {
            ResetGame();
        }

        /// <summary>
        /// Resets per-song state only. The file list and the selected file are kept.
        /// </summary>
        private void ResetGame()
        {
            score = 0;
            numNotes = 0;
            for (int i = 0; i < timeSincePress.Length; i++)
                timeSincePress[i] = PRESS_TIME;
        }

        public void LoadGraphicsContent(GraphicsDevice device)
        {
            //Stream load texture
            Assembly assembly = Assembly.GetExecutingAssembly();
            backgroundTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.TempleOfBoom.background.png"));
            lineTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.TempleOfBoom.line.png"));
            noteTexture = Texture2D.FromFile(device, assembly.GetManifestResourceStream("Jukebox.TempleOfBoom.note.png"));

            spriteBatch = new SpriteBatch(device);
        }

        /// <summary>
        /// Only a song still playing is paused; the other games share audioObject.
        /// </summary>
        public void OnExiting()
        {
            if (gameMode == GAME_PLAY)
                jukebox.audioObject.PauseSong();
        }

        public void Update(GameTime gameTime)
        {
            double elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (gameMode == GAME_PLAY && jukebox.audioObject.SongIsOver())
            {
                gameMode = END_SCREEN;
            }

            if (gameMode == START_SCREEN)
            {
                timeSinceLastScroll += elapsed;

                // While the exit prompt is open, the stick picks Yes (up) or No (down) directly.
                if (exitSelection != EXIT_HIDE)
                {
                    if (InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.75)
                        exitSelection = EXIT_YES;
                    else if (InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.75)
                        exitSelection = EXIT_NO;
                }
                else if (timeSinceLastScroll >= SCROLL_LIMIT && InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.75 && startSelection + 1 < NUM_START_SELECTIONS)
                {
                    timeSinceLastScroll = 0;
                    startSelection++;
                }
                else if (timeSinceLastScroll >= SCROLL_LIMIT && InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.75 && startSelection > 0)
                {
                    timeSinceLastScroll = 0;
                    startSelection--;
                }

                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                {
                    if (exitSelection == EXIT_NO)
                    {
                        exitSelection = EXIT_HIDE;
                    }
                    else if (exitSelection == EXIT_YES)
                    {
                        startSelection = START_PLAY;
                        exitSelection = EXIT_HIDE;

                        jukebox.Reset();
                    }
                    else if (startSelection == START_PLAY)
                    {
                        gameMode = LOAD_FILE;
                    }
                    else if (startSelection == START_EXIT)
                    {
                        exitSelection = EXIT_NO;
                    }
                }
            }
            else if (gameMode == LOAD_FILE)
            {
                timeSinceLastScroll += elapsed;

                if (InputManager.ControllerYBtnDown(PlayerIndex.One, false))
                {
                    gameMode = START_SCREEN;
                }
                else if (fileList.Length > 0 && InputManager.ControllerABtnDown(PlayerIndex.One, false))
                {
                    //if its a directory
                    if (Directory.Exists(fileList[currentFile]))
                    {
                        currentDirectory = fileList[currentFile];
                        fileList = ListFolder(currentDirectory);
                        currentFile = 0;
                    }
                    else if (fileList[currentFile].ToLower().EndsWith(".mp3"))
                    {
                        // The song is started and paused at once. It stays silent on the
                        // GAME_START screen until A unpauses it.
                        jukebox.audioObject.PlayFile(fileList[currentFile], true, 4, 0);
                        jukebox.audioObject.PauseSong();
                        gameMode = GAME_START;
                    }
                }
                else if (InputManager.ControllerBBtnDown(PlayerIndex.One, false))
                {
                    // B moves to the parent folder and puts the cursor back on the folder just
                    // left. At a root, GetParent returns null, and B drops back to the drive list.
                    if (currentDirectory != null && Directory.GetParent(currentDirectory) != null)
                    {
                        string folderLeft = currentDirectory;
                        currentDirectory = Directory.GetParent(currentDirectory).FullName;
                        fileList = ListFolder(currentDirectory);
                        currentFile = Math.Max(0, Array.IndexOf(fileList, folderLeft));
                    }
                    else
                    {
                        fileList = Directory.GetLogicalDrives();
                        currentDirectory = null;
                        currentFile = 0;
                    }
                }

                if (timeSinceLastScroll >= SCROLL_LIMIT && InputManager.ControllerLeftStick(PlayerIndex.One).Y > 0.75 && currentFile > 0)
                {
                    timeSinceLastScroll = 0;
                    currentFile--;
                }
                else if (timeSinceLastScroll >= SCROLL_LIMIT && InputManager.ControllerLeftStick(PlayerIndex.One).Y < -0.75 && currentFile < fileList.Length - 1)
                {
                    timeSinceLastScroll = 0;
                    currentFile++;
                }
            }
            else if (gameMode == GAME_START)
            {
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                {
                    jukebox.audioObject.UnpauseSong();
                    gameMode = GAME_PLAY;
                    ResetGame();
                }
            }
            else if (gameMode == GAME_PLAY)
            {
                // Presses are read before the notes move, so a press made as a note arrives
                // still counts for it.
                for (int i = 0; i < timeSincePress.Length; i++)
                    timeSincePress[i] += elapsed;
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                    timeSincePress[NOTE_A - 1] = 0;
                if (InputManager.ControllerBBtnDown(PlayerIndex.One, false))
                    timeSincePress[NOTE_B - 1] = 0;
                if (InputManager.ControllerXBtnDown(PlayerIndex.One, false))
                    timeSincePress[NOTE_X - 1] = 0;
                if (InputManager.ControllerYBtnDown(PlayerIndex.One, false))
                    timeSincePress[NOTE_Y - 1] = 0;

                UpdateNotes(elapsed);

                if (InputManager.ControllerStartBtnDown(PlayerIndex.One, false))
                {
                    //Pause
                    gameMode = PAUSE_SCREEN;
                    jukebox.audioObject.PauseSong();
                }
            }
            else if (gameMode == PAUSE_SCREEN)
            {
                if (InputManager.ControllerStartBtnDown(PlayerIndex.One, false))
                {
                    gameMode = GAME_PLAY;
                    jukebox.audioObject.UnpauseSong();
                }
            }
            else if (gameMode == END_SCREEN)
            {
                if (InputManager.ControllerABtnDown(PlayerIndex.One, false))
                    gameMode = START_SCREEN;
            }
        }

        /// <summary>
        /// Folders that can be listed, then the .mp3 files, each group sorted ignoring case. A
        /// folder whose files cannot be listed (no access) is left out.
        /// </summary>
        private string[] ListFolder(string folder)
        {
            List<string> entries = new List<string>();
            foreach (string subFolder in Directory.GetDirectories(folder))
            {
                try
                {
                    Directory.GetFiles(subFolder);
                    entries.Add(subFolder);
                }
                catch (Exception)
                {
                }
            }
            entries.Sort(StringComparer.OrdinalIgnoreCase);

            string[] songs = Directory.GetFiles(folder, "*.mp3");
            Array.Sort(songs, StringComparer.OrdinalIgnoreCase);
            entries.AddRange(songs);
            return entries.ToArray();
        }

        private void UpdateNotes(double elapsed)
        {
            // A note is spawned only when fewer than MAX_NOTES are falling. It starts just above
            // the screen in its button's lane.
            int beat = jukebox.audioObject.StaticGetBeat(NOTE_TIME);
            if (beat != NONE && numNotes < MAX_NOTES)
            {
                note[numNotes] = new Sprite(LANE_X[beat - 1], -NOTE_SIZE / 2);
                note[numNotes].type = beat;
                note[numNotes].width = NOTE_SIZE;
                note[numNotes].height = NOTE_SIZE;
                numNotes++;
            }

            int index = 0;
            while (index < numNotes)
            {
                note[index].timeSinceLastFrame += elapsed;
                if (note[index].timeSinceLastFrame >= NOTE_TIME)
                {
                    if (timeSincePress[note[index].type - 1] < PRESS_TIME)
                        score++;

                    // Swap-remove: the last note moves into this slot and is handled this same
                    // frame.
                    numNotes--;
                    note[index].Copy(ref note[numNotes]);
                    continue;
                }
                // y is the note's centre, reaching LINE_Y at exactly NOTE_TIME.
                note[index].y = (int)(note[index].baseY + (LINE_Y - note[index].baseY) * note[index].timeSinceLastFrame / NOTE_TIME);
                index++;
            }
        }

        /// <summary>
        /// The play scene is drawn under the GAME_START and PAUSE_SCREEN text too.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            spriteBatch.Draw(backgroundTexture, new Rectangle(0, 0, (int)(800 * jukebox.widthFactor), (int)(600 * jukebox.heightFactor)), Color.White);
            if (gameMode == GAME_START || gameMode == GAME_PLAY || gameMode == PAUSE_SCREEN)
            {
                spriteBatch.Draw(lineTexture, new Rectangle((int)(200 * jukebox.widthFactor), (int)((LINE_Y - 5) * jukebox.heightFactor), (int)(400 * jukebox.widthFactor), (int)(10 * jukebox.heightFactor)), Color.White);
                for (int index = 0; index < numNotes; index++)
                    spriteBatch.Draw(noteTexture, new Rectangle((int)((note[index].x - NOTE_SIZE / 2) * jukebox.widthFactor), (int)((note[index].y - NOTE_SIZE / 2) * jukebox.heightFactor), (int)(NOTE_SIZE * jukebox.widthFactor), (int)(NOTE_SIZE * jukebox.heightFactor)), LANE_COLOR[note[index].type - 1]);
            }
            spriteBatch.End();

            //glyphs
            Font.Begin();
            if (gameMode == START_SCREEN)
            {
                Font.Draw(FontStyle.Text, new Rectangle((int)(250 * jukebox.widthFactor), (int)(120 * jukebox.heightFactor), (int)(400 * jukebox.widthFactor), (int)(40 * jukebox.heightFactor)), 0, "Temple of Boom");
                // The prompt replaces Play and Exit while it is open. Yes is drawn above No.
                if (exitSelection != EXIT_HIDE)
                {
                    Font.Draw(FontStyle.Text, new Rectangle((int)(300 * jukebox.widthFactor), (int)(260 * jukebox.heightFactor), (int)(300 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), 0, "Are you sure?");
                    Font.Draw(FontStyle.Text, new Rectangle((int)(370 * jukebox.widthFactor), (int)(310 * jukebox.heightFactor), (int)(100 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), 0, "Yes", SelectionColor(exitSelection == EXIT_YES));
                    Font.Draw(FontStyle.Text, new Rectangle((int)(370 * jukebox.widthFactor), (int)(350 * jukebox.heightFactor), (int)(100 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), 0, "No", SelectionColor(exitSelection == EXIT_NO));
                }
                else
                {
                    Font.Draw(FontStyle.Text, new Rectangle((int)(360 * jukebox.widthFactor), (int)(260 * jukebox.heightFactor), (int)(100 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), 0, "Play", SelectionColor(startSelection == START_PLAY));
                    Font.Draw(FontStyle.Text, new Rectangle((int)(360 * jukebox.widthFactor), (int)(310 * jukebox.heightFactor), (int)(100 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), 0, "Exit", SelectionColor(startSelection == START_EXIT));
                }
            }
            else if (gameMode == LOAD_FILE)
            {
                if (currentDirectory != null)
                    Font.Draw(FontStyle.Text, new Rectangle((int)(100 * jukebox.widthFactor), (int)(60 * jukebox.heightFactor), (int)(600 * jukebox.widthFactor), (int)(20 * jukebox.heightFactor)), 0, currentDirectory);

                // FILE_ROWS rows, 20 units apart, centred on the selection where the list allows.
                int directorySlot = currentFile - FILE_ROWS / 2;
                if (directorySlot > fileList.Length - FILE_ROWS)
                    directorySlot = fileList.Length - FILE_ROWS;
                if (directorySlot < 0)
                    directorySlot = 0;
                for (int index = 0; index < FILE_ROWS && directorySlot + index < fileList.Length; index++)
                {
                    // Drives are shown whole, folders and songs by their own name only.
                    string stringToWrite = fileList[directorySlot + index];
                    if (currentDirectory != null)
                        stringToWrite = Path.GetFileName(stringToWrite);
                    Font.Draw(FontStyle.Text, new Rectangle((int)(100 * jukebox.widthFactor), (int)((100 + index * 20) * jukebox.heightFactor), (int)(600 * jukebox.widthFactor), (int)(20 * jukebox.heightFactor)), 0, stringToWrite, SelectionColor(directorySlot + index == currentFile));
                }
            }
            else if (gameMode == END_SCREEN)
            {
                Font.Draw(FontStyle.Text, new Rectangle((int)(250 * jukebox.widthFactor), (int)(220 * jukebox.heightFactor), (int)(400 * jukebox.widthFactor), (int)(40 * jukebox.heightFactor)), 0, "Final score " + score);
                Font.Draw(FontStyle.Text, new Rectangle((int)(300 * jukebox.widthFactor), (int)(300 * jukebox.heightFactor), (int)(300 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), 0, "Press A");
            }
            else
            {
                Font.Draw(FontStyle.Text, new Rectangle((int)(20 * jukebox.widthFactor), (int)(20 * jukebox.heightFactor), (int)(300 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), 0, "Score " + score);
                for (int lane = 0; lane < LANE_NAME.Length; lane++)
                    Font.Draw(FontStyle.Text, new Rectangle((int)((LANE_X[lane] - 10) * jukebox.widthFactor), (int)((LINE_Y + 20) * jukebox.heightFactor), (int)(40 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), 0, LANE_NAME[lane]);
                if (gameMode == GAME_START)
                    Font.Draw(FontStyle.Text, new Rectangle((int)(270 * jukebox.widthFactor), (int)(260 * jukebox.heightFactor), (int)(300 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), 0, "Press A to play");
                else if (gameMode == PAUSE_SCREEN)
                    Font.Draw(FontStyle.Text, new Rectangle((int)(340 * jukebox.widthFactor), (int)(260 * jukebox.heightFactor), (int)(200 * jukebox.widthFactor), (int)(30 * jukebox.heightFactor)), 0, "Paused");
            }
            Font.End();
        }

        /// <summary>
        /// The selected entry is drawn green, the others white.
        /// </summary>
        private Vector4 SelectionColor(bool selected)
        {
            if (selected)
                return new Vector4(0, 1, 0, 1);
            return new Vector4(1, 1, 1, 1);
        }
    }
}
