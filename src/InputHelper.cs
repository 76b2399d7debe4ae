/*
 * Tracks all four gamepads and keeps both this frame's state and last frame's state, so callers
 * can tell a held button from one that just went down or up. It also runs a timed rumble for each
 * pad. Update must run once per frame before any query, because it shifts the current state into
 * the last state and then polls a fresh one. Before the first Update, both arrays hold default
 * states, so nothing reads as pressed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace HolidayTrivia
{
	public class InputHelper : GameComponent
	{
		public GamePadState[] LastGamePadState
		{
			get { return m_lastGamePadState; }
		}

		public GamePadState[] CurrGamePadState
		{
			get { return m_currGamePadState; }
		}

		/// <summary>
		/// Rumble request for one pad. TimeLeft counts down in milliseconds, and StatusDirty marks
		/// motor values that have not yet been sent to the pad.
		/// </summary>
		struct VibrationStatus
		{
			public float TimeLeft;

			public float Left;
			public float Right;

			public bool StatusDirty;
		}

		GamePadState[] m_lastGamePadState	= new GamePadState[4];
		GamePadState[] m_currGamePadState	= new GamePadState[4];

		VibrationStatus[] m_vibrationStatuses = new VibrationStatus[4];

		public InputHelper(Game game) :
			base(game)
		{
		}

		public override void Update(GameTime gameTime)
		{
			for (uint i = 0; i < 4; ++i)
			{
				m_lastGamePadState[i] = m_currGamePadState[i];
				m_currGamePadState[i] = GamePad.GetState((PlayerIndex)i);

				// The default TimeLeft of zero passes this test once, so on the first frame each
				// pad gets a single stop call. After that the status stays idle until SetVibration
				// sets a positive time.
				if (m_vibrationStatuses[i].TimeLeft >= 0.0f)
				{
					// Motor values are sent once per request, not on every frame.
					if (m_vibrationStatuses[i].StatusDirty)
					{
						m_vibrationStatuses[i].StatusDirty = false;

						GamePad.SetVibration((PlayerIndex)i, m_vibrationStatuses[i].Left, m_vibrationStatuses[i].Right);
					}

					// Example: SetVibration with a time of 500 at about 16.7 ms per frame runs for
					// about 30 frames. Then the check below stops the motors once and the status
					// goes idle.
					m_vibrationStatuses[i].TimeLeft -= (float)gameTime.ElapsedGameTime.TotalMilliseconds;
					if (m_vibrationStatuses[i].TimeLeft < 0.0f)
					{
						GamePad.SetVibration((PlayerIndex)i, 0.0f, 0.0f);
					}
				}
			}
		}

		public bool IsButtonPressed(PlayerIndex playerIndex, Buttons button)
		{
			return m_currGamePadState[(int)playerIndex].IsButtonDown(button);
		}

		public bool IsButtonTriggered(PlayerIndex playerIndex, Buttons button)
		{
			// True only on the frame the button goes from up to down.
			return (m_lastGamePadState[(int)playerIndex].IsButtonUp(button) && IsButtonPressed(playerIndex, button));
		}

		public bool IsButtonReleased(PlayerIndex playerIndex, Buttons button)
		{
			return (m_lastGamePadState[(int)playerIndex].IsButtonDown(button) && m_currGamePadState[(int)playerIndex].IsButtonUp(button));
		}

		public bool IsJoystickTriggered(PlayerIndex playerIndex, ControllerThumbsticks thumbstick)
		{
			if (thumbstick == ControllerThumbsticks.Left)
			{
				// Any nonzero stick length counts as moved, so this fires on the frame the stick
				// leaves exact center.
				return (m_lastGamePadState[(int)playerIndex].ThumbSticks.Left.Length() == 0.0f && m_currGamePadState[(int)playerIndex].ThumbSticks.Left.Length() != 0.0f);
			}
			else
			{
				return (m_lastGamePadState[(int)playerIndex].ThumbSticks.Right.Length() == 0.0f && m_currGamePadState[(int)playerIndex].ThumbSticks.Right.Length() != 0.0f);
			}
		}

		public bool IsJoystickReleased(PlayerIndex playerIndex, ControllerThumbsticks thumbstick)
		{
			if (thumbstick == ControllerThumbsticks.Left)
			{
				return (m_lastGamePadState[(int)playerIndex].ThumbSticks.Left.Length() != 0.0f && m_currGamePadState[(int)playerIndex].ThumbSticks.Left.Length() == 0.0f);
			}
			else
			{
				return (m_lastGamePadState[(int)playerIndex].ThumbSticks.Right.Length() != 0.0f && m_currGamePadState[(int)playerIndex].ThumbSticks.Right.Length() == 0.0f);
			}
		}

		public Vector2 GetJoystickValue(PlayerIndex playerIndex, ControllerThumbsticks thumbstick)
		{
			if (thumbstick == ControllerThumbsticks.Left)
			{
				return m_currGamePadState[(int)playerIndex].ThumbSticks.Left;
			}
			else
			{
				return m_currGamePadState[(int)playerIndex].ThumbSticks.Right;
			}
		}

		public bool IsDPadPressed(PlayerIndex playerIndex)
		{
			// 任意の方向キーが未操作であるか
			if ((m_currGamePadState[(int)playerIndex].DPad.Left == ButtonState.Released) &&
				(m_currGamePadState[(int)playerIndex].DPad.Right == ButtonState.Released) &&
				(m_currGamePadState[(int)playerIndex].DPad.Up == ButtonState.Released) &&
				(m_currGamePadState[(int)playerIndex].DPad.Down == ButtonState.Released))
			{
				return false;
			}

			return true;
		}


		/// <summary>
		/// True when at least one direction went from released to pressed this frame, even if
		/// another direction was already held.
		/// </summary>
		public bool IsDPadTriggered(PlayerIndex playerIndex)
		{
			// 任意の方向キーが押された場合
			if ((m_lastGamePadState[(int)playerIndex].DPad.Left == ButtonState.Released &&
				m_currGamePadState[(int)playerIndex].DPad.Left == ButtonState.Pressed) ||

				(m_lastGamePadState[(int)playerIndex].DPad.Right == ButtonState.Released &&
				m_currGamePadState[(int)playerIndex].DPad.Right == ButtonState.Pressed) ||

				(m_lastGamePadState[(int)playerIndex].DPad.Up == ButtonState.Released &&
				m_currGamePadState[(int)playerIndex].DPad.Up == ButtonState.Pressed) ||
				
				(m_lastGamePadState[(int)playerIndex].DPad.Down == ButtonState.Released &&
				m_currGamePadState[(int)playerIndex].DPad.Down == ButtonState.Pressed))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only stores the request; Update sends the values on its next run. Calling this again
		/// during a rumble replaces the values and restarts the timer.
		/// </summary>
		public void SetVibration(PlayerIndex playerIndex, float left, float right, float time)
		{
			m_vibrationStatuses[(int)playerIndex].Left		= left;
			m_vibrationStatuses[(int)playerIndex].Right		= right;
			m_vibrationStatuses[(int)playerIndex].StatusDirty = true;
			m_vibrationStatuses[(int)playerIndex].TimeLeft	= time;
		}
	}
}
