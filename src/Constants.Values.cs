public static partial class Constants
{
#region Item constants
    public const int kLOG_ITEM_AD_VIEW_COUNT = 999001;
    public const int kLOG_QUEST_CHANGE_WITH_AD = 999003;

    public const int kOFFERWALL_METAPS = 810006;
    public const int kOFFERWALL_TAPJOY = 810007;
    public const int kOFFERWALL_ADPOPCORN = 810008;

	public const int kVIDEO_AD = 810009;

    /// <summary>
    /// Fallback items that Equip restores when a worn item is toggled off. CheckOnePieceItem also
    /// restores the top and bottoms bases around one-piece tops.
    /// </summary>
    public const int kBASED_EQUIP_HAIR = 125101;
    public const int kBASED_EQUIP_TOP = 125201;
    public const int kBASED_EQUIP_BOTTOMS = 125301;
    public const int kBASED_EQUIP_ACC = 125401;
#endregion
}
