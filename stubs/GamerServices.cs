// Stand-in for the Xbox LIVE gamer services of XNA 3.1 (Microsoft.Xna.Framework.GamerServices),
// which MonoGame does not have: local sign-in with one gamer per connected controller, a guide
// that is never visible, a marketplace offer that buys nothing, and an avatar renderer that
// draws nothing. Only the members the game calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.Xna.Framework.GamerServices
{
	public class GamerServicesComponent : GameComponent
	{
		public GamerServicesComponent(Game game) : base(game)
		{
		}

		public override void Initialize()
		{
			VirtualGamePads.Attach();
			base.Initialize();
		}
	}

	public static class Guide
	{
		// No guide UI here: sign-in and the marketplace return at once
		public static bool IsVisible
		{
			get { return false; }
		}

		// Unpaid: nothing can be bought here, only a test may set it
		public static bool IsTrialMode { get; internal set; } = true;

		public static void ShowSignIn(int paneCount, bool onlineOnly)
		{
			int controllers = Math.Min(paneCount, VirtualGamePads.SDL_NumJoysticks());
			for (int i = 0; i < controllers; i++)
			{
				if (!Gamer.SignedInGamers.Any(gamer => gamer.PlayerIndex == (PlayerIndex)i))
				{
					Gamer.SignedInGamers.Add(new SignedInGamer((PlayerIndex)i));
				}
			}
		}

		public static void ShowMarketplace(PlayerIndex player)
		{
			Console.WriteLine("Marketplace offer shown to player " + ((int)player + 1) + "; nothing can be bought here");
		}
	}

	public class Gamer
	{
		public static List<SignedInGamer> SignedInGamers { get; } = new List<SignedInGamer>();

		public string Gamertag { get; protected set; }
	}

	public class SignedInGamer : Gamer
	{
		public SignedInGamer(PlayerIndex playerIndex)
		{
			PlayerIndex = playerIndex;
			Gamertag = "Player " + ((int)playerIndex + 1);
		}

		public PlayerIndex PlayerIndex { get; private set; }
		public AvatarDescription Avatar { get; } = AvatarDescription.CreateRandom();
		public GamerPresence Presence { get; } = new GamerPresence();
		public GamerPrivileges Privileges { get; } = new GamerPrivileges();
	}

	public class GamerPresence
	{
		public GamerPresenceMode PresenceMode { get; set; }
	}

	public class GamerPrivileges
	{
		public bool AllowPurchaseContent
		{
			get { return true; }
		}
	}

	public enum GamerPresenceMode
	{
		AtMenu,
		TimeAttack,
	}

	public class AvatarDescription
	{
		static readonly Random random = new Random();

		public AvatarDescription(byte[] description)
		{
			Description = description;
		}

		public byte[] Description { get; private set; }

		public float Height
		{
			get { return Description.Length > 0 ? 1.75f : 0.0f; }
		}

		public static AvatarDescription CreateRandom()
		{
			byte[] description = new byte[1021];
			random.NextBytes(description);
			return new AvatarDescription(description);
		}
	}

	// Plain stand-in for the avatar renderer: loaded at once, draws nothing
	public class AvatarRenderer
	{
		public const int BoneCount = 71;

		public AvatarRenderer(AvatarDescription avatarDescription)
		{
		}

		public Matrix World { get; set; }
		public Matrix View { get; set; }
		public Matrix Projection { get; set; }

		public bool IsLoaded
		{
			get { return true; }
		}

		public void Draw(IList<Matrix> bones, AvatarExpression expression)
		{
		}
	}

	public class AvatarAnimation
	{
		TimeSpan currentPosition;

		public AvatarAnimation(AvatarAnimationPreset animationPreset)
		{
			BoneTransforms = new ReadOnlyCollection<Matrix>(Enumerable.Repeat(Matrix.Identity, AvatarRenderer.BoneCount).ToList());
		}

		public TimeSpan Length { get; } = TimeSpan.FromSeconds(3);
		public ReadOnlyCollection<Matrix> BoneTransforms { get; private set; }
		public AvatarExpression Expression { get; } = new AvatarExpression();

		public TimeSpan CurrentPosition
		{
			get { return currentPosition; }
			set { currentPosition = value < TimeSpan.Zero ? TimeSpan.Zero : value > Length ? Length : value; }
		}

		public void Update(TimeSpan elapsedAnimationTime, bool loop)
		{
			CurrentPosition += elapsedAnimationTime;
		}
	}

	public struct AvatarExpression
	{
	}

	public enum AvatarAnimationPreset
	{
		Stand0,
		Stand1,
		Stand2,
		Stand3,
		Stand4,
		Stand5,
		Stand6,
		Stand7,
		Celebrate,
		MaleCry,
		FemaleCry,
	}
}

namespace Microsoft.Xna.Framework.Net
{
}

namespace Microsoft.Xna.Framework.Storage
{
}
