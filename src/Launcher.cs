/*
 * Runs a menu that lets player one's controller pick among seven sub-games, then hosts the chosen
 * one inside a single XNA window. The gameMode field drives everything. Update and Draw hand each
 * frame to the menu or to the active sub-game, and LoadGraphicsContent loads only the textures
 * that mode needs. Window_ClientSizeChanged is the single path for both resizing and switching
 * modes: it fits the back buffer to the mode's near 4:3 shape within the display, reloads graphics
 * content, and sets widthFactor and heightFactor, which every draw uses to scale from the mode's
 * standard coordinates. Reset returns to the menu by the same path.
 */
using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Jukebox {
	/// <summary>
	/// Owns the graphics device manager, the shared audio objects and one instance of each
	/// sub-game, each constructed with this launcher.
	/// </summary>
	public class Launcher : Game {
		private GraphicsDeviceManager graphics;
		private ContentManager content;
		private SpriteBatch spriteBatch;
		private Texture2D gui_baseTexture, gui_MH_highlightTexture, gui_RS_highlightTexture, gui_TC_highlightTexture, gui_JB_highlightTexture, gui_TB_highlightTexture, gui_MHL_highlightTexture, gui_RSL_highlightTexture, gui_creditsHighlightTexture, gui_exitHighlightTexture, gui_exitSelectedTexture, gui_yesNormalTexture, gui_yesHighlightTexture, gui_noNormalTexture, gui_noHighlightTexture;
		private Texture2D blackOutTexture;
		private Color ClearColor = new Color(new Vector4(0.4f, 0.4f, 0.45f, 1));
		/// <summary>
		/// Baseline client size per gameMode, where the row index equals the mode value 0 to 7.
		/// widthFactor and heightFactor are the current client size divided by the current mode's
		/// row. All rows are close to 4:3; for example, 1066/800 is 1.3325.
		/// </summary>
		private double[,] STANDARD_SIZE = new double[,] { { 800, 600 }, { 1066, 800 }, { 1280, 960 }, { 1066, 800 }, { 800, 600 }, { 800, 600 }, { 1066, 800 }, { 1280, 960 } };
		/// <summary>
		/// Scale from the mode's standard coordinates to pixels. It is 0 until the first resize,
		/// and Draw uses that as the signal to run one. The factors also hold the last size seen,
		/// so Window_ClientSizeChanged can tell which side the user dragged.
		/// </summary>
		public double widthFactor = 0, heightFactor = 0;
		private bool reload = true;
		private int gameMode = 0;
		/// <summary>
		/// Values 0 to 7 serve both as gameMode and as STANDARD_SIZE rows. CREDITS and EXIT are
		/// only menu selections, and Update never copies them into gameMode, so STANDARD_SIZE
		/// indexing stays in range.
		/// </summary>
		private const int LAUNCHER = 0, MR_HANDS = 1, RAINBOW_SURFER = 2, TACHYCARDIA = 3, JUKEBOTZ = 4, TEMPLE_OF_BOOM = 5, MR_HANDS_LIVE = 6, RAINBOW_SURFER_LIVE = 7, CREDITS = 8, EXIT = 9;
		/// <summary>
		/// Menu cursor laid out as two columns, with odd values on the left and even on the right,
		/// so up and down move by 2 and left and right by 1. It starts at 1 and can reach 10, which
		/// counts as the exit entry just as 9 does.
		/// </summary>
		private int gameSelection = 1;
		/// <summary>
		/// EXIT_HIDE means the exit confirmation is not shown; EXIT_NO or EXIT_YES means it is
		/// shown with that answer highlighted.
		/// </summary>
		private int exitSelection = -1;
		private const int EXIT_HIDE = -1, EXIT_NO = 0, EXIT_YES = 1;
		/// <summary>
		/// Seconds since the menu cursor last moved. A move needs at least SCROLL_LIMIT_OUTER, so a
		/// held stick steps at most once every 0.2 s.
		/// </summary>
		private double timeSinceLastScroll;
		private const double SCROLL_LIMIT_OUTER = 0.2;
		private const double SCROLL_LIMIT_INNER = 0.8;

		/// <summary>
		/// Public so code holding the launcher can reach them; all three are initialized in
		/// Initialize before the sub-games are.
		/// </summary>
		public AudioData audioObject;
		public AudioData audioObject2;
		public AudioDataLive audioObjectLive;

		// Games
		private MrHandsGame mrHands;
		private RainbowSurferGame rainbowSurfer;
		private TachycardiaGame tachycardia;
		private JukebotsGame jukebotz;
		private TempleOfBoomGame templeOfBoom;
		private MrHandsLiveGame mrHandsLive;
		private RainbowSurferLiveGame rainbowSurferLive;

		/// <summary>
		/// Only creates objects; device-dependent setup waits for Initialize.
		/// </summary>
		public Launcher() {
			graphics = new GraphicsDeviceManager(this);
			content = new ContentManager(Services);

			audioObject = new AudioData();
			audioObject2 = new AudioData();
			audioObjectLive = new AudioDataLive();

			mrHands = new MrHandsGame(this);
			rainbowSurfer = new RainbowSurferGame(this);
			tachycardia = new TachycardiaGame(this);
			jukebotz = new JukebotsGame(this);
			templeOfBoom = new TempleOfBoomGame(this);
			mrHandsLive = new MrHandsLiveGame(this);
			rainbowSurferLive = new RainbowSurferLiveGame(this);
		}

		/// <summary>
		/// Starts in an 800 by 600 resizable window matching the launcher row of STANDARD_SIZE,
		/// then sets up audio, fonts, input and sub-games, and loads the menu's graphics.
		/// </summary>
		protected override void Initialize() {
			graphics.PreferredBackBufferFormat = SurfaceFormat.Color;
			graphics.PreferredBackBufferWidth = 800;
			graphics.PreferredBackBufferHeight = 600;
			graphics.IsFullScreen = false;
			graphics.SynchronizeWithVerticalRetrace = false;
			graphics.PreferMultiSampling = false;

			graphics.ApplyChanges();

			Window.Title = "Jukebox";
			Window.AllowUserResizing = true;
			Window.ClientSizeChanged += new EventHandler<EventArgs>(Window_ClientSizeChanged);

			audioObject.Initialize();
			audioObject2.Initialize();
			audioObjectLive.Initialize();

			Font.Init(this);

			InputManager inputManager = new InputManager(this);
			// Added as a component so base.Update updates it each frame; Update here reads its
			// static controller methods.
			Components.Add(inputManager);

			mrHands.Initialize();
			rainbowSurfer.Initialize();
			tachycardia.Initialize();
			jukebotz.Initialize();
			templeOfBoom.Initialize();
			mrHandsLive.Initialize();
			rainbowSurferLive.Initialize();

			// Creates the menu textures and the first spriteBatch while gameMode is LAUNCHER.
			// UnloadGraphicsContent disposes spriteBatch unconditionally, so this must run before
			// any resize or mode switch.
			LoadGraphicsContent(true);
			base.Initialize();
		}

		/// <summary>
		/// Also called directly on a mode switch, on Reset and on the first Draw, so this is the
		/// one place where the window title, back buffer size, loaded graphics and scale factors
		/// are brought into line with gameMode.
		/// </summary>
		private void Window_ClientSizeChanged(object sender, EventArgs e) {
			// Dynamically change window height and width - maintains 4:3 ratio

			double maxWidth = graphics.GraphicsDevice.DisplayMode.Width - 50;
			double maxHeight = graphics.GraphicsDevice.DisplayMode.Height - 50;

			// Shrinks the display's usable area, 50 pixels less each way, to the mode's aspect.
			// For example, 1920 by 1080 gives 1870 by 1030; 1870/1030 is wider than 800/600, so
			// maxWidth becomes 1030 * 800 / 600, about 1373.
			if((maxWidth / maxHeight) < (STANDARD_SIZE[gameMode, 0] / STANDARD_SIZE[gameMode, 1])) {
				maxHeight = maxWidth * STANDARD_SIZE[gameMode, 1] / STANDARD_SIZE[gameMode, 0];
			}
			else {
				maxWidth = maxHeight * STANDARD_SIZE[gameMode, 0] / STANDARD_SIZE[gameMode, 1];
			}
			
			// CREDITS and EXIT never reach gameMode, so they have no title here.
			if(gameMode == LAUNCHER) {
				Window.Title = "Jukebox";
			}
			else if(gameMode == MR_HANDS) {
				Window.Title = "Mr Hands";
			}
			else if(gameMode == RAINBOW_SURFER) {
				Window.Title = "Rainbow Surfer";
			}
			else if(gameMode == TACHYCARDIA) {
				Window.Title = "Tachycardia";
			}
			else if(gameMode == JUKEBOTZ) {
				Window.Title = "Jukebots";
			}
			else if(gameMode == TEMPLE_OF_BOOM) {
				Window.Title = "Temple of Boom";
			}
			else if(gameMode == MR_HANDS_LIVE) {
				Window.Title = "Mr Hands Live";
			}
			else if(gameMode == RAINBOW_SURFER_LIVE) {
				Window.Title = "Rainbow Surfer Live";
			}
			

			// Comparing the new client size with the factors saved on the last call shows which
			// side was dragged; the other side is then derived at 4:3 with integer division. For
			// example, in the launcher at widthFactor 1, dragging to 1000 wide gives 1000/800 =
			// 1.25, so height becomes 3 * (1000 / 4) = 750. If neither side changed, the preferred
			// size is left as it was.
			if(widthFactor != (Window.ClientBounds.Width / STANDARD_SIZE[gameMode, 0])) {
				graphics.PreferredBackBufferHeight = 3 * (Window.ClientBounds.Width / 4);
				graphics.PreferredBackBufferWidth = Window.ClientBounds.Width;
			}
			else if(heightFactor != (Window.ClientBounds.Height / STANDARD_SIZE[gameMode, 1])) {
				graphics.PreferredBackBufferHeight = Window.ClientBounds.Height;
				graphics.PreferredBackBufferWidth = 4 * (Window.ClientBounds.Height / 3);
			}

			// If either side is over the limit, both are replaced by the limit, so the result
			// keeps the mode's aspect rather than the 4:3 derived above.
			if(graphics.PreferredBackBufferHeight > maxHeight || graphics.PreferredBackBufferWidth > maxWidth) {
				graphics.PreferredBackBufferHeight = (int)maxHeight;
				graphics.PreferredBackBufferWidth = (int)maxWidth;
			}

			// reload is raised just before ApplyChanges and LoadGraphicsContent lowers it, so the
			// unload and load below are skipped only if LoadGraphicsContent already ran during
			// ApplyChanges.
			reload = true;
			graphics.ApplyChanges();

			if(reload) {
				// Unloading first disposes the previous mode's textures and sprite batch; loading
				// then builds those for the current gameMode, which is how a mode switch swaps
				// content.
				UnloadGraphicsContent(false);
				LoadGraphicsContent(false);
			}
			
			// Taken from the client bounds after ApplyChanges, so they describe the size actually
			// in use and become the reference for the next call's drag check.
			widthFactor = (Window.ClientBounds.Width) / STANDARD_SIZE[gameMode, 0];
			heightFactor = (Window.ClientBounds.Height) / STANDARD_SIZE[gameMode, 1];
		}

		/// <summary>
		/// Lets five of the sub-games run their own exit handling, then disposes the font state set
		/// up by Font.Init.
		/// </summary>
		protected override void OnExiting(object sender, EventArgs e) {
			mrHands.OnExiting();
			rainbowSurfer.OnExiting();
			templeOfBoom.OnExiting();
			mrHandsLive.OnExiting();
			rainbowSurferLive.OnExiting();
			
			Font.Dispose();
		}

		/// <summary>
		/// Loads only what the current gameMode draws. For LAUNCHER that is the menu's embedded PNG
		/// resources; otherwise it is the sub-game's own content, plus, for MR_HANDS, TACHYCARDIA
		/// and MR_HANDS_LIVE, the blackOut texture the launcher draws over them. It always ends by
		/// making a new spriteBatch on the current device.
		/// </summary>
		protected void LoadGraphicsContent(bool loadAllContent) {
			reload = false;

			Assembly assembly = Assembly.GetExecutingAssembly();
			if(gameMode == LAUNCHER) {
				// Names are embedded-resource manifest names; a misspelt one makes
				// GetManifestResourceStream return null.
				gui_baseTexture = (Texture2D)Texture.FromFile(graphics.GraphicsDevice, assembly.GetManifestResourceStream("Jukebox.Launcher.base.png"));
				gui_MH_highlightTexture = (Texture2D)Texture.FromFile(graphics.GraphicsDevice, assembly.GetManifestResourceStream("Jukebox.Launcher.hands_selected.png"));
				gui_RS_highlightTexture = (Texture2D)Texture.FromFile(graphics.GraphicsDevice, assembly.GetManifestResourceStream("Jukebox.Launcher.surfer_selected.png"));
				gui_TC_highlightTexture = (Texture2D)Texture.FromFile(graphics.GraphicsDevice, assembly.GetManifestResourceStream("Jukebox.Launcher.tachy_selected.png"));
				gui_JB_highlightTexture = (Texture2D)Texture.FromFile(graphics.GraphicsDevice, assembly.GetManifestResourceStream("Jukebox.Launcher.juke_selected.png"));
				gui_TB_highlightTexture = (Texture2D)Texture.FromFile(graphics.GraphicsDevice, assembly.GetManifestResourceStream("Jukebox.Launcher.temple_selected.png"));
				gui_MHL_highlightTexture = (Texture2D)Texture.FromFile(graphics.GraphicsDevice, assembly.GetManifestResourceStream("Jukebox.Launcher.hands_live_selected.png"));
				gui_RSL_highlightTexture = (Texture2D)Texture.FromFile(graphics.GraphicsDevice, assembly.GetManifestResourceStream("Jukebox.Launcher.surfer_live_selected.png"));
				gui_creditsHighlightTexture = (Texture2D)Texture.FromFile(graphics.GraphicsDevice, assembly.GetManifestResourceStream("Jukebox.Launcher.credits_selected.png"));
				gui_exitHighlightTexture = (Texture2D)Texture.FromFile(graphics.GraphicsDevice, assembly.GetManifestResourceStream("Jukebox.Launcher.exit_rollover.png"));
				gui_exitSelectedTexture = (Texture2D)Texture.FromFile(graphics.GraphicsDevice, assembly.GetManifestResourceStream("Jukebox.Launcher.exit_selected.png"));
				gui_yesNormalTexture = (Texture2D)Texture.FromFile(graphics.GraphicsDevice, assembly.GetManifestResourceStream("Jukebox.Launcher.yes_normal.png"));
				gui_yesHighlightTexture = (Texture2D)Texture.FromFile(graphics.GraphicsDevice, assembly.GetManifestResourceStream("Jukebox.Launcher.yes_highlight.png"));
				gui_noNormalTexture = (Texture2D)Texture.FromFile(graphics.GraphicsDevice, assembly.GetManifestResourceStream("Jukebox.Launcher.no_normal.png"));
				gui_noHighlightTexture = (Texture2D)Texture.FromFile(graphics.GraphicsDevice, assembly.GetManifestResourceStream("Jukebox.Launcher.no_highlight.png"));
			}
			else if(gameMode == MR_HANDS) {
				mrHands.LoadGraphicsContent(graphics.GraphicsDevice);
				// Used by Draw to cover the sides of the 1066 by 800 picture; only these three
				// modes load and draw it.
				blackOutTexture = (Texture2D)Texture.FromFile(graphics.GraphicsDevice, assembly.GetManifestResourceStream("Jukebox.blackOut.png"));
			}
			else if(gameMode == RAINBOW_SURFER) {
				rainbowSurfer.LoadGraphicsContent(graphics.GraphicsDevice);
			}
			else if(gameMode == TACHYCARDIA) {
				tachycardia.LoadGraphicsContent(graphics.GraphicsDevice);
				blackOutTexture = (Texture2D)Texture.FromFile(graphics.GraphicsDevice, assembly.GetManifestResourceStream("Jukebox.blackOut.png"));
			}
			else if(gameMode == JUKEBOTZ) {
				jukebotz.LoadGraphicsContent(graphics.GraphicsDevice);
			}
			else if(gameMode == TEMPLE_OF_BOOM) {
				templeOfBoom.LoadGraphicsContent(graphics.GraphicsDevice);
			}
			else if(gameMode == MR_HANDS_LIVE) {
				mrHandsLive.LoadGraphicsContent(graphics.GraphicsDevice);
				blackOutTexture = (Texture2D)Texture.FromFile(graphics.GraphicsDevice, assembly.GetManifestResourceStream("Jukebox.blackOut.png"));
			}
			else if(gameMode == RAINBOW_SURFER_LIVE) {
				rainbowSurferLive.LoadGraphicsContent(graphics.GraphicsDevice);
			}

			spriteBatch = new SpriteBatch(graphics.GraphicsDevice);
		}

		/// <summary>
		/// With unloadAllContent true it also unloads the ContentManager, while
		/// Window_ClientSizeChanged passes false. Textures never loaded are still null and are
		/// skipped.
		/// </summary>
		protected void UnloadGraphicsContent(bool unloadAllContent) {
			if(unloadAllContent) {
				content.Unload();
			}
			// LoadGraphicsContent makes new textures and a new sprite batch for the next mode, so
			// the ones made for the last mode are released here.
			foreach(Texture2D texture in new Texture2D[] { gui_baseTexture, gui_MH_highlightTexture, gui_RS_highlightTexture, gui_TC_highlightTexture, gui_JB_highlightTexture, gui_TB_highlightTexture, gui_MHL_highlightTexture, gui_RSL_highlightTexture, gui_creditsHighlightTexture, gui_exitHighlightTexture, gui_exitSelectedTexture, gui_yesNormalTexture, gui_yesHighlightTexture, gui_noNormalTexture, gui_noHighlightTexture, blackOutTexture }) {
				if(texture != null) {
					texture.Dispose();
				}
			}
			// Requires LoadGraphicsContent to have run at least once, since spriteBatch is only
			// created there.
			spriteBatch.Dispose();
		}
		
		/// <summary>
		/// In LAUNCHER mode this drives the menu from player one's left stick and A button; in any
		/// other mode it only forwards the frame to the active sub-game.
		/// </summary>
		protected override void Update(GameTime gameTime) {
			double elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
			if(gameMode == LAUNCHER) {
				timeSinceLastScroll += elapsed;

				// While the exit confirmation shows, the stick only picks an answer: up (Y above
				// 0.75) selects yes and down selects no, matching yes being drawn above no. Grid
				// movement is frozen meanwhile.
				if(exitSelection != EXIT_HIDE) {
					if(InputManager.ControllerLeftStick(PlayerIndex.One).Y > .75) {
						exitSelection = EXIT_YES;
					}
					else if(InputManager.ControllerLeftStick(PlayerIndex.One).Y < -.75) {
						exitSelection = EXIT_NO;
					}
				}
				else {
					// Down adds 2 while below EXIT, so 7 goes to 9 and 8 goes to 10. Up subtracts
					// 2 while above 2, so the top row, 1 and 2, stays put.
					if(timeSinceLastScroll >= SCROLL_LIMIT_OUTER && InputManager.ControllerLeftStick(PlayerIndex.One).Y < -.75) {
						if(gameSelection < EXIT) {
							timeSinceLastScroll = 0;
							gameSelection += 2;
						}
					}
					else if(timeSinceLastScroll >= SCROLL_LIMIT_OUTER && InputManager.ControllerLeftStick(PlayerIndex.One).Y > .75) {
						if(gameSelection > 2) {
							timeSinceLastScroll = 0;
							gameSelection -= 2;
						}
					}
					// Horizontal moves share the timer, so a vertical move that just reset it to 0
					// blocks one in the same frame. Left works only from even values and right
					// only from odd; for example, 9 right gives 10 and 10 left gives 9.
					if(timeSinceLastScroll >= SCROLL_LIMIT_OUTER && InputManager.ControllerLeftStick(PlayerIndex.One).X < -.75 && gameSelection % 2 == 0) {
						timeSinceLastScroll = 0;
						gameSelection--;
					}
					else if(timeSinceLastScroll >= SCROLL_LIMIT_OUTER && InputManager.ControllerLeftStick(PlayerIndex.One).X > .75 && gameSelection % 2 == 1) {
						timeSinceLastScroll = 0;
						gameSelection++;
					}
				}

				// A on the exit entry opens the confirmation with no preselected. On no it closes
				// the confirmation, on yes it exits, and on CREDITS nothing happens.
				if(InputManager.ControllerABtnDown(PlayerIndex.One, false)) {
					if(exitSelection == EXIT_NO) {
						exitSelection = EXIT_HIDE;
					}
					else if(exitSelection == EXIT_YES) {
						Exit();
					}
					else {
						if(gameSelection >= EXIT) {
							exitSelection = EXIT_NO;
						}
						else {
							if(gameSelection != CREDITS) {
								// Switching mode goes through the resize handler, so the window is
								// refitted to the new STANDARD_SIZE row, the menu textures are
								// disposed and the sub-game's graphics are loaded.
								gameMode = gameSelection;
								Window_ClientSizeChanged(new object(), new EventArgs());
							}
						}
					}
				}
			}
			else if(gameMode == MR_HANDS) {
				mrHands.Update(gameTime);
			}
			else if(gameMode == RAINBOW_SURFER) {
				rainbowSurfer.Update(gameTime);
			}
			else if(gameMode == TACHYCARDIA) {
				tachycardia.Update(gameTime);
			}
			else if(gameMode == JUKEBOTZ) {
				jukebotz.Update(gameTime);
			}
			else if(gameMode == TEMPLE_OF_BOOM) {
				templeOfBoom.Update(gameTime);
			}
			else if(gameMode == MR_HANDS_LIVE) {
				mrHandsLive.Update(gameTime);
			}
			else if(gameMode == RAINBOW_SURFER_LIVE) {
				rainbowSurferLive.Update(gameTime);
			}
			// Also updates added components, including the InputManager.
			base.Update(gameTime);
		}

		/// <summary>
		/// Clears to black, then draws the menu or the active sub-game, followed by any overlay the
		/// launcher adds for that sub-game.
		/// </summary>
		protected override void Draw(GameTime gameTime) {
			// widthFactor is 0 only before any resize has run, so the first frame computes the
			// scale factors and reloads content before drawing.
			if(widthFactor == 0) Window_ClientSizeChanged(new object(), new EventArgs());
			graphics.GraphicsDevice.Clear(Color.Black);

			if(gameMode == LAUNCHER) {
				spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

				// Menu art is laid out in 800 by 600 coordinates multiplied by the factors. Each
				// state draws the full-screen base, then one full-screen overlay, plus the two
				// answer buttons while the confirmation shows.
				if(exitSelection == EXIT_YES) {
					spriteBatch.Draw(gui_baseTexture, new Rectangle((int)(0 * widthFactor), (int)(0 * heightFactor), (int)(800 * widthFactor), (int)(600 * heightFactor)), Color.White);
					spriteBatch.Draw(gui_exitSelectedTexture, new Rectangle((int)(0 * widthFactor), (int)(0 * heightFactor), (int)(800 * widthFactor), (int)(600 * heightFactor)), Color.White);

					// Yes sits at (474, 398) above no at (482, 428); the highlighted variant of
					// one answer is paired with the normal variant of the other.
					spriteBatch.Draw(gui_noNormalTexture, new Rectangle((int)(482 * widthFactor), (int)(428 * heightFactor), (int)(46 * widthFactor), (int)(27 * heightFactor)), Color.White);
					spriteBatch.Draw(gui_yesHighlightTexture, new Rectangle((int)(474 * widthFactor), (int)(398 * heightFactor), (int)(64 * widthFactor), (int)(27 * heightFactor)), Color.White);
				}
				else if(exitSelection == EXIT_NO) {
					spriteBatch.Draw(gui_baseTexture, new Rectangle((int)(0 * widthFactor), (int)(0 * heightFactor), (int)(800 * widthFactor), (int)(600 * heightFactor)), Color.White);
					spriteBatch.Draw(gui_exitSelectedTexture, new Rectangle((int)(0 * widthFactor), (int)(0 * heightFactor), (int)(800 * widthFactor), (int)(600 * heightFactor)), Color.White);

					spriteBatch.Draw(gui_noHighlightTexture, new Rectangle((int)(482 * widthFactor), (int)(428 * heightFactor), (int)(46 * widthFactor), (int)(27 * heightFactor)), Color.White);
					spriteBatch.Draw(gui_yesNormalTexture, new Rectangle((int)(474 * widthFactor), (int)(398 * heightFactor), (int)(64 * widthFactor), (int)(27 * heightFactor)), Color.White);
				}
				else {
					if(gameSelection == MR_HANDS) {
						spriteBatch.Draw(gui_baseTexture, new Rectangle((int)(0 * widthFactor), (int)(0 * heightFactor), (int)(800 * widthFactor), (int)(600 * heightFactor)), Color.White);
						spriteBatch.Draw(gui_MH_highlightTexture, new Rectangle((int)(0 * widthFactor), (int)(0 * heightFactor), (int)(800 * widthFactor), (int)(600 * heightFactor)), Color.White);
					}
					else if(gameSelection == RAINBOW_SURFER) {
						spriteBatch.Draw(gui_baseTexture, new Rectangle((int)(0 * widthFactor), (int)(0 * heightFactor), (int)(800 * widthFactor), (int)(600 * heightFactor)), Color.White);
						spriteBatch.Draw(gui_RS_highlightTexture, new Rectangle((int)(0 * widthFactor), (int)(0 * heightFactor), (int)(800 * widthFactor), (int)(600 * heightFactor)), Color.White);
					}
					else if(gameSelection == TACHYCARDIA) {
						spriteBatch.Draw(gui_baseTexture, new Rectangle((int)(0 * widthFactor), (int)(0 * heightFactor), (int)(800 * widthFactor), (int)(600 * heightFactor)), Color.White);
						spriteBatch.Draw(gui_TC_highlightTexture, new Rectangle((int)(0 * widthFactor), (int)(0 * heightFactor), (int)(800 * widthFactor), (int)(600 * heightFactor)), Color.White);
					}
					else if(gameSelection == JUKEBOTZ) {
						spriteBatch.Draw(gui_baseTexture, new Rectangle((int)(0 * widthFactor), (int)(0 * heightFactor), (int)(800 * widthFactor), (int)(600 * heightFactor)), Color.White);
						spriteBatch.Draw(gui_JB_highlightTexture, new Rectangle((int)(0 * widthFactor), (int)(0 * heightFactor), (int)(800 * widthFactor), (int)(600 * heightFactor)), Color.White);
					}
					else if(gameSelection == TEMPLE_OF_BOOM) {
						spriteBatch.Draw(gui_baseTexture, new Rectangle((int)(0 * widthFactor), (int)(0 * heightFactor), (int)(800 * widthFactor), (int)(600 * heightFactor)), Color.White);
						spriteBatch.Draw(gui_TB_highlightTexture, new Rectangle((int)(0 * widthFactor), (int)(0 * heightFactor), (int)(800 * widthFactor), (int)(600 * heightFactor)), Color.White);
					}
					else if(gameSelection == MR_HANDS_LIVE) {
						spriteBatch.Draw(gui_baseTexture, new Rectangle((int)(0 * widthFactor), (int)(0 * heightFactor), (int)(800 * widthFactor), (int)(600 * heightFactor)), Color.White);
						spriteBatch.Draw(gui_MHL_highlightTexture, new Rectangle((int)(0 * widthFactor), (int)(0 * heightFactor), (int)(800 * widthFactor), (int)(600 * heightFactor)), Color.White);
					}
					else if(gameSelection == RAINBOW_SURFER_LIVE) {
						spriteBatch.Draw(gui_baseTexture, new Rectangle((int)(0 * widthFactor), (int)(0 * heightFactor), (int)(800 * widthFactor), (int)(600 * heightFactor)), Color.White);
						spriteBatch.Draw(gui_RSL_highlightTexture, new Rectangle((int)(0 * widthFactor), (int)(0 * heightFactor), (int)(800 * widthFactor), (int)(600 * heightFactor)), Color.White);
					}
					else if(gameSelection == CREDITS) {
						spriteBatch.Draw(gui_baseTexture, new Rectangle((int)(0 * widthFactor), (int)(0 * heightFactor), (int)(800 * widthFactor), (int)(600 * heightFactor)), Color.White);
						spriteBatch.Draw(gui_creditsHighlightTexture, new Rectangle((int)(0 * widthFactor), (int)(0 * heightFactor), (int)(800 * widthFactor), (int)(600 * heightFactor)), Color.White);
					}
					else if(gameSelection >= EXIT) {
						spriteBatch.Draw(gui_baseTexture, new Rectangle((int)(0 * widthFactor), (int)(0 * heightFactor), (int)(800 * widthFactor), (int)(600 * heightFactor)), Color.White);
						spriteBatch.Draw(gui_exitHighlightTexture, new Rectangle((int)(0 * widthFactor), (int)(0 * heightFactor), (int)(800 * widthFactor), (int)(600 * heightFactor)), Color.White);
					}
				}
				spriteBatch.End();
			}
			// In the 1066 by 800 space of these modes, the left bar spans -5 to 233 and the right
			// starts at 833, both 810 high from -5, which leaves a 600-wide middle strip. Ceiling
			// on the widths and Floor on the right bar's x round toward covering more rather than
			// leaving a gap.
			if(gameMode == MR_HANDS) {
				mrHands.Draw(gameTime);
				spriteBatch.Begin();
				spriteBatch.Draw(blackOutTexture, new Rectangle((int)(Math.Ceiling(-5 * widthFactor)), (int)(-5 * heightFactor), (int)(Math.Ceiling(238 * widthFactor)), (int)(810 * heightFactor)), Color.White);
				spriteBatch.Draw(blackOutTexture, new Rectangle((int)(Math.Floor(833 * widthFactor)), (int)(-5 * heightFactor), (int)(Math.Ceiling(238 * widthFactor)), (int)(810 * heightFactor)), Color.White);
				spriteBatch.End();
			}
			else if(gameMode == RAINBOW_SURFER) {
				rainbowSurfer.Draw(gameTime);
			}
			else if(gameMode == TACHYCARDIA) {
				tachycardia.Draw(gameTime);
				spriteBatch.Begin();
				spriteBatch.Draw(blackOutTexture, new Rectangle((int)(Math.Ceiling(-5 * widthFactor)), (int)(-5 * heightFactor), (int)(Math.Ceiling(238 * widthFactor)), (int)(810 * heightFactor)), Color.White);
				spriteBatch.Draw(blackOutTexture, new Rectangle((int)(Math.Floor(833 * widthFactor)), (int)(-5 * heightFactor), (int)(Math.Ceiling(238 * widthFactor)), (int)(810 * heightFactor)), Color.White);
				spriteBatch.End();
			}
			else if(gameMode == JUKEBOTZ) {
				jukebotz.Draw(gameTime);
			}
			else if(gameMode == TEMPLE_OF_BOOM) {
				templeOfBoom.Draw(gameTime);
			}
			else if(gameMode == MR_HANDS_LIVE) {
				mrHandsLive.Draw(gameTime);
				spriteBatch.Begin();
				spriteBatch.Draw(blackOutTexture, new Rectangle((int)(Math.Ceiling(-5 * widthFactor)), (int)(-5 * heightFactor), (int)(Math.Ceiling(238 * widthFactor)), (int)(810 * heightFactor)), Color.White);
				spriteBatch.Draw(blackOutTexture, new Rectangle((int)(Math.Floor(833 * widthFactor)), (int)(-5 * heightFactor), (int)(Math.Ceiling(238 * widthFactor)), (int)(810 * heightFactor)), Color.White);
				spriteBatch.End();
			}
			else if(gameMode == RAINBOW_SURFER_LIVE) {
				rainbowSurferLive.Draw(gameTime);
			}

			base.Draw(gameTime);
		}

		/// <summary>
		/// Returns to the menu from any mode. The resize call refits the window to 800 by 600
		/// proportions, disposes the launcher's blackOut texture and reloads the menu textures.
		/// gameSelection and exitSelection keep their values.
		/// </summary>
		public void Reset() {
			gameMode = LAUNCHER;

			Window_ClientSizeChanged(new object(), new EventArgs());
		}
	}
}
