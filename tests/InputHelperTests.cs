/*
 * Sets the previous and current pad states by hand to check the three edge queries of InputHelper
 * for one button.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace HolidayTrivia.Tests
{
	[Collection("Game")]
	public class InputHelperTests
	{
		[Fact]
		public void HeldButtonIsTriggeredOnceAndReleasedOnTheUpdateItGoesUp()
		{
			InputHelper input = TestGame.Game.inputHelper;
			var up = new GamePadState();
			var down = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(Buttons.X), new GamePadDPad());

			// Index 1 is PlayerIndex.Two: up last frame and down now counts as a trigger, for that
			// player only.
			input.LastGamePadState[1] = up;
			input.CurrGamePadState[1] = down;
			Assert.True(input.IsButtonTriggered(PlayerIndex.Two, Buttons.X));
			Assert.False(input.IsButtonTriggered(PlayerIndex.One, Buttons.X));

			// Down in both frames is held, which is neither a new press nor a release.
			input.LastGamePadState[1] = down;
			Assert.True(input.IsButtonPressed(PlayerIndex.Two, Buttons.X));
			Assert.False(input.IsButtonTriggered(PlayerIndex.Two, Buttons.X));
			Assert.False(input.IsButtonReleased(PlayerIndex.Two, Buttons.X));

			input.CurrGamePadState[1] = up;
			Assert.True(input.IsButtonReleased(PlayerIndex.Two, Buttons.X));

			input.LastGamePadState[1] = up;
			Assert.False(input.IsButtonReleased(PlayerIndex.Two, Buttons.X));
		}
	}
}
