using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using HolidayTrivia.Screens;
using Xunit;

namespace HolidayTrivia.Tests
{
	// HolidayGame.Instance is one per process: every test that touches it runs in this collection,
	// one after another, after the game has initialised and loaded its content.
	[CollectionDefinition("Game")]
	public class GameCollection : ICollectionFixture<GameCollection>
	{
		public GameCollection()
		{
			// One frame initialises the shared game and loads its content before any test runs.
			HolidayGame.Instance.RunOneFrame();
		}
	}

	static class TestGame
	{
		public static HolidayGame Game
		{
			get { return HolidayGame.Instance; }
		}

		// One frame of a screen with these buttons held down, pressed since the last frame
		public static Screens.Screens Update(BaseScreen screen, float milliseconds, params (PlayerIndex player, Buttons button)[] presses)
		{
			// Every pad starts with nothing held in both states, so nothing carries over from the
			// last call. Each listed button then counts as a new press.
			for (int i = 0; i < 4; i++)
			{
				Game.inputHelper.LastGamePadState[i] = new GamePadState();
				Game.inputHelper.CurrGamePadState[i] = new GamePadState();
			}
			foreach (var press in presses)
			{
				// Each pair holds one button. A second pair for the same player replaces the
				// first.
				Game.inputHelper.CurrGamePadState[(int)press.player] = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(press.button), new GamePadDPad());
			}
			// Only the elapsed time is set; the total time stays zero.
			return screen.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(milliseconds)));
		}

		// Frames without a button down until the time has passed (the screens count whole frames of under a second)
		public static Screens.Screens Wait(BaseScreen screen, float milliseconds)
		{
			Screens.Screens result;
			do
			{
				// 2900 ms runs as five 500 ms frames and one of 400 ms. A wait of 0 ms still runs
				// one frame. The screen from the last frame is returned.
				float frame = Math.Min(milliseconds, 500);
				milliseconds -= frame;
				result = Update(screen, frame);
			}
			while (milliseconds > 0);
			return result;
		}

		public static string CaptureOutput(Action action)
		{
			TextWriter console = Console.Out;
			var output = new StringWriter();
			Console.SetOut(output);
			try
			{
				action();
			}
			finally
			{
				// Restored even if the action throws, so later output is not lost.
				Console.SetOut(console);
			}
			return output.ToString();
		}

		public static PlayerInfo[] SetPlayers(params int[] scores)
		{
			// Replaces the shared player list: entry i gets PlayerIndex i and score scores[i].
			Game.players.Clear();
			for (int i = 0; i < scores.Length; i++)
			{
				Game.players.Add(new PlayerInfo(new SignedInGamer((PlayerIndex)i)) { score = scores[i] });
			}
			return Game.players.ToArray();
		}
	}
}
