// Stand-in for Xbox 360 controllers on machines that have none. With VIRTUAL_PADS=N set, N virtual
// SDL game controllers are attached (players 1..N in order), which MonoGame's GamePad reads as real
// ones; each line typed on standard input, "<player> <button>" (A, B, X, Y, Start, Back), presses
// that player's button for a tenth of a second. A line it cannot read is skipped.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
	static class VirtualGamePads
	{
		const string SDL = "libSDL2-2.0.so.0";
		const int SDL_JOYSTICK_TYPE_GAMECONTROLLER = 1;

		[DllImport(SDL)]
		public static extern int SDL_NumJoysticks();

		[DllImport(SDL)]
		static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);

		[DllImport(SDL)]
		static extern IntPtr SDL_JoystickOpen(int deviceIndex);

		[DllImport(SDL)]
		static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

		static readonly Dictionary<string, int> buttons = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
		{
			{ "A", 0 }, { "B", 1 }, { "X", 2 }, { "Y", 3 }, { "Back", 4 }, { "Start", 6 },
		};

		static readonly List<IntPtr> pads = new List<IntPtr>();

		public static void Attach()
		{
			int count;
			if (!int.TryParse(Environment.GetEnvironmentVariable("VIRTUAL_PADS"), out count))
			{
				return;
			}

			for (int i = 0; i < count; i++)
			{
				pads.Add(SDL_JoystickOpen(SDL_JoystickAttachVirtual(SDL_JOYSTICK_TYPE_GAMECONTROLLER, 6, 15, 0)));
			}

			new Thread(ReadLines) { IsBackground = true }.Start();
		}

		static void ReadLines()
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				int player, button;
				if (words.Length != 2 || !int.TryParse(words[0], out player) || player < 1 || player > pads.Count
					|| !buttons.TryGetValue(words[1], out button))
				{
					continue;
				}

				SDL_JoystickSetVirtualButton(pads[player - 1], button, 1);
				Thread.Sleep(100);
				SDL_JoystickSetVirtualButton(pads[player - 1], button, 0);
			}
		}
	}
}
