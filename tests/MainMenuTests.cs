/*
 * Checks the main menu against the shared game: window size, music and the question deck after
 * start-up, sign-in turning signed-in gamers into players, the Y marketplace offer in trial, and
 * Back exiting.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using HolidayTrivia.Screens;
using Xunit;

namespace HolidayTrivia.Tests
{
	[Collection("Game")]
	public class MainMenuTests
	{
		[Fact]
		public void StartOpensTheWindowPlaysMusicAndDealsQuestionsFromTheXml()
		{
			var questionTexts = XElement.Load("Questions.xml").Descendants("Q").Select(q => q.Value);

			Assert.Equal(1280, TestGame.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
			Assert.Equal(720, TestGame.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
			Assert.Equal(MediaState.Playing, MediaPlayer.State);
			Assert.Contains(TestGame.Game.questions.GetNextQuestion().Question, questionTexts);
		}

		[Fact]
		public void SignInMakesOnePlayerPerSignedInGamerAndStartsTheRound()
		{
			// SignedInGamers is static and shared by every test, so it is emptied first.
			Gamer.SignedInGamers.Clear();
			var menu = new MainMenuScreen();
			menu.Initialize();
			menu.OnEnter();

			// No controller connected: nobody signs in and the menu stays
			Assert.Equal(Screens.Screens.MainMenuScreen, TestGame.Update(menu, 16, (PlayerIndex.One, Buttons.A)));
			Assert.Empty(TestGame.Game.players);

			// Two virtual pads make SDL count two joysticks, so ShowSignIn can add gamers for
			// players one and two.
			Environment.SetEnvironmentVariable("VIRTUAL_PADS", "2");
			VirtualGamePads.Attach();

			Assert.Equal(Screens.Screens.GameScreen, TestGame.Update(menu, 16, (PlayerIndex.Two, Buttons.Start)));
			// Players follow PlayerIndex order, whoever pressed Start.
			Assert.Equal(new[] { PlayerIndex.One, PlayerIndex.Two }, TestGame.Game.players.Select(player => player.playerIndex));
			Assert.All(TestGame.Game.players, player => Assert.Equal(GamerPresenceMode.TimeAttack, player.signedInGamer.Presence.PresenceMode));
		}

		[Fact]
		public void YInTrialOpensTheMarketplaceAndTheGameStaysInTrial()
		{
			Gamer.SignedInGamers.Clear();
			Gamer.SignedInGamers.Add(new SignedInGamer(PlayerIndex.One));
			var menu = new MainMenuScreen();
			menu.OnEnter();

			string output = TestGame.CaptureOutput(() => TestGame.Update(menu, 16, (PlayerIndex.One, Buttons.Y)));

			Assert.Contains("Marketplace offer shown to player 1", output);
			// ShowMarketplace only writes a line, so the game stays in trial.
			Assert.True(Guide.IsTrialMode);
		}

		[Fact]
		public void BackOnTheMainMenuExitsTheGame()
		{
			// The exit request is read from MonoGame's private _shouldExit field by reflection.
			FieldInfo shouldExit = typeof(Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance);
			var menu = new MainMenuScreen();
			menu.OnEnter();

			// Player three, who never signed in, can still exit.
			TestGame.Update(menu, 16, (PlayerIndex.Three, Buttons.Back));

			Assert.True((bool)shouldExit.GetValue(TestGame.Game));
			// Cleared again so the shared game instance keeps running for the tests after this
			// one.
			shouldExit.SetValue(TestGame.Game, false);
		}
	}
}
