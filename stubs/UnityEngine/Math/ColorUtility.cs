// Stand-in for UnityEngine.ColorUtility (Unity engine, not available here): Unity's conventions, computed for real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Colours from HTML-style strings.</summary>
	public static class ColorUtility
	{
		// The literal names Unity accepts, as RRGGBB.
		private static readonly Dictionary<string, uint> NamedColors = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase)
		{
			{ "red", 0xFF0000 },
			{ "cyan", 0x00FFFF },
			{ "blue", 0x0000FF },
			{ "darkblue", 0x0000A0 },
			{ "lightblue", 0xADD8E6 },
			{ "purple", 0x800080 },
			{ "yellow", 0xFFFF00 },
			{ "lime", 0x00FF00 },
			{ "fuchsia", 0xFF00FF },
			{ "white", 0xFFFFFF },
			{ "silver", 0xC0C0C0 },
			{ "grey", 0x808080 },
			{ "black", 0x000000 },
			{ "orange", 0xFFA500 },
			{ "brown", 0xA52A2A },
			{ "maroon", 0x800000 },
			{ "green", 0x008000 },
			{ "olive", 0x808000 },
			{ "navy", 0x000080 },
			{ "teal", 0x008080 },
			{ "aqua", 0x00FFFF },
			{ "magenta", 0xFF00FF },
		};

		/// <summary>Reads "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" (alpha 255 when absent; a single digit
		/// stands for itself twice) or one of Unity's colour names. False, and color left (0, 0, 0, 0), if the
		/// string is none of these.</summary>
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color(0f, 0f, 0f, 0f);
			if (string.IsNullOrEmpty(htmlString))
			{
				return false;
			}
			if (htmlString[0] != '#')
			{
				uint rgb;
				if (!NamedColors.TryGetValue(htmlString, out rgb))
				{
					return false;
				}
				color = new Color32((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, 255);
				return true;
			}

			string hex = htmlString.Substring(1);
			if (hex.Length != 3 && hex.Length != 4 && hex.Length != 6 && hex.Length != 8)
			{
				return false;
			}
			int[] digits = new int[hex.Length];
			for (int i = 0; i < hex.Length; i++)
			{
				digits[i] = HexDigit(hex[i]);
				if (digits[i] < 0)
				{
					return false;
				}
			}
			byte[] channels = { 0, 0, 0, 255 };
			if (hex.Length <= 4)
			{
				for (int i = 0; i < hex.Length; i++)
				{
					channels[i] = (byte)(digits[i] * 17);
				}
			}
			else
			{
				for (int i = 0; i < hex.Length / 2; i++)
				{
					channels[i] = (byte)(digits[2 * i] * 16 + digits[2 * i + 1]);
				}
			}
			color = new Color32(channels[0], channels[1], channels[2], channels[3]);
			return true;
		}

		private static int HexDigit(char c)
		{
			if (c >= '0' && c <= '9')
			{
				return c - '0';
			}
			if (c >= 'a' && c <= 'f')
			{
				return c - 'a' + 10;
			}
			if (c >= 'A' && c <= 'F')
			{
				return c - 'A' + 10;
			}
			return -1;
		}
	}
}
