/*
 * Drives GameScreen frame by frame through TestGame on the shared game instance, choosing answers
 * by asking the current question which button it accepts. The tests check scoring across a full
 * ten-question round, check that unanswered and late questions score nothing while the round still
 * reaches the results screen, and check that MakeGamertagFit shortens only names that are too wide
 * for the font.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using HolidayTrivia.Screens;
using Xunit;

namespace HolidayTrivia.Tests
{
	[Collection("Game")]
	public class GameScreenTests
	{
		static readonly Buttons[] answerButtons = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y };

		static Buttons RightButton(GameScreen screen)
		{
			// First throws if the question accepts none of the four buttons, so a broken question
			// fails the test here.
			return answerButtons.First(button => screen.currentQuestion.IsCorrectAnswer(button));
		}

		static Buttons WrongButton(GameScreen screen)
		{
			return answerButtons.First(button => !screen.currentQuestion.IsCorrectAnswer(button));
		}

		[Fact]
		public void RoundScoresRightAndWrongAnswersAndReachesResultsAfterTenQuestions()
		{
			// Player one starts at 500, so the expected 1750 only holds if entering the round
			// resets scores; player two's wrong answers must leave 0.
			PlayerInfo[] players = TestGame.SetPlayers(500, 0);
			var screen = new GameScreen();
			screen.Initialize();
			screen.OnEnter();

			for (int question = 1; question <= 10; question++)
			{
				// Player 1 answers right with three quarters of the time left, then presses again: only the first answer counts
				TestGame.Wait(screen, 2500);
				Assert.Equal(Screens.Screens.GameScreen, TestGame.Update(screen, 0, (PlayerIndex.One, RightButton(screen))));
				Assert.Equal(Screens.Screens.GameScreen, TestGame.Update(screen, 0, (PlayerIndex.One, WrongButton(screen)), (PlayerIndex.Two, WrongButton(screen))));

				// Wait splits 3000 ms into six 500 ms frames, and only the tenth question hands
				// over to the results screen.
				Assert.Equal(question < 10 ? Screens.Screens.GameScreen : Screens.Screens.ResultsScreen, TestGame.Wait(screen, 3000));
			}

			Assert.Equal(10 * 175, players[0].score);
			Assert.Equal(0, players[1].score);
		}

		[Fact]
		public void QuestionsNobodyAnswersScoreNothingTakeNoLateAnswerAndTheRoundStillEnds()
		{
			PlayerInfo[] players = TestGame.SetPlayers(0, 0);
			var screen = new GameScreen();
			screen.Initialize();
			screen.OnEnter();

			// Twenty 500 ms frames use up the question's time before player one answers.
			TestGame.Wait(screen, 10000);
			TestGame.Update(screen, 0, (PlayerIndex.One, RightButton(screen)));
			Assert.Equal(Screens.Screens.GameScreen, TestGame.Wait(screen, 3000));
			for (int question = 2; question <= 10; question++)
			{
				Assert.Equal(question < 10 ? Screens.Screens.GameScreen : Screens.Screens.ResultsScreen, TestGame.Wait(screen, 10000 + 3000));
			}

			Assert.All(players, player => Assert.Equal(0, player.score));
		}

		[Fact]
		public void LongGamertagIsCutToFitThePresentAndShortOneKept()
		{
			SpriteFont gamertagFont = TestGame.Game.Content.Load<SpriteFont>("gamertag");
			var screen = new GameScreen();
			screen.Initialize();

			string cut = GameScreen.MakeGamertagFit("AVeryLongGamertagHere");

			Assert.Equal("Player 1", GameScreen.MakeGamertagFit("Player 1"));
			Assert.EndsWith("...", cut);
			Assert.StartsWith(cut.Substring(0, cut.Length - 3), "AVeryLongGamertagHere");
			Assert.InRange(gamertagFont.MeasureString(cut).X, 1, 140 - 25);
		}
	}
}
