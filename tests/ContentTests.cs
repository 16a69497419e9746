/*
 * Reads each level and its enviromod set back through DordeRaGame.TransientCM and compares them,
 * field by field and often through GameFixture.Field on private members, with the parsed XML
 * source. Two further tests check a sweeping spring's angle range and VertexCompare's ordering.
 * The tests that load content or build game objects run their bodies through fixture.Run. The
 * loading tests first unload TransientCM, so the asset is read afresh instead of being returned
 * from the cache. After each load they unload the player's gamepad event handlers before
 * asserting.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace DordeRa.Tests
{
    /// <summary>
    /// The levels and their enviromods, read back through the game's ContentManager, hold what
    /// their XML sources (Content/Levels) say: the DordeRa.Pipeline writers match the readers.
    /// </summary>
    [Collection("Game")]
    public class ContentTests
    {
        private readonly GameFixture fixture;

        public ContentTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Loads name.xml from the folder GameFixture.LevelSources() gives and returns the root's
        /// Asset element, whose children hold the fields the tests compare.
        /// </summary>
        private static XElement Source(string name)
        {
            return XDocument.Load(Path.Combine(GameFixture.LevelSources(), name + ".xml")).Root.Element("Asset");
        }

        /// <summary>
        /// Splits the element's text on spaces and drops empty entries, so "1  2.5 3" gives {1,
        /// 2.5, 3}; a missing element casts to null and Split then throws.
        /// </summary>
        private static float[] Numbers(XElement e, string name)
        {
            string text = (string)e.Element(name);
            return text.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(float.Parse).ToArray();
        }

        /// <summary>
        /// Uses only the first two numbers, so "100 200 5" gives (100, 200); fewer than two numbers
        /// throws IndexOutOfRangeException.
        /// </summary>
        private static Vector2 Vec(XElement e, string name)
        {
            float[] v = Numbers(e, name);
            return new Vector2(v[0], v[1]);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void LevelFieldsLandInLevel(int index)
        {
            // Index 0 pairs Level1.xml with the asset at AssetNames[0], and so on up to index 2.
            XElement src = Source("Level" + (index + 1));
            fixture.Run(() =>
            {
                DordeRaGame.TransientCM.Unload();
                DordeRaGame.Transitioner.LevelNumber = index;
                Level level = DordeRaGame.TransientCM.Load<Level>(DordeRaGame.Transitioner.Levels.AssetNames[index]);
                XInputHelper.GamePads[DordeRaGame.Player].UnloadEventHandlers();

                Assert.Equal(DordeRaGame.Transitioner.Levels.LevelNames[index], level.LevelName);
                Assert.Equal((int)src.Element("numBalls"), level.TotalBalls);
                Assert.Equal((int)src.Element("numBalls"), level.NumBalls);
                Assert.Equal((int)src.Element("totalTime"), level.TotalTime);
                Assert.Equal((int)src.Element("levelWidth"), Level.LevelWidth);
                Assert.Equal((int)src.Element("levelHeight"), Level.LevelHeight);
                Assert.Equal(Vec(src, "goalPos"), GameFixture.Field<Goal>(level, "goal").Position);
                Assert.Equal((float)src.Element("cueTimerLength"), GameFixture.Field<float>(level, "cueTimerLength"));
                // The level keeps these values as int arrays, so they are widened to float to
                // compare element by element with what Numbers returns.
                Assert.Equal(Numbers(src, "ballCountTransitions"), GameFixture.Field<int[]>(level, "ballCountTransitions").Select(i => (float)i));
                Assert.Equal(Numbers(src, "maxComboCounts"), GameFixture.Field<int[]>(level, "maxComboLevels").Select(i => (float)i));

                BallLauncher[] launchers = GameFixture.Field<BallLauncher[]>(GameFixture.Field<BallManager>(level, "ballManager"), "launchers");
                float[] positions = Numbers(src, "launcherPositions");
                float[] vects = Numbers(src, "launchVects");
                Assert.Equal(Numbers(src, "launchDelays"), launchers.Select(l => l.LaunchDelay));
                // Positions and velocities are flat x y lists: launcher i takes entries 2i and
                // 2i+1, so with "10 20 30 40" launcher 1 sits at (30, 40).
                for (int i = 0; i < launchers.Length; i++)
                {
                    Assert.Equal(new Vector2(positions[2 * i], positions[2 * i + 1]), launchers[i].Position);
                    Assert.Equal(new Vector2(vects[2 * i], vects[2 * i + 1]), launchers[i].LaunchVelocity);
                }
            });
        }

        [Fact]
        public void SweepingSpringTurnsOnlyBetweenItsTwoAngles()
        {
            float[] range = fixture.Run(() =>
            {
                Animation anim = new Animation("Objects/SpringGreenAnim", 6, 150, 0.3f);
                FiringEnviromod spring = EnviromodFactory.ProcessFiringEnviromod(new FiringEnviromodContent
                {
                    restTexture = "Objects/SpringGreen", stalledTexture = "Objects/SpringStalled", hasBallAnim = anim,
                    firingAnim = anim, stallAnim = anim, cueName = "springGreen", color = "Green",
                    initAngle = 0f, finalAngle = 1f, rotRate = 0.05f, rotType = "sweep"
                });
                // Each bound starts at the opposite extreme, so the first sampled angle sets both
                // min and max.
                float min = float.MaxValue, max = float.MinValue;
                // 200 updates of 1/60 s simulate about 3.3 s, and the angle is sampled after every
                // step.
                for (int i = 0; i < 200; i++)
                {
                    spring.Update(1 / 60f);
                    float angle = GameFixture.Field<float>(spring, "angle");
                    min = Math.Min(min, angle);
                    max = Math.Max(max, angle);
                }
                return new[] { min, max };
            });

            // Drawn angles are negated and turned by the sprite's quarter turn: 0..1 becomes
            // pi/2 - 1..pi/2, give or take one step.
            Assert.InRange(range[0], MathF.PI / 2 - 1.06f, MathF.PI / 2 - 0.9f);
            // With pi/2 at about 1.571, the minimum must fall between about 0.511 and 0.671 and
            // the maximum between about 1.471 and 1.631.
            Assert.InRange(range[1], MathF.PI / 2 - 0.1f, MathF.PI / 2 + 0.06f);
        }

        [Fact]
        public void OutlineSortPutsTheFartherOfTwoPointsInOneDirectionFirst()
        {
            VertexCompare compare = new VertexCompare(new Vector2(10, 10));

            // Both points lie left of (10, 10) on one line, 2 and 4 units away. Compare gives 1
            // when the nearer point comes first and -1 the other way round, so a sort puts (6, 10)
            // ahead.
            Assert.Equal(1, compare.Compare(new Vector2(8, 10), new Vector2(6, 10)));
            Assert.Equal(-1, compare.Compare(new Vector2(6, 10), new Vector2(8, 10)));
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        public void EnviromodsMatchSource(int number)
        {
            // Number 1 reads Level1Mods.xml and loads Levels/Level1Mods. The obstacle and spring
            // lists keep their XML order for the index-by-index checks below.
            XElement src = Source("Level" + number + "Mods");
            XElement[] obstacles = src.Element("obstacles").Elements().ToArray();
            XElement[] springs = src.Element("firingEnviromods").Elements().ToArray();
            fixture.Run(() =>
            {
                DordeRaGame.TransientCM.Unload();
                EnviromodFactory.PopulateNoteEdges();
                EnviromodManager manager = DordeRaGame.TransientCM.Load<EnviromodManager>("Levels/Level" + number + "Mods");
                XInputHelper.GamePads[DordeRaGame.Player].UnloadEventHandlers();
                Enviromod[] mods = GameFixture.Field<Enviromod[]>(manager, "enviromods");

                // Obstacles come first, then the springs.
                Assert.Equal(obstacles.Length + springs.Length, mods.Length);
                for (int i = 0; i < obstacles.Length; i++)
                {
                    string type = (string)obstacles[i].Element("type");
                    // Any type other than Terrain, Peg, Grav or Note is expected to load as a
                    // ComplexObstacle.
                    Type expected = type == "Terrain" ? typeof(TerrainObstacle) : type == "Peg" ? typeof(PegObstacle)
                        : type == "Grav" ? typeof(PointGravity) : type == "Note" ? typeof(NoteGenerator) : typeof(ComplexObstacle);
                    Assert.Equal(expected, mods[i].GetType());
                    Assert.Equal(Vec(obstacles[i], "position"), mods[i].Position);
                    Assert.Equal((string)obstacles[i].Element("assetName"), mods[i].Texture.Name);
                }
                for (int i = 0; i < springs.Length; i++)
                {
                    // Spring i sits at mods[obstacles.Length + i]; the cast throws if anything
                    // other than a FiringEnviromod is there.
                    FiringEnviromod spring = (FiringEnviromod)mods[obstacles.Length + i];
                    // The color is compared by its ToString text, which must match the XML string
                    // exactly.
                    Assert.Equal((string)springs[i].Element("color"), spring.Color.ToString());
                    Assert.Equal(Vec(springs[i], "position"), spring.Position);
                    Assert.Equal((string)springs[i].Element("restTexture"), spring.Texture.Name);
                    Assert.Equal((string)springs[i].Element("cueName"), GameFixture.Field<string>(spring, "cueName"));
                    XElement anim = springs[i].Element("hasBallAnim");
                    Animation hasBall = GameFixture.Field<Animation>(spring, "hasBallAnim");
                    Assert.Equal((string)anim.Element("framesName"), hasBall.Frames.Name);
                    Assert.Equal((int)anim.Element("numFrames"), GameFixture.Field<int>(hasBall, "numFrames"));
                    Assert.Equal((int)anim.Element("frameWidth"), GameFixture.Field<int>(hasBall, "frameWidth"));
                    // The source's timeLength is checked against the animation's totalLength
                    // field.
                    Assert.Equal((float)anim.Element("timeLength"), GameFixture.Field<float>(hasBall, "totalLength"));
                }
            });
        }
    }
}
