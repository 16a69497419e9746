/*
 * Menu button for one level that draws three text columns: time, combo and level name. When
 * activated, it points the transitioner at its level index and switches the game to the transition
 * state.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion


namespace DordeRa
{
    class LevelSelectButton:TextButton
    {
        int index;
        string[] levelData;

        
        public LevelSelectButton(string time, string combo, string levelName,
            Vector2 position, int index)
            : base(time, position, "HUD\\MenuFont")
        {
            this.index = index;
            // Fixed order that Draw relies on: 0 is time, 1 is combo, 2 is the level name. The
            // base button gets the time as its text.
            this.levelData = new string[3]{time, combo, levelName};
        }

        public override void Activate()
        {
            // Both level numbers are set before the state change, so the transition sees them.
            DordeRaGame.Transitioner.NextLevelNumber = index;
            DordeRaGame.Transitioner.LevelNumber = index;
            DordeRaGame.ChangeState(GameState.Transition);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Right-aligned so the time ends 150 pixels left of position; the origin at half the
            // text height centres it vertically.
            spriteBatch.DrawString(font, levelData[0], 
                new Vector2(position.X-150-font.MeasureString(levelData[0]).X,position.Y), 
                Color.White, 0, new Vector2(0, font.MeasureString(levelData[0]).Y/2), 1.0f, 
                SpriteEffects.None, 0.0f);

            // The combo is centred on position in both axes.
            spriteBatch.DrawString(font, levelData[1], position,
                Color.White, 0, 
                new Vector2(font.MeasureString(levelData[1]).X/2, font.MeasureString(levelData[1]).Y / 2), 1.0f,
                SpriteEffects.None, 0.0f);

            // Drawing at X+150+width with the origin at the full width puts the name's left edge
            // at X+150. Example: width 80 and X 400 draw at 630 with origin 80, so the left edge
            // is at 550.
            spriteBatch.DrawString(font, levelData[2],
                new Vector2(position.X+150+font.MeasureString(levelData[2]).X,position.Y), 
                Color.White, 0, 
                new Vector2(font.MeasureString(levelData[2]).X, font.MeasureString(levelData[2]).Y / 2), 1.0f,
                SpriteEffects.None, 0.0f);
        }
    }
}
