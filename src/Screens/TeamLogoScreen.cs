/*
 * Screen that loads the shared fonts and sprite batch through the base Initialize, draws nothing
 * and returns TeamLogoScreen from every Update.
 */
using Microsoft.Xna.Framework;

namespace HolidayTrivia.Screens
{
	public class TeamLogoScreen : BaseScreen
	{
		public TeamLogoScreen()
		{
		}

		public override void Initialize()
		{
			base.Initialize();
		}

		public override void OnEnter()
		{
		}

		public override Screens Update(GameTime gameTime)
		{
			return Screens.TeamLogoScreen;
		}

		public override void Draw(GameTime gameTime)
		{
		}

		public override void OnExit()
		{
		}
	}
}
