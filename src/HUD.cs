/*
 * Heads-up display for a level. It loads its textures and fonts once, runs a countdown whose
 * remaining time is copied into the level on every update, and draws fret lights, a ball meter, a
 * time readout, the level name, a streak counter with arrows, and combo stars. A handler
 * registered with the level restarts a short timer on each combo change, and that timer drives the
 * arrows. When the countdown expires it calls the level's ChangeState.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace DordeRa
{
	public class HUD
	{
		private delegate bool FretCheck();

		/// <summary>
		/// Indexed by EnvModColor value; slot 0 is never filled, and the loops that read it start
		/// at 1.
		/// </summary>
		private FretCheck[] fretChecks;

		/// <summary>
		/// Seconds over which the arrow display grows back to full after a combo change.
		/// </summary>
		private const float COMBO_CHANGE_TIME = 1.5f;

		/// <summary>
		/// Sentinel held in comboChangeTimer while no arrow animation runs; Update advances only
		/// non-negative values.
		/// </summary>
		private const float NO_COMBO_CHANGE = -1f;

		private const int MAX_ARROWS = 3;

		private static string[] FRET_NAMES = new string[]
		{
			"HUD\\Frets\\err_fret_none",
			"HUD\\Frets\\green",
			"HUD\\Frets\\red",
			"HUD\\Frets\\yellow",
			"HUD\\Frets\\blue",
			"HUD\\Frets\\orange"
		};

		private Texture2D[] fretOffTextures;

		private Texture2D[] fretOnTextures;

		private string displayText;

		private const string TOP_TEX_NAME = "HUD\\HUD_top";

		private const string BOTTOM_TEX_NAME = "HUD\\HUD_bottom";

		private const string BALL_METER_OUTLINE_NAME = "HUD\\balls_bottom";

		private const string BALL_METER_FILL_NAME = "HUD\\balls_top";


		private const string TIMER_FONT_NAME = "HUD\\HUDTimerFont";

		private const string LEVEL_FONT_NAME = "HUD\\LevelFont";

		private const string COMBO_FONT_NAME = "HUD\\ComboFont";

		private const string BALL_COUNT_FONT_NAME = "HUD\\BallCountFont";

		/// <summary>
		/// Appended to a fret name to get its lit texture, for example HUD\Frets\green becomes
		/// HUD\Frets\green_on.
		/// </summary>
		private const string FRET_ON = "_on";

		private Texture2D topTexture;

		private Texture2D bottomTexture;

		private Texture2D ballMeterOutlineTexture;

		private Texture2D ballMeterFillTexture;

		private SpriteFont timerFont;

		private SpriteFont levelFont;

		private SpriteFont comboFont;

		private SpriteFont ballCountFont;

		/// <summary>
		/// REMAINING_OFFSET anchors two texts: the streak text ends above-left of it and the combo
		/// text hangs below-left, because of their origins.
		/// </summary>
		private static Vector2 REMAINING_OFFSET = new Vector2(1170f, 645f);

		private static Vector2 LEVEL_OFFSET = new Vector2(1170f, 55f);

		private static Vector2 TIMER_OFFSET = new Vector2(96f, 54f);

		private static Vector2 BALL_METER_OFFSET = new Vector2(1150f, 605f);

		private static Vector2 FRET_OFFSET = new Vector2(1080f, 85f);

		private Level level;

		private HUDTimer timer;

		/// <summary>
		/// Seconds since the last combo change, or NO_COMBO_CHANGE when idle; it starts at 0, so a
		/// new HUD plays the growing arrows once.
		/// </summary>
		private float comboChangeTimer;

		public HUD(Level level)
		{
			this.topTexture = DordeRaGame.ContentManager.Load<Texture2D>(TOP_TEX_NAME);
			this.bottomTexture = DordeRaGame.ContentManager.Load<Texture2D>(BOTTOM_TEX_NAME);
			this.ballMeterOutlineTexture = DordeRaGame.ContentManager.Load<Texture2D>(BALL_METER_OUTLINE_NAME);
			this.ballMeterFillTexture = DordeRaGame.ContentManager.Load<Texture2D>(BALL_METER_FILL_NAME);
			this.timerFont = DordeRaGame.ContentManager.Load<SpriteFont>(TIMER_FONT_NAME);
			this.levelFont = DordeRaGame.ContentManager.Load<SpriteFont>(LEVEL_FONT_NAME);
			this.comboFont = DordeRaGame.ContentManager.Load<SpriteFont>(COMBO_FONT_NAME);
			this.ballCountFont = DordeRaGame.ContentManager.Load<SpriteFont>(BALL_COUNT_FONT_NAME);
			this.level = level;
			this.timer = new HUDTimer(level.TotalTime, new HUDTimer.HUDCallback(level.ChangeState));
			this.level.AddActiveComboEventHandler(new BallManager.ActiveComboEventHandler(this.ActiveComboChanged));
			this.fretOffTextures = new Texture2D[(int)Enviromod.EnvModColor.Total];
			this.fretOnTextures = new Texture2D[(int)Enviromod.EnvModColor.Total];
			for (int i = 1; i < (int)Enviromod.EnvModColor.Total; i++)
			{
				this.fretOffTextures[i] = DordeRaGame.ContentManager.Load<Texture2D>(FRET_NAMES[i]);
				this.fretOnTextures[i] = DordeRaGame.ContentManager.Load<Texture2D>(FRET_NAMES[i] + FRET_ON);
			}
			if (this.fretChecks == null)
			{
				this.fretChecks = new FretCheck[(int)Enviromod.EnvModColor.Total];
				// The fret checks are bound to the player's pad when the HUD is built, so changing
				// DordeRaGame.Player afterwards does not affect this HUD.
				this.fretChecks[1] = new FretCheck(XInputHelper.GamePads[DordeRaGame.Player].greenPressed);
				this.fretChecks[2] = new FretCheck(XInputHelper.GamePads[DordeRaGame.Player].redPressed);
				this.fretChecks[3] = new FretCheck(XInputHelper.GamePads[DordeRaGame.Player].yellowPressed);
				this.fretChecks[4] = new FretCheck(XInputHelper.GamePads[DordeRaGame.Player].bluePressed);
				this.fretChecks[5] = new FretCheck(XInputHelper.GamePads[DordeRaGame.Player].orangePressed);
			}
		}

		public void ActiveComboChanged()
		{
			// Setting 0 also restarts an idle animation, since Update advances any value that is
			// not negative.
			this.comboChangeTimer = 0f;
		}

		public void Update(GameTime gameTime)
		{
			// The level's RemainingTime is refreshed from the timer every update, so code reading
			// the level sees this frame's value.
			this.timer.Update(gameTime.ElapsedGameTime.TotalSeconds);
			this.level.RemainingTime = this.timer.RemainingTime;
			if (this.comboChangeTimer >= 0f)
			{
				this.comboChangeTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
				// Once 1.5 s have passed, the sentinel is stored, which holds the arrows at
				// MAX_ARROWS.
				if (this.comboChangeTimer >= COMBO_CHANGE_TIME)
				{
					this.comboChangeTimer = NO_COMBO_CHANGE;
				}
			}
		}

		public void Draw(SpriteBatch spriteBatch)
		{
			spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
			// Frets are laid out left to right from FRET_OFFSET, each shifted by index times its
			// texture width; with 40-pixel textures, green is at x 1080 and orange at 1240.
			for (int i = 1; i < (int)Enviromod.EnvModColor.Total; i++)
			{
				Texture2D texture = this.fretChecks[i]() ? this.fretOnTextures[i] : this.fretOffTextures[i];
				spriteBatch.Draw(texture, new Vector2(FRET_OFFSET.X + (i - 1) * texture.Width, FRET_OFFSET.Y), null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);
			}
			spriteBatch.Draw(this.topTexture, new Vector2(0f, 0f), new Rectangle(0, 0, this.topTexture.Width, this.topTexture.Height), Color.White);
			// An origin at the texture's bottom edge pins this strip to the bottom of the
			// viewport, whatever the strip's height.
			spriteBatch.Draw(this.bottomTexture, new Vector2(0f, DordeRaGame.GraphicsDevice.Viewport.Height), null, Color.White, 0f, new Vector2(0f, this.bottomTexture.Height), 1f, SpriteEffects.None, 0f);
			spriteBatch.Draw(this.ballMeterOutlineTexture, BALL_METER_OFFSET, null, Color.White, 0f, new Vector2(0f, this.ballMeterOutlineTexture.Height), 1f, SpriteEffects.None, 0f);
			// The texture height is scaled by the fraction of balls left; for example, a 200-pixel
			// fill with 3 of 4 balls gives 150.
			int fillHeight = (int)(this.ballMeterFillTexture.Height * ((float)this.level.NumBalls / this.level.TotalBalls));
			// The source rectangle takes the bottom fillHeight rows and the origin puts their
			// bottom at BALL_METER_OFFSET, so the meter empties from the top down.
			spriteBatch.Draw(this.ballMeterFillTexture, BALL_METER_OFFSET, new Rectangle(0, this.ballMeterFillTexture.Height - fillHeight, this.ballMeterFillTexture.Width, fillHeight), Color.White, 0f, new Vector2(0f, fillHeight), 1f, SpriteEffects.None, 0f);
			this.displayText = "";
			int totalMinutes = 0;
			int seconds = 0;
			int hundredths = 0;
			if (this.level.CurrentState == Level.LevelState.Play)
			{
				// For example, 75.25 s remaining gives 1 minute, 15 seconds and 25 hundredths,
				// shown as 01:15:25; outside Play the readout stays 00:00:00.
				totalMinutes = (int)(this.timer.RemainingTime / 60.0);
				seconds = (int)this.timer.RemainingTime % 60;
				hundredths = (int)((this.timer.RemainingTime - (int)this.timer.RemainingTime) * 100.0);
			}
			this.displayText += String.Format("{0:00}:{1:00}:{2:00}", totalMinutes, seconds, hundredths);
			spriteBatch.DrawString(this.timerFont, this.displayText, TIMER_OFFSET, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);
			spriteBatch.DrawString(this.levelFont, this.level.LevelName, LEVEL_OFFSET, Color.White, 0f, new Vector2(this.levelFont.MeasureString(this.level.LevelName).X, 0f), 1f, SpriteEffects.None, 0f);
			// Grows from 1 to 3 arrows over the change period: at 0.6 s, 0.6 / 1.5 * 3 + 1 = 2.2,
			// which truncates to 2; when idle all 3 are shown.
			int arrowCount = (this.comboChangeTimer != NO_COMBO_CHANGE)?(int)(this.comboChangeTimer/COMBO_CHANGE_TIME * MAX_ARROWS + 1f):MAX_ARROWS;
			string arrows = "";
			for (int j = 0; j < MAX_ARROWS; j++)
			{
				if (j < arrowCount)
				{
					arrows += ">";
				}
				else
				{
					arrows += " ";
				}
			}
			// The arrows are padded with spaces to a fixed width, and the streak count follows
			// with at least two digits.
			arrows = String.Format("{0} {1:00}", arrows, this.level.StreakCount);

			spriteBatch.DrawString(this.ballCountFont, arrows, REMAINING_OFFSET, Color.White, 0f, this.ballCountFont.MeasureString(arrows), 1f, SpriteEffects.None, 0f);
			string comboText = "";
			// One star per active combo; with none, only a space and the word combo are drawn.
			for (int k = 0; k < this.level.ActiveCombos; k++)
			{
				comboText += "*";
			}
			comboText += " combo";
			spriteBatch.DrawString(this.comboFont, comboText, REMAINING_OFFSET, Color.White, 0f, new Vector2(this.comboFont.MeasureString(comboText).X, 0f), 1f, SpriteEffects.None, 0f);
			spriteBatch.End();
		}
	}
}
