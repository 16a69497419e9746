using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    /// <summary>
    /// Manages the balls in the game. Also controls the ball Launcher.
    /// </summary>
    public class BallManager
    {
        /// <summary>
        /// Caps separation steps per collision so overlapping balls cannot stall a frame.
        /// </summary>
        const int MAX_PROJECTIONS = 18;
        /// <summary>
        /// At most about ten bounce sounds at once; the count drops by one each second in Update.
        /// </summary>
        const int MAX_SIMUL_CUES = 10;
        const int CUE_DECREMENT_TIME = 1;

        /// <summary>
        /// List of balls to cycle.
        /// </summary>
        LinkedList<Ball> balls;

        /// <summary>
        /// Gets the number of balls in the manager.
        /// </summary>
        public int NumBalls
        {
            get { return balls.Count; }
        }

        /// <summary>
        /// The next ball that is being considered during a launch.
        /// </summary>
        LinkedListNode<Ball> nextBallNode;

        /// <summary>
        /// Number of balls actively in play.
        /// </summary>
        int inPlayBalls;

        /// <summary>
        /// Gets the number of balls being played in the level.
        /// (Ie, not counting balls that have already reached the goal)
        /// </summary>
        public int InPlayBalls
        {
            get { return inPlayBalls; }
            set { inPlayBalls = value; }
        }

        //Incremented everytime a ball bounces, set to 0, when a ball falls out.
        int streakCount;

        //Incremented everytime a ball is captured by an envmod
        int activeCombos;

        int numCues;
        int maxStreak;
        float timeSinceLastCue;

        public int MaxStreak
        {
            get { return maxStreak; }
        }

        /// <summary>
        /// Gets/sets the streak count of captured
        /// balls.
        /// </summary>
        public int StreakCount
        {
            get { return streakCount; }
            set { streakCount = value;  }
        }

        /// <summary>
        /// Gets the streak count of captured balls that
        /// have not been uncaptured.
        /// </summary>
        public int ActiveCombos
        {
            get { return activeCombos; }
            set
            {
                activeCombos = value;
                activeComboHandlers();
            }
        }

        /// <summary>
        /// The delegate for the ActiveComboEventHandler.
        /// </summary>
        public delegate void ActiveComboEventHandler();

        /// <summary>
        /// Invoked anytime the ActiveCombo number is changed.
        /// </summary>
        private event ActiveComboEventHandler activeComboHandlers;

        BallLauncher[] launchers;
        Level level;
        string collideCue;

        public LinkedList<Ball> Balls
        {
            get { return balls; }
        }

        /// <summary>
        /// Adds an ActiveCombos event handler.
        /// </summary>
        public void AddActiveComboEventHandler(ActiveComboEventHandler handler)
        {
            activeComboHandlers += handler;
        }
        

        /// <summary>
        /// Each launcher registers with the gamepad, so pressing its button calls LaunchBall.
        /// </summary>
        public BallManager(int numBalls, BallLauncher[] launchers, Level level, string collideCue)
        {
            this.launchers = launchers;
            balls = InitBalls(numBalls);
            nextBallNode = balls.First;

            for (int i = 0; i < launchers.Length; i++)
            {
                XInputHelper.GamePads[DordeRaGame.Player].AddBallLaunchEventHandler(new BallLaunchEventHandler(launchers[i].LaunchBall));
                this.launchers[i].Manager = this;
            }

            

            this.collideCue = collideCue;
            this.level = level;
            numCues = 0;
            timeSinceLastCue = 0;
            maxStreak = 0;
        }

        private LinkedList<Ball> InitBalls(int numBalls)
        {
            LinkedList<Ball> ballList = new LinkedList<Ball>();
            for (int i = 0; i < numBalls; i++)
            {
                // Every ball starts at launcher 0; launching moves it to the firing launcher.
                ballList.AddLast(new Ball("Ball", launchers[0].Position, launchers[0].LaunchVelocity));
            }
            return ballList;
        }

        /// <summary>
        /// The method called when a ball is launched.
        /// it takes the vector of the launcher and adds the
        /// balls in order - with whatever direction the launcher
        /// is pointing in.
        /// </summary>
        public bool BallLaunched(int launcherIndex)
        {
            // Returns false once every ball is launched.
            if (nextBallNode != null)
            {
                nextBallNode.Value.IsActive = true;
                nextBallNode.Value.Velocity = launchers[launcherIndex].LaunchVelocity;
                nextBallNode.Value.Position = launchers[launcherIndex].Position;
                nextBallNode = nextBallNode.Next;
                inPlayBalls++;

                UpdateStreak(1);
                level.ChangeBackgroundBars();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the collisions between the ball and against all nodes in the 
        /// nodeB Linked List starting at nodeB through to the end.
        /// WARNING: This collision method cannot detect collisions between two collisions objects
        /// that are between a check. Only call this method on balls sufficiently close to each
        /// other.
        /// </summary>
        /// <param name="ball">the ball who's collision we're checking</param>
        /// <param name="nodeB">nodeB is the beginning of the list we're checking with.</param>
        private void checkAgainst(Ball ball, LinkedListNode<Ball> nodeB, int ind)
        {
            // Pairs each ball only with later launched balls, so every pair is tested once.
            if (inPlayBalls > 1)
            {
                //checking all nodes after stopping before the last ball that has been released.
                for (int i = ind; nodeB != null && i < inPlayBalls - 1; nodeB = nodeB.Next, i++)
                {
                    //If the node being checked is captured, we don't need to check it.
                    if (!nodeB.Value.IsCaptured)
                    {
                            //if we don't have collision, we don't care to do anything.
                            Vector2 collision = Physics.CheckCollision(ball.GetBounds(), ball.TexData,
                                                                           nodeB.Value.GetBounds(), nodeB.Value.TexData);
                            if (collision != Physics.NO_COLLISION)
                            {
                                Cue bounceSound;
                                // Bounces over the cue budget are silent but still resolve
                                // physically.
                                if (numCues <= MAX_SIMUL_CUES)
                                {
                                    bounceSound = SoundManager.GetCue(collideCue);
                                    bounceSound.Play();
                                    numCues++;
                                }

                                //given the collision parameters, we have to obtain a tangent to each object
                                Vector2 colTangent1 = collision - ball.Position;
                                colTangent1.Normalize();
                                Vector2 colTangent2 = collision - nodeB.Value.Position;
                                colTangent2.Normalize();

                                //apply both collisions to each
                                ball.Acceleration += Physics.Collide2(new Vector2(-colTangent1.Y, colTangent1.X), ball, nodeB.Value, Ball.COLLISION_TIME);
                                nodeB.Value.Acceleration += Physics.Collide2(new Vector2(-colTangent2.Y, colTangent2.X), nodeB.Value, ball, Ball.COLLISION_TIME);

                                //a lovely bit of jiggery pokery.
                                //The super innaccurate test from the XNA DE doesn't work fast enough to supply a correct collision endpoint.
                                //This lets us project forward slowly until there's no more collision, ignoring the part where our balls
                                //no longer hit at those angles.
                                for (int j = 0; j < MAX_PROJECTIONS && collision != Physics.NO_COLLISION; j++)
                                {
                                    //project the ball - decays every tick the further away it gets, asymptotic at InitPos.
                                    nodeB.Value.Position = Vector2.Add(nodeB.Value.InitPos, 0.5f * (nodeB.Value.Position - nodeB.Value.InitPos));
                                    collision = Physics.CheckCollision(ball.GetBounds(), ball.TexData,
                                                                           nodeB.Value.GetBounds(), nodeB.Value.TexData);
                                }
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Updates and adjusts all the balls in the system.
        /// This also checks all collisions.
        /// </summary>
        /// <param name="gameTime">Current game time.</param>
        /// <param name="envModManager">If the ball is captured, updates the ball.</param>
        public void Update(GameTime gameTime, EnviromodManager envModManager, float scale, bool removeFreeBalls)
        {
            timeSinceLastCue += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Releases one cue slot per second of play.
            if (timeSinceLastCue > CUE_DECREMENT_TIME)
            {
                numCues = Math.Max(0, numCues - 1);
                timeSinceLastCue = 0;
            }

            foreach (BallLauncher launcher in launchers)
            {
                launcher.Update(gameTime);
            }

            level.CheckCues(streakCount);

            int ind = 0;
            // Walks only the launched balls; nodeNext is saved first because the current node may
            // be removed.
            for (LinkedListNode<Ball> nodeA = balls.First; nodeA != nextBallNode; ind++)
            {
                Ball ball = nodeA.Value;
                LinkedListNode<Ball> nodeNext = nodeA.Next;

                //if the ball isn't captured, it's still cycling through the waves. However,
                //we therefore also need to scale the output image by the right amount.
                if (!ball.IsCaptured)
                {
                    //don't need to check balls that are captured
                    //because we DON'T want them to move.
                    ball.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
                    envModManager.CheckCollisions(ball, (float)gameTime.ElapsedGameTime.TotalSeconds);
                    checkAgainst(ball, nodeA.Next, ind);

                    //Check if hit the edge of world.
                    if ((ball.Position.X < 0) || (ball.Position.X > Level.LevelWidth)
                            || (ball.Position.Y < 0) || (ball.Position.Y > Level.LevelHeight))
                    {
                        streakCount = 0; //Just so you know!
                        // Decrements once, floored at zero.
                        activeCombos = Math.Max(0, --activeCombos);  // Doesn't go negative
                        inPlayBalls--; //Decrement inPlayBalls again to account for node repositioning error.
                        level.ChangeBackgroundBars();
                        activeComboHandlers();

                        //save to maintain the balls (magic number as offscreen display, though all balls
                        //have initial starting positions.
                        balls.AddLast(new Ball("Ball", launchers[0].Position, launchers[0].LaunchVelocity));
                        balls.Remove(nodeA);

                        // The removed node was the tail, so the new ball becomes the next to
                        // launch and the loop ends.
                        if (nodeNext == null)
                        {
                            nextBallNode = balls.Last;
                            return;
                        }
                        
                        // Keeps nextBallNode valid if it was the removed node.
                        if (nextBallNode == null || nextBallNode == nodeA)
                        {
                            nextBallNode = balls.Last;

                        }
                    }
                    else if (removeFreeBalls)
                    {
                        //save to maintain the balls (magic number as offscreen display, though all balls
                        //have initial starting positions.
                        inPlayBalls--; //Decrement inPlayBalls again to account for node repositioning error.
                        activeComboHandlers();
                        balls.AddLast(new Ball("Ball", launchers[0].Position, launchers[0].LaunchVelocity));
                        balls.Remove(nodeA);

                        if (nodeNext == null)
                        {
                            nextBallNode = balls.Last;
                            return;
                        }

                        if (nextBallNode == null || nextBallNode == nodeA)
                        {
                            nextBallNode = balls.Last;

                        }
                    }



                }

                nodeA = nodeNext;
            }
        }

        /// <summary>
        /// Checks the goal collision for all balls active in the
        /// system.
        /// </summary>
        public bool CheckGoal(Goal goal, float timeElapsed)
        {
            LinkedListNode<Ball> nodeA = balls.First;

            //this is a terrible copy/paste because we need the IDE to just let us pass arguments
            while (nodeA != nextBallNode)
            {
                Ball ball = nodeA.Value;
                goal.CheckCollision(ball, timeElapsed);
                nodeA = nodeA.Next;

                if (goal.HasFinished(ball))
                {
                    inPlayBalls--;
                    // Finished balls leave the list for good, so NumBalls counts unfinished balls.
                    balls.Remove(ball);
                    level.ChangeBackgroundColor();
                    level.ChangeBackgroundBars();

                    // Runs after removal so the scored count includes this ball.
                    level.BallCountTimerCheck();
                }
            }

            //win if there are no more balls.
            if (balls.Count == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Sloppy copy-paste to get alpha for balls.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, float scale)
        {
            LinkedListNode<Ball> nodeA = balls.First;

            while (nodeA != nextBallNode)
            {
                // Skips balls past the right edge of the zoomed view.
                if (nodeA.Value.Position.X < DordeRaGame.GraphicsDevice.Viewport.Width / scale)
                {
                    nodeA.Value.Draw(spriteBatch, scale);
                }
                nodeA = nodeA.Next;
            }

            foreach (BallLauncher launcher in launchers)
            {
                launcher.Draw(spriteBatch, scale);
            }
        }

        /// <summary>
        /// Updates the streak count of captured balls.
        /// </summary>
        /// <param name="increment">Amount to change streak count.</param>
        public void UpdateStreak(int increment)
        {
            streakCount += increment;
            // maxStreak never decreases, even when a lost ball resets the streak.
            maxStreak = Math.Max(maxStreak, streakCount);
        }
    }
}
