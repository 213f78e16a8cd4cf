/*
 * The board's sound call; it plays through SoundCollection, so the sound setting applies.
 */
public class SoundControl
{
	public static void playSound(string name)
	{
		SoundCollection.PlaySound(name);
	}
}
