/*
 * Runs a level editor and level player for a 2D game built on a Farseer physics World. It keeps
 * two parallel records: the list of live game pieces, and a list of text lines with one line per
 * placed piece, which Save writes out and BuildLevel parses back. Each piece stores the index of
 * its line, so a deletion can blank the right line. In editor mode, Update reads the keys and
 * mouse to pick a tile (GPindex becomes currentSelectedTile), place it at the cursor through
 * addGamePiece plus a matching "@Type ..." line, or delete it, and scrolls by changing the static
 * screen offset that every piece draws with. Toggling editor mode adds or removes a player circle
 * at StartPos for a test run, and Load or PlayMode reset everything and rebuild the level line by
 * line.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using PolyGameEngine.GamePieces;
using PolyGameEngine.GamePieces.Common;
using PolyMorph.CustomGamePieces;
using PolyGameEngine.LevelTools;
using PolyGameEngine.Tools;
using FarseerPhysics.Dynamics;
using FarseerPhysics;
using FarseerPhysics.Factories;
namespace PolyMorph.LevelEditor
{
    /// <summary>
    /// Adds itself to the game's components in its constructor and publishes itself through the
    /// static Singleton, which loadNext and Reload use. The piece list, text lines, start position,
    /// level size and current selection are static, so every instance shares them.
    /// </summary>
    public class Level : DrawableGameComponent
    {
        /// <summary>
        /// Keys for the Textures dictionary and for the editor selection. ClockwiseArrow,
        /// AntiClockwiseArrow and TeleportOut are never chosen through GPindex: the arrows only
        /// label previews, and TeleportOut is reached only by the first teleporter click.
        /// </summary>
        public enum TileName
        {
            Stone, Wood ,Steel, Plastic,Rubber
            ,Lava, Oil ,Water ,Fan, Quicksand, Magnet
            ,SpikeyRobin, CrossPlank ,Plank ,Spike ,Vacuum, Quarterpipe, 
            BigBoulder, MediumBoulder, SmallBoulder, TeleportIn, TeleportOut, 
            ClockwiseArrow, AntiClockwiseArrow, Start, Fin, GravityShift
        }

        /// <summary>
        /// Set by the constructor to the newest Level; the static loadNext and Reload reach the
        /// instance only through it.
        /// </summary>
        public static Level Singleton;
        /// <summary>
        /// Materials keyed by identifier. "Default" carries the Stone texture and there is no
        /// "Stone" key, which is why both parsers map the name "Stone" to DefaultMaterial.
        /// </summary>
        private Dictionary<string, Material> materials = new Dictionary<string, Material>();
        /// <summary>
        /// Filled once by LoadTextures; looking up a TileName that was not added there throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<TileName, Texture2D> Textures = new Dictionary<TileName, Texture2D>();
        /// <summary>
        /// Every live piece. The camera reads index 0 as the player, so the player must come first:
        /// Save writes the settings line first, which makes the player the first piece on load, and
        /// ToggleEditorMode inserts its player at 0.
        /// </summary>
        private static List<GamePiece> gamePieces = new List<GamePiece>();
        /// <summary>
        /// One text line per placed piece, in placement order, plus the settings line after a load.
        /// A piece's SaveLineIndex points into this list, and deletions write "" in place instead
        /// of removing, so the indices of later pieces stay valid.
        /// </summary>
        private static List<string> stringList = new List<string>();
        /// <summary>
        /// Placement angle in radians; the rotation property reads and writes it in degrees.
        /// </summary>
        private float rot = 0.0f;
        /// <summary>
        /// Motor speed for rotating pieces. It changes by two per wheel step, is negated with
        /// LeftAlt and set to zero with a middle click, and its sign picks the preview arrow.
        /// </summary>
        private float rpm = 0.0f;
        /// <summary>
        /// Selection index from 0 to 23, turned into a tile by UpdateCurrentSelectedTile.
        /// </summary>
        private int GPindex = 0;
        /// <summary>
        /// Index into Backgrounds, from 0 to 10; it is written to and read from the settings line.
        /// </summary>
        private int BGindex = 0;
        /// <summary>
        /// Next free index in stringList. It must equal stringList.Count before an editor
        /// placement, so the piece's SaveLineIndex matches the line appended right after it.
        /// </summary>
        private int SaveLineCounter = 0;
        /// <summary>
        /// Name handed to FileHandler. Save replaces it with what FileHandler.Save returns, and
        /// loadNext derives the next level's name from it.
        /// </summary>
        public static string currentLevel = "Level0";
        /// <summary>
        /// While true, the arrow keys size the level border instead of selecting tiles, and placing
        /// is blocked.
        /// </summary>
        public bool BuildBorder = false;
        private List<Texture2D> Backgrounds = new List<Texture2D>();
        private Border border;
        /// <summary>
        /// Player spawn point in level coordinates. It is set by the Start tile or by a loaded
        /// settings line, and the editor draws a marker there.
        /// </summary>
        static Vector2 StartPos = new Vector2(46, 46);
        public bool editorMode;
        /// <summary>
        /// Player circle used for a test run inside the editor; ToggleEditorMode creates it and
        /// later removes it.
        /// </summary>
        GamePiece UNITGP;
        PhysicsGame physicsGame;
        SpriteBatch sb;
        SpriteFont font;
        /// <summary>
        /// True between the two clicks that place a teleporter; meanwhile tile selection is frozen
        /// and every editor key except left click is ignored.
        /// </summary>
        bool WaitingForTilePlacement = false;
        static TileName currentSelectedTile;
        #region Properties
        /// <summary>
        /// Goes through physicsGame, so it works only after the constructor has set that field.
        /// </summary>
        public ContentManager Content
        {
            get { return physicsGame.Content; }
        }
        public GameComponentCollection Components
        {
            get { return physicsGame.Components; }
        }
        /// <summary>
        /// Throws if "Default" is missing; AddMaterials adds it during construction.
        /// </summary>
        public Material DefaultMaterial
        {
            get { return materials["Default"]; }
            set { materials["Default"] = value; }
        }
        public Texture2D DefaultTexture
        {
            get { return materials["Default"].Texture; }
        }
        public bool EditorMode
        {
            get { return editorMode; }
            set
            {
                editorMode = value;
            }
        }
        public GraphicsDeviceManager graphics
        {
            get { return (physicsGame.graphics); }
        }
        /// <summary>
        /// Holding LeftControl gives the raw cursor position, otherwise the grid-snapped one.
        /// LeftControl also turns the arrow keys into gravity controls in HandleInput, so gravity
        /// edits happen with snapping off.
        /// </summary>
        private Vector2 mouseposition
        {
            get 
            {
                if (InputMan.IsKeyDown(Keys.LeftControl))
                    return InputMan.MousePosition; //No grid
                else
                    return InputMan.MousePositionGrid; //Grid
            }
        }
        /// <summary>
        /// The static screen offset that every piece adds to its level position when drawn, so
        /// level position = screen position − Offset. Both camera methods clamp it to zero or below
        /// each frame.
        /// </summary>
        public Vector2 Offset
        {
            get
            {
                return GamePiece._ScreenOffset;
            }
        }
        public float Yoffset
        {
            get { return GamePiece._ScreenOffset.Y; }
            set { GamePiece._ScreenOffset.Y = value; }
        }
        public float Xoffset
        {
            get { return GamePiece._ScreenOffset.X; }
            set { GamePiece._ScreenOffset.X = value; }
        }
        /// <summary>
        /// Reads gamePieces[0] and throws when the list is empty; HandleCamera checks the count
        /// before the camera code uses it.
        /// </summary>
        public Vector2 PlayerPosition
        {
            get
            {
                return gamePieces[0].position;
            }
        }
        public Vector2 PlayerVelocity
        {
            get
            {
                return gamePieces[0].Velocity;
            }
        }
        /// <summary>
        /// Also returns index 0, the first piece in the list. addGamePiece appends, so this is the
        /// newest piece only when the list holds a single piece.
        /// </summary>
        public GamePiece PreviouslyAddedGamePiece
        {
            get
            {
                return gamePieces[0];
            }
        }
        /// <summary>
        /// Degrees view of rot; Update adds five times the wheel direction through this setter.
        /// Example: rot = π/2 reads back as 90.
        /// </summary>
        public float rotation
        {
            get { return MathHelper.ToDegrees(rot); }
            set { rot = MathHelper.ToRadians(value); }
        }

        /// <summary>
        /// Margin in pixels kept between the player and each screen edge before HandleOnUserCamera
        /// scrolls.
        /// </summary>
        public Vector2 ScreenMoveLimitSize
        {
            get
            {
                int Xlimit = 250;
                int Ylimit = 250;
                return new Vector2(Xlimit, Ylimit);
            }
        }

        /// <summary>
        /// Current size of the graphics device viewport in pixels, used for the camera clamps and
        /// the text layout in Draw.
        /// </summary>
        public Vector2 viewport
        {
            get { return new Vector2(physicsGame.graphics.GraphicsDevice.Viewport.Width, physicsGame.graphics.GraphicsDevice.Viewport.Height); }
        }
        #endregion
        //vars for world
        static Vector2 gravity;
        /// <summary>
        /// Level position of the first teleporter click, held until the second click and drawn as
        /// the entry marker meanwhile.
        /// </summary>
        static Vector2 tempStartPosition;
        #region PersonalZoneOfPhysics

        /// <summary>
        /// The single physics world: pieces, border and player are all built in it, Reset and
        /// EditMode clear it, and Update steps it.
        /// </summary>
        World world;
        /// <summary>
        /// The getter reads the world. The setter also stores the value in the static gravity
        /// cache, which ToggleEditorMode copies back into the world when a test run ends.
        /// </summary>
        private Vector2 Gravity { get { return (world.Gravity); } set { gravity = value; world.Gravity = (value); } }
        
        /// <summary>
        /// Changes one gravity component in both the cache and the world; Save writes both
        /// components into the settings line.
        /// </summary>
        private float GravityX { get { return world.Gravity.X; } set { gravity.X = value; world.Gravity.X = value; } }
        private float GravityY { get { return world.Gravity.Y; } set { gravity.Y = value; world.Gravity.Y = value; } }

        /// <summary>
        /// Level width and height in pixels; the camera clamps to it and the Border is built from
        /// it. Reset sets it to zero until border sizing or a settings line gives it a value.
        /// </summary>
        public static Vector2 levelSize;
        #endregion
        /// <summary>
        /// physicsGame is assigned before anything that reads Content, Components or graphics. The
        /// world starts with zero gravity until Reset or a settings line sets it. Adding itself to
        /// Components makes the game call Update and Draw.
        /// </summary>
        public Level(PhysicsGame PhysicsGame)
            : base(PhysicsGame)
        {
            Singleton = this;
            physicsGame = PhysicsGame;
            //set up physics
            world = new World(Vector2.Zero);

            font = Content.Load<SpriteFont>("Fonts\\font");
            sb = physicsGame.spriteBatch;
            LoadTextures();
            AddMaterials();

            Components.Add(this);
            DebugStuff();
        }

        #region Methods

        /// <summary>
        /// Initializes the piece, stamps it with the current SaveLineCounter as its line index,
        /// registers it and advances the counter. Only proper subclasses of Unit are kept out of
        /// Components; BuildLevel adds the player returned by BuildLevelLine itself. Example: with
        /// three lines already in stringList the counter is 3, the piece gets index 3, and the
        /// caller's following stringList.Add puts its line at index 3.
        /// </summary>
        public GamePiece addGamePiece(GamePiece GamePiece)
        {
            GamePiece.Initialize();
            GamePiece.SaveLineIndex = SaveLineCounter; // its line in stringList, which a deletion blanks
            if (!GamePiece.GetType().IsSubclassOf(typeof(Unit)))
                Components.Add(GamePiece);
            gamePieces.Add(GamePiece);
            SaveLineCounter++;
            return GamePiece;
        }
        /// <summary>
        /// Dictionary.Add throws ArgumentException when the identifier already exists, and nothing
        /// here ever clears materials, so each identifier can be added only once per run.
        /// </summary>
        public void addMaterial(Material Material)
        {
            materials.Add(Material.Identifier, Material);
        }
        public void AddMaterials()
        {
            addMaterial(new Material(Content.Load<Texture2D>("Materials//Stone"),"Default",0.8f,0.2f));
            addMaterial(new Material(loadMaterial("Wood"),"Wood",0.8f,0.5f));
            addMaterial(new Material(loadMaterial("Steel"), "Steel", 0.8f, 0.2f));
            addMaterial(new Material(loadMaterial("Rubber"), "Rubber", 1f, 0.95f));
            addMaterial(new Material(loadMaterial("Plastic"), "Plastic", 0.6f, 0.7f));
        }
        /// <summary>
        /// Runs every Update while BuildBorder is set. The view is pinned to the origin, and each
        /// held arrow key changes the size by 50 pixels per frame, clamped to 50–3900 on both axes.
        /// Example: at 3880 wide, Right gives 3930, which is clamped to 3900. Enter builds the
        /// Border from the final size, adds it as a component and returns to placing pieces.
        /// </summary>
        public void BuildBorderLoop()
        {
            GamePiece._ScreenOffset = Vector2.Zero;
            if (InputMan.IsKeyDown(Keys.Right))
                levelSize.X += 50;
            if (InputMan.IsKeyDown(Keys.Down))
                levelSize.Y += 50;
            if (InputMan.IsKeyDown(Keys.Left))
                levelSize.X -= 50;
            if (InputMan.IsKeyDown(Keys.Up))
                levelSize.Y -= 50;

            if (levelSize.X > 3900)
                levelSize.X = 3900;
            if (levelSize.Y > 3900)
                levelSize.Y = 3900;
            // Reset leaves the size at 0, so the first sizing frame raises both axes to 50.
            if (levelSize.X <= 50)
                levelSize.X = 50;
            if (levelSize.Y <= 50)
                levelSize.Y = 50;

            if (InputMan.OnPress(Keys.Enter))
            {
                BuildBorder = false;
                border = new Border(physicsGame, world, levelSize, DefaultTexture);
                Components.Add(border);
            }
        }
        /// <summary>
        /// Places the selected tile at the cursor, converted to level coordinates by subtracting
        /// the offset. Each case builds the piece and then appends a line whose space-separated
        /// fields the matching BuildLevelLine branch reads back by position, so the writer and the
        /// parser must change together. sign, which is +1 or −1 from rpm, goes into RoundRobin
        /// lines as its own field, which the parser skips.
        /// </summary>
        public void BuildCurrentGamePiece()
        {
            Vector2 LevelPosition = (mouseposition - Offset); // Turn mouseposition tile position
            // Set up motor values
            int sign = rpm >= 0 ? 1 : -1;
            // Teleport tiles go through the two-click BuilTeleport first. On the second click it
            // clears WaitingForTilePlacement and selects TeleportIn, which has no case in the
            // switch below, so nothing else is built.
            if (TileName.TeleportIn == currentSelectedTile || TileName.TeleportOut == currentSelectedTile)
            {
                BuilTeleport(LevelPosition);
            }
            // While the teleporter's exit click is pending, nothing else is placed.
            if (!WaitingForTilePlacement)
                switch (currentSelectedTile)
                {
                    case TileName.BigBoulder:
                        // Boulders, CrossPlank and SpikeyRobin are RoundRobins built with the
                        // current rpm and 100. The second token of the line (BoulderBig, and so
                        // on) is the name LoadTextureGP loads when the level is rebuilt.
                        addGamePiece(new RoundRobin(physicsGame, world, DefaultMaterial, Textures[currentSelectedTile], LevelPosition, rpm, 100.0f, rotation, SaveLineCounter, "BigBoulder"));
                        stringList.Add("@RoundRobin BoulderBig " + LevelPosition.X + " " + LevelPosition.Y + " " + rpm + " " + sign + " 100 " + rotation + " " + SaveLineCounter + " " + "BigBoulder");
                        break;
                    case TileName.MediumBoulder:
                        addGamePiece(new RoundRobin(physicsGame, world, DefaultMaterial, Textures[currentSelectedTile], LevelPosition, rpm, 100.0f, rotation, SaveLineCounter, "MediumBoulder"));
                        stringList.Add("@RoundRobin BoulderMedium " + LevelPosition.X + " " + LevelPosition.Y + " " + rpm + " " + sign + " 100 " + rotation + " " + SaveLineCounter + " " + "MediumBoulder");
                        break;
                    case TileName.SmallBoulder:
                        addGamePiece(new RoundRobin(physicsGame, world, DefaultMaterial, Textures[currentSelectedTile], LevelPosition, rpm, 100.0f, rotation, SaveLineCounter, "SmallBoulder"));
                        stringList.Add("@RoundRobin BoulderSmall " + LevelPosition.X + " " + LevelPosition.Y + " " + rpm + " " + sign + " 100 " + rotation + " " + SaveLineCounter + " " + "SmallBoulder");
                        break;
                    case TileName.CrossPlank:
                        addGamePiece(new RoundRobin(physicsGame, world, DefaultMaterial, Textures[currentSelectedTile], LevelPosition, rpm, 100.0f, rotation, SaveLineCounter, "CrossPlank"));
                        stringList.Add("@RoundRobin CrossPlank " + LevelPosition.X + " " + LevelPosition.Y + " " + rpm + " " + sign + " 100 " + rotation + " " + SaveLineCounter + " " + "CrossPlank");
                        break;
                    case TileName.Fan:
                        addGamePiece(new Fan(physicsGame, world, DefaultMaterial, Textures[currentSelectedTile], LevelPosition, rotation, SaveLineCounter));
                        stringList.Add("@Fan FanSprite " + LevelPosition.X + " " + LevelPosition.Y + " " + rotation + " " + SaveLineCounter );
                        break;
                    case TileName.Lava:
                        addGamePiece(new Lava(physicsGame, world, DefaultMaterial, Textures[currentSelectedTile], LevelPosition, SaveLineCounter));
                        stringList.Add("@Lava LavaSprite " + LevelPosition.X + " " + LevelPosition.Y + " " + SaveLineCounter );
                        break;
                    case TileName.Magnet:
                        addGamePiece(new Magnet(physicsGame, world, DefaultMaterial, Textures[currentSelectedTile], LevelPosition, rotation, SaveLineCounter));
                        stringList.Add("@Magnet Magnet " + LevelPosition.X + " " + LevelPosition.Y + " " + rotation + " " + SaveLineCounter );
                        break;
                    case TileName.Oil:
                        addGamePiece(new Oil(physicsGame, world, DefaultMaterial, Textures[currentSelectedTile], LevelPosition, SaveLineCounter));
                        stringList.Add("@Oil OilSprite " + LevelPosition.X + " " + LevelPosition.Y + " " + SaveLineCounter );
                        break;
                    case TileName.Plank:
                        addGamePiece(new RoundRobin(physicsGame, world, DefaultMaterial, Textures[currentSelectedTile], LevelPosition, rpm, 5.0f, rotation, SaveLineCounter, "Plank"));
                        // Plank passes 5 instead of 100 and writes a literal 1 in the sign field.
                        stringList.Add("@RoundRobin Plank " + LevelPosition.X + " " + LevelPosition.Y + " " + rpm + " " + 1 + " 5 " + rotation + " " + SaveLineCounter + " " + "Plank");
                        break;
                    case TileName.Plastic:
                        // Material tiles take no texture argument. The line's second token is the
                        // materials key that the @MaterialTile parser looks up.
                        addGamePiece(new MaterialTile(physicsGame, world, materials["Plastic"], LevelPosition, rotation, SaveLineCounter, "Plastic"));
                        stringList.Add("@MaterialTile Plastic " + LevelPosition.X + " " + LevelPosition.Y + " " + rotation + " " + SaveLineCounter + " " + "Plastic");
                        break;
                    case TileName.Quarterpipe:
                        addGamePiece(new SmallPieceFromTexture(physicsGame, world, DefaultMaterial, Textures[currentSelectedTile], LevelPosition, rotation, SaveLineCounter, "QuarterPipe"));
                        stringList.Add("@SmallPieceFromTexture QuarterPipe " + LevelPosition.X + " " + LevelPosition.Y + " " + rotation + " " + SaveLineCounter + " " + "QuarterPipe");
                        break;
                    case TileName.Quicksand:
                        addGamePiece(new QuickSand(physicsGame, world, DefaultMaterial, Textures[currentSelectedTile], LevelPosition, SaveLineCounter, 1));
                        // The trailing 1 is written and read back as field 5, the last argument of
                        // QuickSand.
                        stringList.Add("@QuickSand QuicksandSprite " + LevelPosition.X + " " + LevelPosition.Y + " " + SaveLineCounter + " 1");
                        break;
                    case TileName.Rubber:
                        addGamePiece(new MaterialTile(physicsGame, world, materials["Rubber"], LevelPosition, rotation, SaveLineCounter, "Rubber"));
                        stringList.Add("@MaterialTile Rubber " + LevelPosition.X + " " + LevelPosition.Y + " " + rotation + " " + SaveLineCounter + " " + "Rubber");
                        break;
                    case TileName.Spike:
                        addGamePiece(new SmallPieceFromTexture(physicsGame, world, DefaultMaterial, Textures[currentSelectedTile], LevelPosition, rotation, SaveLineCounter, "Spike"));
                        stringList.Add("@SmallPieceFromTexture Spike " + LevelPosition.X + " " + LevelPosition.Y + " " + rotation + " " + SaveLineCounter + " " + "Spike");
                        break;
                    case TileName.SpikeyRobin:
                        addGamePiece(new RoundRobin(physicsGame, world, DefaultMaterial, Textures[currentSelectedTile], LevelPosition, rpm, 100.0f, rotation, SaveLineCounter, "SpikeyRobin"));
                        stringList.Add("@RoundRobin SpikeyRobin " + LevelPosition.X + " " + LevelPosition.Y + " " + rpm + " " + sign + " 100 " + rotation + " " + SaveLineCounter + " " + "Spikeyrobin");
                        break;
                    case TileName.Steel:
                        addGamePiece(new MaterialTile(physicsGame, world, materials["Steel"], LevelPosition, rotation, SaveLineCounter, "Steel"));
                        stringList.Add("@MaterialTile Steel " + LevelPosition.X + " " + LevelPosition.Y + " " + rotation + " " + SaveLineCounter + " " + "Steel");
                        break;
                    case TileName.Stone:
                        // Stone is a plain Tile with DefaultMaterial. Its line says "Stone", which
                        // the @Tile parser maps back to DefaultMaterial.
                        addGamePiece(new Tile(physicsGame, world, DefaultMaterial, LevelPosition, rotation, SaveLineCounter, "Stone"));
                        stringList.Add("@Tile Stone " + LevelPosition.X + " " + LevelPosition.Y + " " + rotation + " " + SaveLineCounter + " " + "Stone");
                        break;
                    case TileName.Vacuum:
                        addGamePiece(new Vacuum(physicsGame, world, DefaultMaterial, Textures[currentSelectedTile], LevelPosition, rotation, SaveLineCounter));
                        stringList.Add("@Vacuum Vacuum " + LevelPosition.X + " " + LevelPosition.Y + " " + rotation + " " + SaveLineCounter );
                        break;
                    case TileName.Water:
                        addGamePiece(new Water(physicsGame, world, DefaultMaterial, Textures[currentSelectedTile], LevelPosition, SaveLineCounter));
                        stringList.Add("@Water WaterSprite " + LevelPosition.X + " " + LevelPosition.Y + " " + SaveLineCounter);
                        break;
                    case TileName.Wood:
                        addGamePiece(new MaterialTile(physicsGame, world, materials["Wood"], LevelPosition, rotation, SaveLineCounter, "Wood"));
                        stringList.Add("@MaterialTile Wood " + LevelPosition.X + " " + LevelPosition.Y + " " + rotation + " " + SaveLineCounter + " " + "Wood");
                        break;
                    case TileName.Fin:
                        addGamePiece(new Finnish(physicsGame, world, DefaultMaterial, Textures[currentSelectedTile], LevelPosition, SaveLineCounter)); 
                        stringList.Add("@Finnish Fin " + LevelPosition.X + " " + LevelPosition.Y + " " + SaveLineCounter ); 
                        break;
                    case TileName.Start:
                        // Places nothing and writes no line: it only moves StartPos, which Save
                        // writes into the settings line.
                        StartPos = LevelPosition;
                        break;
                    case TileName.GravityShift:
                        // The degree value of rotation goes through WrapAngle, and its absolute
                        // value is converted to whole degrees. A multiple of 5 gives a tile at
                        // angle 0, anything else a tile at 180. DrawDecoyImage runs the same test,
                        // so the preview matches. Example: rotation 0 gives 0, a multiple of 5, so
                        // the tile gets angle 0.
                        if (((int)MathHelper.ToDegrees(Math.Abs(MathHelper.WrapAngle(rotation)))) % 5 == 0)
                        {
                            addGamePiece(new GravityShifTile(physicsGame, world, DefaultMaterial, LevelPosition, 0, SaveLineCounter, Textures[TileName.GravityShift]));
                            stringList.Add("@GravityShifTile GravityShift " + LevelPosition.X + " " + LevelPosition.Y + " 0 " + SaveLineCounter);
                        }
                        else
                        {
                            addGamePiece(new GravityShifTile(physicsGame, world, DefaultMaterial, LevelPosition, 180, SaveLineCounter, Textures[TileName.GravityShift]));
                            stringList.Add("@GravityShifTile GravityShift " + LevelPosition.X + " " + LevelPosition.Y + " 180 " + SaveLineCounter);
                        }
                        break;
                }
        }
        /// <summary>
        /// Two-click state machine kept in currentSelectedTile and WaitingForTilePlacement. A click
        /// with TeleportIn stores the entry point, sets waiting and switches to TeleportOut. The
        /// next click builds one Teleporter joining both points, appends its line and returns to
        /// TeleportIn. Any other selection does nothing here.
        /// </summary>
        public void BuilTeleport(Vector2 LevelPosition)
        {
            if (currentSelectedTile == TileName.TeleportOut)
            {
                addGamePiece(new Teleporter(physicsGame,world ,DefaultMaterial, LoadTexture("TPinSprite"),
                   LoadTexture("TPoutSprite"), tempStartPosition,LevelPosition, SaveLineCounter));
                // No texture token here: the parser reads the entry point from fields 1–2, the
                // exit point from fields 3–4 and the number from field 5, and takes both textures
                // from the Textures dictionary.
                stringList.Add("@Teleporter " + tempStartPosition.X + " " + tempStartPosition.Y + " " + LevelPosition.X + " " + LevelPosition.Y + " " + SaveLineCounter );
                WaitingForTilePlacement = false;
                currentSelectedTile = TileName.TeleportIn; // 1 Gamepiece has been produced
            }
            else if (TileName.TeleportIn == currentSelectedTile) // waiting for gamepiece 2
            {
                WaitingForTilePlacement = true;
                tempStartPosition = LevelPosition;
                currentSelectedTile = TileName.TeleportOut;
            }
        }
        /// <summary>
        /// Resets, splits the text on '\n', drops elements that are exactly "\r", and rebuilds the
        /// rest in order. Lines that build nothing are still kept in stringList, so positions match
        /// the text. That includes blanks left by deletions and the empty element that follows a
        /// trailing newline.
        /// </summary>
        public void BuildLevel(string Data)
        {
            //Resets the level
            Reset();

            //Adds in new stuffs
            string[] Level = Data.Split('\n');
            #region Filter Out stray \r from Lines
            foreach(string line in Level)
            {
                if (line != "\r")
                    stringList.Add(line);
            }
            #endregion
            for (int i = 0; i < stringList.Count; i++)
            {
                SaveLineCounter = i;
                GamePiece temp = BuildLevelLine(stringList[i]);
                // Only a settings line in play mode returns a piece, the player. addGamePiece left
                // it out of Components because it is a Unit, so it is added here.
                if(temp != null)
                    Components.Add(temp);
            }
            // Leaves the counter at the line count so the next editor placement appends at a
            // matching index.
            SaveLineCounter = stringList.Count;
        }
        /// <summary>
        /// Splits on single spaces and chooses a branch by the first token; each branch reads fixed
        /// positions written by BuildCurrentGamePiece, BuilTeleport or Save. Too few tokens throws
        /// IndexOutOfRangeException, and a field that is not a number throws FormatException from
        /// Convert. An empty line or an unknown first token builds nothing. Returns the player only
        /// for a settings line outside editor mode, and null otherwise.
        /// </summary>
        public GamePiece BuildLevelLine(string line)
        {
            string[] commandString = line.Split(' ');
            // Settings fields: 1–2 gravity, 3–4 start position, 5 background index, 6–7 level
            // size. The border is built here, so a loaded level skips the sizing step.
            if (commandString[0].Equals("@LevelSettings"))
            {
                Gravity = new Vector2(Convert.ToSingle(commandString[1]), Convert.ToSingle(commandString[2]));
                BGindex = Convert.ToInt32(commandString[5]);
                levelSize = new Vector2(Convert.ToSingle(commandString[6]), Convert.ToSingle(commandString[7]));
                border = new Border(physicsGame, world, levelSize, DefaultTexture);
                Components.Add(border);
                physicsGame.Background = Backgrounds[BGindex];
                // In editor mode the assignment inside the argument updates StartPos, and the
                // circle is kept in UNITGP without going into gamePieces or Components. In play
                // mode it goes through addGamePiece and is returned.
                if (editorMode)
                    UNITGP = new CircleUnit(physicsGame, world, materials["Wood"], StartPos = new Vector2(Convert.ToSingle(commandString[3]), Convert.ToSingle(commandString[4])), 0f, 23f, 0.5f, 0, "Player");
                else
                    return addGamePiece(new CircleUnit(physicsGame, world, materials["Wood"], new Vector2(Convert.ToSingle(commandString[3]), Convert.ToSingle(commandString[4])), 0f, 23f, 0.5f, 0, "Player"));
            }
            // "@Material name identifier" loads Materials/name under the given identifier; an
            // identifier that is already registered throws in addMaterial.
            if (commandString[0].Equals("@Material"))
            {
                addMaterial(getMaterial(commandString[1],commandString[2]));
            }
            // Fields: 1 texture in TextureGamePieces, 2–3 position, 4 rpm, 6 the value written as
            // 100 or 5, 7 rotation, 8 number, 9 name. Field 5, the sign, is not read.
            if (commandString[0].Equals("@RoundRobin"))
            {
                addGamePiece(new RoundRobin(
                    physicsGame, world, DefaultMaterial, LoadTextureGP(commandString[1])
                    , new Vector2(Convert.ToSingle(commandString[2]), Convert.ToSingle(commandString[3])), Convert.ToSingle(commandString[4])
                    , Convert.ToSingle(commandString[6]), Convert.ToSingle(commandString[7]), Convert.ToInt32(commandString[8]), commandString[9]));
            }
            // Fan, Magnet and Vacuum share this layout: 1 texture in Textures, 2–3 position, 4
            // rotation, 5 number.
            if (commandString[0].Equals("@Fan"))
            {
                addGamePiece(new Fan(
                     physicsGame, world, DefaultMaterial, LoadTexture(commandString[1])
                    , new Vector2(Convert.ToSingle(commandString[2]), Convert.ToSingle(commandString[3]))
                    , Convert.ToSingle(commandString[4]), Convert.ToInt32(commandString[5])));
            }
            // Lava, Oil, Water and Finnish share this layout: 1 texture in Textures, 2–3 position,
            // 4 number.
            if (commandString[0].Equals("@Lava"))
            {
                addGamePiece(new Lava(
                     physicsGame, world, DefaultMaterial, LoadTexture(commandString[1])
                    , new Vector2(Convert.ToSingle(commandString[2]), Convert.ToSingle(commandString[3]))
                    , Convert.ToInt32(commandString[4])));
            }
            if (commandString[0].Equals("@Magnet"))
            {
                addGamePiece(new Magnet(
                     physicsGame, world, DefaultMaterial, LoadTexture(commandString[1])
                    , new Vector2(Convert.ToSingle(commandString[2]), Convert.ToSingle(commandString[3]))
                    , Convert.ToSingle(commandString[4]), Convert.ToInt32(commandString[5])));
            }
            if (commandString[0].Equals("@Oil"))
            {
                addGamePiece(new Oil(
                     physicsGame, world, DefaultMaterial, LoadTexture(commandString[1])
                    , new Vector2(Convert.ToSingle(commandString[2]), Convert.ToSingle(commandString[3]))
                    , Convert.ToInt32(commandString[4])));
            }
            // Field 1 is a materials key, with "Stone" meaning DefaultMaterial; any other unknown
            // key throws KeyNotFoundException. Then 2–3 position, 4 rotation, 5 number, 6 name.
            if (commandString[0].Equals("@MaterialTile"))
            {
                addGamePiece(new MaterialTile(
                     physicsGame, world,commandString[1].Equals("Stone") ? DefaultMaterial : materials[commandString[1]]
                    , new Vector2(Convert.ToSingle(commandString[2]), Convert.ToSingle(commandString[3]))
                    , Convert.ToSingle(commandString[4]), Convert.ToInt32(commandString[5]), commandString[6]));
            }
            // Same layout as MaterialTile, except that field 1 is a texture name in
            // TextureGamePieces.
            if (commandString[0].Equals("@SmallPieceFromTexture"))
            {
                addGamePiece(new SmallPieceFromTexture(
                     physicsGame, world, DefaultMaterial, LoadTextureGP(commandString[1])
                    , new Vector2(Convert.ToSingle(commandString[2]), Convert.ToSingle(commandString[3]))
                    , Convert.ToSingle(commandString[4]), Convert.ToInt32(commandString[5]), commandString[6]));
            }
            // Field 4 is the number and field 5 the trailing float value.
            if (commandString[0].Equals("@QuickSand"))
            {
                addGamePiece(new QuickSand(
                     physicsGame, world, DefaultMaterial, LoadTexture(commandString[1])
                    , new Vector2(Convert.ToSingle(commandString[2]), Convert.ToSingle(commandString[3]))
                    , Convert.ToInt32(commandString[4]),Convert.ToSingle(commandString[5])));
            }
            if (commandString[0].Equals("@Tile"))
            {
                addGamePiece(new Tile(
                     physicsGame, world, commandString[1].Equals("Stone") ? DefaultMaterial : materials[commandString[1]]
                    , new Vector2(Convert.ToSingle(commandString[2]), Convert.ToSingle(commandString[3]))
                    , Convert.ToSingle(commandString[4]), Convert.ToInt32(commandString[5]),commandString[6]));
            }
            if (commandString[0].Equals("@Vacuum"))
            {
                addGamePiece(new Vacuum(
                     physicsGame, world, DefaultMaterial, LoadTexture(commandString[1])
                    , new Vector2(Convert.ToSingle(commandString[2]), Convert.ToSingle(commandString[3]))
                    , Convert.ToSingle(commandString[4]), Convert.ToInt32(commandString[5])));
            }
            if (commandString[0].Equals("@Water"))
            {
                addGamePiece(new Water(
                     physicsGame, world, DefaultMaterial, LoadTexture(commandString[1])
                    , new Vector2(Convert.ToSingle(commandString[2]), Convert.ToSingle(commandString[3]))
                    , Convert.ToInt32(commandString[4])));
            }
            if (commandString[0].Equals("@Finnish"))
            {
                addGamePiece(new Finnish(physicsGame, world, DefaultMaterial, LoadTexture(commandString[1]),
                    new Vector2(Convert.ToSingle(commandString[2]), Convert.ToSingle(commandString[3])), Convert.ToInt32(commandString[4])));
            }
            // Field 1 is the texture, 2–3 the position, 4 the angle (0 or 180 when written by the
            // editor) and 5 the number.
            if (commandString[0].Equals("@GravityShifTile"))
            {
                addGamePiece(new GravityShifTile(physicsGame, world, DefaultMaterial, new Vector2(Convert.ToSingle(commandString[2]), Convert.ToSingle(commandString[3])), Convert.ToSingle(commandString[4]),Convert.ToInt32(commandString[5]),LoadTexture(commandString[1])));
            }
            if (commandString[0].Equals("@Teleporter"))
            {
                addGamePiece(new Teleporter(physicsGame, world, DefaultMaterial, Textures[TileName.TeleportIn], Textures[TileName.TeleportOut],
                    new Vector2(Convert.ToSingle(commandString[1]), Convert.ToSingle(commandString[2])), new Vector2(Convert.ToSingle(commandString[3]), Convert.ToSingle(commandString[4])),Convert.ToInt32(commandString[5])));
            }
            return null;
        }
        /// <summary>
        /// Wraps GPindex over the 24 selectable tiles, 0–23, matching UpdateCurrentSelectedTile.
        /// The test is for exactly 24, so it relies on steps of ±1. Example: 23 + 1 = 24 becomes 0,
        /// and 0 − 1 = −1 becomes 23.
        /// </summary>
        public void CycleGamePieceIndex(int X)
        {
            GPindex += X;
            if (GPindex == 24)
                GPindex = 0;
            if (GPindex < 0)
                GPindex = 23;
        }
        /// <summary>
        /// Same wrap over the 11 backgrounds that LoadTextures loads (indices 0–10), then shows the
        /// new one at once.
        /// </summary>
        public void CycleBackgroundIndex(int X)
        {
            BGindex += X;
            if (BGindex == 11)
                BGindex = 0;
            if (BGindex < 0)
                BGindex = 10;
            physicsGame.Background = Backgrounds[BGindex];
        }
        /// <summary>
        /// Takes a level position (HandleInput passes cursor minus offset), converts it to
        /// simulation units and asks the world for a fixture at that point. The fixture's UserData
        /// is cast to GamePiece. The body leaves the world, the piece's line is blanked rather than
        /// removed so other indices stay valid, and the piece leaves both lists. An empty point, or
        /// a fixture with null UserData, does nothing.
        /// </summary>
        public void DeleteGamePiece(Vector2 Position)
        {
            Fixture fix = world.TestPoint(ConvertUnits.ToSimUnits(Position));
            // remove from physics world
            if (fix != null && fix.UserData != null)
            {
                GamePiece GP = (GamePiece)fix.UserData;
                world.RemoveBody(GP.body);
                stringList[GP.SaveLineIndex] ="";
                gamePieces.Remove(GP);
                Components.Remove(GP);
            }
        }
        /// <summary>
        /// Draws the 50-pixel marker centred on StartPos by subtracting half its size, then adds
        /// the offset to convert to screen coordinates; editor mode only.
        /// </summary>
        public void DrawStartPos()
        {
            if (editorMode)
            {
                sb.Draw(Textures[TileName.Start], StartPos - (new Vector2(25, 25)) + GamePiece._ScreenOffset, Color.White);
            }
        }
        /// <summary>
        /// Draws the clockwise arrow for positive rpm and the anticlockwise one for negative rpm,
        /// centred on the rectangle's position by the 75,75 origin, and no arrow at zero. The rpm
        /// text beside the cursor is drawn in every case.
        /// </summary>
        public void DrawArrow(Rectangle MRECT)
        {
            if (rpm > 0)
                sb.Draw(Textures[TileName.ClockwiseArrow], MRECT, new Rectangle(0, 0, 150, 150), Color.White, 0, new Vector2(150 / 2, 150 / 2), SpriteEffects.None, 1);
            else
                if (rpm < 0)
                    sb.Draw(Textures[TileName.AntiClockwiseArrow], MRECT, new Rectangle(0, 0, 150, 150), Color.White, 0, new Vector2(150 / 2, 150 / 2), SpriteEffects.None, 1);
            sb.DrawString(font, "RPM: " + rpm, mouseposition - new Vector2(15, 10), Color.White);
        }
        /// <summary>
        /// Previews the selected tile at the cursor with the rotation the placed piece will get;
        /// Lava, Oil, Quicksand, Water, Fin and Start always draw unrotated. Each destination
        /// rectangle starts at the cursor, and each origin is half the sprite size, so the sprite
        /// is centred on the cursor.
        /// </summary>
        public void DrawDecoyImage()
        {
            //All textured are 50,100,150,200,32 so lets make some reactangles
            Rectangle Rect50p0 = new Rectangle(0, 0, 50, 50);
            Rectangle Rect100p0 = new Rectangle(0, 0, 100, 100);
            Rectangle Rect150p0 = new Rectangle(0, 0, 150, 150);
            Rectangle Rect200p0 = new Rectangle(0, 0, 200, 200);

            //Destination rectangles based on mouse and size
            Rectangle MRECT50 = new Rectangle((int)(mouseposition.X), (int)(mouseposition.Y), 50, 50);
            Rectangle MRECT100 = new Rectangle((int)(mouseposition.X), (int)(mouseposition.Y), 100, 100);
            Rectangle MRECT150 = new Rectangle((int)(mouseposition.X), (int)(mouseposition.Y), 150, 150);
            Rectangle MRECT200 = new Rectangle((int)(mouseposition.X), (int)(mouseposition.Y), 200, 200);
            // TeleportIn is drawn here because the switch below has no case for it.
            if (TileName.TeleportIn == currentSelectedTile)
            {
                sb.Draw(Textures[TileName.TeleportIn], MRECT50, Rect50p0, Color.White, this.rot, new Vector2(25, 25), SpriteEffects.None, 1f);
            }
            // While the exit click is pending, the stored entry point is drawn at its level
            // position plus the offset, so it stays fixed as the view scrolls; the exit preview
            // follows the cursor.
            if (TileName.TeleportOut == currentSelectedTile)
            {
                sb.Draw(Textures[TileName.TeleportIn], new Rectangle((int)(tempStartPosition.X + GamePiece._ScreenOffset.X), (int)(tempStartPosition.Y + GamePiece._ScreenOffset.Y), 50, 50), Rect50p0, Color.White, this.rot, new Vector2(25, 25), SpriteEffects.None, 1f);
                sb.Draw(Textures[TileName.TeleportOut], MRECT50, Rect50p0, Color.White, this.rot, new Vector2(25, 25), SpriteEffects.None, 1f);
            }
            if (!WaitingForTilePlacement)
            switch (currentSelectedTile)
            {
                case TileName.BigBoulder:
                    sb.Draw(Textures[currentSelectedTile], MRECT150, Rect150p0, Color.White, this.rot, new Vector2(75, 75), SpriteEffects.None, 1f);
                    DrawArrow(MRECT150);
                    break;
                case TileName.MediumBoulder:
                    sb.Draw(Textures[currentSelectedTile], MRECT100, Rect100p0, Color.White, this.rot, new Vector2(50, 50), SpriteEffects.None, 1f);
                    // Every rotating piece passes the 150-pixel rectangle to DrawArrow, so the
                    // arrow has one size for all of them.
                    DrawArrow(MRECT150);
                    break;
                case TileName.SmallBoulder:
                    sb.Draw(Textures[currentSelectedTile], MRECT50, Rect50p0, Color.White, this.rot, new Vector2(25, 25), SpriteEffects.None, 1f);
                    DrawArrow(MRECT150);
                    break;
                case TileName.CrossPlank:
                    sb.Draw(Textures[currentSelectedTile], MRECT200, Rect200p0, Color.White, this.rot, new Vector2(100, 100), SpriteEffects.None, .1f);
                    DrawArrow(MRECT150);
                    break;
                case TileName.Fan:
                    sb.Draw(Textures[currentSelectedTile], MRECT50, Rect50p0, Color.White, this.rot, new Vector2(25, 25), SpriteEffects.None, .1f);
                    break;
                case TileName.Lava:
                    sb.Draw(Textures[currentSelectedTile], MRECT50, Rect50p0, Color.White, 0, new Vector2(25, 25), SpriteEffects.None, .1f);
                    break;
                case TileName.Magnet:
                    sb.Draw(Textures[currentSelectedTile], MRECT50, Rect50p0, Color.White, this.rot, new Vector2(25, 25), SpriteEffects.None, .1f);
                    break;
                case TileName.Oil:
                    sb.Draw(Textures[currentSelectedTile], MRECT50, Rect50p0, Color.White, 0, new Vector2(25, 25), SpriteEffects.None, .1f);
                    break;
                case TileName.Plank:
                    sb.Draw(Textures[currentSelectedTile], new Rectangle((int)mouseposition.X, (int)mouseposition.Y, 200, 22), new Rectangle(0, 0, 200, 22), Color.White, this.rot, new Vector2(100, 11), SpriteEffects.None, .1f);
                    DrawArrow(MRECT150);
                    break;
                case TileName.Plastic:
                    sb.Draw(Textures[currentSelectedTile], new Rectangle((int)mouseposition.X, (int)mouseposition.Y, 50, 50), new Rectangle(0, 0, 50, 50), Color.White, this.rot, new Vector2(25, 25), SpriteEffects.None, .1f);
                    break;
                case TileName.Quarterpipe:
                    sb.Draw(Textures[currentSelectedTile], MRECT50, Rect50p0, Color.White, this.rot, new Vector2((float)12.47287, (float)38.24838), SpriteEffects.None, .1f);
                    break;
                case TileName.Quicksand:
                    sb.Draw(Textures[currentSelectedTile], MRECT50, Rect50p0, Color.White, 0, new Vector2(25, 25), SpriteEffects.None, .1f);
                    break;
                case TileName.Rubber:
                    sb.Draw(Textures[currentSelectedTile], new Rectangle((int)mouseposition.X, (int)mouseposition.Y, 50, 50), new Rectangle(0, 0, 50, 50), Color.White, this.rot, new Vector2(25, 25), SpriteEffects.None, .1f);
                    break;
                case TileName.Spike:
                    sb.Draw(Textures[currentSelectedTile], new Rectangle((int)mouseposition.X, (int)mouseposition.Y, 16, 19), new Rectangle(0, 0, 16, 19), Color.White, this.rot, new Vector2(8, 9.5f), SpriteEffects.None, .1f);
                    break;
                case TileName.SpikeyRobin:
                    sb.Draw(Textures[currentSelectedTile], new Rectangle((int)mouseposition.X, (int)mouseposition.Y, 100, 100), new Rectangle(0, 0, 100, 100), Color.White, this.rot, new Vector2(50, 50), SpriteEffects.None, .1f);
                    DrawArrow(MRECT150);
                    break;
                case TileName.Steel:
                    sb.Draw(Textures[currentSelectedTile], new Rectangle((int)mouseposition.X, (int)mouseposition.Y, 50, 50), new Rectangle(0, 0, 50, 50), Color.White, this.rot, new Vector2(25, 25), SpriteEffects.None, .1f);
                    break;
                case TileName.Stone:
                    sb.Draw(Textures[currentSelectedTile], MRECT50, Rect50p0, Color.White, this.rot, new Vector2(25, 25), SpriteEffects.None, .1f);
                    break;
                case TileName.Vacuum:
                    sb.Draw(Textures[currentSelectedTile], MRECT50, Rect50p0, Color.White, this.rot, new Vector2(25, 25), SpriteEffects.None, .1f);
                    break;
                case TileName.Water:
                    sb.Draw(Textures[currentSelectedTile], MRECT50, Rect50p0, Color.White, 0, new Vector2(25, 25), SpriteEffects.None, .1f);
                    break;
                case TileName.Wood:
                    sb.Draw(Textures[currentSelectedTile], new Rectangle((int)mouseposition.X, (int)mouseposition.Y, 50, 50), new Rectangle(0, 0, 50, 50), Color.White, rot, new Vector2(25, 25), SpriteEffects.None, 1f);
                    break;
                case TileName.Fin:
                    sb.Draw(Textures[currentSelectedTile], new Rectangle((int)mouseposition.X, (int)mouseposition.Y, 50, 50), new Rectangle(0, 0, 50, 50), Color.White, 0, new Vector2(25, 25), SpriteEffects.None, 1f);
                    break;
                case TileName.Start:
                    sb.Draw(Textures[currentSelectedTile], new Rectangle((int)mouseposition.X, (int)mouseposition.Y, 50, 50), new Rectangle(0, 0, 50, 50), Color.White, 0, new Vector2(25, 25), SpriteEffects.None, 1f);
                    break;
                case TileName.GravityShift:
                    // Same multiple-of-5 test as the GravityShift placement: a pass draws the tile
                    // upright, anything else turns it by 3.14 radians, about 180 degrees, matching
                    // the tile's 180 angle.
                    if( ( (int)MathHelper.ToDegrees(Math.Abs(MathHelper.WrapAngle(rotation)))) % 5 == 0 )
                    sb.Draw(Textures[currentSelectedTile], new Rectangle((int)mouseposition.X, (int)mouseposition.Y, 50, 50), new Rectangle(0, 0, 50, 50), Color.White, 0, new Vector2(25, 25), SpriteEffects.None, 1f);
                    else
                    sb.Draw(Textures[currentSelectedTile], new Rectangle((int)mouseposition.X, (int)mouseposition.Y, 50, 50), new Rectangle(0, 0, 50, 50), Color.White,3.14f , new Vector2(25, 25), SpriteEffects.None, 1f);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Builds a Material from Materials/name under the given identifier without registering it;
        /// BuildLevelLine registers the result.
        /// </summary>
        public Material getMaterial(string name,string Identifier)
        {
            return new Material(loadMaterial(name), Identifier);
        }
        /// <summary>
        /// F1 toggles a test run, but only while the game state is Editor. Editing needs editor
        /// mode with the border step finished, and while a teleporter awaits its exit click only
        /// left clicks act. Holding either Control key turns Up/Down into gravity changes and
        /// NumPad5 into a gravity reset; without Control, Left/Right step through the tiles.
        /// </summary>
        public void HandleInput()
        {
            if (InputMan.OnPress(Keys.F1) && PhysicsGame.gamestate == GameState.Editor)
                ToggleEditorMode();

            if (editorMode && !BuildBorder)
            {
                if (InputMan.onLeftMousePress())
                    BuildCurrentGamePiece();

                if (!WaitingForTilePlacement)
                {
                    // Save and Load act on key release and Reset on press, so one keystroke
                    // triggers each of them once.
                    if (InputMan.OnRelease(Keys.F5))
                        Save();

                    if (InputMan.OnRelease(Keys.F6))
                        Load(currentLevel);

                    if (InputMan.OnPress(Keys.F12))
                        Reset();

                    if (InputMan.onMiddleMousePress())
                        rpm = 0;

                    // Deletion uses the same level coordinates as placement: cursor minus offset.
                    if (InputMan.onRightMousePress())
                        DeleteGamePiece(mouseposition - Offset);

                    if (InputMan.OnPress(Keys.LeftAlt))
                    {
                        rpm = -rpm;
                    }
                    if (InputMan.OnPress(Keys.NumPad7))
                        CycleBackgroundIndex(-1);
                    if (InputMan.OnPress(Keys.NumPad9))
                        CycleBackgroundIndex(+1);
                    if (InputMan.IsKeyDown(Keys.LeftControl) || InputMan.IsKeyDown(Keys.RightControl))
                    {
                        if (InputMan.IsKeyDown(Keys.Up))
                        {
                            // While it is strictly inside ±5, each frame Up is held lowers gravity
                            // Y by 0.1; a value past a bound is set back to ±5 instead. Example:
                            // −4.95 steps to −5.05, and the next held frame sets it to −5. Down
                            // uses the inclusive range.
                            if (GravityY > -5 && GravityY < 5)
                            {
                                GravityY -= 0.1f;
                                gravity = Gravity;
                            }
                            else
                            {
                                if (GravityY < -5)
                                    GravityY = -5;
                                if (GravityY > 5)
                                    GravityY = 5;
                            }
                        }
                        if (InputMan.IsKeyDown(Keys.Down))
                        {
                            if (GravityY >= -5 && GravityY <= 5)
                            {
                                GravityY += 0.1f;
                                gravity = Gravity;
                            }
                            else
                            {
                                if (GravityY < -5)
                                    GravityY = -5;
                                if (GravityY > 5)
                                    GravityY = 5;
                            }
                        }
                        if (InputMan.IsKeyDown(Keys.NumPad5))
                        {
                            // Restores the same (0, 4) that Reset uses.
                            Gravity = new Vector2(0, 4);
                        }
                    }
                    else
                    {
                        if (InputMan.OnPress(Keys.Right))
                            CycleGamePieceIndex(1);

                        if (InputMan.OnPress(Keys.Left))
                            CycleGamePieceIndex(-1);
                    }
                }
            }
        }
        /// <summary>
        /// Writes a new settings line from the live gravity, StartPos, background and level size
        /// first. Then it writes every stored line except any earlier settings line, blanks
        /// included, so line order is kept and BuildLevel can number pieces by position on load.
        /// currentLevel takes the name that FileHandler.Save returns.
        /// </summary>
        public void Save()
        {
            string data = "";
            data += "@LevelSettings " + GravityX + " " + GravityY + " " + StartPos.X + " " + StartPos.Y + " " + BGindex +" " + levelSize.X +" "+ levelSize.Y+ "\n";
            foreach (string line in stringList)
            {
                if (!line.StartsWith("@LevelSettings"))
                    data += line + "\n";
            }
            currentLevel = FileHandler.Save(data);
        }
        /// <summary>
        /// Records the name before building, so Reload and loadNext later use it. BuildLevel resets
        /// first, so the previous level is cleared.
        /// </summary>
        public void Load(string name)
        {
            currentLevel = name;
            BuildLevel(FileHandler.Load(currentLevel));
        }
        public Texture2D LoadBackground(string name)
        {
            return Content.Load<Texture2D>(@"BackGrounds\" + name);
        }
        /// <summary>
        /// Loads from the Textures folder. A line's texture token must exist in the folder its
        /// parser loads from: Textures here, TextureGamePieces in LoadTextureGP, Materials in
        /// loadMaterial.
        /// </summary>
        public Texture2D LoadTexture(string name)
        {
            return Content.Load<Texture2D>(@"Textures//" + name);
        }
        /// <summary>
        /// Hidden while loading. Fills Textures with each key once, since Add throws on a repeat,
        /// and loads background1 to background11 into Backgrounds indices 0–10.
        /// </summary>
        public void LoadTextures()
        {
            Visible = false;
            //FIRST 24. CYCLED THROUGH WITH LEFT AND RIGHT ARROWS.
            Textures.Add(TileName.BigBoulder, LoadTextureGP("BoulderBig"));
            Textures.Add(TileName.MediumBoulder, LoadTextureGP("BoulderMedium"));
            Textures.Add(TileName.SmallBoulder, LoadTextureGP("BoulderSmall"));

            Textures.Add(TileName.CrossPlank, LoadTextureGP("CrossPlank"));
            Textures.Add(TileName.Fan, LoadTexture("FanSprite"));
            Textures.Add(TileName.Lava, LoadTexture("LavaSprite"));
            Textures.Add(TileName.Magnet, LoadTexture("Magnet"));

            Textures.Add(TileName.Oil, LoadTexture("OilSprite"));
            Textures.Add(TileName.Plank, LoadTextureGP("Plank"));
            Textures.Add(TileName.Plastic, loadMaterial("Plastic"));
            Textures.Add(TileName.Quarterpipe, LoadTextureGP("QuarterPipe"));

            Textures.Add(TileName.Quicksand, LoadTexture("QuicksandSprite"));
            Textures.Add(TileName.Rubber, loadMaterial("Rubber"));
            Textures.Add(TileName.Spike, LoadTextureGP("Spike"));
            Textures.Add(TileName.SpikeyRobin, LoadTextureGP("SpikeyRobin"));

            Textures.Add(TileName.Steel, loadMaterial("Steel"));
            Textures.Add(TileName.Stone, loadMaterial("Stone"));
            Textures.Add(TileName.Vacuum, LoadTexture("Vacuum"));
            Textures.Add(TileName.Water, LoadTexture("WaterSprite"));

            Textures.Add(TileName.Wood, loadMaterial("Wood"));
            Textures.Add(TileName.AntiClockwiseArrow, LoadTexture("AntiClockwiseArrow"));
            Textures.Add(TileName.ClockwiseArrow, LoadTexture("ClockwiseArrow"));
            Textures.Add(TileName.Start, LoadTexture("Start"));
            Textures.Add(TileName.Fin, LoadTexture("Fin"));
            Textures.Add(TileName.TeleportIn, LoadTexture("TPinSprite"));
            Textures.Add(TileName.TeleportOut, LoadTexture("TPoutSprite"));
            Textures.Add(TileName.GravityShift, LoadTexture("GravityShift"));



            //Backgrounds
            for (int i = 1; i <= 11; i++)
                Backgrounds.Add(LoadBackground("background"+i));
            Visible = true;
        }
        public Texture2D LoadTextureGP(string name)
        {
            return Content.Load<Texture2D>(@"TextureGamePieces//" + name);
        }
        public Texture2D loadMaterial(string name)
        {
            return Content.Load<Texture2D>(@"Materials//" + name);
        }
        /// <summary>
        /// During a test run in the editor state, this only ends the run. Otherwise it loads the
        /// level numbered one higher than currentLevel, and any exception from parsing the name or
        /// from loading falls back to "Level0".
        /// </summary>
        public static void loadNext()
        {
            if (PhysicsGame.gamestate == GameState.Editor && !Singleton.editorMode)
            {
                Singleton.ToggleEditorMode();
                return;
            }

            try
            {
                // Drops the first five characters and any ".txt", then adds one. Example:
                // "Level3.txt" becomes "3", then 4, and "Level4" is loaded.
                string next = "Level" + ((Convert.ToInt16(Level.currentLevel.Remove(0, 5).Replace(".txt", "")) + 1).ToString());
                Singleton.Load(next);
            }
            catch
            {
                Singleton.Load("Level0");
            }
        }
        /// <summary>
        /// Plays the fail cue in every state but reloads only outside the editor state. Before
        /// rebuilding, it sets EffectTile's static counters to 0 and int.MaxValue.
        /// </summary>
        public static void Reload()
        {
            AudioMan.PlayCue("Fail");
            if (PhysicsGame.gamestate == GameState.Editor)
                return;
            EffectTile.instances = 0;
            EffectTile.instanceWithAccess = int.MaxValue;
            Singleton.Load(Level.currentLevel);
        }
        /// <summary>
        /// Resets the builder mode (removes gamepieces)
        /// </summary>
        public void Reset()
        {
            // Clearing the world removes every body at once, so the loop below only detaches
            // pieces from Components.
            world.Clear();
            // Default gravity, also copied into the gravity cache by the setter.
            Gravity = new Vector2(0, 4);
            physicsGame.Background = Backgrounds[0]; //Reset background
            //Clear
            levelSize = Vector2.Zero;
            // The border is removed and disposed here, and BuildBorderLoop or a settings line
            // builds a new one.
            if (border != null)
            {
                Components.Remove(border);
                border.Dispose();
            }
                
            SaveLineCounter = 0;
            foreach (GamePiece GP in gamePieces)
            {
                Components.Remove(GP);
            }
            gamePieces.Clear();
            stringList.Clear();
            // In editor mode a cleared level goes straight to border sizing. levelSize is 0 at
            // this point, and BuildBorderLoop raises it to 50 on its first frame.
            if (editorMode)
                BuildBorder = true;
        }
        #region modes
        /// <summary>
        /// Leaving editor mode spawns a player circle at StartPos, sets the offset to StartPos (the
        /// camera clamps it on the next Update) and inserts the player at index 0 so the camera
        /// follows it. It bypasses addGamePiece, so no line is written and SaveLineCounter is
        /// unchanged. Returning to the editor, only in the Editor game state, restores the cached
        /// gravity and removes the player's body and entries. The flag flips last, so the branch
        /// tests the old mode.
        /// </summary>
        public void ToggleEditorMode()
        {
            if (editorMode)
            {
                UNITGP = new CircleUnit(physicsGame, world, materials["Wood"], StartPos, 0f, 23f, 0.5f, SaveLineCounter, "Player");
            GamePiece._ScreenOffset = StartPos;
                UNITGP.Initialize();
                gamePieces.Insert(0, UNITGP);
                Components.Add(UNITGP);
            }
            else
            {
                if (PhysicsGame.gamestate == GameState.Editor) //Removes Unit
                {
                    Gravity = gravity;
                    world.RemoveBody(UNITGP.body);
                    gamePieces.Remove(UNITGP);
                    Components.Remove(UNITGP);
                }
            }
            editorMode = !editorMode;
        }
        #endregion
        /// <summary>
        /// Maps GPindex to a tile every frame, unless a teleporter is half placed and the selection
        /// must stay on TeleportOut. Index 22 selects TeleportIn, and BuilTeleport alone moves it
        /// on to TeleportOut.
        /// </summary>
        public void UpdateCurrentSelectedTile()
        {
            if (!WaitingForTilePlacement)
                switch (GPindex)
                {
                    case 0: 
                        currentSelectedTile = TileName.BigBoulder;
                        break;
                    case 1: 
                        currentSelectedTile = TileName.MediumBoulder;
                        break;
                    case 2: 
                        currentSelectedTile = TileName.SmallBoulder;
                        break;
                    case 3: 
                        currentSelectedTile = TileName.Plastic;
                        break;
                    case 4: 
                        currentSelectedTile = TileName.Rubber;
                        break;
                    case 5: 
                        currentSelectedTile = TileName.Steel;
                        break;
                    case 6: 
                        currentSelectedTile = TileName.Wood;
                        break;
                    case 7: 
                        currentSelectedTile = TileName.Stone;
                        break;
                    case 8: 
                        currentSelectedTile = TileName.Water;
                        break;
                    case 9: 
                        currentSelectedTile = TileName.Lava;
                        break;
                    case 10: 
                        currentSelectedTile = TileName.Oil;
                        break;
                    case 11: 
                        currentSelectedTile = TileName.Quicksand;
                        break;
                    case 12: 
                        currentSelectedTile = TileName.Fan;
                        break;
                    case 13: 
                        currentSelectedTile = TileName.Magnet;
                        break;
                    case 14: 
                        currentSelectedTile = TileName.Vacuum;
                        break;
                    case 15: 
                        currentSelectedTile = TileName.CrossPlank;
                        break;
                    case 16:
                        currentSelectedTile = TileName.Plank;
                        break;
                    case 17: 
                        currentSelectedTile = TileName.SpikeyRobin;
                        break;
                    case 18: 
                        currentSelectedTile = TileName.Quarterpipe;
                        break;
                    case 19: 
                        currentSelectedTile = TileName.Spike;
                        break;
                    case 20:
                        currentSelectedTile = TileName.Start;
                        break;
                    case 21:
                        currentSelectedTile = TileName.Fin;
                        break;
                    case 22:
                        currentSelectedTile = TileName.TeleportIn;
                        break;
                    case 23:
                        currentSelectedTile = TileName.GravityShift;
                        break;
                    default:
                        break;
                }
        }
        #endregion
        #region Draw & Update
        /// <summary>
        /// In editor mode past the border step, draws the placement preview and the start marker.
        /// During border sizing it draws the instructions and the current size, starting at 40% of
        /// the viewport width.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (editorMode && !BuildBorder)
            {
                DrawDecoyImage();
                DrawStartPos();
            }
            else
            {
                #region DrawDebug
                if (BuildBorder)
                {
                    sb.DrawString(font, "Left/Right Width, Up/Down Hight",new Vector2((viewport.X-viewport.X*0.6f),50),Color.White);
                    sb.DrawString(font, "Width = " + levelSize.X, new Vector2((viewport.X - viewport.X * 0.6f), 75), Color.White);
                    sb.DrawString(font, "Height = " + levelSize.Y, new Vector2((viewport.X - viewport.X * 0.6f), 100), Color.White);
                }
                #endregion
            }
                
        }
        /// <summary>
        /// Input runs first because it may toggle modes, load or reset; border sizing and tile
        /// selection follow, so the next Draw previews the current choice. Each wheel step changes
        /// rotation by five degrees and rpm by two at once. The physics step is capped at 1/30 s,
        /// so a 0.1 s frame still advances only about 0.033 s. An exception from Step is caught,
        /// and that frame gets no physics.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            HandleInput();
            if (BuildBorder)
                BuildBorderLoop();
            UpdateCurrentSelectedTile();

            rotation += InputMan.scrollDirection() * 5;
            rpm += InputMan.scrollDirection() * 2;

            //Physics Stuffs
            try
            {
                if (world.BodyList != null)
                    world.Step(Math.Min((float)gameTime.ElapsedGameTime.TotalSeconds, (1f / 30f)));
            }
            catch
            {
            }

            HandleCamera();
            #region DebugStuffs
            if (physicsGame.viewDebug)
                updateDebug(gameTime);
            #endregion
            base.Update(gameTime);
        }

        /// <summary>
        /// The editor scrolls with the numpad; otherwise the view follows gamePieces[0] once any
        /// piece exists.
        /// </summary>
        public void HandleCamera()
        {
            if (EditorMode)
                HandleEditorCamera();
            else if (gamePieces.Count > 0)
                HandleOnUserCamera();
        }

        /// <summary>
        /// Scrolls only when the player moves toward an edge and is within 250 pixels of it, then
        /// puts the player exactly 250 pixels in. Example: viewport height 720, Yoffset 0, player
        /// at Y 500 moving down. Since 500 ≥ 0 + 720 − 250 = 470, Yoffset becomes −(500 + 250 −
        /// 720) = −30, and the player is drawn at 470.
        /// </summary>
        public void HandleOnUserCamera()
        {
            #region yOffset
            if (PlayerVelocity.Y < 0 && PlayerPosition.Y <= -Yoffset + ScreenMoveLimitSize.Y) // if player is mving up
                Yoffset = -(PlayerPosition.Y - ScreenMoveLimitSize.Y);

            if (PlayerVelocity.X < 0 && PlayerPosition.X <= -Xoffset + ScreenMoveLimitSize.X)
                Xoffset = -(PlayerPosition.X - ScreenMoveLimitSize.X);

            if (PlayerVelocity.Y > 0 && PlayerPosition.Y >= -Yoffset + viewport.Y - ScreenMoveLimitSize.Y)
                Yoffset = -(PlayerPosition.Y + ScreenMoveLimitSize.Y - viewport.Y);

            if (PlayerVelocity.X > 0 && PlayerPosition.X >= -Xoffset + viewport.X - ScreenMoveLimitSize.X)
                Xoffset = -(PlayerPosition.X + ScreenMoveLimitSize.X - viewport.X);
            #endregion
            #region XOffset
            // First keeps the view inside the far edge, then off the origin. The origin clamp runs
            // last, so a level narrower than the viewport stays at 0. Example: level 800 wide,
            // viewport 1280: the first test sets Xoffset to 480, and the second brings it back to
            // 0.
            if (-Xoffset >= levelSize.X - viewport.X)
            {
                Xoffset = -(levelSize.X - viewport.X);
            }
            if (-Yoffset >= levelSize.Y - viewport.Y)
            {
                Yoffset = -(levelSize.Y - viewport.Y);
            }
            if (Xoffset >= 0)
                Xoffset = 0;
            if (Yoffset >= 0)
                Yoffset = 0;
            #endregion
        }

        /// <summary>
        /// NumPad4/6/8/2 scroll 5 pixels per frame, followed by the same clamps as in play. NumPad4
        /// raises Xoffset, which draws everything further right and so shows more of the left.
        /// </summary>
        public void HandleEditorCamera()
        {
            int moveX = 5;
            #region moveOffset
            if (InputMan.IsKeyDown(Keys.NumPad4))
                Xoffset += moveX;
            if (InputMan.IsKeyDown(Keys.NumPad6))
                Xoffset -= moveX;
            if (InputMan.IsKeyDown(Keys.NumPad2))
                Yoffset -= moveX;
            if (InputMan.IsKeyDown(Keys.NumPad8))
                Yoffset += moveX;
            #endregion
            #region XOffset
            if (-Xoffset >= levelSize.X - viewport.X)
            {
                Xoffset = -(levelSize.X - viewport.X);
            }
            if (-Yoffset >= levelSize.Y - viewport.Y)
            {
                Yoffset = -(levelSize.Y - viewport.Y);
            }
            if (Xoffset >= 0)
                Xoffset = 0;
            if (Yoffset >= 0)
                Yoffset = 0;
            #endregion
        }

        /// <summary>
        /// Creates the Farseer debug view over the world and a debug camera. Both need the world
        /// and the content manager, so the constructor calls this last.
        /// </summary>
        private void DebugStuff()
        {
            DVXNA = new FarseerPhysics.DebugViews.DebugViewXNA(world);
            DVXNA.LoadContent(physicsGame.graphics.GraphicsDevice, Content);
            Cam = new PolyGameEngine.Debug.Camera2D(physicsGame.graphics.GraphicsDevice);
        }
        FarseerPhysics.DebugViews.DebugViewXNA DVXNA;
        /// <summary>
        /// Called from Update when viewDebug is set. It renders the physics shapes with the debug
        /// camera's simulation-space projection and view, then moves that camera.
        /// </summary>
        private void updateDebug(GameTime gameTime)
        {
            var projection = Cam.SimProjection;
            var view = Cam.SimView;
            DVXNA.RenderDebugData(ref projection, ref view);
            UpdateDebugCam(gameTime);
        }
        PolyGameEngine.Debug.Camera2D Cam;
        /// <summary>
        /// Arrow keys pan by 2.5 simulation units per second, scaled by frame time; these keys also
        /// size the border or step through tiles when those modes are active. Page Up/Down change
        /// zoom by a quarter of its value per second. Example: at zoom 2 and 60 fps, 5 × (1/60) × 2
        /// / 20 ≈ 0.0083 per frame.
        /// </summary>
        public void UpdateDebugCam(GameTime gameTime)
        {
            Vector2 moveCam = Vector2.Zero;
            if (InputMan.IsKeyDown(Keys.Up))
            {
                moveCam.Y -= 2.5f * (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.Down))
            {
                moveCam.Y += 2.5f * (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.Left))
            {
                moveCam.X -= 2.5f * (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.Right))
            {
                moveCam.X += 2.5f * (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.PageUp))
            {
                Cam.Zoom += 5f * (float)gameTime.ElapsedGameTime.TotalSeconds * Cam.Zoom / 20f;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.PageDown))
            {
                Cam.Zoom -= 5f * (float)gameTime.ElapsedGameTime.TotalSeconds * Cam.Zoom / 20f;
            }
            if (moveCam != Vector2.Zero)
            {
                Cam.MoveCamera(moveCam); //proper camera control
            }
            Cam.Update(gameTime);
        }
        #endregion
        /// <summary>
        /// The flags are cleared before Load because the settings line checks editorMode to decide
        /// whether the player becomes a real piece. This overload always starts at Level0.
        /// </summary>
        public void PlayMode()
        {
            EditorMode = false;
            BuildBorder = false;
            Load("Level0");
        }
        /// <summary>
        /// Same as the other overload, but loads the named level.
        /// </summary>
        public void PlayMode(string LevelToLoad)
        {
            EditorMode = false;
            BuildBorder = false;
            Load(LevelToLoad);
        }
        /// <summary>
        /// Resets everythingand puts builder in editingMode
        /// </summary>
        public void EditMode()
        {
            // Reset runs while editorMode may still be false, so it may not set BuildBorder. The
            // assignments after it make the editor start at the border step in either case.
            Reset();
            editorMode = true;
            world.Clear();
            BuildBorder = true;
        }
    }
}
