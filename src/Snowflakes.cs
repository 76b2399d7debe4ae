/*
 * Draws 120 falling, slowly spinning snowflakes that share one Random and one sprite batch. Each
 * flake starts at a random height, falls at its own speed and drifts sideways. Once it passes
 * below the screen, it is reset above the top at a random x. Slower flakes are drawn smaller.
 * Initialize needs the graphics device and content manager, so the game calls it from its own
 * Initialize.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace HolidayTrivia
{
	public class Snowflake
	{
		private const int HORIZONTAL_MIN = -100;
		private const int HORIZONTAL_MAX = 1380;

		private const int VERTICAL_MIN = -100;
		private const int VERTICAL_MAX = 820;

		private const float HORIZONTAL_SPEED_MIN = -0.2f;
		private const float HORIZONTAL_SPEED_MAX = 0.2f;

		private const float VERTICAL_SPEED_MIN = 0.2f;
		private const float VERTICAL_SPEED_MAX = 1.0f;

		private const int SNOWFLAKE_TYPES = 15;

		private const int TEXTURE_WIDTH = 100;

		private Vector2 pos;
		private Vector2 dir;
		private Vector2 textureCenter;
		private float rotationAngle;
		private const float circle = MathHelper.Pi * 2;
		private Matrix rotationMatrix = Matrix.Identity;
		private float scalar = 1.0f;

		private Texture2D texture;

		private Random rand;

		public Snowflake(Random r)
		{
			rand = r;

			// Picks texture number 20 or 21.
			int type = rand.Next(2) + 20;

			texture = HolidayGame.Instance.Content.Load<Texture2D>("Textures/Snowflakes/snowflake" + type);

			Reset();

			// Replaces the start height set by Reset, so flakes begin spread from 0 to 919 rather
			// than all above the screen.
			pos.Y = rand.Next(VERTICAL_MAX - VERTICAL_MIN);

			// Maps fall speeds of 0.2 to 1.0 onto scales from 1/3 for the fastest down to 1/6 for
			// the slowest. Example: a dir.Y of 0.6 gives 0.5, and 1 / (1.5 + 3) is about 0.22.
			float speedPercent = (dir.Y - VERTICAL_SPEED_MIN) / (VERTICAL_SPEED_MAX - VERTICAL_SPEED_MIN);
			speedPercent = 1.0f - speedPercent;
			scalar = 1.0f / (speedPercent * 3.0f + 3.0f);

			textureCenter = new Vector2(TEXTURE_WIDTH * scalar / 2.0f, TEXTURE_WIDTH * scalar / 2.0f);
		}

		public void Update(GameTime gameTime)
		{
			// Moves by a fixed step per frame, not scaled by elapsed time.
			pos += dir;

			rotationAngle += (float)(gameTime.ElapsedGameTime.TotalSeconds) * dir.X;
			rotationAngle %= circle;

			Vector3 translation = new Vector3(pos, 0.0f);
			rotationMatrix = Matrix.CreateTranslation(-translation) * Matrix.CreateRotationZ(rotationAngle) * Matrix.CreateTranslation(translation);

			pos = Vector2.Transform(pos, rotationMatrix);

			// 820 is 100 pixels below the 720-pixel screen, so a flake has fully left the screen
			// before it resets.
			if (pos.Y > VERTICAL_MAX)
			{
				this.Reset();
			}
		}

		public void Draw(SpriteBatch spriteBatch)
		{
			spriteBatch.Draw(texture, pos, null, Color.White, rotationAngle, textureCenter, scalar, SpriteEffects.None, 0.0f);
		}

		public void Reset()
		{
			// X is 0 to 1479 and Y starts 100 above the top. Sideways speed is -0.2 to 0.2 and
			// fall speed is 0.2 to 1.0 per frame.
			pos.X = rand.Next(HORIZONTAL_MAX - HORIZONTAL_MIN);
			pos.Y = VERTICAL_MIN;

			dir.X = (float)rand.NextDouble() * (HORIZONTAL_SPEED_MAX - HORIZONTAL_SPEED_MIN) + HORIZONTAL_SPEED_MIN;
			dir.Y = (float)rand.NextDouble() * (VERTICAL_SPEED_MAX - VERTICAL_SPEED_MIN) + VERTICAL_SPEED_MIN;
		}
	}

	public class Snowflakes
	{
		private const int TOTAL_SNOWFLAKES = 120;

		private SpriteBatch spriteBatch;
		private List<Snowflake> snowflakes = new List<Snowflake>();

		private Random rand = new Random();

		public Snowflakes()
		{
		}

		public void Initialize()
		{
			spriteBatch = new SpriteBatch(HolidayGame.Instance.GraphicsDevice);

			for (int i = 0; i < TOTAL_SNOWFLAKES; ++i)
			{
				snowflakes.Add(new Snowflake(rand));
			}
		}

		public void Update(GameTime gameTime)
		{
			foreach (Snowflake snowflake in snowflakes)
			{
				snowflake.Update(gameTime);
			}
		}

		public void Draw()
		{
			spriteBatch.Begin();
			foreach (Snowflake snowflake in snowflakes)
			{
				snowflake.Draw(spriteBatch);
			}
			spriteBatch.End();
		}
	}
}
