/*
 * Turns 0–255 red, green and blue values into an opaque Unity Color on its 0–1 scale.
 */
using UnityEngine;

namespace HC
{
    public static class HexConverter
    {
        // Colour from 0-255 channel values
        public static Color RGBtoColor(float r, float g, float b)
        {
            return new Color(r / 255f, g / 255f, b / 255f, 1f);
        }
    }
}
