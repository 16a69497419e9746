/*
 * Captures balls that touch the mod and holds them in arrival order. A ball leaves either by Fire,
 * which launches the oldest through the subclass's Act with a ripple and a sound, or by Release
 * when that ball's timer runs out. capturedBalls and ballTimers grow and shrink together, one
 * timer per held ball, both first in first out. A state machine (Rest, HasBall, Firing, Stalling,
 * Stalled) picks what is drawn: ChangeState switches it, and AnimationCompleted and StallCompleted
 * advance it as animations and the stall timer finish. Update must run each frame to drive the
 * timers and animation that fire those callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Diagnostics;

namespace DordeRa
{
    /*  Enviromod that can capture, hold, and fire balls */
    abstract public class FiringEnviromod : Enviromod
    {
        /// <summary>
        /// Each held ball pairs with the ballTimers entry at the same position, so Fire and Release
        /// dequeue one and RemoveFirst the other to keep them aligned.
        /// </summary>
        protected Queue<Ball> capturedBalls;
        protected LinkedList<BallTimer> ballTimers;
        protected const int MAX_TIMERS_DISPLAYED = 3;
        /// <summary>
        /// Half the side of the 90-pixel square used for collision, both in GetBounds and when
        /// cutting texData from the texture.
        /// </summary>
        protected const int COLLISION_BOUNDS_OFFSET = 45;

        protected Animation hasBallAnim, firingAnim, stallAnim, currentAnim;

        protected Texture2D stalledTexture;
        protected StalledTimer stalledTimer;

        public enum FiringState
        {
            Rest,
            HasBall,
            Firing,
            Stalling,
            Stalled
        }
        protected FiringState currentState;

        protected string cueName;

        // Animation
        protected const int NUM_FRAMES = 6;
        protected const int FRAME_WIDTH = 150;
        protected const float ANIM_TIME = 0.3f;

        // Firing
        protected const float SPRITE_ANGULAR_OFFSET = ((float)(Math.PI / 2.0f));

        public FiringEnviromod(string restTextureName, string stalledTextureName, Animation hasBallAnim, Animation firingAnim, Animation stallAnim,
            string cueName, Vector2 position, EnvModColor color, float initAngle, float finalAngle, float dAngle, string rotType,
            SplineCurve curve, float collideTime)
            : base(restTextureName, position, color, initAngle - SPRITE_ANGULAR_OFFSET, finalAngle - SPRITE_ANGULAR_OFFSET, dAngle, rotType, curve, collideTime)
        {
            this.stalledTexture = DordeRaGame.ContentManager.Load<Texture2D>(stalledTextureName);

            this.currentState = FiringState.Rest;
            this.cueName = cueName;
            this.capturedBalls = new Queue<Ball>();
            this.ballTimers = new LinkedList<BallTimer>();

            this.hasBallAnim = hasBallAnim;
            this.firingAnim = firingAnim;
            this.stallAnim = stallAnim;

            /* Replace parent class's texData with clever one that only includes core */
            this.texData = new Color[90 * 90];
            // Copies the 90×90 block that starts at x=30 and is centred vertically (Height/2 −
            // 45), so only that core counts for pixel collision; it lines up with the square from
            // GetBounds.
            texture.GetData(0, new Rectangle(30, texture.Height / 2 - COLLISION_BOUNDS_OFFSET, 90, 90), texData, 0, 90 * 90);
        }

        public override Rectangle GetBounds()
        {
            // Flips Y into the collision space: position (200, 100) with LevelHeight 600 gives the
            // square (155, 455, 90, 90).
            return new Rectangle((int)position.X - COLLISION_BOUNDS_OFFSET, Level.LevelHeight - ((int)position.Y + COLLISION_BOUNDS_OFFSET), 90, 90);
        }

        protected override void Collide(Ball ball, Vector2 collision, float timeElapsed)
        {
            // A stalled mod lets balls pass without capturing them.
            if(currentState != FiringState.Stalled)
            {
                // Switch animation
                // Add the ball to the capture queue
                if (!recentBalls.Contains(ball))
                {
                    ball.IsCaptured = true;
                    capturedBalls.Enqueue(ball);
                    // A stall under way plays out; StallCompleted shows the held ball afterwards.
                    if (currentState != FiringState.Stalling)
                        ChangeState(FiringState.HasBall);

                    // The timer uses the per-color delay from Settings and is handed Release, so a
                    // ball not fired in time is let go without the Act push.
                    ballTimers.AddLast(new BallTimer(Settings.envmodTimers[(int)color], Release));
                }
            }
        }

        public override void Update(float timeElapsed)
        {
            LinkedListNode<BallTimer> curNode = ballTimers.First;
            while(curNode != null) {
                BallTimer timer = curNode.Value;
                // The walk moves on before updating, because a timer that runs out calls Release,
                // which removes the list head, and that head may be the current node.
                curNode = curNode.Next;

                timer.Update(timeElapsed);
            }
            if(stalledTimer != null) 
            {
                stalledTimer.Update(timeElapsed);
            }

            if (currentAnim != null) {
                currentAnim.Update(timeElapsed, AnimationCompleted);
            }

            base.Update(timeElapsed);
        }

        public virtual bool Fire()
        {
            if(capturedBalls.Count != 0)
            {
                Ball ball = capturedBalls.Dequeue();
                ball.Position = position;
                ball.IsCaptured = false;
                ballTimers.RemoveFirst();

                Act(ball, ball.Position);

                recentBalls.Enqueue(ball);
                recentBallTimes.Add(minCollideTime);

                // When the firing animation ends, AnimationCompleted picks HasBall or Rest from
                // what is left in the queue.
                ChangeState(FiringState.Firing);

                // Make the ripple
                ShaderManager.AddWrappedWave(position, EnviromodManager.colorMap[color], cueName);

                Cue c = SoundManager.GetCue(cueName);
                // Pitch rises with height: Y 300 in a level 600 high gives 50, running from 0 at
                // the bottom to 100 at the top.
                c.SetVariable("Pitch", ((position.Y / Level.LevelHeight) * 100));
                c.Play();

                return true;
            }
            return false;
        }
        public virtual void Release()
        {
            if (capturedBalls.Count != 0)
            {
                Ball ball = capturedBalls.Dequeue();
                ball.Position = position;
                ball.IsCaptured = false;
                ballTimers.RemoveFirst();

                // Firing hands the state to the animation callback, but Release goes to Rest
                // itself once the queue is empty, unless a stall is under way.
                if (capturedBalls.Count == 0 && currentState != FiringState.Stalling && currentState != FiringState.Stalled)
                {
                    ChangeState(FiringState.Rest);
                }

                recentBalls.Enqueue(ball);
                recentBallTimes.Add(minCollideTime);
            }
        }
        
        public virtual void Stall()
        {
            if (currentState != FiringState.Stalled)
            {
                // stallAnim plays; when it ends, AnimationCompleted moves to Stalled and starts a
                // 3-second StalledTimer, after which StallCompleted returns to HasBall or Rest.
                // Calling Stall during Stalling only replays the cue.
                ChangeState(FiringState.Stalling);

                Cue c = SoundManager.GetCue("break");
                c.Play();
            }
        }

        public void ChangeState(FiringState newState)
        {
            // Same-state calls do nothing, so a running animation is not restarted; the outgoing
            // one is reset so it starts at its first frame next time.
            if (newState != currentState)
            {
                if (currentAnim != null)
                {
                    currentAnim.Reset();
                }

                switch (newState)
                {
                    case FiringState.Rest:
                        currentAnim = null;
                        break;
                    case FiringState.HasBall:
                        currentAnim = hasBallAnim;
                        break;
                    case FiringState.Firing:
                        currentAnim = firingAnim;
                        break;
                    case FiringState.Stalling:
                        currentAnim = stallAnim;   
                        break;
                    case FiringState.Stalled:
                        currentAnim = null;
                        break;
                }

                currentState = newState;
            }
        }

        public void AnimationCompleted()
        {
            if (currentState == FiringState.Firing)
            {
                if (capturedBalls.Count == 0)
                {
                    ChangeState(FiringState.Rest);
                }
                else
                {
                    ChangeState(FiringState.HasBall);
                }
            }
            else if (currentState == FiringState.Stalling)
            {
                ChangeState(FiringState.Stalled);
                stalledTimer = new StalledTimer(3.0f, StallCompleted);
            }
        }

        public void StallCompleted()
        {
            if (capturedBalls.Count == 0)
            {
                ChangeState(FiringState.Rest);
            }
            else
            {
                ChangeState(FiringState.HasBall);
            }
            stalledTimer = null;
        }

        public bool HasBalls()
        {
            // This goes by state, not by the queue, so balls held during Stalling or Stalled give
            // false.
            return (currentState == FiringState.HasBall || currentState == FiringState.Firing);
        }

        public override void Draw(SpriteBatch spriteBatch, float scale)
        {
            if (currentState == FiringState.Rest)
            {
                Vector2 pos = new Vector2((int)(position.X * scale), (int)(DordeRaGame.GraphicsDevice.Viewport.Height - position.Y * scale));
                spriteBatch.Draw(texture, pos, null, Microsoft.Xna.Framework.Color.White, angle, new Vector2(texture.Width / 2 + 1, texture.Height / 2 + 1), scale, 0, 0);
            }
            else if (currentState == FiringState.Stalled)
            {
                Vector2 pos = new Vector2((int)(position.X * scale), (int)(DordeRaGame.GraphicsDevice.Viewport.Height - position.Y * scale));
                spriteBatch.Draw(stalledTexture, pos, null, Microsoft.Xna.Framework.Color.White, angle, new Vector2(stalledTexture.Width / 2 + 1, stalledTexture.Height / 2 + 1), scale, 0, 0);
            }
            else if(currentAnim != null)
            {
                currentAnim.Draw(spriteBatch, position, scale, angle);
            }

            SpriteFont font = DordeRaGame.ContentManager.Load<SpriteFont>("EnvmodTimerFont");
            int cur = 0;
            Vector2 tpos = new Vector2((position.X + 75) * scale, DordeRaGame.GraphicsDevice.Viewport.Height - position.Y * scale);
            string time;
            // Lists at most MAX_TIMERS_DISPLAYED countdowns, oldest first, stacked downward from a
            // point 75 units right of the mod, each line one font height below the last.
            foreach (BallTimer timer in ballTimers)
            {
                time = string.Format("{0:0.00}", timer.RemainingTime);
                spriteBatch.DrawString(font, time, tpos, Microsoft.Xna.Framework.Color.White, 0.0f, Vector2.Zero, 1.0f, 0, 0);
                tpos.Y += font.MeasureString(time).Y;
                if (++cur == MAX_TIMERS_DISPLAYED)
                {
                    break;
                }
            }
        }
    }
}
