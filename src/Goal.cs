/*
 * A goal that draws two spirals turning at different speeds plus a pulsing faded copy of its
 * texture, and reports when a ball's centre overlaps its collision image. Update advances both
 * rotations and the fade level; Draw and DrawFade only read them. Gravity strength and reach are
 * passed to PointGravity.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DordeRa
{
    public class Goal : PointGravity
    {
        Texture2D spiral1, spiral2;
        float rate1, rate2, rateFade;
        float angle1, angle2;
        float opacity;

        Effect alphaShader;
        EffectParameter fade;

        public Goal(string assetName, float gravity, float maxActDist, Vector2 position)
            : base(assetName, position, gravity, new SplineCurve(new Vector2[] { }, new float[] { }, 0), maxActDist)
        {
            spiral1 = DordeRaGame.ContentManager.Load<Texture2D>("finish_1");
            spiral2 = DordeRaGame.ContentManager.Load<Texture2D>("finish_2");
            angle1 = 0;
            angle2 = 0;
            rate1 = 0.025f;
            rate2 = 0.050f;
            rateFade = 0.007f;

            alphaShader = DordeRaGame.ContentManager.Load<Effect>("alpha_fade");
            fade = alphaShader.Parameters["fade"];
            opacity = 0.1f;
        }

        public override void Update(float timeElapsed)
        {
            // Spins advance a fixed step per call, not scaled by timeElapsed; spiral2 turns twice
            // as fast as spiral1.
            angle1 += rate1;
            angle2 += rate2;
            // Opacity bounces between the limits: from 0.1 the first call flips rateFade to −0.007
            // and gives 0.093, and the second flips it back and gives 0.107. It then climbs by
            // 0.007 until passing 0.75 turns it down.
            if (opacity <= 0.1f)
            {
                rateFade = -rateFade;
                opacity = 0.1f;
            }
            else if (opacity >= 0.75f)
            {
                rateFade = -rateFade;
                opacity = 0.75f;
            }
            opacity += rateFade;
        }

        public bool HasFinished(Ball ball)
        {
            // Takes a 10×10 patch from the centre of the ball's texture, so only the ball's core
            // has to touch the goal.
            Rectangle ballBounds = new Rectangle(ball.Texture.Width / 2 - 5, ball.Texture.Height / 2 - 5, 10, 10);                
            Color[] ballTexData = new Color[100];
            ball.Texture.GetData(0, ballBounds, ballTexData, 0, (10 * 10));

            // The same patch is placed in level space with Y flipped to match GetBounds; the goal
            // cue plays on every call that finds an overlap.
            ballBounds = new Rectangle((int)ball.Position.X - 5, Level.LevelHeight - ((int)ball.Position.Y + 5), 10, 10);
            if (Physics.CheckCollision(ballBounds, ballTexData, GetBounds(), texData) != Physics.NO_COLLISION)
            {
                Cue c = SoundManager.GetCue("goal");
                c.Play();
                return true;
            }
            return false;
        }

        public void DrawFade(SpriteBatch spriteBatch, float scale)
        {
            // fade carries the pulsing opacity for this draw only and is set back to 0.5
            // afterwards.
            fade.SetValue(opacity);
            Vector2 pos = new Vector2(position.X * scale, DordeRaGame.GraphicsDevice.Viewport.Height - position.Y * scale);

            alphaShader.CurrentTechnique.Passes[0].Apply();
            spriteBatch.Draw(texture, pos, new Rectangle(0, 0, texture.Width, texture.Height), Microsoft.Xna.Framework.Color.White, 0,
                             new Vector2(texture.Width / 2 + 1, texture.Height / 2 + 1), scale, 0, 0);

            fade.SetValue(0.5f);
        }

        public override void Draw(SpriteBatch spriteBatch, float scale)
        {
            Vector2 pos = new Vector2(position.X * scale, DordeRaGame.GraphicsDevice.Viewport.Height - position.Y * scale);
            spriteBatch.Draw(spiral1, pos, new Rectangle(0, 0, spiral1.Width, spiral1.Height), Microsoft.Xna.Framework.Color.White, angle1,
                             new Vector2(spiral1.Width / 2 + 1, spiral1.Height / 2 + 1), scale, 0, 0);
            spriteBatch.Draw(spiral2, pos, new Rectangle(0, 0, spiral2.Width, spiral2.Height), Microsoft.Xna.Framework.Color.White, angle2,
                             new Vector2(spiral2.Width / 2 + 1, spiral2.Height / 2 + 1), scale, 0, 0);
        }
    }
}
