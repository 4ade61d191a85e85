/// <summary>
/// The kinds of input a player can be asked for. ChoosePlayer casts 4, 5 and 6 to the three
/// ChoosePlayer values, so the order matters.
/// </summary>
public enum Input {
    TurnStart,
    TurnStartNoShop,
    StarShortcutOption,
    ShopStart,
    ChoosePlayerForBlooper,
    ChoosePlayerSwitchWithOpponent,
    ChoosePlayerGoBack4Spaces,
    ChooseNearestPlayer,
    StealCoin,
    ChooseNearestColor,
    StealPowerup,
    UseAPowerup,
    Choose4CoinsOrBlueMushroom,
    ColorCardOption
}
