/*
 * Keeps all shader-driven screen effects in static state: expanding waveform rings keyed by sound
 * cue, and a distortion pass driven by moving balls. Initialize must run first, since every
 * collection, texture and effect starts null. A cue also needs AddWrappedSampleTexture before
 * AddWrappedWave can queue rings for it. Update ages rings and distortion waves each frame and
 * drops the expired ones. The draw methods copy the current back buffer into resolveTarget and
 * redraw a full-screen quad through an effect that samples that copy, reusing one shared set of
 * quad vertices and indices.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    public static class ShaderManager
    {
        // Note: these values will be scaled in the wave shader because
        //  we need different scaling to support any screen size
        private const float MAX_ACTUAL_RADIUS = 650;
        /// <summary>
        /// Smallest radius a ring is drawn at, in the same unscaled units as MAX_ACTUAL_RADIUS;
        /// younger rings are clamped up to it.
        /// </summary>
        private const float MIN_RADIUS = 92.85714f;
        /// <summary>
        /// In milliseconds; progress grows from 0 to 1 across this span, so a ring lives five
        /// seconds.
        /// </summary>
        private const float MAX_WRAPPED_TIME = 5000f;       //how long wrapped waves will be drawn

        /// <summary>
        /// Milliseconds a distortion wave stays in the list before Update removes it.
        /// </summary>
        private const float MAX_DISTORTION_TIME = 5000f;    //how long distortion waves will be drawn

        /// <summary>
        /// Screen-sized texture that the back buffer is copied into, so the effects can read what
        /// has already been drawn; it is created in Initialize at the viewport size of that moment.
        /// </summary>
        private static Texture2D resolveTarget = null;

        #region Wrapped Wave Variables
        /// <summary>
        /// One single-channel float texture per cue holding its audio samples, laid out by
        /// AddWrappedSampleTexture; its keys also decide which cues the other wrapped dictionaries
        /// hold.
        /// </summary>
        private static Dictionary<string, Texture2D> wrappedSampleTextures = null;     

        // All the currently active wrapped waves
        //  Lists are treated as queues from front [0] to end [Count - 1]
        private static Dictionary<string, List<Vector2>> wrappedWavesPos = null;
        /// <summary>
        /// Parallel to wrappedWavesPos: entry i of a cue's position, color and progress lists all
        /// describe the same ring, so every add or remove must touch all three.
        /// </summary>
        private static Dictionary<string, List<Vector4>> wrappedWavesColors = null;
        /// <summary>
        /// Progress runs from 0 when a ring is added to 1 at expiry; this dictionary's key set
        /// drives the loops in Update, ClearWrappedWaves and DrawWrappedWaves.
        /// </summary>
        private static Dictionary<string, List<float>>   wrappedWavesProgress = null;

        private static Effect wrappedWavesEffect = null;
        #endregion

        #region Distortion Wave Variables
        // Every active wave needs to track its data
        private struct DistortionWave
        {
            /// <summary>
            /// Milliseconds since the wave was added.
            /// </summary>
            public float timeElapsed;
            /// <summary>
            /// A 2x2 rotation matrix packed row by row as (cos, -sin, sin, cos); an angle of π/2
            /// gives (0, -1, 1, 0).
            /// </summary>
            public Vector4 rotationMatrix;
            public Vector2 center;

            public DistortionWave(Vector2 center, float angle) 
            {
                this.timeElapsed = 0f;
                this.center = center;
                float cosAngle = (float)Math.Cos(angle);
                float sinAngle = (float)Math.Sin(angle);

                this.rotationMatrix = new Vector4(cosAngle, -1f * sinAngle, sinAngle, cosAngle);
            }
        }

        /// <summary>
        /// Ordered oldest first, since AddDistortionWave appends at the end.
        /// </summary>
        private static LinkedList<DistortionWave> distortionWaves = null;
        /// <summary>
        /// Offscreen target that per-ball distortion is accumulated into; PreserveContents keeps
        /// earlier draws when the target is bound again for the next ball.
        /// </summary>
        private static RenderTarget2D distortionBuffer = null;
        /// <summary>
        /// Displacement sprite fed to the per-ball buffer pass, with its size passed alongside.
        /// </summary>
        private static Texture2D distortionTex = null;
        /// <summary>
        /// Set to distortionBuffer during rendering and read by the final pass as the displacement
        /// map.
        /// </summary>
        private static Texture2D distortionMap = null;

        private static Effect distortionWavesEffect = null;
        #endregion

        #region Global Variables
        /// <summary>
        /// Mid-grey used to clear the distortion buffer, the value this class treats as no
        /// displacement.
        /// </summary>
        private static readonly Color NO_DISTORTION = new Color(128, 128, 128, 255);

        private static VertexDeclaration vertexDecl = null;
        /// <summary>
        /// Four corners of a full-screen quad; texture coordinates are fixed in Initialize and
        /// positions are written before each draw.
        /// </summary>
        private static VertexPositionTexture[] verts = null;
        /// <summary>
        /// Two triangles, 0-1-2 and 2-3-0, that together cover the quad.
        /// </summary>
        private static short[] indexData = null;
        #endregion

        public static void Initialize()
        {
            #region Global Initializations
            // Built from VertexPositionTexture's elements so it matches the layout of the verts
            // array.
            vertexDecl = new VertexDeclaration(VertexPositionTexture.VertexDeclaration.GetVertexElements());

            // Texture coordinates pair with the positions written later: vertex 0 at clip (1,-1),
            // bottom-right, gets (1,1), and vertex 2 at (-1,1), top-left, gets (0,0), so sampled
            // textures appear upright.
            verts = new VertexPositionTexture[]
            {
                new VertexPositionTexture(new Vector3(0, 0, 0), new Vector2(1, 1)),
                new VertexPositionTexture(new Vector3(0, 0, 0), new Vector2(0, 1)),
                new VertexPositionTexture(new Vector3(0, 0, 0), new Vector2(0, 0)),
                new VertexPositionTexture(new Vector3(0, 0, 0), new Vector2(1, 0))
            };

            indexData = new short[] { 0, 1, 2, 2, 3, 0 };
            #endregion

            #region Wrapped Waves Initialized
            wrappedSampleTextures = new Dictionary<string, Texture2D>();
            
            wrappedWavesColors   = new Dictionary<string, List<Vector4>>();
            wrappedWavesPos      = new Dictionary<string, List<Vector2>>();
            wrappedWavesProgress = new Dictionary<string, List<float>>();
            #endregion

            #region Distortion Waves Initialized
            // Distortion Waves is initialized
            distortionWaves = new LinkedList<DistortionWave>();

            // ResolveBackBuffer copies exactly Width*Height pixels into this texture, so its size
            // and format must match the back buffer.
            resolveTarget = new Texture2D(DordeRaGame.GraphicsDevice, 
                DordeRaGame.GraphicsDevice.Viewport.Width, DordeRaGame.GraphicsDevice.Viewport.Height, 
                false, DordeRaGame.GraphicsDevice.PresentationParameters.BackBufferFormat);

            distortionTex = DordeRaGame.ContentManager.Load<Texture2D>(@"DistortionWave");

            // We initialize this buffer separetly from the resolve target b/c the buffer
            //  is not gaurunteed to persist across the game. Because of that, it will 
            //  need to be reinitialized during game runtime if the backbuffer is lost.
            distortionBuffer = new RenderTarget2D(DordeRaGame.GraphicsDevice, 
                DordeRaGame.GraphicsDevice.Viewport.Width, DordeRaGame.GraphicsDevice.Viewport.Height,
                false, DordeRaGame.GraphicsDevice.PresentationParameters.BackBufferFormat, 
                DepthFormat.None, DordeRaGame.GraphicsDevice.PresentationParameters.MultiSampleCount, 
                RenderTargetUsage.PreserveContents);
            #endregion

            // The draw methods look up parameters and techniques on these effects by name, so
            // every name they use must exist in the loaded effect assets.
            wrappedWavesEffect = DordeRaGame.ContentManager.Load<Effect>("wrapped_waves");
            distortionWavesEffect = DordeRaGame.ContentManager.Load<Effect>("distortion_waves");
        }

        public static void Unload()
        {
            // Only the vertex declaration is released here; setting it to null after disposing
            // means a repeated call skips the dispose.
            if (vertexDecl != null)
            {
                vertexDecl.Dispose();
            }

            vertexDecl = null;
        }

        /// <summary>
        /// Copies the back buffer into target, as XNA 3.1's ResolveBackBuffer did.
        /// </summary>
        private static void ResolveBackBuffer(Texture2D target)
        {
            // The array holds one Color per texel of target; GetBackBufferData fills it from the
            // back buffer and SetData uploads it, which makes a CPU round trip on every call.
            Color[] data = new Color[target.Width * target.Height];
            DordeRaGame.GraphicsDevice.GetBackBufferData(data);
            target.SetData(data);
        }

        #region Update Logic
        public static void Update(GameTime gameTime)
        {
            #region Wrapped Waves Updates

            // Walks each cue's progress list; the matching position and color lists are found with
            // the same key.
            foreach (KeyValuePair<string, List<float>> kvp in wrappedWavesProgress)
            {
                List<float> progressArr = kvp.Value;
                for (int i = 0; i < progressArr.Count; ++i)
                {
                    // Progress is elapsed milliseconds divided by 5000; at 60 frames per second
                    // one frame adds about 16.7/5000 ≈ 0.0033, so a ring expires after about 300
                    // frames.
                    progressArr[i] += (float)gameTime.ElapsedGameTime.TotalMilliseconds / MAX_WRAPPED_TIME;
                }

                // Pop off all waves that have reached the end of the waveform file
                while (progressArr.Count != 0 && progressArr[0] >= 1f)
                {
                    // All rings of a cue age by the same amount and new ones are appended at 0, so
                    // each list stays sorted oldest first and expired rings are always at the
                    // front; the three lists are trimmed together to stay aligned.
                    wrappedWavesPos[kvp.Key].RemoveAt(0);
                    wrappedWavesColors[kvp.Key].RemoveAt(0);
                    progressArr.RemoveAt(0);
                }
            }
            #endregion

            #region Distortion Waves Updates

            // Update the time of each wave
            //  Waves are added to the end of distortionWaves, so we inspect from
            //  First to Last
            for (LinkedListNode<DistortionWave> curWaveNode = distortionWaves.First, nextWaveNode;
                curWaveNode != null;
                curWaveNode = nextWaveNode)
            {
                // The next node is saved before any removal, since Remove detaches the current
                // node.
                nextWaveNode = curWaveNode.Next;
                // DistortionWave is a struct, so this is a copy; the increment takes effect only
                // once the copy is written back below.
                DistortionWave curWave = curWaveNode.Value;
                curWave.timeElapsed += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                // Waves older than 5000 ms are dropped; every node is checked rather than stopping
                // at the first live one.
                if (curWave.timeElapsed > MAX_DISTORTION_TIME)
                {
                    // Remove clears the node's Next link, so the loop goes on from nextWaveNode.
                    distortionWaves.Remove(curWaveNode);
                }

                // Writes the aged copy back into the node; for a removed node this only updates
                // the detached node.
                curWaveNode.Value = curWave;
            }
            #endregion
        }
        #endregion

        #region Wrapped Waves Functions
        /// <summary>
        /// Queues a new ring for the cue at progress 0; the cue's lists exist only after
        /// AddWrappedSampleTexture(cueName), otherwise the dictionary indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public static void AddWrappedWave(Vector2 pos, Vector4 color, string cueName)
        {
            wrappedWavesPos[cueName].Add(pos);
            wrappedWavesColors[cueName].Add(color);
            wrappedWavesProgress[cueName].Add(0f);
        }

        public static void ClearWrappedWaves()
        {
            // Clears the rings but keeps the cue entries and their sample textures, so
            // AddWrappedWave still works afterwards.
            foreach (KeyValuePair<string, List<float>> kvp in wrappedWavesProgress)
            {
                // Remove all the waves on screen
                kvp.Value.Clear();
                wrappedWavesPos[kvp.Key].Clear();
                wrappedWavesColors[kvp.Key].Clear();
            }
        }

        public static void AddWrappedSampleTexture(string cueName)
        {
            // Each cue is loaded once; repeat calls for the same name do nothing, which also keeps
            // the Add calls below from throwing on a duplicate key.
            if (!wrappedSampleTextures.ContainsKey(cueName))
            {
                // Loads the cue's Waveform content asset, whose samples and samplesPerSec decide
                // the texture layout.
                Waveform wf = DordeRaGame.ContentManager.Load<Waveform>(@"Audio\Win\" + cueName);
                // One texture row holds a sixtieth of a second of audio; at 44100 samples per
                // second that is 735 columns.
                int columnsPerRow = wf.samplesPerSec / 60;
                // Integer division drops a partial last row; for example, 100000 samples at 735
                // columns gives 136 rows.
                int numRows = wf.samples.Length / columnsPerRow;

                // Check if the number of samples is a nice multiple of the texture width
                if (columnsPerRow * numRows != wf.samples.Length)
                {
                    // The samples are cut to rows times columns (99960 in the example, dropping
                    // the last 40) because SetData needs exactly one value per texel; the loaded
                    // Waveform's samples array is replaced.
                    float[] newSamples = new float[columnsPerRow * numRows];
                    Array.Copy(wf.samples, newSamples, newSamples.Length);
                    wf.samples = newSamples;
                }
                // SurfaceFormat.Single stores one 32-bit float per texel, so each sample keeps its
                // raw value.
                Texture2D curTexture = new Texture2D(DordeRaGame.GraphicsDevice, columnsPerRow, numRows,
                    false, SurfaceFormat.Single);
                curTexture.SetData<float>(wf.samples);

                wrappedSampleTextures.Add(cueName, curTexture);

                // The per-cue ring lists are created together with the texture, so all four
                // dictionaries share the same keys.
                wrappedWavesColors.Add(cueName, new List<Vector4>());
                wrappedWavesPos.Add(cueName, new List<Vector2>());
                wrappedWavesProgress.Add(cueName, new List<float>());
            }
        }

        /// <summary>
        /// Draws every queued ring as its own full-screen pass, cue by cue and oldest first within
        /// each cue.
        /// </summary>
        public static void DrawWrappedWaves(float scale)
        {
            foreach (KeyValuePair<string, List<float>> kvp in wrappedWavesProgress)
            {
                if (kvp.Value.Count != 0)
                {
                    #region Initilizing Variables
                    // We copy the data into arrays so we don't have to
                    //  pay for indexing into dictionaries every element
                    float[] waveProgress = wrappedWavesProgress[kvp.Key].ToArray();
                    Vector4[] waveColors = wrappedWavesColors[kvp.Key].ToArray();
                    Vector2[] wavePos = wrappedWavesPos[kvp.Key].ToArray();
                    #endregion

                    for (int waveIdx = 0; waveIdx < waveProgress.Length; waveIdx++)
                    {
                        #region Pass Global Data

                        // The back buffer is copied again before every ring, so each ring samples
                        // a screen that already includes the rings drawn before it.
                        ResolveBackBuffer(resolveTarget);

                        wrappedWavesEffect.Parameters["backBuffer"].SetValue(resolveTarget);
                        wrappedWavesEffect.Parameters["waveform"].SetValue(wrappedSampleTextures[kvp.Key]);

                        wrappedWavesEffect.Parameters["screenSize"].SetValue(
                            new Vector2(DordeRaGame.GraphicsDevice.Viewport.Width, 
                                        DordeRaGame.GraphicsDevice.Viewport.Height));
                        wrappedWavesEffect.Parameters["waveformSize"].SetValue(
                            new Vector2(wrappedSampleTextures[kvp.Key].Width, 
                                        wrappedSampleTextures[kvp.Key].Height));

                        wrappedWavesEffect.Parameters["scale"].SetValue(scale);

                        // We cannot display this radius if it is below the minimum 
                        //  (because of blur artifacts)
                        float scaledRadius = waveProgress[waveIdx] * MAX_ACTUAL_RADIUS * scale;
                        // The radius grows linearly with progress up to 650*scale. At scale 1,
                        // progress 0.1 gives 65, which is below the 92.857 floor, so that ring is
                        // drawn at 92.857; progress 0.5 gives 325.
                        float minScaledRadius = MIN_RADIUS * scale;
                        if (scaledRadius < minScaledRadius)
                        {
                            scaledRadius = minScaledRadius;
                        }
                        wrappedWavesEffect.Parameters["scaledRadius"].SetValue(scaledRadius);

                        // The position is passed unscaled; the effect receives scale and
                        // screenSize separately.
                        wrappedWavesEffect.Parameters["pos"].SetValue(wavePos[waveIdx]);
                        wrappedWavesEffect.Parameters["progress"].SetValue(waveProgress[waveIdx]);
                        wrappedWavesEffect.Parameters["blendColor"].SetValue(waveColors[waveIdx]);
                        #endregion

                        // Change this to a list if passes number grows
                        wrappedWavesEffect.Techniques[0].Passes[0].Apply();

                        #region Passing Vertex Information
                        // Get the unit corners from -1 to 1
                        Vector2 cornerTopLeft = new Vector2(-1, -1);
                        // The corners are the clip-space extremes, so the quad covers the whole
                        // viewport whatever its pixel size.
                        Vector2 cornerBotRight = new Vector2(+1, +1);

                        // The positions are the same for every draw, but they are written again
                        // each time because verts is shared by all three drawing paths.
                        verts[0].Position.X = cornerBotRight.X;
                        verts[0].Position.Y = cornerTopLeft.Y;

                        verts[1].Position.X = cornerTopLeft.X;
                        verts[1].Position.Y = cornerTopLeft.Y;

                        verts[2].Position.X = cornerTopLeft.X;
                        verts[2].Position.Y = cornerBotRight.Y;

                        verts[3].Position.X = cornerBotRight.X;
                        verts[3].Position.Y = cornerBotRight.Y;
                        #endregion

                        // Draws two triangles from the four vertices using the six indices; the
                        // count argument is the number of primitives, not indices.
                        DordeRaGame.GraphicsDevice.DrawUserIndexedPrimitives(
                            PrimitiveType.TriangleList,
                            verts, 0, 4,  // data vertices starts at 0 and length is 4
                            indexData, 0, 2, vertexDecl);  // index starts at 0 and length is 2

                    } // for each active wave
                } // if there are active waves
            } // foreach sound cue
        }
        #endregion

        #region Distortion Wave Functions

        /// <summary>
        /// Stores a wave with its rotation precomputed from the given angle in radians; Update ages
        /// it and removes it after 5000 ms.
        /// </summary>
        public static void AddDistortionWave(Vector2 pos, float angle)
        {
            distortionWaves.AddLast(new DistortionWave(pos, angle));
        }

        /// <summary>
        /// Copies the scene, rebuilds the distortion map from the balls, then redraws the whole
        /// screen through the DistortionRender technique, which reads the scene copy displaced by
        /// the map.
        /// </summary>
        public static void DrawDistortionWaves(float scale, LinkedList<Ball> balls)
        {
            #region Passing Variables
            //Resolve the backbuffer for a background sample
            ResolveBackBuffer(resolveTarget);
            #endregion

            // Populate the distortion map
            RenderDistortionWaves(scale, balls);

            #region Draw the Waves
            // The effect is shared with RenderDistortionWaves, which leaves DistortionBuffer
            // selected, so the technique has to be chosen again here.
            distortionWavesEffect.CurrentTechnique = 
                distortionWavesEffect.Techniques["DistortionRender"];

            // Map the background 
            distortionWavesEffect.Parameters["backBuffer"].SetValue(resolveTarget);
            // The map is the buffer RenderDistortionWaves just filled; when no ball qualified it
            // holds only the neutral grey clear.
            distortionWavesEffect.Parameters["displacementMap"].SetValue(distortionMap);

            EffectPass pass = distortionWavesEffect.CurrentTechnique.Passes[0];

            pass.Apply();

            // Get the unit corners
            Vector2 cornerTopLeft = new Vector2(-1, -1);
            Vector2 cornerBotRight = new Vector2(+1, +1);

            // Screen Verticies
            verts[0].Position.X = cornerBotRight.X;
            verts[0].Position.Y = cornerTopLeft.Y;

            verts[1].Position.X = cornerTopLeft.X;
            verts[1].Position.Y = cornerTopLeft.Y;

            verts[2].Position.X = cornerTopLeft.X;
            verts[2].Position.Y = cornerBotRight.Y;

            verts[3].Position.X = cornerBotRight.X;
            verts[3].Position.Y = cornerBotRight.Y;

            DordeRaGame.GraphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleList,
                                                                  verts, 0, 4,  
                                                                  indexData, 0, 2, vertexDecl);
            #endregion
        }

        /// <summary>
        /// Clears distortionBuffer to neutral, then draws one full-screen pass into it for each
        /// active, uncaptured ball, writing that ball's displacement; returns whether any ball was
        /// drawn.
        /// </summary>
        private static bool RenderDistortionWaves(float scale, LinkedList<Ball> balls)
        {
            DordeRaGame.GraphicsDevice.SetRenderTarget(distortionBuffer);
            DordeRaGame.GraphicsDevice.Clear(NO_DISTORTION);
            // The render target is set back to the back buffer before the buffer is read as a
            // texture, so the cleared contents can be read as the starting map.
            DordeRaGame.GraphicsDevice.SetRenderTarget(null);
            // distortionMap refers to the render target itself, so each ball's pass below reads
            // the map as the earlier passes left it.
            distortionMap = distortionBuffer;

            bool shouldRender = false;

            foreach (Ball b in balls)
            {
                // Inactive or captured balls add nothing to the map.
                if (b.IsActive && !b.IsCaptured)
                {
                    #region Initalize variables
                    // The ball's direction of travel as a cosine and sine; a velocity of (3, 4)
                    // has length 5, giving 0.6 and 0.8 and a rotation vector of (0.6, -0.8, 0.8,
                    // 0.6).
                    float cosAngle = b.Velocity.X / b.Velocity.Length();
                    float sinAngle = b.Velocity.Y / b.Velocity.Length();

                    Vector4 rotationVector = new Vector4(cosAngle,  
                                                         -1 * sinAngle, 
                                                         sinAngle,  cosAngle);
                    #endregion

                    // The buffer is bound again for each ball; because of PreserveContents, the
                    // earlier balls' output stays in it.
                    DordeRaGame.GraphicsDevice.SetRenderTarget(distortionBuffer);

                    #region Passing Shader Data
                    distortionWavesEffect.CurrentTechnique = 
                        distortionWavesEffect.Techniques["DistortionBuffer"];

                    // Pass the backbuffer and distortion maps
                    distortionWavesEffect.Parameters["backBuffer"].SetValue(distortionMap);

                    // Pass information about the ball sprite
                    distortionWavesEffect.Parameters["center"].SetValue(b.Position);
                    distortionWavesEffect.Parameters["rotationVector"].SetValue(rotationVector);
                    // The distortion strength is fixed at 1 for every ball.
                    distortionWavesEffect.Parameters["distortionScale"].SetValue(1f);

                    // Pass data about the buffer sizes
                    distortionWavesEffect.Parameters["screenScale"].SetValue(scale);
                    distortionWavesEffect.Parameters["screenSize"].SetValue(
                        new Vector2(DordeRaGame.GraphicsDevice.Viewport.Width, 
                            DordeRaGame.GraphicsDevice.Viewport.Height)
                        );
                    distortionWavesEffect.Parameters["displacementTexSize"].SetValue(
                        new Vector2(distortionTex.Width, distortionTex.Height)
                        );
                    distortionWavesEffect.Parameters["displacementTex"].SetValue(distortionTex);

                    EffectPass pass = distortionWavesEffect.CurrentTechnique.Passes[0];
                    #endregion

                    pass.Apply();

                    #region Vertex Passing
                    // Get the unit corners
                    Vector2 cornerTopLeft = new Vector2(-1, -1);
                    Vector2 cornerBotRight = new Vector2(+1, +1);

                    verts[0].Position.X = cornerBotRight.X;
                    verts[0].Position.Y = cornerTopLeft.Y;

                    verts[1].Position.X = cornerTopLeft.X;
                    verts[1].Position.Y = cornerTopLeft.Y;

                    verts[2].Position.X = cornerTopLeft.X;
                    verts[2].Position.Y = cornerBotRight.Y;

                    verts[3].Position.X = cornerBotRight.X;
                    verts[3].Position.Y = cornerBotRight.Y;
                    #endregion

                    // Use the indexed primitive
                    DordeRaGame.GraphicsDevice.DrawUserIndexedPrimitives(
                        PrimitiveType.TriangleList,
                        verts, 0, 4,  // data vertices starts at 0 and length is 4
                        indexData, 0, 2, vertexDecl  // index starts at 0 and length is 2
                        );

                    // Unbinding before the next iteration lets the next ball's pass sample the
                    // buffer as backBuffer.
                    DordeRaGame.GraphicsDevice.SetRenderTarget(null);

                    shouldRender = true;
                }
            }

            // Points the map at the finished buffer for DrawDistortionWaves.
            distortionMap = distortionBuffer;

            // True when at least one ball was drawn into the map.
            return shouldRender;
        }
        #endregion
    }
}
