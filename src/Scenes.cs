/// <summary>
/// Holds scene names as compile-time string constants, each value spelling its own field name
/// exactly, so nameof(Scenes.HomeScene) equals Scenes.HomeScene. The class is static and has no
/// other members, so it keeps no state and needs no setup or call order. Every value is distinct
/// and ends in "Scene", which lets the whole set serve as case labels in one switch over a name
/// string without duplicate-label errors.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Because these are const, any assembly that reads one copies the string in when it compiles;
    /// editing a value here without rebuilding such callers leaves them holding the old text.
    /// Comparisons with == are ordinal and case-sensitive, so "framescene" would not match.
    /// </summary>
    public const string FrameScene = "FrameScene";

    public const string HomeScene = "HomeScene";

    public const string ExtraScene = "ExtraScene";

    public const string UnitScene = "UnitScene";

    public const string StartScene = "StartScene";

    public const string UnitListScene = "UnitListScene";

    public const string InfoDetailScene = "InfoDetailScene";

    public const string LoginScene = "LoginScene";

    public const string QuestAreaScene = "QuestAreaScene";

    public const string QuestStageScene = "QuestStageScene";

    public const string UnitDetailScene = "UnitDetailScene";

    public const string UnitSellScene = "UnitSellScene";

    public const string HelpScene = "HelpScene";

    public const string GachaScene = "GachaScene";

    public const string FriendScene = "FriendScene";

    public const string UnitCompositeScene = "UnitCompositeScene";

    public const string UnitCompositeConfirmScene = "UnitCompositeConfirmScene";

    public const string UnitCompositeMaterialScene = "UnitCompositeMaterialScene";

    public const string UnitDeckScene = "UnitDeckScene";

    public const string UnitDeckChangeScene = "UnitDeckChangeScene";

    public const string ShopScene = "ShopScene";

    /// <summary>
    /// Spelled with a capital L in both the field name and the value, unlike FirstDownloadScene
    /// further down; a caller writing "DownloadScene" gets no match because string equality here is
    /// case-sensitive.
    /// </summary>
    public const string DownLoadScene = "DownLoadScene";

    public const string QuestAssistScene = "QuestAssistScene";

    public const string QuestConfirmScene = "QuestConfirmScene";

    public const string UnitDeckPositionScene = "UnitDeckPositionScene";

    public const string UnitDeckSortScene = "UnitDeckSortScene";

    public const string QuestReadyScene = "QuestReadyScene";

    /// <summary>
    /// BattleGameScene also ends in this text, so a suffix test such as EndsWith("GameScene")
    /// matches both, while an exact comparison tells them apart.
    /// </summary>
    public const string GameScene = "GameScene";

    public const string UnitCompositeMotionScene = "UnitCompositeMotionScene";

    public const string QuestResultScene = "QuestResultScene";

    public const string UnitCompositeCompleteScene = "UnitCompositeCompleteScene";

    public const string ShopHealScene = "ShopHealScene";

    public const string ShopUnitBagLimitScene = "ShopUnitBagLimitScene";

    public const string UnitAlbumScene = "UnitAlbumScene";

    public const string UnitEvolveScene = "UnitEvolveScene";

    public const string UnitEvolveConfirmScene = "UnitEvolveConfirmScene";

    public const string UnitEvolveMotionScene = "UnitEvolveMotionScene";

    public const string MailScene = "MailScene";

    public const string UnitSkillScene = "UnitSkillScene";

    public const string UnitSkillMaterialScene = "UnitSkillMaterialScene";

    public const string FriendListScene = "FriendListScene";

    public const string FriendApplyListScene = "FriendApplyListScene";

    public const string FriendFromListScene = "FriendFromListScene";

    /// <summary>
    /// This value, FriendSearchRecommendScene, FriendSearchIdScene and FriendSearchIdResultScene
    /// all begin with "FriendSearch", so StartsWith("FriendSearch") matches four values; only exact
    /// equality picks out one.
    /// </summary>
    public const string FriendSearchScene = "FriendSearchScene";

    public const string FriendInviteScene = "FriendInviteScene";

    public const string FriendSearchRecommendScene = "FriendSearchRecommendScene";

    public const string FriendSearchIdScene = "FriendSearchIdScene";

    public const string FriendSearchIdResultScene = "FriendSearchIdResultScene";

    public const string UnitItemEvolveScene = "UnitItemEvolveScene";

    public const string UnitLimitOverScene = "UnitLimitOverScene";

    public const string MissionScene = "MissionScene";

    public const string MissionDetailScene = "MissionDetailScene";

    public const string GachaPremiumScene = "GachaPremiumScene";

    public const string GachaMotionScene = "GachaMotionScene";

    public const string InviteReceiveScene = "InviteReceiveScene";

    public const string SupportScene = "SupportScene";

    public const string OptionScene = "OptionScene";

    public const string WindowScene = "WindowScene";

    public const string TransferCreateScene = "TransferCreateScene";

    public const string TransferCompleteScene = "TransferCompleteScene";

    public const string TransferRemakeScene = "TransferRemakeScene";

    public const string QuestBusScene = "QuestBusScene";

    public const string ShopPaymentScene = "ShopPaymentScene";

    public const string FirstDownloadScene = "FirstDownloadScene";

    public const string JackpotScene = "JackpotScene";

    public const string PrologueScene = "PrologueScene";

    public const string UserChangeNameScene = "UserChangeNameScene";

    public const string CampaignScene = "CampaignScene";

    public const string CampaignDetailScene = "CampaignDetailScene";

    public const string QuestHistoryScene = "QuestHistoryScene";

    public const string QuestHistoryLogScene = "QuestHistoryLogScene";

    public const string QuestHistoryUnitScene = "QuestHistoryUnitScene";

    public const string PrologueMovieScene = "PrologueMovieScene";

    public const string HelpDetailScene = "HelpDetailScene";

    public const string ShopEventScene = "ShopEventScene";

    public const string QuestScene = "QuestScene";

    public const string LeagueScene = "LeagueScene";

    public const string LeagueGameListScene = "LeagueGameListScene";

    public const string LeagueRecordScene = "LeagueRecordScene";

    public const string LeagueGameDetailScene = "LeagueGameDetailScene";

    public const string LeagueGameUnitScene = "LeagueGameUnitScene";

    public const string ShopUnitDeckLimitScene = "ShopUnitDeckLimitScene";

    public const string ShopCoinScene = "ShopCoinScene";

    public const string LeagueRecordUnitListScene = "LeagueRecordUnitListScene";

    public const string LeagueRecordUnitDetailScene = "LeagueRecordUnitDetailScene";

    /// <summary>
    /// Stripping the trailing five-character "Scene" from a value gives its base, e.g. "HomeScene"
    /// becomes "Home"; here it gives "LeagueRanking", which also begins three other values below.
    /// </summary>
    public const string LeagueRankingScene = "LeagueRankingScene";

    public const string LeagueRankingUnitScene = "LeagueRankingUnitScene";

    public const string LeagueRankingUnitListScene = "LeagueRankingUnitListScene";

    public const string LeagueUserScene = "LeagueUserScene";

    public const string LeagueRankingRewardScene = "LeagueRankingRewardScene";

    public const string ShopExchangeScene = "ShopExchangeScene";

    public const string BattleScene = "BattleScene";

    public const string BattleFriendScene = "BattleFriendScene";

    public const string BattleConfirmScene = "BattleConfirmScene";

    public const string BattleGameScene = "BattleGameScene";

    public const string BattleEventScene = "BattleEventScene";

    public const string BattleEventRankingScene = "BattleEventRankingScene";

    public const string ItemEquipScene = "ItemEquipScene";

    /// <summary>
    /// Differs from GachaScene only by the digit 2; each is its own distinct value, so code
    /// matching one by equality never matches the other.
    /// </summary>
    public const string Gacha2Scene = "Gacha2Scene";

    /// <summary>
    /// A scene added after this one should keep the value equal to its field name and ending in
    /// "Scene", the pattern every entry above follows.
    /// </summary>
    public const string GachaConfirmScene = "GachaConfirmScene";
}
