/*
 * Display helpers. DesaturateImage greys an image out, as DailyBonus does to its used stop button.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayUtils
{
	public static void DesaturateImage(Image image)
	{
		Color c = image.color;
		float grey = 0.3f * c.r + 0.59f * c.g + 0.11f * c.b;
		image.color = new Color(grey, grey, grey, c.a);
	}
}
