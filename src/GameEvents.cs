/*
 * The game's event hub: static delegates that the field, the pieces and the dialogs raise and
 * listen to. Each starts with an empty handler, so raising one with no listener does not throw.
 */
using System;

public class GameEvents
{
	public static Action<Ball> OnBallBlowed = delegate {};
	public static Action<Ball> OnBallRemoved = delegate {};
	public static Action<Ball> OnBallSelected = delegate {};
	public static Action<Ball> OnBallSwapped = delegate {};
	public static Action<Blocker> OnBlockerSelected = delegate {};
	public static Action<BallIngradient> OnIngradientsUpdated = delegate {};

	public static Action BeforeOnMoveEnd = delegate {};
	public static Action OnMoveEnd = delegate {};
	public static Action OnMoveEndAfterUserMove = delegate {};
	public static Action OnUserMoveFinished = delegate {};
	public static Action OnAllBallsFelldown = delegate {};
	public static Action OnFieldInitialized = delegate {};
	public static Action OnGameInitialized = delegate {};
	public static Action OnStateChange = delegate {};
	public static Action OnCandyBlowed = delegate {};
	public static Action AddTimeBombMovies = delegate {};
	public static Action EndGameDialogClosed = delegate {};

	public static Action OnLocanizationChanged = delegate {};
	public static Action OnScreenSizeChanged = delegate {};
	public static Action OnSoundSettingsChanged = delegate {};
	public static Action OnChangeUser = delegate {};
	public static Action OnDailyBonusClaimed = delegate {};
	public static Action ChangePay = delegate {};
}
