/*
 * Sets up a 1280x720 XNA game that exists as a single static instance. Other classes reach it
 * through Instance for its content, graphics device, shared Random and question set. Initialize
 * sets the back buffer, adds gamer services, and builds the input helper and the snowflakes.
 * LoadContent loads the questions, initializes the screen manager and starts the music. Each
 * frame, Update polls input first so the screens and snowflakes see the current pad state, and
 * Draw clears the screen before the screen manager draws.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using HolidayTrivia.Screens;

namespace HolidayTrivia
{
	public class HolidayGame : Microsoft.Xna.Framework.Game
	{
		public GraphicsDeviceManager graphics;

		public InputHelper inputHelper;

		/// <summary>
		/// Created during type initialization, so the private constructor runs before Main; Program
		/// disposes it after Run returns.
		/// </summary>
		static readonly HolidayGame instance = new HolidayGame();

		public Questions questions = new Questions();
		ScreenManager screenManager = new ScreenManager();

		public List<PlayerInfo> players = new List<PlayerInfo>();

		public Snowflakes snowflakes = new Snowflakes();
		public Random random = new Random();

		HolidayGame()
		{
			graphics = new GraphicsDeviceManager(this);
			Content.RootDirectory = "Content";
		}

		public static HolidayGame Instance
		{
			get { return instance; }
		}

		protected override void Initialize()
		{
			// Set here before base.Initialize, which goes on to call LoadContent.
			graphics.PreferredBackBufferWidth = 1280;
			graphics.PreferredBackBufferHeight = 720;
			graphics.ApplyChanges();

			var gamerServices = new GamerServicesComponent(this);
			Components.Add(gamerServices);

			inputHelper = new InputHelper(this);

			snowflakes.Initialize();

			base.Initialize();
		}

		protected override void LoadContent()
		{
			//
			// Load and create the game questions
			//
			questions.Load("Questions.xml");

			screenManager.Initialize();

			//
			// Load and play the BGM
			//
			Song BGM = Content.Load<Song>("Audio/BGM/WishBackground");
			MediaPlayer.Volume = 0.5f;
			MediaPlayer.Play(BGM);
		}

		protected override void UnloadContent()
		{
		}

		protected override void Update(GameTime gameTime)
		{
			inputHelper.Update(gameTime);

			screenManager.Update(gameTime);
			snowflakes.Update(gameTime);

			base.Update(gameTime);
		}

		protected override void Draw(GameTime gameTime)
		{
			GraphicsDevice.Clear(Color.CornflowerBlue);

			screenManager.Draw(gameTime);
			base.Draw(gameTime);
		}
	}

	static class Program
	{
		static void Main(string[] args)
		{
			using (var game = HolidayGame.Instance)
			{
				game.Run();
			}
		}
	}
}
