/*
 * Checks ResultsScreen ranking and the overlay and button flow after a round, using the players
 * TestGame sets up.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using HolidayTrivia.Screens;
using Xunit;

namespace HolidayTrivia.Tests
{
	[Collection("Game")]
	public class ResultsScreenTests
	{
		[Fact]
		public void PlayersAreRankedByScoreAndEqualScoresSharePlace()
		{
			// Scores 100, 300, 300, 50 give places 2, 1, 1, 3: the tie shares first place and the
			// next score takes place 2.
			PlayerInfo[] players = TestGame.SetPlayers(100, 300, 300, 50);

			new ResultsScreen().OnEnter();

			Assert.Equal(new[] { 2, 1, 1, 3 }, System.Array.ConvertAll(players, player => player.place));
		}

		[Fact]
		public void TrialOverlayClosesWithAThenAReplaysAndBGoesToTheMainMenu()
		{
			TestGame.SetPlayers(200, 100);
			var screen = new ResultsScreen();
			screen.Initialize();

			screen.OnEnter();
			// 5000 ms pass in ten 500 ms frames before any button is pressed.
			TestGame.Wait(screen, 2000 + 3000);
			Assert.Equal(Screens.Screens.ResultsScreen, TestGame.Update(screen, 16, (PlayerIndex.Two, Buttons.B)));
			string output = TestGame.CaptureOutput(() => TestGame.Update(screen, 16, (PlayerIndex.One, Buttons.Y)));
			Assert.Contains("Marketplace offer shown to player 1", output);
			Assert.True(Guide.IsTrialMode);
			TestGame.Update(screen, 16, (PlayerIndex.One, Buttons.A));
			// The second A replays: the screen changes after 2900 ms plus 100 ms more, not before.
			Assert.Equal(Screens.Screens.ResultsScreen, TestGame.Update(screen, 16, (PlayerIndex.One, Buttons.A)));
			Assert.Equal(Screens.Screens.ResultsScreen, TestGame.Wait(screen, 2900));
			Assert.Equal(Screens.Screens.GameScreen, TestGame.Wait(screen, 100));

			screen.OnEnter();
			TestGame.Wait(screen, 2000 + 3000);
			// This time player two closes the overlay with A, and B then leaves for the main menu.
			TestGame.Update(screen, 16, (PlayerIndex.Two, Buttons.A));
			Assert.Equal(Screens.Screens.MainMenuScreen, TestGame.Update(screen, 16, (PlayerIndex.Two, Buttons.B)));
		}
	}
}
