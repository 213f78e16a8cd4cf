/// <summary>
/// Static free-edition tunables: per-reward view counts, the SHOW_PROGRESS threshold
/// VideoAdsManager checks when no ad is available, and COUNT_PRIZE, decremented for each video
/// shown.
/// </summary>
public class FreeEditionConfig
{
    public static int COUNT_COINS = 1;
    public static int COUNT_BANK_REVIEW = 1;
    public static int COUNT_MOVIES_REVIEW = 1;
    public static int COUNT_BOOSTERS_REVIEW = 1;
    public static int COUNT_UNLOCK_REVIEW = 3;
    public static int COUNT_LIVES_REVIEW = 1;

    public static float SHOW_PROGRESS = 0.65f;

    //______END CONFIG__________
    static int _count_prize = 3;
    public static int COUNT_PRIZE
    {
        get { return FreeEditionConfig._count_prize; }
        set { _count_prize = value; }
    }
}
