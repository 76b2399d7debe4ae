/*
 * Defines the screen lifecycle: Initialize, OnEnter, Update, Draw and OnExit. The fonts and sprite
 * batch are static, so every screen shares them, and they are reloaded on each Initialize. Update
 * returns a Screens value, MainMenuScreen by default.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace HolidayTrivia.Screens
{
	public class BaseScreen
	{
		protected static SpriteFont defaultFont;
		protected static SpriteFont gamertagFont;

		protected static SpriteBatch spriteBatch;
		protected PlayerIndex leaderPlayerIndex;

		public virtual void Initialize()
		{
			spriteBatch = new SpriteBatch(HolidayGame.Instance.GraphicsDevice);

			defaultFont = HolidayGame.Instance.Content.Load<SpriteFont>("default");
			gamertagFont = HolidayGame.Instance.Content.Load<SpriteFont>("gamertag");
		}

		public virtual void OnEnter()
		{
		}

		public virtual Screens Update(GameTime gameTime)
		{
			return Screens.MainMenuScreen;
		}

		public virtual void Draw(GameTime gameTime)
		{
		}

		public virtual void OnExit()
		{
		}
	}
}
