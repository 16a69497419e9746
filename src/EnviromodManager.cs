/*
 * Holds a level's enviromods and updates, draws and collision-tests each of them. It also fires
 * the firing ones in response to color events from the active player's gamepad. The constructor
 * registers Activate as that gamepad's envmod handler and records the largest X and largest Y
 * among the enviromod positions. Activate reports successful fires through Callback, which must be
 * assigned before any color event arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace DordeRa
{
    /// <summary>
    /// Manages the set of enviromods in the level
    /// </summary>
    public class EnviromodManager
    {
        /// <summary>
        /// The position of the last edge of enviromods
        /// </summary>
        public Vector2 MaxPosition
        {
            get { return maxPosition; }
        }

        private const float SCALE_THRESHOLD_X = 0.9f;
        private const float SCALE_THRESHOLD_Y = 4.25f/5.0f;
        public static Dictionary<Enviromod.EnvModColor, Vector4> colorMap;

        private Enviromod[] enviromods;
        private Vector2 maxPosition;
        private StreakCallback callback;

        /// <summary>
        /// Constructor that sets up the color map and finds the furthest enviromod position
        /// </summary>
        /// <param name="enviromods">List of all enviromods in the level</param>
        public EnviromodManager(Enviromod[] enviromods)
        {
            // colorMap is static and filled only by the first manager constructed; later managers
            // share the same dictionary.
            if (colorMap == null)
            {
                colorMap = new Dictionary<Enviromod.EnvModColor, Vector4>();
                colorMap.Add(Enviromod.EnvModColor.Green,       new Vector4(0.000f, 1.000f, 0.000f, 1.0f));
                colorMap.Add(Enviromod.EnvModColor.Red,         new Vector4(0.878f, 0.000f, 0.000f, 1.0f));
                colorMap.Add(Enviromod.EnvModColor.Yellow,      new Vector4(0.850f, 0.850f, 0.000f, 1.0f));
                colorMap.Add(Enviromod.EnvModColor.Blue,        new Vector4(0.000f, 0.400f, 0.850f, 1.0f));
                colorMap.Add(Enviromod.EnvModColor.Orange,      new Vector4(0.800f, 0.650f, 0.000f, 1.0f));
            }

            this.enviromods = enviromods;

            foreach (Enviromod env in enviromods)
            {
                // maxPosition starts at (0,0), so an empty array or all-negative positions leave
                // it at zero. The X and Y maxima may come from different enviromods.
                maxPosition.X = Math.Max(maxPosition.X, env.Position.X);
                maxPosition.Y = Math.Max(maxPosition.Y, env.Position.Y);
            }

            // This registration is what routes color input from the gamepad into Activate.
            XInputHelper.GamePads[DordeRaGame.Player].AddEnvmodEventHandler(new EnvmodEventHandler(Activate));
        }

        public StreakCallback Callback
        {
            get { return callback; }
            set { callback = value; }
        }

        public void Activate(Enviromod.EnvModColor[] colors)
        {
            //We only deal with two firing obstacles in a level... so no more than two at a time
            BitArray bits = new BitArray(colors.Length, false);

            // Requests with more than two colors are ignored entirely: nothing fires, nothing is
            // stalled and the callback is not called.
            if (colors.Length <= 2)
            {
                foreach (Enviromod env in enviromods)
                {
                    for (int i = 0; i < colors.Length; ++i)
                    {
                        // For each enviromod only the first matching color in the array is tried.
                        // Fire() is evaluated before the OR, so every matching enviromod fires
                        // even after an earlier one of the same color succeeded.
                        if (env.Color == colors[i] && env is FiringEnviromod)
                        {
                            bits[i] = ((FiringEnviromod)env).Fire() || bits[i];
                            break;
                        }
                    }
                }
                // For any color where no enviromod fired, all firing enviromods of that color are
                // stalled.
                for (int i = 0; i < colors.Length; ++i)
                {
                    if (!bits[i])
                    {
                        foreach (Enviromod env in enviromods)
                        {
                            if (env.Color == colors[i] && env is FiringEnviromod)
                            {
                                ((FiringEnviromod)env).Stall();
                            }
                        }
                    }
                }
                // The callback gets 1 when a single requested color fired and 5 when both of two
                // fired; for example [Red, Blue] with both firing gives bits true,true and
                // callback(5). If only one of two colors fired, there is no callback.
                if (bits.Length == 1 && bits[0])
                {
                    callback(1);
                }
                else if (bits[0] && bits[1])
                {
                    callback(5);
                }
            }
        }

        /// <summary>
        /// Update enviromod logic
        /// </summary>
        public void Update(GameTime gameTime)
        {
            foreach (Enviromod env in enviromods)
            {
                env.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
            }

        }

        /// <summary>
        /// Draw enviromods without moving them
        /// </summary>
        /// <param name="spriteBatch"></param>
        public void Draw(SpriteBatch spriteBatch, float scale)
        {
            foreach(Enviromod env in enviromods)
            {
                // Only enviromods left of the viewport width in world units are drawn; for
                // example, a width of 1280 at scale 0.5 keeps those with X below 2560.
                if (env.Position.X < DordeRaGame.GraphicsDevice.Viewport.Width / scale)
                {
                    env.Draw(spriteBatch, scale);
                }
            }
        }

        public void CheckCollisions(Ball ball, float timeElapsed)
        {
            foreach (Enviromod env in enviromods)
            {
                // Each enviromod runs its own collision test against the ball, in array order.
                env.CheckCollision(ball, timeElapsed);
            }
        }
    }
}
