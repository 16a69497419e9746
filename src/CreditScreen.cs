/*
 * Shows the credits. Each update starts the credits music if it is not already playing. On A, B or
 * Back from the active player's pad it stops the music, plays the "pause" cue and requests a
 * transition with level number -2. Draw paints the menu bar, the credits image and the navigation
 * help in one immediate alpha-blended batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DordeRa
{
    public class CreditScreen : Screen
    {
        private Texture2D credits;
        private Texture2D bar;
        private Vector2 creditsPos;
        private Vector2 barPos;
        private Cue creditsMusicCue;
        private NavHelp navHelp;

        public CreditScreen(SpriteBatch spriteBatch) : base(spriteBatch)
        {
            credits = DordeRaGame.ContentManager.Load<Texture2D>("Credits");
            bar = DordeRaGame.ContentManager.Load<Texture2D>("MenuBar");

            barPos = new Vector2(0, 39);
            creditsPos = new Vector2(263, 62);
            navHelp = new NavHelp();
        }

        public override void Update(GameTime gametime)
        {
            // The cue is started on the first update after entering, and it is cleared on exit, so
            // coming back to this screen starts the music again.
            if (creditsMusicCue == null)
            {
                creditsMusicCue = SoundManager.Play("credits");
            }

            if (XInputHelper.GamePads[DordeRaGame.Player].APressed || 
                XInputHelper.GamePads[DordeRaGame.Player].BPressed ||
                XInputHelper.GamePads[DordeRaGame.Player].BackPressed)
            {
                creditsMusicCue.Stop(AudioStopOptions.AsAuthored);
                creditsMusicCue = null;
                Cue back = SoundManager.GetCue("pause");
                back.Play();
                // Passes -2 to the transitioner as the next level number, the same value the
                // how-to screen uses when it exits.
                DordeRaGame.Transitioner.NextLevelNumber = -2;
                DordeRaGame.ChangeState(GameState.Transition);
            }
        }

        public override void Draw()
        {
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            spriteBatch.Draw(bar, barPos, new Rectangle(0, 0, bar.Width, bar.Height), Color.White);
            spriteBatch.Draw(credits, creditsPos, new Rectangle(0, 0, credits.Width, credits.Height), Color.White);
            navHelp.Draw(spriteBatch);
            spriteBatch.End();
        }
    }
}
