/*
 * Enumerates the left and right thumbsticks as values zero and one.
 */
using Microsoft.Xna.Framework.Input;

namespace HolidayTrivia
{
    public enum ControllerThumbsticks
    {
        Left = 0,
        Right = 1,
    }
}
