/*
 * Declares the shared enumerations and parameterless delegate types for the Solitaire namespace,
 * with no logic of their own. Many enums begin with Blank, Empty or Joker at value 0, which is
 * also the default of an unassigned enum field. Several end with EnumCount, whose integer value
 * equals the number of members declared before it.
 */
namespace Solitaire
{
    /// <summary>
    /// Hearts and Diamonds hold 0 and 1, Clubs and Spades hold 2 and 3, and EnumCount is 4.
    /// </summary>
    public enum CardSuits { Hearts, Diamonds, Clubs, Spades, EnumCount }
    /// <summary>
    /// Joker takes 0, so casting a card value to int gives its rank: Ace is 1, Ten is 10, King is
    /// 13, and EnumCount is 14.
    /// </summary>
    public enum CardValues { Joker, Ace, Two, Three, Four, Five, Six, Seven, Eight, Nine, Ten, Jack, Queen, King, EnumCount }
    public enum CardEffects { Blank, Coins, Dublicat, Block, Unblock, Burn, KingStamp, RedStamp, BlackStamp, KingChain, AddingCard, RemovingCard, EnumCount }
    public enum CardTempEffects { Blank, Disclose, Coins, AddingCard, Enigma, EnumCount }

    public enum SkillEffectType { Blank, Buff, Debuff }

    public enum ObjectiveTypes { CollectStars, CollectCoins, FindItems, MakeCombo, MakeComboOf, UseSkills }

    public enum CurrencyTypes
    {
        /// <summary>
        /// Coins is 0, so each ResourcesTypeN has integer value N, from 1 to 20, and EnumCount is
        /// 21.
        /// </summary>
        Coins,
        ResourcesType1, ResourcesType2, ResourcesType3, ResourcesType4, ResourcesType5, ResourcesType6,
        ResourcesType7, ResourcesType8, ResourcesType9, ResourcesType10, ResourcesType11, ResourcesType12,
        ResourcesType13, ResourcesType14, ResourcesType15, ResourcesType16, ResourcesType17, ResourcesType18,
        ResourcesType19, ResourcesType20, EnumCount
    }

    /// <summary>
    /// Ends with All rather than EnumCount, so All's value, 7, is one past the six slots Head
    /// through RightArm.
    /// </summary>
    public enum InventoryItemType { Blank, Head, Neck, Body, Legs, LeftArm, RightArm, All }

    public enum TrophiesTypes { Blank, TrophiesType1, TrophiesType2, TrophiesType3, TrophiesType4, TrophiesType5, TrophiesType6, TrophiesType7, TrophiesType8, TrophiesType9, TrophiesType10, TrophiesType11, TrophiesType12, EnumCount }
    public enum DialogAnimations { Blank, Character1Show, Character1Hide, Character2Show, Character2Hide, Character3Show, Character3Hide, Character4Show, Character4Hide, Character5Show, Character5Hide, Character6Show, Character6Hide, EnumCount }

    public enum AudioKey { Blank, TitleTrack, GameplayTrack1, GameplayTrack2, GameplayTrack3, GameplayTrack4, Click1, Click2, Click3, DistributionOfCards, CardWithdrawal, CardWithdrawalFromDeck, CoinMove, ResourceMove, Mistake, Bonus, LevelComplete, Gameover, SkillReset, SkillUsed, EndCombo, TrophyAchieved, Destroy, ObjectiveAchived, EquipItem, ItemFind, Defeat }

    /// <summary>
    /// Every delegate below takes no parameters and returns void, whatever type its name mentions.
    /// </summary>
    public delegate void VoidDelegate();
    public delegate void BoolDelegate();
    public delegate void IntDelegate();
    public delegate void StringDelegate();
    public delegate void FloatDelegate();
    public delegate void DoubleDelegate();
    public delegate void ObjectDelegate();

    public enum DelegatesTypes { Empty, Void, Bool, Int, String, Float, Double, Object }
}
