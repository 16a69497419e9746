/*
 * Pages through four tutorial images. A moves forward and B moves back. Stepping past either end,
 * or pressing Back, plays the "pause" cue and requests a transition with level number -2. Draw
 * shows the menu bar, the current page and the navigation help. curScreen is the page index, and
 * other code can also set it through CurScreen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace DordeRa
{
    public class HowToScreen : Screen
    {
        /// <summary>
        /// Must match the number of textures the constructor loads into tuts.
        /// </summary>
        private const int NUM_SCREENS = 4;

        private Texture2D[] tuts;
        private Texture2D bar;
        private Vector2 howToPos;
        private Vector2 barPos;
        private NavHelp navHelp;

        private int curScreen;

        public int CurScreen
        {
            get { return curScreen; }
            // Callers must keep the value between 0 and NUM_SCREENS - 1, because Draw indexes tuts
            // with it directly.
            set { curScreen = value; }
        }

        
        public HowToScreen(SpriteBatch spriteBatch)
            : base(spriteBatch)
        {
            tuts = new Texture2D[NUM_SCREENS];
            tuts[0] = DordeRaGame.ContentManager.Load<Texture2D>("Tutorial1");
            tuts[1] = DordeRaGame.ContentManager.Load<Texture2D>("Tutorial2");
            tuts[2] = DordeRaGame.ContentManager.Load<Texture2D>("Tutorial3");
            tuts[3] = DordeRaGame.ContentManager.Load<Texture2D>("Tutorial4");
            bar = DordeRaGame.ContentManager.Load<Texture2D>("MenuBar");

            barPos = new Vector2(0, 39);
            howToPos = new Vector2(0, 0);
            navHelp = new NavHelp();
            curScreen = 0;
        }

        public override void Update(GameTime gametime)
        {
            // Only one button is handled per update, checked in the order A, B, Back, so pressing
            // A and B together acts as A alone.
            if (XInputHelper.GamePads[DordeRaGame.Player].APressed)
            {
                // For example, A on page 2 moves to page 3, but A on page 3 (the last) leaves the
                // screen instead.
                if (curScreen < NUM_SCREENS - 1)
                {
                    Cue scroll = SoundManager.GetCue("switch");
                    scroll.Play();
                    curScreen += 1;
                }
                else
                {
                    Cue back = SoundManager.GetCue("pause");
                    back.Play();
                    DordeRaGame.Transitioner.NextLevelNumber = -2;
                    DordeRaGame.ChangeState(GameState.Transition);
                }
            }
            else if (XInputHelper.GamePads[DordeRaGame.Player].BPressed)
            {
                // On page 0, B leaves the screen instead of moving back.
                if (curScreen > 0)
                {
                    Cue scroll = SoundManager.GetCue("switch");
                    scroll.Play();
                    curScreen -= 1;
                }
                else
                {
                    Cue back = SoundManager.GetCue("pause");
                    back.Play();
                    DordeRaGame.Transitioner.NextLevelNumber = -2;
                    DordeRaGame.ChangeState(GameState.Transition);
                }
            }
            else if (XInputHelper.GamePads[DordeRaGame.Player].BackPressed)
            {
                Cue back = SoundManager.GetCue("pause");
                back.Play();
                DordeRaGame.Transitioner.NextLevelNumber = -2;
                DordeRaGame.ChangeState(GameState.Transition);
            }
        }

        public override void Draw()
        {
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            spriteBatch.Draw(bar, barPos, new Rectangle(0, 0, bar.Width, bar.Height), Color.White);
            // The current page is drawn at full size from the top-left corner, over the menu bar
            // drawn just before it.
            spriteBatch.Draw(tuts[curScreen], howToPos, new Rectangle(0, 0, tuts[curScreen].Width, tuts[curScreen].Height), Color.White);
            navHelp.Draw(spriteBatch);
            spriteBatch.End();
        }
    }
}
