/*
 * The earlier tween call, kept for the coconut's roll: SimpleTween's straight move.
 */
public class SimpleTweenOld : SimpleTween
{
}
